/*
 * Adds row-window paging on top of the basic data object. DoQuery stores the requested start row
 * and page size in offset and limit before passing the query on, and GetLimit and GetOffset return
 * them to the base. OnData, after a successful query, turns the row count of the fetched page into
 * a total according to pageCounterMode. GetCountRecords returns that total, so it is meaningful
 * only after DoQuery.
 */
using System.IO;
using System.Xml.Schema;
using WebIdentity;
using TrafInsp;
using GalleTia.Portal.DAL.QuerySelector;
using GalleTia.Portal.DAL.Connector;

using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;

namespace TIDataObjects
{
	/// <summary>
	/// Base class for DataObjects
	/// </summary>
	public abstract class TIPagedDataObject : TIBasicDataObject
	{
        public enum PageCounterMode { Quick, Numeric, Slow, CUSTOM_QUERY };

		protected PageCounterMode pageCounterMode;
		private int limit = 0;
		private int offset = 0;

        public TIPagedDataObject(PageCounterMode pageCounterMode)
		{
			this.pageCounterMode = pageCounterMode;
		}


        public override StringReader DoQuery(string sortExpression, int startRowIndex, int maximumRows)
        {
            this.limit = maximumRows;
            this.offset = startRowIndex;
            return base.DoQuery(sortExpression, startRowIndex, maximumRows);
        }

		protected override void OnData()
		{
			if( queryResult != QueryResult.OK )
			{
				return;
			}
			// Slow and CUSTOM_QUERY have no case here, so rows stays as the base set it.
			switch( pageCounterMode )
			{
				case PageCounterMode.Quick:
					// A negative count makes the total one row past this page, so a next page
					// appears to exist: offset 20 and limit 10 give 31. Otherwise offset 20 with 7
					// fetched rows gives 27.
					if( rows < 0 ) // It is error
						rows = offset + limit + 1;
					else
						rows = offset + rows;
					break;
				case PageCounterMode.Numeric:
					// A negative count runs a separate count query through SecondaryDataObject
					// instead of estimating.
					if( rows < 0 ) // It is error
					{
						TIBasicDataObject.SecondaryDataObject SecondaryDO = new SecondaryDataObject(this);
						rows = SecondaryDO.DoGetCountRecords();
					}
					else
					{
                        if (!this.converter.f_extdb)//ie not size-calculate requests
                        {
                            rows = offset + rows;
                        }
					}			 
					break;
			}
		}

		protected override int GetLimit()
		{
			return limit;
		}
		protected override int GetOffset()
		{
			return offset;
		}
		public int GetCountRecords()
		{
			return rows;
		}
	}
}
