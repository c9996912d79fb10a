using System;
using TIPortal;

namespace GalleTia.Portal.DAL.Converters
{
	/// <summary>
	/// этот класс конвертирует sql выражения в синтаксис формата исользуемой базы данных 
	/// </summary>
	public abstract class SqlSyntaxConverter
	{
		/// <summary>
		/// Longest span in days still served from the local database. Read from the DBLocDays
		/// setting, default 2.
		/// </summary>
		public static int DBLocDays = TIPortal.Config.ReadInt("DBLocDays", 2);

		/// <summary>
		/// The leading space is part of the token that subclasses search for.
		/// </summary>
		public const string Desc = " DESC";
        public TrafInsp.APIDBExtType ExternalDBType;

        public int ServerID;
        public bool IsExternalDB = false;

		public abstract string WhereServerID();
        public abstract string WhereServerID(string tableName);
        public abstract string DefaultOrder();
		public abstract string IsNull(string nullValue);
		public abstract string GetMaxFunc(string argument1, string argument2);
		public abstract string GetMaxFunc();
		public abstract string GetOpeningBracket();
		public abstract string GetClosingBracket();
		public abstract string StringToSqlDateTime(string value);
		public abstract string DateTimeToSqlString(DateTime datetime);
		public virtual string GetOrderFields(string fieldNames)
		{
			return fieldNames;
		}
		public virtual string GetDatePartSymb()
		{
			return "'";
		}
		protected string WrapInSingleQuotes(string value)
		{
			return "'" + value + "'";
		}

		/// <summary>
		/// инициализирует объект нужным классом конвертера
		/// </summary>
		/// <returns></returns>
		public static SqlSyntaxConverter GetConverterForExternalDB()
		{
            TrafInsp.ITrafInspAdmin dbAdm;
            TrafInsp.APIDBExtType dbType;

            dbAdm = TrafInsp.TIIdentity.Current.TIService();
            dbType = dbAdm.GetExtDBType();

            // Any other or unknown type falls back to the SQLite converter.
            if (dbType == TrafInsp.APIDBExtType.MSSQL)
            {
                return new MSSQLSyntaxConverter();
            }
            else if (dbType == TrafInsp.APIDBExtType.MYSQL)
            {
                return new MySqlSyntaxConverter();
            }
            else if (dbType == TrafInsp.APIDBExtType.PgSQL)
            {
                return new PostgreSyntaxConverter();
            }
            else
            {
                return new SqliteSyntaxConverter();
            }
		}

        public static TrafInsp.APIDBExtType GetExternalDBType()
        {
            TrafInsp.ITrafInspAdmin dbAdm;
            TrafInsp.APIDBExtType dbType;

            dbAdm = TrafInsp.TIIdentity.Current.TIService();
            dbType = dbAdm.GetExtDBType();

            return dbType;
        }

		/// <summary>
		/// Picks the dialect for a period. Without full local database info the answer is always
		/// SQLite. Next, the DBMode request parameter ("loc" or "ext", case-insensitive) overrides.
		/// Last come the date rules.
		/// </summary>
		public static SqlSyntaxConverter GetConverter(DateTime dateStartPeriod, DateTime dateEndPeriod)
		{
			TrafInsp.ITrafInspAdmin dbAdm;
			bool isLocDB;
			object endTimeLocDB;
			object endTime;

            dbAdm = TrafInsp.TIIdentity.Current.TIService();
            dbAdm.GetDBInfo(out isLocDB, out endTime, out endTimeLocDB);

			// Проверка, не используется ли на сервере локальная база данных TrafInsp
			if (isLocDB == false || endTimeLocDB == null || endTime == null)
			{
				return new SqliteSyntaxConverter();
			}

            // This step needs a current HTTP request.
            string dbModeParam = System.Web.HttpContext.Current.Request.Params["DBMode"];
            if (!string.IsNullOrEmpty(dbModeParam))
            {
                dbModeParam = dbModeParam.ToLower();
                if (dbModeParam == "loc")
                {
                    return new SqliteSyntaxConverter();
                }
                if (dbModeParam == "ext")
                {
                    return GetConverterForExternalDB();
                }
            }

			DateTime endTimeLDB = (DateTime)endTimeLocDB;
			DateTime beginTimeEDB = (DateTime)endTime;

			// Оба периода в базе - EDB
			if (dateStartPeriod < beginTimeEDB || dateEndPeriod <= endTimeLDB)
			{
				return GetConverterForExternalDB();
			}

			// With DBLocDays 2, a period from Monday 00:00 to Wednesday 00:01 exceeds two days and
			// goes to the external database.
			if (dateStartPeriod.AddDays(DBLocDays) < dateEndPeriod)
			{
				return GetConverterForExternalDB();
			}

			// два периода в базе - LocalDB
			return new SqliteSyntaxConverter();
		}

