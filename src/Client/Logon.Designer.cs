using MiveRel.Controls;
using System.Windows.Forms;
namespace MiveRel.Client
{
	partial class Logon
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblInfo = new StarLabel();
			this.lblPwd = new StarLabel();
			this.btnOK = new StarLink();
			this.btnExit = new StarLink();
			this.btnConnect = new StarLink();
			this.btnService = new StarLink();
			this.rdbLan_zh = new StarRadioButton();
			this.pnlContent = new StarPanel();
			this.rdbLan_tw = new StarRadioButton();
			this.rdbLan_en = new StarRadioButton();
			this.cboLanguage = new StarComboBox();
			this.chkFormFill = new DevExpress.XtraEditors.CheckEdit();
			this.lblUser = new StarLabel();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.chkSaveUser = new DevExpress.XtraEditors.CheckEdit();
			this.txtPwd = new System.Windows.Forms.TextBox();
			this.chkAutoStart = new DevExpress.XtraEditors.CheckEdit();
			this.lblLanguage = new StarLabel();
			this.btnOnline = new StarLink();
			this.quavevoTimer = new System.Windows.Forms.Timer(this.components);
			this.pnlContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkFormFill.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSaveUser.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoStart.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lblInfo.ForeColor = System.Drawing.Color.Red;
			this.lblInfo.Location = new System.Drawing.Point(67, 332);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(465, 49);
			this.lblInfo.TabIndex = 35;
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// lblPwd
			// 
			this.lblPwd.Location = new System.Drawing.Point(150, 197);
			this.lblPwd.Name = "lblPwd";
			this.lblPwd.Size = new System.Drawing.Size(67, 21);
			this.lblPwd.TabIndex = 37;
			this.lblPwd.Text = "密  码:";
			// 
			// btnOK
			// 
			this.btnOK.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnOK.ForeColor = System.Drawing.Color.White;
			this.btnOK.Location = new System.Drawing.Point(223, 293);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(98, 30);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "登录";
			// 
			// btnExit
			// 
			this.btnExit.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnExit.ForeColor = System.Drawing.Color.White;
			this.btnExit.Location = new System.Drawing.Point(343, 293);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(98, 30);
			this.btnExit.TabIndex = 6;
			this.btnExit.Text = "退出";
			// 
			// btnConnect
			// 
			this.btnConnect.Location = new System.Drawing.Point(454, 367);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(96, 14);
			this.btnConnect.TabIndex = 3;
			this.btnConnect.Text = "重新连接";
			this.btnConnect.Visible = false;
			// 
			// btnService
			// 
			this.btnService.Location = new System.Drawing.Point(572, 363);
			this.btnService.Name = "btnService";
			this.btnService.Size = new System.Drawing.Size(21, 21);
			this.btnService.TabIndex = 2;
			this.btnService.Text = "服务设置";
			// 
			// rdbLan_zh
			// 
			this.rdbLan_zh.AutoSize = true;
			this.rdbLan_zh.BackColor = System.Drawing.Color.Transparent;
			this.rdbLan_zh.Checked = true;
			this.rdbLan_zh.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
			this.rdbLan_zh.Key = "zh";
			this.rdbLan_zh.Location = new System.Drawing.Point(292, 69);
			this.rdbLan_zh.Name = "rdbLan_zh";
			this.rdbLan_zh.Size = new System.Drawing.Size(70, 16);
			this.rdbLan_zh.TabIndex = 6;
			this.rdbLan_zh.Tag = "";
			this.rdbLan_zh.Text = "简体中文";
			this.rdbLan_zh.Visible = false;
			// 
			// pnlContent
			// 
			this.pnlContent.Controls.Add(this.rdbLan_zh);
			this.pnlContent.Controls.Add(this.rdbLan_tw);
			this.pnlContent.Controls.Add(this.rdbLan_en);
			this.pnlContent.Controls.Add(this.cboLanguage);
			this.pnlContent.Controls.Add(this.chkFormFill);
			this.pnlContent.Controls.Add(this.lblUser);
			this.pnlContent.Controls.Add(this.txtUser);
			this.pnlContent.Controls.Add(this.chkSaveUser);
			this.pnlContent.Controls.Add(this.btnOK);
			this.pnlContent.Controls.Add(this.txtPwd);
			this.pnlContent.Controls.Add(this.btnExit);
			this.pnlContent.Controls.Add(this.chkAutoStart);
			this.pnlContent.Controls.Add(this.lblInfo);
			this.pnlContent.Controls.Add(this.btnService);
			this.pnlContent.Controls.Add(this.lblLanguage);
			this.pnlContent.Controls.Add(this.lblPwd);
			this.pnlContent.Controls.Add(this.btnOnline);
			this.pnlContent.Controls.Add(this.btnConnect);
			this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlContent.Name = "pnlContent";
			this.pnlContent.Padding = new System.Windows.Forms.Padding(1);
			this.pnlContent.Size = new System.Drawing.Size(610, 400);
			this.pnlContent.TabIndex = 45;
			// 
			// rdbLan_tw
			// 
			this.rdbLan_tw.AutoSize = true;
			this.rdbLan_tw.BackColor = System.Drawing.Color.Transparent;
			this.rdbLan_tw.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
			this.rdbLan_tw.Key = "tw";
			this.rdbLan_tw.Location = new System.Drawing.Point(368, 69);
			this.rdbLan_tw.Name = "rdbLan_tw";
			this.rdbLan_tw.Size = new System.Drawing.Size(70, 16);
			this.rdbLan_tw.TabIndex = 7;
			this.rdbLan_tw.TabStop = false;
			this.rdbLan_tw.Tag = "";
			this.rdbLan_tw.Text = "繁體中文";
			this.rdbLan_tw.Visible = false;
			// 
			// rdbLan_en
			// 
			this.rdbLan_en.AutoSize = true;
			this.rdbLan_en.BackColor = System.Drawing.Color.Transparent;
			this.rdbLan_en.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rdbLan_en.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
			this.rdbLan_en.Key = "en";
			this.rdbLan_en.Location = new System.Drawing.Point(444, 68);
			this.rdbLan_en.Name = "rdbLan_en";
			this.rdbLan_en.Size = new System.Drawing.Size(77, 19);
			this.rdbLan_en.TabIndex = 8;
			this.rdbLan_en.TabStop = false;
			this.rdbLan_en.Tag = "";
			this.rdbLan_en.Text = "ENGLISH";
			this.rdbLan_en.Visible = false;
			// 
			// cboLanguage
			// 
			this.cboLanguage.AllowInput = false;
			this.cboLanguage.BorderColor = System.Drawing.SystemColors.ControlLight;
			this.cboLanguage.Location = new System.Drawing.Point(214, 134);
			this.cboLanguage.Name = "cboLanguage";
			this.cboLanguage.Padding = new System.Windows.Forms.Padding(1);
			this.cboLanguage.SelectedValue = "";
			this.cboLanguage.Size = new System.Drawing.Size(240, 23);
			this.cboLanguage.TabIndex = 38;
			// 
			// chkFormFill
			// 
			this.chkFormFill.Location = new System.Drawing.Point(211, 230);
			this.chkFormFill.Name = "chkFormFill";
			this.chkFormFill.Properties.Appearance.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.chkFormFill.Properties.Appearance.Options.UseForeColor = true;
			this.chkFormFill.Properties.Caption = "登录后最大化窗口";
			this.chkFormFill.Size = new System.Drawing.Size(151, 19);
			this.chkFormFill.TabIndex = 2;
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(150, 168);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(58, 21);
			this.lblUser.TabIndex = 47;
			this.lblUser.Text = "用户名:";
			// 
			// txtUser
			// 
			this.txtUser.BackColor = System.Drawing.SystemColors.Window;
			this.txtUser.Location = new System.Drawing.Point(214, 168);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(240, 21);
			this.txtUser.TabIndex = 0;
			// 
			// chkSaveUser
			// 
			this.chkSaveUser.Location = new System.Drawing.Point(211, 255);
			this.chkSaveUser.Name = "chkSaveUser";
			this.chkSaveUser.Properties.Appearance.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.chkSaveUser.Properties.Appearance.Options.UseForeColor = true;
			this.chkSaveUser.Properties.Caption = "记住用户名, 在公共场合请勿选择此项";
			this.chkSaveUser.Size = new System.Drawing.Size(300, 19);
			this.chkSaveUser.TabIndex = 4;
			// 
			// txtPwd
			// 
			this.txtPwd.BackColor = System.Drawing.SystemColors.Window;
			this.txtPwd.Location = new System.Drawing.Point(214, 197);
			this.txtPwd.Name = "txtPwd";
			this.txtPwd.PasswordChar = '*';
			this.txtPwd.Size = new System.Drawing.Size(240, 21);
			this.txtPwd.TabIndex = 1;
			// 
			// chkAutoStart
			// 
			this.chkAutoStart.Location = new System.Drawing.Point(366, 230);
			this.chkAutoStart.Name = "chkAutoStart";
			this.chkAutoStart.Properties.Appearance.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.chkAutoStart.Properties.Appearance.Options.UseForeColor = true;
			this.chkAutoStart.Properties.Caption = "开机启动";
			this.chkAutoStart.Size = new System.Drawing.Size(88, 19);
			this.chkAutoStart.TabIndex = 3;
			// 
			// lblLanguage
			// 
			this.lblLanguage.Location = new System.Drawing.Point(150, 135);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new System.Drawing.Size(67, 21);
			this.lblLanguage.TabIndex = 39;
			this.lblLanguage.Text = "语  言:";
			// 
			// btnOnline
			// 
			this.btnOnline.Location = new System.Drawing.Point(549, 363);
			this.btnOnline.Name = "btnOnline";
			this.btnOnline.Size = new System.Drawing.Size(21, 21);
			this.btnOnline.TabIndex = 44;
			this.btnOnline.Text = "在线客服";
			// 
			// quavevoTimer
			// 
			this.quavevoTimer.Tick += new System.EventHandler(this.quavevoTimer_Tick);
			// 
			// Logon
			// 
			this.Controls.Add(this.pnlContent);
			this.Name = "Logon";
			this.Size = new System.Drawing.Size(610, 400);
			this.pnlContent.ResumeLayout(false);
			this.pnlContent.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkFormFill.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSaveUser.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoStart.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private StarLabel lblInfo;
		private StarLabel lblPwd;
		private StarLink btnOK;
		private StarLink btnExit;
		private StarLink btnConnect;
		private StarLink btnService;
		private StarRadioButton rdbLan_zh;
		private StarPanel pnlContent;
		private StarRadioButton rdbLan_en;
		private StarRadioButton rdbLan_tw;
		private StarLabel lblLanguage;
		private StarComboBox cboLanguage;
		private DevExpress.XtraEditors.CheckEdit chkFormFill;
		private StarLink btnOnline;
		private DevExpress.XtraEditors.CheckEdit chkAutoStart;
		private System.Windows.Forms.Timer quavevoTimer;
		private TextBox txtPwd;
		private DevExpress.XtraEditors.CheckEdit chkSaveUser;
		private StarLabel lblUser;
		private TextBox txtUser;
	}
}
