/*
 * Checks the shell pages of the running site through the shared fixture. Each test creates its own
 * admin login or IP-bound user, opens a new Browser, requests a page and asserts on text in the
 * returned HTML, the final URL or the status code. Which menu was rendered is judged only by the
 * visible text of one admin-only and one user-only menu item, so the two constants below decide
 * what counts as each menu.
 */
using System.Net;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>Jobs P01–P08: the site shell and the root pages</summary>
    [Collection("site")]
    public class ShellTests
    {
        /// <summary>
        /// Injected by xUnit from the "site" collection, so every test here talks to the same
        /// running site and the same database as the other classes in that collection.
        /// </summary>
        readonly SiteFixture site;
        public ShellTests(SiteFixture site) { this.site = site; }

        const string AdminMenuItem = "The list of users";   // MasterMenu_AdminUsers, a child of AdminDefault
        const string UserMenuItem = "Network statistic";    // MasterMenu_UserNetStat, a child of UserDefault

        /// <summary>
        /// Registers a user by IP: the display and logon names are both set to name, and a Browser
        /// created with the same ip is then recognised as that user.
        /// </summary>
        void AddUser(string guid, string name, string ip)
        {
            site.Sql($"insert into Users(GUID, DisplayName, LogonName, UserIPAddr) values('{guid}', '{name}', '{name}', '{ip}');");
        }

        [Fact]
        public void P01_MasterMenuFollowsTheVisitor()
        {
            site.AddAdmin("p01admin", "pw1");
            // A Browser made without an ip gets a new address that no Users row holds, so it
            // visits as nobody.
            var anonymous = site.Browser();
            var html = anonymous.Get("Default.aspx");
            Assert.DoesNotContain(AdminMenuItem, html);
            Assert.DoesNotContain(UserMenuItem, html);
            Assert.Contains("Copyright", html);

            html = site.Browser().Login("p01admin", "pw1").Get("Default.aspx");
            Assert.Contains(AdminMenuItem, html);
            Assert.Contains("Logoff.aspx", html);
        }

        [Fact]
        public void P03_HomeShowsRootText()
        {
            var html = site.Browser().Get("");
            Assert.Contains("<br/>Welcome to the web portal of Traffic Inspector.", html);
        }

        [Fact]
        public void P04_LoginMakesTheAdministratorTheVisitor()
        {
            site.AddAdmin("p04admin", "right");
            var browser = site.Browser();
            // A wrong password leaves the browser unauthenticated; the 401 is read from Response,
            // which holds the last request made by this browser.
            browser.Login("p04admin", "wrong");
            Assert.Equal(HttpStatusCode.Unauthorized, browser.Response.StatusCode);
            Assert.DoesNotContain(AdminMenuItem, browser.Get("Default.aspx"));

            // The same browser logs in again, so the earlier failure must not stick to its
            // session.
            browser.Login("p04admin", "right");
            Assert.Contains("You are logged in to the portal.", browser.Html);
            Assert.Contains(AdminMenuItem, browser.Get("Default.aspx"));
        }

        [Fact]
        public void P04_UserByIpSeesTheUserMenuOnly()
        {
            string ip = site.NewIp();
            AddUser("{A0000000-0000-0000-0000-000000000004}", "p04user", ip);
            // The request comes from the seeded IP, so no login is needed for the user menu to
            // appear.
            var html = site.Browser(ip).Get("Default.aspx");
            Assert.Contains(UserMenuItem, html);
            Assert.DoesNotContain(AdminMenuItem, html);
        }

        [Fact]
        public void P05_AFailingPageLeadsToTheErrorPage()
        {
            // a print page opened without its report in a new session
            var browser = site.Browser();
            Assert.Contains("<br/>An error occurred", browser.Get("Print/AdminTrafficPrint.aspx"));
            // Url holds the path reached after redirects, so this proves the failing page
            // redirected to the error page rather than rendering the error text itself.
            Assert.StartsWith("/Err.aspx", browser.Url);
        }

        [Fact]
        public void P06_AgentDownloadShowsItsText()
        {
            Assert.Contains("<br/>The Traffic Inspector agent", site.Browser().Get("AgentDownload.aspx"));
        }

        [Fact]
        public void P07_WebAgentOpensTheAgentAndReturnsHome()
        {
            var html = site.Browser().Get("Webag.aspx");
            Assert.Contains("window.open('/user/tiagent.xml", html);
            // Only the script text is checked; the script itself is never run.
            Assert.Contains("substring(0, loc_len - 10) + 'Default.aspx'", html);
        }

        [Fact]
        public void P08_LogoffForgetsTheLogin()
        {
            site.AddAdmin("p08admin", "pw8");
            var browser = site.Browser().Login("p08admin", "pw8");
            Assert.Contains(AdminMenuItem, browser.Get("Default.aspx"));
            browser.Get("Logoff.aspx");
            // Html now holds the page reached after the logoff redirect, which must show the menu
            // of an anonymous visitor.
            Assert.EndsWith("/Default.aspx", browser.Url);
            Assert.DoesNotContain(AdminMenuItem, browser.Html);
        }
    }
}
