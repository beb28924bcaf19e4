/*
 * Pins down helper behaviour the program relies on: reading Excel sheets into DataTables,
 * comparing and deep-copying objects by reflection, XML and JSON, small text and enum utilities,
 * and the error lists of BaseViewModel. Each test builds its own inputs, workbooks included, so
 * none depends on what another left behind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using GarlaNix;
using OfficeOpenXml;
using Xunit;

public class ExcelImportTests
{
    /// <summary>
    /// Writes a new temporary workbook with a header row, two data rows and a Total row beneath
    /// them, and returns its path.
    /// </summary>
    static string Workbook()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
        using var package = new ExcelPackage(new FileInfo(path));
        var sheet = package.Workbook.Worksheets.Add("S");
        object[,] cells = { { "Tag", "Qty" }, { "E1", 3 }, { "E2", 4 }, { "Total", 7 } };
        for (int r = 0; r < 4; r++) for (int c = 0; c < 2; c++) sheet.Cells[r + 1, c + 1].Value = cells[r, c];
        package.Save();
        return path;
    }

    [Fact]
    public void HeaderCellsNameTheColumnsAndFooterRowsAreDropped()
    {
        // With 1 as the start row and 1 as the last argument, the test expects the header to name
        // the columns, the Total row to be cut, and values to come back as text.
        var table = myXL_EPPlus.GetDataTableFromExcel(Workbook(), 1, 1);
        Assert.Equal(new[] { "Tag", "Qty" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(new[] { "E1", "E2" }, table.Rows.Cast<DataRow>().Select(r => r["Tag"]));
        Assert.Equal("4", table.Rows[1]["Qty"]);
    }

    [Fact]
    public void AnEmptyHeaderCellStillGivesItsColumn()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
        using (var package = new ExcelPackage(new FileInfo(path)))
        {
            var sheet = package.Workbook.Worksheets.Add("S");
            sheet.Cells[1, 1].Value = "Tag"; sheet.Cells[1, 3].Value = "Qty";
            sheet.Cells[2, 1].Value = "E1"; sheet.Cells[2, 2].Value = "x"; sheet.Cells[2, 3].Value = 3;
            package.Save();
        }
        // An empty B1 header is still expected to give a column, so three columns result and Qty
        // keeps its cell "3".
        var table = myXL_EPPlus.GetDataTableFromExcel(path, 1, 0);
        Assert.Equal(3, table.Columns.Count);
        Assert.Equal("3", table.Rows[0]["Qty"]);
    }

    [Fact]
    public void StartRowZeroGivesGeneratedNames()
    {
        // Start row 0 means no header row: names are generated, and all four rows, the header text
        // included, are read as data.
        var table = myXL_EPPlus.GetDataTableFromExcel(Workbook(), 0, 0);
        Assert.Equal(new[] { "Column 1", "Column 2" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(4, table.Rows.Count);
    }

    [Fact]
    public void AMissingFileGivesTheErrorTable()
    {
        // A file that cannot be opened gives a one-column table named "error" with one row instead
        // of an exception.
        var table = myXL_EPPlus.GetDataTableFromExcel("/no/such/file.xlsx", 1, 0);
        Assert.Equal("error", Assert.Single(table.Columns.Cast<DataColumn>()).ColumnName);
        Assert.Single(table.Rows);
    }
}

public class ClassComparerTests
{
    public class Inner { public string Label { get; set; } }
    /// <summary>
    /// Sample mixes a string, an int, a list, a nested class, an array of it and a DontCopy
    /// property, so each copy rule meets its case.
    /// </summary>
    public class Sample
    {
        public string Name { get; set; }
        public int Qty { get; set; }
        public List<int> Ids { get; set; }
        public Inner Inner { get; set; }
        public Inner[] Parts { get; set; }
        [DontCopy(true)] public string Secret { get; set; }
    }
    public class Slim { public string Name { get; set; } }

    [Fact]
    public void DifferencesAreTheChangedPropertiesByName()
    {
        var a = new Sample { Name = "a", Qty = 1, Ids = new List<int> { 1 } };
        var b = new Sample { Name = "b", Qty = 1, Ids = new List<int> { 1 } };
        var diff = ClassComparer.GetDifferenceOfClassInstances(a, b);
        // Only Name differs, and its entry holds the old and new values as a pair.
        Assert.Equal(("a", "b"), Assert.Single(diff).Value);
        Assert.Equal("Name", diff.Keys.Single());

        // Slim shares only Name with Sample, so Qty, found on Sample alone, is expected not to be
        // reported.
        var toSlim = ClassComparer.GetDifferenceOfClassInstances<object>(new Sample { Name = "a", Qty = 2 }, new Slim { Name = "z" });
        Assert.Equal(new[] { "Name" }, toSlim.Keys);
    }

    [Fact]
    public void ACellsTagsBoxIsNoDifferenceOfItsOwn()
    {
        var cell = new RFCommon.Zone { Tags = "E1" };
        // The copy is taken before the edits, so it keeps the old Tags and SimpleIndex to compare
        // against.
        var original = ClassComparer.DeepCopyReflection(cell);
        cell.Tags = "E1 E2";
        cell.SimpleIndex = 3;
        // Tags is keyed by its translation, which needs WPF's resources and so is skipped here;
        // TagsBox, worked out from Tags, must not be logged beside it.
        Assert.Equal(new[] { "SimpleIndex" }, ClassComparer.GetDifferenceOfClassInstances<object>(original, cell).Keys);
    }

    [Fact]
    public void ReflectionCopyCopiesNestedClassesSharesSystemValuesAndSkipsDontCopy()
    {
        var source = new Sample { Name = "n", Ids = new List<int> { 5 }, Inner = new Inner { Label = "x" }, Parts = new[] { new Inner() }, Secret = "s" };
        var copy = ClassComparer.DeepCopyReflection(source);
        // The Inner[] array and the List<int> are expected to be the very same objects, while the
        // nested Inner is a fresh one with the same Label.
        Assert.Same(source.Parts, copy.Parts);
        Assert.Equal("x", copy.Inner.Label);
        Assert.NotSame(source.Inner, copy.Inner);
        Assert.Same(source.Ids, copy.Ids);
        // The property marked DontCopy(true) is left at its default in the copy.
        Assert.Null(copy.Secret);
    }

    [Fact]
    public void XmlAndJsonCopiesAreDeep()
    {
        var source = new Sample { Name = "n", Ids = new List<int> { 5 }, Inner = new Inner { Label = "x" } };
        // Unlike the reflection copy, both serializer copies rebuild the list, which must still
        // hold 5.
        foreach (var copy in new[] { source.DeepCopyXML(), source.DeepCopyJSON() })
        {
            Assert.Equal("x", copy.Inner.Label);
            Assert.NotSame(source.Ids, copy.Ids);
            Assert.Equal(new[] { 5 }, copy.Ids);
        }
    }

    [Fact]
    public void NullableIsNotNumericButAnEnumIs()
    {
        Assert.True(typeof(decimal).IsNumericType());
        Assert.False(typeof(int?).IsNumericType());
        Assert.True(typeof(DocStatus).IsNumericType());
        Assert.False(typeof(string).IsNumericType());
    }
}

public class TextHelperTests
{
    [Fact]
    public void XmlValuesAreAddedUpdatedAndReadBack()
    {
        // Starting from an empty string builds a new document, and writing "hy" again replaces its
        // value instead of adding a second entry.
        string xml = Extensions.WriteValueToXML("", "hy", "Բարև");
        xml = Extensions.WriteValueToXML(xml, "Русский", "Привет");
        xml = Extensions.WriteValueToXML(xml, "hy", "Ողջույն");
        Assert.Equal("Ողջույն", Extensions.GetValueFromXML(xml, "hy"));
        // The key is looked up ignoring case, and an absent key gives "", not null.
        Assert.Equal("Привет", Extensions.GetValueFromXML(xml, "русский"));
        Assert.Equal("", Extensions.GetValueFromXML(xml, "en"));
    }

    [Fact]
    public void AnEmptiedIconElementIsKeptAndAnotherRemoved()
    {
        string xml = Extensions.WriteIconToXML("", "icon", "A");
        xml = Extensions.WriteIconToXML(xml, "size", "12");
        xml = Extensions.WriteIconToXML(xml, "icon", "");
        xml = Extensions.WriteIconToXML(xml, "size", "");
        Assert.Contains("<icon", xml);
        Assert.DoesNotContain("<size", xml);
    }

    [Fact]
    public void SmallStringRules()
    {
        Assert.Equal("0x00FF10", new byte[] { 0, 255, 16 }.ToVarbinary());
        Assert.Equal("", "".RemoveLastChar());
        Assert.Equal("ab", "abc".RemoveLastChar());
        // Slash, plus, backslash and dot each become a hyphen, and the brackets are dropped.
        Assert.Equal("a-b-c-d-ef", "a/b+c\\d.[e]f".RemoveBads());
        // The comma is passed over and each word gives its first letter in upper case; text of
        // only spaces gives null.
        Assert.Equal("JRT", "john, ronald tolkien".GetInitials());
        Assert.Null(" ".GetInitials());
        Assert.Contains("<Amount>2.5</Amount>", new QuaberexMoney { Amount = 2.5m }.QuaberexSerializeToStringAsXML());
    }

    enum Plain { One }

    [Fact]
    public void EnumDescriptionOrName()
    {
        // A member with a description is expected to return that text untranslated, and one
        // without returns its name.
        Assert.Equal("C_ENUM_NEW", EnumExtensions.GetEnumDescription(DocStatus.New));
        Assert.Equal("One", EnumExtensions.GetEnumDescription(Plain.One));
    }

    [Fact]
    public void HiddenTextComesBackAndForeignTextGivesNull()
    {
        // Text with symbols and a non-Latin letter must survive the round trip, the hidden form
        // must differ from the input, and text that Hide did not produce gives null from UnHide.
        Assert.Equal("pa$$ Ֆ", "pa$$ Ֆ".Hide().UnHide());
        Assert.NotEqual("pa$$", "pa$$".Hide());
        Assert.Null("not hidden".UnHide());
    }

    [Fact]
    public void ActionCommandRunsItsActionWithTheParameter()
    {
        object got = null;
        new ActionCommand(p => got = p).Execute(42);
        Assert.Equal(42, got);
    }
}

public class ValidationTests
{
    [Fact]
    public void SetErrorPrefixesAndSkipsDuplicatesAndClearErrorsRemovesAProperty()
    {
        var vm = new BaseViewModel();
        vm.SetError(new ValidationErrorObject("Name", "required", SeverityLevel.Error));
        vm.SetError(new ValidationErrorObject("Name", "required", SeverityLevel.Error));
        vm.SetError(new ValidationErrorObject("Qty", "low", SeverityLevel.Warning));
        // Both severities get the same symbol and a space before the message, and the repeated
        // Name error is stored once.
        Assert.Equal(new[] { "🛈 required", "🛈 low" }, vm.ValidationErrors.Select(e => e.Error));

        vm.ClearErrors("Name");
        // ClearErrors drops the Name entry and keeps the one for Qty.
        Assert.Equal("Qty", Assert.Single(vm.ValidationErrors).Property);
    }

    [Fact]
    public void LocalErrorsAreAddedReadAndRemovedWithNotice()
    {
        var vm = new BaseViewModel();
        var changed = new List<string>();
        vm.ErrorsChanged += (s, e) => changed.Add(e.PropertyName);

        vm.AddError("Name", "first");
        vm.AddError("Name", "second");
        Assert.True(vm.HasErrors);
        // A second AddError for the same property replaces the first message rather than adding to
        // it.
        Assert.Equal(new[] { "second" }, vm.GetErrors("Name").Cast<string>());

        vm.RemoveError("Name");
        Assert.False(vm.HasErrors);
        // After removal GetErrors still returns an empty sequence, not null, since Cast would
        // throw on null.
        Assert.Empty(vm.GetErrors("Name").Cast<object>());
        // ErrorsChanged is raised once for each of the two adds and once for the removal.
        Assert.Equal(new[] { "Name", "Name", "Name" }, changed);
    }

    [Fact]
    public void EachSeverityHasItsColour()
    {
        Assert.Equal(new[] { "Red", "Red", "Orange", "Green" },
            new[] { SeverityLevel.Error, SeverityLevel.DataError, SeverityLevel.Warning, SeverityLevel.Info }
                .Select(s => new ValidationErrorObject("p", "e", s).Color));
    }
}
