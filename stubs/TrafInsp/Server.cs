// Stand-in for the Traffic Inspector server's COM API (written from the portal's callers), not the real product.
// The server object: queries, configuration, connections, messages, network helpers and plug-ins.
// Lists and list writes are in Lists.cs. Everything is read from and written to the SQLite file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Mono.Data.Sqlite;

namespace TrafInsp
{
    /// <summary>
    /// The Traffic Inspector server. Construct one per request; each call opens the database file.
    /// </summary>
    public partial class TrafInspAdminClass : ITrafInspAdmin
    {
        public const string AntiSpamPluginGuid = "{B66DC77F-282C-41C5-A49C-9626364155C9}";

        public TrafInspAdminClass()
        {
        }

        /// <summary>
        /// Who calls (an administrator's login): recorded as the sender of pop-up messages and as
        /// the administrator of cash operations. The server's name is used when unset.
        /// </summary>
        public string CallerName { get; set; }

        private T Use<T>(Func<SqliteConnection, T> action)
        {
            using (SqliteConnection connection = Db.Open())
            {
                return action(connection);
            }
        }

        private void Use(Action<SqliteConnection> action)
        {
            using (SqliteConnection connection = Db.Open())
            {
                action(connection);
            }
        }

        private static string Setting(SqliteConnection connection, string name, string fallback)
        {
            object value = Db.Scalar(connection, "SELECT Value FROM Settings WHERE Name = @p0", name);
            return value == null ? fallback : Db.ToText(value);
        }

        private string Caller(SqliteConnection connection)
        {
            return String.IsNullOrEmpty(CallerName) ? Setting(connection, "ServerName", "") : CallerName;
        }

        #region Queries

        /// <summary>
        /// Runs the SQL on the one database whatever the type: &lt;Rows&gt;&lt;Row alias="value"/&gt;...&lt;/Rows&gt;.
        /// NULL is "", a column whose alias holds "GUID" is also written as _GUID_alias, and
        /// _GUID_ prefixes in the SQL name the plain columns.
        /// </summary>
        public string DBQuery(APIDBType dbType, string sql, int flags)
        {
            if (String.IsNullOrEmpty(sql))
            {
                throw new ArgumentException("The query is empty");
            }
            string text = StripGuidPrefix(sql);
            try
            {
                return Use(c => Rows(c, text));
            }
            catch (SqliteException e)
            {
                // SQLite's own message, without the provider's generic first line
                string[] lines = e.Message.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                throw new Exception(lines.Length > 1 ? String.Join(" ", lines, 1, lines.Length - 1) : e.Message, e);
            }
        }

