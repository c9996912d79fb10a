/*
 * Tests of the antispam letters and rules pages, the plain-text SpamControl API, and the
 * content-rating report with its Excel export. Each test seeds its rows with SQL, switching the
 * antispam plug-in row on or off first, and then drives the pages as a fresh administrator or
 * calls the API with an anonymous browser. A random token is built into every sender, subject,
 * expression and host, so the page filters and SQL checks pick out this test's rows among those
 * other tests leave in the shared database. Helpers cut out the table row around a piece of text,
 * read the __doPostBack target of a link, and post image-button clicks the way a browser does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>Jobs P45–P48: antispam letters, rules, the plain-text antispam API and the content-rating log</summary>
    [Collection("site")]
    public class AntiSpamTests
    {
        readonly SiteFixture site;
        public AntiSpamTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// GUID of the Plugins row that LoadPlugin switches on and off.
        /// </summary>
        const string AntiSpamPlugin = "{B66DC77F-282C-41C5-A49C-9626364155C9}";

        /// <summary>Form fields to post</summary>
        class Form : Dictionary<string, string> { }

        /// <summary>
        /// The first 10 hex digits of a GUID, used as a per-test token.
        /// </summary>
        static string Token() => Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// The hyphenated digits in upper case inside braces, the same form as the stored GUIDs.
        /// </summary>
        static string NewGuid() => "{" + Guid.NewGuid().ToString().ToUpper() + "}";

        /// <summary>
        /// "insert or replace" flips the single row whatever its state: -1 means loaded and 0 means
        /// not. Tests call this with true first because another test may have left it off.
        /// </summary>
        void LoadPlugin(bool loaded)
        {
            site.Sql($"insert or replace into Plugins(GUID, DisplayName, Loaded) values('{AntiSpamPlugin}', 'AntiSpam', {(loaded ? -1 : 0)});");
        }

        /// <summary>
        /// Adding the same login twice is not expected, so callers build the login from the test's
        /// token.
        /// </summary>
        Browser Admin(string login)
        {
            site.AddAdmin(login, "pw");
            return site.Browser().Login(login, "pw");
        }

        /// <summary>
        /// Only the GUID, display name and logon name are set.
        /// </summary>
        string AddUser(string name)
        {
            string guid = NewGuid();
            site.Sql($"insert into Users(GUID, DisplayName, LogonName) values('{guid}', '{name}', '{name}');");
            return guid;
        }

        string AddLetter(string user, string from, string subject, int tag)
        {
            string id = NewGuid();
            site.Sql("insert into AntiSpamMessages(ID, MessId, UserGUID, Time, MailFrom, RcptTo, Subject, Tag) values(" +
                $"'{id}', '{id}@mail', '{user}', datetime('now'), '{from}', 'rcpt@corp.test', '{subject}', {tag});");
            return id;
        }

        /// <summary>The table row of the page that holds the text</summary>
        static string Row(string html, string text)
        {
            // Finds the first occurrence of the text, then goes back to the nearest "<tr" and
            // forward to the next "</tr>". The text must therefore sit inside a table row, and the
            // slice stops before the closing tag.
            int at = html.IndexOf(text, StringComparison.Ordinal);
            Assert.True(at >= 0, "no row with " + text);
            int start = html.LastIndexOf("<tr", at, StringComparison.Ordinal);
            int end = html.IndexOf("</tr>", at, StringComparison.Ordinal);
            return html.Substring(start, end - start);
        }

        /// <summary>The __doPostBack target of a link whose id ends with the given one (in a part of the page)</summary>
        static string Target(string html, string idEnd)
        {
            // WebForms renders __doPostBack('ctl..$..$id','') with the quotes encoded as &#39;.
            // The capture is the whole unique name that ends in $ + idEnd, taken from the first
            // match, so callers pass a single row to get that row's link.
            var m = Regex.Match(html, @"__doPostBack\(&#39;([^&]*\$" + Regex.Escape(idEnd) + @")&#39;");
            Assert.True(m.Success, "no link " + idEnd);
            return m.Groups[1].Value;
        }

        /// <summary>Clicks an image button: the browser posts its click point</summary>
        static string ClickImage(Browser b, string id, Form fields)
        {
            // The fields are copied so the caller's form is not changed.
            var all = new Dictionary<string, string>(fields);
            // An image button is recognised on postback by its name.x and name.y fields. Any
            // coordinates will do, so 4,4 is posted.
            all[b.Name(id) + ".x"] = "4";
            all[b.Name(id) + ".y"] = "4";
            return b.PostBack(all);
        }

        [Fact]
        public void P45_TaggedLettersAreListedAndReTagged()
        {
            LoadPlugin(true);
            string t = Token();
            string user = AddUser("p45u" + t);
            string spam = AddLetter(user, "spam" + t + "@bad.test", "Pills " + t, 0);
            AddLetter(user, "friend" + t + "@good.test", "Lunch " + t, 1);

            var b = Admin("p45adm" + t);
            b.Get("Admin/letters.aspx");
            // Filtering on the token limits the list to this test's two letters.
            string html = b.Click("btnShow", new Form { ["txtSender"] = t });
            Assert.Contains("Pills " + t, html);
            Assert.Contains("Lunch " + t, html);
            Assert.Contains("mail_part.gif", Row(html, "Pills " + t));
            Assert.Contains("mail_good.gif", Row(html, "Lunch " + t));

            // check the spam letter and tag it bad
            string box = Regex.Match(Row(html, "Pills " + t), "name=\"([^\"]*chbChange)\"").Groups[1].Value;
            // Only the spam letter's box is posted as checked, so only it gets the bad tag.
            ClickImage(b, "imBad", new Form { [box] = "on" });
            Assert.Equal("-1", site.Scalar($"select Tag from AntiSpamMessages where ID='{spam}'"));

            // the next load shows the new tag, and the tag filter finds it
            b.Get("Admin/letters.aspx");
            html = b.Click("btnShow", new Form { ["txtSender"] = t });
            Assert.Contains("mail_block.gif", Row(html, "Pills " + t));
            // The status filter value -1 lists only letters tagged bad.
            html = b.Click("btnShow", new Form { ["txtSender"] = t, ["ddlStatusType"] = "-1" });
            Assert.Contains("Pills " + t, html);
            Assert.DoesNotContain("Lunch " + t, html);
        }

        [Fact]
        public void P45_TraceOpensTheSmtpTraceOfTheLetter()
        {
            LoadPlugin(true);
            string t = Token();
            string user = AddUser("p45t" + t);
            string id = AddLetter(user, "trace" + t + "@bad.test", "Traced " + t, -1);
            // The trace row is joined to the letter through its message id, ID + "@mail".
            site.Sql("insert into SMTPTraceLog(Time, MessId, ClientIP, SMTPRecv, SMTPSend, Rx, Tx, [rule], Action, Weigh, Tag) values(" +
                $"datetime('now'), '{id}@mail', 167772161, 'HELO trace{t}', '250 OK', 100, 10, 'rule{t}', 1, 0.5, -1);");

            var b = Admin("p45tadm" + t);
            b.Get("Admin/letters.aspx");
            string html = b.Click("btnShow", new Form { ["txtSender"] = "trace" + t });
            // Posts the trace link found in the letter's own row. The reply must be 200 and show
            // the traced SMTP exchange and rule.
            string html2 = b.PostBack(new Form(), Target(Row(html, "Traced " + t), "lbTrace"));
            Assert.Equal(HttpStatusCode.OK, b.Response.StatusCode);
            Assert.Contains("HELO trace" + t, html2);
            Assert.Contains("rule" + t, html2);
        }

        [Fact]
        public void P46_RulesAreAddedMovedEditedAndRemoved()
        {
            LoadPlugin(true);
            string t = Token();
            string a = "alpha" + t, c = "gamma" + t, d = "delta" + t;
            var b = Admin("p46adm" + t);
            b.Get("Admin/spamrules.aspx");
            foreach (string expr in new[] { a, "beta" + t, c })
            {
                // btnAddRule opens an empty rule editor and btnSaveRule stores it. Each new rule
                // is appended after the others, which the order check below relies on.
                b.Click("btnAddRule");
                b.Click("btnSaveRule", new Form { ["tbExpr"] = expr });
            }
            string html = b.Html;
            Assert.True(html.IndexOf(a) < html.IndexOf("beta" + t) && html.IndexOf("beta" + t) < html.IndexOf(c));
            // A rule saved with only an expression gets Context 15 and Tag -1.
            Assert.Equal("15|-1", site.Scalar($"select Context || '|' || Tag from AntiSpamRules where Expression='{a}'"));

            // select beta by its expression and move it up
            string select = Regex.Match(Row(html, "beta" + t), @"&#39;(Select\$\d+)&#39;").Groups[1].Value;
            b.PostBack(new Form { ["__EVENTARGUMENT"] = select }, Target(html, "gvLst"));
            html = b.Click("btnUpRule");
            Assert.True(html.IndexOf("beta" + t) < html.IndexOf(a) && html.IndexOf(a) < html.IndexOf(c));
            // The order is checked in the database too, through Position.
            Assert.Equal("beta" + t + "," + a + "," + c, site.Scalar(
                $"select group_concat(Expression) from (select Expression from AntiSpamRules where Expression like '%{t}' order by Position)"));

            // edit gamma: another expression, the sender only, a good tag
            html = b.PostBack(new Form(), Target(Row(html, c), "lbEdit"));
            Assert.Equal(c, b.Value("tbExpr"));
            // Body, receiver and subject are posted empty while the sender box keeps its loaded
            // state, and tag 1 is chosen. The rule is then stored with Context 4 and Tag 1.
            html = b.Click("btnSaveRule", new Form { ["tbExpr"] = d, ["cbBody"] = "", ["cbReceiver"] = "", ["cbSubject"] = "", ["rblTag"] = "1" });
            // Checking for c followed by "<" looks for the old expression as the end of a cell's
            // text.
            Assert.DoesNotContain(c + "<", html);
            Assert.Contains("mail_good.gif", Row(html, d));
            Assert.Equal("4|1", site.Scalar($"select Context || '|' || Tag from AntiSpamRules where Expression='{d}'"));

            // remove alpha
            html = b.PostBack(new Form(), Target(Row(html, a), "lbDelete"));
            Assert.DoesNotContain(a, html);
            Assert.True(html.IndexOf("beta" + t) < html.IndexOf(d));
            Assert.Equal("0", site.Scalar($"select count(*) from AntiSpamRules where Expression='{a}'"));
            // Rules are shared by every letter, so this test's rules are deleted at the end.
            site.Sql($"delete from AntiSpamRules where Expression like '%{t}';");
        }

        [Fact]
        public void P46_RuleOrderAndRuleChecks()
        {
            LoadPlugin(true);
            string t = Token();
            var b = Admin("p46radm" + t);
            b.Get("Admin/spamrules.aspx");
            b.Click("btnAddRule");
            b.Click("btnSaveRule", new Form { ["tbExpr"] = "first" + t });
            b.Click("btnAddRule");
            string html = b.Click("btnSaveRule", new Form { ["tbExpr"] = "last" + t });

            // the new rule goes last; moving the last rule down keeps the order
            string select = Regex.Match(Row(html, "last" + t), @"&#39;(Select\$\d+)&#39;").Groups[1].Value;
            b.PostBack(new Form { ["__EVENTARGUMENT"] = select }, Target(html, "gvLst"));
            html = b.Click("btnDownRule");
            Assert.True(html.IndexOf("first" + t) < html.IndexOf("last" + t));
            // The new rule holds the highest Position, so moving the last rule down leaves the
            // order as it was.
            Assert.Equal("last" + t, site.Scalar("select Expression from AntiSpamRules order by Position desc limit 1"));

            // a rule that is no regular expression, or has no field, is refused
            b.Click("btnAddRule");
            // The unbalanced "(" is not a valid regular expression, so the save fails.
            html = b.Click("btnSaveRule", new Form { ["tbExpr"] = "(bad" + t });
            Assert.Contains("Error while adding rule", html);
            b.Click("btnAddRule");
            // With all four field boxes cleared, the save is refused.
            html = b.Click("btnSaveRule", new Form { ["tbExpr"] = "nofield" + t, ["cbBody"] = "", ["cbReceiver"] = "", ["cbSender"] = "", ["cbSubject"] = "" });
            Assert.Contains("All fields should be filled", html);
            // Only the two valid rules were stored.
            Assert.Equal("2", site.Scalar($"select count(*) from AntiSpamRules where Expression like '%{t}'"));

            // the selected last rule removed, moving up has nothing to move
            html = b.Get("Admin/spamrules.aspx");
            select = Regex.Match(Row(html, "last" + t), @"&#39;(Select\$\d+)&#39;").Groups[1].Value;
            // Selects the last rule on a freshly loaded page, then deletes it through its own
            // row's link.
            html = b.PostBack(new Form { ["__EVENTARGUMENT"] = select }, Target(html, "gvLst"));
            b.PostBack(new Form(), Target(Row(html, "last" + t), "lbDelete"));
            // With the selected rule gone, moving up still renders the list with the first rule in
            // it.
            Assert.Contains("first" + t, b.Click("btnUpRule"));
            site.Sql($"delete from AntiSpamRules where Expression like '%{t}';");
        }

        [Fact]
        public void P47_SpamControlAnswersInPlainText()
        {
            LoadPlugin(true);
            string t = Token();
            // get_config must return this setting value exactly.
            site.Sql($"insert or replace into Settings(Name, Value) values('AntiSpamConfig', 'threshold={t}');");
            string user = AddUser("p47u" + t);
            string id = AddLetter(user, "p47" + t + "@bad.test", "Api " + t, 0);
            var b = site.Browser();

            Assert.Equal("threshold=" + t, b.Get("Admin/SpamControl.aspx?action=get_config"));
            // The reply is plain text, not a page.
            Assert.StartsWith("text/plain", b.Response.Content.Headers.ContentType.ToString());

            // The reply names the tagged message id after "tagged_".
            Assert.Equal($"Success: message is tagged_{id}@mail", b.Get($"Admin/SpamControl.aspx?action=tag_message&message_id={id}@mail&tag=1"));
            Assert.Equal("1", site.Scalar($"select Tag from AntiSpamMessages where ID='{id}'"));

            // An unknown action gives an empty body with status 200.
            Assert.Equal("", b.Get("Admin/SpamControl.aspx?action=unknown"));
            Assert.Equal(HttpStatusCode.OK, b.Response.StatusCode);
            // A request with no action gets this fixed reply.
            Assert.Equal("Beep... Beep... It's Lunohod-1", b.Get("Admin/SpamControl.aspx"));
        }

        [Fact]
        public void P47_TaggingRules()
        {
            LoadPlugin(true);
            string t = Token();
            string user = AddUser("p47r" + t);
            string id = AddLetter(user, "p47r" + t + "@bad.test", "Rule " + t, 1);
            var b = site.Browser();

            // only spam (-1) and ham (1) are tags of the API; the plug-in tags only letters it knows
            Assert.Equal("SpamControl Error: Bad tag", b.Get($"Admin/SpamControl.aspx?action=tag_message&message_id={id}&tag=0"));
            Assert.Equal("SpamControl Error: No message id", b.Get("Admin/SpamControl.aspx?action=tag_message&tag=-1"));
            // A message id that matches no letter makes the plug-in refuse the tag, so the stored
            // tag stays 1.
            Assert.Equal("SpamControl Error: Plug-in failed to tag the message", b.Get($"Admin/SpamControl.aspx?action=tag_message&message_id=none{t}&tag=-1"));
            Assert.Equal("1", site.Scalar($"select Tag from AntiSpamMessages where ID='{id}'"));

            // the letters page tags the checked letters only, with "undefined" too
            var admin = Admin("p47radm" + t);
            admin.Get("Admin/letters.aspx");
            admin.Click("btnShow", new Form { ["txtSender"] = "p47r" + t });
            // No box is posted as checked, so the bad tag changes nothing.
            ClickImage(admin, "imBad", new Form());
            Assert.Equal("1", site.Scalar($"select Tag from AntiSpamMessages where ID='{id}'"));
            string box = Regex.Match(Row(admin.Html, "Rule " + t), "name=\"([^\"]*chbChange)\"").Groups[1].Value;
            // The undefined button stores tag 0 for the checked letter.
            ClickImage(admin, "imUnDef", new Form { [box] = "on" });
            Assert.Equal("0", site.Scalar($"select Tag from AntiSpamMessages where ID='{id}'"));
        }

        [Fact]
        public void AntiSpam_PagesNeedThePluginAndAnAdministrator()
        {
            string t = Token();
            string user = AddUser("asp" + t);
            AddLetter(user, "asp" + t + "@bad.test", "Hidden " + t, 0);
            var b = Admin("aspadm" + t);
            try
            {
                // With the plug-in row off, both pages show the licence notice and leave out their
                // controls, and the API gives its own reply.
                LoadPlugin(false);
                Assert.Contains("Full licence needed", b.Get("Admin/letters.aspx"));
                Assert.Contains("Full licence needed", b.Get("Admin/spamrules.aspx"));
                Assert.DoesNotContain("btnAddRule", b.Html);
                Assert.Equal("Plugin disabe", site.Browser().Get("Admin/SpamControl.aspx?action=get_config"));
            }
            finally
            {
                // Switched back on in finally, so a failed check does not leave the shared row off
                // for other tests.
                LoadPlugin(true);
            }
            // An anonymous visitor is refused even with the plug-in loaded.
            string html = site.Browser().Get("Admin/letters.aspx");
            Assert.Contains("This module is forbidden to you", html);
            Assert.DoesNotContain("btnShow", html);
        }

        /// <summary>
        /// Adds a log row with engine 12 and filter "Kids". A category above 0 also adds a
        /// RatingItem linking the row to that content category; 0 leaves the row without one.
        /// </summary>
        void AddRating(string user, string host, string request, string content, int blocked, int category)
        {
            string guid = NewGuid();
            site.Sql("insert into RatingLog(GUID, Engine, Time, UserGUID, Request, Host, ContentName, IsBlocked, FilterName) values(" +
                $"'{guid}', 12, datetime('now'), '{user}', '{request}', '{host}', '{content}', {blocked}, 'Kids'); " +
                (category > 0 ? $"insert into RatingItem(LogRef, ContentID) values('{guid}', {category});" : ""));
        }

        [Fact]
        public void P48_ContentRatingListsFiltersAndExports()
        {
            string t = Token();
            string user = AddUser("p48u" + t);
            AddRating(user, "games." + t + ".test", "http://games." + t + ".test/play?a=1&b=2", "Games", 1, 0);
            AddRating(user, "news." + t + ".test", "http://news." + t + ".test/today", "News", 0, 0);

            var b = Admin("p48adm" + t);
            b.Get("Admin/ContentRating.aspx");
            // Filtering on the token's host suffix limits the report to this test's two rows.
            string html = b.Click("btBuildReport", new Form { ["txbHost"] = t + ".test" });
            string games = Row(html, "games." + t);
            Assert.Contains("p48u" + t, games);
            Assert.Contains("NetPolice", games);
            Assert.Contains("Blocked", games);
            // In the link's href the & of the query is encoded as &amp;.
            Assert.Contains("href=\"http://games." + t + ".test/play?a=1&amp;b=2\"", games);
            Assert.Contains("news." + t, html);

            // The "blocked" type keeps only rows whose IsBlocked is 1.
            html = b.Click("btBuildReport", new Form { ["txbHost"] = t + ".test", ["ddlRequestsType"] = "blocked" });
            Assert.Contains("games." + t, html);
            Assert.DoesNotContain("news." + t, html);

            // Excel gives the rows of the report as a SpreadsheetML workbook
            b.Click("btBuildReport", new Form { ["txbHost"] = t + ".test", ["ddlRequestsType"] = "all" });
            // Posting the export link returns the workbook body as an attachment named with .xls.
            string xls = b.PostBack(new Form(), Target(b.Html, "btExportAll"));
            Assert.Equal("attachment", b.Response.Content.Headers.ContentDisposition.DispositionType);
            Assert.EndsWith(".xls", b.Response.Content.Headers.ContentDisposition.FileName);
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var doc = XDocument.Parse(xls);
            Assert.Equal(ss + "Workbook", doc.Root.Name);
            // Keeps only 8-cell rows whose second cell is a host ending in this test's suffix,
            // which drops header and other rows.
            var rows = doc.Descendants(ss + "Row")
                .Select(r => r.Elements(ss + "Cell").Select(c => c.Value.Trim()).ToList())
                .Where(r => r.Count == 8 && r[1].EndsWith(t + ".test")).ToList();
            Assert.Equal(2, rows.Count);
            var row = rows.Single(r => r[1] == "games." + t + ".test");
            // Cells 2 to 7 hold the raw request, the engine, the user, the content name, the block
            // state and the filter; in the export the & is not encoded.
            Assert.Equal(new[] { "http://games." + t + ".test/play?a=1&b=2", "NetPolice", "p48u" + t, "Games", "Blocked", "Kids" }, row.Skip(2));

            // the sort by a column of the grid holds for the export
            site.Sql($"update RatingLog set Time = datetime(Time, '-1 second') where Host = 'games.{t}.test';");
            b.Get("Admin/ContentRating.aspx");
            b.Click("btBuildReport", new Form { ["txbHost"] = t + ".test" });
            // Sorting the grid by Host is a postback with the argument Sort$Host.
            b.PostBack(new Form { ["__EVENTARGUMENT"] = "Sort$Host" }, Target(b.Html, "gridView"));
            xls = b.PostBack(new Form(), Target(b.Html, "btExportAll"));
            Assert.True(xls.IndexOf("games." + t) < xls.IndexOf("news." + t));
        }

        [Fact]
        public void P48_FiltersByUserAndContentCategory()
        {
            string t = Token();
            // A random id from 9000 to 9998, replaced if present, so the category row is unlikely
            // to clash with another test's.
            int category = 9000 + new Random().Next(999);
            site.Sql($"insert or replace into ContentCategory(ContentCategoryId, DisplayName) values({category}, 'Cat{t}');");
            string first = AddUser("p48a" + t);
            string second = AddUser("p48b" + t);
            AddRating(first, "rated." + t + ".test", "http://rated." + t + ".test/", "Cat" + t, 0, category);
            AddRating(second, "plain." + t + ".test", "http://plain." + t + ".test/", "", 0, 0);

            var b = Admin("p48fadm" + t);
            b.Get("Admin/ContentRating.aspx");
            // Filtering by the category keeps only the row linked to it.
            string html = b.Click("btBuildReport", new Form { ["txbHost"] = t + ".test", ["ddListContType"] = category.ToString() });
            Assert.Contains("rated." + t, html);
            Assert.DoesNotContain("plain." + t, html);

            // the second item of the list is "not classified"
            string types = Regex.Match(html, "<select[^>]*ddListContType\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            // Option values are HTML-decoded before they are posted back.
            var values = Regex.Matches(types, "value=\"([^\"]*)\"").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
            html = b.Click("btBuildReport", new Form { ["txbHost"] = t + ".test", ["ddListContType"] = values[1] });
            Assert.Contains("plain." + t, html);
            Assert.DoesNotContain("rated." + t, html);

            // The first list entry does not filter by category, so the ddlUser choice alone
            // narrows the report to the first user's row.
            html = b.Click("btBuildReport", new Form { ["txbHost"] = t + ".test", ["ddListContType"] = values[0], ["ddlUser"] = first });
            Assert.Contains("rated." + t, html);
            Assert.DoesNotContain("plain." + t, html);

            // A host suffix that matches no row gives the "No data" notice.
            html = b.Click("btBuildReport", new Form { ["txbHost"] = "none" + t + ".test" });
            Assert.Contains("No data", html);
        }
    }
}
