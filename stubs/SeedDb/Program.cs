// Seeder for the stand-in Oracle database (stubs/Oracle.ManagedDataAccess): stands in for the DBA
// who creates the schema and loads the data. `mono SeedDb.exe DIR SERVICE file.sql...` makes a
// fresh DIR/SERVICE.db and runs each statement of the files (a statement ends with `;` at a line's
// end; lines starting with -- are comments) through the Oracle stand-in, so the files are Oracle
// SQL. A failed statement leaves no database file behind.
using System;
using System.IO;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace SeedDb
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SeedDb DIR SERVICE file.sql...");
                return 2;
            }
            string file = Path.Combine(args[0], args[1] + ".db");
            Directory.CreateDirectory(args[0]);
            File.Delete(file);
            File.WriteAllBytes(file, new byte[0]);
            Environment.SetEnvironmentVariable("ORACLE_STUB_DIR", args[0]);
            using (var conn = new OracleConnection("Data Source=" + args[1]))
            {
                conn.Open();
                int count = 0;
                for (int i = 2; i < args.Length; i++)
                {
                    var statement = new StringBuilder();
                    foreach (string line in File.ReadAllLines(args[i]))
                    {
                        if (line.TrimStart().StartsWith("--")) continue;
                        statement.AppendLine(line);
                        if (!line.TrimEnd().EndsWith(";")) continue;
                        string sql = statement.ToString().TrimEnd().TrimEnd(';');
                        try
                        {
                            new OracleCommand(sql, conn).ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine(args[i] + ": " + ex.Message + "\n" + sql);
                            conn.Close();
                            File.Delete(file);
                            return 1;
                        }
                        statement.Clear();
                        count++;
                    }
                }
                Console.WriteLine(count + " statements run into " + file);
            }
            return 0;
        }
    }
}
