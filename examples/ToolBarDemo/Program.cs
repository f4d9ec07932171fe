// 示例宿主：平台的窗体不在此处，这个小程序做宿主的事：把工具条放上 Bar，绑定数据源管理器。
// 其中的 DataSet 是替身，代替平台的数据服务。
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DataComponent;
using DevExpress.XtraBars;

namespace ToolBarDemo
{
    /// <summary>
    /// Puts the toolbar on a Bar over a DataSourceManagerImpl and shows the Orders and OrderItems
    /// datasets in two grids. The argument share turns on the shared-toolbar mode, in which the
    /// grid that has focus becomes the manager's current dataset.
    /// </summary>
    public class DemoForm : Form
    {
        /// <summary>
        /// The sjyId and mxSjy attributes name OrderItems, a table CreateServer defines, so they
        /// resolve to a dataset of the same manager. OrderID is the only column Orders and
        /// OrderItems share.
        /// </summary>
        public const string Menus =
            "<CustomMenus><App>" +
            "<Report><Menu name=\"mnuReport\" caption=\"报表\"><Item name=\"rptOrder\" caption=\"订单报表\" zyid=\"ZY01\"/></Menu></Report>" +
            "<Count><Item name=\"cntItems\" caption=\"明细统计\" sjyId=\"OrderItems\"/></Count>" +
            "<Sum><Item name=\"sumJob\" caption=\"作业关联\" zjdy=\"1\" sjyId=\"OrderItems\"/>" +
            "<Item name=\"sumEntry\" caption=\"明细录入\" zjdy=\"0\" mxSjy=\"OrderItems\" cqsj=\"1\"/></Sum>" +
            "</App></CustomMenus>";

        public DataSet Server = CreateServer(25);
        public DataSourceManagerImpl Dsm;
        public MelleFen.ToolBar ToolBar = new MelleFen.ToolBar();
        public Bar Bar = new Bar { Manager = new BarManager(), Dock = DockStyle.Top };
        public Label Status = new Label { Dock = DockStyle.Bottom };

        public DemoForm(bool share)
        {
            Text = "ToolBar 示例";
            Size = new Size(1000, 600);
            // With page size 10 and the 25 orders and 50 items built below, LoadData first loads
            // rows 1–10 of each table; for OrderItems those are the items of orders 1–5.
            Dsm = new DataSourceManagerImpl(Server, 10);

            ToolBar.DataSourceID = "Orders";
            ToolBar.IsShowExcelImportMenu = "是";
            ToolBar.showexout = "是";
            ToolBar.CustomMenus = Menus;
            ToolBar.ServerIp = "127.0.0.1";
            ToolBar.ServerId = "1";
            ToolBar.Port = "8080";
            ToolBar.XTID = "1";
            if (share) ToolBar.IsShareToolBar = "是";
            ToolBar.BarItemClick += (sender, e) =>
                Status.Text = ((ItemClickEventArgs)e).Item.Caption + ": " + ToolBar.GetEventParameter();
            ToolBar.CreateBarItem(Bar);
            ToolBar.DataSource = Dsm;
            // This must run before Grid: GetDataSource returns null until LoadData has created
            // each dataset's BindingSource, and without it the grids would bind to nothing.
            Dsm.LoadData();

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(Grid("Orders", share));
            split.Panel2.Controls.Add(Grid("OrderItems", share));
            // The Fill container is added before Bar and Status because WinForms docks the
            // last-added controls first, so the split takes only the space those two leave.
            Controls.Add(split);
            Controls.Add(Bar);
            Controls.Add(Status);
        }

        /// <summary>
        /// 代替数据服务的 DataSet：订单与其明细
        /// </summary>
        public static DataSet CreateServer(int orderCount)
        {
            DataSet server = new DataSet();
            DataTable orders = server.Tables.Add("Orders");
            orders.Columns.Add("OrderID", typeof(int)).AutoIncrement = true;
            orders.Columns[0].AutoIncrementSeed = 1;
            orders.PrimaryKey = new[] { orders.Columns[0] };
            orders.Columns.Add("Customer", typeof(string));
            orders.Columns.Add("Amount", typeof(decimal));
            DataTable items = server.Tables.Add("OrderItems");
            items.Columns.Add("ItemID", typeof(int)).AutoIncrement = true;
            items.Columns[0].AutoIncrementSeed = 1;
            items.Columns.Add("OrderID", typeof(int));
            items.Columns.Add("Product", typeof(string));
            items.Columns.Add("Quantity", typeof(int));
            // With orderCount 25, this gives OrderIDs 1–25 with Amount 100–2500 and 50 OrderItems,
            // two per order, with ItemIDs 1–50. OrderItems has no primary key.
            for (int i = 1; i <= orderCount; i++)
            {
                orders.Rows.Add(null, "客户" + i, i * 100m);
                items.Rows.Add(null, i, "产品A", i);
                items.Rows.Add(null, i, "产品B", 1);
            }
            server.AcceptChanges();
            return server;
        }

        private DataGridView Grid(string sjyId, bool share)
        {
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill, DataSource = Dsm.GetDataSource(sjyId) };
            //共享工具条：得到焦点的表格即当前数据集
            if (share) grid.Enter += (sender, e) => Dsm.CurrentSJYID = sjyId;
            return grid;
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new DemoForm(Array.IndexOf(args, "share") >= 0));
        }
    }
}
