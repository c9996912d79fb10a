/*
 * Carries traffic-report options as a serializable struct: date range, report and sort flags, type
 * and counter selections, a tariff GUID, grouping and column flags. Helpers turn a
 * ListItemCollection into a string and back, going through a temporary ListBox and SerialControls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.Common.Parameters.Traffic
{
    [Serializable()]
    public struct OnTimeParams
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public bool IsAdminRep;
        public bool IsBaseSort;
        public string Types;
        public string SelectedCounters;
        public string tariffGUID;
        public GalleTia.Portal.Common.Traffic.GroupingType grouping;
        public bool[] Columns;
        public string SerializeListItemCollection(ListItemCollection list)
        {
            if (list != null)
            {
               // A throwaway ListBox holds copies of the items, since SerialControls serializes
               // list boxes; null input returns null.
               ListBox lb = new ListBox();
               ListItem[] items = new ListItem[list.Count];
               list.CopyTo(items, 0);
               lb.Items.AddRange(items);
               return SerializableControls.SerialControls.ListBox_Serialize(lb);
            }
            return null;
        }

        public ListItemCollection DeSerializeListItemCollection(string SerializeData)
        {
            // Null or empty text returns null rather than an empty collection.
            if (!string.IsNullOrEmpty(SerializeData))
            {
                ListBox lb = new ListBox();
                SerializableControls.SerialControls.ListBox_DeSerialize(lb, SerializeData);
               return lb.Items;
            }
            return null;
        }
    }
}
