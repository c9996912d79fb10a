using System;
using System.Web.UI.WebControls;
using System.Collections;
using System.Collections.Generic;

using GalleTia.Portal.Infrastructure;
using GalleTia.Portal.Common;
using GalleTia.Portal.DAL;

namespace GalleTia.Portal.BLL
{
    /// <summary>
    /// Base for report objects bound through ObjectDataSource. GetData fills the state that
    /// GetItemsCount and the page read later.
    /// </summary>
    public abstract class BaseBusinessObject
    {
        protected int itemCounts = 0;

        //статус, ошибки и предупреждения, возвращаемые серверной компонентой
        public List<Message> Messages;

        //Доступны ли данные
        public bool IsDataAvailable = false;

        public ReportCaption Caption;

        /// <summary>
        /// The ObjectDataSource of Mono creates a new object for the count method (GetItemsCount),
        /// after the select: it takes the state of the last object of its type in the same request.
        /// </summary>
        protected BaseBusinessObject()
        {
            // Outside an HTTP request, nothing is carried over.
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            if (context == null)
                return;
            // State is keyed by the runtime type, so different report classes never share it.
            BaseBusinessObject last = context.Items[GetType()] as BaseBusinessObject;
            if (last != null)
            {
                itemCounts = last.itemCounts;
                Messages = last.Messages;
                IsDataAvailable = last.IsDataAvailable;
                Caption = last.Caption;
            }
            // Registered after copying, so the next instance of this type inherits this one's
            // state.
            context.Items[GetType()] = this;
        }

        public virtual IEnumerable GetData()
        {
            // Zero start and zero maximum are passed through to the paged overload.
            return GetData(null, 0, 0);
        }

        public virtual IEnumerable GetData(string sortExpression)
        {
            return GetData(sortExpression, 0, 0);
        }

        public abstract IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows);

        public virtual int GetItemsCount()
        {
            return itemCounts;
        }

        protected void FillReportCaption(BaseDataProvider dataObject, string title, DateTime startDate, DateTime endDate)
        {
            FillReportCaption(dataObject, title, startDate, endDate, null);
        }

        protected void FillReportCaption(BaseDataProvider dataObject, string title, DateTime startDate, DateTime endDate, string unit)
        {
            // The last caption flag is true only when the data provider reports an MSSQL database.
            this.Caption = new ReportCaption(title, startDate, endDate, unit, dataObject.GetDBType() == TrafInsp.APIDBType.MSSQL);
        }
    }
}
