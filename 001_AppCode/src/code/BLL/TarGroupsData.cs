/*
 * Reads tariff (user) groups from the TrafInsp admin service's XML lists and turns them into
 * DataSets, object lists or single attribute values. Per-group data comes from GetAttrGroupData,
 * which checks that the group exists, fetches its display name and reads two extra attributes: a
 * delete flag and a selectable flag. The GUIDs of those two attributes come from
 * BOServ.GetGAttrGUID when the type initialises. The list methods fetch the group list XML and
 * walk each UserGroupItem, calling GetAttrGroupData for its GUID. They drop groups whose display
 * name was replaced with the Tarif_MarkedDeleted text, and some also require the selectable flag
 * to be "1". The choose methods also join tariff description XML through each group's Tariff
 * attribute. The only shared state is the static attribute GUIDs, and the service comes from
 * TIIdentity.Current.TIService() unless a caller passes one in.
 */
using System;
using System.Data;
using System.Xml;

using TrafInsp;

using System.Collections.Generic;

/// <summary>
/// Holds one tariff group's GUID, display text, selectable flag and delete flag as strings. The
/// list methods read only the display text and selectable flag of each instance to decide which
/// groups to show.
/// </summary>
public class TarGroupsData
{
    // имя ключевого атрибута (атрибут, содержащий идентификатор объекта)
    private string tarGrGUID;

    // внешний вид ссылки (если не помечена на удаление – назв. тарифн. группы, если помечена на удаление – MarkedDeleted)
    private string tarGrDisplayName;

    // признак доступности для выбора пользователю
    private string tarGrATarLabel;

    // признак пометки на удаление
    private string tarGrMarkedDeleted;
    # region свойства
    public string TarGrGUID
    {
        get { return this.tarGrGUID; }
        set { this.tarGrGUID = value; }
    }

    public string TarGrDisplayName
    {
        get { return this.tarGrDisplayName; }
        set { this.tarGrDisplayName = value; }
    }


    public string TarGrATarLabel
    {
        get { return this.tarGrATarLabel; }
        set { this.tarGrATarLabel = value; }
    }


    public string TarGrMarkedDeleted
    {
        get { return this.tarGrMarkedDeleted; }
        set { this.tarGrMarkedDeleted = value; }
    }
    #endregion


    #region конструкторы
    /// <summary>
    /// конструтор
    /// </summary>
    public TarGroupsData()
    {
        // Every field starts as null, so an object built for a null or empty id keeps a null name
        // and label, and no list filter treats it as selectable.
        this.tarGrGUID = null;
        this.tarGrDisplayName = null;
        this.tarGrATarLabel = null;
        this.tarGrMarkedDeleted = null;
    }
    #endregion

    #region методы
    /// <summary>
    /// получить данные для выбранной тарифной группы
    /// </summary>
    public static TarGroupsData GetAttrGroupData(string GroupID)
    {
        // Makes up to five service calls for one group: an existence query, a name lookup and two
        // GetAdvAttr reads, on a service taken from the current identity. Each reply is parsed
        // separately by GetAdvAttrVal.
        TarGroupsData _accRes = new TarGroupsData();

        _accRes.TarGrGUID = GroupID;

        // A null or empty id skips every service call and returns an object with only the GUID
        // set.
        if ((GroupID != null) && (GroupID != ""))
        {
            if (TarGroupExists(GroupID))
            {
                ITrafInspAdmin svc = TIIdentity.Current.TIService();
                // The name is looked up in the user group list by GUID before any flag is checked,
                // so a deleted group briefly holds its real name.
                _accRes.TarGrDisplayName = svc.ItemNameByGUID(TrafInsp.APIListType.APIListTypeUserGroupList, GroupID);
                // The selectable flag is the trimmed text stored under aTarLabelGUID, or "" when
                // the group has no such attribute.
                _accRes.TarGrATarLabel = GetAdvAttrVal(svc.GetAdvAttr(GroupID, true, true), aTarLabelGUID);
                // When the delete flag reads "1", the real name is overwritten with
                // Tarif_MarkedDeleted. Any other value, including "" when the attribute is
                // missing, keeps the name.
                if (GetAdvAttrVal(svc.GetAdvAttr(GroupID, true, true), aDelGUID) == "1")
                    _accRes.TarGrDisplayName = Resources.boportal.Tarif_MarkedDeleted;
            }
            else
            {
                // A non-empty id that the service does not list gets Tarif_NotFound as its name,
                // and its label stays null. Such a group therefore passes the deleted filter but
                // fails every selectable filter.
                _accRes.tarGrDisplayName = Resources.boportal.Tarif_NotFound;    
            }
        }

        return _accRes;
    }


