/*
 * Prints a WPF DataGrid by rebuilding its contents as a FlowDocument table and sending it to the
 * printer chosen in the print dialog. printDG writes a title paragraph and then a header row from
 * the grid's first 15 bound columns. Each header takes its text from GetHeaderInnerText and its
 * width from GetColumnSpan, which gets the item-type property whose name matches the column's
 * binding path. The binding paths and spans gathered in the header loop are reused by index for
 * every data row, so that loop must run first. Rows from a data view are read by position; other
 * items are read by reflection on the binding path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GarlaNix
{
    public class PrintDG
    {

        /// <summary>
        /// When the header is a DataGridColumnHeader with a template, its text comes from a
        /// TextBlock found by the helper in a fresh copy of the template's content; otherwise the
        /// header object's own ToString is used.
        /// </summary>
        public string GetHeaderInnerText(DataGridColumn col)
        {
            var header = (col as DataGridBoundColumn).Header;
            var control = (header as DataGridColumnHeader)?.Template?.LoadContent() as Control;
            return control != null ? QuaberexVisualHelper.GetVisualChild<TextBlock>(control)?.Text : header?.ToString();
        }

        /// <summary>
        /// Holds one printed column's width in table columns and the property type that later picks
        /// bool symbols and left alignment.
        /// </summary>
        public class ColPair
        {
            public int ColSpan { get; set; }
            public Type ColType { get; set; }
        }

        /// <summary>
        /// Types not listed below, such as string or long, keep the span of 4; for example an int
        /// column spans 1 and a DateTime column spans 2.
        /// </summary>
        public ColPair GetColumnSpan(PropertyInfo prop)
        {
            // A column with no matching property spans 2 and gets type Byte, so it gets neither
            // bool symbols nor left alignment.
            if (prop == null)
                return new ColPair() { ColSpan = 2, ColType = typeof(Byte) };

            var t = prop.PropertyType;
            var ret = new ColPair() { ColSpan = 4, ColType = t };

            if (t == typeof(bool) || t == typeof(bool?)) ret.ColSpan = 1;
            else if (t == typeof(Int32) || t == typeof(Int16) || t == typeof(byte) ||
                      t == typeof(Int32?) || t == typeof(Int16?) || t == typeof(byte?)) ret.ColSpan = 1;
            else if (t == typeof(decimal) || t == typeof(decimal?) || t == typeof(double) ||
                t == typeof(double?) || t == typeof(float) || t == typeof(float?)) ret.ColSpan = 2;
            else if (t == typeof(DateTime) || t == typeof(DateTime?)) ret.ColSpan = 2;

            return ret;

        }



        public void printDG(DataGrid dataGrid, string title)
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                // Only this many bound columns are printed; later bound columns are left out of
                // both the header and the rows.
                int maxColsFirstPage = 15;

                var fd = new FlowDocument();
                var paragraph = new Paragraph(new Run(title));
                paragraph.FontStyle = dataGrid.FontStyle;
                paragraph.FontFamily = dataGrid.FontFamily;
                paragraph.FontSize = 9;
                fd.Blocks.Add(paragraph);

                var table = new Table();
                var trgroup = new TableRowGroup();
                var tr = new TableRow();

                fd.PageWidth = printDialog.PrintableAreaWidth;
                fd.PageHeight = printDialog.PrintableAreaHeight;
                fd.BringIntoView();
                fd.TextAlignment = TextAlignment.Center;
                // A column width close to the page width keeps the FlowDocument in a single text
                // column instead of splitting the table across several.
                fd.ColumnWidth = printDialog.PrintableAreaWidth - 20;

                table.CellSpacing = 0;

                // Uses the same filter and Take as the header loop below, so headerlist[i] lines
                // up with the i-th column there.
                System.Collections.Generic.List<string> headerlist =
                    dataGrid.Columns.Where(o => o is DataGridBoundColumn).Select(e => GetHeaderInnerText(e)).Take(maxColsFirstPage).ToList();

                var headerbindinglist = new List<object>();
                var headerspanlist = new List<ColPair>();

                // The public properties of a generic source's one type argument are matched against
                // column binding paths to pick widths; a DataView has none, and its columns take
                // the default span.
                var dctype = dataGrid.ItemsSource.GetType()
                                .GetGenericArguments().SingleOrDefault()?.GetProperties() ?? new PropertyInfo[0];

                int i = 0;

                // Create the header row.
                foreach (var o in dataGrid.Columns.Where(o => o is DataGridBoundColumn).Take(maxColsFirstPage))
                {
                    tr.Cells.Add(new TableCell(new Paragraph(new Run(headerlist[i]))));
                    tr.Cells[i].Padding = new Thickness(2);
                    tr.Cells[i].BorderBrush = Brushes.Gray;

                    tr.Cells[i].FontWeight = FontWeights.Bold;
                    tr.Cells[i].Background = Brushes.DarkGray;
                    tr.Cells[i].Foreground = Brushes.White;
                    tr.Cells[i].BorderThickness = new Thickness(1, 1, 1, 1);

                    var bx = (o as DataGridBoundColumn).Binding as Binding;
                    headerbindinglist.Add(bx.Path.Path);
                    // The span and type found here are stored in headerspanlist at index i, the
                    // same index the data rows use for this column.
                    PropertyInfo prop = dctype.FirstOrDefault(p => p.Name == bx.Path.Path);
                    var cs = GetColumnSpan(prop);
                    // No TableColumn is added to the table, so each cell's ColumnSpan sets how
                    // many of its columns it covers and thus its relative width.
                    tr.Cells[i].ColumnSpan = cs.ColSpan;
                    headerspanlist.Add(cs);
                    i++;
                }
                trgroup.Rows.Add(tr);
                table.RowGroups.Add(trgroup);

                for (int row = 0; row < dataGrid.Items.Count; ++row)
                {

                    dynamic irow;
                    // When the source's string form equals this name, the item is cast to
                    // DataRowView and takes the ItemArray branch below.
                    if (dataGrid.ItemsSource.ToString().ToLower() == "system.data.linqdataview")
                    {
                        irow = (System.Data.DataRowView)dataGrid.Items.GetItemAt(row);
                    }
                    else
                        irow = dataGrid.Items.GetItemAt(row);

                    table.BorderBrush = Brushes.Gray;
                    // The table draws only its left and top edges while each body cell draws its
                    // right and bottom, so adjoining borders are not doubled.
                    table.BorderThickness = new Thickness(1, 1, 0, 0);

                    table.FontStyle = dataGrid.FontStyle;
                    table.FontFamily = dataGrid.FontFamily;
                    table.FontSize = 9;

                    // Each data row is put in its own TableRowGroup.
                    trgroup = new TableRowGroup();
                    tr = new TableRow();
                    if (irow is System.Data.DataRowView)
                    {
                        for (int col = 0; col < headerbindinglist.Count(); col++)
                        {
                            // A row of any data view is read by position through ItemArray.
                            tr.Cells.Add(new TableCell(new Paragraph(new Run(irow.Row.ItemArray[col].ToString()))));
                            tr.Cells[col].ColumnSpan = headerspanlist[col].ColSpan;
                            tr.Cells[col].Padding = new Thickness(2);
                            tr.Cells[col].BorderBrush = Brushes.DarkGray;
                            tr.Cells[col].BorderThickness = new Thickness(0, 0, 1, 1);
                        }
                    }
                    else
                    {
                        irow = dataGrid.Items[row];

                        int j = 0;
                        foreach (var h in headerbindinglist)
                        {
                            if (dataGrid.ItemsSource.ToString().ToLower() != "system.data.linqdataview")
                            {
                                var s = "";

                                try
                                {
                                    // Any failure, such as no property with exactly this name or a
                                    // getter that throws, leaves the cell empty; a null value also
                                    // gives an empty string.
                                    s = irow.GetType().GetProperty(headerbindinglist[j].ToString()).GetValue(irow, null)?.ToString() ?? "";
                                }
                                catch
                                {

                                }


                                // Bool columns print ☑ for true, ☐ for false and ⊡ for an empty
                                // value.
                                if (headerspanlist[j].ColType == typeof(bool) || headerspanlist[j].ColType == typeof(bool?))
                                {
                                    if (s.ToLower() == "true") s = "☑";
                                    if (s.ToLower() == "false") s = "☐";
                                    if (s == "") s = "⊡";
                                }
                                tr.Cells.Add(new TableCell(new Paragraph(new Run(s))));
                            }

                            tr.Cells[j].ColumnSpan = headerspanlist[j].ColSpan;
                            tr.Cells[j].Padding = new Thickness(4);
                            tr.Cells[j].BorderBrush = Brushes.LightGray;
                            tr.Cells[j].BorderThickness = new Thickness(0, 0, 1, 1);
                            // String cells are left-aligned; all other cells keep the centered
                            // alignment set on the document.
                            if (headerspanlist[j].ColType == typeof(string))
                            {
                                tr.Cells[j].TextAlignment = TextAlignment.Left;
                            }
                            j++;
                        }
                    }




                    trgroup.Rows.Add(tr);
                    table.RowGroups.Add(trgroup);
                }

                fd.Blocks.Add(table);


                // The empty string is passed as the print job's description.
                printDialog.PrintDocument(((IDocumentPaginatorSource)fd).DocumentPaginator, "");
            }
        }
    }

}
