// Stand-in for Microsoft SQL Server behind the System.Data.SqlClient types that this program calls.
// A server cannot be had here, so the work is handed to SQLite (Microsoft.Data.Sqlite): each database
// is one SQLite file, <name>.db, in the folder named by the environment variable SQLSERVER_STANDIN_FOLDER
// (default: <temp>/sqlserver-standin). The T-SQL that this program writes is turned into SQLite's:
// three-part names [X].[dbo].[T] reach database X, [dbo].[T] the connection's own Database,
// N'...' literals, OUTPUT INSERTED.col, IDENTITY columns and CREATE DATABASE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public sealed class SqlException : DbException
    {
        /// <summary>
        /// Number holds SQLite's error code (or 1), or 53 and 4060 from Open, not the SQL Server
        /// error number that SqlClient reports for a failed statement.
        /// </summary>
        internal SqlException(string message, int number, Exception inner = null) : base(message, inner) { Number = number; }
        public int Number { get; }
    }

    public sealed class SqlConnection : IDisposable
    {
        internal SqliteConnection Inner;
        readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public SqlConnection() { }
        public SqlConnection(string connectionString) { ConnectionString = connectionString; }

        public string ConnectionString { get; set; }
        public string Database { get; private set; }
        public ConnectionState State => Inner != null ? ConnectionState.Open : ConnectionState.Closed;

        public static string Folder => Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_FOLDER") is string f && f.Length > 0
            ? f : Path.Combine(Path.GetTempPath(), "sqlserver-standin");

        public void Open()
        {
            if (string.IsNullOrWhiteSpace(ConnectionString)) throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            if (Inner != null) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            string Value(params string[] keys) => keys.Where(builder.ContainsKey).Select(k => builder[k]?.ToString().Trim()).FirstOrDefault(v => !string.IsNullOrEmpty(v));
            if (Value("Server", "Data Source", "Address") == null)
                throw new SqlException("A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server was not found or was not accessible.", 53);
            Database = Value("Database", "Initial Catalog") ?? "master";
            try
            {
                Directory.CreateDirectory(Folder);
                Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FileOf(Database), Pooling = false }.ToString());
                Inner.Open();
            }
            catch (Exception ex)
            {
                Inner = null;
                throw new SqlException("Cannot open database \"" + Database + "\" requested by the login. " + ex.Message, 4060, ex);
            }
        }

        public void Close() { Inner?.Dispose(); Inner = null; attached.Clear(); }
        public void Dispose() { Close(); }

        static string FileOf(string db) => Path.Combine(Folder, db + ".db");

        static readonly Regex ThreePart = new Regex(@"(?:\[(?<db>[^\]]+)\]\.)?\[dbo\]\.", RegexOptions.IgnoreCase);
        static readonly Regex Output = new Regex(@"\)\s*OUTPUT\s+INSERTED\.(?<col>\[?\w+\]?)\s*VALUES\s*(?<values>\(.*\))\s*;?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex Identity = new Regex(@"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", RegexOptions.IgnoreCase);
        static readonly Regex CreateDatabase = new Regex(@"CREATE\s+DATABASE\s+\[(?<db>[^\]]+)\]\s*;?", RegexOptions.IgnoreCase);
        static readonly Regex Unicode = new Regex(@"(?<![\w'])N'");

        /// <summary>Turns this program's T-SQL into SQLite's, attaching each database that it names.</summary>
        internal string Translate(string sql)
        {
            // CREATE DATABASE only attaches the file, which SQLite creates if it is missing, so
            // naming a database that already exists raises no error, unlike SQL Server.
            sql = CreateDatabase.Replace(sql, m => { Attach(m.Groups["db"].Value); return ""; });
            sql = ThreePart.Replace(sql, m => m.Groups["db"].Success ? "[" + Attach(m.Groups["db"].Value) + "]." : "");
            sql = Output.Replace(sql, m => ") VALUES " + m.Groups["values"].Value + " RETURNING " + m.Groups["col"].Value + ";");
            // IDENTITY's seed and step are dropped, and a column gets numbers on insert only where
            // SQLite makes it a rowid alias, that is as an INTEGER PRIMARY KEY.
            sql = Identity.Replace(sql, "INTEGER");
            return Unicode.Replace(sql, "'");
        }

        string Attach(string db)
        {
            if (string.Equals(db, Database, StringComparison.OrdinalIgnoreCase)) return "main";
            if (attached.Add(db))
            {
                using var cmd = Inner.CreateCommand();
                cmd.CommandText = "ATTACH DATABASE $file AS [" + db + "]";
                cmd.Parameters.AddWithValue("$file", FileOf(db));
                cmd.ExecuteNonQuery();
            }
            return db;
        }
    }

    public sealed class SqlParameter
    {
        public SqlParameter(string name, object value) { ParameterName = name; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public sealed class SqlParameterCollection : IEnumerable<SqlParameter>
    {
        readonly List<SqlParameter> items = new List<SqlParameter>();
        public int Count => items.Count;
        public SqlParameter AddWithValue(string parameterName, object value) { var p = new SqlParameter(parameterName, value); items.Add(p); return p; }
        /// <summary>
        /// The type and size are ignored, unlike SqlClient, which gives the new parameter that
        /// SqlDbType and Size.
        /// </summary>
        public SqlParameter Add(string parameterName, SqlDbType sqlDbType, int size) => AddWithValue(parameterName, null);
        public IEnumerator<SqlParameter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public sealed class SqlCommand : IDisposable
    {
        public SqlCommand() { }
        public SqlCommand(string cmdText) { CommandText = cmdText; }
        public SqlCommand(string cmdText, SqlConnection connection) { CommandText = cmdText; Connection = connection; }

        public string CommandText { get; set; }
        public SqlConnection Connection { get; set; }
        public int CommandTimeout { get; set; } = 30;
        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public int ExecuteNonQuery() => Run(c => c.ExecuteNonQuery());
        /// <summary>
        /// A whole number within int range comes back as int even from a BIGINT column, where
        /// SqlClient returns long.
        /// </summary>
        public object ExecuteScalar() => Run(c => Typed(c.ExecuteScalar(), null));

        /// <summary>Reads the result into a table whose columns take the .NET types of their SQL Server declarations.</summary>
        internal DataTable ExecuteTable(string name) => Run(c =>
        {
            using var reader = c.ExecuteReader(CommandBehavior.KeyInfo);
            var table = new DataTable(name);
            var schema = reader.GetSchemaTable();
            for (int i = 0; i < reader.FieldCount; i++)
                table.Columns.Add(reader.GetName(i), TypeOf(reader.GetDataTypeName(i)) ?? reader.GetFieldType(i));
            var keys = schema.Rows.Cast<DataRow>().Where(r => r["IsKey"] is true).Select(r => table.Columns[(int)r["ColumnOrdinal"]]).ToArray();
            if (keys.Length > 0 && keys.Length < table.Columns.Count) table.PrimaryKey = keys;
            while (reader.Read())
                table.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => Typed(reader.GetValue(i), table.Columns[i].DataType)).ToArray());
            table.AcceptChanges();
            return table;
        });

        T Run<T>(Func<SqliteCommand, T> work)
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("ExecuteNonQuery requires an open and available Connection. The connection's current state is closed.");
            try
            {
                using var command = Connection.Inner.CreateCommand();
                command.CommandText = Connection.Translate(CommandText);
                command.CommandTimeout = CommandTimeout;
                foreach (var p in Parameters)
                {
                    object v = p.Value ?? DBNull.Value;
                    if (v is Enum) v = Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
                    command.Parameters.AddWithValue(p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName, v);
                }
                return work(command);
            }
            catch (SqliteException ex)
            {
                throw new SqlException(ex.Message, ex.SqliteErrorCode > 0 ? ex.SqliteErrorCode : 1, ex);
            }
        }

        static Type TypeOf(string declared)
        {
            string d = (declared ?? "").ToUpperInvariant();
            if (d == "INT" || d == "INTEGER") return typeof(int);
            if (d == "BIGINT") return typeof(long);
            if (d == "SMALLINT") return typeof(short);
            if (d == "TINYINT") return typeof(byte);
            if (d == "BIT") return typeof(bool);
            if (d.StartsWith("DATE") || d == "SMALLDATETIME") return typeof(DateTime);
            if (d.StartsWith("DECIMAL") || d.StartsWith("NUMERIC") || d == "MONEY") return typeof(decimal);
            if (d == "FLOAT" || d == "REAL") return typeof(double);
            if (d.StartsWith("VARBINARY") || d.StartsWith("BINARY") || d == "IMAGE") return typeof(byte[]);
            if (d.Contains("CHAR") || d.Contains("TEXT") || d == "XML") return typeof(string);
            return null;
        }

        static object Typed(object value, Type type)
        {
            if (value == null || value is DBNull) return value;
            if (type == null) return value is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : value;
            if (type == typeof(byte[]) || type.IsInstanceOfType(value)) return value;
            if (type == typeof(DateTime)) return DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public void Dispose() { }
    }

    public sealed class SqlDataAdapter : IDisposable
    {
        public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection) { SelectCommand = new SqlCommand(selectCommandText, selectConnection); }
        public SqlCommand SelectCommand { get; set; }
        public MissingSchemaAction MissingSchemaAction { get; set; } = MissingSchemaAction.Add;

        /// <summary>Opens a closed connection for the read and closes it again, as SQL Server's adapter does.</summary>
        public int Fill(DataSet dataSet, string srcTable)
        {
            var connection = SelectCommand.Connection;
            bool opened = connection.State != ConnectionState.Open;
            if (opened) connection.Open();
            try
            {
                var table = SelectCommand.ExecuteTable(srcTable);
                if (MissingSchemaAction != MissingSchemaAction.AddWithKey) table.PrimaryKey = null;
                if (dataSet.Tables.Contains(srcTable)) dataSet.Tables[srcTable].Merge(table); else dataSet.Tables.Add(table);
                return table.Rows.Count;
            }
            finally { if (opened) connection.Close(); }
        }

        public void Dispose() { }
    }
}
