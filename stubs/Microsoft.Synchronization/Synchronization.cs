// Small working replacement for Microsoft Sync Framework 2.1 (Microsoft.Synchronization, .Data,
// .Data.SqlServer), which is not served: only the types and members that MSDatabaseSyncClass calls.
// A scope is recorded in each database in the table [dbo].[<ObjectPrefix>scope_info]; a download
// copies the scope's tables from the remote provider's database into the local one by primary key.
// All work goes through System.Data.SqlClient.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServer;

namespace Microsoft.Synchronization
{
    public enum SyncDirectionOrder { Upload, Download, UploadAndDownload, DownloadAndUpload }

    public class SyncException : Exception
    {
        public SyncException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class SyncOrchestratorStateChangedEventArgs : EventArgs { }

    public class SyncOrchestrator
    {
        public object LocalProvider { get; set; }
        public object RemoteProvider { get; set; }
        public SyncDirectionOrder Direction { get; set; }

        /// <summary>Pulls the scope's rows from RemoteProvider into LocalProvider; only Download is offered.</summary>
        public object Synchronize()
        {
            // The Sync Framework orchestrator also runs uploads and two-way syncs; this stub
            // throws for any direction but Download.
            if (Direction != SyncDirectionOrder.Download) throw new SyncException("Only SyncDirectionOrder.Download is supported.");
            var remote = (SqlSyncProvider)RemoteProvider;
            var local = (SqlSyncProvider)LocalProvider;
            var tables = remote.Store.ScopeTables(remote.ScopeName);
            if (tables.Count == 0) throw new DbNotProvisionedException($"The scope '{remote.ScopeName}' is not provisioned on the remote database.");
            if (local.Store.ScopeTables(local.ScopeName).Count == 0) throw new DbNotProvisionedException($"The scope '{local.ScopeName}' is not provisioned on the local database.");
            int applied = 0;
            foreach (var table in tables)
            {
                var source = remote.Store.Read(table);
                var target = local.Store.Read(table);
                var keys = source.PrimaryKey.Select(c => c.ColumnName).ToArray();
                foreach (DataRow row in source.Rows)
                {
                    var existing = target.Rows.Find(keys.Select(k => row[k]).ToArray());
                    // Changes are found by comparing every column of rows matched by primary key,
                    // not through change-tracking metadata as in the Sync Framework, and rows gone
                    // from the remote database are never deleted locally.
                    if (existing != null && source.Columns.Cast<DataColumn>().All(c => Equals(row[c.ColumnName], existing[c.ColumnName]))) continue;
                    try
                    {
                        local.Store.Write(table, row, keys, existing != null);
                        applied++;
                    }
                    catch (Exception ex)
                    {
                        local.RaiseApplyChangeFailed(ex, row, existing);
                    }
                }
                remote.RaiseSyncProgress(table);
                local.RaiseSyncProgress(table);
            }
            // The Sync Framework returns a SyncOperationStatistics object; this stub returns the
            // number of rows written, boxed as an int.
            return applied;
        }
    }
}

namespace Microsoft.Synchronization.Data
{
    public class DbSyncException : SyncException { public DbSyncException(string message, Exception inner = null) : base(message, inner) { } }
    public class DbNotProvisionedException : DbSyncException { public DbNotProvisionedException(string message) : base(message) { } }
    public class DbMetadataSyncException : DbSyncException { public DbMetadataSyncException(string message) : base(message) { } }
    public class DbOutdatedSyncException : DbSyncException { public DbOutdatedSyncException(string message) : base(message) { } }

    public class DbSyncTableDescription
    {
        public string TableName { get; set; }
        public List<string> Columns { get; } = new List<string>();
        public List<string> PkColumns { get; } = new List<string>();
    }

    public class DbSyncScopeDescription
    {
        public DbSyncScopeDescription(string scopeName) { ScopeName = scopeName; }
        public string ScopeName { get; }
        public Collection<DbSyncTableDescription> Tables { get; } = new Collection<DbSyncTableDescription>();
    }

    public class DbSyncConflict
    {
        public DataTable LocalChange { get; set; }
        public DataTable RemoteChange { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class DbApplyChangeFailedEventArgs : EventArgs
    {
        public DbSyncConflict Conflict { get; set; }
        public object Context { get; set; }
        public Exception Error { get; set; }
    }

    public class DbSyncTableProgress
    {
        public string TableName { get; set; }
    }

    public class DbSyncProgressEventArgs : EventArgs
    {
        public DbSyncTableProgress TableProgress { get; set; }
    }
}

namespace Microsoft.Synchronization.Data.SqlServer
{
    /// <summary>The scope table of one database and the reads and writes of its rows.</summary>
    internal class SyncStore
    {
        readonly SqlConnection connection;
        readonly string prefix;
        public SyncStore(SqlConnection connection, string prefix) { this.connection = connection; this.prefix = prefix; }

        string ScopeTable => "[dbo].[" + prefix + "scope_info]";

        T Use<T>(Func<T> work)
        {
            bool opened = connection.State != ConnectionState.Open;
            if (opened) connection.Open();
            try { return work(); } finally { if (opened) connection.Close(); }
        }

        public int Execute(string sql, params (string, object)[] values) => Use(() =>
        {
            var command = new SqlCommand(sql, connection);
            foreach (var (name, value) in values) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            return command.ExecuteNonQuery();
        });

        public DataTable Read(string table)
        {
            var set = new DataSet();
            new SqlDataAdapter("SELECT * FROM " + table, connection) { MissingSchemaAction = MissingSchemaAction.AddWithKey }.Fill(set, table);
            return set.Tables[0];
        }

