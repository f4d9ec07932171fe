using System.Collections.Generic;
using System.ComponentModel;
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
        private Button btnSave = new Button();

        public TableDataIn()
        {
            grid.Dock = DockStyle.Fill;
            btnSave.Text = "保存";
            btnSave.Dock = DockStyle.Bottom;
            btnSave.Click += (sender, e) => ((DataSourceManagerImpl)DataSource).Save(SelectorModeSjy, true);
            Controls.Add(grid);
            Controls.Add(btnSave);
        }

        public void Initialize(string param)
        {
            DataSourceManagerImpl dsm = (DataSourceManagerImpl)DataSource;
            dsm.AllPage(SelectorModeSjy);
            DataTable table = (DataTable)((BindingSource)dsm.GetDataSource(SelectorModeSjy)).DataSource;
            DataRowView master = (DataRowView)((BindingSource)dsm.GetDataSource(DataSourceID)).Current;
            //明细也有的字段组成过滤条件
            List<string> fields = new List<string>();
            string filter = "";
            string condition = (QueryCondition ?? "").Replace("<FilterStr>", "").Replace("</FilterStr>", "");
            foreach (string pair in condition.Split(';'))
            {
                int index = pair.IndexOf('=');
                if (index < 0 || !table.Columns.Contains(pair.Substring(0, index))) continue;
                fields.Add(pair.Substring(0, index));
                filter += (filter == "" ? "" : " AND ") + pair;
            }
            //自己的视图：过滤不影响管理器的数据集
            BindingSource detail = new BindingSource(new DataView(table), null);
            detail.Filter = filter;
            //新增的行取主表当前行的这些字段值，使其属于主表当前行
            detail.ListChanged += (sender, e) =>
            {
                if (e.ListChangedType != ListChangedType.ItemAdded) return;
                DataRowView row = (DataRowView)detail[e.NewIndex];
                if (row.IsNew) foreach (string field in fields) row[field] = master[field];
            };
            grid.DataSource = detail;
        }
    }
}
