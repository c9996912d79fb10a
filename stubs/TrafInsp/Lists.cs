// Stand-in for the Traffic Inspector server's COM API (written from the portal's callers), not the real product.
// The server's lists (users, tariffs, account and user groups, plug-ins, content groups, counters),
// their writes, cash, names and advanced attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Mono.Data.Sqlite;

namespace TrafInsp
{
    public partial class TrafInspAdminClass
    {
        // Attribute specs: "Name=column:kind", kind s text, n number, b boolean (-1/0), d time,
        // a IP address (0.0.0.0 when none), m MAC address (000000000000 when none)
        private static readonly string[] userAttrs =
        {
            "GUID=GUID:s", "DisplayName=DisplayName:s", "LogonName=LogonName:s", "Note=Note:s", "AdminNote=AdminNote:s",
            "Group=OwnerGroup:s", "GroupDisplayName=GroupDisplayName:s", "Tariff=Tariff:s",
            "TariffDisplayName=TariffDisplayName:s", "Currency=CurrencyOut:s", "Cash=Cash:n", "Balance=Balance:n",
            "MoneyTraffic=MoneyTraffic:n", "MoneyTime=MoneyTime:n", "BillTime=BillTime:n", "BillMode=BillMode:n",
            "BillState=BillState:n", "BlockReason=BlockReason:n", "ServiceMask=ServiceMask:n",
            "InBandwidth=InBandwidth:n", "OutBandwidth=OutBandwidth:n", "CreateDate=CreateDate:d", "Date2=Date2:d",
            "UserIPAddr=UserIPAddr:s", "UserIPAddr2=UserIPAddr2:s", "UserMAC=UserMAC:s", "UserEMail=UserEMail:s",
            "StartSession=StartSession:d", "StartActiveSession=StartActiveSession:d", "StartActiveSess=StartActiveSession:d",
            // the client's own settings, as the add/edit client page names them
            "IPAddr=UserIPAddr:a", "IPAddr2=UserIPAddr2:a", "MAC=UserMAC:m", "Email=UserEMail:s", "Password=Password:s",
            "Date1=Date1:d", "BillDefault=BillDefault:b", "BillType=BillType:n", "Price=Price:n", "TrafExclude=TrafExclude:n",
            "PriceTime=PriceTime:n", "TimeDaily=TimeDaily:b", "StaticARP=StaticARP:b", "IsDialIn=IsDialIn:b",
            "NetStatDef=NetStatDef:b", "NetStatInt=NetStatInt:n", "NetStatTop=NetStatTop:n", "VLANDef=VLANDef:b",
            "VLAN=VLAN:n", "VLANAlterIP=VLANAlterIP:a", "VLANAlterMAC=VLANAlterMAC:m", "AgentXSLPage=AgentXSLPage:s",
            "LogStateInt=LogStateInt:n", "LogProxy=LogProxy:b", "CheckAgentTimeStamp=CheckAgentTimeStamp:b",
            "ProxyAutoConfigDef=ProxyAutoConfigDef:b", "ProxyAutoConfig=ProxyAutoConfig:b", "TxTraffCorr=TxCorr:n",
            "ProxyCacheCost=ProxyCacheCost:n", "MailCost=MailCost:n", "Cash0=Cash0:n", "Credit=Credit:n",
            "LockStop=LockStop:b", "AccessTime=AccessTime:s", "ServiceMaskDef=ServiceMaskDef:b", "BandwidthDef=BandwidthDef:b"
        };

        private static readonly string[] tariffAttrs =
        {
            "GUID=GUID:s", "DisplayName=DisplayName:s", "BillType=BillType:n", "Price=Price:n", "PriceTime=PriceTime:n",
            "TimeDaily=TimeDaily:b", "TrafExclude=TrafExclude:n", "ProxyCacheCorr=ProxyCacheCorr:n",
            "TxTraffCorr=TxCorr:n", "TxCorr=TxCorr:n", "MailCorr=MailCorr:n", "DefaultCash=DefaultCash:n",
            "Credit=Credit:n", "DayLimit=DayLimit:n", "WeekLimit=WeekLimit:n", "MonthLimit=MonthLimit:n",
            "LimitIsTraff=LimitIsTraff:b", "Currency=Currency:s"
        };

