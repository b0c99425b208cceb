/*
 * Holds logon options parsed from positional command-line arguments. Load reads index 0 as the
 * user id, 1 the password, 2 an encoding or MD5 flag, 3 change-password, 4 change-style, 5 the
 * function to open and 6 auto-login. Positions that are absent keep the field defaults, and Load
 * also sets SaveState.NeedCheck.
 */
using System;
using System.Text;
using MiveRel.Core.Utility;

namespace MiveRel.Client
{
    public class SystemLogonData
    {
        public string UserId = null;
        public string Password = "";
        public bool Md5Encrypt = false;
        public bool ChangePwd = true;
        public bool ChangeStyle = true;
        public string OpenFunc = null;
        public bool IsAutoLogin = false;
        public bool IsCheckPwd = true;

        public static SystemLogonData Load(string[] Args)
        {
            // NeedCheck is set to true on every call and is cleared only by the sentinel password
            // handled below.
            SaveState.NeedCheck = true;

            SystemLogonData sld = new SystemLogonData();
            if (Args == null || Args.Length == 0) return sld;
            sld.UserId = Args[0];
            // A third argument of "2" means the user id is Base64 of UTF-8 text. It is decoded,
            // and the caller's Args[2] is rewritten to "0" so that Md5Encrypt below ends up false.
            // Invalid Base64 leaves an empty user id and writes the exception to the log.
            if (Args.Length > 2 && Args[2] == "2")
            {
                try
                {
                    sld.UserId = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(sld.UserId));
                    Args[2] = "0";
                }
                catch (Exception ex)
                {
                    sld.UserId = "";
                    SysLog.Write(ex);
                }
            }

            if (Args.Length > 7)
            {
                if (Args[7] == "1")
                {
                }
            }
            if (Args.Length > 1)
            {
                sld.Password = Args[1];
                // One sentinel value turns off password checking both here and in SaveState and
                // clears the password; a second sentinel only becomes an empty password.
                if (sld.Password == "_NoNeXy$#$$%_")
                {
                    sld.IsCheckPwd = false;
                    sld.Password = "";
                    SaveState.NeedCheck = false;
                }
                else
                {
                    if (sld.Password.Equals("_QuaveVo_Pwd_")) sld.Password = "";
                }
            }
            // Each flag is true only for exactly "1". For example, arguments {"u","p","1","0"}
            // give Md5Encrypt true and ChangePwd false, and ChangeStyle keeps its default of true.
            if (Args.Length > 2) sld.Md5Encrypt = (Args[2] == "1");
            if (Args.Length > 3) sld.ChangePwd = (Args[3] == "1");
            if (Args.Length > 4) sld.ChangeStyle = (Args[4] == "1");
            if (Args.Length > 5)
            {
                sld.OpenFunc = Args[5];
                // An OpenFunc argument of "1" is turned into an empty string.
                if (sld.OpenFunc == "1") sld.OpenFunc = "";
            }
            if (Args.Length > 6) sld.IsAutoLogin = (Args[6] == "1");
            return sld;
        }
        /// <summary>
        /// The output includes the password text as stored in the field.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("userid:" + this.UserId + "|");
            sb.AppendLine("pwd:" + Password + "|");
            sb.AppendLine("changePwd:" + ChangePwd + "|");
            sb.AppendLine("mdt:" + Md5Encrypt + "|");
            sb.AppendLine("IsAutoLogin:" + IsAutoLogin + "|");
            sb.AppendLine("IsCheckPwd:" + IsCheckPwd + "|");
            return sb.ToString();
        }
    }
}
