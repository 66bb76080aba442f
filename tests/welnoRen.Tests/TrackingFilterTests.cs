/*
 * Checks model rules that need no server: a DateRange given reversed ends is expected to come out
 * ordered and cut to whole days. A filter built from the first send date stays empty until a date
 * bound or a non-blank condition leaves messages out.
 */
using System;
using welnoRen.Model;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using Xunit;

namespace welnoRen.Tests
{
    public class TrackingFilterTests
    {
        [Fact]
        public void ARangePickedBackwardsCoversTheSameWholeDays()
        {
            DateRange range = new DateRange(new DateTime(2024, 5, 31, 17, 45, 0), new DateTime(2024, 5, 1, 8, 0, 0));

            // Begin 31 May 17:45 and end 1 May 8:00 should become 1 May and 31 May, both at
            // midnight.
            range.Validate();

            Assert.Equal(new DateTime(2024, 5, 1), range.BeginDate);
            Assert.Equal(new DateTime(2024, 5, 31), range.EndDate);
        }

        [Fact]
        public void AFilterIsEmptyUntilItLeavesMessagesOut()
        {
            DateTime firstSent = DateTime.Today.AddDays(-10).AddHours(9);

            Assert.True(new OpensReportFilter(firstSent).IsEmpty);

            OpensDataFilter later = new OpensDataFilter(firstSent);
            later.Sent.BeginDate = firstSent.Date.AddDays(1);
            Assert.False(later.IsEmpty);

            ClicksReportFilter earlier = new ClicksReportFilter(firstSent);
            earlier.Sent.EndDate = DateTime.Today.AddDays(-1);
            Assert.False(earlier.IsEmpty);

            DeliveriesReportFilter blankCondition = new DeliveriesReportFilter(firstSent);
            // A ColumnMatch with no column or value does not count as a condition.
            blankCondition.Matches.Add(new ColumnMatch());
            Assert.True(blankCondition.IsEmpty);
            blankCondition.Matches.Add(new ColumnMatch(new TrackingColumn("To", "To"), RelationType.Contains, TrackingColumnKind.Message, TrackingColumnType.String, "@example.org"));
            Assert.False(blankCondition.IsEmpty);
        }
    }
}
