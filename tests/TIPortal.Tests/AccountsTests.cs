/*
 * Tests of the administrator pages for client cards, adding funds, messages, clients, groups,
 * billing settings, account groups and tariff details, plus the gate that keeps other visitors
 * out. Each test puts its rows straight into the database through the shared site fixture, using
 * helpers that build tariffs, groups and users with fresh GUIDs and names. It then drives the
 * pages with a Browser logged in as a newly added administrator, posting form fields built by F.
 * Results are checked twice: in the HTML, by picking inputs and labels whose ids end with a given
 * suffix, and in the stored rows, read back with Scalar.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>Jobs P49–P57 (admin accounts, billing and settings) and P02 (the console master)</summary>
    [Collection("site")]
    public class AccountsTests
    {
        /// <summary>
        /// Shared by every class in the "site" collection, so the database is shared too; tests
        /// keep apart by giving each row a unique name or GUID rather than by cleaning up.
        /// </summary>
        readonly SiteFixture site;
        public AccountsTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// The "B" format puts braces around the hyphenated digits, and upper-casing gives the
        /// {XXXXXXXX-...} form that is stored in the GUID columns and matched in page markup.
        /// </summary>
        static string NewGuid() => Guid.NewGuid().ToString("B").ToUpperInvariant();
        /// <summary>
        /// The "N" format has no hyphens, so the first 8 characters are hex digits: Unique("adm")
        /// gives something like "adm3f2a9c1e".
        /// </summary>
        static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Every call adds a separate administrator with its own login and signs in a new browser,
        /// so two calls give two independent sessions; P02 relies on this.
        /// </summary>
        Browser Admin()
        {
            string login = Unique("adm");
            site.AddAdmin(login, "pw");
            return site.Browser().Login(login, "pw");
        }

        /// <summary>
        /// Stores BillType 2, Credit 50 and currency RUB, which is why the amounts on the pages end
        /// in " RUB". The values are pasted into the SQL text, so a name must not contain a quote.
        /// </summary>
        string AddTariff(string name, double price = 1.5, double trafExclude = 0)
        {
            string guid = NewGuid();
            site.Sql($"insert into TariffDesc(GUID, DisplayName, BillType, Price, TrafExclude, Credit, Currency) " +
                $"values('{guid}', '{name}', 2, {price}, {trafExclude}, 50, 'RUB');");
            return guid;
        }

        /// <summary>
        /// When no tariff is given, the empty string is stored rather than NULL.
        /// </summary>
        string AddGroup(string name, string tariff = "")
        {
            string guid = NewGuid();
            site.Sql($"insert into UserGroups(GUID, DisplayName, Tariff) values('{guid}', '{name}', '{tariff}');");
            return guid;
        }

        /// <summary>
        /// The logon name is the display name. UserIPAddr2 is fixed to 0.0.0.0. A billState of 2 is
        /// the normal case; AddCash_RefusesStoppedAccounts passes 0 to get a stopped account.
        /// </summary>
        string AddUser(string name, string group, string tariff, double cash, double balance, string ip = "", int billState = 2)
        {
            string guid = NewGuid();
            site.Sql($"insert into Users(GUID, DisplayName, LogonName, OwnerGroup, Tariff, Cash, Balance, BillState, UserIPAddr, UserIPAddr2) " +
                $"values('{guid}', '{name}', '{name}', '{group}', '{tariff}', {cash}, {balance}, {billState}, '{ip}', '0.0.0.0');");
            return guid;
        }

        /// <summary>
        /// Reads the arguments as key, value, key, value. F("a", "1", "b", "2") gives {a: 1, b: 2}.
        /// A later duplicate key overwrites the earlier one, and an odd count throws on the missing
        /// value. Null values go into the dictionary unchanged; tests use them to post a checkbox
        /// as cleared.
        /// </summary>
        static Dictionary<string, string> F(params string[] pairs)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                d[pairs[i]] = pairs[i + 1];
            return d;
        }

        /// <summary>
        /// WebForms prefixes client ids with their container, so the match takes any id that ends
        /// in "_" + id and returns the whole first input tag. It returns "" when there is none,
        /// which makes the Contains checks on it fail.
        /// </summary>
        static string Input(string html, string id) =>
            Regex.Match(html, "<input[^>]*id=\"[^\"]*_" + id + "\"[^>]*>").Value;

        // the text of a label (amounts are formatted with leading blanks)
        static string Span(string html, string id) =>
            Regex.Match(html, "<span id=\"[^\"]*_" + id + "\"[^>]*>(.*?)</span>", RegexOptions.Singleline).Groups[1].Value.Trim();

        /// <summary>Opens the client card of a client through the client selecter</summary>
        static string OpenCard(Browser admin, string user)
        {
            // The page is loaded first so the btnSelect postback has a form and view state to post
            // back to.
            admin.Get("Admin/Users.aspx");
            return admin.Click("btnSelect", F("ddlClients", user));
        }

        [Fact]
        public void P02_ConsoleOpensTheAdminStartPageWithoutTheMenuTree()
        {
            var admin = Admin();
            // The console=mmc query string switches the page to its console form.
            var html = admin.Get("Admin/Default.aspx?console=mmc");
            Assert.Contains("Add_cash.aspx", html);
            Assert.DoesNotContain("tvMM", html);
            Assert.DoesNotContain("tvMM", admin.Get("Admin/sendmsg.aspx"));   // the session keeps the console

            // A second administrator's session, opened without the query string, still gets the
            // menu tree, so the console form belongs to one session only.
            Assert.Contains("tvMM", Admin().Get("Admin/Default.aspx"));
        }

        [Fact]
        public void P49_AdminStartPageLinksTheAdministratorsTasks()
        {
            // The check covers the exact anchor markup, link text included, for each of the four
            // tasks.
            var html = Admin().Get("Admin/Default.aspx");
            Assert.Contains("href=\"Add_cash.aspx\">Add of funds</a>", html);
            Assert.Contains("href=\"sendmsg.aspx\">The message-the Sender</a>", html);
            Assert.Contains("href=\"reports.aspx\">The reports</a>", html);
            Assert.Contains("href=\"events.aspx\">Event Log</a>", html);
        }

        [Fact]
        public void P50_ClientCardShowsGroupTariffAndBalance()
        {
            string tariff = AddTariff(Unique("p50tar"));
            string groupName = Unique("p50grp");
            string user = AddUser(Unique("p50usr"), AddGroup(groupName), tariff, 1234.5, 80, "10.50.0.1");
            // The usage row gives the tariff a money-traffic amount of 3, which the card shows as
            // "3.00 RUB" on the tariff line checked below.
            site.Sql($"insert into TariffData([User], Tariff, MoneyTraffic) values('{user}', '{tariff}', 3);");

            var html = OpenCard(Admin(), user);
            Assert.Equal(groupName, Span(html, "lblGroupName"));
            // Money is shown with two decimals and a blank as the thousands separator, so 1234.5
            // becomes "1 234.50 RUB".
            Assert.Equal("1 234.50 RUB", Span(html, "TarifCash"));
            Assert.Equal("80.00 RUB", Span(html, "TarifBalance"));
            Assert.Equal("10.50.0.1", Span(html, "UserIDLogonIP"));
            // The tariff's display name is followed by " Tariff plan by default" and then, in the
            // next cell, the padded amount.
            Assert.Matches("p50tar\\w+ Tariff plan by default</td><td>\\s*3.00 RUB", html);
        }

        [Fact]
        public void P51_AddCashRaisesTheClientsBalance()
        {
            string user = AddUser(Unique("p51usr"), "", AddTariff(Unique("p51tar")), 100, 80);
            // The administrator is made here, not through Admin(), because the login is needed
            // later to check the name written to the log.
            string login = Unique("adm");
            site.AddAdmin(login, "pw");
            var admin = site.Browser().Login(login, "pw");
            // a group marked for deletion is no choice
            string kept = AddGroup(Unique("p51grp")), deleted = AddGroup(Unique("p51del"));
            // This attribute row with value '1' is what marks the second group as deleted for the
            // Add_cash page.
            site.Sql($"insert into AdvAttrValues(ObjGUID, AttrGUID, Value) values('{deleted}', '{{8B33AF25-734A-4F64-985A-BF5FE64D6006}}', '1');");
            admin.Get("Admin/Add_cash.aspx");
            Assert.Contains(kept, admin.Html);
            Assert.DoesNotContain(deleted, admin.Html);
            admin.Click("btnSelect", F("ddlAccounts", user));
            Assert.Equal("80.00 RUB", Span(admin.Html, "lblBalance"));

            // Checking the visible-comment box makes the note stored with a leading '!'. The
            // amount of 25.5 is added to both fields: Cash goes from 100 to 125.5 and Balance from
            // 80 to 105.5.
            var html = admin.Click("btnAddCash", F("txbFCashToAdd", "25.5", "AdmNote", "thanks", "chbUserVisComment", "on"));
            Assert.Contains("Checking was added succesfully: 25.5 RUB.", html);
            Assert.Equal("105.50 RUB", Span(html, "lblBalance"));
            // SQLite concatenation shows the stored reals as 125.5 and 105.5.
            Assert.Equal("125.5|105.5", site.Scalar($"select Cash || '|' || Balance from Users where GUID = '{user}'"));
            // the note starts with '!': the client sees it; the administrator is named
            Assert.Equal(login + "|!thanks", site.Scalar($"select AdminName || '|' || AdminNote from UserLog where LogRef = " +
                $"(select LogRef from UserBillLog where GUID = '{user}' order by RowID desc limit 1)"));
            // The client card reads back the same new balance, so the page and the card agree.
            Assert.Equal("105.50 RUB", Span(OpenCard(admin, user), "TarifBalance"));
        }

        [Fact]
        public void AddCash_GoesToAnAccountGroup()
        {
            string accGroup = NewGuid();
            site.Sql($"insert into AccGroups(GUID, DisplayName, Tariff, Cash, Balance, BillState) " +
                $"values('{accGroup}', '{Unique("p51acc")}', '{AddTariff(Unique("p51tar"))}', 500, 450, 2);");
            var admin = Admin();
            admin.Get("Admin/Add_cash.aspx");
            // Setting ddlGroups to "AccGroups" switches the account list to account groups, so
            // ddlAccounts then takes an account group's GUID.
            admin.Click("btnSelect", F("ddlGroups", "AccGroups", "ddlAccounts", accGroup));
            var html = admin.Click("btnAddCash", F("txbFCashToAdd", "10"));
            Assert.Equal("460.00 RUB", Span(html, "lblBalance"));
            // 500 + 10 = 510 and 450 + 10 = 460, stored as reals and so shown as "510.0" and
            // "460.0".
            Assert.Equal("510.0|460.0", site.Scalar($"select Cash || '|' || Balance from AccGroups where GUID = '{accGroup}'"));
        }

        [Fact]
        public void AddCash_RefusesStoppedAccountsAndWhatIsNoNumber()
        {
            string tariff = AddTariff(Unique("p51tar"));
            // billState 0 makes a stopped account, for which the add button must be rendered
            // disabled.
            string stopped = AddUser(Unique("p51stop"), "", tariff, 10, 10, billState: 0);
            var admin = Admin();
            admin.Get("Admin/Add_cash.aspx");
            admin.Click("btnSelect", F("ddlAccounts", stopped));
            Assert.Contains("disabled=\"disabled\"", Input(admin.Html, "btnAddCash"));
            Assert.Contains("title=\"Editing of transfer\"", Input(admin.Html, "btnAddCash"));

            string user = AddUser(Unique("p51usr"), "", tariff, 10, 10);
            admin.Click("btnSelect", F("ddlAccounts", user));
            // "ten" is not a number, so no success message appears and the stored balance stays at
            // 10.0.
            var html = admin.Click("btnAddCash", F("txbFCashToAdd", "ten"));
            Assert.DoesNotContain("Checking was added", html);
            Assert.Equal("10.0", site.Scalar($"select Balance from Users where GUID = '{user}'"));
        }

        [Fact]
        public void P52_PopUpReachesTheClientsHomePage()
        {
            // NewIp gives a fresh address, so the client browser below is recognised as this user
            // alone.
            string ip = site.NewIp();
            string group = AddGroup(Unique("p52grp"));
            string user = AddUser(Unique("p52usr"), group, AddTariff(Unique("p52tar")), 10, 10, ip);
            var admin = Admin();
            admin.Get("Admin/sendmsg.aspx");
            // Posting back with ddlUserGroup as the event target reloads the user list for the
            // chosen group, which must then contain the user.
            admin.PostBack(F("ddlUserGroup", group), "ddlUserGroup");
            Assert.Contains(user, admin.Html);
            admin.Click("btnSend", F("ddlUser", user, "txaMsg", "Please pay your bill"));

            // A browser coming from the user's IP sees the message on the client home page.
            Assert.Contains("Please pay your bill", site.Browser(ip).Get("User/Default.aspx"));
        }

        [Fact]
        public void P53_AddClientThenEditIt()
        {
            string group = AddGroup(Unique("p53grp"));
            string name = Unique("p53usr");
            var admin = Admin();
            admin.Get("Admin/addclient.aspx");
            // The first btnAdd with a name that is not yet stored creates the client. Later btnAdd
            // clicks on the same page update that record.
            var html = admin.Click("btnAdd", F("tbName", name, "ddlUserGroup", group));
            Assert.Contains("Registers are added", html);
            // The GUID is found by name and group. A non-empty result means the row was stored.
            string user = site.Scalar($"select GUID from Users where DisplayName = '{name}' and OwnerGroup = '{group}'");
            Assert.NotEqual("", user);

            html = admin.Click("btnAdd", F("mtbIPAddr1", "10.53.0.7", "mtbMAC", "00-1a-2b-3c-4d-5e", "tbLogin", name,
                "tbPswd", "secret", "tbEmail", name + "@example.org", "cbStaticARP", "on"));
            Assert.Contains("Data are updated", html);
            // The page shows each IP octet padded to three digits and the MAC in upper case.
            Assert.Contains("value=\"010.053.000.007\"", Input(html, "mtbIPAddr1"));
            Assert.Contains("value=\"00-1A-2B-3C-4D-5E\"", Input(html, "mtbMAC"));
            // saved again as the page shows them, the addresses stay the same
            admin.Click("btnAdd");
            // After the padded values are posted back, the IP is stored unpadded, the MAC without
            // separators, and the static ARP box as -1.
            Assert.Equal($"10.53.0.7|001A2B3C4D5E|{name}|secret|{name}@example.org|-1",
                site.Scalar($"select UserIPAddr || '|' || UserMAC || '|' || LogonName || '|' || Password || '|' || UserEMail || '|' || StaticARP from Users where GUID = '{user}'"));

            // opened again by his name and saved, the client stays in his group
            admin.Get("Admin/addclient.aspx");
            // The name is given without a group, and then the record is saved again; OwnerGroup
            // must not change.
            admin.Click("btnAdd", F("tbName", name));
            admin.Click("btnAdd");
            Assert.Equal(group, site.Scalar($"select OwnerGroup from Users where GUID = '{user}'"));

            Assert.Contains($">{name}</option>", admin.Get("Admin/Users.aspx"));
        }

        [Fact]
        public void AddClient_WithoutIpMacLoginOrEmailIsRefused()
        {
            string name = Unique("p53none");
            var admin = Admin();
            admin.Get("Admin/addclient.aspx");
            // Creates the client by name only.
            admin.Click("btnAdd", F("tbName", name));
            // A save that has no IP, MAC, login or e-mail is refused. The "|" result below shows
            // that both the note and the login stayed empty.
            var html = admin.Click("btnAdd", F("tbNote", "no address"));
            Assert.Matches("lblInfo\"[^>]*>Authorization required", html);
            Assert.Equal("|", site.Scalar($"select Note || '|' || LogonName from Users where DisplayName = '{name}'"));

            // A login on its own is enough for the save to pass.
            html = admin.Click("btnAdd", F("tbLogin", name));
            Assert.Matches("lblInfo\"[^>]*>Data are updated", html);
        }

        [Fact]
        public void AddClient_NameOfAnExistingClientOpensItAndANameIsNeeded()
        {
            string name = Unique("p53old");
            string user = AddUser(name, "", "", 0, 0, "10.53.1.1");
            var admin = Admin();
            admin.Get("Admin/addclient.aspx");
            // Clicking add with no name gives the "Enter the name" notice.
            Assert.Matches("lblInfo\"[^>]*>Enter the name", admin.Click("btnAdd"));

            // The name already exists, so the existing record is opened: its padded IP is shown
            // and no second row is added.
            var html = admin.Click("btnAdd", F("tbName", name));
            Assert.DoesNotContain("Registers are added", html);
            Assert.Contains("value=\"010.053.001.001\"", Input(html, "mtbIPAddr1"));
            Assert.Equal("1", site.Scalar($"select count(*) from Users where DisplayName = '{name}'"));
        }

        [Fact]
        public void AddClient_TariffDefaultsLeaveTheOtherSettingsInPlace()
        {
            string name = Unique("p53def");
            var admin = Admin();
            admin.Get("Admin/addclient.aspx");
            admin.Click("btnAdd", F("tbName", name));
            // the client's own billing and net statistics settings are left to the defaults
            admin.Click("btnAdd", F("tbLogin", name, "cbBillDefault", "on", "cbNSDef", "on", "ntbNSTop", "0", "cbIsDialIn", "on"));
            // All three checked boxes are stored as -1.
            Assert.Equal("-1|-1|-1", site.Scalar($"select BillDefault || '|' || NetStatDef || '|' || IsDialIn from Users where DisplayName = '{name}'"));
            // After the save the net statistics default box is still rendered checked.
            Assert.Contains("checked", Input(admin.Html, "cbNSDef"));
        }

        [Fact]
        public void AddClient_MacComesFromTheServerByIp()
        {
            AddUser(Unique("p53mac"), "", "", 0, 0, "10.53.2.2");
            site.Sql("update Users set UserMAC = '0A0B0C0D0E0F' where UserIPAddr = '10.53.2.2';");
            var admin = Admin();
            admin.Get("Admin/addclient.aspx");
            admin.Click("btnAdd", F("tbName", Unique("p53new")));
            var html = admin.Click("btnMAC", F("mtbIPAddr1", "10.53.2.2"));
            Assert.Contains("value=\"0A0B0C0D0E0F\"", Input(html, "mtbMAC"));

            html = admin.Click("btnMAC", F("mtbIPAddr1", "10.53.2.3"));
            Assert.Matches("lblInfo\"[^>]*>The MAC address of 10.53.2.3 is unknown", html);
        }

        [Fact]
        public void P54_AddUserGroupAndItsBilling()
        {
            string name = Unique("p54grp");
            var admin = Admin();
            admin.Get("Admin/addgroup.aspx");
            var html = admin.Click("btnAdd", F("tbName", name, "tbNote", "first"));
            Assert.Contains("Registers are added", html);
            string group = site.Scalar($"select GUID from UserGroups where DisplayName = '{name}'");
            Assert.NotEqual("", group);

            // cbBillDefault is posted as null, which clears the group's use of the default billing
            // so that its own type, price and currency are saved. The unchecked box is stored as
            // 0.
            html = admin.Click("btnAdd", F("tbNote", "second", "cbBillDefault", null, "rblBillType", "3", "ntbPrice", "2.75", "tbUnit", "USD"));
            Assert.Contains("Data are updated", html);
            Assert.Contains("value=\"2.75\"", Input(html, "ntbPrice"));
            Assert.Equal("second|0|3|2.75|USD", site.Scalar($"select Note || '|' || BillDefault || '|' || BillType || '|' || Price || '|' || Currency from UserGroups where GUID = '{group}'"));

            // The new group is offered in the group list on the add-client page.
            Assert.Contains($">{name}</option>", admin.Get("Admin/addclient.aspx"));
        }

        [Fact]
        public void P55_DefaultBillingSettingsAreSaved()
        {
            var admin = Admin();
            var html = admin.Get("Admin/cln_cmn.aspx");
            // Takes the name of the first checkbox input on the page, which stands for the first
            // hour of the access-time grid. It must start out checked.
            string firstHour = Regex.Match(html, "<input id=\"[^\"]*\" type=\"checkbox\" name=\"([^\"]*)\"").Groups[1].Value;
            Assert.Contains("checked", Regex.Match(html, "<input[^>]*name=\"" + Regex.Escape(firstHour) + "\"[^>]*>").Value);

            // Posting that box as null clears it. The daily-time radio value "1" is stored as -1,
            // and the access-time setting then starts with 'N'.
            html = admin.Click("btnSave", F("ntbPrice", "4.5", "tbUnit", "UAH", "rblBillType", "1", "rblTimeDaily", "1", firstHour, null));
            Assert.Contains("Data are updated", html);
            Assert.Equal("4.5|UAH|1|-1|N", site.Scalar("select (select Value from Settings where Name = 'BillCommon_Price') || '|' || " +
                "(select Value from Settings where Name = 'BillCommon_Currency') || '|' || (select Value from Settings where Name = 'BillCommon_BillType') || '|' || " +
                "(select Value from Settings where Name = 'BillCommon_TimeDaily') || '|' || (select substr(Value, 1, 1) from Settings where Name = 'BillCommon_AccessTime')"));

            // A new session reloads the page. It shows the price with two decimals and the box
            // still cleared, so the values came from the stored settings.
            html = Admin().Get("Admin/cln_cmn.aspx");
            Assert.Contains("value=\"4.50\"", Input(html, "ntbPrice"));
            Assert.Contains("value=\"UAH\"", Input(html, "tbUnit"));
            Assert.DoesNotContain("checked", Regex.Match(html, "<input[^>]*name=\"" + Regex.Escape(firstHour) + "\"[^>]*>").Value);
        }

        [Fact]
        public void P56_AccountGroupCardShowsItsAccount()
        {
            string tariffName = Unique("p56tar");
            string tariff = AddTariff(tariffName);
            string accGroup = NewGuid();
            string name = Unique("p56acc");
            // Both statements run in one Sql call. The usage row uses the account group's GUID in
            // the [User] column.
            site.Sql($"insert into AccGroups(GUID, DisplayName, Tariff, Cash, Balance, BillState) values('{accGroup}', '{name}', '{tariff}', 300, -20, 2);" +
                $"insert into TariffData([User], Tariff, MoneyTraffic) values('{accGroup}', '{tariff}', 7);");

            // The braces of the GUID are escaped for the query string.
            var html = Admin().Get("Admin/AccGroup.aspx?AccGroupUkey=" + Uri.EscapeDataString(accGroup));
            Assert.Equal(name, Span(html, "lblDisplayName"));
            Assert.Equal("300.00 RUB", Span(html, "TarifCash"));
            // A negative balance is rendered in red, with blanks between the minus sign and the
            // amount.
            Assert.Matches("TarifBalance\" style=\"color:Red;\">-\\s*20.00 RUB", html);
            Assert.Matches(tariffName + " Tariff plan by default</td><td>\\s*7.00 RUB", html);
        }

        [Fact]
        public void P57_TariffDetailsOfTheSelectedClient()
        {
            string tariffName = Unique("p57tar");
            // Price 1.5 and a traffic exclusion of 100.
            string tariff = AddTariff(tariffName, 1.5, 100);
            string name = Unique("p57usr");
            string user = AddUser(name, "", tariff, 10, 10);
            // Byte counts of 10 MiB received and 2 MiB sent, money traffic 3.
            site.Sql($"insert into TariffData([User], Tariff, RxBytes, TxBytes, BillTraffic, MoneyTraffic) values('{user}', '{tariff}', 10485760, 2097152, 2, 3);");
            var admin = Admin();
            // Opening the card first selects the client in the session. Tariff.aspx gets only the
            // tariff in its URL, yet it must show this client's name.
            OpenCard(admin, user);

            var html = admin.Get("Admin/Tariff.aspx?TariffUkey=" + Uri.EscapeDataString(tariff));
            Assert.Equal(name, Span(html, "lblUserDisplayName"));
            Assert.Equal(tariffName + " Tariff plan by default", Span(html, "lblTariff"));
            // Byte counts use commas between thousands, unlike the blank used for money.
            Assert.Equal("10,485,760", Span(html, "lblRxBytes"));
            Assert.Equal("2,097,152", Span(html, "lblTxBytes"));
            Assert.Equal("3.00 RUB", Span(html, "lblTrafAcc"));
        }

        [Fact]
        public void P09_AdminGateShowsNothingToOthersThanAdministrators()
        {
            string ip = site.NewIp();
            string user = AddUser(Unique("p50tiu"), "", "", 10, 10, ip);
            // A browser from the client's IP that has not logged in as an administrator.
            var client = site.Browser(ip);
            foreach (var page in new[] { "Admin/Users.aspx", "Admin/Add_cash.aspx", "Admin/AccGroup.aspx", "Admin/Tariff.aspx" })
            {
                var html = client.Get(page);
                // These pages refuse with the administrator notice and leave out the data
                // container.
                Assert.Contains("You are not administrator", html);
                Assert.DoesNotContain("divAllData", html);
            }
            foreach (var page in new[] { "Admin/Default.aspx", "Admin/addclient.aspx", "Admin/addgroup.aspx", "Admin/cln_cmn.aspx" })
                Assert.Contains("You are not user", client.Get(page));
            Assert.DoesNotContain("btnSend", client.Get("Admin/sendmsg.aspx"));
            // The client list does not expose the user's GUID to the client.
            Assert.DoesNotContain(user, client.Get("Admin/Users.aspx"));
        }
    }
}
