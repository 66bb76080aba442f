/*
 * Sends HTTP requests to the site that SiteFixture starts, in the Server collection shared with
 * the model tests. The constructor starts the site only when SiteFixture.Available is true, and
 * each test is marked SiteFact. One test calls the API with Basic authentication; the other saves
 * a mailing through the model and then reads its content pages with a signed-in client.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using welnoRen.Model;
using welnoRen.Model.Contents;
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
                // Creates the mailing first, so the query call below reaches its store; the result
                // of this call is not checked.
                client.GetAsync(mailing + "mailingCreate").Wait();
                // A query without its type: the store's error message ends with "Parameter name: ...".
                HttpResponseMessage response = client.PostAsync(mailing + "mailingQueryStore", new StringContent("<query />", Encoding.UTF8, "text/xml")).Result;
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                // The body must be the XML error element and not an HTML error page.
                Assert.Contains("<xemill type=\"Error\">", response.Content.ReadAsStringAsync().Result);
            }
        }

        [SiteFact]
        public void TheEditTabOfAContentThatCannotBeSavedOffersNoSaveButtons()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Attached", false, false, true, false, null, null, null);
                // Writes a small file into the project folder, so the file content added next has
                // something to point at.
                File.WriteAllBytes(Path.Combine(mailing.ProjectDirectory, "terms.pdf"), new byte[] { 37, 80, 68, 70 });
                mailing.Contents.Add(new FileContent { Name = "Terms", FileName = @"%ProjectDir%\terms.pdf", ContentType = "application/pdf" });
                mailing.Save();
            }
            using (HttpClient client = _site.SignedInClient())
            {
                // The HTML body's edit tab is the control: its page does carry the save-button
                // marker, so the absence of that marker below means something.
                Assert.Contains("$_sb$Save", client.GetStringAsync("content.aspx?mlg=acme%5cAttached&type=content&q=HTML+body&tab=edit").Result);
                // Its Save and Save and preview did nothing but show the page again.
                string page = client.GetStringAsync("content.aspx?mlg=acme%5cAttached&type=content&q=Terms&tab=edit").Result;
                Assert.Contains("terms.pdf", page);
                Assert.DoesNotContain("$_sb$", page);
            }
        }
    }
}
