/*
 * Drives the served site over HTTP with clients that never follow redirects. It checks that a
 * wrong password lands on the error page and that the right one reaches the start page. It also
 * checks that a mailing created through the model shows on the start page. Each test builds its
 * own client, so cookies never carry over from one test to the next.
 */
using System.Net;
using System.Net.Http;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class SignInJobTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        /// <summary>
        /// ServerFixture comes from the "Server" collection and SiteFixture from this class; Start
        /// does nothing once Url is set, so only the first test class to call it starts the site.
        /// </summary>
        public SignInJobTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        [SiteFact]
        public void J1_WrongPasswordIsRefusedAndTheRightOneReachesTheStartPage()
        {
            using (HttpClient client = _site.NewClient())
            {
                HttpResponseMessage refused = _site.SignIn(client, "wrong");
                // The refused sign-in answers a redirect to the error page, which the client
                // fetches by hand.
                Assert.StartsWith("/defaulterror.aspx?msg=", refused.Headers.Location.OriginalString);
                Assert.Contains("Logon failure", client.GetStringAsync(refused.Headers.Location).Result);
                // Without a sign-in, the start page redirects to login with its own path encoded
                // in ReturnUrl.
                Assert.Equal("/login.aspx?ReturnUrl=%2fdefault.aspx", client.GetAsync("default.aspx").Result.Headers.Location.OriginalString);

                // The same client and cookie container then sign in properly, so the next request
                // carries the session.
                HttpResponseMessage signedIn = _site.SignIn(client, "welnoren");
                Assert.Equal("/default.aspx", signedIn.Headers.Location.OriginalString);
                HttpResponseMessage start = client.GetAsync("default.aspx").Result;
                Assert.Equal(HttpStatusCode.OK, start.StatusCode);
                Assert.Contains("Sign out Welnoren", start.Content.ReadAsStringAsync().Result);
            }
        }

        [SiteFact]
        public void J2_StartPageListsTheAccountsMailings()
        {
            // The mailing is created through a server of its own and disposed before the page is
            // asked for.
            using (Server server = ServerManager.CreateInstance())
                server.Accounts["acme"].CreateMailing("Site news");
            using (HttpClient client = _site.SignedInClient())
            {
                string start = client.GetStringAsync("default.aspx").Result;
                Assert.Contains("Account acme:", start);
                // The link's mlg encodes account and name as "acme\Site news", with %5c for the
                // backslash and + for the space.
                Assert.Contains("<a href=\"project.aspx?mlg=acme%5cSite+news\">Site news</a>", start);
            }
        }
    }
}
