/*
 * Shows a modal dialog that lists every .dll, .exe and .ocx file in the application base
 * directory, with its local file version, last write time and the version the server reports for
 * it. The constructor builds the grid columns and then starts a background job. That job scans the
 * directory into a DataTable, sends the file names to the server, and matches the reply back to
 * the rows. A result callback then binds the finished table to the grid. The two buttons start
 * update checks with different arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MiveRel.Controls;
using System.IO;
using System.Data;
using System.IO.Compression;
using MiveRel.Window;
using System.Security.Cryptography;


namespace MiveRel.Client
{
    public class FrmFileInfo : BaseForm
    {
        private MiveRel.Controls.StarGroupBox starGroupBox1;
        private MiveRel.Controls.StarButton btnRefresh;
        private MiveRel.Controls.StarDataGrid dgFileInfo;
        private MiveRel.Controls.StarButton starButton1;

        /// <summary>
        /// LogonData has to be assigned before ShowDialog because both button handlers pass it on;
        /// the background scan started by the constructor does not read it.
        /// </summary>
        public static void Exec(SystemLogonData _loginData)
        {
            FrmFileInfo frm = new FrmFileInfo();
            frm.LogonData = _loginData;
            frm.ShowDialog();
        }

        /// <summary>
        /// Stays null unless Exec assigns it, so a form created with new directly passes null to
        /// the update calls.
        /// </summary>
        SystemLogonData LogonData = null;
        public FrmFileInfo()
        {
           
            InitializeComponent();

            this.Text = "软件版本相关信息";

            List<DataGridProvider.Columns> cols = new List<DataGridProvider.Columns>()
            {
               new DataGridProvider.Columns("组件名称", "FileName", 230, true ),
               new DataGridProvider.Columns("本地版本", "Version", 120, true ),
               new DataGridProvider.Columns("服务器版本", "sVersion", 120, true ),
               new DataGridProvider.Columns("创建时间", "CreateTime", 200, true ),
            };
            DataGridProvider.BuildColumn(cols, this.dgFileInfo);
            // CreateTime holds each file's last write time, so the most recently written files are
            // listed first.
            dgFileInfo.Columns["CreateTime"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;


            // Taken from the base form's current user; its ThreadRun call at the end runs the
            // worker, result and error callbacks.
            CdmpSubSystem cdmpSubsys = base.CurrentUser.Cdmp;
            //后台处理

            ThreadHelper.TheadEventHandler ThreadAction = (ThreadHelper thd) =>
            {
            try
            {

                DataTable dt = new DataTable();
                dt.Columns.Add("FileName", typeof (string));
                dt.Columns.Add("Version", typeof(string));
                dt.Columns.Add("sVersion", typeof(string));

                // Typed DateTime so that the descending sort orders by time and not by text.
                dt.Columns.Add("CreateTime", typeof(DateTime));

                string[] fs = Directory.GetFiles(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
                foreach (string f in fs)
                {
                    FileInfo fi = new FileInfo(f);
                    string exp = fi.Extension.ToLower();
                    // The extension is lowercased first, so .DLL and .Dll also match.
                    if (exp.EndsWith(".dll") || exp.EndsWith(".exe") || exp.EndsWith(".ocx"))
                    {
                        string fname = f;
                        // Keeps only the part after the last backslash, for example C:\app\a.dll
                        // gives a.dll.
                        int xie = fname.LastIndexOf("\\");
                        if (xie > 0) fname = fname.Substring(xie + 1, fname.Length - xie - 1);

                        FileVersionInfo info = FileVersionInfo.GetVersionInfo(f);
                        DataRow dr = dt.NewRow();
                        dr["CreateTime"] = fi.LastWriteTime;
                        dr["FileName"] = fname;
                        dr["Version"] = info.FileVersion;
                        dt.Rows.Add(dr);
                        fi = null;
                    }
                }
                //服务器数据 
                var strFileNames = dt.Rows.Cast<DataRow>().Select(p => p.GetString("FileName")).ToList<string>();
                // Sends every collected file name in one call; a null reply leaves the sVersion
                // column empty for all rows.
                var dto = UserHelper.Current.Cdmp.Invoke("CheckFileVersion", strFileNames.ToArray() );
                if (null != dto)
                {
                    // The reply is read as name and version pairs using two Popup calls per pair;
                    // with Count 7, rowcnt is 3 and the seventh item is never read.
                    int rowcnt = dto.Count / 2;
                    for (int i = 0; i < rowcnt; i++)
                    {
                        string strFileName = dto.Popup();
                        string strVer = dto.Popup();

                        // Takes the first row whose name matches exactly, including case; a name
                        // that is not in the table is ignored.
                        var qry = dt.Rows.Cast<DataRow>().Where(p => p.GetString("FileName") == strFileName).FirstOrDefault();
                        if (null != qry)
                        {
                            // Versions for which IsDateTime is true are not written, so those rows
                            // keep an empty server version.
                            if (!strVer.IsDateTime()) qry["sVersion"] =strVer;
                        }

                    }
                }
                // Passes the table to the result callback through the shared thread object.
                thd.dtSource = dt;
            }catch{ throw; }
            };

            ThreadHelper.TheadEventHandler ThreadResult = (ThreadHelper thd) =>
            {
                var resultDt = thd.dtSource;
                // The count covers every matching file found in the directory, not only the ones
                // the server knew.
                this.starGroupBox1.Text = string.Format("当前软件目录共{0}个组件,并不代表系统会使用所有组件", resultDt.Rows.Count);
                this.dgFileInfo.DataSource = new DataSourceImpl(base.CurrentUser, resultDt);
                this.dgFileInfo.RefreshColumns(true);

            };
            cdmpSubsys.ThreadRun(ThreadAction, ThreadResult, (thd) => MessageDialog.ShowError(thd.CurrentError), this);
        }

        private void InitializeComponent()
        {
            this.starGroupBox1 = new MiveRel.Controls.StarGroupBox();
            this.btnRefresh = new MiveRel.Controls.StarButton();
            this.starButton1 = new MiveRel.Controls.StarButton();
            this.dgFileInfo = new MiveRel.Controls.StarDataGrid();
            this.starGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgFileInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // starGroupBox1
            // 
            this.starGroupBox1.ContainerType = ((MiveRel.Controls.StarBorderPanel.SkinBackColorType)(6));
            this.starGroupBox1.Controls.Add(this.btnRefresh);
            this.starGroupBox1.Controls.Add(this.starButton1);
            this.starGroupBox1.Controls.Add(this.dgFileInfo);
            this.starGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.starGroupBox1.Location = new System.Drawing.Point(4, 4);
            this.starGroupBox1.Name = "starGroupBox1";
            this.starGroupBox1.Padding = new System.Windows.Forms.Padding(4, 33, 4, 4);
            this.starGroupBox1.Size = new System.Drawing.Size(752, 520);
            this.starGroupBox1.TabIndex = 0;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(561, 3);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(89, 24);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "检测新版本";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // starButton1
            // 
            this.starButton1.Location = new System.Drawing.Point(656, 3);
            this.starButton1.Name = "starButton1";
            this.starButton1.Size = new System.Drawing.Size(89, 24);
            this.starButton1.TabIndex = 2;
            this.starButton1.Text = "同步所有";
            this.starButton1.Click += new System.EventHandler(this.starButton1_Click);
            // 
            // dgFileInfo
            // 
            this.dgFileInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFileInfo.Location = new System.Drawing.Point(4, 33);
            this.dgFileInfo.Name = "dgFileInfo";
            this.dgFileInfo.Size = new System.Drawing.Size(744, 483);
            this.dgFileInfo.TabIndex = 0;
            // 
            // FrmFileInfo
            // 
            this.ClientSize = new System.Drawing.Size(760, 528);
            this.Controls.Add(this.starGroupBox1);
            this.Name = "FrmFileInfo";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.starGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgFileInfo)).EndInit();
            this.ResumeLayout(false);

        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateHelper.CheckUpdate(this.LogonData, false, true);
            }
            catch (Exception ex)
            {
                MessageDialog.ShowError(ex);
            }
        }

        private void starButton1_Click(object sender, EventArgs e)
        {
            try
            {
                // Same call as the refresh button but with two extra true arguments.
                UpdateHelper.CheckUpdate(this.LogonData, false, true, true,true);
            }
            catch (Exception ex)
            {
                MessageDialog.ShowError(ex);
            }
        }
    }
}
