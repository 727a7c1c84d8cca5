// Stand-in for the Oracle server's SQL dialect: turns the program's Oracle SQL into SQLite SQL and
// supplies Oracle's functions (NVL, DECODE, TO_CHAR, TO_DATE, TRUNC, LAST_DAY, SYSDATE) as SQLite
// functions. Dates are kept as text 'yyyy-MM-dd HH:mm:ss', which compares and sorts as dates do,
// and come back as DateTime from columns declared date.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Oracle.ManagedDataAccess.Client
{
    static class OracleSql
    {
        /// <summary>
        /// Being text, these dates take no date arithmetic. An expression such as sysdate + 1,
        /// which adds a day in Oracle, is here text plus a number.
        /// </summary>
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static OracleSql()
        {
            foreach (var f in new[] { typeof(Nvl), typeof(Decode), typeof(ToChar), typeof(ToDate), typeof(Trunc), typeof(LastDay), typeof(SysDate) })
                SqliteFunction.RegisterFunction(f);
        }

        /// <summary>Opens the file with Oracle's functions and the dictionary view USER_TABLES.</summary>
        internal static SqliteConnection Open(string file)
        {
            var db = new SqliteConnection("Data Source=" + file + ";Version=3");
            db.Open();
            // This view has only TABLE_NAME, unlike Oracle's USER_TABLES, which has many more
            // columns.
            using (var cmd = new SqliteCommand("create temp view user_tables as select upper(name) table_name from main.sqlite_master where type = 'table'", db))
                cmd.ExecuteNonQuery();
            return db;
        }

        /// <summary>
        /// The rewrites, made on the statement with its string literals set aside: `commit` runs as
        /// nothing (every statement is kept at once); number becomes numeric in DDL, so decimals are
        /// kept; sysdate is a function call; `update T h set h.col =` gets SQLite's `as h` and bare
        /// set targets; ORDER BY puts nulls where Oracle does (last ascending, first descending).
        /// Literals in Oracle's session date format DD-MON-YYYY become stored dates, so a date
        /// compared with one is equal exactly when the dates are; '' is null, as in Oracle.
        /// </summary>
        internal static string Translate(string sql)
        {
            var literals = new List<string>();
            string s = Regex.Replace(sql, "'(?:[^']|'')*'", m => { literals.Add(m.Value); return "\u0001" + (literals.Count - 1) + "\u0002"; });
            s = s.Trim().TrimEnd(';').Trim();
            if (s.Equals("commit", StringComparison.OrdinalIgnoreCase)) return null;
            if (Regex.IsMatch(s, @"^(create|alter)\s", RegexOptions.IgnoreCase))
                s = Regex.Replace(s, @"\bnumber\b(?=\s*(\(|,|\)|not\b|null\b|default\b|$))", "numeric", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bsysdate\b", "ora_sysdate()", RegexOptions.IgnoreCase);
            s = UpdateAlias(s);
            s = NullsOrder(s);
            return Regex.Replace(s, "\u0001(\\d+)\u0002", m => Literal(literals[int.Parse(m.Groups[1].Value)]));
        }

        static string Literal(string lit)
        {
            if (lit == "''") return " null ";
            DateTime d;
            if (DateTime.TryParseExact(lit.Trim('\''), "d-MMM-yyyy", Inv, DateTimeStyles.None, out d))
                return "'" + d.ToString(DateFormat, Inv) + "'";
            return lit;
        }

        static string UpdateAlias(string s)
        {
            var m = Regex.Match(s, @"^update\s+(\w+)\s+(?!set\b)(\w+)\s+set\b", RegexOptions.IgnoreCase);
            if (!m.Success) return s;
            string alias = m.Groups[2].Value;
            var sb = new StringBuilder("update " + m.Groups[1].Value + " as " + alias + " set");
            int depth = 0;
            bool target = true;
            for (int i = m.Length; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '(') depth++;
                if (c == ')') depth--;
                if (depth == 0 && c == ',') target = true;
                if (target && string.Compare(s, i, alias + ".", 0, alias.Length + 1, true, Inv) == 0)
                {
                    i += alias.Length;
                    target = false;
                    continue;
                }
                if (target && !char.IsWhiteSpace(c) && c != ',') target = false;
                sb.Append(c);
            }
            return sb.ToString();
        }

        static string NullsOrder(string s)
        {
            int depth = 0, at = -1;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (depth == 0 && Regex.IsMatch(s.Substring(i), @"^order\s+by\b", RegexOptions.IgnoreCase) && (i == 0 || !char.IsLetterOrDigit(s[i - 1]))) at = i;
            }
            if (at < 0) return s;
            var m = Regex.Match(s.Substring(at), @"^order\s+by\s+", RegexOptions.IgnoreCase);
            var terms = new List<string>();
            var term = new StringBuilder();
            depth = 0;
            foreach (char c in s.Substring(at + m.Length))
            {
                if (c == '(') depth++;
                if (c == ')') depth--;
                if (depth == 0 && c == ',') { terms.Add(term.ToString()); term.Clear(); }
                else term.Append(c);
            }
            terms.Add(term.ToString());
            for (int i = 0; i < terms.Count; i++)
            {
                string t = terms[i].Trim();
                if (!Regex.IsMatch(t, @"\bnulls\s+(first|last)$", RegexOptions.IgnoreCase))
                    t += Regex.IsMatch(t, @"\bdesc$", RegexOptions.IgnoreCase) ? " nulls first" : " nulls last";
                terms[i] = t;
            }
            return s.Substring(0, at) + "order by " + string.Join(", ", terms);
        }

        /// <summary>A bound value as Oracle takes it: '' is null, a date is stored as text.</summary>
        internal static object Bind(object value)
        {
            if (value == null || (value is string && (string)value == string.Empty)) return DBNull.Value;
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, Inv);
            return value;
        }

        /// <summary>
        /// Reads every row into a table shaped as Oracle's client gives it: upper-case column names,
        /// numbers as decimal, columns declared date as DateTime, text as string.
        /// </summary>
        internal static DataTable Load(SqliteDataReader reader)
        {
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            var table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Type type = typeof(string);
                bool number = reader.GetDataTypeName(i).StartsWith("num", StringComparison.OrdinalIgnoreCase);
                foreach (var row in rows)
                    if (!(row[i] is DBNull)) number = number || (row[i] is long || row[i] is double || row[i] is decimal);
                foreach (var row in rows)
                    if (row[i] is string) number = false;
                if (number) type = typeof(decimal);
                if (reader.GetFieldType(i) == typeof(DateTime)) type = typeof(DateTime);
                string name = reader.GetName(i).ToUpperInvariant();
                table.Columns.Add(table.Columns.Contains(name) ? name + i : name, type);
            }
            foreach (var row in rows)
            {
                for (int i = 0; i < row.Length; i++)
                    if (!(row[i] is DBNull)) row[i] = Convert.ChangeType(row[i], table.Columns[i].DataType, Inv);
                table.Rows.Add(row);
            }
            return table;
        }

        static DateTime? AsDate(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is DateTime) return (DateTime)v;
            return DateTime.ParseExact(v.ToString().Trim(), new[] { DateFormat, "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss.FFFFFFF" }, Inv, DateTimeStyles.None);
        }

        static object Stored(DateTime? d)
        {
            return d == null ? (object)DBNull.Value : d.Value.ToString(DateFormat, Inv);
        }

        /// <summary>An Oracle date format (YYYY, MM, MON, DD, HH24, MI, SS) as a .NET one.</summary>
        static string NetFormat(string fmt)
        {
            return Regex.Replace(fmt, "YYYY|MON|MM|DD|HH24|MI|SS|.", m =>
            {
                switch (m.Value.ToUpperInvariant())
                {
                    case "YYYY": return "yyyy";
                    case "MON": return "MMM";
                    case "MM": return "MM";
                    case "DD": return "dd";
                    case "HH24": return "HH";
                    case "MI": return "mm";
                    case "SS": return "ss";
                    // Letters of any other Oracle element, such as HH (12-hour) or RR, are written
                    // out here as literal text rather than formatted.
                    default: return char.IsLetter(m.Value[0]) ? "'" + m.Value + "'" : m.Value;
                }
            }, RegexOptions.IgnoreCase);
        }

        [SqliteFunction(Name = "NVL", Arguments = 2, FuncType = FunctionType.Scalar)]
        class Nvl : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? args[1] : args[0];
            }
        }

        /// <summary>DECODE(expr, search, result, ..., default): null matches null.</summary>
        [SqliteFunction(Name = "DECODE", Arguments = -1, FuncType = FunctionType.Scalar)]
        class Decode : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                for (int i = 1; i + 1 < args.Length; i += 2)
                    if (Same(args[0], args[i])) return args[i + 1];
                return args.Length % 2 == 0 ? args[args.Length - 1] : DBNull.Value;
            }

            static bool Same(object a, object b)
            {
                if (a is DBNull || b is DBNull) return a is DBNull && b is DBNull;
                if ((a is long || a is double) && (b is long || b is double)) return Convert.ToDouble(a) == Convert.ToDouble(b);
                return Convert.ToString(a, Inv) == Convert.ToString(b, Inv);
            }
        }

        /// <summary>
        /// Only the two-argument date form exists here. Oracle's TO_CHAR also takes one or three
        /// arguments and formats numbers, and a number given here fails to parse as a date.
        /// </summary>
        [SqliteFunction(Name = "TO_CHAR", Arguments = 2, FuncType = FunctionType.Scalar)]
        class ToChar : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                DateTime? d = AsDate(args[0]);
                if (d == null) return DBNull.Value;
                string fmt = args[1].ToString();
                string text = d.Value.ToString(NetFormat(fmt), Inv);
                return fmt.Contains("MON") ? text.ToUpperInvariant() : text;
            }
        }

        /// <summary>
        /// Only the two-argument form exists here. A string that does not match the format throws
        /// .NET's FormatException rather than an Oracle error.
        /// </summary>
        [SqliteFunction(Name = "TO_DATE", Arguments = 2, FuncType = FunctionType.Scalar)]
        class ToDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull) return DBNull.Value;
                return Stored(DateTime.ParseExact(args[0].ToString(), NetFormat(args[1].ToString()), Inv, DateTimeStyles.AllowWhiteSpaces));
            }
        }

        /// <summary>
        /// Only the one-argument date form exists here. Oracle's TRUNC also takes a format argument
        /// and truncates numbers, and a number given here fails to parse as a date.
        /// </summary>
        [SqliteFunction(Name = "TRUNC", Arguments = 1, FuncType = FunctionType.Scalar)]
        class Trunc : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                DateTime? d = AsDate(args[0]);
                return Stored(d == null ? d : d.Value.Date);
            }
        }

        [SqliteFunction(Name = "LAST_DAY", Arguments = 1, FuncType = FunctionType.Scalar)]
        class LastDay : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                DateTime? d = AsDate(args[0]);
                return Stored(d == null ? d : d.Value.AddDays(DateTime.DaysInMonth(d.Value.Year, d.Value.Month) - d.Value.Day));
            }
        }

        [SqliteFunction(Name = "ORA_SYSDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        class SysDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                // The time is read at each call, so rows of one statement can get different times.
                // Oracle gives one SYSDATE for a whole statement.
                return Stored(DateTime.Now);
            }
        }
    }
}
