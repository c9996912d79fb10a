// Stand-in for the Traffic Inspector server's COM API (written from the portal's callers), not the real product.
// The state of one client or account group for the live client monitor (TIMonitor.Data): two arrays of
// values, as an automation server returns VARIANT arrays, read from the client's rows (Users or AccGroups,
// its group, tariff, counters of TariffData, pop-up message and advanced attributes).
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Mono.Data.Sqlite;

namespace TrafInsp
{
    public partial class TrafInspAdminClass
    {
        private static readonly DateTime NotSet = new DateTime(1899, 12, 30);

        /// <summary>
        /// userState: 0 name, 1 GUID, 2 group name, 3 logon name, 4 billing state (int), 5 credit, 6 traffic sum,
        /// 7 price of time, 8 cash, 11 block reason (int), 13 start of session, 14 billed time, 15 time billed by days
        /// (bool), 16 billed traffic (MB), 17 sum of traffic and time, 18 time sum, 19 balance, 20 received bytes,
        /// 21 sent bytes, 22 cache bytes, 24 IP, 28 currency, 29 received and sent bytes, 30 traffic free of charge
        /// (bytes), 33 and 34 current speed (bytes/s; the stand-in measures none), 35 and 36 bandwidth (kbit/s).
        /// userAttr: 0 IP ("0.0.0.0" none), 1 MAC ("000000000000" none), 2 logon name, 3 password, 4 and 5 packets
        /// (int), 7 sums in brackets (bool), 8 and 9 mail bytes, 10 mail messages (int), 11 agent version,
        /// 12 start of session, 13 last logoff (the stand-in keeps none: null), 14 last traffic activity (null when
        /// unknown), 15 pop-up message, 16 its time,
        /// 17 and 18 the access period (1899 = not set), 19 advanced attributes (XML), 20 days since the session started (int).
        /// Numbers are doubles unless marked; times are local. Throws when neither a client nor an account group has the GUID.
        /// </summary>
        public void GetUserState(string userGuid, out object[] userState, out object[] userAttr)
        {
            object[] state = new object[37];
            object[] attr = new object[21];
            Use(delegate (SqliteConnection connection)
            {
                string tariff = "coalesce(nullif(u.Currency, ''), t.Currency, '') AS CurrencyOut, " +
                    "coalesce(t.Credit, 0) AS TariffCredit, coalesce(t.PriceTime, 0) AS TariffPriceTime, " +
                    "coalesce(t.TimeDaily, 0) AS TariffTimeDaily, coalesce(t.TrafExclude, 0) AS TariffTrafExclude ";
                DbRow user = Db.QueryRow(connection,
                    "SELECT u.*, coalesce(g.DisplayName, '') AS GroupName, " + tariff +
                    "FROM Users u LEFT JOIN UserGroups g ON g.GUID = u.OwnerGroup LEFT JOIN TariffDesc t ON t.GUID = u.Tariff " +
                    "WHERE u.GUID = @p0", userGuid ?? "")
                    // an account group: the fields it holds, the rest as for a client without them
                    ?? Db.QueryRow(connection,
                    "SELECT u.*, u.StartActiveSess AS StartActiveSession, NULL AS CreateDate, NULL AS Date2, " + tariff +
                    "FROM AccGroups u LEFT JOIN TariffDesc t ON t.GUID = u.Tariff WHERE u.GUID = @p0", userGuid ?? "");
                if (user == null)
                {
                    throw new Exception(Db.NotFound);
                }
                DbRow counters = Db.QueryRow(connection,
                    "SELECT coalesce(sum(RxBytes), 0) AS RxBytes, coalesce(sum(TxBytes), 0) AS TxBytes, " +
                    "coalesce(sum(RxPackets), 0) AS RxPackets, coalesce(sum(TxPackets), 0) AS TxPackets, " +
                    "coalesce(sum(RxCacheBytes), 0) AS RxCacheBytes, coalesce(sum(RxMailBytes), 0) AS RxMailBytes, " +
                    "coalesce(sum(TxMailBytes), 0) AS TxMailBytes, coalesce(sum(MailMessages), 0) AS MailMessages, " +
                    "coalesce(sum(BillTraffic), 0) AS BillTraffic FROM TariffData WHERE [User] = @p0", userGuid);
                DbRow popup = Db.QueryRow(connection, "SELECT Text, Time FROM PopupMessages WHERE UserGUID = @p0", userGuid);

                string ip = user.Text("UserIPAddr");
                DateTime? start = LocalTime(user["StartSession"]);
                state[0] = user.Text("DisplayName");
                state[1] = user.Text("GUID");
                state[2] = user.Text("GroupName");
                state[3] = user.Text("LogonName");
                state[4] = (int)user.Number("BillState");
                state[5] = user.Number("TariffCredit");
                state[6] = user.Number("MoneyTraffic");
                state[7] = user.Number("TariffPriceTime");
                state[8] = user.Number("Cash");
                state[11] = (int)user.Number("BlockReason");
                state[13] = start ?? NotSet;
                state[14] = user.Number("BillTime");
                state[15] = user.Number("TariffTimeDaily") != 0;
                state[16] = counters.Number("BillTraffic");
                state[17] = user.Number("MoneyTraffic") + user.Number("MoneyTime");
                state[18] = user.Number("MoneyTime");
                state[19] = user.Number("Balance");
                state[20] = counters.Number("RxBytes");
                state[21] = counters.Number("TxBytes");
                state[22] = counters.Number("RxCacheBytes");
                state[24] = ip.Length == 0 ? "0.0.0.0" : ip;
                state[28] = user.Text("CurrencyOut");
                state[29] = counters.Number("RxBytes") + counters.Number("TxBytes");
                state[30] = user.Number("TariffTrafExclude") * 1024 * 1024;
                state[33] = 0;
                state[34] = 0;
                state[35] = (int)user.Number("InBandwidth");
                state[36] = (int)user.Number("OutBandwidth");

                attr[0] = state[24];
                attr[1] = user.Text("UserMAC").Length == 0 ? "000000000000" : user.Text("UserMAC");
                attr[2] = user.Text("LogonName");
                attr[3] = user.Text("Password");
                attr[4] = (int)counters.Number("RxPackets");
                attr[5] = (int)counters.Number("TxPackets");
                attr[7] = false;
                attr[8] = counters.Number("RxMailBytes");
                attr[9] = counters.Number("TxMailBytes");
                attr[10] = (int)counters.Number("MailMessages");
                attr[11] = "";
                attr[12] = start;
                attr[14] = LocalTime(user["StartActiveSession"]);
                attr[15] = popup == null ? "" : popup.Text("Text");
                attr[16] = popup == null ? null : LocalTime(popup["Time"]);
                attr[17] = LocalTime(user["CreateDate"]) ?? NotSet;
                attr[18] = LocalTime(user["Date2"]) ?? NotSet;
                attr[19] = AdvAttrsXml(connection, userGuid);
                attr[20] = start == null ? 0 : (int)(DateTime.Now - start.Value).TotalDays;
            });
            userState = state;
            userAttr = attr;
        }

        private static DateTime? LocalTime(object value)
        {
            DateTime? time = Db.ToTime(value);
            return time == null || time.Value.Year <= 1899 ? (DateTime?)null : time.Value.ToLocalTime();
        }

        /// <summary>
        /// &lt;AdvAttrList&gt;&lt;UserAttrItem GUID="..."&gt;value&lt;/UserAttrItem&gt;...&lt;/AdvAttrList&gt;
        /// </summary>
        private static string AdvAttrsXml(SqliteConnection connection, string userGuid)
        {
            StringBuilder output = new StringBuilder();
            using (XmlWriter writer = Db.CreateWriter(output))
            {
                writer.WriteStartElement("AdvAttrList");
                foreach (DbRow row in Db.Query(connection, "SELECT AttrGUID, Value FROM AdvAttrValues WHERE ObjGUID = @p0 ORDER BY rowid", userGuid))
                {
                    writer.WriteStartElement("UserAttrItem");
                    Db.Attr(writer, "GUID", row.Text("AttrGUID"));
                    writer.WriteString(Db.XmlSafe(row.Text("Value")));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return output.ToString();
        }
    }
}
