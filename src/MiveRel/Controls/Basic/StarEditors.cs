/*
 * Labelled editor controls. The abstract base paints a caption in a left strip LabelSize pixels
 * wide and lays one child edit control out in the rest, passing Text, focus and TextChanged
 * through to that child. Each subclass hands its child to the base constructor. It may override
 * ApplyStyle to set borders or flat style, and LayoutEditor to size the child or place extra
 * controls. Setting Style reruns ApplyStyle, and a resize or LabelSize change reruns OnLayout,
 * which gives LayoutEditor the area right of the label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 带标签的编辑器: 左侧 LabelSize 宽画标签, 右侧放编辑控件
    /// </summary>
    public abstract class StarEditorBase : Control
    {
        private string label;
        private int labelSize = 60;
        private BoxStyle style = BoxStyle.Normal;
        private bool windowBack;

        /// <summary>
        /// EditControl is stored before ApplyStyle runs, so overrides called from here can use it;
        /// derived field initializers have also run by then, but derived constructor bodies have
        /// not.
        /// </summary>
        protected StarEditorBase(Control editControl)
        {
            // ResizeRedraw repaints the label strip on every resize; the wrapper itself is not
            // selectable, so focus lands on the child.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.Selectable, false);
            EditControl = editControl;
            // Because Text is passed through to the child, the child's TextChanged is re-raised as
            // this control's TextChanged.
            editControl.TextChanged += (o, e) => OnTextChanged(e);
            Controls.Add(editControl);
            ApplyStyle();
        }

        /// <summary>
        /// 实际的编辑控件
        /// </summary>
        public Control EditControl { get; private set; }

        /// <summary>
        /// 标签文字
        /// </summary>
        public string Label
        {
            get { return label; }
            set { label = value; Invalidate(); }
        }

        /// <summary>
        /// 标签宽度
        /// </summary>
        public int LabelSize
        {
            get { return labelSize; }
            // PerformLayout moves the editor to the new strip edge and Invalidate repaints the
            // label.
            set { labelSize = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>
        /// 编辑框样式
        /// </summary>
        public BoxStyle Style
        {
            get { return style; }
            set { style = value; ApplyStyle(); }
        }

        /// <summary>
        /// 用窗口底色(白)作底, 否则随父容器
        /// </summary>
        public bool WindowBack
        {
            get { return windowBack; }
            set
            {
                windowBack = value;
                // ResetBackColor drops the local colour so the background follows the parent
                // again.
                if (value) BackColor = SystemColors.Window; else ResetBackColor();
            }
        }

        /// <summary>
        /// 绑定的字段名
        /// </summary>
        public string FieldNameKey { get; set; }

        /// <summary>
        /// 是否显示附加按钮
        /// </summary>
        public bool ShowButton { get; set; }

        /// <summary>
        /// 编辑控件的文字
        /// </summary>
        public override string Text
        {
            get { return EditControl.Text; }
            set { EditControl.Text = value; }
        }

        /// <summary>
        /// 焦点移到编辑控件
        /// </summary>
        public new bool Focus()
        {
            // This hides Control.Focus rather than overriding it, so a call through a Control
            // reference runs the base Focus instead of focusing the child.
            return EditControl.Focus();
        }

        /// <summary>
        /// 按样式设置编辑控件的边框
        /// </summary>
        protected virtual void ApplyStyle()
        {
            // Normal gets a 3D border and every other style a single-line border; only TextBoxBase
            // and UpDownBase children are changed, and other children keep their border.
            BorderStyle border = style == BoxStyle.Normal ? BorderStyle.Fixed3D : BorderStyle.FixedSingle;
            TextBoxBase text = EditControl as TextBoxBase;
            if (text != null) text.BorderStyle = border;
            UpDownBase upDown = EditControl as UpDownBase;
            if (upDown != null) upDown.BorderStyle = border;
        }

        /// <summary>
        /// 在标签右侧的区域里放编辑控件
        /// </summary>
        protected virtual void LayoutEditor(Rectangle area)
        {
            EditControl.SetBounds(area.X, area.Y, area.Width, area.Height);
            // After taking the full area the child may keep a fixed height, as a single-line
            // TextBox does, and Top then centres it: area Y 0 and height 30 with a child 21 high
            // gives Top 4. A child taller than the area stays at area.Y.
            EditControl.Top = area.Y + Math.Max(0, (area.Height - EditControl.Height) / 2);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // The editor area starts right of the label: Width 200 with LabelSize 60 gives X 60
            // and width 140, and a control narrower than the label gets width 0.
            LayoutEditor(new Rectangle(labelSize, 0, Math.Max(0, Width - labelSize), Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The label is clipped to the left strip, vertically centred and cut with an ellipsis
            // when it does not fit.
            TextRenderer.DrawText(e.Graphics, label, Font, new Rectangle(0, 0, labelSize, Height), ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>
    /// 带标签的文本编辑器
    /// </summary>
    public class StarTextBoxEditor : StarEditorBase
    {
        public StarTextBoxEditor()
            : base(new TextBox())
        {
        }
    }

    /// <summary>
    /// 带标签的密码编辑器
    /// </summary>
    public class StarPasswordEditor : StarEditorBase
    {
        public StarPasswordEditor()
            : base(new TextBox { PasswordChar = '*' })
        {
        }

        /// <summary>
        /// 全选输入的文字
        /// </summary>
        public void SelectAll()
        {
            ((TextBox)EditControl).SelectAll();
        }
    }

    /// <summary>
    /// 带标签的数字编辑器(内部为 DevExpress SpinEdit)
    /// </summary>
    public class StarNumberEditor : StarEditorBase
    {
        public StarNumberEditor()
            : base(new DevExpress.XtraEditors.SpinEdit())
        {
            // Spin is usable here because the base constructor already stored it as EditControl;
            // its ValueChanged is re-raised with this editor as sender.
            Spin.ValueChanged += (o, e) => OnValueChanged(e);
        }

        private DevExpress.XtraEditors.SpinEdit Spin
        {
            get { return (DevExpress.XtraEditors.SpinEdit)EditControl; }
        }

        /// <summary>
        /// 值改变
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// 数值
        /// </summary>
        public decimal Value
        {
            get { return Spin.Value; }
            set { Spin.Value = value; }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }
    }

    /// <summary>
    /// 带标签的文本 + "..." 按钮编辑器, 按钮按下时引发 ButtonClick(如选择文件)
    /// </summary>
    public class StarTextButtonEditor : StarEditorBase
    {
        /// <summary>
        /// One small font shared by the buttons of all instances.
        /// </summary>
        private static readonly Font ButtonFont = new Font(FontFamily.GenericSansSerif, 7f);
        /// <summary>
        /// Created by a field initializer, so it already exists if the base constructor triggers
        /// LayoutEditor.
        /// </summary>
        private readonly Button button = new Button();

        public StarTextButtonEditor()
            : base(new TextBox())
        {
            button.Text = "...";
            button.Font = ButtonFont;
            button.TabStop = false;
            button.Click += (o, e) => OnButtonClick(e);
            // ValueChanged fires on every text change, alongside the TextChanged the base already
            // forwards.
            EditControl.TextChanged += (o, e) => OnValueChanged(e);
            Controls.Add(button);
        }

        /// <summary>
        /// 按钮被按下
        /// </summary>
        public event EventHandler ButtonClick;

        /// <summary>
        /// 值(文字)改变
        /// </summary>
        public event EventHandler ValueChanged;

        protected virtual void OnButtonClick(EventArgs e)
        {
            if (ButtonClick != null) ButtonClick(this, e);
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }

        protected override void LayoutEditor(Rectangle area)
        {
            // The button is at most 30 pixels wide at the right edge, after a 2-pixel gap: area
            // width 140 gives a text box 108 wide and a button at X+110, and the button copies the
            // text box's centred Top and height.
            int width = Math.Min(area.Width, 30);
            base.LayoutEditor(new Rectangle(area.X, area.Y, area.Width - width - 2, area.Height));
            button.SetBounds(area.Right - width, EditControl.Top, width, EditControl.Height);
        }
    }

    /// <summary>
    /// 带标签的下拉编辑器
    /// </summary>
    public class StarComboBoxEditor : StarEditorBase
    {
        /// <summary>
        /// Defaults to typed input; it is set before the base constructor's ApplyStyle call reads
        /// it.
        /// </summary>
        private bool allowInput = true;

        public StarComboBoxEditor()
            : base(new StarComboBox())
        {
            Combo.SelectedValueChanged += (o, e) => OnSelectedValueChanged(e);
        }

        private StarComboBox Combo
        {
            get { return (StarComboBox)EditControl; }
        }

        /// <summary>
        /// 选中值改变
        /// </summary>
        public event EventHandler SelectedValueChanged;

        /// <summary>
        /// 是否可输入(样式为下拉列表时总是不可输入)
        /// </summary>
        public bool AllowInput
        {
            get { return allowInput; }
            set { allowInput = value; ApplyStyle(); }
        }

        /// <summary>
        /// 显示列
        /// </summary>
        public string DisplayMember
        {
            get { return Combo.DisplayMember; }
            set { Combo.DisplayMember = value; }
        }

        /// <summary>
        /// 值列
        /// </summary>
        public string ValueMember
        {
            get { return Combo.ValueMember; }
            set { Combo.ValueMember = value; }
        }

        /// <summary>
        /// 选中项的值
        /// </summary>
        public object SelectedValue
        {
            get { return Combo.SelectedValue; }
            set { Combo.SelectedValue = value; }
        }

        /// <summary>
        /// 选中项的数据行, 无选中项时为 null
        /// </summary>
        public DataRow SelectedItem
        {
            get { return Combo.SelectedItem; }
        }

        /// <summary>
        /// 选中项的序号
        /// </summary>
        public int SelectedIndex
        {
            get { return Combo.Box.SelectedIndex; }
            set { Combo.Box.SelectedIndex = value; }
        }

        /// <summary>
        /// 下拉数据, 未设置时为 null
        /// </summary>
        public DataTable DropSource
        {
            get { return Combo.DropSource; }
        }

        /// <summary>
        /// 以字典设置下拉项: 键为值, 值为显示文字
        /// </summary>
        public void SetDropDown(Dictionary<string, string> items)
        {
            Combo.SetDropDown(items);
        }

        /// <summary>
        /// 以数据表设置下拉项
        /// </summary>
        public void SetDropDown(DataTable table, string valueField, string displayField)
        {
            Combo.SetDropDown(table, valueField, displayField);
        }

        protected override void LayoutEditor(Rectangle area)
        {
            // Height is capped at the Box's preferred height plus the combo's vertical padding,
            // then centred: an area 30 high with PreferredHeight 21 and Padding 1 gives height 23
            // at Y+3.
            int height = Math.Min(area.Height, Combo.Box.PreferredHeight + Combo.Padding.Vertical);
            base.LayoutEditor(new Rectangle(area.X, area.Y + (area.Height - height) / 2, area.Width, height));
        }

        protected override void ApplyStyle()
        {
            // Typing is blocked when AllowInput is false or Style is 下拉列表, whatever the other
            // value is.
            Combo.SetListOnly(!allowInput || Style == BoxStyle.下拉列表);
            // Normal keeps the standard look with no padding; any other style gets a flat box
            // inside a 1-pixel padding.
            Combo.Box.FlatStyle = Style == BoxStyle.Normal ? FlatStyle.Standard : FlatStyle.Flat;
            Combo.Padding = new Padding(Style == BoxStyle.Normal ? 0 : 1);
        }

        protected virtual void OnSelectedValueChanged(EventArgs e)
        {
            if (SelectedValueChanged != null) SelectedValueChanged(this, e);
        }
    }
}
