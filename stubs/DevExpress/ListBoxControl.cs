// Stand-in for DevExpress (替身): 可由使用者绘制各项的列表框, 基于 WinForms 的 ListBox. 依调用方自行编写, 并非取自 DevExpress.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// 列表框: 每项先清底, 再交 DrawItem 绘制; 未处理 (Handled 为假) 时按默认方式绘制
    /// </summary>
    public class ListBoxControl : ListBox
    {
        public ListBoxControl()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            IntegralHeight = false;
            BackColor = SystemColors.Window;
        }

        /// <summary>
        /// 绘制一项
        /// </summary>
        public new event ListBoxDrawItemEventHandler DrawItem;

        /// <summary>
        /// 选中项序号; 超出范围的值被忽略
        /// </summary>
        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set
            {
                if (value >= -1 && value < Items.Count)
                    base.SelectedIndex = value;
            }
        }

        /// <summary>
        /// 取某一项的显示文字
        /// </summary>
        public string GetItemText(int index)
        {
            return GetItemText(Items[index]);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            using (var back = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(back, e.Bounds);
            var args = new ListBoxDrawItemEventArgs(e.Graphics, e.Bounds, e.Index);
            DrawItem?.Invoke(this, args);
            if (args.Handled)
                return;
            bool selected = (e.State & DrawItemState.Selected) != 0;
            if (selected)
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
            TextRenderer.DrawText(e.Graphics, GetItemText(e.Index), Font, e.Bounds,
                selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }
    }

    /// <summary>
    /// 列表框绘制一项的参数
    /// </summary>
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the DevExpress event args, these carry no item, state or appearance, so a handler
        /// cannot tell from them whether the item is selected.
        /// </summary>
        public ListBoxDrawItemEventArgs(Graphics graphics, Rectangle bounds, int index)
        {
            Graphics = graphics;
            Bounds = bounds;
            Index = index;
        }

        /// <summary>
        /// 项的序号
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// 绘图对象
        /// </summary>
        public Graphics Graphics { get; private set; }

        /// <summary>
        /// 项的区域
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// 使用者已绘制, 不再默认绘制
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// 列表框绘制一项
    /// </summary>
    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);
}
