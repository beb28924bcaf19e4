/*
 * Moves tabular data between Excel workbooks and DataTables with EPPlus. The reader loads the
 * first worksheet of a file into a table of text columns, naming them from a header row or
 * numbering them, and drops trailing footer rows; failures come back as a one-row table instead of
 * an exception. Both writers ask for a target with a save dialog and do nothing if it is
 * cancelled. The plain one dumps the table with headers, while the styled one adds gray headers
 * and a bold totals row under columns whose names contain the "SuMhErE" marker.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GarlaNix
{
    public class myXL_EPPlus
    {
        /// <summary>
        /// startRow is the 1-based header row, or 0 when the sheet has none; footerRowQty rows at
        /// the bottom of the used range are skipped, and every value is stored as the cell's
        /// displayed text.
        /// </summary>
        public static DataTable GetDataTableFromExcel(string path, int startRow, int footerRowQty)
        {
            using (var pck = new OfficeOpenXml.ExcelPackage())
            {
                try
                {
                    using (var stream = File.OpenRead(path))
                    {
                        pck.Load(stream);
                    }
                    // Only the first worksheet is read, whatever the workbook holds.
                    var ws = pck.Workbook.Worksheets.First();
                    DataTable tbl = new DataTable();


                    //startRow will determine if worksheet has header or not; without one the
                    //first row gives the column count
                    var headerRow = Math.Max(startRow, 1);
                    // Every column up to the last used one gets a table column, an empty header
                    // cell too.
                    for (int column = 1; column <= ws.Dimension.End.Column; column++)
                    {
                        tbl.Columns.Add(startRow > 0 ? ws.Cells[headerRow, column].Text : string.Format("Column {0}", column));
                    }
                    // Data starts right after the header, so startRow 0 reads from sheet row 1.
                    var startRowFetchData = startRow + 1;
                    // Example: startRow 1, footerRowQty 2 and a used range ending at row 10 read
                    // rows 2 through 8.
                    for (int rowNum = startRowFetchData; rowNum <= ws.Dimension.End.Row - footerRowQty; rowNum++)
                    {
                        var wsRow = ws.Cells[rowNum, 1, rowNum, ws.Dimension.End.Column];
                        DataRow row = tbl.Rows.Add();
                        foreach (var cell in wsRow)
                        {
                            // Sheet columns are 1-based and table columns 0-based, so sheet column
                            // 3 fills index 2.
                            row[cell.Start.Column - 1] = cell.Text;
                        }
                    }
                    return tbl;
                }
                catch (Exception e)
                {
                    // Any failure while opening or reading yields a table with a single "error"
                    // column holding the exception message, so callers must look for that column
                    // rather than catch.
                    var tbl = new DataTable()
                    {
                        Columns = { "error" }
                    };
                    DataRow row = tbl.NewRow(); row[0] = e.Message; tbl.Rows.Add(row);
                    return tbl;
                }
            }
        }

        /// <summary>
        /// Writes straight to the chosen file through the package's FileInfo; passing true puts
        /// column names in row 1 and values below them.
        /// </summary>
        public static void ExportDataTableToExcelSimple(DataTable dataTable)
        {
            SaveFileDialog dialogue = new SaveFileDialog();
            dialogue.DefaultExt = ".xlsx";
            if (dialogue.ShowDialog() == DialogResult.OK)
            {
                 string file = dialogue.FileName;
                 using (var pck = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
                 {
                     var ws = pck.Workbook.Worksheets.Add("Sheet A");
                     ws.Cells["A1"].LoadFromDataTable(dataTable, true);
                     pck.Save();
                 }
            }    
        }

        /// <summary>
        /// Builds the workbook in memory and writes its bytes to the chosen path; a cancelled
        /// dialog returns before anything is built.
        /// </summary>
        public static void ExportDataTableToExcel(DataTable dataTable)
        {
            string file = string.Empty;
            SaveFileDialog dialogue = new SaveFileDialog();
            dialogue.DefaultExt = ".xlsx";
            dialogue.Filter = "Excel files (*.xlsx)|*.xlsx";
            dialogue.FilterIndex = 2;
            dialogue.RestoreDirectory = true;
            if (dialogue.ShowDialog() == DialogResult.OK)
            {
                file = dialogue.FileName;
            }
            else return;
                using (var pck = new OfficeOpenXml.ExcelPackage())
                {
                    var ws = pck.Workbook.Worksheets.Add("Sheet A");

                        for (int j = 1; j < dataTable.Columns.Count + 1; j++)
                        {
                            // Header cells show column names with the marker removed, so a marked
                            // column looks like any other.
                            ws.Cells[1, j].Value = dataTable.Columns[j - 1].ColumnName.Replace("SuMhErE", "");
                            ws.Cells[1, j].Style.Fill.PatternType = ExcelFillStyle.Solid;
                            ws.Cells[1, j].Style.Fill.BackgroundColor.SetColor(Color.Gray);
                            ws.Cells[1, j].Style.Font.Color.SetColor(Color.White);
                            ws.Cells[1, j].Style.WrapText = true;
                        }
                    // One running total per table column, indexed like the columns; only marked
                    // columns are added to and printed.
                    Decimal[] totalColSum = new Decimal[dataTable.Columns.Count];
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        for (int j = 0; j < dataTable.Columns.Count; j++)
                        {
                            // Binary columns stay blank, and continue also skips the totals step
                            // for those cells.
                            if (dataTable.Columns[j].DataType == typeof(byte[]))
                            { continue; }
                            else if (dataTable.Rows[i][j].GetType() != typeof(System.DateTime))
                            {
                                // Non-date values go in as strings, DBNull becoming empty text, so
                                // numbers land in the sheet as text.
                                ws.Cells[i + 2, j + 1].Value = dataTable.Rows[i][j] != null ? dataTable.Rows[i][j].ToString() : "";
                            }
                            else
                            {
                                // Dates use the invariant general pattern, short date plus hour
                                // and minute, whatever the user's culture.
                                ws.Cells[i + 2, j + 1].Value = dataTable.Rows[i][j] != null ? ((DateTime)(dataTable.Rows[i][j])).ToString("g", CultureInfo.InvariantCulture) : "";
                            }

                            if (dataTable.Columns[j].ColumnName.Contains("SuMhErE"))
                            {
                                var o = dataTable.Rows[i][j];
                                // DBNull counts as zero; any other value must convert to decimal
                                // or the export throws.
                                if (o == DBNull.Value) o = "0";
                                    totalColSum[j] += Convert.ToDecimal(o);

                            }
                        }
                    }
                    for (int j = 0; j < dataTable.Columns.Count; j++)
                    {
                        if (dataTable.Columns[j].ColumnName.Contains("SuMhErE"))
                        {
                            // Totals go in the row after the last data row: three data rows fill
                            // sheet rows 2 to 4, so totals land in row 5.
                            ws.Cells[dataTable.Rows.Count + 2, j + 1].Value = totalColSum[j];
                            ws.Cells[dataTable.Rows.Count + 2, j + 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                            ws.Cells[dataTable.Rows.Count + 2, j + 1].Style.Fill.BackgroundColor.SetColor(Color.Gray);
                            ws.Cells[dataTable.Rows.Count + 2, j + 1].Style.Font.Color.SetColor(Color.White);
                            ws.Cells[dataTable.Rows.Count + 2, j + 1].Style.Font.Bold = true;
                        }
                    }
                    ws.Cells.AutoFitColumns();
                    pck.Save();
                    // The finished package is turned into bytes and written over the chosen file.
                    var excelFile = pck.GetAsByteArray();
                    File.WriteAllBytes(file, excelFile);
                }
        }
    }
}
