/*
 * Tests the administrators' mail journal pages end to end against the running site. Each test
 * inserts its own letters on a day of its own with a fresh tag, signs in as a new administrator
 * and drives the page through Browser. It then checks the report grid text, the links, the print
 * page or the exported spreadsheet against the inserted rows. Show sets the period and clears the
 * other filters; Grid flattens the report table into one spaced string; Report fires a print or
 * export link button; Sheet reads the spreadsheet XML that the export returns. The separate days
 * and tags keep tests that share the database from matching each other's rows.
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
    /// Jobs S01, P41–P43, S05, P74–P76 and P13: the mail journals of the old generation
    /// (letters, SMTP trace, blocked letters, sent mail), their prints and Excel files,
    /// and the 4-octet IP box.
    /// </summary>
    [Collection("site")]
    public class LettersTests
    {
        readonly SiteFixture site;
        public LettersTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Namespace of SpreadsheetML element names, which Sheet needs to find Workbook, Row and
        /// Data.
        /// </summary>
        static readonly XNamespace Ss = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>The letters of one test: a sent one, a blocked one and one with a virus, on its own day</summary>
        class Mail
        {
            /// <summary>
            /// First day of the period; Period1 and Period2 are that day and the next, both in
            /// MM/dd/yyyy.
            /// </summary>
            public DateTime Day;
            /// <summary>
            /// Tag is mixed into addresses, subjects and rules to make them unique; Sent, Blocked
            /// and Virus are the message ids.
            /// </summary>
            public string Tag, Sent, Blocked, Virus;
            public string Alice, Carol, Bob, Dave;
            public string Period1 => Day.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            public string Period2 => Day.AddDays(1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The first eight hex digits of a fresh GUID.
        /// </summary>
        static string Id() => Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// An upper-case GUID in braces, used as MessId; the tests later find links by their ending
        /// in such an id.
        /// </summary>
        static string Guid4() => "{" + Guid.NewGuid().ToString().ToUpper() + "}";

        /// <summary>
        /// Hours are added to midnight of day, e.g. hour 10 gives "... 10:00:00".
        /// </summary>
        static string Time(DateTime day, int hour) => day.AddHours(hour).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// Puts three letters on <paramref name="day"/>: Alice to Bob sent (two trace lines),
        /// Carol to Bob blocked at MAIL FROM for block kind <paramref name="reason"/>, Alice to Dave sent with a virus
        /// </summary>
        Mail AddMail(DateTime day, int reason)
        {
            // The same tag and message ids carry through all four tables.
            var m = new Mail { Day = day, Tag = Id(), Sent = Guid4(), Blocked = Guid4(), Virus = Guid4() };
            m.Alice = $"alice{m.Tag}@ex.com";
            m.Carol = $"carol{m.Tag}@spam.com";
            m.Bob = $"bob{m.Tag}@ex.com";
            m.Dave = $"dave{m.Tag}@ex.com";
            site.Sql($@"
insert or ignore into SMTPBlocks(Id, Caption) values({reason}, 'Blacklisted sender {reason}');
insert into SMTPTraceLog(Time, MessId, ClientIP, SMTPRecv, SMTPSend, Rx, Tx, [rule], Action, Weigh, Tag) values
  ('{Time(day, 10)}', '{m.Sent}', 167772161, 'MAIL FROM:<{m.Alice}>', '250 OK', 100, 20, '', 2, 0, 0),
  ('{Time(day, 10)}', '{m.Sent}', 167772161, 'DATA', '250 queued', 1200, 20, '', 2, 0, 0),
  ('{Time(day, 11)}', '{m.Blocked}', -1062731515, 'MAIL FROM:<{m.Carol}>', '550 blocked', 80, 30, 'Blacklist {m.Tag}', 1, 5.5, 1),
  ('{Time(day, 12)}', '{m.Virus}', 167772161, 'MAIL FROM:<{m.Alice}>', '250 OK', 900, 20, '', 2, 0, 0);
insert into SMTPSendLog(Time, MessId, MailFrom, RcptTo, Subject, Size) values
  ('{Time(day, 10)}', '{m.Sent}', '{m.Alice}', '{m.Bob}', 'Quarterly report {m.Tag}', 1200),
  ('{Time(day, 12)}', '{m.Virus}', '{m.Alice}', '{m.Dave}', 'Invoice {m.Tag}', 900);
insert into SMTPFltLog(Time, MessId, ClientIP, MessSize, MailFrom, RcptTo, Subject, State, [rule], Reason, ReasonInfo) values
  ('{Time(day, 11)}', '{m.Blocked}', -1062731515, 80, '{m.Carol}', '{m.Bob}', 'Cheap pills {m.Tag}', 2, 'Blacklist {m.Tag}', {reason}, 'listed');
insert into AVLog(Time, UserGUID, Engine, Service, VirType, VirSubType, VirName, Action, Src, SrcId) values
  ('{Time(day, 12)}', '', 1, 1, 1, 0, 'EICAR', 1, '{m.Alice}', '{m.Virus}');");
            return m;
        }

        /// <summary>A browser of a new administrator (a new login, so no saved filters of another run)</summary>
        Browser Admin()
        {
            // A new login per browser.
            string login = "lt" + Id();
            site.AddAdmin(login, "pw");
            return site.Browser().Login(login, "pw");
        }

        /// <summary>Opens a journal and shows it for the mail's day with the given filters (the others cleared)</summary>
        static string Show(Browser browser, string page, Mail m, Dictionary<string, string> filters = null)
        {
            // The GET supplies the form and hidden fields that the Click below posts back.
            browser.Get("Admin/" + page);
            var fields = new Dictionary<string, string>
            {
                ["txbFDateStart"] = m.Period1,
                ["txbFDateEnd"] = m.Period2,
            };
            // The boxes carry the values of the previous post in the HTML, so a reused browser
            // would keep an old filter unless it is cleared; only boxes present on this page are
            // cleared.
            foreach (var box in new[] { "txbSender", "txbRecipient", "txbSubject", "txbClientIP", "txbSizeMin", "txbSizeMax" })
                if (browser.Html.Contains("$" + box + "\""))
                    fields[box] = "";
            foreach (var f in filters ?? new Dictionary<string, string>())
                fields[f.Key] = f.Value;
            return browser.Click("btnShow", fields);
        }

        /// <summary>The text of the report grid (the rows), without tags</summary>
        static string Grid(string html)
        {
            // Pages inside the master page render grids with the ctl00_ContentPlaceHolder1_gv
            // prefix; the print page uses GridView1.
            int i = html.IndexOf("id=\"ctl00_ContentPlaceHolder1_gv", StringComparison.Ordinal);
            if (i < 0)
                i = html.IndexOf("id=\"GridView1\"", StringComparison.Ordinal);
            // On failure the message shows the page title or exception text to explain why.
            Assert.True(i >= 0, "no report grid in the page: " + Regex.Match(html, "<title>[^<]*</title>|Exception[^<]*").Value);
            // The grid ends at the first closing table and div after it; if none is found, the
            // rest of the page is used.
            int end = html.IndexOf("</table>\n</div>", i, StringComparison.Ordinal);
            string grid = html.Substring(i, (end < 0 ? html.Length : end) - i);
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(grid, "<[^>]+>", " ")), @"\s+", " ");
        }

        /// <summary>The links of the page to <paramref name="page"/>, decoded</summary>
        static List<string> Links(string html, string page)
        {
            // Accepts either quote, matches only hrefs that start with the page name, and decodes
            // &amp; so the links can be compared with plain URLs.
            return Regex.Matches(html, "href=[\"'](" + Regex.Escape(page) + @"\?[^""']*)[""']")
                .Select(x => WebUtility.HtmlDecode(x.Groups[1].Value)).ToList();
        }

        /// <summary>Posts back a link button of the report bar (print or Excel)</summary>
        static string Report(Browser browser, string button)
        {
            // The quote around the target may be written as &#39;; the captured group is the full
            // control name that the post-back needs.
            var target = Regex.Match(browser.Html, @"__doPostBack\((?:'|&#39;)([^'&]*\$" + button + ")(?:'|&#39;)").Groups[1].Value;
            Assert.False(string.IsNullOrEmpty(target), "no " + button + " on the page");
            return browser.PostBack(new Dictionary<string, string>(), target);
        }

        /// <summary>The cells of the Excel file's data rows (the rows after the column headers)</summary>
        static List<string[]> Sheet(Browser browser)
        {
            // The export comes as a download named .xls whose body is XML, so Browser.Html holds
            // that XML.
            Assert.Equal("application/octet-stream", browser.Response.Content.Headers.ContentType.MediaType);
            Assert.EndsWith(".xls", browser.Response.Content.Headers.ContentDisposition.FileName);
            var doc = XDocument.Parse(browser.Html);
            Assert.Equal(Ss + "Workbook", doc.Root.Name);
            var rows = doc.Descendants(Ss + "Row")
                .Select(r => r.Descendants(Ss + "Data").Select(d => d.Value).ToArray()).ToList();
            // The header row is the first with more than one cell starting with "Time"; the title
            // rows above it are skipped.
            int header = rows.FindIndex(r => r.Length > 1 && r[0] == "Time");
            Assert.True(header >= 0, "no column headers in the sheet");
            return rows.Skip(header + 1).ToList();
        }

        [Fact]
        public void S01_LettersListShowsEachLetterWithItsStateAndLinks()
        {
            var m = AddMail(new DateTime(2019, 3, 4), 31);
            var browser = Admin();
            var grid = Grid(Show(browser, "Letters.aspx", m));

            // The three letters of the day, each with its state and size; the virus letter also
            // shows "Virus".
            Assert.Contains($"10.0.0.1 {m.Alice} {m.Bob} Quarterly report {m.Tag} Sended 1200", grid);
            Assert.Contains($"192.168.1.5 {m.Carol} {m.Bob} Cheap pills {m.Tag} Filtered 80", grid);
            Assert.Contains($"10.0.0.1 {m.Alice} {m.Dave} Invoice {m.Tag} Sended Virus 900", grid);

            var trace = Links(browser.Html, "TraceLetters.aspx");
            Assert.Contains($"TraceLetters.aspx?RepDate={m.Period1}&RepDateEnd={m.Period2}&MessId={m.Blocked}", trace);
            Assert.Contains($"BlockLetters.aspx?RepDate={m.Period1}&RepDateEnd={m.Period2}&MessID={m.Blocked}", Links(browser.Html, "BlockLetters.aspx"));
            Assert.Equal(new[] { $"antivirus.aspx?RepDate={m.Period1}&RepDateEnd={m.Period2}&MessID={m.Virus}" }, Links(browser.Html, "antivirus.aspx"));

            Report(browser, "btExportAll");
            // Row.Contains compares whole cells, so only rows whose recipient is this test's Bob
            // or Dave remain.
            var rows = Sheet(browser).Where(r => r.Contains(m.Bob) || r.Contains(m.Dave)).ToList();
            Assert.Equal(3, rows.Count);
            // Skip(1) drops the time cell; the empty cell is the virus column of a letter without
            // one.
            Assert.Equal(new[] { "192.168.1.5", m.Carol, m.Bob, "Cheap pills " + m.Tag, "Filtered", "", "80" }, rows[1].Skip(1));
            Assert.Equal("Virus", rows[2][6]);
        }

        [Fact]
        public void P41_TraceLettersFromTheListShowsTheTraceOfThatMessage()
        {
            var m = AddMail(new DateTime(2019, 3, 5), 32);
            var browser = Admin();
            Show(browser, "Letters.aspx", m);
            // Only the Sent message's trace link ends in its id.
            var link = Links(browser.Html, "TraceLetters.aspx").Single(l => l.EndsWith(m.Sent));

            var grid = Grid(browser.Get("Admin/" + link));
            // Action 2 is shown as Accept, followed by weight 0 and tag 0.
            Assert.Contains($"10.0.0.1 MAIL FROM:<{m.Alice}> 250 OK 100 20 Accept 0 0", grid);
            Assert.Contains("10.0.0.1 DATA 250 queued 1200 20 Accept 0 0", grid);
            // The trace opened by the link holds only this message, so the blocked letter is
            // absent.
            Assert.DoesNotContain(m.Carol, grid);
            Report(browser, "btExportAll");                         // a post-back keeps to that message
            Assert.Contains(Sheet(browser), r => r.Contains("250 queued"));
            // Sheet parses the same stored response again.
            Assert.DoesNotContain(Sheet(browser), r => r.Contains("550 blocked"));

            // the whole period, by the period buttons of the page
            grid = Grid(Show(browser, "TraceLetters.aspx", m));
            // Action 1 shows as Block, followed by the weight and tag of the blocked row.
            Assert.Contains($"192.168.1.5 MAIL FROM:<{m.Carol}> 550 blocked 80 30 Blacklist {m.Tag} Block 5.5 1", grid);

            Report(browser, "btExportAll");
            var rows = Sheet(browser).Where(r => r.Contains("Blacklist " + m.Tag)).ToList();
            Assert.Equal(new[] { "192.168.1.5", $"MAIL FROM:<{m.Carol}>", "550 blocked", "80", "30", "Blacklist " + m.Tag, "Block", "5.5", "1" }, rows.Single().Skip(1));
        }

        [Fact]
        public void P11_PeriodButtonsSetTheDates()
        {
            var browser = Admin();
            browser.Get("Admin/Letters.aspx");
            browser.Click("btnLastMonth");
            // The first day of the current month, e.g. on day 17 it adds -16 days.
            var first = DateTime.Now.AddDays(1 - DateTime.Now.Day);
            // The last month's button sets its first day as the start and this month's first day
            // as the end.
            Assert.Equal(first.AddMonths(-1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), browser.Value("txbFDateStart"));
            Assert.Equal(first.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), browser.Value("txbFDateEnd"));
        }

        [Fact]
        public void P42_BlockLettersFromTheListShowsTheBlockReason()
        {
            var m = AddMail(new DateTime(2019, 3, 6), 33);
            var browser = Admin();
            Show(browser, "Letters.aspx", m);
            // Only the blocked letter has a block link.
            var link = Links(browser.Html, "BlockLetters.aspx").Single();
            Assert.EndsWith(m.Blocked, link);

            var grid = Grid(browser.Get("Admin/" + link));
            // State 2 shows as MailFrom, and Reason 33 shows the caption inserted into SMTPBlocks.
            Assert.Contains($"192.168.1.5 80 {m.Carol} {m.Bob} Cheap pills {m.Tag} MailFrom Blacklist {m.Tag} Blacklisted sender 33 listed", grid);

            // The sender filter matches part of the address.
            grid = Grid(Show(browser, "BlockLetters.aspx", m, new() { ["txbSender"] = "carol" + m.Tag }));
            Assert.Contains(m.Carol, grid);
            grid = Grid(Show(browser, "BlockLetters.aspx", m, new() { ["txbSender"] = "alice" + m.Tag }));
            Assert.DoesNotContain(m.Carol, grid);
            Assert.Contains("There are no data", grid);

            // A strict recipient filter with the full address.
            Show(browser, "BlockLetters.aspx", m, new() { ["txbRecipient"] = m.Bob, ["cbStrongRecipient"] = "on" });
            Report(browser, "btExportAll");
            var row = Sheet(browser).Single();
            Assert.Equal(new[] { "192.168.1.5", "80", m.Carol, m.Bob, "Cheap pills " + m.Tag, "MailFrom", "Blacklist " + m.Tag, "Blacklisted sender 33", "listed" }, row.Skip(1));
        }

        [Fact]
        public void P43_SMTPSendListsTheSentMail()
        {
            var m = AddMail(new DateTime(2019, 3, 7), 34);
            var browser = Admin();
            var html = Show(browser, "SMTPSend.aspx", m);
            Assert.Contains("value=\"Display\"", html);   // the period buttons have their texts
            var grid = Grid(html);
            Assert.Contains($"1200 {m.Alice} {m.Bob} Quarterly report {m.Tag}", grid);
            Assert.Contains($"900 {m.Alice} {m.Dave} Invoice {m.Tag}", grid);
            // The blocked letter is not in the sent mail log.
            Assert.DoesNotContain(m.Carol, grid);

            grid = Grid(Show(browser, "SMTPSend.aspx", m, new() { ["txbRecipient"] = "dave" + m.Tag }));
            Assert.Contains(m.Dave, grid);
            Assert.DoesNotContain(m.Bob, grid);

            Report(browser, "btExportAll");
            // The recipient filter leaves one row: size, sender, recipient and subject after the
            // time.
            Assert.Equal(new[] { "900", m.Alice, m.Dave, "Invoice " + m.Tag }, Sheet(browser).Single().Skip(1));
        }

        [Fact]
        public void P14_S05_PrintOfTheLettersListShowsTheSameRows()
        {
            var m = AddMail(new DateTime(2019, 3, 8), 35);
            var browser = Admin();
            // Using the tag as subject leaves only this test's three letters.
            Show(browser, "Letters.aspx", m, new() { ["txbSubject"] = m.Tag });
            var grid = Grid(Report(browser, "btPrintAll"));
            Assert.DoesNotContain("ContentPlaceHolder1", browser.Html);   // the print page, without the master
            Assert.Contains($"10.0.0.1 {m.Alice} {m.Bob} Quarterly report {m.Tag} Sended 1200", grid);
            Assert.Contains($"192.168.1.5 {m.Carol} {m.Bob} Cheap pills {m.Tag} Filtered 80", grid);
            Assert.Contains($"10.0.0.1 {m.Alice} {m.Dave} Invoice {m.Tag} Sended Virus 900", grid);
            // The print page carries no link to the blocked letters page.
            Assert.DoesNotContain("BlockLetters.aspx", browser.Html);
        }

        [Fact]
        public void P74_PrintOfTheTraceShowsTheSameRows()
        {
            var m = AddMail(new DateTime(2019, 3, 9), 36);
            var browser = Admin();
            Show(browser, "Letters.aspx", m);
            // Opens the trace of the blocked message through its link.
            browser.Get("Admin/" + Links(browser.Html, "TraceLetters.aspx").Single(l => l.EndsWith(m.Blocked)));
            var grid = Grid(Report(browser, "btPrintAll"));
            Assert.Contains($"192.168.1.5 MAIL FROM:<{m.Carol}> 550 blocked 80 30 Blacklist {m.Tag} Block 5.5 1", grid);
        }

        [Fact]
        public void P75_PrintOfTheBlockedLettersShowsTheSameRows()
        {
            var m = AddMail(new DateTime(2019, 3, 10), 37);
            var browser = Admin();
            Show(browser, "BlockLetters.aspx", m, new() { ["txbSubject"] = m.Tag });
            var grid = Grid(Report(browser, "btPrintAll"));
            Assert.Contains($"192.168.1.5 80 {m.Carol} {m.Bob} Cheap pills {m.Tag} MailFrom Blacklist {m.Tag} Blacklisted sender 37 listed", grid);
        }

        [Fact]
        public void P76_PrintOfTheSentMailShowsTheSameRows()
        {
            var m = AddMail(new DateTime(2019, 3, 11), 38);
            var browser = Admin();
            Show(browser, "SMTPSend.aspx", m, new() { ["txbSender"] = m.Alice });
            // The current-page print button, unlike btPrintAll in the other print tests.
            var grid = Grid(Report(browser, "btPrintCurrent"));
            Assert.Contains($"1200 {m.Alice} {m.Bob} Quarterly report {m.Tag}", grid);
            Assert.Contains($"900 {m.Alice} {m.Dave} Invoice {m.Tag}", grid);
        }

        [Fact]
        public void P13_IPAddressBoxNarrowsTheSMTPListAndRejectsABadOctet()
        {
            var m = AddMail(new DateTime(2019, 3, 12), 39);
            var browser = Admin();
            browser.Get("Admin/SMTP.aspx");
            // This page names its controls differently and takes the client IP as four octet
            // boxes.
            var fields = new Dictionary<string, string>
            {
                ["txtDateStart"] = m.Period1, ["mtbTimeStart"] = "00:00",
                ["txtDateEnd"] = m.Period2, ["mtbTimeEnd"] = "00:00",
                ["txtIP1"] = "192", ["txtIP2"] = "168", ["txtIP3"] = "1", ["txtIP4"] = "5",
                ["txtSender"] = "", ["txtReceiver"] = "", ["txtSubject"] = "", ["txtByteSizeFrom"] = "", ["txtByteSizeTo"] = "",
            };
            const string button = "btBuildReport";
            var html = browser.Click(button, fields);
            // Only the blocked letter came from 192.168.1.5.
            Assert.Contains(m.Carol, html);
            Assert.DoesNotContain(m.Alice, html);

            browser.Get("Admin/SMTP.aspx");
            // 300 is outside the 0–255 range of an octet, so no report is built.
            fields["txtIP1"] = "300";
            html = browser.Click(button, fields);
            Assert.Contains("Each part of the IP address must be 0-255", html);
            Assert.DoesNotContain(m.Carol, html);
        }

        [Fact]
        public void LettersFiltersNarrowTheList()
        {
            var m = AddMail(new DateTime(2019, 3, 13), 40);
            var browser = Admin();
            // Reuses one browser; Show clears the other filters each time.
            string Rows(Dictionary<string, string> f) => Grid(Show(browser, "Letters.aspx", m, f));

            // a part of the sender matches unless the match is strict (then the whole address, in any case)
            var grid = Rows(new() { ["txbSender"] = "alice" + m.Tag });
            Assert.Contains(m.Bob, grid); Assert.Contains(m.Dave, grid); Assert.DoesNotContain(m.Carol, grid);
            // A strict match needs the whole address, so a part finds nothing; the next call shows
            // the match ignores case.
            Assert.Contains("There are no data", Rows(new() { ["txbSender"] = "alice" + m.Tag, ["cbStrongSender"] = "on" }));
            grid = Rows(new() { ["txbSender"] = m.Alice.ToUpper(), ["cbStrongSender"] = "on" });
            Assert.Contains(m.Bob, grid); Assert.Contains(m.Dave, grid);

            grid = Rows(new() { ["txbRecipient"] = "dave" + m.Tag });
            Assert.Contains(m.Dave, grid); Assert.DoesNotContain(m.Bob, grid);
            grid = Rows(new() { ["txbSubject"] = "pills " + m.Tag });
            Assert.Contains(m.Carol, grid); Assert.DoesNotContain(m.Alice, grid);

            // client IP, size range and the kind of letter, with the tag as subject
            grid = Rows(new() { ["txbSubject"] = m.Tag, ["txbClientIP"] = "192.168.1.5" });
            Assert.Contains(m.Carol, grid); Assert.DoesNotContain(m.Alice, grid);
            // Of sizes 1200, 80 and 900, only 900 falls within 100–1000.
            grid = Rows(new() { ["txbSubject"] = m.Tag, ["txbSizeMin"] = "100", ["txbSizeMax"] = "1000" });
            Assert.Contains(m.Dave, grid); Assert.DoesNotContain(m.Bob, grid); Assert.DoesNotContain(m.Carol, grid);
            // The value is posted as the selected option value of the drop-down.
            grid = Rows(new() { ["txbSubject"] = m.Tag, ["ddlLetterFiltered"] = "Filtered" });
            Assert.Contains(m.Carol, grid); Assert.DoesNotContain(m.Alice, grid);
            grid = Rows(new() { ["txbSubject"] = m.Tag, ["ddlLetterFiltered"] = "Sent" });
            Assert.Contains(m.Bob, grid); Assert.Contains(m.Dave, grid); Assert.DoesNotContain(m.Carol, grid);
        }

        [Fact]
        public void BadIpOrEmptyPeriodShowsThePagesOwnMessage()
        {
            var m = AddMail(new DateTime(2019, 3, 14), 41);
            var browser = Admin();
            // The page's own message stands in the grid area in place of rows.
            var grid = Grid(Show(browser, "Letters.aspx", m, new() { ["txbClientIP"] = "10.0.abc" }));
            Assert.Contains("Incorrect IP address", grid);
            Assert.DoesNotContain(m.Alice, grid);

            // A day a year earlier, on which no test here inserts letters.
            var empty = new Mail { Day = m.Day.AddYears(-1) };
            foreach (var page in new[] { "Letters.aspx", "TraceLetters.aspx", "BlockLetters.aspx", "SMTPSend.aspx" })
                Assert.Contains("There are no data", Grid(Show(browser, page, empty)));

            // no period at all: the period's own validator, no report
            var html = Show(browser, "Letters.aspx", m, new() { ["txbFDateStart"] = "" });
            // The validator shows an asterisk and no grid is rendered.
            Assert.Matches("id=\"[^\"]*valFromDate1\"[^>]*>\\*", html);
            Assert.DoesNotContain("gvRepLetters", html);
        }

        [Fact]
        public void TraceActionsAndBlockStatesAndReasonsAreDecoded()
        {
            var day = new DateTime(2019, 3, 15);
            string tag = Id();
            // Index i is the stored Action or State value; each array holds the name expected for
            // that value.
            var actions = new[] { "None", "Block", "Accept", "SkipNext", "MAX" };
            var states = new[] { "Connect", "Helo", "MailFrom", "RcptTo", "Headers", "DataComplete", "MAX" };
            site.Sql("insert or ignore into SMTPBlocks(Id, Caption) values(42, 'Too many recipients');");
            for (int i = 0; i < actions.Length; i++)
                site.Sql($"insert into SMTPTraceLog(Time, MessId, ClientIP, SMTPRecv, SMTPSend, Rx, Tx, [rule], Action, Weigh, Tag) values('{Time(day, 10)}', '{Guid4()}', 1, 'act{i}{tag}', '250', 1, 1, '', {i}, 0, 0);");
            for (int i = 0; i < states.Length; i++)
                site.Sql($"insert into SMTPFltLog(Time, MessId, ClientIP, MessSize, MailFrom, RcptTo, Subject, State, [rule], Reason, ReasonInfo) values('{Time(day, 10)}', '{Guid4()}', 1, 1, 'st{i}{tag}@x', 'r@x', 's', {i}, '', 42, '');");
            var browser = Admin();
            // A Mail with only Day set, used just for the period.
            var when = new Mail { Day = day };

            var grid = Grid(Show(browser, "TraceLetters.aspx", when));
            for (int i = 0; i < actions.Length; i++)
                Assert.Matches($"act{i}{tag} 250 1 1 {actions[i]} ", grid);

            // The tag as part of the sender matches every "st{i}{tag}@x" row.
            grid = Grid(Show(browser, "BlockLetters.aspx", when, new() { ["txbSender"] = tag }));
            for (int i = 0; i < states.Length; i++)
                Assert.Contains($"st{i}{tag}@x r@x s {states[i]} Too many recipients", grid);
        }

        [Fact]
        public void JournalsRefuseAVisitorWhoIsNoAdministrator()
        {
            string ip = site.NewIp();
            // The user row carries the same address that the browser below connects from; no
            // administrator is created for it.
            site.Sql($"insert into Users(GUID, DisplayName, LogonName, UserIPAddr) values('{Guid4()}', 'u{Id()}', 'u{Id()}', '{ip}');");
            foreach (var page in new[] { "Letters.aspx", "TraceLetters.aspx", "BlockLetters.aspx", "SMTPSend.aspx" })
            {
                // A new browser without Login for each page.
                var html = site.Browser(ip).Get("Admin/" + page);
                Assert.Matches("id=\"ctl00_ContentPlaceHolder1_lblNoInfo\">[^<]*This module is forbidden to you", html);
                Assert.DoesNotContain("btnShow", html);
            }
        }
    }
}
