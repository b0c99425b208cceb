/*
 * Static helpers used around the client: an authentication enum, a daily exception log under the
 * program folder, AES text encryption with fixed key material, and UTF-8 file writes that log
 * failures and return false. It also holds link opening through the OS shell or an in-app
 * callback, a forced garbage collection, and bringing a form to the front. FileManage and
 * HttpHelper report their errors through SysLog.Write.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using MiveRel.Window;

namespace MiveRel.Core.Utility
{
    /// <summary>
    /// 枚举定义
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 身份验证方式
        /// </summary>
        public enum AuthorType
        {
            /// <summary>系统内置账号(客户端MD5加密密码)</summary>
            Inline,
            /// <summary>Windows 域账号</summary>
            Domain
        }
    }

    /// <summary>
    /// 系统日志: 写入 程序目录\logs\yyyy-MM-dd.log
    /// </summary>
    public static class SysLog
    {
        private static readonly object Sync = new object();

        /// <summary>
        /// 记录异常
        /// </summary>
        public static void Write(Exception e)
        {
            if (e == null)
            {
                return;
            }
            // The time is read once so that the file name and the entry's timestamp fall on the
            // same date, even near midnight.
            DateTime now = DateTime.Now;
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            string file = Path.Combine(dir, now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".log");
            // Concatenating the exception calls its ToString, which includes the type, message and
            // stack trace; the two newlines leave a blank line between entries.
            string text = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + e + Environment.NewLine + Environment.NewLine;
            try
            {
                lock (Sync)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(file, text, Encoding.UTF8);
                }
            }
            catch (IOException)
            {
                // 日志写不进去时不影响程序运行
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }

    /// <summary>
    /// 加密
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Both strings are 16 ASCII characters, giving a 16-byte key (AES-128) and a 16-byte IV.
        /// Because neither changes, the same plain text always encrypts to the same Base64 text.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Quavevo.ETS.Key!");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("Quavevo.ETS.IV!!");

        /// <summary>
        /// 加密文本(AES, 结果为 Base64)
        /// </summary>
        public string EncryptPassWord(string plain)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                // Null is encrypted as an empty string. With the default CBC mode and PKCS7
                // padding, empty input still yields one 16-byte block, which is 24 Base64
                // characters.
                byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }

    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileManage
    {
        /// <summary>
        /// 写文本文件(UTF8), overwrite 为 false 时追加; 返回是否成功
        /// </summary>
        public static bool WriteFile(bool overwrite, string path, string content)
        {
            try
            {
                // Both branches create the file when it is absent. The directory must already
                // exist; otherwise the exception is logged and false is returned.
                if (overwrite)
                {
                    File.WriteAllText(path, content, Encoding.UTF8);
                }
                else
                {
                    File.AppendAllText(path, content, Encoding.UTF8);
                }
                return true;
            }
            catch (Exception e)
            {
                SysLog.Write(e);
                return false;
            }
        }
    }

    /// <summary>
    /// 链接打开
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// 打开快捷链接: 网址(含 "xxx:" 协议或以 www. 开头)用系统外壳打开, 否则视为功能名交给 openInApp 在程序内打开
        /// </summary>
        public static void OpenHttp(string url, Action<string> openInApp)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            if (url.IndexOf(':') > 0 || url.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                ShellOpen(url);
            }
            else
            {
                openInApp(url);
            }
        }

        /// <summary>
        /// 用系统外壳打开网址, 失败时提示
        /// </summary>
        internal static void ShellOpen(string url)
        {
            // On Windows, UseShellExecute lets the system pick the handler for the address. For
            // xdg-open the address is wrapped in quotes so that spaces stay in one argument.
            try
            {
                // Mono 在 Linux 上不经桌面打开网址: 交给 xdg-open
                Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false }
                    : new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                SysLog.Write(e);
                // The error is both logged and shown to the user, and it is not rethrown.
                MessageDialog.ShowError(e);
            }
        }
    }

    /// <summary>
    /// 平台相关
    /// </summary>
    public static class PlatformHelper
    {
        /// <summary>
        /// 回收内存
        /// </summary>
        public static void RecycleMemory()
        {
            // The second collection reclaims objects whose finalizers ran during
            // WaitForPendingFinalizers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }

    /// <summary>
    /// 窗口操作
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// 把窗口还原并带到最前
        /// </summary>
        public static void SetWindowsToTop(Form form)
        {
            if (!form.Visible)
            {
                form.Show();
            }
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            // Setting TopMost and then restoring its saved value raises the form above other
            // windows for Activate, without leaving it topmost.
            bool topMost = form.TopMost;
            form.TopMost = true;
            form.Activate();
            form.TopMost = topMost;
        }
    }
}
