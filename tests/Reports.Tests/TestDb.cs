using System;
using System.IO;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using Reports.Data;

namespace Reports.Tests
{
    /// <summary>
    /// A fresh stand-in Oracle database per test: BACKOFF.db in a new temp folder (env
    /// ORACLE_STUB_DIR), loaded with db/schema.sql and every stubs/demo*.sql as SeedDb loads them,
    /// and Variables pointing the program at it.
    /// </summary>
    public static class TestDb
    {
        public static string Create()
        {
            string dir = Repo.TempDir();
            Environment.SetEnvironmentVariable("ORACLE_STUB_DIR", dir);
            File.WriteAllBytes(Path.Combine(dir, "BACKOFF.db"), new byte[0]);
            Variables.Database = "BACKOFF";
            Variables.Password = "backoff";
            Variables.dbip = "127.0.0.1";
            Variables.port = "1521";
            var files = new System.Collections.Generic.List<string> { Path.Combine(Repo.Root, "db", "schema.sql") };
            var demos = Directory.GetFiles(Path.Combine(Repo.Root, "stubs"), "demo*.sql");
            Array.Sort(demos, StringComparer.Ordinal);
            files.AddRange(demos);
            foreach (string file in files)
            {
                var statement = new StringBuilder();
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.TrimStart().StartsWith("--")) continue;
                    statement.AppendLine(line);
                    if (!line.TrimEnd().EndsWith(";")) continue;
                    Exec(statement.ToString().TrimEnd().TrimEnd(';'));
                    statement.Clear();
                }
            }
            return dir;
        }

        /// <summary>Runs one statement on the test database through the Oracle stand-in.</summary>
        public static int Exec(string sql)
        {
            using (var conn = new OracleConnection(Dal.GetConnectionSTR()))
            {
                conn.Open();
                return new OracleCommand(sql, conn).ExecuteNonQuery();
            }
        }
    }
}
