/*
 * Builds dialect-specific SQL fragments for report queries and chooses which database answers a
 * request. Subclasses supply identifier quoting, TOP clauses, NULL checks, date differences and
 * function prefixes, while the shared helpers here format dates, GUID columns and IPv4 values.
 * SelectDataConverter asks the service for the local store's time range and honours a DBMode
 * request parameter. Otherwise it returns SQLiteDataConverter for short periods inside that range,
 * or the external converter picked by SelectExtDataConverter. The external converters'
 * constructors fill f_extdb, ServerID and TIServerDisplayName, and f_GMTTimeInDB decides whether
 * dates are shifted between local time and UTC on the way in and out.
 */
using System;
using System.Web;
using TrafInsp;

namespace TIDataObjects
{
    abstract public class DataConverter
    {
        /// <summary>
        /// Suffix that PostgreSQL's ORDER BY handling looks for and strips; the leading space is
        /// part of the match, so "Name DESC" matches and "NameDESC" does not.
        /// </summary>
        public const string Desc = " DESC";
        /// <summary>
        /// Longest period, in days, still served by the local database; the static constructor
        /// reads it once from the "DBLocDays" setting, with 2 as the default.
        /// </summary>
        public static int DBLocDays;

        static DataConverter()
        {
            DBLocDays = TIPortal.Config.ReadInt("DBLocDays", 2);
        }

        /// <summary>
        /// Set to true only by the external converters' constructors; SQLiteDataConverter leaves it
        /// false.
        /// </summary>
        public bool f_extdb = false;
        public APIDBExtType f_DBExtType;
        public int ServerID = 0;
        /// <summary>
        /// When true, ToSQLStr converts local times to UTC before formatting and SQLStrToDateTime
        /// converts parsed values back to local time.
        /// </summary>
        public bool f_GMTTimeInDB = true;
        public string TIServerDisplayName = "";

        public abstract string ToSQLStr(DateTime dateTime);

        /// <summary>
        /// Returns representation of DateTime in format: yyyy-MM-ddTHH:mm:ss
        /// </summary>
        public static string DateTimeToISO(DateTime datetime) { return datetime.ToString("s"); }

        /// <summary>
        /// Read once, when the class is first used, from the DTF_SQL resource and shared by every
        /// converter.
        /// </summary>
        protected static string dt_format = Resources.tiportal.DTF_SQL;

        // Converts the DateTime object to a string in the SQL date/time format
        public static string DateTimeToString(DateTime datetime) { return datetime.ToString(dt_format); }

        /// <summary>
        /// A string with no offset parses with unspecified kind, and ToLocalTime treats that as
        /// UTC, so with f_GMTTimeInDB a stored 10:00 becomes 12:00 on a UTC+2 server; unparseable
        /// text throws from DateTime.Parse.
        /// </summary>
        public DateTime SQLStrToDateTime(string str)
        {
            DateTime dt = DateTime.Parse(str);
            if (f_GMTTimeInDB)
            {
                return dt.ToLocalTime();
            }
            return dt;
        }

        public abstract string WhereServerID();

        public abstract string WhereServerID(string tableName);

        public abstract string SelectTOP(int limit);

        public abstract string DefaultOrder();

        public abstract string CheckStrValNULL(string value);

        public abstract string GetFunObject();

        public abstract string GetMaxFunc();

        public abstract string GetOpeningBracket();

        public abstract string GetClosingBracket();

        public abstract string GetDatePartSymb();

        public abstract string GetDateDiff(string DatePart, string startDate, string endDate);

        public static string IPAddrToStr(UInt32 ip)
        {
            return string.Format("{0}.{1}.{2}.{3}",
             (byte)((ip & ((UInt32)0xFF) << 24) >> 24),
             (byte)((ip & ((UInt32)0xFF) << 16) >> 16),
             (byte)((ip & ((UInt32)0xFF) << 8) >> 8),
             (byte)((ip & ((UInt32)0xFF) << 0) >> 0)
             );
        }

        public static UInt32 StrToIPAddr(string ip)
        {
            char[] ch = new char[] { '.' };
            string[] strs = ip.Trim().Split(ch);
            UInt32 ip_addr;

            try
            {
                if (strs.Length != 4)
                    throw new Exception();

                ip_addr = (((UInt32)UInt32.Parse(strs[0].Trim())) << 24) +
                (((UInt32)UInt32.Parse(strs[1].Trim())) << 16) +
                (((UInt32)UInt32.Parse(strs[2].Trim())) << 8) +
                ((UInt32)UInt32.Parse(strs[3].Trim()));
            }
            catch
            {
                throw new Exception("Incorrect IP address");
            }
            return ip_addr;
        }

        // Selects the data converter for external db
        public static DataConverter SelectExtDataConverter()
        {
            // The external type is fetched from the service on every call; any type other than the
            // three listed yields SQLiteDataConverter.
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            APIDBExtType dbtype = ti.GetExtDBType();

            if (dbtype == APIDBExtType.dbeMSSQL) return new MSSQLDataConverter();
            if (dbtype == APIDBExtType.dbePGSQL) return new PostgreSQLDataConverter();
            if (dbtype == APIDBExtType.dbeMySQL) return new MySQLDataConverter();
            return new SQLiteDataConverter();
        }

