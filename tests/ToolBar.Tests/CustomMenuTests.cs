/*
 * Checks the demo's custom menus: each click raises BarItemClick once, and GetEventParameter, read
 * inside the handler, returns the current row's fields as "name=value;" pairs.
 */
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraBars;
using Xunit;

namespace ToolBar.Tests
{
    public class CustomMenuTests
    {
        [Fact]
        public void EachMenuClickRaisesOneEventWithTheCurrentRowsValues()
        {
            Host host = new Host();
            List<string> raised = new List<string>();
            host.ToolBar.BarItemClick += (sender, e) =>
                raised.Add(((ItemClickEventArgs)e).Item.Caption + ":" + host.ToolBar.GetEventParameter());
            // Moves to the second order so every expected parameter carries OrderID=2.
            host.Click("btnNext");

            host.Click("rptOrder");
            host.Click("cntItems");
            host.Click("sumJob");
            // Each menu passes its own field set: the report gets all three fields, the other two
            // only the key.
            Assert.Equal(new[] {
                "订单报表:OrderID=2;Customer='客户2';Amount=200;",
                "明细统计:OrderID=2;",
                "作业关联:OrderID=2;" }, raised);
        }

        [Fact]
        public void TextValuesAreQuotedWithTheirQuotesDoubled()
        {
            Host host = new Host();
            string parameter = null;
            host.ToolBar.BarItemClick += (sender, e) => parameter = host.ToolBar.GetEventParameter();
            ((DataRowView)host.Orders.Current)["Customer"] = "O'Neil";
            host.Click("rptOrder");
            // Text is wrapped in single quotes with embedded quotes doubled, while the number
            // Amount stays bare.
            Assert.Equal("OrderID=1;Customer='O''Neil';Amount=100;", parameter);
        }
    }
}
