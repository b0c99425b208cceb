/*
 * Describes one function node, such as a menu entry or plugin page, read from a row of the Setting
 * table. The constructor copies columns and leaves missing values null or false.
 * SubSystem.InitializeSetting later sets Parent and fills DetailList to build the tree.
 * SettingParameter holds the comma-split Parameter column as strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MiveRel.Controls;

namespace MiveRel
{
    /// <summary>
    /// 功能设置(菜单节点 / 插件页面定义), 来自 Setting 表
    /// </summary>
    public class SettingInfo
    {
        internal SettingInfo(DataRow row)
        {
            // "as string" yields null for DBNull or non-string columns instead of throwing.
            FuncName = row["FuncName"] as string;
            ShowText = row["ShowText"] as string;
            DllName = row["DllName"] as string;
            ClassName = row["ClassName"] as string;
            // bool.Equals is true only for a boxed true, so DBNull, 1 or "True" all give false;
            // the same holds for the other flag columns.
            IsMenu = true.Equals(row["IsMenu"]);
            MenuGroup = row["MenuGroup"] as string;
            HotKeys hotKey;
            // Parsed by name, ignoring case; empty or unknown text becomes HotKeys.None.
            HotKey = Enum.TryParse(row["HotKey"] as string, true, out hotKey) ? hotKey : HotKeys.None;
            ImageKey = row["ImageKey"] as string;
            IsAutoRun = true.Equals(row["IsAutoRun"]);
            IsPopup = true.Equals(row["IsPopup"]);
            HelpUrl = row["HelpUrl"] as string;
            HasRight = true.Equals(row["HasRight"]);
            // Always starts empty and is filled by InitializeSetting when children are linked.
            DetailList = new List<SettingInfo>();
            Parameter = new SettingParameter();
            string parameter = row["Parameter"] as string;
            if (!string.IsNullOrEmpty(parameter))
            {
                // Split without trimming: "600,400" gives ["600","400"], but "600, 400" keeps the
                // space in " 400".
                Parameter.Initialize(parameter.Split(','));
            }
        }

        /// <summary>
        /// 功能名(唯一)
        /// </summary>
        public string FuncName { get; private set; }

        public string ShowText { get; private set; }

        /// <summary>
        /// 插件程序集
        /// </summary>
        public string DllName { get; private set; }

        /// <summary>
        /// 插件类名
        /// </summary>
        public string ClassName { get; private set; }

        public bool IsMenu { get; private set; }

        /// <summary>
        /// 菜单分组
        /// </summary>
        public string MenuGroup { get; private set; }

        public HotKeys HotKey { get; private set; }

        public string ImageKey { get; private set; }

        /// <summary>
        /// 登录后自动打开
        /// </summary>
        public bool IsAutoRun { get; private set; }

        /// <summary>
        /// 弹出窗口打开
        /// </summary>
        public bool IsPopup { get; private set; }

        /// <summary>
        /// 帮助: "chm文件名,主题"
        /// </summary>
        public string HelpUrl { get; private set; }

        /// <summary>
        /// 是否有权限
        /// </summary>
        internal bool HasRight { get; private set; }

        /// <summary>
        /// 上级, 顶层为 null
        /// </summary>
        public SettingInfo Parent { get; internal set; }

        /// <summary>
        /// 下级
        /// </summary>
        public List<SettingInfo> DetailList { get; private set; }

        /// <summary>
        /// 参数(弹出窗口为 宽,高)
        /// </summary>
        public SettingParameter Parameter { get; private set; }

        /// <summary>
        /// 打开页面时附带的数据
        /// </summary>
        public object Tag { get; set; }
    }

    /// <summary>
    /// 功能参数
    /// </summary>
    public class SettingParameter : List<string>
    {
        /// <summary>
        /// 以新参数替换
        /// </summary>
        public void Initialize(string[] values)
        {
            // Clearing first makes repeated calls replace the list instead of appending to it.
            Clear();
            AddRange(values);
        }
    }
}
