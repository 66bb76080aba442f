/*
 * Generates an opt-in form for the mailing "Club" through the optinoptout page, and checks the
 * HTML form that the generated page shows. It then opens a fresh Server instance to check the
 * Subscribe and Unsubscribe incoming rules that generating the form stored on the mailing. Their
 * conditions and actions are compared by type and in order.
 */
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class OptInJobTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        public OptInJobTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        [SiteFact]
        public void J28_TheOptInFormComesWithItsSubscribeAndUnsubscribeRules()
        {
            using (Server server = ServerManager.CreateInstance())
                server.Accounts["acme"].CreateMailing("Club", false, true, false, false, new MailAddress("club@shop.example"), "Club news", null);
            using (HttpClient client = _site.SignedInClient())
            {
                // The listname and type in the query pick the list that subscribers are added to.
                string url = "optinoptout.aspx?mlg=acme%5cClub&listname=Receivers+list&type=receiver";
                // Posting as target "$_sb$ctl00" with a redirection URL generates the form. The
                // answer is read as a redirect and not followed.
                HttpResponseMessage generated = SiteFixture.PostBack(client, url, client.GetStringAsync(url).Result, "$_sb$ctl00", "_txtRedirectionUrl", "http://127.0.0.1/thanks.html");
                Assert.StartsWith("/optingenerated.aspx?", generated.Headers.Location.OriginalString);
                // The generated page is HTML-decoded so that the form's markup can be matched as
                // raw tags.
                string html = System.Net.WebUtility.HtmlDecode(client.GetStringAsync(generated.Headers.Location).Result);
                // The form posts to Server.OptInWebSiteUrl and declares UTF-8.
                Assert.Contains("<form name=\"OptIn\" method=\"post\" accept-charset=\"utf-8\" action=\"" + Server.OptInWebSiteUrl + "\"", html);
                Assert.Contains("<input type=\"text\" name=\"Email\">", html);
            }

            // A new Server instance reads the rules as stored, not as held by the site.
            using (Server server = ServerManager.CreateInstance())
            {
                IncomingRuleCollection rules = server.Accounts["acme"].Mailings["Club"].MessageProcessor.IncomingRules;
                // Single fails if there is no rule, or more than one rule, of each name.
                IncomingRule subscribe = rules.Cast<IncomingRule>().Single(r => r.Name == "Subscribe");
                IncomingRule unsubscribe = rules.Cast<IncomingRule>().Single(r => r.Name == "Unsubscribe");
                // The condition types are compared in order, so reordering the generated
                // conditions fails the test.
                Assert.Equal(new[] { typeof(BodyCondition), typeof(SubjectCondition), typeof(RecordMissingCondition) }, subscribe.Conditions.Cast<object>().Select(c => c.GetType()));
                Assert.Equal(new[] { typeof(MoveMessageAction), typeof(AddRecordAction) }, subscribe.Actions.Cast<object>().Select(a => a.GetType()));
                Assert.Equal(new[] { typeof(SubjectCondition), typeof(SubjectCondition) }, unsubscribe.Conditions.Cast<object>().Select(c => c.GetType()));
                Assert.Equal(new[] { typeof(DeleteRecordAction), typeof(MoveMessageAction) }, unsubscribe.Actions.Cast<object>().Select(a => a.GetType()));
                // Actions[1] is the AddRecordAction checked just above, and its list is the one
                // named in the page URL.
                Assert.Equal("Receivers list", ((AddRecordAction) subscribe.Actions[1]).ListName);
            }
        }
    }
}
