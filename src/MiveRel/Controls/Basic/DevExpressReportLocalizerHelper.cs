/*
 * Makes the client's Simplified Chinese localizer the active DevExpress report localizer,
 * replacing whichever one was active before.
 */
using DevExpress.XtraReports.Localization;
using MiveRel.Client;

namespace MiveRel.Controls
{
    /// <summary>
    /// DevExpress 报表的本地化
    /// </summary>
    public static class DevExpressReportLocalizerHelper
    {
        /// <summary>
        /// 装上客户端的中文报表本地化器
        /// </summary>
        public static void Initialize()
        {
            ReportLocalizer.Active = new DxperienceXtraReportsLocalizationCHS();
        }
    }
}
