using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MiveRel.Core.Utility;

namespace MiveRel.Controls
{
    /// <summary>
    /// 菜单快捷字母
    /// </summary>
    public enum HotKeys
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>
    /// 主菜单栏
    /// </summary>
    public class StarMenu : MenuStrip, ISupportInitialize
    {
        public StarMenu()
        {
            Items = new StarMenuItemCollection(base.Items);
        }

        /// <summary>菜单项</summary>
        public new StarMenuItemCollection Items { get; private set; }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }
    }

    /// <summary>
    /// 下拉菜单/右键菜单
    /// </summary>
    public class StarContextMenu : ContextMenuStrip
    {
        public StarContextMenu()
        {
            Items = new StarMenuItemCollection(base.Items);
        }

        /// <summary>菜单项</summary>
        public new StarMenuItemCollection Items { get; private set; }
    }

    /// <summary>
    /// 菜单项
    /// </summary>
    public class StarMenuItem : ToolStripMenuItem
    {
        string caption;
        HotKeys hotKey;

        public StarMenuItem()
        {
            Items = new StarMenuItemCollection(DropDownItems);
        }

        /// <summary>
        /// BeginGroup：在本项之前加分隔线
        /// </summary>
        public StarMenuItem(bool BeginGroup)
            : this()
        {
            this.BeginGroup = BeginGroup;
        }

        internal bool BeginGroup { get; private set; }

        /// <summary>单击事件</summary>
        public new EventHandler Click { get; set; }

        /// <summary>动态判断是否可用（菜单显示时调用）</summary>
        public Func<object, EventArgs, bool> EnabledMethod { get; set; }

        /// <summary>子菜单项</summary>
        public StarMenuItemCollection Items { get; private set; }

        /// <summary>快捷字母，显示为“文字(&amp;X)”</summary>
        public HotKeys HotKey
        {
            set
            {
                hotKey = value;
                base.Text = Caption;
            }
        }

        /// <summary>图片键（ResourceHelper.GetIcon）</summary>
        public new string ImageKey
        {
            set { Image = string.IsNullOrEmpty(value) ? null : ResourceHelper.GetIcon(value); }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                caption = value;
                base.Text = Caption;
            }
        }

        string Caption
        {
            get { return hotKey == HotKeys.None ? caption : string.Format("{0}(&{1})", caption, hotKey); }
        }

        public override bool Enabled
        {
            get { return base.Enabled && (EnabledMethod == null || EnabledMethod(this, EventArgs.Empty)); }
            set { base.Enabled = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Click != null) Click(this, e);
        }
    }

    /// <summary>
    /// 菜单项集合（分组项前自动加分隔线）
    /// </summary>
    public class StarMenuItemCollection : IEnumerable<StarMenuItem>
    {
        readonly ToolStripItemCollection owner;
        readonly List<StarMenuItem> list = new List<StarMenuItem>();

        internal StarMenuItemCollection(ToolStripItemCollection Owner)
        {
            owner = Owner;
        }

        internal int Count { get { return list.Count; } }

        public StarMenuItem this[int Index] { get { return list[Index]; } }

        public void Add(StarMenuItem Item)
        {
            if (Item.BeginGroup && list.Count > 0) owner.Add(new ToolStripSeparator());
            owner.Add(Item);
            list.Add(Item);
        }

        public StarMenuItem Add(string Text, string ImageKey, HotKeys HotKey, bool BeginGroup = false)
        {
            StarMenuItem item = new StarMenuItem(BeginGroup);
            item.Text = Text;
            item.HotKey = HotKey;
            item.ImageKey = ImageKey;
            Add(item);
            return item;
        }

        public StarMenuItem Add(string Text, HotKeys HotKey, bool BeginGroup = false)
        {
            return Add(Text, null, HotKey, BeginGroup);
        }

        public void Clear()
        {
            owner.Clear();
            list.Clear();
        }

        public IEnumerator<StarMenuItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