		/// <summary>
		/// An empty start means SQLite, and the end is then not examined. An empty end means now.
		/// </summary>
		public static SqlSyntaxConverter GetConverter(string dateStartPeriod, string dateEndPeriod)
		{
			string startDateStr = dateStartPeriod.Trim();
			string endDateStr = dateEndPeriod.Trim();

			if (String.IsNullOrEmpty(startDateStr))
			{
				return new SqliteSyntaxConverter();
			}

			DateTime startDate = DateTime.Parse(startDateStr);
			DateTime endDate = (String.IsNullOrEmpty(endDateStr)) ? DateTime.Now : DateTime.Parse(endDateStr);
			return SqlSyntaxConverter.GetConverter(startDate, endDate);
		}

		/// <summary>
		/// Служит для перевода datetime строки из базы в формат указанный объектом DateTime.
		/// </summary>
		public DateTime SQLStrToDateTime(string value)
		{
			// Converted to local time only while IsGMTTimeInDB is set (the default).
			DateTime dt = DateTime.Parse(value);

			// Если время хранится в базе как UTC, то мы его переводим в локальное время
			if (IsGMTTimeInDB)
				return dt.ToLocalTime();

			return dt;
		}

		public string ConcatThroughDot(string leftSide, string rightSide)
		{
			return leftSide + "." + rightSide;
		}

		public string ConcatTableWithFieldThroughDot(string table, string field)
		{
			return table + "." + field;
		}

		public string GetFieldAliasInQuotes(string field)
		{
			return " as \"" + field + "\"";
		}

        public string SQLGuidToString(string  fieldName)
        {
            return SQLGuidToString(null, fieldName, true);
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
        /// Конвертирует SQL guid в sql string.
        /// Данный метод формаирует запрос в виде:
        /// если table не задан
        ///     guid_fieldName as "guid_fieldName".
        /// если table задан и IsUseAlias = true:
        ///     table.guid_fieldName as "guid_fieldName".
        /// если table задан и IsUseAlias = false:
        ///     table.guid_fieldName
        /// </summary>
        /// <param name="table">Имя таблицы</param>
        /// <param name="fieldName">Название поля</param>
        /// <param name="IsUseAlias">Использовать ли псевдоним для поля</param>
        /// <returns>Выражение преобразующее SQL guid в SQL string</returns>
        public virtual string SQLGuidToString(string table, string fieldName, bool IsUseAlias)
        {
            // For example, ("t", "Guid", true) gives t.Guid as "Guid", and (null, "Guid", false)
            // gives Guid.
            return (!string.IsNullOrEmpty(table)?table + "."  +fieldName : fieldName) + ( IsUseAlias ? " as \"" + fieldName + "\"" : null);
        }


        public virtual string GetObjectOwnerName()
        {
            return String.Empty;
        }

        public virtual string SQLGuidValueToString(string guidValue)
        {
            return "'" + guidValue +"'";
        }

        public virtual string SelectTOP(int limit)
        {
            return String.Empty;
        }

        /// <summary>
        /// While true, DateTimeToSqlString writes UTC and SQLStrToDateTime converts back to local
        /// time.
        /// </summary>
        public bool IsGMTTimeInDB = true;
        public string TIServerDisplayName = String.Empty;
    }
}