        private static readonly string[] accGroupAttrs =
        {
            "GUID=GUID:s", "DisplayName=DisplayName:s", "Note=Note:s", "Tariff=Tariff:s",
            "TariffDisplayName=TariffDisplayName:s", "UseAddTariff=UseAddTariff:b", "UnlimMode=UnlimMode:b",
            "BlockUserIfNoWork=BlockUserIfNoWork:b", "BillMode=BillMode:n", "UserCount=UserCount:n",
            "BlockReason=BlockReason:n", "BillState=BillState:n", "StartSession=StartSession:d",
            "StartActiveSess=StartActiveSess:d", "Cash=Cash:n", "MoneyTraffic=MoneyTraffic:n", "BillTime=BillTime:n",
            "MoneyTime=MoneyTime:n", "Balance=Balance:n", "Currency=CurrencyOut:s", "ServiceMask=ServiceMask:n"
        };

        private static readonly string[] userGroupAttrs =
        {
            "GUID=GUID:s", "DisplayName=DisplayName:s", "Note=Note:s", "Tariff=Tariff:s", "TariffDisplayName=TariffDisplayName:s",
            "BillDefault=BillDefault:b", "BillType=BillType:n", "Price=Price:n", "TrafExclude=TrafExclude:n",
            "PriceTime=PriceTime:n", "TimeDaily=TimeDaily:b", "Currency=Currency:s"
        };

        private static readonly string[] statTariffAttrs =
        {
            "GUID=Tariff:s", "DisplayName=TariffDisplayName:s", "RxBytes=RxBytes:n", "TxBytes=TxBytes:n",
            "RxPackets=RxPackets:n", "TxPackets=TxPackets:n", "RxProxyBytes=RxProxyBytes:n",
            "RxCacheBytes=RxCacheBytes:n", "RxMailBytes=RxMailBytes:n", "TxMailBytes=TxMailBytes:n",
            "MailMessages=MailMessages:n", "BillTraffic0=BillTraffic0:n", "BillTraffic=BillTraffic:n",
            "MoneyTraffic=MoneyTraffic:n", "DayTraffic=DayTraffic:n", "WeekTraffic=WeekTraffic:n",
            "MonthTraffic=MonthTraffic:n", "BlockReason=BlockReason:n"
        };

        // Attribute names of list writes that name another column
        private static readonly Dictionary<string, string> columnOfAttr = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Group", "OwnerGroup" }, { "StartActiveSess", "StartActiveSession" }, { "TxTraffCorr", "TxCorr" },
            { "IPAddr", "UserIPAddr" }, { "IPAddr2", "UserIPAddr2" }, { "MAC", "UserMAC" }, { "Email", "UserEMail" }
        };

        #region Reading lists

        /// <summary>
        /// A list as XML, items direct children of the root. id: null all; a GUID one item (echoed as
        /// passed); for users "" the users of no group, and a user or account group GUID its members. attr: a non-empty
        /// name answers &lt;Rows&gt;&lt;Row name="value"/&gt;... for the selected items instead.
        /// </summary>
        public object APIGetListXML(APIListType listType, object id, object attr, ConfigAttrLevelType level)
        {
            string idText = id == null ? null : Convert.ToString(id, CultureInfo.InvariantCulture);
            string xml = Use(c => ListXml(c, listType, idText));
            string attrName = attr == null ? null : Convert.ToString(attr, CultureInfo.InvariantCulture);
            return String.IsNullOrEmpty(attrName) ? xml : ProjectRows(xml, attrName);
        }

        /// <summary>
        /// As APIGetListXML; for tariffs with an account GUID, the tariffs that account has used or has
        /// </summary>
        public object GetList(APIListType listType, string id, object attr, ConfigAttrLevelType level)
        {
            if (listType != APIListType.Tariffs || String.IsNullOrEmpty(id))
            {
                return APIGetListXML(listType, id, attr, level);
            }
            return Use(delegate (SqliteConnection connection)
            {
                List<DbRow> rows = Db.Query(connection,
                    "SELECT * FROM TariffDesc WHERE GUID IN (SELECT Tariff FROM TariffData WHERE [User] = @p0 " +
                    "UNION SELECT Tariff FROM Users WHERE GUID = @p0 UNION SELECT Tariff FROM AccGroups WHERE GUID = @p0) ORDER BY rowid", id);
                return (object)Document("TariffList", delegate (XmlWriter writer)
                {
                    foreach (DbRow row in rows)
                    {
                        Item(writer, "TariffDesc", row, tariffAttrs, null);
                        writer.WriteEndElement();
                    }
                });
            });
        }

