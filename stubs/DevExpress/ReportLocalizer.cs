// Stand-in for DevExpress (替身): XtraReports 的本地化器. 依调用方自行编写, 并非取自 DevExpress.
namespace DevExpress.XtraReports.Localization
{
    /// <summary>
    /// 报表界面文字的本地化器; 派生类给出本地语言的文字
    /// </summary>
    public class ReportLocalizer
    {
        /// <summary>
        /// 当前使用的本地化器
        /// </summary>
        public static ReportLocalizer Active { get; set; } = new ReportLocalizer();

        /// <summary>
        /// 本地化器的语言名称
        /// </summary>
        public virtual string Language
        {
            get { return "English"; }
        }
    }
}
