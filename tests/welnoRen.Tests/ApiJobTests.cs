/*
 * These tests drive api.aspx of the running site over HTTP, with Basic authentication as the user
 * welnoren. They check that mailings made through the API are listed, and that each missing or
 * wrong argument gets its status code and message. They also cover publishing, serving and
 * deleting files, and posting schedule and store queries as XML. Every answer, errors included, is
 * an XML document whose root xemill element carries a type attribute. The tests share one server
 * through the "Server" collection, so each works on a mailing of its own name in the account acme.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// ServerFixture comes from the "Server" collection and is shared with the other job tests.
    /// Tests in one collection do not run in parallel, so the server's files are not changed by two
    /// tests at once.
    /// </summary>
    [Collection("Server")]
    public class ApiJobTests : IClassFixture<SiteFixture>
    {
        private readonly ServerFixture _server;
        private readonly SiteFixture _site;

        public ApiJobTests(ServerFixture server, SiteFixture site)
        {
            _server = server;
            _site = site;
            // The site is started only where SiteFixture reports it can run; the tests themselves
            // are SiteFact tests.
            if (SiteFixture.Available)
                site.Start(server);
        }

        /// <summary>
        /// With the default password the header carries "welnoren:welnoren" in Base64; any other
        /// password gives the refused case of J40.
        /// </summary>
        private HttpClient Client(string password = "welnoren")
        {
            HttpClient client = _site.NewClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("welnoren:" + password)));
            return client;
        }

        private static string Body(HttpResponseMessage response)
        {
            // Blocks on the task so the tests stay synchronous, as every other call here does with
            // Result or Wait.
            return response.Content.ReadAsStringAsync().Result;
        }

        [SiteFact]
        public void J40_AMailingCreatedThroughTheApiIsListedAndAWrongPasswordIsRefused()
        {
            using (HttpClient client = Client())
            {
                // In the query string "+" stands for a space, so the mailing is named "Api news",
                // as the later match expects.
                Assert.Equal(HttpStatusCode.OK, client.GetAsync("api.aspx?method=mailingCreate&account=acme&mailing=Api+news").Result.StatusCode);
                string mailings = client.GetStringAsync("api.aspx?method=serverGetMailings").Result;
                Assert.Contains("<xemill type=\"Mailings\">", mailings);
                // The tempered pattern stops at the first closing account tag, so the mailing must
                // sit inside acme's own element and not under some later account.
                Assert.Matches("<account name=\"acme\">((?!</account>)[\\s\\S])*<mailing name=\"Api news\" />", mailings);
            }
            using (HttpClient client = Client("wrong"))
            {
                HttpResponseMessage refused = client.GetAsync("api.aspx?method=serverGetMailings").Result;
                Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
                // The first word of the WWW-Authenticate challenge is its scheme, which must be
                // Basic.
                Assert.Equal("Basic", refused.Headers.WwwAuthenticate.ToString().Split(' ')[0]);
                // A refused request still gets the XML error shape, not an empty body.
                Assert.Matches("<xemill type=\"Error\">\\s*<message>Unauthorized</message>", Body(refused));
            }
        }

        [SiteFact]
        public void MissingOrUnknownArgumentsGetTheirErrorAnswers()
        {
            using (HttpClient client = Client())
            {
                // The mailing is created first so that the mailing-level cases pass the account
                // and mailing checks and reach the argument each one is missing. It also makes
                // mailingCreate fail as "already exists".
                client.GetAsync("api.aspx?method=mailingCreate&account=acme&mailing=Api+errors").Wait();
                // The prefix ends in "method=", so each case only appends a method name and its
                // own arguments.
                string mailing = "api.aspx?account=acme&mailing=Api+errors&method=";
                var cases = new[]
                {
                    Tuple.Create("api.aspx", 400, "Require method parameter"),
                    Tuple.Create("api.aspx?method=serverDelete", 404, "Method does not exist"),
                    Tuple.Create("api.aspx?method=mailingGetStatus&mailing=Api+errors", 400, "Require account parameter"),
                    Tuple.Create("api.aspx?method=mailingGetStatus&account=nobody&mailing=Api+errors", 404, "Account not found or denied"),
                    Tuple.Create("api.aspx?method=mailingGetStatus&account=acme", 400, "Required mailing parameter"),
                    Tuple.Create("api.aspx?method=mailingGetStatus&account=acme&mailing=Nothing", 404, "Mailing not found or denied"),
                    Tuple.Create(mailing + "mailingCreate", 400, "Mailing already exists"),
                    Tuple.Create(mailing + "mailingSetRender&action=fly", 400, "Invalid action parameter"),
                    Tuple.Create(mailing + "mailingSetMailer", 400, "Require action parameter"),
                    Tuple.Create(mailing + "mailingGetFile", 400, "Require file parameter"),
                    Tuple.Create(mailing + "mailingGetFile&file=none.htm", 404, "File not found"),
                    Tuple.Create(mailing + "mailingQueryStore", 400, "Require text/xml post"),
                };
                foreach (var c in cases)
                {
                    HttpResponseMessage response = client.GetAsync(c.Item1).Result;
                    // The URL is put in front of both sides so that a failing case names the
                    // request that gave the wrong status.
                    Assert.Equal(c.Item1 + " " + c.Item2, c.Item1 + " " + (int) response.StatusCode);
                    Assert.Contains("<message>" + c.Item3 + "</message>", Body(response));
                }
                // A plain string body is not multipart/form-data, which mailingPublishFiles
                // demands.
                HttpResponseMessage notMultipart = client.PostAsync(mailing + "mailingPublishFiles", new StringContent("x")).Result;
                Assert.Equal(HttpStatusCode.BadRequest, notMultipart.StatusCode);
                Assert.Contains("Require multipart/form-data post", Body(notMultipart));
            }
        }

        [SiteFact]
        public void PublishedFilesAreServedWithTheirTypeAndSeveralAreDeletedInOneCall()
        {
            // This writes a registry entry under the server root that maps .htm to the content
            // type text/html. logo.bin has no such entry here and is expected back as
            // application/octet-stream.
            string types = Path.Combine(_server.Root, "registry", "ClassesRoot", ".htm");
            Directory.CreateDirectory(types);
            File.WriteAllText(Path.Combine(types, "values.xml"), "<values><value name=\"Content Type\" type=\"string\">text/html</value></values>");
            using (HttpClient client = Client())
            {
                string mailing = "api.aspx?account=acme&mailing=Api+files&method=";
                client.GetAsync(mailing + "mailingCreate").Wait();
                MultipartFormDataContent files = new MultipartFormDataContent();
                files.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("<p>Hello</p>")), "a", "page.htm");
                // The file name carries a folder, so the file is published below images. The
                // project tree then lists it under its bare name logo.bin, with size 3.
                files.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "b", "images/logo.bin");
                Assert.Equal(HttpStatusCode.OK, client.PostAsync(mailing + "mailingPublishFiles", files).Result.StatusCode);

                HttpResponseMessage page = client.GetAsync(mailing + "mailingGetFile&file=page.htm").Result;
                Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
                Assert.Equal("<p>Hello</p>", Body(page));
                // The slash of the folder is sent escaped as %2f inside the file argument.
                HttpResponseMessage logo = client.GetAsync(mailing + "mailingGetFile&file=images%2flogo.bin").Result;
                Assert.Equal("application/octet-stream", logo.Content.Headers.ContentType.MediaType);
                Assert.Equal(new byte[] { 1, 2, 3 }, logo.Content.ReadAsByteArrayAsync().Result);
                Assert.Contains("<file name=\"logo.bin\" size=\"3\"", client.GetStringAsync(mailing + "mailingGetProjectTree").Result);

                // Two file arguments in one call delete both files. The answer is not checked;
                // only the two 404s that follow are.
                client.GetAsync(mailing + "mailingDeleteFiles&file=page.htm&file=images%2flogo.bin").Wait();
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync(mailing + "mailingGetFile&file=page.htm").Result.StatusCode);
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync(mailing + "mailingGetFile&file=images%2flogo.bin").Result.StatusCode);
            }
        }

        [SiteFact]
        public void ScheduleAndStoreQueriesTakePostedXml()
        {
            using (HttpClient client = Client())
            {
                string mailing = "api.aspx?account=acme&mailing=Api+schedule&method=";
                client.GetAsync(mailing + "mailingCreate").Wait();
                // Both mailingSetSchedule and mailingQueryStore take a text/xml body; other posts
                // get "Require text/xml post".
                Func<string, StringContent> xml = text => new StringContent(text, Encoding.UTF8, "text/xml");

                // A schedule without a trigger element is refused with 500 and a message that
                // begins "Add a trigger".
                HttpResponseMessage noTrigger = client.PostAsync(mailing + "mailingSetSchedule", xml("<schedule action=\"RenderAndSend\" password=\"p\" />")).Result;
                Assert.Equal(HttpStatusCode.InternalServerError, noTrigger.StatusCode);
                Assert.Contains("<message>Add a trigger", Body(noTrigger));
                string schedule = "<schedule action=\"Render\" login=\"welnoren\" password=\"p\"><trigger type=\"Daily\" begin=\"2030-01-07\" start=\"09:00\" interval=\"2\" /></schedule>";
                Assert.Equal(HttpStatusCode.OK, client.PostAsync(mailing + "mailingSetSchedule", xml(schedule)).Result.StatusCode);
                // The saved trigger must come back from mailingGetSchedule with the same type,
                // begin, start and interval attributes.
                Assert.Contains("<trigger type=\"Daily\" begin=\"2030-01-07\" start=\"09:00\" interval=\"2\" />", client.GetStringAsync(mailing + "mailingGetSchedule").Result);

                // A Folders query lists the store's folders, among them WK_Outbox.
                Assert.Contains("<value>WK_Outbox</value>", Body(client.PostAsync(mailing + "mailingQueryStore", xml("<query type=\"Folders\" />")).Result));
                // Unparsable XML gives 400 and an error document.
                HttpResponseMessage broken = client.PostAsync(mailing + "mailingQueryStore", xml("<query")).Result;
                Assert.Equal(HttpStatusCode.BadRequest, broken.StatusCode);
                Assert.Contains("<xemill type=\"Error\">", Body(broken));
            }
        }
    }
}
