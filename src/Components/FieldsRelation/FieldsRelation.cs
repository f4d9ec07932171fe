/*
 * Turns the current row of one manager dataset into a "name=value;" string, formatting each value
 * with TFieldMetaData.ToFilterValue. The BindingSource is read at call time, so the result follows
 * the current position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ClassDefine;
using DataComponent;

namespace FieldsRelation
{
    /// <summary>
    /// 字段关联：由工具条数据集的当前行生成自定义菜单交给宿主的参数 "字段=值;"
    /// </summary>
    public class FieldsRelation
    {
        private DataSourceManagerImpl dsm;
        private string dataSourceId;

        public FieldsRelation(DataSourceManagerImpl dsm, string dataSourceId)
        {
            this.dsm = dsm;
            this.dataSourceId = dataSourceId;
        }

        /// <summary>
        /// 资源（报表）的参数：当前行的所有字段
        /// </summary>
        public string getResourceParams(string zyid)
        {
            // Example: Orders positioned on order 3 gives "OrderID=3;Customer='客户3';Amount=300;".
            return getParams(null);
        }

        /// <summary>
        /// 数据集的参数：目标数据集也有的字段
        /// </summary>
        public string getSjyParams(string sjyId)
        {
            List<string> names = new List<string>();
            // Against Orders, the target OrderItems keeps only OrderID, giving "OrderID=3;". An
            // unknown or null target yields no names and so an empty string, unlike the null list,
            // which keeps every field.
            foreach (TFieldMetaData field in dsm.GetFieldInfoList(sjyId)) names.Add(field.Name);
            return getParams(names);
        }

        private string getParams(List<string> names)
        {
            string paramStr = "";
            BindingSource ds = (BindingSource)dsm.GetDataSource(dataSourceId);
            DataRowView current = ds == null ? null : (DataRowView)ds.Current;
            if (current == null) return paramStr;
            foreach (TFieldMetaData field in dsm.GetFieldInfoList(dataSourceId))
            {
                if (names != null && !names.Contains(field.Name)) continue;
                paramStr += field.Name + "=" + field.ToFilterValue(current[field.Name].ToString()) + ";";
            }
            return paramStr;
        }
    }
}