        /// <summary>The tables recorded for the scope; none when nothing is provisioned under the prefix.</summary>
        public List<string> ScopeTables(string scope)
        {
            try { return Read(ScopeTable).Rows.Cast<DataRow>().Where(r => (string)r["scope_name"] == scope).Select(r => (string)r["table_name"]).ToList(); }
            catch (SqlException) { return new List<string>(); }
        }

        public void Provision(DbSyncScopeDescription scope)
        {
            try { Read(ScopeTable); }
            catch (SqlException) { Execute("CREATE TABLE " + ScopeTable + " ([scope_name] NVARCHAR(100) NOT NULL, [table_name] NVARCHAR(256) NOT NULL)"); }
            foreach (var table in scope.Tables)
                Execute("INSERT INTO " + ScopeTable + " ([scope_name], [table_name]) VALUES (@scope, @table)", ("scope", scope.ScopeName), ("table", table.TableName));
        }

        public void Deprovision()
        {
            try { Read(ScopeTable); } catch (SqlException) { return; }
            // Drops only the scope table, which holds every scope recorded under this prefix.
            Execute("DROP TABLE " + ScopeTable);
        }

        public void Write(string table, DataRow row, string[] keys, bool update)
        {
            var columns = row.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            var values = columns.Select((c, i) => ("p" + i, row[c])).ToArray();
            string sql = update
                ? "UPDATE " + table + " SET " + string.Join(", ", columns.Select((c, i) => "[" + c + "] = @p" + i).Where((s, i) => !keys.Contains(columns[i])))
                  + " WHERE " + string.Join(" AND ", keys.Select(k => "[" + k + "] = @p" + columns.IndexOf(k)))
                : "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(c => "[" + c + "]")) + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            Execute(sql, values);
        }
    }

    public static class SqlSyncDescriptionBuilder
    {
        /// <summary>Reads the table's columns and primary key; throws when the table does not exist.</summary>
        public static DbSyncTableDescription GetDescriptionForTable(string tableName, SqlConnection connection)
        {
            var set = new DataSet();
            new SqlDataAdapter("SELECT * FROM " + tableName + " WHERE 1 = 0", connection) { MissingSchemaAction = MissingSchemaAction.AddWithKey }.Fill(set, tableName);
            var description = new DbSyncTableDescription { TableName = tableName };
            description.Columns.AddRange(set.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            description.PkColumns.AddRange(set.Tables[0].PrimaryKey.Select(c => c.ColumnName));
            if (description.PkColumns.Count == 0) throw new DbSyncException($"The table {tableName} has no primary key.");
            return description;
        }
    }

    public class SqlSyncScopeProvisioning
    {
        readonly SqlConnection connection;
        readonly DbSyncScopeDescription scope;
        public SqlSyncScopeProvisioning(SqlConnection connection, DbSyncScopeDescription scopeDescription) { this.connection = connection; scope = scopeDescription; }

        public int CommandTimeout { get; set; }
        public string ObjectPrefix { get; set; } = "";
        public bool UseBulkProceduresDefault { get; private set; } = true;
        /// <summary>
        /// Only stored; nothing in this stub reads it.
        /// </summary>
        public void SetUseBulkProceduresDefault(bool value) { UseBulkProceduresDefault = value; }

        public bool ScopeExists(string scopeName) => new SyncStore(connection, ObjectPrefix).ScopeTables(scopeName).Count > 0;

        public void Apply()
        {
            if (ScopeExists(scope.ScopeName)) throw new DbSyncException($"The scope '{scope.ScopeName}' already exists.");
            // Only writes the scope's table names into the scope table, whereas the Sync Framework
            // also creates tracking tables, triggers and stored procedures.
            new SyncStore(connection, ObjectPrefix).Provision(scope);
        }
    }

    public class SqlSyncScopeDeprovisioning
    {
        readonly SqlConnection connection;
        public SqlSyncScopeDeprovisioning(SqlConnection connection) { this.connection = connection; }
        public string ObjectPrefix { get; set; } = "";
        public void DeprovisionStore() { new SyncStore(connection, ObjectPrefix).Deprovision(); }
    }

    public class SqlSyncProvider
    {
        /// <summary>
        /// objectSchema is ignored here; the scope table is always looked up in dbo.
        /// </summary>
        public SqlSyncProvider(string scopeName, SqlConnection connection, string objectPrefix, string objectSchema)
        {
            ScopeName = scopeName;
            Store = new SyncStore(connection, objectPrefix);
        }

        public string ScopeName { get; }
        /// <summary>
        /// Stored but ignored; the commands run with SqlCommand's default timeout.
        /// </summary>
        public int CommandTimeout { get; set; }
        internal SyncStore Store { get; }

        public event EventHandler<DbSyncProgressEventArgs> SyncProgress;
        public event EventHandler<DbApplyChangeFailedEventArgs> ApplyChangeFailed;

        internal void RaiseSyncProgress(string table) =>
            SyncProgress?.Invoke(this, new DbSyncProgressEventArgs { TableProgress = new DbSyncTableProgress { TableName = table } });

        internal void RaiseApplyChangeFailed(Exception error, DataRow remote, DataRow local)
        {
            DataTable Rows(params DataRow[] rows) { var t = remote.Table.Clone(); foreach (var row in rows) t.ImportRow(row); return t; }
            ApplyChangeFailed?.Invoke(this, new DbApplyChangeFailedEventArgs
            {
                Error = error,
                Context = this,
                Conflict = new DbSyncConflict { ErrorMessage = error.Message, RemoteChange = Rows(remote), LocalChange = local != null ? Rows(local) : Rows() }
            });
        }
    }
}
