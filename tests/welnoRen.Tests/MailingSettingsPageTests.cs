/*
 * Checks the mailing settings pages through a signed-in HTTP client against the started site. Each
 * test creates its mailing through a short-lived Server instance, posts the page back as a browser
 * would, and then opens a fresh Server instance to read what was actually stored. This shows
 * whether a refused post left the mailing unchanged. The last test checks that the project page
 * omits the S/MIME, dialing, SMS and statistics tabs, while those pages still answer when called
 * directly.
 */
using System;
using System.Net;
using System.Net.Http;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// The checks of a mailing's settings tabs, over the started site: what a page refuses is
    /// not saved, and the licence hides the tabs it refuses.
    /// </summary>
    [Collection("Server")]
    public class MailingSettingsPageTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        /// <summary>
        /// The site is started only when SiteFixture.Available is true, so the shared server and
        /// site fixtures are reused by every test in the class.
        /// </summary>
        public MailingSettingsPageTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        /// <summary>
        /// Posts the page back as its Save button (or another postback target) does, with the
        /// given fields (name endings and values); answers where the page sends the browser, decoded.
        /// </summary>
        private static string PostBack(HttpClient client, string url, string target, params string[] fields)
        {
            // The page is fetched first so the postback carries its current form fields, then
            // posted. The answer must be a 302, so any page that renders instead of redirecting
            // fails here.
            HttpResponseMessage answer = SiteFixture.PostBack(client, url, client.GetStringAsync(url).Result, target, fields);
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            // The '+' signs are turned into spaces before unescaping because
            // Uri.UnescapeDataString leaves '+' as it is. For example, "msg=The+e-mail+address"
            // becomes "msg=The e-mail address".
            return Uri.UnescapeDataString(answer.Headers.Location.OriginalString.Replace('+', ' '));
        }

        /// <summary>
        /// Reads the mailing from account "acme" through whichever Server instance is passed. The
        /// tests pass a newly created one, so the result reflects what was saved.
        /// </summary>
        private static Mailing Reopen(Server server, string name)
        {
            return server.Accounts["acme"].Mailings[name];
        }

        [SiteFact]
        public void HeaderRefusesAnAddressThatDoesNotParseAndTheEnvelopeSenderDefaultsToTheSender()
        {
            // The Server instance is disposed before any page is called, so the site works on the
            // saved mailing.
            using (Server server = ServerManager.CreateInstance())
                server.Accounts["acme"].CreateMailing("Header page");
            using (HttpClient client = _site.SignedInClient())
            {
                const string url = "header.aspx?mlg=acme%5cHeader+page";
                // A valid From with an unparsable Reply-To still sends the browser to the error
                // page, so one bad field refuses the whole save.
                Assert.Contains("error.aspx?", PostBack(client, url, "$_sb$Save", "$_txtFrom", "Ann Lee <ann@example.org>", "$_txtReplyTo", "no address"));
                Assert.Contains("msg=The e-mail address is not valid.", PostBack(client, url, "$_sb$Save", "$_txtFrom", "ann@@example"));
                // From is still empty after both posts, so even the valid From of the first
                // refused post was not stored.
                using (Server server = ServerManager.CreateInstance())
                    Assert.Equal(string.Empty, Reopen(server, "Header page").Header.From);

                // A successful save redirects back to the header page itself rather than to the
                // error page.
                Assert.StartsWith("/header.aspx?", PostBack(client, url, "$_sb$Save", "$_txtFrom", "Ann Lee <ann@example.org>", "$_txtSubject", "Spring offer"));
                using (Server server = ServerManager.CreateInstance())
                {
                    MailingHeader header = Reopen(server, "Header page").Header;
                    // The envelope sender holds only the address part of From, without the display
                    // name "Ann Lee".
                    Assert.Equal("ann@example.org", header.SmtpSender);
                    Assert.Equal("Spring offer", header.Subject);
                }
                // The page reloads the stored subject into its text box.
                Assert.Contains("value=\"Spring offer\"", client.GetStringAsync(url).Result);
            }
        }

        [SiteFact]
        public void MailerRefusesToSaveWithNoQueueTicked()
        {
            using (Server server = ServerManager.CreateInstance())
                server.Accounts["acme"].CreateMailing("Mailer page");
            using (HttpClient client = _site.SignedInClient())
            {
                const string url = "mailer.aspx?mlg=acme%5cMailer+page";
                // Only the retry count is posted and no queue checkbox is ticked.
                string refused = PostBack(client, url, "$_sb$Save", "$_txtRetriesMax", "5");
                Assert.Contains("msg=Select at least one outgoing queue, or check All available queues.", refused);
                // The stored retry count is still 8, the value the newly created mailing had, so
                // the refused post changed nothing.
                using (Server server = ServerManager.CreateInstance())
                    Assert.Equal(8U, Reopen(server, "Mailer page").Mailer.MaximumRetries);

                // The checkbox posted as "$ctl02$_chk" is the second outgoing queue, as the
                // subscription checks below show.
                Assert.StartsWith("/mailer.aspx?", PostBack(client, url, "$_sb$Save", "$_txtRetriesMax", "5", "$ctl02$_chk", "on"));
                using (Server server = ServerManager.CreateInstance())
                {
                    Mailer mailer = Reopen(server, "Mailer page").Mailer;
                    Assert.Equal(5U, mailer.MaximumRetries);
                    // Only the ticked queue is subscribed; the first subscription stays false.
                    Assert.False(mailer.OutgoingQueueSubscriptions[0].Subscribed);
                    Assert.True(mailer.OutgoingQueueSubscriptions[1].Subscribed);
                }
            }
        }

        [SiteFact]
        public void TheLicenceHidesTheSmimeSmsAndTrackingTabsWhosePagesStillAnswerByAddress()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Licensed tabs");
                // A dialing rule is saved with the mailing so that the dialing page has something
                // to test numbers against.
                mailing.Dialing.Transformations.Add(new DialingTransformation("0#########", "+33#########"));
                mailing.Save();
            }
            using (HttpClient client = _site.SignedInClient())
            {
                string project = client.GetStringAsync("project.aspx?mlg=acme%5cLicensed+tabs").Result;
                Assert.Contains("/header.aspx?", project);
                // None of the licence-refused tabs is linked from the project page, though the
                // header tab is.
                foreach (string hidden in new[] { "/smime.aspx?", "/dialing.aspx?", "/sms.aspx?", "/messagestatistics.aspx?" })
                    Assert.DoesNotContain(hidden, project);

                // Addressed directly, the hidden pages still render their controls.
                Assert.Contains("$_chkSign\"", client.GetStringAsync("smime.aspx?mlg=acme%5cLicensed+tabs").Result);
                Assert.Contains("__rbLocBody\"", client.GetStringAsync("sms.aspx?mlg=acme%5cLicensed+tabs").Result);
                // The test number "06 12 34 56 78" is read as the ten digits 0612345678, which fit
                // "0#########". The nine digits after the 0 are placed into "+33#########", giving
                // +33612345678.
                string test = client.GetStringAsync("dialing.aspx?mlg=acme%5cLicensed+tabs&test=06+12+34+56+78").Result;
                Assert.Contains("06 12 34 56 78 matches the rule 0######### and becomes +33612345678.", test);
                // "12345" has five digits and cannot fill the ten-character pattern, so no rule
                // applies.
                Assert.Contains("No rule matches 12345.", client.GetStringAsync("dialing.aspx?mlg=acme%5cLicensed+tabs&test=12345").Result);
            }
        }
    }
}
