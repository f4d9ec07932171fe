/*
 * Checks the two XML permission calls sent through Invoke: SetDataSourcePurview for a whole source
 * and SetCurrRowPurview for single operations.
 */
using Xunit;

namespace ToolBar.Tests
{
    public class PurviewTests
    {
        [Fact]
        public void NoPurviewOnTheDataSourceLeavesOnlyBrowsing()
        {
            Host host = new Host();
            // Denying OrderItems leaves the buttons alone while the toolbar is bound to Orders.
            Assert.Equal("True", host.ToolBar.Invoke("SetDataSourcePurview",
                "<ParamInfo><DataSourceID>OrderItems</DataSourceID><Purview>NO</Purview></ParamInfo>"));
            Assert.True(host.Item("btnAdd").Enabled);

            host.ToolBar.Invoke("SetDataSourcePurview",
                "<ParamInfo><DataSourceID>Orders</DataSourceID><Purview>NO</Purview></ParamInfo>");
            // With Purview NO on its own source every editing button is off, but navigation still
            // works.
            foreach (string name in new[] { "btnAdd", "btnModify", "btnDelete", "btnUpdate", "btnSave" })
                Assert.False(host.Item(name).Enabled, name);
            Assert.True(host.Item("btnNext").Enabled);
        }

        [Fact]
        public void RowPurviewsTurnTheirButtonsOffAndOn()
        {
            Host host = new Host(setup: t => t.IsShowExcelImportMenu = "是");
            // Each ParamInfo in the list is applied: AddPurview NO turns Add off and hides Excel
            // import, EditPurview NO turns Modify off, and Delete, not named, stays on.
            host.ToolBar.Invoke("SetCurrRowPurview", "<ParamInfos>" +
                "<ParamInfo><DataSourceID>Orders</DataSourceID><OPertionPurview>AddPurview</OPertionPurview><Purview>NO</Purview></ParamInfo>" +
                "<ParamInfo><DataSourceID>Orders</DataSourceID><OPertionPurview>EditPurview</OPertionPurview><Purview>NO</Purview></ParamInfo>" +
                "</ParamInfos>");
            Assert.False(host.Item("btnAdd").Enabled);
            Assert.False(host.Item("btnImportExcel").Available);
            Assert.False(host.Item("btnModify").Enabled);
            Assert.True(host.Item("btnDelete").Enabled);

            // A later call naming only AddPurview with YES turns Add back on.
            host.ToolBar.Invoke("SetCurrRowPurview", "<ParamInfos><ParamInfo><DataSourceID>Orders</DataSourceID>" +
                "<OPertionPurview>AddPurview</OPertionPurview><Purview>YES</Purview></ParamInfo></ParamInfos>");
            Assert.True(host.Item("btnAdd").Enabled);
        }
    }
}
