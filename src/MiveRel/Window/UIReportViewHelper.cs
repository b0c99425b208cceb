// 替身: 报表预览. 原框架的报表引擎(MiveRel.Sys.Plugins.ReportEngine, 基于 DevExpress XtraReports)没有重建,
// 这里只告诉用户服务端要求预览的报表编号.
namespace MiveRel.Window
{
    /// <summary>
    /// 报表预览
    /// </summary>
    public static class UIReportViewHelper
    {
        /// <summary>
        /// 预览服务端指定的报表
        /// </summary>
        public static void ShowPreview(string reportId)
        {
            MessageDialog.ShowMessage("报表预览: {0}\n本客户端未包含报表引擎, 无法显示报表内容。", reportId);
        }
    }
}
