/*
 * Base class for plugin home pages. InitializePage stores the host, setting, assist panel and
 * popup flag, and must run before InitializeRightPanel, which docks the stored panel at the right;
 * a navigation panel can be docked at the left. RequestClosePage asks CheckCanClose before calling
 * back, and PerformClosePage detaches both docked panels again.
 */
using System;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Core;

namespace MiveRel.Window
{
    /// <summary>
    /// 主页基类: 承载左侧导航与右侧辅助面板的插件页面
    /// </summary>
    public class BaseHomePage : BaseUserControl, IPluginPage
    {
        /// <summary>
        /// 页签
        /// </summary>
        public Control PageHeader { get; set; }

        /// <summary>
        /// 主页的功能设置
        /// </summary>
        public SettingInfo Setting { get; private set; }

        /// <summary>
        /// 宿主
        /// </summary>
        protected IPluginPageController Controller { get; private set; }

        /// <summary>
        /// 右侧辅助面板
        /// </summary>
        protected Control AssistPanel { get; private set; }

        /// <summary>
        /// 是否弹出显示
        /// </summary>
        protected bool IsPopup { get; private set; }

        /// <summary>
        /// 左侧导航面板
        /// </summary>
        private BaseUserControl Navigate;

        public virtual void InitializePage(IPluginPageController controller, SettingInfo setting, Control assistPanel, bool isPopup)
        {
            Controller = controller;
            Setting = setting;
            AssistPanel = assistPanel;
            IsPopup = isPopup;
        }

        /// <summary>
        /// 把导航面板停靠在主页左侧
        /// </summary>
        public virtual void InitializeLeftNavigate(BaseUserControl navigate)
        {
            Navigate = navigate;
            navigate.Dock = DockStyle.Left;
            this.Controls.Add(navigate);
            // SendToBack puts the panel last in z-order, and WinForms docks controls from the back
            // first, so it takes the outermost left edge before other docked controls.
            navigate.SendToBack();
        }

        /// <summary>
        /// 把辅助面板停靠在主页右侧
        /// </summary>
        public virtual void InitializeRightPanel()
        {
            // Null until InitializePage supplies a panel, so calling this first does nothing.
            if (AssistPanel != null)
            {
                AssistPanel.Dock = DockStyle.Right;
                this.Controls.Add(AssistPanel);
                AssistPanel.SendToBack();
            }
        }

        /// <summary>
        /// 刷新页面显示
        /// </summary>
        public virtual void RefreshPage(RefreshMode mode)
        {
            // The refresh mode is ignored here; this only repaints the control synchronously.
            this.Refresh();
        }

        public virtual bool CheckCanClose()
        {
            return true;
        }

        public void RequestClosePage(EventHandler onClosed)
        {
            if (CheckCanClose())
            {
                onClosed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 关闭: 交还导航与辅助面板
        /// </summary>
        public virtual void PerformClosePage()
        {
            // Removed only while still parented here; Remove does not dispose the panel, so it
            // survives this page being disposed.
            if (Navigate != null && Navigate.Parent == this)
            {
                this.Controls.Remove(Navigate);
            }
            if (AssistPanel != null && AssistPanel.Parent == this)
            {
                this.Controls.Remove(AssistPanel);
            }
        }
    }
}
