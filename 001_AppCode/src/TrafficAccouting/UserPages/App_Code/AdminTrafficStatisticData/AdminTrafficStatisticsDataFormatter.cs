/*
 * Turns an XML traffic report into display form: byte counters become megabytes with two decimals,
 * and money columns either get a currency suffix or are blanked. GetFormattedData first restores
 * the selected-counters list box from the session's TrafficStattisticsParams into
 * lbSelectedCounters. It then walks each Row element and rewrites its attributes in place, and
 * GetData reads that list box to find the currency for the row's GUID. GetData therefore depends
 * on GetFormattedData having run first in the same instance. A row's GUID attribute must also come
 * before its money attributes, because attributes are visited in document order.
 */
using System;
using System.Xml;
using System.IO;
using System.Web.UI.WebControls;

/// <summary>
/// Summary description for AdminTrafficStatisticsDataFormatter
/// </summary>
public class AdminTrafficStatisticsDataFormatter
{
	public AdminTrafficStatisticsDataFormatter()
	{
    }

    /// <summary>
    /// Rebuilt on every GetFormattedData call; GetData looks up counters and their TypeList
    /// attributes here.
    /// </summary>
    ListBox lbSelectedCounters; 
    /// <summary>
    /// Session parameters whose serialized list box is used to fill lbSelectedCounters.
    /// </summary>
    TrafficStattisticsParams _tp;
    /// <summary>
    /// get data from different sources
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    private string GetData(string guid)
    {
        string Guid = guid;
        string neededAttribute = "Currency";
        string data = null;

        int coutnerID = 0;

        bool bAsDescrived = true;
        bool IsData = true;

        ListItem item;

        // The result is " " plus the currency shared by everything the GUID stands for, or null
        // when it can't be resolved or the members disagree. The counter's TypeList picks the
        // source: 0 asks for the GUID's own tariff attribute, 1 and 3 to 5 take a user list, and 6
        // collects the users of all selected TypeList "1" items. Any other type yields null.
        item = lbSelectedCounters.Items.FindByValue(Guid);        

        string sCounterID = "0";
        if (item != null)
        {
            sCounterID = item.Attributes["TypeList"];
        }
        // A GUID that is not in the list counts as type 0; an item that is found must carry a
        // numeric TypeList attribute, or int.Parse throws.
        coutnerID = int.Parse(sCounterID);

        if (coutnerID == 0 && bAsDescrived != false)
        {
            data = TIPortal.ClientUI.GetTariffAttr(Guid, new string[] { neededAttribute })[0];
        }
        else
            if (coutnerID == 1
                || (coutnerID >= 3 && (coutnerID <= 6)))
        {
            if (bAsDescrived)
            {
                ListItemCollection c1 = null;
                ListItemCollection c2 = null;

                string s1 = null;
                string s2 = null;
                string userKey = Guid;

                if (coutnerID != 6)
                {
                    // For these two fixed GUIDs the user list is requested with an empty key
                    // instead of the GUID itself.
                    if (Guid == "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}" 
                        || Guid == "{04148472-37F5-4B8C-AE21-DC56C255D862}")
                    {
                        userKey = "";
                    }
                    // For this fixed GUID the members are the selected counters of TypeList "0",
                    // not a group's user list.
                    if (Guid == "{CE0486A1-B216-4773-BA98-AC9CD3C31091}")
                    {
                        c1 = new ListItemCollection();
                        foreach (ListItem item1 in lbSelectedCounters.Items)
                        {

                            if (item1.Attributes["TypeList"] == "0")
                            {                                
                                c1.Add(item1);
                            }
                        }
                    }
                    else
                    {
                        c1 = TIPortal.GroupUI.GetUserList(userKey);
                    }
                }
                else
                {
                    ListItemCollection ipgroups = new ListItemCollection();
                    ListItemCollection tmpstw = null;
                    c1 = new ListItemCollection();
                    foreach (ListItem item0 in lbSelectedCounters.Items)
                    {

                        if (item0.Attributes["TypeList"] == "1")
                        {
                            ipgroups.Add(item0);                            
                        }
                    }

                    // Users of every selected TypeList "1" item are gathered into c1, one group at
                    // a time, through CopyItemsWithOutAll.
                    foreach (ListItem li in ipgroups)
                    {
                        tmpstw = TIPortal.CommonUtil.CopyItemsWithOutAll(tmpstw, TIPortal.GroupUI.GetUserList(li.Value));
                        foreach (ListItem item2 in tmpstw)
                        {
                            c1.Add(item2);
                        }
                    }
                }

                c2 = TIPortal.CommonUtil.CopyItemsWithOutAll(c2, c1);

                // All members must share one currency. With currencies "USD", "USD", "EUR", the
                // third differs from the second, IsData turns false and null is returned. An empty
                // c2 leaves s1 null, so null is returned too.
                for (int i = 0; i < c2.Count; i++)
                {
                    s1 = TIPortal.ClientUI.GetTariffAttr(c2[i].Value, new string[] { neededAttribute })[0];
                    if (i > 0 && s1 != s2)
                    {
                        IsData = false;
                        break;
                    }
                    s2 = s1;
                }

                if (IsData)
                {
                    data = s1;
                }
            }
        }

        if (bAsDescrived)
        {
            if (IsData && data != null)
            {
                // The leading space is part of the result, so a caller that appends it after its
                // own " " gets two spaces between the amount and the currency.
                return " " + data;
            }
        }

        if (bAsDescrived)
        {
            return null;
        }
        
        return null;

    }

