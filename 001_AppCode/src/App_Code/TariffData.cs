/*
 * Reads tariff configuration and tariff statistics, as XML, from the service returned by
 * TIIdentity.Current.TIService(), and turns them into typed objects, DataSets or strings.
 * TariffDescData is both a property bag for one tariff and the home of static lookups. GetTariff,
 * GetTariffAttr, GetTariffAttrs and GetTariffNames fetch the tariff list with APIGetListXML and
 * select TariffDesc elements. SelectByUser and SelectByLogRef send SQL text through DBQuery and
 * convert the returned Row elements into a one-table DataSet. Nothing is cached, so each call
 * queries the service again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using TrafInsp;
using TIAspNet;
using TIAntiSpam;

/// <summary>
/// One tariff's settings, filled by GetTariff from the attributes of a TariffDesc element; any
/// attribute that is absent leaves its field at the constructor default.
/// </summary>
public class TariffDescData
{
    #region <- Fields ->

    /// <summary>
    /// Set only when GetTariff finds a matching element, so a null value marks a tariff that was
    /// not found or a blank id.
    /// </summary>
    private string tarGUID;
    private string tarDisplayName;
    private Int32 tarBillType;
    private double tarPrice;
    private double tarPriceTime;
    /// <summary>
    /// Parsed from XML after hyphens are removed; see GetTariff.
    /// </summary>
    private bool tarTimeDaily;
    private double tarTrafExclude;
    private Int32 tarProxyCacheCorr;
    /// <summary>
    /// Filled from the attribute named TxTraffCorr, not TxCorr.
    /// </summary>
    private Int32 tarTxCorr;
    private Int32 tarMailCorr;
    private double tarDefaultCash;
    private double tarCredit;
    private double tarDayLimit;
    private double tarWeekLimit;
    private double tarMonthLimit;
    /// <summary>
    /// Parsed the same way as tarTimeDaily.
    /// </summary>
    private bool tarLimitIsTraff;
    private string tarCurrency;

    #endregion

    #region <- Properties ->

    public string TarGUID
    {
        get { return tarGUID; }
        set { tarGUID = value; }
    }
    public string TarDisplayName
    {
        get { return tarDisplayName; }
        set { tarDisplayName = value; }
    }
    public Int32 TarBillType
    {
        get { return tarBillType; }
        set { tarBillType = value; }
    }
    public double TarPrice
    {
        get { return tarPrice; }
        set { tarPrice = value; }
    }
    public double TarPriceTime
    {
        get { return tarPriceTime; }
        set { tarPriceTime = value; }
    }
    public bool TarTimeDaily
    {
        get { return tarTimeDaily; }
        set { tarTimeDaily = value; }
    }
    public double TarTrafExclude
    {
        get { return tarTrafExclude; }
        set { tarTrafExclude = value; }
    }
    public Int32 TarProxyCacheCorr
    {
        get { return tarProxyCacheCorr; }
        set { tarProxyCacheCorr = value; }
    }
    public Int32 TarTxCorr
    {
        get { return tarTxCorr; }
        set { tarTxCorr = value; }
    }
    public Int32 TarMailCorr
    {
        get { return tarMailCorr; }
        set { tarMailCorr = value; }
    }
    public double TarDefaultCash
    {
        get { return tarDefaultCash; }
        set { tarDefaultCash = value; }
    }
    public double TarCredit
    {
        get { return tarCredit; }
        set { tarCredit = value; }
    }
    public double TarDayLimit
    {
        get { return tarDayLimit; }
        set { tarDayLimit = value; }
    }
    public double TarWeekLimit
    {
        get { return tarWeekLimit; }
        set { tarWeekLimit = value; }
    }
    public double TarMonthLimit
    {
        get { return tarMonthLimit; }
        set { tarMonthLimit = value; }
    }
    public bool TarLimitIsTraff
    {
        get { return tarLimitIsTraff; }
        set { tarLimitIsTraff = value; }
    }
    public string TarCurrency
    {
        get { return tarCurrency; }
        set { tarCurrency = value; }
    }

    #endregion

    #region <- Constructors ->

    /// <summary>
    /// Sets every field to the same values a new object would have anyway, so an untouched instance
    /// is what GetTariff returns when nothing matches.
    /// </summary>
    public TariffDescData()
	{
        tarGUID = null;
        tarDisplayName= null;
        tarBillType= 0;
        tarPrice= 0;
        tarPriceTime = 0;
        tarTimeDaily = false;
        tarTrafExclude = 0;
        tarProxyCacheCorr = 0;
        tarTxCorr = 0;
        tarMailCorr = 0;
        tarDefaultCash = 0;
        tarCredit = 0;
        tarDayLimit = 0;
        tarWeekLimit = 0;
        tarMonthLimit = 0;
        tarLimitIsTraff = false;
        tarCurrency = null;
	}

    #endregion

    #region <- Static Methods ->

    /// <summary>
    /// Fetches one tariff with caSelf, finds its TariffDesc element by GUID, and copies each
    /// attribute that is present into a new instance.
    /// </summary>
    public static TariffDescData GetTariff(string TariffID)
    {
        // Created before any checks, so a null or empty id, or an unmatched GUID, returns an
        // all-default instance and never null.
        TariffDescData data = new TariffDescData();
        // проверка входного параметра
        if (TariffID != null && TariffID != "")
        {
            // доступ к сервису TI
            TrafInsp.ITrafInspAdmin trinAdmin = TIIdentity.Current.TIService();

            // конфигурация тарифа
            string rows = (string)trinAdmin.APIGetListXML(APIListType.lstTariff, TariffID, null, ConfigAttrLevelType.caSelf);

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities referenced by the service's XML are not
            // fetched.
            xdoc.XmlResolver = null;
            // LoadXml throws XmlException if the reply is not well-formed XML.
            xdoc.LoadXml(rows);

            // The id is placed inside single quotes in the XPath. For example, "T1" gives
            // TariffDesc[@GUID = 'T1'], which is evaluated against the root element's direct
            // children.
            string xPath = "TariffDesc[@GUID = '" + TariffID + "']";
            XmlNode nodeTariff = xdoc.DocumentElement.SelectSingleNode(xPath);
            // No match leaves the defaults in place, including a null TarGUID.
            if (nodeTariff != null)
            {
                // The GUID comes from the argument, not from the element's attribute.
                data.TarGUID = TariffID;

                if (nodeTariff.Attributes.GetNamedItem("DisplayName") != null)
                {
                    data.TarDisplayName = nodeTariff.Attributes.GetNamedItem("DisplayName").Value;
                }
                if (nodeTariff.Attributes.GetNamedItem("BillType") != null)
                {
                    // Int32.Parse and double.Parse use the current culture, so decimal separators
                    // must match it; text that does not parse throws FormatException and aborts
                    // the whole call.
                    data.TarBillType = Int32.Parse(nodeTariff.Attributes.GetNamedItem("BillType").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("Price") != null)
                {
                    data.TarPrice = double.Parse(nodeTariff.Attributes.GetNamedItem("Price").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("PriceTime") != null)
                {
                    data.TarPriceTime = double.Parse(nodeTariff.Attributes.GetNamedItem("PriceTime").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("TimeDaily") != null)
                {
                    // XmlConvert.ToBoolean accepts only true, false, 1 or 0, so hyphens are
                    // removed first. For example, "-1" becomes "1" and reads as true.
                    data.TarTimeDaily = System.Xml.XmlConvert.ToBoolean(nodeTariff.Attributes.GetNamedItem("TimeDaily").Value.Replace("-", ""));
                }
                if (nodeTariff.Attributes.GetNamedItem("TrafExclude") != null)
                {
                    data.TarTrafExclude = double.Parse(nodeTariff.Attributes.GetNamedItem("TrafExclude").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("ProxyCacheCorr") != null)
                {
                    data.TarProxyCacheCorr = Int32.Parse(nodeTariff.Attributes.GetNamedItem("ProxyCacheCorr").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("TxTraffCorr") != null)
                {
                    // The attribute name here, TxTraffCorr, differs from the property name.
                    data.TarTxCorr = Int32.Parse(nodeTariff.Attributes.GetNamedItem("TxTraffCorr").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("MailCorr") != null)
                {
                    data.TarMailCorr = Int32.Parse(nodeTariff.Attributes.GetNamedItem("MailCorr").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("DefaultCash") != null)
                {
                    data.TarDefaultCash = double.Parse(nodeTariff.Attributes.GetNamedItem("DefaultCash").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("Credit") != null)
                {
                    data.TarCredit = double.Parse(nodeTariff.Attributes.GetNamedItem("Credit").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("DayLimit") != null)
                {
                    data.TarDayLimit = double.Parse(nodeTariff.Attributes.GetNamedItem("DayLimit").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("WeekLimit") != null)
                {
                    data.TarWeekLimit = double.Parse(nodeTariff.Attributes.GetNamedItem("WeekLimit").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("MonthLimit") != null)
                {
                    data.TarMonthLimit = double.Parse(nodeTariff.Attributes.GetNamedItem("MonthLimit").Value);
                }
                if (nodeTariff.Attributes.GetNamedItem("LimitIsTraff") != null)
                {
                    data.TarLimitIsTraff = System.Xml.XmlConvert.ToBoolean(nodeTariff.Attributes.GetNamedItem("LimitIsTraff").Value.Replace("-", ""));
                }
                if (nodeTariff.Attributes.GetNamedItem("Currency") != null)
                {
                    data.TarCurrency = nodeTariff.Attributes.GetNamedItem("Currency").Value;
                }
            }
        }

        return data;
    
    }


    /// <summary>
    /// Lists the user's tariff assignments joined to each tariff's name, bill type, price, excluded
    /// traffic and currency, by querying the traffic statistics database. Returns null for a null
    /// or empty id, for an empty reply, or when no rows come back.
    /// </summary>
    public static DataSet SelectByUser(string UserID)
    {
        DataSet dataset = null;

        // проверка входного параметра
        if (UserID != null && UserID != "")
        {
            TrafInsp.ITrafInspAdmin admin = TIIdentity.Current.TIService();
            // Quotes in the user id are doubled, so O'Brien is sent as O''Brien and stays inside
            // the literal.
            string settings = "SELECT TariffData.User, TariffData.Tariff, TariffDesc.DisplayName AS TariffDisplayName, TariffDesc.BillType, TariffDesc.Price, "
                            + " TariffDesc.TrafExclude, TariffDesc.Currency FROM TariffData, TariffDesc WHERE (TariffData.User = '" + UserID.Replace("'", "''") + "') "
                            + " AND (TariffData.Tariff = TariffDesc.GUID)";

            string list = admin.DBQuery((TrafInsp.APIDBType.dbTraffStat), settings, 0);

            // A null or empty reply skips parsing and returns null.
            if (list != null && list != "")
            {
                // преобразование результата в DataSet
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(list);

                // GetElementsByTagName finds Row elements at any depth in the reply.
                XmlNodeList nodes = xdoc.GetElementsByTagName("Row");

                // Zero rows yields null rather than an empty DataSet, so callers must check for
                // null.
                if (nodes.Count > 0)
                {
                    // The columns are added in a different order from the SELECT; cells are filled
                    // by column name, so the order matters only to code that reads by position.
                    DataTable table = new DataTable();
                    DataColumn column = new DataColumn();

                    // Type.GetType with this name resolves to the same type as typeof(string).
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "Tariff";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "TariffDisplayName";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "User";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Int32");
                    column.ColumnName = "BillType";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Double");
                    column.ColumnName = "Price";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Double");
                    column.ColumnName = "TrafExclude";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "Currency";
                    table.Columns.Add(column);

                    DataSet dstmp = new DataSet();
                    dstmp.Tables.Add(table);

                    DataRow row;
                    // Each Row becomes one DataRow; a missing attribute leaves its cell as DBNull.
                    foreach (XmlNode node in nodes)
                    {
                        row = table.NewRow();

                        if (node.Attributes.GetNamedItem("Tariff") != null)
                        {
                            row["Tariff"] = node.Attributes.GetNamedItem("Tariff").Value;
                        }
                        if (node.Attributes.GetNamedItem("User") != null)
                        {
                            row["User"] = node.Attributes.GetNamedItem("User").Value;
                        }
                        if (node.Attributes.GetNamedItem("TariffDisplayName") != null)
                        {
                            // This attribute name matches the AS TariffDisplayName alias in the
                            // query.
                            row["TariffDisplayName"] = node.Attributes.GetNamedItem("TariffDisplayName").Value;
                        }
                        if (node.Attributes.GetNamedItem("BillType") != null)
                        {
                            // A value that does not parse throws here; because the dataset is
                            // assigned only after the loop, no partial result is returned.
                            row["BillType"] = Int32.Parse(node.Attributes.GetNamedItem("BillType").Value);
                        }
                        if (node.Attributes.GetNamedItem("Price") != null)
                        {
                            row["Price"] = double.Parse(node.Attributes.GetNamedItem("Price").Value);
                        }
                        if (node.Attributes.GetNamedItem("TrafExclude") != null)
                        {
                            row["TrafExclude"] = double.Parse(node.Attributes.GetNamedItem("TrafExclude").Value);
                        }
                        if (node.Attributes.GetNamedItem("Currency") != null)
                        {
                            row["Currency"] = node.Attributes.GetNamedItem("Currency").Value;
                        }
                        table.Rows.Add(row);
                    }
                    dataset = dstmp;
                }
            }
        }
        return dataset;
    }


    /// <summary>
    /// Loads the counter-log entries that share one log reference, joined to TariffDesc for the
    /// tariff's name and currency, from the user counter log database. It follows the same null
    /// rules and the same Row-to-DataTable conversion as SelectByUser.
    /// </summary>
    public static DataSet SelectByLogRef(string LogRef)
    {
        DataSet dataset = null;

        // проверка входного параметра
        if (LogRef != null && LogRef != "")
        {
            TrafInsp.ITrafInspAdmin admin = TIIdentity.Current.TIService();
            // Quotes in LogRef are doubled before it is embedded in the SQL literal.
            string settings = "SELECT UserCounterLog.Time, UserCounterLog.User, UserCounterLog.Tariff, UserCounterLog.LogRef, UserCounterLog.RxBytes, "
                            + " UserCounterLog.TxBytes, UserCounterLog.BillTraffic0, UserCounterLog.BillTraffic, UserCounterLog.MoneyTraffic, "
                            + " TariffDesc.DisplayName, TariffDesc.Currency FROM UserCounterLog, TariffDesc WHERE (LogRef = '" + LogRef.Replace("'", "''") + "') "
                            + " AND (UserCounterLog.Tariff = TariffDesc.GUID)";

            string list = admin.DBQuery((TrafInsp.APIDBType.dbUserCounterLog), settings, 0);

            if (list != null && list != "")
            {
                // преобразование результата в DataSet
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(list);

                XmlNodeList nodes = xdoc.GetElementsByTagName("Row");

                if (nodes.Count > 0)
                {
                    DataTable table = new DataTable();
                    DataColumn column = new DataColumn();

                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "Tariff";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "TariffDisplayName";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "LogRef";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = "Currency";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    // The byte and money counters are stored as Double, which holds large counts
                    // that Int32 could not.
                    column.DataType = System.Type.GetType("System.Double");
                    column.ColumnName = "RxBytes";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Double");
                    column.ColumnName = "TxBytes";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Double");
                    column.ColumnName = "BillTraffic0";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Double");
                    column.ColumnName = "BillTraffic";
                    table.Columns.Add(column);

                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Double");
                    column.ColumnName = "MoneyTraffic";
                    table.Columns.Add(column);

                    DataSet dstmp = new DataSet();
                    dstmp.Tables.Add(table);

                    DataRow row;
                    foreach (XmlNode node in nodes)
                    {
                        row = table.NewRow();

                        if (node.Attributes.GetNamedItem("Tariff") != null)
                        {
                            row["Tariff"] = node.Attributes.GetNamedItem("Tariff").Value;
                        }
                        if (node.Attributes.GetNamedItem("LogRef") != null)
                        {
                            row["LogRef"] = node.Attributes.GetNamedItem("LogRef").Value;
                        }
                        // Here the query returns DisplayName without an alias, so the value is
                        // renamed to TariffDisplayName when stored; SelectByUser gets that name
                        // from its SQL alias instead.
                        if (node.Attributes.GetNamedItem("DisplayName") != null)
                        {
                            row["TariffDisplayName"] = node.Attributes.GetNamedItem("DisplayName").Value;
                        }
                        if (node.Attributes.GetNamedItem("Currency") != null)
                        {
                            row["Currency"] = node.Attributes.GetNamedItem("Currency").Value;
                        }
                        if (node.Attributes.GetNamedItem("RxBytes") != null)
                        {
                            row["RxBytes"] = double.Parse(node.Attributes.GetNamedItem("RxBytes").Value);
                        }
                        if (node.Attributes.GetNamedItem("TxBytes") != null)
                        {
                            row["TxBytes"] = double.Parse(node.Attributes.GetNamedItem("TxBytes").Value);
                        }
                        if (node.Attributes.GetNamedItem("BillTraffic0") != null)
                        {
                            row["BillTraffic0"] = double.Parse(node.Attributes.GetNamedItem("BillTraffic0").Value);
                        }
                        if (node.Attributes.GetNamedItem("BillTraffic") != null)
                        {
                            row["BillTraffic"] = double.Parse(node.Attributes.GetNamedItem("BillTraffic").Value);
                        }
                        if (node.Attributes.GetNamedItem("MoneyTraffic") != null)
                        {
                            row["MoneyTraffic"] = double.Parse(node.Attributes.GetNamedItem("MoneyTraffic").Value);
                        }
                        table.Rows.Add(row);
                    }
                    dataset = dstmp;
                }
            }
        }
        return dataset;
    }

    /// <summary>
    /// Returns one named attribute of a tariff, fetched with caAll rather than the caSelf used by
    /// GetTariff.
    /// </summary>
    public static string GetTariffAttr(string TariffID, string AttrID)
	{
        // The empty string is returned when either argument is null or empty, when the tariff is
        // not found, or when the attribute is missing.
        string data = "";

        if (TariffID != null && TariffID != "" && AttrID != null && AttrID != "")
        {
            // доступ к сервису TI
            TrafInsp.ITrafInspAdmin trinAdmin = TIIdentity.Current.TIService();

            // конфигурация тарифа
            string rows = (string)trinAdmin.APIGetListXML(APIListType.lstTariff, TariffID, null, ConfigAttrLevelType.caAll);

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.LoadXml(rows);

            string xPath = "TariffDesc[@GUID = '" + TariffID + "']";
            XmlNode nodeTariff = xdoc.DocumentElement.SelectSingleNode(xPath);
            if (nodeTariff != null && nodeTariff.Attributes.GetNamedItem(AttrID) != null)
            {
                data = nodeTariff.Attributes.GetNamedItem(AttrID).Value;
            }
        }
	    return data;
	}

    /// <summary>
    /// Returns an array parallel to AttrID, holding each attribute's value. For example, names
    /// {"Price", "", "Nope"} on a tariff with Price="5" give {"5", null, null}. A null or empty
    /// TariffID, or an empty AttrID array, returns null.
    /// </summary>
    public static string[] GetTariffAttrs(string TariffID, string[] AttrID)
    {
        // проверка входного параметра
        if (TariffID != null && TariffID != "")
        {
            if (AttrID.Length > 0)
            {
                // Allocated before the query, so an unmatched tariff still returns an array of
                // AttrID.Length nulls rather than null.
                string[] data = new string[AttrID.Length];

                // доступ к сервису TI
                TrafInsp.ITrafInspAdmin trinAdmin = TIIdentity.Current.TIService();

                // конфигурация тарифа
                string rows = (string)trinAdmin.APIGetListXML(APIListType.lstTariff, TariffID, null, ConfigAttrLevelType.caAll);

                System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(rows);

                string xPath = "TariffDesc[@GUID = '" + TariffID + "']";
                XmlNode nodeTariff = xdoc.DocumentElement.SelectSingleNode(xPath);
                if (nodeTariff != null)
                {
                    for (int i = 0; i < AttrID.Length; i++)
                    {
                        // Empty names and missing attributes both leave their slot null.
                        if (AttrID[i] != null && AttrID[i] != "" && nodeTariff.Attributes.GetNamedItem(AttrID[i]) != null)
                        {
                            data[i] = nodeTariff.Attributes.GetNamedItem(AttrID[i]).Value;
                        }
                    }
                }
                return data;
            }
            else
                return null;
        }
        else
            return null;
    }

    /// <summary>
    /// Получить список всех тарифов конфигурации
    /// </summary>
    /// <returns>DataSet тарифов</returns>
    public static DataSet GetTariffNames()
    {
        // Null is the result when the tariff list has no TariffDesc elements.
        DataSet dataset = null;

        // доступ к сервису TI
        TrafInsp.ITrafInspAdmin trinAdmin = TIIdentity.Current.TIService();

        // конфигурация тарифов
        string rows = (string)trinAdmin.APIGetListXML(APIListType.lstTariff, null, null, ConfigAttrLevelType.caSelf);

        System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
        xdoc.XmlResolver = null;
        xdoc.LoadXml(rows);

        // Only direct children of the root element are selected, unlike the any-depth Row search
        // used by the Select methods.
        XmlNodeList nodes = xdoc.DocumentElement.SelectNodes("TariffDesc");

        if (nodes.Count > 0)
        {
            DataTable table = new DataTable();
            DataColumn column = new DataColumn();

            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "GUID";
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "DisplayName";
            table.Columns.Add(column);

            DataSet dstmp = new DataSet();
            dstmp.Tables.Add(table);

            DataRow row;
            foreach (XmlNode node in nodes)
            {
                row = table.NewRow();
                
                // Every TariffDesc here must carry both GUID and DisplayName, because this loop
                // has no presence check.
                row["GUID"] = node.Attributes.GetNamedItem("GUID").Value;
                row["DisplayName"] = node.Attributes.GetNamedItem("DisplayName").Value;
                
                table.Rows.Add(row);
            }
            dataset = dstmp;
        }
        return dataset;
    }
    #endregion
}
