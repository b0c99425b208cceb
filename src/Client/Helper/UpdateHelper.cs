/*
 * Client self-update in two stages. CheckUpdate asks the server for the versions of the local dll,
 * exe and ocx files and downloads the newer ones as Base64 into the Update folder. It then either
 * tells the user the files take effect on the next start, or restarts the program. ShellUpdate
 * runs at start and moves each waiting file over its counterpart in the program directory, keeping
 * the previous copy as .old. GetUpdateFiles and IsNewer decide which files count as newer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiveRel.Core.Utility;
using MiveRel.Window;

namespace MiveRel.Client
{
    /// <summary>
    /// 客户端自动更新：与服务器比对文件版本，下载新文件到更新目录，下次启动时替换
    /// </summary>
    public static class UpdateHelper
    {
        /// <summary>
        /// 等待替换的更新文件目录
        /// </summary>
        private static string UpdatePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update"); }
        }

        /// <summary>
        /// 把更新目录中等待的文件替换到程序目录（原文件改名为 .old）
        /// </summary>
        public static void ShellUpdate()
        {
            if (!Directory.Exists(UpdatePath)) return;
            // Each file is handled on its own: a failure is logged, the other files still move,
            // and the failed file stays in Update for the next run.
            foreach (string file in Directory.GetFiles(UpdatePath))
            {
                try
                {
                    string target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(file));
                    if (File.Exists(target))
                    {
                        // 运行中的文件不能删除，但可以改名
                        string old = target + ".old";
                        // Only one .old copy is kept; an older one is deleted first, because Move
                        // fails when its target already exists.
                        if (File.Exists(old)) File.Delete(old);
                        File.Move(target, old);
                    }
                    File.Move(file, target);
                }
                catch (Exception e)
                {
                    SysLog.Write(e);
                }
            }
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="data">登录信息</param>
        /// <param name="IsAuto">自动检查（没有新版本时不提示）</param>
        /// <param name="IsRunning">主界面已运行（更新在下次启动时生效，否则立即重启）</param>
        /// <param name="IsAsk">下载前询问用户</param>
        /// <param name="IsForce">强制更新全部文件</param>
        /// <returns>已下载更新返回 true，调用方不应继续打开主界面</returns>
        public static bool CheckUpdate(SystemLogonData data, bool IsAuto, bool IsRunning, bool IsAsk = true, bool IsForce = false)
        {
            List<string> files = GetUpdateFiles(IsForce);
            if (files.Count == 0)
            {
                if (!IsAuto) MessageDialog.ShowMessage("当前已是最新版本");
                return false;
            }
            if (IsAsk)
            {
                bool bIsOk = false;
                // bIsOk stays false unless the callback reports OK, so any other answer cancels
                // the update.
                MessageDialog.ShowMessage((o, e) => bIsOk = e.DialogResult == DialogResult.OK,
                    string.Format("发现{0}个文件有新版本，是否立即更新?", files.Count), MessageBoxButtons.OKCancel);
                if (!bIsOk) return false;
            }

            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(UpdatePath);
            foreach (string name in files)
            {
                // Each file is fetched by name and written after Base64 decoding; a null reply
                // writes an empty file.
                string content = UserHelper.Current.Cdmp.Invoke("DownloadFile", name).Popup();
                File.WriteAllBytes(Path.Combine(UpdatePath, name), Convert.FromBase64String(content ?? ""));
            }

            if (IsRunning)
            {
                MessageDialog.ShowMessage(string.Format("已下载{0}个更新文件，下次启动程序时生效", files.Count));
            }
            else
            {
                MessageDialog.ShowMessage(string.Format("已下载{0}个更新文件，程序将重新启动以完成更新", files.Count));
                // 不带参数启动时 Program 会调用 ShellUpdate
                Process.Start(new ProcessStartInfo(Application.ExecutablePath) { UseShellExecute = false });
                // The new process is started first; Environment.Exit then ends this one
                // immediately, so the caller never gets the return value in this branch.
                Environment.Exit(0);
            }
            return true;
        }

        /// <summary>
        /// 比对程序目录中 dll/exe/ocx 的版本与服务器版本，得到需要下载的文件
        /// </summary>
        private static List<string> GetUpdateFiles(bool IsForce)
        {
            // Keyed by file name. Only these names are sent to the server, and the extension test
            // is case-sensitive, so e.g. FOO.DLL is not offered.
            Dictionary<string, FileInfo> local = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).GetFiles()
                .Where(f => f.Extension.EndsWith(".dll") || f.Extension.EndsWith(".exe") || f.Extension.EndsWith(".ocx"))
                .ToDictionary(f => f.Name);
            List<string> result = new List<string>();
            var dto = UserHelper.Current.Cdmp.Invoke("CheckFileVersion", local.Keys.ToArray());
            // The reply is read as name/version pairs; e.g. 6 entries give 3 pairs, and an odd
            // trailing entry is never read.
            int count = dto == null ? 0 : dto.Count / 2;
            for (int i = 0; i < count; i++)
            {
                string name = dto.Popup();
                string version = dto.Popup();
                FileInfo file;
                // Empty versions and names outside the local set are skipped; with IsForce, every
                // remaining file is taken regardless of its version.
                if (string.IsNullOrEmpty(version) || !local.TryGetValue(name, out file)) continue;
                if (IsForce || IsNewer(file, version)) result.Add(name);
            }
            return result;
        }

        /// <summary>
        /// 服务器版本是否比本地文件新（比较版本号；服务器给出日期时比较修改时间；无法比较时不算新）
        /// </summary>
        private static bool IsNewer(FileInfo file, string version)
        {
            Version server, client;
            DateTime time;
            if (Version.TryParse(version, out server))
            {
                return Version.TryParse(FileVersionInfo.GetVersionInfo(file.FullName).FileVersion, out client) && server > client;
            }
            // Otherwise the value is tried as a date and compared with the file's last write time;
            // if it is neither a version nor a date, the file is not newer.
            return DateTime.TryParse(version, out time) && time > file.LastWriteTime;
        }
    }
}
