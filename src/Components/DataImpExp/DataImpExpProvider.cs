/*
 * Moves a DataTable to and from an Excel workbook through NPOI. DataExp and DataImp show a save or
 * open dialog with the Excel filter and, on OK, hand the chosen path to ExportFile or ImportFile,
 * which can also be called directly. Export writes row 0 as the column names and then one sheet
 * row per data row that is not deleted. Import reads the first sheet, matches header cells to
 * table columns by name, and appends each later sheet row as a new table row. The format comes
 * from the extension on export and is detected from the file content on import.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DataImpExp
{
    public enum FileType { EXCEL }

    /// <summary>
    /// 数据导入导出（Excel：.xlsx 或 .xls）
    /// </summary>
    public class DataImpExpProvider
    {
        public FileType fileType = FileType.EXCEL;
        private const string ExcelFilter = "Excel 文件|*.xlsx;*.xls";

        /// <summary>
        /// 选择文件并导出
        /// </summary>
        public void DataExp(DataTable table)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = ExcelFilter;
                if (dialog.ShowDialog() == DialogResult.OK) ExportFile(table, dialog.FileName);
            }
        }

        /// <summary>
        /// 选择文件并导入
        /// </summary>
        public void DataImp(DataTable table)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = ExcelFilter;
                if (dialog.ShowDialog() == DialogResult.OK) ImportFile(table, dialog.FileName);
            }
        }

        /// <summary>
        /// 写一张表：第一行为列名，其后为各行
        /// </summary>
        public void ExportFile(DataTable table, string fileName)
        {
            // Only a name ending in ".xls", in any letter case, gets the binary HSSF format; every
            // other name, including ".XLSX" or no extension, gets XSSF.
            IWorkbook book = fileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < table.Columns.Count; i++) header.CreateCell(i).SetCellValue(table.Columns[i].ColumnName);
            foreach (DataRow row in table.Rows)
            {
                // Reading the values of a deleted row throws, and such a row is not meant to reach
                // the file anyway.
                if (row.RowState == DataRowState.Deleted) continue;
                // Header is row 0, so the first written row is 1; skipped rows leave no gap
                // because the next index follows the last row actually created.
                IRow sheetRow = sheet.CreateRow(sheet.LastRowNum + 1);
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    object value = row[i];
                    // A null value leaves no cell at all, and ImportFile skips missing cells, so
                    // the column keeps its default on the way back.
                    if (value == DBNull.Value) continue;
                    TypeCode code = Type.GetTypeCode(value.GetType());
                    // The range SByte..Decimal covers all integer types plus Single, Double and
                    // Decimal, stored as numbers (decimal 200 becomes 200.0); DateTime, Boolean
                    // and strings are written as text.
                    if (code >= TypeCode.SByte && code <= TypeCode.Decimal) sheetRow.CreateCell(i).SetCellValue(Convert.ToDouble(value));
                    else sheetRow.CreateCell(i).SetCellValue(value.ToString());
                }
            }
            using (FileStream stream = File.Create(fileName)) book.Write(stream);
        }

        /// <summary>
        /// 读第一张表：第一行为列名，其后每行成为表的新行；表中没有的列跳过
        /// </summary>
        public void ImportFile(DataTable table, string fileName)
        {
            IWorkbook book;
            // The whole workbook is in memory once created, so the file is closed before the sheet
            // is read.
            using (FileStream stream = File.OpenRead(fileName)) book = WorkbookFactory.Create(stream);
            ISheet sheet = book.GetSheetAt(0);
            IFormulaEvaluator evaluator = book.GetCreationHelper().CreateFormulaEvaluator();
            IRow header = sheet.GetRow(sheet.FirstRowNum);
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow sheetRow = sheet.GetRow(r);
                if (sheetRow == null) continue;
                DataRow row = table.NewRow();
                foreach (ICell name in header.Cells)
                {
                    ICell cell = sheetRow.GetCell(name.ColumnIndex);
                    // The string indexer gives null for a header text that names no table column,
                    // which the next check skips.
                    DataColumn column = table.Columns[name.ToString()];
                    //自增列由表分配
                    if (cell == null || column == null || column.AutoIncrement) continue;
                    object value;
                    // EvaluateInCell replaces a formula with its result in the loaded workbook, so
                    // a cell "100*3" is read as Numeric 300.
                    switch (evaluator.EvaluateInCell(cell).CellType)
                    {
                        case CellType.Numeric: value = DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue; break;
                        case CellType.Boolean: value = cell.BooleanCellValue; break;
                        case CellType.Blank: continue;
                        default: value = cell.ToString(); break;
                    }
                    // E.g. double 300 becomes decimal 300m for a decimal column; text that cannot
                    // convert throws and ends the import, keeping rows added before it.
                    row[column] = Convert.ChangeType(value, column.DataType);
                }
                table.Rows.Add(row);
            }
        }
    }
}
