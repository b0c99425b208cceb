// Stand-in for DevExpress (替身): 表格列的排序枚举. 依调用方自行编写, 并非取自 DevExpress.
namespace DevExpress.Data
{
    /// <summary>
    /// 列的排序方向
    /// </summary>
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// 列按什么排序
    /// </summary>
    public enum ColumnSortMode
    {
        Default,
        Value
    }
}
