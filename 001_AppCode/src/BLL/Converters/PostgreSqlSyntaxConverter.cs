/*
 * Produces PostgreSQL syntax for queries against the external database. It inherits from the
 * SQLite converter, so members not overridden here, such as the two-argument GetMaxFunc, keep the
 * SQLite forms. The constructor asks the server for this server's id and display name.
 * WhereServerID then uses that id to filter rows. Identifiers in ORDER BY are double-quoted, and
 * dates, GUIDs and null tests get explicit casts or PostgreSQL forms.
 */
using System;
using TIPortal;

namespace GalleTia.Portal.DAL.Converters
{
    public class PostgreSyntaxConverter : SqliteSyntaxConverter
    {
        public PostgreSyntaxConverter()
        {
            // Marks the converter as targeting the external database rather than the local one.
            this.IsExternalDB = true;

            TrafInsp.ITrafInspAdmin dbAdm;
            dbAdm = TrafInsp.TIIdentity.Current.TIService();
            // Fills the inherited ServerID and TIServerDisplayName fields from the server.
            dbAdm.GetExtDBInfo(out ServerID, out TIServerDisplayName);

            this.ExternalDBType = TrafInsp.APIDBExtType.PgSQL;
        }

        public override string WhereServerID()
        {
            return string.Format("(ServerID = {0})", this.ServerID);
        }

        /// <summary>
        /// A null or empty table name falls back to the unqualified form. "Stat" with id 5 gives
        /// "(Stat.ServerID = 5)".
        /// </summary>
        public override string WhereServerID(string tableName)
        {
            if(String.IsNullOrEmpty(tableName))
            {
                return WhereServerID();
            }
            return String.Format("({0}.ServerID = {1})", tableName, ServerID);
        }

        public override string DefaultOrder()
        {
            return "Time";
        }

        /// <summary>
        /// Tests only for SQL NULL. The SQLite base also treats an empty string as null.
        /// </summary>
        public override string IsNull(string nullValue)
        {
            return string.Format("({0} is null)", nullValue);
        }

        /// <summary>
        /// Quoting keeps the identifier's case in PostgreSQL. "Time" with findDesc set gives
        /// "\"Time\" DESC".
        /// </summary>
        protected string GetFieldName(string fieldName, bool findDesc)
        {
            return "\"" + fieldName + "\"" + (findDesc ? Desc : null);
        }

        /// <summary>
        /// Отрезает слово Desc, если таковось имеется для переданного значения fieldName
        /// </summary>
        /// <param name="fieldName">Значение в котором необходимо отсечь слово Desc.</param>
        /// <param name="find">Признак нахождения слова Desc.</param>
        /// <returns>Значение переданное аргументом fieldName без слова DESC.</returns>
        protected string GetFieldWithoutDesc(string fieldName, out bool find)
        {
            find = false;
            // The match is case-sensitive on " DESC" with a leading space. Everything from that
            // point on is dropped and the rest is trimmed, so "Host DESC" gives "Host" with find
            // set.
            if(fieldName.Contains(Desc))
            {
                find = true;
                return fieldName.Substring(0, fieldName.IndexOf(Desc)).Trim();
            }
            return fieldName.Trim();
        }

        /// <summary>
        /// Quotes each comma-separated field and keeps a trailing DESC outside the quotes. "A, B
        /// DESC" gives "\"A\",\"B\" DESC".
        /// </summary>
        public override string GetOrderFields(string fieldNames)
        {
            string delimiter = ",";
            if (fieldNames.Contains(delimiter))
            {
                string res = null;
                int offset = 0;

                do
                {
                    if (offset > 0)
                    {
                        res += delimiter;
                        // From the second pass on, the text before the previous comma is dropped.
                        // fieldNames then holds only the fields not yet emitted.
                        fieldNames = fieldNames.Substring(offset);
                    }
                    int curDelimeterIndex = fieldNames.IndexOf(delimiter);
                    string fieldName = curDelimeterIndex > 0 ? fieldNames.Substring(0, curDelimeterIndex)  : fieldNames;
                    bool findDesc;
                    fieldName = GetFieldWithoutDesc(fieldName, out findDesc);
                    
                    res += GetFieldName(fieldName, findDesc);
                    // When no comma remains, curDelimeterIndex is -1 and offset becomes 0. The
                    // loop condition then fails, because the remaining text has no comma.
                    offset = curDelimeterIndex + 1;
                } while (fieldNames.Contains(delimiter));
                return res;
            }
            else
            {
                bool findDesc;
                string fieldName = GetFieldWithoutDesc(fieldNames, out findDesc);

                return GetFieldName(fieldName, findDesc);
            }
        }

        /// <summary>
        /// Returns only the call's opening text, so the caller must supply the arguments and the
        /// closing parenthesis.
        /// </summary>
        public override string GetMaxFunc()
        {
            return "f_Max(";
        }

        public override string GetOpeningBracket()
        {
            return "\"";
        }

        public override string GetClosingBracket()
        {
            return "\"";
        }

        public override string StringToSqlDateTime(string value)
        {
            return String.Format("(cast('{0}' as timestamp))", value);
        }

        public override string DateTimeToSqlString(DateTime datetime)
        {
            
            // IsGMTTimeInDB is true by default, so dates are converted to UTC before being written
            // in sortable ISO form, such as "2020-01-02T03:04:05".
            if(this.IsGMTTimeInDB)
            {
                return DataConverter.DateTimeToISO(datetime.ToUniversalTime());
            }
            return DataConverter.DateTimeToISO(datetime);
        }

        /// <summary>
        /// Returns empty, so no row-limit prefix is added after SELECT.
        /// </summary>
        public override string SelectTOP(int limit)
        {
            return String.Empty;
        }

        /// <summary>
        /// The value is wrapped in a cast so it compares as a uuid rather than text.
        /// </summary>
        public override string SQLGuidValueToString(string guidValue)
        {
            return "cast('" + guidValue + "' as uuid)";
        }
    }
}
