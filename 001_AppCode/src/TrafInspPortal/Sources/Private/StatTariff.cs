/*
 * Holds one stat tariff's traffic counters and billing values for a single user or accounting
 * group, read from XML returned by the ITrafInspAdmin service. GetStatTariffByUser and
 * GetStatTariffByAccGroup each start from a default item, fetch the object's list XML through
 * TIIdentity.Current.TIService(), and find the object element and its StatTariff child by GUID.
 * They copy the attributes into properties, then fetch the server configuration to set the SMTP
 * flag. If an ID is null or empty, or either node is not found, the caller gets the default item
 * with StiGUID still null.
 */
#region

using System.Xml;
using GalleTia.Tools;
using TrafInsp;

#endregion

/// <summary>
/// Plain holder filled by the two static factory methods; it computes nothing, so each figure is
/// the XML attribute's value or the default.
/// </summary>
public class StatTariffItem
{
    #region Private data

    /// <summary>
    /// Set to the tariff ID only after both the object node and its StatTariff node are found, so
    /// null marks a lookup that found nothing.
    /// </summary>
    string stiGUID;

    /// <summary>
    /// stiObjectID is the ID passed in; the next three come from the object element's DisplayName,
    /// Tariff and Currency attributes and stay null when those are absent.
    /// </summary>
    string stiObjectID;
    string stiObjectDisplayName;
    string stiObjectDefTariff;
    string stiObjectDefCur;
    /// <summary>
    /// The proxy flag comes from bit 0x02 of ServiceMask; the SMTP flag comes from the server-wide
    /// SMTPServerPort, so it is the same for every object.
    /// </summary>
    bool stiIsProxyOn;
    bool stiIsSMTPOn;

    /// <summary>
    /// Parsed with long.Parse from the StatTariff attribute of the same name without the sti
    /// prefix; 0 when the attribute is absent.
    /// </summary>
    long stiRxBytes;
    long stiTxBytes;
    long stiRxPackets;
    long stiTxPackets;
    long stiRxProxyBytes;
    long stiRxCacheBytes;
    long stiRxMailBytes;
    long stiTxMailBytes;
    long stiMailMessages;
    
    /// <summary>
    /// Parsed with double.Parse, which uses the current culture's number format; 0 when the
    /// attribute is absent.
    /// </summary>
    double stiBillTraffic0;
    double stiBillTraffic;
    double stiMoneyTraffic;
    double stiDayTraffic;
    double stiWeekTraffic;
    double stiMonthTraffic;
    /// <summary>
    /// Kept as the raw integer, so an absent attribute and a literal 0 look the same to callers.
    /// </summary>
    int stiBlockReason;

    #endregion // Private data

    #region Properties
    /// <summary>
    /// Callers can test this for null to tell whether a factory method found the tariff.
    /// </summary>
    public string StiGUID
    {
        get { return stiGUID; }
        set { stiGUID = value; }
    }

    //Account ID
    public string StiObjectID
    {
        get { return stiObjectID; }
        set { stiObjectID = value; }
    }

    //Account display name
    public string StiObjectDisplayName
    {
        get { return stiObjectDisplayName; }
        set { stiObjectDisplayName = value; }
    }

    //Account default tariff
    public string StiObjectDefTariff
    {
        get { return stiObjectDefTariff; }
        set { stiObjectDefTariff = value; }
    }

    //Proxy ON/OFF
    public bool StiIsProxyOn
    {
        get { return stiIsProxyOn; }
        set { stiIsProxyOn = value; }
    }

    //SMTPGateway ON/OFF
    public bool StiIsSMTPOn
    {
        get { return stiIsSMTPOn; }
        set { stiIsSMTPOn = value; }
    }

    //Account default currency
    public string StiObjectDefCur
    {
        get { return stiObjectDefCur; }
        set { stiObjectDefCur = value; }
    }

