using System;
using System.Data;
using System.Windows.Forms;
using DataComponent;
using DevExpress.XtraBars;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolBar.Tests
{
    /// <summary>
    /// 宿主：窗体上的 Bar，数据源管理器（DataSet 代替数据服务，每页 10 行），工具条
    /// </summary>
    public class Host
    {
        public DataSet Server = new DataSet();
        public DataSourceManagerImpl Dsm;
        public MelleFen.ToolBar ToolBar = new MelleFen.ToolBar();
        public Bar Bar = new Bar { Manager = new BarManager() };

        //报表、统计、作业关联（zjdy=1）与子表录入（zjdy=0，录入后重查主表）
        public const string Menus =
            "<CustomMenus><App>" +
            "<Report><Menu name=\"mnuReport\" caption=\"报表\"><Item name=\"rptOrder\" caption=\"订单报表\" zyid=\"ZY01\"/></Menu></Report>" +
            "<Count><Item name=\"cntItems\" caption=\"明细统计\" sjyId=\"OrderItems\"/></Count>" +
            "<Sum><Item name=\"sumJob\" caption=\"作业关联\" zjdy=\"1\" sjyId=\"OrderItems\"/>" +
            "<Item name=\"sumEntry\" caption=\"明细录入\" zjdy=\"0\" mxSjy=\"OrderItems\" cqsj=\"1\"/></Sum>" +
            "</App></CustomMenus>";

        public Host(int orders = 25, bool share = false, Action<MelleFen.ToolBar> setup = null)
        {
            DataTable table = Server.Tables.Add("Orders");
            table.Columns.Add("OrderID", typeof(int)).AutoIncrement = true;
            table.Columns[0].AutoIncrementSeed = 1;
            table.PrimaryKey = new[] { table.Columns[0] };
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Amount", typeof(decimal));
            for (int i = 1; i <= orders; i++) table.Rows.Add(null, "客户" + i, i * 10m);
            DataTable items = Server.Tables.Add("OrderItems");
            items.Columns.Add("ItemID", typeof(int)).AutoIncrement = true;
            items.Columns[0].AutoIncrementSeed = 1;
            items.Columns.Add("OrderID", typeof(int));
            items.Columns.Add("Product", typeof(string));
            for (int i = 1; i <= orders; i++) { items.Rows.Add(null, i, "甲"); items.Rows.Add(null, i, "乙"); }
            Server.AcceptChanges();

            Dsm = new DataSourceManagerImpl(Server, 10);
            ToolBar.DataSourceID = "Orders";
            ToolBar.CustomMenus = Menus;
            if (share) ToolBar.IsShareToolBar = "是";
            if (setup != null) setup(ToolBar);
            ToolBar.CreateBarItem(Bar);
            ToolBar.DataSource = Dsm;
            Dsm.LoadData();
        }

        public BindingSource Orders { get { return (BindingSource)Dsm.GetDataSource("Orders"); } }
        public BindingSource Items { get { return (BindingSource)Dsm.GetDataSource("OrderItems"); } }

        //下拉菜单里的条目也找
        public ToolStripItem Item(string name) { return Find(Bar.Items, name); }

        private static ToolStripItem Find(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Name == name) return item;
                ToolStripDropDownItem menu = item as ToolStripDropDownItem;
                ToolStripItem found = menu == null ? null : Find(menu.DropDownItems, name);
                if (found != null) return found;
            }
            return null;
        }

        public void Click(string name) { Item(name).PerformClick(); }

        //"当前记录:" 的标签没有名称
        public string Record { get { return Bar.Items[3].Text; } }
    }
}
