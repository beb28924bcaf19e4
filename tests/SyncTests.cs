/*
 * Exercises MSDatabaseSyncClass by syncing pairs of new databases, a provider and a receiver, that
 * share the same seventeen tables. Helpers create the databases under names unique to each call,
 * run statements and read tables back, while Listen collects the messages raised through the
 * static message and count events. The tests check that rows and later updates reach the receiver
 * and that a table missing on the provider is reported without an exception. They also check that
 * CleanUp removes the sync scope from both sides so that a later sync provisions it again, and how
 * database names are added to connection strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using GarlaNix.Classes.AppHelpers;
using Xunit;

[Collection("sqlsett")]
public class SyncTests
{
    /// <summary>
    /// The seventeen tables the sync is expected to cover; after a sync, the provider's
    /// ZZ_scope_info holds one row for each.
    /// </summary>
    static readonly string[] Tables = { "Campaigns", "Constants", "CurrentPositions", "MobileEquipment", "ObjectFamilies", "ObjectList", "ObjectValues",
        "Phrases", "Readers", "Responsibles", "StatusLog", "Statuses", "TaggedProducts", "TagsLog", "Units", "Zones", "LifeCycleLogs" };

    static void Run(string connection, string sql)
    {
        using var cn = new SqlConnection(connection);
        cn.Open();
        // The connection is disposed at the end of the method, and the command is not kept.
        new SqlCommand(sql, cn).ExecuteNonQuery();
    }

    static DataTable Read(string connection, string sql)
    {
        var set = new DataSet();
        // Fill opens and closes the adapter's connection itself, so no Open is needed here.
        new SqlDataAdapter(sql, new SqlConnection(connection)).Fill(set, "t");
        return set.Tables[0];
    }

    static (string provider, string receiver) TwoDatabases(IEnumerable<string> providerTables)
    {
        // A new id per call keeps each test's databases apart.
        string id = Guid.NewGuid().ToString("N");
        string provider = $"Server=localhost; Database=Prov{id};", receiver = $"Server=localhost; Database=Recv{id};";
        foreach (var t in Tables)
        {
            string create = $"CREATE TABLE [dbo].[{t}] ([ID] INT IDENTITY(1,1) PRIMARY KEY, [Name] NVARCHAR(50));";
            // The receiver always gets every table, but the provider gets only those asked for, so
            // a test can leave one out.
            if (providerTables.Contains(t)) Run(provider, create);
            Run(receiver, create);
        }
        return (provider, receiver);
    }

    static List<string> Listen()
    {
        var said = new List<string>();
        // Handlers are never removed from these static events, so every earlier list keeps
        // receiving later messages too; a new list starts empty and so holds only what follows.
        MSDatabaseSyncClass.MessageCallBackEvent += (s, m) => said.Add(m);
        MSDatabaseSyncClass.CountCallBackEvent += (s, m) => said.Add(m);
        return said;
    }

    [Fact]
    public void StartSyncBringsTheProvidersRowsAndAChangedRowLater()
    {
        var (provider, receiver) = TwoDatabases(Tables);
        Run(provider, "INSERT INTO [dbo].[Zones] ([Name]) VALUES (N'A1'), (N'A2'); INSERT INTO [dbo].[ObjectList] ([Name]) VALUES (N'P1');");
        var said = Listen();

        MSDatabaseSyncClass.StartSync(provider, receiver, 30, "unused");

        // Rows arrive in ID order with their names unchanged.
        Assert.Equal(new[] { "A1", "A2" }, Read(receiver, "SELECT [Name] FROM [dbo].[Zones] ORDER BY [ID]").Rows.Cast<DataRow>().Select(r => r[0]));
        Assert.Single(Read(receiver, "SELECT * FROM [dbo].[ObjectList]").Rows);
        // Messages mark the start, a finalizing step per side and table, and the end; none may
        // contain ERR.
        Assert.Contains(said, m => m.StartsWith("A Start Sync Databases"));
        Assert.Contains(said, m => m.StartsWith("Finalizing Remote [dbo].[Zones]"));
        Assert.Contains(said, m => m.StartsWith("Finalizing Provider [dbo].[LifeCycleLogs]"));
        Assert.Contains(said, m => m.StartsWith("Start Sync Databases synchronized"));
        Assert.DoesNotContain(said, m => m.Contains("ERR"));

        Run(provider, "UPDATE [dbo].[Zones] SET [Name] = N'A1-moved' WHERE [ID] = 1;");
        // A second sync over the already provisioned pair carries the update of row 1.
        MSDatabaseSyncClass.StartSync(provider, receiver, 30, "unused");
        Assert.Equal("A1-moved", Read(receiver, "SELECT [Name] FROM [dbo].[Zones] WHERE [ID] = 1").Rows[0][0]);
    }

    [Fact]
    public void AListedTableMissingOnTheProviderIsReportedAndNothingThrows()
    {
        // Units is left out of the provider only.
        var (provider, receiver) = TwoDatabases(Tables.Where(t => t != "Units"));
        var said = Listen();

        MSDatabaseSyncClass.StartSync(provider, receiver, 30, "unused");

        Assert.Contains(said, m => m.StartsWith("ERR:INIT:") && m.Contains("Units"));
        Assert.Contains(said, m => m.StartsWith("ERR:SYNC:001"));
        // The sync still runs to its end and reports that it finished after the errors.
        Assert.Contains(said, m => m.StartsWith("Finished within"));
    }

    [Fact]
    public void CleanUpDeprovisionsBothSidesAndALaterSyncProvisionsAgain()
    {
        var (provider, receiver) = TwoDatabases(Tables);
        Listen();
        MSDatabaseSyncClass.StartSync(provider, receiver, 30, "unused");
        // Taken after the first sync, so it holds only the cleanup messages.
        var said = Listen();

        MSDatabaseSyncClass.DataSynchronizer.CleanUp(provider, receiver, "unused");

        Assert.Contains(said, m => m.StartsWith("PROVIDER CLEANED OK"));
        Assert.Contains(said, m => m.StartsWith("CLIENT CLEANED OK"));
        // The scope table is gone from the receiver, so querying it fails.
        Assert.Throws<SqlException>(() => Read(receiver, "SELECT * FROM [dbo].[ZZ_scope_info]"));

        Run(provider, "INSERT INTO [dbo].[Units] ([Name]) VALUES (N'kg');");
        MSDatabaseSyncClass.StartSync(provider, receiver, 30, "unused");
        Assert.Single(Read(receiver, "SELECT * FROM [dbo].[Units]").Rows);
        // The new sync provisions again: 17 scope rows, one for each listed table.
        Assert.Equal(17, Read(provider, "SELECT * FROM [dbo].[ZZ_scope_info]").Rows.Count);
    }

    [Fact]
    public void AddDatabaseToConnectionStringRules()
    {
        Listen();
        // The expected strings below carry X, the name passed to CleanUp here.
        MSDatabaseSyncClass.DataSynchronizer.CleanUp(@".\SQLEXPRESS", "Server=.; ", "X");
        var (provider, receiver) = MSDatabaseSyncClass.AddDatabaseToConnectionString(@".\SQLEXPRESS", "Server=remote; ");
        // A bare server name becomes a full string with Windows security, while a string that has
        // Server= gets the database appended.
        Assert.Equal(@"server=.\SQLEXPRESS; Database = X; Integrated security=true; ", provider);
        Assert.Equal("Server=remote;  Database = X;", receiver);

        var named = MSDatabaseSyncClass.AddDatabaseToConnectionString("Server=a; Initial Catalog=Y;", "Server=b; DATABASE=Z;");
        // Strings that already name a database, as Initial Catalog or DATABASE in either case,
        // come back unchanged.
        Assert.Equal(("Server=a; Initial Catalog=Y;", "Server=b; DATABASE=Z;"), named);
    }
}
