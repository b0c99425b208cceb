// Stand-in for DevExpress (替身): XtraEditors 的复选框, 数字框与面板, 基于 WinForms. 依调用方自行编写, 并非取自 DevExpress.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// 复选框, 背景透明, 文字与外观由 Properties 设置
    /// </summary>
    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            BackColor = Color.Transparent;
            Properties = new RepositoryItemCheckEdit(this);
        }

        /// <summary>
        /// 属性集
        /// </summary>
        public RepositoryItemCheckEdit Properties { get; private set; }
    }

    /// <summary>
    /// 数字微调框, 默认不限上下限
    /// </summary>
    public class SpinEdit : NumericUpDown
    {
        public SpinEdit()
        {
            Minimum = decimal.MinValue;
            Maximum = decimal.MaxValue;
        }
    }

    /// <summary>
    /// 面板
    /// </summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        /// <summary>
        /// 开始初始化 (设计器调用); 属性即时生效
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// 结束初始化 (设计器调用)
        /// </summary>
        public void EndInit()
        {
        }
    }

    /// <summary>
    /// 弹出容器编辑框弹出的内容面板
    /// </summary>
    public class PopupContainerControl : PanelControl
    {
        public PopupContainerControl()
        {
            BorderStyle = BorderStyle.FixedSingle;
            Visible = false;
        }
    }
}
