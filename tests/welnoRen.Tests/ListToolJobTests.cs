/*
 * Drives the started site's list pages over HTTP: the record grid and form, adding a column, the
 * list wizard, the import, and the address and duplicate checks. Data is set up through
 * ListRecordJobTests.Make and the model, and the outcome is checked through a fresh Server after
 * the HTTP client is disposed. Post sends one postback, requires a 302 redirect and fetches its
 * target, updating the caller's url through ref. A wizard is a chain of Post calls in which url
 * always holds the page the next step posts from. The constructor starts the site only when
 * SiteFixture.Available is true.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// J22's pages, J25 to J27: the list's grid and a record's form, the import, the address and
    /// duplicate checks, whose work is done by their pages, over the started site.
    /// </summary>
    [Collection("Server")]
    public class ListToolJobTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        /// <summary>
        /// Both fixtures are injected by xUnit; the site is started from the server fixture only
        /// when a site can run.
        /// </summary>
        public ListToolJobTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        /// <summary>
        /// %5c is the URL-encoded backslash between account and mailing name; the list name's space
        /// is written as +.
        /// </summary>
        private static string List(string mailing)
        {
            return "list.aspx?mlg=acme%5c" + mailing + "&type=receiver&listname=Receivers+list";
        }

        /// <summary>
        /// Posts the page back as its control (the name's end) does, with the given fields (name
        /// endings and values), and follows the redirect.
        /// </summary>
        private static string Post(HttpClient client, ref string url, string page, string control, params string[] fields)
        {
            // Fields come in pairs of name ending and value, after the control that raises the
            // postback.
            HttpResponseMessage answer = SiteFixture.PostBack(client, url, page, control, fields);
            // Only 302 Found counts as success; otherwise the message carries the status and the
            // page body.
            Assert.True(answer.StatusCode == HttpStatusCode.Found, url + " answered " + answer.StatusCode + ": " + answer.Content.ReadAsStringAsync().Result);
            // The redirect target, with its leading slash trimmed, becomes url for the next
            // request, which is how chained calls know their page.
            url = answer.Headers.Location.OriginalString.TrimStart('/');
            return client.GetStringAsync(url).Result;
        }

        private static string[] Emails(string mailing)
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing m = server.Accounts["acme"].Mailings[mailing];
                // Reads the Email column of every record through its own connection, in list
                // order.
                return m.ListManager.GetMilList(m.Receivers[0]).GetRecords().Rows.Cast<System.Data.DataRow>().Select(r => r["Email"] as string).ToArray();
            }
        }

        [SiteFact]
        public void J22_TheGridShowsFortyRecordsAPageAndTheFormRefusesABadAddress()
        {
            // 45 records, numbered 1 to 45 in both address and first name.
            ListRecordJobTests.Make("ListGrid", Enumerable.Range(1, 45).Select(i => new[] { "m" + i + "@example.org", "M" + i }));
            using (HttpClient client = _site.SignedInClient())
            {
                // With forty records a page, page 2 holds only records 41 to 45, so exactly five
                // addresses match.
                string url = List("ListGrid") + "&p=2";
                string page = client.GetStringAsync(url).Result;
                Assert.Equal(new[] { "m41@example.org", "m42@example.org", "m43@example.org", "m44@example.org", "m45@example.org" },
                    Regex.Matches(page, @"m\d+@example\.org").Cast<Match>().Select(m => m.Value).ToArray());

                // The records part's "add" argument redirects to the record form.
                page = Post(client, ref url, page, "_wpRecords", "__EVENTARGUMENT", "add");
                Assert.StartsWith("record.aspx?", url);
                // The form's URL is kept because the failed save moves url to the error page.
                string form = url;
                // A malformed address sent as the first field makes the save redirect to the error
                // page.
                Post(client, ref url, page, "_sb$ctl00", "ctl01$v$innerCtrl", "zoe(at)example.org", "ctl02$v$innerCtrl", "Zoe");
                Assert.StartsWith("error.aspx?", url);
                // The same form HTML is posted again with a valid address, and this time the save
                // returns to the list.
                Post(client, ref form, page, "_sb$ctl00", "ctl01$v$innerCtrl", "zoe@example.org", "ctl02$v$innerCtrl", "Zoe");
                Assert.StartsWith("list.aspx?", form);
            }
            // 45 seeded records plus the one saved through the form make 46, with the new one
            // last.
            Assert.Equal(46, Emails("ListGrid").Length);
            Assert.Equal("zoe@example.org", Emails("ListGrid").Last());
        }

        [SiteFact]
        public void J22_ADateTypedInTheRecordFormIsSaved()
        {
            ListRecordJobTests.Make("ListDate", ListRecordJobTests.People.Take(1));
            using (HttpClient client = _site.SignedInClient())
            {
                string url = List("ListDate");
                // The tools part's "addcolumn" opens the column form, where a DateTime column
                // named Born is saved.
                string page = Post(client, ref url, client.GetStringAsync(url).Result, "_wpTools", "__EVENTARGUMENT", "addcolumn");
                page = Post(client, ref url, page, "_sb$Save", "_txtName", "Born", "_lstDataType", "DateTime");
                page = Post(client, ref url, page, "_wpRecords", "__EVENTARGUMENT", "add");
                // The new column's date control takes the date as month, day and year.
                Post(client, ref url, page, "_sb$ctl00", "ctl01$v$innerCtrl", "ann@example.org", "ctl02$v$innerCtrl", "Ann", "ctl04$v$innerCtrl$cl", "05/17/1990");
            }
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing m = server.Accounts["acme"].Mailings["ListDate"];
                System.Data.DataRow ann = m.ListManager.GetMilList(m.Receivers[0]).GetRecords().Rows.Cast<System.Data.DataRow>().Last();
                // Only the date part is compared, so any time of day stored with it does not
                // matter.
                Assert.Equal(new System.DateTime(1990, 5, 17), System.Convert.ToDateTime(ann["Born"]).Date);
            }
        }

        /// <summary>
        /// A mailing of one receiver whose project folder holds members.csv with the given text.
        /// </summary>
        private static void MembersFile(string mailing, string csv)
        {
            // Seeds one receiver, then writes the CSV text into the mailing's project folder,
            // where the wizard's file choice looks for it.
            ListRecordJobTests.Make(mailing, ListRecordJobTests.People.Take(1));
            using (Server server = ServerManager.CreateInstance())
                File.WriteAllText(Path.Combine(server.Accounts["acme"].Mailings[mailing].ProjectDirectory, "members.csv"), csv);
        }

        /// <summary>
        /// From the lists page (url), adds a list named Members through the wizard over members.csv
        /// as a Text source, and answers the page that follows the file's choice.
        /// </summary>
        private static string WizardOnMembersFile(HttpClient client, ref string url)
        {
            // Adds a list from the lists page, names it Members, picks a Text source and then the
            // CSV file; url ends on the page after the file choice.
            string page = Post(client, ref url, client.GetStringAsync(url).Result, "_wpLists", "__EVENTARGUMENT", "add");
            page = Post(client, ref url, page, "_btNext", "_txtName", "Members");
            page = Post(client, ref url, page, "_btNext", "_dplSources", "Text");
            return Post(client, ref url, page, "_btNext", "_fb", "members.csv");
        }

        [SiteFact]
        public void AListMadeByTheWizardWithNoLastNameColumnOpensAtOnce()
        {
            MembersFile("ListNoLastName", "Email,FirstName,LastName\r\nada@example.org,Ada,Lovelace\r\n");
            using (HttpClient client = _site.SignedInClient())
            {
                string url = "lists.aspx?mlg=acme%5cListNoLastName&type=receivers";
                string page = WizardOnMembersFile(client, ref url);
                page = Post(client, ref url, page, "_btNext", "_lstField", null);
                // First name is mapped to its column and last name is left unmapped, though the
                // file has a LastName column.
                page = Post(client, ref url, page, "_btNext", "_ddlFirstName", "FirstName", "_ddlLastName", "");
                page = Post(client, ref url, page, "_btNext");
                Post(client, ref url, page, "_sb$Save");

                // The new list's page is reached by putting its name in the list URL; it must
                // answer 200 and show the imported row.
                HttpResponseMessage list = client.GetAsync(List("ListNoLastName").Replace("Receivers+list", "Members")).Result;
                Assert.Equal(HttpStatusCode.OK, list.StatusCode);
                Assert.Contains("ada@example.org", list.Content.ReadAsStringAsync().Result);
            }
        }

        [SiteFact]
        public void J20_GoingBackToTheSameFileKeepsTheQueryTypedForIt()
        {
            MembersFile("ListBack", "Email,FirstName\r\nada@example.org,Ada\r\n");
            using (HttpClient client = _site.SignedInClient())
            {
                string url = "lists.aspx?mlg=acme%5cListBack&type=receivers";
                string page = WizardOnMembersFile(client, ref url);
                // A query with a WHERE clause is typed for the file before stepping back twice to
                // the file choice.
                page = Post(client, ref url, page, "_btNext", "_txtSql", "SELECT * FROM [members#csv] WHERE FirstName = 'Ada'");
                page = Post(client, ref url, page, "_btPrevious");
                page = Post(client, ref url, page, "_btPrevious");
                page = Post(client, ref url, page, "_btNext", "_fb", "members.csv");
                // Choosing the same file again shows the typed query, with its quotes
                // HTML-encoded.
                Assert.Contains("WHERE FirstName = &#39;Ada&#39;", page);
            }
        }

        /// <summary>
        /// Chooses for each field of the list the source's column of its name.
        /// </summary>
        private static string[] ByName(string page)
        {
            // Holds pairs of select name and option value, in the shape Post takes.
            List<string> mapping = new List<string>();
            // Each repeater row of the mapping page is one list field with a select of source
            // columns.
            foreach (Match row in Regex.Matches(page, "<tr class=\"rpt[a-z]*item\">(.*?)</tr>", RegexOptions.Singleline))
            {
                Match select = Regex.Match(row.Value, "name=\"([^\"]*_ddlFields)\"");
                // The field's label is the row's text before its first select, with tags, &nbsp;
                // and whitespace removed: a row starting "<td>Email&nbsp;</td>" gives "Email".
                string field = Regex.Replace(row.Groups[1].Value.Split(new[] { "<select" }, 2, System.StringSplitOptions.None)[0], "<[^>]*>|&nbsp;|\\s", "");
                // The option whose text equals that label gives the column index to post; it may
                // already be marked selected.
                Match column = Regex.Match(row.Value, "<option (?:selected=\"selected\" )?value=\"(\\d+)\">" + Regex.Escape(field) + "</option>");
                // A row with no select or no column of the same name is left out, so that field is
                // posted unmapped.
                if (select.Success && column.Success)
                    mapping.AddRange(new[] { select.Groups[1].Value, column.Groups[1].Value });
            }
            return mapping.ToArray();
        }

        [SiteFact]
        public void J25_AnImportCountsTheRecordsThatCameInAndListsTheRowsThatFailed()
        {
            ListRecordJobTests.Make("ListImport", ListRecordJobTests.People.Take(2));
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListImport"];
                // MemberNo gets a unique index, so an imported row that repeats a member number
                // must fail.
                mailing.ListManager.GetMilList(mailing.Receivers[0]).GetColumnFactory(mailing.Receivers[0]).CreateColumn("MemberNo", ColumnDataType.Text, 10, ColumnIndexation.WithoutDuplicates, false, false);
                // Four rows: the third repeats the first's member number and the fourth has no
                // address.
                File.WriteAllText(Path.Combine(mailing.ProjectDirectory, "newcomers.csv"),
                    "Email,FirstName,MemberNo\r\nfrank@example.org,Frank,M-100\r\ngrace@example.org,Grace,M-200\r\nhenry@example.org,Henry,M-100\r\n,Ivy,M-300\r\n");
            }
            using (HttpClient client = _site.SignedInClient())
            {
                string url = List("ListImport");
                string page = Post(client, ref url, client.GetStringAsync(url).Result, "_wpTools", "__EVENTARGUMENT", "importreceivers");
                page = Post(client, ref url, page, "_btNext", "_dplSources", "Text");
                page = Post(client, ref url, page, "_btNext", "_fb", "newcomers.csv");
                page = Post(client, ref url, page, "_btNext", "_lstField", null);
                // After the field step the wizard has reached the import page, whose fields ByName
                // fills.
                Assert.StartsWith("DataSourceWizard/importreceivers.aspx?", url);
                page = Post(client, ref url, page, "_btNext", ByName(page));

                // The third row fails on uniqueness; the row with no address is neither imported
                // nor counted as an error.
                Assert.Contains("Records imported: 2. Errors: 1.", page);
                // The error table names row 3 and a UNIQUE message that mentions MemberNo.
                Assert.Matches("<td>3</td><td>[^<]*UNIQUE[^<]*MemberNo</td>", page);
            }
            // The two seeded records come first, then the two imported ones in file order.
            Assert.Equal(new[] { "carol@example.org", "bob@example.org", "frank@example.org", "grace@example.org" }, Emails("ListImport"));
        }

        [SiteFact]
        public void J26_TheAddressCheckListsTheBadAddressesThenDeletesThem()
        {
            ListRecordJobTests.Make("ListAddresses", ListRecordJobTests.People);
            using (HttpClient client = _site.SignedInClient())
            {
                // start keeps the first URL so the run with empty addresses can post from the same
                // page without moving url.
                string url = "listcheckaddr.aspx?mlg=acme%5cListAddresses&type=receiver&listname=Receivers+list", start = url;
                string page = client.GetStringAsync(url).Result;
                // With _chkEmpty ticked, the record with no address is listed as well.
                string withEmpty = Post(client, ref start, page, "_btNext", "_chkEmpty", null);
                Assert.Contains(">Fay<", withEmpty);

                // Without it, only the two malformed addresses are listed; well-formed and empty
                // ones are not.
                page = Post(client, ref url, page, "_btNext");
                Assert.StartsWith("listcheckaddrconfirm.aspx?", url);
                Assert.Contains("not-an-address", page);
                Assert.Contains("eve@@example", page);
                Assert.DoesNotContain("carol@example.org", page);
                Assert.DoesNotContain(">Fay<", page);
                // Saving deletes every listed record and the page then reports that none is left.
                page = Post(client, ref url, page, "_btSave");
                Assert.Contains("No record has an invalid address in the field Email now.", page);
            }
            // Five records remain, in order, the empty address last.
            Assert.Equal(new[] { "carol@example.org", "bob@example.org", "ann@example.org", "ann@example.org", null }, Emails("ListAddresses"));
        }

        [SiteFact]
        public void AddressesEditedByHandGoToTheirOwnRecords()
        {
            ListRecordJobTests.Make("ListEdited", ListRecordJobTests.People.Take(4));
            using (HttpClient client = _site.SignedInClient())
            {
                string url = "listcheckaddr.aspx?mlg=acme%5cListEdited&type=receiver&listname=Receivers+list";
                // "$action" set to "_rbEdit" asks the check to show the bad addresses for editing
                // by hand rather than deleting them.
                string page = Post(client, ref url, client.GetStringAsync(url).Result, "_btNext", "$action", "_rbEdit");
                // Finds the input holding the address with two @ signs and captures its name
                // ending, so the new value goes to that record only.
                string eve = Regex.Match(page, "value=\"eve@@example\" name=\"[^\"]*(\\$ctl\\d+\\$innerCtrl)\"").Groups[1].Value;
                Post(client, ref url, page, "_btSave", eve, "eve@example.org");
            }
            // Only the edited record changes; the other malformed address is kept as it was.
            Assert.Equal(new[] { "carol@example.org", "bob@example.org", "not-an-address", "eve@example.org" }, Emails("ListEdited"));
        }

        [SiteFact]
        public void J27_TheDuplicateCheckGroupsTheRecordsByValueAndKeepsTheTickedOne()
        {
            // An eighth record repeats the second record's address, so two addresses are shared by
            // two records each.
            ListRecordJobTests.Make("ListDuplicates", ListRecordJobTests.People.Concat(new[] { new[] { "bob@example.org", "Robert" } }));
            using (HttpClient client = _site.SignedInClient())
            {
                string url = "listcheckdupl.aspx?mlg=acme%5cListDuplicates&type=receiver&listname=Receivers+list";
                string page = Post(client, ref url, client.GetStringAsync(url).Result, "_btNext");
                Assert.StartsWith("listcheckduplconfirm.aspx?", url);
                // The regex picks each shared address followed by <br /> and each radio id; the
                // numbers are the records' places in the list, 1-based: the shared address at
                // places 5 and 6, then 2 and 8.
                Assert.Equal(new[] { "ann@example.org", "rb_5", "rb_6", "bob@example.org", "rb_2", "rb_8" },
                    Regex.Matches(page, "[a-z]+@example\\.org(?=\\s*<br />)|(?<=id=\"[^\"]*_)rb_\\d+(?=\")").Cast<Match>().Select(m => m.Value).ToArray());

                // Ticking rb_6 keeps record 6 of its group; no choice is posted for the other
                // group.
                page = Post(client, ref url, page, "_btSave", "ann@example.org", "rb_6");
                Assert.Contains("No two records share a value of the field Email now.", page);
            }
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["ListDuplicates"];
                // Record 5 is gone, and record 8 from the group left without a choice.
                Assert.Equal(new[] { "Carol", "Bob", "Dan", "Eve", "Anna", "Fay" },
                    mailing.ListManager.GetMilList(mailing.Receivers[0]).GetRecords().Rows.Cast<System.Data.DataRow>().Select(r => r["FirstName"] as string).ToArray());
            }
        }
    }
}
