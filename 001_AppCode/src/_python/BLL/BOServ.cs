using System;
using TrafInsp;
using eWorld.UI;
using AjaxControlToolkit;

/// <summary>
///BOServ
/// </summary>
public class BOServ
{
    /// <summary>
    /// Holds only static members; the constructor stores nothing.
    /// </summary>
    public BOServ() { }

    // массивы с атрибутами, предназначенными для идентификации отдельного абонента или ОД
    private static string[] AttrGUID = new string[9]
    {
        "{AF2E6678-84A3-49E1-AD50-16CA5C28362A}", //идентификатор атрибута "Ф.И.О./Наименование"
        "{9B88C411-1165-4562-8F98-77F0FC9FC894}", //идентификатор атрибута "Тел."
        "{EABFC6E7-0495-4700-92B8-C8032D21BA1E}", //идентификатор атрибута "ИНН/КПП"
        "{8023EBBA-4611-4462-9AC3-7F80242BE425}", //идентификатор атрибута "Юр. адрес"
        "{669230AE-7B17-4A15-9374-1776765C56F2}", //идентификатор атрибута "Почт. адрес"
        "{B45C0A51-1C33-4C1E-A33F-19527BCD1784}", //идентификатор атрибута "Банк"
        "{3A184E38-D67B-4156-9343-DF5C5495D1AE}", //идентификатор атрибута "Паспорт"
        "{CF47CCDA-A044-45C4-A19F-2D6A00FDAE2B}", //идентификатор атрибута "Договор"
        "{779DD60C-3C89-49F2-80CA-871B280CEF5B}"  //идентификатор атрибута "Пометка удаления"
    };
    /// <summary>
    /// Parallel to AttrGUID and AttrNote: entry i of all three arrays describes the same user
    /// attribute, so the three must keep the same length and order. GenerateContract reads index 7
    /// directly as the contract attribute, so inserting or reordering entries changes which
    /// attribute receives contract numbers.
    /// </summary>
    private static string[] AttrName = new string[9]
    {
        "Ф.И.О./Наименование", //название атрибута 0 для абонента
        "Тел.",                //название атрибута 1 для абонента
        "ИНН/КПП",               //название атрибута 2 для абонента
        "Юр. адрес",             //название атрибута 3 для абонента
        "Почт. адрес",           //название атрибута 4 для абонента
        "Банк",                //название атрибута 5 для абонента
        "Паспорт",           //название атрибута 6 для абонента
        "Договор",               //название атрибута 7 для абонента
        "Пометка удаления"     //название атрибута 8 для абонента
    };
    /// <summary>
    /// Read only by CreateAttrs, when it builds a new user attribute item.
    /// </summary>
    private static string[] AttrNote = new string[9]
    {
        "Полное имя абонента/наименование организации", //примечание атрибута 0
        "Контактный телефон", //примечание атрибута 1
        "ИНН/КПП",//примечание атрибута 2
        "Юридический адрес/адрес прописки", //примечание атрибута 3
        "Почтовый адрес",//примечание атрибута 4
        "Банковские реквизиты",//примечание атрибута 5
        "Паспортные данные",//примечание атрибута 6
        "Реквизиты договора",//примечание атрибута 7
        "Если значение атрибута 1 - пользователь помечен на удаление" //примечание атрибута 8
    };

