/*
 * Checks the paging buttons for 25 orders served in pages of 10.
 */
using Xunit;

namespace ToolBar.Tests
{
    public class PagingTests
    {
        [Fact]
        public void MoreLoadsTheNextPageAndAllTheRestThenBothGoOff()
        {
            Host host = new Host();
            Assert.True(host.Item("btnNextPage").Available);
            // Each next page appends 10 rows: 10 + 10 = 20, with 5 still on the server.
            host.Click("btnNextPage");
            Assert.Equal(20, host.Orders.Count);
            Assert.True(host.Item("btnNextPage").Enabled);
            // All loads the remaining 5; with nothing left both paging buttons turn off.
            host.Click("btnAllPage");
            Assert.Equal(25, host.Orders.Count);
            Assert.False(host.Item("btnNextPage").Enabled);
            Assert.False(host.Item("btnAllPage").Enabled);
            // Refresh reloads only the first page, so the count drops to 10 and All is on again.
            host.Click("btnUpdate");
            Assert.Equal(10, host.Orders.Count);
            Assert.True(host.Item("btnAllPage").Enabled);
        }

        [Fact]
        public void ASourceOfOnePageHasNoPagingButtons()
        {
            // Five orders fit in one page, so neither paging button is shown.
            Host host = new Host(5);
            Assert.False(host.Item("btnNextPage").Available);
            Assert.False(host.Item("btnAllPage").Available);
            Assert.Equal("当前记录: 1/5", host.Record);
        }
    }
}
