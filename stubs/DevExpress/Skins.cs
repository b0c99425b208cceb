// Stand-in for DevExpress (替身): 皮肤管理与外观风格. 依调用方自行编写, 并非取自 DevExpress.
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace DevExpress.Skins
{
    /// <summary>
    /// 一套已登记的皮肤
    /// </summary>
    public class SkinContainer
    {
        public SkinContainer(string skinName)
        {
            SkinName = skinName;
        }

        /// <summary>
        /// 皮肤名称
        /// </summary>
        public string SkinName { get; private set; }
    }

    /// <summary>
    /// 已登记皮肤的集合
    /// </summary>
    public class SkinContainerCollection : Collection<SkinContainer>
    {
    }

    /// <summary>
    /// 皮肤管理器: 自带的皮肤加上皮肤程序集登记的皮肤
    /// </summary>
    public class SkinManager
    {
        SkinManager()
        {
            Skins = new SkinContainerCollection();
            foreach (string name in new[] { "DevExpress Style", "DevExpress Dark Style", "Office 2007 Silver" })
                Skins.Add(new SkinContainer(name));
        }

        /// <summary>
        /// 全局皮肤管理器
        /// </summary>
        public static SkinManager Default { get; } = new SkinManager();

        /// <summary>
        /// 已登记的皮肤
        /// </summary>
        public SkinContainerCollection Skins { get; private set; }

        /// <summary>
        /// 登记皮肤程序集: 其中每个带无参构造的公开 SkinContainer 派生类即一套皮肤; 有新皮肤时返回 true
        /// </summary>
        public bool RegisterAssembly(Assembly asm)
        {
            bool added = false;
            foreach (Type type in asm.GetExportedTypes())
            {
                if (type.IsAbstract || !typeof(SkinContainer).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                var skin = (SkinContainer)Activator.CreateInstance(type);
                bool exists = false;
                foreach (SkinContainer old in Skins)
                    exists |= old.SkinName == skin.SkinName;
                if (exists)
                    continue;
                Skins.Add(skin);
                added = true;
            }
            return added;
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// 控件外观风格
    /// </summary>
    public enum LookAndFeelStyle
    {
        Flat,
        Skin
    }
}
