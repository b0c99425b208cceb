using System.Drawing;

namespace MiveRel
{
    /// <summary>
    /// 产品信息
    /// </summary>
    public static class ProductHelper
    {
        /// <summary>
        /// 是否单机版(本客户端为网络版, 连接ETS服务)
        /// </summary>
        public static bool IsSingleVersion
        {
            get { return false; }
        }

        /// <summary>
        /// 程序图标, 窗体的默认图标
        /// </summary>
        public static Icon ApplicationIcon { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public static string Application
        {
            get { return "Quavevo ETS"; }
        }

        /// <summary>
        /// 开发商
        /// </summary>
        public static string Devloper
        {
            get { return "示例软件有限公司"; }
        }

        /// <summary>
        /// 公司主页
        /// </summary>
        public static string HomePage { get; set; }

        /// <summary>
        /// 服务热线
        /// </summary>
        public static string Tel { get; set; }

        /// <summary>
        /// 服务邮箱
        /// </summary>
        public static string Email { get; set; }
    }
}
