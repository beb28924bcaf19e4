using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GarlaNix
{
    /// <summary>
    /// QuaberexUltraGrid's rules over its rows, which need no WPF: a cell's value and text, the
    /// search and column filters as DataView.RowFilter text (the collection view of a DataView
    /// takes no Filter predicate), and the table of shown rows and columns that the export writes.
    /// </summary>
    public static class QuaberexGridRules
    {
        /// <summary>The marker in a column name that makes myXL_EPPlus.ExportDataTableToExcel total that column.</summary>
        public const string TotalMarker = "SuMhErE";

        /// <summary>The value shown in the cell of the given binding path: a DataRowView column or a property.</summary>
        public static object ValueOf(object item, string path)
        {
            if (string.IsNullOrEmpty(path) || item == null) return null;
            if (item is DataRowView drv) return drv.Row.Table.Columns.Contains(path) ? drv[path] : null;
            return item.GetType().GetProperty(path)?.GetValue(item);
        }

        public static string TextOf(object value) => value == null || value is DBNull ? "" : value.ToString();

        /// <summary>The property names listed in TotalledColumns, split by commas or semicolons.</summary>
        public static List<string> TotalledNames(string totalledColumns) =>
            (totalledColumns ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToList();

        /// <summary>A column's value as text, an empty text for none, as TextOf gives it.</summary>
        private static string ColumnText(string path) => "ISNULL(CONVERT([" + path.Replace(@"\", @"\\").Replace("]", @"\]") + "], 'System.String'), '')";

        private static string Literal(string text) => "'" + text.Replace("'", "''") + "'";

        /// <summary>Rows whose text in any of the paths holds the searched text; with no path, no row. An empty path (a column bound to nothing) holds no text.</summary>
        public static string SearchRowFilter(IEnumerable<string> paths, string text)
        {
            // LIKE takes * and % as wildcards and [ ] as the escape: each is escaped in brackets.
            string like = Literal("*" + string.Concat(text.Select(c => "*%[]".IndexOf(c) >= 0 ? "[" + c + "]" : c.ToString())) + "*");
            var any = paths.Where(p => !string.IsNullOrEmpty(p)).Select(p => ColumnText(p) + " LIKE " + like).ToList();
            return any.Count == 0 ? "1 = 0" : "(" + string.Join(" OR ", any) + ")";
        }

        /// <summary>Rows whose text in the path is one of the checked texts.</summary>
        public static string OneOfRowFilter(string path, IEnumerable<string> texts) =>
            ColumnText(path) + " IN (" + string.Join(", ", texts.Select(Literal)) + ")";

        /// <summary>
        /// The rows and columns to export, in order: each column named by its header, with the
        /// total marker when its path is listed in TotalledColumns.
        /// </summary>
        public static DataTable ExportTable(IEnumerable<object> rows, IEnumerable<(string Header, string Path)> columns, string totalledColumns)
        {
            var totalled = TotalledNames(totalledColumns);
            var shown = columns.ToList();
            var table = new DataTable();
            foreach (var column in shown) table.Columns.Add(column.Header + (totalled.Contains(column.Path) ? TotalMarker : ""), typeof(object));
            foreach (var row in rows) table.Rows.Add(shown.Select(c => ValueOf(row, c.Path) ?? DBNull.Value).ToArray());
            return table;
        }
    }
}
