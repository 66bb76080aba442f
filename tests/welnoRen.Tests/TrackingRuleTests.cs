/*
 * Sends small mailings on a live server and sets per-receiver values, opens and clicks through
 * TrackedMailing with the shared fixture. It then checks what the deliveries, opens and clicks
 * reports and the data queries are expected to return. Each test reads the mailing's Tracking
 * after its changes and builds every filter from the first send date. The expected numbers follow
 * from the receivers each test sets up.
 */
using System;
using System.Linq;
using System.Xml;
using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// The rules the tracking reports and data rest on: what a filter keeps, how receivers are
    /// grouped per domain, and how the figures are summed.
    /// </summary>
    [Collection("Server")]
    public class TrackingRuleTests
    {
        private readonly ServerFixture _fixture;

        public TrackingRuleTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void BouncesAreSentMessagesSplitByTheClassOfTheirStatusCode()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = TrackedMailing.Send(server, "Bounced", "ann@x.test", "bob@x.test", "carl@y.test", "dora@y.test");
                // Bob gets a 5xx status (hard), carl a 4xx (soft), and dora text with no status
                // code (unspecified).
                TrackedMailing.Set(_fixture, mailing, "bob@x.test", "Diagnostic", "550 5.1.1 user unknown");
                TrackedMailing.Set(_fixture, mailing, "carl@y.test", "Diagnostic", "452 4.2.2 mailbox full");
                TrackedMailing.Set(_fixture, mailing, "dora@y.test", "Diagnostic", "returned to sender");
                Tracking tracking = mailing.Statistics.Tracking;

                DeliveriesReport report = tracking.GetReports().GetDeliveriesReport(new DeliveriesReportFilter(tracking.FirstMessageSentDate));

                Assert.Equal(4, report.Sent.Value);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { report.Bounced.Hard.Value, report.Bounced.Soft.Value, report.Bounced.Unspecified.Value });
                Assert.Equal("5.1.1", report.Bounced.Hard.Values.Single());
                // Three of four sent messages bounced: 3 / 4 = 0.75, leaving 1 / 4 = 0.25
                // delivered.
                Assert.Equal(0.75f, report.Bounced.Rate, 3);
                Assert.Equal(0.25f, report.Delivered.Rate, 3);
                Assert.Equal(1, report.PerDomain["x.test"].Bounced.Value);
                Assert.Equal(2, report.PerDomain["y.test"].Bounced.Value);
                // The y.test domain has two receivers and one soft bounce, so that code's rate is
                // 1 / 2.
                Assert.Equal(0.5f, report.PerDomain["y.test"].Bounced.Soft.Keys.Single().Rate, 3);
            }
        }

        [Fact]
        public void OpensAndClicksAreSummedOverTheReceiversAndTheirDomainsUntilCleared()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                // Ann's address has a display name and a mixed-case domain, yet she is expected
                // under x.test.
                Mailing mailing = TrackedMailing.Send(server, "Summed", "Ann <ann@X.Test>", "bob@x.test", "carl@y.test", "dora@y.test");
                DateTime opened = new DateTime(2026, 3, 2, 9, 30, 0, DateTimeKind.Utc);
                // Ann opens three times and clicks an html link and a text link that has no link
                // text. Bob opens once, carl opens once and clicks the offer, and dora does
                // nothing.
                TrackedMailing.Hit(_fixture, mailing, "Ann <ann@X.Test>", opened, 3, "http://x.test/offer|Offer|html", "http://x.test/terms||text");
                TrackedMailing.Hit(_fixture, mailing, "bob@x.test", opened, 1);
                TrackedMailing.Hit(_fixture, mailing, "carl@y.test", opened, 1, "http://x.test/offer|Offer|html");
                Tracking tracking = mailing.Statistics.Tracking;
                Reports reports = tracking.GetReports();

                OpensReport opens = reports.GetOpensReport(new OpensReportFilter(tracking.FirstMessageSentDate));
                // Unique opens are ann, bob and carl out of 4 receivers; global opens add up the
                // hits: 3 + 1 + 1 = 5.
                Assert.Equal(new[] { 3, 4, 5 }, new[] { opens.Recurrence.Unique.Value, opens.Recurrence.Unique.Total, opens.Recurrence.Global.Value });
                // Bob opened without clicking, ann and carl did both, and dora, never opening,
                // counts as closed.
                Assert.Equal(1, opens.OpensOnly.Value);
                Assert.Equal(2, opens.OpensAndClicks.Value);
                Assert.Equal(1, opens.Closed.Value);
                Assert.Equal(new[] { "x.test", "y.test" }, opens.PerDomain.Keys);
                // Both x.test receivers opened (2 / 2), while one of the two y.test receivers did
                // (1 / 2).
                Assert.Equal(1f, opens.PerDomain["x.test"].Recurrence.Unique.Rate, 3);
                Assert.Equal(0.5f, opens.PerDomain["y.test"].Recurrence.Unique.Rate, 3);
                Assert.Equal(24, opens.PerHour.Count);
                // The hour and day buckets use local time and are expected to hold 3, the
                // receivers who opened, not the 5 hits.
                Assert.Equal(3, opens.PerHour[opened.ToLocalTime().Hour].Value);
                Assert.Equal(3, opens.Timeline[opened.ToLocalTime().Date].Value);

                ClicksReport clicks = reports.GetClicksReport(new ClicksReportFilter(tracking.FirstMessageSentDate));
                // Ann and carl clicked, ann twice, giving 2 unique and 3 global clicks; two were
                // html and one text.
                Assert.Equal(new[] { 2, 3 }, new[] { clicks.Recurrence.Unique.Value, clicks.Recurrence.Global.Value });
                Assert.Equal(new[] { 2, 1, 0 }, new[] { clicks.Format.Html.Value, clicks.Format.Text.Value, clicks.Format.Unspecified.Value });
                // The terms link has no text, so it is listed by its URL; the offer link comes
                // first with its two clicks.
                Assert.Equal(new[] { "Offer", "http://x.test/terms" }, clicks.PerLink.Keys.Select(l => l.Text));
                Assert.Equal(2, clicks.PerLink.Keys.First().Value);
                Assert.Equal(2, clicks.PerDomain["x.test"].Recurrence.Global.Value);
                Assert.Equal(1, clicks.PerDomain["y.test"].Recurrence.Unique.Value);

                // Reset clears opens and clicks but is expected to leave the four delivered
                // messages counted.
                tracking.Reset();
                reports = tracking.GetReports();
                Assert.Equal(0, reports.GetOpensReport(new OpensReportFilter(tracking.FirstMessageSentDate)).Recurrence.Global.Value);
                Assert.Equal(0, reports.GetClicksReport(new ClicksReportFilter(tracking.FirstMessageSentDate)).Recurrence.Global.Value);
                Assert.Equal(4, reports.GetDeliveriesReport(new DeliveriesReportFilter(tracking.FirstMessageSentDate)).Sent.Value);
            }
        }

        [Fact]
        public void FiltersKeepTheMessagesOfTheirDaysAndConditions()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = TrackedMailing.Send(server, "Filtered", "ann@x.test", "bob@x.test", "carl@y.test");
                // Moving bob's send date ten days back also moves the first send date, which the
                // next assertion checks against local today.
                TrackedMailing.Set(_fixture, mailing, "bob@x.test", "SendDate", XmlConvert.ToString(DateTime.UtcNow.AddDays(-10), XmlDateTimeSerializationMode.Utc));
                TrackedMailing.Hit(_fixture, mailing, "ann@x.test", DateTime.UtcNow, 1, "http://x.test/offer|Offer|html");
                TrackedMailing.Hit(_fixture, mailing, "carl@y.test", DateTime.UtcNow, 1, "http://x.test/terms|Terms|html");
                Tracking tracking = mailing.Statistics.Tracking;
                Data data = tracking.GetData();
                Assert.Equal(DateTime.Today.AddDays(-10), tracking.FirstMessageSentDate.Date);

                DeliveriesDataFilter recent = new DeliveriesDataFilter(tracking.FirstMessageSentDate);
                Assert.Equal(3, data.GetDeliveriesCount(recent));
                // With the begin three days back, bob's message drops out, leaving 2.
                recent.Sent.BeginDate = DateTime.Today.AddDays(-3);
                Assert.Equal(2, data.GetDeliveriesCount(recent));

                DeliveriesDataFilter conditions = new DeliveriesDataFilter(tracking.FirstMessageSentDate);
                // Before the operator is set the conditions match either way, since all three
                // receivers come back sorted by To descending. With And, no address both ends with
                // @x.test and begins with carl.
                conditions.Matches.Add(TrackedMailing.To(RelationType.EndsWith, "@x.test"));
                conditions.Matches.Add(TrackedMailing.To(RelationType.BeginsWith, "carl"));
                conditions.SortColumn = new SortColumn(new Column("To"), SortOrder.Descending);
                Assert.Equal(new[] { "carl@y.test", "bob@x.test", "ann@x.test" }, data.GetDeliveriesData(conditions, -1, -1).Select(d => d.Email));
                conditions.Matches.Operator = OperatorValue.And;
                Assert.Equal(0, data.GetDeliveriesCount(conditions));

                ClicksDataFilter link = new ClicksDataFilter(tracking.FirstMessageSentDate);
                // Contains matches OFFER against the lower-case URL, so only ann's click on the
                // offer link is found.
                link.Matches.Add(new ColumnMatch(new TrackingColumn("URL", "Link"), RelationType.Contains, TrackingColumnKind.Hit, TrackingColumnType.String, "OFFER"));
                Assert.Equal(1, data.GetClicksCount(link));
                Assert.Equal("ann@x.test", data.GetClicksData(link, 0, 40).Single().Email);
                OpensDataFilter openedToday = new OpensDataFilter(tracking.FirstMessageSentDate);
                // Opens happened now, so none is lower than today's date written in the short date
                // format of the current culture.
                openedToday.Matches.Add(new ColumnMatch(new TrackingColumn("OpenDate", "Opened"), RelationType.IsLower, TrackingColumnKind.Message, TrackingColumnType.Other, DateTime.Today.ToString("d")));
                Assert.Equal(0, data.GetOpensCount(openedToday));
            }
        }
    }
}