    /// <summary>
    /// получить данные для выбранной тарифной группы
    /// </summary>
    public static TarGroupsData GetAttrGroupData(string GroupID, ITrafInspAdmin Serv)
    {
        // Same steps as the single-argument overload, except that every call goes to Serv. The
        // existence check, name and both flags therefore come from the one service instance the
        // caller already holds.
        TarGroupsData _accRes = new TarGroupsData();

        _accRes.TarGrGUID = GroupID;

        if ((GroupID != null) && (GroupID != ""))
        {
            // Uses the overload that queries Serv, so no second service is fetched from the
            // current identity.
            if (TarGroupExists(GroupID, Serv))
            {
                _accRes.TarGrDisplayName = Serv.ItemNameByGUID(TrafInsp.APIListType.APIListTypeUserGroupList, GroupID);
                _accRes.TarGrATarLabel = GetAdvAttrVal(Serv.GetAdvAttr(GroupID, true, true), aTarLabelGUID);
                if (GetAdvAttrVal(Serv.GetAdvAttr(GroupID, true, true), aDelGUID) == "1")
                    _accRes.TarGrDisplayName = Resources.boportal.Tarif_MarkedDeleted;
            }
            else
            {
                _accRes.tarGrDisplayName = Resources.boportal.Tarif_NotFound;
            }
        }

        return _accRes;
    }

    /// <summary>
    /// получить список тарифных групп
    /// </summary>
    public static DataSet GetTarGroupNames()
    {
        ITrafInspAdmin svc = TIIdentity.Current.TIService();
        // Asks for the whole user group list with TAttrTypeFull detail. The third argument is an
        // empty string here, whereas the other list calls pass null.
        string xmlAttr = (string)(svc.APIGetListXML(TrafInsp.APIListType.APIListTypeUserGroupList, null, "", TrafInsp.ConfigAttrLevelType.TAttrTypeFull));

        System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
        xmlAttrDoc.LoadXml(xmlAttr);

        // Only UserGroupItem elements directly under the root are walked. When there are none, the
        // method returns null rather than an empty DataSet.
        XmlNodeList xmlGroups = xmlAttrDoc.DocumentElement.SelectNodes("UserGroupItem");

        if (xmlGroups.Count > 0)
        {
            // формирование DataSet
            DataTable _dataTable = new DataTable();

            DataColumn _dataColumn = new DataColumn();
            // Both columns are strings, and each holds a value copied from a TarGroupsData
            // instance.
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupGUID";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupName";
            _dataTable.Columns.Add(_dataColumn);

            DataSet _dataSet = new DataSet();
            _dataSet.Tables.Add(_dataTable);

            // добавление строк в DataSet
            DataRow dataRow;
            string _tmpStr;
            TarGroupsData _tmp;
            // Each item costs a full GetAttrGroupData round trip with its own service lookup, so
            // service calls grow with the number of groups.
            foreach (XmlNode xmlGroup in xmlGroups)
            {
                // GetNamedItem returns null for an item without a GUID attribute, and reading
                // Value then throws a NullReferenceException.
                _tmpStr = xmlGroup.Attributes.GetNamedItem("GUID").Value;
                _tmp = TarGroupsData.GetAttrGroupData(_tmpStr);

                // Drops only deleted groups. Groups that are not selectable, and groups named
                // Tarif_NotFound, still get a row.
                if (_tmp.TarGrDisplayName != Resources.boportal.Tarif_MarkedDeleted)
                {
                    dataRow = _dataTable.NewRow();

                    dataRow["GroupGUID"] = _tmp.TarGrGUID;
                    dataRow["GroupName"] = _tmp.TarGrDisplayName;

                    _dataTable.Rows.Add(dataRow);
                }  
            }


            return _dataSet;
        }
        else
        {
            // Callers must expect null here, as distinct from a DataSet whose table has no rows.
            return null;
        }
    }

