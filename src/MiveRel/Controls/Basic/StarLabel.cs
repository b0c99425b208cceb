/*
 * Transparent label variants: a plain label centred vertically on the left, a hand-cursor link
 * that outlines itself while hovered, and a multi-line link anchored top-left.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 标签(透明底, 文字默认左侧居中)
    /// </summary>
    public class StarLabel : Label
    {
        public StarLabel()
        {
            BackColor = Color.Transparent;
            TextAlign = ContentAlignment.MiddleLeft;
        }
    }

    /// <summary>
    /// 可点击的链接: 手形光标, 鼠标经过时画框(提示文字用 MiveRelExtend.SetToolTip)
    /// </summary>
    public class StarLink : Label
    {
        /// <summary>
        /// True between mouse enter and mouse leave; each change invalidates so OnPaint adds or
        /// removes the border.
        /// </summary>
        private bool hot;

        public StarLink()
        {
            BackColor = Color.Transparent;
            TextAlign = ContentAlignment.MiddleCenter;
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            hot = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            hot = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The outline is drawn over the base label rendering, and never while disabled, even
            // with the mouse over it.
            if (hot && Enabled)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SkinHelper.BorderColor, ButtonBorderStyle.Solid);
            }
        }
    }

    /// <summary>
    /// 多行文字的链接(自动换行, 从左上开始)
    /// </summary>
    public class StarMutilLineLink : StarLink
    {
        public StarMutilLineLink()
        {
            // Only the alignment differs from StarLink; the hover outline and the cursor are
            // inherited.
            TextAlign = ContentAlignment.TopLeft;
        }
    }
}