    //перенес сюда массивы, т. к. можно обращаться отовсюду
    private static string[] GAttrGUID = new string[2]
    {
        "{8B33AF25-734A-4F64-985A-BF5FE64D6006}", //идентификатор атрибута 0 для группы
        "{BE8777EB-5457-4271-9DC7-352DD2DA0C1F}"  //идентификатор атрибута 1 для группы
    };
    /// <summary>
    /// Parallel to GAttrGUID and GAttrNote: entry i of each describes the same group attribute, two
    /// entries each.
    /// </summary>
    private static string[] GAttrName = new string[2]
    {
        "Пометка удаления гр.", //название атрибута 0 для группы
        "Метка тар. гр."              //название атрибута 1 для группы
    };
    private static string[] GAttrNote = new string[2]
    {
        "Если значение атрибута 1 - группа помечена на удаление", //примечание атрибута 0 для группы
        "Метка тарифной группы"                            //примечание атрибута 1 для группы
    };
    /// <summary>
    /// Like the other three getters below, this returns the shared static array itself, not a copy.
    /// Writing into it changes what CreateAttrs and GenerateContract use for every later request in
    /// the process.
    /// </summary>
    public static string[] GetAttrGUID()
    {
            return AttrGUID;
}
    public static string[] GetAttrName()
    {
            return AttrName;
    }
    public static string[] GetGAttrGUID()
    {
            return GAttrGUID;
    }
    public static string[] GetGAttrName()
    {
            return GAttrName;
    }



    ///<summary>
    /// Проверяет полномочия на работу с ЛС
    ///</summary>
    ///<returns>bool</returns>
    public static bool IsBOAdmin()
    {
        // True for every permission level except plBoSupervisor, so plCashier passes as well.
        // IsBOAdminNotCshr also excludes the cashier.
        return (TIIdentity.Current.PermLevel != APIPermLevel.plBoSupervisor);
    }

    ///<summary>
    /// Проверяет, является ли пользователь администратором
    ///</summary>
    ///<returns>bool</returns>
    public static bool IsBOAdm()
    {
        // Exact match on plBOAdmin only.
        return (TIIdentity.Current.PermLevel == APIPermLevel.plBOAdmin);
    }

    ///<summary>
    /// Проверяет, является ли пользователь кассиром
    ///</summary>
    ///<returns>bool</returns>
    public static bool IsBOCshr()
    {
        // Exact match on plCashier only.
        return (TIIdentity.Current.PermLevel == APIPermLevel.plCashier);
    }

    ///<summary>
    /// Проверяет, является ли пользователь админом или кассиром
    ///</summary>
    ///<returns>bool</returns>
    public static bool IsBOAdminNotCshr()
    {
        // True for any level other than plBoSupervisor and plCashier. IsBOAdmin differs only in
        // letting plCashier through.
        return (TIIdentity.Current.PermLevel != APIPermLevel.plBoSupervisor &&
            TIIdentity.Current.PermLevel != APIPermLevel.plCashier);
    }

