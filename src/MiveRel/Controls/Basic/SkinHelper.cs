/*
 * Shared skin state and drawing helpers with a fixed colour palette. LoadStyle reads the saved
 * ThemeSkin to decide whether the built-in style applies, then repaints every open form.
 * StarBorderPanel and the other Star controls take their background colours from GetBackColor and
 * their edges from DrawBorder. CurrentMainForm and IsUseLeftNavigate are plain settable values
 * shared with other code.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using MiveRel.Client;

namespace MiveRel.Controls
{
    /// <summary>
    /// 皮肤: 当前风格、主窗体、各容器底色与边框的绘制(固定调色板)
    /// </summary>
    public static class SkinHelper
    {
        /// <summary>边框与分隔线的颜色</summary>
        internal static readonly Color BorderColor = Color.FromArgb(160, 180, 210);

        /// <summary>分组框标题栏的底色</summary>
        internal static readonly Color HeaderColor = Color.FromArgb(220, 230, 245);

        /// <summary>
        /// 当前主窗体(登录时为登录窗体)
        /// </summary>
        public static Form CurrentMainForm { get; set; }

        /// <summary>
        /// 是否使用左侧导航
        /// </summary>
        public static bool IsUseLeftNavigate { get; set; }

        /// <summary>
        /// 是否使用青岚(Quavevo)自带风格(未选用其它已登记的 DevExpress 皮肤)
        /// </summary>
        public static bool IsUseQuavevoStyle { get; private set; } = true;

        /// <summary>
        /// 选中行的颜色
        /// </summary>
        public static Color SelectRowColor
        {
            get { return Color.FromArgb(120, 170, 230); }
        }

        /// <summary>
        /// 鼠标所在项的颜色
        /// </summary>
        public static Color FocusColor
        {
            get { return Color.FromArgb(200, 225, 250); }
        }

        /// <summary>
        /// 装载保存的皮肤(SaveState.ThemeSkin): 是已登记的外来皮肤则不用青岚风格; 随后重画已打开的窗体
        /// </summary>
        public static void LoadStyle()
        {
            string skinName = SaveState.ThemeSkin;
            bool foreign = false;
            foreach (SkinContainer skin in SkinManager.Default.Skins)
            {
                // A skin counts as foreign only when it is registered under the saved name and its
                // type comes from another assembly; an unknown or empty name keeps the built-in
                // style.
                if (skin.SkinName == skinName && skin.GetType().Assembly != typeof(SkinHelper).Assembly)
                {
                    foreign = true;
                }
            }
            IsUseQuavevoStyle = !foreign;
            foreach (Form form in Application.OpenForms)
            {
                // Invalidate(true) also repaints child controls, so they pick up the new style.
                form.Invalidate(true);
            }
        }

        /// <summary>
        /// 把图片的一块(srcX, srcY, srcWidth, srcHeight)画满目标区域
        /// </summary>
        public static void DrawBackGround(Graphics g, Image image, Rectangle dest, int srcX, int srcY, int srcWidth, int srcHeight)
        {
            // 先取出这一块再画满目标区域: libgdiplus 在源、目标等高(或等宽)时不缩放另一方向
            using (Bitmap part = new Bitmap(srcWidth, srcHeight))
            {
                // The scratch bitmap is the size of the source block; a srcWidth or srcHeight of
                // zero or less makes the Bitmap constructor throw.
                using (Graphics pg = Graphics.FromImage(part))
                {
                    pg.DrawImage(image, new Rectangle(0, 0, srcWidth, srcHeight), srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel);
                }
                // Drawing the whole scratch bitmap into dest scales it in both directions at once.
                g.DrawImage(part, dest);
            }
        }

        /// <summary>
        /// 各容器类型的底色
        /// </summary>
        internal static Color GetBackColor(StarBorderPanel.SkinBackColorType type)
        {
            // Normal and any value not listed fall through to the default light colour.
            switch (type)
            {
                case StarBorderPanel.SkinBackColorType.Normal_Dark: return Color.FromArgb(220, 228, 240);
                case StarBorderPanel.SkinBackColorType.Panel: return Color.FromArgb(214, 224, 238);
                case StarBorderPanel.SkinBackColorType.SysBtnFace: return SystemColors.ButtonFace;
                case StarBorderPanel.SkinBackColorType.SysControl: return SystemColors.Control;
                case StarBorderPanel.SkinBackColorType.BackgroundColor: return Color.FromArgb(232, 238, 247);
                case StarBorderPanel.SkinBackColorType.部件画布: return Color.FromArgb(250, 251, 253);
                case StarBorderPanel.SkinBackColorType.NoFillBackground: return Color.Transparent;
                case StarBorderPanel.SkinBackColorType.NoticeTitle: return Color.FromArgb(198, 216, 240);
                case StarBorderPanel.SkinBackColorType.NoticeBack: return Color.White;
                case StarBorderPanel.SkinBackColorType.NoticeTool: return Color.FromArgb(232, 238, 247);
                case StarBorderPanel.SkinBackColorType.NoticeNavigate: return Color.FromArgb(222, 231, 245);
                default: return Color.FromArgb(240, 244, 250);
            }
        }

        /// <summary>
        /// 在区域边缘画所选的边框线
        /// </summary>
        internal static void DrawBorder(Graphics g, Rectangle r, FrameBorder border)
        {
            using (Pen pen = new Pen(BorderColor))
            {
                // The last pixel inside a rectangle is at Right-1 and Bottom-1; e.g. a 100-wide
                // area at Left 0 gets its right edge at x=99.
                int right = r.Right - 1, bottom = r.Bottom - 1;
                // Each side is tested on its own, so flags combine; e.g. Left|Top draws two lines,
                // and None draws nothing.
                if ((border & FrameBorder.Left) != 0) g.DrawLine(pen, r.Left, r.Top, r.Left, bottom);
                if ((border & FrameBorder.Top) != 0) g.DrawLine(pen, r.Left, r.Top, right, r.Top);
                if ((border & FrameBorder.Right) != 0) g.DrawLine(pen, right, r.Top, right, bottom);
                if ((border & FrameBorder.Bottom) != 0) g.DrawLine(pen, r.Left, bottom, right, bottom);
            }
        }
    }
}
