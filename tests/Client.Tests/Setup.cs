using System;
using MiveRel.Core.Utility;
using NUnit.Framework;

namespace MiveRel.Client.Tests
{
    /// <summary>
    /// 全部测试前: 本地设置指向测试命令启动的替身服务器
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        /// <summary>
        /// Environment variable wins, with a local default when unset.
        /// </summary>
        public static readonly string Address = Environment.GetEnvironmentVariable("ETS_TEST_ADDRESS") ?? "127.0.0.1:18881";

        [OneTimeSetUp]
        public void PointAtServer()
        {
            SaveState.Write("Protocol", "http");
            SaveState.Write("Address", Address);
            // dsoframer.ocx 视为已注册: regsvr32 只在 Windows 上有, 否则每次登录窗口都在后台线程弹出错误
            RegHelper.SetRegValueInRootPath("WebOffice", "1");
        }
    }
}
