/*
 * Holds a settable snapshot of one user account and builds it from the traffic inspection service.
 * The constructor puts every field at a neutral default, and the static GetUserItem overwrites
 * only the fields whose source data exists. It takes the display name from the abonent data layer,
 * then the user's XML entry from the admin API, then a tariff description for the daily-time flag,
 * and finally turns the AccGroup and StatTariff child elements into one-table DataSets with a
 * lookup per item. Setting properties only changes this object; nothing here writes back to the
 * service.
 */
using System;
using System.Xml;
using TrafInsp;

public class UserItem
{
    private string uiGUID;
    private string uiDisplayName;
    private string uiGroup;
    private string uiGroupDisplayName;
    private string uiTariff;
    private string uiTariffDisplayName;
    private string uiCurrency;
    /// <summary>
    /// Filled only from the TimeDaily attribute of the user's tariff description; stays false when
    /// the user has no Tariff attribute, an empty tariff GUID, no matching description or no such
    /// attribute.
    /// </summary>
    private bool uiTariffTimeDaily;
    /// <summary>
    /// DateTime fields default to new DateTime(), which is DateTime.MinValue, and that is also what
    /// callers see when the matching XML attribute is absent.
    /// </summary>
    private DateTime uiCreateDate;
    private string uiLogonName;
    private string uiUserIPAddr;
    private string uiUserIPAddr2;
    private string uiUserMAC;
    private string uiUserEMail;
    private DateTime uiDate2;
    private int uiBillMode;
    private int uiServiceMask;
    private int uiInBandwidth;
    private int uiOutBandwidth;
    private int uiBillState;
    private int uiBlockReason;
    private DateTime uiStartSession;
    private DateTime uiStartActiveSess;
    private double uiCash;
    private double uiBalance;
    private double uiMoneyTraffic;
    private double uiBillTime;
    private double uiMoneyTime;
    /// <summary>
    /// Null unless the user's XML has at least one AccGroup child; when set, it holds one table
    /// with AccGroup, AccGroupDisplayName and BlockReason columns.
    /// </summary>
    private System.Data.DataSet uiAccGroups;
    /// <summary>
    /// Null unless the user's XML has at least one StatTariff child; when set, it holds one table
    /// with Tariff, TariffDisplayName, MoneyTraffic and BlockReason columns.
    /// </summary>
    private System.Data.DataSet uiTariffs;

    public string UiGUID
    {
        get { return uiGUID; }
        set { uiGUID = value; }
    }
    public string UiDisplayName
    {
        get { return uiDisplayName; }
        set { uiDisplayName = value; }
    }
    public string UiGroup
    {
        get { return uiGroup; }
        set { uiGroup = value; }
    }
    public string UiGroupDisplayName
    {
        get { return uiGroupDisplayName; }
        set { uiGroupDisplayName = value; }
    }
    public string UiTariff
    {
        get { return uiTariff; }
        set { uiTariff = value; }
    }
    public string UiTariffDisplayName
    {
        get { return uiTariffDisplayName; }
        set { uiTariffDisplayName = value; }
    }
    public string UiCurrency
    {
        get { return uiCurrency; }
        set { uiCurrency = value; }
    }
    public bool UiTariffTimeDaily
    {
        get { return uiTariffTimeDaily; }
        set { uiTariffTimeDaily = value; }
    }
    public DateTime UiCreateDate
    {
        get { return uiCreateDate; }
        set { uiCreateDate = value; }
    }
    public string UiLogonName
    {
        get { return uiLogonName; }
        set { uiLogonName = value; }
    }
    public string UiUserIPAddr
    {
        get { return uiUserIPAddr; }
        set { uiUserIPAddr = value; }
    }
    public string UiUserIPAddr2
    {
        get { return uiUserIPAddr2; }
        set { uiUserIPAddr2 = value; }
    }
    public string UiUserMAC
    {
        get { return uiUserMAC; }
        set { uiUserMAC = value; }
    }
    public string UiUserEMail
    {
        get { return uiUserEMail; }
        set { uiUserEMail = value; }
    }
    public DateTime UiDate2
    {
        get { return uiDate2; }
        set { uiDate2 = value; }
    }
    public int UiBillMode
    {
        get { return uiBillMode; }
        set { uiBillMode = value; }
    }
    public int UiServiceMask
    {
        get { return uiServiceMask; }
        set { uiServiceMask = value; }
    }
    public int UiInBandwidth
    {
        get { return uiInBandwidth; }
        set { uiInBandwidth = value; }
    }
    public int UiOutBandwidth
    {
        get { return uiOutBandwidth; }
        set { uiOutBandwidth = value; }
    }
    public int UiBillState
    {
        get { return uiBillState; }
        set { uiBillState = value; }
    }
    public int UiBlockReason
    {
        get { return uiBlockReason; }
        set { uiBlockReason = value; }
    }
    public DateTime UiStartSession
    {
        get { return uiStartSession; }
        set { uiStartSession = value; }
    }
    public DateTime UiStartActiveSess
    {
        get { return uiStartActiveSess; }
        set { uiStartActiveSess = value; }
    }
    public double UiCash
    {
        get { return uiCash; }
        set { uiCash = value; }
    }
    public double UiBalance
    {
        get { return uiBalance; }
        set { uiBalance = value; }
    }
    public double UiMoneyTraffic
    {
        get { return uiMoneyTraffic; }
        set { uiMoneyTraffic = value; }
    }
    public double UiBillTime
    {
        get { return uiBillTime; }
        set { uiBillTime = value; }
    }
    public double UiMoneyTime
    {
        get { return uiMoneyTime; }
        set { uiMoneyTime = value; }
    }
    public System.Data.DataSet UiAccGroups
    {
        get { return uiAccGroups; }
        set { uiAccGroups = value; }
    }
    public System.Data.DataSet UiTariffs
    {
        get { return uiTariffs; }
        set { uiTariffs = value; }
    }

