/*
 * Provides a read-only DataGridView whose columns are declared by field name and whose rows come
 * from a DataTable held in DataSourceImpl. DataGridProvider.BuildColumn turns a list of column
 * definitions into StarDataGridColumn instances, and the StarDataGridColumnCollection wrapper lets
 * callers reach them by field name or index. Each column carries SortOrder and SortIndex; when a
 * data source is assigned, or RefreshColumns(true) is called, ApplySort joins the sorted columns
 * into the table's DefaultView.Sort string, so ordering is done by the DataView rather than by the
 * grid.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid;
using MiveRel.Core;

namespace MiveRel.Controls
{
    /// <summary>
    /// 只读数据表格：列按字段名定义，数据来自 DataSourceImpl，可按列排序
    /// </summary>
    public class StarDataGrid : DataGridView
    {
        DataSourceImpl dataSource;

        public StarDataGrid()
        {
            // Only columns added through InsertTextColumn appear; otherwise binding would also
            // create a column for every field of the table.
            AutoGenerateColumns = false;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            BackgroundColor = Color.White;
            // Wraps the live base collection, so columns inserted later are reachable through this
            // wrapper.
            Columns = new StarDataGridColumnCollection(base.Columns);
        }

        /// <summary>列（按字段名或序号）</summary>
        public new StarDataGridColumnCollection Columns { get; private set; }

        /// <summary>数据源</summary>
        public new DataSourceImpl DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                // Sorting happens before binding so the grid reads the table's DefaultView already
                // ordered; assigning null skips sorting and unbinds the grid.
                if (value != null) ApplySort();
                base.DataSource = value == null ? null : value.Table;
            }
        }

        /// <summary>
        /// 在最前面插入文本列
        /// </summary>
        public void InsertTextColumn(string FieldName, string Caption, int Width)
        {
            StarDataGridColumn col = new StarDataGridColumn();
            col.Name = FieldName;
            col.DataPropertyName = FieldName;
            col.HeaderText = Caption;
            col.Width = Width;
            // Each new column goes first; BuildColumn walks its list backwards so the final order
            // matches the list.
            base.Columns.Insert(0, col);
        }

        /// <summary>
        /// 刷新列显示；ReSort 为 true 时按列的 SortIndex/SortOrder 重新排序
        /// </summary>
        public void RefreshColumns(bool ReSort)
        {
            if (ReSort && dataSource != null) ApplySort();
            Invalidate();
        }

        /// <summary>
        /// 把列的排序设置写到数据视图
        /// </summary>
        void ApplySort()
        {
            DataTable table = dataSource.Table;
            // Only columns whose SortOrder is not None and whose field exists in the table take
            // part; columns with SortIndex still -1 sort after indexed ones, and OrderBy is
            // stable, so ties keep column order.
            IEnumerable<string> sort = base.Columns.OfType<StarDataGridColumn>()
                .Where(c => c.Sorted && table.Columns.Contains(c.DataPropertyName))
                .OrderBy(c => c.SortIndex < 0 ? int.MaxValue : c.SortIndex)
                .Select(c => string.Format("[{0}] {1}", c.DataPropertyName, c.SortOrder == ColumnSortOrder.Descending ? "DESC" : "ASC"));
            // Example: Name with SortIndex 1 Ascending and Date with SortIndex 0 Descending give
            // "[Date] DESC,[Name] ASC"; no sorted columns give an empty string, which clears the
            // view's sort.
            table.DefaultView.Sort = string.Join(",", sort);
        }
    }

    /// <summary>
    /// 表格列集合
    /// </summary>
    public class StarDataGridColumnCollection
    {
        readonly DataGridViewColumnCollection columns;

        internal StarDataGridColumnCollection(DataGridViewColumnCollection Columns)
        {
            columns = Columns;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the named column is not a StarDataGridColumn.
        /// </summary>
        public StarDataGridColumn this[string FieldName] { get { return (StarDataGridColumn)columns[FieldName]; } }

        public StarDataGridColumn this[int Index] { get { return (StarDataGridColumn)columns[Index]; } }
    }

    /// <summary>
    /// 表格文本列
    /// </summary>
    public class StarDataGridColumn : DataGridViewTextBoxColumn
    {
        ColumnSortOrder sortOrder;

        public StarDataGridColumn()
        {
            // -1 means no explicit order; ApplySort places such columns after those that have a
            // SortIndex.
            SortIndex = -1;
        }

        /// <summary>
        /// Set only through SortOrder, so it is true exactly when the order is Ascending or
        /// Descending.
        /// </summary>
        internal bool Sorted { get; private set; }

        /// <summary>排序方向</summary>
        public ColumnSortOrder SortOrder
        {
            get { return sortOrder; }
            set
            {
                sortOrder = value;
                Sorted = value != ColumnSortOrder.None;
            }
        }

        /// <summary>多列排序时的次序</summary>
        public int SortIndex { get; set; }

        /// <summary>排序依据（总是按值排序）</summary>
        public new ColumnSortMode SortMode { get; set; }

        /// <summary>标题</summary>
        public string Caption { set { HeaderText = value; } }

        /// <summary>
        /// 按内容调整列宽
        /// </summary>
        public void BestFit()
        {
            // Does nothing until the column belongs to a grid; AllCells measures every cell
            // including the header.
            if (DataGridView != null) DataGridView.AutoResizeColumn(Index, DataGridViewAutoSizeColumnMode.AllCells);
        }
    }

    /// <summary>
    /// 表格列定义
    /// </summary>
    public static class DataGridProvider
    {
        /// <summary>
        /// 按定义依次生成表格列
        /// </summary>
        public static void BuildColumn(List<Columns> Cols, StarDataGrid Grid)
        {
            // Walks backwards because InsertTextColumn inserts at position 0, so the first
            // definition ends up as the first column.
            for (int i = Cols.Count - 1; i >= 0; i--)
            {
                Grid.InsertTextColumn(Cols[i].FieldName, Cols[i].Caption, Cols[i].Width);
                // Visibility is set after insertion, through the field-name lookup on the wrapper
                // collection.
                Grid.Columns[Cols[i].FieldName].Visible = Cols[i].Visible;
            }
        }

        /// <summary>
        /// 一列的定义
        /// </summary>
        public class Columns
        {
            public Columns(string Caption, string FieldName, int Width, bool Visible = true)
            {
                this.Caption = Caption;
                this.FieldName = FieldName;
                this.Width = Width;
                this.Visible = Visible;
            }

            public string Caption { get; private set; }
            public string FieldName { get; private set; }
            public int Width { get; private set; }
            public bool Visible { get; private set; }
        }
    }

    /// <summary>
    /// 表格数据源：包装一张 DataTable
    /// </summary>
    public class DataSourceImpl
    {
        /// <summary>
        /// User：取数的用户（表格只读显示，不再向服务器取数）
        /// </summary>
        public DataSourceImpl(UserInfo User, DataTable Table)
        {
            // Keeps only the table; the grid binds to it through StarDataGrid.DataSource.
            this.Table = Table;
        }

        internal DataTable Table { get; private set; }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void ClearData()
        {
            // Empties the same table the grid is bound to, so a bound grid shows no rows without
            // rebinding.
            Table.Rows.Clear();
        }
    }
}
