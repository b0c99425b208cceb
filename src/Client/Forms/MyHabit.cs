/*
 * Shows a modal dialog in which the user edits personal interface habits. A tree on the left picks
 * one page of a tab panel, and each control on that page is tied to a named habit key. The
 * constructor gives every control its key: Key for HabitCheckBox, Tag for the other editors, and
 * the container's Tag for a radio group. It also localizes the texts and attaches change handlers,
 * so each edit is written at once into the shared UserHabit held in Current. Selecting a node
 * shows its page and reloads that page from the habit. Save checks the lock time and commits,
 * Reset restores defaults and reloads, and Close rejects the pending edits.
 */
using System;
using MiveRel.Controls;
using System.Windows.Forms;
using MiveRel.Window;
using MiveRel.Lang;
using System.Data;

namespace MiveRel.Client
{
    /// <summary>
    /// 个人习惯设置
    /// </summary>
    public class MyHabit : BaseForm
    {
        private StarPanel pnlHost;
        private StarTreeView tvItem;
        /// <summary>
        /// Its radio groups sit inside the pnlDetail, pnlLayout and pnlMstDtl sub-panels, so each
        /// group's key comes from its sub-panel's Tag, not from this page's Tag.
        /// </summary>
        private StarPanel pagGuiLayout;
        /// <summary>
        /// Page for tree node B1; selecting that node sets its Tag to "ToolBarStyle1", the key its
        /// nine radio buttons then edit.
        /// </summary>
        private StarPanel pagToolbarDouble;
        private StarPanel pagOperateAwake;
        private StarPanel pagMessageAwake;
        private StarPanel pagOther;
        private StarPanel pnlForm;
        private HabitCheckBox chkMainMenu;
        private StarNumberEditor edtNavigateWidth;
        private StarLabel lblInterface;
        private StarPanel pnlMstDtl;
        private StarRadioButton rdbMDStandarGroup;
        private StarRadioButton rdbMDPopupUpdown;
        private StarRadioButton rdbMDStandardUpdown;
        private StarLabel lblMstDtl;
        private StarRadioButton rdbMDPage;
        private StarPanel pnlLayout;
        private StarRadioButton rdbLayoutDown;
        private StarLabel lblDetailLocation;
        private StarRadioButton rdbLayoutUp;
        private StarPanel pnlDetail;
        private StarRadioButton rdbDetailMix;
        private StarLabel lblDetailStyle;
        private StarRadioButton rdbDetailPop;
        private StarRadioButton rdbStandardDouble;
        private StarRadioButton rdbStandardBottom;
        private StarRadioButton rdbStandardTop;
        private StarRadioButton rdbDoubleRight;
        private StarRadioButton rdbDoubleLeft;
        private StarNumberEditor edtFilterRecord;
        private StarRadioButton rdbSingleRightTop;
        private StarRadioButton rdbSingleRightBottom;
        private StarRadioButton rdbSingleLeftBottom;
        private StarRadioButton rdbSingleLeftTop;
        private StarTabPanel tabPanel;
        /// <summary>
        /// Shared by tree nodes B2 to B5; each selection replaces its Tag, so its six radio buttons
        /// edit whichever key the selected node carries.
        /// </summary>
        private StarPanel pagToolbarSingle;
        private StarRadioButton rdbStandardTop1;
        private StarRadioButton rdbStandardBottom1;
        private StarRadioButton rdbSingleRightBottom1;
        private StarRadioButton rdbSingleRightTop1;
        private StarRadioButton rdbSingleLeftBottom1;
        private StarRadioButton rdbSingleLeftTop1;
        private StarSplitter splItem;
        private StarPanel pnlTool;
        private StarButton btnExit;
        private StarButton btnSave;
        private StarPanel pnlSpace;
        private StarNumberEditor edtTaskPaneWidth;
        private StarComboBoxEditor cboCheckedColor;
        private StarRadioButton rdbMDPopupGroup;
        private StarRadioButton rdbDetailPage;
        private StarNumberEditor edtRecordPerPage;
        private HabitCheckBox chkDeleteAwake;
        private HabitCheckBox chkShowInputAwake;
        private HabitCheckBox chkExitEditAwake;
        private HabitCheckBox chkAutoSaveJob;
        private HabitCheckBox chkAutoSaveUser;
        private HabitCheckBox chkAutoSaveArea;
        private HabitCheckBox chkAutoEditMode;
        private HabitCheckBox chkExitSystemAwake;
        private HabitCheckBox chkAutoSaveLang;
        private HabitCheckBox chkShowTaskPane;
        private HabitCheckBox chkCheckedBold;
        private StarRadioButton rdbMDPageGroup;
        private StarRadioButton rdbMDPageUpdown;
        private StarButton btnReset;
        private HabitAwakeEditor ttbAwakeSystem;
        private HabitAwakeEditor ttbAwakeTask;
        private HabitAwakeEditor ttbAwakeEmail;
        private HabitAwakeEditor ttbAwakeICQ;
        private StarNumberEditor edtAutoLockTime;
        private HabitCheckBox chkCheckedBringToFrontWhenMsg;

