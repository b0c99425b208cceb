using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MiveRel.Helper;

namespace MiveRel
{
    /// <summary>
    /// 个人习惯: 键值表, 修改先暂存, SubmitChanged 时保存到服务器
    /// </summary>
    public class UserHabit
    {
        /// <summary>
        /// 默认值(复位时使用)
        /// </summary>
        private static readonly Dictionary<string, string> Defaults =
            ("ShowMainMenu=1;ShowRightSide=1;ExitEditAwake=1;ShowInputAwake=1;DeleteAwake=1;ExitSystemAwake=1;"
            + "CheckedBold=0;AutoSaveUser=1;AutoSaveJob=1;AutoSaveArea=1;AutoSaveLang=1;AutoEditMode=0;BringToFrontOnMsg=1;"
            + "LeftSideSize=200;RightSideSize=200;CheckedColor=Blue;RecordPerPage1=20;FilterRecord=1000;AutoLockTime=30;"
            + "DetailStyle=Page;DetailLayout=Down;MasterDetail=StandardUpdown;MaxOpenPages=10")
            .Split(';').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);

        private readonly UserInfo User;
        /// <summary>
        /// Values is also the lock for Changed. Every read or write of either dictionary takes lock
        /// (Values).
        /// </summary>
        private readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private readonly Dictionary<string, string> Changed = new Dictionary<string, string>();

        internal UserHabit(UserInfo user)
        {
            User = user;
        }

        /// <summary>
        /// 由服务器的 Habit 表(Key, Value)装载
        /// </summary>
        public void Initialize(DataTable habits)
        {
            lock (Values)
            {
                Values.Clear();
                // Clearing Changed here drops any edits not yet submitted, so the server table
                // replaces them.
                Changed.Clear();
                foreach (DataRow row in habits.Rows)
                {
                    // A repeated key keeps its last row. A DBNull value becomes null, which
                    // GetValue returns as an empty string rather than the default.
                    Values[(string)row["Key"]] = row["Value"] as string;
                }
            }
        }

        /// <summary>
        /// 取值(含未提交的修改), 没有时为默认值或空串
        /// </summary>
        public string GetValue(string key)
        {
            if (key == null) return string.Empty;
            string value;
            lock (Values)
            {
                // Pending edits win over loaded values, and defaults are used only when a key is
                // in neither. So a stored empty value hides its default.
                if (Changed.TryGetValue(key, out value) || Values.TryGetValue(key, out value))
                {
                    return value ?? string.Empty;
                }
            }
            // Defaults is never written after type initialisation, so it is read outside the lock.
            return Defaults.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// 修改(暂存)
        /// </summary>
        public void SetValue(string key, object value)
        {
            if (key == null) return;
            lock (Values)
            {
                // Booleans must be passed as 1 or 0, because true is stored as "True", which the
                // properties below read as false. A null value is stored as an empty string.
                Changed[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// 全部复位为默认值(暂存)
        /// </summary>
        public void Reset()
        {
            lock (Values)
            {
                // ToList takes a snapshot of the key union first, because the loop writes into
                // Changed, which is one of the enumerated sources.
                foreach (string key in Values.Keys.Union(Defaults.Keys).Union(Changed.Keys).ToList())
                {
                    string value;
                    // Keys with no default are set to an empty string rather than removed, so
                    // Submit sends them too.
                    Changed[key] = Defaults.TryGetValue(key, out value) ? value : string.Empty;
                }
            }
        }

        /// <summary>
        /// 保存全部修改
        /// </summary>
        public void SubmitChanged()
        {
            Submit(null);
        }

        /// <summary>
        /// 保存一项修改
        /// </summary>
        public void SubmitChanged(string key)
        {
            Submit(key);
        }

        private void Submit(string key)
        {
            // The pairs are copied under the lock so that the server call below runs without
            // holding it.
            List<string> args = new List<string>();
            lock (Values)
            {
                foreach (KeyValuePair<string, string> item in Changed.Where(c => key == null || c.Key == key))
                {
                    args.Add(item.Key);
                    args.Add(item.Value);
                }
            }
            // When nothing is pending, or the named key is not pending, no request is sent.
            if (args.Count == 0) return;
            // If Invoke throws, Changed is untouched and the edits stay pending for a later
            // submit.
            User.Cdmp.Invoke("SaveHabit", args.ToArray());
            lock (Values)
            {
                for (int i = 0; i < args.Count; i += 2)
                {
                    Values[args[i]] = args[i + 1];
                    // 保存期间又改过的值留待下次保存
                    string pending;
                    if (Changed.TryGetValue(args[i], out pending) && pending == args[i + 1]) Changed.Remove(args[i]);
                }
            }
            // 习惯在主界面信息的缓存中
            LocalCacheHelper.DeleteCacheBizFolder("_GetMainUserInfo");
        }

        /// <summary>
        /// 放弃未提交的修改
        /// </summary>
        public void RejectChanged()
        {
            lock (Values)
            {
                Changed.Clear();
            }
        }

        /// <summary>
        /// 退出时保存岗位
        /// </summary>
        public bool AutoSaveJob
        {
            get { return GetValue("AutoSaveJob") == "1"; }
        }

        /// <summary>
        /// 退出时保存语言
        /// </summary>
        public bool AutoSaveLang
        {
            get { return GetValue("AutoSaveLang") == "1"; }
        }

        /// <summary>
        /// 有消息时窗口置前
        /// </summary>
        public bool BringToFrontOnMsg
        {
            get { return GetValue("BringToFrontOnMsg") == "1"; }
        }

        /// <summary>
        /// 显示主菜单
        /// </summary>
        public bool ShowMainMenu
        {
            get { return GetValue("ShowMainMenu") == "1"; }
        }

        /// <summary>
        /// 最多打开的页面数
        /// </summary>
        public int MaxOpenPages
        {
            get
            {
                int value;
                // A missing or non-numeric value falls back to the default, 10.
                return int.TryParse(GetValue("MaxOpenPages"), out value) ? value : int.Parse(Defaults["MaxOpenPages"]);
            }
        }

        /// <summary>
        /// 启动时自动打开的功能(键 AutoLoaded)
        /// </summary>
        public string[] AutoLoadedList
        {
            // Empty entries are dropped, so "a,,b" gives two items. An item containing a comma
            // comes back as two items after the setter.
            get { return GetValue("AutoLoaded").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
            set { SetValue("AutoLoaded", string.Join(",", value)); }
        }

        /// <summary>
        /// 系统消息提示音
        /// </summary>
        public string AwakeSystem
        {
            get { return GetValue("AwakeSystem"); }
        }

        /// <summary>
        /// 任务提示音
        /// </summary>
        public string AwakeTask
        {
            get { return GetValue("AwakeTask"); }
        }

        /// <summary>
        /// 邮件提示音
        /// </summary>
        public string AwakeEmail
        {
            get { return GetValue("AwakeEmail"); }
        }

        /// <summary>
        /// 即时消息提示音
        /// </summary>
        public string AwakeICQ
        {
            get { return GetValue("AwakeICQ"); }
        }
    }
}
