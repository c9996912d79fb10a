/*
 * Formats a billing-statistics XML result for display by rewriting each Row element's attributes
 * in place and returning the document as a string. A first pass moves every Row's ChangeFlag
 * attribute to the end of its attribute list. The second pass visits attributes in order: it
 * converts Time to local time, formats money values with the resource currency pattern plus the
 * currency, and collects BillState, BlockReason, AddCash, Date1 and Date2. Because ChangeFlag
 * comes last, GetChangeFlag receives those collected values when it turns the flag bits into a
 * single event description.
 */
using System;
using System.Xml;
using System.IO;
using TrafInsp;

public class UserBillingStatisticsDataFormatter
{
    /// <summary>
    /// These are event-type bits tested by GetChangeFlag. A ChangeFlag value may hold several at
    /// once; 0x24, for example, holds 0x20 and 0x04.
    /// </summary>
    private const int _RES_DC_TYPE_CHPASSWORD = 0x00000001;
    private const int _RES_DC_TYPE_IDENT = 0x00000002;
    private const int _RES_DC_TYPE_BLOCKOUT = 0x00000004;
    private const int _RES_DC_TYPE_FORCELOGO = 0x00000008;
    private const int _RES_DC_TYPE_CANTLOGIN = 0x00000010;
    private const int _RES_DC_TYPE_MONEYRSE = 0x00000020;
    private const int _RES_DC_TYPE_MONTIME = 0x00000040;
    private const int _BILLMGR_RSEDISKTARIFF_TAG = 0x00000080;
    private const int _BILLMGR_LINEARTARIFF_TAG = 0x00000100;
    private const int _RES_DC_TYPE_FILTERCONTENT = 0x00000200;
    private const int _RES_DC_TYPE_FILTERREQUEST = 0x00000400;

    /// <summary>
    /// These BillState values pick the description used for a blockout event.
    /// </summary>
    private const int _STATE_RESIDENT_ = 0;
    private const int _STATE_FREEZEOUT = 1;
    private const int _STATE_BLOCKED = 2;

    private string _userId;
    /// <summary>
    /// Initialized at construction, so creating the formatter needs a current TIIdentity.
    /// </summary>
    private IPermissions _perm = TrafInsp.TIIdentity.Current.Permissions();
    /// <summary>
    /// Holds the first value of the user's Currency tariff attribute, which is appended after each
    /// formatted amount.
    /// </summary>
    private string _currentUser;

    public UserBillingStatisticsDataFormatter()
    {

    }

