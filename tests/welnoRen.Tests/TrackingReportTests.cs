/*
 * Runs delivery reports against a live server instance. Messages built as minimal MIME text go
 * into the mailing's outbox and are sent, and their figures are read back through the mailing's
 * tracking. Tests in the Server collection do not run in parallel with each other.
 */
using System.Text;
using welnoRen.Model;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class TrackingReportTests
    {
        /// <summary>
        /// Builds a bare ASCII message with From, To and Subject headers and a one-line body; only
        /// the To address varies.
        /// </summary>
        private static byte[] Mime(string to)
        {
            return Encoding.ASCII.GetBytes("From: news@example.org\r\nTo: " + to + "\r\nSubject: News\r\n\r\nHello\r\n");
        }

        /// <summary>
        /// Walks only the root's direct subfolders and returns the first outbox ID, or 0 when there
        /// is none.
        /// </summary>
        private static long Outbox(Mailing mailing)
        {
            foreach (Folder folder in mailing.FolderFactory.RootFolder.Folders)
                if (folder.Type == FolderType.Outbox)
                    return folder.ID;
            return 0;
        }

        [Fact]
        public void J37_DeliveriesAreCountedFromTheMessagesOfTheStore()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Tracked");
                long outbox = Outbox(mailing);
                mailing.AddMessage(Mime("dora@y.test"), outbox);
                // Dora's message is aborted before the other three are added, so she is expected
                // to show up as the one failed message.
                mailing.QueryStore("<query type=\"AbortMessages\"><messages><folderId>" + outbox + "</folderId></messages></query>");
                foreach (string to in new[] { "ann@x.test", "bob@x.test", "carl@y.test" })
                    mailing.AddMessage(Mime(to), outbox);
                mailing.Mailer.Start();

                Tracking tracking = mailing.Statistics.Tracking;
                DeliveriesReport report = tracking.GetReports().GetDeliveriesReport(new DeliveriesReportFilter(tracking.FirstMessageSentDate));

                // Delivered rate is sent over total: 3 / 4 = 0.75. The y.test domain holds carl,
                // who was sent, and dora, who failed, so its failed rate is 1 / 2.
                Assert.Equal(4, report.TotalMessages);
                Assert.Equal(3, report.Sent.Value);
                Assert.Equal(1, report.Failed.Value);
                Assert.Equal(0.75f, report.Delivered.Rate, 3);
                Assert.Equal(new[] { "x.test", "y.test" }, report.PerDomain.Keys);
                Assert.Equal(2, report.PerDomain["x.test"].Sent.Value);
                Assert.Equal(0, report.PerDomain["x.test"].Failed.Value);
                Assert.Equal(1, report.PerDomain["y.test"].Sent.Value);
                Assert.Equal(0.5f, report.PerDomain["y.test"].Failed.Rate, 3);
            }
        }

        [Fact]
        public void ReportsOverAFilterWithBlankConditionsCountEveryMessage()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Tracking tracking = TrackedMailing.Send(server, "Blank conditions", "ann@x.test", "bob@x.test").Statistics.Tracking;
                Reports reports = tracking.GetReports();
                DeliveriesReportFilter filter = new DeliveriesReportFilter(tracking.FirstMessageSentDate);
                // A blank condition must not narrow the set, so the report and the receiver count
                // still see both messages.
                filter.Matches.Add(new ColumnMatch());

                Assert.Equal(2, reports.GetDeliveriesReport(filter).Sent.Value);
                Assert.Equal(2, reports.GetTotalReceivers(filter));
            }
        }
    }
}
