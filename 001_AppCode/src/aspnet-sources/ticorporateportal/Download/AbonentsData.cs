/*
 * Loads and saves subscriber records held by the traffic server reached through
 * TIIdentity.Current.TIService(), and reshapes its XML replies into DataSets and AbonentsData
 * objects for portal forms and reports. A static constructor fetches nine extended-attribute GUIDs
 * once, and all attribute reads and writes in the class use them. Most readers first fetch a list
 * of users, either by an XML list call or an SQL query. They then load each user through
 * GetAttrAbonData, GetRepAbonData or AbonData.GetAbonData, so every row costs further server
 * calls. The list builders drop users whose loaded display name equals the deletion marker
 * resource. Writes pair values with attribute GUIDs by array position and send an AdvAttrList
 * document through SetAdvAttr, while cash and payment changes go as UserList documents through
 * APIUpdateListXML.
 */
using System;
using System.Data;

using TrafInsp;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Net; // namespace for web server connection interaction
using System.IO;  // namespace for handling streams

/// <summary>
/// Данные пользователя
/// </summary>
public class AbonentsData
{
    /// <summary>
    /// Attribute GUIDs as returned by BOServ.GetAttrGUID; the static constructor reads positions 0
    /// to 8, so the array must hold at least nine entries or type initialisation fails and the
    /// class becomes unusable.
    /// </summary>
    static string[] AttrGUID;
    /// <summary>
    /// The nine GUIDs joined with commas, for example "g0,g1,...,g8", passed as the attribute list
    /// so a single get_AdvAttrData call returns all of a user's attributes at once.
    /// </summary>
    static string AttrGUIDstr;
    /// <summary>
    /// Per-attribute GUIDs copied out of AttrGUID; reads use them as keys in GetAdvAttrVal lookups,
    /// and writes pair them with values by array index.
    /// </summary>
    static string aFNameGUID;
    static string aPhoneGUID;
    static string aINNKPPGUID;
    static string aJAddrGUID;
    static string aPAddrGUID;
    static string aBankGUID;
    static string aPassportGUID;
    static string aContractGUID;
    /// <summary>
    /// Attribute whose value "1" marks a user as deleted; GetAttrAbonData, GetRepAbonDataNA and
    /// IsMarkedDeleted compare against exactly that text.
    /// </summary>
    static string aDelGUID;
    
    /// <summary>
    /// Per-instance values filled by the loaders; values taken through GetAdvAttrVal become ""
    /// rather than null when the attribute is absent, while properties a loader never sets stay
    /// null.
    /// </summary>
    private string abonGUID;
    private string abonDisplayName;
    private string abonAFName;
    private string abonAPhone;
    private string abonAINNKPP;
    private string abonAJAddr;
    private string abonAPAddr;
    private string abonABank;
    private string abonAPassport;
    private string abonAContract;

    #region Accessors
    /// <summary>
    /// Идентификатор (GUID)
    /// </summary>
    public string AbonGUID
    {
        get { return this.abonGUID; }
        set { this.abonGUID = value; }
    }

    /// <summary>
    /// Отображаемое имя
    /// </summary>
    public string AbonDisplayName
    {
        get { return this.abonDisplayName; }
        set { this.abonDisplayName = value; }
    }

    /// <summary>
    /// Полное название организации
    /// </summary>
    public string AbonAFName
    {
        get { return this.abonAFName; }
        set { this.abonAFName = value; }
    }

    /// <summary>
    /// Телефон конт. лица
    /// </summary>
    public string AbonAPhone
    {
        get { return this.abonAPhone; }
        set { this.abonAPhone = value; }
    }

    /// <summary>
    /// ИНН/КПП
    /// </summary>
    public string AbonAINNKPP
    {
        get { return this.abonAINNKPP; }
        set { this.abonAINNKPP = value; }
    }

    /// <summary>
    /// Юридический адрес
    /// </summary>
    public string AbonAJAddr
    {
        get { return this.abonAJAddr; }
        set { this.abonAJAddr = value; }
    }

    /// <summary>
    /// Почтовый адрес
    /// </summary>
    public string AbonAPAddr
    {
        get { return this.abonAPAddr; }
        set { this.abonAPAddr = value; }
    }

    /// <summary>
    /// Банковские реквизиты
    /// </summary>
    public string AbonABank
    {
        get { return this.abonABank; }
        set { this.abonABank = value; }
    }

    /// <summary>
    /// Паспортные данные (руководителя)
    /// </summary>
    public string AbonAPassport
    {
        get { return this.abonAPassport; }
        set { this.abonAPassport = value; }
    }

    /// <summary>
    /// Договор
    /// </summary>
    public string AbonAContract
    {
        get { return this.abonAContract; }
        set { this.abonAContract = value; }
    }

    #endregion


    /// <summary>
    /// Инициализация GUID атрибутов
    /// </summary>
    static AbonentsData()
    {
        // Runs once before the class is first used, so the GUIDs stay fixed while the class is
        // loaded; the index order defines each GUID's role: 0 aFNameGUID, 1 aPhoneGUID, 2
        // aINNKPPGUID, 3 aJAddrGUID, 4 aPAddrGUID, 5 aBankGUID, 6 aPassportGUID, 7 aContractGUID,
        // 8 aDelGUID.
        AttrGUID = BOServ.GetAttrGUID();
        AttrGUIDstr = AttrGUID[0] + "," + AttrGUID[1] + "," + AttrGUID[2] + "," +
                      AttrGUID[3] + "," + AttrGUID[4] + "," + AttrGUID[5] + "," +
                      AttrGUID[6] + "," + AttrGUID[7] + "," + AttrGUID[8];
        aFNameGUID = AttrGUID[0];
        aPhoneGUID = AttrGUID[1];
        aINNKPPGUID = AttrGUID[2];
        aJAddrGUID = AttrGUID[3];
        aPAddrGUID = AttrGUID[4];
        aBankGUID = AttrGUID[5];
        aPassportGUID = AttrGUID[6];
        aContractGUID = AttrGUID[7];
        aDelGUID = AttrGUID[8];
    }


    /// <summary>
    /// Класс - контейнер данных
    /// </summary>
    public AbonentsData()
    {
        // Every property starts null, so a loader that skips the server lookup, such as
        // GetAttrAbonData with an empty id, returns null rather than "" in the untouched
        // properties.
        this.abonGUID = null;
        this.abonDisplayName = null;
        this.abonAFName = null;
        this.abonAPhone = null;
        this.abonAINNKPP = null;
        this.abonAJAddr = null;
        this.abonAPAddr = null;
        this.abonABank = null;
        this.abonAPassport = null;
        this.abonAContract = null;
    }