    public string GetFormattedData(string xml)
    {
        // The GUID and currency are fetched on every call, so each call reflects the identity
        // current at that moment.
        _userId = _perm.TIUserGUID().ToUpper();
        _currentUser = TIPortal.ClientUI.GetDBTariffAttr(_userId, "Currency")[0];

        TextReader reader = new StringReader(xml);
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(reader);

        // This loop runs over document-level nodes, so only Row elements directly under the root
        // are reached.
        foreach (XmlNode xmlNodeXML in xmlDocument.ChildNodes)
        {
            //Обработка всех детей ДОКУМЕНТА
            foreach (XmlNode childNode in xmlNodeXML.ChildNodes)
            {
                if (childNode.Name == "Row")
                {
                    //Переносим атрибут ChangeFlag в конец, чтобы обработать его последним
                    foreach (XmlAttribute attr in childNode.Attributes)
                    {
                        if (attr.Name == "ChangeFlag")
                        {
                            // Appending an attribute that is already in the collection moves it to
                            // the end. The loop must break here because the collection has just
                            // changed.
                            childNode.Attributes.Append(attr);
                            break;
                        }
                    }
                }
            }
        }


        // These are declared outside the loops, so their values carry over between rows. A row
        // whose attribute is absent or empty reuses the previous row's value when its ChangeFlag
        // is described.
        int blockReason = 0;
        int billState = 0;
        double addCash = 0;
        string date1 = "";
        string date2 = "";
        foreach (XmlNode xmlNodeXML in xmlDocument.ChildNodes)
        {
            //Обработка всех детей ДОКУМЕНТА
            foreach (XmlNode childNode in xmlNodeXML.ChildNodes)
            {
                if (childNode.Name == "Row")
                {
                    foreach (XmlAttribute attr in childNode.Attributes)
                    {
                        if (attr.Name == "Time")
                        {
                            // Time must parse, or DateTime.Parse throws and formatting of the
                            // whole document stops.
                            string dt = attr.Value;
                            attr.Value = TIPortal.CommonUtil.GetLocalDateTimeString(
                                DateTime.Parse(dt));
                        }
                        if (attr.Name == "BillState")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                billState = int.Parse(attr.Value);
                        }
                        if (attr.Name == "BlockReason")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                blockReason = int.Parse(attr.Value);
                        }
                        if (attr.Name == "AddCash")
                        {
                            if (!string.IsNullOrEmpty(attr.Value))
                                double.TryParse(attr.Value, out addCash);
                        }
                        if (attr.Name == "Date1")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                                date1 = attr.Value;
                        }
                        if (attr.Name == "Date2")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                                date2 = attr.Value;
                        }
                        // Balance, Cash and MoneyTraffic follow the same rule: the parsed number
                        // in the CurFormatString pattern, then a space and the currency.
                        if (attr.Name == "Balance")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                            {
                                string val = attr.Value;
                                double num = double.Parse(val);
                                attr.Value = num.ToString(Resources.tiportal.CurFormatString) + " " + _currentUser;
                            }
                        }
                        if (attr.Name == "Cash")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                            {
                                string val = attr.Value;
                                double num = double.Parse(val);
                                attr.Value = num.ToString(Resources.tiportal.CurFormatString) + " " + _currentUser;
                            }
                        }
                        if (attr.Name == "MoneyTraffic")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                            {
                                string val = attr.Value;
                                double num = double.Parse(val);
                                attr.Value = num.ToString(Resources.tiportal.CurFormatString) + " " + _currentUser;
                            }
                        }
                        if (attr.Name == "MoneyTime")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                            {
                                // Only the exact text 0 is blanked. 0.0 parses to zero, fails the
                                // num > 0 test and stays as 0.0, and negative amounts also stay
                                // unformatted.
                                if (attr.Value == "0")
                                    attr.Value = string.Empty;
                                else
                                {
                                    string val = attr.Value;
                                    double num = double.Parse(val);
                                    if (num > 0)
                                        attr.Value = num.ToString(Resources.tiportal.CurFormatString) + " " + _currentUser;
                                }
                            }
                        }
                        if (attr.Name == "ChangeFlag")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                            {
                                string val = attr.Value;
                                // Thanks to the first pass this runs last in the row, so
                                // blockReason, billState, addCash, date1 and date2 already hold
                                // this row's values.
                                attr.Value = GetChangeFlag(int.Parse(val), blockReason, billState, _currentUser, addCash, date1, date2);
                            }
                        }


                        if (attr.Name == "AdminNote")
                        {
                            if (!(string.IsNullOrEmpty(attr.Value)))
                            {
                                // A note is kept only when it starts with an exclamation mark,
                                // which is then removed: !check becomes check, while plain text
                                // becomes empty.
                                bool isRequired = attr.Value.StartsWith("!");
                                attr.Value = isRequired ? attr.Value.Substring(1) : string.Empty;
                            }
                        }
                        
                    }
                }
            }
        }
        

        return xmlDocument.InnerXml.ToString();
    }

    private static string GetChangeFlag(int eventType, int blockReason, int billState, string currentUser, double addCash, string date1, string date2)
    {
        int dwAction = 0;

        // When several bits are set, only one is chosen, in this priority order: with 0x24 the
        // 0x20 branch wins over 0x04. With none of the listed bits set, dwAction stays 0 and the
        // result is the empty string.
        if ((eventType & _RES_DC_TYPE_FILTERREQUEST) == _RES_DC_TYPE_FILTERREQUEST)
            dwAction = _RES_DC_TYPE_FILTERREQUEST;
        else if ((eventType & _RES_DC_TYPE_FILTERCONTENT) == _RES_DC_TYPE_FILTERCONTENT)
            dwAction = _RES_DC_TYPE_FILTERCONTENT;
        else if ((eventType & _BILLMGR_LINEARTARIFF_TAG) == _BILLMGR_LINEARTARIFF_TAG)
            dwAction = _BILLMGR_LINEARTARIFF_TAG;
        else if ((eventType & _BILLMGR_RSEDISKTARIFF_TAG) == _BILLMGR_RSEDISKTARIFF_TAG)
            dwAction = _BILLMGR_RSEDISKTARIFF_TAG;
        else if ((eventType & _RES_DC_TYPE_MONTIME) == _RES_DC_TYPE_MONTIME)
            dwAction = _RES_DC_TYPE_MONTIME;
        else if ((eventType & _RES_DC_TYPE_CHPASSWORD) == _RES_DC_TYPE_CHPASSWORD)
            dwAction = _RES_DC_TYPE_CHPASSWORD;
        else if ((eventType & _RES_DC_TYPE_IDENT) == _RES_DC_TYPE_IDENT)
            dwAction = _RES_DC_TYPE_IDENT;
        else if ((eventType & _RES_DC_TYPE_MONEYRSE) == _RES_DC_TYPE_MONEYRSE)
            dwAction = _RES_DC_TYPE_MONEYRSE;
        else if ((eventType & _RES_DC_TYPE_BLOCKOUT) == _RES_DC_TYPE_BLOCKOUT)
            dwAction = _RES_DC_TYPE_BLOCKOUT;
        else if ((eventType & _RES_DC_TYPE_FORCELOGO) == _RES_DC_TYPE_FORCELOGO)
            dwAction = _RES_DC_TYPE_FORCELOGO;
        else if ((eventType & _RES_DC_TYPE_CANTLOGIN) == _RES_DC_TYPE_CANTLOGIN)
            dwAction = _RES_DC_TYPE_CANTLOGIN;


        string strAction = "";
        switch (dwAction)
        {
            case _RES_DC_TYPE_CHPASSWORD:
                strAction = Resources.tiportal.Rep_EventTypeInfo1;
                break;
            case _RES_DC_TYPE_IDENT:
                strAction = Resources.tiportal.Rep_EventTypeInfo2;
                break;
            case _RES_DC_TYPE_BLOCKOUT:
                strAction = Resources.tiportal.Rep_EventTypeInfo3;
                // A BillState of 0, 1 or 2 replaces the generic blockout text; any other value
                // keeps it.
                switch (billState)
                {
                    case _STATE_RESIDENT_:
                        strAction = Resources.tiportal.Rep_BillStateInfo0;
                        break;
                    case _STATE_FREEZEOUT:
                        strAction = Resources.tiportal.Rep_BillStateInfo1;
                        break;
                    case _STATE_BLOCKED:
                        strAction = Resources.tiportal.Rep_BillStateInfo2;
                        break;
                }
                break;


            case _RES_DC_TYPE_FORCELOGO:
                strAction = Resources.tiportal.Rep_EventTypeInfo4;
                break;
            case _RES_DC_TYPE_CANTLOGIN:
                strAction = Resources.tiportal.Rep_EventTypeInfo5;
                // A known TIReasonCode replaces the generic text with the matching reason; any
                // other code keeps it.
                switch (blockReason)
                {
                    case (int)TIReasonCode._REASON_CLEAR:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo0;
                        break;
                    case (int)TIReasonCode._REASON_INTERNAL:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo1;
                        break;
                    case (int)TIReasonCode._REASON_LASTBALANCE:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo2;
                        break;
                    case (int)TIReasonCode._REASON_EXPIREDATE:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo3;
                        break;
                    case (int)TIReasonCode._REASON_DUPLICATE:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo4;
                        break;
                    case (int)TIReasonCode._REASON_SIZELIMIT:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo5;
                        break;
                    case (int)TIReasonCode._REASON_NODISPENSER:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo6;
                        break;
                    case (int)TIReasonCode._REASON_ADMINLOCK:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo7;
                        break;
                    case (int)TIReasonCode._REASON_LIMITIPS:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo8;
                        break;
                    case (int)TIReasonCode._REASON_ACCPARAM:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo9;
                        break;
                    case (int)TIReasonCode._REASON_BLOCKEDHOST:
                        strAction = Resources.tiportal.UserDefault_BlockReasonInfo10;
                        break;
                }
                break;
            case _RES_DC_TYPE_MONEYRSE:
                strAction = Resources.tiportal.Rep_EventTypeInfo6;
                // Appends the AddCash amount in the currency pattern, followed by the currency.
                strAction = strAction + ": " + addCash.ToString(Resources.tiportal.CurFormatString) + " " + currentUser;
                break;
            case _RES_DC_TYPE_MONTIME:
                strAction = Resources.tiportal.Rep_EventTypeInfo7;
                break;
            case _BILLMGR_RSEDISKTARIFF_TAG:
                strAction = Resources.tiportal.Rep_EventTypeInfo8;

                try
                {
                    // An empty or unparsable date throws inside the try and is skipped. Dates in
                    // year 1899 or earlier are also left out. Kept dates are converted to local
                    // time and shown as short dates.
                    DateTime date = DateTime.Parse(date1);
                    if (date.Year > 1899)
                    {
                        //для веба перевести в часовой пояс
                        strAction = strAction + "От - " + date.ToLocalTime().ToShortDateString();
                    }
                }
                catch { }

                try
                {
                    DateTime date = DateTime.Parse(date2);
                    if (date.Year > 1899)
                    {
                        //для веба перевести в часовой пояс
                        strAction = strAction + "До - " + date.ToLocalTime().ToShortDateString();
                    }
                }
                catch { }

                break;
            case _RES_DC_TYPE_FILTERREQUEST:
                strAction = Resources.tiportal.Rep_EventTypeInfo10;
                break;
            case _RES_DC_TYPE_FILTERCONTENT:
                strAction = Resources.tiportal.Rep_EventTypeInfo11;
                break;
        }

        return strAction;
    }
}