    ///<summary>
    /// Создаем атрибуты, необходимые для работы ЛС
    ///</summary>
    public static void CreateAttrs()
    {
        // For each required attribute, the lookup is first by GUID and then by DisplayName. This
        // gives three cases: nothing found, found under the name with another GUID, or found by
        // GUID with a different name.
        string xmlAllAttrs;
        ITrafInspAdmin APIProxy = TIIdentity.Current.TIService();
        System.Xml.XmlDocument xDocUserAllAttrs = new System.Xml.XmlDocument();
        System.Xml.XmlDocument xDocUserAttr = new System.Xml.XmlDocument();
        System.Xml.XmlDocument xDocUserAttrItem = new System.Xml.XmlDocument();
        for (int i = 0; i < BOServ.AttrGUID.Length; i++)
        {
            xmlAllAttrs = (string)APIProxy.get_AdvAttrData(APIListType.lsUsers, null, null);
            xDocUserAllAttrs.LoadXml(xmlAllAttrs);
            System.Xml.XmlElement xElemUserAllAttrs = xDocUserAllAttrs.DocumentElement;
            string strPath = "UserAttrItem[@GUID = '" + BOServ.AttrGUID[i] + "']";
            System.Xml.XmlNode node = xElemUserAllAttrs.SelectSingleNode(strPath);
            if (node == null)
            {
                // No item has this GUID, so the lookup falls back to the display name. This
                // catches an attribute that already exists under a different GUID.
                strPath = "UserAttrItem[@DisplayName = '" + BOServ.AttrName[i] + "']";
                System.Xml.XmlNode nodeDI = xElemUserAllAttrs.SelectSingleNode(strPath);
                if (nodeDI == null)
                {
                    xDocUserAttr.LoadXml("<UserAttrList/>");
                    System.Xml.XmlElement xElemUserAttrItem = xDocUserAttr.CreateElement("UserAttrItem");
                    System.Xml.XmlAttribute cx = xDocUserAttr.CreateAttribute("GUID");
                    cx.Value = BOServ.AttrGUID[i];
                    xElemUserAttrItem.Attributes.Append(cx);
                    cx = xDocUserAttr.CreateAttribute("DisplayName");
                    cx.Value = BOServ.AttrName[i];
                    xElemUserAttrItem.Attributes.Append(cx);
                    cx = xDocUserAttr.CreateAttribute("VisInList");
                    // New items get VisInList and ChangeLogging "-1" and VisInMonitor "0", the
                    // same values the branch below uses.
                    cx.Value = "-1";
                    xElemUserAttrItem.Attributes.Append(cx);
                    cx = xDocUserAttr.CreateAttribute("Note");
                    cx.Value = BOServ.AttrNote[i];
                    xElemUserAttrItem.Attributes.Append(cx);
                    cx = xDocUserAttr.CreateAttribute("ChangeLogging");
                    cx.Value = "-1";
                    xElemUserAttrItem.Attributes.Append(cx);
                    cx = xDocUserAttr.CreateAttribute("VisInMonitor");
                    cx.Value = "0";
                    xElemUserAttrItem.Attributes.Append(cx);
                    xDocUserAttr.DocumentElement.AppendChild(xElemUserAttrItem);
                }
                else
                {
                    //удаление атрибута, если изменился его GUID
                    xDocUserAttr.LoadXml("<UserAttrList/>");
                    System.Xml.XmlElement xElemUserAttrItem = xDocUserAttr.CreateElement("UserAttrItem");
                    // The GUID is taken from the item found by name. This element therefore
                    // identifies the existing attribute, not the one listed in AttrGUID.
                    xElemUserAttrItem.SetAttribute("GUID", nodeDI.Attributes.GetNamedItem("GUID").Value);
                    xDocUserAttr.DocumentElement.AppendChild(xElemUserAttrItem);
                    xDocUserAttr.LoadXml("<UserAttrList/>");

                    //редактирование атрибута, если изменился его GUID
                    xElemUserAttrItem = xDocUserAttr.CreateElement("UserAttrItem");
                    xElemUserAttrItem.SetAttribute("GUID", BOServ.AttrGUID[i]);
                    xElemUserAttrItem.SetAttribute("DisplayName", AttrName[i]);
                    xElemUserAttrItem.SetAttribute("VisInList", "-1");
                    xElemUserAttrItem.SetAttribute("Note", AttrNote[i]);
                    xElemUserAttrItem.SetAttribute("ChangeLogging", "-1");
                    xElemUserAttrItem.SetAttribute("VisInMonitor", "0");
                    xDocUserAttr.DocumentElement.AppendChild(xElemUserAttrItem);
                }
            }
            else
            {
                // Found by GUID, so only the display name is compared; a differing Note or flags
                // are left as they are. An item without a DisplayName attribute makes GetNamedItem
                // return null and this line throw.
                if (node.Attributes.GetNamedItem("DisplayName").Value != AttrName[i])
                {
                    //приведение имен всех атрибутов из БД в соответствии с именами 
                    //умрлчанию, если изменилиь имена по умолчанию (добавление/удаление атрибутов и изменения их очередности
                    //не зависят от атрибутов, у которых заменяется имя)
                    string colDI = node.Attributes.GetNamedItem("DisplayName").Value;
                    xmlAllAttrs = (string)APIProxy.get_AdvAttrData(APIListType.lsUsers, null, null);
                    xDocUserAllAttrs.LoadXml(xmlAllAttrs);
                    strPath = "UserAttrItem[@GUID = '" + BOServ.AttrGUID[i] + "']";
                    System.Xml.XmlNode nodeUAI = xDocUserAllAttrs.DocumentElement.SelectSingleNode(strPath);
                    // The name is changed in a freshly fetched copy of the list. The whole item,
                    // with its other attributes untouched, is then wrapped in a one-item list.
                    nodeUAI.Attributes.GetNamedItem("DisplayName").Value = BOServ.AttrName[i];
                    xDocUserAttrItem.LoadXml("<UserAttrList/>");
                    xDocUserAttrItem.DocumentElement.InnerXml = nodeUAI.OuterXml;
                }
            }
        }

        xDocUserAllAttrs = new System.Xml.XmlDocument();
        xDocUserAttr = new System.Xml.XmlDocument();
        xDocUserAttrItem = new System.Xml.XmlDocument();

        // Same three cases as the user loop, but for GroupAttrItem entries of the same list. Group
        // items carry only GUID, DisplayName, VisInList and Note.
        for (int i = 0; i < BOServ.GAttrGUID.Length; i++) //для каждого атрибута группы проверка, есть ли он, если нет - добавление
        {
            xmlAllAttrs = (string)APIProxy.get_AdvAttrData(APIListType.lsUsers, null, null);
            xDocUserAllAttrs.LoadXml(xmlAllAttrs);
            System.Xml.XmlElement xElemUserAllAttrs = xDocUserAllAttrs.DocumentElement;
            string strPath = "GroupAttrItem[@GUID = '" + BOServ.GAttrGUID[i] + "']"; //находим атрибут
            System.Xml.XmlNode node = xElemUserAllAttrs.SelectSingleNode(strPath);
            if (node == null)
            { //если нет
                strPath = "GroupAttrItem[@DisplayName = '" + BOServ.GAttrName[i] + "']"; //проверяем, есть ли атрибут с искомым именем
                System.Xml.XmlNode nodeDI = xElemUserAllAttrs.SelectSingleNode(strPath);
                if (nodeDI == null)
                {  //если нет атрибута с искомым именем
                    xDocUserAttr.LoadXml("<GroupAttrList/>");  //добавляем атрибут
                    System.Xml.XmlElement xElemUserAttrItem = xDocUserAttr.CreateElement("GroupAttrItem");
                    xElemUserAttrItem.SetAttribute("GUID", BOServ.GAttrGUID[i]);
                    xElemUserAttrItem.SetAttribute("DisplayName", BOServ.GAttrName[i]);
                    xElemUserAttrItem.SetAttribute("VisInList", "-1");
                    xElemUserAttrItem.SetAttribute("Note", BOServ.GAttrNote[i]);
                    xDocUserAttr.DocumentElement.AppendChild(xElemUserAttrItem);
                }
                else
                {  //если атрибут с искомым именем есть
                    //удаляем его
                    xDocUserAttr.LoadXml("<GroupAttrList/>");
                    System.Xml.XmlElement xElemUserAttrItem = xDocUserAttr.CreateElement("GroupAttrItem");
                    xElemUserAttrItem.SetAttribute("GUID", nodeDI.Attributes.GetNamedItem("GUID").Value);
                    xDocUserAttr.DocumentElement.AppendChild(xElemUserAttrItem);
                    //добавляем атрибут с нужным именем
                    xDocUserAttr.LoadXml("<GroupAttrList/>");
                    xElemUserAttrItem = xDocUserAttr.CreateElement("GroupAttrItem");
                    xElemUserAttrItem.SetAttribute("GUID", BOServ.GAttrGUID[i]);
                    xElemUserAttrItem.SetAttribute("DisplayName", BOServ.GAttrName[i]);
                    xElemUserAttrItem.SetAttribute("VisInList", "-1");
                    xElemUserAttrItem.SetAttribute("Note", BOServ.GAttrNote[i]);
                    xDocUserAttr.DocumentElement.AppendChild(xElemUserAttrItem);
                }
            }
            else
            {  //если атрибут с нужным GUID есть
                if (node.Attributes.GetNamedItem("DisplayName").Value != BOServ.GAttrName[i])
                {  //и его имя отличается от нужного
                    string colDI = node.Attributes.GetNamedItem("DisplayName").Value;
                    xmlAllAttrs = (string)APIProxy.get_AdvAttrData(APIListType.lsUsers, null, null);  //меняем имя
                    xDocUserAllAttrs.LoadXml(xmlAllAttrs);
                    strPath = "GroupAttrItem[@GUID = '" + BOServ.GAttrGUID[i] + "']";
                    System.Xml.XmlNode nodeUAI = xDocUserAllAttrs.DocumentElement.SelectSingleNode(strPath);
                    nodeUAI.Attributes.GetNamedItem("DisplayName").Value = BOServ.GAttrName[i];
                    xDocUserAttrItem.LoadXml("<GroupAttrList/>");
                    xDocUserAttrItem.DocumentElement.InnerXml = nodeUAI.OuterXml;
                }
            }
        }

    }

