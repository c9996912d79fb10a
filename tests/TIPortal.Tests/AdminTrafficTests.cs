/*
 * Drives the administrator's traffic report pages through a logged-in browser and checks the rows,
 * charts, spreadsheet exports and print pages they produce. Most tests first seed a network of
 * their own with AddNet, whose random tag keeps names and keys apart from other tests sharing the
 * site fixture. They then log in a fresh administrator, load a report page and post a request
 * built from Request, Choose and With. The returned HTML or exported XML is cut apart by small
 * regex and LINQ helpers, and the values are compared with totals worked out from the seeded
 * megabytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>
    /// Jobs P26–P30, P33, P66 and P67: the reports menus, the administrator's traffic reports (per
    /// counter, by time, speed, activity) and their print pages, with the rules of their totals,
    /// groupings and intervals.
    /// </summary>
    [Collection("site")]
    public class AdminTrafficTests
    {
        /// <summary>
        /// The fixture shared by the "site" collection; it runs the SQL, opens browsers and gives
        /// the port the charts are fetched from.
        /// </summary>
        readonly SiteFixture site;
        public AdminTrafficTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// The spreadsheet XML namespace; the export is searched for Row and Cell elements in it.
        /// </summary>
        static readonly XNamespace Ss = "urn:schemas-microsoft-com:office:spreadsheet";
        /// <summary>
        /// Every seeded time and every expected date text comes from this day, so Day1 shows as
        /// 11/03/2026 and Day2 as 11/04/2026.
        /// </summary>
        static readonly DateTime Day1 = new DateTime(2026, 11, 3);
        static readonly DateTime Day2 = Day1.AddDays(1);
        /// <summary>
        /// Counters are stored in bytes, so 10 MB is written as 10485760 and read back by the
        /// reports as 10.00.
        /// </summary>
        const long MB = 1048576;

        // resource texts (tiportal.resx)
        const string NotAdmin = "This module is forbidden to you";                 // NoInfo_NotTIUser2
        /// <summary>
        /// Like NotAdmin above, these must equal the page texts exactly; OneKindOfData keeps a
        /// trailing space, which is trimmed where it is looked for.
        /// </summary>
        const string GoldNeeded = "The gold licence is needed";                    // Rep_GoldLicNeeded
        const string SelectCounters = "Select counters";                           // Form_SelectCounters
        const string OneKindOfData = "Detailed information ";                      // Form_SelectTypeData1
        const string HoursNeedOneDay = "Initial date";                             // Form_SelectDate1

        /// <summary>
        /// Eight hex characters of a new GUID, used as a tag so the names of each test's rows
        /// differ from those of other tests in the shared database.
        /// </summary>
        static string Id() => Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The braced upper-case GUID form in which these tests write keys; Choose later matches
        /// list values against these same strings.
        /// </summary>
        static string Guid4() => "{" + Guid.NewGuid().ToString().ToUpper() + "}";

        /// <summary>
        /// Invariant culture keeps the SQL literal free of the machine's settings; Time(Day1, 14,
        /// 40) gives "2026-11-03 14:40:00".
        /// </summary>
        static string Time(DateTime day, int hour, int minute = 0) =>
            day.AddHours(hour).AddMinutes(minute).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// The month-first text the form's date boxes take: Day1 becomes "11/03/2026".
        /// </summary>
        static string Date(DateTime day) => day.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Two clients in two groups with one tariff (2 USD per MB). Their counters over two days
        /// (MB received / sent):
        /// One: day 1 10:00 10/1, day 2 14:00 5/2;  Two: day 1 12:00 4/2, day 2 15:00 20/2.
        /// </summary>
        class Net
        {
            /// <summary>
            /// The GUID keys of the tariff, groups and clients, and the display names the reports
            /// print for them.
            /// </summary>
            public string Tag, Tariff, Grp1, Grp2, One, Two, Grp1Name, Grp2Name, OneName, TwoName;
        }

        /// <summary>
        /// Seeds the tariff, the two groups and the two clients, then two logs: cumulative counters
        /// per session and the traffic of each interval. The interval rows are differences of the
        /// counters; for One, 15/3 at day 2 14:00 minus 10/1 at day 1 10:00 gives 5/2.
        /// </summary>
        Net AddNet()
        {
            var n = new Net { Tag = Id(), Tariff = Guid4(), Grp1 = Guid4(), Grp2 = Guid4(), One = Guid4(), Two = Guid4() };
            n.Grp1Name = "GrpA" + n.Tag;
            n.Grp2Name = "GrpB" + n.Tag;
            n.OneName = "One" + n.Tag;
            n.TwoName = "Two" + n.Tag;
            // The tariff's price is 2 per MB in USD, so the 15 MB One receives cost 30.00 USD in
            // the per-counter report.
            site.Sql($@"
insert into TariffDesc(GUID, DisplayName, BillType, Price, Currency) values('{n.Tariff}', 'Tar{n.Tag}', 0, 2, 'USD');
insert into UserGroups(GUID, DisplayName) values('{n.Grp1}', '{n.Grp1Name}'), ('{n.Grp2}', '{n.Grp2Name}');
insert into Users(GUID, DisplayName, LogonName, OwnerGroup, Tariff, Currency) values
  ('{n.One}', '{n.OneName}', '{n.OneName}', '{n.Grp1}', '{n.Tariff}', 'USD'),
  ('{n.Two}', '{n.TwoName}', '{n.TwoName}', '{n.Grp2}', '{n.Tariff}', 'USD');");
            // the session counters the server keeps (cumulative within a session)
            Counter(n, n.One, Time(Day1, 9), Time(Day1, 9), 0, 0);
            // After the zero row at the session's start, each row is cumulative. The last rows,
            // 15/3 for One and 24/4 for Two, are the totals the per-counter report shows for the
            // whole period.
            Counter(n, n.One, Time(Day1, 9), Time(Day1, 10), 10, 1);
            Counter(n, n.One, Time(Day1, 9), Time(Day2, 14), 15, 3);
            Counter(n, n.Two, Time(Day1, 11), Time(Day1, 11), 0, 0);
            Counter(n, n.Two, Time(Day1, 11), Time(Day1, 12), 4, 2);
            Counter(n, n.Two, Time(Day1, 11), Time(Day2, 15), 24, 4);
            // the traffic of each interval
            Traffic(n, n.One, Time(Day1, 9), Time(Day1, 10), 10, 1);
            // Day 2's share of One's session; the by-day report splits One into 10/1 on day 1 and
            // 5/2 on day 2.
            Traffic(n, n.One, Time(Day1, 9), Time(Day2, 14), 5, 2);
            Traffic(n, n.Two, Time(Day1, 11), Time(Day1, 12), 4, 2);
            Traffic(n, n.Two, Time(Day1, 11), Time(Day2, 15), 20, 2);
            return n;
        }

        /// <summary>
        /// Writes a bill log row and a counter row joined by a new LogRef, converting megabytes to
        /// bytes.
        /// </summary>
        void Counter(Net n, string user, string session, string time, long rxMb, long txMb)
        {
            string logRef = Guid4();
            site.Sql($@"
insert into UserBillLog(GUID, Time, StartSession, LogRef) values('{user}', '{time}', '{session}', '{logRef}');
insert into UserCounterLog(LogRef, [User], Time, Tariff, RxBytes, TxBytes) values
  ('{logRef}', '{user}', '{time}', '{n.Tariff}', {rxMb * MB}, {txMb * MB});");
        }

        /// <summary>
        /// Takes doubles so that fractions can be seeded. The cast truncates, but 1.5 MB is exactly
        /// 1572864 bytes, so nothing is lost there.
        /// </summary>
        void Traffic(Net n, string user, string session, string time, double rxMb, double txMb)
        {
            site.Sql($@"
insert into UserTrafficLog(GUID, Time, Tariff, StartSession, RxBytes, TxBytes) values
  ('{user}', '{time}', '{n.Tariff}', '{session}', {(long)(rxMb * MB)}, {(long)(txMb * MB)});");
        }

        /// <summary>A new administrator (a login of its own, so its page profiles are new), logged in</summary>
        Browser Admin()
        {
            // A new login for each call, so no page profile saved by another test applies.
            string login = "tr" + Id();
            site.AddAdmin(login, "pw");
            return site.Browser().Login(login, "pw");
        }

        /// <summary>
        /// The four lists of counters as the page's script posts them (hfLsts) once the counters of
        /// <paramref name="values"/> are moved, in that order, from the lists of the page to the report's
        /// </summary>
        static string Choose(string html, params string[] values)
        {
            // Reads each of the four select lists by the end of its id, skipping the page's
            // control prefix. Each option is kept as its decoded text and value and its raw
            // TypeList attribute.
            var lists = new[] { "lbSelectedCounters", "lbExistClients", "lbExistGroups", "lbExistCounters" }.Select(id =>
            {
                var m = Regex.Match(html, "<select[^>]*id=\"[^\"]*_" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
                // A page without one of the lists fails here with the list's id in the message.
                Assert.True(m.Success, "no list " + id);
                return Regex.Matches(m.Groups[1].Value, "<option([^>]*)>(.*?)</option>", RegexOptions.Singleline).Select(o => (
                    text: WebUtility.HtmlDecode(o.Groups[2].Value),
                    value: WebUtility.HtmlDecode(Regex.Match(o.Groups[1].Value, "value=\"([^\"]*)\"").Groups[1].Value),
                    typeList: Regex.Match(o.Groups[1].Value, "TypeList=\"([^\"]*)\"").Groups[1].Value)).ToList();
            }).ToArray();
            foreach (string value in values)
            {
                // Index 0 is the report's list, so the value is searched for only in the three
                // source lists. First throws when no list offers the value, which fails the test.
                var from = lists.Skip(1).First(l => l.Any(o => o.value == value));
                var item = from.First(o => o.value == value);
                from.Remove(item);
                lists[0].Add(item);
            }
            // Escapes attribute text for the XML; the ampersand goes first so the entities added
            // by later replacements are not escaped twice.
            string Xml(string t) => t.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
            // An empty list is posted with selected="-1", a non-empty one with 0. With no values,
            // Choose gives an empty report list, which is how a request without counters is made.
            return "<lbs>" + string.Concat(lists.Select(l => "<lb selected=\"" + (l.Count > 0 ? 0 : -1) + "\">" +
                string.Concat(l.Select(o => $"<li text=\"{Xml(o.text)}\" value=\"{Xml(o.value)}\" TypeList=\"{o.typeList}\"/>")) + "</lb>")) + "</lbs>";
        }

        /// <summary>
        /// Moved in this order: clients first, then groups, so the report list holds One, Two,
        /// Grp1, Grp2.
        /// </summary>
        static string[] AllCounters(Net n) => new[] { n.One, n.Two, n.Grp1, n.Grp2 };

        /// <summary>
        /// The value of the list option for the virtual counter that adds up the selected clients;
        /// Choose moves it like any other counter.
        /// </summary>
        const string SelectedClients = "{CE0486A1-B216-4773-BA98-AC9CD3C31091}";

        /// <summary>The fields of a report request: period, counters, and every check box given</summary>
        static Dictionary<string, string> Request(DateTime from, DateTime to, string counters, params string[] checkedBoxes)
        {
            // Both times are 00:00, so a period from Day1 to Day2 plus one day covers both seeded
            // days, including day 2's records at 14:00 and 15:00.
            var f = new Dictionary<string, string>
            {
                ["txtDateStart"] = Date(from), ["mtbTimeStart"] = "00:00", ["txtDateEnd"] = Date(to), ["mtbTimeEnd"] = "00:00",
                ["hfLsts"] = counters,
            };
            // Every box is posted: checked ones as "on" and the others as empty strings.
            foreach (var cb in new[] { "cbRx", "cbTx", "cbCache", "cbRxMail", "cbAccrued" })
                f[cb] = checkedBoxes.Contains(cb) ? "on" : "";
            return f;
        }

        /// <summary>
        /// The four kinds of data; cbAccrued is left out of it.
        /// </summary>
        static readonly string[] FourKinds = { "cbRx", "cbTx", "cbCache", "cbRxMail" };

        static Dictionary<string, string> With(Dictionary<string, string> f, string key, string value)
        {
            var r = new Dictionary<string, string>(f) { [key] = value };
            return r;
        }

        /// <summary>
        /// Turns each tag into a space, decodes entities and collapses white space. For example,
        /// "&lt;td&gt;4.00&lt;/td&gt;&lt;td&gt;2.00&lt;/td&gt;" becomes "4.00 2.00".
        /// </summary>
        static string Text(string html) =>
            Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), "\\s+", " ").Trim();

        /// <summary>The cells of the grid row whose first cell is <paramref name="name"/></summary>
        static string[] GridRow(string html, string name)
        {
            // Finds the first row whose first cell holds exactly the name. Only the cells after it
            // are returned, so index 0 is the first data column and index 6 is the cost.
            var m = Regex.Match(html, "<tr[^>]*>\\s*<td>\\s*" + Regex.Escape(name) + "\\s*</td>(.*?)</tr>", RegexOptions.Singleline);
            Assert.True(m.Success, "no row " + name);
            return Regex.Matches(m.Groups[1].Value, "<td[^>]*>(.*?)</td>").Select(c => c.Groups[1].Value.Trim()).ToArray();
        }

        /// <summary>The text of the time report's part for one counter: from its name to the next name</summary>
        static string Record(string html, string name, params string[] others)
        {
            // Starts at the report's table, so the same names in the counter lists earlier on the
            // page are not matched.
            int table = html.IndexOf("_divTable\"", StringComparison.Ordinal);
            string text = Text(table >= 0 ? html.Substring(table) : html);
            int i = text.IndexOf(name + " ", StringComparison.Ordinal);
            Assert.True(i >= 0, "no record " + name);
            // The record ends where the nearest other given name begins, looking only past this
            // name. Misses (-1) are dropped, and with none left it runs to the end of the text.
            // The space after each name keeps a longer name from matching.
            int end = others.Select(o => text.IndexOf(o + " ", i + name.Length, StringComparison.Ordinal)).Where(k => k > 0)
                .DefaultIfEmpty(text.Length).Min();
            return text.Substring(i, end - i);
        }

        static string ErrorArea(string html)
        {
            // Returns "" when the error panel is absent, so a test can assert that there is no
            // error by comparing with "".
            var m = Regex.Match(html, "id=\"ctl00_ContentPlaceHolder1_pnlErrorArea\">(.*?)</div>", RegexOptions.Singleline);
            return m.Success ? Text(m.Groups[1].Value) : "";
        }

        /// <summary>The chart images of the page, each fetched: it must be a PNG</summary>
        List<byte[]> Charts(Browser b)
        {
            var images = new List<byte[]>();
            var client = new System.Net.Http.HttpClient();
            // Counts only images served from the chart folder with a zg_ hex name, and fetches
            // each one from the local site.
            foreach (Match m in Regex.Matches(b.Html, "<img[^>]*src=\"(/ZedGraphImages/zg_[0-9a-f]+\\.png)\""))
            {
                var png = client.GetByteArrayAsync($"http://127.0.0.1:{site.Port}{m.Groups[1].Value}").Result;
                // Bytes 1 to 3 of a PNG file spell "PNG". The size limit asks for more than a bare
                // signature.
                Assert.True(png.Length > 1000 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G', "not a chart");
                images.Add(png);
            }
            return images;
        }

        /// <summary>
        /// Every Row element in document order, across all worksheets of the export.
        /// </summary>
        static XElement[] SheetRows(string xml) =>
            XDocument.Parse(xml).Descendants(Ss + "Row").ToArray();

        /// <summary>
        /// The trimmed text of each cell, which includes the text of its Data child.
        /// </summary>
        static string[] SheetCells(XElement row) =>
            row.Elements(Ss + "Cell").Select(c => c.Value.Trim()).ToArray();

        /// <summary>
        /// The name prefix of the reporting control's buttons; export and print are posted back
        /// with this prefix plus the button's id.
        /// </summary>
        const string ReportingControl = "ctl00$ContentPlaceHolder1$ReportingControl1$";

        /// <summary>
        /// AVEnabled is a global setting, so its value is saved first and restored in the finally
        /// block for the tests that share the site.
        /// </summary>
        [Fact]
        public void P26_ReportsMenuShowsTheReportsOfTheServerAndTheGoldRowWhileTheProfileShowsIt()
        {
            string before = site.Scalar("select Value from Settings where Name='AVEnabled'");
            var b = Admin();
            try
            {
                // With the antivirus off, its link must be absent while the Activity link stays.
                site.Sql("update Settings set Value='0' where Name='AVEnabled';");
                string html = b.Get("Admin/reports.aspx");
                Assert.Contains("href=\"TrafDef.aspx\">Service Profiles</a>", html);
                Assert.Contains("href=\"NetStat.aspx\">Net statistics</a>", html);
                Assert.Contains("href=\"Billing.aspx\">Accounting</a>", html);
                Assert.Contains("href=\"Proxy.aspx\">Cache proxy statistic</a>", html);
                // the Gold edition is off, but the default profile does not hide its report
                Assert.Contains("href=\"Activity.aspx\">Activity logging</a>", html);
                Assert.DoesNotContain("href=\"antivirus.aspx\"", html);

                site.Sql("update Settings set Value='1' where Name='AVEnabled';");
                html = b.Get("Admin/reports.aspx");
                Assert.Contains("href=\"antivirus.aspx\">Antivirus</a>", html);
                Assert.Contains("href=\"Activity.aspx\">Activity logging</a>", html);
            }
            finally
            {
                site.Sql($"update Settings set Value='{before}' where Name='AVEnabled';");
            }
        }

        [Fact]
        public void P27_TrafficReportsMenuLinksTheThreeReports()
        {
            // The three report links of the traffic menu page, each with its text.
            string html = Admin().Get("Admin/TrafDef.aspx");
            Assert.Contains("href=\"traff.aspx\">Traffic</a>", html);
            Assert.Contains("href=\"atraf_time.aspx\">Reports on timing</a>", html);
            Assert.Contains("href=\"atraf_speed.aspx\">The speed of traffic</a>", html);
        }

        [Fact]
        public void P28_TrafficPerCounterShowsTheRowsAChartAndTheExcelFile()
        {
            var n = AddNet();
            var b = Admin();
            b.Get("Admin/traff.aspx");
            // Both days, all four counters, the four kinds of data, shown as a table.
            var request = With(Request(Day1, Day2.AddDays(1), Choose(b.Html, AllCounters(n)), FourKinds), "ddlTypeRep", "svTable");
            b.Click("btBuildReport", request);
            // The columns are received, sent, the next three, the total and two costs. The cost
            // 30.00 USD is One's 15 MB received at 2 USD per MB; for Two it is 24 × 2 = 48.00.
            Assert.Equal(new[] { "15.00", "3.00", "0.00", "0.00", "0.00", "15.00", "30.00 USD", "0.00 USD" }, GridRow(b.Html, n.OneName));
            Assert.Equal(new[] { "24.00", "4.00", "0.00", "0.00", "0.00", "24.00", "48.00 USD", "0.00 USD" }, GridRow(b.Html, n.TwoName));
            // Each group holds one client, so its total equals its member's: Grp1 shows One's
            // 15.00 and Grp2 shows Two's 24.00.
            Assert.Equal("15.00", GridRow(b.Html, n.Grp1Name)[0]);
            Assert.Equal("24.00", GridRow(b.Html, n.Grp2Name)[0]);

            // Only the counters are posted back to the export button; the reply is spreadsheet XML
            // sent as octet-stream.
            b.PostBack(new Dictionary<string, string> { ["hfLsts"] = request["hfLsts"] }, ReportingControl + "btExportAll");
            Assert.Equal("application/octet-stream", b.Response.Content.Headers.ContentType.MediaType);
            var rows = SheetRows(b.Html).Select(SheetCells).ToArray();
            var oneRow = rows.Single(r => r.FirstOrDefault() == n.OneName);
            // In the export the numbers have no decimals. In the cost cell, runs of spaces are
            // collapsed before it is compared.
            Assert.Equal(new[] { n.OneName, "15", "3", "0", "0", "0", "15" }, oneRow.Take(7));
            Assert.Equal("30.00 USD", Regex.Replace(oneRow[7], " +", " "));
            Assert.Equal(new[] { n.Grp2Name, "24", "4", "0", "0", "0", "24" }, rows.Single(r => r.FirstOrDefault() == n.Grp2Name).Take(7));

            b.Get("Admin/traff.aspx");
            // The same request drawn as a histogram gives exactly one chart image and the ccCSG
            // control.
            b.Click("btBuildReport", With(request, "ddlTypeRep", "svGisto"));
            Assert.Single(Charts(b));
            Assert.Contains("id=\"ctl00_ContentPlaceHolder1_ccCSG\"", b.Html);
        }

        [Fact]
        public void P66_TrafficPrintShowsTheSameRows()
        {
            var n = AddNet();
            var b = Admin();
            b.Get("Admin/traff.aspx");
            var request = With(Request(Day1, Day2.AddDays(1), Choose(b.Html, AllCounters(n)), FourKinds), "ddlTypeRep", "svTable");
            b.Click("btBuildReport", request);
            b.PostBack(new Dictionary<string, string> { ["hfLsts"] = request["hfLsts"] }, ReportingControl + "btPrintAll");
            Assert.Matches("<title>\\s*Traffic\\s*</title>", b.Html);
            Assert.Contains("Report on traffic", b.Html);
            // The print page carries no main menu tree.
            Assert.DoesNotContain("ctl00_tvMM", b.Html);
            Assert.Equal(new[] { "15.00", "3.00", "0.00", "0.00", "0.00", "15.00", "30.00 USD", "0.00 USD" }, GridRow(b.Html, n.OneName));
            Assert.Equal(new[] { "24.00", "4.00", "0.00", "0.00", "0.00", "24.00", "48.00 USD", "0.00 USD" }, GridRow(b.Html, n.Grp2Name));
        }

        [Fact]
        public void P29_TrafficByDayShowsEachDayAndItsExcelFileTheSame()
        {
            var n = AddNet();
            var b = Admin();
            b.Get("Admin/atraf_time.aspx");
            // ddlTypeRep "0" asks for a table, and rblGrTime "1" groups the traffic by day.
            var request = With(With(Request(Day1, Day2.AddDays(1), Choose(b.Html, AllCounters(n)), "cbRx", "cbTx"), "ddlTypeRep", "0"), "rblGrTime", "1");
            b.Click("btBuildReport", request);
            string[] names = { n.OneName, n.TwoName, n.Grp1Name, n.Grp2Name };
            // Each client's record lists day 1 and then day 2 with received and sent MB. A group's
            // record repeats its one member's values.
            Assert.Contains("11/03/2026 10.00 1.00 11/04/2026 5.00 2.00", Record(b.Html, n.OneName, names));
            Assert.Contains("11/03/2026 4.00 2.00 11/04/2026 20.00 2.00", Record(b.Html, n.TwoName, names));
            Assert.Contains("11/03/2026 10.00 1.00 11/04/2026 5.00 2.00", Record(b.Html, n.Grp1Name, names));
            Assert.Contains("11/03/2026 4.00 2.00 11/04/2026 20.00 2.00", Record(b.Html, n.Grp2Name, names));

            b.PostBack(new Dictionary<string, string> { ["hfLsts"] = request["hfLsts"] }, ReportingControl + "btExportAll");
            Assert.Equal("application/octet-stream", b.Response.Content.Headers.ContentType.MediaType);
            var rows = SheetRows(b.Html).Select(SheetCells).ToArray();
            // A row holding only the counter's name opens its block; the day rows start two rows
            // below it.
            int one = Array.FindIndex(rows, r => r.SequenceEqual(new[] { n.OneName }));
            Assert.True(one >= 0);
            Assert.Equal(new[] { "11/03/2026", "10.00", "1.00" }, rows[one + 2]);
            Assert.Equal(new[] { "11/04/2026", "5.00", "2.00" }, rows[one + 3]);

            b.Get("Admin/atraf_time.aspx");
            b.Click("btBuildReport", With(request, "ddlTypeRep", "1"));
            // As a chart, the same request gives one image for each of the four counters.
            Assert.Equal(4, Charts(b).Count);
        }

        [Fact]
        public void P67_TrafficByTimePrintShowsTheSameIntervals()
        {
            var n = AddNet();
            var b = Admin();
            b.Get("Admin/atraf_time.aspx");
            // Only Two is chosen, so the print page holds a single record.
            var request = With(With(Request(Day1, Day2.AddDays(1), Choose(b.Html, n.Two), "cbRx", "cbTx"), "ddlTypeRep", "0"), "rblGrTime", "1");
            b.Click("btBuildReport", request);
            b.PostBack(new Dictionary<string, string> { ["hfLsts"] = request["hfLsts"] }, ReportingControl + "btPrintAll");
            Assert.EndsWith("/Print/Traffic/AdminTrafTimePrint.aspx", b.Url);
            Assert.DoesNotContain("ctl00_tvMM", b.Html);
            Assert.Contains("Traffic in days:", Text(b.Html).Replace("  ", " "));
            Assert.Contains(n.TwoName + " Date Incoming Transmitted 11/03/2026 4.00 2.00 11/04/2026 20.00 2.00", Text(b.Html));
        }

        [Fact]
        public void P30_TrafficSpeedDrawsAGraphPerCounter()
        {
            var n = AddNet();
            var b = Admin();
            b.Get("Admin/atraf_speed.aspx");
            // The speed page takes other date fields, has no time fields and is built by btnShow.
            // One client and one group are chosen.
            b.Click("btnShow", new Dictionary<string, string>
            {
                ["txbFDateStart"] = Date(Day1), ["txbFDateEnd"] = Date(Day2.AddDays(1)),
                ["hfLsts"] = Choose(b.Html, n.One, n.Grp2),
                ["cbRx"] = "on", ["cbTx"] = "on", ["cbCache"] = "", ["cbRxMail"] = "",
            });
            // The heading shows 11/04/2026 as its end, although the end date posted is 11/05/2026.
            Assert.Contains("Traffic speed : 11/03/2026 - 11/04/2026", b.Html);
            // One chart for each of the two chosen counters.
            Assert.Equal(2, Charts(b).Count);
            Assert.Contains("id=\"ctl00_ContentPlaceHolder1_ccCSG1\"", b.Html);
        }

        [Fact]
        public void P33_ActivityReportShowsItNeedsTheGoldLicence()
        {
            // Without the gold licence, the page shows the refusal and not the report's group
            // list.
            var html = Admin().Get("Admin/Activity.aspx");
            Assert.Contains(GoldNeeded, html);
            Assert.DoesNotContain("ddlUserGroup", html);
            // the refusal comes before the administrator check
            Assert.Contains(GoldNeeded, site.Browser().Get("Admin/Activity.aspx"));
        }

        [Fact]
        public void TrafficReportsRefuseAVisitorWhoIsNoAdministrator()
        {
            // Adds a client at a new IP, so the first visitor comes from a known client's address
            // and the second is anonymous.
            string ip = site.NewIp(), tag = Id();
            site.Sql($"insert into Users(GUID, DisplayName, LogonName, UserIPAddr) values('{Guid4()}', 'u{tag}', 'u{tag}', '{ip}');");
            foreach (var visitor in new[] { site.Browser(ip), site.Browser() })
            {
                foreach (var page in new[] { "reports", "TrafDef", "traff", "atraf_time", "atraf_speed" })
                {
                    string html = visitor.Get("Admin/" + page + ".aspx");
                    // The refusal comes as an ordinary page with status 200; the page name and its
                    // text go into the failure message.
                    Assert.True(visitor.Response.StatusCode == HttpStatusCode.OK, page + ": " + Text(html));
                    Assert.Contains(NotAdmin, html);
                    Assert.DoesNotContain("lbExistClients", html);
                    Assert.DoesNotContain("Service Profiles</a>", html);
                }
            }
        }

        [Fact]
        public void TrafficTotalsCountOnlyThePeriodAndTheSelectedClientsCounterSumsThem()
        {
            // Here the period is day 2 only.
            var n = AddNet();
            var b = Admin();
            string html = b.Get("Admin/traff.aspx");
            // day 2 only: the counters of day 1 are taken off
            b.Click("btBuildReport", With(Request(Day2, Day2.AddDays(1), Choose(b.Html, AllCounters(n)), FourKinds), "ddlTypeRep", "svTable"));
            // Only day 2's traffic counts: 5/2 for One and 20/2 for Two, so Grp2's cost is 20 × 2
            // = 40.00 USD.
            Assert.Equal(new[] { "5.00", "2.00" }, GridRow(b.Html, n.OneName).Take(2));
            Assert.Equal(new[] { "20.00", "2.00" }, GridRow(b.Html, n.TwoName).Take(2));
            Assert.Equal("40.00 USD", GridRow(b.Html, n.Grp2Name)[6]);

            // the virtual counter "all selected clients" adds the selected clients up
            b.Click("btBuildReport", With(Request(Day1, Day2.AddDays(1),
                Choose(html, n.One, n.Two, SelectedClients), FourKinds),
                "ddlTypeRep", "svTable"));
            // The virtual counter adds the two clients up: 15 + 24 = 39 MB received and 3 + 4 = 7
            // sent.
            Assert.Equal(new[] { "39.00", "7.00" }, GridRow(b.Html, "Select everything").Take(2));
        }

        [Fact]
        public void TrafficByHourPutsEachRecordInItsHourAndNeedsOneDay()
        {
            var n = AddNet();
            // An extra record at 14:40 on day 2 lands in the same hour as the 5/2 record at 14:00,
            // so hour 14 shows 6.50/2.50.
            Traffic(n, n.One, Time(Day1, 9), Time(Day2, 14, 40), 1.5, 0.5);
            var b = Admin();
            string html = b.Get("Admin/atraf_time.aspx");
            var request = With(With(Request(Day2, Day2.AddDays(1), Choose(html, n.One), "cbRx", "cbTx"), "ddlTypeRep", "0"), "rblGrTime", "0");
            b.Click("btBuildReport", request);
            string record = Record(b.Html, n.OneName);
            // One row for each hour of the day, including the hours with no traffic.
            Assert.Equal(24, Regex.Matches(record, "\\d\\d:00 ").Count);
            Assert.Contains("13:00 0.00 0.00 14:00 6.50 2.50 15:00 0.00 0.00", record);

            // hours are for one day only; a report needs a counter
            b.Click("btBuildReport", With(request, "txtDateEnd", Date(Day2.AddDays(2))));
            // With the end two days after the start, the hourly report refuses the period and
            // shows no record.
            Assert.Contains(HoursNeedOneDay, ErrorArea(b.Html));
            Assert.DoesNotContain(n.OneName + " Time", Text(b.Html));
            // An empty report list is refused with the "Select counters" message.
            b.Click("btBuildReport", With(request, "hfLsts", Choose(html)));
            Assert.Contains(SelectCounters, ErrorArea(b.Html));
        }

        [Fact]
        public void TrafficPieTakesOneKindOfDataOnly()
        {
            var n = AddNet();
            var b = Admin();
            b.Get("Admin/traff.aspx");
            // A pie chart with two kinds of data checked is refused and draws no chart.
            var request = With(Request(Day1, Day2.AddDays(1), Choose(b.Html, AllCounters(n)), "cbRx", "cbTx"), "ddlTypeRep", "svCircle");
            b.Click("btBuildReport", request);
            Assert.Contains(OneKindOfData.Trim(), ErrorArea(b.Html));
            Assert.Empty(Charts(b));

            // Unchecking cbTx leaves one kind, so the error area is empty and one pie chart is
            // drawn.
            b.Click("btBuildReport", With(request, "cbTx", ""));
            Assert.Equal("", ErrorArea(b.Html));
            Assert.Single(Charts(b));
            Assert.Contains("id=\"ctl00_ContentPlaceHolder1_ccCSD\"", b.Html);
        }
    }
}
