/*
 * Shows the menu children of one SettingInfo node inside a group panel. AddItem replaces the body
 * with an auto-scrolling StarPanel that holds a new NavigateItem. It sets the title from the
 * node's ShowText, binds the node, and then applies the width rule from OnSizeChanged. ItemClick
 * and SetSelect pass straight through to the current NavigateItem.
 */
using System;
using System.Linq;
using MiveRel.Window;
using MiveRel.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace MiveRel.Client.Controls
{
    public class StarNavBar : GroupBase
    {
        int index;

        /// <summary>
        /// Only reaches a NavigateItem that already exists. It must therefore be set after AddItem,
        /// and again after each later AddItem, since each call builds a new item.
        /// </summary>
        public Action<SettingInfo> ItemClick
        {
            set
            {
                if (null != navItem)
                    navItem.ItemClick = value;
            }
        }

        NavigateItem navItem = null;
        StarPanel pnlCore = null;
        int LastMsg = -1;

        public StarNavBar()
        {
            Body.Padding = new Padding(2, 0, 2, 2);
        }

        public int nIndex
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public void AddItem(SettingInfo set)
        {
            if (null == set)
                return;

            Body.Controls.Clear();

            pnlCore = new StarPanel();
            pnlCore.Dock = DockStyle.Fill;
            pnlCore.AutoScroll = true;
            pnlCore.ContainerType = StarBorderPanel.SkinBackColorType.Normal;

            Body.Controls.Add(pnlCore);

            navItem = new NavigateItem();
            pnlCore.Controls.Add(navItem);
            navItem.Dock = DockStyle.None;
            navItem.Location = new Point(0, 0);
            navItem.Width = Body.Width - 20;

            Title = set.ShowText;

            navItem.BindChildNode(set);
            OnSizeChanged(null);
        }
        public void SetFocus()
        {
            if (null != pnlCore)
            {
                pnlCore.Select();
                pnlCore.Focus();
            }
        }
        public void SetSelect(SettingInfo set)
        {
            if (null != navItem)
                navItem.SetSelect(set);

        }

        protected override void OnSizeChanged(EventArgs e)
        {
 	         base.OnSizeChanged(e);

             if (null != navItem)
             {
                 // When the rows are taller than the scrolling panel, the item is made 23 pixels
                 // narrower than the body instead of 5. This leaves room for the vertical scroll
                 // bar that AutoScroll shows.
                 if (navItem.Height > pnlCore.Height)
                    navItem.Width = this.Body.Width - 23;
                 else
                     navItem.Width = this.Body.Width -5;
             }
        }

        void btn_MouseWheel(object sender, MouseEventArgs e)
        {
            Focus();
        }

    }
}
