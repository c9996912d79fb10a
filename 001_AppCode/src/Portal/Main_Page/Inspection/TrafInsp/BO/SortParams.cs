/*
 * Holds a sort column and a direction kept as SQL suffix text.
 */
using System;

namespace GalleTia.Portal.Common.Parameters
{
	[Serializable]
	public class SortParams
	{
		private string _sortDirection;
		private string _sortExpression;

		public string SortDirection
		{
			get { return _sortDirection; }
			// "Descending" becomes " DESC". Any other value, including null, becomes " ASC".
			set
			{
				_sortDirection = value;
				if (_sortDirection == "Descending")
				{
					_sortDirection = " DESC";
					return;
				}
				_sortDirection = " ASC";
			}
		}

		public string SortExpression
		{
			get { return _sortExpression; }
			set { _sortExpression = value; }
		}
	}
}
