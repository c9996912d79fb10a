using System;
using System.Web;
using System.Web.UI.WebControls;
using TrafInsp;
using TIPortal;

namespace TIDataObjects
{
    /// <summary>
    /// Base class of the reports that are not paged (traffic, speed, time, activity): one query
    /// for the period _strDate1.._strDate2, whose SQL the report keeps in _strQuery
    /// </summary>
    public abstract class SimpleDataObject : TIBasicDataObject
    {
        protected DataConverter _dc;
        protected string _strQuery;
        protected string _strDate1;
        protected string _strDate2;
        /// <summary>
        /// Database of the report: the local traffic log or the external one
        /// </summary>
        public APIDBType dbType;

        private Label lblNoInfo;
        private GridView gridView;

        protected SimpleDataObject()
        {
        }

        public SimpleDataObject(DateTime startDate, DateTime endDate)
        {
            SetPeriod(startDate.ToString("s"), endDate.ToString("s"));
        }

        /// <summary>
        /// The period of the report, and where to show an error: the label, or else the grid
        /// </summary>
        public void SetParameters(Label lblNoInfo, GridView gv, string strDate1, string strDate2)
        {
            this.lblNoInfo = lblNoInfo;
            this.gridView = gv;
            SetPeriod(strDate1, strDate2);
        }

        private void SetPeriod(string strDate1, string strDate2)
        {
            _strDate1 = strDate1;
            _strDate2 = strDate2;
            _dc = DataConverter.SelectDataConverter(strDate1, strDate2);
            converter = _dc;
            dbType = _dc.f_extdb ? APIDBType.SQLiteExt : APIDBType.dbUserCounterLog;
        }

        protected override APIDBType GetDBType()
        {
            return dbType;
        }

        protected override void SetError(string error)
        {
            base.SetError(error);
            if (lblNoInfo != null)
            {
                PageUI.SetInfo(lblNoInfo, error);
            }
            else if (gridView != null)
            {
                gridView.EmptyDataText = HttpUtility.HtmlEncode(error);
            }
        }
    }
}
