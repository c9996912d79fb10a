/*
 * Base data object for the log reports. It builds one SQL select from a table name, a field list,
 * optional index, join, where, group and order parts, and it fills the report caption after data
 * binding. Subclasses override the Build methods to add their own columns, joins and filters.
 * GetSQL also serves secondary and count queries when the sender is not the object itself.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using eWorld.UI;
using TrafInsp;
using TIPortal;
using TIAspNet;
using System.Web;
using System.Web.Security;
using BasePages;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZedGraph;
using System.Xml.XPath;
using Resources;

namespace TIDataObjects
{
	public partial class BasicLogDataObject : TIPagedDataObject
	{
		/// <summary>
		/// Several names share a value: Common, All and TABLE equal AdminNormal, ExtInfo equals
		/// AdminDetail, and ubilling equals User.
		/// </summary>
		public enum ReportType { AdminNormal, AdminDetail, User, Common = AdminNormal, All = AdminNormal, ExtInfo = AdminDetail, ubilling = User, TABLE = AdminNormal };
		private string tableName;
		private string d1;
		private string d2;
		APIDBType dbtype;

		protected string index;
		protected string fields;
		protected BasePage page;
		protected System.Web.UI.WebControls.GridView gridView;
		protected string repTitleTemplate;
		protected System.Web.UI.WebControls.Label _caption;

		/// <summary>
		/// The converter is chosen from the date strings first, because the database type depends
		/// on it: when it reports an external database, SQLiteExt replaces the given type.
		/// </summary>
		public BasicLogDataObject(TIPagedDataObject.PageCounterMode pageCounterMode, string tableName,
			string fields, string d1, string d2, APIDBType LogDBType)
			: base(pageCounterMode)
		{
			this.tableName = tableName;
			this.fields = fields;
			this.d1 = d1;
			this.d2 = d2;
			this.converter = SelectDataConverter();
			this.dbtype = converter.f_extdb ? APIDBType.SQLiteExt : LogDBType;
		}

		/// <summary>
		/// Reads the period from the page's start and end date text boxes; DateTime.Parse throws if
		/// either holds text it cannot read.
		/// </summary>
		public BasicLogDataObject(string tableName, string fields, BasePage page, System.Web.UI.WebControls.GridView gridView, string repTitleTemplate, APIDBType LogDBType)
			: this(tableName, fields, page, gridView, repTitleTemplate, DateTime.Parse(page.FindTextValue("txbFDateStart")), DateTime.Parse(page.FindTextValue("txbFDateEnd")), null, LogDBType)
		{
		}

		protected virtual DataConverter SelectDataConverter()
		{
			return DataConverter.SelectDataConverter(d1, d2);
		}

		protected override APIDBType GetDBType()
		{
			return dbtype;
		}

		/// <summary>
		/// In CUSTOM_QUERY mode the select is limited to startRowIndex + maximumRows + 1 rows, for
		/// example 31 for start 20 and 10 rows. The object's own query, or any grouped query, uses
		/// the field list; other senders use the secondary select text. When that secondary text
		/// equals the count text, the ORDER BY is left out.
		/// </summary>
		protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
		{
			string groupby = BuildGroupBy();
			bool nogroup = string.IsNullOrEmpty(groupby);
            string result = string.Format(@"
      select 
         {0}{1} 
      from {2} {3} 
      {4} 
      where {5} 
      {6} 
      {7}",
      pageCounterMode == TIPagedDataObject.PageCounterMode.CUSTOM_QUERY ? converter.SelectTOP(startRowIndex + maximumRows + 1) : "",
      sender == this || !nogroup ? fields == null ? BuildFields() : fields : strSQLSecondary,
      tableName, BuildLogIndex(index), BuildAdvBody(), BuildLogWhere(d1, d2), groupby,
      sender == this || strSQLSecondary != strSQLCount ? BuildOrder(sortExpression) : "");

			// With grouping, a count is taken over the grouped result by wrapping it as a
			// subquery, since counting directly would count within each group.
			if (sender != this && !nogroup && strSQLSecondary == strSQLCount)
			{
				result = "select " + strSQLSecondary + " from (" + result + ") as ResTable";
			}
			return result;
		}

		protected virtual string BuildFields()
		{
			// Assigns as well as returns, so GetSQL reuses "*" on later calls instead of calling
			// this again.
			return fields = "*";
		}

		protected virtual string BuildAdvBody()
		{
			return "";
		}

		protected virtual string BuildGroupBy()
		{
			return "";
		}

		/// <summary>
		/// Falls back to the converter's default order; if that is also empty, no ORDER BY clause
		/// is emitted.
		/// </summary>
		protected virtual string BuildOrder(string sortExpression)
		{
			if (string.IsNullOrEmpty(sortExpression))
			{
        sortExpression = converter.DefaultOrder();
			}

			if (string.IsNullOrEmpty(sortExpression))
				return "";

      return "order by " + converter.GetOrderFields(sortExpression);
		}

		protected virtual string BuildLogIndex(string strIndex)
		{
			// The index hint is added only for log database types and only when an index name is
			// set.
			if (!string.IsNullOrEmpty(strIndex) && TIBasicDataObject.IsLogDBType(dbtype))
				return "indexed by " + strIndex;
			return "";
		}

		public virtual string GetCaption()
		{
			return PageUI.GetPeriod(repTitleTemplate, d1, d2);
		}

		/// <summary>
		/// With a caption label, the label gets the caption and the page's reporting control shows
		/// print and export only when there are rows; without one, the caption goes on the grid
		/// itself.
		/// </summary>
		public virtual void GridView_DataBound(object sender, EventArgs e)
		{
			if (_caption != null)
			{
				_caption.Text = PageUI.GetLogCaption(GetCaption(), converter.f_extdb); 

				if (page != null)
				{
					Control Reporter = BasePage.FindControl(page, "ReportingControl1");
					if (Reporter != null)
					{
						Reflection.SetPropertyValue(Reporter, "VisiblePrintAndExportCtrl", rows > 0);
					}
				}
			}
			else
			{
				gridView.Caption = PageUI.GetLogCaption(gridView.Columns.Count, GetCaption(), converter.f_extdb);
			}
		}
	}
}
