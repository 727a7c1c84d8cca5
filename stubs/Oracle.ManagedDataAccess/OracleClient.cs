// Stand-in for Oracle's ODP.NET client (Oracle.ManagedDataAccess.Client) and the Oracle server it
// talks to: only the members the program calls. The work is handed to SQLite (Mono.Data.Sqlite),
// one database file per service name; OracleSql turns the program's Oracle SQL into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace Oracle.ManagedDataAccess.Client
{
    public class OracleException : Exception
    {
        public OracleException(string message) : base(message) { }
    }

    public class OracleConnection : IDisposable
    {
        readonly string connectionString;
        internal SqliteConnection Db;

        public OracleConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public ConnectionState State
        {
            get { return Db == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        /// <summary>
        /// Data Source=HOST:PORT/SERVICE (or just SERVICE) opens SERVICE.db in the folder named by
        /// ORACLE_STUB_DIR, else the current folder. A service with no file is refused as the
        /// listener refuses an unknown service.
        /// </summary>
        public void Open()
        {
            // Only Data Source is read. User Id and Password are not checked here, unlike ODP.NET,
            // which logs in with them.
            string source = string.Empty;
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    source = part.Substring(eq + 1).Trim();
            }
            string service = source.Substring(source.LastIndexOf('/') + 1).Trim();
            string dir = Environment.GetEnvironmentVariable("ORACLE_STUB_DIR");
            string file = Path.Combine(string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir, service + ".db");
            if (service.Length == 0 || !File.Exists(file))
                throw new OracleException("ORA-12514: TNS:listener does not currently know of service requested in connect descriptor");
            Db = OracleSql.Open(file);
        }

        public void Close()
        {
            if (Db != null) Db.Dispose();
            Db = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class OracleParameterCollection
    {
        internal readonly List<KeyValuePair<string, object>> Items = new List<KeyValuePair<string, object>>();

        public void Add(string name, object value)
        {
            Items.Add(new KeyValuePair<string, object>(name, value));
        }
    }

    public class OracleCommand
    {
        readonly string text;
        public OracleConnection Connection { get; set; }
        public bool BindByName { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        public OracleCommand(string text, OracleConnection connection)
        {
            this.text = text;
            Connection = connection;
        }

        public int ExecuteNonQuery()
        {
            using (var cmd = Build())
                return cmd == null ? 0 : cmd.ExecuteNonQuery();
        }

        public OracleDataReader ExecuteReader()
        {
            return new OracleDataReader(Query());
        }

        /// <summary>With CloseConnection the connection closes once the rows are read, which here is at once.</summary>
        public OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            OracleDataReader reader = ExecuteReader();
            if (behavior == CommandBehavior.CloseConnection) Connection.Close();
            return reader;
        }

        /// <summary>Runs the query and reads every row at once, so no SQLite lock outlives the call.</summary>
        internal DataTable Query()
        {
            using (var cmd = Build())
            using (var reader = cmd.ExecuteReader())
                return OracleSql.Load(reader);
        }

        SqliteCommand Build()
        {
            if (Connection == null || Connection.Db == null)
                throw new InvalidOperationException("Connection must be valid and open");
            string sql = OracleSql.Translate(text);
            if (sql == null) return null;
            var cmd = new SqliteCommand(sql, Connection.Db);
            foreach (var p in Parameters.Items)
                cmd.Parameters.Add(new SqliteParameter(":" + p.Key.TrimStart(':'), OracleSql.Bind(p.Value)));
            return cmd;
        }
    }

    public class OracleDataReader
    {
        readonly DataTable table;
        int row = -1;

        internal OracleDataReader(DataTable table)
        {
            this.table = table;
        }

        public bool HasRows
        {
            get { return table.Rows.Count > 0; }
        }

        public bool Read()
        {
            row++;
            return row < table.Rows.Count;
        }

        public object this[string name]
        {
            get
            {
                if (!table.Columns.Contains(name)) throw new IndexOutOfRangeException(name);
                return table.Rows[row][name];
            }
        }
    }

    public class OracleDataAdapter
    {
        readonly OracleCommand command;

        public OracleDataAdapter(string text, OracleConnection connection)
        {
            command = new OracleCommand(text, connection);
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            // ADO.NET's adapter opens a closed connection for the fill and merges rows into an
            // existing table of that name. This one needs an already open connection and replaces
            // that table.
            DataTable table = command.Query();
            table.TableName = srcTable;
            if (dataSet.Tables.Contains(srcTable)) dataSet.Tables.Remove(srcTable);
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }
    }
}
