/*
 * Shows the product licence in a modal dialog and decides whether the application may keep
 * running. The constructor loads licence rows from a local cache call on a worker thread; a
 * successful load marks the licence valid and then loads the licensed-project list. Users can
 * import a licence file, which is sent to the same cache call as base64, or export an encrypted
 * machine code to a file. When the form closes, OnClosing sets a Yes result only for a valid
 * licence. Exec uses that result either to report whether a new licence was imported or to shut
 * the whole application down.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Window;
using MiveRel.Lang;

namespace MiveRel.Client
{
	/// <summary>
	/// ETS产品授权
	/// </summary>
	public class FrmLicence : BaseForm
	{
        private StarButton btnLoad;
        private StarButton btnRefresh;
        private StarPanel pnlBtm;
        private StarLabel starLabel1;
        private StarLabel lblState;
        private StarTabControl tabMain;
        private StarTabPage tabBase;
        private StarDataGrid dataGrid;
        private StarTabPage tabProject;
        private StarDataGrid dtProject;
        private StarTabPage starTabPage1;
        private StarTextBox txtMachineCode;
        private StarButton btnGetMachineCode;
        private SaveFileDialog saveFileDialog1;
        /// <summary>
        /// Set only by BindGridData after at least one licence row binds; OnClosing reads it to
        /// choose between returning Yes and asking the user to confirm exit.
        /// </summary>
        private bool IsLicenceSUCC = false;
        /// <summary>
        /// Set only after a licence file imports without an error column; Exec returns it.
        /// </summary>
        private bool IsLicenceNew = false;
        public FrmLicence()
		{
			InitializeComponent();
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Text = "ETS产品授权信息";
			dataGrid.InsertTextColumn("Num", " ", 160);
			dataGrid.InsertTextColumn("Info", "授权信息", 260);
			dataGrid.InsertTextColumn("Caption", "授权项", 100);
            
            dtProject.InsertTextColumn("Name", "项目名称", 300);
            // LoadInfo also calls LoadProjectInfo on success, so the project tab is filled without
            // the tab-change handler.
            LoadInfo();
            tabMain.SelectedChanged += new EventHandler(starTabControl1_SelectedChanged);
            // The designer leaves the third tab selected; this resets to the first tab after
            // subscribing, and the handler ignores that tab.
            tabMain.SelectedIndex = 0;
		}

        private void starTabControl1_SelectedChanged(object sender,EventArgs e)
        {
            if (tabMain.SelectedTab == tabProject)
                LoadProjectInfo();
        }
        private void SetEnabled(bool bEnabled)
        {
            btnLoad.Enabled = bEnabled;
            btnRefresh.Enabled = bEnabled;
            // Visibility is checked on every call, so for any user id other than "system"
            // (compared case-insensitively) the import button stays hidden even when buttons are
            // re-enabled.
            if (!CurrentUser.UserId.ToLower().Equals("system"))
            {
                btnLoad.Visible = false;
            }
        }
        private void LoadProjectInfo()
        {
            SetEnabled(false);
            // The first delegate puts the cached project table in thd.dtSource; the second binds
            // it or clears the grid; the third clears the grid. Both later delegates re-enable the
            // buttons.
            CurrentUser.Cdmp.ThreadRun(delegate(ThreadHelper thd)
            {
                thd.dtSource = CurrentUser.Cdmp.GetLocalCache<DataTable>("_SoftLicenceCheck_Quavevo", "GetProject");
            }, delegate(ThreadHelper thd)
            {
                if (null != thd.dtSource)
                {
                    DataTable dtSource = thd.dtSource as DataTable;
                    dtProject.DataSource = new DataSourceImpl(CurrentUser,dtSource);
                    // The caption shows the row count, e.g. 3 rows gives "项目数(当前3)".
                    dtProject.Columns[0].Caption = MiveRelExtend.FormatEx("项目数(当前{0})", dtSource.Rows.Count);
                }
                else
                {
                    if (null != dtProject.DataSource)
                        dtProject.DataSource.ClearData();
                }
                dtProject.RefreshColumns(true);
                SetEnabled(true);
            }, delegate(ThreadHelper thd)
            {
                if (null != dtProject.DataSource)
                    dtProject.DataSource.ClearData();
                SetEnabled(true);
            }, this);
        }
        private void LoadInfo()
        {
            SetEnabled(false);
            lblState.Text = "授权获取中...";
            CurrentUser.Cdmp.ThreadRun(delegate(ThreadHelper thd)
            {
                 // Takes the "Right" table from the cached DataSet; a null table leads to the
                 // failure branch in the next delegate.
                 DataSet ds = CurrentUser.Cdmp.GetLocalCache<DataSet>("_SoftLicenceCheck_Quavevo");
                 thd.dtSource = ds.Tables["Right"];
            }, delegate(ThreadHelper thd)
            {
                if (null != thd.dtSource)
                {
                    DataTable dtSource = thd.dtSource as DataTable;
                    BindGridData(dtSource);
                }
                else
                {
                    lblState.Text = "获得青岚软件授权失败";
                    MessageDialog.ShowMessage("获取授权信息失败");
                }
                dataGrid.RefreshColumns(true);
                SetEnabled(true);
                // Chained after the licence grid binds, so projects load on the same refresh
                // whether or not the licence load succeeded.
                LoadProjectInfo();
             }, delegate(ThreadHelper thd)
             {
                 SetEnabled(true);
                 lblState.Text = "获得青岚软件授权失败";
                 MessageDialog.ShowMessage("获取授权信息失败");
             },this);
        }
        private void BindGridData(DataTable dt)
        {
            try
            {
                dataGrid.DataSource = new DataSourceImpl(CurrentUser, dt);
                // An empty table binds but leaves IsLicenceSUCC unchanged, so closing the form
                // will still ask for confirmation.
                if (dt.Rows.Count >= 1)
                {
                    // An empty second column in the first row hides the import button for all
                    // users.
                    if (dt.Rows[0][1].ToString().Equals(""))
                    {
                        btnLoad.Visible = false;
                    }
                    IsLicenceSUCC = true;
                    lblState.Text = "获得青岚软件授权成功";
                    // Runs after every successful bind, including after an import. It executes SQL
                    // that sets CreateTime to null on HR_Organization rows of type CompanyGroup.
                    ClearHRCreate();
                }
            }
            catch (Exception)
            {
                lblState.Text = "获得青岚软件授权失败";
                MessageDialog.ShowMessage("获取授权信息失败");
                SetEnabled(true);
            }
        }
        public static bool Exec(MainForm main)
        {
            FrmLicence frm = new FrmLicence();
            // Yes comes only from OnClosing when the licence loaded successfully; any other result
            // exits the application.
            if (frm.ShowDialog() == DialogResult.Yes)
            {
                if (frm.IsLicenceNew)
                    return true;
                else
                    return false;
            }
            else
            {
                main.CloseConfirm();
                main.Close();
                Application.Exit();
                return false;
            }
        }

		/// <summary>
		/// Builds the top status panel with its refresh and import buttons and the three tabs:
		/// licence grid, project grid, and machine code.
		/// </summary>
		private void InitializeComponent()
		{
            this.pnlBtm = new MiveRel.Controls.StarPanel();
            this.starLabel1 = new MiveRel.Controls.StarLabel();
            this.lblState = new MiveRel.Controls.StarLabel();
            this.btnLoad = new MiveRel.Controls.StarButton();
            this.btnRefresh = new MiveRel.Controls.StarButton();
            this.tabMain = new MiveRel.Controls.StarTabControl();
            this.tabBase = new MiveRel.Controls.StarTabPage();
            this.dataGrid = new MiveRel.Controls.StarDataGrid();
            this.tabProject = new MiveRel.Controls.StarTabPage();
            this.dtProject = new MiveRel.Controls.StarDataGrid();
            this.starTabPage1 = new MiveRel.Controls.StarTabPage();
            this.btnGetMachineCode = new MiveRel.Controls.StarButton();
            this.txtMachineCode = new MiveRel.Controls.StarTextBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.pnlBtm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabMain)).BeginInit();
            this.tabBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.tabProject.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtProject)).BeginInit();
            this.starTabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBtm
            // 
            this.pnlBtm.Controls.Add(this.starLabel1);
            this.pnlBtm.Controls.Add(this.lblState);
            this.pnlBtm.Controls.Add(this.btnLoad);
            this.pnlBtm.Controls.Add(this.btnRefresh);
            this.pnlBtm.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBtm.Name = "pnlBtm";
            this.pnlBtm.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.pnlBtm.Size = new System.Drawing.Size(584, 33);
            this.pnlBtm.TabIndex = 0;
            this.pnlBtm.Text = "starPanel2";
            // 
            // starLabel1
            // 
            this.starLabel1.AutoSize = true;
            this.starLabel1.Location = new System.Drawing.Point(12, 9);
            this.starLabel1.Name = "starLabel1";
            this.starLabel1.Size = new System.Drawing.Size(67, 14);
            this.starLabel1.TabIndex = 2;
            this.starLabel1.Text = "授权状态：";
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.ForeColor = System.Drawing.Color.Red;
            this.lblState.Location = new System.Drawing.Point(85, 9);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(0, 14);
            this.lblState.TabIndex = 3;
            // 
            // btnLoad
            // 
            this.btnLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoad.Location = new System.Drawing.Point(352, 6);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(126, 23);
            this.btnLoad.TabIndex = 1;
            this.btnLoad.Text = "导入授权文件...";
            this.btnLoad.Click += new System.EventHandler(this.starButton2_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(493, 6);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(81, 23);
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.Click += new System.EventHandler(this.starButton1_Click);
            // 
            // tabMain
            // 
            this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabMain.Location = new System.Drawing.Point(0, 33);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 2;
            this.tabMain.Size = new System.Drawing.Size(584, 289);
            this.tabMain.TabIndex = 1;
            this.tabMain.TabPages.Add(this.tabBase);
            this.tabMain.TabPages.Add(this.tabProject);
            this.tabMain.TabPages.Add(this.starTabPage1);
            // 
            // tabBase
            // 
            this.tabBase.Controls.Add(this.dataGrid);
            this.tabBase.Name = "tabBase";
            this.tabBase.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.tabBase.TabIndex = 0;
            this.tabBase.Text = "授权信息";
            // 
            // dataGrid
            // 
            this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid.Location = new System.Drawing.Point(1, 0);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.Size = new System.Drawing.Size(582, 263);
            this.dataGrid.TabIndex = 2;
            this.dataGrid.Text = "starDataGrid1";
            // 
            // tabProject
            // 
            this.tabProject.Controls.Add(this.dtProject);
            this.tabProject.Name = "tabProject";
            this.tabProject.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.tabProject.TabIndex = 1;
            this.tabProject.Text = "许可项目";
            // 
            // dtProject
            // 
            this.dtProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtProject.Location = new System.Drawing.Point(1, 0);
            this.dtProject.Name = "dtProject";
            this.dtProject.Size = new System.Drawing.Size(582, 263);
            this.dtProject.TabIndex = 2;
            this.dtProject.Text = "starDataGrid2";
            // 
            // starTabPage1
            // 
            this.starTabPage1.Controls.Add(this.btnGetMachineCode);
            this.starTabPage1.Controls.Add(this.txtMachineCode);
            this.starTabPage1.Name = "starTabPage1";
            this.starTabPage1.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.starTabPage1.TabIndex = 2;
            this.starTabPage1.Text = "机器码";
            // 
            // btnGetMachineCode
            // 
            this.btnGetMachineCode.Location = new System.Drawing.Point(446, 48);
            this.btnGetMachineCode.Name = "btnGetMachineCode";
            this.btnGetMachineCode.Size = new System.Drawing.Size(126, 23);
            this.btnGetMachineCode.TabIndex = 2;
            this.btnGetMachineCode.Text = "导出服务器机器码";
            this.btnGetMachineCode.Click += new System.EventHandler(this.btnGetMachineCode_Click);
            // 
            // txtMachineCode
            // 
            this.txtMachineCode.Enabled = false;
            this.txtMachineCode.Location = new System.Drawing.Point(12, 50);
            this.txtMachineCode.Name = "txtMachineCode";
            this.txtMachineCode.Size = new System.Drawing.Size(428, 21);
            this.txtMachineCode.TabIndex = 0;
            this.txtMachineCode.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // FrmLicence
            // 
            this.ClientSize = new System.Drawing.Size(584, 322);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.pnlBtm);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLicence";
            this.pnlBtm.ResumeLayout(false);
            this.pnlBtm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabMain)).EndInit();
            this.tabBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.tabProject.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dtProject)).EndInit();
            this.starTabPage1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        private void starButton2_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "*.ETS授权文件|*.quavevo";
            fileDialog.Multiselect = false;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    
                    byte[] bytes =  MiveRelExtend.ReadFromFile(fileDialog.FileName);  //读取文件为数组形式
                    string base64 = Convert.ToBase64String(bytes);
                    // The file contents are passed to the licence cache call as base64. The reply
                    // table signals rejection through an "___Error" column, and a null reply shows
                    // no message.
                    DataTable dt = CurrentUser.Cdmp.GetLocalCache<DataTable>("_SoftLicenceCheck_Quavevo", base64);
                    
                    Boolean ReslutFlag = false;
                    if (null != dt)
                    {
                        if (!dt.Columns.Contains("___Error"))
                        {
                            BindGridData(dt);
                            ReslutFlag = true;
                            IsLicenceNew = true;
                            MessageDialog.ShowMessage(MiveRelExtend.FormatEx("导入授权信息{0}", ReslutFlag ? "成功" : "失败"));
                        }
                        else
                        {
                            string message = "导入授权信息失败";
                            // A server-supplied "Msg" extended property replaces the generic
                            // failure text.
                            if (dt.ExtendedProperties.ContainsKey("Msg")) 
                                message = dt.ExtendedProperties["Msg"].ToString();
                            MessageDialog.ShowMessage(message);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Read, encoding and cache errors are logged and shown; they leave the current
                    // grid and flags as they were.
                    SysLog.Write(ex);
                    MessageDialog.ShowMessage(ex.Message);
                }

            }
        }
        private void starButton1_Click(object sender, EventArgs e)
        {
            LoadInfo();
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Without a valid licence, the close proceeds only if the user answers Yes to the exit
            // prompt; any other answer sets Cancel.
            if (!IsLicenceSUCC)
                MessageDialog.ShowMessage(delegate(Object o, ClosedEventArgs ex)
                {
                    if (ex.DialogResult != DialogResult.Yes)
                        e.Cancel = true;
                }
                                      , "当前授权没有验证成功，确认要退出ETS?", MessageBoxButtons.YesNo);
            else
                DialogResult = DialogResult.Yes;
            base.OnClosing(e);
        }

        private void btnGetMachineCode_Click(object sender, EventArgs e)
        {
            // An empty or null result stops the export before anything is written.
            string machine = CurrentUser.Cdmp.GetLocalCache<string>("_GetMachineCode", (string[])null);
            if (string.IsNullOrEmpty(machine))
            {
                MessageDialog.ShowMessage("获取机器码失败！");
            }
            else
            {
                Security st = new Security();
                // The text box shows the encrypted code, and that text is what the save handler
                // writes.
                txtMachineCode.Text = st.EncryptPassWord(machine);

                saveFileDialog1.FileName = "MachineCode.quavevo";
                saveFileDialog1.Filter = "青岚机器码文件(*.quavevo)|*.quavevo;";
                // Removing the handler before adding it keeps exactly one subscription on the
                // shared dialog, so repeated clicks do not write the file or show the message more
                // than once.
                saveFileDialog1.FileOk -= new CancelEventHandler(saveFileDialog1_FileOk);
                saveFileDialog1.FileOk += new CancelEventHandler(saveFileDialog1_FileOk);
                saveFileDialog1.ShowDialog();
            }

        }
        private void saveFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            // Writes the trimmed text box contents to the chosen path and reports the boolean
            // result.
            bool save = FileManage.WriteFile(true, saveFileDialog1.FileName, txtMachineCode.Text.Trim());
            if (save)
                MessageDialog.ShowMessage("机器码生成成功！！");
            else
                MessageDialog.ShowMessage("机器码生成失败！");
        }

        /// <summary>
        /// 把集团组织的createtime清除
        /// </summary>
        private void ClearHRCreate()
        {
            string updatehrcreate = "update HR_Organization set CreateTime=Null where OrganizationType='CompanyGroup'";
            SqlUpdateInfo updateInfo = new SqlUpdateInfo("Sys", updatehrcreate);
            this.CurrentUser.Cdmp.ExecuteSql(updateInfo);
        }
    }
}
