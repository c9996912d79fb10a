/*
 * Rewrites report XML and builds report SQL for a traffic-accounting web portal. The two
 * formatters take an XML string, walk the children of each top-level node, change the attributes
 * of every element named "Row" in place (local times, currency amounts, event descriptions,
 * shortened subjects) and return the document serialized again. NetStatData assembles a NetStatLog
 * query from the values it stores and from dropdowns it reads when the query is built. GetSQL
 * first fills the bracketed column templates with the converter's quoting characters, and only
 * after that can BuildFields and BuildGroupBy use them. BuildLogWhere, BuildGroupBy and BuildOrder
 * each return one clause fragment.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TrafInsp;
using System.IO;
using System.Security.Cryptography;

using System.Xml;
using System.Net.Mail;
using System.Resources;
using Resources;
using AjaxControlToolkit;
using System.Collections.Generic;
using System.Security.Policy;
using TIPortal;

public class AdminBillingStatisticsDataFormatter
{
    private string _userId;
    private string _currentUser;

    private IPermissions _perm = TIIdentity.Current.Permissions();

    public AdminBillingStatisticsDataFormatter()
    {
    }

    /// <summary>
    /// Load throws XmlException on malformed input. Only elements named "Row" one level below a
    /// top-level node are changed, and the result is the whole document's InnerXml.
    /// </summary>
    public string GetFormattedData(string xml)
    {
        System.IO.TextReader tr = new System.IO.StringReader(xml);
        XmlDocument doc = new XmlDocument();
        doc.Load(tr);

        // First pass over the rows: it moves ChangeFlag to the end of each row's attribute list.
        foreach (XmlNode n1 in doc.ChildNodes)
        {
            foreach (XmlNode n2 in n1)
            {
                // Loop through each data row in our dataset
                if (n2.Name == "Row")
                {
                    foreach (XmlAttribute a in n2.Attributes)
                    {
                        if (a.Name == "ChangeFlag")
                        {
                            // Appending an attribute that is already in the collection removes it
                            // and adds it again as the last one. The second pass reads attributes
                            // in order, so BillState, BlockReason, AddCash, Date1 and Date2 are
                            // read before ChangeFlag needs them. The break stops the enumeration
                            // right after the collection changes.
                            n2.Attributes.Append(a);
                            break;
                        }
                    }
                }

            }
        }

        // These are declared outside the row loop. A row whose attribute is missing or empty
        // therefore keeps the value read from an earlier row.
        int iBlockReason = 0;
        int iBillState = 0;
        double dAddCash=0 ;
        string date1 = "";
        string date2 = "";
        // Holds the tariff GUID of the last row seen, so the currency is looked up again only when
        // the GUID changes from one row to the next.
        string guid = null;
        string currency = string.Empty;

        foreach (XmlNode n1 in doc.ChildNodes)
        {
            foreach (XmlNode n2 in n1)
            {
                // Loop through each data row in our dataset
                if (n2.Name == "Row")
                {
                    // Every Row must carry _GUID_GUID. Without it GetNamedItem returns null and
                    // reading Value throws.
                    string guid2 = n2.Attributes.GetNamedItem("_GUID_GUID").Value;

                    if (guid != guid2)
                    {
                        // Element 0 of the returned array matches the single "Currency" name that
                        // is requested.
                        currency = ClientUI.GetDBTariffAttr(guid2, new string[] { "Currency" })[0];

                        guid = guid2;
                    }

                    foreach (XmlAttribute a in n2.Attributes)
                    {
                        // Time has no empty check here, unlike the other attributes. An empty or
                        // non-date value makes DateTime.Parse throw.
                        if (a.Name == "Time")
                        {
                            // Get the value of the date
                            string t = a.Value;

                            // Parse the date
                            DateTime dt = DateTime.Parse(t);

                            a.Value = CommonUtil.GetLocalDateTimeString(dt);
                        }

                        if (a.Name == "BillState" && !string.IsNullOrEmpty(a.Value))
                        {
                            // int.Parse throws on non-numeric text. An empty value leaves the
                            // earlier number in place.
                            iBillState = int.Parse(a.Value);
                        }

                        if (a.Name == "BlockReason" && !string.IsNullOrEmpty(a.Value))
                        {
                            iBlockReason = int.Parse(a.Value);
                        }

                        if (a.Name == "AddCash" && !string.IsNullOrEmpty(a.Value))
                        {
                            // When TryParse fails it sets dAddCash to 0 and does not throw.
                            double.TryParse(a.Value, out dAddCash);
                        }

                        if (a.Name == "Date1" && !string.IsNullOrEmpty(a.Value))
                        {
                            date1 = a.Value;
                        }

                        if (a.Name == "Date2" && !string.IsNullOrEmpty(a.Value))
                        {
                            date2 = a.Value;
                        }

                        if (a.Name == "Balance" && !string.IsNullOrEmpty(a.Value))
                        {
                            string temp = (string)a.Value;
                            double dTmp = double.Parse(temp);

                            // The value is parsed and then shown in the portal's currency format
                            // followed by the row's currency. For instance, "12.5" with a "0.00"
                            // format and currency EUR becomes "12.50 EUR".
                            a.Value = dTmp.ToString(Resources.tiportal.CurFormatString) + " " + currency;
                        }

                        if (a.Name == "Cash" && !string.IsNullOrEmpty(a.Value))
                        {
                            string temp = (string)a.Value;
                            double dTmp = double.Parse(temp);

                            a.Value = dTmp.ToString(Resources.tiportal.CurFormatString) + " " + currency;
                        }

                        if (a.Name == "MoneyTraffic" && !string.IsNullOrEmpty(a.Value))
                        {
                            string temp = (string)a.Value;
                            double dTmp = double.Parse(temp);

                            a.Value = dTmp.ToString(Resources.tiportal.CurFormatString) + " " + currency;
                        }

                        // Unlike Balance, Cash and MoneyTraffic, a zero, negative or empty
                        // MoneyTime is replaced by an empty string.
                        if (a.Name == "MoneyTime")
                        {
                            if (!string.IsNullOrEmpty(a.Value))
                            {
                                string temp = (string)a.Value;
                                double dTmp = double.Parse(temp);
                                if (dTmp > 0)
                                {
                                    a.Value = dTmp.ToString(Resources.tiportal.CurFormatString) + " " + currency;
                                }
                                else
                                {
                                    a.Value = string.Empty;
                                }
                            }
                            else 
                            {
                                a.Value = string.Empty;
                            }

                        }

                        if ((a.Name == "ChangeFlag") && !string.IsNullOrEmpty(a.Value))
                        {
                            string temp = (string)a.Value;
                            // The value is parsed as event bits and replaced by the text
                            // GetChangeFlag builds from it. The currency goes into the parameter
                            // named currentUser.
                            a.Value = GetChangeFlag(int.Parse(temp), iBlockReason, iBillState, currency, dAddCash, date1, date2);
                        }

                        if (a.Name == "AdminNote" && !string.IsNullOrEmpty(a.Value))
                        {
                            // A leading "!" is removed from the note. The rest of the text is kept
                            // unchanged.
                            bool bColor = a.Value.StartsWith("!");

                            if (bColor)
                                a.Value = a.Value.Substring(1);


                        }

                    }
                }
            }
        }

        return doc.InnerXml.ToString();
    }

    /// <summary>
    /// Picks one bit from eventType by a fixed priority (1024, 512, 256, 128, 64, 1, 2, 32, 4, 8,
    /// 16) and returns that event's resource text. For example, 36 (32|4) checks 32 before 4, so it
    /// gives the cash text with the formatted addCash and currency. A value of 0 gives "", and so
    /// does a value whose chosen bit is 256, since no case matches it.
    /// </summary>
    private static string GetChangeFlag( int eventType, int blockReason, int billState, string currentUser, double addCash, string date1, string date2)
    {
        int type = 0;
        string chName = "";

        if ((eventType & 1024) == 1024)
            type = 1024;
        else if ((eventType & 512) == 512)
            type = 512;
        else if ((eventType & 256) == 256)
            type = 256;
        else if ((eventType & 128) == 128)
            type = 128;
        else if ((eventType & 64) == 64)
            type = 64;
        else if ((eventType & 1) == 1)
            type = 1;
        else if ((eventType & 2) == 2)
            type = 2;
        else if ((eventType & 32) == 32)
            type = 32;
        else if ((eventType & 4) == 4)
            type = 4;
        else if ((eventType & 8) == 8)
            type = 8;
        else if ((eventType & 16) == 16)
            type = 16;

        switch (type)
        {
            case 1:
                chName = Resources.tiportal.Rep_EventTypeInfo1;
                break;
            case 2:
                chName = Resources.tiportal.Rep_EventTypeInfo2;
                break;
            case 4:
                chName = Resources.tiportal.Rep_EventTypeInfo3;
                // For this event a billState of 0, 1 or 2 replaces the generic text. Any other
                // value keeps Rep_EventTypeInfo3.
                switch (billState)
                {
                    case 0:
                        chName = Resources.tiportal.Rep_BillStateInfo0;
                        break;
                    case 1:
                        chName = Resources.tiportal.Rep_BillStateInfo1;
                        break;
                    case 2:
                        chName = Resources.tiportal.Rep_BillStateInfo2;
                        break;
                    default:
                        break;
                }
                break;
            case 8:
                chName = Resources.tiportal.Rep_EventTypeInfo4;
                break;
            case 16:
                chName = Resources.tiportal.Rep_EventTypeInfo5;
                // A blockReason from 0 to 10 replaces the generic text with that reason's text.
                // Other values keep Rep_EventTypeInfo5.
                switch (blockReason)
                {
                    case 0:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo0;
                        break;
                    case 1:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo1;
                        break;
                    case 2:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo2;
                        break;
                    case 3:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo3;
                        break;
                    case 4:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo4;
                        break;
                    case 5:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo5;
                        break;
                    case 6:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo6;
                        break;
                    case 7:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo7;
                        break;
                    case 8:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo8;
                        break;
                    case 9:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo9;
                        break;
                    case 10:
                        chName = Resources.tiportal.UserDefault_BlockReasonInfo10;
                        break;
                    default:
                        break;
                }
                break;
            case 32:
                chName = Resources.tiportal.Rep_EventTypeInfo6; 
                // currentUser receives the currency string from GetFormattedData. The result has
                // the form "text: amount currency".
                chName = chName + ": " + addCash.ToString(Resources.tiportal.CurFormatString)+" "+currentUser;
                break;
            case 64:
                chName = Resources.tiportal.Rep_EventTypeInfo7;
                break;
            case 128:
                chName = Resources.tiportal.Rep_EventTypeInfo8; 

                // An empty or unparsable date is skipped silently. Any year up to 1899 also counts
                // as unset and adds nothing.
                try
                {
                    DateTime dtmp = DateTime.Parse(date1);
                    if (dtmp.Year > 1899)
                        chName = chName + "От - " + dtmp.ToLocalTime().ToShortDateString();
                }
                catch
                { }

                try
                {
                    DateTime dtmp = DateTime.Parse(date2);
                    if (dtmp.Year > 1899)
                        chName = chName + "До - " + dtmp.ToLocalTime().ToShortDateString();
                }
                catch
                {}

                break;

            case 512:
                chName = Resources.tiportal.Rep_EventTypeInfo11;
                break;
            case 1024:
                chName = Resources.tiportal.Rep_EventTypeInfo10;
                break; 

            default:
                break;
        }
        return chName;
    }
}

namespace TIDataObjects
{
    /// <summary>
    /// Report data object over the NetStatLog table. Its overrides produce the select list, WHERE,
    /// GROUP BY and ORDER BY clauses from the report settings and dropdown selections.
    /// </summary>
    public class NetStatData : BasicLogDataObject
    {
        /// <summary>
        /// BuildFields depends on this order: only values after Tx (Sum and Max) add a computed
        /// SumRT or MaxRT column. BuildOrder sorts by those aliases, so reordering the members
        /// breaks both.
        /// </summary>
        public enum SortTypeRT { Rx, Tx, Sum, Max };
        private string _strExtInfo;
        private string _strLocIP;
        private string _strExtInfo_GroupBy;
        private string _strLocIP_GroupBy;

        private string _strObjectName;
        private string _strObjectName_GroupBy;
        private string _strGroupBy;

        BasicLogDataObject.ReportType _repType;
        string _strLocPort;
        string _strPeerPort;
        string _strProto;
        string _strHost;

        bool _IsBaseSort;
        bool _IsLocIp;
        bool _IsPackets;

        /// <summary>
        /// Set in BuildLogWhere from the report-type dropdown, then used as the List filter.
        /// </summary>
        int _iListType;
        SortTypeRT _sortRT;

        DropDownList _ddlProto;
        DropDownList _ddListTypeRep;
        DropDownList _ddlUserGroup;
        DropDownList _ddList2;

        string _group;
        string _user;

        string _strGvCaption;

        public NetStatData(BasePages.BasePage page, GridView gridView, string repTitleTemplate, BasicLogDataObject.ReportType reportType,
            bool IsLocIp, bool IsPackets, bool IsBaseSort, SortTypeRT sortRT,
            DropDownList ddlProto, string strLocPort, string strPeerPort, string strProto,
            string strHost, DropDownList ddListTypeRep, DropDownList ddlUserGroup, DropDownList ddList2,
            DateTime dateStart, DateTime dateEnd, Label lblCaption)
            : base("NetStatLog", null, page, gridView, repTitleTemplate, dateStart, dateEnd, lblCaption, TrafInsp.APIDBType.NetStatEx)
        {
            index = "IX_NetstatLog_ForReport";
            _repType = reportType;
            _IsLocIp = IsLocIp;
            _IsPackets = IsPackets;
            _IsBaseSort = IsBaseSort;
            _sortRT = sortRT;
            _strLocPort = strLocPort;
            _strPeerPort = strPeerPort;
            _strProto = strProto;
            _strHost = strHost;
            _ddlProto = ddlProto;
            _ddListTypeRep = ddListTypeRep;
            _ddlUserGroup = ddlUserGroup;
            _ddList2 = ddList2;

            _strGvCaption = repTitleTemplate;

        }

        /// <summary>
        /// Rebuilds the templates with the converter's brackets on every call, before the base
        /// query is built. With "[" and "]" as brackets, _strObjectName becomes "ObjectName as
        /// [ObjectName]".
        /// </summary>
        protected override String GetSQL(String sortExpression, Int32 startRowIndex, Int32 maximumRows, TIDataObjects.TIBasicDataObject sender)
        {
            string op = converter.GetOpeningBracket();
            string cl = converter.GetClosingBracket();
            _strExtInfo = ", LocMAC as {0}LocMAC{1}, Route as {0}Route{1}, SpeedLimitRx as {0}SpeedLimitRx{1}, SpeedLimitTx as {0}SpeedLimitTx{1}";
            _strLocIP = "LocIP as {0}LocIP{1},";

            _strExtInfo_GroupBy = ", {0}LocMAC{1}, {0}Route{1}, {0}SpeedLimitRx{1}, {0}SpeedLimitTx{1}";
            _strLocIP_GroupBy = "{0}LocIP{1},";

            _strObjectName = "ObjectName as {0}ObjectName{1}";
            _strObjectName_GroupBy = "{0}ObjectName{1}";
            _strGroupBy = "{0}LocPort{1}, {2} {0}PeerIP{1}, {0}Host{1}, {0}IPProto{1}, {0}AppProto{1}, {0}PeerPort{1}, {0}CostRx{1}, {0}CostTx{1}, {0}Tariff{1}";


            _strExtInfo = string.Format(_strExtInfo, op, cl);
            _strLocIP = string.Format(_strLocIP, op, cl);

            _strExtInfo_GroupBy = string.Format(_strExtInfo_GroupBy, op, cl);
            _strLocIP_GroupBy = string.Format(_strLocIP_GroupBy, op, cl);

            _strObjectName = string.Format(_strObjectName, op, cl);
            _strObjectName_GroupBy = string.Format(_strObjectName_GroupBy, op, cl);
            // The third argument puts a new "{0}" in place of {2}, giving "[LocPort], {0}
            // [PeerIP], …". BuildGroupBy later fills that slot with the LocIP group column or an
            // empty string.
            _strGroupBy = string.Format(_strGroupBy, op, cl, "{0}");

            return base.GetSQL(sortExpression, startRowIndex, maximumRows, sender);
        }

        /// <summary>
        /// Builds the select list and also stores it in fields, which GetDataTable copies. Its
        /// non-aggregated columns follow the list in BuildGroupBy, so a column added here must be
        /// added there too.
        /// </summary>
        protected override string BuildFields()
        {
            string op = converter.GetOpeningBracket();
            string cl = converter.GetClosingBracket();
            
            string objectName = (_repType == ReportType.User) ? "" : this._strObjectName + ", ";
            string locIp = (_IsLocIp) ? string.Format("LocIP as {0}LocIP{1}, ",op, cl) : "";
            string packets = (_IsPackets) ? string.Format("Sum(RxPackets) as {0}RxPackets{1}, Sum(TxPackets) as {0}TxPackets{1},", op, cl) : "";
            string addInfo = (_repType == ReportType.AdminDetail) ? this._strExtInfo : "";
            string sumSort = "";

            if ((int)_sortRT > (int)SortTypeRT.Tx )
            {
                // Sum adds Sum(RxBytes)+Sum(TxBytes) as SumRT. Max adds the larger of the two sums
                // as MaxRT. Either alias is what BuildOrder sorts on.
                sumSort = string.Format((_sortRT == SortTypeRT.Sum) ? ", Sum(RxBytes)+Sum(TxBytes) as {0}SumRT{1}" : ", case when Sum(RxBytes)>Sum(TxBytes) then Sum(RxBytes) else Sum(TxBytes) end as {0}MaxRT{1}", op, cl);
            }

            // Slot 0 puts LocIP before Host, 1 puts packet sums before CostRx, 2 puts ObjectName
            // before Min(Time), 3 adds the admin-detail columns, 4 the computed sort column, and 5
            // the converter's text form of Tariff. In a user report with all options off, slots 0
            // to 4 are empty.
            return this.fields = string.Format(@"LocPort as {6}LocPort{7}, {0}Host as {6}Host{7}, PeerIP as {6}PeerIP{7}, IPProto as {6}IPProto{7}, AppProto as {6}AppProto{7}, PeerPort as {6}PeerPort{7}, Sum(RxBytes) as {6}Rx{7}, Sum(TxBytes) as {6}Tx{7}, {1} CostRx as {6}CostRx{7}, CostTx as {6}CostTx{7}, {5} as {6}Tariff{7}, {2}Min(Time) as {6}Time1{7}, Max(Time) as {6}Time2{7}{3}{4}",
                locIp, packets, objectName, addInfo, sumSort, converter.SQLGuidToString("Tariff", false), op, cl);
        }

        /// <summary>
        /// Adds a List filter, an optional "GUID in (...)" filter and protocol, port and host
        /// conditions to the base date WHERE.
        /// </summary>
        public override string BuildLogWhere(string d1, string d2)
        {
            string strSQLSecondary = base.BuildLogWhere(d1, d2);
            string suffix = "";
            string guidWhere = null ;

            if (_repType != ReportType.User)
            {
                // Report-type index 0 maps to LocIP, 3 to LocMAC, 1 to AS and any other index to
                // Country.
                if (_ddListTypeRep.SelectedIndex == 0 || _ddListTypeRep.SelectedIndex == 3)
                {                
                    _iListType =  _ddListTypeRep.SelectedIndex == 0 ? (int)NetStatGroupBy.LocIP : (int)NetStatGroupBy.LocMAC;
                }
                else if (_ddListTypeRep.SelectedIndex == 1)
                    _iListType = (int)NetStatGroupBy.AS;
                else
                    _iListType = (int)NetStatGroupBy.Country;

                // A dropdown counts as a real selection when it has several items and one other
                // than the first is chosen, or when it has exactly one item. Index 0 of a longer
                // list means no specific entry.
                if ((_ddList2.Items.Count > 1 && _ddList2.SelectedIndex > 0) || _ddList2.Items.Count == 1)
                {
                   guidWhere = "'" + EscapeSqlValue(_ddList2.SelectedValue) + "'" ;
               }
                else
                {

                    if (_ddListTypeRep.SelectedIndex == 0)
                    { 
                        if ((_ddlUserGroup.Items.Count > 1 && _ddlUserGroup.SelectedIndex > 0) || _ddlUserGroup.Items.Count == 1)
                        {
                            string groupGuid = _ddlUserGroup.SelectedValue;
                            string guidWhere2;
                            // For this one literal value the owner-group condition is the
                            // converter's NULL check. Any other group is matched by equality after
                            // quote escaping. Only non-group, non-accounting-group entries are
                            // taken.
                            if (groupGuid == "{00000000-0000-0000-0000-000000000000}")
                            {
                                guidWhere2 = converter.CheckStrValNULL("OwnerGroup");
                            }
                            else
                            {
                                guidWhere2 = "OwnerGroup='" + EscapeSqlValue(groupGuid) + "'";
                            }
                            guidWhere = "Select GUID from UsersAndGroups where " + guidWhere2 + " and IsAccGroup=0 and IsGroup=0";
                        }
                        else
                        {
                            IPermissions perm = TIIdentity.Current.Permissions();
                            APIPermLevel permLevel = perm.PermLevel();
                            // Below Root level the GUIDs are limited to owner groups listed in the
                            // group dropdown. At Root level guidWhere stays null and no GUID
                            // filter is added.
                            if (permLevel != APIPermLevel.Root)
                            {
                                guidWhere += "Select GUID from UsersAndGroups where OwnerGroup in (" + TIPortal.SQLite.GetGuidList(_ddlUserGroup.Items) + ") and IsAccGroup=0 and IsGroup=0";
                            }
                        }
                    }
                    else
                    {
                        // For AS, Country and MAC lists with nothing chosen, the GUIDs come from
                        // ExtCounterDesc entries of the same List.
                        guidWhere = string.Format("Select GUID from ExtCounterDesc where List={0}", _iListType);
                    }
                }
            }
            else
            {
                // User reports always use the LocIP list and the GUID selected in the second
                // dropdown.
                _iListType = (int)NetStatGroupBy.LocIP;
                guidWhere = "'" + EscapeSqlValue(_ddList2.SelectedValue) + "'";
            }
            string strWhere = strSQLSecondary + " and List=" + _iListType.ToString();
            
            if (!string.IsNullOrEmpty(guidWhere))
                strWhere += " and GUID in (" + guidWhere + ")";



            // Index 0 adds no protocol filter. For "6" or "17", non-empty port texts add equality
            // conditions. For "6", "17" or "1" the selected value becomes IPProto; any other
            // selection uses the free-text protocol if it is given. For example, "17" with peer
            // port "53" adds " and PeerPort='53' and IPProto='17'".
            if (_ddlProto.SelectedIndex != 0) // any
            {
                string temp = null;
                if (_ddlProto.SelectedValue == "6" || _ddlProto.SelectedValue == "17")
                {
                    if (_strPeerPort != "")
                        suffix = suffix + " and PeerPort='" + EscapeSqlValue(_strPeerPort) + "'";

                    if (_strLocPort != "")
                        suffix = suffix + " and LocPort='" + EscapeSqlValue(_strLocPort) + "'";
                }
                if (_ddlProto.SelectedValue == "6"  || _ddlProto.SelectedValue == "17" || _ddlProto.SelectedValue == "1" )
                {                          
                    temp = _ddlProto.SelectedValue;
                }
                else if (_strProto != "")
                    temp = _strProto;

                if (temp != null)
                    suffix = suffix + " and IPProto='" + EscapeSqlValue(temp) + "'";
            }
            // Substring match on Host. Only single quotes are doubled, so % or _ in the text still
            // act as LIKE wildcards.
            if (_strHost != "")
                suffix = suffix + " and Host like '%" + EscapeSqlValue(_strHost) + "%'";

            if (!string.IsNullOrEmpty(suffix))
                strWhere += suffix;
            return strWhere;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, turning a'b
        /// into a''b. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Needs the templates GetSQL prepared. For a non-user report with LocIP on and [ ]
        /// brackets, the result is " group by [LocPort], [LocIP], [PeerIP], …, [Tariff],
        /// [ObjectName]", with the admin-detail columns appended last.
        /// </summary>
        protected override string BuildGroupBy()
        {
            string group = " group by " + _strGroupBy;
            string locIp = "";
            bool isUser = (_repType == ReportType.User);
            if (!isUser)
                group = group + ", " + _strObjectName_GroupBy;

            if (!isUser && _IsLocIp)
                locIp = _strLocIP_GroupBy;

            group = string.Format(group, locIp);

            if (_repType == ReportType.AdminDetail)
                group += this._strExtInfo_GroupBy;
            return group;
        }

        protected override string BuildOrder(string sortExpression)
        {
            string order = sortExpression;
            string desc = " DESC";
            // With no grid sort expression, or when base sorting is forced, it sorts descending by
            // the column chosen in _sortRT. For example, Sum gives "SumRT DESC", which uses the
            // alias BuildFields adds.
            if (string.IsNullOrEmpty(sortExpression) || _IsBaseSort)
            {
                switch (_sortRT)
                {
                    case SortTypeRT.Rx:
                        order = "Rx";
                        break;
                    case SortTypeRT.Tx:
                        order = "Tx";
                        break;
                    case SortTypeRT.Sum:
                        order = "SumRT";
                        break;
                    case SortTypeRT.Max:
                        order = "MaxRT";
                        break;
                }
                order += desc;
            }
            else if (sortExpression.Contains("Tariff") && _ddListTypeRep.SelectedIndex > 0)
            {
                //если идет переключять списка ресурсов с тарифами  "курс - по сумме Rx" на "подсеть - по сумме Rx"
                // необходимо чтобы в cols стояло только CostRx. !!!
                order = "CostRx";
               // Keeps the grid's descending direction when the Tariff sort is swapped for CostRx.
               if (sortExpression.Contains(desc)) order +=desc ;
            } 

            if (!string.IsNullOrEmpty(order))
                order = "order by " + converter.GetOrderFields(order);
          
            return order;
        }

        /// <summary>
        /// Counts through a secondary data object built on this report and stores the count in the
        /// inherited rows field as well as returning it.
        /// </summary>
        public int GetGrafCountRecords() 
        {
            TIBasicDataObject.SecondaryDataObject countObj = new TIBasicDataObject.SecondaryDataObject(this);

            rows = countObj.DoGetCountRecords();

            return rows;
        }

        /// <summary>
        /// Appends a "{0}" placeholder so the caller can put more text into the caption with
        /// string.Format.
        /// </summary>
        public override string GetCaption()
        {
            return base.GetCaption() + "{0}";
        }

        public DataTable GetDataTable()
        {
            return GetDataTable(_sortRT);
        }

        /// <summary>
        /// Requests start row 0 and at most 1 row using the stored sort type.
        /// </summary>
        public DataTable GetDataTable(SortTypeRT sortRT) 
        {
            return GetDataTable(_sortRT, 0, 1);
        }

        /// <summary>
        /// Copies fields into strSQLSecondary before querying, so BuildFields must already have
        /// filled fields. It returns null when the query returns no reader and otherwise the first
        /// table of the XML result. XML with no table makes Tables[0] throw.
        /// </summary>
        public DataTable GetDataTable(SortTypeRT sortRT, Int32 startRowIndex, Int32 maximumRows)
        {
            DataTable dt = null;
            TIBasicDataObject.SecondaryDataObject dataObject = new TIBasicDataObject.SecondaryDataObject(this);
            this.strSQLSecondary = this.fields;
            StringReader sr = dataObject.DoQuery("", startRowIndex, maximumRows);
            if (sr != null)
            {
                DataSet dataSet = new DataSet();
                dataSet.ReadXml(sr);

                dt = dataSet.Tables[0];
            }

            return dt;
        }
    }

}

public class AdminPostLettersDataFormatter
{

    public AdminPostLettersDataFormatter()
    {
    }

    public static string GetFormattedData(string xml)
    {
        System.IO.TextReader tr = new System.IO.StringReader(xml);
        XmlDocument doc = new XmlDocument();
        doc.Load(tr);

        foreach (XmlNode n1 in doc.ChildNodes)
        {
            foreach (XmlNode n2 in n1)
            {
                // Loop through each data row in our dataset
                if (n2.Name == "Row")
                {
                    foreach (XmlAttribute a in n2.Attributes)
                    {
                        // Unlike the billing formatter, an empty Time is left as is instead of
                        // being parsed.
                        if (a.Name == "Time" && !string.IsNullOrEmpty(a.Value))
                        {
                            // Get the value of the date
                            string t = a.Value;

                            // Parse the date
                            DateTime dt = DateTime.Parse(t);
                            dt = dt.ToLocalTime();
                            a.Value = dt.ToShortDateString()+" "+dt.ToShortTimeString();

                        }
                        if (a.Name == "Subject" && !string.IsNullOrEmpty(a.Value))
                        { 
                            string t = (string)a.Value;

                            // Subjects longer than 40 characters are cut to 38 characters plus
                            // "..". A 50-character subject becomes 40 characters.
                            if (t.Length>40)
                                t=t.Substring(0,38)+"..";
                            else if (t.Length == 0)
                                t="-";

                            a.Value = t;                               

                        }
                    }
                }
            }
        }
        return doc.InnerXml.ToString();
    }
   
}
