/*
 * Converter for the local database, which the selection logic in DataConverter falls back to. It
 * sets no server data and does no external marking at construction. It emits no server filter and
 * no TOP clause, quotes with brackets, and uses the built-in Max and a null-or-empty string check.
 */
using System;

namespace TIDataObjects
{
    public class SQLiteDataConverter : DataConverter
    {        
        public override string ToSQLStr(DateTime datetime)
        {
            string sFormat = "yyyy-MM-dd HH:mm:ss";
            // f_DBExtType is set here rather than at construction, so it holds its default value
            // until the first ToSQLStr call.
            f_DBExtType = TrafInsp.APIDBExtType.dbeNONE;
            if (f_GMTTimeInDB)
            {
                return datetime.ToUniversalTime().ToString(sFormat);
            }
            else
            {
                return datetime.ToString(sFormat);
            }
        }


        #region DataConverter Members

        public override string WhereServerID()
        {
            // An always-true predicate lets callers add the server filter to a WHERE clause
            // unchanged; the table name is ignored.
            return "(0=0)";
        }

        public override string WhereServerID(string TableName)
        {
            return WhereServerID();
        }

        public override string SelectTOP(int limit) { return ""; }

        public override string DefaultOrder() { return "[Time]"; }

        public override string CheckStrValNULL(string value)
        {
            // Null and the empty string both match, unlike the external dialects' plain is null
            // test.
            return string.Format("(coalesce({0}, '') = '')", value);
        }

        public override string GetFunObject() { return ""; }

        public override string GetOpeningBracket() { return "["; }
        public override string GetClosingBracket() { return "]"; }
        public override string GetDatePartSymb() { return "'"; }
        public override string GetMaxFunc() { return "Max("; }
        public override string GetDateDiff(string datePart, string startDate, string endDate) { return "DateDiff(" + datePart + ", " + startDate + ", " + endDate + ")"; }
        #endregion
    }
}
