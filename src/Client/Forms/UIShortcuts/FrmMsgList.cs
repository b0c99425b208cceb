/*
 * Shows a modal message center: a tree of the current user's areas, a filter bar with message
 * type, a today checkbox and a refresh button, and a message grid sorted newest first.
 * Construction, tree selection, the refresh button and a one-minute timer tick all go through
 * LoadMessageInfo. It reads the selected area key and type ID, queries MessageHelper and rebinds
 * the grid. bIsRunning makes overlapping calls return early, and the timer stops when the form
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MiveRel.Controls;
using System.Linq;
using MiveRel.Window;
using DevExpress.Data;

namespace MiveRel.Client
{
    internal class FrmMsgList : BaseForm
    {
        #region 静态函数

        /// <summary>
        /// 显示消息中心窗体。
        /// </summary>
        public static void ShowMsgForm(bool bIsProgressLast)
        {
            // ShowDialog blocks until the user closes the form, after which it is disposed.
            FrmMsgList objFrm = new FrmMsgList();
            objFrm.ShowDialog();
            objFrm.Dispose();
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// 标识当前是否在读取项目信息，如果正在读取就不必继续读取了
        /// 这是一个典型的问题，按照Winfrom编程模式，界面没有加载完毕就不会让用户有机会单击，但按照web的编程方式
        /// 界面出来了就可以让用户可以操作，而控件没有出来之前有什么动作（树的当前选择改变、下拉框当前选择改变）
        /// </summary>
        bool bIsRunning = false;
        public FrmMsgList()
        {
            InitializeComponent();

            this.Text = "消息中心(每隔1分钟自动刷新一次)";
            this.Padding = new System.Windows.Forms.Padding(4);
            cmbMsgType.Label = "消息类型";
            cmbMsgType.Style = BoxStyle.下拉列表;            
            chkToday.Checked = true;

            //绑定表格
            DataGridProvider.BuildColumn(new List<DataGridProvider.Columns>() {
                new DataGridProvider.Columns("ID","ID",100,false),
                new DataGridProvider.Columns("业务标识", "BizMainKey", 150, false),
                new DataGridProvider.Columns("项目名称","ProjectName",80),
                new DataGridProvider.Columns("进度","Content",200),
                new DataGridProvider.Columns("账期相关","RepYears",120),
                new DataGridProvider.Columns("消息类型","Subject",100),
                new DataGridProvider.Columns("申请时间","MsgTime",120),
                new DataGridProvider.Columns("申请人","EmployeeName",100),
                new DataGridProvider.Columns("更新时间","EndTime",120),
                new DataGridProvider.Columns("备注","Abstract",600),
            }, this.dgProgress);
            //按开始时间降序。
            this.dgProgress.Columns["MsgTime"].SortIndex = 0;
            this.dgProgress.Columns["MsgTime"].SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.dgProgress.Columns["MsgTime"].SortOrder = ColumnSortOrder.Descending;

            // Built before the first load, which reads topTree.SelectedNode; with nothing selected
            // yet, the area filter is an empty string.
            InitProjectTree();//加载项目环节树

            LoadMessageInfo(false);
            // Widths are fitted after the first binding, so BestFit measures the loaded Subject
            // and Content text.
            dgProgress.RefreshColumns(true);
            dgProgress.Columns["Subject"].BestFit();
            dgProgress.Columns["Content"].BestFit();

            // Attached after the initial load; from then on each selection change reloads the grid
            // with that node's key.
            this.topTree.AfterSelect += new MiveRel.Controls.StarTreeViewSelectedEventHandler(topTree_AfterSelect);

            //给进度树加个底色框
            StarControlExtend.AddBackGroupBox(this.topTree, "我的项目");
            //计时器
            this.timer1.Start();
        }


        private void subTree_AfterSelect(object Sender, StarTreeViewSelectedEventArgs Event)
        {
            LoadMessageInfo(true);
        }

        private void topTree_AfterSelect(object Sender, StarTreeViewSelectedEventArgs Event)
        {
            LoadMessageInfo(true);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 加载消息信息
        /// </summary>
        private void LoadMessageInfo(bool bIsMain)
        {
            // Returns at once while a load is in progress, so the request is dropped rather than
            // repeated later.
            if (bIsRunning) return;//如果正在运行就放弃本次。

            this.pnlLeft.Enabled = false;

            // An empty key means no area filter; the root node 全部 carries this key too.
            string strSelectedArea = this.topTree.SelectedNode == null ? "" : this.topTree.SelectedNode.Key;

            // The first combo entry, 全部, has ID "" and so also means no type filter.
            string strSelectedChildType = this.cmbMsgType.SelectedItem == null ? "" : this.cmbMsgType.SelectedItem.GetString("ID");

            bIsRunning = true;//表明正在读数据。
            DataTable dt = MessageHelper.GetCurentMessageInfo(MessageType.非实施类任务, base.CurrentUser.EmployeeId, strSelectedArea, strSelectedChildType, chkToday.Checked);
            //绑定表格
            this.dgProgress.DataSource = new DataSourceImpl(base.CurrentUser, dt);
            bIsRunning = false;//表明读数据结束。
            
            //绑定下拉框
            if (this.cmbMsgType.DropSource == null)
            {
                // The type list is built only on the first load, while the combo has no
                // DropSource. Its entries therefore come from that load's rows, which had no type
                // filter and the today box checked.
                DataTable dtChildTypes = new DataTable();
                dtChildTypes.Columns.Add("ID");
                dtChildTypes.Columns.Add("Name");

                DataRow dr = dtChildTypes.NewRow();
                dr["ID"] = "";
                dr["Name"] = "全部";
                dtChildTypes.Rows.Add(dr);

                // For rows with ChildType A, A, B the list gets 全部 with ID "", then A and B, each
                // named by the Subject of the first row with that ChildType.
                var q = from p in dt.Rows.Cast<DataRow>() select p.GetString("ChildType");
                var keys=q.Distinct();
                foreach(var strKey in keys)
                {
                    string strSubject = dt.Rows.Cast<DataRow>().Where(p => p.GetString("ChildType") == strKey).Select(p => p.GetString("Subject")).FirstOrDefault();
                    DataRow drNew = dtChildTypes.NewRow();
                    drNew["ID"] = strKey;
                    drNew["Name"] = strSubject;
                    dtChildTypes.Rows.Add(drNew);
                }

                //绑定下拉框
                this.cmbMsgType.SetDropDown(dtChildTypes, "ID", "Name");
                //设置默认值
                this.cmbMsgType.SelectedIndex = 0;
               
            }            
            this.pnlLeft.Enabled = true;

            // Keeps the one-minute timer running after every load, whether a tick, a click or a
            // tree selection started it.
            this.timer1.Start();//计时器开始
        }

        /// <summary>
        /// 加载项目树
        /// </summary>
        private void InitProjectTree()
        {
            // Root node 全部 with key "" holds one child per area of the current user, each keyed by
            // AreaId, so selecting a child filters by that area.
            StarTreeNode node = new StarTreeNode();
            node.Text = "全部";
            node.Key = "";
            this.topTree.Nodes.Add(node);
            foreach (AreaInfo area in base.CurrentUser.AreaList)
            {
                StarTreeNode cnode = new StarTreeNode(area.AreaText);
                cnode.Key = area.AreaId;
                node.Nodes.Add(cnode);
                cnode.ImageKey = "Quavevo.Project.png";
            }
        }

        #endregion

        #region 委托

        delegate void ReBindDataGrid_Delegate(DataTable dt);

        #endregion

        #region 事件
        private void linkMore_Click(object sender, EventArgs e)
        {
          
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadMessageInfo(true);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {//每隔1分钟刷新一下界面
            LoadMessageInfo(true); 
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Stopped before closing so that no further tick reloads the grid while the form is
            // going away.
            timer1.Stop();
            base.OnClosing(e);
        }

        #endregion

        #region 控件声明

        private StarTreeView topTree;
        private StarPanel pnlLeft;
        private StarDataGrid dgProgress;
        private StarPanel starPanel1;
        private StarComboBoxEditor cmbMsgType;
        private StarButton btnRefresh;
        private StarCheckBox chkToday;
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;

        #endregion

        #region 设计器

        /// <summary>
        /// The timer is created in the components container, and its Interval of 60000 ms matches
        /// the one-minute refresh named in the title.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlLeft = new MiveRel.Controls.StarPanel();
            this.topTree = new MiveRel.Controls.StarTreeView();
            this.dgProgress = new MiveRel.Controls.StarDataGrid();
            this.starPanel1 = new MiveRel.Controls.StarPanel();
            this.cmbMsgType = new MiveRel.Controls.StarComboBoxEditor();
            this.chkToday = new MiveRel.Controls.StarCheckBox();
            this.btnRefresh = new MiveRel.Controls.StarButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgProgress)).BeginInit();
            this.starPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.topTree);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Padding = new System.Windows.Forms.Padding(1);
            this.pnlLeft.Size = new System.Drawing.Size(200, 500);
            this.pnlLeft.TabIndex = 0;
            // 
            // topTree
            // 
            this.topTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTree.Location = new System.Drawing.Point(1, 1);
            this.topTree.Name = "topTree";
            this.topTree.Size = new System.Drawing.Size(198, 498);
            this.topTree.TabIndex = 1;
            // 
            // dgProgress
            // 
            this.dgProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgProgress.Location = new System.Drawing.Point(200, 31);
            this.dgProgress.Name = "dgProgress";
            this.dgProgress.Size = new System.Drawing.Size(600, 469);
            this.dgProgress.TabIndex = 6;
            // 
            // starPanel1
            // 
            this.starPanel1.Controls.Add(this.cmbMsgType);
            this.starPanel1.Controls.Add(this.chkToday);
            this.starPanel1.Controls.Add(this.btnRefresh);
            this.starPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.starPanel1.Location = new System.Drawing.Point(200, 0);
            this.starPanel1.Name = "starPanel1";
            this.starPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.starPanel1.Size = new System.Drawing.Size(600, 31);
            this.starPanel1.TabIndex = 7;
            // 
            // cmbMsgType
            // 
            this.cmbMsgType.DisplayMember = null;
            this.cmbMsgType.FieldNameKey = null;
            this.cmbMsgType.Label = "消息类型";
            this.cmbMsgType.Location = new System.Drawing.Point(6, 3);
            this.cmbMsgType.Name = "cmbMsgType";
            this.cmbMsgType.SelectedValue = "";
            this.cmbMsgType.Size = new System.Drawing.Size(272, 25);
            this.cmbMsgType.Style = MiveRel.Controls.BoxStyle.下拉列表;
            this.cmbMsgType.TabIndex = 0;
            this.cmbMsgType.ValueMember = null;
            this.cmbMsgType.WindowBack = false;
            // 
            // chkToday
            // 
            this.chkToday.Key = null;
            this.chkToday.Location = new System.Drawing.Point(297, 6);
            this.chkToday.Name = "chkToday";
            this.chkToday.Size = new System.Drawing.Size(75, 19);
            this.chkToday.TabIndex = 2;
            this.chkToday.Text = "今天";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(390, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 60000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FrmMsgList
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.dgProgress);
            this.Controls.Add(this.starPanel1);
            this.Controls.Add(this.pnlLeft);
            this.Name = "FrmMsgList";
            this.pnlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgProgress)).EndInit();
            this.starPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
