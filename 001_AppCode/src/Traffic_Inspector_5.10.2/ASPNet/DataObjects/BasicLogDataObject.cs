using System;
using System.Web;
using System.Web.UI.WebControls;
using TrafInsp;
using BasePages;

namespace TIDataObjects
{
	public partial class BasicLogDataObject
	{
		/// <summary>
		/// A paged log report of a page: the rows of the table in the period, counted exactly for the pager.
		/// The grid gets the caption (or lblCaption, when given) when it is bound.
		/// </summary>
		public BasicLogDataObject(string tableName, string fields, BasePage page, GridView gridView, string repTitleTemplate,
			DateTime dateStart, DateTime dateEnd, Label lblCaption, APIDBType LogDBType)
			: this(TIPagedDataObject.PageCounterMode.Numeric, tableName, fields, dateStart.ToString("s"), dateEnd.ToString("s"), LogDBType)
		{
			this.page = page;
			this.gridView = gridView;
			this.repTitleTemplate = repTitleTemplate;
			this._caption = lblCaption;
			if (gridView != null)
			{
				gridView.DataBound += new EventHandler(GridView_DataBound);
			}
		}

		/// <summary>
		/// Shows the error of the query in the empty grid
		/// </summary>
		protected override void SetError(string error)
		{
			base.SetError(error);
			if (gridView != null)
			{
				gridView.EmptyDataText = HttpUtility.HtmlEncode(error);
			}
		}
	}
}