        private string ListXml(SqliteConnection connection, APIListType listType, string id)
        {
            switch ((int)listType)
            {
                case 0:
                    return UserListXml(connection, id);
                case 1:
                    List<DbRow> tariffs = String.IsNullOrEmpty(id)
                        ? Db.Query(connection, "SELECT * FROM TariffDesc ORDER BY rowid")
                        : Db.Query(connection, "SELECT * FROM TariffDesc WHERE GUID = @p0", id);
                    return Document("TariffList", delegate (XmlWriter writer)
                    {
                        foreach (DbRow row in tariffs)
                        {
                            Item(writer, "TariffDesc", row, tariffAttrs, id);
                            writer.WriteEndElement();
                        }
                    });
                case 2:
                    return AccGroupListXml(connection, id);
                case 3:
                    return UserGroupListXml(connection, id);
                case 4:
                    return AdminGroupsXml(connection, id);
                case 5:
                    List<DbRow> plugins = Db.Query(connection, "SELECT * FROM Plugins ORDER BY rowid");
                    return Document("PlugInList", delegate (XmlWriter writer)
                    {
                        foreach (DbRow row in plugins)
                        {
                            writer.WriteStartElement("PlugIn");
                            Db.Attr(writer, "GUID", row.Text("GUID"));
                            Db.Attr(writer, "DisplayName", row.Text("DisplayName"));
                            Db.Attr(writer, "Loaded", Bool(row["Loaded"]));
                            WriteFragment(writer, row.Text("PortalMenu"));
                            writer.WriteEndElement();
                        }
                    });
                case 6:
                case 7:
                    List<DbRow> counters = Db.Query(connection, "SELECT * FROM ExtCounterDesc WHERE List = @p0 ORDER BY rowid", (int)listType);
                    return Document("ExtCounterList", delegate (XmlWriter writer)
                    {
                        foreach (DbRow row in counters)
                        {
                            writer.WriteStartElement("ExtCounterItem");
                            Db.Attr(writer, "GUID", row.Text("GUID"));
                            Db.Attr(writer, "DisplayName", row.Text("DisplayName"));
                            Db.Attr(writer, "List", row.Text("List"));
                            writer.WriteEndElement();
                        }
                    });
                case 8:
                    List<DbRow> groups = Db.Query(connection, "SELECT Tag, DisplayName FROM ContentGroups ORDER BY Tag");
                    return Document("CGroupList", delegate (XmlWriter writer)
                    {
                        foreach (DbRow row in groups)
                        {
                            writer.WriteStartElement("CGroupItem");
                            Db.Attr(writer, "DisplayName", row.Text("DisplayName"));
                            Db.Attr(writer, "Tag", row.Text("Tag"));
                            writer.WriteEndElement();
                        }
                    });
                default:
                    throw new ArgumentException("The server has no list " + (int)listType);
            }
        }

        private string UserListXml(SqliteConnection connection, string id)
        {
            string sql = "SELECT u.*, g.DisplayName AS GroupDisplayName, t.DisplayName AS TariffDisplayName, " +
                "coalesce(nullif(u.Currency, ''), t.Currency, '') AS CurrencyOut FROM Users u " +
                "LEFT JOIN UserGroups g ON g.GUID = u.OwnerGroup LEFT JOIN TariffDesc t ON t.GUID = u.Tariff ";
            List<DbRow> users;
            if (id == null)
            {
                users = Db.Query(connection, sql + "ORDER BY u.rowid");
            }
            else if (id.Length == 0 || String.Equals(id, Db.NullGuid, StringComparison.OrdinalIgnoreCase))
            {
                users = Db.Query(connection, sql + "WHERE coalesce(u.OwnerGroup, '') IN ('', @p0) ORDER BY u.rowid", Db.NullGuid);
            }
            else
            {
                users = Db.Query(connection, sql + "WHERE u.GUID = @p0", id);
                if (users.Count == 0)
                {
                    users = Db.Query(connection, sql + "WHERE u.OwnerGroup = @p0 OR u.GUID IN " +
                        "(SELECT Member FROM AccGroupMembers WHERE AccGroup = @p0) OR u.OwnerGroup IN " +
                        "(SELECT Member FROM AccGroupMembers WHERE AccGroup = @p0 AND Member <> '') ORDER BY u.rowid", id);
                }
            }
            ILookup<string, DbRow> memberships = Db.Query(connection,
                "SELECT m.Member, a.GUID, a.DisplayName FROM AccGroupMembers m JOIN AccGroups a ON a.GUID = m.AccGroup ORDER BY a.rowid")
                .ToLookup(r => r.Text("Member").ToUpperInvariant());
            ILookup<string, DbRow> stats = StatTariffs(connection);
            return Document("UserList", delegate (XmlWriter writer)
            {
                foreach (DbRow user in users)
                {
                    Item(writer, "UserItem", user, userAttrs, id);
                    string guid = user.Text("GUID").ToUpperInvariant();
                    string group = user.Text("OwnerGroup").ToUpperInvariant();
                    HashSet<string> written = new HashSet<string>();
                    foreach (DbRow accGroup in memberships[guid].Concat(group.Length > 0 ? memberships[group] : Enumerable.Empty<DbRow>()))
                    {
                        if (written.Add(accGroup.Text("GUID").ToUpperInvariant()))
                        {
                            writer.WriteStartElement("AccGroup");
                            Db.Attr(writer, "GUID", accGroup.Text("GUID"));
                            Db.Attr(writer, "DisplayName", accGroup.Text("DisplayName"));
                            writer.WriteEndElement();
                        }
                    }
                    WriteStatTariffs(writer, stats[guid]);
                    writer.WriteEndElement();
                }
            });
        }

