/*
 * Modal dialog that logs in under another account. Exec builds the form around a caller-owned
 * SystemLogonData, shows it, and invokes the callback only when Login has set DialogResult to OK.
 * Login checks the input, hashes the password when inline authentication is active, and calls the
 * server login. A failure is shown in the red info label and the dialog stays open; on success the
 * new account is written into both the current user and the logon data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Core;
using MiveRel.Core.Utility;
using MiveRel.Lang;
using MiveRel.Window;

namespace MiveRel.Client
{
    /// <summary>
    /// 切换用户：另一个帐号登录成功后，由调用方重新加载主界面
    /// </summary>
    public class ChangeUser : BaseForm
    {
        private Label lblUser;
        private Label lblPwd;
        private Label lblInfo;
        private TextBox txtUser;
        private TextBox txtPwd;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// This is the caller's logon record. Login overwrites its user, password and hash flag
        /// only after a successful login, so cancelling leaves it untouched.
        /// </summary>
        private SystemLogonData LogonData;

        private ChangeUser(SystemLogonData Data)
        {
            LogonData = Data;
            lblUser = new Label { Text = LangMain.LogonUser, Location = new Point(12, 15), Size = new Size(70, 20) };
            txtUser = new TextBox { Location = new Point(88, 12), Size = new Size(200, 22) };
            lblPwd = new Label { Text = LangMain.LogonPassword, Location = new Point(12, 45), Size = new Size(70, 20) };
            txtPwd = new TextBox { Location = new Point(88, 42), Size = new Size(200, 22), UseSystemPasswordChar = true };
            lblInfo = new Label { Text = LangMain.LogonInputUser, Location = new Point(12, 72), Size = new Size(276, 20), ForeColor = Color.Red };
            btnOK = new Button { Text = LangMain.LogonLogin, Location = new Point(132, 98), Size = new Size(75, 25) };
            // Cancel closes the form through its DialogResult; OK has none, so the form stays open
            // until Login sets the result itself.
            btnCancel = new Button { Text = "取消", Location = new Point(213, 98), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOK.Click += (o, e) => Login();
            Controls.AddRange(new Control[] { lblUser, txtUser, lblPwd, txtPwd, lblInfo, btnOK, btnCancel });
            // Enter runs Login through the OK button, and Esc maps to Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Text = LangMain.MenuUser;
            ClientSize = new Size(300, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// 用输入的帐号登录，成功后更新登录信息并关闭
        /// </summary>
        private void Login()
        {
            string userId = txtUser.Text.Trim();
            // An empty or whitespace-only user id stops here with a prompt; an empty password is
            // allowed through.
            if (userId.Length == 0)
            {
                lblInfo.Text = LangMain.LogonInputUser;
                txtUser.Focus();
                return;
            }
            string pwd = txtPwd.Text.Trim();
            // With inline authentication the password is sent as its MD5 hex hash, and that hashed
            // value is what is stored in LogonData below.
            if (SaveState.AuthorIdentifyType == EnumHelper.AuthorType.Inline)
            {
                pwd = pwd.GetMd5HashHex();
            }
            lblInfo.Text = LangMain.LogonCheckingUser;
            // Update repaints the form so the "checking" text is visible during the blocking Login
            // call.
            Update();
            try
            {
                CurrentUser.Cdmp.Login(userId, pwd, false, ClientUI.Current);
            }
            catch (Exception ex)
            {
                // The innermost exception is shown. Error-key exceptions are translated through
                // LangHelper with their parameters; others show their raw message. The user can
                // then try again.
                Exception e = ex.GetInnerException();
                ErrorKeyException ek = e as ErrorKeyException;
                lblInfo.Text = ek == null ? e.Message : LangHelper.GetError(ek.ErrorKey).FormatEx(ek.Parameters);
                SysLog.Write(e);
                return;
            }
            UserHelper.Current.UserId = userId;
            LogonData.UserId = userId;
            LogonData.Password = pwd;
            // Md5Encrypt records whether Password holds a hash, using the same test as the hashing
            // step above.
            LogonData.Md5Encrypt = SaveState.AuthorIdentifyType == EnumHelper.AuthorType.Inline;
            // Setting DialogResult closes the modal form, which makes Exec run OnChanged.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 显示切换用户对话框，登录成功后调用 OnChanged
        /// </summary>
        /// <param name="Data">登录信息（成功后改为新帐号）</param>
        /// <param name="OnChanged">切换成功后的回调</param>
        public static void Exec(SystemLogonData Data, EventHandler OnChanged)
        {
            using (ChangeUser frm = new ChangeUser(Data))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    OnChanged(frm, EventArgs.Empty);
                }
            }
        }
    }
}
