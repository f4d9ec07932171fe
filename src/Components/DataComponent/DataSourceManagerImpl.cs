/*
 * Keeps a paged, editable local copy of each table of a DataSet, using the table name as the
 * dataset id, and writes edits back to that DataSet on Save. The constructor registers one
 * metadata entry per table. LoadData must run next, because it creates the local table and
 * BindingSource that every per-dataset method dereferences. FetchRows copies server rows into the
 * local table and records each pair in FServerRows; later fetches use that map to skip loaded
 * rows, and Save uses it to find the server row to update or delete. Edits are reported through
 * DataStateChangeEvent, and each fetch raises QueryDataEvent and PaginationInfoEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ClassDefine;

namespace DataComponent
{
    /// <summary>
    /// 数据源管理：按数据集id（SJYID）管理数据集。
    /// 平台的数据服务不在此处，交给管理器的 DataSet 代替它（替身）：一个 DataTable 一个数据集，其 TableName 即数据集id。
    /// 管理器按页把这些行加载到自己的表里：每个数据集一个 DataTable 与其上的一个 BindingSource，终生不换。
    /// </summary>
    public class DataSourceManagerImpl
    {
        public delegate void PaginationInfoDelegate(object sender, PaginationInfoEventArgs e);

        public event EventHandler LoadDataCompleted;
        public event DataStateChangeDelegate DataStateChangeEvent;
        public event QueryDataDelegate QueryDataEvent;
        public event PaginationInfoDelegate PaginationInfoEvent;

        private DataSet FServer;
        private int FPageSize;
        private Dictionary<string, TTableMetaData> FMetaData = new Dictionary<string, TTableMetaData>();
        //已加载的行 --> 服务端（DataSet）的行
        private Dictionary<DataRow, DataRow> FServerRows = new Dictionary<DataRow, DataRow>();

        public DataSourceManagerImpl(DataSet server, int pageSize)
        {
            FServer = server;
            FPageSize = pageSize;
            foreach (DataTable table in server.Tables) FMetaData.Add(table.TableName, new TTableMetaData());
        }

        /// <summary>
        /// 加载每个数据集的第一页，完成后引发 LoadDataCompleted
        /// </summary>
        public void LoadData()
        {
            foreach (KeyValuePair<string, TTableMetaData> item in FMetaData)
            {
                // Clone copies the schema, including the primary key and auto-increment columns,
                // but none of the rows.
                DataTable table = FServer.Tables[item.Key].Clone();
                foreach (DataColumn column in table.Columns)
                {
                    //新行用负的临时编号，保存时由服务端分配
                    if (column.AutoIncrement) { column.AutoIncrementStep = -1; column.AutoIncrementSeed = -1; }
                }
                item.Value.DataSource = new BindingSource(table, null);
                RefreshData(item.Key);
            }
            if (LoadDataCompleted != null) LoadDataCompleted(this, EventArgs.Empty);
        }

        private string FCurrentSJYID = "";
        /// <summary>
        /// 当前数据集id，切换时引发 DATASOURCECHANGE
        /// </summary>
        public string CurrentSJYID
        {
            get { return FCurrentSJYID; }
            set
            {
                FCurrentSJYID = value;
                OnDataStateChange(value, "DATASOURCECHANGE");
            }
        }

        public List<string> GetSJYIDList()
        {
            return new List<string>(FMetaData.Keys);
        }

        public object GetTableMetaData(string sjyId)
        {
            TTableMetaData tmd;
            // An unknown id gives null instead of throwing, unlike the per-dataset methods below,
            // which index FMetaData directly.
            FMetaData.TryGetValue(sjyId, out tmd);
            return tmd;
        }

        public object GetDataSource(string sjyId)
        {
            TTableMetaData tmd = (TTableMetaData)GetTableMetaData(sjyId);
            return tmd == null ? null : tmd.DataSource;
        }

        public List<object> GetFieldInfoList(string sjyId)
        {
            List<object> fields = new List<object>();
            // A null id gives an empty list. So does an unknown name, because
            // DataTableCollection's string indexer returns null. Fields come from the server
            // table, not from the local copy.
            DataTable table = sjyId == null ? null : FServer.Tables[sjyId];
            if (table != null)
            {
                foreach (DataColumn column in table.Columns) fields.Add(new TFieldMetaData(column.ColumnName, column.DataType));
            }
            return fields;
        }

        #region 移动
        public void First(string sjyId) { FMetaData[sjyId].DataSource.MoveFirst(); }
        public void Previous(string sjyId) { FMetaData[sjyId].DataSource.MovePrevious(); }
        public void Next(string sjyId) { FMetaData[sjyId].DataSource.MoveNext(); }
        public void Last(string sjyId) { FMetaData[sjyId].DataSource.MoveLast(); }
        #endregion

        #region 编辑
        public void SetModify(string sjyId)
        {
            OnDataStateChange(sjyId, "MODIFY");
        }

        public void Append(string sjyId)
        {
            BindingSource bs = FMetaData[sjyId].DataSource;
            // EndEdit commits the pending row so that it counts as Added in the table. The
            // position is then found through IndexOf rather than assumed to be last.
            object row = bs.AddNew();
            bs.EndEdit();
            bs.Position = bs.IndexOf(row);
            OnDataStateChange(sjyId, "INSERT_AFTER");
        }

        public void Delete(string sjyId)
        {
            BindingSource bs = FMetaData[sjyId].DataSource;
            // RemoveCurrent marks a loaded row Deleted so that Save can delete its server row. A
            // row added since the last save is dropped at once and never reaches the server.
            if (bs.Current != null) bs.RemoveCurrent();
            OnDataStateChange(sjyId, "DELETE_AFTER");
        }

        /// <summary>
        /// 把新增、修改、删除的行写回服务端并接受
        /// </summary>
        /// <param name="endEdit">先结束当前行的编辑</param>
        public void Save(string sjyId, bool endEdit)
        {
            BindingSource bs = FMetaData[sjyId].DataSource;
            if (endEdit) bs.EndEdit();
            DataTable table = (DataTable)bs.DataSource;
            DataTable server = FServer.Tables[sjyId];
            foreach (DataRow row in table.Rows)
            {
                switch (row.RowState)
                {
                    case DataRowState.Added:
                        DataRow serverRow = server.NewRow();
                        foreach (DataColumn column in table.Columns)
                        {
                            // Auto-increment columns are left for the server table to number, and
                            // that id is then copied over the temporary negative one. Example:
                            // with 25 orders on the server, the first new local order, -1, becomes
                            // 26.
                            if (!column.AutoIncrement) serverRow[column.ColumnName] = row[column];
                        }
                        server.Rows.Add(serverRow);
                        foreach (DataColumn column in table.Columns)
                        {
                            if (column.AutoIncrement) row[column] = serverRow[column.ColumnName];
                        }
                        FServerRows.Add(row, serverRow);
                        break;
                    case DataRowState.Modified:
                        // The whole ItemArray, key included, overwrites the server row found
                        // through FServerRows.
                        FServerRows[row].ItemArray = row.ItemArray;
                        break;
                    case DataRowState.Deleted:
                        FServerRows[row].Delete();
                        FServerRows.Remove(row);
                        break;
                }
            }
            // Both AcceptChanges calls are needed. The server's call removes deleted rows, and the
            // local call makes every row Unchanged, so the next Save does not write the same rows
            // again.
            server.AcceptChanges();
            table.AcceptChanges();
            OnDataStateChange(sjyId, "READONLY");
        }

        public void SaveAll()
        {
            foreach (string sjyId in FMetaData.Keys) Save(sjyId, true);
        }

        public void Cancel(string sjyId)
        {
            BindingSource bs = FMetaData[sjyId].DataSource;
            // CancelEdit drops an uncommitted new row. RejectChanges then removes Added rows and
            // restores Modified and Deleted rows to their last accepted values.
            bs.CancelEdit();
            ((DataTable)bs.DataSource).RejectChanges();
            OnDataStateChange(sjyId, "READONLY");
        }
        #endregion

        #region 查询与分页
        /// <summary>
        /// 从服务端重新加载第一页
        /// </summary>
        public void RefreshData(string sjyId)
        {
            TTableMetaData tmd = FMetaData[sjyId];
            DataTable table = (DataTable)tmd.DataSource.DataSource;
            // The map entries of the rows about to be cleared are removed first; otherwise
            // FetchRows would treat those server rows as still loaded and skip them.
            foreach (DataRow row in table.Rows) FServerRows.Remove(row);
            table.Clear();
            tmd.PageIndex = 0;
            NextPage(sjyId);
        }

        /// <summary>
        /// 在已加载的行之后加载下一页
        /// </summary>
        public void NextPage(string sjyId)
        {
            FMetaData[sjyId].PageIndex++;
            FetchRows(sjyId, FPageSize);
        }

        /// <summary>
        /// 加载其余所有行
        /// </summary>
        public void AllPage(string sjyId)
        {
            FMetaData[sjyId].PageIndex = Int32.MaxValue;   //加载后落到最后一页
            FetchRows(sjyId, Int32.MaxValue);
        }

        /// <summary>
        /// 是否分页（行数多于一页），及已加载到的页
        /// </summary>
        public bool GetPaginationInfo(string sjyId, out int pageIndex)
        {
            pageIndex = FMetaData[sjyId].PageIndex;
            // With page size 10, 25 orders give true and pageIndex 1 after LoadData, while a table
            // of exactly 10 rows gives false.
            return FServer.Tables[sjyId].Rows.Count > FPageSize;
        }

        //从服务端加载尚未加载的行，至多 count 行
        private void FetchRows(string sjyId, int count)
        {
            TTableMetaData tmd = FMetaData[sjyId];
            DataTable table = (DataTable)tmd.DataSource.DataSource;
            DataTable server = FServer.Tables[sjyId];
            foreach (DataRow row in server.Rows)
            {
                if (count == 0) break;
                // Skipping rows that are already mapped makes each call continue after the rows
                // loaded so far. AllPage's Int32.MaxValue count ends the loop only when the server
                // rows run out.
                if (FServerRows.ContainsValue(row)) continue;
                // Passing true to LoadDataRow leaves the row Unchanged. On a table with a primary
                // key, a row already present with the same key is updated instead of added.
                FServerRows.Add(table.LoadDataRow(row.ItemArray, true), row);
                count--;
            }
            // This is ceiling division: 25 rows at page size 10 give (25+9)/10 = 3, and an empty
            // table still counts as 1 page.
            tmd.TotalPages = Math.Max(1, (server.Rows.Count + FPageSize - 1) / FPageSize);
            // Clamping keeps PageIndex within 1..TotalPages, so NextPage past the end, or
            // AllPage's Int32.MaxValue, lands on the last page.
            if (tmd.PageIndex > tmd.TotalPages) tmd.PageIndex = tmd.TotalPages;
            if (QueryDataEvent != null) QueryDataEvent(this, new QueryDataEventArgs(sjyId));
            if (PaginationInfoEvent != null) PaginationInfoEvent(this, new PaginationInfoEventArgs(sjyId));
        }
        #endregion

        private void OnDataStateChange(string sjyId, string dataState)
        {
            if (DataStateChangeEvent != null) DataStateChangeEvent(this, new DataStateChangeEventArgs(sjyId, dataState));
        }
    }
}
