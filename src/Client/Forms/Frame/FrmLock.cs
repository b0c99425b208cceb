/*
 * A lock screen that is embedded as a child control inside the main form rather than shown as its
 * own window. ShowLocker disables the main form's enabled controls and adds this form, centred on
 * the main form. The entered password is hashed and checked through CurrentUser.Cdmp.ThreadRun. On
 * success the wrapped SuccEvent calls HideLocker, which removes the lock form and re-enables only
 * the controls that ShowLocker disabled, and then calls the caller's callback. Closing the form
 * without a successful check asks the user to confirm, then kills the whole process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Core;
using MiveRel.Window;
using MiveRel.Controls;
using System.Net.Sockets;
using MiveRel.Lang;
using MiveRel.Client.Properties;


namespace MiveRel.Client
{
    /// <summary>
    /// 屏幕锁定界面
    /// </summary>
    public class FrmLock : BaseForm
    {
        private MiveRel.Controls.StarLabel lblLogin;
        private MiveRel.Controls.StarLabel lblCancel;
        private MiveRel.Controls.StarLabel lblInfos;
        private MiveRel.Controls.StarLabel starLabel1;
        private MiveRel.Controls.StarLabel starLabel2;
        private System.Windows.Forms.PictureBox picLock;
        private System.Windows.Forms.PictureBox picStatus;
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.TextBox txtUser;

        /// <summary>
        /// Has the same signature as ShowLocker, so BeginInvoke can re-enter ShowLocker on the main
        /// form's UI thread.
        /// </summary>
        private delegate void ShowLockerDelegate(bool bIsAutoLock, Form frmMain, Action SuccEvent);

        /// <summary>
        /// 是否可以关闭登录界面
        /// </summary>
        public bool bIsCheck
        {
            // Set to true only after a successful password check, which lets FrmLock_FormClosing
            // skip the exit prompt.
            get;
            internal set;
        }

        /// <summary>
        /// ShowLocker assigns a wrapper here that removes the lock and restores the main form
        /// before it calls the caller's callback.
        /// </summary>
        public Action SuccEvent = null;
        /// <summary>
        /// Counts failed verification attempts that reported an error, over the whole life of this
        /// form instance, because nothing resets it.
        /// </summary>
        int nTryCount = 0;
        /// <summary>
        /// 登录界面的构造函数
        /// </summary>
        /// <param name="bIsAutoLock">是否是自动锁定（true为自动lock,false手动lock）</param>
        public FrmLock(bool bIsAutoLock)
        {
            //背景图片
            InitializeComponent();
            // OnPaintBackground draws this image directly, so it must be set before the form is
            // first painted.
            this.BackgroundImage = Resources.Logon;
            if (bIsAutoLock)
                lblInfos.Text = string.Format("您已超过{0}分钟没有使用,系统已启用安全锁定", ProgrameLock.LockTimeTotal);
            else
                lblInfos.Text = "系统已启用安全锁定,请输入密码登录!";
            this.Text = "远景ETS(系统已锁定)";
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(FrmLock_FormClosing);
            this.FormClosed += new FormClosedEventHandler(FrmLock_FormClosed);
            txtPwd.KeyPress += new KeyPressEventHandler(txtPwd_KeyPress);
            this.txtUser.Enabled = false;
            this.txtUser.ReadOnly = true;
            this.Focus();
            this.Activate();
            this.txtUser.Text = this.CurrentUser.UserId;
            //不作为顶层窗口
            this.TopLevel = false;
            this.txtPwd.Focus();
        }

        private void InitializeComponent()
        {
            this.lblLogin = new MiveRel.Controls.StarLabel();
            this.lblCancel = new MiveRel.Controls.StarLabel();
            this.lblInfos = new MiveRel.Controls.StarLabel();
            this.starLabel1 = new MiveRel.Controls.StarLabel();
            this.starLabel2 = new MiveRel.Controls.StarLabel();
            this.picLock = new System.Windows.Forms.PictureBox();
            this.picStatus = new System.Windows.Forms.PictureBox();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.txtUser = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.picLock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLogin
            // 
            this.lblLogin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblLogin.Location = new System.Drawing.Point(212, 245);
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Size = new System.Drawing.Size(67, 21);
            this.lblLogin.TabIndex = 6;
            this.lblLogin.Text = "确定";
            this.lblLogin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblLogin.Click += new System.EventHandler(this.lblLogin_Click_1);
            // 
            // lblCancel
            // 
            this.lblCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCancel.Location = new System.Drawing.Point(312, 245);
            this.lblCancel.Name = "lblCancel";
            this.lblCancel.Size = new System.Drawing.Size(67, 21);
            this.lblCancel.TabIndex = 6;
            this.lblCancel.Text = "取消";
            this.lblCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblCancel.Click += new System.EventHandler(this.lblCancel_Click);
            // 
            // lblInfos
            // 
            this.lblInfos.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblInfos.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblInfos.ForeColor = System.Drawing.Color.Red;
            this.lblInfos.Location = new System.Drawing.Point(85, 298);
            this.lblInfos.Name = "lblInfos";
            this.lblInfos.Size = new System.Drawing.Size(337, 21);
            this.lblInfos.TabIndex = 6;
            this.lblInfos.Text = "确定";
            // 
            // starLabel1
            // 
            this.starLabel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.starLabel1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.starLabel1.Location = new System.Drawing.Point(147, 196);
            this.starLabel1.Name = "starLabel1";
            this.starLabel1.Size = new System.Drawing.Size(67, 21);
            this.starLabel1.TabIndex = 6;
            this.starLabel1.Text = "解锁密码";
            this.starLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.starLabel1.Click += new System.EventHandler(this.lblLogin_Click_1);
            // 
            // starLabel2
            // 
            this.starLabel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.starLabel2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.starLabel2.Location = new System.Drawing.Point(147, 166);
            this.starLabel2.Name = "starLabel2";
            this.starLabel2.Size = new System.Drawing.Size(67, 21);
            this.starLabel2.TabIndex = 6;
            this.starLabel2.Text = "当前用户";
            this.starLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.starLabel2.Click += new System.EventHandler(this.lblLogin_Click_1);
            // 
            // picLock
            // 
            this.picLock.BackColor = System.Drawing.Color.Transparent;
            this.picLock.Image = Resources.lock_closed;
            this.picLock.Location = new System.Drawing.Point(78, 163);
            this.picLock.Name = "picLock";
            this.picLock.Size = new System.Drawing.Size(51, 50);
            this.picLock.TabIndex = 7;
            this.picLock.TabStop = false;
            // 
            // picStatus
            // 
            this.picStatus.BackColor = System.Drawing.Color.Transparent;
            this.picStatus.Image = Resources.lock_06;
            this.picStatus.Location = new System.Drawing.Point(341, 60);
            this.picStatus.Name = "picStatus";
            this.picStatus.Size = new System.Drawing.Size(198, 50);
            this.picStatus.TabIndex = 7;
            this.picStatus.TabStop = false;
            // 
            // txtPwd
            // 
            this.txtPwd.BackColor = System.Drawing.SystemColors.Window;
            this.txtPwd.Location = new System.Drawing.Point(223, 196);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(184, 22);
            this.txtPwd.TabIndex = 47;
            // 
            // txtUser
            // 
            this.txtUser.BackColor = System.Drawing.SystemColors.Window;
            this.txtUser.Location = new System.Drawing.Point(223, 165);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(184, 22);
            this.txtUser.TabIndex = 49;
            // 
            // FrmLock
            // 
            this.BackgroundImageLayoutStore = System.Windows.Forms.ImageLayout.Tile;
            this.BackgroundImageStore = Resources.Logon;
            this.ClientSize = new System.Drawing.Size(551, 372);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.txtPwd);
            this.Controls.Add(this.picStatus);
            this.Controls.Add(this.picLock);
            this.Controls.Add(this.lblCancel);
            this.Controls.Add(this.lblInfos);
            this.Controls.Add(this.starLabel2);
            this.Controls.Add(this.starLabel1);
            this.Controls.Add(this.lblLogin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FrmLock";
            ((System.ComponentModel.ISupportInitialize)(this.picLock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// 设置窗口大小调整事件
        /// </summary>
        private void FrmLock_SizeChanged(object sender, EventArgs e)
        {
            //如果窗口是最小化
            if (this.WindowState == FormWindowState.Minimized)
            {
            }
        }

        /// <summary>
        /// Draws the image at its natural size from the top-left corner and does not call the base
        /// method, so there is no scaling or tiling.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //变化或者窗口改变
            e.Graphics.DrawImage(this.BackgroundImage, new Point(0, 0));
        }

        private void txtPwd_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter submits the password, just as clicking the confirm label does.
            if (e.KeyChar == '\r')
            {
                // Stops the TextBox from processing the Enter key itself.
                e.Handled = true;
                CheckLogin();
            }
        }

        private void FrmLock_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        private void FrmLock_FormClosing(object sender, FormClosingEventArgs e)
        {
            // After a successful unlock bIsCheck is true, so the close goes through without a
            // prompt.
            if (!this.bIsCheck)
            {
                MiveRel.Window.MessageDialog.ShowMessage(delegate(object o, ClosedEventArgs ee)
                {
                    // Choosing No cancels the close. Any other answer kills the current process.
                    if (ee.DialogResult == DialogResult.No)
                        e.Cancel = true;
                    else
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                }, "程序当前正处于锁定状态,可能有消息等待处理，是否确认退出?", MessageBoxButtons.YesNo);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
        }

        public void SetFocus()
        {
            // Called by ShowLocker after the form is shown, so the user can type the password
            // straight away.
            this.txtPwd.Focus();
        }

        private void lblLogin_Click_1(object sender, EventArgs e)
        {

            CheckLogin();
        }

        private void CheckLogin()
        {
            // Hides and disables the input and the confirm label while the check runs, so a second
            // submission can't start. Both are re-enabled only when the check fails.
            txtPwd.Enabled = false;
            txtPwd.Visible = false;
            lblLogin.Enabled = false;
            // Leading and trailing spaces are not part of the password that is compared.
            string strPassWord = txtPwd.Text.Trim();
            //转换为MD5密码     
            strPassWord = MiveRelExtend.GetMd5HashHex(strPassWord);
            this.lblInfos.Text = "正在验证密码...";
            CurrentUser.Cdmp.ThreadRun(delegate(ThreadHelper thd)
            {
                // Seeds the result with false, so if the query throws before the next AddAgruMent,
                // the completion step reads a failure.
                thd.AddAgruMent("Key", false);
                // The cached query compares the employee id with the hashed password. Its result
                // goes through ThreadHelper's "Key" argument to the second delegate.
                bool bResult = CurrentUser.Cdmp.GetLocalCache<bool>("CheckUserExsit", CurrentUser.EmployeeId, strPassWord, "1");
                thd.AddAgruMent("Key", bResult);
            }, delegate(ThreadHelper thd)
            {
                var bResult = thd.GetBool("Key");
                // A false result together with IsErrorHappen counts as a possible network error.
                // Without IsErrorHappen it is treated as a wrong password.
                if (!bResult)
                {
                    txtPwd.Enabled = true;
                    txtPwd.Visible = true;
                    lblLogin.Enabled = true;
                    if (thd.IsErrorHappen)
                    {
                        nTryCount++;
                        // Errors 1 and 2 retry automatically with the same text box content. The
                        // third error shows the network message. Because nTryCount is never reset,
                        // later errors on this form also fail at once.
                        if (nTryCount <= 2)
                        {
                            CheckLogin();
                        }
                        else
                            this.lblInfos.Text = "验证密码时发生一个错误，可能是网络中断...";
                    }
                    else
                        this.lblInfos.Text = "您输入的密码不正确,解锁失败";
                }
                else
                {
                    this.lblInfos.Text = "解锁成功,正在切换主程序...";
                    // Must be set before Close, so that FrmLock_FormClosing does not show the exit
                    // prompt.
                    this.bIsCheck = true;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    // Runs after Close. When the lock was opened through ShowLocker, this removes
                    // it from the main form and re-enables the saved controls.
                    SuccEvent();
                }
            }, this);

        }

        private void starPasswordEditor1_Click(object sender, EventArgs e)
        {
        }

        private void txtInfo_Click(object sender, EventArgs e)
        {
        }

        private void lblCancel_Click(object sender, EventArgs e)
        {
            // Goes through FrmLock_FormClosing, so cancelling while still locked asks whether to
            // exit the program.
            this.Close();
        }
        /// <summary>
        /// Can be called from any thread. Off the UI thread it queues itself on frmMain with
        /// BeginInvoke and returns at once.
        /// </summary>
        public static void ShowLocker(bool bIsAutoLock, Form frmMain, Action SuccEvent)
        {
            //判断是否需要到异步窗口线程中调用
            if (frmMain.InvokeRequired)
            {
                //到异步窗口调用
                frmMain.BeginInvoke(new ShowLockerDelegate(ShowLocker), new object[] { bIsAutoLock, frmMain, SuccEvent });
            }
            else
            {
                FrmLock frmLock = null;
                Action Succ = null;
                List<Control> listCtrl = new List<Control>();
                try
                {
                    //创建一个将要显示的登录界面
                    frmLock = new FrmLock(bIsAutoLock);
                    //作为子控件嵌入主窗体
                    frmLock.TopLevel = false;
                    // ResizeLocker and HideLocker find the embedded lock by this name.
                    frmLock.Name = "___Quavevo_Lock_Container_";
                    foreach (Control ctrl in frmMain.Controls)
                    {
                        // Only controls that were enabled are recorded, so controls that were
                        // already disabled stay disabled after unlocking. The lock form is added
                        // after this loop, so it is not disabled.
                        if (ctrl.Enabled)
                        {
                            ctrl.Enabled = false;
                            listCtrl.Add(ctrl);
                        }
                    }
                    frmLock.SuccEvent = Succ = delegate()
                    {
                        HideLocker(frmMain, listCtrl);
                        SuccEvent();
                    };
                    //控件加载到窗体上
                    frmMain.Controls.Add(frmLock);

                    //设置界面位置为持中对齐
                    frmLock.Top = (frmMain.Height - frmLock.Height) / 2;
                    // Centres within the main form. For example, a width of 1000 and a lock width
                    // of 560 gives Left = (1000 - 560) / 2 = 220.
                    frmLock.Left = (frmMain.Width - frmLock.Width) / 2;
                    frmLock.Show();
                    frmLock.BringToFront();
                    frmLock.Select();
                    frmLock.Focus();
                    frmLock.SetFocus();
                }
                catch (Exception ex)
                {
                    MiveRel.Core.Utility.SysLog.Write(ex);
                    #region 发生错误 恢复主窗口界面
                    // On failure, re-enables every control the loop above disabled, so the main
                    // form is not left unusable.
                    foreach (Control ctrl in listCtrl)
                    {
                        ctrl.Enabled = true;
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Call this when the main form changes size, to keep the lock centred with the same
        /// formula ShowLocker uses.
        /// </summary>
        public static void ResizeLocker(Form frmMain)
        {
            // Searches only the direct children of the main form. Only the first match is used.
            Control[] cts = frmMain.Controls.Find("___Quavevo_Lock_Container_", false);
            if (cts.Length > 0)
            {
                cts[0].Top = (frmMain.Height - cts[0].Height) / 2;
                cts[0].Left = (frmMain.Width - cts[0].Width) / 2;
            }
        }
        /// <summary>
        /// 隐藏Locker
        /// </summary>
        /// <param name="frmMain"></param>
        private static void HideLocker(Form frmMain, List<Control> listCtrl)
        {
            // Re-enables only the controls listed by ShowLocker.
            if (null == frmMain) return;
            Control[] cts = frmMain.Controls.Find("___Quavevo_Lock_Container_", false);
            if (cts.Length > 0)
                frmMain.Controls.Remove(cts[0]);
            foreach (Control ctrl in listCtrl)
                ctrl.Enabled = true;
        }
        /// <summary>
        /// 截取解锁失败原因
        /// </summary>
        /// <returns></returns>
        private static Image SaveErrorPicture()
        {
            try
            {
                Screen PrimaryScreen = Screen.PrimaryScreen;
                Rectangle rectangle = PrimaryScreen.Bounds;
                Form frmMain = SkinHelper.CurrentMainForm;
                int width = frmMain.Width;
                int height = frmMain.Height;
                // The bitmap has the main form's width and height. The screen area is copied into
                // it.
                Bitmap image = new Bitmap(width, height);
                Graphics gh = Graphics.FromImage(image);
                var p = frmMain.PointToScreen(frmMain.Location);
                gh.CopyFromScreen(new Point(frmMain.ClientRectangle.X, frmMain.ClientRectangle.Y), new Point(-p.X, -p.Y), new Size(width, height));
                gh.Dispose();
                return image;
            }
            catch
            {
            }
            // Returned when any step above throws an exception.
            return null;
        }
    }
}