    //  генерация номеров контрактов
    //   вызывается из Initialize страницы Abonent.aspx
    public static int GenerateContract()
    {
        // Gives every abonent whose Contract is empty a new number, written as the attribute at
        // AttrGUID[7].
        ITrafInspAdmin APIProxy = TIIdentity.Current.TIService();
        System.Data.DataSet ds = new System.Data.DataSet();
        ds = AbonentsData.GetAbonFormData();//выбираем всех пользователей системы, см. раздел хранимых процедур

        //массив строк с нулевым значением атрибута "Договор"
        System.Data.DataRow[] dr = ds.Tables[0].Select("Contract = ''");

        // Each ContractNum candidate rereads the full abonent list. The cost therefore grows with
        // both the number of empty contracts and the size of the table.
        for (int i = 0; i < dr.Length; i++)
        {
            System.Xml.XmlDocument myXmlDoc = new System.Xml.XmlDocument();
            // The root GUID names the abonent; the child's GUID names the attribute being set.
            myXmlDoc.LoadXml("<AdvAttrList GUID='" + dr[i]["UserGUID"] + "' />");
            // здесь в массиве AttrGUID - константа 7 - номер ячейки,
            // в которой записан GUID атрибута "Договор"
            System.Xml.XmlElement myXmlElem = myXmlDoc.CreateElement("UserAttrItem");
            myXmlElem.SetAttribute("GUID", BOServ.AttrGUID[7]);

            // When ContractNum gives up after 3000 candidates, "0" is written as this abonent's
            // contract.
            myXmlElem.InnerText = ContractNum();
            myXmlDoc.DocumentElement.AppendChild(myXmlElem);
            //SetAdvAttr - запись значения атрибута в БД
            APIProxy.SetAdvAttr(dr[i]["UserGUID"].ToString(), false, true, myXmlDoc.InnerXml);
        }

        // This counts the abonents that had an empty contract, whether or not a unique number was
        // found for them.
        return dr.Length;//возвращает количество свободных номеров договоров
    }

