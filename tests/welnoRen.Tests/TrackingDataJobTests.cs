/*
 * TrackedMailing sends a mailing and fakes its tracking. Send creates a mailing in the acme
 * account, puts one raw message per receiver in its Outbox and starts the mailer. Hit and Set then
 * edit the store.xml under the fixture's PubDir folder named "acme@" plus the mailing name. They
 * change the message element whose To matches, so Send must come first. To builds a filter match
 * on the receiver column. TrackingDataJobTests uses these helpers to check filtered counts,
 * sorting and paging of the raw tracking rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// A mailing whose messages were sent, and the hits that the engine's tracking records in its
    /// store when receivers open a message or follow a link.
    /// </summary>
    internal static class TrackedMailing
    {
        public static Mailing Send(Server server, string name, params string[] receivers)
        {
            Mailing mailing = server.Accounts["acme"].CreateMailing(name);
            // Only the root folder's direct subfolders are searched; First throws if none of them
            // is the Outbox.
            long outbox = mailing.FolderFactory.RootFolder.Folders.Cast<Folder>().First(f => f.Type == FolderType.Outbox).ID;
            foreach (string to in receivers)
                mailing.AddMessage(Encoding.ASCII.GetBytes("From: news@example.org\r\nTo: " + to + "\r\nSubject: News\r\n\r\nHello\r\n"), outbox);
            mailing.Mailer.Start();
            return mailing;
        }

        /// <summary>
        /// The message to a receiver was opened at a time (times times), and each link of clicks,
        /// "url|name|format", followed at that time.
        /// </summary>
        public static void Hit(ServerFixture fixture, Mailing mailing, string to, DateTime opened, int times, params string[] clicks)
        {
            string file = Path.Combine(fixture.PubDir, "acme@" + mailing.Name, "store.xml");
            XDocument store = XDocument.Load(file);
            // Single throws when no message, or more than one, goes to the receiver, so receivers
            // must be distinct.
            XElement message = store.Root.Elements("message").Single(m => (string) m.Attribute("To") == to);
            // Times are written in UTC form.
            message.SetAttributeValue("OpenDate", XmlConvert.ToString(opened, XmlDateTimeSerializationMode.Utc));
            message.SetAttributeValue("OpenCount", times);
            foreach (string[] click in clicks.Select(c => c.Split('|')))
                message.Add(new XElement("click", new XAttribute("Date", XmlConvert.ToString(opened, XmlDateTimeSerializationMode.Utc)),
                    new XAttribute("URL", click[0]), new XAttribute("UrlName", click[1]), new XAttribute("Format", click[2]), new XAttribute("IP", "192.0.2.7"), new XAttribute("User-Agent", "Mail")));
            store.Save(file);
        }

        /// <summary>
        /// Sets a value the engine keeps on the message to a receiver (SendDate, Diagnostic...).
        /// </summary>
        public static void Set(ServerFixture fixture, Mailing mailing, string to, string name, string value)
        {
            string file = Path.Combine(fixture.PubDir, "acme@" + mailing.Name, "store.xml");
            XDocument store = XDocument.Load(file);
            store.Root.Elements("message").Single(m => (string) m.Attribute("To") == to).SetAttributeValue(name, value);
            store.Save(file);
        }

        public static ColumnMatch To(RelationType relation, string value)
        {
            return new ColumnMatch(new TrackingColumn("To", "Receiver"), relation, TrackingColumnKind.Message, TrackingColumnType.String, value);
        }
    }

    [Collection("Server")]
    public class TrackingDataJobTests
    {
        private readonly ServerFixture _fixture;

        public TrackingDataJobTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void J38_RawRowsAndTheirCountsAreReadPageByPageUnderAFilter()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = TrackedMailing.Send(server, "Raw data", "ann@x.test", "bob@x.test", "carl@y.test", "dora@x.test");
                // Ann opens 3 times with two clicks, Bob opens only, Carl opens with one click,
                // and Dora has no hit.
                DateTime opened = DateTime.UtcNow.AddMinutes(-5);
                TrackedMailing.Hit(_fixture, mailing, "ann@x.test", opened, 3, "http://x.test/a|Offer|html", "http://x.test/b||text");
                TrackedMailing.Hit(_fixture, mailing, "bob@x.test", opened, 1);
                TrackedMailing.Hit(_fixture, mailing, "carl@y.test", opened, 1, "http://x.test/a|Offer|html");
                Tracking tracking = mailing.Statistics.Tracking;
                Data data = tracking.GetData();

                DeliveriesDataFilter deliveries = new DeliveriesDataFilter(tracking.FirstMessageSentDate);
                deliveries.Matches.Add(TrackedMailing.To(RelationType.EndsWith, "@x.test"));
                deliveries.SortColumn = new SortColumn(new Column("To"), SortOrder.Descending);
                // Three of the four receivers end with "@x.test": ann, bob and dora.
                Assert.Equal(3, data.GetDeliveriesCount(deliveries));
                // Sorted by To descending the rows are dora, bob, ann, so the first page holds the
                // first two of them.
                Assert.Equal(new[] { "dora@x.test", "bob@x.test" }, data.GetDeliveriesData(deliveries, 0, 2).Select(d => d.Email));
                // Starting at the third row, only ann is left of the three matches.
                Assert.Equal(new[] { "ann@x.test" }, data.GetDeliveriesData(deliveries, 2, 4).Select(d => d.Email));

                OpensDataFilter opens = new OpensDataFilter(tracking.FirstMessageSentDate);
                opens.Matches.Add(TrackedMailing.To(RelationType.EndsWith, "@x.test"));
                // Of the @x.test receivers, only ann and bob opened; dora has no hit and carl does
                // not match.
                Assert.Equal(2, data.GetOpensCount(opens));
                // With -1, -1 the call is expected to answer both rows.
                IList<OpenAction> openRows = data.GetOpensData(opens, -1, -1);
                Assert.Equal(new[] { "ann@x.test", "bob@x.test" }, openRows.Select(o => o.Email));
                // Hit wrote the time in UTC; Opened is compared in local time, to the second.
                Assert.Equal(opened.ToLocalTime().ToString("s"), openRows[0].Opened.ToString("s"));

                ClicksDataFilter clicks = new ClicksDataFilter(tracking.FirstMessageSentDate);
                // No match is added, so every receiver counts; ann's two clicks make one row, so 3
                // clicks give 2.
                Assert.Equal(2, data.GetClicksCount(clicks));
                IList<ClickAction> clickRows = data.GetClicksData(clicks, 0, 40);
                Assert.Equal(new[] { "ann@x.test", "carl@y.test" }, clickRows.Select(c => c.Email));
                // Ann's clicks come back in the order Hit wrote them.
                Assert.Equal(new[] { "http://x.test/a", "http://x.test/b" }, clickRows[0].Clicks.Select(c => c.Url));
                // The second link was written with an empty name.
                Assert.Equal(new[] { "Offer", "" }, clickRows[0].Clicks.Select(c => c.Name));
            }
        }
    }
}
