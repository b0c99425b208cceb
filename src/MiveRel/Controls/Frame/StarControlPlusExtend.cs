/*
 * Shows a bordered white label in the middle of a control's client area as a please-wait layer,
 * runs the caller's work synchronously and returns its result. The layer is found by a fixed
 * control name in Owner.Controls, so ShowWaitForm adds it at most once, ResizeWaitFrom recenters
 * it and CloseWaitForm removes and disposes it. Callers must call CloseWaitForm themselves after
 * the work returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 等待提示：在控件（窗体）中央显示“请稍候”层
    /// </summary>
    public static class StarControlPlusExtend
    {
        /// <summary>
        /// Key under which the label sits in Owner.Controls; all three public methods find the
        /// layer by this name.
        /// </summary>
        const string WaitName = "__StarWaitForm";

        /// <summary>
        /// 显示等待层后执行 Work 并返回其结果（等待层由 CloseWaitForm 关闭）
        /// </summary>
        public static T ShowWaitForm<T>(Control Owner, Func<T> Work)
        {
            if (Owner.Controls[WaitName] == null)
            {
                Label wait = new Label();
                wait.Name = WaitName;
                wait.Text = "正在处理，请稍候...";
                wait.TextAlign = ContentAlignment.MiddleCenter;
                wait.BorderStyle = BorderStyle.FixedSingle;
                wait.BackColor = Color.White;
                wait.Size = new Size(220, 50);
                Owner.Controls.Add(wait);
                Center(Owner, wait);
                wait.BringToFront();
                // Refresh paints the label at once, because Work runs on this same thread right
                // after and painting would otherwise wait until it returns.
                wait.Refresh();
            }
            return Work();
        }

        /// <summary>
        /// 关闭等待层
        /// </summary>
        public static void CloseWaitForm(Control Owner)
        {
            Control wait = Owner.Controls[WaitName];
            if (wait != null)
            {
                Owner.Controls.Remove(wait);
                wait.Dispose();
            }
        }

        /// <summary>
        /// 窗体大小变化后让等待层保持居中
        /// </summary>
        public static void ResizeWaitFrom(Form Owner)
        {
            Control wait = Owner.Controls[WaitName];
            if (wait != null) Center(Owner, wait);
        }

        static void Center(Control Form, Control Wait)
        {
            // Example: an 800x600 client area and the 220x50 label give (290, 275); a client area
            // smaller than the label gives negative coordinates.
            Wait.Location = new Point((Form.ClientSize.Width - Wait.Width) / 2, (Form.ClientSize.Height - Wait.Height) / 2);
        }
    }
}
