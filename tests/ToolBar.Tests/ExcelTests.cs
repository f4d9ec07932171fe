/*
 * Round-trips the loaded orders through ExportFile and ImportFile in both formats, then saves the
 * imported rows to the server.
 */
using System.Data;
using System.IO;
using DataImpExp;
using NPOI.SS.UserModel;
using Xunit;

namespace ToolBar.Tests
{
    public class ExcelTests
    {
        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void ExportedOrdersImportAsNewRowsThatSaveStores(string extension)
        {
            Host host = new Host(setup: t => { t.IsShowExcelImportMenu = "是"; t.showexout = "是"; });
            Assert.True(host.Item("btnImportExcel").Available);
            Assert.True(host.Item("btnExportExcel").Available);
            DataTable orders = (DataTable)host.Orders.DataSource;
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
            DataImpExpProvider provider = new DataImpExpProvider();

            provider.ExportFile(orders, file);
            //第三张订单的金额改为公式，导入其值
            IWorkbook book;
            using (FileStream stream = File.OpenRead(file)) book = WorkbookFactory.Create(stream);
            // Sheet row 3 is the third data row after the header, and cell 2 is Amount, as the
            // expected 300m shows.
            book.GetSheetAt(0).GetRow(3).GetCell(2).SetCellFormula("100*3");
            using (FileStream stream = File.Create(file)) book.Write(stream);
            provider.ImportFile(orders, file);
            File.Delete(file);
            // The 10 loaded rows were exported and imported again, giving 20; the third imported
            // row is index 10 + 2 = 12.
            Assert.Equal(20, orders.Rows.Count);
            Assert.Equal(DataRowState.Added, orders.Rows[12].RowState);
            Assert.Equal(300m, orders.Rows[12]["Amount"]);

            //导入按钮在导入之后把数据集置为修改
            host.Dsm.SetModify("Orders");
            host.Click("btnSave");
            DataTable server = host.Server.Tables["Orders"];
            // 25 + 10 new rows = 35; OrderID is skipped on import, and the server numbers them
            // 26..35, so the third is 28 and keeps 客户3.
            Assert.Equal(35, server.Rows.Count);
            Assert.Equal("客户3", server.Rows.Find(28)["Customer"]);
        }
    }
}