        /// <summary>
        /// Read once when the form is constructed; every reload and change handler uses this
        /// instance, so edits build up on it until Save submits them or Close rejects them.
        /// </summary>
        UserHabit Current = UserHelper.Current.Habit;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MyHabit()
        {
            // Must run first, because every assignment below targets controls it creates, and
            // values set below (Tags, border style) replace the ones it sets.
            InitializeComponent();
            // Replaces the FixedSingle border that InitializeComponent sets at its end.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Each row becomes a tree node. Id and ParentId form the hierarchy, and an empty
            // ParentId makes a root. Name must equal the Name of a page inside tabPanel. A
            // non-empty Tag becomes the habit key for that page's radio group. For example,
            // selecting B3 shows pagToolbarSingle and makes its radios edit "ToolBarStyle2".
            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("ParentId");
            dt.Columns.Add("Name");
            dt.Columns.Add("Text");
            dt.Columns.Add("ImageKey");
            dt.Columns.Add("Tag");
            dt.Rows.Add("A", "", "pagGuiLayout", LangMain.MyUsedUILayout, "Base.Layout.gif", "");
            // No page has this name; ChangedPage forwards this node to its first child, B1.
            dt.Rows.Add("B", "", "pagToolbar", LangMain.MyUsedToolbar, "Base.Batch.gif", "");
            dt.Rows.Add("B1", "B", "pagToolbarDouble", LangMain.MyUsedToolbarCommon, "Base.Batch.gif", "ToolBarStyle1");
            // B2 to B5 all name pagToolbarSingle and differ only in Tag, so one page serves four
            // different keys.
            dt.Rows.Add("B2", "B", "pagToolbarSingle", LangMain.MyUsedToolbarCommonDetail, "Base.Batch.gif", "DetailToolBar1");
            dt.Rows.Add("B3", "B", "pagToolbarSingle", LangMain.MyUsedToolbarPopup, "Base.Batch.gif", "ToolBarStyle2");
            dt.Rows.Add("B4", "B", "pagToolbarSingle", LangMain.MyUsedToolbarPopupDetail, "Base.Batch.gif", "DetailToolBar2");
            dt.Rows.Add("B5", "B", "pagToolbarSingle", LangMain.MyUsedToolbarGroup, "Base.Batch.gif", "ToolBarGroup");
            dt.Rows.Add("C", "", "pagOperateAwake", LangMain.MyUsedOperateAwake, "Base.Advance.gif", "");
            dt.Rows.Add("E", "", "pagMessageAwake", LangMain.MyUsedMessageAwake, "Func.Warning.gif", "");
            dt.Rows.Add("Z", "", "pagOther", LangMain.MyUsedOther, "Base.Other.gif", "");
            dt.AcceptChanges();
            // Each node's icon is taken from the ImageKey column of its row.
            tvItem.SetIcon += (o, e) => e.Node.ImageKey = e.Node.GetString("ImageKey");
            tvItem.SetData(dt, "ParentId", "Id", "Text");
            tvItem.ExpandAll();

            // The keys are the values stored under the "CheckedColor" habit; the values are the
            // localized texts shown in the drop-down.
            var colorData = new System.Collections.Generic.Dictionary<string, string>();

            colorData.Add("Blue", LangMain.MyUsedBlue);
            colorData.Add("Yellow", LangMain.MyUsedYellow);
            colorData.Add("Black", LangMain.MyUsedBlack);
            colorData.Add("White", LangMain.MyUsedWhite);
            colorData.Add("Red", LangMain.MyUsedRed);
            colorData.Add("Green", LangMain.MyUsedGreen);
            cboCheckedColor.SetDropDown(colorData);

            //重做用户习惯Panel
            pnlDetail.Tag = "DetailStyle";
            // A radio group is its container. The container's Tag is the habit key, and each
            // button's Tag is the value stored when that button is checked, so pnlDetail stores
            // "Page", "Popup" or "Mix" under "DetailStyle". These assignments replace the Tags the
            // designer gave pnlDetail and rdbDetailPage.
            rdbDetailPage.Tag = "Page";
            rdbDetailPop.Tag = "Popup";
            rdbDetailMix.Tag = "Mix";

            //重做主从浏览Panel
            pnlLayout.Tag = "DetailLayout";
            rdbLayoutUp.Tag = "Up";
            rdbLayoutDown.Tag = "Down";

            //重做导航样式Panel
            pnlMstDtl.Tag = "MasterDetail";
            rdbMDStandardUpdown.Tag = "StandardUpdown";
            rdbMDPopupUpdown.Tag = "PopupUpdown";
            rdbMDPageUpdown.Tag = "PageUpdown";
            rdbMDStandarGroup.Tag = "StandardGroup";
            rdbMDPopupGroup.Tag = "PopupGroup";
            rdbMDPageGroup.Tag = "PageGroup";
            rdbMDPage.Tag = "Page";


            //标准操作条（上）
            rdbStandardTop.Tag = "StandardTop";
            //标准操作条（下）
            rdbStandardBottom.Tag = "StandardBottom";
            //标准群组式
            rdbStandardDouble.Tag = "StandardDouble";
            //单工具条(左上)
            rdbSingleLeftTop.Tag = "SingleTopLeft";
            //单工具条(右上)
            rdbSingleRightTop.Tag = "SingleTopRight";
            //单工具条(左下)
            rdbSingleLeftBottom.Tag = "SingleBottomLeft";
            //单工具条(右下)
            rdbSingleRightBottom.Tag = "SingleBottomRight";
            //双工具条(左)
            rdbDoubleLeft.Tag = "DoubleLeft";
            //双工具条(右)
            rdbDoubleRight.Tag = "DoubleRight";

            //工具条样式设置
            //标准操作条（上）
            rdbStandardTop1.Tag = "StandardTop";
            //标准操作条（下）
            rdbStandardBottom1.Tag = "StandardBottom";
            //单工具条(左上)
            rdbSingleLeftTop1.Tag = "SingleTopLeft";
            //单工具条(右上)
            rdbSingleRightTop1.Tag = "SingleTopRight";
            //单工具条(左下)
            rdbSingleLeftBottom1.Tag = "SingleBottomLeft";
            //单工具条(右下)
            rdbSingleRightBottom1.Tag = "SingleBottomRight";


            //==========================================================================
            //==左侧功能菜单区
            //==========================================================================
            //显示主菜单
            chkMainMenu.Key = "ShowMainMenu";
            // The habit value must equal CheckedValue ("1") for the box to show checked; any other
            // value, including a missing one, shows it unchecked, and unchecking writes
            // UncheckedValue.
            chkMainMenu.CheckedValue = "1";
            chkMainMenu.UncheckedValue = "0";

            //导航树宽度
            edtNavigateWidth.Tag = "LeftSideSize";

            //显示任务区
            chkShowTaskPane.Key = "ShowRightSide";
            chkShowTaskPane.CheckedValue = "1";
            chkShowTaskPane.UncheckedValue = "0";
            chkShowTaskPane.Key = "ShowRightSide";
            chkShowTaskPane.CheckedValue = "1";
            chkShowTaskPane.UncheckedValue = "0";

            //任务区宽度
            edtTaskPaneWidth.Tag = "RightSideSize";

            //修改提醒
            chkExitEditAwake.Key = "ExitEditAwake";
            chkExitEditAwake.CheckedValue = "1";
            chkExitEditAwake.UncheckedValue = "0";

            //输入标记提醒
            chkShowInputAwake.Key = "ShowInputAwake";
            chkShowInputAwake.CheckedValue = "1";
            chkShowInputAwake.UncheckedValue = "0";

            //删除标记提醒
            chkDeleteAwake.Key = "DeleteAwake";
            chkDeleteAwake.CheckedValue = "1";
            chkDeleteAwake.UncheckedValue = "0";

            //系统提醒
            chkExitSystemAwake.Key = "ExitSystemAwake";
            chkExitSystemAwake.CheckedValue = "1";
            chkExitSystemAwake.UncheckedValue = "0";

            //选中行加粗
            chkCheckedBold.Key = "CheckedBold";
            chkCheckedBold.CheckedValue = "1";
            chkCheckedBold.UncheckedValue = "0";

            //选中行颜色
            cboCheckedColor.Tag = "CheckedColor";

            //分页记录默认行数
            edtRecordPerPage.Tag = "RecordPerPage1";

            //筛选器查询记录数
            edtFilterRecord.Tag = "FilterRecord";

            //记忆用户
            chkAutoSaveUser.Key = "AutoSaveUser";
            chkAutoSaveUser.CheckedValue = "1";
            chkAutoSaveUser.UncheckedValue = "0";

            //记忆职位
            chkAutoSaveJob.Key = "AutoSaveJob";
            chkAutoSaveJob.CheckedValue = "1";
            chkAutoSaveJob.UncheckedValue = "0";

            //记忆区域
            chkAutoSaveArea.Key = "AutoSaveArea";
            chkAutoSaveArea.CheckedValue = "1";
            chkAutoSaveArea.UncheckedValue = "0";

            //记忆语言
            chkAutoSaveLang.Key = "AutoSaveLang";
            chkAutoSaveLang.CheckedValue = "1";
            chkAutoSaveLang.UncheckedValue = "0";

            //自动进入修改模式
            chkAutoEditMode.Key = "AutoEditMode";
            chkAutoEditMode.CheckedValue = "1";
            chkAutoEditMode.UncheckedValue = "0";

            //来消息时强制弹屏
            chkCheckedBringToFrontWhenMsg.Key = "BringToFrontOnMsg";
            chkCheckedBringToFrontWhenMsg.CheckedValue = "1";
            chkCheckedBringToFrontWhenMsg.UncheckedValue = "0";

            //自动锁屏时间
            edtAutoLockTime.Tag = "AutoLockTime";

            // Only assigns Text and Label values from the language classes and reads no habit
            // values.
            SetText();

            //绑定事件
            BindingEvents();

            // On first show, selecting the first root node (A, the layout page) and raising
            // AfterSelect runs ChangedPage. The first page and its values therefore come from the
            // habit and not from the designer's SelectedIndex of 2.
            Load += (o, e) =>
            {
                tvItem.SelectedNode = tvItem.Nodes[0];
                tvItem.RaiseAfterSelect();
            };

            // Every selection goes through ChangedPage, including the one that ChangedPage itself
            // forwards to a child node.
            tvItem.AfterSelect += (o, e) => ChangedPage(e.CurrentNode);

            // Save calls Save(false), so the dialog stays open after a successful save.
            btnReset.Click += new System.EventHandler(this.PerformReset);
            btnSave.Click += new System.EventHandler(this.PerformSave);
            btnExit.Click += new System.EventHandler(this.PerformExit);
        }