    public string GetFormattedData(string xml)
    {
        // The parameters must be in session under "sessionTrafficParams"; if the entry is missing,
        // _tp is null and the next use of it throws.
        _tp = (TrafficStattisticsParams)TIAspNet.Session.Current["sessionTrafficParams"];

        lbSelectedCounters = new ListBox();
        SerializableControls.SerialControls.ListBox_DeSerialize(lbSelectedCounters, _tp.lbSelectedCounters);       

        TextReader sr = new StringReader(xml);
       
        XmlDocument doc = new XmlDocument();
        doc.Load(sr);

        string guid = string.Empty;

        // Only direct children of top-level nodes are inspected, so Row elements must sit right
        // under the document element.
        foreach (XmlNode n1 in doc.ChildNodes)
        {
            foreach (XmlNode n in n1)
        {
            if (n.Name == "Row")
            {
                foreach (XmlAttribute a in n.Attributes)
                {
                        // guid is not reset between rows, so a row without a GUID reuses the last
                        // one seen.
                        if (a.Name == "GUID" && !string.IsNullOrEmpty(a.Value))
                        {
                            guid = a.Value;
                        }

                        // Byte counters are divided by 1024*1024: 5242880 becomes 5 and is written
                        // as "5.00", and an empty value is written as "0.00". Parsing and
                        // formatting both use the current culture.
                        if (a.Name == "RxBytes")
                        {
                            double value = 0;
                            if (!string.IsNullOrEmpty(a.Value))
                            {                                
                                value = double.Parse(a.Value); 
                            }
                            value /= (1024 * 1024);
                            a.Value = value.ToString("f2");
                        }
                        if (a.Name == "TxBytes")
                        {
                            double value = 0;
                            if (!string.IsNullOrEmpty(a.Value))
                            {   
                                value = double.Parse(a.Value); 
                            }
                            value /= (1024 * 1024);
                            a.Value = value.ToString("f2");
                        }
                        if (a.Name == "CacheBytes")
                        {
                            double value = 0;
                            if (!string.IsNullOrEmpty(a.Value))
                            {
                                value = double.Parse(a.Value); ;
                            }
                            value /= (1024 * 1024);
                            a.Value = value.ToString("f2");
                        }

                        if (a.Name == "RxMailBytes")
                        {
                            double value = 0;
                            if (!string.IsNullOrEmpty(a.Value))
                            {                                
                                value = double.Parse(a.Value); 
                            }
                            value /= (1024 * 1024);
                            a.Value = value.ToString("f2");
                        }
                        if (a.Name == "TxMailBytes")
                        {
                            double value = 0;
                            if (!string.IsNullOrEmpty(a.Value))
                            {
                                value = double.Parse(a.Value); ;
                            }
                            value /= (1024 * 1024);
                            a.Value = value.ToString("f2");
                        }                        
                        
                        // BillTraffic is rounded to three places, then "f2" rounds it again to
                        // two. An empty value becomes "0.00", and no currency is added.
                        if (a.Name == "BillTraffic")
                        {
                            double value = 0;
                            if (!string.IsNullOrEmpty(a.Value))
                            {
                                value = Double.Parse(a.Value); 
                            }
                            value = Math.Round(value, 3, MidpointRounding.AwayFromZero);
                            a.Value = value.ToString("f2");
                        }
                        // An empty money value is left untouched. Otherwise 12.3456 becomes
                        // "12.35" followed by " " and GetData's " USD", giving "12.35  USD". The
                        // value is blanked when no common currency is found. GetData is evaluated
                        // twice per attribute.
                        if (a.Name == "MoneyTraffic")
                        {
                            if (!string.IsNullOrEmpty(a.Value))
                            {
                                double value = 0;
                                value = Double.Parse(a.Value);
                                value = Math.Round(value, 3, MidpointRounding.AwayFromZero);
                                if (!string.IsNullOrEmpty(GetData(guid)))
                                {
                                    a.Value = value.ToString("f2") + " " + GetData(guid);
                                }
                                else
                                {
                                    a.Value = string.Empty;
                                }
                            }
                        }

                        // MoneyTime follows the same rounding and currency rule as MoneyTraffic.
                        if (a.Name == "MoneyTime")
                        {
                            if (!string.IsNullOrEmpty(a.Value))
                            {                                
                                double value = 0;
                                value = Double.Parse(a.Value);
                                value = Math.Round(value, 3, MidpointRounding.AwayFromZero);
                                if (!string.IsNullOrEmpty(GetData(guid)))
                                {
                                    a.Value = value.ToString("f2") + " " + GetData(guid);
                                }
                                else
                                {
                                    a.Value = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Returns the whole document with the rewritten attribute values, including any nodes that
        // were not rows.
        return doc.InnerXml.ToString();
    }
}
