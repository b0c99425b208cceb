/*
 * Builds menus from StarMenuItem objects held in StarMenuItemCollection, a list that copies its
 * items into a ToolStripItemCollection once one is available. The main menu bar and each menu item
 * give the collection a delegate to their own item list, fetched on the first Add; StarContextMenu
 * passes none, so items only accumulate until Show creates the ContextMenuStrip and attaches them.
 * Items flagged BeginGroup get a separator before them unless they come first. Each item builds
 * its visible text from a caption and a hot-key letter, asks EnabledMethod whenever Enabled is
 * read, and calls its Click delegate after the normal click handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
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
            // The delegate lets the new Items property hide the base one while still writing into
            // base.Items, read only when the collection first needs it.
            Items = new StarMenuItemCollection(() => base.Items);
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
    /// 下拉菜单：可在任意线程上建好菜单项，菜单本身在第一次显示时（界面线程）才创建
    /// </summary>
    public class StarContextMenu
    {
        /// <summary>
        /// Stays null until the first Show, which creates it on the calling thread.
        /// </summary>
        ContextMenuStrip strip;

        public StarContextMenu()
        {
            Items = new StarMenuItemCollection(null);
        }

        /// <summary>菜单项</summary>
        public StarMenuItemCollection Items { get; private set; }

        /// <summary>
        /// 在控件的 Location 处显示
        /// </summary>
        internal void Show(Control Owner, Point Location)
        {
            if (strip == null)
            {
                strip = new ContextMenuStrip();
                // Moves every item added so far onto the strip; later Adds go straight to it
                // because the collection keeps this owner.
                Items.Attach(strip.Items);
            }
            strip.Show(Owner, Location);
        }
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
            Items = new StarMenuItemCollection(() => DropDownItems);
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
                // Reapplies the text so the new letter shows.
                base.Text = Caption;
            }
        }

        /// <summary>图片键（ResourceHelper.GetIcon）</summary>
        public new string ImageKey
        {
            // A null or empty key clears the image.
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
            // Example: caption "File" with HotKeys.F gives "File(&F)", which shows F underlined as
            // the access key.
            get { return hotKey == HotKeys.None ? caption : string.Format("{0}(&{1})", caption, hotKey); }
        }

        public override bool Enabled
        {
            // Evaluated on every read, so the result can change without setting Enabled; when
            // base.Enabled is false, EnabledMethod is not called.
            get { return base.Enabled && (EnabledMethod == null || EnabledMethod(this, EventArgs.Empty)); }
            set { base.Enabled = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Runs after base.OnClick, so handlers on the base Click event fire first.
            if (Click != null) Click(this, e);
        }
    }

    /// <summary>
    /// 菜单项集合（分组项前自动加分隔线）；菜单控件在第一次加项（或 Attach）时才取得
    /// </summary>
    public class StarMenuItemCollection : IEnumerable<StarMenuItem>
    {
        readonly Func<ToolStripItemCollection> getOwner;
        readonly List<StarMenuItem> list = new List<StarMenuItem>();
        ToolStripItemCollection owner;

        internal StarMenuItemCollection(Func<ToolStripItemCollection> GetOwner)
        {
            getOwner = GetOwner;
        }

        internal int Count { get { return list.Count; } }

        public StarMenuItem this[int Index] { get { return list[Index]; } }

        public void Add(StarMenuItem Item)
        {
            list.Add(Item);
            // The owner is fetched on the first Add; if it comes back null it is asked for again
            // on the next Add.
            if (owner == null && getOwner != null) owner = getOwner();
            // Only the new last item is placed, so items added while no owner existed stay off the
            // control until Attach.
            if (owner != null) Put(list.Count - 1);
        }

        /// <summary>
        /// 把已加的项放到菜单控件上
        /// </summary>
        internal void Attach(ToolStripItemCollection Owner)
        {
            owner = Owner;
            // Adds every listed item in order; items already on the owner are not checked for.
            for (int i = 0; i < list.Count; i++) Put(i);
        }

        void Put(int Index)
        {
            // The first item never gets a separator even with BeginGroup set, so a menu never
            // starts with a line.
            if (list[Index].BeginGroup && Index > 0) owner.Add(new ToolStripSeparator());
            owner.Add(list[Index]);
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
            if (owner != null) owner.Clear();
            // Clearing the owner also drops the separators, which are not kept in the list.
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
