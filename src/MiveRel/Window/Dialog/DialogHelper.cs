/*
 * Shows a plugin page filling a fixed-size modal dialog, initialized as a popup, and keeps the
 * dialog open while the page refuses to close.
 */
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Core;

namespace MiveRel.Window.Dialog
{
    /// <summary>
    /// 对话框帮助
    /// </summary>
    public static class DialogHelper
    {
        /// <summary>
        /// 在指定大小的模态窗口中显示插件页面
        /// </summary>
        public static void PopWinForm(IPluginPageController owner, SettingInfo setting, IPluginPage page, Size size)
        {
            if (page == null)
            {
                return;
            }
            Control ctrl = (Control)page;
            using (BaseForm frm = new BaseForm())
            {
                frm.Text = setting.ShowText;
                frm.Size = size;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowInTaskbar = false;
                frm.MinimizeBox = false;
                ctrl.Dock = DockStyle.Fill;
                frm.Controls.Add(ctrl);
                // An empty placeholder stands in for the assist panel, so InitializeRightPanel
                // docks a blank control instead of skipping.
                page.InitializePage(owner, setting, new Control(), true);
                page.InitializeRightPanel();
                page.RefreshPage(RefreshMode.Full);
                frm.FormClosing += (o, e) => e.Cancel = !page.CheckCanClose();
                // A host that is not a window gives a null owner here, and ShowDialog then uses
                // the active window.
                frm.ShowDialog(owner as IWin32Window);
            }
        }
    }
}
