// Stand-in for DevExpress (替身): 带下拉内容的编辑框, 基于 WinForms 的 TextBox. 依调用方自行编写, 并非取自 DevExpress.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// 弹出容器编辑框: 文本框右侧带按钮, ShowPopup 时在其下方显示 Properties.PopupControl
    /// </summary>
    public class PopupContainerEdit : TextBox
    {
        PopupContainerControl popup;

        public PopupContainerEdit()
        {
            Properties = new RepositoryItemPopupContainerEdit();
            Properties.Buttons.Added += AddButtons;
        }

        /// <summary>
        /// 属性集
        /// </summary>
        public RepositoryItemPopupContainerEdit Properties { get; private set; }

        /// <summary>
        /// 右侧按钮被按下
        /// </summary>
        public event ButtonPressedEventHandler ButtonClick;

        /// <summary>
        /// 编辑值 (即显示的文字)
        /// </summary>
        public object EditValue
        {
            // Here EditValue is just the text, so reading it gives a string; DevExpress keeps the
            // assigned value as its own object.
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }

        /// <summary>
        /// 在编辑框下方弹出内容面板, 大小取 Properties.PopupFormSize
        /// </summary>
        public void ShowPopup()
        {
            Form form = FindForm();
            if (Properties.PopupControl == null || form == null)
                return;
            if (popup != Properties.PopupControl)
            {
                popup = Properties.PopupControl;
                popup.Leave += (o, e) => CloseWhenFocusOutside();
            }
            Size size = Properties.PopupFormSize.IsEmpty ? popup.Size : Properties.PopupFormSize;
            Point location = form.PointToClient(PointToScreen(new Point(0, Height)));
            // The popup becomes a child control of the containing form, so it is clipped to that
            // form and does not open without one; DevExpress shows it in a separate popup window.
            popup.Parent = form;
            popup.Bounds = new Rectangle(location, size);
            popup.Visible = true;
            popup.BringToFront();
        }

        /// <summary>
        /// 收起内容面板
        /// </summary>
        public void ClosePopup()
        {
            if (popup != null)
                popup.Visible = false;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            CloseWhenFocusOutside();
        }

        /// <summary>
        /// 焦点离开编辑框与弹出面板后收起弹出面板
        /// </summary>
        void CloseWhenFocusOutside()
        {
            if (popup == null || !popup.Visible || !IsHandleCreated)
                return;
            BeginInvoke((MethodInvoker)delegate
            {
                if (!Focused && !popup.ContainsFocus)
                    ClosePopup();
            });
        }

        void AddButtons(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
            {
                var control = new ButtonControl(button);
                control.Click += (o, e) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs(control.Button));
                Controls.Add(control);
            }
        }

        /// <summary>
        /// 编辑框右侧的一个按钮 (不取焦点)
        /// </summary>
        class ButtonControl : Control
        {
            public ButtonControl(EditorButton button)
            {
                Button = button;
                SetStyle(ControlStyles.Selectable, false);
                Dock = DockStyle.Right;
                Width = 17;
                Cursor = Cursors.Default;
            }

            public EditorButton Button { get; private set; }

            protected override void OnPaint(PaintEventArgs e)
            {
                ControlPaint.DrawComboButton(e.Graphics, ClientRectangle, ButtonState.Flat);
            }
        }
    }
}
