/*
 * Edits a schedule condition. On save, the schedule held by the Scheduler control is copied into
 * the current condition, which must be a ScheduleCondition for the cast in Condition to succeed.
 * The handler is attached during Init so it is wired before the postback's click event is raised.
 */
using System;
using ActivePlus.Web;
using ActivePlus.Web.UI;
using welnoRen.Resources;
using Emt = welnoRen.Model;
using ActivePlus.Text;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;

namespace welnoRen.UI.Web
{
    /// <summary>
    /// Page to change the output's schedule.
    /// </summary>
    public class conditionschedule : ConditionBase
    {
        #region Protected Members
        /// <summary>
        /// Scheduler to retrieve and set schedule.
        /// </summary>
        protected Scheduler _oScheduler;
        /// <summary>
        /// Returns the current schedule condition.
        /// </summary>
        protected Emt.ScheduleCondition Condition => (Emt.ScheduleCondition)this.CurrentCondition;

        #endregion Protected Members
        #region EventHandlers
        #region Page_Init
        protected void Page_Init(object sender, EventArgs e)
        {
            this._sb.SaveButton.Click += new System.EventHandler(this.SaveConditionButton_Click);
        }
        #endregion Page_Init
        #region SaveConditionButton_Click
        private void SaveConditionButton_Click(object sender, EventArgs e)
        {
            this.Condition.Schedule = this._oScheduler.Schedule;
        }
        #endregion SaveConditionButton_Click
        #endregion EventHandlers
    }
}