    // функция генерации номера контракта
    public static string ContractNum()
    {
        string reply = "";

        // задавать в константе строку, которая определяет, какие символы выбираются,
        // было бы неосторожно, вот если бы можно было настраивать с помощью конфигурационных файлов...
        const string allowedRusChars = "0123456789АБВГДЕЖЗКЛМНОПРСТ";

        int loop = 0;
        for (; loop < 3000; loop++)
        {
            //выбираем длину генерируемого договора
            DateTime time = System.DateTime.Now;
            // The (int) cast keeps only the low 32 bits of Ticks, so Random objects created within
            // the same tick get the same seed.
            Random random = new Random((int)time.Ticks);
            // Next(3, 8) excludes the upper bound, so each pass adds 3 to 7 characters.
            int contrLen = random.Next(3, 8);

            // Adding loop * 100 gives each pass a different seed even when the clock has not
            // moved. For example, pass 2 uses Ticks + 200.
            random = new Random((int)System.DateTime.Now.Ticks + loop * 100);

            // Next(Length) returns 0 to Length - 1, so Substring always gets a valid index into
            // the 27-character set.
            for (int i = 1; i <= contrLen; i++)
                //выбираем в цикле необходимое количество букв для генерирования контракта
                reply += allowedRusChars.Substring(random.Next(allowedRusChars.Length), 1);

            // выхожу только при достижении уникальности генерированного номера,
            // количество итераций ограничено 3000
            if (UniContrNum(reply) == true)
            {
                // Setting loop to 3000 lets the loop's own increment make it 3001 and end the
                // loop. After the loop, loop equals 3000 only when all 3000 candidates were
                // already taken.
                loop = 3000;
            }
        }
        // Once exhausted, "0" is returned instead of the last candidate.
        if (loop == 3000) reply = "0";
        return reply;
    }

