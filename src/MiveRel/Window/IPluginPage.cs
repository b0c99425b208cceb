/*
 * Defines the two-way contract between plugin pages and the window that hosts them. InitializePage
 * has to come first, since BaseHomePage stores the controller, setting and assist panel there and
 * InitializeRightPanel reads that panel; a left navigation may then be docked, and RefreshPage
 * repaints. RequestClosePage calls onClosed only if CheckCanClose allows, while PerformClosePage
 * detaches shared panels. The controller side exposes window geometry, the current user, page
 * lookup and opening, a mask layer, and creating objects or invoking methods by file and class
 * name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Core;

namespace MiveRel.Window
{
    /// <summary>
    /// 插件页面(由 SettingInfo.DllName/ClassName 反射创建的控件)
    /// </summary>
    public interface IPluginPage
    {
        /// <summary>
        /// 页面的页签
        /// </summary>
        Control PageHeader { get; set; }

        /// <summary>
        /// 请求关闭页面, 允许关闭时调用 onClosed
        /// </summary>
        void RequestClosePage(EventHandler onClosed);

        /// <summary>
        /// 页面能否关闭
        /// </summary>
        bool CheckCanClose();

        /// <summary>
        /// 强制关闭页面
        /// </summary>
        void PerformClosePage();

        /// <summary>
        /// 初始化右侧(辅助)面板
        /// </summary>
        void InitializeRightPanel();

        /// <summary>
        /// 刷新页面
        /// </summary>
        void RefreshPage(RefreshMode mode);

        /// <summary>
        /// 初始化页面
        /// </summary>
        void InitializePage(IPluginPageController controller, SettingInfo setting, Control assistPanel, bool isPopup);

        /// <summary>
        /// 初始化左侧导航
        /// </summary>
        void InitializeLeftNavigate(BaseUserControl navigate);
    }

    /// <summary>
    /// 插件页面的宿主(主窗体)
    /// </summary>
    public interface IPluginPageController
    {
        bool WindowMaximized { get; }

        Point Location { get; }

        Size Size { get; }

        UserInfo CurrentUser { get; }

        object CreateInstance(string fileName, string className);

        IPluginPage FindPage(SettingInfo setting);

        IPluginPage CreatePage(SettingInfo setting);

        bool OpenPage(SettingInfo setting);

        void OpenPage(IPluginPage page, SettingInfo setting);

        void ClosePage(IPluginPage page);

        void ShowMaskLayer();

        void HideMaskLayer();

        object InvokeStatic(string fileName, string className, string methodName, params object[] args);

        object InvokeExec(string fileName, string className, params object[] args);
    }
}
