/*
 * Combo box wrapper that draws a coloured frame in its Padding and keeps the inner ComboBox
 * filling the remaining area. Items are rows of a DataTable; each list entry pairs a row with its
 * display text. SelectedValue maps to and from the value column by string comparison. The inner
 * box's selection and text events are raised again as this control's SelectedValueChanged and
 * TextChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 下拉框: 数据源为一张表(值列 + 显示列), 四周画 BorderColor 边框(宽度为 Padding)
    /// </summary>
    public class StarComboBox : Control
    {
        /// <summary>一个下拉项: 数据行 + 显示文字</summary>
        private sealed class DropItem
        {
            public DataRow Row;
            public string Text;
            /// <summary>
            /// ComboBox shows each item through ToString, so this supplies the visible text.
            /// </summary>
            public override string ToString() { return Text; }
        }

        internal readonly ComboBox Box = new ComboBox();
        private Color borderColor = SkinHelper.BorderColor;
        /// <summary>
        /// Starts true, matching the inner box's default DropDown style; SetListOnly runs only when
        /// the property is set.
        /// </summary>
        private bool allowInput = true;

        public StarComboBox()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            Padding = new Padding(1);
            Box.Dock = DockStyle.Fill;
            Box.FlatStyle = FlatStyle.Flat;
            // Every SelectedIndex change, including one made by the SelectedValue setter, is
            // raised again as SelectedValueChanged.
            Box.SelectedIndexChanged += (o, e) => OnSelectedValueChanged(e);
            Box.TextChanged += (o, e) => OnTextChanged(e);
            Controls.Add(Box);
        }

        /// <summary>
        /// 选中值改变
        /// </summary>
        public event EventHandler SelectedValueChanged;

        /// <summary>
        /// 是否可输入(否则只能从列表中选)
        /// </summary>
        public bool AllowInput
        {
            get { return allowInput; }
            set { allowInput = value; SetListOnly(!value); }
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        /// <summary>
        /// 下拉框中的文字
        /// </summary>
        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        /// <summary>
        /// 下拉数据, 未设置时为 null
        /// </summary>
        internal DataTable DropSource { get; private set; }

        internal string ValueMember { get; set; }

        internal string DisplayMember { get; set; }

        /// <summary>
        /// 选中项的值(值列), 无选中项时为 null
        /// </summary>
        public object SelectedValue
        {
            get
            {
                DataRow row = SelectedItem;
                // Reading the value column needs ValueMember, which SetDropDown sets; the result
                // is null when nothing is selected.
                return row == null ? null : row[ValueMember];
            }
            set
            {
                int index = -1;
                // Both sides go through Convert.ToString, so e.g. the int 5 matches a row holding
                // "5". The first matching row wins; a null value or no match sets -1, which clears
                // the selection.
                for (int i = 0; value != null && i < Box.Items.Count; i++)
                {
                    if (Convert.ToString(((DropItem)Box.Items[i]).Row[ValueMember]) == Convert.ToString(value))
                    {
                        index = i;
                        break;
                    }
                }
                Box.SelectedIndex = index;
            }
        }

        /// <summary>
        /// 选中项的数据行
        /// </summary>
        internal DataRow SelectedItem
        {
            get
            {
                DropItem item = Box.SelectedItem as DropItem;
                return item == null ? null : item.Row;
            }
        }

        /// <summary>
        /// 以字典设置下拉项: 键为值, 值为显示文字
        /// </summary>
        public void SetDropDown(Dictionary<string, string> items)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Key");
            table.Columns.Add("Value");
            foreach (KeyValuePair<string, string> pair in items)
            {
                // Keys fill the value column and values the display column, both as string
                // columns, in the dictionary's enumeration order.
                table.Rows.Add(pair.Key, pair.Value);
            }
            SetDropDown(table, "Key", "Value");
        }

        /// <summary>
        /// 以数据表设置下拉项
        /// </summary>
        internal void SetDropDown(DataTable table, string valueField, string displayField)
        {
            // The previous items are replaced, and the current selection goes with them.
            DropSource = table;
            ValueMember = valueField;
            DisplayMember = displayField;
            // BeginUpdate and EndUpdate suppress repainting while the list is rebuilt.
            Box.BeginUpdate();
            Box.Items.Clear();
            foreach (DataRow row in table.Rows)
            {
                // Convert.ToString turns null or DBNull display values into empty text.
                Box.Items.Add(new DropItem { Row = row, Text = Convert.ToString(row[displayField]) });
            }
            Box.EndUpdate();
        }

        /// <summary>
        /// 只能选择(下拉列表)或可输入
        /// </summary>
        internal void SetListOnly(bool listOnly)
        {
            Box.DropDownStyle = listOnly ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// 内部下拉框停靠的区域: 去掉 Padding(边框)
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle r = ClientRectangle;
                // e.g. a 120x24 control with Padding 1 gives a 118x22 area at (1,1) for the docked
                // box, leaving a 1-pixel ring free for the frame.
                return new Rectangle(r.X + Padding.Left, r.Y + Padding.Top, r.Width - Padding.Horizontal, r.Height - Padding.Vertical);
            }
        }

        protected virtual void OnSelectedValueChanged(EventArgs e)
        {
            if (SelectedValueChanged != null) SelectedValueChanged(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Padding.All is -1 when the sides differ, so uneven padding draws no frame at all.
            if (Padding.All > 0)
            {
                // DrawBorder draws a one-pixel line on the outer edge of the client rectangle,
                // inside the ring left free by DisplayRectangle.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, borderColor, ButtonBorderStyle.Solid);
            }
        }
    }
}
