/*
 * Holds page controls filled to its area and shows only the selected one, hiding the rest. Pages
 * are added hidden unless already selected, chosen by reference or by position in Controls, and
 * plugin pages are checked or removed through their Control identity.
 */
using System.Windows.Forms;
using MiveRel.Window;

namespace MiveRel.Controls
{
    /// <summary>
    /// 页面打开方式
    /// </summary>
    public enum RefreshMode
    {
        Full,
        Init,
        Refresh,
        RefreshConditon,
        Enforce
    }

    /// <summary>
    /// 页面容器：同一时间只显示选中的页面
    /// </summary>
    public class StarTabPanel : StarBorderPanel
    {
        Control selectedItem;

        /// <summary>
        /// 追加页面（充满、先隐藏，由 SelectedItem 显示）
        /// </summary>
        public void AppendItem(Control Page)
        {
            Page.Dock = DockStyle.Fill;
            // A page that is already selected stays visible when added again.
            if (Page != selectedItem) Page.Visible = false;
            if (!Controls.Contains(Page)) Controls.Add(Page);
        }

        /// <summary>当前显示的页面（null 全部隐藏）</summary>
        public Control SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                SuspendLayout();
                foreach (Control page in Controls)
                {
                    if (page != value) page.Visible = false;
                }
                // 只显示选中的一页, 不改变 Controls 的次序(SelectedIndex 按加入先后)
                if (value != null) value.Visible = true;
                ResumeLayout();
            }
        }

        /// <summary>按序号显示页面</summary>
        public int SelectedIndex
        {
            // The index follows the Controls order; an out-of-range value throws from the
            // collection.
            set { SelectedItem = Controls[value]; }
        }

        /// <summary>
        /// 插件页面是否在本容器中
        /// </summary>
        public bool Contains(IPluginPage Page)
        {
            // Pages are matched by Control reference, so only a page that is also a Control can be
            // found.
            return Controls.Contains(Page as Control);
        }

        /// <summary>
        /// 移除插件页面
        /// </summary>
        public void RemoveItem(IPluginPage Page)
        {
            Control page = Page as Control;
            Controls.Remove(page);
            // Removing the selected page leaves nothing shown; no other page is made visible.
            if (page == selectedItem) selectedItem = null;
        }
    }
}
