/*
 * A user control that edits, in its own filtered grid, the detail rows belonging to the master
 * dataset's current row. Initialize must run before the buttons are used. It loads every detail
 * row into the manager, takes the master row, builds the filter from QueryCondition and creates a
 * separate view over the manager's table. Rows edited here therefore live in the manager's table,
 * and Save writes them to the server like any other edit.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DataComponent;

namespace TableDataInComponent
{
    /// <summary>
    /// 表数据录入：子表录入时，在管理器自己的明细表里编辑主表当前行的明细
    /// </summary>
    public class TableDataIn : UserControl
    {
        public string DataSourceID { get; set; }
        public bool IsDateBrowse { get; set; }
        /// <summary>录入模式（6：子表录入）</summary>
        public string EntryModeType { get; set; }
        /// <summary>明细数据集</summary>
        public string SelectorModeSjy { get; set; }
        public object DataSource { get; set; }
        public string ServerIP { get; set; }
        public string ServiceID { get; set; }
        public string XTID { get; set; }
        public string ServerPort { get; set; }
        /// <summary>查询条件："&lt;FilterStr&gt;字段=值;…&lt;/FilterStr&gt;"</summary>
        public string QueryCondition { get; set; }

        private DataGridView grid = new DataGridView();
        private ToolStrip bar = new ToolStrip();
        private BindingSource detail;
        private DataRowView master;
        private List<string> fields = new List<string>();

        public TableDataIn()
        {
            grid.Dock = DockStyle.Fill;
            //Mono 的表格在新行里录入会出错：由"添加"新增行
            grid.AllowUserToAddRows = false;
            bar.Dock = DockStyle.Top;
            bar.Items.Add("添加", null, (sender, e) => AddRow());
            bar.Items.Add("保存", null, (sender, e) =>
            {
                grid.EndEdit();
                detail.EndEdit();
                ((DataSourceManagerImpl)DataSource).Save(SelectorModeSjy, true);
            });
            Controls.Add(grid);
            Controls.Add(bar);
        }

        //新增的行取主表当前行的这些字段值，使其属于主表当前行
        private void AddRow()
        {
            DataRowView row = (DataRowView)detail.AddNew();
            // Copying the filter fields from the master row keeps the new row inside the filtered
            // view. With OrderID=3 as the filter, a new item gets OrderID 3 and stays visible.
            foreach (string field in fields) row[field] = master[field];
            row.EndEdit();
            detail.ResetBindings(false);
            detail.Position = detail.IndexOf(row);
        }

        public void Initialize(string param)
        {
            DataSourceManagerImpl dsm = (DataSourceManagerImpl)DataSource;
            // All pages are loaded so that the filter sees every detail row, not just the first
            // page.
            dsm.AllPage(SelectorModeSjy);
            DataTable table = (DataTable)((BindingSource)dsm.GetDataSource(SelectorModeSjy)).DataSource;
            master = (DataRowView)((BindingSource)dsm.GetDataSource(DataSourceID)).Current;
            //明细也有的字段组成过滤条件
            string filter = "";
            string condition = (QueryCondition ?? "").Replace("<FilterStr>", "").Replace("</FilterStr>", "");
            // Example: "<FilterStr>OrderID=3;</FilterStr>" gives the filter "OrderID=3" and the
            // field list [OrderID]. The trailing empty piece has no '=' and is skipped, as is any
            // field the detail table lacks.
            foreach (string pair in condition.Split(';'))
            {
                int index = pair.IndexOf('=');
                if (index < 0 || !table.Columns.Contains(pair.Substring(0, index))) continue;
                fields.Add(pair.Substring(0, index));
                filter += (filter == "" ? "" : " AND ") + pair;
            }
            //自己的视图：过滤不影响管理器的数据集
            detail = new BindingSource(new DataView(table), null);
            detail.Filter = filter;
            grid.DataSource = detail;
        }
    }
}
