/*
 * T-SQL flavour of DataConverter for the external database, marked external at construction. Its
 * constructor loads ServerID and the display name from the service, so creating one needs
 * TIIdentity.Current. Fragments use square brackets, dbo.-prefixed functions, TOP n and DateDiff
 * with a bare date part.
 */
using System;
using TrafInsp;

namespace TIDataObjects
{
    public class MSSQLDataConverter : DataConverter
    {

        public MSSQLDataConverter()
        {

            f_extdb = true;
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            // The ServerID filled here is embedded in every WhereServerID clause.
            ti.GetExtDBInfo(out ServerID, out TIServerDisplayName);
            f_DBExtType = APIDBExtType.dbeMSSQL;
        }

        
        public override string ToSQLStr(DateTime dateTime)
        {
            // The "s" pattern has no offset, so with f_GMTTimeInDB the value is shifted to UTC
            // first, mirroring SQLStrToDateTime.
            if (f_GMTTimeInDB)
            {
                //MSSQL
                return DataConverter.DateTimeToISO(dateTime.ToUniversalTime());
            }
            else return DataConverter.DateTimeToISO(dateTime);
        }

        #region DataConverter Members

        public override string WhereServerID()
        {
            return string.Format("(ServerID = {0})", ServerID);
        }

        public override string WhereServerID(string tableName)
        {
            if(string.IsNullOrEmpty(tableName))return WhereServerID();
            // With tableName "e" and ServerID 3 this gives (e.ServerID = 3); an empty name falls
            // back to the unqualified form.
            return string.Format("({0}.ServerID = {1})", tableName, ServerID);
        }

        //MSSQL
        public override string SelectTOP(int limit) { return limit > 0 ? string.Format(" TOP {0} ", limit) : ""; }

        //MSSQL
        public override string DefaultOrder() { return "Time"; }

        //MSSQL
        public override string CheckStrValNULL(string value)
        {
            return string.Format("({0} is null)", value);
        }

        //MSSQL
        public override string GetFunObject() { return "dbo."; }

        //MSSQL
        public override string GetOpeningBracket() { return "["; }
        public override string GetClosingBracket() { return "]"; }
        /// <summary>
        /// Empty because DateDiff takes the part as a bare keyword such as day; the other dialects
        /// quote it.
        /// </summary>
        public override string GetDatePartSymb() { return ""; }
        public override string GetMaxFunc() { return "dbo.f_Max("; }
        public override string GetDateDiff(string datePart, string startDate, string endDate) { return "DateDiff(" + datePart + ", " + startDate+ ", " + endDate+ ")"; }
        #endregion

    }
}
