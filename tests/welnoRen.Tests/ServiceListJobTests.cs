/*
 * Each test writes the data a service answers from into the fixture's root, calls the service
 * client the way the sign-in and list pages do, and adds a receivers list through the data source
 * wizard under a made-up HttpContext. The records are then read back through a fresh Server
 * instance, so the assertions see what was saved and what the service returns at that moment.
 * HttpContext.Current and the registry's service address are process-wide, which is why Dispose
 * clears the context after each test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Microsoft.Win32;
using welnoRen.Model;
using welnoRen.UI.Web;
using Xunit;
using Common = welnoRen.UI.Web.Common;

namespace welnoRen.Tests
{
    /// <summary>
    /// J20's service branches: lists whose records come from the opt-in list service
    /// (eoslogin.aspx, eoslists.aspx) or from a shop (pixilogin.aspx to pixicustomers.aspx), through
    /// their stand-ins served beside the site and the engine's connector.
    /// </summary>
    [Collection("Server")]
    public class ServiceListJobTests : IClassFixture<SiteFixture>, IDisposable
    {
        private readonly ServerFixture _server;
        private readonly SiteFixture _site;

        /// <summary>
        /// xUnit passes the collection's ServerFixture and the class's SiteFixture; the site is
        /// started only where SiteFixture.Available allows, and Start is given the server fixture.
        /// </summary>
        public ServiceListJobTests(ServerFixture server, SiteFixture site)
        {
            _server = server;
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        /// <summary>
        /// Runs after each test; ServerContextManager is disposed only when a test set a context,
        /// and clearing Current keeps a later test from seeing this request.
        /// </summary>
        public void Dispose()
        {
            if (HttpContext.Current != null)
                ServerContextManager.Dispose();
            HttpContext.Current = null;
        }

        /// <summary>
        /// A new mailing, and a signed-in request to its lists page, where the wizard starts. Under
        /// Mono, the web services client and DataSet read the web configuration, which fails in such
        /// a request made up outside a host: the tests call the services before it.
        /// </summary>
        private static Mailing NewMailing(string name)
        {
            // The mailing is created and saved in its own Server, which is disposed before the
            // request is made.
            using (Server server = ServerManager.CreateInstance())
                server.Accounts["acme"].CreateMailing(name);
            // The query carries the account, the mailing name and the list type, as lists.aspx
            // would receive them.
            HttpContext.Current = new HttpContext(new HttpRequest("lists.aspx", "http://127.0.0.1/lists.aspx", "mlg=acme%5c" + name + "&type=receivers"),
                new HttpResponse(TextWriter.Null));
            // An in-process session with a 20-minute timeout is attached to the made-up context.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            return Common.GetCurrentMailing();
        }

        /// <summary>
        /// As data.aspx, fields.aspx and listcongratulations.aspx do with the source the branch chose:
        /// the table as the list's query, its Email column, the list saved in the mailing.
        /// </summary>
        private static void AddList(Mailing mailing, string name, DataSourceType type, string connectionString, string table)
        {
            DataSourceWizardContainer wizard = new DataSourceWizardContainer(DataSourceWizardEntry.ReceiversList, "lists.aspx", "listname.aspx", "listcongratulations.aspx");
            wizard.Name = name;
            wizard.Type = type;
            wizard.Database = mailing.DatabaseManager.GetDatabaseInfo(connectionString, wizard.Password, false);
            // Fails early if the service's schema lacks the expected table, before any SQL is
            // checked.
            Assert.Contains(table, wizard.Database.Tables.Keys.Cast<string>());
            // wizard.Query is read on the next line, so CheckSql must come first.
            DswHelper.CheckSql(wizard, "SELECT * FROM [" + table + "]");
            wizard.EmailColumn = wizard.Query.Columns.FindKnownColumn(BindingType.Email);
            mailing.Receivers.Add((ReceiversList) wizard.GetList(ListType.Receivers));
            // Saving lets the separate Server in Emails find the list.
            mailing.Save();
        }

        /// <summary>
        /// Reopens the mailing and walks the list's recordset from the first record, keeping record
        /// order, so the callers can compare whole arrays.
        /// </summary>
        private static string[] Emails(string mailing, string list)
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing again = server.Accounts["acme"].Mailings[mailing];
                Model.Recordset records = again.ListManager.GetMilList(again.Receivers[list]);
                string[] emails = new string[records.Count];
                records.MoveFirst();
                // The index and the cursor advance together; Count fixes how many records are
                // read.
                for (int i = 0; i < emails.Length; i++, records.MoveNext())
                    emails[i] = (string) records.Fields["Email"].Value;
                return emails;
            }
        }

        private static string Subscriber(string email)
        {
            return "<Subscriber><Email>" + email + "</Email><FirstName>" + email.Split('@')[0] + "</FirstName></Subscriber>";
        }

        /// <summary>
        /// The opt-in service's list client as eoslogin.aspx makes it, at the address of the
        /// settings, signing in as the sign-in stand-in's user.
        /// </summary>
        private Model.welnoRenOptInService.list OptInService(string password)
        {
            // Writes the service address into the registry settings before the client is created.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Active+\welnoRen"))
                key.SetValue("welnoRenOptInServiceUrl", _site.Url + "OptInService/");
            Model.welnoRenOptInService.list service = new Model.welnoRenOptInService.list();
            CredentialCache credentials = new CredentialCache();
            // The Basic credentials are registered for service.Url exactly, with the user
            // "welnoren" and the given password.
            credentials.Add(new Uri(service.Url), "Basic", new NetworkCredential("welnoren", password));
            service.Credentials = credentials;
            return service;
        }

        [SiteFact]
        public void J20_AnOptInServiceListReadsTheSubscribersTheServiceHolds()
        {
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(_server.Root, "optin")).FullName, "members.xml");
            // The list element is left open so Subscriber elements can be appended later; each
            // write closes it.
            string list = "<list id=\"" + Guid.NewGuid() + "\" account=\"welnoren\" name=\"Members\">" + Subscriber("ada@example.org") + Subscriber("alan@example.org");
            File.WriteAllText(file, list + "</list>");

            // As eoslogin.aspx and eoslists.aspx do.
            Model.welnoRenOptInService.List members = OptInService("welnoren").GetLists().Single();
            Assert.Equal("Members", members.Name);
            Mailing mailing = NewMailing("OptIn");
            // Reads the private format of eoslists by reflection so the connection string is built
            // the same way; it is filled with the list service URL, the list's ID and "welnoren"
            // twice.
            string format = (string) typeof(eoslists).GetField("ConnectionStringFmt", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            AddList(mailing, "Members", DataSourceType.welnoRenOptInService,
                string.Format(format, Model.Server.welnoRenOptInServiceListWebServiceUrl, members.ID, "welnoren", "welnoren"), "Subscriber");
            Assert.Equal(new[] { "ada@example.org", "alan@example.org" }, Emails("OptIn", "Members"));

            // Only the file changes, not the mailing, yet the list now reads three addresses:
            // records are fetched from the service on each read.
            File.WriteAllText(file, list + Subscriber("grace@example.org") + "</list>");
            Assert.Equal(new[] { "ada@example.org", "alan@example.org", "grace@example.org" }, Emails("OptIn", "Members"));
        }

        [SiteFact]
        public void J20_TheOptInServiceRefusesAWrongPasswordAsAProtocolError()
        {
            // eoslogin.aspx tells a wrong login or password by this status.
            WebException refused = Assert.Throws<WebException>(() => OptInService("wrong").GetLists());
            // ProtocolError is the status a web request reports when the server answers with an
            // HTTP error code.
            Assert.Equal(WebExceptionStatus.ProtocolError, refused.Status);
        }

        [SiteFact]
        public void J20_AShopListHoldsTheCustomersThatTheWizardsFilterSelects()
        {
            // Of the four customers, only customer 1 passes every filter set below: customer 2
            // bought a Garden item, customer 3 is blocked and customer 4 paid by card.
            File.WriteAllText(Path.Combine(_server.Root, "shop.xml"), "<shop><categories><c>Books</c><c>Garden</c></categories><items>"
                + "<item number=\"1\" name=\"Sea charts\" category=\"Books\" price=\"30\" /><item number=\"2\" name=\"Shears\" category=\"Garden\" price=\"20\" /></items><customers>"
                + "<customer id=\"1\" email=\"ada@example.org\"><order status=\"Paid\" payment=\"Invoice\" shipped=\"2026-01-10\"><line item=\"1\" /></order></customer>"
                + "<customer id=\"2\" email=\"bob@example.org\"><order status=\"Paid\" payment=\"Invoice\" shipped=\"2026-01-10\"><line item=\"2\" /></order></customer>"
                + "<customer id=\"3\" email=\"eve@example.org\" blocked=\"1\"><order status=\"Paid\" payment=\"Invoice\" shipped=\"2026-01-10\"><line item=\"1\" /></order></customer>"
                + "<customer id=\"4\" email=\"joe@example.org\"><order status=\"Paid\" payment=\"Card\" shipped=\"2026-01-10\"><line item=\"1\" quantity=\"3\" /></order></customer>"
                + "</customers></shop>");

            // As pixilogin.aspx, pixiitems.aspx, pixiorders.aspx and pixicustomers.aspx do.
            PixiDataSource shop = new PixiDataSource { Url = new Uri(_site.Url + "Shop"), Namespace = "urn:shop", Login = "welnoren", Password = "welnoren" };
            // The SOAP answer is turned into a DataSet whose first table lists the categories in a
            // Name column.
            DataTable categories = Model.Soap.GetDataSetFromXml(shop.GetSoapObject().Call("pixiWelnorenGetItemCategories")).Tables[0];
            Assert.Equal(new[] { "Books", "Garden" }, categories.Rows.Cast<DataRow>().Select(r => (string) r["Name"]).ToArray());
            Mailing mailing = NewMailing("Shop");
            shop.ItemCategory = true;
            shop.ItemCategoryValue = "Books";
            shop.OrderPaymentType = true;
            shop.OrderPaymentTypeValue = "Invoice";
            shop.CustomerNotBlocked = true;
            // The connection string built from the shop carries the category, payment and blocked
            // filters set just above.
            AddList(mailing, "Readers", DataSourceType.Pixi, shop.GetConnectionString(), "Customer");

            Assert.Equal(new[] { "ada@example.org" }, Emails("Shop", "Readers"));
        }
    }
}
