/*
 * End-to-end tests of the administrator pages for network statistics, live connections, client
 * monitor, proxy log, whois, events and the SQL console. Log rows are seeded at set hours of one
 * day, along with rows outside the group or on the next day that the reports must leave out. A
 * report is then shown for that day through the period fields. Grid reads the HTML tables back as
 * cell texts and Sheet reads the Excel exports, and both are compared with sums worked out from
 * the seeded rows. The site's date format is learnt once from a page and cached in a static field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>
    /// Jobs P31, P32, P34–P37, P62, P69, P71 and P12: network statistics, live connections, client monitor,
    /// proxy log, whois, server events, SQL console, their prints and the date and time period
    /// </summary>
    [Collection("site")]
    public class AdminStatisticsTests
    {
        /// <summary>
        /// The fixture is shared with the other "site" classes, so its log tables also hold their
        /// rows; hence the unique tags in names and hosts.
        /// </summary>
        readonly SiteFixture site;
        public AdminStatisticsTests(SiteFixture site) { this.site = site; }

        // the day of the logs of these tests (UTC)
        static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// Braced, upper-case GUIDs, the form inserted into every table.
        /// </summary>
        static string NewGuid() => Guid.NewGuid().ToString("B").ToUpperInvariant();
        static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Each call logs in a new administrator, so each browser has its own session and page
        /// state.
        /// </summary>
        Browser Admin()
        {
            string login = Unique("as");
            site.AddAdmin(login, "pw");
            return site.Browser().Login(login, "pw");
        }

        /// <summary>
        /// Only the GUID and display name are set; other columns keep the table defaults.
        /// </summary>
        string AddGroup(string name)
        {
            string guid = NewGuid();
            site.Sql($"insert into UserGroups(GUID, DisplayName) values('{guid}', '{name}');");
            return guid;
        }

        /// <summary>
        /// The display name doubles as the logon name; an empty ip leaves the user without an
        /// address.
        /// </summary>
        string AddUser(string name, string group, string ip = "")
        {
            string guid = NewGuid();
            site.Sql($"insert into Users(GUID, DisplayName, LogonName, OwnerGroup, UserIPAddr) values('{guid}', '{name}', '{name}', '{group}', '{ip}');");
            return guid;
        }

        // IPs of the logs are signed int32, most significant byte first
        static int Ip(string dotted)
        {
            // The bytes are combined as unsigned and cast unchecked, so a first byte of 128 or
            // more gives a negative value: a first byte of 200 with the other bytes 0 gives
            // 3355443200, stored as -939524096.
            byte[] b = IPAddress.Parse(dotted).GetAddressBytes();
            return unchecked((int)(((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3]));
        }

        /// <summary>
        /// Time(10, 30) gives Day at 10:30:00 as "yyyy-MM-dd HH:mm:ss"; days = 1 moves the time to
        /// the next day, outside a one-day report.
        /// </summary>
        static string Time(int hour, int minute, int days = 0) =>
            Day.AddDays(days).AddHours(hour).AddMinutes(minute).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// The local port is always 40000, which the reports show as "TCP 40000 - 80". Packet
        /// counts are bytes divided by 100 in integers, so 700 and 300 bytes give 7 and 3 packets
        /// and 4096 gives 40. LastActive equals Time.
        /// </summary>
        void AddNetStat(string user, string time, string peer, int peerPort, string host, int proto, long rx, long tx,
            string objectName, int list = 0, string locIp = "10.1.1.1")
        {
            site.Sql("insert into NetStatLog(Time, GUID, List, LocIP, LocPort, PeerIP, PeerPort, Host, IPProto, RxBytes, TxBytes, " +
                $"RxPackets, TxPackets, ObjectName, LastActive) values('{time}', '{user}', {list}, {Ip(locIp)}, 40000, {Ip(peer)}, " +
                $"{peerPort}, '{host}', {proto}, {rx}, {tx}, {rx / 100}, {tx / 100}, '{objectName}', '{time}');");
        }

        /// <summary>
        /// Every request is a GET answered 200, with Tx 100 and port 80 to one fixed host IP; only
        /// the user, time, host, URI and Rx vary.
        /// </summary>
        void AddProxy(string user, string name, string time, string host, string uri, long rx)
        {
            site.Sql("insert into ProxyLog(Time, UserGUID, UserName, Method, RespStatus, Rx, Tx, CacheRead, Host, HostPort, RelURI, " +
                $"HostIP, CacheStatus, UserAgent, Route) values('{time}', '{user}', '{name}', 'GET', 200, {rx}, 100, 0, '{host}', 80, " +
                $"'{uri}', {Ip("93.184.216.34")}, 1, 'Mozilla', 'eth0');");
        }

        /// <summary>
        /// Pairs of name and value become form fields; a repeated name keeps its last value.
        /// </summary>
        static Dictionary<string, string> F(params string[] pairs)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                d[pairs[i]] = pairs[i + 1];
            return d;
        }

        // The fields of the date and time period (P12) for the days from..to, in the site's date format
        static Dictionary<string, string> Period(Browser b, DateTime from, DateTime to, Dictionary<string, string> more = null)
        {
            // The given dictionary is filled in place and returned, so a caller's more is changed.
            var d = more ?? new Dictionary<string, string>();
            d["txtDateStart"] = SiteDate(b, from);
            d["txtDateEnd"] = SiteDate(b, to);
            // Times default to 00:00 only when the caller gave none, so Day to Day + 1 covers the
            // whole day and leaves out the next day's rows. P12 passes 10:20 as the start instead.
            if (!d.ContainsKey("mtbTimeStart"))
                d["mtbTimeStart"] = "00:00";
            if (!d.ContainsKey("mtbTimeEnd"))
                d["mtbTimeEnd"] = "00:00";
            return d;
        }

        /// <summary>
        /// A static field, so the format is learnt by the first call and then reused by every test
        /// of the class.
        /// </summary>
        static string dateFormat;

        // A new period control shows today's date in the site's short date format: write the day the same way
        static string SiteDate(Browser b, DateTime day)
        {
            // The first call needs b to be on a page whose txtDateStart still shows today's date.
            if (dateFormat == null)
            {
                string today = b.Value("txtDateStart");
                // The formats are tried in order and the first whose rendering of today equals the
                // box is kept; if none matches, the Assert fails the test.
                dateFormat = new[] { "MM/dd/yyyy", "M/d/yyyy", "dd.MM.yyyy", "dd/MM/yyyy", "yyyy-MM-dd", "d.M.yyyy" }
                    .FirstOrDefault(f => DateTime.Today.ToString(f, CultureInfo.InvariantCulture) == today);
                Assert.True(dateFormat != null, "unknown date format: " + today);
            }
            // The invariant culture makes the separators come from the format alone.
            return day.ToString(dateFormat, CultureInfo.InvariantCulture);
        }

        // The rows of the table whose id ends with idEnd: the text of each cell (nested tables stay in their cell)
        static List<string[]> Grid(string html, string idEnd)
        {
            var rows = new List<string[]>();
            // Only the first table whose id ends with idEnd is read; without one the result is
            // empty.
            var m = Regex.Match(html, "<table[^>]*id=\"[^\"]*" + Regex.Escape(idEnd) + "\"[^>]*>");
            if (!m.Success)
                return rows;
            int depth = 0;
            List<string> row = null;
            StringBuilder cell = null;
            // Tokenises from the table's start into table, tr, td or th tags (capturing a closing
            // slash), any other tag, or a run of text.
            foreach (Match t in Regex.Matches(html.Substring(m.Index), "<(/?)(table|tr|td|th)\\b[^>]*>|<[^>]*>|[^<]+", RegexOptions.IgnoreCase))
            {
                if (t.Groups[2].Success)
                {
                    string tag = t.Groups[2].Value.ToLowerInvariant();
                    bool end = t.Groups[1].Value == "/";
                    if (tag == "table")
                    {
                        // Depth 1 is the matched table and more is a table nested in a cell;
                        // returning to 0 means the matched table has closed.
                        depth += end ? -1 : 1;
                        if (depth == 0)
                            break;
                    }
                    else if (depth == 1 && tag == "tr")
                    {
                        // Only rows of the outer table become entries; a closing tr with no open
                        // row is ignored.
                        if (!end)
                            row = new List<string>();
                        else if (row != null)
                        {
                            rows.Add(row.ToArray());
                            row = null;
                        }
                        continue;
                    }
                    else if (depth == 1)
                    {
                        // td and th both open a cell. Closing one stores its text HTML-decoded,
                        // with whitespace runs collapsed and trimmed, so "p37 disk<br/>full"
                        // becomes "p37 disk full".
                        if (!end)
                            cell = new StringBuilder();
                        else if (cell != null && row != null)
                        {
                            row.Add(Regex.Replace(WebUtility.HtmlDecode(cell.ToString()), "\\s+", " ").Trim());
                            cell = null;
                        }
                        continue;
                    }
                    // Tags of nested tables, rows and cells fall through to here and add a space,
                    // so nested text stays in the outer cell as separate words.
                    cell?.Append(' ');
                }
                else if (cell != null && !t.Value.StartsWith("<"))
                    cell.Append(t.Value);
                else
                    cell?.Append(' ');
            }
            return rows;
        }

        /// <summary>
        /// Exactly one row must have a cell containing text; Single fails the test on none or
        /// several.
        /// </summary>
        static string[] Row(List<string[]> rows, string text) => rows.Single(r => r.Any(c => c.Contains(text)));

        // The rows of an exported Excel 2003 workbook (the file must be XML a spreadsheet reads)
        static List<string[]> Sheet(Browser b)
        {
            // The export must be sent as an attachment.
            Assert.StartsWith("attachment", b.Response.Content.Headers.ContentDisposition?.ToString() ?? "");
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var doc = XDocument.Parse(b.Html);
            // The root must be the SpreadsheetML Workbook. The result holds every Row's trimmed
            // Cell values in document order, over all worksheets.
            Assert.Equal(ss + "Workbook", doc.Root.Name);
            return doc.Descendants(ss + "Row")
                .Select(r => r.Elements(ss + "Cell").Select(c => c.Value.Trim()).ToArray()).ToList();
        }

        /// <summary>
        /// Takes the src of the first img whose id contains id anywhere, not only at its end.
        /// </summary>
        static string ImageOf(string html, string id) =>
            Regex.Match(html, "<img[^>]*id=\"[^\"]*" + id + "\"[^>]*src=\"([^\"]*)\"").Groups[1].Value;

        // ---------------------------------------------------------------- P31, P69: network statistics

        /// <summary>The net statistics of a group on a day: one table with the user rows, grouped and summed</summary>
        (Browser, string) NetStatOfGroup(string tag)
        {
            // The first user's 10:00 and 10:30 rows share a peer and port 80, so they are summed:
            // 3000 + 2000 = 5000 received and 1000 + 500 = 1500 sent. The 11:00 row to port 443
            // stays a row of its own. The second user's UDP row, the user outside the group and
            // the next-day row (7777) test the filters.
            string group = AddGroup(tag + " group");
            string alice = AddUser(tag + "alice", group, "10.1.1.1");
            string bob = AddUser(tag + "bob", group, "10.1.1.2");
            string other = AddUser(tag + "other", "");
            AddNetStat(alice, Time(10, 0), "8.8.8.8", 80, tag + ".example", 6, 3000, 1000, tag + "alice");
            AddNetStat(alice, Time(10, 30), "8.8.8.8", 80, tag + ".example", 6, 2000, 500, tag + "alice");
            AddNetStat(alice, Time(11, 0), "8.8.4.4", 443, tag + "-tls.example", 6, 1024, 0, tag + "alice");
            AddNetStat(bob, Time(10, 15), "1.1.1.1", 53, "", 17, 700, 300, tag + "bob", 0, "10.1.1.2");
            AddNetStat(other, Time(10, 0), "9.9.9.9", 80, tag + "-other.example", 6, 9999, 9999, tag + "other");
            AddNetStat(alice, Time(10, 0, 1), "8.8.8.8", 80, tag + ".example", 6, 7777, 7777, tag + "alice");

            return (ShowNetStat(group), group);
        }

        Browser ShowNetStat(string group)
        {
            // A new administrator picks the group by postback, then shows one day in bytes.
            var b = Admin();
            b.Get("Admin/NetStat.aspx");
            b.PostBack(F("ddlUserGroup", group), "ddlUserGroup");
            b.Click("btnShow", Period(b, Day, Day.AddDays(1), F("ddlUnit", "Bytes")));
            return b;
        }

        [Fact]
        public void P31_NetStatGroupsAndSumsTheConnectionsOfTheGroup()
        {
            var (b, _) = NetStatOfGroup("p31");
            var rows = Grid(b.Html, "_gv");
            // the shown columns: bar, peer, host, protocol, received, sent, tariff, object, period
            var data = rows.Where(r => r.Length == 9 && r.Any(c => c.Contains("p31"))).ToList();
            // Three rows: the summed row, the port-443 row and the UDP row.
            Assert.Equal(3, data.Count);
            // the two connections of alice to 8.8.8.8:80 make one row with their sums
            var row = Row(rows, "http://p31.example");
            Assert.StartsWith("8.8.8.8", row[1]);
            Assert.Equal("TCP 40000 - 80", row[3]);
            Assert.Equal("5000", row[4]);
            Assert.Equal("1500", row[5]);
            Assert.Equal("p31alice", row[7]);
            Assert.Equal("1024", Row(rows, "p31-tls.example")[4]);
            var bob = Row(rows, "p31bob");
            Assert.Equal("UDP 40000 - 53", bob[3]);
            Assert.Equal("700", bob[4]);
            // the user out of the group and the next day are not in the report
            Assert.DoesNotContain(rows, r => r.Any(c => c.Contains("p31-other") || c == "7777"));

            // the histogram and the pie of the same rows are images of the ZedGraph pane
            b.Click("btnShow", F("ddlTypeRep", "svGisto"));
            // The histogram and the pie are asked for by changing the report type on the same
            // page.
            string gisto = ImageOf(b.Html, "ccCSG");
            Assert.EndsWith(".png", gisto);
            b.Click("btnShow", F("ddlTypeRep", "svCircle"));
            string pie = ImageOf(b.Html, "ccCSD");
            Assert.EndsWith(".png", pie);
            // The image's URL must serve PNG content.
            b.Get(pie);
            Assert.Equal("image/png", b.Response.Content.Headers.ContentType.MediaType);
        }

        [Fact]
        public void NetStatOfOneUserShowsItsPacketsAndLocalAddress()
        {
            var (b, _) = NetStatOfGroup("p31u");
            // Reads the value of the option whose text is the second user's name. Choosing that
            // user with packets and extra info widens the rows beyond 10 cells.
            string bob = Regex.Match(b.Html, "<option[^>]*value=\"([^\"]*)\"[^>]*>p31ubob<").Groups[1].Value;
            b.Click("btnShow", F("ddList2", bob, "cbPackets", "on", "cbExtInfo", "on"));
            var rows = Grid(b.Html, "_gv").Where(r => r.Length > 10 && r.Any(c => c.Contains("p31u"))).ToList();
            var row = Assert.Single(rows);
            Assert.Equal("p31ubob", row[9]);
            Assert.Equal("7", row[5]);       // received packets
            Assert.Equal("3", row[7]);       // sent packets
            Assert.Equal("10.1.1.2", row[10]); // local IP
        }

        [Fact]
        public void P69_NetStatPrintAndExcelGiveTheRowsOfTheReport()
        {
            var (b, group) = NetStatOfGroup("p69");
            // Posts back with the reporting control's print button as target; the page returned
            // holds GridView1.
            b.PostBack(new Dictionary<string, string>(), "ctl00$ContentPlaceHolder1$ReportingControl1$btPrintAll");
            var print = Grid(b.Html, "GridView1");
            var printed = print.Where(r => r.Any(c => c.Contains("p69"))).ToList();
            // The print holds the same three rows as the report, with the host in the same column.
            Assert.Equal(3, printed.Count);
            var row = Row(print, "p69.example");
            Assert.Equal("8.8.8.8", row[1]);
            Assert.Equal("TCP 40000 - 80", row[3]);
            Assert.Equal("5000", row[4]);
            Assert.Equal("1500", row[5]);
            Assert.Equal("p69alice", row[7]);

            // A new browser shows the same report again, and the export is posted from there.
            var b2 = ShowNetStat(group);
            b2.PostBack(new Dictionary<string, string>(), "ctl00$ContentPlaceHolder1$ReportingControl1$btExportAll");
            var sheet = Sheet(b2);
            var excel = sheet.Where(r => r.Any(c => c.Contains("p69"))).ToList();
            // The sheet has one column fewer at the front: the print's host at index 2 is the
            // sheet's index 1, and the sorted hosts must match.
            Assert.Equal(printed.Select(r => r[2]).OrderBy(x => x), excel.Select(r => r[1]).OrderBy(x => x));
            var line = excel.Single(r => r[1] == "p69.example");
            // The sheet writes amounts with two decimals and a blank between the thousands.
            Assert.Equal(new[] { "8.8.8.8", "p69.example", "TCP 40000 - 80", "5 000.00", "1 500.00" }, line.Take(5));
            Assert.Equal("p69alice", line[6]);
        }

        // ---------------------------------------------------------------- P32: live connections

        [Fact]
        public void P32_CurrStatShowsTheConnectionsOfTheChosenUser()
        {
            // Both users are in the group, but only the chosen user's connection may appear.
            string group = AddGroup("p32 group");
            string carol = AddUser("p32carol", group);
            string dave = AddUser("p32dave", group);
            AddNetStat(carol, Time(9, 0), "8.8.8.8", 443, "p32.example", 6, 4096, 2048, "p32carol");
            AddNetStat(dave, Time(9, 0), "1.1.1.1", 53, "p32dns.example", 17, 100, 100, "p32dave");

            var b = Admin();
            b.Get("Admin/CurrStat.aspx");
            // With packets on, each amount reads bytes/packets: 4096/40 and 2048/20.
            b.Click("btnRefresh", F("ddList2", carol, "ddlUnit", "Byte", "cbPackets", "on"));
            var rows = Grid(b.Html, "gvRepNetStat");
            var row = Row(rows, "p32.example");
            Assert.Equal("8.8.8.8", row[1]);
            Assert.Equal("TCP 40000 - 443", row[3]);
            Assert.Equal("4096/40", row[4]);
            Assert.Equal("2048/20", row[5]);
            Assert.Equal("p32carol", row[7]);
            Assert.DoesNotContain(rows, r => r.Any(c => c.Contains("p32dns.example")));

            // in kilobytes
            b.Click("btnRefresh", F("ddlUnit", "Kb"));
            // In kilobytes, 4096 / 1024 = "4.00", and the packet count is unchanged.
            Assert.Equal("4.00/40", Row(Grid(b.Html, "gvRepNetStat"), "p32.example")[4]);
        }

        // ---------------------------------------------------------------- P34: client monitor

        [Fact]
        public void P34_MonitorShowsTheClientsOfTheGroupAndRefreshesThemByCallback()
        {
            string group = AddGroup("p34 group");
            string erin = AddUser("p34erin", group, "10.3.4.1");
            // A balance of 42.5 RUB and a session start time for the first client.
            site.Sql($"update Users set Balance = 42.5, Currency = 'RUB', StartActiveSession = '2024-03-05 12:00:00' where GUID = '{erin}';");
            AddUser("p34frank", group);
            // An account group belonging to no user group, listed with the clients outside any
            // group.
            site.Sql($"insert into AccGroups(GUID, DisplayName, Balance, Currency) values('{NewGuid()}', 'p34acc', 12, 'RUB');");

            var b = Admin();
            b.Get("Admin/monitor.aspx");
            // The page carries the load hook of its refresh script.
            Assert.Contains("OnWinMasterLoad()", b.Html);
            b.PostBack(F("ddlUserGroup", group), "ddlUserGroup");
            var rows = Grid(b.Html, "_gv");
            var row = Row(rows, "p34erin");
            Assert.Equal("p34 group", row[2]);
            Assert.Contains(rows, r => r.Contains("p34frank"));
            // Columns are found by their header text, using the first row that holds "User", so
            // column order doesn't matter.
            int balance = Array.IndexOf(rows.First(r => r.Contains("User")), "Amount");
            Assert.Equal("42.50 RUB", row[balance]);
            int active = Array.IndexOf(rows.First(r => r.Contains("User")), "Last time traffic was detected");
            // The time is shown month first.
            Assert.StartsWith("03/05/2024", row[active]);
            // the account groups are listed with the clients out of a group, with their balances
            b.PostBack(F("ddlUserGroup", "{00000000-0000-0000-0000-000000000000}"), "ddlUserGroup");
            Assert.Equal("12.00 RUB", Row(Grid(b.Html, "_gv"), "p34acc")[balance]);
            b.PostBack(F("ddlUserGroup", group), "ddlUserGroup");

            // the page's timer asks the server for the clients again (callback argument "null")
            site.Sql($"update Users set Balance = 7 where GUID = '{erin}';");
            // A callback post to the page with the argument "null". The answer is "0|" followed by
            // the Persons XML.
            var answer = b.PostBack(F("__CALLBACKID", "__Page", "__CALLBACKPARAM", "null"));
            Assert.StartsWith("0|<Persons", answer);
            // Substring(2) drops the "0|"; each Person has Name and Balans attributes, and the
            // balance changed above now reads 7.00 RUB.
            var persons = XDocument.Parse(answer.Substring(2)).Root.Elements("Person").ToList();
            Assert.Equal("7.00 RUB", persons.Single(p => (string)p.Attribute("Name") == "p34erin").Attribute("Balans").Value.Trim());
        }

        [Fact]
        public void MonitorAddCashGoesToTheAddCashPageOfTheChosenClient()
        {
            string group = AddGroup("p34c group");
            AddUser("p34cgina", group);
            AddUser("p34chank", group);
            var b = Admin();
            b.Get("Admin/monitor.aspx");
            b.PostBack(F("ddlUserGroup", group), "ddlUserGroup");
            // Checkbox names are collected in page order. The chosen client's index among the grid
            // rows after the first, less one, picks its box.
            string box = Regex.Matches(b.Html, "name=\"([^\"]*cbSelRow)\"").Select(m => m.Groups[1].Value)
                .ElementAt(Grid(b.Html, "_gv").Skip(1).ToList().FindIndex(r => r.Contains("p34chank")) - 1);
            // b.Name gives the full posted name of btnClientAddCash. An image button is clicked by
            // posting its .x and .y coordinates.
            string button = b.Name("btnClientAddCash");
            b.PostBack(F(box, "on", button + ".x", "1", button + ".y", "1"));
            Assert.EndsWith("/Admin/Add_cash.aspx", b.Url);
        }

        // ---------------------------------------------------------------- P35, P71: proxy log

        (Browser, string) ProxyOfGroup(string tag)
        {
            // Two requests on Day by group members, one by a user outside the group and one on the
            // next day; only the first two may appear.
            string group = AddGroup(tag + " group");
            string ivan = AddUser(tag + "ivan", group);
            string jane = AddUser(tag + "jane", group);
            string other = AddUser(tag + "other", "");
            AddProxy(ivan, tag + "ivan", Time(8, 0), tag + ".example", "/index.html", 5000);
            AddProxy(jane, tag + "jane", Time(9, 30), tag + "-jane.example", "/news", 700);
            AddProxy(other, tag + "other", Time(9, 0), tag + "-other.example", "/", 1);
            AddProxy(ivan, tag + "ivan", Time(8, 0, 1), tag + "-next.example", "/", 1);

            var b = Admin();
            b.Get("Admin/Proxy.aspx");
            b.PostBack(F("ddlUserGroup", group), "ddlUserGroup");
            b.Click("btnShow", Period(b, Day, Day.AddDays(1)));
            return (b, group);
        }

        [Fact]
        public void P35_ProxyLogShowsTheRequestsOfTheGroup()
        {
            var (b, _) = ProxyOfGroup("p35");
            var rows = Grid(b.Html, "_gv");
            // Cells hold method, status and Rx; the URL is built from host and relative URI; the
            // host IP comes last.
            var ivan = Row(rows, "p35ivan");
            Assert.Equal("GET", ivan[2]);
            Assert.Equal("200", ivan[3]);
            Assert.Equal("5000", ivan[4]);
            Assert.Equal("http://p35.example/index.html", ivan[7]);
            Assert.StartsWith("93.184.216.34", ivan[8]);
            Assert.Equal("700", Row(rows, "p35jane")[4]);
            Assert.DoesNotContain(rows, r => r.Any(c => c.Contains("p35-other") || c.Contains("p35-next")));
        }

        [Fact]
        public void P71_ProxyPrintAndExcelGiveTheSameRequests()
        {
            var (b, group) = ProxyOfGroup("p71");
            b.PostBack(new Dictionary<string, string>(), "ctl00$ContentPlaceHolder1$ReportingControl1$btPrintAll");
            // Printing moves the browser to a separate print page.
            Assert.EndsWith("/Print/AdminProxyPrint.aspx", b.Url);
            var print = Grid(b.Html, "GridView1").Where(r => r.Any(c => c.Contains("p71"))).ToList();
            Assert.Equal(2, print.Count);
            var ivan = print.Single(r => r[1] == "p71ivan");
            Assert.Equal("5000", ivan[4]);
            Assert.Equal("http://p71.example/index.html", ivan[7]);
            Assert.Equal("93.184.216.34", ivan[8]);

            // A second data set and browser are used for the export, because b has left the report
            // page.
            var (b2, _) = ProxyOfGroup("p71x");
            b2.PostBack(new Dictionary<string, string>(), "ctl00$ContentPlaceHolder1$ReportingControl1$btExportAll");
            var excel = Sheet(b2).Where(r => r.Any(c => c.Contains("p71x"))).ToList();
            Assert.Equal(2, excel.Count);
            var line = excel.Single(r => r[1] == "p71xivan");
            // In the sheet, the method, status and Rx sit at indexes 2 to 4.
            Assert.Equal(new[] { "GET", "200", "5000" }, line.Skip(2).Take(3));
            Assert.Equal("93.184.216.34", line[8]);
        }

        // ---------------------------------------------------------------- P12: date and time period

        [Fact]
        public void P12_PeriodLimitsTheReportAndRefusesAnEndBeforeTheStart()
        {
            var (b, _) = NetStatOfGroup("p12");
            // from 10:20 only the connections of alice at 10:30 and 11:00 are in the period
            b.Click("btnShow", Period(b, Day, Day.AddDays(1), F("mtbTimeStart", "10:20")));
            var rows = Grid(b.Html, "_gv");
            // Only the 10:30 row is left of the summed pair, so 2000 replaces 5000; the second
            // user's 10:15 row drops out.
            Assert.Equal("2000", Row(rows, "http://p12.example")[4]);
            Assert.DoesNotContain(rows, r => r.Contains("p12bob"));

            // A start after the end gives the message instead of a report.
            b.Click("btnShow", Period(b, Day.AddDays(1), Day));
            Assert.Contains("Selected data should be less (lager) one than another", b.Html);

            // the proxy log refuses it the same way
            b.Get("Admin/Proxy.aspx");
            b.Click("btnShow", Period(b, Day.AddDays(1), Day));
            // The proxy page answers normally with the same message rather than an error status.
            Assert.Equal(HttpStatusCode.OK, b.Response.StatusCode);
            Assert.Contains("Selected data should be less (lager) one than another", b.Html);
        }

        // ---------------------------------------------------------------- P36: whois

        [Fact]
        public void P36_WhoisAnswersTheLinesOfAKnownAddressAndNotFoundOtherwise()
        {
            // The stored text is "name: value" lines separated by CR LF; the page shows each line
            // as a two-cell row split at the colon.
            site.Sql("insert or replace into Whois(IP, Text) values('127.0.0.1', 'netname: P36-LOOPBACK' || char(13) || char(10) || 'descr: p36 local host' || char(13) || char(10));");
            var b = Admin();
            b.Get("Admin/whois.aspx");
            // a name is resolved by the machine's resolver first
            b.Click("btnQuery", F("ipAddress", "localhost"));
            var rows = Grid(b.Html, "tableData");
            Assert.Contains(rows, r => r.SequenceEqual(new[] { "netname", "P36-LOOPBACK" }));
            Assert.Contains(rows, r => r.SequenceEqual(new[] { "descr", "p36 local host" }));

            // An address with no Whois row gives the not-found message and no table rows.
            b.Click("btnQuery", F("ipAddress", "10.36.36.36"));
            Assert.Contains("No such host is known", b.Html);
            Assert.Empty(Grid(b.Html, "tableData"));

            // The name query string runs the lookup on a plain GET.
            b.Get("Admin/whois.aspx?name=127.0.0.1");
            Assert.Contains("P36-LOOPBACK", b.Html);
        }

        [Fact]
        public void WhoisOfAnUnresolvableNameSaysNotFound()
        {
            var b = Admin();
            b.Get("Admin/whois.aspx");
            // A name that won't resolve ends the same way as an unknown address.
            b.Click("btnQuery", F("ipAddress", "p36-no-such-host.invalid"));
            Assert.Contains("No such host is known", b.Html);
            Assert.Empty(Grid(b.Html, "tableData"));
        }

        // ---------------------------------------------------------------- P37: server events

        [Fact]
        public void P37_EventsShowsTheJournalNewestFirstAndFiltersByType()
        {
            // Events of types 1, 3 and 2 at 10:00, 11:00 and 12:00.
            site.Sql("insert into Events(Time, Type, Description) values" +
                "('2024-03-05 10:00:00', 1, 'p37 server started'), ('2024-03-05 11:00:00', 3, 'p37 disk<br/>full'), " +
                "('2024-03-05 12:00:00', 2, 'p37 low memory');");
            var b = Admin();
            b.Get("Admin/events.aspx");
            // Newest first, with the description in the third cell; the <br/> comes through Grid
            // as a space.
            var rows = Grid(b.Html, "gvRep").Where(r => r.Any(c => c.StartsWith("p37"))).ToList();
            Assert.Equal(new[] { "p37 low memory", "p37 disk full", "p37 server started" }, rows.Select(r => r[2]));
            Assert.Contains("Images/err.gif", b.Html);

            // Choosing type 3 by postback leaves only the 11:00 event.
            b.PostBack(F("ddlEventsType", "3"), "ddlEventsType");
            rows = Grid(b.Html, "gvRep").Where(r => r.Any(c => c.StartsWith("p37"))).ToList();
            Assert.Equal("p37 disk full", Assert.Single(rows)[2]);
        }

        // ---------------------------------------------------------------- P62: SQL console

        [Fact]
        public void P62_QueryReturnsTheRowsOfASelect()
        {
            string group = AddGroup("p62 group");
            AddUser("p62kate", group);
            AddUser("p62lena", group);
            var b = Admin();
            b.Get("Admin/query.aspx");
            // The first cell of every row: the header "DisplayName", then the two names in order.
            b.Click("ExecButton", F("QueryTextBox", $"select DisplayName from Users where OwnerGroup = '{group}' order by DisplayName"));
            var rows = Grid(b.Html, "_gv");
            Assert.Equal(new[] { "DisplayName", "p62kate", "p62lena" }, rows.Select(r => r[0]));
            Assert.Contains("Records 2", b.Html);

            // the page of the rows: one row after the first
            b.Click("ExecButton", F("QueryTextBox", $"select DisplayName from Users where OwnerGroup = '{group}' order by DisplayName",
                "Limit", "1", "Offset", "1"));
            // Limit 1 with Offset 1 skips the first row and keeps one, so only the second name
            // remains.
            Assert.Equal(new[] { "DisplayName", "p62lena" }, Grid(b.Html, "_gv").Select(r => r[0]));
        }

        [Fact]
        public void QueryShowsTheErrorOfABadStatement()
        {
            var b = Admin();
            b.Get("Admin/query.aspx");
            b.Click("ExecButton", F("QueryTextBox", "select * from P62NoSuchTable"));
            // The database's own error text follows "Database error - ", and no grid is shown.
            Assert.Contains("Database error - no such table: P62NoSuchTable", b.Html);
            Assert.Empty(Grid(b.Html, "_gv"));
        }

        // ---------------------------------------------------------------- the pages are for administrators

        [Fact]
        public void StatisticsPagesShowNothingToAClient()
        {
            // A client known only by its IP, never logged in.
            string ip = site.NewIp();
            AddUser(Unique("client"), "", ip);
            var b = site.Browser(ip);
            foreach (string page in new[] { "Admin/NetStat.aspx", "Admin/CurrStat.aspx", "Admin/Proxy.aspx", "Admin/whois.aspx", "Admin/events.aspx", "Admin/query.aspx" })
            {
                string html = b.Get(page);
                Assert.Equal(HttpStatusCode.OK, b.Response.StatusCode);
                // The page answers OK at its own URL, without a redirect, but must hold none of
                // the action controls.
                Assert.EndsWith(page, b.Url);
                Assert.DoesNotContain("btnShow", html);
                Assert.DoesNotContain("btnRefresh\"", html);
                Assert.DoesNotContain("ExecButton", html);
                Assert.DoesNotContain("btnQuery", html);
            }
        }
    }
}
