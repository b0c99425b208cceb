/*
 * Shows a fixed-size modal about box. The designer code lays out caption labels and value labels
 * on one docked panel, the constructor wires three clickable labels, and SetText then replaces the
 * designer placeholders with localized captions and product values. Callers use Exec, which shows
 * the form modally and disposes it once it closes.
 */
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Skins;
using DevExpress.XtraEditors;
using MiveRel.Window;
using MiveRel.Controls;
using MiveRel.Lang;

namespace MiveRel.Client
{
	internal class About : MiveRel.Window.BaseForm
	{
		#region 设计器生成代码

		private System.ComponentModel.IContainer components = null;

		#region 来自窗体设计器的代码
		/// <summary>
		/// Captions sit at x 27 and their values at x 94 on the same row. lblSendMail and lblExit
		/// sit at the bottom right, underlined and with a hand cursor, so they act as links.
		/// </summary>
		private MiveRel.Controls.StarPanel pnlMain;
		
		private MiveRel.Controls.StarLabel lblPage;
		
		private MiveRel.Controls.StarLabel lblHttp;
		
		private MiveRel.Controls.StarLabel lblTel;
		
		private MiveRel.Controls.StarLabel lblHotLine;
		
		private MiveRel.Controls.StarLabel lblSoft;
		
		private MiveRel.Controls.StarLabel lblSoftName;
		
		private MiveRel.Controls.StarLabel lblVersion;
		
		private MiveRel.Controls.StarLabel lblVersionNo;
		
		private MiveRel.Controls.StarLabel lblDevloper;
		
		private MiveRel.Controls.StarLabel lblCopyRight;
		
		private MiveRel.Controls.StarLabel lblExit;
		
		private MiveRel.Controls.StarLabel lblSendMail;
        
        
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码

        public About()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            // This is set after InitializeComponent, so it overrides the FixedSingle style the
            // designer chose.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            this.Text = LangMain.AboutAbout + ProductHelper.Application;
            this.lblSoft.Text = ProductHelper.Application;
            // The URL is read when the label is clicked, so it follows whatever SetText later
            // assigns to lblHttp from ProductHelper.HomePage.
            lblHttp.Click += delegate { OpenUrl(lblHttp.Text); };
            lblSendMail.Click += delegate { OpenUrl(ProductHelper.Email); };
            lblExit.Click += delegate { Close(); };

