/*
 * PostgreSQL flavour of DataConverter for the external database, loading ServerID and the display
 * name from the service at construction. It quotes identifiers with double quotes and casts
 * strings to timestamp and uuid. Booleans are emitted as True or False. GetOrderFields rewrites an
 * ORDER BY list by quoting each field and keeping a DESC suffix, using GetFieldWithoutDesc and
 * GetFieldName per field. The SqlGuidAsVarChar pair hides the base versions rather than overriding
 * them.
 */
using System;
using TrafInsp;

namespace TIDataObjects
{
    public class PostgreSQLDataConverter : DataConverter
    {

        public PostgreSQLDataConverter()
        {

            f_extdb = true;
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            ti.GetExtDBInfo(out ServerID, out TIServerDisplayName);
            f_DBExtType = APIDBExtType.dbePGSQL;
        }


        public override string ToSQLStr(DateTime dateTime)
        {
            if (f_GMTTimeInDB)
            {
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
            if (string.IsNullOrEmpty(tableName)) return WhereServerID();
            return string.Format("({0}.ServerID = {1})", tableName, ServerID);
        }

        /// <summary>
        /// No TOP clause; the limit is ignored.
        /// </summary>
        public override string SelectTOP(int limit) { return ""; }

        public override string DefaultOrder() { return "Time"; }

        public override string CheckStrValNULL(string value)
        {
            return string.Format("({0} is null)", value);
        }

        public override string GetFunObject() { return ""; }
        
        /// <summary>
        /// Double quotes keep the identifier's case, which PostgreSQL otherwise folds to lower
        /// case.
        /// </summary>
        public override string GetOpeningBracket() { return "\""; }
        public override string GetClosingBracket() { return "\""; }
        public override string GetDatePartSymb() { return "'"; }
        public override string GetMaxFunc() { return "f_Max("; }
        public override string ToDateTime(string value, bool withQuote)
        {
            // ToDateTime("x") gives (cast('x' as timestamp)); with withQuote false the value is
            // inserted bare.
            return string.Format("(cast({1}{0}{1} as timestamp))", value, withQuote?"'":string.Empty);
        }
        public override string GetDateDiff(string datePart, string startDate, string endDate) { return string.Format("DateDiff({0}, {1}, {2})", datePart, startDate, endDate); }
        /// <summary>
        /// bool.ToString yields True or False, which PostgreSQL reads as boolean literals, unlike
        /// the base 1 and 0.
        /// </summary>
        public override string SQLBoolToString(bool value) { return value.ToString(); }

        public override string SQLGuidValueToString(string guidValue)
        {
            // The literal is cast so it compares against uuid columns.
            return "cast('" + guidValue + "' as uuid)";
        }

        #region DataConverter Members

        /// <summary>
        /// Declared with new, so it is reached only through a PostgreSQLDataConverter-typed
        /// reference; a call through DataConverter runs the base version, which returns the column
        /// unchanged.
        /// </summary>
        public new virtual string SqlGuidAsVarChar(string fieldName)
        {
            //PostgreSQL specific
            return string.Format("cast({0} as varchar(38))", fieldName);
        }

        public new virtual string SqlGuidAsVarChar(string tableName, string fieldName)
        {
            //PostgreSQL specific            
            return string.Format("cast({0}.{1} as varchar(38))", tableName, fieldName);
        }

        #endregion

        /// <summary>
        /// ("Time", true) gives "Time" DESC; with false the appended null adds nothing.
        /// </summary>
        protected string GetFieldName(string fieldName, bool findDesc)
        {
            return '\"' + fieldName + '\"' + (findDesc ? Desc : null);
        }

        /// <summary>
        /// Everything from the first " DESC" on is dropped and find is set, so "Time DESC" gives
        /// Time with find true; the match is case-sensitive, so " desc" stays part of the name.
        /// </summary>
        protected string GetFieldWithoutDesc(string fieldName, out bool find)
        {

            find = false;
            //SQL operators should be uppercased

            if (fieldName.Contains(Desc))
            {
                find = true;
                return fieldName.Substring(0, fieldName.IndexOf(Desc)).Trim();
            }
            return fieldName.Trim();
        }
        /// <summary>
        /// "Time DESC,Name" becomes "Time" DESC,"Name": each pass takes the text up to the next
        /// comma, strips and re-adds DESC, and quotes the name.
        /// </summary>
        public override string GetOrderFields(string fieldNames)
        {
            string separator = ",";
            if (fieldNames.Contains(separator))
            {
                string rez = null;
                int n = 0;
                do
                {
                    if (n > 0)
                    {
                        rez += separator;
                        // Cut past the comma found in the previous pass; n is that comma's index
                        // plus one.
                        fieldNames = fieldNames.Substring(n);
                    }
                    int sp = fieldNames.IndexOf(separator);
                    string f = sp > 0 ? fieldNames.Substring(0, sp) : fieldNames;
                    bool find;
                    f = GetFieldWithoutDesc(f, out find);
                    rez += GetFieldName(f, find);

                    // The loop test runs on the string before it is cut, so the text after the
                    // last comma gets one more pass with sp of -1 and is taken whole.
                    n = sp + 1;
                } while (fieldNames.Contains(separator));
                return rez;
            }
            bool find1;
            // With no comma the whole list is one field.
            string fname = GetFieldWithoutDesc(fieldNames, out find1);
            return GetFieldName(fname, find1);
        }
        #endregion
    }
}