    //  проверка договора на уникальность
    private static bool UniContrNum(string ContrNum)
    {
        // Rereads all abonents on every call. Apostrophes are doubled so a number containing one
        // cannot break the filter expression.
        System.Data.DataSet ds = new System.Data.DataSet();
        ds = AbonentsData.GetAbonFormData();//выбираем из БД всех пользователей
        //массив строк с искомым номером договора
        System.Data.DataRow[] foundRows = ds.Tables[0].Select("Contract = '" + ContrNum.Replace("'", "''") + "'");
        //если совпадение с сущестовующими в БД найдено
        if (foundRows.Length > 0)
        {
            //возраащает false
            return false;
        }
        //иначе
        else
        {
            //возвращает true - договор с таким названием не найден
            return true;
        }
    }

    //  поиск случайных совпадений между номерами договоров
    //  вызывается из Initialize страницы Abonent.aspx

    public static System.Data.DataTable ChAllUnicNum()
    {
        // Returns one row per abonent whose contract value is also held by a different UserGUID,
        // so every member of a duplicate set appears. Empty contracts match each other as well, so
        // abonents without a contract are listed whenever two or more of them exist.
        System.Data.DataSet ds = new System.Data.DataSet();
        ds = AbonentsData.GetAbonFormData();
        System.Data.DataTable table = new System.Data.DataTable();
        System.Data.DataColumn column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "UserGUID";
        table.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "DisplayName";
        table.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "Contract";
        table.Columns.Add(column);

        // Runs one Select over the whole table per row, so the work is quadratic in the number of
        // abonents.
        foreach (System.Data.DataRow user in ds.Tables[0].Rows)
        {
            // Both values have apostrophes doubled so the expression stays valid. The UserGUID
            // condition keeps a row from matching itself.
            string iSelect = "Contract = '" + user["Contract"].ToString().Replace("'", "''") + "' AND UserGUID <> '" + user["UserGUID"].ToString().Replace("'", "''") + "'";
            System.Data.DataRow[] foundRows = ds.Tables[0].Select(iSelect);
            if (foundRows.Length > 0)
            {
                System.Data.DataRow newRow = table.NewRow();
                newRow["UserGUID"] = user["UserGUID"].ToString();
                newRow["DisplayName"] = user["DisplayName"].ToString();
                newRow["Contract"] = user["Contract"].ToString();
                table.Rows.Add(newRow);
            }
        }
        return table;
    }

    // регистрационная информация
    public static string GetRegNum()
    {
        // Always returns the BO_NotRegistered resource text; nothing is looked up.
        string userName = Resources.boportal.BO_NotRegistered;

        return userName;
    }


}