        /// <summary>
        /// Maps a tree node to a page. A "pagToolbar" node with children is forwarded: its first
        /// child is selected and AfterSelect is raised again, which re-enters this method with that
        /// child. Otherwise the tabPanel child whose Name equals the node's Name column is selected
        /// and reloaded. A node whose Name matches no page changes nothing.
        /// </summary>
        private void ChangedPage(StarTreeNode Node)
        {
            
            string name = Node.GetString("Name");
            if (name == "pagToolbar"&&Node.HasChild)
            { 
                tvItem.SelectedNode = Node.Nodes[0];
                tvItem.RaiseAfterSelect();
            }
            else
            {
                foreach (Control control in tabPanel.Controls)
                {
                    if (control.Name == name)
                    {
                        tabPanel.SelectedItem = control;
                        // The Tag must be set before SynchronizeValues, because the radio group
                        // reads its key from the page's Tag. An empty node Tag, as on node A,
                        // leaves the page's current Tag in place.
                        string tag = Node.GetString("Tag");
                        if (!tag.IsNullOrEmpty())
                        {
                            control.Tag = tag;
                        }
                        SynchronizeValues(tabPanel.SelectedItem);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        public void SetText()
        {
            lblDetailStyle.Text = LangMain.MyUsedDetailStyle;
            rdbDetailPage.Text = LangMain.MyUsedLayoutPage;
            rdbDetailMix.Text = LangMain.MyUsedLayoutMixed;
            rdbDetailPop.Text = LangMain.MyUsedLayoutPopup;

            //主从浏览
            lblDetailLocation.Text = LangMain.MyUsedDetailLocation;
            rdbLayoutUp.Text = LangMain.MyUsedDetailUp;
            rdbLayoutDown.Text = LangMain.MyUsedDetailDown;

            lblMstDtl.Text = LangMain.MyUsedMasterDetailBrowse;
            rdbMDStandardUpdown.Text = LangMain.MyUsedStandardUpdown;
            rdbMDPopupUpdown.Text = LangMain.MyUsedPopupUpdown;
            rdbMDPageUpdown.Text = LangMain.MyUsedPageUpdown;
            rdbMDStandarGroup.Text = LangMain.MyUsedStandardGroup;
            rdbMDPopupGroup.Text = LangMain.MyUsedPopupGroup;
            rdbMDPageGroup.Text = LangMain.MyUsedPageGroup;
            rdbMDPage.Text = LangMain.MyUsedTabStyle;

            //界面布局
            lblInterface.Text = LangMain.MyUsedInterfaceLayout;
            chkMainMenu.Text = LangMain.MyUsedShowMainMenu;
            chkShowTaskPane.Text = LangMain.MyUsedShowTaskPane;
            edtNavigateWidth.Label = LangMain.MyUsedNavigateTreeWidth;
            edtTaskPaneWidth.Label = LangMain.MyUsedTaskPaneWidth;

            btnReset.Text = LangBase.Reset;
            btnSave.Text = LangMain.MyUsedSave;
            btnExit.Text = LangMain.MyUsedClose;
            this.Text = LangMain.MyUsedText;

            //标准操作条（上）
            rdbStandardTop.Text = LangMain.MyUsedStandardTop;
            //标准操作条（下）
            rdbStandardBottom.Text = LangMain.MyUsedStandardBottom;
            //标准群组式
            rdbStandardDouble.Text = LangMain.MyUsedStandardDouble;
            //单工具条(左上)
            rdbSingleLeftTop.Text = LangMain.MyUsedSingleLeftTop;
            //单工具条(右上)
            rdbSingleRightTop.Text = LangMain.MyUsedSingleRightTop;
            //单工具条(左下)
            rdbSingleLeftBottom.Text = LangMain.MyUsedSingleLeftBottom;
            //单工具条(右下)
            rdbSingleRightBottom.Text = LangMain.MyUsedSingleRightBottom;
            //双工具条(左)
            rdbDoubleLeft.Text = LangMain.MyUsedDoubleLeft;
            //双工具条(右)
            rdbDoubleRight.Text = LangMain.MyUsedDoubleRight;


            //工具条样式设置
            //标准操作条（上）
            rdbStandardTop1.Text = LangMain.MyUsedStandardTop;
            //标准操作条（下）
            rdbStandardBottom1.Text = LangMain.MyUsedStandardBottom;
            //单工具条(左上)
            rdbSingleLeftTop1.Text = LangMain.MyUsedSingleLeftTop;
            //单工具条(右上)
            rdbSingleRightTop1.Text = LangMain.MyUsedSingleRightTop;
            //单工具条(左下)
            rdbSingleLeftBottom1.Text = LangMain.MyUsedSingleLeftBottom;
            //单工具条(右下)
            rdbSingleRightBottom1.Text = LangMain.MyUsedSingleRightBottom;

            //选中项颜色
            cboCheckedColor.Label = LangMain.MyUsedCheckedColor;
            chkCheckedBold.Text = LangMain.MyUsedCheckedBold;
            chkExitEditAwake.Text = LangMain.MyUsedExitEditAwake;
            chkShowInputAwake.Text = LangMain.MyUsedShowInputAwake;
            chkDeleteAwake.Text = LangMain.MyUsedDeleteAwake;
            chkExitSystemAwake.Text = LangMain.MyUsedExitSystemAwake;

            //分页记录默认行数
            edtRecordPerPage.Label = LangMain.MyUsedPageRecord;
            edtFilterRecord.Label = LangMain.MyUsedFilterRecord;

            chkAutoSaveUser.Text = LangMain.MyUsedAutoSaveUser;
            chkAutoSaveJob.Text = LangMain.MyUsedAutoSaveJob;
            chkAutoSaveArea.Text = LangMain.MyUsedAutoSaveArea;
            chkAutoSaveLang.Text = LangMain.MyUsedAutoSaveLang;
            chkAutoEditMode.Text = LangMain.MyUsedAutoEditMode;

            ttbAwakeSystem.Label = LangMain.MyUsedAwakeSystem;
            ttbAwakeTask.Label = LangMain.MyUsedAwakeTask;
            ttbAwakeEmail.Label = LangMain.MyUsedAwakeEmail;
            ttbAwakeICQ.Label = LangMain.MyUsedAwakeICQ;
        }

        /// <summary>
        /// 同步配置
        /// </summary>
        /// <param name="Parent"></param>
        private void SynchronizeValues(Control Parent)
        {
            // Loads habit values, recursively, into every recognized control under Parent. The
            // type tests run in order and the first match wins. Only controls that match none of
            // the editor types are walked into, so an editor's own child controls are never
            // visited.
            if (Parent == null) return;
            foreach (Control control in Parent.Controls)
            {
                if (control is HabitCheckBox)
                {
                    HabitCheckBox chk = (HabitCheckBox)control;
                    chk.Checked = Current.GetValue(chk.Key) == chk.CheckedValue;
                }
                else if (control is StarRadioButton )
                {
                    if (control.Parent != null)
                    {
                        StarRadioButton rdb = control as StarRadioButton;
                        // The key is the Tag of the button's container, and a button is checked
                        // when its own Tag equals the stored value. Example: if "DetailLayout"
                        // holds "Up", rdbLayoutDown (added first) is unchecked, the label is
                        // skipped, and rdbLayoutUp is checked.
                        string selectedValue = Current.GetValue(rdb.Parent.Tag as string);
                        if (rdb.Tag as string == selectedValue)
                        {
                            rdb.Checked = true;
                            // Leaves the loop over this container, so controls after the matching
                            // button are not visited. If no button's Tag matches, every button in
                            // the group is set unchecked.
                            break;
                        }
                        else
                        {
                            rdb.Checked = false;
                        }
                    }
                }
                else if (control is StarTextBoxEditor)
                {
                    StarTextBoxEditor txt = control as StarTextBoxEditor;
                    txt.Text = Current.GetValue(txt.Tag as string);
                }
                else if (control is StarComboBoxEditor)
                {
                    StarComboBoxEditor cbo = control as StarComboBoxEditor;
                    cbo.SelectedValue = Current.GetValue(cbo.Tag as string);
                }
                else if (control is StarNumberEditor)
                {
                    StarNumberEditor num = control as StarNumberEditor;
                    // Stored values are strings, and ParseInt turns them into the editor's number.
                    num.Value = Current.GetValue(num.Tag as string).ParseInt();
                }
                else if (control is StarTextButtonEditor)
                {
                    StarTextButtonEditor button = control as StarTextButtonEditor;
                    button.Text = Current.GetValue(button.Tag as string);
                }
                else if (control.Controls.Count > 0)
                {
                    SynchronizeValues(control);
                }
            }
        }


        /// <summary>
        /// 绑定事件
        /// </summary>
        private void BindingEvents()
        {
            // Walks each page of tabPanel. Every call adds another handler to each control, so
            // this must run only once, as the constructor does.
            foreach (Control control in tabPanel.Controls)
            {
                BindingEvents(control);
            }
        }

        /// <summary>
        /// 绑定事件
        /// </summary>
        /// <param name="Parent"></param>
        private void BindingEvents(Control Parent)
        {
            // Uses the same type order and recursion rule as SynchronizeValues, so a control that
            // loads from a key also writes back to that key. Each handler reads Key or Tag when
            // its event fires, not when it is attached, so the Tag that ChangedPage sets decides
            // where later edits go.
            if (Parent == null) return;
            foreach (Control control in Parent.Controls)
            {
                if (control is HabitCheckBox)
                {
                    HabitCheckBox chk = (HabitCheckBox)control;
                    chk.CheckedChanged += (o, e) => Current.SetValue(chk.Key, chk.Checked ? chk.CheckedValue : chk.UncheckedValue);
                }
                else if (control is StarRadioButton)
                {
                    StarRadioButton rdb = control as StarRadioButton;
                    // On any change in the group, the first checked button in the same container
                    // is found and its Tag is stored under the container's Tag. A change that
                    // leaves no button checked writes nothing.
                    rdb.CheckedChanged += (o, e) =>
                    {
                        if (rdb.Parent == null) return;
                        StarRadioButton cr = null;
                        foreach (Control r in rdb.Parent.Controls)
                        {
                            if (r is StarRadioButton && (r as StarRadioButton).Checked)
                            {
                                cr = r as StarRadioButton;
                                break;
                            }
                        }
                        if (cr != null)
                        {
                            string name = rdb.Parent.Tag as string;
                            string value = cr.Tag as string;
                            Current.SetValue(name, value);
                        }
                    };
                }
                else if (control is StarTextBoxEditor)
                {
                    StarTextBoxEditor txt = control as StarTextBoxEditor;
                    txt.TextChanged += (o, e) =>
                    {
                        string name = txt.Tag as string;
                        Current.SetValue(name, txt.Text);
                    };
                }
                else if (control is StarComboBoxEditor)
                {
                    StarComboBoxEditor cbo = control as StarComboBoxEditor;
                    cbo.SelectedValueChanged += (o, e) =>
                    {
                        string name = cbo.Tag as string;
                        // The as-cast gives null when SelectedValue is not a string, and that null
                        // is what gets stored.
                        string value = cbo.SelectedValue as string;
                        Current.SetValue(name, value);
                    };

                }
                else if (control is StarNumberEditor)
                {
                    StarNumberEditor num = control as StarNumberEditor;
                    num.ValueChanged += (o, e) =>
                    {
                        string name = num.Tag as string;
                        Current.SetValue(name, num.Value);
                    };
                }
                else if (control is StarTextButtonEditor)
                {
                    StarTextButtonEditor button = control as StarTextButtonEditor;
                    button.ValueChanged += (o, e) =>
                    {
                        string name = button.Tag as string;
                        Current.SetValue(name, button.Text);
                    };
                }
                else if (control.Controls.Count > 0)
                {
                    BindingEvents(control);
                }
            }
        }

        /// <summary>
        /// 复位
        /// </summary>
        /// <param Name="Sender"></param>
        /// <param Name="Event"></param>
        private void PerformReset(object Sender, EventArgs Event)
        {
            // Reloads the whole form rather than only the selected page, so the controls on every
            // page show the reset values.
            CurrentUser.Habit.Reset();
            SynchronizeValues(this);
        }

        /// <summary>
        /// 执行保存
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="Event"></param>
        private void PerformSave(object Sender, EventArgs Event)
        {
            Save(false);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Exit"></param>
        private void Save(bool Exit)
        {
            // The lock time is read from the underlying DevExpress SpinEdit. A value under 5 is
            // raised to 5 and the save is abandoned with a message; for example, 3 becomes 5,
            // nothing is submitted, and the user must press Save again.
            DevExpress.XtraEditors.SpinEdit lockTime = (DevExpress.XtraEditors.SpinEdit)edtAutoLockTime.EditControl;
            if (lockTime.Value < 5)
            {
                lockTime.Value = 5;
                MessageDialog.ShowMessage("自动锁屏间隔不可以小于5分钟!");
                return;
            }
            // Commits the edits collected on the habit. After the success message, the local cache
            // folder named "_GetMainUserInfo" is deleted.
            UserHelper.Current.Habit.SubmitChanged();
            MessageDialog.ShowMessage("保存成功!");
            Helper.LocalCacheHelper.DeleteCacheBizFolder("_GetMainUserInfo");
            // Only a true Exit sets DialogResult to OK and closes; the one caller here passes
            // false.
            if (Exit)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param Name="Sender"></param>
        /// <param Name="Event"></param>
        private void PerformExit(object Sender, EventArgs Event)
        {
            // Discards the edits that the change handlers wrote into the habit since the last
            // commit, then closes the dialog.
            UserHelper.Current.Habit.RejectChanged();
            this.Close();
        }
        /// <summary>
        /// Shows the dialog modally and disposes it once it closes, since a form shown with
        /// ShowDialog is not disposed when it closes.
        /// </summary>
        public static void Exec()
        {
            MyHabit Me = new MyHabit();
            Me.ShowDialog();
            Me.Dispose();
        }

        /// <summary>
        /// The components container is never created here, so only base disposal does real work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. pnlHost fills the form, with tvItem docked left at 180 px, a 4 px
        /// splitter, and tabPanel filling the rest. pnlTool, holding Reset, Save and Close, is
        /// docked at the bottom below a 4 px spacer. The six pages are children of tabPanel, and
        /// each radio button sits directly in the container that supplies its group key. Key,
        /// CheckedValue and UncheckedValue are left null here and filled in by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlHost = new StarPanel();
            tabPanel = new StarTabPanel();
            pagOperateAwake = new StarPanel();
            cboCheckedColor = new StarComboBoxEditor();
            chkCheckedBold = new HabitCheckBox();
            chkExitSystemAwake = new HabitCheckBox();
            chkDeleteAwake = new HabitCheckBox();
            chkShowInputAwake = new HabitCheckBox();
            chkExitEditAwake = new HabitCheckBox();
            pagMessageAwake = new StarPanel();
            ttbAwakeSystem = new HabitAwakeEditor();
            ttbAwakeTask = new HabitAwakeEditor();
            ttbAwakeEmail = new HabitAwakeEditor();
            ttbAwakeICQ = new HabitAwakeEditor();
            pagToolbarDouble = new StarPanel();
            rdbStandardBottom = new StarRadioButton();
            rdbSingleRightTop = new StarRadioButton();
            rdbDoubleRight = new StarRadioButton();
            rdbStandardDouble = new StarRadioButton();
            rdbSingleRightBottom = new StarRadioButton();
            rdbStandardTop = new StarRadioButton();
            rdbDoubleLeft = new StarRadioButton();
            rdbSingleLeftBottom = new StarRadioButton();
            rdbSingleLeftTop = new StarRadioButton();
            pagGuiLayout = new StarPanel();
            pnlForm = new StarPanel();
            chkShowTaskPane = new HabitCheckBox();
            edtTaskPaneWidth = new StarNumberEditor();
            chkMainMenu = new HabitCheckBox();
            edtNavigateWidth = new StarNumberEditor();
            lblInterface = new StarLabel();
            pnlMstDtl = new StarPanel();
            rdbMDPageGroup = new StarRadioButton();
            rdbMDPageUpdown = new StarRadioButton();
            rdbMDPopupGroup = new StarRadioButton();
            rdbMDStandarGroup = new StarRadioButton();
            rdbMDPopupUpdown = new StarRadioButton();
            rdbMDStandardUpdown = new StarRadioButton();
            lblMstDtl = new StarLabel();
            rdbMDPage = new StarRadioButton();
            pnlLayout = new StarPanel();
            rdbLayoutDown = new StarRadioButton();
            lblDetailLocation = new StarLabel();
            rdbLayoutUp = new StarRadioButton();
            pnlDetail = new StarPanel();
            rdbDetailPage = new StarRadioButton();
            rdbDetailMix = new StarRadioButton();
            lblDetailStyle = new StarLabel();
            rdbDetailPop = new StarRadioButton();
            pagOther = new StarPanel();
            edtRecordPerPage = new StarNumberEditor();
            edtFilterRecord = new StarNumberEditor();
            edtAutoLockTime = new StarNumberEditor();
            chkCheckedBringToFrontWhenMsg = new HabitCheckBox();
            chkAutoSaveLang = new HabitCheckBox();
            chkAutoSaveJob = new HabitCheckBox();
            chkAutoSaveUser = new HabitCheckBox();
            chkAutoSaveArea = new HabitCheckBox();
            chkAutoEditMode = new HabitCheckBox();
            pagToolbarSingle = new StarPanel();
            rdbStandardTop1 = new StarRadioButton();
            rdbStandardBottom1 = new StarRadioButton();
            rdbSingleRightBottom1 = new StarRadioButton();
            rdbSingleRightTop1 = new StarRadioButton();
            rdbSingleLeftBottom1 = new StarRadioButton();
            rdbSingleLeftTop1 = new StarRadioButton();
            splItem = new StarSplitter();
            tvItem = new StarTreeView();
            pnlTool = new StarPanel();
            btnReset = new StarButton();
            btnSave = new StarButton();
            btnExit = new StarButton();
            pnlSpace = new StarPanel();
            pnlHost.SuspendLayout();
            tabPanel.SuspendLayout();
            pagOperateAwake.SuspendLayout();
            pagMessageAwake.SuspendLayout();
            pagToolbarDouble.SuspendLayout();
            pagGuiLayout.SuspendLayout();
            pnlForm.SuspendLayout();
            pnlMstDtl.SuspendLayout();
            pnlLayout.SuspendLayout();
            pnlDetail.SuspendLayout();
            pagOther.SuspendLayout();
            pagToolbarSingle.SuspendLayout();
            pnlTool.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHost
            // 
            pnlHost.Border = FrameBorder.None;
            pnlHost.Controls.Add(tabPanel);
            pnlHost.Controls.Add(splItem);
            pnlHost.Controls.Add(tvItem);
            pnlHost.Dock = DockStyle.Fill;
            pnlHost.Name = "pnlHost";
            pnlHost.Size = new System.Drawing.Size(632, 392);
            pnlHost.TabIndex = 0;
            // 
            // tabPanel
            // 
            tabPanel.Border = FrameBorder.All;
            tabPanel.Controls.Add(pagToolbarDouble);
            tabPanel.Controls.Add(pagOperateAwake);
            tabPanel.Controls.Add(pagMessageAwake);
            tabPanel.Controls.Add(pagGuiLayout);
            tabPanel.Controls.Add(pagOther);
            tabPanel.Controls.Add(pagToolbarSingle);
            tabPanel.Dock = DockStyle.Fill;
            tabPanel.Location = new System.Drawing.Point(184, 0);
            tabPanel.Name = "tabPanel";
            tabPanel.Padding = new Padding(1, 1, 1, 1);
            tabPanel.SelectedIndex = 2;
            tabPanel.Size = new System.Drawing.Size(448, 392);
            tabPanel.TabIndex = 0;
            // 
            // pagOperateAwake
            // 
            pagOperateAwake.Border = FrameBorder.None;
            pagOperateAwake.Controls.Add(cboCheckedColor);
            pagOperateAwake.Controls.Add(chkCheckedBold);
            pagOperateAwake.Controls.Add(chkExitSystemAwake);
            pagOperateAwake.Controls.Add(chkDeleteAwake);
            pagOperateAwake.Controls.Add(chkShowInputAwake);
            pagOperateAwake.Controls.Add(chkExitEditAwake);
            pagOperateAwake.Dock = DockStyle.Fill;
            pagOperateAwake.Location = new System.Drawing.Point(1, 1);
            pagOperateAwake.Name = "pagOperateAwake";
            pagOperateAwake.Size = new System.Drawing.Size(446, 390);
            pagOperateAwake.TabIndex = 0;
            // 
            // cboCheckedColor
            // 
            cboCheckedColor.AllowInput = false;
            cboCheckedColor.DisplayMember = null;
            cboCheckedColor.FieldNameKey = null;
            cboCheckedColor.Label = "选中项颜色";
            cboCheckedColor.LabelSize = 100;
            cboCheckedColor.Location = new System.Drawing.Point(70, 42);
            cboCheckedColor.Name = "cboCheckedColor";
            cboCheckedColor.ShowButton = false;
            cboCheckedColor.Size = new System.Drawing.Size(242, 21);
            cboCheckedColor.Style = BoxStyle.Flat;
            cboCheckedColor.TabIndex = 0;
            cboCheckedColor.ValueMember = null;
            cboCheckedColor.WindowBack = false;
            // 
            // chkCheckedBold
            // 
            chkCheckedBold.CheckedValue = null;
            chkCheckedBold.Key = null;
            chkCheckedBold.Location = new System.Drawing.Point(106, 104);
            chkCheckedBold.Name = "chkCheckedBold";
            chkCheckedBold.Size = new System.Drawing.Size(233, 19);
            chkCheckedBold.TabIndex = 1;
            chkCheckedBold.Text = "选中项加粗显示";
            chkCheckedBold.UncheckedValue = null;
            // 
            // chkExitSystemAwake
            // 
            chkExitSystemAwake.CheckedValue = null;
            chkExitSystemAwake.Key = null;
            chkExitSystemAwake.Location = new System.Drawing.Point(106, 280);
            chkExitSystemAwake.Name = "chkExitSystemAwake";
            chkExitSystemAwake.Size = new System.Drawing.Size(217, 19);
            chkExitSystemAwake.TabIndex = 5;
            chkExitSystemAwake.Text = "关闭系统前显示提醒信息";
            chkExitSystemAwake.UncheckedValue = null;
            // 
            // chkDeleteAwake
            // 
            chkDeleteAwake.CheckedValue = null;
            chkDeleteAwake.Key = null;
            chkDeleteAwake.Location = new System.Drawing.Point(106, 236);
            chkDeleteAwake.Name = "chkDeleteAwake";
            chkDeleteAwake.Size = new System.Drawing.Size(217, 19);
            chkDeleteAwake.TabIndex = 4;
            chkDeleteAwake.Text = "删除数据前显示提醒信息";
            chkDeleteAwake.UncheckedValue = null;
            // 
            // chkShowInputAwake
            // 
            chkShowInputAwake.CheckedValue = null;
            chkShowInputAwake.Key = null;
            chkShowInputAwake.Location = new System.Drawing.Point(106, 192);
            chkShowInputAwake.Name = "chkShowInputAwake";
            chkShowInputAwake.Size = new System.Drawing.Size(217, 19);
            chkShowInputAwake.TabIndex = 3;
            chkShowInputAwake.Text = "修改模式显示可输入标记";
            chkShowInputAwake.UncheckedValue = null;
            // 
            // chkExitEditAwake
            // 
            chkExitEditAwake.CheckedValue = null;
            chkExitEditAwake.Key = null;
            chkExitEditAwake.Location = new System.Drawing.Point(106, 148);
            chkExitEditAwake.Name = "chkExitEditAwake";
            chkExitEditAwake.Size = new System.Drawing.Size(217, 19);
            chkExitEditAwake.TabIndex = 2;
            chkExitEditAwake.Text = "修改模式时关闭提醒";
            chkExitEditAwake.UncheckedValue = null;
            // 
            // pagMessageAwake
            // 
            pagMessageAwake.Border = FrameBorder.None;
            pagMessageAwake.Controls.Add(ttbAwakeSystem);
            pagMessageAwake.Controls.Add(ttbAwakeTask);
            pagMessageAwake.Controls.Add(ttbAwakeEmail);
            pagMessageAwake.Controls.Add(ttbAwakeICQ);
            pagMessageAwake.Dock = DockStyle.Fill;
            pagMessageAwake.Location = new System.Drawing.Point(1, 1);
            pagMessageAwake.Name = "pagMessageAwake";
            pagMessageAwake.Size = new System.Drawing.Size(446, 390);
            pagMessageAwake.TabIndex = 1;
            // 
            // ttbAwakeSystem
            // 
            ttbAwakeSystem.FieldNameKey = null;
            ttbAwakeSystem.Label = "系统消息";
            ttbAwakeSystem.LabelSize = 100;
            ttbAwakeSystem.Location = new System.Drawing.Point(41, 40);
            ttbAwakeSystem.Name = "ttbAwakeSystem";
            ttbAwakeSystem.ShowButton = false;
            ttbAwakeSystem.Size = new System.Drawing.Size(360, 21);
            ttbAwakeSystem.Style = BoxStyle.Flat;
            ttbAwakeSystem.TabIndex = 0;
            ttbAwakeSystem.Tag = "AwakeSystem";
            ttbAwakeSystem.WindowBack = false;
            // 
            // ttbAwakeTask
            // 
            ttbAwakeTask.FieldNameKey = null;
            ttbAwakeTask.Label = "任务提醒";
            ttbAwakeTask.LabelSize = 100;
            ttbAwakeTask.Location = new System.Drawing.Point(41, 67);
            ttbAwakeTask.Name = "ttbAwakeTask";
            ttbAwakeTask.ShowButton = false;
            ttbAwakeTask.Size = new System.Drawing.Size(360, 21);
            ttbAwakeTask.Style = BoxStyle.Flat;
            ttbAwakeTask.TabIndex = 1;
            ttbAwakeTask.Tag = "AwakeTask";
            ttbAwakeTask.WindowBack = false;
            // 
            // ttbAwakeEmail
            // 
            ttbAwakeEmail.FieldNameKey = null;
            ttbAwakeEmail.Label = "邮件提醒";
            ttbAwakeEmail.LabelSize = 100;
            ttbAwakeEmail.Location = new System.Drawing.Point(41, 94);
            ttbAwakeEmail.Name = "ttbAwakeEmail";
            ttbAwakeEmail.ShowButton = false;
            ttbAwakeEmail.Size = new System.Drawing.Size(360, 21);
            ttbAwakeEmail.Style = BoxStyle.Flat;
            ttbAwakeEmail.TabIndex = 2;
            ttbAwakeEmail.Tag = "AwakeEmail";
            ttbAwakeEmail.WindowBack = false;
            // 
            // ttbAwakeICQ
            // 
            ttbAwakeICQ.FieldNameKey = null;
            ttbAwakeICQ.Label = "即时通讯";
            ttbAwakeICQ.LabelSize = 100;
            ttbAwakeICQ.Location = new System.Drawing.Point(41, 121);
            ttbAwakeICQ.Name = "ttbAwakeICQ";
            ttbAwakeICQ.ShowButton = false;
            ttbAwakeICQ.Size = new System.Drawing.Size(360, 21);
            ttbAwakeICQ.Style = BoxStyle.Flat;
            ttbAwakeICQ.TabIndex = 3;
            ttbAwakeICQ.Tag = "AwakeICQ";
            ttbAwakeICQ.WindowBack = false;
            // 
            // pagToolbarDouble
            // 
            pagToolbarDouble.Border = FrameBorder.None;
            pagToolbarDouble.Controls.Add(rdbStandardBottom);
            pagToolbarDouble.Controls.Add(rdbSingleRightTop);
            pagToolbarDouble.Controls.Add(rdbDoubleRight);
            pagToolbarDouble.Controls.Add(rdbStandardDouble);
            pagToolbarDouble.Controls.Add(rdbSingleRightBottom);
            pagToolbarDouble.Controls.Add(rdbStandardTop);
            pagToolbarDouble.Controls.Add(rdbDoubleLeft);
            pagToolbarDouble.Controls.Add(rdbSingleLeftBottom);
            pagToolbarDouble.Controls.Add(rdbSingleLeftTop);
            pagToolbarDouble.Dock = DockStyle.Fill;
            pagToolbarDouble.Location = new System.Drawing.Point(1, 1);
            pagToolbarDouble.Name = "pagToolbarDouble";
            pagToolbarDouble.Size = new System.Drawing.Size(446, 390);
            pagToolbarDouble.TabIndex = 0;
            // 
            // rdbStandardBottom
            // 
            rdbStandardBottom.AutoSize = true;
            rdbStandardBottom.BackColor = System.Drawing.Color.Transparent;
            rdbStandardBottom.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbStandardBottom.Key = null;
            rdbStandardBottom.Location = new System.Drawing.Point(144, 78);
            rdbStandardBottom.Name = "rdbStandardBottom";
            rdbStandardBottom.Size = new System.Drawing.Size(118, 18);
            rdbStandardBottom.TabIndex = 1;
            rdbStandardBottom.TabStop = false;
            rdbStandardBottom.Text = "标准单工具条(下)";
            // 
            // rdbSingleRightTop
            // 
            rdbSingleRightTop.AutoSize = true;
            rdbSingleRightTop.BackColor = System.Drawing.Color.Transparent;
            rdbSingleRightTop.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleRightTop.Key = null;
            rdbSingleRightTop.Location = new System.Drawing.Point(144, 171);
            rdbSingleRightTop.Name = "rdbSingleRightTop";
            rdbSingleRightTop.Size = new System.Drawing.Size(106, 18);
            rdbSingleRightTop.TabIndex = 4;
            rdbSingleRightTop.TabStop = false;
            rdbSingleRightTop.Text = "单工具条(右上)";
            // 
            // rdbDoubleRight
            // 
            rdbDoubleRight.AutoSize = true;
            rdbDoubleRight.BackColor = System.Drawing.Color.Transparent;
            rdbDoubleRight.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbDoubleRight.Key = null;
            rdbDoubleRight.Location = new System.Drawing.Point(144, 295);
            rdbDoubleRight.Name = "rdbDoubleRight";
            rdbDoubleRight.Size = new System.Drawing.Size(94, 18);
            rdbDoubleRight.TabIndex = 8;
            rdbDoubleRight.TabStop = false;
            rdbDoubleRight.Text = "双工具条(右)";
            // 
            // rdbStandardDouble
            // 
            rdbStandardDouble.AutoSize = true;
            rdbStandardDouble.BackColor = System.Drawing.Color.Transparent;
            rdbStandardDouble.Cursor = Cursors.Default;
            rdbStandardDouble.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbStandardDouble.Key = null;
            rdbStandardDouble.Location = new System.Drawing.Point(144, 109);
            rdbStandardDouble.Name = "rdbStandardDouble";
            rdbStandardDouble.Size = new System.Drawing.Size(96, 18);
            rdbStandardDouble.TabIndex = 2;
            rdbStandardDouble.TabStop = false;
            rdbStandardDouble.Text = "标准双工具条";
            // 
            // rdbSingleRightBottom
            // 
            rdbSingleRightBottom.AutoSize = true;
            rdbSingleRightBottom.BackColor = System.Drawing.Color.Transparent;
            rdbSingleRightBottom.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleRightBottom.Key = null;
            rdbSingleRightBottom.Location = new System.Drawing.Point(144, 233);
            rdbSingleRightBottom.Name = "rdbSingleRightBottom";
            rdbSingleRightBottom.Size = new System.Drawing.Size(106, 18);
            rdbSingleRightBottom.TabIndex = 6;
            rdbSingleRightBottom.TabStop = false;
            rdbSingleRightBottom.Text = "单工具条(右下)";
            // 
            // rdbStandardTop
            // 
            rdbStandardTop.AutoSize = true;
            rdbStandardTop.BackColor = System.Drawing.Color.Transparent;
            rdbStandardTop.Checked = true;
            rdbStandardTop.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbStandardTop.Key = null;
            rdbStandardTop.Location = new System.Drawing.Point(144, 47);
            rdbStandardTop.Name = "rdbStandardTop";
            rdbStandardTop.Size = new System.Drawing.Size(118, 18);
            rdbStandardTop.TabIndex = 0;
            rdbStandardTop.Text = "标准单工具条(上)";
            // 
            // rdbDoubleLeft
            // 
            rdbDoubleLeft.AutoSize = true;
            rdbDoubleLeft.BackColor = System.Drawing.Color.Transparent;
            rdbDoubleLeft.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbDoubleLeft.Key = null;
            rdbDoubleLeft.Location = new System.Drawing.Point(144, 264);
            rdbDoubleLeft.Name = "rdbDoubleLeft";
            rdbDoubleLeft.Size = new System.Drawing.Size(94, 18);
            rdbDoubleLeft.TabIndex = 7;
            rdbDoubleLeft.TabStop = false;
            rdbDoubleLeft.Text = "双工具条(左)";
            // 
            // rdbSingleLeftBottom
            // 
            rdbSingleLeftBottom.AutoSize = true;
            rdbSingleLeftBottom.BackColor = System.Drawing.Color.Transparent;
            rdbSingleLeftBottom.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleLeftBottom.Key = null;
            rdbSingleLeftBottom.Location = new System.Drawing.Point(144, 202);
            rdbSingleLeftBottom.Name = "rdbSingleLeftBottom";
            rdbSingleLeftBottom.Size = new System.Drawing.Size(106, 18);
            rdbSingleLeftBottom.TabIndex = 5;
            rdbSingleLeftBottom.TabStop = false;
            rdbSingleLeftBottom.Text = "单工具条(左下)";
            // 
            // rdbSingleLeftTop
            // 
            rdbSingleLeftTop.AutoSize = true;
            rdbSingleLeftTop.BackColor = System.Drawing.Color.Transparent;
            rdbSingleLeftTop.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleLeftTop.Key = null;
            rdbSingleLeftTop.Location = new System.Drawing.Point(144, 140);
            rdbSingleLeftTop.Name = "rdbSingleLeftTop";
            rdbSingleLeftTop.Size = new System.Drawing.Size(106, 18);
            rdbSingleLeftTop.TabIndex = 3;
            rdbSingleLeftTop.TabStop = false;
            rdbSingleLeftTop.Text = "单工具条(左上)";
            // 
            // pagGuiLayout
            // 
            pagGuiLayout.Border = FrameBorder.None;
            pagGuiLayout.Controls.Add(pnlForm);
            pagGuiLayout.Controls.Add(pnlMstDtl);
            pagGuiLayout.Controls.Add(pnlLayout);
            pagGuiLayout.Controls.Add(pnlDetail);
            pagGuiLayout.Dock = DockStyle.Fill;
            pagGuiLayout.Location = new System.Drawing.Point(1, 1);
            pagGuiLayout.Name = "pagGuiLayout";
            pagGuiLayout.Size = new System.Drawing.Size(446, 390);
            pagGuiLayout.TabIndex = 0;
            // 
            // pnlForm
            // 
            pnlForm.Controls.Add(chkShowTaskPane);
            pnlForm.Controls.Add(edtTaskPaneWidth);
            pnlForm.Controls.Add(chkMainMenu);
            pnlForm.Controls.Add(edtNavigateWidth);
            pnlForm.Controls.Add(lblInterface);
            pnlForm.Location = new System.Drawing.Point(15, 261);
            pnlForm.Name = "pnlForm";
            pnlForm.Padding = new Padding(1, 1, 1, 1);
            pnlForm.Size = new System.Drawing.Size(408, 81);
            pnlForm.TabIndex = 3;
            // 
            // chkShowTaskPane
            // 
            chkShowTaskPane.CheckedValue = null;
            chkShowTaskPane.Key = null;
            chkShowTaskPane.Location = new System.Drawing.Point(105, 46);
            chkShowTaskPane.Name = "chkShowTaskPane";
            chkShowTaskPane.Size = new System.Drawing.Size(120, 19);
            chkShowTaskPane.TabIndex = 1;
            chkShowTaskPane.Text = "显示任务区";
            chkShowTaskPane.UncheckedValue = null;
            // 
            // edtTaskPaneWidth
            // 
            edtTaskPaneWidth.FieldNameKey = null;
            edtTaskPaneWidth.Label = "任务区宽度";
            edtTaskPaneWidth.LabelSize = 90;
            edtTaskPaneWidth.Location = new System.Drawing.Point(233, 43);
            edtTaskPaneWidth.Name = "edtTaskPaneWidth";
            edtTaskPaneWidth.Size = new System.Drawing.Size(145, 24);
            edtTaskPaneWidth.Style = BoxStyle.Flat;
            edtTaskPaneWidth.TabIndex = 3;
            edtTaskPaneWidth.Value = new decimal(new int[] { 999, 0, 0, 0 });
            edtTaskPaneWidth.WindowBack = false;
            // 
            // chkMainMenu
            // 
            chkMainMenu.CheckedValue = null;
            chkMainMenu.Key = null;
            chkMainMenu.Location = new System.Drawing.Point(105, 16);
            chkMainMenu.Name = "chkMainMenu";
            chkMainMenu.Size = new System.Drawing.Size(120, 19);
            chkMainMenu.TabIndex = 0;
            chkMainMenu.Text = "显示菜单";
            chkMainMenu.UncheckedValue = null;
            // 
            // edtNavigateWidth
            // 
            edtNavigateWidth.FieldNameKey = null;
            edtNavigateWidth.Label = "导航树宽度";
            edtNavigateWidth.LabelSize = 90;
            edtNavigateWidth.Location = new System.Drawing.Point(233, 13);
            edtNavigateWidth.Name = "edtNavigateWidth";
            edtNavigateWidth.Size = new System.Drawing.Size(145, 24);
            edtNavigateWidth.Style = BoxStyle.Flat;
            edtNavigateWidth.TabIndex = 2;
            edtNavigateWidth.Value = new decimal(new int[] { 999, 0, 0, 0 });
            edtNavigateWidth.WindowBack = false;
            // 
            // lblInterface
            // 
            lblInterface.AutoSize = true;
            lblInterface.Location = new System.Drawing.Point(20, 31);
            lblInterface.Name = "lblInterface";
            lblInterface.Size = new System.Drawing.Size(55, 14);
            lblInterface.TabIndex = 4;
            lblInterface.Text = "界面布局";
            // 
            // pnlMstDtl
            // 
            pnlMstDtl.Controls.Add(rdbMDPageGroup);
            pnlMstDtl.Controls.Add(rdbMDPageUpdown);
            pnlMstDtl.Controls.Add(rdbMDPopupGroup);
            pnlMstDtl.Controls.Add(rdbMDStandarGroup);
            pnlMstDtl.Controls.Add(rdbMDPopupUpdown);
            pnlMstDtl.Controls.Add(rdbMDStandardUpdown);
            pnlMstDtl.Controls.Add(lblMstDtl);
            pnlMstDtl.Controls.Add(rdbMDPage);
            pnlMstDtl.Location = new System.Drawing.Point(15, 147);
            pnlMstDtl.Name = "pnlMstDtl";
            pnlMstDtl.Padding = new Padding(1, 1, 1, 1);
            pnlMstDtl.Size = new System.Drawing.Size(408, 98);
            pnlMstDtl.TabIndex = 2;
            // 
            // rdbMDPageGroup
            // 
            rdbMDPageGroup.AutoSize = true;
            rdbMDPageGroup.BackColor = System.Drawing.Color.Transparent;
            rdbMDPageGroup.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbMDPageGroup.Key = null;
            rdbMDPageGroup.Location = new System.Drawing.Point(214, 68);
            rdbMDPageGroup.Name = "rdbMDPageGroup";
            rdbMDPageGroup.Size = new System.Drawing.Size(84, 18);
            rdbMDPageGroup.TabIndex = 6;
            rdbMDPageGroup.Text = "分页群组式";
            // 
            // rdbMDPageUpdown
            // 
            rdbMDPageUpdown.AutoSize = true;
            rdbMDPageUpdown.BackColor = System.Drawing.Color.Transparent;
            rdbMDPageUpdown.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbMDPageUpdown.Key = null;
            rdbMDPageUpdown.Location = new System.Drawing.Point(105, 68);
            rdbMDPageUpdown.Name = "rdbMDPageUpdown";
            rdbMDPageUpdown.Size = new System.Drawing.Size(84, 18);
            rdbMDPageUpdown.TabIndex = 5;
            rdbMDPageUpdown.Text = "分页上下式";
            // 
            // rdbMDPopupGroup
            // 
            rdbMDPopupGroup.AutoSize = true;
            rdbMDPopupGroup.BackColor = System.Drawing.Color.Transparent;
            rdbMDPopupGroup.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbMDPopupGroup.Key = null;
            rdbMDPopupGroup.Location = new System.Drawing.Point(214, 40);
            rdbMDPopupGroup.Name = "rdbMDPopupGroup";
            rdbMDPopupGroup.Size = new System.Drawing.Size(84, 18);
            rdbMDPopupGroup.TabIndex = 4;
            rdbMDPopupGroup.Text = "弹出群组式";
            // 
            // rdbMDStandarGroup
            // 
            rdbMDStandarGroup.AutoSize = true;
            rdbMDStandarGroup.BackColor = System.Drawing.Color.Transparent;
            rdbMDStandarGroup.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbMDStandarGroup.Key = null;
            rdbMDStandarGroup.Location = new System.Drawing.Point(214, 11);
            rdbMDStandarGroup.Name = "rdbMDStandarGroup";
            rdbMDStandarGroup.Size = new System.Drawing.Size(84, 18);
            rdbMDStandarGroup.TabIndex = 2;
            rdbMDStandarGroup.Text = "标准群组式";
            // 
            // rdbMDPopupUpdown
            // 
            rdbMDPopupUpdown.AutoSize = true;
            rdbMDPopupUpdown.BackColor = System.Drawing.Color.Transparent;
            rdbMDPopupUpdown.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbMDPopupUpdown.Key = null;
            rdbMDPopupUpdown.Location = new System.Drawing.Point(105, 40);
            rdbMDPopupUpdown.Name = "rdbMDPopupUpdown";
            rdbMDPopupUpdown.Size = new System.Drawing.Size(84, 18);
            rdbMDPopupUpdown.TabIndex = 3;
            rdbMDPopupUpdown.Text = "弹出上下式";
            // 
            // rdbMDStandardUpdown
            // 
            rdbMDStandardUpdown.AutoSize = true;
            rdbMDStandardUpdown.BackColor = System.Drawing.Color.Transparent;
            rdbMDStandardUpdown.Checked = true;
            rdbMDStandardUpdown.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbMDStandardUpdown.Key = null;
            rdbMDStandardUpdown.Location = new System.Drawing.Point(105, 11);
            rdbMDStandardUpdown.Name = "rdbMDStandardUpdown";
            rdbMDStandardUpdown.Size = new System.Drawing.Size(84, 18);
            rdbMDStandardUpdown.TabIndex = 0;
            rdbMDStandardUpdown.Text = "标准上下式";
            // 
            // lblMstDtl
            // 
            lblMstDtl.AutoSize = true;
            lblMstDtl.Location = new System.Drawing.Point(20, 41);
            lblMstDtl.Name = "lblMstDtl";
            lblMstDtl.Size = new System.Drawing.Size(55, 14);
            lblMstDtl.TabIndex = 4;
            lblMstDtl.Text = "主从浏览";
            // 
            // rdbMDPage
            // 
            rdbMDPage.AutoSize = true;
            rdbMDPage.BackColor = System.Drawing.Color.Transparent;
            rdbMDPage.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbMDPage.Key = null;
            rdbMDPage.Location = new System.Drawing.Point(320, 11);
            rdbMDPage.Name = "rdbMDPage";
            rdbMDPage.Size = new System.Drawing.Size(60, 18);
            rdbMDPage.TabIndex = 1;
            rdbMDPage.Text = "页签式";
            // 
            // pnlLayout
            // 
            pnlLayout.Controls.Add(rdbLayoutDown);
            pnlLayout.Controls.Add(lblDetailLocation);
            pnlLayout.Controls.Add(rdbLayoutUp);
            pnlLayout.Location = new System.Drawing.Point(15, 83);
            pnlLayout.Name = "pnlLayout";
            pnlLayout.Padding = new Padding(1, 1, 1, 1);
            pnlLayout.Size = new System.Drawing.Size(408, 48);
            pnlLayout.TabIndex = 1;
            // 
            // rdbLayoutDown
            // 
            rdbLayoutDown.AutoSize = true;
            rdbLayoutDown.BackColor = System.Drawing.Color.Transparent;
            rdbLayoutDown.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbLayoutDown.Key = null;
            rdbLayoutDown.Location = new System.Drawing.Point(214, 15);
            rdbLayoutDown.Name = "rdbLayoutDown";
            rdbLayoutDown.Size = new System.Drawing.Size(72, 18);
            rdbLayoutDown.TabIndex = 1;
            rdbLayoutDown.Text = "明细在下";
            // 
            // lblDetailLocation
            // 
            lblDetailLocation.AutoSize = true;
            lblDetailLocation.Location = new System.Drawing.Point(20, 18);
            lblDetailLocation.Name = "lblDetailLocation";
            lblDetailLocation.Size = new System.Drawing.Size(55, 14);
            lblDetailLocation.TabIndex = 4;
            lblDetailLocation.Text = "明细位置";
            // 
            // rdbLayoutUp
            // 
            rdbLayoutUp.AutoSize = true;
            rdbLayoutUp.BackColor = System.Drawing.Color.Transparent;
            rdbLayoutUp.Checked = true;
            rdbLayoutUp.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbLayoutUp.Key = null;
            rdbLayoutUp.Location = new System.Drawing.Point(105, 15);
            rdbLayoutUp.Name = "rdbLayoutUp";
            rdbLayoutUp.Size = new System.Drawing.Size(72, 18);
            rdbLayoutUp.TabIndex = 0;
            rdbLayoutUp.Text = "明细在上";
            // 
            // pnlDetail
            // 
            pnlDetail.Controls.Add(rdbDetailPage);
            pnlDetail.Controls.Add(rdbDetailMix);
            pnlDetail.Controls.Add(lblDetailStyle);
            pnlDetail.Controls.Add(rdbDetailPop);
            pnlDetail.Location = new System.Drawing.Point(15, 21);
            pnlDetail.Name = "pnlDetail";
            pnlDetail.Padding = new Padding(1, 1, 1, 1);
            pnlDetail.Size = new System.Drawing.Size(408, 48);
            pnlDetail.TabIndex = 0;
            pnlDetail.Tag = "DetailMode";
            // 
            // rdbDetailPage
            // 
            rdbDetailPage.AutoSize = true;
            rdbDetailPage.BackColor = System.Drawing.Color.Transparent;
            rdbDetailPage.Checked = true;
            rdbDetailPage.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbDetailPage.Key = null;
            rdbDetailPage.Location = new System.Drawing.Point(105, 16);
            rdbDetailPage.Name = "rdbDetailPage";
            rdbDetailPage.Size = new System.Drawing.Size(72, 18);
            rdbDetailPage.TabIndex = 0;
            rdbDetailPage.Tag = "Popup";
            rdbDetailPage.Text = "分页显示";
            // 
            // rdbDetailMix
            // 
            rdbDetailMix.AutoSize = true;
            rdbDetailMix.BackColor = System.Drawing.Color.Transparent;
            rdbDetailMix.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbDetailMix.Key = null;
            rdbDetailMix.Location = new System.Drawing.Point(320, 16);
            rdbDetailMix.Name = "rdbDetailMix";
            rdbDetailMix.Size = new System.Drawing.Size(72, 18);
            rdbDetailMix.TabIndex = 2;
            rdbDetailMix.Tag = "Mix";
            rdbDetailMix.Text = "混合模式";
            // 
            // lblDetailStyle
            // 
            lblDetailStyle.AutoSize = true;
            lblDetailStyle.Location = new System.Drawing.Point(20, 18);
            lblDetailStyle.Name = "lblDetailStyle";
            lblDetailStyle.Size = new System.Drawing.Size(55, 14);
            lblDetailStyle.TabIndex = 4;
            lblDetailStyle.Text = "明细显示";
            // 
            // rdbDetailPop
            // 
            rdbDetailPop.AutoSize = true;
            rdbDetailPop.BackColor = System.Drawing.Color.Transparent;
            rdbDetailPop.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbDetailPop.Key = null;
            rdbDetailPop.Location = new System.Drawing.Point(214, 16);
            rdbDetailPop.Name = "rdbDetailPop";
            rdbDetailPop.Size = new System.Drawing.Size(72, 18);
            rdbDetailPop.TabIndex = 1;
            rdbDetailPop.Tag = "Popup";
            rdbDetailPop.Text = "弹出窗口";
            // 
            // pagOther
            // 
            pagOther.Border = FrameBorder.None;
            pagOther.Controls.Add(edtRecordPerPage);
            pagOther.Controls.Add(edtFilterRecord);
            pagOther.Controls.Add(edtAutoLockTime);
            pagOther.Controls.Add(chkCheckedBringToFrontWhenMsg);
            pagOther.Controls.Add(chkAutoSaveLang);
            pagOther.Controls.Add(chkAutoSaveJob);
            pagOther.Controls.Add(chkAutoSaveUser);
            pagOther.Controls.Add(chkAutoSaveArea);
            pagOther.Controls.Add(chkAutoEditMode);
            pagOther.Dock = DockStyle.Fill;
            pagOther.Location = new System.Drawing.Point(1, 1);
            pagOther.Name = "pagOther";
            pagOther.Size = new System.Drawing.Size(446, 390);
            pagOther.TabIndex = 0;
            // 
            // edtRecordPerPage
            // 
            edtRecordPerPage.FieldNameKey = null;
            edtRecordPerPage.Label = "分页默认记录数";
            edtRecordPerPage.LabelSize = 120;
            edtRecordPerPage.Location = new System.Drawing.Point(55, 44);
            edtRecordPerPage.Name = "edtRecordPerPage";
            edtRecordPerPage.Size = new System.Drawing.Size(224, 21);
            edtRecordPerPage.Style = BoxStyle.Flat;
            edtRecordPerPage.TabIndex = 0;
            edtRecordPerPage.WindowBack = false;
            // 
            // edtFilterRecord
            // 
            edtFilterRecord.FieldNameKey = null;
            edtFilterRecord.Label = "筛选器查询记录数";
            edtFilterRecord.LabelSize = 120;
            edtFilterRecord.Location = new System.Drawing.Point(55, 75);
            edtFilterRecord.Name = "edtFilterRecord";
            edtFilterRecord.Size = new System.Drawing.Size(224, 21);
            edtFilterRecord.Style = BoxStyle.Flat;
            edtFilterRecord.TabIndex = 2;
            edtFilterRecord.Value = new decimal(new int[] { 100, 0, 0, 0 });
            edtFilterRecord.WindowBack = false;
            // 
            // edtAutoLockTime
            // 
            edtAutoLockTime.FieldNameKey = null;
            edtAutoLockTime.Label = "自动锁屏时间(分钟)";
            edtAutoLockTime.LabelSize = 120;
            edtAutoLockTime.Location = new System.Drawing.Point(55, 106);
            edtAutoLockTime.Name = "edtAutoLockTime";
            edtAutoLockTime.Size = new System.Drawing.Size(224, 21);
            edtAutoLockTime.Style = BoxStyle.Flat;
            edtAutoLockTime.TabIndex = 16;
            edtAutoLockTime.Tag = "AutoLockTime";
            edtAutoLockTime.Value = new decimal(new int[] { 25, 0, 0, 0 });
            edtAutoLockTime.WindowBack = false;
            // 
            // chkCheckedBringToFrontWhenMsg
            // 
            chkCheckedBringToFrontWhenMsg.CheckedValue = null;
            chkCheckedBringToFrontWhenMsg.Key = null;
            chkCheckedBringToFrontWhenMsg.Location = new System.Drawing.Point(114, 146);
            chkCheckedBringToFrontWhenMsg.Name = "chkCheckedBringToFrontWhenMsg";
            chkCheckedBringToFrontWhenMsg.Size = new System.Drawing.Size(224, 19);
            chkCheckedBringToFrontWhenMsg.TabIndex = 16;
            chkCheckedBringToFrontWhenMsg.Tag = "BringToFrontOnMsg";
            chkCheckedBringToFrontWhenMsg.Text = "来消息时强制弹屏";
            chkCheckedBringToFrontWhenMsg.UncheckedValue = null;
            // 
            // chkAutoSaveLang
            // 
            chkAutoSaveLang.CheckedValue = null;
            chkAutoSaveLang.Key = null;
            chkAutoSaveLang.Location = new System.Drawing.Point(114, 267);
            chkAutoSaveLang.Name = "chkAutoSaveLang";
            chkAutoSaveLang.Size = new System.Drawing.Size(188, 19);
            chkAutoSaveLang.TabIndex = 6;
            chkAutoSaveLang.Text = "记录上次语言";
            chkAutoSaveLang.UncheckedValue = null;
            // 
            // chkAutoSaveJob
            // 
            chkAutoSaveJob.CheckedValue = null;
            chkAutoSaveJob.Key = null;
            chkAutoSaveJob.Location = new System.Drawing.Point(114, 193);
            chkAutoSaveJob.Name = "chkAutoSaveJob";
            chkAutoSaveJob.Size = new System.Drawing.Size(188, 19);
            chkAutoSaveJob.TabIndex = 4;
            chkAutoSaveJob.Text = "记录上次职位";
            chkAutoSaveJob.UncheckedValue = null;
            // 
            // chkAutoSaveUser
            // 
            chkAutoSaveUser.CheckedValue = null;
            chkAutoSaveUser.Key = null;
            chkAutoSaveUser.Location = new System.Drawing.Point(114, 158);
            chkAutoSaveUser.Name = "chkAutoSaveUser";
            chkAutoSaveUser.Size = new System.Drawing.Size(188, 19);
            chkAutoSaveUser.TabIndex = 3;
            chkAutoSaveUser.Text = "记录上次账号";
            chkAutoSaveUser.UncheckedValue = null;
            chkAutoSaveUser.Visible = false;
            // 
            // chkAutoSaveArea
            // 
            chkAutoSaveArea.CheckedValue = null;
            chkAutoSaveArea.Key = null;
            chkAutoSaveArea.Location = new System.Drawing.Point(114, 230);
            chkAutoSaveArea.Name = "chkAutoSaveArea";
            chkAutoSaveArea.Size = new System.Drawing.Size(188, 19);
            chkAutoSaveArea.TabIndex = 5;
            chkAutoSaveArea.Text = "记录上次区域";
            chkAutoSaveArea.UncheckedValue = null;
            // 
            // chkAutoEditMode
            // 
            chkAutoEditMode.CheckedValue = null;
            chkAutoEditMode.Key = null;
            chkAutoEditMode.Location = new System.Drawing.Point(114, 304);
            chkAutoEditMode.Name = "chkAutoEditMode";
            chkAutoEditMode.Size = new System.Drawing.Size(188, 19);
            chkAutoEditMode.TabIndex = 7;
            chkAutoEditMode.Text = "自动转换为修改模式";
            chkAutoEditMode.UncheckedValue = null;
            chkAutoEditMode.Visible = false;
            // 
            // pagToolbarSingle
            // 
            pagToolbarSingle.Border = FrameBorder.None;
            pagToolbarSingle.Controls.Add(rdbStandardTop1);
            pagToolbarSingle.Controls.Add(rdbStandardBottom1);
            pagToolbarSingle.Controls.Add(rdbSingleRightBottom1);
            pagToolbarSingle.Controls.Add(rdbSingleRightTop1);
            pagToolbarSingle.Controls.Add(rdbSingleLeftBottom1);
            pagToolbarSingle.Controls.Add(rdbSingleLeftTop1);
            pagToolbarSingle.Dock = DockStyle.Fill;
            pagToolbarSingle.Location = new System.Drawing.Point(1, 1);
            pagToolbarSingle.Name = "pagToolbarSingle";
            pagToolbarSingle.Size = new System.Drawing.Size(446, 390);
            pagToolbarSingle.TabIndex = 0;
            // 
            // rdbStandardTop1
            // 
            rdbStandardTop1.AutoSize = true;
            rdbStandardTop1.BackColor = System.Drawing.Color.Transparent;
            rdbStandardTop1.Checked = true;
            rdbStandardTop1.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbStandardTop1.Key = null;
            rdbStandardTop1.Location = new System.Drawing.Point(145, 76);
            rdbStandardTop1.Name = "rdbStandardTop1";
            rdbStandardTop1.Size = new System.Drawing.Size(118, 18);
            rdbStandardTop1.TabIndex = 0;
            rdbStandardTop1.Text = "标准单工具条(上)";
            // 
            // rdbStandardBottom1
            // 
            rdbStandardBottom1.AutoSize = true;
            rdbStandardBottom1.BackColor = System.Drawing.Color.Transparent;
            rdbStandardBottom1.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbStandardBottom1.Key = null;
            rdbStandardBottom1.Location = new System.Drawing.Point(145, 109);
            rdbStandardBottom1.Name = "rdbStandardBottom1";
            rdbStandardBottom1.Size = new System.Drawing.Size(118, 18);
            rdbStandardBottom1.TabIndex = 1;
            rdbStandardBottom1.TabStop = false;
            rdbStandardBottom1.Text = "标准单工具条(下)";
            // 
            // rdbSingleRightBottom1
            // 
            rdbSingleRightBottom1.AutoSize = true;
            rdbSingleRightBottom1.BackColor = System.Drawing.Color.Transparent;
            rdbSingleRightBottom1.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleRightBottom1.Key = null;
            rdbSingleRightBottom1.Location = new System.Drawing.Point(145, 252);
            rdbSingleRightBottom1.Name = "rdbSingleRightBottom1";
            rdbSingleRightBottom1.Size = new System.Drawing.Size(106, 18);
            rdbSingleRightBottom1.TabIndex = 5;
            rdbSingleRightBottom1.TabStop = false;
            rdbSingleRightBottom1.Text = "单工具条(右下)";
            // 
            // rdbSingleRightTop1
            // 
            rdbSingleRightTop1.AutoSize = true;
            rdbSingleRightTop1.BackColor = System.Drawing.Color.Transparent;
            rdbSingleRightTop1.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleRightTop1.Key = null;
            rdbSingleRightTop1.Location = new System.Drawing.Point(145, 178);
            rdbSingleRightTop1.Name = "rdbSingleRightTop1";
            rdbSingleRightTop1.Size = new System.Drawing.Size(106, 18);
            rdbSingleRightTop1.TabIndex = 3;
            rdbSingleRightTop1.TabStop = false;
            rdbSingleRightTop1.Text = "单工具条(右上)";
            // 
            // rdbSingleLeftBottom1
            // 
            rdbSingleLeftBottom1.AutoSize = true;
            rdbSingleLeftBottom1.BackColor = System.Drawing.Color.Transparent;
            rdbSingleLeftBottom1.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleLeftBottom1.Key = null;
            rdbSingleLeftBottom1.Location = new System.Drawing.Point(145, 214);
            rdbSingleLeftBottom1.Name = "rdbSingleLeftBottom1";
            rdbSingleLeftBottom1.Size = new System.Drawing.Size(106, 18);
            rdbSingleLeftBottom1.TabIndex = 4;
            rdbSingleLeftBottom1.TabStop = false;
            rdbSingleLeftBottom1.Text = "单工具条(左下)";
            // 
            // rdbSingleLeftTop1
            // 
            rdbSingleLeftTop1.AutoSize = true;
            rdbSingleLeftTop1.BackColor = System.Drawing.Color.Transparent;
            rdbSingleLeftTop1.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            rdbSingleLeftTop1.Key = null;
            rdbSingleLeftTop1.Location = new System.Drawing.Point(145, 142);
            rdbSingleLeftTop1.Name = "rdbSingleLeftTop1";
            rdbSingleLeftTop1.Size = new System.Drawing.Size(106, 18);
            rdbSingleLeftTop1.TabIndex = 2;
            rdbSingleLeftTop1.TabStop = false;
            rdbSingleLeftTop1.Text = "单工具条(左上)";
            // 
            // splItem
            // 
            splItem.ContainerType = StarBorderPanel.SkinBackColorType.Panel;
            splItem.Dock = DockStyle.Left;
            splItem.Location = new System.Drawing.Point(180, 0);
            splItem.Name = "splItem";
            splItem.Size = new System.Drawing.Size(4, 392);
            splItem.TabIndex = 1;
            // 
            // tvItem
            // 
            tvItem.Dock = DockStyle.Left;
            tvItem.Location = new System.Drawing.Point(0, 0);
            tvItem.Name = "tvItem";
            tvItem.Size = new System.Drawing.Size(180, 392);
            tvItem.TabIndex = 0;
            tvItem.Text = "starTreeView1";
            // 
            // pnlTool
            // 
            pnlTool.Controls.Add(btnReset);
            pnlTool.Controls.Add(btnSave);
            pnlTool.Controls.Add(btnExit);
            pnlTool.Dock = DockStyle.Bottom;
            pnlTool.Location = new System.Drawing.Point(0, 396);
            pnlTool.Name = "pnlTool";
            pnlTool.Padding = new Padding(1, 1, 1, 1);
            pnlTool.Size = new System.Drawing.Size(632, 50);
            pnlTool.TabIndex = 13;
            // 
            // btnReset
            // 
            btnReset.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnReset.Location = new System.Drawing.Point(287, 11);
            btnReset.Name = "btnReset";
            btnReset.Size = new System.Drawing.Size(90, 23);
            btnReset.TabIndex = 0;
            btnReset.Text = "重置";
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(422, 11);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(90, 23);
            btnSave.TabIndex = 1;
            btnSave.Text = "保存";
            // 
            // btnExit
            // 
            btnExit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnExit.Location = new System.Drawing.Point(518, 11);
            btnExit.Name = "btnExit";
            btnExit.Size = new System.Drawing.Size(90, 23);
            btnExit.TabIndex = 2;
            btnExit.Text = "关闭";
            // 
            // pnlSpace
            // 
            pnlSpace.Border = FrameBorder.None;
            pnlSpace.Dock = DockStyle.Bottom;
            pnlSpace.Location = new System.Drawing.Point(0, 392);
            pnlSpace.Name = "pnlSpace";
            pnlSpace.Size = new System.Drawing.Size(632, 4);
            pnlSpace.TabIndex = 15;
            // 
            // MyHabit
            // 
            this.ClientSize = new System.Drawing.Size(632, 446);
            this.Controls.Add(pnlHost);
            this.Controls.Add(pnlSpace);
            this.Controls.Add(pnlTool);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MyHabit";
            this.Text = "个人习惯";
            pnlHost.ResumeLayout(false);
            tabPanel.ResumeLayout(false);
            pagOperateAwake.ResumeLayout(false);
            pagMessageAwake.ResumeLayout(false);
            pagToolbarDouble.ResumeLayout(false);
            pagToolbarDouble.PerformLayout();
            pagGuiLayout.ResumeLayout(false);
            pnlForm.ResumeLayout(false);
            pnlForm.PerformLayout();
            pnlMstDtl.ResumeLayout(false);
            pnlMstDtl.PerformLayout();
            pnlLayout.ResumeLayout(false);
            pnlLayout.PerformLayout();
            pnlDetail.ResumeLayout(false);
            pnlDetail.PerformLayout();
            pagOther.ResumeLayout(false);
            pagToolbarSingle.ResumeLayout(false);
            pagToolbarSingle.PerformLayout();
            pnlTool.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

}
