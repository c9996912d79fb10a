/*
 * Bundles a report's date range with a grid view's paging and sorting values in one serializable
 * object. Each property forwards to the ReportParams or GridViewParams instance it wraps.
 */
using System;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable]
    public class BasicParams
    {
        private ReportParams _reportParam;
        private GridViewParams _gridviewParam;

        public DateTime StartDate
        {
            get { return _reportParam.StartDate; }
            set { _reportParam.StartDate = value; }
        }

        public DateTime EndDate
        {
            get { return _reportParam.EndDate; }
            set { _reportParam.EndDate = value; }
        }

        public int StartRowIndex
        {
            get { return _gridviewParam.StartRowIndex; }
            set { _gridviewParam.StartRowIndex = value; }
        }

        public int MaximumRows
        {
            get { return _gridviewParam.MaximumRows; }
            set { _gridviewParam.MaximumRows = value; }
        }

        public string SortExpression
        {
            get { return _gridviewParam.SortExpression; }
            set { _gridviewParam.SortExpression = value; }
        }

        /// <summary>
        /// Both wrapped objects are created here and no property replaces them. The start and end
        /// dates go to ReportParams, and the grid view goes to GridViewParams.
        /// </summary>
        public BasicParams(DateTime startDate, DateTime endDate, GridView gv)
        {
            _reportParam = new ReportParams(startDate, endDate);
            _gridviewParam = new GridViewParams(gv);
        }
    }
}
