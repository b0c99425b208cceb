// Stand-in for DevExpress (替身): 编辑器的属性集 (Properties). 依调用方自行编写, 并非取自 DevExpress.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// 编辑器属性集的基类; 属性设置即时生效, 初始化期间无需延迟
    /// </summary>
    public class RepositoryItem : ISupportInitialize
    {
        /// <summary>
        /// 开始初始化 (设计器调用)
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
    /// 复选框的属性: 标题与外观
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        readonly CheckEdit owner;

        internal RepositoryItemCheckEdit(CheckEdit owner)
        {
            this.owner = owner;
            Appearance = new AppearanceObject();
            Appearance.Changed += (o, e) =>
                owner.ForeColor = Appearance.Options.UseForeColor ? Appearance.ForeColor : Color.Empty;
        }

        /// <summary>
        /// 外观
        /// </summary>
        public AppearanceObject Appearance { get; private set; }

        /// <summary>
        /// 标题 (即复选框的文字)
        /// </summary>
        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    /// <summary>
    /// 弹出容器编辑框的属性
    /// </summary>
    public class RepositoryItemPopupContainerEdit : RepositoryItem
    {
        public RepositoryItemPopupContainerEdit()
        {
            Buttons = new EditorButtonCollection();
        }

        /// <summary>
        /// 文本编辑方式
        /// </summary>
        public TextEditStyles TextEditStyle { get; set; }

        /// <summary>
        /// 编辑框右侧的按钮
        /// </summary>
        public EditorButtonCollection Buttons { get; private set; }

        /// <summary>
        /// 弹出的内容控件
        /// </summary>
        public PopupContainerControl PopupControl { get; set; }

        /// <summary>
        /// 弹出窗的大小; 为空时用内容控件的大小
        /// </summary>
        public Size PopupFormSize { get; set; }

        /// <summary>
        /// 弹出窗是否带关闭按钮 (本替身的弹出窗不带)
        /// </summary>
        public bool ShowPopupCloseButton { get; set; }

        /// <summary>
        /// 弹出窗能否拖动改变大小 (本替身的弹出窗不能)
        /// </summary>
        public bool PopupSizeable { get; set; }

        /// <summary>
        /// 弹出窗是否带阴影
        /// </summary>
        public bool ShowPopupShadow { get; set; }
    }
}
