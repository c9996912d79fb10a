/*
 * Pages through content-rating log rows, each joined to its user or group entry, and wraps the
 * result for the caller. GetData stores the filter and sort settings in fields and then calls the
 * base paged GetData, which calls back into GetSQL. GetSQL builds the SELECT, FROM, WHERE and
 * ORDER BY text from those fields, so they must be set before the base call. The WHERE text
 * applies the converter's server condition and a time range, plus optional blocked, user, group,
 * host and content-type filters.
 */
namespace GalleTia.Portal.DAL.DataProviders
{
	using System;
	using System.Data;
	using System.Web.UI;
	using GalleTia.Portal.Common;
	using GalleTia.Portal.Common.Parameters;
	using GalleTia.Portal.DAL.Converters;
	using TrafInsp;
	
	
	
	public class ContentRating : PagedDataProvider
	{
		/// <summary>
		/// Copied from the inherited converter in Init. It supplies the server condition and the
		/// date literals used in the WHERE clause.
		/// </summary>
		private SqlSyntaxConverter _converter;

		/// <summary>
		/// GetData assigns this field and sortParams before the base query runs. GetSQL reads these
		/// fields instead of its own sort and paging arguments.
		/// </summary>
		private GalleTia.Portal.Common.Parameters.ContentRatingFilterParams filterParams;

        private GalleTia.Portal.Common.Parameters.SortParams sortParams;

		private string _query = string.Empty;

		/// <summary>
		/// Row count from the most recent GetData call, returned by ItemsCount. It stays zero until
		/// GetData has run.
		/// </summary>
		private int _itemsCount;

		private ReportMessages _messages;


		#region public methods
		public int ItemsCount()
		{
			return _itemsCount;
		}
		public ReportMessages Messages
		{
			get
			{
				return _messages;
			}
			set
			{
				_messages = value;
			}

		}
		#endregion

		public ContentRating(AdditionalParams addParams, DateTime startDate, DateTime endDate)
		: base(PagedDataProvider.PageCounterMode.Numeric, startDate, endDate, APIDBType.ContentRating)
		{
			this.Init();
		}

		#region Methods

		/// <summary>
		/// Must run before any query is built, because BuildWhereClause dereferences _converter.
		/// </summary>
		private void Init()
		{
			this._converter = converter;
		}

		/// <summary>
		/// Override of base function. Returns data with sql clauses for query
		/// </summary>
		/// <param name="sortExpression">Sort expression, column names to sort by separated by comma<seealso cref="GalleTia.Portal.DAL.DataProviders.PagedDataProvider.GetSQL"/></param>
		/// <param name="startRowIndex">The zero - based index of the first row to be retrieved <seealso cref="GalleTia.Portal.DAL.DataProviders.PagedDataProvider.GetSQL"/></param>
		/// <param name="maximumRows">The maximum number of rows to return from the query.<seealso cref="GalleTia.Portal.DAL.DataProviders.PagedDataProvider.GetSQL"/></param>
		/// <param name="sender">current object<see cref="GalleTia.Portal.DAL.DataProviders.BaseDataProvider"/></param>
		/// <returns>SQL statement for query</returns>
		protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender)
		{
			// A call coming from a provider other than this instance gets the secondary field
			// list. A call from this instance gets the full column list.
			this._query = this.BuildSelectClause(this.filterParams, this.sortParams, sender != this);
			return this._query;
		}

		public OutputParams GetData(ContentRatingParams contentRatingParams)
		{
			this.filterParams = contentRatingParams.FilterParams;
            this.sortParams = contentRatingParams.SortParams;


			AdditionalParams aparams = contentRatingParams.AdditionalParams;

			int startRowIndex = aparams.StartRowIndex;
			int maximumRows = aparams.MaximumRows;

			// The base call runs GetSQL and sets the inherited recordsCount used below.
			DataSet dataset = base.GetData(this.sortParams.SortExpression, startRowIndex, maximumRows);
			this._itemsCount = recordsCount;

			OutputParams outputParams = new OutputParams();
			// Both 0 and -1 mean no rows, so only other counts attach the dataset and the count.
			// Messages are passed on in both branches.
			if (recordsCount != 0 && recordsCount != -1) 
			{
				outputParams.IsDataAvailable = true;
				outputParams.Dataset = dataset;
				outputParams.ItemsCount = recordsCount;
				outputParams.Messages = messages;
			}
			else
			{
				outputParams.IsDataAvailable = false;
				outputParams.Messages = messages;
			}

			return outputParams;
		}

        private string BuildFieldsClause(bool secondaryQuery)
        {
            
            string mainFields = " RatingLog.GUID as \"GUID\", RatingLog.Engine \"Engine\", RatingLog.Time \"Time\", UserGUID, UsersAndGroups.DisplayName as \"UserName\", Request, Host, ContentName, IsBlocked, FilterName ";
            

			if (secondaryQuery)
			{
				return this.strSQLSecondary;	
			}
			else
			{
                
                return mainFields;  
			}


        }

		private string BuildSelectClause(GalleTia.Portal.Common.Parameters.ContentRatingFilterParams filterParams, GalleTia.Portal.Common.Parameters.SortParams sortParams, bool secondaryQuery)
		{
			string strSQL;
			// Each builder supplies its own leading keyword, and the pieces are joined in fixed
			// SQL order.
			strSQL = "SELECT " +  this.BuildFieldsClause(secondaryQuery) +
                " FROM RatingLog inner join UsersAndGroups on RatingLog.UserGUID = UsersAndGroups.GUID " +
                BuildWhereClause(filterParams) + BuildOrderByClause(filterParams, sortParams) ;
            return strSQL;
        }

