using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// The export wizard, reached by its address: the licence hides the Tracking node and its
    /// Export command, and the wizard itself checks nothing while the export covers all messages.
    /// </summary>
    [Collection("Server")]
    public class TrackingExportJobTests : IClassFixture<SiteFixture>
    {
        private readonly ServerFixture _server;
        private readonly SiteFixture _site;

        public TrackingExportJobTests(ServerFixture server, SiteFixture site)
        {
            _server = server;
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        /// <summary>
        /// Mono's FastCGI host now and then answers 502 for a request that ended its response
        /// (a redirect, a download) once the page had run; the page is asked again.
        /// </summary>
        private static HttpResponseMessage Send(Func<HttpResponseMessage> request)
        {
            HttpResponseMessage response = request();
            for (int i = 0; i < 3 && response.StatusCode == HttpStatusCode.BadGateway; i++)
                response = request();
            return response;
        }

        /// <summary>
        /// Posts a wizard page back through one of its buttons, with fields named by the end of
        /// their names; answers the next page's address, or the download.
        /// </summary>
        private static HttpResponseMessage Post(HttpClient client, string url, string button, params string[] fields)
        {
            string page = Send(() => client.GetAsync(url).Result).Content.ReadAsStringAsync().Result;
            return Send(() => SiteFixture.PostBack(client, url, page, button, fields));
        }

        /// <summary>
        /// Runs the wizard for a format (its radio button) with every data part ticked, over all
        /// messages; answers the download's bytes.
        /// </summary>
        private byte[] Export(string mailing, string format, string fileName, string extension)
        {
            using (HttpClient client = _site.SignedInClient())
            {
                HttpResponseMessage next = Post(client, "statisticsexportformat.aspx?mlg=acme%5c" + Uri.EscapeDataString(mailing), "_btNext", "format", format);
                Assert.StartsWith("/statisticsexporttype.aspx", next.Headers.Location.OriginalString);
                next = Post(client, next.Headers.Location.OriginalString.TrimStart('/'), "btNext", "chkDataDeliveries", "on", "chkDataOpens", "on", "chkDataClicks", "on");
                next = Post(client, next.Headers.Location.OriginalString.TrimStart('/'), "btNext", "filter", "rbDefault");
                HttpResponseMessage download = Post(client, next.Headers.Location.OriginalString.TrimStart('/'), "btDownload", "txtFileName", fileName);
                Assert.Equal(HttpStatusCode.OK, download.StatusCode);
                Assert.Equal(fileName + extension, download.Content.Headers.ContentDisposition.FileName.Trim('"'));
                return download.Content.ReadAsByteArrayAsync().Result;
            }
        }

        /// <summary>
        /// The CSV of every data part; answers the files of the zip by name.
        /// </summary>
        private Dictionary<string, string> ExportCsv(string mailing, string fileName)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(Export(mailing, "rbCsv", fileName, ".zip"))))
                return zip.Entries.ToDictionary(e => e.FullName, e => new StreamReader(e.Open(), Encoding.UTF8).ReadToEnd());
        }

        [SiteFact]
        public void J39_ACsvExportZipsOneFileAPartWithTheStoresRows()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = TrackedMailing.Send(server, "Exported", "ann@x.test", "bob@x.test", "carl@y.test");
                TrackedMailing.Hit(_server, mailing, "ann@x.test", DateTime.UtcNow, 2, "http://x.test/offer|Offer|html");
                TrackedMailing.Hit(_server, mailing, "carl@y.test", DateTime.UtcNow, 1);
            }

            Dictionary<string, string> files = ExportCsv("Exported", "Spring report");

            Assert.Equal(new[] { "deliveries.csv", "opens.csv", "clicks.csv" }, files.Keys);
            string[] deliveries = files["deliveries.csv"].Trim().Split('\n');
            Assert.Equal("MessageID,X-Receiver,To,SendDate", deliveries[0].Trim());
            Assert.Equal(new[] { "ann@x.test", "bob@x.test", "carl@y.test" }, deliveries.Skip(1).Select(l => l.Split(',')[1]));
            Assert.Equal(new[] { "ann@x.test", "carl@y.test" }, files["opens.csv"].Trim().Split('\n').Skip(1).Select(l => l.Split(',')[1]));
            string[] clicks = files["clicks.csv"].Trim().Split('\n');
            Assert.Equal(2, clicks.Length);
            Assert.Contains(",http://x.test/offer,Offer,html,ann@x.test,", clicks[1]);
        }

        [SiteFact]
        public void APdfExportHoldsTheRowsOfTheDataParts()
        {
            using (Server server = ServerManager.CreateInstance())
                TrackedMailing.Send(server, "Printed", "ann@x.test");

            Assert.Contains("ann@x.test", Encoding.ASCII.GetString(Export("Printed", "rbPdf", "Printed report", ".pdf")));
        }

        [SiteFact]
        public void AChartImageIsServedOnceAndThenGone()
        {
            string id = Guid.NewGuid().ToString();
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            File.WriteAllBytes(Path.Combine(Path.GetTempPath(), id + ".png"), png);
            using (HttpClient client = _site.NewClient())
            {
                HttpResponseMessage chart = client.GetAsync("Chart.ashx?id=" + id).Result;
                Assert.Equal("image/png", chart.Content.Headers.ContentType.MediaType);
                Assert.Equal(png, chart.Content.ReadAsByteArrayAsync().Result);
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("Chart.ashx?id=" + id).Result.StatusCode);
            }
        }

        [SiteFact]
        public void AnonymousTrackingLeavesTheDataPartsOut()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = TrackedMailing.Send(server, "Tracked anonymously", "ann@x.test");
                mailing.Statistics.Tracking.Anonymous = true;
                mailing.Save();
            }

            Assert.Empty(ExportCsv("Tracked anonymously", "Anonymous report"));
        }
    }
}
