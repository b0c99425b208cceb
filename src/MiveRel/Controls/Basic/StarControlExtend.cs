/*
 * Wraps an existing control in a titled StarGroupBox that takes over the control's bounds, dock,
 * anchor and place among its siblings, then makes the control fill the box.
 */
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 控件的辅助方法
    /// </summary>
    public static class StarControlExtend
    {
        /// <summary>
        /// 给控件加一个带标题的底框: 框占据控件原来的位置, 控件填满框内
        /// </summary>
        public static void AddBackGroupBox(Control ctl, string title)
        {
            Control parent = ctl.Parent;
            StarGroupBox box = new StarGroupBox();
            box.Text = title;
            box.Bounds = ctl.Bounds;
            box.Dock = ctl.Dock;
            box.Anchor = ctl.Anchor;
            parent.SuspendLayout();
            // The box is put at the control's old child index so docking and z-order among the
            // siblings stay as before; ctl must already have a parent.
            int index = parent.Controls.GetChildIndex(ctl);
            parent.Controls.Add(box);
            parent.Controls.SetChildIndex(box, index);
            box.Controls.Add(ctl);
            ctl.Dock = DockStyle.Fill;
            parent.ResumeLayout(true);
        }
    }
}
