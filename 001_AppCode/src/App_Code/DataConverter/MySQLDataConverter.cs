/*
 * MySQL flavour of DataConverter for the external database, loading ServerID and the display name
 * from the service at construction. It quotes with backticks, never emits TOP, and casts date
 * strings to datetime. Its date difference always counts seconds.
 */
using System;
using TrafInsp;

namespace TIDataObjects
{
    public class MySQLDataConverter : DataConverter
    {

        public MySQLDataConverter()
        {

            f_extdb = true;
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            ti.GetExtDBInfo(out ServerID, out TIServerDisplayName);
            f_DBExtType = APIDBExtType.dbeMySQL;
        }
        
        public override string ToSQLStr(DateTime dateTime)
        {
            // Same text format SQLite uses, shifted to UTC first when f_GMTTimeInDB is set.
            string sFormat = "yyyy-MM-dd HH:mm:ss";
            if (f_GMTTimeInDB)
            {
                return dateTime.ToUniversalTime().ToString(sFormat);
            }
            else
            {
                return dateTime.ToString(sFormat);
            }
        }

        #region DataConverter Members

        public override string WhereServerID()
        {
            return string.Format("(ServerID = {0})", ServerID);
        }

        public override string WhereServerID(string tableName)
        {
            if (string.IsNullOrEmpty(tableName)) return WhereServerID();
            return string.Format("({0}.ServerID = {1})", tableName, ServerID);
        }

        /// <summary>
        /// MySQL gets no TOP clause; the limit is ignored here.
        /// </summary>
        public override string SelectTOP(int limit) { return ""; }

        public override string DefaultOrder() { return "Time"; }

        public override string CheckStrValNULL(string value)
        {
            return string.Format("({0} is null)", value);
        }

        public override string GetFunObject() { return ""; }

        public override string GetOpeningBracket() { return "`"; }
        public override string GetClosingBracket() { return "`"; }
        public override string GetDatePartSymb() { return "'"; }
        public override string GetMaxFunc() { return "f_Max("; }
        public override string ToDateTime(string value, bool withQuote)
        {
            // ToDateTime("x") gives (cast('x' as datetime)); with withQuote false the quotes are
            // dropped, so a column or expression can be passed in.
            return string.Format("(cast({1}{0}{1} as datetime))", value, withQuote ? "'" : string.Empty);
        }
        public override string GetDateDiff(string datePart, string startDate, string endDate)
        {
            // datePart is ignored: the result is always the seconds from startDate to endDate,
            // with endDate passed first so a later end gives a positive count.
            return string.Concat("Time_TO_SEC(timeDiff(", endDate, ", ", startDate, "))");
        }
        #endregion

    }
}
