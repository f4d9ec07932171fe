/*
 * Walks the first 10-row page with the buttons and the record box, checking the counter text
 * against the 0-based position.
 */
using Xunit;

namespace ToolBar.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void ButtonsAndRecordBoxMoveThroughTheRows()
        {
            Host host = new Host();
            Assert.Equal("当前记录: 1/10", host.Record);
            Assert.True(host.Item("ShowText").Enabled);
            host.Click("btnNext");
            Assert.Equal("当前记录: 2/10", host.Record);
            Assert.Equal("2", host.Item("ShowText").Text);
            host.Click("btnLast");
            Assert.Equal("当前记录: 10/10", host.Record);
            host.Click("btnPrevious");
            // Last is position 9, so Previous lands on 8.
            Assert.Equal(8, host.Orders.Position);
            host.Click("btnFirst");
            Assert.Equal(0, host.Orders.Position);
            // Typing 5 moves to position 4, shown as record 5.
            host.Item("ShowText").Text = "5";
            Assert.Equal("当前记录: 5/10", host.Record);
        }
    }
}