    /// <summary>
    /// Получение набора данных по абонентам для формы списка абонентов
    /// </summary>
    /// <returns></returns>
    public static DataSet GetAbonFormData()
    {
        // Lists users as UserItem elements at internal attribute level; LogonName, Group,
        // GroupDisplayName, Balance and Tariff come from these elements, while names, phone and
        // contract come from the per-user attribute call.
        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        string XMLStr = (string)Serv.APIGetListXML(APIListType.lstUser, null, "", ConfigAttrLevelType.llInternal);
        XmlDocument xmld = new XmlDocument();
        xmld.LoadXml(XMLStr);
        // SelectNodes with a relative path picks only UserItem children of the root element.
        XmlNodeList xmlNodeListUsers = xmld.DocumentElement.SelectNodes("UserItem");
        // With no UserItem elements the method returns null instead of an empty DataSet, so
        // callers must test for null; a non-null result can still have zero rows when every user
        // is marked deleted.
        if (xmlNodeListUsers.Count > 0)
        {
            // Column names are what the list form binds to; BillBall is the only Double column,
            // all others hold text.
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "UserGUID";
            dt.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "DisplayName";
            dt.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "FullName";
            dt.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Contract";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Phone";
            dt.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "LogonName";
            dt.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "GroupGUID";
            dt.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "GroupName";
            dt.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.Double");
            dc.ColumnName = "BillBall";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Currency";
            dt.Columns.Add(dc);

            DataSet dsData = new DataSet();
            dsData.Tables.Add(dt);

            DataRow dr;

            // The tariff list is fetched once per call as a string and reused for every user that
            // has a Tariff attribute.
            string TariffsListLocal = (string)Serv.APIGetListXML(APIListType.lstTariffDesc, null, null, ConfigAttrLevelType.llPublic);

            string GUID;
            AbonentsData r;

            foreach (XmlNode xmlNodeUser in xmlNodeListUsers)
            {
                // Each UserItem is expected to carry a GUID attribute; it drives the per-user
                // attribute request below.
                GUID = xmlNodeUser.Attributes.GetNamedItem("GUID").Value;

                // Получение динамических параметров
                r = GetAttrAbonData(GUID);
                // GetAttrAbonData signals deletion by replacing the display name with the marker
                // resource, so this comparison drops deleted users; users whose lookup failed
                // still get a row, with the not-found or error text as display name.
                if ( r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted )
                {
                    dr = dt.NewRow();

                    dr["UserGUID"] = r.AbonGUID;
                    dr["DisplayName"] = r.AbonDisplayName;
                    dr["FullName"] = r.AbonAFName;
                    dr["Contract"] = r.AbonAContract;
                    dr["Phone"] = r.AbonAPhone;

                    // List attributes are optional; a missing one leaves its cell DBNull.
                    if (xmlNodeUser.Attributes.GetNamedItem("LogonName") != null)
                        dr["LogonName"] = xmlNodeUser.Attributes.GetNamedItem("LogonName").Value;

                    if (xmlNodeUser.Attributes.GetNamedItem("Group") != null)
                        dr["GroupGUID"] = xmlNodeUser.Attributes.GetNamedItem("Group").Value;

                    if (xmlNodeUser.Attributes.GetNamedItem("GroupDisplayName") != null)
                        dr["GroupName"] = xmlNodeUser.Attributes.GetNamedItem("GroupDisplayName").Value;

                    if (xmlNodeUser.Attributes.GetNamedItem("Balance") != null)
                        dr["BillBall"] = xmlNodeUser.Attributes.GetNamedItem("Balance").Value;

                    if (xmlNodeUser.Attributes.GetNamedItem("Tariff") != null)
                    {
                        // The tariff XML is parsed again for each such user and searched for the
                        // TariffDesc whose GUID equals the user's Tariff attribute; only its
                        // Currency attribute is copied.
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(TariffsListLocal);
                        string findstr = "TariffDesc[@GUID = '" + xmlNodeUser.Attributes.GetNamedItem("Tariff").Value + "']";
                        XmlNode xmlNodeTariff = xmlDoc.DocumentElement.SelectSingleNode(findstr);
                        if (xmlNodeTariff.Attributes.GetNamedItem("Currency") != null)
                            dr["Currency"] = xmlNodeTariff.Attributes.GetNamedItem("Currency").Value;
                    
                    }

                    dt.Rows.Add(dr);
                }
            }

            return dsData;
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Получение набора данных по абонентам для группы
    /// </summary>
    /// <param name="group">GUID Группы, в которую входит пользователь</param>
    /// <returns></returns>
    public static DataSet GetUserNames(string group)
    {
        // Stays null unless the query returns at least one Row, so both an empty reply and an
        // empty result give null.
        DataSet dsData = null;

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        // Selects non-group entries (IsGroup = 0) from UsersAndGroups; the group argument then
        // narrows the result by OwnerGroup.
        string SQLcmd = "SELECT GUID, DisplayName " +
                               "FROM UsersAndGroups " +
                                   "WHERE (UsersAndGroups.IsGroup = 0)";

        // "NotInGroup" adds a condition comparing OwnerGroup with an empty string; null, "" and
        // "All" add nothing, so all users are listed; any other value is taken as a group GUID.
        if (group == "NotInGroup")
        {
            SQLcmd += " AND (UsersAndGroups.OwnerGroup == '')";
        }
        else if (group != null && group != "" && group != "All")
        {
            // Single quotes in the value are doubled so it stays inside the quoted SQL literal,
            // e.g. a'b becomes 'a''b'.
            SQLcmd += " AND (UsersAndGroups.OwnerGroup = '" + group.Replace("'", "''") + "')";
        }
        

        // The reply is XML whose Row elements each carry GUID and DisplayName attributes.
        string XMLStr = (string)Serv.DBQuery(APIDBType.qtSelect, SQLcmd, 0);
        if ((XMLStr != null) && XMLStr != "")
        {
            XmlDocument xmld = new XmlDocument();
            xmld.LoadXml(XMLStr);
            XmlNodeList xmlNodeList = xmld.GetElementsByTagName("Row");
            if (xmlNodeList.Count > 0)
            {
                DataTable dt = new DataTable();

                DataColumn dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "GUID";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "DisplayName";
                dt.Columns.Add(dc);

                dsData = new DataSet();
                dsData.Tables.Add(dt);

                DataRow dr;

                string GUID;
                AbonentsData r;

                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    // Only the GUID is read from the Row; the shown name comes from
                    // GetAttrAbonData, which also reveals the deletion flag.
                    GUID = xmlNode.Attributes.GetNamedItem("GUID").Value;

                    // Получение динамических параметров
                    r = GetAttrAbonData( GUID );
                    if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                    {

                        dr = dt.NewRow();
                        dr["GUID"] = r.AbonGUID;
                        dr["DisplayName"] = r.AbonDisplayName;
                        dt.Rows.Add(dr);
                    }
                }
            }
        }

        return dsData;
    }

    /// <summary>
    /// Получение набора данных по абонентам с расширенной выборкой
    /// </summary>
    /// <param name="contract">Договор</param>
    /// <param name="abonname">Юр. лицо или ФИО</param>
    /// <returns></returns>
    public static DataSet GetAbonFormData(string contract, string abonname, string group, string balancefrom, string balanceto)
    {
        // Returned as null when the reply is empty or holds no Row elements.
        DataSet dsData = null;

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        
        // Joins each user to its owner group's display name and to the UserBillLog row with the
        // highest RowID for that user, which supplies Time, LogRef and Balance; the LEFT JOINs
        // keep users without a group or log row. abonname is used as a LIKE pattern, so callers
        // supply any wildcards; a null abonname concatenates as nothing and leaves the pattern ''.
        string SQLcmd = "SELECT UsersAndGroups.GUID AS User, UsersAndGroups.DisplayName AS DisplayName, UsersAndGroups.OwnerGroup AS [Group], Groups.DisplayName AS GroupDisplayName, Time, LogRef, Balance " +
                               " FROM UsersAndGroups LEFT JOIN (SELECT UBL.DisplayName AS DisplayName, UBL.GUID AS GUID FROM UsersAndGroups AS UBL) AS Groups " +
                                   "  ON UsersAndGroups.OwnerGroup = Groups.GUID" +
                               " LEFT JOIN " +
                                   "(SELECT * FROM UserBillLog " +
                                   "  INNER JOIN " +
                                       "(SELECT Max(RowID) AS MaxRowID FROM UserBillLog " +
                                       "      GROUP BY UserBillLog.GUID) AS UBL " +
                                   "ON UBL.MaxROWID = UserBillLog.RowID) AS UBL" +
                                   "     ON UBL.GUID=UsersAndGroups.GUID" +
                                   " WHERE (UsersAndGroups.IsGroup = 0) AND (UsersAndGroups.DisplayName LIKE '" + (abonname == null ? null : abonname.Replace("'", "''")) + "')";
                                      

        // The group filter is skipped for null and for the GUID literal compared here; any other
        // value is quoted as in GetUserNames.
        if (group != null && group != "{00000000-0000-0000-0000-000000000000}")
        {
            SQLcmd += " AND (UsersAndGroups.OwnerGroup = '" + group.Replace("'", "''") +"')";
        }
        
        double balance;
        // Bounds are parsed with the invariant culture and the Float style, which allows a sign,
        // an exponent and a '.' decimal point but no thousands separator: "12.5" adds AND (Balance
        // > 12.5), while "12,5" fails to parse and no lower bound is applied. Both bounds are
        // strict, so a balance exactly equal to a bound is excluded.
        if (balancefrom != null && balancefrom != "" && double.TryParse(balancefrom, NumberStyles.Float, CultureInfo.InvariantCulture, out balance))
        {
            SQLcmd += " AND (Balance > " + balance.ToString(CultureInfo.InvariantCulture) + ")";
        }

        // Reuses the balance variable; the upper bound follows the same parsing rules, e.g. "1e3"
        // becomes AND (Balance < 1000).
        if (balanceto != null && balanceto != "" && double.TryParse(balanceto, NumberStyles.Float, CultureInfo.InvariantCulture, out balance))
        {
            SQLcmd += " AND (Balance < " + balance.ToString(CultureInfo.InvariantCulture) + ")";
        }

        // Sent as qtSelectEx; each Row's attributes carry the aliases from the SELECT list, such
        // as User, Group, GroupDisplayName and Balance.
        string XMLStr = (string)Serv.DBQuery(APIDBType.qtSelectEx, SQLcmd,  0);

        // An empty reply returns null at once; a reply without Row elements falls through and also
        // returns null.
        if ((XMLStr != null) && XMLStr != "")
        {
            XmlDocument xmld = new XmlDocument();
            xmld.LoadXml(XMLStr);
            XmlNodeList xmlNodeListUsers = xmld.GetElementsByTagName("Row");
            if (xmlNodeListUsers.Count > 0)
            {
                DataTable dt = new DataTable();
                DataColumn dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "UserGUID";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "DisplayName";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "FullName";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "Contract";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "Phone";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "LogonName";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "GroupGUID";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "GroupName";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.Double");
                dc.ColumnName = "BillBall";
                dt.Columns.Add(dc);

                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "Currency";
                dt.Columns.Add(dc);

                dsData = new DataSet();
                dsData.Tables.Add(dt);

                DataRow dr;

                // Тарифы
                string TariffsListLocal = (string)Serv.APIGetListXML(APIListType.lstTariffDesc, null, null, ConfigAttrLevelType.llPublic);
                
                foreach (XmlNode xmlNodeUsers in xmlNodeListUsers)
                {
                    // The user GUID arrives under the User alias from the SELECT list.
                    string GUID = xmlNodeUsers.Attributes.GetNamedItem("User").Value;
                    
                    // Получение динамических параметров
                    AbonentsData r = GetAttrAbonData(GUID);

                    if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                    {
                        bool va = false;
                        
                        

                        // An empty contract filter accepts every user; otherwise the contract
                        // attribute must contain the filter as a case-sensitive ordinal substring,
                        // e.g. "12" matches "A-123" but "a" does not match "A-1".
                        if (contract == null || contract == "")
                        {
                            va = true;
                        }
                        else if (contract != null && contract != "")
                        {
                            if (r.AbonAContract.Contains(contract))
                            {
                                va = true;
                            }
                        }

                        if (va)
                        {
                            dr = dt.NewRow();

                            dr["UserGUID"] = r.AbonGUID;
                            dr["DisplayName"] = r.AbonDisplayName;
                            dr["FullName"] = r.AbonAFName;
                            dr["Contract"] = r.AbonAContract;
                            dr["Phone"] = r.AbonAPhone;

                            if (xmlNodeUsers.Attributes.GetNamedItem("Group") != null)
                                dr["GroupGUID"] = xmlNodeUsers.Attributes.GetNamedItem("Group").Value;

                            if (xmlNodeUsers.Attributes.GetNamedItem("GroupDisplayName") != null)
                                dr["GroupName"] = xmlNodeUsers.Attributes.GetNamedItem("GroupDisplayName").Value;

                            // An empty Balance attribute is stored as 0 and a non-empty one is
                            // parsed by double.Parse under the current culture; when the attribute
                            // is absent the cell stays DBNull.
                            if (xmlNodeUsers.Attributes.GetNamedItem("Balance") != null)
                            {
                                if (xmlNodeUsers.Attributes.GetNamedItem("Balance").Value != "")
                                    dr["BillBall"] = double.Parse(xmlNodeUsers.Attributes.GetNamedItem("Balance").Value);
                                else
                                    dr["BillBall"] = 0;
                            }

                            // Прочие атрибуты - Логин и Тариф
                            string[] GetUserAttrs_AttrsList = new string[2];
                            // The code reads res[0] as the logon name and res[1] as the tariff
                            // GUID, matching the order of the names requested here; a null result
                            // leaves LogonName and Currency empty.
                            GetUserAttrs_AttrsList[0] = "LogonName";
                            GetUserAttrs_AttrsList[1] = "Tariff";
                            string[] res = AbonData.GetAbAttrs(GUID, GetUserAttrs_AttrsList);
                            if (res != null)
                            {
                                dr["LogonName"] = res[0];

                                if (res[1] != null && res[1] != "")
                                {
                                    // As in the parameterless overload, the tariff XML is parsed
                                    // again per user and only Currency is copied from the matching
                                    // TariffDesc.
                                    XmlDocument xmlDoc = new XmlDocument();
                                    xmlDoc.LoadXml(TariffsListLocal);
                                    string findstr = "TariffDesc[@GUID = '" + res[1] + "']";
                                    XmlNode xmlNodeTariff = xmlDoc.DocumentElement.SelectSingleNode(findstr);
                                    if (xmlNodeTariff.Attributes.GetNamedItem("Currency") != null)
                                        dr["Currency"] = xmlNodeTariff.Attributes.GetNamedItem("Currency").Value;
                                }

                            }

                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
        }
        else
        {
            return null;
        }

        return dsData;

    }


    /// <summary>
    /// Получение набора данных по 1 абоненту для формы списка абонентов
    /// </summary>
    /// <returns></returns>
    public static DataSet GetAbonDataByAbon(string AbonID)
    {
        // Unlike the list methods, a user that was not found also yields null; a lookup that
        // failed with another error still produces a row whose display name is the error text.
        AbonentsData r = GetAttrAbonData(AbonID);

        if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted && r.AbonDisplayName != Resources.boportal.Abon_NotFound)
        {
            // This form shows the full card, so besides the list columns the table has INNKPP,
            // JAddr, PAddr, Bank, Passport, Cash, EMail, Note, Tariff and TariffDisplayName.
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "UserGUID";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "DisplayName";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "FullName";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Phone";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "INNKPP";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "JAddr";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "PAddr";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Bank";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Passport";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Contract";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "LogonName";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "GroupGUID";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "GroupName";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.Double");
            dc.ColumnName = "BillBall";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.Double");
            dc.ColumnName = "Cash";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Currency";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "EMail";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Note";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "Tariff";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "TariffDisplayName";
            dt.Columns.Add(dc);

            DataSet dsData = new DataSet();
            dsData.Tables.Add(dt);

            // Exactly one row is built; card values come from the attribute call above and the
            // remaining columns from the user list below.
            DataRow dr = dt.NewRow();

            dr["UserGUID"] = r.AbonGUID;
            dr["DisplayName"] = r.AbonDisplayName;
            dr["FullName"] = r.AbonAFName;
            dr["Phone"] = r.AbonAPhone;
            dr["INNKPP"] = r.AbonAINNKPP;
            dr["JAddr"] = r.AbonAJAddr;
            dr["PAddr"] = r.AbonAPAddr;
            dr["Bank"] = r.AbonABank;
            dr["Passport"] = r.AbonAPassport;
            dr["Contract"] = r.AbonAContract;

            // Пользовательские данные                        
            ITrafInspAdmin Serv = TIIdentity.Current.TIService();
            // The user list is requested with AbonID as filter and then searched for the UserItem
            // whose GUID equals AbonID; when no such element exists, the row keeps only the card
            // values.
            string XMLStr = (string)Serv.APIGetListXML(APIListType.lstUser, AbonID, null, ConfigAttrLevelType.llInternal);
            XmlDocument xmld = new XmlDocument();
            xmld.LoadXml(XMLStr);
            string findstr = "UserItem[@GUID = '" + AbonID + "']";
            XmlNode xmlNode = xmld.DocumentElement.SelectSingleNode(findstr);
            if (xmlNode != null)
            {
                if (xmlNode.Attributes.GetNamedItem("LogonName") != null)
                    dr["LogonName"] = xmlNode.Attributes.GetNamedItem("LogonName").Value;

                if (xmlNode.Attributes.GetNamedItem("Note") != null)
                    dr["Note"] = xmlNode.Attributes.GetNamedItem("Note").Value;

                if (xmlNode.Attributes.GetNamedItem("Group") != null)
                    dr["GroupGUID"] = xmlNode.Attributes.GetNamedItem("Group").Value;

                if (xmlNode.Attributes.GetNamedItem("GroupDisplayName") != null)
                    dr["GroupName"] = xmlNode.Attributes.GetNamedItem("GroupDisplayName").Value;

                // Cash and Balance are parsed by double.Parse under the current culture, so text
                // in another number format throws and no DataSet is returned.
                if (xmlNode.Attributes.GetNamedItem("Cash") != null)
                    dr["Cash"] = double.Parse(xmlNode.Attributes.GetNamedItem("Cash").Value);

                if (xmlNode.Attributes.GetNamedItem("Balance") != null)
                    dr["BillBall"] = double.Parse(xmlNode.Attributes.GetNamedItem("Balance").Value);

                if (xmlNode.Attributes.GetNamedItem("UserEMail") != null)
                    dr["EMail"] = xmlNode.Attributes.GetNamedItem("UserEMail").Value;

                // The currency is looked up per tariff through TariffDescData.GetTariffAttr rather
                // than from the tariff list used by the list methods.
                if (xmlNode.Attributes.GetNamedItem("Tariff") != null)
                {
                    dr["Tariff"] = xmlNode.Attributes.GetNamedItem("Tariff").Value;
                    dr["Currency"] = TariffDescData.GetTariffAttr(xmlNode.Attributes.GetNamedItem("Tariff").Value, "Currency");
                }

                if (xmlNode.Attributes.GetNamedItem("TariffDisplayName") != null)
                    dr["TariffDisplayName"] = xmlNode.Attributes.GetNamedItem("TariffDisplayName").Value;
            }
            
            dt.Rows.Add(dr);

            return dsData;
        }
        else
        {
            return null;
        }

    }


    /// <summary>
    /// Все абоненты
    /// </summary>
    /// <returns></returns>
    public static List<AbonentsData> GetAll()
    {
        // Uses operation attribute level, unlike the internal level used by GetAbonFormData.
        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        string XMLStr = (string)Serv.APIGetListXML(APIListType.lstUser, null, "", ConfigAttrLevelType.llOperation);
        XmlDocument xmld = new XmlDocument();
        xmld.LoadXml(XMLStr);
        XmlNodeList xmlNodeListUsers = xmld.DocumentElement.SelectNodes("UserItem");
        // Null when the server lists no users; otherwise the list holds one loaded AbonentsData
        // per user not marked deleted, including users whose lookup failed.
        if (xmlNodeListUsers.Count > 0)
        {
            List<AbonentsData> retd = new List<AbonentsData>();

            string GUID;
            AbonentsData r;

            foreach (XmlNode xmlNodeUser in xmlNodeListUsers)
            {
                GUID = xmlNodeUser.Attributes.GetNamedItem("GUID").Value;
                r = GetAttrAbonData(GUID);
                if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                {
                    retd.Add(r);
                }
            }

            return retd;
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Получить атрибуты пользователя
    /// </summary>
    /// <param name="AbonID">GUID пользователя</param>
    /// <returns>Атрибуты</returns>
    public static AbonentsData GetAttrAbonData(string AbonID)
    {
        // The returned object always carries the id it was asked for; a null or empty id skips the
        // server call and leaves every other property null.
        AbonentsData retd = new AbonentsData();

        retd.AbonGUID = AbonID;
        if ( AbonID != null && AbonID != "" )
        {
            ITrafInspAdmin Serv = TIIdentity.Current.TIService();
            try
            {
                // One call returns all nine attributes as XML; GetAdvAttrAbonName looks for a
                // UserList/UserItem with this GUID in it and GetAdvAttrVal reads its UserAttrItem
                // children.
                string XMLAdvAttrData = (string)Serv.get_AdvAttrData(APIListType.lstUser, AbonID, AttrGUIDstr);


                // Пометка к удалению
                if ( GetAdvAttrVal( XMLAdvAttrData, aDelGUID) == "1")
                {
                    // The deletion marker replaces the real name, but the remaining attributes are
                    // still filled below, so callers can read contract or address even for deleted
                    // users.
                    retd.AbonDisplayName = Resources.boportal.Abon_MarkedDeleted;
                }
                else
                {
                    retd.AbonDisplayName = GetAdvAttrAbonName( XMLAdvAttrData, AbonID);
                }

                
                // Each call parses the whole reply again, so eight lookups mean eight parses; a
                // missing attribute yields "".
                retd.AbonAFName = GetAdvAttrVal(XMLAdvAttrData, aFNameGUID);
                retd.AbonAPhone = GetAdvAttrVal(XMLAdvAttrData, aPhoneGUID);
                retd.AbonAINNKPP = GetAdvAttrVal(XMLAdvAttrData, aINNKPPGUID);
                retd.AbonAJAddr = GetAdvAttrVal(XMLAdvAttrData, aJAddrGUID);
                retd.AbonAPAddr = GetAdvAttrVal(XMLAdvAttrData, aPAddrGUID);
                retd.AbonABank = GetAdvAttrVal(XMLAdvAttrData, aBankGUID);
                retd.AbonAPassport = GetAdvAttrVal(XMLAdvAttrData, aPassportGUID);
                retd.AbonAContract = GetAdvAttrVal(XMLAdvAttrData, aContractGUID);
            }
            catch (Exception e5)
            {
                // Exceptions are told apart only by message text: the server's not-found message,
                // compared literally in Russian, maps to Abon_NotFound, and anything else, XML
                // parse errors included, maps to ErrorMsg; properties set before the failure keep
                // their values and the rest stay null.
                if ( e5.Message == "Объект не найден")
                {
                    retd.AbonDisplayName = Resources.boportal.Abon_NotFound;
                }
                else
                {
                    retd.AbonDisplayName = Resources.boportal.ErrorMsg;
                }
            }

           
        }
        return retd;
    }




    /// <summary>
    /// Получить атрибуты пользователя по Numeric ID. Используется в отчетах
    /// </summary>
    /// <param name="AbonID">Идентификатор записи</param>
    /// <returns></returns>
    public static AbonentsData GetRepAbonData(string AbonID)
    {
        // Lighter than GetAttrAbonData: it checks existence first, takes the name from
        // ItemNameByGUID and fetches only the full-name attribute, without reading the deletion
        // attribute.
        AbonentsData r = new AbonentsData();
        r.AbonGUID = AbonID;

        if (AbonID != null && AbonID != "" )
        {
            // AbonData.AbonExists chooses between the server lookups and the not-found marker;
            // nothing here catches exceptions, so server errors reach the caller.
            if (AbonData.AbonExists(AbonID))
            {
                ITrafInspAdmin Serv = TIIdentity.Current.TIService();

                r.AbonDisplayName = Serv.ItemNameByGUID(APIListType.lstUser, AbonID);
                // The attribute request names only aFNameGUID, and that same GUID is then looked
                // up in the reply.
                r.AbonAFName = GetAdvAttrVal((string)Serv.get_AdvAttrData(APIListType.lstUser, AbonID, aFNameGUID), aFNameGUID);
            }
            else
            {
                r.AbonDisplayName = Resources.boportal.Abon_NotFound;
            }

        }

        return r;
    }


    /// <summary>
    /// Получить атрибуты пользователя по Numeric ID. Используется в отчетах. 
    /// Подключение не открывается, должно быть открыто ранее
    /// </summary>
    /// <param name="AbonID">Идентификатор записи</param>
    /// <returns></returns>
    public static AbonentsData GetRepAbonDataNA(string AbonID, ITrafInspAdmin Serv)
    {
        // Follows GetRepAbonData but sends every call through the caller's service object and
        // fills name, full name, INN/KPP and legal address from one attribute request; phone,
        // postal address, bank, passport and contract stay null.
        AbonentsData r = new AbonentsData();
        r.AbonGUID = AbonID;

        if (AbonID != null && AbonID != "")
        {
            if (AbonData.AbonExistsNA(AbonID, Serv))
            {
                string XMLAdvAttrData = (string)Serv.get_AdvAttrData(APIListType.lstUser, AbonID, AttrGUIDstr);

                // Пометка к удалению
                if (GetAdvAttrVal(XMLAdvAttrData, aDelGUID) == "1")
                {
                    // As in GetAttrAbonData, the deletion marker replaces the name while the other
                    // attributes are still read.
                    r.AbonDisplayName = Resources.boportal.Abon_MarkedDeleted;
                }
                else
                {
                    r.AbonDisplayName = GetAdvAttrAbonName(XMLAdvAttrData, AbonID);
                }
                
                r.AbonAFName = GetAdvAttrVal(XMLAdvAttrData, aFNameGUID);
                r.AbonAINNKPP = GetAdvAttrVal(XMLAdvAttrData, aINNKPPGUID);
                r.AbonAJAddr = GetAdvAttrVal(XMLAdvAttrData, aJAddrGUID);

            }
            else
            {
                r.AbonDisplayName = Resources.boportal.Abon_NotFound;
            }

        }

        return r;
    }


    /// <summary>
    /// Добавление отображаемых данных абонентов в Dataset
    /// </summary>
    /// <param name="dsToAddData">DataSet в который добавляются данные</param>
    /// <returns></returns>
    public static DataSet AddDisplayNameData(DataSet dsToAddData)
    {
        // Works in place on the first table only and returns the same DataSet; the table must have
        // a UserGUID column and must not already have UserDisplayName, because adding a duplicate
        // column name throws.
        DataTable rTable = dsToAddData.Tables[0];
        DataColumn dcUserDisplayName = new DataColumn();
        dcUserDisplayName.DataType = System.Type.GetType("System.String");
        dcUserDisplayName.ColumnName = "UserDisplayName";
        rTable.Columns.Add(dcUserDisplayName);
        
        string UserGUID;
        AbonentsData abd;

        foreach (DataRow dr in rTable.Rows)
        {
            // Rows with a null or empty UserGUID keep a null UserDisplayName.
            if (!dr.IsNull("UserGUID"))
            {
                UserGUID = (string)dr["UserGUID"];
                if (UserGUID != "")
                {
                    // One existence check and lookup per row with no caching, so a GUID repeated
                    // across rows is looked up again each time.
                    abd = GetRepAbonData( UserGUID );
                    // Only non-administrators lose rows for missing or deleted users; for
                    // administrators the marker text becomes the display name instead.
                    if (!BOServ.IsBOAdm())
                    {
                        if (abd.AbonDisplayName == Resources.boportal.Abon_NotFound || abd.AbonDisplayName == Resources.boportal.Abon_MarkedDeleted)
                        {
                            dr.Delete(); // Удалить не отображаемого удаленного пользователя из отчета, 
                            continue;    // если не БО администратор
                        }
                    }
                    // Reached for administrators and for any user not dropped above; marker or
                    // error text is written just like a real name.
                    dr["UserDisplayName"] = abd.AbonDisplayName;
                }
            }
        }

        // Commits the deletions, so deleted rows leave the table and the remaining rows become
        // Unchanged.
        rTable.AcceptChanges();
        return dsToAddData;
    }


    /// <summary>
    /// Добавление отображаемых данных абонентов в Dataset для Плана-наряда
    /// </summary>
    /// <param name="dsToAddData">DataSet в который добавляются данные</param>
    /// <returns></returns>
    public static DataSet AddRepData(DataSet dsToAddData)
    {
        // Same shape as AddDisplayNameData but also adds FullName and never removes rows; it does
        // not call AcceptChanges, so rows edited here stay in the Modified state.
        DataTable rTable = dsToAddData.Tables[0];
        DataColumn dcUserDisplayName = new DataColumn();
        dcUserDisplayName.DataType = System.Type.GetType("System.String");
        dcUserDisplayName.ColumnName = "UserDisplayName";
        rTable.Columns.Add(dcUserDisplayName);

        dcUserDisplayName = new DataColumn();
        dcUserDisplayName.DataType = System.Type.GetType("System.String");
        dcUserDisplayName.ColumnName = "FullName";
        rTable.Columns.Add(dcUserDisplayName);

        string UserGUID;
        AbonentsData abd;

        foreach (DataRow dr in rTable.Rows)
        {
            if (!dr.IsNull("UserGUID"))
            {
                UserGUID = (string)dr["UserGUID"];
                if (UserGUID != "")
                {
                    abd = GetRepAbonData(UserGUID);
                    dr["UserDisplayName"] = abd.AbonDisplayName;
                    dr["FullName"] = abd.AbonAFName;
                }
            }
        }

        return dsToAddData;
    }


    /// <summary>
    /// Получить имена пользователя - отображаемое и полное. Для выпадающего списка
    /// в формe data-09
    /// GUID пользователя
    /// Отображаему имя
    /// Полное название
    /// Отображаемое имя + полное название
    /// </summary>
    /// <returns>Данные</returns>
    public static DataSet GetAbonNames()
    {
        // The list call supplies only GUIDs; names come from GetRepAbonData per user.
        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        string XMLStr = (string)Serv.APIGetListXML(APIListType.lstUser, null, "", ConfigAttrLevelType.llOperation);
        XmlDocument xmld = new XmlDocument();
        xmld.LoadXml(XMLStr);
        XmlNodeList xmlNodeListUsers = xmld.DocumentElement.SelectNodes("UserItem");
        if (xmlNodeListUsers.Count > 0)
        {

            DataTable dtData = new DataTable();

            DataColumn dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "UserGUID";
            dtData.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "DisplayName";
            dtData.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "FullName";
            dtData.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "DisplayFullName";
            dtData.Columns.Add(dc);

            DataSet dsData = new DataSet();
            dsData.Tables.Add(dtData);

            DataRow dr;

            string GUID;
            AbonentsData r;
                
            foreach (XmlNode xmlNodeUser in xmlNodeListUsers)
            {
                // Each UserItem must carry a GUID attribute, otherwise reading Value throws.
                GUID = xmlNodeUser.Attributes.GetNamedItem("GUID").Value;
                
                r = GetRepAbonData(GUID);
                if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                {
                    dr = dtData.NewRow();

                    dr["UserGUID"] = r.AbonGUID;
                    dr["DisplayName"] = r.AbonDisplayName;
                    dr["FullName"] = r.AbonAFName;
                    // Combined text for the drop-down, e.g. display name client1 and full name
                    // Client One give "client1 | Client One"; an empty full name still leaves the
                    // separator, as in "client1 | ".
                    dr["DisplayFullName"] = r.AbonDisplayName + " | " + r.AbonAFName;
                    
                    dtData.Rows.Add(dr);
                }
            }
            return dsData;
        }

        return null;
    }
    

    //
    // Сохранение динамических параметров БО в БД
    //

    /// <summary>
    /// Изменение информации в карточке пользователя
    /// </summary>
    /// <param name="FullName"></param>
    /// <param name="Phone"></param>
    /// <param name="INNKPP"></param>
    /// <param name="JAddr"></param>
    /// <param name="PAddr"></param>
    /// <param name="Contract"></param>
    /// <param name="Passport"></param>
    /// <param name="Bank"></param>
    /// <param name="UserGUID"></param>
    /// <returns>1 - успешно, 0 - ошибка</returns>
    public static int UpdateState( string FullName, string Phone, string INNKPP, string JAddr, string PAddr, string Contract, string Passport, string Bank, string UserGUID)
    {
        // Returns 1 whenever a GUID is given, after sending the values; the result does not
        // reflect the server's answer, and exceptions from the send reach the caller. An empty or
        // null GUID returns 0 with nothing sent.
        if (UserGUID != null && UserGUID != "")
        {
            // Values and GUIDs are matched by index, so both arrays must list the same attributes
            // in the same order; here passport sits at 5 and bank at 6 in both.
            string[] AttrVals = new string[8];
            AttrVals[0] = FullName;
            AttrVals[1] = Phone;
            AttrVals[2] = INNKPP;
            AttrVals[3] = JAddr;
            AttrVals[4] = PAddr;
            AttrVals[5] = Passport;
            AttrVals[6] = Bank;
            AttrVals[7] = Contract;
            
            string[] AttrGUIDs = new string[8];
            AttrGUIDs[0] = aFNameGUID;
            AttrGUIDs[1] = aPhoneGUID;
            AttrGUIDs[2] = aINNKPPGUID;
            AttrGUIDs[3] = aJAddrGUID;
            AttrGUIDs[4] = aPAddrGUID;
            AttrGUIDs[5] = aPassportGUID;
            AttrGUIDs[6] = aBankGUID;
            AttrGUIDs[7] = aContractGUID;

            // All eight attributes are placed in the document on every call, including those
            // passed as empty.
            SetAbonAttrsVal(UserGUID, AttrGUIDs, AttrVals);
            return 1;
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Сохранение основных атрибутов для абонента
    /// </summary>
    /// <param name="UserGUID">GUID</param>
    /// <param name="r">Значения атрибутов</param>
    /// <param name="Serv">Активный сервер</param>
    /// <returns>1 - успешно, 0 - ошибка</returns>
    public static int SetCardClAttrs(string UserGUID, AbonentsData r, ITrafInspAdmin Serv)
    {
        // Writes only full name, phone, INN/KPP, legal and postal address from r, through the
        // caller's service object; bank, passport and contract are not sent. r must be non-null
        // whenever UserGUID is non-empty.
        if (UserGUID != null && UserGUID != "")
        {
            string[] AttrVals = new string[5];
            AttrVals[0] = r.AbonAFName;
            AttrVals[1] = r.AbonAPhone;
            AttrVals[2] = r.AbonAINNKPP;
            AttrVals[3] = r.AbonAJAddr;
            AttrVals[4] = r.AbonAPAddr;

            string[] AttrGUIDs = new string[5];
            AttrGUIDs[0] = aFNameGUID;
            AttrGUIDs[1] = aPhoneGUID;
            AttrGUIDs[2] = aINNKPPGUID;
            AttrGUIDs[3] = aJAddrGUID;
            AttrGUIDs[4] = aPAddrGUID;
            SetAbonAttrsVal(UserGUID, AttrGUIDs, AttrVals, Serv);
            return 1;
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Добавлениеперевода
    /// </summary>
    /// <param name="AbonID">GUID</param>
    /// <param name="CashSumm">Сумма</param>
    /// <param name="AdminNote"></param>
    public static void AddCash(string AbonID, double CashSumm, string AdminNote)
    {
        // Builds <UserList><UserItem GUID=... AddCash=... AdminNote=.../></UserList>; CashSumm is
        // formatted by ToString() under the current culture.
        XmlDocument xd = new XmlDocument();
        xd.LoadXml("<UserList />");
        XmlElement er = xd.CreateElement("UserItem");
        er.SetAttribute("GUID", AbonID);
        er.SetAttribute("AddCash", CashSumm.ToString());
        er.SetAttribute("AdminNote", AdminNote);
        xd.DocumentElement.AppendChild(er);

        // ElevatePerm is called before the service is fetched and the update sent; unlike
        // AddPayment, no billing state is read first, and exceptions reach the caller.
        TIIdentity.Current.ElevatePerm();
        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        Serv.APIUpdateListXML(APIListType.lstUser, xd.InnerXml);
    }


    /// <summary>
    /// Добавлениеперерекчисления
    /// </summary>
    /// <param name="AbonID">GUID</param>
    /// <param name="PaySumm">Сумма</param>
    /// <returns>Код ошибки 0-OK</returns>
    public static string AddPayment(string AbonID, double PaySumm)
    {
        // Returns "" on success and a message otherwise, never a numeric code.
        string ErrStr = "";
        string[] sList = new string[2];
        sList[0] = "DisplayName";
        sList[1] = "BillState";
        // DisplayName and BillState are read together; index 0 is used as the name and 1 as the
        // billing state, and a null result is reported as not found.
        string[] sAttrValues = AbonData.GetAbAttrs(AbonID, sList);
        if (sAttrValues != null)
        {
            string BillState = sAttrValues[1];

            // A BillState of "0" blocks the payment and returns the formatted message naming the
            // user; any other value, "" included, lets the payment through.
            if (BillState == "0")
            {
                ErrStr = String.Format(Resources.boportal.Abon_ErrPayAddStopState, sAttrValues[0]);
            }
            else
            {
                XmlDocument xd = new XmlDocument();
                xd.LoadXml("<UserList />");
                XmlElement er = xd.CreateElement("UserItem");
                er.SetAttribute("GUID", AbonID);
                // Unlike AddCash, the item also sets _UpdateState_ to -1 and uses the fixed
                // resource note; the amount again uses current-culture formatting.
                er.SetAttribute("_UpdateState_", "-1");
                er.SetAttribute("AddCash", PaySumm.ToString());
                er.SetAttribute("AdminNote", Resources.boportal.Abon_PayAdded);
                xd.DocumentElement.AppendChild(er);

                try
                {
                    ITrafInspAdmin Serv = TIIdentity.Current.TIService();
                    Serv.APIUpdateListXML(APIListType.lstUser, xd.InnerXml);
                }
                catch (Exception ee)
                {
                    // Server errors are caught and returned as ErrorMsg followed by the exception
                    // message, so callers must check the string rather than catch.
                    ErrStr = Resources.boportal.ErrorMsg + " " + ee.Message;
                }
            }
        }
        else
        {
            ErrStr = Resources.boportal.Abon_NotFound;
        }


        return ErrStr;
    }


    /// <summary>
    /// Проверка пользователя на пометку к удалению
    /// </summary>
    /// <param name="AbonID"></param>
    /// <returns></returns>
    public bool IsMarkedDeleted(string AbonID)
    {
        // Instance method that uses no instance state; it requests only the deletion attribute and
        // is true only for the exact value "1", while server errors propagate.
        bool ret = false;

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        string XMLAdvAttrData = (string)Serv.get_AdvAttrData(APIListType.lstUser, AbonID, aDelGUID);

        // Пометка к удалению
        if (GetAdvAttrVal(XMLAdvAttrData, aDelGUID) == "1")
        {
            ret = true;
        }

        return ret;
    }


    #region Данные о клиентах сайта ContractorProvider
    /// <summary>
    /// Список для выпадайки
    /// </summary>
    /// <returns></returns>
    public static DataSet GetClientNames(string group)
    {
        // Maps the form's group choice to the list filter: "All" to null, "NotInGroup" to "", and
        // anything else, taken as a group GUID, unchanged.
        string grptoser;

        if (group == "All")
        {
            grptoser = null;
        }
        else if (group == "NotInGroup")
        {
            grptoser = "";
        }
        else
        {
            grptoser = group;
        }

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        string XMLStr = (string)Serv.APIGetListXML(APIListType.lstUser, grptoser, "", ConfigAttrLevelType.llOperation);
        XmlDocument xmld = new XmlDocument();
        xmld.LoadXml(XMLStr);
        XmlNodeList xmlNodeListUsers = xmld.DocumentElement.SelectNodes("UserItem");
        if (xmlNodeListUsers.Count > 0)
        {

            DataTable dtData = new DataTable();

            DataColumn dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "GUID";
            dtData.Columns.Add(dc);
            
            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "DisplayName";
            dtData.Columns.Add(dc);

            DataSet dsData = new DataSet();
            dsData.Tables.Add(dtData);

            DataRow dr;

            string GUID;
            AbonData r;

            foreach (XmlNode xmlNodeUser in xmlNodeListUsers)
            {
                GUID = xmlNodeUser.Attributes.GetNamedItem("GUID").Value;

                // The row is skipped only when the display name from AbonData.GetAbonData equals
                // Abon_MarkedDeleted.
                r = AbonData.GetAbonData(GUID);
                if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                {
                    dr = dtData.NewRow();
                    dr["GUID"] = r.AbonGUID;
                    dr["DisplayName"] = r.AbonDisplayName;
                    dtData.Rows.Add(dr);
                }

            }
            return dsData;
        }
        // Null when the filtered list holds no users; a non-null result may still be empty after
        // the deletion filter.
        return null;
    }
    #endregion

    #region Данные о клиентах сайта ContractorProvider
    /// <summary>
    /// Список для выпадайки
    /// </summary>
    /// <returns></returns>
    public static DataSet GetAccountNames(string group)
    {

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        XmlDocument xmld = new XmlDocument();
        XmlNodeList xmlNodeList;
        // "AccGroups" switches to the account-group list, whose AccGroup elements become rows
        // directly, with no per-item lookup or deletion check; every other value behaves as in
        // GetClientNames.
        if (group == "AccGroups")
        {
            string XMLStr = (string)Serv.APIGetListXML(APIListType.lstAccGroup, null, "", ConfigAttrLevelType.llOperation);
            xmld.LoadXml(XMLStr);
            xmlNodeList = xmld.DocumentElement.SelectNodes("AccGroup");
        }
        else
        {
            string grptoser;

            if (group == "All")
            {
                grptoser = null;
            }
            else if (group == "NotInGroup")
            {
                grptoser = "";
            }
            else
            {
                grptoser = group;
            }

            string XMLStr = (string)Serv.APIGetListXML(APIListType.lstUser, grptoser, "", ConfigAttrLevelType.llOperation);
            xmld.LoadXml(XMLStr);
            xmlNodeList = xmld.DocumentElement.SelectNodes("UserItem");
        }
        
        if (xmlNodeList.Count > 0)
        {

            DataTable dtData = new DataTable();

            DataColumn dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "GUID";
            dtData.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "DisplayName";
            dtData.Columns.Add(dc);

            DataSet dsData = new DataSet();
            dsData.Tables.Add(dtData);

            DataRow dr;

            string GUID;
            AbonData r;

            foreach (XmlNode xmlNode in xmlNodeList)
            {
                if (group == "AccGroups")
                {
                    dr = dtData.NewRow();
                    // AccGroup elements must carry both GUID and DisplayName attributes, otherwise
                    // reading Value throws.
                    dr["GUID"] = xmlNode.Attributes.GetNamedItem("GUID").Value;
                    dr["DisplayName"] = xmlNode.Attributes.GetNamedItem("DisplayName").Value;
                    dtData.Rows.Add(dr);
                }
                else
                {
                    GUID = xmlNode.Attributes.GetNamedItem("GUID").Value;

                    r = AbonData.GetAbonData(GUID);
                    if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                    {
                        dr = dtData.NewRow();
                        dr["GUID"] = r.AbonGUID;
                        dr["DisplayName"] = r.AbonDisplayName;
                        dtData.Rows.Add(dr);
                    }
                }
            }
            return dsData;
        }
        return null;
    }

    /// <summary>
    /// Список для выпадайки со всеми лиц. счетами + общими
    /// </summary>
    /// <returns></returns>
    public static DataSet GetAllAccountSelecterGUIDs()
    {
        // Null only when both the account-group list and the user list are empty.
        DataSet dsData = null;

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        string XMLStr = (string)Serv.APIGetListXML(APIListType.lstAccGroup, null, "", ConfigAttrLevelType.llOperation);
        XmlDocument xmld = new XmlDocument();
        xmld.LoadXml(XMLStr);
        XmlNodeList xmlNodeListGroups = xmld.DocumentElement.SelectNodes("AccGroup");

        // xmld is replaced, but the group node list stays usable because its nodes belong to the
        // earlier document.
        XMLStr = (string)Serv.APIGetListXML(APIListType.lstUser, null, "", ConfigAttrLevelType.llOperation);
        xmld = new XmlDocument();
        xmld.LoadXml(XMLStr);
        XmlNodeList xmlNodeListUsers = xmld.DocumentElement.SelectNodes("UserItem");
        
        if (xmlNodeListGroups.Count + xmlNodeListUsers.Count > 0)
        {
            dsData = new DataSet();
            DataTable dtData = new DataTable();

            DataColumn dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "GUID";
            dtData.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "DisplayName";
            dtData.Columns.Add(dc);

            dsData.Tables.Add(dtData);

            DataRow dr;

            // Account groups go in first, then users, so groups precede users in the drop-down;
            // groups are not filtered, users marked deleted are.
            foreach (XmlNode xmlNode in xmlNodeListGroups)
            {
                dr = dtData.NewRow();
                dr["GUID"] = xmlNode.Attributes.GetNamedItem("GUID").Value;
                dr["DisplayName"] = xmlNode.Attributes.GetNamedItem("DisplayName").Value;
                dtData.Rows.Add(dr);
            }

            string GUID;
            AbonData r;

            foreach (XmlNode xmlNode in xmlNodeListUsers)
            {
                GUID = xmlNode.Attributes.GetNamedItem("GUID").Value;

                r = AbonData.GetAbonData(GUID);
                if (r.AbonDisplayName != Resources.boportal.Abon_MarkedDeleted)
                {
                    dr = dtData.NewRow();
                    dr["GUID"] = r.AbonGUID;
                    dr["DisplayName"] = r.AbonDisplayName;
                    dtData.Rows.Add(dr);
                }
            }

            
        }
        return dsData;
    }
    #endregion

    /// <summary>
    /// Получить имя пользователя по GUID
    /// </summary>
    /// <param name="XMLAdvAttrData">Расширенные атрибуты</param>
    /// <param name="AbonID">GUID</param>
    /// <returns>Имя пользователя</returns>
    private static string GetAdvAttrAbonName(string XMLAdvAttrData,
                                    string AbonID)
    {
        // Expects a UserList root holding a UserItem whose GUID equals AbonID and returns "" when
        // there is none; if that item lacks DisplayName, reading Value throws, which
        // GetAttrAbonData turns into ErrorMsg.
        XmlDocument xd = new XmlDocument();
        xd.LoadXml(XMLAdvAttrData);
        string x = "UserList/UserItem[@GUID='" + AbonID + "']";
        XmlNode nd = xd.SelectSingleNode(x);
        string res = "";
        if (nd != null)
        {
            res = nd.Attributes.GetNamedItem("DisplayName").Value;
        }

        return res;

    }
    



    /// <summary>
    /// Получить атрибут пользователя
    /// </summary>
    /// <param name="XMLAdvAttrData">XML строка с расширенными атрибутами</param>
    /// <param name="AttrGUID">GUID атрибута</param>
    /// <returns>Атрибут</returns>
    private static string GetAdvAttrVal(string XMLAdvAttrData,
                                    string AttrGUID)
    {
        // Finds the first UserAttrItem with the given GUID under any UserItem and returns its
        // trimmed text, e.g. "  +7 000 " becomes "+7 000"; a missing item gives "", so absent and
        // empty attributes look the same to callers, and malformed XML throws.
        XmlDocument xd = new XmlDocument();
        xd.LoadXml(XMLAdvAttrData);
        string x = "UserList/UserItem/UserAttrItem[@GUID='" + AttrGUID + "']";
        XmlNode nd = xd.SelectSingleNode(x);
        string res = "";
        if (nd != null)
        {
            res = nd.InnerText.Trim();
        }
        
        return res;

    }



    /// <summary>
    /// Сохранить расширенные атрибуты пользователя
    /// </summary>
    /// <param name="AbonID">GUID пользователя</param>
    /// <param name="AttrsGUID">GUID атрибутов</param>
    /// <param name="AttrsData">Значения атрибутов</param>
    private static void SetAdvAttrsVal(string AbonID,
                                        string[] AttrsGUID, string[] AttrsData)
    {

        XmlDocument xd = new XmlDocument();
        xd.LoadXml("<UserList/>");
        XmlElement el = xd.CreateElement("UserItem");
        el.SetAttribute("GUID", AbonID);
        for (int i = 0; i < AttrsGUID.Length; i++)
        {
            XmlElement e = xd.CreateElement("UserAttrItem");
            e.SetAttribute("GUID", AttrsGUID[i]);
            e.InnerText = AttrsData[i];
            el.AppendChild(e);
        }
        xd.DocumentElement.AppendChild(el);

        // The document actually sent: an AdvAttrList root carrying the user GUID with one
        // UserAttrItem per attribute, e.g. <AdvAttrList GUID='u'><UserAttrItem
        // GUID='a'>v</UserAttrItem></AdvAttrList>. AttrsData needs at least as many entries as
        // AttrsGUID, or the loop throws IndexOutOfRangeException.
        xd = new XmlDocument();
        xd.LoadXml("<AdvAttrList GUID='" + AbonID + "' />");
        for (int i = 0; i < AttrsGUID.Length; i++)
        {
            XmlNode nd = xd.DocumentElement;
            XmlElement e = xd.CreateElement("UserAttrItem");
            XmlAttribute a = xd.CreateAttribute("GUID");
            a.Value = AttrsGUID[i];
            e.Attributes.Append(a);
            e.InnerText = AttrsData[i];
            nd.AppendChild(e);
        }

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        // SetAdvAttr receives the user GUID, the flags false and true, and the serialized list;
        // every writer in this class passes the flags the same way.
        Serv.SetAdvAttr(AbonID, false, true, xd.InnerXml);



    }


    /// <summary>
    /// Сохранить расширенные атрибуты пользователя - Id в формате GUID
    /// </summary>
    /// <param name="AbonID">GUID пользователя</param>
    /// <param name="AttrsGUID">GUID атрибутов</param>
    /// <param name="AttrsData">Значения атрибутов</param>
    private static void SetAbonAttrsVal(string AbonID,
                                        string[] AttrsGUID, string[] AttrsData)
    {

        // Builds the same AdvAttrList document as SetAdvAttrsVal and sends it through the current
        // identity's service; UpdateState uses this overload.
        XmlDocument xd = new XmlDocument();
        xd.LoadXml("<AdvAttrList GUID='" + AbonID + "' />");
        for (int i = 0; i < AttrsGUID.Length; i++)
        {
            XmlNode nd = xd.DocumentElement;
            XmlElement e = xd.CreateElement("UserAttrItem");
            XmlAttribute a = xd.CreateAttribute("GUID");
            a.Value = AttrsGUID[i];
            e.Attributes.Append(a);
            e.InnerText = AttrsData[i];
            nd.AppendChild(e);
        }

        ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        
        Serv.SetAdvAttr(AbonID, false, true, xd.InnerXml);

    }



    /// <summary>
    /// Overload for callers that already hold a service object; SetCardClAttrs uses it so the write
    /// goes through the caller-supplied service.
    /// </summary>
    private static void SetAbonAttrsVal(string AbonID,
                                        string[] AttrsGUID, string[] AttrsData, ITrafInspAdmin Serv)
    {

        XmlDocument xd = new XmlDocument();
        xd.LoadXml("<AdvAttrList GUID='" + AbonID + "' />");
        for (int i = 0; i < AttrsGUID.Length; i++)
        {
            XmlNode nd = xd.DocumentElement;
            XmlElement e = xd.CreateElement("UserAttrItem");
            XmlAttribute a = xd.CreateAttribute("GUID");
            a.Value = AttrsGUID[i];
            e.Attributes.Append(a);
            e.InnerText = AttrsData[i];
            nd.AppendChild(e);
        }

        Serv.SetAdvAttr(AbonID, false, true, xd.InnerXml);

    }


    /// <summary>
    /// Получить атрибут
    /// </summary>
    /// <param name="XMLAdvAttrData">XML строка с расширенными атрибутами</param>
    /// <param name="AttrGUID">GUID атрибута</param>
    /// <returns>Атрибут</returns>
    private static string GetAttrVal(string XMLAdvAttrData,
                                    string AttrGUID)
    {
        // Accepts replies in AdvAttrList form: it first looks for an AdvAttr element with the GUID
        // and, failing that, for a UserAttrItem; the trimmed text of the first match is returned,
        // and "" means neither exists.
        XmlDocument xd = new XmlDocument();
        xd.LoadXml(XMLAdvAttrData);
        string x = "AdvAttrList/AdvAttr[@GUID='" + AttrGUID + "']";
        XmlNode nd = xd.SelectSingleNode(x);
        string res = "";
        if (nd != null)
        {
            res = nd.InnerText.Trim();
        }
        else
        {
            x = "AdvAttrList/UserAttrItem[@GUID='" + AttrGUID + "']";
            nd = xd.SelectSingleNode(x);
            if (nd != null) res = nd.InnerText.Trim();
        }

        return res;

    }
}
