// 替身: 代替各业务子系统的插件 DLL 中的页面 (IPluginPage), 只显示它是为哪个功能设置打开的
using System;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Window;

namespace MiveRel.Plugins
{
    /// <summary>
    /// 演示页面: 显示功能设置的名称、功能名与参数
    /// </summary>
    public class DemoPage : UserControl, IPluginPage
    {
        private Label lblSetting;

        public DemoPage()
        {
            BackColor = Color.White;
            lblSetting = new Label();
            lblSetting.Name = "lblSetting";
            lblSetting.Dock = DockStyle.Fill;
            lblSetting.TextAlign = ContentAlignment.MiddleCenter;
            lblSetting.Font = new Font(Font.FontFamily, 14F);
            Controls.Add(lblSetting);
        }

        public Control PageHeader { get; set; }

        /// <summary>
        /// 显示打开它的功能设置
        /// </summary>
        public void InitializePage(IPluginPageController controller, SettingInfo setting, Control assistPanel, bool isPopup)
        {
            lblSetting.Text = string.Format("{0} ({1}) {2}", setting.ShowText, setting.FuncName, string.Join(",", setting.Parameter)).Trim();
        }

        /// <summary>
        /// 没有未保存的数据, 总能关闭
        /// </summary>
        public bool CheckCanClose()
        {
            return true;
        }

        /// <summary>
        /// 能关闭时通知宿主关闭
        /// </summary>
        public void RequestClosePage(EventHandler onClosed)
        {
            if (CheckCanClose())
            {
                onClosed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 强制关闭: 页面没有要释放的资源
        /// </summary>
        public void PerformClosePage()
        {
        }

        /// <summary>
        /// 页面不使用右侧面板
        /// </summary>
        public void InitializeRightPanel()
        {
        }

        public void RefreshPage(RefreshMode mode)
        {
            Refresh();
        }

        /// <summary>
        /// 页面不承载左侧导航
        /// </summary>
        public void InitializeLeftNavigate(BaseUserControl navigate)
        {
        }
    }
}
