// Stand-in for the Traffic Inspector server's COM API (written from the portal's callers), not the real product.
// The one SQLite file behind the stand-in: where it is, its schema, the SQL functions the portal's
// reports call, and small query and XML helpers.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Mono.Data.Sqlite;

namespace TrafInsp
{
    /// <summary>
    /// A row read from the database: column name (any case) to value (DBNull as null)
    /// </summary>
    internal sealed class DbRow : Dictionary<string, object>
    {
        public DbRow() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public string Text(string name)
        {
            object value;
            return TryGetValue(name, out value) ? Db.ToText(value) : "";
        }

        public double Number(string name)
        {
            object value;
            if (!TryGetValue(name, out value) || value == null)
            {
                return 0;
            }
            return Db.ToDouble(value);
        }
    }

    /// <summary>
    /// Access to the SQLite file named by appSettings["TIDataBase"]
    /// </summary>
    internal static class Db
    {
        public const string AppSettingKey = "TIDataBase";
        public const string NullGuid = "{00000000-0000-0000-0000-000000000000}";
        public const string NotFound = "Объект не найден";

        private static readonly object sync = new object();
        private static readonly HashSet<string> prepared = new HashSet<string>();

        static Db()
        {
            SqliteFunction.RegisterFunction(typeof(GetBillTimeFunction));
            SqliteFunction.RegisterFunction(typeof(GetBillTrafficFunction));
            SqliteFunction.RegisterFunction(typeof(DateDiffFunction));
        }

        /// <summary>
        /// Full path of the database file, with %NAME% environment variables expanded
        /// </summary>
        public static string FilePath
        {
            get
            {
                string path = ConfigurationManager.AppSettings[AppSettingKey];
                if (String.IsNullOrEmpty(path))
                {
                    throw new InvalidOperationException("appSettings['" + AppSettingKey + "'] names no database file");
                }
                path = Environment.ExpandEnvironmentVariables(path);
                path = Regex.Replace(path, "%([A-Za-z0-9_]+)%", delegate (Match m)
                {
                    return Environment.GetEnvironmentVariable(m.Groups[1].Value) ?? m.Value;
                });
                if (path.Contains("%"))
                {
                    throw new InvalidOperationException("The database path '" + path + "' has an unset variable");
                }
                return Path.GetFullPath(path);
            }
        }

        /// <summary>
        /// Opens a connection; a new (missing, empty or table-less) file gets the schema first
        /// </summary>
        public static SqliteConnection Open()
        {
            string path = FilePath;
            lock (sync)
            {
                if (!prepared.Contains(path) || !File.Exists(path))
                {
                    Prepare(path);
                    prepared.Add(path);
                }
            }
            SqliteConnection connection = Connect(path);
            return connection;
        }

