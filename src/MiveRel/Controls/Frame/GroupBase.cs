/*
 * A collapsible panel. GroupBase docks a GroupHeader to the top and a Body panel to fill the rest,
 * and a click on the header or on its title label calls Toggle, which flips Collapse and raises
 * CollapseChanged. Collapse hides Body and shrinks the group to the header, or restores
 * DefaultHeight, then has the header repaint its arrow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 可折叠的分组：标题栏（图标、标题、折叠符号）+ 内容区，单击标题栏折叠/展开
    /// </summary>
    public class GroupBase : Panel
    {
        bool collapse;

        public GroupBase()
        {
            Body = new Panel();
            Body.Dock = DockStyle.Fill;
            Header = new GroupHeader(this);
            Header.Dock = DockStyle.Top;
            // Body is added first and Header last, so docking places the header at the top before
            // Body fills the remaining space.
            Controls.Add(Body);
            Controls.Add(Header);
        }

        /// <summary>内容区</summary>
        public Panel Body { get; private set; }

        /// <summary>标题栏</summary>
        public GroupHeader Header { get; private set; }

        /// <summary>标题链接</summary>
        public Label LinkTitle { get { return Header.Title; } }

        /// <summary>标题</summary>
        public string Title { set { Header.Title.Text = value; } }

        /// <summary>展开时的高度</summary>
        public int DefaultHeight { get; set; }

        /// <summary>用户折叠/展开后触发</summary>
        public event EventHandler CollapseChanged;

        /// <summary>
        /// 是否折叠：折叠只留标题栏，展开恢复 DefaultHeight
        /// </summary>
        public bool Collapse
        {
            get { return collapse; }
            set
            {
                collapse = value;
                Body.Visible = !value;
                // Collapsed height is the header height plus vertical padding, 31 with no padding;
                // expanding with DefaultHeight 0 keeps the current height.
                if (value) Height = Header.Height + Padding.Vertical;
                else if (DefaultHeight > 0) Height = DefaultHeight;
                Header.Invalidate();
            }
        }

        internal void Toggle()
        {
            // Setting Collapse in code raises no event; only this path, reached from clicks on the
            // header, raises CollapseChanged.
            Collapse = !collapse;
            if (CollapseChanged != null) CollapseChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 分组标题栏
    /// </summary>
    public class GroupHeader : StarBorderPanel
    {
        readonly GroupBase group;
        Image headerImage;

        internal GroupHeader(GroupBase Group)
        {
            group = Group;
            Height = 31;
            // Left padding 26 leaves room for the 16-pixel icon drawn at X 5, and right padding 20
            // for the arrow drawn 10 pixels from the edge.
            Padding = new Padding(26, 0, 20, 0);
            Border = FrameBorder.Bottom;
            ContainerType = SkinBackColorType.Normal_Dark;
            Cursor = Cursors.Hand;
            Title = new Label();
            Title.Dock = DockStyle.Fill;
            Title.TextAlign = ContentAlignment.MiddleLeft;
            Title.BackColor = Color.Transparent;
            Title.AutoEllipsis = true;
            // The title label fills the header and takes its clicks, so it toggles the group
            // itself.
            Title.Click += (o, e) => group.Toggle();
            Controls.Add(Title);
        }

        internal Label Title { get; private set; }

        /// <summary>标题图标</summary>
        public Image HeaderImage
        {
            set
            {
                headerImage = value;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            group.Toggle();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (headerImage != null)
                g.DrawImage(headerImage, 5, (Height - 16) / 2, 16, 16);
            // 折叠符号：折叠时向下，展开时向上
            int cx = Width - 10, cy = Height / 2;
            // A triangle 8 wide and 4 tall centred at (Width-10, Height/2), apex below when
            // collapsed and above when expanded; with Height 31, cy is 15.
            Point[] arrow = group.Collapse
                ? new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) }
                : new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 2) };
            g.FillPolygon(Brushes.DimGray, arrow);
        }
    }
}