        /// <summary>
        /// Checks run in a fixed order: failed or incomplete DB info forces local, then the DBMode
        /// URL parameter, then the range and period tests; it reads HttpContext.Current, so it
        /// needs an active request.
        /// </summary>
        public static DataConverter SelectDataConverter(DateTime startDate, DateTime endDate)
        {
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            bool res;
            object oend, ostart;

            ti.GetDBInfo(out res, out oend, out ostart);
            if (!res || ostart == null || oend == null) return new SQLiteDataConverter();

            // Checking URL for override DBMode
            string dbm = HttpContext.Current.Request.Params["DBMode"];
            // DBMode is compared case-insensitively; a value other than loc or ext falls through
            // to the date checks.
            if (!string.IsNullOrEmpty(dbm))
            {
                dbm = dbm.ToLower();
                if (dbm == "loc") return new SQLiteDataConverter();
                if (dbm == "ext") return SelectExtDataConverter();
            }

            //Time period selection logics
            //- If the requested period is not covered by the local DB period, remote DB shall be used
            //- If the requested period is longer than the "DBLocDays" setting (2d by default), remote DB shall be used as well
            //Otherwise local DB shall be used

            DateTime lend = (DateTime)ostart;
            // lend holds GetDBInfo's third out value and lstart its second; the next test goes
            // external if startDate is before lstart or endDate is not after lend.
            DateTime lstart = (DateTime)oend;

            //===Chek if intervals intersect
            if (startDate < lstart || endDate <= lend) return SelectExtDataConverter();

            //=== Check period
            if (startDate.AddDays(DBLocDays) < endDate) return SelectExtDataConverter();

            // Reached only when the period passes both tests: with DBLocDays of 2, a period from
            // 10:00 to 10:00 two days later stays local, and one more minute sends it external.
            return new SQLiteDataConverter();
        }

        public static DataConverter SelectDataConverter(string s1, string s2)
        {
            string st = s1.Trim();
            string en = s2.Trim();

            // An empty start means the historical report and an empty end means now; a null
            // argument throws at Trim, and unparseable text throws from DateTime.Parse.
            if (st == "")//historical report case
                return new SQLiteDataConverter();                        

            DateTime Start = DateTime.Parse(st);
            DateTime End = en == "" ? DateTime.Now : DateTime.Parse(en);

            return SelectDataConverter(Start, End);
        }

        /// <summary>
        /// Emits 1 or 0; PostgreSQL overrides it.
        /// </summary>
        public virtual string SQLBoolToString(bool value) { return (value ? "1" : "0"); }

        public string SQLGuidToString(string fieldName)
        {
            return SQLGuidToString(null, fieldName);
        }
        public string SQLGuidToString(string fieldName, bool IsUseAlias)
        {
            return SQLGuidToString(null, fieldName, IsUseAlias);
        }
        public string SQLGuidToString(string table, string fieldName)
        {
            return SQLGuidToString(table, fieldName, true);
        }
        /// <summary>
        /// ("t", "Id", true) gives t.Id as "Id", and with no table it gives Id as "Id"; with
        /// IsUseAlias false the alias part is a null string and adds nothing.
        /// </summary>
        public virtual string SQLGuidToString(string table, string fieldName, bool IsUseAlias)
        {
            return (string.IsNullOrEmpty(table) ? fieldName : table + "." + fieldName) +
                (IsUseAlias ? " as \"" + fieldName + "\"" : null);
        }
        /// <summary>
        /// Wraps the value in single quotes; PostgreSQL casts it to uuid instead.
        /// </summary>
        public virtual string SQLGuidValueToString(string guidValue)
        {
            return "'" + guidValue + "'";
        }
        /// <summary>
        /// Returns the column unchanged; PostgreSQL declares its own casting versions with new.
        /// </summary>
        public virtual string SqlGuidAsVarChar(string fieldName)
        {
            //MS SQL Server default
            return string.Format("{0}", fieldName);
        }
        public virtual string SqlGuidAsVarChar(string tableName, string fieldName)
        {
            //MS SQL Server default
            return string.Format("{0}.{1}", tableName, fieldName);
        }
        public virtual string GetOrderFields(string fieldNames) { return fieldNames; }
        public virtual string FieldForCase(string fieldName) { return '\"' + fieldName + '\"'; }
        public string ToDateTime(string value)
        {
            return ToDateTime(value, true);
        }
        /// <summary>
        /// The default only quotes: ToDateTime("x") gives 'x'; MySQL and PostgreSQL wrap the value
        /// in a cast.
        /// </summary>
        public virtual string ToDateTime(string value, bool withQuote)
        {
            return withQuote ? "'" + value + "'" : value;
        }
    }
}