        private string AccGroupListXml(SqliteConnection connection, string id)
        {
            string sql = "SELECT a.*, t.DisplayName AS TariffDisplayName, coalesce(nullif(a.Currency, ''), t.Currency, '') AS CurrencyOut, " +
                "(SELECT count(*) FROM Users u WHERE u.GUID IN (SELECT Member FROM AccGroupMembers m WHERE m.AccGroup = a.GUID) " +
                "OR u.OwnerGroup IN (SELECT Member FROM AccGroupMembers m WHERE m.AccGroup = a.GUID AND m.Member <> '')) AS UserCount " +
                "FROM AccGroups a LEFT JOIN TariffDesc t ON t.GUID = a.Tariff ";
            List<DbRow> accGroups = String.IsNullOrEmpty(id)
                ? Db.Query(connection, sql + "ORDER BY a.rowid")
                : Db.Query(connection, sql + "WHERE a.GUID = @p0", id);
            ILookup<string, DbRow> members = Db.Query(connection,
                "SELECT m.AccGroup, m.Member, coalesce(u.DisplayName, g.DisplayName, '') AS DisplayName, " +
                "CASE WHEN g.GUID IS NULL THEN 0 ELSE 1 END AS IsGroup FROM AccGroupMembers m " +
                "LEFT JOIN Users u ON u.GUID = m.Member LEFT JOIN UserGroups g ON g.GUID = m.Member ORDER BY m.rowid")
                .ToLookup(r => r.Text("AccGroup").ToUpperInvariant());
            ILookup<string, DbRow> stats = StatTariffs(connection);
            return Document("AccGroupList", delegate (XmlWriter writer)
            {
                foreach (DbRow accGroup in accGroups)
                {
                    Item(writer, "AccGroup", accGroup, accGroupAttrs, id);
                    string guid = accGroup.Text("GUID").ToUpperInvariant();
                    foreach (string kind in new string[] { "Groups", "Users" })
                    {
                        writer.WriteStartElement(kind);
                        foreach (DbRow member in members[guid].Where(m => (m.Number("IsGroup") != 0) == (kind == "Groups")))
                        {
                            writer.WriteStartElement("AccGroupMember");
                            Db.Attr(writer, "GUID", member.Text("Member"));
                            Db.Attr(writer, "DisplayName", member.Text("DisplayName"));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    WriteStatTariffs(writer, stats[guid]);
                    writer.WriteEndElement();
                }
            });
        }

        private string UserGroupListXml(SqliteConnection connection, string id)
        {
            string sql = "SELECT g.*, t.DisplayName AS TariffDisplayName FROM UserGroups g LEFT JOIN TariffDesc t ON t.GUID = g.Tariff ";
            List<DbRow> groups = String.IsNullOrEmpty(id)
                ? Db.Query(connection, sql + "ORDER BY g.rowid")
                : Db.Query(connection, sql + "WHERE g.GUID = @p0", id);
            ILookup<string, DbRow> values = Db.Query(connection,
                "SELECT v.ObjGUID, v.AttrGUID, v.Value FROM AdvAttrValues v JOIN UserGroups g ON g.GUID = v.ObjGUID ORDER BY v.rowid")
                .ToLookup(r => r.Text("ObjGUID").ToUpperInvariant());
            return Document("UserGroupList", delegate (XmlWriter writer)
            {
                foreach (DbRow group in groups)
                {
                    Item(writer, "UserGroupItem", group, userGroupAttrs, id);
                    foreach (DbRow value in values[group.Text("GUID").ToUpperInvariant()])
                    {
                        writer.WriteStartElement("GroupAttrItem");
                        Db.Attr(writer, "GUID", value.Text("AttrGUID"));
                        writer.WriteString(Db.XmlSafe(value.Text("Value")));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            });
        }

        /// <summary>
        /// The user groups an administrator group manages: its AdminGroups rows, and the group itself
        /// when it is a user group; all user groups for no administrator group
        /// </summary>
        private string AdminGroupsXml(SqliteConnection connection, string id)
        {
            List<string> guids = new List<string>();
            if (String.IsNullOrEmpty(id))
            {
                guids.AddRange(Db.Query(connection, "SELECT GUID FROM UserGroups ORDER BY rowid").Select(r => r.Text("GUID")));
            }
            else
            {
                object own = Db.Scalar(connection, "SELECT GUID FROM UserGroups WHERE GUID = @p0", id);
                if (own != null)
                {
                    guids.Add(id);
                }
                foreach (DbRow row in Db.Query(connection, "SELECT GroupGUID FROM AdminGroups WHERE AdminGroup = @p0 ORDER BY rowid", id))
                {
                    if (!guids.Contains(row.Text("GroupGUID"), StringComparer.OrdinalIgnoreCase))
                    {
                        guids.Add(row.Text("GroupGUID"));
                    }
                }
            }
            return Document("Groups", delegate (XmlWriter writer)
            {
                foreach (string guid in guids)
                {
                    writer.WriteElementString("Group", guid);
                }
            });
        }

        private static ILookup<string, DbRow> StatTariffs(SqliteConnection connection)
        {
            return Db.Query(connection, "SELECT d.*, t.DisplayName AS TariffDisplayName FROM TariffData d " +
                "LEFT JOIN TariffDesc t ON t.GUID = d.Tariff ORDER BY d.rowid").ToLookup(r => r.Text("User").ToUpperInvariant());
        }

        private static void WriteStatTariffs(XmlWriter writer, IEnumerable<DbRow> stats)
        {
            foreach (DbRow stat in stats)
            {
                Item(writer, "StatTariff", stat, statTariffAttrs, null);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Starts an item element with its attributes; the GUID is echoed as the caller passed it
        /// </summary>
        private static void Item(XmlWriter writer, string element, DbRow row, string[] spec, string id)
        {
            writer.WriteStartElement(element);
            foreach (string entry in spec)
            {
                int eq = entry.IndexOf('=');
                int colon = entry.LastIndexOf(':');
                string name = entry.Substring(0, eq);
                string column = entry.Substring(eq + 1, colon - eq - 1);
                object value;
                row.TryGetValue(column, out value);
                string text;
                switch (entry[colon + 1])
                {
                    case 'n':
                        text = Number(value);
                        break;
                    case 'b':
                        text = Bool(value);
                        break;
                    case 'd':
                        DateTime? time = Db.ToTime(value);
                        if (time == null || time.Value.Year <= 1899)
                            continue;   // a time that is not set: the readers take a missing attribute so
                        text = DateText(value);
                        break;
                    case 'a':
                        text = Db.ToText(value).Length == 0 ? "0.0.0.0" : Db.ToText(value);
                        break;
                    case 'm':
                        text = Db.ToText(value).Length == 0 ? "000000000000" : Db.ToText(value);
                        break;
                    default:
                        text = Db.ToText(value);
                        break;
                }
                if (name == "GUID" && id != null && String.Equals(text, id, StringComparison.OrdinalIgnoreCase))
                {
                    text = id;
                }
                Db.Attr(writer, name, text);
            }
        }

        private static string Document(string root, Action<XmlWriter> body)
        {
            StringBuilder output = new StringBuilder();
            using (XmlWriter writer = Db.CreateWriter(output))
            {
                writer.WriteStartElement(root);
                body(writer);
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        /// <summary>
        /// Writes an XML fragment kept in the database (a plug-in's portal menus); a broken one is left out
        /// </summary>
        private static void WriteFragment(XmlWriter writer, string fragment)
        {
            if (String.IsNullOrWhiteSpace(fragment))
            {
                return;
            }
            try
            {
                XmlDocument check = new XmlDocument();
                check.LoadXml("<Fragment>" + fragment + "</Fragment>");
                writer.WriteRaw(check.DocumentElement.InnerXml);
            }
            catch (XmlException)
            {
            }
        }

        /// <summary>
        /// &lt;Rows&gt;&lt;Row attr="value"/&gt;...: one attribute of every item of a list
        /// </summary>
        private static string ProjectRows(string xml, string attr)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            string name = XmlConvert.EncodeLocalName(attr);
            return Document("Rows", delegate (XmlWriter writer)
            {
                foreach (XmlNode item in document.DocumentElement.ChildNodes)
                {
                    XmlElement element = item as XmlElement;
                    if (element != null)
                    {
                        writer.WriteStartElement("Row");
                        Db.Attr(writer, name, element.GetAttribute(attr));
                        writer.WriteEndElement();
                    }
                }
            });
        }

        #endregion

        #region Names and advanced attributes

        private static string TableOf(APIListType listType)
        {
            switch ((int)listType)
            {
                case 0:
                    return "Users";
                case 1:
                    return "TariffDesc";
                case 2:
                    return "AccGroups";
                case 3:
                    return "UserGroups";
                case 5:
                    return "Plugins";
                case 6:
                case 7:
                    return "ExtCounterDesc";
                default:
                    throw new ArgumentException("The server has no list " + (int)listType + " of named items");
            }
        }

        public string ItemNameByGUID(APIListType listType, string guid)
        {
            object name = Use(c => Db.Scalar(c, "SELECT coalesce(DisplayName, '') FROM " + TableOf(listType) + " WHERE GUID = @p0", guid ?? ""));
            if (name == null)
            {
                throw new Exception(Db.NotFound);
            }
            return Db.ToText(name);
        }

        /// <summary>
        /// Without a GUID: the attribute definitions (UserAttrItem and GroupAttrItem under AdvAttrList).
        /// With one: the object with its values, e.g. &lt;UserList&gt;&lt;UserItem GUID DisplayName&gt;&lt;UserAttrItem GUID&gt;value...
        /// limited to the comma-separated attribute GUIDs when given. Throws "Объект не найден".
        /// </summary>
        public object get_AdvAttrData(APIListType listType, string guid, string attrGuids)
        {
            return Use(delegate (SqliteConnection connection)
            {
                if (String.IsNullOrEmpty(guid))
                {
                    List<DbRow> definitions = Db.Query(connection, "SELECT * FROM AdvAttrDefs ORDER BY rowid");
                    return (object)Document("AdvAttrList", delegate (XmlWriter writer)
                    {
                        foreach (DbRow row in definitions)
                        {
                            bool group = String.Equals(row.Text("Kind"), "Group", StringComparison.OrdinalIgnoreCase);
                            writer.WriteStartElement(group ? "GroupAttrItem" : "UserAttrItem");
                            Db.Attr(writer, "GUID", row.Text("GUID"));
                            Db.Attr(writer, "DisplayName", row.Text("DisplayName"));
                            Db.Attr(writer, "VisInList", Bool(row["VisInList"]));
                            Db.Attr(writer, "Note", row.Text("Note"));
                            Db.Attr(writer, "ChangeLogging", Bool(row["ChangeLogging"]));
                            Db.Attr(writer, "VisInMonitor", Bool(row["VisInMonitor"]));
                            writer.WriteEndElement();
                        }
                    });
                }
                return (object)AdvAttrXml(connection, TableOf(listType), guid, attrGuids);
            });
        }

        /// <summary>
        /// The advanced attribute values of any object (user, user group or account group)
        /// </summary>
        public string GetAdvAttr(string objGuid, bool flag1, bool flag2)
        {
            return Use(c => AdvAttrXml(c, FindObjectTable(c, objGuid), objGuid, null));
        }

        /// <summary>
        /// Stores values: &lt;AdvAttrList GUID='object'&gt;&lt;UserAttrItem GUID="attribute"&gt;value&lt;/UserAttrItem&gt;...
        /// (GroupAttrItem and AdvAttr items too)
        /// </summary>
        public void SetAdvAttr(string objGuid, bool flag1, bool flag2, string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            string guid = String.IsNullOrEmpty(objGuid) ? document.DocumentElement.GetAttribute("GUID") : objGuid;
            Use(delegate (SqliteConnection connection)
            {
                FindObjectTable(connection, guid);
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (XmlNode node in document.DocumentElement.ChildNodes)
                    {
                        XmlElement item = node as XmlElement;
                        if (item != null && item.GetAttribute("GUID").Length > 0)
                        {
                            Db.Execute(connection, "INSERT OR REPLACE INTO AdvAttrValues (ObjGUID, AttrGUID, Value) VALUES (@p0, @p1, @p2)",
                                guid, item.GetAttribute("GUID"), item.InnerText);
                        }
                    }
                    transaction.Commit();
                }
            });
        }

        private static string FindObjectTable(SqliteConnection connection, string guid)
        {
            foreach (string table in new string[] { "Users", "UserGroups", "AccGroups" })
            {
                if (Db.Scalar(connection, "SELECT GUID FROM " + table + " WHERE GUID = @p0", guid ?? "") != null)
                {
                    return table;
                }
            }
            throw new Exception(Db.NotFound);
        }

        private static string AdvAttrXml(SqliteConnection connection, string table, string guid, string attrGuids)
        {
            DbRow item = Db.QueryRow(connection, "SELECT GUID, DisplayName FROM " + table + " WHERE GUID = @p0", guid ?? "");
            if (item == null)
            {
                throw new Exception(Db.NotFound);
            }
            string[] wanted = String.IsNullOrEmpty(attrGuids)
                ? null
                : attrGuids.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            List<DbRow> values = Db.Query(connection, "SELECT AttrGUID, Value FROM AdvAttrValues WHERE ObjGUID = @p0 ORDER BY rowid", guid);
            string root = table == "Users" ? "UserList" : table == "UserGroups" ? "UserGroupList" : "AccGroupList";
            string element = table == "Users" ? "UserItem" : table == "UserGroups" ? "UserGroupItem" : "AccGroup";
            string valueElement = table == "Users" ? "UserAttrItem" : table == "UserGroups" ? "GroupAttrItem" : "AdvAttr";
            return Document(root, delegate (XmlWriter writer)
            {
                writer.WriteStartElement(element);
                Db.Attr(writer, "GUID", guid);
                Db.Attr(writer, "DisplayName", item.Text("DisplayName"));
                foreach (DbRow value in values)
                {
                    string attrGuid = value.Text("AttrGUID");
                    if (wanted != null)
                    {
                        attrGuid = wanted.FirstOrDefault(w => String.Equals(w, attrGuid, StringComparison.OrdinalIgnoreCase));
                        if (attrGuid == null)
                        {
                            continue;
                        }
                    }
                    writer.WriteStartElement(valueElement);
                    Db.Attr(writer, "GUID", attrGuid);
                    writer.WriteString(Db.XmlSafe(value.Text("Value")));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            });
        }

        #endregion

        #region Writing lists and cash

        /// <summary>
        /// Adds the items of a list XML (users, tariffs, account groups, user groups): attributes go to
        /// the columns of the same name (Group to OwnerGroup); a missing GUID is made
        /// </summary>
        public void APIInsertListXML(APIListType listType, object parent, string xml)
        {
            string table = TableOf(listType);
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            Use(delegate (SqliteConnection connection)
            {
                Dictionary<string, string> columns = Columns(connection, table);
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (XmlElement item in document.DocumentElement.ChildNodes.OfType<XmlElement>())
                    {
                        Dictionary<string, object> values = ItemValues(item, columns);
                        if (!values.ContainsKey("GUID") || Db.ToText(values["GUID"]).Length == 0)
                        {
                            values["GUID"] = Db.NewGuid();
                        }
                        if (table == "Users" || table == "AccGroups")
                        {
                            if (!values.ContainsKey("Balance") && values.ContainsKey("Cash"))
                            {
                                values["Balance"] = values["Cash"];
                            }
                        }
                        if (table == "Users" && !values.ContainsKey("CreateDate"))
                        {
                            values["CreateDate"] = Db.Now();
                        }
                        string[] names = values.Keys.ToArray();
                        Db.Execute(connection, "INSERT INTO " + table + " (" + String.Join(", ", names.Select(n => "[" + n + "]")) +
                            ") VALUES (" + String.Join(", ", names.Select((n, i) => "@p" + i)) + ")",
                            names.Select(n => values[n]).ToArray());
                    }
                    transaction.Commit();
                }
            });
        }

        /// <summary>
        /// Changes the items of a list XML by GUID. AddCash adds to Cash and Balance and logs the
        /// operation with AdminNote; _UpdateState_ is accepted and ignored.
        /// </summary>
        public void APIUpdateListXML(APIListType listType, string xml)
        {
            string table = TableOf(listType);
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            Use(delegate (SqliteConnection connection)
            {
                Dictionary<string, string> columns = Columns(connection, table);
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (XmlElement item in document.DocumentElement.ChildNodes.OfType<XmlElement>())
                    {
                        string guid = item.GetAttribute("GUID");
                        if (Db.Scalar(connection, "SELECT GUID FROM " + table + " WHERE GUID = @p0", guid) == null)
                        {
                            throw new Exception(Db.NotFound);
                        }
                        bool addCash = item.HasAttribute("AddCash");
                        Dictionary<string, object> values = ItemValues(item, columns);
                        values.Remove("GUID");
                        if (addCash)
                        {
                            values.Remove("AdminNote");
                        }
                        if (values.Count > 0)
                        {
                            string[] names = values.Keys.ToArray();
                            List<object> args = names.Select(n => values[n]).ToList();
                            args.Add(guid);
                            Db.Execute(connection, "UPDATE " + table + " SET " + String.Join(", ", names.Select((n, i) => "[" + n + "] = @p" + i)) +
                                " WHERE GUID = @p" + names.Length, args.ToArray());
                        }
                        if (addCash)
                        {
                            AddCash(connection, table, guid, Db.ToDouble(item.GetAttribute("AddCash")), item.GetAttribute("AdminNote"));
                        }
                    }
                    transaction.Commit();
                }
            });
        }

        /// <summary>
        /// Adds cash to a user or an account group; a note starting with '!' is meant for the user
        /// </summary>
        public void UserAddCash(APIListType listType, object guid, object amount, object note)
        {
            string table = TableOf(listType);
            if (table != "Users" && table != "AccGroups")
            {
                throw new ArgumentException("Cash is added to users and account groups only");
            }
            double sum = Db.ToDouble(amount);
            Use(delegate (SqliteConnection connection)
            {
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    AddCash(connection, table, Convert.ToString(guid, CultureInfo.InvariantCulture), sum,
                        note == null ? "" : Convert.ToString(note, CultureInfo.InvariantCulture));
                    transaction.Commit();
                }
            });
        }

        /// <summary>
        /// Cash and Balance grow by the sum; UserLog and UserBillLog get the operation (bcAddCash)
        /// </summary>
        private void AddCash(SqliteConnection connection, string table, string guid, double sum, string note)
        {
            int changed = Db.Execute(connection, "UPDATE " + table + " SET Cash = coalesce(Cash, 0) + @p1, Balance = coalesce(Balance, 0) + @p1 WHERE GUID = @p0",
                guid ?? "", sum);
            if (changed == 0)
            {
                throw new Exception(Db.NotFound);
            }
            DbRow account = Db.QueryRow(connection, "SELECT * FROM " + table + " WHERE GUID = @p0", guid);
            string logRef = Db.NewGuid();
            Db.Execute(connection, "INSERT INTO UserLog (LogRef, BillState, AddCash, AdminName, AdminNote) VALUES (@p0, @p1, @p2, @p3, @p4)",
                logRef, account["BillState"], sum, Caller(connection), note ?? "");
            Db.Execute(connection, "INSERT INTO UserBillLog (GUID, Time, StartSession, LogRef, ChangeFlag, BlockReason, Active, Balance, Cash, " +
                "MoneyTraffic, MoneyTime, BillTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0, @p6, @p7, @p8, @p9, @p10)",
                account["GUID"], Db.Now(), account["StartSession"], logRef, (int)TPBillingEvents.bcAddCash, account["BlockReason"],
                account["Balance"], account["Cash"], account["MoneyTraffic"], account["MoneyTime"], account["BillTime"]);
        }

        private static Dictionary<string, string> Columns(SqliteConnection connection, string table)
        {
            Dictionary<string, string> columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (DbRow row in Db.Query(connection, "PRAGMA table_info(" + table + ")"))
            {
                columns[row.Text("name")] = row.Text("type").ToUpperInvariant();
            }
            return columns;
        }

        /// <summary>
        /// Column values of an item's attributes; numbers written with ',' or '.' are read as numbers
        /// </summary>
        private static Dictionary<string, object> ItemValues(XmlElement item, Dictionary<string, string> columns)
        {
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlAttribute attribute in item.Attributes)
            {
                string column;
                if (!columnOfAttr.TryGetValue(attribute.Name, out column))
                {
                    column = attribute.Name;
                }
                string type;
                if (!columns.TryGetValue(column, out type))
                {
                    continue;
                }
                object value = AddressValue(column, attribute.Value);
                if ((type == "FLOAT" || type == "INTEGER") && attribute.Value.Trim().Length > 0)
                {
                    try
                    {
                        double number = Db.ToDouble(attribute.Value);
                        value = type == "INTEGER" && number == Math.Floor(number) ? (object)(long)number : number;
                    }
                    catch (FormatException)
                    {
                    }
                }
                values[column] = value;
            }
            return values;
        }

        /// <summary>
        /// Addresses as the server keeps them: "no group" ({00000000-...}) as '', IPs without leading zeros
        /// ("192.168.001.010" is 192.168.1.10), MACs as 12 hex digits without separators
        /// </summary>
        private static string AddressValue(string column, string value)
        {
            if (String.Equals(column, "OwnerGroup", StringComparison.OrdinalIgnoreCase))
            {
                return String.Equals(value, Db.NullGuid, StringComparison.OrdinalIgnoreCase) ? "" : value;
            }
            if (column.EndsWith("IPAddr", StringComparison.OrdinalIgnoreCase) || column.EndsWith("IPAddr2", StringComparison.OrdinalIgnoreCase)
                || String.Equals(column, "VLANAlterIP", StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = value.Trim().Split('.');
                int number;
                return parts.Length == 4 && parts.All(p => Int32.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                    ? String.Join(".", parts.Select(p => Int32.Parse(p, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)))
                    : value;
            }
            if (String.Equals(column, "UserMAC", StringComparison.OrdinalIgnoreCase) || String.Equals(column, "VLANAlterMAC", StringComparison.OrdinalIgnoreCase))
            {
                return new string(value.Where(c => c != '-' && c != ':' && c != '.' && c != ' ').ToArray()).ToUpperInvariant();
            }
            return value;
        }

        #endregion
    }
}
