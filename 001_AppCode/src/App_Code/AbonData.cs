/*
 * Reads user and tariff records from an ITrafInspAdmin service as XML and turns them into AbonData
 * objects, user lists, a debtor DataSet or single attribute values; it also creates a user record
 * for a prepayment card. Every reader follows the same path: it calls APIGetListXML with a list
 * type and a GUID filter, loads the string into an XmlDocument, selects a UserItem or TariffDesc
 * by GUID, and copies only the attributes that are present. Methods without a service parameter
 * take the service from TIIdentity.Current.TIService(), while the NA variants use the caller's
 * service. GetAbonsData and GetDebtors build on GetAbonData, GetAbonGrData builds on AbonExists,
 * and the class keeps no static state between calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using TrafInsp;

/// <summary>
/// Plain holder for one user's identity, group, balance and tariff figures. Every property is a
/// bare field wrapper with no validation, so each value is exactly what a loader parsed, or the
/// constructor default when the attribute was missing.
/// </summary>
public class AbonData
{   
    string abonGUID;

    public string AbonGUID
    {
        get { return abonGUID; }
        set { abonGUID = value; }
    }

    string abonDisplayName;

    public string AbonDisplayName
    {
        get { return abonDisplayName; }
        set { abonDisplayName = value; }
    }

    string abonAFName;

    public string AbonAFName
    {
        get { return abonAFName; }
        set { abonAFName = value; }
    }

    DateTime abonStartActiveSess;

    public DateTime AbonStartActiveSess
    {
        get { return abonStartActiveSess; }
        set { abonStartActiveSess = value; }
    }

    double abonRxBytes;

    public double AbonRxBytes
    {
        get { return abonRxBytes; }
        set { abonRxBytes = value; }
    }

    double abonTxBytes;

    public double AbonTxBytes
    {
        get { return abonTxBytes; }
        set { abonTxBytes = value; }
    }

    double abonBillTraffic;

    public double AbonBillTraffic
    {
        get { return abonBillTraffic; }
        set { abonBillTraffic = value; }
    }

    /// <summary>
    /// Filled from the user's MoneyTraffic attribute, while AbonBillSummaTime comes from MoneyTime
    /// and AbonBillTime from BillTime.
    /// </summary>
    double abonBillSumma;

    public double AbonBillSumma
    {
        get { return abonBillSumma; }
        set { abonBillSumma = value; }
    }

    double abonBillTime;

    public double AbonBillTime
    {
        get { return abonBillTime; }
        set { abonBillTime = value; }
    }

    double abonBillSummaTime;

    public double AbonBillSummaTime
    {
        get { return abonBillSummaTime; }
        set { abonBillSummaTime = value; }
    }

    double abonCash;

    public double AbonCash
    {
        get { return abonCash; }
        set { abonCash = value; }
    }

    /// <summary>
    /// Filled from the user's Balance attribute. GetDebtors lists a user only when this value is
    /// below zero.
    /// </summary>
    double abonBillBall;

    public double AbonBillBall
    {
        get { return abonBillBall; }
        set { abonBillBall = value; }
    }

    /// <summary>
    /// Parsed with Int32.Parse from the tariff's BillType attribute, so a non-integer value makes
    /// the whole load throw.
    /// </summary>
    int abonBillType;

    public int AbonBillType
    {
        get { return abonBillType; }
        set { abonBillType = value; }
    }

    /// <summary>
    /// Comes from the tariff's TimeDaily attribute after the hyphen stripping described in
    /// GetAbonData.
    /// </summary>
    bool abonPriceTimeType;

    public bool AbonPriceTimeType
    {
        get { return abonPriceTimeType; }
        set { abonPriceTimeType = value; }
    }

    double abonPrice;

    public double AbonPrice
    {
        get { return abonPrice; }
        set { abonPrice = value; }
    }

    double abonTrafExclude;

    public double AbonTrafExclude
    {
        get { return abonTrafExclude; }
        set { abonTrafExclude = value; }
    }

    double abonPriceTime;

    public double AbonPriceTime
    {
        get { return abonPriceTime; }
        set { abonPriceTime = value; }
    }

    double abonCredit;

    public double AbonCredit
    {
        get { return abonCredit; }
        set { abonCredit = value; }
    }

    string abonCurrency;

    public string AbonCurrency
    {
        get { return abonCurrency; }
        set { abonCurrency = value; }
    }

    string abonGroupGUID;

    public string AbonGroupGUID
    {
        get { return abonGroupGUID; }
        set { abonGroupGUID = value; }
    }

    string abonGroupName;

    public string AbonGroupName
    {
        get { return abonGroupName; }
        set { abonGroupName = value; }
    }

    string abonTariff;

    public string AbonTariff
    {
        get { return abonTariff; }
        set { abonTariff = value; }
    }

    string abonTariffDisplayName;

    public string AbonTariffDisplayName
    {
        get { return abonTariffDisplayName; }
        set { abonTariffDisplayName = value; }
    }

    /// <summary>
    /// Sets every field explicitly: strings start as null, numbers as zero, the flag as false and
    /// the date as DateTime.MinValue (0001-01-01 00:00). The loaders keep these values whenever the
    /// matching XML attribute is absent, so a caller can't tell a missing attribute from a real
    /// zero.
    /// </summary>
    public AbonData()
    {
        this.abonGUID = null;
        this.abonDisplayName = null;
        this.abonAFName = null;
        this.abonStartActiveSess = new DateTime();
        this.abonRxBytes = 0;
        this.abonTxBytes = 0;
        this.abonBillTraffic = 0;
        this.abonBillSumma = 0;
        this.abonBillTime = 0;
        this.abonBillSummaTime = 0;
        this.abonCash = 0;
        this.abonBillBall = 0;
        this.abonBillType = 0;
        this.abonPriceTimeType = false;
        this.abonPrice = 0;
        this.abonTrafExclude = 0;
        this.abonPriceTime = 0;
        this.abonCredit = 0;
        this.abonCurrency = null;
        this.abonGroupGUID = null;
        this.abonGroupName = null;
        this.abonTariff = null;
        this.abonTariffDisplayName = null;
    }

    //формируем строковый литерал XPath для произвольного значения
    static string XPathLiteral(string value)
    {
        // Picks a quoting style that the value can't break. For example, abc gives 'abc', and
        // O'Neil gives "O'Neil". A value holding both quote kinds, such as a'b"c, is split at each
        // single quote into concat('a', "'", 'b"c'). A null value throws on Contains, which is why
        // callers check for null and "" first.
        if (!value.Contains("'"))
            return "'" + value + "'";
        if (!value.Contains("\""))
            return "\"" + value + "\"";
        return "concat('" + value.Replace("'", "', \"'\", '") + "')";
    }

    //загружаем данные пользователя и его тарифа по идентификатору
    public static AbonData GetAbonData(string AbonID)
    {
        // Builds a full user object in up to two service requests: one for the user record at
        // level All, and one for its tariff. Each attribute is copied only when present. A missing
        // user node, a missing Tariff attribute or a missing tariff node leaves the matching
        // fields at their constructor defaults, without an error.
        AbonData AbonObject = new AbonData();
        AbonObject.AbonGUID = AbonID;
        // A null or empty ID returns an object carrying only that ID, with no service call made.
        if (AbonID != null && AbonID != "") //если пришел GUID непустым, то должен быть, так как процесс вызывается с тех страниц, где используется объект для показа списка пользователей
        {
            
            AbonentsData AbRep = AbonentsData.GetRepAbonData(AbonID);
            AbonObject.AbonDisplayName = AbRep.AbonDisplayName;
            // When AbonentsData reports the Abon_NotFound resource string, the object is returned
            // with just the GUID and that name, and no XML request is made.
            if (AbonObject.AbonDisplayName != Resources.boportal.Abon_NotFound) //если информация о пользователе была получена
            {
                AbonObject.AbonAFName = AbRep.AbonAFName;

                ITrafInspAdmin ti = TIIdentity.Current.TIService();
                // The response must be well-formed XML with a root element, or LoadXml throws
                // XmlException and the whole load fails.
                string abonData_st = (string)(ti.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.All));

                XmlDocument ldoc = new XmlDocument();
                ldoc.LoadXml(abonData_st);
                // The expression is evaluated relative to the root element and compares the GUID
                // as an exact, case-sensitive string. The caller's ID must therefore match the
                // service's form, braces and letter case included.
                string xPath = "UserItem[@GUID = '" + AbonID + "']";
                XmlNode Node = ldoc.DocumentElement.SelectSingleNode(xPath);
                if (Node != null)
                {
                    if (Node.Attributes.GetNamedItem("Group") != null)
                        AbonObject.AbonGroupGUID = Node.Attributes.GetNamedItem("Group").Value;
                    
                    if (Node.Attributes.GetNamedItem("GroupDisplayName") != null)
                        AbonObject.AbonGroupName = Node.Attributes.GetNamedItem("GroupDisplayName").Value;

                    // DateTime.Parse and Double.Parse use the current thread culture. A value
                    // written with a different date or decimal format throws FormatException and
                    // aborts the load, and fields already set are lost along with the object.
                    if (Node.Attributes.GetNamedItem("StartActiveSession") != null)
                        AbonObject.AbonStartActiveSess = DateTime.Parse(Node.Attributes.GetNamedItem("StartActiveSession").Value);

                    if (Node.Attributes.GetNamedItem("MoneyTraffic") != null)
                        AbonObject.AbonBillSumma = Double.Parse(Node.Attributes.GetNamedItem("MoneyTraffic").Value);

                    if (Node.Attributes.GetNamedItem("BillTime") != null)
                        AbonObject.AbonBillTime = Double.Parse(Node.Attributes.GetNamedItem("BillTime").Value);

                    if (Node.Attributes.GetNamedItem("MoneyTime") != null)
                        AbonObject.AbonBillSummaTime = Double.Parse(Node.Attributes.GetNamedItem("MoneyTime").Value);

                    if (Node.Attributes.GetNamedItem("Cash") != null)
                        AbonObject.AbonCash = Double.Parse(Node.Attributes.GetNamedItem("Cash").Value);

                    if (Node.Attributes.GetNamedItem("Balance") != null)
                        AbonObject.AbonBillBall = Double.Parse(Node.Attributes.GetNamedItem("Balance").Value);

                    if (Node.Attributes.GetNamedItem("TariffDisplayName") != null)
                        AbonObject.AbonTariffDisplayName = Node.Attributes.GetNamedItem("TariffDisplayName").Value;

                    if (Node.Attributes.GetNamedItem("Tariff") != null)
                    {
                        string TariffGUID = Node.Attributes.GetNamedItem("Tariff").Value;
                        AbonObject.AbonTariff = TariffGUID;
                        // An empty Tariff value is stored as "" and skips the second request, so
                        // all tariff-derived fields keep their defaults.
                        if (TariffGUID != "")
                        {
                            // The tariff is requested at level Disabled, unlike the user record.
                            // Only the TariffDesc node whose GUID equals the user's Tariff value
                            // is read.
                            string abonTar_st = (string)(ti.APIGetListXML(APIListType.Tariffs, TariffGUID, null, ConfigAttrLevelType.Disabled));

                            XmlDocument ldot = new XmlDocument();
                            ldot.LoadXml(abonTar_st);
                            string xPath1 = "TariffDesc[@GUID = '" + TariffGUID + "']";
                            XmlNode NodeT = ldot.DocumentElement.SelectSingleNode(xPath1);
                            if (NodeT != null)
                            {
                                if (NodeT.Attributes.GetNamedItem("BillType") != null)
                                    AbonObject.AbonBillType = Int32.Parse(NodeT.Attributes.GetNamedItem("BillType").Value);

                                if (NodeT.Attributes.GetNamedItem("Price") != null)
                                    AbonObject.AbonPrice = Double.Parse(NodeT.Attributes.GetNamedItem("Price").Value);

                                if (NodeT.Attributes.GetNamedItem("PriceTime") != null)
                                    AbonObject.AbonPriceTime = Double.Parse(NodeT.Attributes.GetNamedItem("PriceTime").Value);

                                // Hyphens are removed before XmlConvert.ToBoolean, which accepts
                                // only true, false, 1 and 0 (surrounding whitespace allowed). For
                                // example, -1 becomes 1 and gives true, 0 gives false, and any
                                // other text throws FormatException.
                                if (NodeT.Attributes.GetNamedItem("TimeDaily") != null)
                                    AbonObject.AbonPriceTimeType = System.Xml.XmlConvert.ToBoolean(NodeT.Attributes.GetNamedItem("TimeDaily").Value.Replace("-", ""));

                                if (NodeT.Attributes.GetNamedItem("TrafExclude") != null)
                                    AbonObject.AbonTrafExclude = Double.Parse(NodeT.Attributes.GetNamedItem("TrafExclude").Value);

                                if (NodeT.Attributes.GetNamedItem("Credit") != null)
                                    AbonObject.AbonCredit = Double.Parse(NodeT.Attributes.GetNamedItem("Credit").Value);

                                if (NodeT.Attributes.GetNamedItem("Currency") != null)
                                    AbonObject.AbonCurrency = NodeT.Attributes.GetNamedItem("Currency").Value;
                            }
                        }
                    }
                }
            }
        }
        // The caller always gets a non-null object. Whether the user was found shows only through
        // AbonDisplayName and the fields that were filled.
        return AbonObject;
    }

    //загружаем данные пользователя и его тарифа по идентификатору через переданный сервис
    public static AbonData GetAbonDataNA(string AbonID, ITrafInspAdmin Serv)
    {
        // Follows the same steps and attribute mapping as GetAbonData, but every call, including
        // the AbonentsData lookup, goes through Serv. Nothing here depends on TIIdentity.Current.
        // Changes to the mapping need to be made in both methods to keep them in step.
        AbonData AbonObject = new AbonData();
        AbonObject.AbonGUID = AbonID;
        if (AbonID != null && AbonID != "") //если пришел GUID непустым, то должен быть, так как процесс вызывается с тех страниц, где используется объект для показа списка пользователей
        {

            AbonentsData AbRep = AbonentsData.GetRepAbonDataNA(AbonID, Serv);
            AbonObject.AbonDisplayName = AbRep.AbonDisplayName;
            if (AbonObject.AbonDisplayName != Resources.boportal.Abon_NotFound) //если информация о пользователе была получена
            {
                AbonObject.AbonAFName = AbRep.AbonAFName;

                ITrafInspAdmin ti = Serv;
                string abonData_st = (string)(ti.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.All));

                XmlDocument ldoc = new XmlDocument();
                ldoc.LoadXml(abonData_st);
                string xPath = "UserItem[@GUID = '" + AbonID + "']";
                XmlNode Node = ldoc.DocumentElement.SelectSingleNode(xPath);
                if (Node != null)
                {
                    if (Node.Attributes.GetNamedItem("Group") != null)
                        AbonObject.AbonGroupGUID = Node.Attributes.GetNamedItem("Group").Value;

                    if (Node.Attributes.GetNamedItem("GroupDisplayName") != null)
                        AbonObject.AbonGroupName = Node.Attributes.GetNamedItem("GroupDisplayName").Value;

                    if (Node.Attributes.GetNamedItem("StartActiveSession") != null)
                        AbonObject.AbonStartActiveSess = DateTime.Parse(Node.Attributes.GetNamedItem("StartActiveSession").Value);

                    if (Node.Attributes.GetNamedItem("MoneyTraffic") != null)
                        AbonObject.AbonBillSumma = Double.Parse(Node.Attributes.GetNamedItem("MoneyTraffic").Value);

                    if (Node.Attributes.GetNamedItem("BillTime") != null)
                        AbonObject.AbonBillTime = Double.Parse(Node.Attributes.GetNamedItem("BillTime").Value);

                    if (Node.Attributes.GetNamedItem("MoneyTime") != null)
                        AbonObject.AbonBillSummaTime = Double.Parse(Node.Attributes.GetNamedItem("MoneyTime").Value);

                    if (Node.Attributes.GetNamedItem("Cash") != null)
                        AbonObject.AbonCash = Double.Parse(Node.Attributes.GetNamedItem("Cash").Value);

                    if (Node.Attributes.GetNamedItem("Balance") != null)
                        AbonObject.AbonBillBall = Double.Parse(Node.Attributes.GetNamedItem("Balance").Value);

                    if (Node.Attributes.GetNamedItem("TariffDisplayName") != null)
                        AbonObject.AbonTariffDisplayName = Node.Attributes.GetNamedItem("TariffDisplayName").Value;

                    if (Node.Attributes.GetNamedItem("Tariff") != null)
                    {
                        string TariffGUID = Node.Attributes.GetNamedItem("Tariff").Value;
                        AbonObject.AbonTariff = TariffGUID;
                        if (TariffGUID != "")
                        {
                            string abonTar_st = (string)(ti.APIGetListXML(APIListType.Tariffs, TariffGUID, null, ConfigAttrLevelType.Disabled));

                            XmlDocument ldot = new XmlDocument();
                            ldot.LoadXml(abonTar_st);
                            string xPath1 = "TariffDesc[@GUID = '" + TariffGUID + "']";
                            XmlNode NodeT = ldot.DocumentElement.SelectSingleNode(xPath1);
                            if (NodeT != null)
                            {
                                if (NodeT.Attributes.GetNamedItem("BillType") != null)
                                    AbonObject.AbonBillType = Int32.Parse(NodeT.Attributes.GetNamedItem("BillType").Value);

                                if (NodeT.Attributes.GetNamedItem("Price") != null)
                                    AbonObject.AbonPrice = Double.Parse(NodeT.Attributes.GetNamedItem("Price").Value);

                                if (NodeT.Attributes.GetNamedItem("PriceTime") != null)
                                    AbonObject.AbonPriceTime = Double.Parse(NodeT.Attributes.GetNamedItem("PriceTime").Value);

                                if (NodeT.Attributes.GetNamedItem("TimeDaily") != null)
                                    AbonObject.AbonPriceTimeType = System.Xml.XmlConvert.ToBoolean(NodeT.Attributes.GetNamedItem("TimeDaily").Value.Replace("-", ""));

                                if (NodeT.Attributes.GetNamedItem("TrafExclude") != null)
                                    AbonObject.AbonTrafExclude = Double.Parse(NodeT.Attributes.GetNamedItem("TrafExclude").Value);

                                if (NodeT.Attributes.GetNamedItem("Credit") != null)
                                    AbonObject.AbonCredit = Double.Parse(NodeT.Attributes.GetNamedItem("Credit").Value);

                                if (NodeT.Attributes.GetNamedItem("Currency") != null)
                                    AbonObject.AbonCurrency = NodeT.Attributes.GetNamedItem("Currency").Value;
                            }
                        }
                    }
                }
            }
        }
        return AbonObject;
    }

    //загружаем данные пользователя по идентификатору, если данных нет, то ничего не делаем
    public static AbonData GetAbonGrData(string AbonID)
    {
        // Lighter load that fills only the display name, group and tariff GUID, with no tariff
        // request. Balances and prices stay at zero.
        AbonData AbonObject = new AbonData();
        AbonObject.AbonGUID = AbonID;
        if (AbonID != null && AbonID != "") //если пришел GUID непустым, то должен быть, так как процесс вызывается с тех страниц, где используется объект для показа списка пользователей
        {
            // AbonExists costs one extra service request before the real read. When it fails, the
            // display name is set to the Abon_NotFound resource string here rather than taken from
            // AbonentsData.
            if (AbonExists(AbonID))
            {
                ITrafInspAdmin ti = TIIdentity.Current.TIService();
                // Uses level Disabled and reads only DisplayName, Group, GroupDisplayName and
                // Tariff. Tariff is stored as given, even when it is empty.
                string abonData_st = (string)(ti.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.Disabled));

                XmlDocument ldoc = new XmlDocument();
                ldoc.LoadXml(abonData_st);
                string xPath = "UserItem[@GUID = '" + AbonID + "']";
                XmlNode Node = ldoc.DocumentElement.SelectSingleNode(xPath);
                if (Node != null)
                {
                    if (Node.Attributes.GetNamedItem("DisplayName") != null)
                        AbonObject.AbonDisplayName = Node.Attributes.GetNamedItem("DisplayName").Value;

                    if (Node.Attributes.GetNamedItem("Group") != null)
                        AbonObject.AbonGroupGUID = Node.Attributes.GetNamedItem("Group").Value;

                    if (Node.Attributes.GetNamedItem("GroupDisplayName") != null)
                        AbonObject.AbonGroupName = Node.Attributes.GetNamedItem("GroupDisplayName").Value;

                    if (Node.Attributes.GetNamedItem("Tariff") != null)
                        AbonObject.AbonTariff = Node.Attributes.GetNamedItem("Tariff").Value;
                }
            }
            else
            {
                AbonObject.AbonDisplayName = Resources.boportal.Abon_NotFound;
            }
        }
        return AbonObject;
    }


    //возвращаем данные о списке абонентов по идентификатору группы
    public static List<AbonData> GetAbonsData(string GroupID)
    {
        // Maps the argument to the service's group filter: the all-zero GUID string becomes "",
        // null or "" becomes null, and any other value is passed through unchanged. The three
        // cases give the different result sets described in the comments below.
        string gr;
        if (GroupID == "{00000000-0000-0000-0000-000000000000}")
        {
            gr = ""; //возвращаем всех пользователей без группы
        }
        else
        {
            if ((GroupID != null) && (GroupID != ""))
            {
                gr = GroupID; //возвращяем всех пользователей группы
            }
            else
            {
                gr = null; //возвращаем всех пользователей сервера
            }
        }

        ITrafInspAdmin ti = TIIdentity.Current.TIService();
        string list_st = (string)(ti.APIGetListXML(APIListType.Users, gr, "", ConfigAttrLevelType.Public));

        XmlDocument ldoc = new XmlDocument();
        ldoc.LoadXml(list_st);
        XmlNodeList Nodes = ldoc.DocumentElement.SelectNodes("UserItem");
        
        // No UserItem nodes gives null rather than an empty list, so callers must test for null.
        // If every user found is marked deleted, the result is an empty list instead.
        if (Nodes.Count > 0)
        {
            List<AbonData> AbonList = new List<AbonData>();
            string abonGUID;
            AbonData AbonObject;
            foreach (XmlNode UsI in Nodes)
            {
                // Every UserItem is expected to carry a GUID attribute. A node without one raises
                // NullReferenceException and ends the whole listing.
                abonGUID = UsI.Attributes.GetNamedItem("GUID").Value;
                // Each entry costs a full GetAbonData call: one user request and, for a non-empty
                // Tariff, one tariff request, on top of the AbonentsData lookup. Fifty users with
                // tariffs therefore mean about one hundred extra service requests after the
                // initial list.
                AbonObject = GetAbonData(abonGUID);

                // Users whose display name equals the Abon_MarkedDeleted resource string are left
                // out. That name comes from AbonentsData through GetAbonData.
                if (AbonObject.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                {
                    AbonList.Add(AbonObject);
                }
            }
            return AbonList;
        }
        else
        {
            return null;
        }
    }


    //возвращаем данные о списке должников по идентификатору группы
    public static DataSet GetDebtors(string GroupID)
    {
        // Applies the same group-filter mapping as GetAbonsData, then loads each user in full
        // through GetAbonData to read its balance and currency.
        string gr;
        if (GroupID == "{00000000-0000-0000-0000-000000000000}")
        {
            gr = ""; //возвращаем всех пользователей без группы
        }
        else
        {
            if ((GroupID != null) && (GroupID != ""))
            {
                gr = GroupID; //возвращяем всех пользователей группы
            }
            else
            {
                gr = null; //возвращаем всех пользователей сервера
            }
        }

        ITrafInspAdmin ti = TIIdentity.Current.TIService();
        string list_st = (string)(ti.APIGetListXML(APIListType.Users, gr, "", ConfigAttrLevelType.Public));

        XmlDocument ldoc = new XmlDocument();
        ldoc.LoadXml(list_st);
        XmlNodeList Nodes = ldoc.DocumentElement.SelectNodes("UserItem");

        if (Nodes.Count > 0)
        {
            // Builds a single table with seven typed columns. The column names are the keys that
            // consumers bind to. AbonFullName is filled from AbonAFName, and AbonBillBall is the
            // only numeric column.
            DataTable DebtorTable = new DataTable();
            DataColumn DebtorColumn = new DataColumn();
            DebtorColumn.DataType = System.Type.GetType("System.String");
            DebtorColumn.ColumnName = "AbonGUID";
            DebtorTable.Columns.Add(DebtorColumn);

            DebtorColumn = new DataColumn();
            DebtorColumn.DataType = System.Type.GetType("System.String");
            DebtorColumn.ColumnName = "AbonDisplayName";
            DebtorTable.Columns.Add(DebtorColumn);

            DebtorColumn = new DataColumn();
            DebtorColumn.DataType = System.Type.GetType("System.String");
            DebtorColumn.ColumnName = "AbonFullName";
            DebtorTable.Columns.Add(DebtorColumn);

            DebtorColumn = new DataColumn();
            DebtorColumn.DataType = System.Type.GetType("System.String");
            DebtorColumn.ColumnName = "AbonGroupGUID";
            DebtorTable.Columns.Add(DebtorColumn);

            DebtorColumn = new DataColumn();
            DebtorColumn.DataType = System.Type.GetType("System.String");
            DebtorColumn.ColumnName = "AbonGroupName";
            DebtorTable.Columns.Add(DebtorColumn);

            DebtorColumn = new DataColumn();
            DebtorColumn.DataType = System.Type.GetType("System.Double");
            DebtorColumn.ColumnName = "AbonBillBall";
            DebtorTable.Columns.Add(DebtorColumn);

            DebtorColumn = new DataColumn();
            DebtorColumn.DataType = System.Type.GetType("System.String");
            DebtorColumn.ColumnName = "AbonCurrency";
            DebtorTable.Columns.Add(DebtorColumn);

            DataSet DebtorDS = new DataSet();
            DebtorDS.Tables.Add(DebtorTable);

            DataRow DebtorRow;
            string abonGUID;
            AbonData AbonObject;
            foreach (XmlNode UsI in Nodes)
            {
                abonGUID = UsI.Attributes.GetNamedItem("GUID").Value;
                AbonObject = GetAbonData(abonGUID);

                if (AbonObject.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                {
                    // Only strictly negative balances count. For example, Balance -12.5 adds a
                    // row, while 0 does not. A user without a Balance attribute keeps the default
                    // 0 and is never listed.
                    if (AbonObject.AbonBillBall < 0)
                    {
                        DebtorRow = DebtorTable.NewRow();
                        DebtorRow["AbonGUID"] = AbonObject.AbonGUID;
                        DebtorRow["AbonDisplayName"] = AbonObject.AbonDisplayName;
                        DebtorRow["AbonFullName"] = AbonObject.AbonAFName;
                        DebtorRow["AbonGroupGUID"] = AbonObject.AbonGroupGUID;
                        DebtorRow["AbonGroupName"] = AbonObject.AbonGroupName;
                        DebtorRow["AbonBillBall"] = AbonObject.AbonBillBall;
                        DebtorRow["AbonCurrency"] = AbonObject.AbonCurrency;
                        DebtorTable.Rows.Add(DebtorRow);
                    }
                }                
            }
            // The DataSet is returned even when it holds no rows. Null is returned only when the
            // service listed no users at all.
            return DebtorDS;
        }
        else
        {
            return null;
        }
    }


    //регистрируем карту предоплаты как клиента и возвращаем идентификатор
    public static string RegNewCrdCl(string CardCode, string CardPIN, string TarGr, double Cash, AbonentsData r, ITrafInspAdmin Serv)
    {
        // Splits the card code into everything but the last four characters and the last four
        // characters. For example, ABC1234567 gives ABC123 and 4567, which go into the admin note.
        // A code shorter than four characters throws ArgumentOutOfRangeException before any
        // service call.
        string CardCodeDig = CardCode.Substring(0, CardCode.Length - 4);
        string CardCodeNum = CardCode.Substring(CardCode.Length - 4);

        // The new ID is an uppercase GUID in braces, the same form the GUID lookups in this class
        // compare against case-sensitively.
        string abonGUID = "{" + (Guid.NewGuid()).ToString().ToUpper() + "}";
        string abonAdmNote = Resources.boportal.UserNewBill_PaymentCardSer + " " + CardCodeDig + ", " + Resources.boportal.UserNewBill_Nomer + " " + CardCodeNum;

        XmlDocument xDoc = new XmlDocument();
        // The insert payload is a UserList root holding exactly one UserItem. The card code serves
        // as both display name and logon name, and the PIN serves as the password.
        xDoc.LoadXml("<UserList />");
        XmlElement xEl = xDoc.CreateElement("UserItem");
        xEl.SetAttribute("GUID", abonGUID);
        xEl.SetAttribute("DisplayName", CardCode);
        xEl.SetAttribute("LogonName", CardCode);
        xEl.SetAttribute("Password", CardPIN);
        xEl.SetAttribute("Group", TarGr);
        xEl.SetAttribute("BillMode", "1"); //наличная оплата
        xEl.SetAttribute("BillState", "2"); //нормальное обслуживание
        // Cash.ToString() uses the current culture, so 10.5 is written as 10,5 under a culture
        // whose decimal separator is a comma.
        xEl.SetAttribute("Cash", Cash.ToString()); //первоначальные деньги на счете
        xEl.SetAttribute("AdminNote", abonAdmNote);
        xDoc.DocumentElement.AppendChild(xEl);

        // The user is inserted first, and SetCardClAttrs then receives the GUID of that new record
        // together with r. If the insert throws, no attributes are set and no GUID is returned.
        Serv.APIInsertListXML(APIListType.Users, null, xDoc.InnerXml);
        AbonentsData.SetCardClAttrs(abonGUID, r, Serv);
        return abonGUID;
    }

    //возвращаем валюту абонента
    public static string GetCurrency(string AbonID)
    {
        // Returns "" when the ID is empty, the user node is missing, it has no Tariff attribute,
        // the tariff node is missing, or that node has no Currency attribute. Otherwise it takes
        // two service requests, one for the user and one for the tariff.
        string Cur = "";
        if (AbonID != null && AbonID != "")
        {
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            string list_st = (string)(ti.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.Disabled));

            XmlDocument ldoc = new XmlDocument();
            ldoc.LoadXml(list_st);
            string xPath = "UserItem[@GUID = '" + AbonID + "']";
            XmlNode Node = ldoc.DocumentElement.SelectSingleNode(xPath);

            if (Node != null)
            {
                if (Node.Attributes.GetNamedItem("Tariff") != null)
                {
                    string TariffGUID = Node.Attributes.GetNamedItem("Tariff").Value;
                    //берем из тарифа значение валюты
                    string abonTar_st = (string)(ti.APIGetListXML(APIListType.Tariffs, TariffGUID, null, ConfigAttrLevelType.Disabled));

                    XmlDocument ldot = new XmlDocument();
                    ldot.LoadXml(abonTar_st);
                    string xPath1 = "TariffDesc[@GUID = '" + TariffGUID + "']";
                    XmlNode NodeT = ldot.DocumentElement.SelectSingleNode(xPath1);
                    if (NodeT != null)
                    {
                        if (NodeT.Attributes.GetNamedItem("Currency") != null)
                            Cur = NodeT.Attributes.GetNamedItem("Currency").Value;
                    }
                }
            }
        }
        return Cur;
    }

    //возвращаем значение атрибута абонента
    public static string GetAbAttr(string AbonID, string AttrID)
    {
        // Reads one named attribute from the user record at level All. The name is matched
        // exactly, including letter case. Any miss, including empty arguments, gives "" rather
        // than null.
        string Attr = "";
        if (AbonID != null && AbonID != "" && AttrID != null && AttrID != "")
        {
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            string list_st = (string)(ti.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.All));

            XmlDocument ldoc = new XmlDocument();
            ldoc.LoadXml(list_st);
            string xPath = "UserItem[@GUID = '" + AbonID + "']";
            XmlNode Node = ldoc.DocumentElement.SelectSingleNode(xPath);

            if (Node != null)
            {
                if (Node.Attributes.GetNamedItem(AttrID) != null)
                {
                    Attr = Node.Attributes.GetNamedItem(AttrID).Value;
                }
            }
        }
        return Attr;
    }

    //возвращаем значение атрибутов абонента
    public static string[] GetAbAttrs(string AbonID, string[] AttrID)
    {
        // Reads several attributes in a single user request. Results line up with the requested
        // names by index. For example, asking for Cash and an unknown name gives the cash value at
        // index 0 and null at index 1.
        if (AbonID != null && AbonID != "")
        {
            // An empty name array gives null, not an empty array. An empty ID also gives null.
            if (AttrID.Length > 0)
            {
                string[] Attr = new string[AttrID.Length];
                ITrafInspAdmin ti = TIIdentity.Current.TIService();
                string list_st = (string)(ti.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.All));

                XmlDocument ldoc = new XmlDocument();
                ldoc.LoadXml(list_st);
                string xPath = "UserItem[@GUID = '" + AbonID + "']";
                XmlNode Node = ldoc.DocumentElement.SelectSingleNode(xPath);

                if (Node != null)
                {
                    for (int i = 0; i < AttrID.Length; i++)
                    {
                        if ((AttrID[i] != null) && (AttrID[i] != "") && (Node.Attributes.GetNamedItem(AttrID[i]) != null))
                        {
                            Attr[i] = Node.Attributes.GetNamedItem(AttrID[i]).Value;
                        }
                    }
                }
                // The array is returned even when the user node was not found, and in that case
                // every entry is null. Null or empty names leave their slot null.
                return Attr;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    //процедура проверяет наличие абонента, когда сервис вынесен в визуальный компонент
    public static bool AbonExists(string AbonID)
    {
        // Makes one request at level Public. The answer rests only on whether the response holds a
        // UserItem whose GUID equals the argument exactly. Null or empty IDs give false without a
        // call.
        bool ab = false;
        if (AbonID != null && AbonID != "") //если записьS_ClientGUID не пуста
        {
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            string abonDataEx_st = (string)(ti.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.Public));
            //если пользователь есть, в ответе лежит его описание, если описания нет, то документ остается пустым
            XmlDocument ldocx = new XmlDocument();
            ldocx.LoadXml(abonDataEx_st);
            string xPath = "UserItem[@GUID = '" + AbonID + "']";
            XmlNode Node = ldocx.DocumentElement.SelectSingleNode(xPath);
            if (Node != null)
            {
                ab = true;
            }
        }
        return ab;
    }

    //процедура проверяет наличие абонента, когда сервис размещен в хранимой процедуре
    public static bool AbonExistsNA(string AbonID, ITrafInspAdmin Serv)
    {
        // Same check as AbonExists, with the request made through the caller's Serv.
        bool ab = false;
        if (AbonID != null && AbonID != "") //если запись S_ClientGUID не пуста
        {
            string abonDataEx_st = (string)(Serv.APIGetListXML(APIListType.Users, AbonID, null, ConfigAttrLevelType.Public));
            //если пользователь есть, в ответе лежит его описание, если описания нет, то документ остается пустым
            XmlDocument ldocx = new XmlDocument();
            ldocx.LoadXml(abonDataEx_st);
            string xPath = "UserItem[@GUID = '" + AbonID + "']";
            XmlNode Node = ldocx.DocumentElement.SelectSingleNode(xPath);
            if (Node != null)
            {
                ab = true;
            }
        }
        return ab;
    }

    //функция проверяет существование пользователя, когда сервис вынесен в визуальный компонент
    public static bool AbonNameExists(string AbonName)
    {
        // Fetches the entire user list (null GUID filter) and looks for a UserItem whose
        // DisplayName equals the name exactly and case-sensitively. The cost grows with the number
        // of users, and the first match is enough to return true.
        bool ab = false;
        if (AbonName != null && AbonName != "")
        {
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            string abonDataEx_st = (string)(ti.APIGetListXML(APIListType.Users, null, null, ConfigAttrLevelType.Public));
            //если пользователь есть, в ответе лежит его описание, если описания нет, то документ остается пустым
            XmlDocument ldocx = new XmlDocument();
            ldocx.LoadXml(abonDataEx_st);
            // XPathLiteral keeps quotes inside the name part of the literal. For example, O'Neil
            // becomes @DisplayName = "O'Neil" instead of ending the string early.
            string xPath = "UserItem[@DisplayName = " + XPathLiteral(AbonName) + "]";
            XmlNode Node = ldocx.DocumentElement.SelectSingleNode(xPath);
            if (Node != null)
            {
                ab = true;
            }
        }
        return ab;
    }

    //функция проверяет существование пользователя, когда сервис размещен в хранимой процедуре
    public static bool AbonNameExistsNA(string AbonName, ITrafInspAdmin Serv)
    {
        // Same name check as AbonNameExists, with the full user list fetched through the caller's
        // Serv.
        bool ab = false;
        if (AbonName != null && AbonName != "")
        {
            string abonDataEx_st = (string)(Serv.APIGetListXML(APIListType.Users, null, null, ConfigAttrLevelType.Public));
            //если пользователь есть, в ответе лежит его описание, если описания нет, то документ остается пустым
            XmlDocument ldocx = new XmlDocument();
            ldocx.LoadXml(abonDataEx_st);
            string xPath = "UserItem[@DisplayName = " + XPathLiteral(AbonName) + "]";
            XmlNode Node = ldocx.DocumentElement.SelectSingleNode(xPath);
            if (Node != null)
            {
                ab = true;
            }
        }
        return ab;
    }
}
