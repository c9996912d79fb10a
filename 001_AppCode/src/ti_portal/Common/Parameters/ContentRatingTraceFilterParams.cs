/*
 * Holds the filters for a content rating trace: a message ID, a date range, and sort and
 * additional parameter objects. Marked [Serializable] so instances can go through .NET
 * serialization.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GalleTia.Portal.Common.Parameters
{
   [Serializable]
   public class ContentRatingTraceFilterParams
   {
      public SortParams SortParams;
      public AdditionalParams AdditionalParams;

      private string _messID;
      private DateTime _startDate;
      private DateTime _endDate;

      public string MessID
      {
         get { return _messID; }
         set { _messID = value; }
      }

      /// <summary>
      /// No check keeps StartDate before EndDate; either setter accepts any value.
      /// </summary>
      public DateTime StartDate
      {
         get { return _startDate; }
         set 
         {
            _startDate = value; 
         }
      }

      public DateTime EndDate
      {
         get { return _endDate; }
         set 
         {
            _endDate = value; 
         }
      }
   }
}
