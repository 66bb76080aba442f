/*
 * Saves a mailing's schedule with a weekly and a one-time trigger through a server instance, then
 * reads the schedule again and checks each action, login and trigger field. It then edits the
 * schedule's raw XML, assigns it back and checks that the new action and the remaining trigger are
 * what the mailing now reports.
 */
using System;
using System.Xml;
using welnoRen.Model;
using welnoRen.Model.Schedules;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// The "Server" collection shares the ServerFixture's data folder and registry, and xUnit runs
    /// the tests of one collection one after another.
    /// </summary>
    [Collection("Server")]
    public class ScheduleJobTests
    {
        [Fact]
        public void J35_AScheduleIsSavedAndReadBackWithItsTriggers()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Scheduled");
                Schedule schedule = mailing.Schedule;
                schedule.Action = ScheduleActions.RenderAndSend;
                schedule.Login = "acme";
                schedule.Password = "secret";
                WeeklyTrigger weekly = (WeeklyTrigger)Schedule.CreateTrigger(TriggerType.Weekly);
                weekly.Days = DaysOfTheWeek.Monday | DaysOfTheWeek.Thursday;
                weekly.WeeksInterval = 2;
                weekly.BeginDate = new DateTime(2025, 3, 3);
                weekly.StartTime = new DateTime(2025, 3, 3, 7, 45, 0);
                weekly.Repeat = true;
                weekly.RepeatInterval = TimeSpan.FromMinutes(15);
                weekly.RepeatDuration = TimeSpan.FromHours(2);
                Trigger once = Schedule.CreateTrigger(TriggerType.Once);
                once.BeginDate = new DateTime(2025, 4, 1);
                once.StartTime = new DateTime(2025, 4, 1, 18, 0, 0);
                schedule.Triggers.Add(weekly);
                schedule.Triggers.Add(once);
                schedule.Save();

                Schedule back = mailing.Schedule;
                // Each read of mailing.Schedule gives a new object, so the checks below see a
                // separate copy, not the instance just edited.
                Assert.NotSame(schedule, back);
                Assert.Equal(ScheduleActions.RenderAndSend, back.Action);
                Assert.Equal("acme", back.Login);
                Assert.Equal("secret", back.Password);
                WeeklyTrigger weeklyBack = Assert.IsType<WeeklyTrigger>(back.Triggers[0]);
                Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Thursday, weeklyBack.Days);
                Assert.Equal(2, weeklyBack.WeeksInterval);
                Assert.Equal(new DateTime(2025, 3, 3), weeklyBack.BeginDate);
                // Only the time of day of StartTime is compared; its date part is not checked.
                Assert.Equal(new TimeSpan(7, 45, 0), weeklyBack.StartTime.TimeOfDay);
                Assert.True(weeklyBack.Repeat);
                Assert.Equal(TimeSpan.FromMinutes(15), weeklyBack.RepeatInterval);
                Assert.Equal(TimeSpan.FromHours(2), weeklyBack.RepeatDuration);
                // A trigger created as TriggerType.Once comes back as a RunOnceTrigger.
                Trigger onceBack = Assert.IsType<RunOnceTrigger>(back.Triggers[1]);
                Assert.Equal(new DateTime(2025, 4, 1), onceBack.BeginDate);
                // Repeat was never set on the one-time trigger and reads back false.
                Assert.False(onceBack.Repeat);

                // The API replaces the schedule with its raw XML, which is kept at once.
                XmlDocument raw = back.RawXml;
                // SelectSingleNode returns the first trigger element, the weekly one, so only the
                // one-time trigger is left, as the last assertion checks.
                raw.DocumentElement.RemoveChild(raw.DocumentElement.SelectSingleNode("trigger"));
                raw.DocumentElement.SetAttribute("action", "Render");
                mailing.Schedule.RawXml = raw;
                Assert.Equal(ScheduleActions.Render, mailing.Schedule.Action);
                Assert.IsType<RunOnceTrigger>(Assert.Single(mailing.Schedule.Triggers));
            }
        }
    }
}
