/*
 * Command controls for a StarCommandBar. StarCommandLink paints an optional icon and single-line
 * text itself, sizes its width to that content when AutoSize is on, and highlights while hovered.
 * StarCommandLabel reuses the same drawing with the hover highlight and hand cursor turned off.
 * Changes to text, font, image and size adjustment all go through ContentChanged, which resizes
 * and then repaints.
 */
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Core.Utility;

namespace MiveRel.Controls
{
    /// <summary>
    /// 命令栏：CommandCollection.CreateControl 的容器，背景按 ContainerType 着色
    /// </summary>
    public class StarCommandBar : StarBorderPanel
    {
    }

    /// <summary>
    /// 链接式命令按钮：图片 + 文字，鼠标经过时高亮
    /// </summary>
    public class StarCommandLink : Control
    {
        /// <summary>
        /// Gap separates the icon from the text; Space pads each side of the content.
        /// </summary>
        const int Gap = 4;
        const int Space = 8;
        const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix;

        Image image;
        string imageKey;
        bool hover;
        HorizontalAlignment align = HorizontalAlignment.Center;
        HorizontalAlignment imageAlign = HorizontalAlignment.Left;
        FrameBorder border = FrameBorder.All;
        int autoSizeAdjust;

        public StarCommandLink()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            // IsLink is a virtual call from the constructor that reaches StarCommandLabel's
            // override, so labels keep the default cursor.
            if (IsLink) Cursor = Cursors.Hand;
        }

        /// <summary>是否响应鼠标（标签不响应）</summary>
        protected virtual bool IsLink { get { return true; } }

        /// <summary>图片键（ResourceHelper.GetIcon）</summary>
        public string ImageKey
        {
            set
            {
                // Setting the same key returns early, skipping the icon reload and the resize.
                if (imageKey == value) return;
                imageKey = value;
                image = string.IsNullOrEmpty(value) ? null : ResourceHelper.GetIcon(value);
                ContentChanged();
            }
        }

        internal HorizontalAlignment Align { set { align = value; Invalidate(); } }
        internal HorizontalAlignment ImageAlign { set { imageAlign = value; Invalidate(); } }
        internal FrameBorder Border { set { border = value; Invalidate(); } }
        internal int AutoSizeAdjust { set { autoSizeAdjust = value; ContentChanged(); } }

        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; ContentChanged(); }
        }

        int TextWidth { get { return TextRenderer.MeasureText(Text, Font, Size.Empty, Flags).Width; } }

        int ContentWidth { get { return TextWidth + (image == null ? 0 : image.Width + Gap); } }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Preferred width is the content plus two paddings plus the adjustment, with height
            // unchanged: 40-pixel text with a 16-pixel icon gives 40+16+4+16 = 76 before
            // AutoSizeAdjust.
            return new Size(ContentWidth + Space * 2 + autoSizeAdjust, Height);
        }

        void ContentChanged()
        {
            // Width follows the content only in AutoSize mode; otherwise the width set by the
            // owner stays.
            if (AutoSize) Width = System.Math.Max(0, GetPreferredSize(Size.Empty).Width);
            Invalidate();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            ContentChanged();
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            ContentChanged();
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            hover = true;
            Invalidate();
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            hover = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (hover && IsLink && Enabled)
            {
                // The hover fill is the highlight colour at alpha 60; any Border other than None
                // adds a full one-pixel outline.
                using (Brush b = new SolidBrush(Color.FromArgb(60, SystemColors.Highlight)))
                    g.FillRectangle(b, ClientRectangle);
                if (border != FrameBorder.None)
                    using (Pen p = new Pen(SystemColors.Highlight))
                        g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }
            int tw = TextWidth;
            int cw = tw + (image == null ? 0 : image.Width + Gap);
            // Where the content starts: with Width 100 and content 60, Center gives 20, Left gives
            // 8 and Right gives 32.
            int x = align == HorizontalAlignment.Left ? Space : align == HorizontalAlignment.Right ? Width - Space - cw : (Width - cw) / 2;
            int imageX = x;
            if (image != null)
            {
                // With the image on the left, the icon is drawn at 20 and the text at 40; with it
                // on the right, the text stays at 20 and the icon goes to 20+40+4 = 64 for
                // 40-pixel text.
                if (imageAlign == HorizontalAlignment.Right) imageX = x + tw + Gap;
                else x += image.Width + Gap;
                g.DrawImage(image, imageX, (Height - image.Height) / 2, image.Width, image.Height);
            }
            // The text rectangle is one pixel wider than measured, and disabled text is drawn in
            // GrayText.
            TextRenderer.DrawText(g, Text, Font, new Rectangle(x, 0, tw + 1, Height), Enabled ? ForeColor : SystemColors.GrayText, Flags);
        }
    }

    /// <summary>
    /// 标签式命令：只显示，不响应鼠标
    /// </summary>
    public class StarCommandLabel : StarCommandLink
    {
        protected override bool IsLink { get { return false; } }
    }
}
