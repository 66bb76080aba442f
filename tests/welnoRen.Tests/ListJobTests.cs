/*
 * Drives the list code the way the list, wizard and properties pages do, then reloads the mailing
 * from a fresh server to check what was saved. Request builds an HttpContext with an in-process
 * session for a given page and query, because Common.GetCurrentMailing and the wizard classes read
 * the mailing and server from the current request. Dispose then clears the server context and the
 * request after each test. NewMailing creates a mailing in acme and returns it through such a
 * request. EmptyList builds a receivers list over a new empty project database, and RuleOn builds
 * a rule whose action names a list.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.UI.Web;
using Xunit;
using Common = welnoRen.UI.Web.Common;

namespace welnoRen.Tests
{
    /// <summary>
    /// J19 to J21: receivers lists and blacklists, the data-source wizard and list properties. The
    /// wizard's classes read the mailing, the server and the selected tree node from the request,
    /// so each test runs them in a request of its own to the page that uses them.
    /// </summary>
    [Collection("Server")]
    public class ListJobTests : IDisposable
    {
        /// <summary>
        /// Only Root is used, as the folder in the connection-string checks.
        /// </summary>
        private readonly ServerFixture _fixture;

        public ListJobTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            // ServerContextManager is disposed only while a request context exists; the context is
            // then cleared so the next test starts without one.
            if (HttpContext.Current != null)
                ServerContextManager.Dispose();
            HttpContext.Current = null;
        }

        /// <summary>
        /// A signed-in request to a page of the mailing, with its session; answers the mailing.
        /// </summary>
        private static Mailing Request(string page, string mailing, string type)
        {
            // The mailing goes in mlg as the account, an encoded backslash (%5c) and the
            // URL-encoded mailing name; type gives the page's list kind.
            HttpContext.Current = new HttpContext(new HttpRequest(page, "http://127.0.0.1/" + page, "mlg=acme%5c" + HttpUtility.UrlEncode(mailing) + "&type=" + type),
                new HttpResponse(TextWriter.Null));
            // Attaches an in-process session to the request, as the pages have one.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            return Common.GetCurrentMailing();
        }

        private static Mailing NewMailing(string name)
        {
            using (Server server = ServerManager.CreateInstance())
                server.Accounts["acme"].CreateMailing(name);
            // The creating server is disposed first, so the mailing returned is the one loaded
            // through the request.
            return Request("lists.aspx", name, "receivers");
        }

        private static Mailing Reloaded(string name)
        {
            using (Server server = ServerManager.CreateInstance())
                return server.Accounts["acme"].Mailings[name];
        }

        /// <summary>
        /// The wizard's "no database" branch: an empty list database of the project (providers.aspx).
        /// </summary>
        private static ReceiversList EmptyList(Mailing mailing, string name)
        {
            string connectionString, query;
            // Creates an empty database in the project and returns its connection string and query
            // through the out parameters.
            mailing.CreateEmptyAccessDB(ListType.Receivers, out connectionString, out query);
            DataSourceWizardContainer wizard = new DataSourceWizardContainer(DataSourceWizardEntry.ReceiversList, "lists.aspx", "listname.aspx", "listcongratulations.aspx");
            wizard.Name = name;
            wizard.Database = mailing.DatabaseManager.GetDatabaseInfo(connectionString, wizard.Password, true);
            wizard.Query = mailing.DatabaseManager.GetQueryInfo(connectionString, query);
            wizard.EmailColumn = new Column("Email");
            // GetList builds the list from the wizard's name, database, query and email column,
            // set above.
            return (ReceiversList) wizard.GetList(ListType.Receivers);
        }

        private static IncomingRule RuleOn(string listName)
        {
            IncomingRule rule = new IncomingRule();
            rule.Name = "Unsubscribe from " + listName;
            // Only ListName is set; the list's rule lookups match on it, as the deleting and
            // renaming tests show.
            rule.Actions.Add(new DeleteRecordAction { ListName = listName });
            return rule;
        }

        [Fact]
        public void J20_AListAddedThroughTheWizardFromACsvFileReadsBackItsRecords()
        {
            Mailing mailing = NewMailing("Wizard");
            string file = Path.Combine(mailing.ProjectDirectory, "members.csv");
            // Two records; the second quotes its address and a last name that contains a comma,
            // which must stay one field.
            File.WriteAllText(file, "Email,FirstName,LastName\r\nada@example.org,Ada,Lovelace\r\n\"alan@example.org\",Alan,\"Turing, A.\"\r\n");

            // As listname.aspx, jet.aspx, data.aspx, fields.aspx and listcongratulations.aspx do.
            DataSourceWizardContainer wizard = new DataSourceWizardContainer(DataSourceWizardEntry.ReceiversList, "lists.aspx", "listname.aspx", "listcongratulations.aspx");
            // Throws if the name is empty, too long or already taken; here it passes.
            DataSourceWizardContainer.CheckListName(wizard.MailingLists, "Members", wizard.Updating);
            wizard.Name = "Members";
            wizard.Type = DataSourceType.Text;
            // The file's connection string is made relative to the mailing before it is stored.
            string connectionString = Model.Common.GetRelativeConnectionString(Model.Common.GetFileConnectionString(file, wizard.UserName, ""), mailing);
            wizard.Database = mailing.DatabaseManager.GetDatabaseInfo(connectionString, wizard.Password, false);
            // The text driver lists the file as a table whose name has # in place of the dot.
            Assert.Contains("members#csv", wizard.Database.Tables.Keys.Cast<string>());
            // wizard.Query is read on the next line, and nothing else here sets it.
            DswHelper.CheckSql(wizard, "SELECT * FROM [members#csv]");
            // The email column is found among the query's columns by its known binding.
            wizard.EmailColumn = wizard.Query.Columns.FindKnownColumn(BindingType.Email);
            wizard.FirstNameColumn = new Column("FirstName");
            DswHelper.CheckFields(wizard.Channels, wizard.Bindings);
            mailing.Receivers.Add((ReceiversList) wizard.GetList(ListType.Receivers));
            mailing.Save();

            Mailing again = Reloaded("Wizard");
            ReceiversList list = again.Receivers["Members"];
            Assert.Equal("Email", list.EmailColumn.Name);
            Model.Recordset records = again.ListManager.GetMilList(list);
            // Two records: the header line gives the field names and is not counted.
            Assert.Equal(2, records.Count);
            records.MoveFirst();
            // The second record is the quoted one.
            records.MoveNext();
            Assert.Equal("alan@example.org", records.Fields["Email"].Value);
            Assert.Equal("Turing, A.", records.Fields["LastName"].Value);
        }

        [Fact]
        public void J19_DeletingAListRemovesItAndItsRulesFromTheSavedMailing()
        {
            Mailing mailing = NewMailing("Deleting");
            mailing.Receivers.Add(EmptyList(mailing, "Old"));
            mailing.Receivers.Add(EmptyList(mailing, "Kept"));
            mailing.MessageProcessor.IncomingRules.Add(RuleOn("Old"));
            mailing.Save();

            // As lists.aspx does: Delete on the edited copy, then Save with the rules confirmed.
            System.Collections.Generic.List<ReceiversList> edited = mailing.Receivers.ToList();
            // The rule added on Old is found through the list.
            Assert.Equal(1, mailing.Receivers["Old"].GetUnderlyingMessageRules(mailing).Count);
            edited.Remove(mailing.Receivers["Old"]);
            // Rules are deleted through the original list before the collection is rebuilt from
            // the copy.
            mailing.Receivers["Old"].DeleteUnderlyingMessageRules();
            mailing.Receivers.Clear();
            // Clear and AddRange replace the saved lists with the edited copy.
            mailing.Receivers.AddRange(edited);
            mailing.Save();

            Mailing again = Reloaded("Deleting");
            Assert.Equal(new[] { "Kept" }, again.Receivers.Select(l => l.Name).ToArray());
            // The only rule named Old, so none remain.
            Assert.Empty(again.MessageProcessor.IncomingRules);
        }

        [Fact]
        public void J21_RenamingAListRenamesItInTheRulesThatUseIt()
        {
            Mailing mailing = NewMailing("Renaming");
            mailing.Receivers.Add(EmptyList(mailing, "News"));
            mailing.MessageProcessor.IncomingRules.Add(RuleOn("News"));
            mailing.Save();

            // As listproperties.aspx does: the edited copy replaces the list, the rules follow.
            Request("listproperties.aspx", "Renaming", "receiver&listname=News");
            ReceiversList original = mailing.Receivers["News"];
            // The clone is edited; the original keeps the old name, which
            // UpdateUnderlyingMessageRules uses to find the rules.
            ReceiversList edited = (ReceiversList) original.Clone();
            edited.Name = "Newsletter";
            edited.Enabled = false;
            DataSourceWizardContainer.CheckListName(edited, true);
            // Assigning through the indexer by the old name replaces the list in place.
            mailing.Receivers["News"] = edited;
            original.UpdateUnderlyingMessageRules("Newsletter");
            mailing.Save();

            Mailing again = Reloaded("Renaming");
            Assert.False(again.Receivers["Newsletter"].Enabled);
            Assert.Null(again.Receivers["News"]);
            // The rule's action now names the new list.
            Assert.Equal("Newsletter", ((RecordAction) again.MessageProcessor.IncomingRules[0].Actions[0]).ListName);
        }

        [Fact]
        public void TheWizardRefusesAnEmptyOrTakenNameABrokenQueryAndNoEmailColumn()
        {
            Mailing mailing = NewMailing("Checks");
            mailing.Receivers.Add(EmptyList(mailing, "Partners"));
            mailing.Save();
            Request("listname.aspx", "Checks", "receivers");
            ReceiversList[] lists = mailing.Receivers.ToArray();

            // An empty name gives ErrInvalidMailingListName.
            Assert.Equal(Resources.Resource.GetString("ErrInvalidMailingListName"),
                Assert.Throws<ApplicationException>(() => DataSourceWizardContainer.CheckListName(lists, "", false)).Message);
            // A name of 256 characters is refused too.
            Assert.Throws<ApplicationException>(() => DataSourceWizardContainer.CheckListName(lists, new string('x', 256), false));
            // Names are compared without regard to case: PARTNERS clashes with Partners unless the
            // last argument is true.
            Assert.Equal(Resources.Resource.GetString("ErrExistingMailingListName"),
                Assert.Throws<ApplicationException>(() => DataSourceWizardContainer.CheckListName(lists, "PARTNERS", false)).Message);
            DataSourceWizardContainer.CheckListName(lists, "PARTNERS", true);

            string connectionString = Model.Common.GetRelativeConnectionString(mailing.Receivers["Partners"].ConnectionString, mailing);
            Assert.Equal(Resources.Resource.GetString("ErrSqlString"), Assert.Throws<ApplicationException>(() => DswHelper.CheckSql(connectionString, null)).Message);
            // A missing table fails with the driver's own message, hence ThrowsAny.
            Assert.Contains("no such table", Assert.ThrowsAny<Exception>(() => DswHelper.CheckSql(connectionString, "SELECT * FROM [Nothere]")).Message);
            // The Contacts table of the empty list database has four columns.
            Assert.Equal(4, DswHelper.CheckSql(connectionString, "SELECT * FROM [Contacts]").Columns.Count);

            DataSourceWizardContainer wizard = new DataSourceWizardContainer(DataSourceWizardEntry.ReceiversList, "lists.aspx", "listname.aspx", "listcongratulations.aspx");
            // A new wizard has no email column, so the check fails.
            Assert.Equal(Resources.Resource.GetString("ErrEmailNotSelected"),
                Assert.Throws<ApplicationException>(() => DswHelper.CheckFields(wizard.Channels, wizard.Bindings)).Message);
            wizard.EmailColumn = new Column("Email");
            DswHelper.CheckFields(wizard.Channels, wizard.Bindings);
            // The licence refuses SMS: a list reached by SMS alone has no channel.
            Assert.Equal(Resources.Resource.GetString("ErrChannelNotSelected"),
                Assert.Throws<ApplicationException>(() => DswHelper.CheckFields(Model.List.GetChannels("email:0,sms:1"), wizard.Bindings)).Message);
        }

        [Fact]
        public void PastedTextGivesItsAddressesOnceWithoutTheOnesFullOfDigits()
        {
            // The private static method is reached by reflection; it takes the bytes of pasted
            // text and a number, and returns a SortedList.
            MethodInfo extract = typeof(datasourcewizardunstructured).GetMethod("ExtractEmailAddresses", BindingFlags.NonPublic | BindingFlags.Static);
            SortedList found = (SortedList) extract.Invoke(null, new object[] { Encoding.ASCII.GetBytes(
                "Write to john.smith@example.org, or <Mary.Jones@example.com>. Not 0612345678@sms.example.net;\r\n" +
                "JOHN.SMITH@EXAMPLE.ORG again, a@b (no domain), and sales-team@shop.example.\n"), 5 });

            // Expected: an address repeated in another case appears once, in its first spelling;
            // the all-digit address is left out with 5; the address without a dotted domain is
            // left out; the trailing dot is dropped.
            Assert.Equal(new[] { "john.smith@example.org", "Mary.Jones@example.com", "sales-team@shop.example" }, found.Keys.Cast<string>().ToArray());
            found = (SortedList) extract.Invoke(null, new object[] { Encoding.ASCII.GetBytes("0612345678@sms.example.net"), 0 });
            // With 0 the all-digit address is kept; GetByIndex gives the stored value, the address
            // itself.
            Assert.Equal("0612345678@sms.example.net", found.GetByIndex(0));
        }

        [Fact]
        public void EachFileTypeGetsTheConnectionStringOfItsProvider()
        {
            string folder = Path.Combine(_fixture.Root, "files");
            // A text file gets the Jet or ACE provider, with the folder and not the file as Data
            // Source.
            Assert.Matches(@"^Provider=Microsoft\.(Jet|ACE)\.OLEDB\.[0-9.]+;Data Source=" + Regex(folder) + @";Extended Properties=""Text;"";$",
                Model.Common.GetFileConnectionString(Path.Combine(folder, "list.csv")));
            // A workbook gets Excel 12.0 Xml with a header row.
            Assert.Contains("Data Source=" + Path.Combine(folder, "book.xlsx") + ";Extended Properties=\"Excel 12.0 Xml;HDR=YES\";",
                Model.Common.GetFileConnectionString(Path.Combine(folder, "book.xlsx")));
            // An Access file gets share mode plus the user and password passed in.
            Assert.EndsWith("Data Source=" + Path.Combine(folder, "list.mdb") + ";Mode=Share Deny None; User ID=Admin; Password=secret;",
                Model.Common.GetFileConnectionString(Path.Combine(folder, "list.mdb"), "Admin", "secret"));
            // This extension gets the program's own connector.
            Assert.StartsWith("Provider=welnoRenConnector;", Model.Common.GetFileConnectionString(Path.Combine(folder, "contacts.edb")));
            // An extension with no provider throws ArgumentException.
            Assert.Throws<ArgumentException>(() => Model.Common.GetFileConnectionString(Path.Combine(folder, "list.pdf")));
        }

        /// <summary>
        /// Escapes the folder path so its backslashes and dots match literally in the pattern.
        /// </summary>
        private static string Regex(string text)
        {
            return System.Text.RegularExpressions.Regex.Escape(text);
        }
    }
}
