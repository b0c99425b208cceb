/*
 * Lets the user pick a connection protocol and service address, test them with a live connect, and
 * store them with the LDAP login flag. Any edit to the address or protocol radios clears
 * Successed, so changed settings must pass a new test. Test builds a ServiceSite from the checked
 * radio's Tag and the trimmed address, and sets Successed only when Connect returns without
 * throwing. Save writes settings only after such a success. Exec shows the form modally and
 * returns Successed.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Lang;
using MiveRel.Window;

namespace MiveRel.Client
{
    /// <summary>服务设置表单。调用 SubSystem#Connect 连接远程服务。</summary>
    public class Service : BaseForm
    {
        #region Methods

        #region 构造函数
        /// <summary>构造函数。</summary>
        public Service()
        {
            InitializeComponent();

            // These are read from SaveState under the same keys that Save writes, so reopening the
            // form restores the last saved values.
            txtAddr.Text = SaveState.Read("Address");
            var protocol = SaveState.Read("Protocol");
            this.chkLDAP.Checked = SaveState.LDAPLogin;//加入ldap登录选项
            // grpProtocol also holds chkLDAP, so the as-cast skips it and only the radios are
            // matched against the stored protocol by Tag.
            foreach (Control control in grpProtocol.Controls)
            {
                StarRadioButton radio = control as StarRadioButton;
                if (radio == null)
                    continue;

                if (protocol.Equals(control.Tag))
                    radio.Checked = true;
                // Switching protocol invalidates an earlier successful test.
                radio.CheckedChanged += (o, e) => Successed = false;
            }
            //控件事件
            txtAddr.TextChanged += (o, e) => Successed = false;
            // Test(true) shows a success message; Save calls Test(false), so only the save message
            // appears there.
            btnTest.Click += delegate(object b, EventArgs e) { Test(true); };
            btnSave.Click += delegate(object b, EventArgs e) { Save(); };
            btnExit.Click += delegate(object b, EventArgs e) { this.Close(); };
            // Must run after InitializeComponent, since it replaces the designer literals on the
            // controls created there.
            SetText();
        }

        #endregion

        #region 方法

        /// <summary>测试</summary>
        private bool Test(bool ShowSuccessMessage)
        {
            try
            {
                // Cleared first so that a failing connect leaves the form marked as untested.
                Successed = false;
                Cursor.Current = Cursors.WaitCursor;
                string newProcolText = GetProtocol();
                string address = txtAddr.Text.Trim();

                ServiceSite site = new ServiceSite(newProcolText, address);
                // Any exception from building the site or connecting goes to the catch, which
                // shows its message and returns false.
                UserHelper.Current.Cdmp.Connect(site, true);
                if (ShowSuccessMessage) MessageDialog.ShowMessage(LangMain.ConnectedSuccess);
                Successed = true;
                return true;
            }
            catch (Exception ex)
            {
                MessageDialog.ShowMessage(ex.Message);
                return false;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the Tag of the first checked radio in grpProtocol, for example "http" for
        /// rdbHttp, or null when none is checked.
        /// </summary>
        private string GetProtocol()
        {
            string protocol = null;
            foreach (Control control in grpProtocol.Controls)
            {
                if (control as StarRadioButton == null)
                    continue;
                StarRadioButton radio = control as StarRadioButton;
                if (radio.Checked)
                {
                    protocol = radio.Tag as String;
                    break;
                }
            }
            return protocol;
        }

        private void Save()
        {
            // Short-circuit: after a successful test with no later edit, no second connect is
            // made; otherwise a failed test returns false and nothing is written.
            if (Successed || Test(false))
            {
                SaveState.Write("Protocol", GetProtocol());
                SaveState.Write("Address", txtAddr.Text.Trim());
                SaveState.LDAPLogin = chkLDAP.Checked;  //加入ldap 登录选项
                MessageDialog.ShowMessage(LangBase.SaveSuccess);
                this.Close();
            }
        }

        /// <summary>
        /// Blocks until the dialog closes; the using block disposes the form only after Successed
        /// has been read.
        /// </summary>
        internal static bool Exec()
        {
            using (Service s = new Service())
            {
                s.ShowDialog();
                return s.Successed;
            }
        }
        #endregion

        #region 控件声明

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// True only between a successful Test and the next edit of the address or a protocol
        /// radio; Save and Exec read it.
        /// </summary>
        private bool Successed = false;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void SetText()
        {
            this.btnTest.Text = LangMain.ConnectionTest;
            this.btnSave.Text = LangMain.ServiceSaveSettings;
            this.btnExit.Text = LangMain.Exit;

            grpProtocol.Text = LangMain.Protocol;
            rdbPipe.Text = LangMain.ServiceNamedPipe;
            rdbTcp.Text = LangMain.ServiceTcp;
            rdbHttp.Text = LangMain.ServiceHttp;
            grpService.Text = LangMain.Address;
            lblRemark.Text = LangMain.ServiceAgreement;

            this.Text = LangMain.ServiceSetup;
            this.chkLDAP.Text = LangMain.LDAPLogin;
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.rdbTcp = new MiveRel.Controls.StarRadioButton();
            this.lblRemark = new MiveRel.Controls.StarLabel();
            this.rdbPipe = new MiveRel.Controls.StarRadioButton();
            this.grpService = new MiveRel.Controls.StarGroupBox();
            this.txtAddr = new MiveRel.Controls.StarTextBox();
            this.rdbHttp = new MiveRel.Controls.StarRadioButton();
            this.grpProtocol = new MiveRel.Controls.StarGroupBox();
            this.chkLDAP = new MiveRel.Controls.StarCheckBox();
            this.btnExit = new MiveRel.Controls.StarButton();
            this.btnSave = new MiveRel.Controls.StarButton();
            this.btnTest = new MiveRel.Controls.StarButton();
            this.grpService.SuspendLayout();
            this.grpProtocol.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdbTcp
            // 
            this.rdbTcp.AutoSize = true;
            this.rdbTcp.BackColor = System.Drawing.Color.Transparent;
            this.rdbTcp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.rdbTcp.Key = null;
            this.rdbTcp.Location = new System.Drawing.Point(112, 6);
            this.rdbTcp.Name = "rdbTcp";
            this.rdbTcp.Size = new System.Drawing.Size(69, 18);
            this.rdbTcp.TabIndex = 1;
            this.rdbTcp.Tag = "tcp";
            this.rdbTcp.Text = "Tcp协议";
            this.rdbTcp.Visible = false;
            // 
            // lblRemark
            // 
            this.lblRemark.AutoSize = true;
            this.lblRemark.Location = new System.Drawing.Point(47, 65);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Size = new System.Drawing.Size(238, 28);
            this.lblRemark.TabIndex = 1;
            this.lblRemark.Text = "不需输入协议,如:localhost\r\n如需包括端口,可按:localhost:8881样式输入";
            // 
            // rdbPipe
            // 
            this.rdbPipe.AutoSize = true;
            this.rdbPipe.BackColor = System.Drawing.Color.Transparent;
            this.rdbPipe.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.rdbPipe.Key = null;
            this.rdbPipe.Location = new System.Drawing.Point(187, 6);
            this.rdbPipe.Name = "rdbPipe";
            this.rdbPipe.Size = new System.Drawing.Size(72, 18);
            this.rdbPipe.TabIndex = 0;
            this.rdbPipe.TabStop = false;
            this.rdbPipe.Tag = "pipe";
            this.rdbPipe.Text = "命名管道";
            this.rdbPipe.Visible = false;
            // 
            // grpService
            // 
            this.grpService.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.部件画布;
            this.grpService.Controls.Add(this.lblRemark);
            this.grpService.Controls.Add(this.txtAddr);
            this.grpService.Location = new System.Drawing.Point(34, 101);
            this.grpService.Name = "grpService";
            this.grpService.Padding = new System.Windows.Forms.Padding(4, 33, 4, 4);
            this.grpService.Size = new System.Drawing.Size(346, 107);
            this.grpService.TabIndex = 16;
            // 
            // txtAddr
            // 
            this.txtAddr.Location = new System.Drawing.Point(47, 35);
            this.txtAddr.Name = "txtAddr";
            this.txtAddr.Size = new System.Drawing.Size(272, 21);
            this.txtAddr.TabIndex = 2;
            this.txtAddr.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // rdbHttp
            // 
            this.rdbHttp.AutoSize = true;
            this.rdbHttp.BackColor = System.Drawing.Color.Transparent;
            this.rdbHttp.Checked = true;
            this.rdbHttp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.rdbHttp.Key = null;
            this.rdbHttp.Location = new System.Drawing.Point(48, 35);
            this.rdbHttp.Name = "rdbHttp";
            this.rdbHttp.Size = new System.Drawing.Size(73, 18);
            this.rdbHttp.TabIndex = 2;
            this.rdbHttp.Tag = "http";
            this.rdbHttp.Text = "Http协议";
            // 
            // grpProtocol
            // 
            this.grpProtocol.ContainerType = MiveRel.Controls.StarBorderPanel.SkinBackColorType.部件画布;
            this.grpProtocol.Controls.Add(this.rdbTcp);
            this.grpProtocol.Controls.Add(this.chkLDAP);
            this.grpProtocol.Controls.Add(this.rdbHttp);
            this.grpProtocol.Controls.Add(this.rdbPipe);
            this.grpProtocol.Location = new System.Drawing.Point(33, 13);
            this.grpProtocol.Name = "grpProtocol";
            this.grpProtocol.Padding = new System.Windows.Forms.Padding(4, 33, 4, 4);
            this.grpProtocol.Size = new System.Drawing.Size(346, 66);
            this.grpProtocol.TabIndex = 15;
            // 
            // chkLDAP
            // 
            this.chkLDAP.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.chkLDAP.Key = null;
            this.chkLDAP.Location = new System.Drawing.Point(224, 35);
            this.chkLDAP.Name = "chkLDAP";
            this.chkLDAP.Size = new System.Drawing.Size(96, 19);
            this.chkLDAP.TabIndex = 0;
            this.chkLDAP.Text = "启用域登录";
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(290, 223);
            this.btnExit.MaximumSize = new System.Drawing.Size(600, 24);
            this.btnExit.MinimumSize = new System.Drawing.Size(20, 24);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(90, 24);
            this.btnExit.TabIndex = 14;
            this.btnExit.Text = "退出";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(184, 223);
            this.btnSave.MaximumSize = new System.Drawing.Size(600, 24);
            this.btnSave.MinimumSize = new System.Drawing.Size(20, 24);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 24);
            this.btnSave.TabIndex = 13;
            this.btnSave.Text = "保存设置";
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(34, 223);
            this.btnTest.MaximumSize = new System.Drawing.Size(600, 24);
            this.btnTest.MinimumSize = new System.Drawing.Size(20, 24);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(90, 24);
            this.btnTest.TabIndex = 12;
            this.btnTest.Text = "测试连接";
            // 
            // Service
            // 
            this.ClientSize = new System.Drawing.Size(414, 263);
            this.Controls.Add(this.grpService);
            this.Controls.Add(this.grpProtocol);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnTest);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Service";
            this.Text = "服务设置";
            this.grpService.ResumeLayout(false);
            this.grpService.PerformLayout();
            this.grpProtocol.ResumeLayout(false);
            this.grpProtocol.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private StarButton btnTest;
        private StarButton btnSave;
        private StarButton btnExit;
        private StarGroupBox grpProtocol;
        private StarRadioButton rdbPipe;
        private StarGroupBox grpService;
        private StarRadioButton rdbHttp;
        private StarRadioButton rdbTcp;
        private StarLabel lblRemark;
        private StarTextBox txtAddr;
        private StarCheckBox chkLDAP;
        #endregion
        #endregion

    }
}