    // создать пустой UserItem
    public UserItem()
    {
        // Strings and DataSets start null, numbers at zero and dates at DateTime.MinValue. A
        // caller can therefore tell an absent text value (null) from an empty one, but cannot tell
        // an absent number from a real zero.
        uiGUID = null;
        uiDisplayName = null;
        uiGroup = null;
        uiGroupDisplayName = null;
        uiTariff = null;
        uiTariffDisplayName = null;
        uiCurrency = null;
        uiTariffTimeDaily = false;
        uiCreateDate = new DateTime();
        uiLogonName = null;
        uiUserIPAddr = null;
        uiUserIPAddr2 = null;
        uiUserMAC = null;
        uiUserEMail = null;
        uiDate2 = new DateTime();
        uiBillMode = 0;
        // Unlike the other integers, the service mask starts non-zero, and GetUserItem replaces
        // this value only when the XML carries a ServiceMask attribute.
        uiServiceMask = 0x10F;
        uiInBandwidth = 0;
        uiOutBandwidth = 0;
        uiBillState = 0;
        uiBlockReason = 0;
        uiStartSession = new DateTime();
        uiStartActiveSess = new DateTime();
        uiCash = 0.0;
        uiBalance = 0.0;
        uiMoneyTraffic = 0.0;
        uiBillTime = 0.0;
        uiMoneyTime = 0.0;
        uiAccGroups = null;
        uiTariffs = null;
    }