    /// <summary>
    /// получить список тарифных групп, доступных для выбора, с доп. атрибутами
    /// </summary>
    public static List<TarGroupsData> GetTarGrAttrData()
    {
        ITrafInspAdmin svc = TIIdentity.Current.TIService();
        // The group list is requested with TAttrTypeFull detail, and each group's flags are then
        // fetched again through GetAttrGroupData.
        string xmlAttr = (string)(svc.APIGetListXML(TrafInsp.APIListType.APIListTypeUserGroupList, null, null, TrafInsp.ConfigAttrLevelType.TAttrTypeFull));

        System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
        xmlAttrDoc.LoadXml(xmlAttr);

        // No UserGroupItem under the root makes the method return null instead of an empty list.
        XmlNodeList xmlGroups = xmlAttrDoc.DocumentElement.SelectNodes("UserGroupItem");

        if (xmlGroups.Count > 0)
        {
            // формирование списка
            List<TarGroupsData> _tarGrAttrList = new List<TarGroupsData>();

            string _tmpStr;
            TarGroupsData _tmp;
            foreach (XmlNode xmlGroup in xmlGroups)
            {
                _tmpStr = xmlGroup.Attributes.GetNamedItem("GUID").Value;
                // The single-argument overload fetches a fresh service for every group in this
                // loop.
                _tmp = TarGroupsData.GetAttrGroupData(_tmpStr);
                
                if (_tmp.TarGrDisplayName != Resources.boportal.Tarif_MarkedDeleted)
                {
                    // Keeps only groups that are not deleted and whose selectable flag is exactly
                    // "1". The list can come back empty when items exist but none qualify, while
                    // null means the reply had no items at all.
                    if (_tmp.TarGrATarLabel == "1")
                    {
                        _tarGrAttrList.Add(_tmp);
                    }
                }  
            }

            return _tarGrAttrList;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// получить список тарифных групп, доступных для выбора, с доп. атрибутами
    /// </summary>
    public static DataSet GetTarGrChooseData() // добавить цены, примечания к тарифным группам
    {
        ITrafInspAdmin svc = TIIdentity.Current.TIService();
        // Requests the list with TAttrTypeNone; the code below still reads the GUID, Note and
        // Tariff attributes directly from each item.
        string xmlAttr = (string)(svc.APIGetListXML(TrafInsp.APIListType.APIListTypeUserGroupList, null, null, TrafInsp.ConfigAttrLevelType.TAttrTypeNone));

        System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
        xmlAttrDoc.LoadXml(xmlAttr);

        XmlNodeList xmlGroups = xmlAttrDoc.DocumentElement.SelectNodes("UserGroupItem");

        if (xmlGroups.Count > 0)
        {
            // формирование DataSet
            DataTable _dataTable = new DataTable();

            DataColumn _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupGUID";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupName";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            // GroupPrice, GroupTrafExclude and GroupCash0 are Double columns, but they are filled
            // from XML attribute strings. The DataRow converts the text on assignment, so text
            // that does not parse as a number throws at that point.
            _dataColumn.DataType = System.Type.GetType("System.Double");
            _dataColumn.ColumnName = "GroupPrice";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.Double");
            _dataColumn.ColumnName = "GroupTrafExclude";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.Double");
            _dataColumn.ColumnName = "GroupCash0";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupNote";
            // GroupNote and GroupCurrency stay strings and take attribute text as it is.
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupCurrency";
            _dataTable.Columns.Add(_dataColumn);

            DataSet _dataSet = new DataSet();
            _dataSet.Tables.Add(_dataTable);

            // загрузка данных about tariffs
            string _tarXmlData = (string)(svc.APIGetListXML(TrafInsp.APIListType.TarifDesc, null, null, TrafInsp.ConfigAttrLevelType.TAttrTypeNone));

            

            // добавление строк в DataSet
            DataRow dataRow;
            string _tmpStr;
            TarGroupsData _tmp;
            XmlDocument _xmlDoc;
            string _xPath;
            XmlNode _xResultNode;

            // The tariff description list was fetched once before this loop as a string. Each
            // group only parses that text; it does not call the service again for tariffs.
            foreach (XmlNode xmlGroup in xmlGroups)
            {
                _tmpStr = xmlGroup.Attributes.GetNamedItem("GUID").Value;
                // Passes svc, so every per-group lookup reuses the single service fetched at the
                // top of the method.
                _tmp = TarGroupsData.GetAttrGroupData(_tmpStr, svc);

                
                if (_tmp.TarGrDisplayName != Resources.boportal.Tarif_MarkedDeleted)
                {
                    // Only non-deleted groups with the selectable flag "1" get a row; the others
                    // produce nothing.
                    if (_tmp.TarGrATarLabel == "1")
                    {
                        dataRow = _dataTable.NewRow();

                        dataRow["GroupGUID"] = _tmp.TarGrGUID;
                        dataRow["GroupName"] = _tmp.TarGrDisplayName;

                        // получим примечание
                        if (xmlGroup.Attributes.GetNamedItem("Note") != null) 
                        {
                            // The note is copied only when the item carries a Note attribute;
                            // otherwise the cell stays DBNull.
                            dataRow["GroupNote"] = xmlGroup.Attributes.GetNamedItem("Note").Value;
                        }

                        // получим данные о тарифном плане
                        if ((xmlGroup.Attributes.GetNamedItem("Tariff") != null) && (xmlGroup.Attributes.GetNamedItem("Tariff").Value != ""))
                        {
                            // The tariff text is parsed again for each group with a non-empty
                            // Tariff attribute, so every lookup starts from the same unmodified
                            // document.
                            _xmlDoc = new XmlDocument();
                            _xmlDoc.LoadXml(_tarXmlData);

                            // The group's Tariff value is matched against the GUID attribute of a
                            // TariffDesc element directly under the root. The value sits inside
                            // single quotes, so it must not contain a single quote itself, or the
                            // XPath cannot be built.
                            _xPath = "TariffDesc[@GUID = '" + xmlGroup.Attributes.GetNamedItem("Tariff").Value + "']";
                            _xResultNode = _xmlDoc.DocumentElement.SelectSingleNode(_xPath);

                            // When no TariffDesc matches, the row keeps only its GUID, its name
                            // and perhaps its note, and the numeric cells stay DBNull.
                            if (_xResultNode != null)
                            {


                                if (_xResultNode.Attributes.GetNamedItem("Price") != null)
                                {
                                    // For example, Price="150" is stored as 150.0 in GroupPrice,
                                    // while a missing Price attribute leaves DBNull.
                                    dataRow["GroupPrice"] = _xResultNode.Attributes.GetNamedItem("Price").Value;
                                }

                                if (_xResultNode.Attributes.GetNamedItem("TrafExclude") != null)
                                {
                                    dataRow["GroupTrafExclude"] = _xResultNode.Attributes.GetNamedItem("TrafExclude").Value;
                                }

                                if (_xResultNode.Attributes.GetNamedItem("DefaultCash") != null)
                                {
                                    // The tariff's DefaultCash attribute lands in the column named
                                    // GroupCash0.
                                    dataRow["GroupCash0"] = _xResultNode.Attributes.GetNamedItem("DefaultCash").Value;
                                }

                                if (_xResultNode.Attributes.GetNamedItem("Currency") != null)
                                {
                                    dataRow["GroupCurrency"] = _xResultNode.Attributes.GetNamedItem("Currency").Value;
                                }
                            }  
                        }

                        // The row is added whether or not any tariff data was found.
                        _dataTable.Rows.Add(dataRow);
                    }
                }  
            }

            return _dataSet;
        }
        else
        {
            return null;
        }
    }




    /// <summary>
    /// получить список тарифных групп, доступны для выбора, с доп. атрибутами
    /// </summary>
    public static DataSet GetTarGrChooseDataNA() // добавить цены, примечания к тарифным группам
    {
        // Calls ElevatePerm on the current identity before the service is fetched. The rest of the
        // body repeats GetTarGrChooseData step for step, so a change to the columns or filters
        // there needs the same change here.
        TIIdentity.Current.ElevatePerm();

        ITrafInspAdmin svc = TIIdentity.Current.TIService();
        string xmlAttr = (string)(svc.APIGetListXML(TrafInsp.APIListType.APIListTypeUserGroupList, null, null, TrafInsp.ConfigAttrLevelType.TAttrTypeNone));

        System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
        xmlAttrDoc.LoadXml(xmlAttr);

        XmlNodeList xmlGroups = xmlAttrDoc.DocumentElement.SelectNodes("UserGroupItem");

        if (xmlGroups.Count > 0)
        {
            // формирование DataSet
            DataTable _dataTable = new DataTable();

            DataColumn _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupGUID";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupName";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            // Same Double columns as GetTarGrChooseData; attribute text assigned to them must
            // parse as a number.
            _dataColumn.DataType = System.Type.GetType("System.Double");
            _dataColumn.ColumnName = "GroupPrice";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.Double");
            _dataColumn.ColumnName = "GroupTrafExclude";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.Double");
            _dataColumn.ColumnName = "GroupCash0";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupNote";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupCurrency";
            _dataTable.Columns.Add(_dataColumn);

            DataSet _dataSet = new DataSet();
            _dataSet.Tables.Add(_dataTable);

            // загрузка данных about tariffs
            string _tarXmlData = (string)(svc.APIGetListXML(TrafInsp.APIListType.TarifDesc, null, null, TrafInsp.ConfigAttrLevelType.TAttrTypeNone));

            

            // добавление строк в DataSet
            DataRow dataRow;
            string _tmpStr;
            TarGroupsData _tmp;
            XmlDocument _xmlDoc;
            string _xPath;
            XmlNode _xResultNode;

            foreach (XmlNode xmlGroup in xmlGroups)
            {
                _tmpStr = xmlGroup.Attributes.GetNamedItem("GUID").Value;
                // Reuses the svc fetched after ElevatePerm for every per-group lookup.
                _tmp = TarGroupsData.GetAttrGroupData(_tmpStr, svc);

                
                if (_tmp.TarGrDisplayName != Resources.boportal.Tarif_MarkedDeleted)
                {
                    if (_tmp.TarGrATarLabel == "1")
                    {
                        dataRow = _dataTable.NewRow();

                        dataRow["GroupGUID"] = _tmp.TarGrGUID;
                        dataRow["GroupName"] = _tmp.TarGrDisplayName;

                        // получим примечание
                        if (xmlGroup.Attributes.GetNamedItem("Note") != null) 
                        {
                            // A missing Note attribute leaves the cell DBNull.
                            dataRow["GroupNote"] = xmlGroup.Attributes.GetNamedItem("Note").Value;
                        }

                        // получим данные о тарифном плане
                        if ((xmlGroup.Attributes.GetNamedItem("Tariff") != null) && (xmlGroup.Attributes.GetNamedItem("Tariff").Value != ""))
                        {
                            // Parses the tariff text fetched once before the loop, as
                            // GetTarGrChooseData does.
                            _xmlDoc = new XmlDocument();
                            _xmlDoc.LoadXml(_tarXmlData);

                            // Finds the TariffDesc whose GUID equals the group's Tariff attribute,
                            // with the same quoting rule as GetTarGrChooseData.
                            _xPath = "TariffDesc[@GUID = '" + xmlGroup.Attributes.GetNamedItem("Tariff").Value + "']";
                            _xResultNode = _xmlDoc.DocumentElement.SelectSingleNode(_xPath);

                            if (_xResultNode != null)
                            {


                                if (_xResultNode.Attributes.GetNamedItem("Price") != null)
                                {
                                    dataRow["GroupPrice"] = _xResultNode.Attributes.GetNamedItem("Price").Value;
                                }

                                if (_xResultNode.Attributes.GetNamedItem("TrafExclude") != null)
                                {
                                    dataRow["GroupTrafExclude"] = _xResultNode.Attributes.GetNamedItem("TrafExclude").Value;
                                }

                                if (_xResultNode.Attributes.GetNamedItem("DefaultCash") != null)
                                {
                                    dataRow["GroupCash0"] = _xResultNode.Attributes.GetNamedItem("DefaultCash").Value;
                                }

                                if (_xResultNode.Attributes.GetNamedItem("Currency") != null)
                                {
                                    dataRow["GroupCurrency"] = _xResultNode.Attributes.GetNamedItem("Currency").Value;
                                }
                            }  
                        }

                        // The row is added even when no tariff description matched.
                        _dataTable.Rows.Add(dataRow);
                    }
                }  
            }

            return _dataSet;
        }
        else
        {
            return null;
        }
    }






    /// <summary>
    /// получить имена тарифных групп, доступных для выбора
    /// </summary>
    public static DataSet GetGroupNames()
    {
        // Stays null unless the reply has at least one UserGroupItem.
        DataSet _resDataSet = null;

        ITrafInspAdmin svc = TIIdentity.Current.TIService();
        string xmlAttr = (string)(svc.APIGetListXML(TrafInsp.APIListType.APIListTypeUserGroupList, null, null, TrafInsp.ConfigAttrLevelType.TAttrTypeFull));

        System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
        xmlAttrDoc.LoadXml(xmlAttr);

        XmlNodeList xmlGroups = xmlAttrDoc.DocumentElement.SelectNodes("UserGroupItem");

        if (xmlGroups.Count > 0)
        {
            // формирование DataSet
            DataTable _dataTable = new DataTable();

            DataColumn _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "Group";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "GroupDisplayName";
            _dataTable.Columns.Add(_dataColumn);

            DataSet _dataSet = new DataSet();
            _dataSet.Tables.Add(_dataTable);

            // добавление строк в DataSet
            DataRow _dataRow;
            string _tmpStr;
            TarGroupsData _tmp;
            foreach (XmlNode xmlGroup in xmlGroups)
            {
                _tmpStr = xmlGroup.Attributes.GetNamedItem("GUID").Value;
                // Passes svc, so the whole walk uses the one service instance fetched above.
                _tmp = TarGroupsData.GetAttrGroupData(_tmpStr, svc);

                // Non-deleted and selectable are tested in one condition, giving the same rows as
                // GetTarGrChooseData without the price and note columns.
                if ((_tmp.TarGrDisplayName != Resources.boportal.Tarif_MarkedDeleted) && (_tmp.TarGrATarLabel == "1"))
                {
                    _dataRow = _dataTable.NewRow();

                    // The columns here are named Group and GroupDisplayName, unlike GroupGUID and
                    // GroupName in GetTarGroupNames, so bindings must use these names.
                    _dataRow["Group"] = _tmp.TarGrGUID;
                    _dataRow["GroupDisplayName"] = _tmp.TarGrDisplayName;

                    _dataTable.Rows.Add(_dataRow);
                }  
            }

            _resDataSet = _dataSet;
        }

        return _resDataSet;
    }



    /// <summary>
    /// получить имена тарифных групп
    /// </summary>
    /// <returns>наименование ключевого аттрибута - GUID, DisplayName</returns>
    public static DataSet GetGroupNames1()
    {
        // Stays null when the reply lists no groups.
        DataSet _resDataSet = null;

        ITrafInspAdmin svc = TIIdentity.Current.TIService();
        string xmlAttr = (string)(svc.APIGetListXML(TrafInsp.APIListType.APIListTypeUserGroupList, null, null, TrafInsp.ConfigAttrLevelType.TAttrTypeFull));

        System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
        xmlAttrDoc.LoadXml(xmlAttr);

        XmlNodeList xmlGroups = xmlAttrDoc.DocumentElement.SelectNodes("UserGroupItem");

        if (xmlGroups.Count > 0)
        {
            // формирование DataSet
            DataTable _dataTable = new DataTable();

            DataColumn _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            // This table uses the columns GUID and DisplayName.
            _dataColumn.ColumnName = "GUID";
            _dataTable.Columns.Add(_dataColumn);

            _dataColumn = new DataColumn();
            _dataColumn.DataType = System.Type.GetType("System.String");
            _dataColumn.ColumnName = "DisplayName";
            _dataTable.Columns.Add(_dataColumn);

            DataSet _dataSet = new DataSet();
            _dataSet.Tables.Add(_dataTable);

            // добавление строк в DataSet
            DataRow _dataRow;
            string _tmpStr;
            TarGroupsData _tmp;
            foreach (XmlNode xmlGroup in xmlGroups)
            {
                _tmpStr = xmlGroup.Attributes.GetNamedItem("GUID").Value;
                _tmp = TarGroupsData.GetAttrGroupData(_tmpStr, svc);

                // Only deleted groups are dropped; the selectable flag is not checked, so this
                // returns more rows than GetGroupNames.
                if (_tmp.TarGrDisplayName != Resources.boportal.Tarif_MarkedDeleted)
                {
                    _dataRow = _dataTable.NewRow();

                    _dataRow["GUID"] = _tmp.TarGrGUID;
                    _dataRow["DisplayName"] = _tmp.TarGrDisplayName;

                    _dataTable.Rows.Add(_dataRow);
                }  
            }

            _resDataSet = _dataSet;
        }

        return _resDataSet;
    }

    /// <summary>
    /// получить доборочный аттрибут для выбранной тарифной группы
    /// </summary>
    public static string GetGrAttr(string GroupID, string AttrID)
    {
        // Returned unchanged for bad arguments, an unknown group or a missing attribute, so
        // callers cannot tell these cases apart.
        string _attrVal = "";

        // All four checks must pass before the service is contacted.
        if ((GroupID != null) && (GroupID != "") && (AttrID != null) && (AttrID != ""))
        {
            ITrafInspAdmin svc = TIIdentity.Current.TIService();
            // The request is scoped to GroupID with TAttrTypeAdvVal. The wanted value is then read
            // as an XML attribute of the returned group element.
            string xmlAttrDesc = (string)(svc.APIGetListXML(APIListType.APIListTypeUserGroupList, GroupID, null, ConfigAttrLevelType.TAttrTypeAdvVal));

            System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
            xmlAttrDoc.LoadXml(xmlAttrDesc);

            // The GUID is placed between single quotes in the XPath, and the item is looked for
            // directly under the root element.
            string _xmlPath = "UserGroupItem[@GUID = '" + GroupID + "']";
            XmlNode xmlGroup = xmlAttrDoc.DocumentElement.SelectSingleNode(_xmlPath);

            if (xmlGroup != null)
            {
                // AttrID is looked up as an attribute name on the group element; when it is
                // absent, the result stays "".
                if (xmlGroup.Attributes.GetNamedItem(AttrID) != null)
                {
                    _attrVal = xmlGroup.Attributes.GetNamedItem(AttrID).Value;
                }
            }
        }

        return _attrVal;
    }


    /// <summary>
    /// получить доборочный аттрибут для выбранной тарифной группы
    /// </summary>
    public static string GetGrAttrNA(string GroupID, string AttrID)
    {
        string _attrVal = "";

        if ((GroupID != null) && (GroupID != "") && (AttrID != null) && (AttrID != ""))
        {
            // Elevation happens only after the arguments pass the check, so an invalid call
            // returns "" without calling ElevatePerm.
            TIIdentity.Current.ElevatePerm();

            ITrafInspAdmin svc = TIIdentity.Current.TIService();
            // From here on, the steps match GetGrAttr.
            string xmlAttrDesc = (string)(svc.APIGetListXML(APIListType.APIListTypeUserGroupList, GroupID, null, ConfigAttrLevelType.TAttrTypeAdvVal));

            System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
            xmlAttrDoc.LoadXml(xmlAttrDesc);

            string _xmlPath = "UserGroupItem[@GUID = '" + GroupID + "']";
            XmlNode xmlGroup = xmlAttrDoc.DocumentElement.SelectSingleNode(_xmlPath);

            if (xmlGroup != null)
            {
                if (xmlGroup.Attributes.GetNamedItem(AttrID) != null)
                {
                    _attrVal = xmlGroup.Attributes.GetNamedItem(AttrID).Value;
                }
            }
        }

        return _attrVal;
    }




    /// <summary>
    /// получить данные для ссылки, связывающей ТС и тарифную группу
    /// </summary>
    public static string[] GetGrAttrs(string GroupID, string[] AttrID)
    {
        // A null or empty GroupID returns null without calling the service.
        if ((GroupID != null) && (GroupID != ""))
        {
            // AttrID itself must not be null, because reading Length would throw. An empty array
            // returns null rather than an empty result.
            if (AttrID.Length > 0)
            {
                // Slots start as null, not "" as in GetGrAttr, and each slot lines up by index
                // with AttrID.
                string[] _attrVals = new string[AttrID.Length];

                ITrafInspAdmin svc = TIIdentity.Current.TIService();
                string xmlAttrDesc = (string)(svc.APIGetListXML(APIListType.APIListTypeUserGroupList, GroupID, null, ConfigAttrLevelType.TAttrTypeAdvVal));

                System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
                xmlAttrDoc.LoadXml(xmlAttrDesc);

                string _xmlPath = "UserGroupItem[@GUID = '" + GroupID + "']";
                XmlNode xmlGroup = xmlAttrDoc.DocumentElement.SelectSingleNode(_xmlPath);

                // When the group element is not found, every slot in the returned array stays
                // null.
                if (xmlGroup != null)
                {
                    for (int i = 0; i < AttrID.Length; i++)
                    {
                        // For example, with AttrID = {"A", "", "B"} and only B present on the
                        // element, the result is {null, null, value of B}.
                        if ((AttrID[i] != null) && (AttrID[i] != ""))
                        {
                            if (xmlGroup.Attributes.GetNamedItem(AttrID[i]) != null)
                            {
                                _attrVals[i] = xmlGroup.Attributes.GetNamedItem(AttrID[i]).Value;
                            }
                        }
                    }
                }

                return _attrVals;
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
    #endregion


    /// <summary>
    /// Static initialisers run in textual order, so this array is filled before the three fields
    /// below read from it. The array needs at least two elements; otherwise the type initialiser
    /// throws and no member of the class can be used.
    /// </summary>
    private static string[] GAttrGUID = BOServ.GetGAttrGUID();
    /// <summary>
    /// Joins the two attribute GUIDs into one comma-separated string.
    /// </summary>
    private static string GAttrGUIDstr = GAttrGUID[0] + "," + GAttrGUID[1];
    /// <summary>
    /// Element 0 is the delete flag: GetAttrGroupData and IsMarkedDeleted treat a trimmed value of
    /// "1" as marked for deletion.
    /// </summary>
    private static string aDelGUID = GAttrGUID[0];
    /// <summary>
    /// Element 1 is the selectable flag that the list filters compare with "1".
    /// </summary>
    private static string aTarLabelGUID = GAttrGUID[1];
    
    #region вспомогательные методы доп. атрибутов
    /// <summary>
    /// проверяет пометку на удаление для текущей тарифной группы
    /// </summary>
    public bool IsMarkedDeleted(string GroupID)
    {
        // An instance method, but it uses only its parameter and none of the instance's fields. It
        // makes one GetAdvAttr call on a service from the current identity.
        bool _accRes = false;

        ITrafInspAdmin svc = TIIdentity.Current.TIService();

        string _tmpXmlData = svc.GetAdvAttr(GroupID, true, true);

        // True only when the delete attribute trims to exactly "1"; a missing attribute gives ""
        // and so false.
        if (GetAdvAttrVal(_tmpXmlData, aDelGUID) == "1")
        {
            _accRes = true;
        }

        return _accRes;
    }



    /// <summary>
    /// получить имя пользовательской группы на основе ХМЛ документа, содержащего доборочные атрибуты
    /// </summary>
    private static string GetAdvAttrGroupName(string XMLAdvAttrData, string GroupID)
    {
        // The reply must be well-formed XML; otherwise LoadXml throws before any lookup.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(XMLAdvAttrData);

        // Unlike most lookups in this class, the path starts at the document node and names the
        // UserGroupList root. It therefore matches only when the root element is UserGroupList.
        string _xPath = "UserGroupList/UserGroupItem[@GUID='" + GroupID + "']";
        XmlNode xmlNode = xmlDoc.SelectSingleNode(_xPath);

        string _accRes = "";
        if (xmlNode != null)
        {
            // A matching item without a DisplayName attribute makes GetNamedItem return null and
            // this line throw; an unmatched item returns "".
            _accRes = xmlNode.Attributes.GetNamedItem("DisplayName").Value;            
        }

        return _accRes;
    }




    /// <summary>
    /// получить значение, определённое аттрибутом, на основе ХМЛ документа
    /// </summary>
    private static string GetAdvAttrVal(string XMLAdvAttrData, string AttrGUID)
    {
        // Parses a GetAdvAttr reply and returns the trimmed text of the first attribute element
        // carrying AttrGUID, or "" when none exists.
        System.Xml.XmlDocument xmlData = new XmlDocument();
        xmlData.LoadXml(XMLAdvAttrData);

        // GroupAttrItem elements are searched first. SelectSingleNode takes the first match in
        // document order, so with several UserGroupItem elements the earliest match wins.
        string _xmlPath = "UserGroupList/UserGroupItem/GroupAttrItem[@GUID='" + AttrGUID + "']";
        XmlNode _xnode = xmlData.SelectSingleNode(_xmlPath);

        string _attrVal = "";
        if (_xnode != null)
        {
            // Trimming lets " 1 " compare equal to "1" in the callers' flag checks.
            _attrVal = _xnode.InnerText.Trim();
        }
        else
        {
            // Falls back to an AdvAttr element with the same GUID when no GroupAttrItem carries
            // it.
            _xmlPath = "UserGroupList/UserGroupItem/AdvAttr[@GUID='" + AttrGUID + "']";
            _xnode = xmlData.SelectSingleNode(_xmlPath);

            if (_xnode != null)
            {
                _attrVal = _xnode.InnerText.Trim();
            }
        }

        return _attrVal;
    }





    /// <summary>
    /// получить значение, определённое аттрибутом, на основе ХМЛ документа
    /// </summary>
    private static string GetAttrVal(string XMLAdvAttrData, string AttrGUID)
    {
        // Same idea as GetAdvAttrVal, but for a reply rooted at AdvAttrList.
        System.Xml.XmlDocument xmlData = new XmlDocument();
        xmlData.LoadXml(XMLAdvAttrData);

        // Here AdvAttr is searched first and GroupAttrItem second, the reverse of GetAdvAttrVal's
        // order.
        string _xmlPath = "AdvAttrList/AdvAttr[@GUID='" + AttrGUID + "']";
        XmlNode _xnode = xmlData.SelectSingleNode(_xmlPath);

        string _attrVal = "";
        if (_xnode != null)
        {
            // The value is trimmed here as well; "" is returned when neither element exists.
            _attrVal = _xnode.InnerText.Trim();
        }
        else
        {
            _xmlPath = "AdvAttrList/GroupAttrItem[@GUID='" + AttrGUID + "']";
            _xnode = xmlData.SelectSingleNode(_xmlPath);

            if (_xnode != null)
            {
                _attrVal = _xnode.InnerText.Trim();
            }
        }

        return _attrVal;
    }

    /// <summary>
    /// определяет, существует ли тарифная группа, или нет
    /// </summary>
    private static bool TarGroupExists(string GroupID)
    {
        // Stays false for a null or empty id, and no service call is made in that case.
        bool _accRes = false;

        if ((GroupID != null) && (GroupID != ""))
        {
            ITrafInspAdmin svc = TIIdentity.Current.TIService();
            // The list is requested for this one GroupID with TAttrTypeFull detail, and only the
            // presence of a matching item is checked.
            string xmlAttrDesc = (string)(svc.APIGetListXML(APIListType.APIListTypeUserGroupList, GroupID, null, ConfigAttrLevelType.TAttrTypeFull));

            System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
            xmlAttrDoc.LoadXml(xmlAttrDesc);

            string _xmlPath = "UserGroupItem[@GUID = '" + GroupID + "']";
            // True only when an element directly under the root carries exactly this GUID, so a
            // reply holding other groups still counts as not found.
            XmlNode xmlGroup = xmlAttrDoc.DocumentElement.SelectSingleNode(_xmlPath);

            if (xmlGroup != null)
            {
                _accRes = true;
            }
        }

        return _accRes;
    }


    /// <summary>
    /// определяет, существует ли тарифная группа, или нет
    /// </summary>
    private static bool TarGroupExists(string GroupID, ITrafInspAdmin Serv)
    {
        // Same check as the overload above, but against the caller's Serv instead of a service
        // from the current identity.
        bool _accRes = false;

        if ((GroupID != null) && (GroupID != ""))
        {
            // Asks Serv for this GroupID alone; the reply is then searched for an item with the
            // same GUID.
            string xmlAttrDesc = (string)(Serv.APIGetListXML(APIListType.APIListTypeUserGroupList, GroupID, null, ConfigAttrLevelType.TAttrTypeFull));

            System.Xml.XmlDocument xmlAttrDoc = new XmlDocument();
            xmlAttrDoc.LoadXml(xmlAttrDesc);

            string _xmlPath = "UserGroupItem[@GUID = '" + GroupID + "']";
            XmlNode xmlGroup = xmlAttrDoc.DocumentElement.SelectSingleNode(_xmlPath);

            if (xmlGroup != null)
            {
                _accRes = true;
            }
        }

        return _accRes;
    }

    #endregion
}
