/*
 * Tests mailings two ways: through the model and through the served site. StartPageJobTests works
 * on the model directly. One test renders a mailing over two receiver records and then starts its
 * mailer, reading folder counts through Count. Count opens a separate server and finds the mailing
 * by ID. Another test checks the naming rules of CreateMailing. StartPageSiteJobTests drives the
 * site: it picks a theme and then saves it, and it opens a sample copied into the server root as a
 * new mailing, which it reads back through the model. Both classes share the "Server" collection,
 * so xUnit runs them one after another over the same ServerFixture.
 */
using System.IO;
using System.Net.Http;
using System.Net.Mail;
using welnoRen.Model;
using welnoRen.Model.Exceptions;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class StartPageJobTests
    {
        [Fact]
        public void J5_RenderingTwoRecordsQueuesTwoMessagesAndTheMailerMovesThemToSent()
        {
            // The ID is kept outside the using block so the counts after disposal can still find
            // the mailing.
            string id;
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Rendered", false, true, false, false, new MailAddress("news@example.org"), "Hello", null);
                id = mailing.ID;
                // Each AddNew, Email value and Update adds one row to the first receiver list, so
                // the loop leaves two records.
                Recordset records = mailing.ListManager.GetMilList(mailing.Receivers[0]);
                foreach (string email in new[] { "ann@example.org", "bob@example.org" })
                {
                    records.AddNew();
                    records.Fields["Email"].Value = email;
                    records.Update();
                }

                // The status is asserted right after Start, so the test expects rendering to have
                // finished by the time Start returns.
                mailing.Render.Start();
                Assert.Equal(RenderStatus.Completed, mailing.Render.Status);
                // Rendering queues one message per record, 2 in all, in the Outbox; nothing is in
                // Sent yet.
                Assert.Equal(2, Count(id, FolderType.Outbox));
                Assert.Equal(0, Count(id, FolderType.Sent));

                mailing.Mailer.Start();
                Assert.Equal(MailerStatus.Started, mailing.Mailer.Status);
            }
            // These counts are read only after the server is disposed, each through a fresh server
            // in Count; by then the test expects all 2 messages in Sent.
            Assert.Equal(0, Count(id, FolderType.Outbox));
            Assert.Equal(2, Count(id, FolderType.Sent));
        }

        [Fact]
        public void J3_ATakenNameOrOneLeftEmptyOrTooLongIsRefused()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Account account = server.Accounts["acme"];
                account.CreateMailing("Taken");

                // The name is cleaned before it is compared: " Taken. " is "Taken".
                MailingExistsException taken = Assert.Throws<MailingExistsException>(() => account.CreateMailing(" Taken. "));
                Assert.Equal("A mailing with this name exists already.", taken.Message);
                // A name made only of these characters is refused as empty.
                Assert.Throws<MailingNameEmptyException>(() => account.CreateMailing("?*"));
                // A name of 61 characters is refused as too long.
                Assert.Throws<MailingNameTooLongException>(() => account.CreateMailing(new string('n', 61)));
            }
        }

        /// <summary>
        /// The messages of the mailing's well-known folder, read by a server of its own.
        /// </summary>
        private static int Count(string mailingId, FolderType type)
        {
            // The first folder of the asked type gives the count; -1 means none was found, which
            // fails any count assertion.
            using (Server server = ServerManager.CreateInstance())
                foreach (Folder folder in welnoRen.Model.Common.GetMailing(server, mailingId).FolderFactory.Folders)
                    if (folder.Type == type)
                        return folder.MessageCount;
            return -1;
        }
    }

    [Collection("Server")]
    public class StartPageSiteJobTests : IClassFixture<SiteFixture>
    {
        private readonly ServerFixture _server;
        private readonly SiteFixture _site;

        /// <summary>
        /// SiteFact skips these tests where the host programs are missing, so the site is started
        /// only where it can run.
        /// </summary>
        public StartPageSiteJobTests(ServerFixture server, SiteFixture site)
        {
            _server = server;
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        [SiteFact]
        public void J6_AChosenThemeIsTheOneTheNextPageUses()
        {
            using (HttpClient client = _site.SignedInClient())
            {
                string page = client.GetStringAsync("theme.aspx").Result;
                Assert.Contains("App_Themes/BasicBlue/BasicBlue.css", page);

                // Choosing in the list shows the theme before it is saved.
                HttpResponseMessage chosen = SiteFixture.PostBack(client, "theme.aspx", page, "$_lstTheme", "_lstTheme", "BasicGray");
                Assert.Equal("/theme.aspx?theme=BasicGray", chosen.Headers.Location.OriginalString);
                page = client.GetStringAsync("theme.aspx?theme=BasicGray").Result;
                Assert.Contains("App_Themes/BasicGray/BasicGray.css", page);
                // Nothing is saved yet, so the start page does not mention the chosen theme.
                Assert.DoesNotContain("BasicGray", client.GetStringAsync("default.aspx").Result);

                // The save is posted to the page with the theme in the query, so the list still
                // holds BasicGray.
                HttpResponseMessage saved = SiteFixture.PostBack(client, "theme.aspx?theme=BasicGray", page, "$_sb$Save", "_lstTheme", "BasicGray");
                Assert.Equal("/default.aspx", saved.Headers.Location.OriginalString);

                string next = client.GetStringAsync("default.aspx").Result;
                Assert.Contains("App_Themes/BasicGray/BasicGray.css", next);
                // Once saved, the theme replaces BasicBlue on later pages.
                Assert.DoesNotContain("BasicBlue", next);
            }
        }

        [SiteFact]
        public void J3_TheTickedSampleOpensAsANewMailingOfTheAccount()
        {
            // The engine's sample, as start.sh copies it into the engine's root.
            string repo = System.AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries to the folder holding welnoRen.sln.
            while (!File.Exists(Path.Combine(repo, "welnoRen.sln")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            string samples = Path.Combine(_server.Root, "samples", "Newsletter");
            Directory.CreateDirectory(samples);
            // Overwriting lets the copy succeed when the files are already there from an earlier
            // run.
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "engine", "samples", "Newsletter")))
                File.Copy(file, Path.Combine(samples, Path.GetFileName(file)), true);

            using (HttpClient client = _site.SignedInClient())
            {
                string page = client.GetStringAsync("sample.aspx").Result;
                Assert.Contains("A monthly newsletter", page);

                // Ticks the checkbox whose name ends with "_rpt$ctl01$_chk" and clicks the button
                // ending with "$_sb$ctl00".
                HttpResponseMessage opened = SiteFixture.PostBack(client, "sample.aspx", page, "$_sb$ctl00", "_rpt$ctl01$_chk", "on");
                // The redirect names the new mailing "acme\Newsletter", with %5c for the
                // backslash.
                Assert.Equal("/project.aspx?mlg=acme%5cNewsletter", opened.Headers.Location.OriginalString);
            }
            // A new server reads the stored mailing, so the checks show what the site saved.
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].Mailings["Newsletter"];
                Assert.Equal("A monthly newsletter: an HTML body greeting each receiver by first name.", mailing.Project.Description);
                Assert.Equal("HTML body", mailing.Contents[0].Name);
            }
        }
    }
}
