using System;
using System.Collections.Generic;

namespace MiveRel.Sys.CustomMenu
{
    /// <summary>
    /// 自定义菜单配置(User\MenuCfg.quavevo)
    /// </summary>
    [Serializable]
    public class MenuCfg
    {
        /// <summary>
        /// 菜单项
        /// </summary>
        public List<MenuItem> ListMenu { get; set; } = new List<MenuItem>();
    }

    /// <summary>
    /// 自定义菜单项: 功能名对应的外部程序
    /// </summary>
    [Serializable]
    public class MenuItem
    {
        /// <summary>
        /// 功能名
        /// </summary>
        public string SettingKey { get; set; }

        /// <summary>
        /// 外部程序路径
        /// </summary>
        public string FilePath { get; set; }
    }
}
