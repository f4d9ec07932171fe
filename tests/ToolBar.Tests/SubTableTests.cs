/*
 * Tests the sumEntry custom menu, which opens a modal TableDataIn dialog; a WinForms timer fills
 * and closes the dialog while the modal loop runs, so the click returns and the test can check the
 * results.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TableDataInComponent;
using Xunit;

namespace ToolBar.Tests
{
    public class SubTableTests
    {
        //对话框打开后由计时器操作并关闭它
        private static void WhenDialogOpens(System.Action<Form> act)
        {
            // A WinForms timer ticks on the UI thread, so it runs inside the dialog's message
            // loop; it checks every 100 ms, takes the most recently opened form, and stops at the
            // first visible one so act runs once.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (dialog == null || !dialog.Visible) return;
                timer.Stop();
                act(dialog);
                dialog.Close();
            };
            timer.Start();
        }

        //工具条只在宿主订阅了 BarItemClick 时处理自定义菜单
        private static Host HostWithServer()
        {
            // Non-empty server settings let the menu open the entry dialog.
            Host host = new Host(setup: t => { t.ServerIp = "127.0.0.1"; t.ServerId = "1"; t.Port = "8080"; t.XTID = "1"; });
            host.ToolBar.BarItemClick += delegate { };
            return host;
        }

        [Fact]
        public void TheDialogShowsTheOrdersItemsAndSavesANewOneWithItsID()
        {
            Host host = HostWithServer();
            // The second order has OrderID 2, which the dialog must filter on.
            host.Click("btnNext");
            int shown = 0;
            WhenDialogOpens(dialog =>
            {
                Assert.Equal("明细录入", dialog.Text);
                TableDataIn entry = dialog.Controls.OfType<TableDataIn>().Single();
                BindingSource items = (BindingSource)entry.Controls.OfType<DataGridView>().Single().DataSource;
                ToolStripItemCollection buttons = entry.Controls.OfType<ToolStrip>().Single().Items;
                shown = items.Count;
                // The grid holds only the current order's items.
                Assert.All(items.Cast<DataRowView>(), row => Assert.Equal(2, row["OrderID"]));
                // The first button adds a row and the second saves it, as the server check below
                // confirms.
                buttons[0].PerformClick();
                ((DataRowView)items.Current)["Product"] = "丙";
                buttons[1].PerformClick();
            });
            host.Click("sumEntry");

            // Order 2 has two items in the demo data.
            Assert.Equal(2, shown);
            DataRow saved = host.Server.Tables["OrderItems"].Select("Product = '丙'").Single();
            Assert.Equal(2, saved["OrderID"]);
            //录入后重查主表
            Assert.Equal(0, host.Orders.Position);
        }

        [Fact]
        public void AnEmptyServerSettingShowsTheErrorBoxInstead()
        {
            Host host = HostWithServer();
            // Clearing serverip through SetPropertyValue makes the same menu show a box titled 错误
            // instead of the entry dialog.
            host.ToolBar.SetPropertyValue("serverip", "");
            string title = null;
            WhenDialogOpens(dialog => title = dialog.Text);
            host.Click("sumEntry");
            Assert.Equal("错误", title);
        }
    }
}
