/*
 * Keeps user settings as key=value lines in a UTF-8 text file under the roaming application-data
 * folder. No settings are cached in memory: every Read and Write reloads the whole file through
 * Load, and Write then rewrites it in full. The Sync lock serializes these calls within this
 * process. The typed properties store booleans as "1" or "0" through Read and Write, while
 * NeedCheck lives only in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MiveRel.Core.Utility;

namespace MiveRel
{
    /// <summary>
    /// 本地设置: 键=值 文本文件, 用户应用数据目录\Quavevo\SaveState.txt
    /// </summary>
    public static class SaveState
    {
        /// <summary>
        /// Guards the load-modify-rewrite in Write so two threads in this process cannot load the
        /// same file and overwrite each other's key.
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// 设置文件路径
        /// </summary>
        private static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quavevo", "SaveState.txt");
            }
        }

        private static Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            string path = FilePath;
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    // Lines are split on the first '=' only, so values may contain '='. Lines with
                    // no '=' or an empty key (pos 0) are skipped, and a repeated key keeps its
                    // last value. Example: "a=b=c" gives key "a" and value "b=c".
                    int pos = line.IndexOf('=');
                    if (pos > 0)
                    {
                        values[line.Substring(0, pos)] = line.Substring(pos + 1);
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// 读取设置, 不存在时返回空串
        /// </summary>
        public static string Read(string key)
        {
            lock (Sync)
            {
                string value;
                return Load().TryGetValue(key, out value) ? value : string.Empty;
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public static void Write(string key, string value)
        {
            lock (Sync)
            {
                Dictionary<string, string> values = Load();
                // A null value is stored as an empty string, which Read cannot tell apart from a
                // missing key.
                values[key] = value ?? string.Empty;
                string path = FilePath;
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(dir);
                var text = new StringBuilder();
                foreach (KeyValuePair<string, string> item in values)
                {
                    // Entries are joined with '\n' without escaping, so a value containing a line
                    // break is read back as more than one line.
                    text.Append(item.Key).Append('=').Append(item.Value).Append('\n');
                }
                // Writes UTF-8 without a byte-order mark, matching the UTF-8 decoding in Load.
                File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
            }
        }

        /// <summary>
        /// 保存整数设置
        /// </summary>
        public static void Write(string key, int value)
        {
            Write(key, value.ToString());
        }

        /// <summary>
        /// 身份验证方式: 启用域登录时为域验证, 否则为系统内置账号
        /// </summary>
        public static EnumHelper.AuthorType AuthorIdentifyType
        {
            // Goes through LDAPLogin, so each access reads the settings file.
            get { return LDAPLogin ? EnumHelper.AuthorType.Domain : EnumHelper.AuthorType.Inline; }
        }

        /// <summary>
        /// 本次启动登录时是否校验密码(仅本进程有效, 每次启动由 SystemLogonData.Load 设置)
        /// </summary>
        public static bool NeedCheck { get; set; } = true;

        /// <summary>
        /// 启用域登录
        /// </summary>
        public static bool LDAPLogin
        {
            get { return Read("LDAPLogin") == "1"; }
            set { Write("LDAPLogin", value ? "1" : "0"); }
        }

        /// <summary>
        /// 界面风格(LookAndFeelStyle 名称)
        /// </summary>
        public static string ThemeStyle
        {
            get { return Read("ThemeStyle"); }
        }

        /// <summary>
        /// 皮肤名称
        /// </summary>
        public static string ThemeSkin
        {
            get { return Read("ThemeSkin"); }
            set { Write("ThemeSkin", value); }
        }

        /// <summary>
        /// 显示左侧导航(默认显示)
        /// </summary>
        public static bool LeftNavigateShow
        {
            // Any stored value other than "0" counts as shown, including a missing key, which Read
            // returns as an empty string.
            get { return Read("LeftNavigateShow") != "0"; }
            set { Write("LeftNavigateShow", value ? "1" : "0"); }
        }

        /// <summary>
        /// 主窗体显示后再异步初始化
        /// </summary>
        public static bool AsynchronizeLoad
        {
            // Only the stored text "1" enables it; a missing key or any other value gives false.
            get { return Read("AsynchronizeLoad") == "1"; }
        }
    }
}
