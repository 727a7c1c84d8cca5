// Stand-in for the Oracle server's SQL dialect: turns the program's Oracle SQL into SQLite SQL.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace Oracle.ManagedDataAccess.Client
{
    static class OracleSql
    {
        internal static void Prepare(SqliteConnection db)
        {
        }

        internal static string Translate(string sql)
        {
            if (sql.Trim().TrimEnd(';').Trim().Equals("commit", StringComparison.OrdinalIgnoreCase)) return null;
            return sql;
        }

        internal static object Bind(object value)
        {
            return value ?? DBNull.Value;
        }

        internal static DataTable Load(SqliteDataReader reader)
        {
            var table = new DataTable();
            table.Load(reader);
            return table;
        }
    }
}