        private static SqliteConnection Connect(string path)
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + path + ";Version=3;Default Timeout=30");
            connection.Open();
            Execute(connection, "PRAGMA busy_timeout = 30000");
            return connection;
        }

        private static void Prepare(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (SqliteConnection connection = Connect(path))
            {
                object tables = Scalar(connection, "SELECT count(*) FROM sqlite_master WHERE type = 'table'");
                if (Convert.ToInt64(tables, CultureInfo.InvariantCulture) > 0)
                {
                    return;
                }
                string schema;
                using (Stream stream = typeof(Db).Assembly.GetManifestResourceStream("TrafInsp.schema.sql"))
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    schema = reader.ReadToEnd();
                }
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    Execute(connection, schema);
                    transaction.Commit();
                }
            }
        }

        public static SqliteCommand Command(SqliteConnection connection, string sql, object[] args)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                }
            }
            return command;
        }

        /// <summary>
        /// Runs a statement; the parameters are named @p0, @p1, ...
        /// </summary>
        public static int Execute(SqliteConnection connection, string sql, params object[] args)
        {
            using (SqliteCommand command = Command(connection, sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object Scalar(SqliteConnection connection, string sql, params object[] args)
        {
            using (SqliteCommand command = Command(connection, sql, args))
            {
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        public static List<DbRow> Query(SqliteConnection connection, string sql, params object[] args)
        {
            List<DbRow> rows = new List<DbRow>();
            using (SqliteCommand command = Command(connection, sql, args))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    DbRow row = new DbRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        row[reader.GetName(i)] = value == DBNull.Value ? null : value;
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public static DbRow QueryRow(SqliteConnection connection, string sql, params object[] args)
        {
            List<DbRow> rows = Query(connection, sql, args);
            return rows.Count > 0 ? rows[0] : null;
        }

        /// <summary>
        /// A database value as the API's XML writes it: numbers with '.', NULL as ""
        /// </summary>
        public static string ToText(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return "";
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is float)
            {
                return ((double)(float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (value is Guid)
            {
                return ((Guid)value).ToString("B").ToUpperInvariant();
            }
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A number from a database value or a caller's argument ("1,5" and "1.5" both read as 1.5)
        /// </summary>
        public static double ToDouble(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return 0;
            }
            string text = value as string;
            if (text == null)
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            text = text.Trim().Replace(" ", "").Replace("\u00A0", "").Replace(',', '.');
            if (text.Length == 0)
            {
                return 0;
            }
            return Double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A UTC time of the database ('yyyy-MM-dd HH:mm:ss', 'T' or zone allowed); null when empty or unreadable
        /// </summary>
        public static DateTime? ToTime(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime time;
            if (DateTime.TryParse(ToText(value), CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
            {
                return time;
            }
            return null;
        }

        public static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string NewGuid()
        {
            return Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        /// <summary>
        /// Dotted text of a log IP stored as a signed int32 (most significant byte first)
        /// </summary>
        public static string IPText(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is string)
            {
                long parsed;
                if (!Int64.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                {
                    return (string)value;
                }
                value = parsed;
            }
            uint ip = unchecked((uint)Convert.ToInt64(value, CultureInfo.InvariantCulture));
            return String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                ip >> 24, (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF);
        }

        public static XmlWriter CreateWriter(StringBuilder output)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = false;
            return XmlWriter.Create(output, settings);
        }

        /// <summary>
        /// Removes the characters XML 1.0 cannot carry
        /// </summary>
        public static string XmlSafe(string text)
        {
            if (text == null)
            {
                return "";
            }
            StringBuilder result = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                bool valid = c == '\t' || c == '\n' || c == '\r' || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD);
                if (Char.IsHighSurrogate(c) && i + 1 < text.Length && Char.IsLowSurrogate(text[i + 1]))
                {
                    if (result != null)
                    {
                        result.Append(c).Append(text[i + 1]);
                    }
                    i++;
                    continue;
                }
                if (!valid && result == null)
                {
                    result = new StringBuilder(text.Substring(0, i));
                }
                if (valid && result != null)
                {
                    result.Append(c);
                }
            }
            return result == null ? text : result.ToString();
        }

        public static void Attr(XmlWriter writer, string name, string value)
        {
            writer.WriteAttributeString(name, XmlSafe(value));
        }
    }

    /// <summary>
    /// GetBillTime(dayWork, timeWork, timeDaily, billTime): the billed time of a session.
    /// A stored billTime above 0 wins; else whole days when the tariff bills daily, hours otherwise.
    /// </summary>
    [SqliteFunction(Name = "GetBillTime", Arguments = 4, FuncType = FunctionType.Scalar)]
    internal sealed class GetBillTimeFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            double billTime = Db.ToDouble(args[3]);
            if (billTime > 0)
            {
                return billTime;
            }
            if (Db.ToDouble(args[2]) != 0)
            {
                return Db.ToDouble(args[0]);
            }
            return Db.ToDouble(args[1]) / 3600.0;
        }
    }

    /// <summary>
    /// GetBillTraffic(rx, tx, cache, rxMail, txMail, proxyCacheCorr, mailCorr, txCorr, billType, trafExclude):
    /// the billed traffic in MB. Cache bytes are not billed when proxyCacheCorr is set, mail bytes
    /// when mailCorr is set; billType 0 bills received (plus sent when txCorr is set), 1 sent, 2 their
    /// sum, 3 their maximum; trafExclude MB are free.
    /// </summary>
    [SqliteFunction(Name = "GetBillTraffic", Arguments = 10, FuncType = FunctionType.Scalar)]
    internal sealed class GetBillTrafficFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            double rx = Db.ToDouble(args[0]);
            double tx = Db.ToDouble(args[1]);
            if (Db.ToDouble(args[5]) != 0)
            {
                rx -= Db.ToDouble(args[2]);
            }
            if (Db.ToDouble(args[6]) != 0)
            {
                rx -= Db.ToDouble(args[3]);
                tx -= Db.ToDouble(args[4]);
            }
            rx = Math.Max(rx, 0);
            tx = Math.Max(tx, 0);
            double bytes;
            switch ((int)Db.ToDouble(args[8]))
            {
                case 1:
                    bytes = tx;
                    break;
                case 2:
                    bytes = rx + tx;
                    break;
                case 3:
                    bytes = Math.Max(rx, tx);
                    break;
                default:
                    bytes = Db.ToDouble(args[7]) != 0 ? rx + tx : rx;
                    break;
            }
            return Math.Max(bytes / 1048576.0 - Db.ToDouble(args[9]), 0);
        }
    }

    /// <summary>
    /// DateDiff(part, start, end) as MSSQL counts it: the part boundaries crossed from start to end
    /// </summary>
    [SqliteFunction(Name = "DateDiff", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class DateDiffFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime? start = Db.ToTime(args[1]);
            DateTime? end = Db.ToTime(args[2]);
            if (args[0] == null || args[0] == DBNull.Value || start == null || end == null)
            {
                return null;
            }
            DateTime s = start.Value;
            DateTime e = end.Value;
            switch (Db.ToText(args[0]).Trim().ToLowerInvariant())
            {
                case "year":
                case "yy":
                case "yyyy":
                    return (long)(e.Year - s.Year);
                case "quarter":
                case "qq":
                case "q":
                    return (long)((e.Year * 4 + (e.Month - 1) / 3) - (s.Year * 4 + (s.Month - 1) / 3));
                case "month":
                case "mm":
                case "m":
                    return (long)((e.Year * 12 + e.Month) - (s.Year * 12 + s.Month));
                case "dayofyear":
                case "dy":
                case "y":
                case "day":
                case "dd":
                case "d":
                    return (long)(e.Date - s.Date).TotalDays;
                case "week":
                case "wk":
                case "ww":
                    return (long)((e.Date.AddDays(-(int)e.DayOfWeek) - s.Date.AddDays(-(int)s.DayOfWeek)).TotalDays / 7);
                case "hour":
                case "hh":
                    return Units(s, e, TimeSpan.TicksPerHour);
                case "minute":
                case "mi":
                case "n":
                    return Units(s, e, TimeSpan.TicksPerMinute);
                case "second":
                case "ss":
                case "s":
                    return Units(s, e, TimeSpan.TicksPerSecond);
                // SQL Server's DATEDIFF returns int and raises an overflow error when the count
                // does not fit, which for milliseconds happens after about 24.8 days (2^31 ms);
                // this stub returns a long and never overflows there.
                case "millisecond":
                case "ms":
                    return Units(s, e, TimeSpan.TicksPerMillisecond);
                // SQL Server's DATEDIFF also accepts weekday (dw, w), microsecond (mcs) and
                // nanosecond (ns); this stub throws an ArgumentException for those parts.
                default:
                    throw new ArgumentException("DateDiff: unknown date part '" + Db.ToText(args[0]) + "'");
            }
        }

        private static long Units(DateTime start, DateTime end, long ticksPerUnit)
        {
            return Floor(end.Ticks, ticksPerUnit) - Floor(start.Ticks, ticksPerUnit);
        }

        private static long Floor(long ticks, long unit)
        {
            return ticks / unit;
        }
    }
}
