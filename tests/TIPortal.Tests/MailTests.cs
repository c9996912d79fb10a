/*
 * Seeds SMTP trace, send, filter and antivirus rows into the shared site database, then drives the
 * admin pages through a scripted browser and checks the grids, links, prints and Excel exports
 * built from those rows. AddMail writes one fixed set of three letters per test, each on its own
 * calendar day, so any report limited to that day sees only that test's rows. A random tag in
 * every address and subject tells the rows apart. Admin gives each test a fresh administrator
 * login, and Show or ShowAntivirus posts a one-day period. Grid, Content, Links, Report and Sheet
 * reduce the returned HTML or SpreadsheetML to text that the assertions can match.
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
    /// Jobs P38–P40, S02–S04, S06, P44, P73 and P77: the mail and antivirus journals of the new
    /// generation (SMTP letters with their trace, block reasons and antivirus links), their prints
    /// and Excel files, and the antispam and journals menus.
    /// </summary>
    [Collection("site")]
    public class MailTests
    {
        /// <summary>
        /// The shared fixture, through the "site" collection, that owns the database and the web
        /// site; tests of the collection use the same data, which is why every seeded row carries a
        /// tag and a day of its own.
        /// </summary>
        readonly SiteFixture site;
        public MailTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// SpreadsheetML namespace of the exported workbook; Sheet qualifies the Workbook, Row and
        /// Data element names with it.
        /// </summary>
        static readonly XNamespace Ss = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>The letters of one test on its own day, and the user whose mail had the virus</summary>
        class Mail
        {
            public DateTime Day;
            /// <summary>
            /// Random block kind, written both to SMTPBlocks and to the filter row, so the caption
            /// the page shows can only have come from this test's lookup row.
            /// </summary>
            public int Reason;
            /// <summary>
            /// Sent, Blocked, Virus and User are braced GUID strings from Guid4; the first three
            /// are the MessId values that join the trace, send, filter and antivirus rows of one
            /// letter.
            /// </summary>
            public string Tag, Sent, Blocked, Virus, User, UserName;
            public string Alice, Carol, Bob, Dave;
            /// <summary>
            /// Period1 and Period2 are this day and the next in the date format the forms take;
            /// with both times at 00:00 they span exactly one day.
            /// </summary>
            public string Period1 => Day.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            public string Period2 => Day.AddDays(1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            /// <summary>The period of one day as the report captions write it</summary>
            public string LongDay => Day.ToString("D", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The first 8 hex digits of a new GUID; used as a tag so names, addresses and subjects are
        /// unique across tests that share the database.
        /// </summary>
        static string Id() => Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// A new GUID in upper case within braces, the form the seeded MessId and user GUID columns
        /// use.
        /// </summary>
        static string Guid4() => "{" + Guid.NewGuid().ToString().ToUpper() + "}";

        /// <summary>
        /// The start of the day plus whole hours, written as a sortable SQL timestamp; for example,
        /// day 2018-04-02 and hour 10 give "2018-04-02 10:00:00".
        /// </summary>
        static string Time(DateTime day, int hour) => day.AddHours(hour).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// Puts three letters on <paramref name="day"/>: Alice to Bob sent from 10.0.0.1 (two trace lines),
        /// Carol to Bob from 192.168.1.5 blocked at MAIL FROM for a block kind of its own, and Alice to Dave
        /// sent with a virus that the antivirus found in the mail of a new user
        /// </summary>
        Mail AddMail(DateTime day)
        {
            // Every identifier is new on each call, so two calls never share a letter or user even
            // on the same day.
            var m = new Mail { Day = day, Tag = Id(), Sent = Guid4(), Blocked = Guid4(), Virus = Guid4(), User = Guid4() };
            // Next(900000) returns 0 to 899999, so the block kind falls in 100000..999999; it
            // stays well clear of 999999999, which another test uses as a kind with no SMTPBlocks
            // row.
            m.Reason = 100000 + new Random().Next(900000);
            m.UserName = "mailuser" + m.Tag;
            m.Alice = $"alice{m.Tag}@ex.com";
            m.Carol = $"carol{m.Tag}@spam.com";
            m.Bob = $"bob{m.Tag}@ex.com";
            m.Dave = $"dave{m.Tag}@ex.com";
            site.Sql($@"
insert or replace into SMTPBlocks(Id, Caption) values({m.Reason}, 'Sender on the black list {m.Tag}');
insert into Users(GUID, DisplayName, LogonName) values('{m.User}', '{m.UserName}', '{m.UserName}');
insert into SMTPTraceLog(Time, MessId, ClientIP, SMTPRecv, SMTPSend, Rx, Tx, [rule], Action, Weigh, Tag) values
  ('{Time(day, 10)}', '{m.Sent}', 167772161, 'MAIL FROM:<{m.Alice}>', '250 OK', 100, 20, '', 2, 0, 0),
  ('{Time(day, 10)}', '{m.Sent}', 167772161, 'DATA', '250 queued', 1200, 20, '', 3, 0, 0),
  ('{Time(day, 11)}', '{m.Blocked}', -1062731515, 'MAIL FROM:<{m.Carol}>', '550 blocked', 80, 30, 'Blacklist {m.Tag}', 1, 5.5, 1),
  ('{Time(day, 12)}', '{m.Virus}', 167772161, 'MAIL FROM:<{m.Alice}>', '250 OK', 900, 20, '', 2, 0, 0);
insert into SMTPSendLog(Time, MessId, MailFrom, RcptTo, Subject, Size) values
  ('{Time(day, 10)}', '{m.Sent}', '{m.Alice}', '{m.Bob}', 'Quarterly report {m.Tag}', 1200),
  ('{Time(day, 12)}', '{m.Virus}', '{m.Alice}', '{m.Dave}', 'Invoice {m.Tag}', 900);
insert into SMTPFltLog(Time, MessId, ClientIP, MessSize, MailFrom, RcptTo, Subject, State, [rule], Reason, ReasonInfo) values
  ('{Time(day, 11)}', '{m.Blocked}', -1062731515, 80, '{m.Carol}', '{m.Bob}', 'Cheap pills {m.Tag}', 2, 'Blacklist {m.Tag}', {m.Reason}, 'listed');
insert into AVLog(Time, UserGUID, Engine, Service, VirType, VirSubType, VirName, Action, Src, SrcId) values
  ('{Time(day, 12)}', '{m.User}', 6, 1, 1, 2, 'EICAR-{m.Tag}', 1, '{m.Alice}', '{m.Virus}');");
            return m;
        }

        /// <summary>A browser of a new administrator (a new login, so no saved filters of another test)</summary>
        Browser Admin()
        {
            // A new random login each time, so the report filters and sort that the site keeps per
            // user start empty.
            string login = "mt" + Id();
            site.AddAdmin(login, "pw");
            return site.Browser().Login(login, "pw");
        }

        /// <summary>Opens the SMTP letters and builds the report of the mail's day with the given filters (the others cleared)</summary>
        static string Show(Browser browser, Mail m, Dictionary<string, string> filters = null)
        {
            // The report page is loaded first so that the postback carries that page's form state.
            browser.Get("Admin/SMTP.aspx");
            var fields = new Dictionary<string, string>
            {
                ["txtDateStart"] = m.Period1, ["mtbTimeStart"] = "00:00",
                ["txtDateEnd"] = m.Period2, ["mtbTimeEnd"] = "00:00",
                ["txtSender"] = "", ["txtReceiver"] = "", ["txtSubject"] = "",
                ["txtByteSizeFrom"] = "", ["txtByteSizeTo"] = "",
                ["txtIP1"] = "", ["txtIP2"] = "", ["txtIP3"] = "", ["txtIP4"] = "",
                ["ddlLettersType"] = "All", ["ddlLettersSortType"] = "Newest first",
            };
            // Given filters override the cleared defaults key by key; a null argument keeps all
            // the defaults.
            foreach (var f in filters ?? new Dictionary<string, string>())
                fields[f.Key] = f.Value;
            // The text fields are sent empty on purpose, so no value left over from the previous
            // report of the same browser can narrow this one.
            return browser.Click("btBuildReport", fields);
        }

        /// <summary>Opens an antivirus log (P44 or S04) and shows the mail's day for the user of the virus</summary>
        static string ShowAntivirus(Browser browser, string page, Mail m)
        {
            browser.Get("Admin/" + page);
            // Only the period and the user are sent; the user list is keyed by the GUID that
            // AddMail stored in Users.
            return browser.Click("btnShow", new Dictionary<string, string>
            {
                ["txtDateStart"] = m.Period1, ["mtbTimeStart"] = "00:00",
                ["txtDateEnd"] = m.Period2, ["mtbTimeEnd"] = "00:00",
                ["ddlUser"] = m.User,
            });
        }

        /// <summary>The text of a grid of the page (its rows), without tags</summary>
        static string Grid(string html, string id)
        {
            // ASP.NET may prefix a control id with its content-placeholder naming container, so
            // both the bare id and the prefixed one are accepted.
            var m = Regex.Match(html, "<table[^>]*id=\"(?:ctl00_ContentPlaceHolder1_)?" + id + "\"");
            // On failure the message quotes the page title or the first exception text, which
            // shows which page came back instead of the report.
            Assert.True(m.Success, "no grid " + id + " in the page: " + Regex.Match(html, "<title>[^<]*</title>|Exception[^<]*").Value);
            // The grid ends at the first table closing that is directly followed by a div closing;
            // with none found, the rest of the page is used.
            int end = html.IndexOf("</table>\n</div>", m.Index, StringComparison.Ordinal);
            string grid = html.Substring(m.Index, (end < 0 ? html.Length : end) - m.Index);
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(grid, "<[^>]+>", " ")), @"\s+", " ");
        }

        /// <summary>The text of the page's content (after the menu), without tags</summary>
        static string Content(string html)
        {
            // Text before the first placeholder id (the menu and page head) is dropped; a page
            // without a placeholder, such as a print page, is kept whole.
            int i = html.IndexOf("ContentPlaceHolder1", StringComparison.Ordinal);
            string part = i < 0 ? html : html.Substring(i);
            // Script bodies are cut before the tags, or their code would end up in the text that
            // assertions search.
            part = Regex.Replace(part, "(?s)<script.*?</script>", " ");
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(part, "<[^>]+>", " ")), @"\s+", " ");
        }

        /// <summary>The links of the page to <paramref name="page"/>, decoded</summary>
        static List<string> Links(string html, string page)
        {
            // Captures the page name with its query from href values in either quote style; HTML
            // decoding turns "&amp;" back into "&" so callers can look at the MessId parameter.
            return Regex.Matches(html, "href=[\"'](" + Regex.Escape(page) + @"\?[^""']*)[""']")
                .Select(x => WebUtility.HtmlDecode(x.Groups[1].Value)).ToList();
        }

        /// <summary>Posts back a link button of the report bar (print or Excel)</summary>
        static string Report(Browser browser, string button)
        {
            // The event target is taken from the link's __doPostBack call, whose quotes may be
            // written literally or as &#39;; only a target ending in "$" plus the button name
            // matches.
            var target = Regex.Match(browser.Html, @"__doPostBack\((?:'|&#39;)([^'&]*\$" + button + ")(?:'|&#39;)").Groups[1].Value;
            Assert.False(string.IsNullOrEmpty(target), "no " + button + " on the page");
            // No extra fields are sent, so the postback carries only the form state that the
            // browser already holds.
            return browser.PostBack(new Dictionary<string, string>(), target);
        }

        /// <summary>The cells of the Excel file's data rows (the rows after the column headers, whose first is <paramref name="header"/>)</summary>
        static List<string[]> Sheet(Browser browser, string header)
        {
            // The export must arrive as a binary download named .xls, not as an HTML page.
            Assert.Equal("application/octet-stream", browser.Response.Content.Headers.ContentType.MediaType);
            Assert.EndsWith(".xls", browser.Response.Content.Headers.ContentDisposition.FileName);
            var doc = XDocument.Parse(browser.Html);
            Assert.Equal(Ss + "Workbook", doc.Root.Name);
            // Each row becomes the text values of its Data cells, in order.
            var rows = doc.Descendants(Ss + "Row")
                .Select(r => r.Descendants(Ss + "Data").Select(d => d.Value).ToArray()).ToList();
            // The first row with more than one cell whose first cell is the header is taken as the
            // column headers; one-cell rows, such as a title, are skipped.
            int index = rows.FindIndex(r => r.Length > 1 && r[0].Trim() == header);
            Assert.True(index >= 0, "no column headers in the sheet");
            // Every row after the headers is returned, so the counts in the tests are counts of
            // data rows.
            return rows.Skip(index + 1).ToList();
        }

        [Fact]
        public void P38_AntispamMenuLinksTheSpamLettersAndRules()
        {
            // The menu is checked by its exact anchors, ids and hrefs included.
            var html = Admin().Get("Admin/antispam.aspx");
            Assert.Contains("<a id=\"ctl00_ContentPlaceHolder1_hlSpamLetters\" href=\"letters.aspx\">Outgoing mail</a>", html);
            Assert.Contains("<a id=\"ctl00_ContentPlaceHolder1_hlSpamRules\" href=\"spamrules.aspx\">Spam rules</a>", html);
            Assert.Contains("Report on spam letters", html);
        }

        [Fact]
        public void P39_JournalsMenuLinksTheLettersAndTheAntivirusWhenTheyAreOn()
        {
            // The flags are saved first because the test changes site-wide settings that other
            // tests read.
            string smtp = site.Scalar("select Value from Settings where Name='SMTPServEnabled'");
            string av = site.Scalar("select Value from Settings where Name='AVEnabled'");
            var browser = Admin();
            try
            {
                // the menu of each page reads the server's antivirus flag (TI.IsAVEnabled) for the next page
                site.Sql("update Settings set Value='1' where Name in ('SMTPServEnabled', 'AVEnabled');");
                browser.Get("Admin/journals.aspx");
                var html = browser.Get("Admin/journals.aspx");
                Assert.Contains("<a id=\"ctl00_ContentPlaceHolder1_hlLetters\" href=\"SMTP.aspx\">Outgoing mail</a>", html);
                Assert.Contains("<a id=\"ctl00_ContentPlaceHolder1_hlAntiVirus\" href=\"antivirus.aspx\">Antivirus</a>", html);

                site.Sql("update Settings set Value='0' where Name in ('SMTPServEnabled', 'AVEnabled');");
                browser.Get("Admin/journals.aspx");
                html = browser.Get("Admin/journals.aspx");
                Assert.DoesNotContain("hlLetters", html);
                Assert.DoesNotContain("hlAntiVirus", html);
            }
            finally
            {
                // Puts the saved values back even when an assertion fails.
                site.Sql($"update Settings set Value='{smtp}' where Name='SMTPServEnabled'; update Settings set Value='{av}' where Name='AVEnabled';");
            }
        }

        [Fact]
        public void P40_SmtpLettersShowEachLetterWithItsStateAndLinks()
        {
            // AddMail puts these rows on 2 April 2018, a day no other test uses.
            var m = AddMail(new DateTime(2018, 4, 2));
            var browser = Admin();
            var html = Show(browser, m);
            var grid = Grid(html, "gridView");

            Assert.Contains("Outgoing mail: " + m.LongDay, Content(html));
            // One grid row per letter: client IP, sender, recipient, subject and size; the blocked
            // letter still shows its IP and size from the filter log.
            Assert.Contains($"10.0.0.1 {m.Alice} {m.Bob} Quarterly report {m.Tag} 1200 ", grid);
            Assert.Contains($"192.168.1.5 {m.Carol} {m.Bob} Cheap pills {m.Tag} 80 ", grid);
            Assert.Contains($"10.0.0.1 {m.Alice} {m.Dave} Invoice {m.Tag} 900 ", grid);
            // newest first
            Assert.True(grid.IndexOf("Invoice " + m.Tag) < grid.IndexOf("Cheap pills " + m.Tag));
            Assert.True(grid.IndexOf("Cheap pills " + m.Tag) < grid.IndexOf("Quarterly report " + m.Tag));

            // One trace link per letter, three in all.
            var trace = Links(html, "SMTPTrace.aspx");
            Assert.Equal(3, trace.Count);
            // The MessId in the link may be percent-encoded, so it is decoded before it is
            // compared with the braced GUID.
            Assert.Contains(trace, l => Uri.UnescapeDataString(l).EndsWith("&MessId=" + m.Blocked));
            // Only the blocked letter gets a block-reason link, so Single fails if there is none
            // or more than one.
            Assert.EndsWith("&MessId=" + m.Blocked, Uri.UnescapeDataString(Links(html, "SMTPFilter.aspx").Single()));
            // Only the infected letter gets an antivirus link; this one is matched without
            // unescaping and spells its parameter MessID.
            Assert.EndsWith("&MessID=" + m.Virus, Links(html, "antivirus.aspx").Single());
            Assert.Contains("smtp_mail_block.gif", html);
            Assert.Contains("mail_virus.gif", html);
        }

        [Fact]
        public void P40_SenderWithQuotesInsideItsNameIsListed()
        {
            var m = AddMail(new DateTime(2018, 4, 15));
            string id = Guid4();
            // The doubled quotes of the verbatim string become single quotes in SQL, so the sender
            // is stored as a display name with quotes around a nickname followed by the address in
            // angle brackets.
            site.Sql($@"insert into SMTPTraceLog(Time, MessId, ClientIP, SMTPRecv, SMTPSend, Rx, Tx, [rule], Action, Weigh, Tag)
                            values('{Time(m.Day, 13)}', '{id}', 167772161, 'DATA', '250 queued', 300, 20, '', 3, 0, 0);
                        insert into SMTPSendLog(Time, MessId, MailFrom, RcptTo, Subject, Size)
                            values('{Time(m.Day, 13)}', '{id}', 'Ivan ""Vanya"" Petrov <ivan{m.Tag}@ex.com>', '{m.Bob}', 'Hello {m.Tag}', 300);");
            Assert.Contains("Hello " + m.Tag, Grid(Show(Admin(), m), "gridView"));
        }

        [Fact]
        public void S02_TraceLinkShowsTheTraceOfThatLetter()
        {
            var m = AddMail(new DateTime(2018, 4, 3));
            var browser = Admin();
            Show(browser, m);
            // The link is the one for the cleanly sent letter, picked by its decoded MessId.
            var link = Links(browser.Html, "SMTPTrace.aspx").Single(l => Uri.UnescapeDataString(l).EndsWith("&MessId=" + m.Sent));

            var html = browser.Get("Admin/" + link);
            var grid = Grid(html, "gridView");
            Assert.Contains("Network communications: " + m.LongDay, Content(html));
            // Trace action 2 is shown as Accept and action 3 as SkipNext; the two zeros are the
            // weight and tag.
            Assert.Contains($"10.0.0.1 MAIL FROM:<{m.Alice}> 250 OK 100 20 Accept 0 0", grid);
            Assert.Contains("10.0.0.1 DATA 250 queued 1200 20 SkipNext 0 0", grid);
            Assert.DoesNotContain(m.Carol, grid);
        }

        [Fact]
        public void S03_BlockReasonLinkShowsWhyThatLetterWasBlocked()
        {
            var m = AddMail(new DateTime(2018, 4, 4));
            var browser = Admin();
            Show(browser, m);

            var html = browser.Get("Admin/" + Links(browser.Html, "SMTPFilter.aspx").Single());
            var grid = Grid(html, "gridView");
            Assert.Contains("The list of blocked letters: " + m.LongDay, Content(html));
            // Filter state 2 is shown as MailFrom, and the reason number is replaced by the
            // SMTPBlocks caption that AddMail stored for it.
            Assert.Contains($"192.168.1.5 80 {m.Carol} {m.Bob} Cheap pills {m.Tag} MailFrom Blacklist {m.Tag} Sender on the black list {m.Tag} listed", grid);
            Assert.DoesNotContain(m.Alice, grid);
        }

        [Fact]
        public void P44_AntivirusLinkShowsTheVirusOfThatLetter()
        {
            var m = AddMail(new DateTime(2018, 4, 5));
            var browser = Admin();
            Show(browser, m);

            // The antivirus grid is reached by following the letter's link, not by posting the
            // page's filter.
            var grid = Grid(browser.Get("Admin/" + Links(browser.Html, "antivirus.aspx").Single()), "gvRepAV");
            // The numeric engine, service, virus type, subtype and action codes of the AVLog row
            // are expected as Kaspersky, SMTP, Virus, Worm and Disinfected.
            Assert.Contains($"{m.UserName} Kaspersky SMTP Virus Worm EICAR-{m.Tag} Disinfected {m.Alice}", grid);
            Assert.Contains("Antivirus: " + m.LongDay, Content(browser.Html));

            // the whole day of the user, by the page's own filter
            grid = Grid(ShowAntivirus(browser, "antivirus.aspx", m), "gvRepAV");
            Assert.Contains($"{m.UserName} Kaspersky SMTP Virus Worm EICAR-{m.Tag} Disinfected {m.Alice}", grid);
        }

        [Fact]
        public void P16_P17_P73_PrintAndExcelOfTheLettersGiveTheSameRows()
        {
            var m = AddMail(new DateTime(2018, 4, 6));
            var browser = Admin();
            // The subject filter on the tag keeps the report to this test's three letters.
            Show(browser, m, new() { ["txtSubject"] = m.Tag });

            // The print is posted from the letters report, after which the browser is on the print
            // page.
            var grid = Grid(Report(browser, "btPrintAll"), "gridView");
            Assert.EndsWith("/Print/SMTP.aspx", browser.Url);
            // The print page has no placeholder, so it is rendered without the admin page around
            // it.
            Assert.DoesNotContain("ContentPlaceHolder1", browser.Html);
            Assert.Contains($"{m.Alice} {m.Bob} Quarterly report {m.Tag} 1200 10.0.0.1", grid);
            Assert.Contains($"{m.Carol} {m.Bob} Cheap pills {m.Tag} 80 192.168.1.5", grid);
            Assert.Contains($"{m.Alice} {m.Dave} Invoice {m.Tag} 900 10.0.0.1", grid);

            // The report is built again because the browser is still on the print page, which has
            // no export button.
            Show(browser, m, new() { ["txtSubject"] = m.Tag });
            Report(browser, "btExportAll");
            // With newest first, rows run Invoice (12:00), Cheap pills (11:00) and Quarterly
            // report (10:00).
            var rows = Sheet(browser, "The sender");
            Assert.Equal(3, rows.Count);
            // The first five cells are sender, recipient, subject, size and client IP.
            Assert.Equal(new[] { m.Alice, m.Dave, "Invoice " + m.Tag, "900", "10.0.0.1" }, rows[0].Take(5));
            Assert.Equal(new[] { m.Carol, m.Bob, "Cheap pills " + m.Tag, "80", "192.168.1.5" }, rows[1].Take(5));
            // Cell 6 holds the letter's state: the blocked letter reads "The reason", the infected
            // one "Virus" and the clean one "Sent".
            Assert.Equal("The reason", rows[1][6].Trim());
            Assert.Equal("Virus", rows[0][6].Trim());
            Assert.Equal("Sent", rows[2][6].Trim());

            // the sort by a column of the grid holds for the export of the page
            Show(browser, m, new() { ["txtSubject"] = m.Tag });
            // A grid sort postback by the Sender column, like a click on its header.
            browser.PostBack(new Dictionary<string, string> { ["__EVENTARGUMENT"] = "Sort$Sender" }, "ctl00$ContentPlaceHolder1$gridView");
            Report(browser, "btExportCurrent");
            // The current-page export follows the grid sort, so the senders come out in ascending
            // order: both Alice letters before Carol's.
            Assert.Equal(new[] { m.Alice, m.Alice, m.Carol }, Sheet(browser, "The sender").Select(r => r[0]));
        }

        [Fact]
        public void P77_PrintAndExcelOfTheAntivirusLogGiveTheSameRows()
        {
            var m = AddMail(new DateTime(2018, 4, 7));
            var browser = Admin();
            ShowAntivirus(browser, "antivirus.aspx", m);

            // The antivirus print uses a grid named GridView1.
            var grid = Grid(Report(browser, "btPrintAll"), "GridView1");
            Assert.DoesNotContain("ContentPlaceHolder1", browser.Html);
            Assert.Contains("Antivirus: " + m.LongDay, browser.Html);
            Assert.Contains($"{m.UserName} Kaspersky SMTP Virus Worm EICAR-{m.Tag} Disinfected {m.Alice}", grid);

            ShowAntivirus(browser, "antivirus.aspx", m);
            Report(browser, "btExportAll");
            // Exactly one virus row is expected for this user and day.
            var row = Sheet(browser, "Time").Single();
            // Skip(1) drops the time cell and compares the remaining cells, user through source.
            Assert.Equal(new[] { m.UserName, "Kaspersky", "SMTP", "Virus", "Worm", "EICAR-" + m.Tag, "Disinfected", m.Alice }, row.Skip(1));
        }

        [Fact]
        public void S04_AntivirusLogOfTheBusinessLayerShowsAndExportsTheVirus()
        {
            var m = AddMail(new DateTime(2018, 4, 8));
            var browser = Admin();
            // This page name differs from the other antivirus page only in letter case, and its
            // grid is named gv.
            var html = ShowAntivirus(browser, "AntiVirus.aspx", m);
            Assert.Contains("Antivirus: " + m.LongDay, Content(html));
            Assert.Contains($"{m.UserName} Kaspersky SMTP Virus Worm EICAR-{m.Tag} Disinfected {m.Alice}", Grid(html, "gv"));

            Report(browser, "btExportAll");
            var row = Sheet(browser, "Time").Single();
            Assert.Equal(new[] { m.UserName, "Kaspersky", "SMTP", "Virus", "Worm", "EICAR-" + m.Tag, "Disinfected", m.Alice }, row.Skip(1));

            // opened for one letter, the export keeps to that letter
            site.Sql($"insert into AVLog(Time, UserGUID, Engine, Service, VirType, VirSubType, VirName, Action, Src, SrcId) " +
                $"values('{Time(m.Day, 13)}', '{m.User}', 6, 1, 1, 2, 'Other-{m.Tag}', 1, '{m.Carol}', '{Guid4()}');");
            // Opening the page with the letter's MessID narrows it to the AVLog row whose SrcId
            // matches, although the user now has two rows that day.
            browser.Get($"Admin/AntiVirus.aspx?RepDate={m.Period1}&RepDateEnd={m.Period2}&GUID={m.User}&MessID={WebUtility.UrlEncode(m.Virus)}");
            Report(browser, "btExportAll");
            // Cell 6 is the virus name: time, user, engine, service, type and subtype come first.
            Assert.Equal("EICAR-" + m.Tag, Sheet(browser, "Time").Single()[6]);

            // a period without rows
            html = ShowAntivirus(browser, "AntiVirus.aspx", new Mail { Day = new DateTime(2001, 4, 8), User = m.User });
            // The 2001 period has no AVLog rows for the user, so the page shows its empty-data
            // text instead of rows.
            Assert.Contains("There are no data", Content(html));
        }

        [Fact]
        public void P18_S06_PrintOfTheBusinessLayerAntivirusLogShowsTheSameRow()
        {
            var m = AddMail(new DateTime(2018, 4, 9));
            var browser = Admin();
            ShowAntivirus(browser, "AntiVirus.aspx", m);

            var grid = Grid(Report(browser, "btPrintAll"), "gv");
            Assert.EndsWith("/Print/AntiVirusPrint.aspx", browser.Url);
            Assert.Contains("Antivirus: " + m.LongDay, browser.Html);
            Assert.Contains($"{m.UserName} Kaspersky SMTP Virus Worm EICAR-{m.Tag} Disinfected {m.Alice}", grid);
        }

        [Fact]
        public void SmtpFiltersNarrowTheLetters()
        {
            var m = AddMail(new DateTime(2018, 4, 10));
            var browser = Admin();
            // Each case pairs a filter with the subjects it must leave in the grid; each subject
            // missing from the list must be hidden.
            var cases = new (Dictionary<string, string> Filter, string[] Shown)[]
            {
                (new() { ["ddlLettersType"] = "Blocked" }, new[] { "Cheap pills" }),
                (new() { ["ddlLettersType"] = "With viruses" }, new[] { "Invoice" }),
                (new() { ["txtSender"] = "carol" + m.Tag }, new[] { "Cheap pills" }),
                (new() { ["txtReceiver"] = m.Dave }, new[] { "Invoice" }),
                (new() { ["txtSubject"] = "Quarterly report " + m.Tag }, new[] { "Quarterly report" }),
                (new() { ["txtIP1"] = "192", ["txtIP2"] = "168", ["txtIP3"] = "1", ["txtIP4"] = "5" }, new[] { "Cheap pills" }),
                (new() { ["txtIP1"] = "10", ["txtIP2"] = "0", ["txtIP3"] = "0", ["txtIP4"] = "1" }, new[] { "Quarterly report", "Invoice" }),
                (new() { ["txtByteSizeFrom"] = "800", ["txtByteSizeTo"] = "1000" }, new[] { "Invoice" }),
            };
            // The same browser is reused, and Show clears the other filters before each case, so
            // the cases do not add up.
            foreach (var c in cases)
            {
                var grid = Grid(Show(browser, m, c.Filter), "gridView");
                foreach (var subject in new[] { "Quarterly report", "Cheap pills", "Invoice" })
                {
                    // Subjects are matched with the tag, so letters of other tests never count.
                    bool shown = grid.Contains(subject + " " + m.Tag);
                    // The message names the filter and the subject that was shown or hidden
                    // wrongly.
                    Assert.True(shown == c.Shown.Contains(subject), $"{string.Join(",", c.Filter)}: {subject} {(shown ? "shown" : "hidden")}");
                }
            }
        }

        [Fact]
        public void SmtpSortAndPagerOrderAndCountTheLetters()
        {
            var m = AddMail(new DateTime(2018, 4, 11));
            // Substring(0, 14) keeps "yyyy-MM-dd 13:", and the minute is the letter number, so the
            // 30 extra letters fall at 13:00 to 13:29, after the three AddMail letters.
            var values = string.Join(",", Enumerable.Range(0, 30).Select(i =>
                $"('{Time(m.Day, 13).Substring(0, 14)}{i:00}:00', 'PG{m.Tag}-{i:00}', 167772162, 'x', 'y', 1, 1, '', 2, 0, 0)"));
            // Each send row is one second after its trace row and carries a size of 100 plus its
            // number.
            var sent = string.Join(",", Enumerable.Range(0, 30).Select(i =>
                $"('{Time(m.Day, 13).Substring(0, 14)}{i:00}:01', 'PG{m.Tag}-{i:00}', 'pager{m.Tag}@ex.com', 'x@ex.com', 'Page letter {i:00}', {100 + i})"));
            // Both inserts go in one batch so each of the 30 MessIds has a trace row and a send
            // row.
            site.Sql($"insert into SMTPTraceLog(Time, MessId, ClientIP, SMTPRecv, SMTPSend, Rx, Tx, [rule], Action, Weigh, Tag) values {values};" +
                $"insert into SMTPSendLog(Time, MessId, MailFrom, RcptTo, Subject, Size) values {sent};");
            var browser = Admin();

            // oldest first, the first page of 25 letters, then the rest on page 2
            var grid = Grid(Show(browser, m, new() { ["ddlLettersSortType"] = "Oldest first" }), "gridView");
            Assert.True(grid.IndexOf("Quarterly report " + m.Tag) < grid.IndexOf("Cheap pills " + m.Tag));
            Assert.Contains("Page letter 21", grid);
            Assert.DoesNotContain("Page letter 22", grid);
            // The pager link's quotes are encoded as &#39;, and the captured target is the grid's
            // postback name.
            var page = Regex.Match(browser.Html, @"__doPostBack\(&#39;([^&]*gridView)&#39;,&#39;Page\$2&#39;\)");
            Assert.True(page.Success, "no pager");
            // Oldest first puts the 3 AddMail letters and letters 00 to 21 on page 1 (25 rows), so
            // page 2 holds letters 22 to 29.
            grid = Grid(browser.PostBack(new Dictionary<string, string> { ["__EVENTARGUMENT"] = "Page$2" }, page.Groups[1].Value), "gridView");
            Assert.Contains("Page letter 22", grid);
            Assert.Contains("Page letter 29", grid);
            Assert.DoesNotContain("Quarterly report", grid);

            // by size: the blocked letter's size counts too
            grid = Grid(Show(browser, m, new() { ["ddlLettersSortType"] = "By size", ["txtSubject"] = m.Tag }), "gridView");
            // The subject filter leaves the three AddMail letters, sized 1200, 900 and 80, so
            // largest first gives Quarterly report, Invoice, Cheap pills.
            int quarterly = grid.IndexOf("Quarterly report"), invoice = grid.IndexOf("Invoice"), pills = grid.IndexOf("Cheap pills");
            Assert.True(quarterly < invoice && invoice < pills, grid);
        }

        [Fact]
        public void SmtpShowsItsOwnMessageForABadFilterOrAnEmptyPeriod()
        {
            var m = AddMail(new DateTime(2018, 4, 12));
            var browser = Admin();

            // 300 is above the 0 to 255 range of an address part, so the page reports it and
            // builds no report.
            var html = Show(browser, m, new() { ["txtIP1"] = "300", ["txtIP2"] = "0", ["txtIP3"] = "0", ["txtIP4"] = "1" });
            Assert.Contains("Each part of the IP address must be 0-255", html);
            Assert.DoesNotContain("Quarterly report " + m.Tag, html);

            // An empty second part with the other three filled must give the message asking for
            // all four parts.
            html = Show(browser, m, new() { ["txtIP1"] = "10", ["txtIP2"] = "", ["txtIP3"] = "0", ["txtIP4"] = "1" });
            Assert.Contains("Fill in all four parts of the IP address", html);

            // A lower size with no upper size is rejected.
            html = Show(browser, m, new() { ["txtByteSizeFrom"] = "100" });
            Assert.Contains("Fill in both sizes or none.", html);
            // A lower size above the upper size is rejected, and no letters are listed.
            html = Show(browser, m, new() { ["txtByteSizeFrom"] = "1000", ["txtByteSizeTo"] = "100" });
            Assert.Contains("The first size must be less than the second.", html);
            Assert.DoesNotContain("Quarterly report " + m.Tag, html);

            // A day with no seeded letters; the other fields of this Mail stay null because Show
            // uses only the period.
            var empty = new Mail { Day = new DateTime(1999, 1, 1) };
            html = Show(browser, empty);
            // The empty-period message is shown inside the grid.
            Assert.Contains("No letters in this period.", Grid(html, "gridView"));
        }

        [Fact]
        public void TraceAndBlockReasonsDecodeTheActionStateAndReason()
        {
            var m = AddMail(new DateTime(2018, 4, 13));
            string other = Guid4();
            // Four trace lines with actions 0 to 3 and two filter rows with states 3 and 5, one
            // with the block kind stored by AddMail and one with a kind that has no SMTPBlocks
            // row.
            site.Sql($@"
insert into SMTPTraceLog(Time, MessId, ClientIP, SMTPRecv, SMTPSend, Rx, Tx, [rule], Action, Weigh, Tag) values
  ('{Time(m.Day, 14)}', '{other}', 167772161, 'CONNECT', '220', 1, 1, 'r0', 0, 0, 0),
  ('{Time(m.Day, 14)}', '{other}', 167772161, 'RCPT TO:<x@ex.com>', '550', 1, 1, 'r1', 1, 0, 0),
  ('{Time(m.Day, 14)}', '{other}', 167772161, 'DATA', '250', 1, 1, 'r2', 2, 0, 0),
  ('{Time(m.Day, 14)}', '{other}', 167772161, 'QUIT', '221', 1, 1, 'r3', 3, 0, 0);
insert into SMTPFltLog(Time, MessId, ClientIP, MessSize, MailFrom, RcptTo, Subject, State, [rule], Reason, ReasonInfo) values
  ('{Time(m.Day, 14)}', '{other}', 167772161, 10, 'a@ex.com', 'b@ex.com', 'S1', 3, 'r', {m.Reason}, 'i1'),
  ('{Time(m.Day, 14)}', '{other}', 167772161, 10, 'a@ex.com', 'c@ex.com', 'S2', 5, 'r', 999999999, 'i2');");
            var browser = Admin();
            // The trace and block-reason pages are opened directly with the query string that the
            // letter links use; the braced MessId is URL-encoded.
            string query = $"?StartDate={m.Period1}&EndDate={m.Period2}&MessId={WebUtility.UrlEncode(other)}";

            var grid = Grid(browser.Get("Admin/SMTPTrace.aspx" + query), "gridView");
            // Action 0 is shown as None and action 1 as Block.
            Assert.Contains("CONNECT 220 1 1 r0 None", grid);
            Assert.Contains("RCPT TO:<x@ex.com> 550 1 1 r1 Block", grid);
            Assert.Contains("DATA 250 1 1 r2 Accept", grid);
            Assert.Contains("QUIT 221 1 1 r3 SkipNext", grid);

            grid = Grid(browser.Get("Admin/SMTPFilter.aspx" + query), "gridView");
            // State 3 is shown as RcptTo, and the known block kind is replaced by its caption.
            Assert.Contains($"S1 RcptTo r Sender on the black list {m.Tag} i1", grid);
            Assert.Contains("S2 DataComplete r 999999999 i2", grid);   // a block kind the server does not know stays a number
        }

        [Fact]
        public void MailJournalsShowNothingToAVisitorWhoIsNoAdministrator()
        {
            var m = AddMail(new DateTime(2018, 4, 14));
            // A browser that never logs in.
            var browser = site.Browser();
            string query = $"?StartDate={m.Period1}&EndDate={m.Period2}&MessId={WebUtility.UrlEncode(m.Blocked)}";

            // The trace and block-reason pages must answer with the login prompt and never show
            // the blocked sender.
            foreach (var page in new[] { "SMTPTrace.aspx" + query, "SMTPFilter.aspx" + query })
            {
                var html = browser.Get("Admin/" + page);
                Assert.Contains("Authorization required", html);
                Assert.DoesNotContain(m.Carol, html);
            }
            // The other journal pages must refuse the module and never show the virus name, even
            // when given a period and a MessID.
            foreach (var page in new[] { "antivirus.aspx", "AntiVirus.aspx", "antispam.aspx", "journals.aspx" })
            {
                var html = browser.Get($"Admin/{page}?RepDate={m.Period1}&RepDateEnd={m.Period2}&MessID={WebUtility.UrlEncode(m.Virus)}");
                Assert.Contains("This module is forbidden to you", html);
                Assert.DoesNotContain("EICAR-" + m.Tag, html);
            }
        }
    }
}
