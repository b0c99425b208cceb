/*
 * Modal window that hosts a plugin page. The constructor sizes the window from the setting's first
 * two parameters and docks the page in. It then runs the page's initialize, right-panel and
 * full-refresh steps, in that order. Closing happens in two phases: the first close is cancelled
 * and the page is asked. The page's callback sets a flag and posts Close again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Window;

namespace MiveRel.Client
{
    /// <summary>
    /// 弹出式功能页的宿主窗口，大小取自功能设置的参数（宽, 高）
    /// </summary>
    public class PopupPageHost : BaseForm
    {
        private IPluginPage Page;
        /// <summary>
        /// This flag stays false until the page agrees to close; only then does OnFormClosing let a
        /// close through.
        /// </summary>
        private bool bCanClose = false;

        private PopupPageHost(IPluginPageController Controller, SettingInfo Setting, IPluginPage Page)
        {
            this.Page = Page;
            Text = Setting.ShowText;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // e.g. Parameter ["640", "480"] gives a 640x480 client area; a null list or fewer than
            // two values falls back to 800x600.
            if (Setting.Parameter != null && Setting.Parameter.Count >= 2)
            {
                ClientSize = new Size(Convert.ToInt32(Setting.Parameter[0]), Convert.ToInt32(Setting.Parameter[1]));
            }
            else
            {
                ClientSize = new Size(800, 600);
            }
            Control ctrl = Page as Control;
            ctrl.Dock = DockStyle.Fill;
            Controls.Add(ctrl);
            Page.InitializePage(Controller, Setting, new Control(), true);
            Page.InitializeRightPanel();
            Page.RefreshPage(RefreshMode.Full);
        }

        /// <summary>
        /// 关闭前请求页面同意（页面同意后再关闭）
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!bCanClose)
            {
                e.Cancel = true;
                Page.RequestClosePage((o, ev) =>
                {
                    bCanClose = true;
                    // BeginInvoke defers the second Close until the current closing event has
                    // finished, instead of closing from inside the callback.
                    BeginInvoke(new Action(Close));
                });
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// 在宿主窗口中模态显示弹出式页面，关闭时随窗口释放
        /// </summary>
        /// <param name="Owner">主窗口（页面的控制器）</param>
        /// <param name="Setting">功能设置</param>
        /// <param name="Page">页面</param>
        public static void Exec(Form Owner, SettingInfo Setting, IPluginPage Page)
        {
            using (PopupPageHost host = new PopupPageHost(Owner as IPluginPageController, Setting, Page))
            {
                // Owner is both the dialog owner and the page's controller; if it does not
                // implement IPluginPageController, the controller passed is null.
                host.ShowDialog(Owner);
            }
        }
    }
}
