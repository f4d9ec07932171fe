/*
 * Runs modify-save, modify-cancel, add-save and delete-save against the in-memory server DataSet,
 * checking which edit buttons are on at each step.
 */
using System.Data;
using Xunit;

namespace ToolBar.Tests
{
    public class EditTests
    {
        [Fact]
        public void SavedChangesReachTheServerAndCancelledOnesDoNot()
        {
            Host host = new Host();
            DataTable server = host.Server.Tables["Orders"];
            Assert.False(host.Item("btnSave").Enabled);

            host.Click("btnModify");
            Assert.True(host.Item("btnSave").Enabled);
            Assert.False(host.Item("btnModify").Enabled);
            ((DataRowView)host.Orders.Current)["Customer"] = "改";
            host.Click("btnSave");
            Assert.False(host.Item("btnSave").Enabled);
            // Reloading from the server proves the saved value reached it.
            host.Click("btnUpdate");
            Assert.Equal("改", ((DataRowView)host.Orders.Current)["Customer"]);

            host.Click("btnModify");
            ((DataRowView)host.Orders.Current)["Customer"] = "丢";
            // Cancel puts the row back to its last saved value and sends nothing to the server.
            host.Click("btnCancel");
            Assert.Equal("改", ((DataRowView)host.Orders.Current)["Customer"]);
            Assert.Equal("改", server.Rows.Find(1)["Customer"]);

            host.Click("btnAdd");
            // The first page holds 10 rows (0..9), so the added row sits at position 10.
            Assert.Equal(10, host.Orders.Position);
            ((DataRowView)host.Orders.Current)["Customer"] = "新";
            host.Click("btnSave");
            // With 25 orders on the server the new one gets key 26, which is also written back to
            // the local row.
            Assert.Equal("新", server.Rows.Find(26)["Customer"]);
            Assert.Equal(26, ((DataRowView)host.Orders.Current)["OrderID"]);

            host.Click("btnDelete");
            host.Click("btnSave");
            Assert.Null(server.Rows.Find(26));
            // Deleting and saving removes key 26, leaving the original 25.
            Assert.Equal(25, server.Rows.Count);
        }
    }
}
