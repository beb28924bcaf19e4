/*
 * Checks QuaberexGridRules on a small DataView: search and column-filter expressions are set as
 * its RowFilter and the remaining Name cells are read back, and an export table is checked for its
 * headers and cells.
 */
using System;
using System.Data;
using System.Linq;
using GarlaNix;
using RFCommon;
using Xunit;

public class GridRulesTests
{
    /// <summary>
    /// The rows hold an asterisk, an apostrophe, a null Qty and a null Name, the cases that the
    /// filter expressions must get through.
    /// </summary>
    static DataView Rows()
    {
        var table = new DataTable();
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Qty", typeof(int));
        table.Rows.Add("Cell A*1", 3);
        table.Rows.Add("cell b", 12);
        table.Rows.Add("O'Hara", DBNull.Value);
        table.Rows.Add(DBNull.Value, 4);
        return table.DefaultView;
    }

    static string[] Names(DataView view, string rowFilter)
    {
        view.RowFilter = rowFilter;
        return view.Cast<DataRowView>().Select(r => QuaberexGridRules.TextOf(r["Name"])).ToArray();
    }

    [Fact]
    public void SearchOnADataViewFindsTheTextInAnyColumnIgnoringCase()
    {
        var view = Rows();
        var both = new[] { "Name", "Qty", null };
        // The null column name is expected to be passed over, "a*1" must match only literally, and
        // "2" finds the 12 in the int Qty column.
        Assert.Equal(new[] { "Cell A*1" }, Names(view, QuaberexGridRules.SearchRowFilter(both, "a*1")));
        Assert.Equal(new[] { "O'Hara" }, Names(view, QuaberexGridRules.SearchRowFilter(both, "'h")));
        Assert.Equal(new[] { "cell b" }, Names(view, QuaberexGridRules.SearchRowFilter(both, "2")));
        Assert.Empty(Names(view, QuaberexGridRules.SearchRowFilter(new string[0], "a")));
    }

    [Fact]
    public void AColumnFilterKeepsTheCheckedTextsAndJoinsTheSearch()
    {
        var view = Rows();
        // The empty string is expected to keep the row whose Name is DBNull, which TextOf reads
        // back as "", and rows keep their table order.
        var filter = QuaberexGridRules.OneOfRowFilter("Name", new[] { "", "cell b", "O'Hara" });
        Assert.Equal(new[] { "cell b", "O'Hara", "" }, Names(view, filter));
        Assert.Equal(new[] { "cell b" }, Names(view, filter + " AND " + QuaberexGridRules.SearchRowFilter(new[] { "Name" }, "cell")));
    }

    [Fact]
    public void TheExportTableHoldsTheShownColumnsWithTotalledOnesMarked()
    {
        var cells = new object[] { new Zone { ID = 4, Name = "A-01" }, new Zone { ID = 7, Name = "A-02" } };
        var table = QuaberexGridRules.ExportTable(cells, new[] { ("Cell", "Name"), ("No.", "ID"), ("Picture", "") }, "Qty; ID");

        // Only ID is in the "Qty; ID" list, so only the "No." header gets the marker; Picture,
        // with an empty path, yields DBNull.
        Assert.Equal(new[] { "Cell", "No.SuMhErE", "Picture" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(new object[] { "A-02", 7, DBNull.Value }, table.Rows[1].ItemArray);
    }
}
