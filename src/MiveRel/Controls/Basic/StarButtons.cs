using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 按钮
    /// </summary>
    public class StarButton : Button
    {
    }

    /// <summary>
    /// 复选框, Key 为绑定的设置项
    /// </summary>
    public class StarCheckBox : CheckBox
    {
        /// <summary>
        /// 绑定的键
        /// </summary>
        public string Key { get; set; }
    }

    /// <summary>
    /// 单选按钮, Key 为所代表的取值(如语言代码)
    /// </summary>
    public class StarRadioButton : RadioButton
    {
        /// <summary>
        /// 所代表的键
        /// </summary>
        public string Key { get; set; }
    }

    /// <summary>
    /// 文本框
    /// </summary>
    public class StarTextBox : TextBox
    {
        /// <summary>
        /// 文字的水平对齐
        /// </summary>
        public HorizontalAlignment TextAlignment
        {
            get { return TextAlign; }
            set { TextAlign = value; }
        }
    }
}
