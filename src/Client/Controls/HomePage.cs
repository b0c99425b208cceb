/*
 * Default home page: a centred welcome label fills the page, and the navigation control is sized
 * from the user's saved LeftSideSize habit before it goes to the base class.
 */
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Window;

namespace MiveRel.Client
{
    /// <summary>
    /// 默认主页：左侧为功能导航（宽度取习惯 LeftSideSize），其余为欢迎信息
    /// </summary>
    public class HomePage : BaseHomePage
    {
        private Label lblWelcome;

        public HomePage()
        {
            ContainerType = SkinBackColorType.部件画布;
            Border = FrameBorder.None;
            lblWelcome = new Label();
            lblWelcome.Dock = DockStyle.Fill;
            lblWelcome.TextAlign = ContentAlignment.MiddleCenter;
            lblWelcome.Font = new Font(Font.FontFamily, 16F);
            lblWelcome.BackColor = Color.Transparent;
            Controls.Add(lblWelcome);
        }

        /// <summary>
        /// 导航停靠在左侧，宽度取习惯设置
        /// </summary>
        public override void InitializeLeftNavigate(BaseUserControl navigate)
        {
            int width;
            // A missing, non-numeric or non-positive LeftSideSize leaves the navigation at its
            // current width; e.g. "220" gives 220 pixels, while "0" or "abc" changes nothing.
            if (int.TryParse(CurrentUser.Habit.GetValue("LeftSideSize"), out width) && width > 0)
            {
                navigate.Width = width;
            }
            // The width is set before the base call, so the base class receives the navigation
            // already sized.
            base.InitializeLeftNavigate(navigate);
        }

        /// <summary>
        /// 刷新欢迎信息
        /// </summary>
        public override void RefreshPage(RefreshMode mode)
        {
            // When EmployeeName is null, the user id is shown instead; the text is rebuilt on
            // every refresh, so it follows the current user.
            lblWelcome.Text = string.Format("{0}，欢迎使用{1}", CurrentUser.EmployeeName ?? CurrentUser.UserId, ProductHelper.Application);
            base.RefreshPage(mode);
        }
    }
}
