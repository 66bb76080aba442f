/*
 * Checks the rules Schedule.Save enforces before it stores anything, on schedules built without a
 * mailing.
 */
using System;
using welnoRen.Model;
using welnoRen.Model.Exceptions;
using welnoRen.Model.Schedules;
using Xunit;

namespace welnoRen.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// Builds an empty task with the given action, password and triggers; Save is left to the
        /// caller, inside Assert.Throws.
        /// </summary>
        private static Schedule Acting(ScheduleActions action, string password, params Trigger[] triggers)
        {
            Schedule schedule = Schedule.CreateEmptyTask();
            schedule.Action = action;
            schedule.Password = password;
            schedule.Triggers.AddRange(triggers);
            return schedule;
        }

        [Fact]
        public void AScheduleThatActsNeedsATriggerAndAPassword()
        {
            // A password alone is not enough: with no trigger, Save throws.
            Assert.Throws<ScheduleNoTriggerException>(() => Acting(ScheduleActions.Render, "secret").Save());
            // A trigger alone is not enough either: an empty password throws.
            Assert.Throws<SchedulePasswordEmptyException>(() => Acting(ScheduleActions.RenderAndSend, "", Schedule.CreateTrigger(TriggerType.Daily)).Save());
        }

        /// <summary>
        /// Equal (10, 10) and longer (90 over 60) intervals both throw, so the interval must be
        /// strictly shorter than the duration.
        /// </summary>
        [Theory]
        [InlineData(10, 10)]
        [InlineData(90, 60)]
        public void ARepetitionMustBeShorterThanItsWindow(int intervalMinutes, int durationMinutes)
        {
            Trigger trigger = Schedule.CreateTrigger(TriggerType.Weekly);
            trigger.Repeat = true;
            trigger.RepeatInterval = TimeSpan.FromMinutes(intervalMinutes);
            trigger.RepeatDuration = TimeSpan.FromMinutes(durationMinutes);

            Assert.Throws<ScheduleRepeatIntervalGreaterOrEqualThanDurationException>(() => Acting(ScheduleActions.Send, "secret", trigger).Save());
        }
    }
}