        private static string Rows(SqliteConnection connection, string text)
        {
            StringBuilder output = new StringBuilder();
            using (SqliteCommand command = Db.Command(connection, text, null))
            using (SqliteDataReader reader = command.ExecuteReader())
            using (XmlWriter writer = Db.CreateWriter(output))
            {
                writer.WriteStartElement("Rows");
                do
                {
                    int count = reader.FieldCount;
                    string[] names = new string[count];
                    string[] guidNames = new string[count];
                    HashSet<string> used = new HashSet<string>();
                    for (int i = 0; i < count; i++)
                    {
                        string name = reader.GetName(i);
                        name = XmlConvert.EncodeLocalName(String.IsNullOrEmpty(name) ? "Column" + i : name);
                        if (used.Add(name))
                        {
                            names[i] = name;
                        }
                    }
                    for (int i = 0; i < count; i++)
                    {
                        if (names[i] != null && names[i].IndexOf("GUID", StringComparison.OrdinalIgnoreCase) >= 0
                            && !names[i].StartsWith("_GUID_", StringComparison.Ordinal) && used.Add("_GUID_" + names[i]))
                        {
                            guidNames[i] = "_GUID_" + names[i];
                        }
                    }
                    while (reader.Read())
                    {
                        writer.WriteStartElement("Row");
                        for (int i = 0; i < count; i++)
                        {
                            if (names[i] == null)
                            {
                                continue;
                            }
                            Db.Attr(writer, names[i], Db.ToText(reader.GetValue(i)));
                        }
                        // the _GUID_ copies come last, so that readers counting columns find the query's own
                        for (int i = 0; i < count; i++)
                        {
                            if (guidNames[i] != null)
                            {
                                Db.Attr(writer, guidNames[i], Db.ToText(reader.GetValue(i)));
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
                while (reader.NextResult());
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        /// <summary>
        /// Drops the _GUID_ prefix of identifiers outside string literals; a time literal
        /// 'yyyy-MM-ddTHH:mm:ss' becomes 'yyyy-MM-dd HH:mm:ss', the text the logs hold
        /// </summary>
        private static string StripGuidPrefix(string sql)
        {
            string[] parts = sql.Split('\'');
            for (int i = 0; i < parts.Length; i += 2)
            {
                parts[i] = Regex.Replace(parts[i], @"(?<![\w])_GUID_(?=\w)", "");
            }
            for (int i = 1; i < parts.Length; i += 2)
            {
                parts[i] = Regex.Replace(parts[i], @"^(\d{4}-\d{2}-\d{2})T(\d{2}:\d{2}:\d{2})$", "$1 $2");
            }
            return String.Join("'", parts);
        }

        /// <summary>
        /// The log database is the local SQLite file: no external database and no period
        /// </summary>
        public void GetDBInfo(out bool localDbUsed, out object endTime, out object endTimeLocal)
        {
            localDbUsed = false;
            endTime = null;
            endTimeLocal = null;
        }

        public void GetExtDBInfo(out int serverId, out string displayName)
        {
            int id = 0;
            string name = "";
            Use(delegate (SqliteConnection connection)
            {
                Int32.TryParse(Setting(connection, "ServerID", "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
                name = Setting(connection, "ServerName", "");
            });
            serverId = id;
            displayName = name;
        }

        public APIDBExtType GetExtDBType()
        {
            return APIDBExtType.EXT_NONE;
        }

        #endregion

        #region Server configuration

        /// <summary>
        /// ReadAll and AllConfigsEx: &lt;ServerConfig settings...&gt;&lt;ServerInfo settings... GE="0"/&gt;&lt;/ServerConfig&gt;;
        /// the SMTP block kinds: &lt;SMTPServBlockList&gt;&lt;SMTPServBlock Id Caption/&gt;...;
        /// events: &lt;Events&gt;&lt;Event Type Time Description/&gt;...
        /// </summary>
        public object APIGetServerConfig(ConfigRequestType requestType, object param1, object param2)
        {
            return Use(delegate (SqliteConnection connection)
            {
                StringBuilder output = new StringBuilder();
                using (XmlWriter writer = Db.CreateWriter(output))
                {
                    switch (requestType)
                    {
                        case ConfigRequestType.ReadAll:
                        case ConfigRequestType.AllConfigsEx:
                            List<DbRow> settings = Db.Query(connection, "SELECT Name, Value FROM Settings ORDER BY rowid");
                            writer.WriteStartElement("ServerConfig");
                            WriteSettings(writer, settings);
                            writer.WriteStartElement("ServerInfo");
                            WriteSettings(writer, settings);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            break;
                        case ConfigRequestType.Blocks:
                            writer.WriteStartElement("SMTPServBlockList");
                            foreach (DbRow row in Db.Query(connection, "SELECT Id, Caption FROM SMTPBlocks ORDER BY Id"))
                            {
                                writer.WriteStartElement("SMTPServBlock");
                                Db.Attr(writer, "Id", row.Text("Id"));
                                Db.Attr(writer, "Caption", row.Text("Caption"));
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                            break;
                        case ConfigRequestType.ConfigRequestTypeEvents:
                            writer.WriteStartElement("Events");
                            foreach (DbRow row in Db.Query(connection, "SELECT Type, Time, Description FROM Events ORDER BY datetime(Time) DESC, RowID DESC"))
                            {
                                writer.WriteStartElement("Event");
                                Db.Attr(writer, "Type", row.Text("Type"));
                                Db.Attr(writer, "Time", DateText(row["Time"]));
                                Db.Attr(writer, "Description", row.Text("Description"));
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                            break;
                        default:
                            throw new ArgumentException("Unknown configuration request " + (int)requestType);
                    }
                }
                return (object)output.ToString();
            });
        }

        /// <summary>
        /// Writes the configuration: the attributes of the root element of the XML (as ReadAll answers
        /// them, e.g. &lt;ServerConfig Name="value" .../&gt;) become the settings of those names
        /// </summary>
        public void APISetServerConfig(ConfigRequestType requestType, object param1, object config)
        {
            if (requestType != ConfigRequestType.ReadAll && requestType != ConfigRequestType.AllConfigsEx)
            {
                throw new ArgumentException("Unknown configuration request " + (int)requestType);
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(Convert.ToString(config, CultureInfo.InvariantCulture));
            Use(delegate (SqliteConnection connection)
            {
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (XmlAttribute attribute in document.DocumentElement.Attributes)
                    {
                        Db.Execute(connection, "INSERT OR REPLACE INTO Settings (Name, Value) VALUES (@p0, @p1)",
                            XmlConvert.DecodeName(attribute.Name), attribute.Value);
                    }
                    transaction.Commit();
                }
            });
        }

        private static void WriteSettings(XmlWriter writer, List<DbRow> settings)
        {
            HashSet<string> written = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            written.Add("GE");
            foreach (DbRow row in settings)
            {
                string name = row.Text("Name");
                if (name.Length > 0 && written.Add(XmlConvert.EncodeLocalName(name)))
                {
                    Db.Attr(writer, XmlConvert.EncodeLocalName(name), row.Text("Value"));
                }
            }
            foreach (string required in new string[] { "SMTPServEnabled", "SMTPServerPort", "AVEnabled" })
            {
                if (written.Add(required))
                {
                    Db.Attr(writer, required, "0");
                }
            }
            // The Gold edition is never licensed here
            Db.Attr(writer, "GE", "0");
        }

        #endregion

        #region Current connections

        public string GetNetStat(APIListType listType, string objId, string sortField, APISortType sortType, bool desc)
        {
            int total;
            return NetStat(listType, objId, sortField, sortType, desc, 0, 0, out total);
        }

        public string GetNetStat2(APIListType listType, string objId, string sortField, APISortType sortType, bool desc,
            int maxRows, int startRow, out int total)
        {
            return NetStat(listType, objId, sortField, sortType, desc, maxRows, startRow, out total);
        }

        private static readonly string[] netStatFields =
        {
            "GUID", "ObjName", "LocIP", "LocMAC", "LocPort", "PeerIP", "PeerPort", "Host", "HTTPHost", "IPProto",
            "AppProto", "RxBytes", "TxBytes", "Rx", "Tx", "RxPackets", "TxPackets", "RxCost", "CostRx", "CostTx",
            "Tariff", "Route", "SpeedLimitRx", "SpeedLimitTx", "LastWrite", "LastActive"
        };

        /// <summary>
        /// The connections of NetStatLog of one kind (users: List 0 and 1; counters: 6 and 7;
        /// violations: 9), optionally of one object, sorted and paged:
        /// &lt;NetStatList MaxRxBytes MaxTxBytes Total&gt;&lt;NetStat .../&gt;...
        /// </summary>
        private string NetStat(APIListType listType, string objId, string sortField, APISortType sortType, bool desc,
            int maxRows, int startRow, out int total)
        {
            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
            Use(delegate (SqliteConnection connection)
            {
                Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (DbRow row in Db.Query(connection, "SELECT GUID, DisplayName FROM ExtCounterDesc UNION ALL SELECT GUID, DisplayName FROM UsersAndGroups"))
                {
                    names[row.Text("GUID")] = row.Text("DisplayName");
                }
                int kind = (int)listType;
                string sql = "SELECT * FROM NetStatLog WHERE " + (kind == 0 ? "List IN (0, 1)" : "List = " + kind);
                List<DbRow> rows = String.IsNullOrEmpty(objId)
                    ? Db.Query(connection, sql + " ORDER BY rowid")
                    : Db.Query(connection, sql + " AND GUID = @p0 COLLATE NOCASE ORDER BY rowid", objId);
                foreach (DbRow row in rows)
                {
                    Dictionary<string, string> item = new Dictionary<string, string>();
                    string name = row.Text("ObjectName");
                    string guid = row.Text("GUID");
                    if (name.Length == 0 && !names.TryGetValue(guid, out name))
                    {
                        name = "";
                    }
                    item["GUID"] = guid;
                    item["ObjName"] = name;
                    item["LocIP"] = Db.IPText(row["LocIP"]);
                    item["LocMAC"] = row.Text("LocMAC");
                    item["LocPort"] = row.Text("LocPort");
                    item["PeerIP"] = Db.IPText(row["PeerIP"]);
                    item["PeerPort"] = row.Text("PeerPort");
                    item["Host"] = row.Text("Host");
                    item["HTTPHost"] = row.Text("HTTPHost");
                    item["IPProto"] = Number(row["IPProto"]);
                    item["AppProto"] = Number(row["AppProto"]);
                    item["RxBytes"] = item["Rx"] = Number(row["RxBytes"]);
                    item["TxBytes"] = item["Tx"] = Number(row["TxBytes"]);
                    item["RxPackets"] = Number(row["RxPackets"]);
                    item["TxPackets"] = Number(row["TxPackets"]);
                    item["RxCost"] = item["CostRx"] = Number(row["CostRx"]);
                    item["CostTx"] = Number(row["CostTx"]);
                    item["Tariff"] = row.Text("Tariff");
                    item["Route"] = row.Text("Route");
                    item["SpeedLimitRx"] = Number(row["SpeedLimitRx"]);
                    item["SpeedLimitTx"] = Number(row["SpeedLimitTx"]);
                    item["LastWrite"] = DateText(row["Time"]);
                    item["LastActive"] = DateText(row["LastActive"] ?? row["Time"]);
                    items.Add(item);
                }
            });

            double maxRx = items.Count == 0 ? 0 : items.Max(i => Db.ToDouble(i["RxBytes"]));
            double maxTx = items.Count == 0 ? 0 : items.Max(i => Db.ToDouble(i["TxBytes"]));
            string field = netStatFields.FirstOrDefault(f => String.Equals(f, sortField, StringComparison.OrdinalIgnoreCase)) ?? "RxBytes";
            IComparer<string> comparer = new NetStatComparer(sortType);
            List<Dictionary<string, string>> sorted = desc
                ? items.OrderByDescending(i => i[field], comparer).ToList()
                : items.OrderBy(i => i[field], comparer).ToList();
            total = sorted.Count;
            IEnumerable<Dictionary<string, string>> page = sorted.Skip(Math.Max(startRow, 0));
            if (maxRows > 0)
            {
                page = page.Take(maxRows);
            }

            StringBuilder output = new StringBuilder();
            using (XmlWriter writer = Db.CreateWriter(output))
            {
                writer.WriteStartElement("NetStatList");
                Db.Attr(writer, "MaxRxBytes", ((ulong)maxRx).ToString(CultureInfo.InvariantCulture));
                Db.Attr(writer, "MaxTxBytes", ((ulong)maxTx).ToString(CultureInfo.InvariantCulture));
                Db.Attr(writer, "Total", total.ToString(CultureInfo.InvariantCulture));
                foreach (Dictionary<string, string> item in page)
                {
                    writer.WriteStartElement("NetStat");
                    foreach (string name in netStatFields)
                    {
                        Db.Attr(writer, name, item[name]);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        private sealed class NetStatComparer : IComparer<string>
        {
            private readonly APISortType sortType;

            public NetStatComparer(APISortType sortType)
            {
                this.sortType = sortType;
            }

            public int Compare(string x, string y)
            {
                switch (sortType)
                {
                    case APISortType.SORT_NUMERIC:
                        return Key(x).CompareTo(Key(y));
                    case APISortType.SORT_IP:
                        return IPKey(x).CompareTo(IPKey(y));
                    case APISortType.SORT_DATETIME:
                        return (Db.ToTime(x) ?? DateTime.MinValue).CompareTo(Db.ToTime(y) ?? DateTime.MinValue);
                    default:
                        return String.Compare(x, y, StringComparison.OrdinalIgnoreCase);
                }
            }

            private static double Key(string value)
            {
                double number;
                return Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
            }

            private static long IPKey(string value)
            {
                IPAddress address;
                if (!IPAddress.TryParse(value ?? "", out address) || address.AddressFamily != AddressFamily.InterNetwork)
                {
                    return -1;
                }
                byte[] bytes = address.GetAddressBytes();
                return ((long)bytes[0] << 24) | ((long)bytes[1] << 16) | ((long)bytes[2] << 8) | bytes[3];
            }
        }

        #endregion

        #region Pop-up messages

        /// <summary>
        /// Sets (text) or clears (null text) the pop-up message of a user, of a user group's members,
        /// or of every user (null user)
        /// </summary>
        public void MessPopup(string user, string text, int flags)
        {
            Use(delegate (SqliteConnection connection)
            {
                List<string> users = new List<string>();
                if (String.IsNullOrEmpty(user))
                {
                    if (text == null)
                    {
                        Db.Execute(connection, "DELETE FROM PopupMessages");
                        return;
                    }
                    users.AddRange(Db.Query(connection, "SELECT GUID FROM Users").Select(r => r.Text("GUID")));
                }
                else
                {
                    object guid = Db.Scalar(connection, "SELECT GUID FROM Users WHERE GUID = @p0", user);
                    if (guid != null)
                    {
                        users.Add(Db.ToText(guid));
                    }
                    else if (Db.Scalar(connection, "SELECT GUID FROM UserGroups WHERE GUID = @p0", user) != null)
                    {
                        users.AddRange(Db.Query(connection, "SELECT GUID FROM Users WHERE OwnerGroup = @p0", user).Select(r => r.Text("GUID")));
                    }
                    else if (text == null)
                    {
                        Db.Execute(connection, "DELETE FROM PopupMessages WHERE UserGUID = @p0", user);
                        return;
                    }
                    else
                    {
                        throw new Exception(Db.NotFound);
                    }
                }
                string source = Caller(connection);
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string guid in users)
                    {
                        if (text == null)
                        {
                            Db.Execute(connection, "DELETE FROM PopupMessages WHERE UserGUID = @p0", guid);
                        }
                        else
                        {
                            Db.Execute(connection, "INSERT OR REPLACE INTO PopupMessages (UserGUID, Text, SendSource, TimesSkip, Time) VALUES (@p0, @p1, @p2, 0, @p3)",
                                guid, text, source, Db.Now());
                        }
                    }
                    transaction.Commit();
                }
            });
        }

        /// <summary>
        /// The waiting pop-up message of a user; text is null when there is none
        /// </summary>
        public void GetMessPopup(string user, out string text, out object sendSource, out object timesSkip)
        {
            DbRow row = Use(c => Db.QueryRow(c, "SELECT Text, SendSource, TimesSkip FROM PopupMessages WHERE UserGUID = @p0 AND Text IS NOT NULL", user ?? ""));
            if (row == null)
            {
                text = null;
                sendSource = null;
                timesSkip = null;
                return;
            }
            text = row.Text("Text");
            sendSource = row.Text("SendSource");
            timesSkip = (int)row.Number("TimesSkip");
        }

        #endregion

        #region Network helpers

        public string IPProtoAsString(int proto)
        {
            switch (proto)
            {
                case 1:
                    return "ICMP";
                case 2:
                    return "IGMP";
                case 6:
                    return "TCP";
                case 17:
                    return "UDP";
                case 47:
                    return "GRE";
                case 50:
                    return "ESP";
                case 51:
                    return "AH";
                case 58:
                    return "ICMPv6";
                default:
                    return proto.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Name of an application protocol from the AppProtocols table, else its number
        /// </summary>
        public string AppProtoAsString(int proto)
        {
            object name = Use(c => Db.Scalar(c, "SELECT Name FROM AppProtocols WHERE Id = @p0", proto));
            return name == null ? proto.ToString(CultureInfo.InvariantCulture) : Db.ToText(name);
        }

        public string IDNToUnicode(string name)
        {
            return MapLabels(name, true);
        }

        public string UnicodeToIDN(string name)
        {
            return MapLabels(name, false);
        }

        /// <summary>
        /// Converts the host part of a name or URL label by label (xn-- labels to Unicode, non-ASCII
        /// labels to Punycode); the scheme, port, path and labels that need nothing stay as they are
        /// </summary>
        private static string MapLabels(string name, bool toUnicode)
        {
            if (String.IsNullOrEmpty(name))
            {
                return name;
            }
            int scheme = name.IndexOf("://", StringComparison.Ordinal);
            int start = scheme < 0 ? 0 : scheme + 3;
            int end = name.IndexOfAny(new char[] { '/', ':', '?', '#' }, start);
            if (end < 0)
            {
                end = name.Length;
            }
            IdnMapping idn = new IdnMapping();
            string[] labels = name.Substring(start, end - start).Split('.');
            for (int i = 0; i < labels.Length; i++)
            {
                string label = labels[i];
                try
                {
                    if (toUnicode && label.StartsWith("xn--", StringComparison.OrdinalIgnoreCase))
                    {
                        labels[i] = idn.GetUnicode(label);
                    }
                    else if (!toUnicode && label.Any(c => c > 0x7F))
                    {
                        labels[i] = idn.GetAscii(label);
                    }
                }
                catch (ArgumentException)
                {
                    labels[i] = label;
                }
            }
            return name.Substring(0, start) + String.Join(".", labels) + name.Substring(end);
        }

        /// <summary>
        /// MAC of an IP: the user with that IP, else the latest connection from it; throws when unknown
        /// </summary>
        public string GetMACByIP(string ip)
        {
            ip = AddressValue("UserIPAddr", ip ?? "");
            string mac = Use(delegate (SqliteConnection connection)
            {
                object value = Db.Scalar(connection, "SELECT UserMAC FROM Users WHERE (UserIPAddr = @p0 OR UserIPAddr2 = @p0) AND coalesce(UserMAC, '') <> '' LIMIT 1", ip ?? "");
                IPAddress address;
                if (value == null && IPAddress.TryParse(ip ?? "", out address) && address.AddressFamily == AddressFamily.InterNetwork)
                {
                    byte[] bytes = address.GetAddressBytes();
                    int number = unchecked((int)(((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3]));
                    value = Db.Scalar(connection, "SELECT LocMAC FROM NetStatLog WHERE LocIP = @p0 AND coalesce(LocMAC, '') <> '' ORDER BY rowid DESC LIMIT 1", number);
                }
                return value == null ? null : Db.ToText(value);
            });
            if (String.IsNullOrEmpty(mac))
            {
                throw new Exception("The MAC address of " + ip + " is unknown");
            }
            return mac;
        }

        public string DNSResolve(string host)
        {
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            IPAddress found = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
            if (found == null)
            {
                throw new Exception("Host " + host + " is not found");
            }
            return found.ToString();
        }

        /// <summary>
        /// WHOIS text of an IP from the Whois table; "\r\n" when there is none
        /// </summary>
        public string WhoIs(string ip, int source)
        {
            object text = Use(c => Db.Scalar(c, "SELECT Text FROM Whois WHERE IP = @p0", ip ?? ""));
            return text == null ? "\r\n" : Db.ToText(text);
        }

        #endregion

        #region Plug-ins

        /// <summary>
        /// The interface of a plug-in: 7 is the antispam plug-in, answered when its row in Plugins is loaded
        /// </summary>
        public object GetPluginIntf(int pluginId)
        {
            if (pluginId != TIServConstants.tiapilAntiSpam)
            {
                throw new Exception("The server has no plug-in interface " + pluginId);
            }
            object loaded = Use(c => Db.Scalar(c, "SELECT Loaded FROM Plugins WHERE GUID = @p0", AntiSpamPluginGuid));
            if (loaded == null || Db.ToDouble(loaded) == 0)
            {
                throw new Exception("The antispam plug-in is not loaded");
            }
            return new AntiSpamController();
        }

        #endregion

        #region XML value helpers

        /// <summary>
        /// A time for list XML: UTC ISO with Z; a missing one is 1899-12-30 ("not set")
        /// </summary>
        internal static string DateText(object value)
        {
            DateTime? time = Db.ToTime(value);
            return (time ?? new DateTime(1899, 12, 30, 0, 0, 0, DateTimeKind.Utc)).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        internal static string Number(object value)
        {
            return value == null ? "0" : Db.ToText(value);
        }

        internal static string Bool(object value)
        {
            return value != null && Db.ToDouble(value) != 0 ? "-1" : "0";
        }

        #endregion
    }
}
