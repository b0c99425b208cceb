/*
 * Builds a left-hand navigation column of collapsible StarNavBar groups, one per top-level entry
 * in the current user's setting list, and lays them out so one bar is expanded and the others
 * collapse to a fixed strip. BindChildItem rebuilds the bars inside pnlBody and records them in
 * dicBarList, then calls ResizeWindow to position them. ResizeWindow also runs on every size
 * change and whenever a bar's collapse state changes, and nCurrentIndex chooses the expanded bar.
 * bIsInited blocks repeated rebuilds until SetNeedInit(true) clears it. Clicks on child items are
 * checked against the user's rights and open either a page or a popup window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveRel.Controls;
using MiveRel.Lang;
using MiveRel.Window.Dialog;
using System.Windows.Forms;
using MiveRel.Client.Controls;
using MiveRel.Window;
using System.Drawing;

namespace MiveRel.Client.Controls
{
    public class PanelNavigate : BaseUserControl
    {
        /// <summary>
        /// pnlMain fills this control; pnlBody sits inside it at y=4, is anchored on all four
        /// sides, and hosts the bars.
        /// </summary>
        StarPanel pnlMain = null;
        StarPanel pnlBody = null;
        /// <summary>
        /// Height available to the expanded bar, recomputed from pnlBody's height minus 6 on each
        /// layout pass.
        /// </summary>
        private int nCurrentHeight = 0;
        /// <summary>
        /// Position among pnlBody's children of the bar that ResizeWindow expands; reset to 0 on
        /// every rebuild.
        /// </summary>
        private int nCurrentIndex = 0;
        private CommandCollection CommandAllList = new CommandCollection();
        /// <summary>
        /// Bars keyed by the parent setting's FuncName; Add throws if two top-level settings share
        /// a FuncName.
        /// </summary>
        private Dictionary<string, StarNavBar> dicBarList = new Dictionary<string, StarNavBar>();
        /// <summary>
        /// Pixels left free on the right when pnlBody and each bar are sized to this control's
        /// width.
        /// </summary>
        private int nRightPadding = 9;
        /// <summary>
        /// True once BindChildItem has built the bars; while true, later BindChildItem calls return
        /// without rebuilding.
        /// </summary>
        private bool bIsInited = false;
        public PanelNavigate()
        {
            Padding = new Padding(0, 0, 0, 0);
            ContainerType = SkinBackColorType.BackgroundColor;
            InitializeComponent();

            pnlMain = new MiveRel.Controls.StarPanel();
            pnlMain.Border = FrameBorder.None;
            this.Controls.Add(pnlMain);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.NoFillBackground;
            pnlMain.Padding = new Padding(0);
            pnlMain.Border = FrameBorder.None;
            pnlBody = new StarPanel();
            pnlBody.Dock = DockStyle.None;
            pnlBody.Padding = new Padding(0, 0, 0, 0);
            pnlBody.Location = new Point(0, 4);
            pnlBody.Width = this.Width - nRightPadding;
            pnlBody.Height = this.Height;
            pnlBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlBody.Border = FrameBorder.None;
            pnlBody.ContainerType = SkinBackColorType.BackgroundColor;
            pnlMain.Controls.Add(pnlBody);
            dicBarList.Clear();
        }

        public void SetSelected(SettingInfo set)
        {
        }
        #region 绑定组建
        protected virtual void CreateCommandControl(CommandCollection Collection)
        {
        }
        #endregion
        /// <summary>
        /// Passes the selection to every bar and lets each bar handle it; a null setting is
        /// ignored.
        /// </summary>
        public void SetSelect(SettingInfo set)
        {
            if (null == set) return;
            foreach (KeyValuePair<string, StarNavBar> item in dicBarList)
            {
                item.Value.SetSelect(set);
            }
        }

        /// <summary>
        /// Passing true clears bIsInited so the next BindChildItem call rebuilds the bars; passing
        /// false marks them as already built.
        /// </summary>
        public void SetNeedInit(bool bNeed)
        {
            bIsInited = !bNeed;
        }

        /// <summary>
        /// Returns at once when the left navigation is hidden in SaveState or the bars are already
        /// built; otherwise it disposes the old bars, empties pnlBody and the dictionary, and
        /// creates new bars.
        /// </summary>
        public void BindChildItem(MainForm mainForm,bool bReload) 
        {
            if (!SaveState.LeftNavigateShow) return;
            if (bIsInited) return;
            nCurrentIndex = 0;
            foreach (StarNavBar bar in dicBarList.Values)
                bar.Dispose();
            dicBarList.Clear();

            pnlBody.Controls.Clear();
            dicBarList.Clear();
            // The shared SettingList stays locked while its values are enumerated; settings with
            // no Parent each become one bar, in enumeration order.
            lock (UserHelper.Current.SettingList)
            {
                IEnumerable<SettingInfo> listParent = UserHelper.Current.SettingList.Values.Where(p => p.Parent == null);
                int nIndex = 0;
                int nStep = 30;
                foreach (SettingInfo itemParent in listParent)
                {
                    StarNavBar navBar = new StarNavBar();
                    navBar.Dock = DockStyle.None;
                    navBar.Height = 0;
                    navBar.AddItem(itemParent);
                    // nIndex matches the order in which bars are added to pnlBody, so ResizeWindow
                    // and navBar_CollapseChanged can compare it with nCurrentIndex.
                    navBar.nIndex = nIndex++;
                    navBar.LinkTitle.ForeColor = SkinHelper.SelectRowColor;
                    string imagekey = itemParent.ImageKey;
                    // A parent without an image key gets a default icon.
                    if (MiveRelExtend.IsNullOrEmpty(itemParent.ImageKey)) imagekey = "Func.DataForm.gif";
                    navBar.Header.HeaderImage = ResourceHelper.GetIcon(imagekey);
                    navBar.CollapseChanged += new EventHandler(navBar_CollapseChanged);

                    navBar.Left = 0;
                    navBar.Top = 0;
                    navBar.Width = this.Width - nRightPadding;
                    // Temporary height only; ResizeWindow assigns the real heights after every bar
                    // has been added.
                    navBar.Height = nStep ;
                    pnlBody.Controls.Add(navBar);
                    dicBarList.Add(itemParent.FuncName, navBar);
                    // A click acts only when the user holds the right for the child's FuncName;
                    // non-popup children open as a page in mainForm, and popups open in a dialog
                    // window.
                    navBar.ItemClick = (SettingInfo childSet) =>
                        {
                            if (null == childSet) return;
                            if (CurrentUser.CheckRight(childSet.FuncName))
                            {
                                if (!childSet.IsPopup)
                                    mainForm.OpenPage(RefreshMode.RefreshConditon, childSet.FuncName);
                                else
                                {
                                    int nWidth = 0;
                                    int nHeight = 0;
                                    // The popup size comes from the first two Parameter entries as
                                    // width and height, for example "1024" and "768" give
                                    // 1024x768. With fewer than two entries the size is 800x600.
                                    // Convert.ToInt32 throws on a non-numeric entry.
                                    if (null != childSet.Parameter && childSet.Parameter.Count >= 2)
                                    {
                                        nWidth = Convert.ToInt32(childSet.Parameter[0]);
                                        nHeight = Convert.ToInt32(childSet.Parameter[1]);
                                    }
                                    else
                                    {
                                        nWidth = 800;
                                        nHeight = 600;
                                    }
                                    IPluginPage pluginPage = mainForm.CreatePage(childSet);
                                    DialogHelper.PopWinForm(mainForm, childSet,
                                        pluginPage,
                                        new Size(nWidth, nHeight));
                                }
                            }
                        };
                }
            }
            bIsInited = true;
            ResizeWindow();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
        /// <summary>
        /// Toggling any bar makes that bar the expanded one, lays the bars out again so the others
        /// collapse, and then focuses it.
        /// </summary>
        void navBar_CollapseChanged(object sender, EventArgs e)
        {
            StarNavBar nav = (StarNavBar)sender;
            nCurrentIndex = nav.nIndex;
            ResizeWindow();
            nav.SetFocus();
        }

        #region InitializeComponent

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
        #endregion

        #region 重设父类函数

        /// <summary>
        /// 通知控件当前属性有重大变更
        /// 引用自父类
        /// </summary>
        public void RaiseSizeChange()
        {
            // Calls OnSizeChanged with null arguments so the base handling and ResizeWindow run as
            // if the size had changed.
            this.OnSizeChanged(null);
        }
        /// <summary>
        /// 调整控件大小时触发
        /// 引用自父类
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResizeWindow();
        }
        /// <summary>
        /// 重调整界面控件
        /// </summary>
        private void ResizeWindow()
        {
            // Skips layout while no bars exist, such as during size changes before BindChildItem
            // has run.
            if (this.pnlBody.Controls.Count == 0) return;
            int nIndex = 0;
            // nCurrentHeight is read before pnlBody.Height is reset to this control's height, so
            // it comes from pnlBody's previous height.
            nCurrentHeight = this.pnlBody.Height - 6;
            this.pnlBody.Height = this.Height;
            int nColLapHeight = 32;
            int nTop = 0;
            // Each collapsed bar takes 32 pixels. Example: 4 bars and a pnlBody height of 406 give
            // nCurrentHeight 400 and 3*32=96 for the other bars, so the expanded bar is 304 high
            // and the next bar starts at 306.
            int nOtherBarsHeight = ((dicBarList.Count() - 1) * nColLapHeight) + 0;
            // Children are visited in pnlBody.Controls order, which matches each bar's nIndex. The
            // code expects every child of pnlBody to be a StarNavBar.
            foreach (Control ctl in this.pnlBody.Controls)
            {
                StarNavBar nav = ctl as StarNavBar;
                nav.Width = this.Width - nRightPadding;
                if (nIndex == nCurrentIndex)
                {
                    // Every bar after the first gets one pixel of top padding to separate it from
                    // the bar above.
                    if (nIndex == 0)
                        nav.Padding = new Padding(0);
                    else
                    {
                        nav.Padding = new Padding(0, 1, 0, 0);
                    }

                    nav.Location = new Point(0,nTop);
                    nav.Height = (nCurrentHeight - nOtherBarsHeight);
                    // DefaultHeight is kept equal to the height just assigned, for both expanded
                    // and collapsed bars.
                    nav.DefaultHeight = nav.Height;
                    nTop += (nCurrentHeight - nOtherBarsHeight) + 2;
                    nav.Collapse = false;
                    nav.SetFocus();
                }
                else
                {
                    if (nIndex == 0)
                        nav.Padding = new Padding(0);
                    else
                        nav.Padding = new Padding(0, 1, 0, 0);
                    nav.Top = nTop;
                    nav.Height = nColLapHeight;
                    nav.Collapse = true;
                    nav.DefaultHeight = nav.Height;
                    nTop += nColLapHeight;
                }
                nIndex++;
            }
            pnlBody.PerformLayout();
        }

        #endregion
    }
}
