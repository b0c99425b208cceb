/*
 * Base form and base user control that give every window the shared current-user session and shell
 * URL opening. The form also applies the product icon when one is set, mirrors its designer-stored
 * background image and layout onto the real background properties, and fixes its start position
 * before derived OnLoad code runs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Controls;

namespace MiveRel.Window
{
    /// <summary>
    /// 窗体基类: 当前用户, 打开网址, 默认程序图标
    /// </summary>
    public class BaseForm : Form
    {
        private Image backgroundImageStore;
        /// <summary>
        /// Tile matches the default of BackgroundImageLayout, so the stored value and the real
        /// property start out equal.
        /// </summary>
        private ImageLayout backgroundImageLayoutStore = ImageLayout.Tile;

        public BaseForm()
        {
            if (ProductHelper.ApplicationIcon != null)
            {
                this.Icon = ProductHelper.ApplicationIcon;
            }
        }

        /// <summary>
        /// 当前用户(会话)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserInfo CurrentUser
        {
            // Read from the shared static session on every access, so all forms see the same user
            // and nothing is cached per form.
            get { return UserHelper.Current; }
        }

        /// <summary>
        /// 设计时保存的背景图, 同时作为窗体背景
        /// </summary>
        public Image BackgroundImageStore
        {
            get { return backgroundImageStore; }
            set
            {
                backgroundImageStore = value;
                // Setting BackgroundImage directly does not update the store, so the two can drift
                // apart; only this setter keeps them equal.
                this.BackgroundImage = value;
            }
        }

        /// <summary>
        /// 设计时保存的背景图布局
        /// </summary>
        public ImageLayout BackgroundImageLayoutStore
        {
            get { return backgroundImageLayoutStore; }
            set
            {
                backgroundImageLayoutStore = value;
                this.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// 先居中再执行派生类的 OnLoad: Mono 在 OnLoad 之后才按 StartPosition 居中, 会盖掉 OnLoad 里设的位置
        /// (嵌入其他窗体的非顶层窗体如锁定界面不按 StartPosition 定位, Mono 却仍居中: 改为手动)
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            if (!TopLevel)
            {
                StartPosition = FormStartPosition.Manual;
            }
            else if (StartPosition == FormStartPosition.CenterScreen)
            {
                CenterToScreen();
                StartPosition = FormStartPosition.Manual;
            }
            // Only CenterScreen is centered here; CenterParent and other modes are left to the
            // runtime, and Load handlers run after this with Manual already set.
            base.OnLoad(e);
        }

        /// <summary>
        /// 用系统外壳打开网址
        /// </summary>
        public void OpenUrl(string url)
        {
            HttpHelper.ShellOpen(url);
        }
    }

    /// <summary>
    /// 用户控件基类: 当前用户, 打开网址
    /// </summary>
    public class BaseUserControl : StarBorderPanel
    {
        /// <summary>
        /// 当前用户(会话)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserInfo CurrentUser
        {
            get { return UserHelper.Current; }
        }

        /// <summary>
        /// 用系统外壳打开网址
        /// </summary>
        public void OpenUrl(string url)
        {
            HttpHelper.ShellOpen(url);
        }
    }
}