    //Equipment
    //Received all bytes
    public long StiRxBytes
    {
        get { return stiRxBytes; }
        set { stiRxBytes = value; }
    }

    //Sended all bytes
    public long StiTxBytes
    {
        get { return stiTxBytes; }
        set { stiTxBytes = value; }
    }

    //Received all packets
    public long StiRxPackets
    {
        get { return stiRxPackets; }
        set { stiRxPackets = value; }
    }

    //Sended all packets
    public long StiTxPackets
    {
        get { return stiTxPackets; }
        set { stiTxPackets = value; }
    }

    //Received all proxy bytes
    public long StiRxProxyBytes
    {
        get { return stiRxProxyBytes; }
        set { stiRxProxyBytes = value; }
    }

    //Received all cache bytes
    public long StiRxCacheBytes
    {
        get { return stiRxCacheBytes; }
        set { stiRxCacheBytes = value; }
    }

    //Received smtp all bytes
    public long StiRxMailBytes
    {
        get { return stiRxMailBytes; }
        set { stiRxMailBytes = value; }
    }

    //Sended all smtp bytes
    public long StiTxMailBytes
    {
        get { return stiTxMailBytes; }
        set { stiTxMailBytes = value; }
    }

    //Sended all smtp messages
    public long StiMailMessages
    {
        get { return stiMailMessages; }
        set { stiMailMessages = value; }
    }

    //Billing
    //Account profile traffic value
    public double StiBillTraffic0
    {
        get { return stiBillTraffic0; }
        set { stiBillTraffic0 = value; }
    }

    //Account current traffic value based on profile traffic value
    public double StiBillTraffic
    {
        get { return stiBillTraffic; }
        set { stiBillTraffic = value; }
    }

    //Account current traffic value based on money value
    public double StiMoneyTraffic
    {
        get { return stiMoneyTraffic; }
        set { stiMoneyTraffic = value; }
    }

    //Account current traffic value based on day tariff
    public double StiDayTraffic
    {
        get { return stiDayTraffic; }
        set { stiDayTraffic = value; }
    }

    //Account current traffic value based on week tariff
    public double StiWeekTraffic
    {
        get { return stiWeekTraffic; }
        set { stiWeekTraffic = value; }
    }

    //Account current traffic value based on month tariff
    public double StiMonthTraffic
    {
        get { return stiMonthTraffic; }
        set { stiMonthTraffic = value; }
    }

    //Account block reason (if account blocked)
    public int StiBlockReason
    {
        get { return stiBlockReason; }
        set { stiBlockReason = value; }
    }

    #endregion

    /// <summary>
    /// Assigns the values the fields would default to anyway; the factory methods rely on them for
    /// every attribute they skip.
    /// </summary>
    public StatTariffItem()
    {
        stiGUID = null;

        stiObjectID = null;
        stiObjectDisplayName = null;
        stiObjectDefTariff = null;
        stiObjectDefCur = null;
        stiIsProxyOn = false;
        stiIsSMTPOn = false;

        stiRxBytes = 0;
        stiTxBytes = 0;
        stiRxPackets = 0;
        stiTxPackets = 0;
        stiRxProxyBytes = 0;
        stiRxCacheBytes = 0;
        stiRxMailBytes = 0;
        stiTxMailBytes = 0;
        stiMailMessages = 0;

        stiBillTraffic0 = 0;
        stiBillTraffic = 0;
        stiMoneyTraffic = 0;
        stiDayTraffic = 0;
        stiWeekTraffic = 0;
        stiMonthTraffic = 0;
        stiBlockReason = 0;
    }

