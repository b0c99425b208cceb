/*
 * Reads the single sign-on service address from the user's session, registers a per-user quavevo:
 * URL protocol so a browser link can start this executable, and reads or deletes the cached token
 * kept in the SSO cache file.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using MiveRel.Helper;

namespace MiveRel.Sys
{
    /// <summary>
    /// 单点登录
    /// </summary>
    public static class SSO
    {
        /// <summary>
        /// 单点登录服务地址(由应用服务器给出), 为空时不用单点登录
        /// </summary>
        public static string SSOAddress(UserInfo user)
        {
            return user.Cdmp.Invoke("SSOAddress").Popup();
        }

        /// <summary>
        /// 注册 quavevo: 协议, 让浏览器可以启动客户端(HKCU\Software\Classes\quavevo)
        /// </summary>
        public static void RegistryQuavevo()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\quavevo"))
            {
                key.SetValue("", "URL:Quavevo Protocol");
                // The empty URL Protocol value is what marks this key to Windows as a URL protocol
                // handler.
                key.SetValue("URL Protocol", "");
                using (RegistryKey command = key.CreateSubKey(@"shell\open\command"))
                {
                    // Windows replaces %1 with the full URL; quoting both parts keeps executable
                    // paths and URLs that contain spaces as single arguments.
                    command.SetValue("", "\"" + Application.ExecutablePath + "\" \"%1\"");
                }
            }
        }

        /// <summary>
        /// 缓存的登录令牌
        /// </summary>
        public static string Token
        {
            get { return LocalCacheHelper.GetCacheFileData<string>("Token", "SSO"); }
        }

        /// <summary>
        /// 清除缓存的登录令牌
        /// </summary>
        public static void CleanTokenCache()
        {
            LocalCacheHelper.DeleteCacheFile("SSO");
        }
    }
}
