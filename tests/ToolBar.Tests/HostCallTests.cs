/*
 * Drives the toolbar through IToolBar: SetPropertyValue during setup, Invoke by member name, and
 * DataSourceChange.
 */
using MelleFen;
using Xunit;

namespace ToolBar.Tests
{
    public class HostCallTests
    {
        [Fact]
        public void InvokeAndSetPropertyValueReachTheToolBar()
        {
            Host host = new Host(setup: t => t.SetPropertyValue("showexout", "是"));
            Assert.True(host.Item("btnExportExcel").Available);
            IToolBar toolBar = host.ToolBar;

            // A name the toolbar does not handle gives the string "False".
            Assert.Equal("False", toolBar.Invoke("NoSuchMethod", ""));
            // Only the form "sjyid=<ID>;" switches the source the buttons act on, here to
            // OrderItems.
            Assert.Equal("True", toolBar.Invoke("DataSourceChange", "sjyid=OrderItems;"));
            host.Click("btnNext");
            Assert.Equal(1, host.Items.Position);
            Assert.Equal(0, host.Orders.Position);

            //格式不对时不切换
            toolBar.DataSourceChange("Orders");
            host.Click("btnNext");
            // The bare "Orders" was ignored, so Next moved OrderItems from 1 to 2.
            Assert.Equal(2, host.Items.Position);
        }
    }
}
