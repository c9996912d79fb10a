/*
 * Checks the portal's billing and administration report pages. Each test seeds a user group,
 * tariff, clients and journal rows by SQL on one fixed day, then logs in as a fresh administrator
 * and walks the pages by postbacks. It compares the rendered text, print page or SpreadsheetML
 * export with figures worked out from the seeded values. AddClients gives each test its own group
 * and two clients with fixed cash, balance and spending, and Bill writes one journal event joined
 * to its details by a shared LogRef. OpenJournal follows the summary's group and client links,
 * which the journal, print and export checks need first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>
    /// Jobs P58–P61, P63 and P64: the billing journal with its summary, print and Excel file, the
    /// sessions list and its session report (CurRepExploit), the administrators' change log, the
    /// portal settings and the product description.
    /// </summary>
    [Collection("site")]
    public class BillingTests
    {
        /// <summary>
        /// Shared through the "site" collection, so these tests run in turn against one database.
        /// </summary>
        readonly SiteFixture site;
        public BillingTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Namespace of the SpreadsheetML elements in the Excel export.
        /// </summary>
        static readonly XNamespace Ss = "urn:schemas-microsoft-com:office:spreadsheet";
        /// <summary>
        /// A fixed day at midnight; every seeded time is an offset from it, and the journal period
        /// runs from it to the next midnight.
        /// </summary>
        static readonly DateTime Day = new DateTime(2025, 3, 11);

        // resource texts of the decoded events (tiportal.resx)
        const string LogOn = "Information on the generated requests on service";   // ChangeFlag 2
        const string LogOff = "Logging of actions of administrators";              // ChangeFlag 1
        const string CashAdded = "Information on service of persons :";            // ChangeFlag 32
        const string BlockedAccount = "Block at the account";                      // ChangeFlag 16, BlockReason 2
        const string NoAdmin = "You are not administrator";

        /// <summary>
        /// Eight hex digits of a new GUID, used to make names and logins unique.
        /// </summary>
        static string Id() => Guid.NewGuid().ToString("N").Substring(0, 8);

        static string Guid4() => "{" + Guid.NewGuid().ToString().ToUpper() + "}";

        /// <summary>
        /// Formats a time the way it is stored as text in the database; for example, hour 9 gives
        /// the day's date followed by " 09:00:00". The invariant culture keeps the separators
        /// fixed.
        /// </summary>
        static string Time(DateTime day, int hour, int minute = 0) =>
            day.AddHours(hour).AddMinutes(minute).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// The month/day/year form used to fill the pages' date boxes.
        /// </summary>
        static string Date(DateTime day) => day.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

        /// <summary>A user group with two clients of one tariff in <paramref name="currency"/></summary>
        class Clients
        {
            /// <summary>
            /// Tag is the unique part of the names; Group, Ann and Ben are braced GUIDs of the
            /// group and the two clients; AnnName and BenName serve as display and logon names.
            /// </summary>
            public string Tag, Group, Ann, Ben, AnnName, BenName;
        }

        Clients AddClients(string currency)
        {
            var c = new Clients { Tag = Id(), Group = Guid4(), Ann = Guid4(), Ben = Guid4() };
            c.AnnName = "Ann" + c.Tag;
            c.BenName = "Ben" + c.Tag;
            // The tariff carries the currency in which the pages show amounts.
            string tariff = Guid4();
            // Ann has cash 100 and balance 70, and has spent 20 on traffic and 10 on time; Ben has
            // 50, 45, 5 and 0. Both sessions start at the day's midnight, which Bill also uses as
            // its default session.
            site.Sql($@"
insert into UserGroups(GUID, DisplayName) values('{c.Group}', 'Group{c.Tag}');
insert into TariffDesc(GUID, DisplayName, Currency) values('{tariff}', 'Tariff{c.Tag}', '{currency}');
insert into Users(GUID, DisplayName, LogonName, OwnerGroup, Tariff, Cash, Balance, MoneyTraffic, MoneyTime, StartSession) values
  ('{c.Ann}', '{c.AnnName}', '{c.AnnName}', '{c.Group}', '{tariff}', 100, 70, 20, 10, '{Time(Day, 0)}'),
  ('{c.Ben}', '{c.BenName}', '{c.BenName}', '{c.Group}', '{tariff}', 50, 45, 5, 0, '{Time(Day, 0)}');");
            return c;
        }

        /// <summary>A row of the billing journal, with its UserLog details when <paramref name="addCash"/> or a state is given</summary>
        void Bill(string user, int hour, int flag, int blockReason = 0, double balance = 0, double cash = 0,
            double addCash = 0, int billState = 0, string admin = "", string note = "", string session = null)
        {
            // A fresh LogRef ties this journal row to its UserLog row of details.
            string logRef = Guid4();
            // Both rows are written on every call. The journal row is Active, with the given flag,
            // block reason and amounts; the details row holds the added cash, billing state,
            // administrator name and note.
            site.Sql($@"
insert into UserBillLog(GUID, Time, StartSession, LogRef, ChangeFlag, BlockReason, Active, Balance, Cash) values
  ('{user}', '{Time(Day, hour)}', '{session ?? Time(Day, 0)}', '{logRef}', {flag}, {blockReason}, 1, {balance}, {cash});
insert into UserLog(LogRef, BillState, Date1, Date2, AddCash, AdminName, AdminNote) values
  ('{logRef}', {billState}, '', '', {addCash}, '{admin}', '{note}');");
        }

        /// <summary>The four events of Ann's day: log on, cash added, blocked, log off</summary>
        void AddAnnsDay(Clients c)
        {
            // Ann gets four journal rows and Ben one, so Ann's journal must show exactly four rows
            // and none of Ben's.
            Bill(c.Ann, 9, 2, balance: 100, cash: 100);
            // Flag 32 with 50 added cash and a note; the journal must show "50.00 EUR" and this
            // row's note.
            Bill(c.Ann, 10, 32, balance: 150, cash: 150, addCash: 50, billState: 2, admin: "cashier" + c.Tag, note: "paid at desk");
            Bill(c.Ann, 11, 16, blockReason: 2, cash: 150);
            Bill(c.Ann, 12, 1, cash: 150);
            Bill(c.Ben, 9, 2, balance: 50, cash: 50);
        }

        /// <summary>The __doPostBack target of the summary's link to <paramref name="guid"/></summary>
        static string LinkTarget(Browser b, string guid)
        {
            // The group or client GUID is matched at the end of the postback target, escaped
            // because of its braces; the first matching link is used.
            var m = Regex.Match(b.Html, "__doPostBack\\(&#39;([^&]*" + Regex.Escape(guid) + ")&#39;");
            Assert.True(m.Success, "no link to " + guid);
            return m.Groups[1].Value;
        }

        /// <summary>
        /// Both ends are at midnight, so Period(Day, Day.AddDays(1)) covers the whole seeded day.
        /// </summary>
        static Dictionary<string, string> Period(DateTime from, DateTime to) => new Dictionary<string, string>
        {
            ["txtDateStart"] = Date(from), ["mtbTimeStart"] = "00:00", ["txtDateEnd"] = Date(to), ["mtbTimeEnd"] = "00:00",
        };

        /// <summary>Opens the journal as an administrator would: the group's link in the summary, then the client's</summary>
        static void OpenJournal(Browser b, Clients c, string client)
        {
            b.Get("Admin/Billing.aspx");
            // The period fields are posted with each link so the journal is built for the seeded
            // day.
            b.PostBack(Period(Day, Day.AddDays(1)), LinkTarget(b, c.Group));
            b.PostBack(Period(Day, Day.AddDays(1)), LinkTarget(b, client));
        }

        /// <summary>The grid of the journal, from its table to the end of the page</summary>
        static string Grid(string html)
        {
            // The grid's id followed by a quote marks the start, and everything after it is kept,
            // so later texts on the page count as part of the grid.
            int i = html.IndexOf("gvRepBilling\"", StringComparison.Ordinal);
            Assert.True(i >= 0, "no journal");
            return html.Substring(i);
        }

        /// <summary>
        /// Counts journal data rows by their user_active or user_inactive icon.
        /// </summary>
        static int DataRows(string grid) => Regex.Matches(grid, "Images/user_(in)?active\\.gif").Count;

        [Fact]
        public void P58_BillingJournalShowsTheClientsEventsDecoded()
        {
            string login = "bill58" + Id();
            site.AddAdmin(login, "pw58");
            var c = AddClients("EUR");
            AddAnnsDay(c);
            var b = site.Browser().Login(login, "pw58");
            // Ann's journal is reached through the group link and then Ann's link, with the seeded
            // day as the period.
            OpenJournal(b, c, c.Ann);

            string grid = Grid(b.Html);
            // The four rows of Ann's day, each decoded into its resource text.
            Assert.Equal(4, DataRows(grid));
            Assert.Contains(LogOn, grid);
            Assert.Contains(CashAdded, grid);
            Assert.Contains("50.00 EUR", grid);
            Assert.Contains(BlockedAccount, grid);
            Assert.Contains(LogOff, grid);
            Assert.Contains("paid at desk", grid);
            // Ben's log-on row lies in the same period but belongs to another client.
            Assert.DoesNotContain(c.BenName, grid);
            Assert.Contains("Print all pages", b.Html);
        }

        [Fact]
        public void P58_SummarySumsEachClientAndTheirGroup()
        {
            string login = "sum58" + Id();
            site.AddAdmin(login, "pw58");
            var c = AddClients("USD");
            var b = site.Browser().Login(login, "pw58");
            b.Get("Admin/Billing.aspx");
            // A postback with no fields opens the group, whose clients are listed by name.
            b.PostBack(new Dictionary<string, string>(), LinkTarget(b, c.Group));
            Assert.Contains(c.AnnName, b.Html);
            Assert.Contains(c.BenName, b.Html);
            b.Click("btnSumm");

            // Tags are replaced by spaces and runs of whitespace are collapsed, so each summary
            // line becomes one string of values.
            string text = Regex.Replace(Regex.Replace(b.Html, "<[^>]+>", " "), "\\s+", " ");
            // cash, money spent (traffic + time), balance, currency
            Assert.Contains(c.AnnName + " 100.00 30.00 70.00 USD", text);
            // Spent is traffic plus time from the Users row: Ann 20 + 10 = 30, Ben 5 + 0 = 5.
            Assert.Contains(c.BenName + " 50.00 5.00 45.00 USD", text);
            // The group totals add up both clients: cash 100 + 50 = 150, spent 30 + 5 = 35,
            // balance 70 + 45 = 115.
            Assert.Contains("Cost by sessions : 150.00 35.00 115.00", text);
        }

        [Fact]
        public void P58_CombinedFlagsShowEveryEventAndTheFilterKeepsOneKind()
        {
            string login = "flag58" + Id();
            site.AddAdmin(login, "pw58");
            var c = AddClients("EUR");
            // Flag 1|16 is 17, one row carrying two events, so the journal must show both the
            // log-off text and the block text for reason 6.
            Bill(c.Ben, 9, 1 | 16, blockReason: 6);                   // log off because the limits are spent
            Bill(c.Ben, 10, 4, billState: 1);                         // billing state changed
            Bill(c.Ben, 11, 8);                                       // tariff changed
            Bill(c.Ben, 12, 32, addCash: 20, cash: 20, balance: 20);  // cash added
            var b = site.Browser().Login(login, "pw58");
            b.Get("Admin/Billing.aspx");
            // the drop-downs: the group, then the client (each posts back)
            b.PostBack(new Dictionary<string, string>(Period(Day, Day.AddDays(1))) { ["ddlUserGroup"] = c.Group }, "ddlUserGroup");
            // Choosing the group posts back and fills the client list, so the client can only be
            // chosen after that.
            b.PostBack(new Dictionary<string, string>(Period(Day, Day.AddDays(1))) { ["ddlUser"] = c.Ben }, "ddlUser");

            string grid = Grid(b.Html);
            // Four rows, one per seeded row, even though the first one carries two events.
            Assert.Equal(4, DataRows(grid));
            Assert.Contains(LogOff, grid);
            Assert.Contains("Blocking, as limits are spent", grid);
            Assert.Contains("To carry out transition on 30 minutes in a day", grid);   // BillState 1
            Assert.Contains("Information on state and functioning of service", grid); // ChangeFlag 8
            // The stop and tariff icons mark the block and tariff-change events.
            Assert.Contains("b_stop.gif", grid);
            Assert.Contains("b_tarif.gif", grid);

            // ddlFlags 32 keeps only the cash-added row; the period is posted again so the grid is
            // rebuilt.
            b.Click("btBuildReport", new Dictionary<string, string>(Period(Day, Day.AddDays(1))) { ["ddlFlags"] = "32" });
            grid = Grid(b.Html);
            Assert.Equal(1, DataRows(grid));
            Assert.Contains(CashAdded, grid);
            Assert.Contains("20.00 EUR", grid);
        }

        [Fact]
        public void P15_P64_PrintAndExcelGiveTheJournalsRows()
        {
            string login = "print64" + Id();
            site.AddAdmin(login, "pw64");
            var c = AddClients("EUR");
            AddAnnsDay(c);
            var b = site.Browser().Login(login, "pw64");
            OpenJournal(b, c, c.Ann);

            // The print button's full control name is posted as the target.
            b.PostBack(new Dictionary<string, string>(), "ctl00$ContentPlaceHolder1$ReportingControl1$btPrintAll");
            // The print page is built without the master page, so the menu's tvMM is missing.
            Assert.DoesNotContain("tvMM", b.Html);   // the print page has no master
            // Counting starts at the print grid, so earlier mentions of the client's name on the
            // page are not counted.
            string print = b.Html.Substring(b.Html.IndexOf("GridView1\"", StringComparison.Ordinal));
            Assert.Equal(4, Regex.Matches(print, "<td>" + c.AnnName + "</td>").Count);
            Assert.Contains(LogOn, print);
            Assert.Contains(CashAdded, print);
            Assert.Contains(BlockedAccount, print);
            Assert.Contains("Report is generated on", b.Html);

            // back to the journal: the page remembers the client; the period is built again
            b.Get("Admin/Billing.aspx");
            // The page still holds Ann as the client, but the period has to be posted again for
            // the grid to be built.
            b.Click("btBuildReport", Period(Day, Day.AddDays(1)));
            Assert.Equal(4, DataRows(Grid(b.Html)));
            // The export button's postback returns the workbook as an attachment.
            b.PostBack(new Dictionary<string, string>(), "ctl00$ContentPlaceHolder1$ReportingControl1$btExportAll");
            Assert.Equal("attachment", b.Response.Content.Headers.ContentDisposition?.DispositionType);
            Assert.StartsWith("<?mso-application progid=\"Excel.Sheet\"?>", b.Html.TrimStart());
            var rows = XDocument.Parse(b.Html).Descendants(Ss + "Row")
                .Select(r => r.Elements(Ss + "Cell").Select(x => x.Value.Trim()).ToList()).ToList();
            // Journal rows have nine cells with the client name second, so header and summary rows
            // drop out.
            var data = rows.Where(r => r.Count == 9 && r[1] == c.AnnName).ToList();
            Assert.Equal(4, data.Count);
            Assert.Contains(data, r => r[2].StartsWith(LogOn));
            // The event cell ends with the amount and currency, and the ninth cell holds the
            // administrator's note.
            Assert.Contains(data, r => r[2].StartsWith(CashAdded) && r[2].EndsWith("50.00 EUR") && r[8] == "paid at desk");
            Assert.Contains(data, r => r[2].StartsWith(BlockedAccount));
            Assert.Contains(data, r => r[2].StartsWith(LogOff));
        }

        [Fact]
        public void P59_SessionsListLeadsToTheFiguresOfTheChosenSession()
        {
            string login = "sess59" + Id();
            site.AddAdmin(login, "pw59");
            var c = AddClients("EUR");
            // The old session starts at midnight a month before the day; the tariff GUID is used
            // only in the traffic rows.
            string oldSession = Time(Day.AddMonths(-1), 0), tariff = Guid4();
            // an old session: 4 MB in, 1 MB out, 0.5 MB from the cache; 12.50 for traffic, 3.00 for 25 hours
            site.Sql($@"
insert into UserBillLog(GUID, Time, StartSession, LogRef, ChangeFlag, MoneyTraffic, MoneyTime, BillTime) values
  ('{c.Ann}', '{Time(Day.AddMonths(-1), 5)}', '{oldSession}', '', 2, 0, 0, 0),
  ('{c.Ann}', '{Time(Day.AddMonths(-1), 20)}', '{oldSession}', '', 1, 12.5, 3, 90000);
insert into UserTrafficLog(GUID, Time, Tariff, StartSession, RxBytes, TxBytes, CacheBytes) values
  ('{c.Ann}', '{Time(Day.AddMonths(-1), 6)}', '{tariff}', '{oldSession}', 3145728, 1048576, 524288),
  ('{c.Ann}', '{Time(Day.AddMonths(-1), 7)}', '{tariff}', '{oldSession}', 1048576, 0, 0);");
            // Ann also has a session on the day itself, so the list holds two sessions.
            Bill(c.Ann, 9, 2);   // the current session

            var b = site.Browser().Login(login, "pw59");
            b.Get("Admin/SessionsList.aspx");
            b.Click("btnSelect", new Dictionary<string, string> { ["ddlClients"] = c.Ann });
            Assert.Contains(Time(Day, 0), b.Html);
            Assert.Contains(oldSession, b.Html);
            // The test expects the second row, Select$1, to be the old session, as the figures
            // below show.
            Assert.Contains("Select$1", b.Html);

            // Selecting the row leads to CurRepExploit with the session's start in the query
            // string.
            b.PostBack(new Dictionary<string, string> { ["__EVENTARGUMENT"] = "Select$1" }, "ctl00$ContentPlaceHolder1$gvSessionsList");
            Assert.Contains("/Admin/CurRepExploit.aspx?StartSession=", b.Url);
            string text = Regex.Replace(Regex.Replace(b.Html, "<[^>]+>", " "), "\\s+", " ");
            Assert.Contains("The report on sessions : " + c.AnnName, text);
            // Received traffic is 3 MB + 1 MB = 4.00, sent 1.00 and cached 0.50, and the traffic
            // cost is 12.50 from the log-off row.
            Assert.Contains("Traffic 4.00 1.00 0.50 12.50 EUR", text);
            // BillTime 90000 seconds is 25 hours, shown as 1 day and 1.00 hour, costing 3.00.
            Assert.Contains("Rental 1 Day 1.00 H 3.00 EUR", text);
            // 12.50 for traffic plus 3.00 for time.
            Assert.Contains("Total 15.50 EUR", text);
        }

        [Fact]
        public void P59_CurRepExploitWithoutStartShowsTheCurrentSessionAndNeedsAClient()
        {
            string login = "cur59" + Id();
            site.AddAdmin(login, "pw59");
            var c = AddClients("EUR");
            // Ben's current session: 2097152 bytes received, 7 for traffic and 7200 seconds
            // billed.
            site.Sql($@"
insert into UserBillLog(GUID, Time, StartSession, LogRef, ChangeFlag, MoneyTraffic, MoneyTime, BillTime) values
  ('{c.Ben}', '{Time(Day, 8)}', '{Time(Day, 0)}', '', 2, 7, 0, 7200);
insert into UserTrafficLog(GUID, Time, Tariff, StartSession, RxBytes, TxBytes, CacheBytes) values
  ('{c.Ben}', '{Time(Day, 8)}', '', '{Time(Day, 0)}', 2097152, 0, 0);");

            var b = site.Browser().Login(login, "pw59");
            // Without a chosen client and session start, the report has nothing to show.
            Assert.Contains("There are no data or access to traffic is forbidden", b.Get("Admin/CurRepExploit.aspx"));

            b.Get("Admin/SessionsList.aspx");
            b.Click("btnSelect", new Dictionary<string, string> { ["ddlClients"] = c.Ben });
            // Select$0 is Ben's only session; as the current one, it opens the report with no
            // StartSession in the URL.
            b.PostBack(new Dictionary<string, string> { ["__EVENTARGUMENT"] = "Select$0" }, "ctl00$ContentPlaceHolder1$gvSessionsList");
            Assert.EndsWith("/Admin/CurRepExploit.aspx", b.Url);
            string text = Regex.Replace(Regex.Replace(b.Html, "<[^>]+>", " "), "\\s+", " ");
            Assert.Contains("The report on sessions : " + c.BenName, text);
            // 2097152 bytes is 2 MB, shown as 2.00, with nothing sent or cached.
            Assert.Contains("Traffic 2.00 0.00 0.00 7.00 EUR", text);
            // 7200 seconds is 2 hours, so 0 days and 2.00 hours, at no time cost.
            Assert.Contains("Rental 0 Day 2.00 H 0.00 EUR", text);
        }

        [Fact]
        public void P60_AdminLogListsTheChangesOfTheAdministrators()
        {
            string tag = Id();
            string login = "log60" + Id();
            site.AddAdmin(login, "pw60");
            // The test expects adding this administrator and the level change below to each appear
            // in the log; the disabled administrator is written to AdminLog directly.
            site.AddAdmin("new" + tag, "x");                                                  // added
            site.Sql($"update Admins set PermLevel = 'Cashier' where Login = 'new{tag}';");   // level changed
            // ChangeFlag 16 with Disabled -1, under a login that has no Admins row.
            site.Sql($"insert into AdminLog(Time, Login, PermLevel, AdminGroup, ChangeFlag, Disabled) values " +
                $"(strftime('%Y-%m-%d %H:%M:%S', 'now'), 'off{tag}', 'Admin', '', 16, -1);");  // disabled

            // The entries are moved to a day of their own in the past, so the page's default
            // period leaves them out and the chosen one-day period lists them.
            site.Sql($"update AdminLog set Time = '2020-03-15 10:00:00' where Login in ('new{tag}', 'off{tag}');"); // a day of their own
            var b = site.Browser().Login(login, "pw60");
            b.Get("Admin/AdminLog.aspx");
            Assert.DoesNotContain("new" + tag, b.Html);
            // The period covers that one day, from midnight to midnight.
            b.Click("btnShow", new Dictionary<string, string>
            {
                ["txbFDateStart"] = Date(new DateTime(2020, 3, 15)), ["txbFDateEnd"] = Date(new DateTime(2020, 3, 16)),
            });

            // The cells of each table row are joined into one string of texts: tags become spaces
            // and runs of whitespace collapse to one.
            var rows = Regex.Matches(b.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline)
                .Select(m => Regex.Replace(Regex.Replace(m.Groups[1].Value, "<[^>]+>", " "), "\\s+", " ").Trim()).ToList();
            Assert.Contains(rows, r => r.Contains("new" + tag + " Add user Admin"));
            Assert.Contains(rows, r => r.Contains("new" + tag + " Change level of user Cashier"));
            Assert.Contains(rows, r => r.Contains("off" + tag + " Disable user Admin"));
        }

        [Fact]
        public void P61_ASettingChangesTheRowsOfTheNextReportAndResetRestoresIt()
        {
            string login = "set61" + Id();
            site.AddAdmin(login, "pw61");
            var c = AddClients("EUR");
            AddAnnsDay(c);
            var b = site.Browser().Login(login, "pw61");
            b.Get("Admin/aProfiles.aspx");
            // The defaults are 25 rows per page and 180 for the timeout.
            Assert.Equal("25", b.Value("ntbRowsPerPage"));
            Assert.Equal("180", b.Value("ntbTimeout"));

            b.Click("btnApply", new Dictionary<string, string> { ["ntbRowsPerPage"] = "3", ["ntbTimeout"] = "60" });
            b.Get("Admin/aProfiles.aspx");
            Assert.Equal("3", b.Value("ntbRowsPerPage"));
            Assert.Equal("60", b.Value("ntbTimeout"));
            OpenJournal(b, c, c.Ann);
            // With 3 rows per page, Ann's four rows take two pages: three rows on the first and a
            // pager link to page 2.
            Assert.Equal(3, DataRows(Grid(b.Html)));
            Assert.Contains("Page$2", Grid(b.Html));

            b.Get("Admin/aProfiles.aspx");
            // btnReset brings back the defaults at once, and they stay after the page is loaded
            // again.
            b.Click("btnReset");
            Assert.Equal("25", b.Value("ntbRowsPerPage"));
            b.Get("Admin/aProfiles.aspx");
            Assert.Equal("25", b.Value("ntbRowsPerPage"));
            OpenJournal(b, c, c.Ann);
            // With 25 rows per page, all four rows fit on one page.
            Assert.Equal(4, DataRows(Grid(b.Html)));
        }

        [Fact]
        public void P61_HiddenReportsLeaveTheMenuUntilReset()
        {
            string login = "hide61" + Id();
            site.AddAdmin(login, "pw61");
            var b = site.Browser().Login(login, "pw61");
            b.Get("Admin/aProfiles.aspx");
            // the Gold edition is off: its reports may be hidden; the traffic reports are hidden by default
            Assert.Contains("href=\"Activity.aspx\"", b.Html);
            Assert.DoesNotContain("href=\"traff.aspx\"", b.Html);
            Assert.Contains("checked", Regex.Match(b.Html, "<input[^>]*cbHideTrafRep[^>]*>").Value);

            // Checking cbHideGoldRep and clearing cbHideTrafRep swaps what the menu shows.
            b.Click("btnApply", new Dictionary<string, string> { ["cbHideGoldRep"] = "on", ["cbHideTrafRep"] = "" });
            b.Get("Admin/aProfiles.aspx");
            Assert.DoesNotContain("href=\"Activity.aspx\"", b.Html);
            Assert.Contains("href=\"traff.aspx\"", b.Html);

            // Reset returns the menu to its defaults, which the checks below confirm.
            b.Click("btnReset");
            b.Get("Admin/aProfiles.aspx");
            Assert.Contains("href=\"Activity.aspx\"", b.Html);
            Assert.DoesNotContain("href=\"traff.aspx\"", b.Html);
        }

        [Fact]
        public void P63_DescriptionShowsTheProductText()
        {
            string login = "descr63" + Id();
            site.AddAdmin(login, "pw63");
            var html = site.Browser().Login(login, "pw63").Get("Admin/Descr.aspx");
            Assert.Contains("<br/>Traffic Inspector is a proxy and mail gateway server", html);
        }

        [Fact]
        public void AdminPagesRefuseAVisitorWhoIsNoAdministrator()
        {
            // The visitor is a plain user known by a new IP address, with no administrator
            // account.
            string ip = site.NewIp(), tag = Id();
            site.Sql($"insert into Users(GUID, DisplayName, LogonName, UserIPAddr) values('{Guid4()}', 'u{tag}', 'u{tag}', '{ip}');");
            // A browser coming from that IP address, without logging in.
            var user = site.Browser(ip);

            Assert.Contains(NoAdmin, user.Get("Admin/Descr.aspx"));
            Assert.DoesNotContain("Traffic Inspector is a proxy", user.Html);
            Assert.Contains(NoAdmin, user.Get("Admin/SessionsList.aspx"));
            Assert.DoesNotContain("ddlClients", user.Html);
            Assert.Contains(NoAdmin, user.Get("Admin/AdminLog.aspx"));
            Assert.DoesNotContain("txbFDateStart", user.Html);
            Assert.Contains(NoAdmin, user.Get("Admin/CurRepExploit.aspx"));
            // For the billing and settings pages, the test checks only that their controls are
            // left out.
            Assert.DoesNotContain("ddlUserGroup", user.Get("Admin/Billing.aspx"));
            Assert.DoesNotContain("ntbRowsPerPage", user.Get("Admin/aProfiles.aspx"));
        }
    }
}
