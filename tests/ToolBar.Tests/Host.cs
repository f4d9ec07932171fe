/*
 * Builds the test fixture: a server DataSet from DemoForm.CreateServer, a DataSourceManagerImpl
 * serving it in pages of 10 rows, and a ToolBar wired to both, with helpers that find and click
 * bar items by name. The assembly attribute makes the tests run one at a time.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DataComponent;
using DevExpress.XtraBars;
using ToolBarDemo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolBar.Tests
{
    /// <summary>
    /// 宿主：窗体上的 Bar，数据源管理器（示例的 DataSet 代替数据服务，每页 10 行），工具条与示例的自定义菜单
    /// </summary>
    public class Host
    {
        public DataSet Server;
        public DataSourceManagerImpl Dsm;
        public MelleFen.ToolBar ToolBar = new MelleFen.ToolBar();
        public Bar Bar = new Bar { Manager = new BarManager() };

        /// <summary>
        /// Source ID, menus, share flag and setup are applied before CreateBarItem, so the items
        /// are built with them; the manager is attached afterwards and LoadData fills the first
        /// page.
        /// </summary>
        public Host(int orders = 25, bool share = false, Action<MelleFen.ToolBar> setup = null)
        {
            Server = DemoForm.CreateServer(orders);
            Dsm = new DataSourceManagerImpl(Server, 10);
            ToolBar.DataSourceID = "Orders";
            ToolBar.CustomMenus = DemoForm.Menus;
            if (share) ToolBar.IsShareToolBar = "是";
            if (setup != null) setup(ToolBar);
            ToolBar.CreateBarItem(Bar);
            ToolBar.DataSource = Dsm;
            Dsm.LoadData();
        }

        /// <summary>
        /// Each source is a BindingSource handed out by the manager under its ID; Position and
        /// Count below are read from it.
        /// </summary>
        public BindingSource Orders { get { return (BindingSource)Dsm.GetDataSource("Orders"); } }
        public BindingSource Items { get { return (BindingSource)Dsm.GetDataSource("OrderItems"); } }

        //下拉菜单里的条目也找
        public ToolStripItem Item(string name) { return Find(Bar.Items, name); }

        /// <summary>
        /// Depth-first search through the bar and every drop-down, returning the first item with
        /// that name or null.
        /// </summary>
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

        /// <summary>
        /// A name matching no item yields null here, so the click throws instead of doing nothing.
        /// </summary>
        public void Click(string name) { Item(name).PerformClick(); }

        //"当前记录:" 的标签没有名称
        public string Record { get { return Bar.Items[3].Text; } }
    }
}