            this.SetText();
        }

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.pnlMain = new MiveRel.Controls.StarPanel();
            this.lblTel = new MiveRel.Controls.StarLabel();
            this.lblHotLine = new MiveRel.Controls.StarLabel();
            this.lblSoft = new MiveRel.Controls.StarLabel();
            this.lblSoftName = new MiveRel.Controls.StarLabel();
            this.lblVersion = new MiveRel.Controls.StarLabel();
            this.lblVersionNo = new MiveRel.Controls.StarLabel();
            this.lblDevloper = new MiveRel.Controls.StarLabel();
            this.lblCopyRight = new MiveRel.Controls.StarLabel();
            this.lblHttp = new MiveRel.Controls.StarLabel();
            this.lblPage = new MiveRel.Controls.StarLabel();
            this.lblExit = new MiveRel.Controls.StarLabel();
            this.lblSendMail = new MiveRel.Controls.StarLabel();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add( this.lblTel );
            this.pnlMain.Controls.Add( this.lblHotLine );
            this.pnlMain.Controls.Add( this.lblSoft );
            this.pnlMain.Controls.Add( this.lblSoftName );
            this.pnlMain.Controls.Add( this.lblVersion );
            this.pnlMain.Controls.Add( this.lblVersionNo );
            this.pnlMain.Controls.Add( this.lblDevloper );
            this.pnlMain.Controls.Add( this.lblCopyRight );
            this.pnlMain.Controls.Add( this.lblHttp );
            this.pnlMain.Controls.Add( this.lblPage );
            this.pnlMain.Controls.Add( this.lblExit );
            this.pnlMain.Controls.Add( this.lblSendMail );
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new System.Windows.Forms.Padding( 1, 1, 1, 1 );
            this.pnlMain.Size = new System.Drawing.Size( 394, 215 );
            this.pnlMain.TabIndex = 24;
            // 
            // lblTel
            // 
            this.lblTel.AutoSize = true;
            this.lblTel.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
            this.lblTel.Location = new System.Drawing.Point( 94, 123 );
            this.lblTel.Name = "lblTel";
            this.lblTel.Size = new System.Drawing.Size( 83, 12 );
            this.lblTel.TabIndex = 47;
            this.lblTel.Text = "000-00000000";
            // 
            // lblHotLine
            // 
            this.lblHotLine.AutoSize = true;
            this.lblHotLine.Location = new System.Drawing.Point( 27, 122 );
            this.lblHotLine.Name = "lblHotLine";
            this.lblHotLine.Size = new System.Drawing.Size( 55, 14 );
            this.lblHotLine.TabIndex = 46;
            this.lblHotLine.Text = "服务热线";
            // 
            // lblSoft
            // 
            this.lblSoft.AutoSize = true;
            this.lblSoft.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
            this.lblSoft.Location = new System.Drawing.Point( 94, 21 );
            this.lblSoft.Name = "lblSoft";
            this.lblSoft.Size = new System.Drawing.Size( 137, 12 );
            this.lblSoft.TabIndex = 45;
            this.lblSoft.Text = "免费办公自动化(OA)系统";
            // 
            // lblSoftName
            // 
            this.lblSoftName.AutoSize = true;
            this.lblSoftName.Location = new System.Drawing.Point( 27, 20 );
            this.lblSoftName.Name = "lblSoftName";
            this.lblSoftName.Size = new System.Drawing.Size( 55, 14 );
            this.lblSoftName.TabIndex = 44;
            this.lblSoftName.Text = "软件名称";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
            this.lblVersion.Location = new System.Drawing.Point( 94, 45 );
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size( 29, 12 );
            this.lblVersion.TabIndex = 43;
            this.lblVersion.Text = "V1.0";
            // 
            // lblVersionNo
            // 
            this.lblVersionNo.AutoSize = true;
            this.lblVersionNo.Location = new System.Drawing.Point( 27, 44 );
            this.lblVersionNo.Name = "lblVersionNo";
            this.lblVersionNo.Size = new System.Drawing.Size( 31, 14 );
            this.lblVersionNo.TabIndex = 42;
            this.lblVersionNo.Text = "版本";
            // 
            // lblDevloper
            // 
            this.lblDevloper.AutoSize = true;
            this.lblDevloper.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
            this.lblDevloper.Location = new System.Drawing.Point( 94, 71 );
            this.lblDevloper.Name = "lblDevloper";
            this.lblDevloper.Size = new System.Drawing.Size( 173, 12 );
            this.lblDevloper.TabIndex = 41;
            this.lblDevloper.Text = "示例软件有限公司";
            // 
            // lblCopyRight
            // 
            this.lblCopyRight.AutoSize = true;
            this.lblCopyRight.Location = new System.Drawing.Point( 27, 70 );
            this.lblCopyRight.Name = "lblCopyRight";
            this.lblCopyRight.Size = new System.Drawing.Size( 55, 14 );
            this.lblCopyRight.TabIndex = 40;
            this.lblCopyRight.Text = "版权所有";
            // 
            // lblHttp
            // 
            this.lblHttp.AutoSize = true;
            this.lblHttp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblHttp.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
            this.lblHttp.Location = new System.Drawing.Point( 94, 97 );
            this.lblHttp.Name = "lblHttp";
            this.lblHttp.Size = new System.Drawing.Size( 155, 12 );
            this.lblHttp.TabIndex = 37;
            this.lblHttp.Text = "http://www.vendor.example";
            // 
            // lblPage
            // 
            this.lblPage.AutoSize = true;
            this.lblPage.Location = new System.Drawing.Point( 27, 96 );
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size( 55, 14 );
            this.lblPage.TabIndex = 36;
            this.lblPage.Text = "公司主页";
            // 
            // lblExit
            // 
            this.lblExit.AutoSize = true;
            this.lblExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblExit.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
            this.lblExit.Location = new System.Drawing.Point( 313, 174 );
            this.lblExit.Margin = new System.Windows.Forms.Padding( 6, 0, 3, 0 );
            this.lblExit.MaximumSize = new System.Drawing.Size( 0, 16 );
            this.lblExit.Name = "lblExit";
            this.lblExit.Size = new System.Drawing.Size( 53, 12 );
            this.lblExit.TabIndex = 34;
            this.lblExit.Text = "关闭窗口";
            // 
            // lblSendMail
            // 
            this.lblSendMail.AutoSize = true;
            this.lblSendMail.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSendMail.Font = new System.Drawing.Font( "宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
            this.lblSendMail.Location = new System.Drawing.Point( 248, 174 );
            this.lblSendMail.Margin = new System.Windows.Forms.Padding( 6, 0, 3, 0 );
            this.lblSendMail.MaximumSize = new System.Drawing.Size( 0, 16 );
            this.lblSendMail.Name = "lblSendMail";
            this.lblSendMail.Size = new System.Drawing.Size( 53, 12 );
            this.lblSendMail.TabIndex = 33;
            this.lblSendMail.Text = "发送邮件";
            // 
            // About
            // 
            this.ClientSize = new System.Drawing.Size( 394, 215 );
            this.Controls.Add( this.pnlMain );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.Text = "关于";
            this.pnlMain.ResumeLayout( false );
            this.pnlMain.PerformLayout();
            this.ResumeLayout( false );

        }
		#endregion
		#endregion
		#endregion

        /// <summary>
        /// 打开助手
        /// </summary>
        public static void Exec()
        {
            // ShowDialog blocks until the form closes, so Dispose runs only after the user has
            // closed it.
            About frm = new About();
            frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        private void SetText()
        {
            this.lblSoftName.Text = LangMain.AboutSoftName;

            this.lblSoft.Text = ProductHelper.Application;

            this.lblVersionNo.Text = LangMain.AboutVersion;

            // The version text is read from the running executable's file and replaces the
            // designer placeholder.
            lblVersion.Text = MiveRelExtend.GetVersion( Application.ExecutablePath );

            lblCopyRight.Text = LangMain.AboutCopyRight;

            lblDevloper.Text = "示例软件有限公司";
            lblPage.Text = LangMain.AboutCompanyHome;

            lblHttp.Text = ProductHelper.HomePage;

            lblHotLine.Text = LangMain.AboutServiceHotline;

            lblTel.Text = ProductHelper.Tel;

            lblExit.Text = LangMain.AboutCloseWindow;
            lblSendMail.Text = LangMain.AboutSendMail;

            this.Text = LangMain.AboutAbout + ProductHelper.Application;

        }
    }
}
