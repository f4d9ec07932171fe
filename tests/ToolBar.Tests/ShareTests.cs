/*
 * With IsShareToolBar set, the buttons act on whichever source Dsm.CurrentSJYID names, and each
 * source keeps its own purview.
 */
using Xunit;

namespace ToolBar.Tests
{
    public class ShareTests
    {
        [Fact]
        public void TheSharedToolBarFollowsTheCurrentSourceAndKeepsEachOnesPurview()
        {
            Host host = new Host(share: true);
            host.Dsm.CurrentSJYID = "OrderItems";
            // Last moves OrderItems to position 9 while Orders stays at 0.
            host.Click("btnLast");
            Assert.Equal(9, host.Items.Position);
            Assert.Equal(0, host.Orders.Position);
            // The record box also follows the current source: "3" gives OrderItems position 2.
            host.Item("ShowText").Text = "3";
            Assert.Equal(2, host.Items.Position);
            Assert.Equal(0, host.Orders.Position);

            host.ToolBar.Invoke("SetDataSourcePurview",
                "<ParamInfo><DataSourceID>OrderItems</DataSourceID><Purview>NO</Purview></ParamInfo>");
            Assert.False(host.Item("btnAdd").Enabled);
            host.Dsm.CurrentSJYID = "Orders";
            // Back on Orders, its own purview applies again, so Add is on.
            Assert.True(host.Item("btnAdd").Enabled);

            //修改、保存涉及所有数据集
            host.Click("btnModify");
            Assert.True(host.Item("btnSave").Enabled);
            host.Click("btnSave");
            Assert.False(host.Item("btnSave").Enabled);

            host.Dsm.CurrentSJYID = "OrderItems";
            // The NO purview on OrderItems still holds after the shared modify and save.
            Assert.False(host.Item("btnAdd").Enabled);
        }
    }
}
