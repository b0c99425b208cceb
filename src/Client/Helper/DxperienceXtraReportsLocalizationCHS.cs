/*
 * Report localizer whose language name is Simplified Chinese; every other string comes from the
 * base ReportLocalizer unchanged.
 */
using DevExpress.XtraReports.Localization;

namespace MiveRel.Client
{
    /// <summary>
    /// 报表界面的简体中文本地化器
    /// </summary>
    public class DxperienceXtraReportsLocalizationCHS : ReportLocalizer
    {
        /// <summary>
        /// 语言名称
        /// </summary>
        public override string Language
        {
            get { return "简体中文"; }
        }
    }
}
