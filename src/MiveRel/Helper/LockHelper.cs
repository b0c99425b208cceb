/*
 * Static helpers that forward lock and unlock requests to MessageReceiver and show a message
 * through a separate QuavevoMsg.exe process. When that executable is not on disk, it is first
 * extracted from the assembly's embedded resources.
 */
using System;
using System.Text;
using System.Diagnostics;
using MiveRel.Controls;
using MiveRel.Core;
using System.Management;
using MiveRel.Lang;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Linq;

namespace MiveRel
{
    internal static class LockHelper
    {
        #region 锁定软件
        /// <summary>
        /// 锁定软件
        /// </summary>
        public static void SetWindowIsLock()
        {
            MessageReceiver.SetWindowIsLock();
        }
        /// <summary>
        /// 解锁软件
        /// </summary>
        public static void FreeWindowIsLock()
        {
            MessageReceiver.FreeWindowIsLock();
        }
        /// <summary>
        /// 弹出提示窗体
        /// </summary>
        /// <param name="strMsg"></param>
        public static void ShellMsg(string strMsg)
        {
            // The existence checks use the folder of Application.ExecutablePath, but
            // WriteResourceFile writes under AppDomain.CurrentDomain.BaseDirectory. The second
            // File.Exists only sees the extracted file when these are the same folder.
            string strExeFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            strExeFile = strExeFile + "\\QuavevoMsg.exe";
            if (!File.Exists(strExeFile))
            {
                WriteResourceFile("QuavevoMsg.exe");
            }
            if (File.Exists(strExeFile))
            {
                StringBuilder strArgs = new StringBuilder();
                // The message follows the "_Msg_" marker in a single unquoted argument string.
                strArgs.Append("_Msg_ " + strMsg);
                Process.Start(strExeFile, strArgs.ToString());
            }
        }
        /// <summary>
        /// 将Resource中的exe释放到当前目录
        /// </summary>
        /// <param name="FileName"></param>
        private static void WriteResourceFile(string FileName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] sArr = asm.GetManifestResourceNames();
            // Uses the first resource whose name ends with FileName; if none matches, nothing is
            // written.
            foreach (string fname in sArr)
            {
                if (fname.EndsWith(FileName))
                {
                    using (Stream s = asm.GetManifestResourceStream(fname))
                    {
                        // The buffer is sized to the whole resource, which is read into memory and
                        // written to a file of the same name.
                        byte[] data = new byte[s.Length];
                        s.Read(data, 0, data.Length);
                        MiveRelExtend.WriteToFile(data, AppDomain.CurrentDomain.BaseDirectory + FileName);
                    }
                    return;
                }
            }
        }
        #endregion

    }

}
