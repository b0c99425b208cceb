/*
 * Panel family that takes its background from the skin palette and paints chosen edges.
 * ContainerType and WindowBack both re-run ApplyBack, which picks the colour through
 * SkinHelper.GetBackColor; Border only triggers a repaint. StarGroupBox adds a 30-pixel header bar
 * with the text drawn in it. StarSplitter and StarLine use the same palette.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 带皮肤底色和边框的容器
    /// </summary>
    public class StarBorderPanel : Panel
    {
        /// <summary>
        /// 容器在皮肤中的底色类型
        /// </summary>
        public enum SkinBackColorType
        {
            Normal,
            Normal_Dark,
            Panel,
            SysBtnFace,
            SysControl,
            BackgroundColor,
            部件画布,
            NoFillBackground,
            NoticeTitle,
            NoticeBack,
            NoticeTool,
            NoticeNavigate
        }

        private SkinBackColorType containerType = SkinBackColorType.Normal;
        private FrameBorder border = FrameBorder.All;
        private bool windowBack;

        public StarBorderPanel()
        {
            // ResizeRedraw redraws the edges after a resize. SupportsTransparentBackColor is
            // needed because NoFillBackground maps to Transparent, which WinForms rejects as a
            // BackColor without this style.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            // Applies the Normal colour at construction, before any property is set.
            ApplyBack();
        }

        /// <summary>
        /// 底色类型
        /// </summary>
        public SkinBackColorType ContainerType
        {
            get { return containerType; }
            set { containerType = value; ApplyBack(); }
        }

        /// <summary>
        /// 要画的边框
        /// </summary>
        public FrameBorder Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        /// <summary>
        /// 用窗口底色(白)代替皮肤底色
        /// </summary>
        public bool WindowBack
        {
            get { return windowBack; }
            // While WindowBack is true it overrides ContainerType; turning it off restores the
            // palette colour for the current type.
            set { windowBack = value; ApplyBack(); }
        }

        private void ApplyBack()
        {
            BackColor = windowBack ? SystemColors.Window : SkinHelper.GetBackColor(containerType);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The edges are drawn after the base paint, so they sit on top of the background.
            SkinHelper.DrawBorder(e.Graphics, ClientRectangle, border);
        }
    }

    /// <summary>
    /// 面板
    /// </summary>
    public class StarPanel : StarBorderPanel
    {
    }

    /// <summary>
    /// 带标题栏的分组框: 标题画在上方 30 像素的标题栏里
    /// </summary>
    public class StarGroupBox : StarBorderPanel
    {
        private const int HeaderHeight = 30;

        public StarGroupBox()
        {
            // The top padding keeps docked children 3 pixels below the header bar.
            Padding = new Padding(4, HeaderHeight + 3, 4, 4);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            // A repaint is needed because the header text is drawn by OnPaint, not by the base
            // control.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle header = new Rectangle(0, 0, Width, HeaderHeight);
            using (Brush brush = new SolidBrush(SkinHelper.HeaderColor))
            {
                e.Graphics.FillRectangle(brush, header);
            }
            SkinHelper.DrawBorder(e.Graphics, header, FrameBorder.Bottom);
            // The text is inset 8 pixels on each side, and a long caption ends in an ellipsis.
            header.Inflate(-8, 0);
            TextRenderer.DrawText(e.Graphics, Text, Font, header, Color.FromArgb(32, 31, 53),
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            // The base paint then draws the panel's own Border around the whole client area, over
            // the header.
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// 分隔条(底色随皮肤)
    /// </summary>
    public class StarSplitter : Splitter
    {
        private StarBorderPanel.SkinBackColorType containerType;

        /// <summary>
        /// 底色类型
        /// </summary>
        public StarBorderPanel.SkinBackColorType ContainerType
        {
            get { return containerType; }
            // The palette colour is copied once, when the type is set.
            set { containerType = value; BackColor = SkinHelper.GetBackColor(value); }
        }
    }

    /// <summary>
    /// 一像素的分隔线
    /// </summary>
    public class StarLine : Control
    {
        public StarLine()
        {
            // The line is not selectable and is out of the tab order, so focus skips it.
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            BackColor = SkinHelper.BorderColor;
        }
    }
}
