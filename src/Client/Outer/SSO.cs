// 替身 (stand-in): 单点登录 (SSO) 服务的客户端。真正的 SSO 服务不在本项目中；
// 这里的令牌由 ETS 服务器的 SSOUser 调用解析为用户账号，配置只给出单点登录地址本身。
using System;

namespace MiveRel.Client.Outer
{
    /// <summary>
    /// 单点登录客户端（替身）：取单点登录配置，把登录令牌解析为用户账号
    /// </summary>
    public class SSO
    {
        /// <summary>
        /// 用于取单点登录配置
        /// </summary>
        public SSO()
        {
        }

        /// <summary>
        /// 解析登录信息（令牌或 quavevo:Client.exe 启动地址）得到用户账号，交给回调
        /// </summary>
        /// <param name="loginInfo">登录信息</param>
        /// <param name="ssoAddress">单点登录地址</param>
        /// <param name="onUser">取得用户账号后的回调（无此用户时为空串）</param>
        public SSO(string loginInfo, string ssoAddress, Action<string> onUser)
        {
            string userId = UserHelper.Current.Cdmp.Invoke("SSOUser", GetToken(loginInfo)).Popup();
            onUser(userId ?? string.Empty);
        }

        /// <summary>
        /// 取单点登录配置，未设置地址时为 null
        /// </summary>
        public ServiceConfig GetConfig(string ssoAddress)
        {
            if (string.IsNullOrEmpty(ssoAddress)) return null;
            return new ServiceConfig { HaiOuII = ssoAddress };
        }

        /// <summary>
        /// 从 quavevo:Client.exe?token=... 形式的启动地址中取出令牌，其它情况原样返回
        /// </summary>
        private static string GetToken(string loginInfo)
        {
            const string prefix = "quavevo:Client.exe";
            if (!loginInfo.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return loginInfo;
            string rest = loginInfo.Substring(prefix.Length);
            int index = rest.IndexOf("token=", StringComparison.OrdinalIgnoreCase);
            if (index >= 0) rest = rest.Substring(index + "token=".Length).Split('&')[0];
            return Uri.UnescapeDataString(rest.Trim('/', '?', '&', ' '));
        }
    }
}
