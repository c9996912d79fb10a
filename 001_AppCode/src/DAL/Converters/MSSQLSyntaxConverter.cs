using System;

namespace GalleTia.Portal.DAL.Converters
{
    /// <summary>
    /// этот класс конвертирует sql выражения в синтаксис формата исользуемой базы данных MS SQL Server
    /// </summary>
    public class MSSQLSyntaxConverter : SqlSyntaxConverter
    {
        public MSSQLSyntaxConverter()
        {
            this.IsExternalDB = true;

            TrafInsp.ITrafInspAdmin dbAdm;
            dbAdm = TrafInsp.TIIdentity.Current.TIService();
            dbAdm.GetExtDBInfo(out ServerID, out TIServerDisplayName);

            this.ExternalDBType = TrafInsp.APIDBExtType.MSSQL;
        }

        public override string WhereServerID()
        {
            return string.Format("(ServerID = {0})", this.ServerID);
        }

        public override string WhereServerID(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
            {
                return WhereServerID();
            }
            return String.Format("({0}.ServerID = {1})", tableName, ServerID);
        }

        public override string DefaultOrder()
        {
            return "Time";
        }

        public override string IsNull(string nullValue)
        {
            return string.Format("({0} is null)", nullValue);
        }

        /// <summary>
        /// MS SQL Server has no scalar Max: the function dbo.f_Max of the TI database is used
        /// </summary>
        public override string GetMaxFunc(string argument1, string argument2)
        {
            return GetMaxFunc() + argument1 + ", " + argument2 + ")";
        }

        public override string GetMaxFunc()
        {
            return "dbo.f_Max(";
        }

        public override string GetOpeningBracket()
        {
            return "[";
        }

        public override string GetClosingBracket()
        {
            return "]";
        }

        /// <summary>
        /// Date parts (dd, hh...) are written without quotes: DatePart(dd, Time)
        /// </summary>
        public override string GetDatePartSymb()
        {
            return String.Empty;
        }

        /// <summary>
        /// Преобразовывает строку в формате DateTime в запрос формата MS SQL Server.
        /// </summary>
        /// <param name="value">Строка в формате DateTime. Например: 2006-10-01T00:00:00</param>
        /// <returns>Строку в кавычках. Например: '2006-10-01T00:00:00'</returns>
        public override string StringToSqlDateTime(string value)
        {
            return WrapInSingleQuotes(value);
        }

        /// <summary>
        /// Преобразует объект типа DateTime в формат ISO 8601 (yyyy-MM-ddTHH:mm:ss), в UTC,
        /// если время хранится в базе в UTC.
        /// </summary>
        public override string DateTimeToSqlString(DateTime datetime)
        {
            if (this.IsGMTTimeInDB)
            {
                return DataConverter.DateTimeToISO(datetime.ToUniversalTime());
            }
            return DataConverter.DateTimeToISO(datetime);
        }

        public override string SelectTOP(int limit)
        {
            return limit > 0 ? String.Format(" TOP {0} ", limit) : String.Empty;
        }

        /// <summary>
        /// Владелец функций базы данных TI (GetBillTime, GetBillTraffic...)
        /// </summary>
        public override string GetObjectOwnerName()
        {
            return "dbo.";
        }
    }
}
