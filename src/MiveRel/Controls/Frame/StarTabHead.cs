/*
 * Draws a horizontal strip of tab labels for open pages. StarTabHeadItemCollection keeps the list
 * and mirrors each insert or removal into the head's Controls, then asks for layout; OnLayout
 * places the visible items left to right at full height, optionally capping their widths. Each
 * StarTabHeadItem paints its own image, text and optional close box, uses its parent head's
 * SelectedItem to pick the selected look, and routes left clicks either to its Click delegate or,
 * on the close box, to the head's ItemCloseClick event. Property changes on an item trigger the
 * parent's layout so widths follow the content.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MiveRel.Core.Utility;

namespace MiveRel.Controls
{
    /// <summary>
    /// 页签头：已打开页面的标签条，标签从左到右排列
    /// </summary>
    public class StarTabHead : StarBorderPanel, ISupportInitialize
    {
        /// <summary>
        /// Cap for one tab when IsLimitWidth is on; MinWidth is the floor for the shared width when
        /// space runs short.
        /// </summary>
        const int LimitWidth = 160;
        const int MinWidth = 40;

        StarTabHeadItem selectedItem;

        public StarTabHead()
        {
            Items = new StarTabHeadItemCollection(this);
        }

        /// <summary>标签项</summary>
        public StarTabHeadItemCollection Items { get; private set; }

        /// <summary>限制标签宽度（单个不超过 160，放不下时平均压缩）</summary>
        public bool IsLimitWidth { get; set; }

        /// <summary>单击标签上的关闭按钮</summary>
        public event EventHandler<StarTabHeadItemEventArgs> ItemCloseClick;

        /// <summary>当前选中的标签</summary>
        public StarTabHeadItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Both the old and the new item repaint so the selected background moves; setting
                // the same item again just repaints it.
                StarTabHeadItem old = selectedItem;
                selectedItem = value;
                if (old != null) old.Invalidate();
                if (value != null) value.Invalidate();
            }
        }

        internal void RaiseItemCloseClick(StarTabHeadItem Item)
        {
            if (ItemCloseClick != null) ItemCloseClick(this, new StarTabHeadItemEventArgs(Item));
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Rectangle area = DisplayRectangle;
            // Hidden items are skipped and take no space.
            StarTabHeadItem[] items = Items.Where(p => p.Visible).ToArray();
            if (items.Length == 0) return;
            // AutoSize items use their measured width; others keep their current Width.
            int[] widths = items.Select(p => p.AutoSize ? p.GetPreferredSize(Size.Empty).Width : p.Width).ToArray();
            if (IsLimitWidth)
            {
                // Example: an area 600 wide with 5 tabs gives min(160, 120) = 120; 20 tabs give
                // 30, raised to 40, so the tabs then run past the right edge.
                int limit = Math.Max(MinWidth, Math.Min(LimitWidth, area.Width / items.Length));
                // The shared cap applies only when the total overflows; otherwise each tab is
                // capped at 160 on its own. Example: widths 200 and 100 in a 600 area sum to 300,
                // so they become 160 and 100.
                if (widths.Sum() > area.Width) widths = widths.Select(w => Math.Min(w, limit)).ToArray();
                else widths = widths.Select(w => Math.Min(w, LimitWidth)).ToArray();
            }
            int x = area.Left;
            for (int i = 0; i < items.Length; i++)
            {
                items[i].SetBounds(x, area.Top, widths[i], area.Height);
                x += widths[i];
            }
        }
    }

    /// <summary>
    /// 关闭标签事件参数
    /// </summary>
    public class StarTabHeadItemEventArgs : EventArgs
    {
        public StarTabHeadItemEventArgs(StarTabHeadItem Item)
        {
            this.Item = Item;
        }

        public StarTabHeadItem Item { get; private set; }
    }

    /// <summary>
    /// 标签项集合：增删同步到页签头的控件
    /// </summary>
    public class StarTabHeadItemCollection : Collection<StarTabHeadItem>
    {
        readonly StarTabHead head;

        internal StarTabHeadItemCollection(StarTabHead Head)
        {
            head = Head;
        }

        /// <summary>
        /// Returns the first match in list order, or null.
        /// </summary>
        public StarTabHeadItem Find(Predicate<StarTabHeadItem> Match)
        {
            return this.FirstOrDefault(p => Match(p));
        }

        protected override void InsertItem(int index, StarTabHeadItem item)
        {
            base.InsertItem(index, item);
            // Adding to Controls makes the head the item's parent, which Selected and the close
            // click depend on.
            head.Controls.Add(item);
            head.PerformLayout();
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal, since afterwards the index refers to
            // another item.
            Detach(this[index]);
            base.RemoveItem(index);
            head.PerformLayout();
        }

        protected override void ClearItems()
        {
            foreach (StarTabHeadItem item in this) Detach(item);
            base.ClearItems();
            head.PerformLayout();
        }

        void Detach(StarTabHeadItem Item)
        {
            // Clearing the selection first repaints the item and keeps SelectedItem from pointing
            // at a removed tab.
            if (head.SelectedItem == Item) head.SelectedItem = null;
            head.Controls.Remove(Item);
        }
    }

    /// <summary>
    /// 页签头的一个标签：图片、文字、关闭按钮
    /// </summary>
    public class StarTabHeadItem : Control
    {
        /// <summary>
        /// Space is the left and right padding, Gap separates image, text and close box, and
        /// CloseSize is the side of the square close box.
        /// </summary>
        const int Space = 8;
        const int Gap = 4;
        const int CloseSize = 14;
        /// <summary>
        /// NoPrefix shows &amp; literally; EndEllipsis trims long text to the width OnPaint gives
        /// it. The same flags are used for measuring.
        /// </summary>
        const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
            | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis;

        Image image;
        bool showClose;
        bool hover;
        bool hoverClose;
        /// <summary>
        /// Color.Empty means the default: white when selected, nothing painted when not.
        /// </summary>
        Color selectedColor = Color.Empty;
        Color unSelectedColor = Color.Empty;

        public StarTabHeadItem()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
        }

        /// <summary>单击标签（不含关闭按钮）</summary>
        public new EventHandler Click { get; set; }

        /// <summary>帮助地址（“chm文件,主题”）</summary>
        public string HelpUrl { get; set; }

        /// <summary>显示关闭按钮</summary>
        public bool ShowClose { set { showClose = value; Changed(); } }

        /// <summary>选中时的背景色（空为白色）</summary>
        public Color SelectedColor { set { selectedColor = value; Invalidate(); } }

        /// <summary>未选中时的背景色（空为透明）</summary>
        public Color UnSelectedColor { set { unSelectedColor = value; Invalidate(); } }

        /// <summary>图片键（ResourceHelper.GetIcon）</summary>
        public string ImageKey
        {
            set
            {
                image = string.IsNullOrEmpty(value) ? null : ResourceHelper.GetIcon(value);
                Changed();
            }
        }

        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; Changed(); }
        }

        bool Selected
        {
            get
            {
                StarTabHead head = Parent as StarTabHead;
                // Selection lives on the parent head, so an item outside a StarTabHead is never
                // selected.
                return head != null && head.SelectedItem == this;
            }
        }

        Rectangle CloseRect
        {
            // Example: a 120x28 tab puts the close box at (98, 7), size 14; with ShowClose off it
            // is empty, so Contains is always false.
            get { return showClose ? new Rectangle(Width - Space - CloseSize, (Height - CloseSize) / 2, CloseSize, CloseSize) : Rectangle.Empty; }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Example: text 50 wide with a 16 px image and a close box gives 16 + 50 + 20 + 18 =
            // 104; height stays as is and proposedSize is ignored.
            int w = Space * 2 + TextRenderer.MeasureText(Text, Font, Size.Empty, Flags).Width;
            if (image != null) w += image.Width + Gap;
            if (showClose) w += CloseSize + Gap;
            return new Size(w, Height);
        }

        /// <summary>
        /// 执行单击
        /// </summary>
        public void PerformClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }

        void Changed()
        {
            // Relayout lets the head recompute this tab's width when text, image, close box or
            // AutoSize change.
            if (Parent != null) Parent.PerformLayout();
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Changed();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool onClose = CloseRect.Contains(e.Location);
            // Repaints only on entering the tab or crossing the close box edge, not on every move.
            if (!hover || onClose != hoverClose)
            {
                hover = true;
                hoverClose = onClose;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hover = hoverClose = false;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Only left clicks act here.
            if (e.Button != MouseButtons.Left) return;
            StarTabHead head = Parent as StarTabHead;
            if (CloseRect.Contains(e.Location))
            {
                // A click on the close box raises the head's event and does not run Click.
                if (head != null) head.RaiseItemCloseClick(this);
            }
            else
            {
                PerformClick();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // One pixel smaller so the border lines fall inside the control.
            Rectangle rc = new Rectangle(0, 0, Width - 1, Height - 1);
            if (Selected)
            {
                using (Brush b = new SolidBrush(selectedColor.IsEmpty ? Color.White : selectedColor))
                    g.FillRectangle(b, rc);
                // Left, top and right edges only, so a selected tab looks open toward the bottom.
                g.DrawLines(SystemPens.ControlDark, new[] { new Point(0, Height - 1), new Point(0, 0), new Point(Width - 1, 0), new Point(Width - 1, Height - 1) });
            }
            else
            {
                // Hover lays a semi-transparent white over the parent; an empty unselected color
                // paints nothing, leaving the transparent background.
                Color back = hover ? Color.FromArgb(120, Color.White) : unSelectedColor;
                if (!back.IsEmpty)
                    using (Brush b = new SolidBrush(back))
                        g.FillRectangle(b, rc);
            }
            int x = Space;
            if (image != null)
            {
                g.DrawImage(image, x, (Height - image.Height) / 2, image.Width, image.Height);
                x += image.Width + Gap;
            }
            // Text ends Gap before the close box, or Space from the right edge; Math.Max keeps the
            // width from going negative on narrow tabs.
            int right = showClose ? CloseRect.Left - Gap : Width - Space;
            TextRenderer.DrawText(g, Text, Font, new Rectangle(x, 0, Math.Max(0, right - x), Height), ForeColor, Flags);
            if (showClose)
            {
                Rectangle cr = CloseRect;
                if (hoverClose) g.FillRectangle(Brushes.IndianRed, cr);
                using (Pen p = new Pen(hoverClose ? Color.White : Color.DimGray, 1.6f))
                {
                    // An X inset 4 px inside the close box, white on a red fill while hovered.
                    g.DrawLine(p, cr.Left + 4, cr.Top + 4, cr.Right - 4, cr.Bottom - 4);
                    g.DrawLine(p, cr.Left + 4, cr.Bottom - 4, cr.Right - 4, cr.Top + 4);
                }
            }
        }
    }
}
