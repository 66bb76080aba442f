using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// Faults found where the pages, the model and the engine stand-in meet, in a run through the whole program.
    /// </summary>
    [Collection("Server")]
    public class IntegrationJobTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        public IntegrationJobTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        [SiteFact]
        public void AnApiErrorWhoseMessageHasSeveralLinesIsAnsweredInXml()
        {
            using (HttpClient client = _site.NewClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("welnoren:welnoren")));
                string mailing = "api.aspx?account=acme&mailing=Api+query&method=";
                client.GetAsync(mailing + "mailingCreate").Wait();
                // A query without its type: the store's error message ends with "Parameter name: ...".
                HttpResponseMessage response = client.PostAsync(mailing + "mailingQueryStore", new StringContent("<query />", Encoding.UTF8, "text/xml")).Result;
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains("<xemill type=\"Error\">", response.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