    /// <summary>
    /// Builds the item for one user and one stat tariff. Exceptions from the service, from LoadXml
    /// on malformed text, or from a Parse call on a non-numeric attribute reach the caller.
    /// </summary>
    public static StatTariffItem GetStatTariffByUser(string TariffID, string UserID)
    {
        // Created first, so every path that finds nothing returns a default item rather than null.
        StatTariffItem stio = new StatTariffItem();

        // Both IDs must be non-empty; otherwise no service call is made.
        if (TariffID != null && TariffID != "" &&
            UserID != null && UserID != "")
        {
            // One service handle serves both the user-list request and the server-config request
            // below.
            ITrafInspAdmin tiAdmin = TIIdentity.Current.TIService();
            // Shallow list request filtered by UserID; the result is cast to string, so the
            // service must return the XML as text.
            string strXmlDoc = (string)tiAdmin.APIGetListXML(APIListType.UserList, UserID, null, ConfigAttrLevelType.Shallow);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXmlDoc);

            // Looks for a direct child of the document element whose GUID attribute equals UserID
            // exactly, compared case-sensitively as text.
            string strXPath = "UserItem[@GUID = '" + UserID + "']";
            XmlNode xNodeUserItem = doc.DocumentElement.SelectSingleNode(strXPath);
            if (xNodeUserItem != null)
            {
                // The tariff must be a StatTariff child of that user element; a tariff anywhere
                // else leaves the item at its defaults.
                string strXPath2 = "StatTariff[@GUID = '" + TariffID + "']";
                XmlNode xNodeStatTariff = xNodeUserItem.SelectSingleNode(strXPath2);
                if (xNodeStatTariff != null)
                {
                    // Identity is recorded only now, after both nodes exist.
                    stio.StiGUID = TariffID;

                    stio.StiObjectID = UserID;

                    if (xNodeUserItem.Attributes.GetNamedItem("DisplayName") != null)
                        stio.StiObjectDisplayName = xNodeUserItem.Attributes.GetNamedItem("DisplayName").Value;

                    if (xNodeUserItem.Attributes.GetNamedItem("Tariff") != null)
                        stio.StiObjectDefTariff = xNodeUserItem.Attributes.GetNamedItem("Tariff").Value;

                    if (xNodeUserItem.Attributes.GetNamedItem("Currency") != null)
                        stio.StiObjectDefCur = xNodeUserItem.Attributes.GetNamedItem("Currency").Value;

                    // Example: ServiceMask "6" gives 6 & 2 = 2, so proxy is on; "5" gives 0 and
                    // the flag stays false. A missing ServiceMask counts as on; a non-integer
                    // makes int.Parse throw FormatException.
                    if (xNodeUserItem.Attributes.GetNamedItem("ServiceMask") != null)
                    {
                        int iUserItemMask = int.Parse(xNodeUserItem.Attributes.GetNamedItem("ServiceMask").Value);

                        if ((iUserItemMask & 0x02) > 0)
                            stio.StiIsProxyOn = true;
                    }
                    else
                        stio.StiIsProxyOn = true;

                    // The server configuration is fetched on every call, after the object and
                    // tariff are found, and it supplies only the SMTP flag.
                    XmlDocument doc3 = new XmlDocument();
                    string strXmlDoc3 = (string)tiAdmin.APIGetServerConfig(ConfigRequestType.AllConfigsEx, null, null);

                    doc3.LoadXml(strXmlDoc3);

                    // The // path takes the first ServerConfig element anywhere in the document,
                    // which must exist and carry SMTPServerPort.
                    XmlNode xNodeServerConfig = doc3.DocumentElement.SelectSingleNode("//ServerConfig");

                    // The port is compared as text, so only the exact string "0" leaves
                    // StiIsSMTPOn false; any other value sets it.
                    if (xNodeServerConfig.Attributes.GetNamedItem("SMTPServerPort").Value.ToString() != "0")
                        stio.StiIsSMTPOn = true;

                    //если равняется нулю, значит отключен

                    if (xNodeStatTariff.Attributes.GetNamedItem("RxBytes") != null)
                        stio.StiRxBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxBytes").Value);
                    
                    // Every counter follows one pattern: it is read if present and otherwise keeps
                    // the constructor's 0. A value outside the long range makes long.Parse throw
                    // OverflowException.
                    if (xNodeStatTariff.Attributes.GetNamedItem("TxBytes") != null)
                        stio.StiTxBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("TxBytes").Value);
                    
                    if (xNodeStatTariff.Attributes.GetNamedItem("RxPackets") != null)
                        stio.StiRxPackets = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxPackets").Value);
                    
                    if (xNodeStatTariff.Attributes.GetNamedItem("TxPackets") != null)
                        stio.StiTxPackets = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("TxPackets").Value);
                    
                    if (xNodeStatTariff.Attributes.GetNamedItem("RxProxyBytes") != null)
                        stio.StiRxProxyBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxProxyBytes").Value);
                    
                    if (xNodeStatTariff.Attributes.GetNamedItem("RxCacheBytes") != null)
                        stio.StiRxCacheBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxCacheBytes").Value);
                    
                    if (xNodeStatTariff.Attributes.GetNamedItem("RxMailBytes") != null)
                        stio.StiRxMailBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxMailBytes").Value);
                    
                    if (xNodeStatTariff.Attributes.GetNamedItem("TxMailBytes") != null)
                        stio.StiTxMailBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("TxMailBytes").Value);
                    