    ///<summary>
    /// получить свойства учетной записи
    ///</summary>
    ///<param name="UserID">UserGUID учетной записи</param>
    ///<returns>UserItem</returns>
    public static UserItem GetUserItem(string UserID)
    {
        // The result is never null: even for a null, empty or unknown ID the caller gets an item
        // carrying that ID and defaults, so callers must inspect fields such as UiDisplayName
        // rather than test the return value.
        UserItem uiTemp = new UserItem();
        uiTemp.UiGUID = UserID;
        // A null or empty ID skips every lookup and returns the item with only UiGUID set.
        if (UserID != null && UserID != "")
        {
            // The display name is fetched first and doubles as the existence check that gates the
            // rest of the method.
            AbonentsData clAbon = AbonentsData.GetRepAbonData(UserID);
            uiTemp.UiDisplayName = clAbon.AbonDisplayName;

            // The localized Abon_NotFound text acts as a sentinel: when the data layer returns it,
            // no API calls are made and the item keeps that text as its display name.
            if (uiTemp.UiDisplayName != Resources.boportal.Abon_NotFound)
            {
                ITrafInspAdmin APIProxy = TIIdentity.Current.TIService();
                XmlDocument xDoc = new XmlDocument();
                // Requests the user list narrowed to this GUID at monitor attribute level; the
                // reply is parsed as an XML document whose root holds UserItem children.
                string xmlUser = (string)APIProxy.APIGetListXML(APIListType.lsUsers, UserID, null, ConfigAttrLevelType.atMonitor);
                _ = (string)APIProxy.APIGetListXML(APIListType.lsTarif, null, null, ConfigAttrLevelType.atMonitor);
                xDoc.LoadXml(xmlUser);
                // Selects the UserItem child whose GUID attribute equals the requested ID as an
                // exact string match, so any difference in letter case or braces finds nothing.
                string strPath = "UserItem[@GUID = '" + UserID + "']";
                XmlNode node = xDoc.DocumentElement.SelectSingleNode(strPath);
                // With no matching node, the item keeps only UiGUID and the display name.
                if (node != null)
                {
                    // Each attribute is read only when present, so a missing one leaves the
                    // constructor default in place instead of throwing.
                    if (node.Attributes.GetNamedItem("Group") != null)
                        uiTemp.UiGroup = node.Attributes.GetNamedItem("Group").Value;
                    if (node.Attributes.GetNamedItem("GroupDisplayName") != null)
                        uiTemp.UiGroupDisplayName = node.Attributes.GetNamedItem("GroupDisplayName").Value;
                    if (node.Attributes.GetNamedItem("TariffDisplayName") != null)
                        uiTemp.UiTariffDisplayName = node.Attributes.GetNamedItem("TariffDisplayName").Value;
                    if (node.Attributes.GetNamedItem("Currency") != null)
                        uiTemp.UiCurrency = node.Attributes.GetNamedItem("Currency").Value;

                    // UiTariff takes the raw value even when it is empty, so callers see an empty
                    // string when the attribute is present but blank and null when it is absent.
                    if (node.Attributes.GetNamedItem("Tariff") != null)
                    {
                        string tariffGUID = node.Attributes.GetNamedItem("Tariff").Value;
                        uiTemp.UiTariff = tariffGUID;
                        // An empty tariff GUID skips the extra service call, leaving
                        // UiTariffTimeDaily false.
                        if (tariffGUID != "")
                        {
                            // Fetches the tariff description at root attribute level, a second
                            // round trip to the service for each user item that has a tariff.
                            string xmlTariffDesc = (string)APIProxy.APIGetListXML(APIListType.lsTariffDesc, tariffGUID, null, ConfigAttrLevelType.atRoot);
                            XmlDocument xDocTariffDesc = new XmlDocument();
                            xDocTariffDesc.LoadXml(xmlTariffDesc);
                            string strTariffDescPath = "TariffDesc[@GUID = '" + tariffGUID + "']";
                            XmlNode nodeTariffDesc = xDocTariffDesc.DocumentElement.SelectSingleNode(strTariffDescPath);
                            // Minus signs are stripped before XmlConvert.ToBoolean, which accepts
                            // only true, false, 1 and 0: "-1" becomes "1" and gives true, "0"
                            // gives false, and any other text throws.
                            if (nodeTariffDesc != null)
                                if (nodeTariffDesc.Attributes.GetNamedItem("TimeDaily") != null)
                                    uiTemp.UiTariffTimeDaily = XmlConvert.ToBoolean(nodeTariffDesc.Attributes.GetNamedItem("TimeDaily").Value.Replace("-", ""));
                        }
                    }

                    // Dates and numbers go through DateTime.Parse, Int32.Parse and Double.Parse
                    // under the current culture, so a malformed or culture-mismatched value throws
                    // and aborts the whole lookup rather than falling back to a default.
                    if (node.Attributes.GetNamedItem("CreateDate") != null)
                        uiTemp.UiCreateDate = DateTime.Parse(node.Attributes.GetNamedItem("CreateDate").Value);
                    if (node.Attributes.GetNamedItem("LogonName") != null)
                        uiTemp.UiLogonName = node.Attributes.GetNamedItem("LogonName").Value;
                    if (node.Attributes.GetNamedItem("UserIPAddr") != null)
                        uiTemp.UiUserIPAddr = node.Attributes.GetNamedItem("UserIPAddr").Value;
                    if (node.Attributes.GetNamedItem("UserIPAddr2") != null)
                        uiTemp.UiUserIPAddr2 = node.Attributes.GetNamedItem("UserIPAddr2").Value;
                    if (node.Attributes.GetNamedItem("UserMAC") != null)
                        uiTemp.UiUserMAC = node.Attributes.GetNamedItem("UserMAC").Value;
                    if (node.Attributes.GetNamedItem("UserEMail") != null)
                        uiTemp.UiUserEMail = node.Attributes.GetNamedItem("UserEMail").Value;
                    if (node.Attributes.GetNamedItem("Date2") != null)
                        uiTemp.UiDate2 = DateTime.Parse(node.Attributes.GetNamedItem("Date2").Value);
                    if (node.Attributes.GetNamedItem("BillMode") != null)
                        uiTemp.UiBillMode = Int32.Parse(node.Attributes.GetNamedItem("BillMode").Value);
                    // Int32.Parse with default styles accepts only decimal digits with an optional
                    // sign, so the mask attribute must be written in decimal.
                    if (node.Attributes.GetNamedItem("ServiceMask") != null)
                        uiTemp.UiServiceMask = Int32.Parse(node.Attributes.GetNamedItem("ServiceMask").Value);
                    if (node.Attributes.GetNamedItem("InBandwidth") != null)
                        uiTemp.UiInBandwidth = Int32.Parse(node.Attributes.GetNamedItem("InBandwidth").Value);
                    if (node.Attributes.GetNamedItem("OutBandwidth") != null)
                        uiTemp.UiOutBandwidth = Int32.Parse(node.Attributes.GetNamedItem("OutBandwidth").Value);
                    if (node.Attributes.GetNamedItem("BillState") != null)
                        uiTemp.UiBillState = Int32.Parse(node.Attributes.GetNamedItem("BillState").Value);
                    if (node.Attributes.GetNamedItem("BlockReason") != null)
                        uiTemp.UiBlockReason = Int32.Parse(node.Attributes.GetNamedItem("BlockReason").Value);
                    if (node.Attributes.GetNamedItem("StartSession") != null)
                        uiTemp.UiStartSession = DateTime.Parse(node.Attributes.GetNamedItem("StartSession").Value);
                    if (node.Attributes.GetNamedItem("StartActiveSess") != null)
                        uiTemp.UiStartActiveSess = DateTime.Parse(node.Attributes.GetNamedItem("StartActiveSess").Value);
                    if (node.Attributes.GetNamedItem("Cash") != null)
                        uiTemp.UiCash = Double.Parse(node.Attributes.GetNamedItem("Cash").Value);
                    if (node.Attributes.GetNamedItem("Balance") != null)
                        uiTemp.UiBalance = Double.Parse(node.Attributes.GetNamedItem("Balance").Value);
                    if (node.Attributes.GetNamedItem("MoneyTraffic") != null)
                        uiTemp.UiMoneyTraffic = Double.Parse(node.Attributes.GetNamedItem("MoneyTraffic").Value);
                    if (node.Attributes.GetNamedItem("BillTime") != null)
                        uiTemp.UiBillTime = Double.Parse(node.Attributes.GetNamedItem("BillTime").Value);
                    if (node.Attributes.GetNamedItem("MoneyTime") != null)
                        uiTemp.UiMoneyTime = Double.Parse(node.Attributes.GetNamedItem("MoneyTime").Value);

                    // Only direct AccGroup children of the user node are taken, and their order in
                    // the XML becomes the row order.
                    XmlNodeList nodeAccGroups = node.SelectNodes("AccGroup");
                    if (nodeAccGroups.Count > 0)
                    {
                        // Column types are fixed here, two strings and an Int32 BlockReason, so
                        // rows can be filtered or bound without further conversion.
                        System.Data.DataTable dt = new System.Data.DataTable();
                        System.Data.DataColumn dc = new System.Data.DataColumn();
                        dc.DataType = System.Type.GetType("System.String");
                        dc.ColumnName = "AccGroup";
                        dt.Columns.Add(dc);
                        dc = new System.Data.DataColumn();
                        dc.DataType = System.Type.GetType("System.String");
                        dc.ColumnName = "AccGroupDisplayName";
                        dt.Columns.Add(dc);
                        dc = new System.Data.DataColumn();
                        dc.DataType = System.Type.GetType("System.Int32");
                        dc.ColumnName = "BlockReason";
                        dt.Columns.Add(dc);
                        System.Data.DataSet ds = new System.Data.DataSet();
                        ds.Tables.Add(dt);
                        foreach (XmlNode nodeAG in nodeAccGroups)
                        {
                            System.Data.DataRow dr = dt.NewRow();
                            // A group without a GUID gets neither AccGroup nor BlockReason,
                            // leaving both DBNull in its row, while its display name may still be
                            // set.
                            if (nodeAG.Attributes.GetNamedItem("GUID") != null)
                            {
                                string agGUID = nodeAG.Attributes.GetNamedItem("GUID").Value;
                                dr["AccGroup"] = agGUID;
                                // BlockReason is not read from the user XML but fetched from the
                                // group's own attributes, one lookup per AccGroup element.
                                string agBlockReason = AccGroupData.GetAccGroupAttr(agGUID, "BlockReason");
                                // An empty or null value counts as 0; for example a group with no
                                // BlockReason set appears as 0, while a value of "3" is stored as
                                // 3.
                                if (agBlockReason != "" && agBlockReason != null)
                                    dr["BlockReason"] = Int32.Parse(agBlockReason);
                                else
                                    dr["BlockReason"] = 0;
                            }
                            if (nodeAG.Attributes.GetNamedItem("DisplayName") != null)
                                dr["AccGroupDisplayName"] = nodeAG.Attributes.GetNamedItem("DisplayName").Value;
                            dt.Rows.Add(dr);
                        }
                        // The DataSet wraps the single table built above, so callers reach the
                        // rows through Tables[0].
                        uiTemp.UiAccGroups = ds;
                    }

                    // StatTariff children follow the same pattern: one row per element, in
                    // document order.
                    XmlNodeList nodeTariffs = node.SelectNodes("StatTariff");
                    if (nodeTariffs.Count > 0)
                    {
                        System.Data.DataTable dt = new System.Data.DataTable();
                        System.Data.DataColumn dc = new System.Data.DataColumn();
                        dc.DataType = System.Type.GetType("System.String");
                        dc.ColumnName = "Tariff";
                        dt.Columns.Add(dc);
                        dc = new System.Data.DataColumn();
                        dc.DataType = System.Type.GetType("System.String");
                        dc.ColumnName = "TariffDisplayName";
                        dt.Columns.Add(dc);
                        dc = new System.Data.DataColumn();
                        dc.DataType = System.Type.GetType("System.Double");
                        dc.ColumnName = "MoneyTraffic";
                        dt.Columns.Add(dc);
                        dc = new System.Data.DataColumn();
                        dc.DataType = System.Type.GetType("System.Int32");
                        dc.ColumnName = "BlockReason";
                        dt.Columns.Add(dc);
                        System.Data.DataSet ds = new System.Data.DataSet();
                        ds.Tables.Add(dt);
                        foreach (XmlNode nodeT in nodeTariffs)
                        {
                            System.Data.DataRow dr = dt.NewRow();
                            if (nodeT.Attributes.GetNamedItem("GUID") != null)
                            {
                                string tGUID = nodeT.Attributes.GetNamedItem("GUID").Value;
                                dr["Tariff"] = tGUID;
                                // The tariff's display name comes from a separate per-tariff
                                // lookup rather than from the StatTariff element itself.
                                dr["TariffDisplayName"] = TariffDescData.GetTariffAttr(tGUID, "DisplayName");
                            }
                            // The raw attribute text is assigned to the Double-typed column, which
                            // converts it on assignment; when the attribute is absent the cell
                            // stays DBNull.
                            if (nodeT.Attributes.GetNamedItem("MoneyTraffic") != null)
                                dr["MoneyTraffic"] = nodeT.Attributes.GetNamedItem("MoneyTraffic").Value;
                            // A missing BlockReason becomes 0 here, while a StatTariff without a
                            // GUID still gets a row whose Tariff and TariffDisplayName stay
                            // DBNull.
                            if (nodeT.Attributes.GetNamedItem("BlockReason") != null)
                                dr["BlockReason"] = Int32.Parse(nodeT.Attributes.GetNamedItem("BlockReason").Value);
                            else
                                dr["BlockReason"] = 0;
                            dt.Rows.Add(dr);
                        }
                        uiTemp.UiTariffs = ds;
                    }
                }
            }

        }

        return uiTemp;
    }

}
