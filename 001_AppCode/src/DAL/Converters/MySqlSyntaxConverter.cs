using System;
using System.Globalization;

namespace GalleTia.Portal.DAL.Converters
{
    /// <summary>
    /// этот класс конвертирует sql выражения в синтаксис формата исользуемой базы данных MySQL
    /// </summary>
    public class MySqlSyntaxConverter : SqlSyntaxConverter
    {
        public MySqlSyntaxConverter()
        {
            this.IsExternalDB = true;

            TrafInsp.ITrafInspAdmin dbAdm;
            dbAdm = TrafInsp.TIIdentity.Current.TIService();
            dbAdm.GetExtDBInfo(out ServerID, out TIServerDisplayName);

            this.ExternalDBType = TrafInsp.APIDBExtType.MYSQL;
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
        /// The scalar maximum is the function f_Max of the TI database
        /// </summary>
        public override string GetMaxFunc(string argument1, string argument2)
        {
            return GetMaxFunc() + argument1 + ", " + argument2 + ")";
        }

        public override string GetMaxFunc()
        {
            return "f_Max(";
        }

        public override string GetOpeningBracket()
        {
            return "`";
        }

        public override string GetClosingBracket()
        {
            return "`";
        }

        /// <summary>
        /// Преобразовывает строку в формате DateTime в запрос формата MySQL.
        /// </summary>
        /// <param name="value">Строка в формате DateTime. Например: 2006-10-01 00:00:00</param>
        /// <returns>Например: (cast('2006-10-01 00:00:00' as datetime))</returns>
        public override string StringToSqlDateTime(string value)
        {
            return String.Format("(cast('{0}' as datetime))", value);
        }

        /// <summary>
        /// Преобразует объект типа DateTime в формат yyyy-MM-dd HH:mm:ss, в UTC,
        /// если время хранится в базе в UTC.
        /// </summary>
        public override string DateTimeToSqlString(DateTime datetime)
        {
            string format = "yyyy-MM-dd HH:mm:ss";

            if (this.IsGMTTimeInDB)
            {
                return datetime.ToUniversalTime().ToString(format, CultureInfo.InvariantCulture);
            }
            return datetime.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
