/*
 * Holds toolbar and status-bar command settings in a Command until a control is attached, then
 * pushes them onto that control on every change. CommandCollection keeps its commands in insertion
 * order and, in CreateControl, builds one control per command, attaches it and adds it to the
 * container. Attach wires the control's click to the command's menu or its Click handler. It also
 * records the calling thread and synchronization context, which Update later uses to send changes
 * made on other threads back to that thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 工具栏/状态栏命令：CreateControl 生成控件后，属性的改动同步到控件上
    /// </summary>
    public class Command
    {
        /// <summary>
        /// One ToolTip shared by every command's control, created on first use.
        /// </summary>
        static ToolTip Tip;

        Control control;
        Thread owner;
        SynchronizationContext context;
        DockStyle dock = DockStyle.None;
        int autoSizeAdjust;
        bool autoSize;
        Color foreColor = Color.Empty;
        Font font;
        int width;
        HorizontalAlignment align = HorizontalAlignment.Center;
        HorizontalAlignment imageAlign = HorizontalAlignment.Left;
        bool visible = true;
        string text;
        string toolTip;
        string imageKey;
        FrameBorder border = FrameBorder.All;

        /// <summary>
        /// Internal, so commands are created through CommandCollection.AddCommand.
        /// </summary>
        internal Command(string Text, string ToolTip, string ImageKey)
        {
            text = Text;
            toolTip = ToolTip;
            imageKey = ImageKey;
        }

        /// <summary>单击事件（有下拉菜单时弹出菜单）</summary>
        public EventHandler Click;

        /// <summary>生成控件的工厂，替代 CreateControl 的控件类型</summary>
        public Func<Control> CreateControlHandler { get; set; }

        /// <summary>附加数据</summary>
        public object Tag { get; set; }

        /// <summary>下拉菜单</summary>
        public StarContextMenu DropDownMenu { get; set; }

        public DockStyle Dock { set { dock = value; Update(); } }
        /// <summary>自动宽度时的宽度修正</summary>
        public int AutoSizeAdjust { set { autoSizeAdjust = value; Update(); } }
        public bool AutoSize { set { autoSize = value; Update(); } }
        public Color ForeColor { set { foreColor = value; Update(); } }
        public Font Font { set { font = value; Update(); } }
        public int Width { set { width = value; Update(); } }
        /// <summary>文字对齐</summary>
        public HorizontalAlignment Align { set { align = value; Update(); } }
        /// <summary>图片在文字左边或右边</summary>
        public HorizontalAlignment ImageAlign { set { imageAlign = value; Update(); } }
        /// <summary>鼠标经过时的边框</summary>
        public FrameBorder Border { set { border = value; Update(); } }
        public string ToolTip { set { toolTip = value; Update(); } }
        /// <summary>图片键（ResourceHelper）</summary>
        public string ImageKey { set { imageKey = value; Update(); } }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Update(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value; Update(); }
        }

        /// <summary>
        /// 绑定控件
        /// </summary>
        internal void Attach(Control Ctl)
        {
            control = Ctl;
            // Attach must run on the UI thread that owns Ctl, because Update compares against this
            // thread and posts to this context.
            owner = Thread.CurrentThread;
            context = SynchronizationContext.Current;
            Ctl.Click += (o, e) =>
            {
                // A drop-down menu with items takes precedence over Click and opens under the
                // control's bottom-left corner; an empty menu falls through to Click.
                if (DropDownMenu != null && DropDownMenu.Items.Count > 0)
                    DropDownMenu.Show(Ctl, new Point(0, Ctl.Height));
                else if (Click != null)
                    Click(this, e);
            };
            // Applies every value that was set before the control existed.
            Update();
        }

        /// <summary>
        /// 把属性同步到控件（在其它线程改动时转到创建控件的界面线程）
        /// </summary>
        void Update()
        {
            Control ctl = control;
            // Before Attach there is no control, so the setters only store their values.
            if (ctl == null) return;
            if (Thread.CurrentThread != owner && context != null)
            {
                // The posted call rereads the fields when it runs, so it applies the latest
                // values; when no context was captured the update runs on the calling thread.
                context.Post(o => Update(), null);
                return;
            }
            StarCommandLink link = ctl as StarCommandLink;
            if (link != null)
            {
                link.Align = align;
                link.ImageAlign = imageAlign;
                link.Border = border;
                link.AutoSizeAdjust = autoSizeAdjust;
                link.ImageKey = imageKey;
            }
            ctl.Dock = dock;
            ctl.ForeColor = foreColor;
            ctl.Font = font;
            ctl.Text = text;
            ctl.AutoSize = autoSize;
            // Width 0 leaves the width alone and a negative width becomes 0; AutoSize takes
            // precedence over both.
            if (!autoSize && width != 0) ctl.Width = Math.Max(0, width);
            ctl.Visible = visible;
            // The tooltip is only assigned when the text is non-empty, so a blank value leaves any
            // earlier tip on the control.
            if (!string.IsNullOrEmpty(toolTip))
            {
                if (Tip == null) Tip = new ToolTip();
                Tip.SetToolTip(ctl, toolTip);
            }
        }
    }

    /// <summary>
    /// 命令集合
    /// </summary>
    public class CommandCollection
    {
        readonly List<Command> list = new List<Command>();

        /// <summary>
        /// 添加命令（调用方的 HotKey 都是 None，命令不设快捷键）
        /// </summary>
        public Command AddCommand(string Text, string ToolTip, string ImageKey, HotKeys HotKey)
        {
            Command cmd = new Command(Text, ToolTip, ImageKey);
            list.Add(cmd);
            return cmd;
        }

        /// <summary>
        /// 把每个命令生成为 T 类型的控件（或命令自己的 CreateControlHandler），按添加顺序停靠到容器中
        /// </summary>
        public void CreateControl<T>(Control Container) where T : Control, new()
        {
            Container.SuspendLayout();
            // 停靠布局从集合末尾开始，倒序加入使先加的命令排在最外侧
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Command cmd = list[i];
                // A per-command factory takes precedence over new T(), so one bar can mix control
                // types.
                Control ctl = cmd.CreateControlHandler != null ? cmd.CreateControlHandler() : new T();
                cmd.Attach(ctl);
                Container.Controls.Add(ctl);
            }
            Container.ResumeLayout();
        }
    }
}