		private string BuildOrderByClause(GalleTia.Portal.Common.Parameters.ContentRatingFilterParams filterParams, GalleTia.Portal.Common.Parameters.SortParams sortParams)
		{
			string sql = " order by ";
			string direction = NormalizeSortDirection(sortParams.SortDirection);
			if (String.IsNullOrEmpty(sortParams.SortExpression))
			{
				// With no sort expression, rows are ordered by Time. For example, a descending
				// request gives " order by  Time DESC".
				sql += " Time "+ direction;
			}
			else
			{
                // Only exact, case-sensitive names add a column. Some names are mapped to
                // table-qualified columns.
                if (sortParams.SortExpression == "Time")
                    sql = sql + " RatingLog.Time " + direction;
                if (sortParams.SortExpression == "ContentName")
                    sql = sql + " ContentName " + direction;
                if (sortParams.SortExpression == "UserName")
                    sql = sql + " UsersAndGroups.UserName " + direction;
                if (sortParams.SortExpression == "Request")
                    sql = sql + " Request " + direction;
		        if (sortParams.SortExpression == "FilterName")
		            sql = sql + " FilterName " + direction;
		        if (sortParams.SortExpression == "IsBlocked")
		            sql = sql + " IsBlocked " + direction;
				if (sortParams.SortExpression == "Host")
					sql = sql + " Host " + direction;

			}


			return sql;
		}

		private static string NormalizeSortDirection(object sortDirection)
		{
			// Convert.ToString turns a null object into an empty string. Only ASC or DESC is
			// returned, matched ignoring case and surrounding spaces. For example, " desc " gives
			// "DESC", while "down" gives an empty string and leaves the database's default order.
			string value = Convert.ToString(sortDirection);
			if (value == null)
				return string.Empty;
			value = value.Trim();
			if (string.Equals(value, "DESC", StringComparison.OrdinalIgnoreCase))
				return "DESC";
			if (string.Equals(value, "ASC", StringComparison.OrdinalIgnoreCase))
				return "ASC";
			return string.Empty;
		}


		private string BuildWhereClause(GalleTia.Portal.Common.Parameters.ContentRatingFilterParams filterParams)
		{
		    byte messageType = (byte) filterParams.ContentRatingMessageType;
			DateTime startDate = filterParams.DateStart;
			DateTime endDate = filterParams.DateEnd;

			// The range is half-open: rows at exactly startDate are included, and rows at endDate
			// are not.
			string strSQL =  "WHERE " + _converter.WhereServerID()+ " AND (Time >= '" +
                        this._converter.DateTimeToSqlString(startDate) + "') AND (Time < '" + this._converter.DateTimeToSqlString(endDate) +"') ";

		    switch (messageType)
		    {
                    case (byte)ContentRatingMessageType.Blocked:
                        // Coalesce treats a null IsBlocked as 0, so those rows drop out of the
                        // blocked view.
                        strSQL = strSQL + " AND (Coalesce(IsBlocked, 0) = 1) ";
                        break;
                    // All, and any unlisted type, add no condition.
                    case (byte)ContentRatingMessageType.All:
                        break;
                    default:
                        break;
		            
		    }

            // Single quotes are doubled so the value cannot close the quoted SQL literal.
            if (!String.IsNullOrEmpty(filterParams.UserGUID))
                strSQL += String.Format(" and (UserGUID = '{0}')", filterParams.UserGUID.Replace("'", "''"));

            // Keeps rows whose user has this group as OwnerGroup.
            if (!String.IsNullOrEmpty(filterParams.GroupGUID))
                strSQL += String.Format(" and (UserGUID in (Select GUID from UsersAndGroups where UsersAndGroups.OwnerGroup = '{0}'))", filterParams.GroupGUID.Replace("'", "''"));

			// The wildcard is leading only, so hosts ending with the filter text match. For
			// example, filter "mail" matches "webmail".
			if (!String.IsNullOrEmpty(filterParams.Host))
				strSQL += String.Format("and (Host like '%{0}')", filterParams.Host.Replace("'", "''"));

			// Unclassified takes priority: it keeps log rows with no RatingItem at all, and
			// ContentTypeId is then ignored.
			if (filterParams.Unclassified)
				strSQL += " and not exists (Select * from RatingItem where RatingItem.LogRef = RatingLog.GUID)";
			else if (!string.IsNullOrEmpty(filterParams.ContentTypeId))
			{
				// A non-numeric or out-of-range ContentTypeId throws in int.Parse and the
				// exception is swallowed, so the content filter is omitted. The value "12" adds
				// RatingItem.ContentID = 12.
				try
				{
					int contentId = int.Parse(filterParams.ContentTypeId);
					strSQL += string.Format(" and exists (Select * from RatingItem where RatingItem.LogRef = RatingLog.GUID and RatingItem.ContentID = {0})", contentId);	
				}
				catch (Exception)
				{
				}
			}
			
			if (!String.IsNullOrEmpty(strSQL))
			{
				return strSQL;
			}
			else
			{
				return string.Empty;
			}
		}

		#endregion

	}
}
