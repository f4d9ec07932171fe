/*
 * Plain data types shared by the components: the paging state DataSourceManagerImpl keeps for each
 * dataset, the field descriptions it builds from table columns, and the event-argument types its
 * events carry. TFieldMetaData.ToFilterValue formats every value in the parameter strings
 * FieldsRelation builds.
 */
using System;
using System.Windows.Forms;

namespace ClassDefine
{
    /// <summary>
    /// 数据集的元数据
    /// </summary>
    public class TTableMetaData
    {
        /// <summary>数据集（加载前为空）</summary>
        public BindingSource DataSource;
        /// <summary>已加载到的页</summary>
        public int PageIndex;
        /// <summary>总页数</summary>
        public int TotalPages;
    }

    /// <summary>
    /// 字段的元数据
    /// </summary>
    public class TFieldMetaData
    {
        public TFieldMetaData(string name, Type dataType)
        {
            Name = name;
            DataType = dataType;
        }

        public string Name;
        public Type DataType;

        /// <summary>
        /// 值在 DataView 过滤条件中的写法：文本加引号，数字照写
        /// </summary>
        public string ToFilterValue(string value)
        {
            TypeCode code = Type.GetTypeCode(DataType);
            // TypeCode SByte through Decimal covers the integer, floating-point and decimal types,
            // so Char, Boolean, DateTime and String are quoted. An empty value is quoted even for
            // a number: Amount 300 gives 300, Amount "" gives '', and text a'b gives 'a''b'.
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal && value != "") return value;
            return "'" + value.Replace("'", "''") + "'";
        }
    }

    public delegate void DataStateChangeDelegate(object sender, DataStateChangeEventArgs e);

    public class DataStateChangeEventArgs : EventArgs
    {
        public DataStateChangeEventArgs(string dataSourceName, string dataState)
        {
            DataSourceName = dataSourceName;
            DataState = dataState;
        }
        public string DataSourceName;
        /// <summary>
        /// DataState is one of the manager's fixed strings: DATASOURCECHANGE, MODIFY, INSERT_AFTER,
        /// DELETE_AFTER or READONLY.
        /// </summary>
        public string DataState;
    }

    public delegate void QueryDataDelegate(object sender, QueryDataEventArgs e);

    public class QueryDataEventArgs : EventArgs
    {
        public QueryDataEventArgs(string dataSourceName) { DataSourceName = dataSourceName; }
        public string DataSourceName;
    }

    public class PaginationInfoEventArgs : EventArgs
    {
        public PaginationInfoEventArgs(string sjyId) { this.sjyId = sjyId; }
        public string sjyId;
    }

    /// <summary>数据集权限</summary>
    public enum DataSourcePurview { YES, NO }

    /// <summary>数据行权限</summary>
    public enum DataSourceRowPurview { YES, NO }
}
