using System;
using GalleTia.Portal.Common.Parameters;

namespace GalleTia.Portal.DAL.Converters
{
	/// <summary>
    /// этот класс конвертирует sql выражения в синтаксис формата исользуемой базы данных SQLite
	/// </summary>
	public class SqliteSyntaxConverter : SqlSyntaxConverter
	{
		public override string WhereServerID()
		{
			// Always true, so no server filter is applied in this dialect.
			return "(0=0)";
		}

        public override string WhereServerID(string tableName)
        {
            return WhereServerID();
        }

		public override string DefaultOrder()
		{
			return "[Time]";
		}

		public override string IsNull(string nullValue)
		{
			// NULL and the empty string both count as null.
			return string.Format("(coalesce({0}, '') = '')", nullValue);
		}

		/// <summary>
		/// возвращает открывающуюся скобку
		/// </summary>
		/// <returns></returns>
		public override string GetOpeningBracket()
		{
			return string.Empty;
		}

		/// <summary>
		/// возвращает закрывающуюся скобку
		/// </summary>
		/// <returns></returns>
		public override string GetClosingBracket()
		{
			return string.Empty;
		}

		/// <summary>
		/// Преобразовывает строку в формате DateTime в задпрос формата SQLite.
		/// </summary>
		/// <param name="value">Строка в формате DateTime. Например: 2006-10-1</param>
		/// <returns>Строку содежащую запрос формата SQLite. Например: '2006-10-1'</returns>
		public override string StringToSqlDateTime(string value)
		{
			return WrapInSingleQuotes(value);
		}

		/// <summary>
		/// Преобразует объект типа DateTime в запрос формата SQLite.
		/// </summary>
		/// <param name="datetime">Объект типа DateTime.</param>
		/// <returns>Строку содежащую запрос формата SQLite. Например: '2006-10-1'.</returns>
		public override string DateTimeToSqlString(DateTime datetime)
		{
			// No quotes are added. For example, local 12:00 at UTC+3 gives "...T09:00:00" while
			// IsGMTTimeInDB is set.
			string format = "yyyy-MM-ddTHH:mm:ss";
            // Every call resets ExternalDBType as a side effect.
            this.ExternalDBType = TrafInsp.APIDBExtType.EXT_NONE;

			if(this.IsGMTTimeInDB)
			{
				return datetime.ToUniversalTime().ToString(format);
			}
			return datetime.ToString(format);
		}

		public override string GetMaxFunc(string argument1, string argument2)
		{
			return "Max(" + argument1 + ", " + argument2 + ")";
		}

		public override string GetMaxFunc()
		{
			// Empty here, so only the two-argument form produces a Max call.
			return String.Empty;
		}
	}
}
