/*
 * Dialog that changes the current user's password. The OK button runs ChangePWD, which requires
 * the new password to differ from the old one and match its repeat. It then applies an optional
 * regular-expression rule read from a GlobalParameter table, calls the sp_Sys_Logon stored
 * procedure, and interprets that procedure's return value. Errors are shown as messages with focus
 * sent back to the old-password box; success closes the dialog with DialogResult.OK.
 */
using System;
using System.Text;
using System.Windows.Forms;
using MiveRel.Controls;
using MiveRel.Window;
using MiveRel.Lang;
using MiveRel.Core;
using MiveRel.Window.Dialog;
using System.Data;
using System.Text.RegularExpressions;

namespace MiveRel.Client
{
    public partial class ModifyPwd : MiveRel.Window.BaseForm
    {
        public ModifyPwd()
        {
            InitializeComponent();
            // Replaces the designer's FixedSingle border.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // Cancel closes through DialogResult, while OK only gets a click handler, so the
            // dialog stays open when validation fails.
            btnCancel.DialogResult = DialogResult.Cancel;
            btnOK.Click += new EventHandler((o, e) => ChangePWD());
            SetText();
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        private void ChangePWD()
        {
            // All three inputs are trimmed, so leading and trailing spaces never become part of a
            // password.
            string OldPassword = edtOld.Text.Trim();
            string NewPassword = edtNew1.Text.Trim();
            string NewPassword2 = edtNew2.Text.Trim();
            if (OldPassword == NewPassword)
            {
                MessageDialog.ShowMessage(LangMain.PwdNewOldAreSame);
                edtNew1.Focus();
                edtNew1.SelectAll();
                return;
            }
            //旧密码与新密码需要不同

            if (NewPassword != NewPassword2)
            {
                MessageDialog.ShowMessage(LangMain.PwdTowTimesNot);
                edtNew2.Focus();
                edtNew2.SelectAll();
                return;
            }
            //两次输入的新密码需要相同

            try
            {
                // First checks whether GlobalParameter has any columns, meaning the table exists;
                // databases without it skip the complexity rule.
                string sqlComplexPassword = "select id from syscolumns where id=object_id('GlobalParameter')";
                DataTable dtPassword = CurrentUser.Cdmp.GetDataTable(sqlComplexPassword);

                if (dtPassword.Rows.Count > 0)
                {
                    sqlComplexPassword = "select * from GlobalParameter where KeyStr='ComplexPassword'";
                    DataTable dtGlobal = CurrentUser.Cdmp.GetDataTable(sqlComplexPassword);
                    if (dtGlobal.Rows.Count > 0)
                    {
                        // KeyValue must parse as a boolean; bool.Parse throws otherwise, and the
                        // catch below shows that error as a message.
                        bool isComplexPassword = bool.Parse(dtGlobal.Rows[0].GetString("KeyValue"));
                        if (isComplexPassword)
                        {
                            // Param2 holds the pattern the new password must match, and Param1
                            // holds the text shown when it does not.
                            if (!CheckPwdStr(NewPassword, dtGlobal.Rows[0].GetString("Param2")))
                            {
                                throw new PromptException(dtGlobal.Rows[0].GetString("Param1"));
                            }
                        }
                    }
                }

                // The procedure receives the user id, the MD5 hex of the new and old passwords,
                // and the new password as Base64 of its UTF-8 bytes. The return-value parameter is
                // added first, so it is Parameters[0] below.
                SqlUpdateInfo sui = new SqlUpdateInfo("sp_Sys_Logon");
                sui.Parameters.Add("$ReturnValue", SqlDbType.Int, 0, 0, ParameterDirection.ReturnValue);
                sui.Parameters.Add("$Name", SqlDbType.VarChar, "ChangePassword");
                sui.Parameters.Add("$Lang", SqlDbType.VarChar, CurrentUser.Language);
                sui.Parameters.Add("$Arg1", SqlDbType.VarChar, CurrentUser.UserId);
                sui.Parameters.Add("$Arg2", SqlDbType.VarChar, MiveRelExtend.GetMd5HashHex(NewPassword));
                sui.Parameters.Add("$Arg3", SqlDbType.VarChar, MiveRelExtend.GetMd5HashHex(OldPassword));
                sui.Parameters.Add("$Arg4", SqlDbType.VarChar, NewPassword.ToBase64UTF8());
                sui.OperateLog = new OperateLogInfo(OperateLogType.ChangePassword_7);
                sui.OperateLog.SubSystemKey = "Sys";
                sui.OperateLog.FormName = "System";
                CurrentUser.Cdmp.ExecuteSql(sui);

                // Judging by the messages, a return of "0" means the account was not found and "2"
                // means the old password was wrong; any other value is treated as success.
                if ("0".Equals(sui.Parameters[0].Value)) throw new PromptException("修改密码失败!帐号不存在!");
                if ("2".Equals(sui.Parameters[0].Value)) throw new PromptException("修改密码失败!原密码错误!");

                MessageDialog.ShowMessage(LangMain.PwdOK);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception err)
            {
                // Any failure, including the PromptExceptions above, shows its message, keeps the
                // dialog open and selects the old-password text.
                MessageDialog.ShowMessage(err.Message);
                edtOld.Focus();
                edtOld.SelectAll();
            }
        }

        /// <summary>
        /// Regex.IsMatch succeeds on a match anywhere in the string unless the pattern itself is
        /// anchored.
        /// </summary>
        private bool CheckPwdStr(string pwdStr,string pattern)
        {
            return Regex.IsMatch(pwdStr, pattern);
        }

        /// <summary>
        /// 弹出修改密码窗体
        /// </summary>
        public static void Exec()
        {
            // Shows the dialog modally and disposes it once it closes.
            ModifyPwd ui = new ModifyPwd();
            ui.ShowDialog();
            ui.Dispose();
        }
        /// <summary>
        /// Replaces the designer's literal captions and labels with localized strings from
        /// LangMain.
        /// </summary>
        private void SetText()
        {
            btnCancel.Text = LangMain.PwdCancel;
            btnOK.Text = LangMain.PwdSubmit;
            edtNew2.Label = LangMain.PwdLoseTime;
            edtNew1.Label = LangMain.PwdNewPwd;
            edtOld.Label = LangMain.PwdOldPwd;
            this.Text = LangMain.PwdChangePwd;
        }
    }
}
