/*
 * Runs the T-SQL helpers of QuaberexServerActions against a local SQL Server and checks the
 * connection strings and server addresses built from SqlConnectionSettings. Every test sets the
 * static sqlsett first, and the shared collection name keeps these tests from running in parallel
 * with others of that collection. The helpers are checked for their results on success and for the
 * null or false answers they give when a statement or connection fails. SaveLog is checked by
 * reading back the row it writes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;
using GarlaNix;
using Xunit;

/// <summary>
/// The last argument, 42, is the value SaveLog is expected to store as ClassType for this type.
/// </summary>
[DisplayClassAs("C_SAMPLE", "Samples", "ICON", "__SAMPLES", 42)]
public class LoggedSample { }

[Collection("sqlsett")]
public class SqlJobsTests
{
    /// <summary>
    /// The constructor flag picks among the connection string forms checked in
    /// ConnStringHasFourForms; the server defaults to the local machine.
    /// </summary>
    static SqlConnectionSettings Settings(string server = "localhost") =>
        new SqlConnectionSettings(true) { Server = server, DB = "RFCommon", UseWindowsIntegratedSecurity = true };

    [Fact]
    public void NonQueryCreatesAndFillsATableThatSelectAndScalarReadBack()
    {
        QuaberexServerActions.sqlsett = Settings();
        // Three-part names tie the statements to the Shop database whatever database the settings
        // name.
        Assert.True(QuaberexServerActions.TSQL_NONQUERY("CREATE TABLE [Shop].[dbo].[Items] ([ID] INT IDENTITY(1,1) PRIMARY KEY, [Name] NVARCHAR(50), [Qty] INT);"));
        Assert.True(QuaberexServerActions.TSQL_NONQUERY("INSERT INTO [Shop].[dbo].[Items] ([Name], [Qty]) VALUES (N'Пала', 3), (N'Box', 4);"));

        var table = QuaberexServerActions.TSQL_SELECT("SELECT * FROM [Shop].[dbo].[Items] WHERE [Name] = N'Пала';");
        Assert.Single(table.Rows);
        // Only the first row has that name; its Qty of 3 plus the other row's 4 gives the sum of
        // 7.
        Assert.Equal(3, table.Rows[0]["Qty"]);
        Assert.Equal(7, QuaberexServerActions.TSQL_SCALAR("SELECT SUM([Qty]) FROM [Shop].[dbo].[Items];"));
    }

    [Fact]
    public void AFailingStatementGivesEachFunctionsOwnAnswer()
    {
        QuaberexServerActions.sqlsett = Settings();
        const string bad = "SELECT * FROM [Shop].[dbo].[NoSuchTable];";
        // On failure the select and scalar helpers give null and the plain non-query gives false,
        // while the last variant hands back the SqlException instead of throwing it.
        Assert.Null(QuaberexServerActions.TSQL_SELECT(bad));
        Assert.Null(QuaberexServerActions.TSQL_SCALAR(bad));
        Assert.False(QuaberexServerActions.TSQL_NONQUERY(bad));
        var error = Assert.IsType<SqlException>(QuaberexServerActions.TSQL_NONQUERY_WITH_EXCEPTION(bad));
        Assert.True(error.Number > 0);
    }

    [Fact]
    public void MakeConnectionGivesNullWhenTheServerCannotBeReached()
    {
        // An empty server name cannot connect, so no connection comes back and the non-query
        // reports false rather than throwing.
        QuaberexServerActions.sqlsett = Settings("");
        Assert.Null(QuaberexServerActions.TSQL_MakeConnection());
        Assert.False(QuaberexServerActions.TSQL_NONQUERY("SELECT 1;"));
    }

    [Fact]
    public async Task SaveLogWritesOneRowWithTheDifferencesAndTheClassId()
    {
        QuaberexServerActions.sqlsett = Settings();
        // schema.sql is read from the test output folder and run as a single batch before the log
        // table is written and read.
        Assert.True(QuaberexServerActions.TSQL_NONQUERY(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"))));
        var differences = new Dictionary<string, (object, object)> { ["Name"] = ("old", "it's new") };

        await QuaberexServerActions.SaveLog(typeof(LoggedSample), 5, 7, OperationNature.Update, QuaberexDocTypes.Invoice, "RFCommon", differences);

        var rows = QuaberexServerActions.TSQL_SELECT("SELECT * FROM [RFCommon_LOGS].[dbo].[ax_CrudLogs];").Rows;
        Assert.Single(rows);
        // Each difference becomes [name] "old"->"new"; the apostrophe in the new value comes back
        // intact.
        Assert.Equal("[Name] \"old\"->\"it's new\"", rows[0]["MetaData"]);
        Assert.Equal(42, rows[0]["ClassType"]);
        Assert.Equal(5, rows[0]["IDEntity"]);
        // IDEntity is the second argument, and OperationNature is stored as a byte.
        Assert.Equal((byte)OperationNature.Update, rows[0]["OperationNature"]);
    }

    [Fact]
    public void ConnStringHasFourForms()
    {
        // A TimeOut of 0 on this remote form yields 5 seconds; the other forms keep 30.
        var remoteSspi = new SqlConnectionSettings(true) { Server = "srv,1433", UseWindowsIntegratedSecurity = true, TimeOut = 0 };
        var localWindows = new SqlConnectionSettings(false) { Server = @".\SQLEXPRESS", UseWindowsIntegratedSecurity = true };
        var remoteLogin = new SqlConnectionSettings(true) { Server = "srv", User = "u", Password = "p" };
        var localDb = new SqlConnectionSettings(false) { Server = @"(LocalDB)\MSSQLLocalDB" };

        Assert.Equal("Server=srv,1433; Connection Timeout=5; Integrated Security=SSPI;", remoteSspi.ConnString);
        Assert.Equal(@"Server=.\SQLEXPRESS; Connection Timeout=30; Integrated Security=SSPI;", localWindows.ConnString);
        Assert.Equal("Server=srv; USER ID=u; Password=p; Connection Timeout=30;Encrypt=true; TrustServerCertificate=false; Integrated Security = false;", remoteLogin.ConnString);
        Assert.Equal(@"Server=(LocalDB)\MSSQLLocalDB; Connection Timeout=30; Integrated Security = false;", localDb.ConnString);
        // With Windows security not set, this local instance gets true, whereas the LocalDB server
        // above gets false.
        Assert.EndsWith("Integrated Security = true;", new SqlConnectionSettings(false) { Server = @".\SQLEXPRESS" }.ConnString);
    }

    [Fact]
    public void ServerAddressRulesForHostPortAndLocalInstance()
    {
        QuaberexServerActions.sqlsett = Settings("dbhost,1433");
        // The port after the comma is dropped.
        Assert.Equal("dbhost", CommonActions.GetSqlServerIP());
        Assert.Equal("dbhost", CommonActions.GetIPHost());

        QuaberexServerActions.sqlsett = Settings(@".\SQLEXPRESS");
        // A local instance name beginning with .\ maps to localhost.
        Assert.Equal("localhost", CommonActions.GetSqlServerIP());
        Assert.Equal("localhost", CommonActions.GetIPHost());

        Assert.True(CommonActions.PingHost(@".\SQLEXPRESS"));
        Assert.True(CommonActions.PingHost("localhost,1433"));
        Assert.False(CommonActions.PingHost(" "));
        // The bool overload is expected to succeed here while sqlsett still points at the local
        // instance.
        Assert.True(CommonActions.PingHost(false));
    }
}
