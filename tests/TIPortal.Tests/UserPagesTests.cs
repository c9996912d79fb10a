/*
 * Exercises the user's own report pages and their print and Excel variants against seeded database
 * rows. NewUser creates a user bound to a fresh IP with one tariff, and returns a Browser from
 * that IP so the site treats it as that user. AddTraffic and AddConnections then seed billing,
 * counter and connection logs whose sums the tests check. Pages are driven as forms: Get loads a
 * page, Click or PostBack posts fields, and Text flattens the HTML so a table row can be matched
 * as its cell values separated by spaces. All tests share one database, so every seed uses new
 * GUIDs and IPs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>Jobs P19–P25 (the TI user's own pages) and their print pages P65, P68, P70</summary>
    [Collection("site")]
    public class UserPagesTests
    {
        /// <summary>
        /// Shared running site; rows seeded by other tests stay in the database, which is why each
        /// test works under fresh GUIDs and addresses.
        /// </summary>
        readonly SiteFixture site;
        public UserPagesTests(SiteFixture site) { this.site = site; }

        const string MB = "1048576";
        const string NotUser = "You are not user";                 // NoInfo_NotTIUser1
        const string NeedAuth = "Authorization required";          // NoInfo_NeedAuth

        /// <summary>A TI user of his own IP with one tariff; returns the browser of that IP</summary>
        Browser NewUser(out string guid, out string tariff)
        {
            string ip = site.NewIp();
            // Brace format in upper case; name takes the 8 hex digits after the opening brace,
            // which makes it unique per user and lets P19 predict the tariff name "Tariff u…".
            guid = Guid.NewGuid().ToString("B").ToUpper();
            tariff = Guid.NewGuid().ToString("B").ToUpper();
            string name = "u" + guid.Substring(1, 8);
            // The assertions depend on these seed values. Balance is 75.5, and MoneyTraffic 20
            // plus MoneyTime 4.5 makes 24.50 charged. BillTime 7200 s is 2.00 hours. The day limit
            // is 100, with DayTraffic 3 already used. TariffData has RxBytes 6291456 and
            // RxCacheBytes 524288, and TxBytes 2621440.
            site.Sql($@"insert into TariffDesc(GUID, DisplayName, Price, PriceTime, Credit, Currency, DayLimit, LimitIsTraff)
                            values('{tariff}', 'Tariff {name}', 2, 1.5, 10, 'EUR', 100, 1);
                        insert into Users(GUID, DisplayName, LogonName, Tariff, Currency, Cash, Balance, MoneyTraffic, MoneyTime, BillTime, UserIPAddr)
                            values('{guid}', '{name}', '{name}', '{tariff}', 'EUR', 100, 75.5, 20, 4.5, 7200, '{ip}');
                        insert into TariffData([User], Tariff, RxBytes, TxBytes, RxProxyBytes, RxCacheBytes, BillTraffic0, BillTraffic, MoneyTraffic, DayTraffic)
                            values('{guid}', '{tariff}', 6291456, 2621440, 1048576, 524288, 8, 8, 20, 3);");
            return site.Browser(ip);
        }

        /// <summary>UTC text of a local time: the server groups and filters in its local time</summary>
        static string Utc(string local) =>
            DateTime.Parse(local, CultureInfo.InvariantCulture).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>One session of traffic: counters 0, 1, 3, 4 MB received (0, 0.5, 1, 2 sent) on
        /// 2026-11-15 10:05, 10:30, 11:10, 11:50 and 6 MB (2.5) on 11-16 09:00; a payment of 50 at 11:50</summary>
        void AddTraffic(string guid, string tariff)
        {
            // Counters are cumulative within the session: each row holds the running total, so a
            // report's figure for a span is the later counter less the earlier one.
            string[] times = { "2026-11-15 10:05", "2026-11-15 10:30", "2026-11-15 11:10", "2026-11-15 11:50", "2026-11-16 09:00" };
            long[] rx = { 0, 1048576, 3145728, 4194304, 6291456 };
            long[] tx = { 0, 524288, 1048576, 2097152, 2621440 };
            // Flags per row: the first row is 2, the two middle counter rows 0, the payment row 32
            // and the last row 1. BillingEventFilter selects 32, and P24 relies on the 0 rows not
            // being listed as events.
            int[] flags = { 2, 0, 0, 32, 1 };
            // Balance, Cash (100 for the first three rows, then 150) and MoneyTraffic (i * 2, so 0
            // to 8) are what the billing rows print; only the last row is inactive.
            double[] balance = { 100, 98, 94, 142, 138 };
            string sql = "";
            for (int i = 0; i < times.Length; i++)
            {
                // LogRef ties each billing row to its counter row, and its guid prefix lets
                // ReportsShowOnlyTheVisitorsOwnRows pick one user's rows with like.
                string logRef = guid + "/" + i;
                sql += $@"insert into UserBillLog(GUID, Time, StartSession, LogRef, ChangeFlag, Active, Balance, Cash, MoneyTraffic)
                              values('{guid}', '{Utc(times[i])}', '{Utc(times[0])}', '{logRef}', {flags[i]}, {(i < 4 ? 1 : 0)}, {balance[i]}, {(i < 3 ? 100 : 150)}, {i * 2});
                          insert into UserCounterLog(LogRef, [User], Time, Tariff, RxBytes, TxBytes)
                              values('{logRef}', '{guid}', '{Utc(times[i])}', '{tariff}', {rx[i]}, {tx[i]});";
            }
            // The log entry of the payment, joined by LogRef to the fourth billing row; the
            // assertions expect the note without its leading '!'.
            sql += $"insert into UserLog(LogRef, BillState, AddCash, AdminName, AdminNote) values('{guid}/3', 2, 50, 'adm', '!Thanks for the payment');";
            site.Sql(sql);
        }

        /// <summary>Two connections: 2048000 B from www.example.com, 500000 B sent to mail.example.org</summary>
        void AddConnections(string guid, string host = "example.com")
        {
            // Both rows lie within the first hours of the first day, inside every period the tests
            // use. The MB figures asserted for them come from dividing by 1048576: 2048000 gives
            // 1.95, 10000 gives 0.01, 100000 gives 0.10 and 500000 gives 0.48.
            site.Sql($@"insert into NetStatLog(Time, GUID, List, LocIP, LocPort, PeerIP, PeerPort, Host, IPProto, RxBytes, TxBytes) values
                        ('{Utc("2026-11-15 10:10")}', '{guid}', 0, 2130706463, 50000, 134744072, 80, 'www.{host}', 6, 2048000, 10000),
                        ('{Utc("2026-11-15 10:20")}', '{guid}', 0, 2130706463, 50001, 134744073, 25, 'mail.{host}', 6, 100000, 500000);");
        }

        /// <summary>
        /// Builds the form fields of a date range; NetStat names its date boxes differently, so the
        /// field names can be passed in.
        /// </summary>
        static Dictionary<string, string> Period(string from, string to, string start = "txtDateStart", string end = "txtDateEnd") =>
            new Dictionary<string, string> { [start] = from, [end] = to };

        /// <summary>The page's text without tags and scripts, spaces collapsed</summary>
        static string Text(string html)
        {
            // Scripts are dropped first so their source does not leak into the text. Tags are then
            // replaced by spaces before decoding, so a decoded '<' in cell text is not taken for a
            // tag. Runs of whitespace finally become one space.
            html = Regex.Replace(html, "<script.*?</script>", " ", RegexOptions.Singleline);
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")), @"\s+", " ");
        }

        /// <summary>The post-back target of a link button (its full unique id)</summary>
        static string Target(Browser b, string id) =>
            Regex.Match(b.Html, @"__doPostBack\(&#39;([^&]*" + Regex.Escape(id) + ")&#39;").Groups[1].Value;

        /// <summary>
        /// Loads the traffic page afresh, then posts the period and the grouping (0 by hour, 1 by
        /// day) with btnShow and returns the flattened result.
        /// </summary>
        string ShowTraffic(Browser b, string from, string to, string grouping)
        {
            b.Get("User/traff.aspx");
            var f = Period(from, to);
            f["rblGrTime"] = grouping;
            return Text(b.Click("btnShow", f));
        }

        [Fact]
        public void P19_HomeShowsTheAccountAndThePopupOnce()
        {
            var b = NewUser(out string guid, out string tariff);
            // The popup is consumed by the first view: afterwards its Text is empty or the row is
            // gone, and a second view no longer shows it.
            site.Sql($"insert into PopupMessages(UserGUID, Text, SendSource) values('{guid}', 'Please pay the bill', 'cashier');");

            string text = Text(b.Get("User/Default.aspx"));
            Assert.Contains("Please pay the bill", text);
            Assert.Contains("cashier", text);
            Assert.Contains("75.50 EUR", text);                     // balance
            Assert.Contains("24.50 EUR", text);                     // traffic and time charged
            Assert.Contains("2.00 Hour", text);                     // 7200 s billed by the hour
            Assert.Contains("Tariff u" + guid.Substring(1, 8), text);
            Assert.Equal("", site.Scalar($"select coalesce(Text, '') from PopupMessages where UserGUID='{guid}'"));
            Assert.DoesNotContain("Please pay the bill", Text(b.Get("User/Default.aspx")));

            // Posting back only the tariff link's full id follows it to the page of this user's
            // tariff, with the GUID in the query string.
            b.PostBack(new Dictionary<string, string>(), Target(b, "lbtnTariff"));
            Assert.Contains("/User/Tariff.aspx?TariffUkey=" + tariff, WebUtility.UrlDecode(b.Url));
        }

        [Fact]
        public void P20_TariffShowsTheTrafficOfTheTariff()
        {
            var b = NewUser(out string guid, out string tariff);
            // 6291456 + 524288 = 6815744 received. TxBytes 2621440 / 1048576 = 2.50 MB. 100 − 3 =
            // 97 MB left of the day limit.
            string text = Text(b.Get("User/Tariff.aspx?TariffUkey=" + tariff));
            Assert.Contains("6,815,744", text);                     // received with cache and mail
            Assert.Contains("2,621,440", text);                     // sent
            Assert.Contains("2.50 MB", text);
            Assert.Contains("97.00 MB", text);                      // day limit 100 MB less 3 MB
        }

        [Fact]
        public void P21_TrafficSumsTheCountersByDayAndByHour()
        {
            var b = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);

            // By day, the first day runs from counter 0 to 4 MB received (0 to 2 sent) and the
            // second from 4 to 6 (2 to 2.5). That gives the total of 6.00 and 2.50.
            string text = ShowTraffic(b, "11/15/2026", "11/17/2026", "1");
            Assert.Contains("15 4.00 2.00 0.00 0.00 0.00", text);
            Assert.Contains("16 2.00 0.50 0.00 0.00 0.00", text);
            Assert.Contains("Total : 6.00 2.50", text);

            // By hour over one day only: the 10:00 hour takes 0 to 1 MB received (0 to 0.5 sent),
            // and the 11:00 hour takes 1 to 4 (0.5 to 2). That sums to 4.00 and 2.00, while the
            // second day's row lies past the period.
            text = ShowTraffic(b, "11/15/2026", "11/16/2026", "0");
            Assert.Contains("10:00 1.00 0.50", text);
            Assert.Contains("11:00 3.00 1.50", text);
            Assert.Contains("Total : 4.00 2.00", text);
        }

        [Fact]
        public void P22_NetStatShowsTheConnectionsAsTableAndCharts()
        {
            var b = NewUser(out string guid, out _);
            AddConnections(guid);

            b.Get("User/NetStat.aspx");
            // NetStat takes its dates in boxes with other names than the other reports.
            string text = Text(b.Click("btnShow", Period("11/15/2026", "11/16/2026", "txbFDateStart", "txbFDateEnd")));
            Assert.Contains("8.8.8.8 www.example.com TCP 50000 - 80 1.95 0.01", text);
            Assert.Contains("8.8.8.9 mail.example.com TCP 50001 - 25 0.10 0.48", text);

            var images = new List<string>();
            foreach (string tab in new[] { "1", "2" })      // histogram, pie
            {
                // Posting the tab index as the event argument of Tabs1 switches the chart tab; the
                // chart's img id ends in ccCSG or ccCSD, and its src is collected per tab.
                b.PostBack(new Dictionary<string, string> { ["__EVENTARGUMENT"] = tab }, "Tabs1");
                images.Add(Regex.Match(b.Html, "<img id=\"[^\"]*ccCS[GD]\" src=\"([^\"]*)\"").Groups[1].Value);
            }
            foreach (string src in images)
            {
                // Each chart is an image generated per request and served under that path;
                // fetching it checks it is still there and comes back as PNG.
                Assert.StartsWith("/ZedGraphImages/", src);
                b.Get(src);
                Assert.Equal("image/png", b.Response.Content.Headers.ContentType.MediaType);
            }
        }

        [Fact]
        public void P23_CurrStatListsTheUsersConnections()
        {
            var b = NewUser(out string guid, out _);
            AddConnections(guid, "p23.example");
            // CurrStat takes no period, so the rows are matched by host names used only by this
            // test.
            string text = Text(b.Get("User/CurrStat.aspx"));
            Assert.Contains("8.8.8.8 www.p23.example 80 1.95 0.01", text);
            Assert.Contains("8.8.8.9 mail.p23.example 25 0.10 0.48", text);
        }

        [Fact]
        public void P24_BillingListsTheEventsOfThePeriod()
        {
            var b = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);
            b.Get("User/Billing.aspx");
            // The period ends on the second day, and the row at 09:00 on that date is left out, so
            // the range stops at the start of the end date.
            string text = Text(b.Click("btnShow", Period("11/15/2026", "11/16/2026")));
            Assert.Contains("100.00 EUR 100.00 EUR 0.00 EUR", text);                        // log on
            Assert.Contains(": 50.00 EUR 142.00 EUR 150.00 EUR 6.00 EUR Thanks for the payment", text);
            Assert.DoesNotContain("98.00 EUR", text);                                       // counter rows are no events
            Assert.DoesNotContain("138.00 EUR", text);                                      // 11-16 is out of the period
        }

        [Fact]
        public void P25_LettersRefuseWithoutTheUsersLicence()
        {
            var b = NewUser(out _, out _);
            // insert or replace sets the plugin row whether or not an earlier test added it; with
            // this row present the letters page refuses and renders no sender field.
            site.Sql("insert or replace into Plugins(GUID, DisplayName, Loaded) values('{B66DC77F-282C-41C5-A49C-9626364155C9}', 'AntiSpam', -1);");
            string html = b.Get("User/letters.aspx");
            Assert.Contains("All license forbids it", Text(html));          // ASNeeded
            Assert.DoesNotContain("txtSender", html);
        }

        [Fact]
        public void P65_BillingPrintShowsTheSameEvents()
        {
            var b = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);
            b.Get("User/Billing.aspx");
            b.Click("btnShow", Period("11/15/2026", "11/17/2026"));
            // The print link is a post-back, and the missing btnShow shows the result is the print
            // page. With the period now running to the third day, the last billing row (balance
            // 138, cash 150, 8.00 charged) appears too.
            string text = Text(b.PostBack(new Dictionary<string, string>(), Target(b, "btPrintAll")));
            Assert.DoesNotContain("btnShow", b.Html);
            Assert.Contains(": 50.00 EUR 142.00 EUR 150.00 EUR 6.00 EUR Thanks for the payment", text);
            Assert.Contains("138.00 EUR 150.00 EUR 8.00 EUR", text);
        }

        [Fact]
        public void P68_TrafficPrintShowsTheSameSums()
        {
            var b = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);
            ShowTraffic(b, "11/15/2026", "11/17/2026", "1");
            // Same post-back print path on the traffic result grouped by day.
            string text = Text(b.PostBack(new Dictionary<string, string>(), Target(b, "btPrintAll")));
            Assert.DoesNotContain("btnShow", b.Html);
            Assert.Contains("15 4.00 2.00", text);
            Assert.Contains("16 2.00 0.50", text);
            Assert.Contains("Total : 6.00 2.50", text);
        }

        [Fact]
        public void P70_NetStatPrintShowsTheSameRows()
        {
            var b = NewUser(out string guid, out _);
            AddConnections(guid, "p70.example");
            b.Get("User/NetStat.aspx");
            b.Click("btnShow", Period("11/15/2026", "11/16/2026", "txbFDateStart", "txbFDateEnd"));
            // Same post-back print path on the NetStat result.
            string text = Text(b.PostBack(new Dictionary<string, string>(), Target(b, "btPrintAll")));
            Assert.DoesNotContain("btnShow", b.Html);
            Assert.Contains("8.8.8.8 www.p70.example TCP 50000 - 80 1.95 0.01", text);
            Assert.Contains("8.8.8.9 mail.p70.example TCP 50001 - 25 0.10 0.48", text);
        }

        [Fact]
        public void HourGroupingNeedsOneDayAndDayGroupingOneMonth()
        {
            var b = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);
            // Hour grouping accepts a single day only, so a two-day span is refused with the
            // start-date message and no table is shown.
            string text = ShowTraffic(b, "11/15/2026", "11/17/2026", "0");
            Assert.Contains("Initial date", text);                  // Form_SelectDate1
            Assert.DoesNotContain("Total :", text);

            // Day grouping allows one month. An end one day past the next month's first is refused
            // with the end-date message, as is a span over two months that ends on a first. An end
            // exactly on the next month's first is accepted.
            text = ShowTraffic(b, "11/15/2026", "12/02/2026", "1");
            Assert.Contains("Final date", text);                    // Form_SelectDate2
            Assert.DoesNotContain("Total :", text);

            text = ShowTraffic(b, "10/15/2026", "12/01/2026", "1");   // two months, up to the first
            Assert.Contains("Final date", text);

            text = ShowTraffic(b, "11/15/2026", "12/01/2026", "1");   // up to the first of the next month
            Assert.Contains("Total : 6.00 2.50", text);
        }

        [Fact]
        public void ReportsShowOnlyTheVisitorsOwnRows()
        {
            var mine = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);
            NewUser(out string other, out string otherTariff);
            AddTraffic(other, otherTariff);
            AddConnections(other, "other.example");
            // Changes only the other user's notes, found by its GUID prefix in LogRef, so any leak
            // into this user's billing would show "other user".
            site.Sql($"update UserLog set AdminNote = '!other user' where LogRef like '{other}/%';");

            // Still 6.00 and 2.50 rather than double, so the other user's counters, seeded over
            // the same times, are not summed in.
            Assert.Contains("Total : 6.00 2.50", ShowTraffic(mine, "11/15/2026", "11/17/2026", "1"));
            mine.Get("User/Billing.aspx");
            Assert.DoesNotContain("other user", Text(mine.Click("btnShow", Period("11/15/2026", "11/17/2026"))));
            Assert.DoesNotContain("other.example", mine.Get("User/CurrStat.aspx"));
        }

        [Fact]
        public void BillingEventFilterKeepsThatEventOnly()
        {
            var b = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);
            b.Get("User/Billing.aspx");
            var f = Period("11/15/2026", "11/17/2026");
            // 32 is the flag of the payment row only, so the log on row and the last row must drop
            // out.
            f["ddlFlags"] = "32";
            string text = Text(b.Click("btnShow", f));
            Assert.Contains("Thanks for the payment", text);
            Assert.DoesNotContain("100.00 EUR 100.00 EUR", text);
            Assert.DoesNotContain("138.00 EUR", text);
        }

        [Fact]
        public void ExcelExportsAreWorkbooksOfTheReportRows()
        {
            var b = NewUser(out string guid, out string tariff);
            AddTraffic(guid, tariff);
            AddConnections(guid, "xls.example");

            ShowTraffic(b, "11/15/2026", "11/16/2026", "0");
            // The export post-back returns the workbook as the response body, so the returned
            // string is the XML itself.
            string xml = b.PostBack(new Dictionary<string, string>(), Target(b, "btExportAll"));
            Assert.Equal("application/octet-stream", b.Response.Content.Headers.ContentType.MediaType);
            Assert.Contains("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"", xml);
            // The 11:00 hour row holds 3 MB received and 1.5 sent as numbers, and the Total row
            // carries the total style and 4.
            Assert.Matches(@"<Data ss:Type=""String"">11:00</Data>\s*</Cell>\s*<Cell>\s*<Data ss:Type=""Number"">3</Data>\s*</Cell>\s*<Cell>\s*<Data ss:Type=""Number"">1.5</Data>", xml);
            Assert.Matches(@"<Data ss:Type=""String"">Total</Data>\s*</Cell>\s*<Cell ss:StyleID=""total"">\s*<Data ss:Type=""Number"">4</Data>", xml);
            // Parsing throws if the workbook is not well-formed XML.
            System.Xml.Linq.XDocument.Parse(xml);

            b.Get("User/NetStat.aspx");
            b.Click("btnShow", Period("11/15/2026", "11/16/2026", "txbFDateStart", "txbFDateEnd"));
            xml = b.PostBack(new Dictionary<string, string>(), Target(b, "btExportAll"));
            // Traffic in this export is counted in units of 1024 bytes: 2048000 / 1024 = 2000.
            Assert.Matches(@"www.xls.example</Data>\s*</Cell>\s*<Cell>\s*<Data ss:Type=""String"">TCP 50000 - 80</Data>\s*</Cell>\s*<Cell>\s*<Data ss:Type=""Number"">2000</Data>", xml);
            System.Xml.Linq.XDocument.Parse(xml);

            b.Get("User/Billing.aspx");
            b.Click("btnShow", Period("11/15/2026", "11/17/2026"));
            xml = b.PostBack(new Dictionary<string, string>(), Target(b, "btExportAll"));
            Assert.Contains("<Data ss:Type=\"String\">Thanks for the payment</Data>", xml);
            Assert.Contains("<Data ss:Type=\"String\">138.00 EUR</Data>", xml);
            System.Xml.Linq.XDocument.Parse(xml);
        }

        [Fact]
        public void VisitorWhoIsNoUserGetsTheNoInfoMessage()
        {
            // A new IP with no Users row: the account and tariff pages ask for authorisation,
            // while each report page still answers 200 and says the visitor is not a user.
            var b = site.Browser();
            Assert.Contains(NeedAuth, Text(b.Get("User/Default.aspx")));
            Assert.Contains(NeedAuth, Text(b.Get("User/Tariff.aspx?TariffUkey={00000000-0000-0000-0000-000000000001}")));
            foreach (string page in new[] { "traff", "NetStat", "CurrStat", "Billing", "letters" })
            {
                string html = b.Get("User/" + page + ".aspx");
                Assert.Equal(HttpStatusCode.OK, b.Response.StatusCode);
                Assert.Contains(NotUser, Text(html));
            }
        }
    }
}
