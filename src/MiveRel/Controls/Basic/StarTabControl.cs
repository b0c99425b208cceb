/*
 * A TabControl that suspends layout between BeginInit and EndInit, so the two calls must come in
 * pairs, and re-raises selection changes as SelectedChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MiveRel.Controls
{
    /// <summary>
    /// 多页签控件
    /// </summary>
    public class StarTabControl : TabControl, ISupportInitialize
    {
        /// <summary>
        /// 当前页改变
        /// </summary>
        public event EventHandler SelectedChanged;

        /// <summary>
        /// 开始初始化: 暂停布局
        /// </summary>
        public void BeginInit()
        {
            SuspendLayout();
        }

        /// <summary>
        /// 结束初始化: 恢复布局
        /// </summary>
        public void EndInit()
        {
            ResumeLayout(true);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Raised after the base handler, so SelectedIndexChanged subscribers run first and
            // both see the new SelectedIndex.
            if (SelectedChanged != null) SelectedChanged(this, e);
        }
    }

    /// <summary>
    /// 页签
    /// </summary>
    public class StarTabPage : TabPage
    {
    }
}