                    if (xNodeStatTariff.Attributes.GetNamedItem("MailMessages") != null)
                        stio.StiMailMessages = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("MailMessages").Value);

                    // Billing values are copied as they are; nothing here relates BillTraffic0 to
                    // BillTraffic or checks the day, week and month figures against each other.
                    if (xNodeStatTariff.Attributes.GetNamedItem("BillTraffic0") != null)
                        stio.StiBillTraffic0 = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("BillTraffic0").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("BillTraffic") != null)
                        stio.StiBillTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("BillTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("MoneyTraffic") != null)
                        stio.StiMoneyTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("MoneyTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("DayTraffic") != null)
                        stio.StiDayTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("DayTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("WeekTraffic") != null)
                        stio.StiWeekTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("WeekTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("MonthTraffic") != null)
                        stio.StiMonthTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("MonthTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("BlockReason") != null)
                        stio.StiBlockReason = int.Parse(xNodeStatTariff.Attributes.GetNamedItem("BlockReason").Value);
                }
            }
        }

        // Returned whether or not anything was found; StiGUID tells the two cases apart.
        return stio;
    }

    /// <summary>
    /// Same steps as GetStatTariffByUser, but the list is APIListType.AccGroupList and the object
    /// element is AccGroup. StiObjectID receives the group ID.
    /// </summary>
    public static StatTariffItem GetStatTariffByAccGroup(string TariffID, string AccGroupID)
    {
        StatTariffItem stio = new StatTariffItem();

        // A null or empty ID skips all service calls and yields the default item.
        if (TariffID != null && TariffID != "" &&
            AccGroupID != null && AccGroupID != "")
        {
            ITrafInspAdmin tiAdmin = TIIdentity.Current.TIService();
            // Filtered by AccGroupID; as with the user list, the result must be XML text.
            string strXmlDoc = (string)tiAdmin.APIGetListXML(APIListType.AccGroupList, AccGroupID, null, ConfigAttrLevelType.Shallow);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXmlDoc);

            // Matches a direct child AccGroup by GUID; the variable keeps the name xNodeUserItem
            // but holds the group element.
            string strXPath = "AccGroup[@GUID = '" + AccGroupID + "']";
            XmlNode xNodeUserItem = doc.DocumentElement.SelectSingleNode(strXPath);
            if (xNodeUserItem != null)
            {
                // The StatTariff is looked up under the group element, so a group without that
                // tariff returns the defaults.
                string strXPath2 = "StatTariff[@GUID = '" + TariffID + "']";
                XmlNode xNodeStatTariff = xNodeUserItem.SelectSingleNode(strXPath2);
                if (xNodeStatTariff != null)
                {
                    // StiGUID is set only here, after both lookups succeed.
                    stio.StiGUID = TariffID;

                    stio.StiObjectID = AccGroupID;

                    if (xNodeUserItem.Attributes.GetNamedItem("DisplayName") != null)
                        stio.StiObjectDisplayName = xNodeUserItem.Attributes.GetNamedItem("DisplayName").Value;

                    if (xNodeUserItem.Attributes.GetNamedItem("Tariff") != null)
                        stio.StiObjectDefTariff = xNodeUserItem.Attributes.GetNamedItem("Tariff").Value;

                    if (xNodeUserItem.Attributes.GetNamedItem("Currency") != null)
                        stio.StiObjectDefCur = xNodeUserItem.Attributes.GetNamedItem("Currency").Value;

                    // Uses the same rule as the user path: bit 0x02 set, or no ServiceMask at all,
                    // means proxy on.
                    if (xNodeUserItem.Attributes.GetNamedItem("ServiceMask") != null)
                    {
                        int iUserItemMask = int.Parse(xNodeUserItem.Attributes.GetNamedItem("ServiceMask").Value);

                        if ((iUserItemMask & 0x02) > 0)
                            stio.StiIsProxyOn = true;
                    }
                    else
                        stio.StiIsProxyOn = true;

                    XmlDocument doc3 = new XmlDocument();
                    // A second request on every call, as in the user path, so the SMTP flag
                    // reflects the server rather than the group.
                    string strXmlDoc3 = (string)tiAdmin.APIGetServerConfig(ConfigRequestType.AllConfigsEx, null, null);

                    doc3.LoadXml(strXmlDoc3);

                    XmlNode xNodeServerConfig = doc3.DocumentElement.SelectSingleNode("//ServerConfig");

                    // Text comparison again, so only the exact string "0" counts as off.
                    if (xNodeServerConfig.Attributes.GetNamedItem("SMTPServerPort").Value.ToString() != "0")
                        stio.StiIsSMTPOn = true;

                    //если равняется нулю, значит отключен

                    if (xNodeStatTariff.Attributes.GetNamedItem("RxBytes") != null)
                        stio.StiRxBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxBytes").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("TxBytes") != null)
                        stio.StiTxBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("TxBytes").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("RxPackets") != null)
                        stio.StiRxPackets = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxPackets").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("TxPackets") != null)
                        stio.StiTxPackets = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("TxPackets").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("RxProxyBytes") != null)
                        stio.StiRxProxyBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxProxyBytes").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("RxCacheBytes") != null)
                        stio.StiRxCacheBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxCacheBytes").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("RxMailBytes") != null)
                        stio.StiRxMailBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("RxMailBytes").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("TxMailBytes") != null)
                        stio.StiTxMailBytes = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("TxMailBytes").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("MailMessages") != null)
                        stio.StiMailMessages = long.Parse(xNodeStatTariff.Attributes.GetNamedItem("MailMessages").Value);

                    // Parsed with double.Parse under the current culture, as in the user path.
                    if (xNodeStatTariff.Attributes.GetNamedItem("BillTraffic0") != null)
                        stio.StiBillTraffic0 = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("BillTraffic0").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("BillTraffic") != null)
                        stio.StiBillTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("BillTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("MoneyTraffic") != null)
                        stio.StiMoneyTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("MoneyTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("DayTraffic") != null)
                        stio.StiDayTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("DayTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("WeekTraffic") != null)
                        stio.StiWeekTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("WeekTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("MonthTraffic") != null)
                        stio.StiMonthTraffic = double.Parse(xNodeStatTariff.Attributes.GetNamedItem("MonthTraffic").Value);

                    if (xNodeStatTariff.Attributes.GetNamedItem("BlockReason") != null)
                        stio.StiBlockReason = int.Parse(xNodeStatTariff.Attributes.GetNamedItem("BlockReason").Value);
                }
            }
        }

        // A group that is not found, or a tariff absent under it, returns the default item with
        // StiGUID null.
        return stio;
    }
}
