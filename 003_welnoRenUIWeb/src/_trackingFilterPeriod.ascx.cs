/*
 * Offers preset sent-date ranges: the whole period since the first message, this week, last week,
 * this month and last month. Each handler writes into the DateRange supplied by the host through
 * Range, calls Validate, sets the host's DirtyControl to "True" and rebinds the whole page. Range
 * and DirtyControl must therefore be assigned before any link is clicked. Start dates are clamped
 * so they never fall before the mailing's first sent date, which is loaded once and cached.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Model.Tracking;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Summary description for _trackingFilterPeriod.
	/// </summary>
	public class _trackingFilterPeriod : System.Web.UI.UserControl
	{
		private DateTime firstMessageSentDate;
		private DateRange range;
		private string targetControlID;
		private HiddenField dirtyControl;

		#region -- Controls --
		protected System.Web.UI.WebControls.Image watermark1;
		protected Panel panel1;
		protected LinkButton lnkPeriod;
		protected LinkButton lnkCurrentWeek;
		protected LinkButton lnkLastWeek;
		protected LinkButton lnkThisMonth;
		protected LinkButton lnkLastMonth;
		protected ActivePlus.Web.Controls.ContextMenuExtender ContextMenuExtender1;
		#endregion

		protected void Page_Load( object sender, EventArgs e )
		{
			// On an async postback the control rebinds itself so its contents refresh inside the
			// update.
			if( ScriptManager.GetCurrent( Page ).IsInAsyncPostBack )
			{
				this.DataBind();
			}
		}

		protected void lnkPeriod_Click(object sender, System.EventArgs e)
		{
			// The whole period runs from the first message's date to today.
			Range.BeginDate = FirstMessageSentDate;
			Range.EndDate = DateTime.Now.Date;
			Range.Validate();
			DirtyControl.Value = bool.TrueString;
			this.Page.DataBind();
		}

		protected void lnkWeek_Click(object sender, System.EventArgs e)
		{
			// first day of the week
			DayOfWeek fd = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;

			// find the first day of this week
			DateTime target = DateTime.Now.Date;
			TimeSpan day = new TimeSpan( 1, 0, 0, 0, 0 );
			// Steps back one day at a time to the culture's first weekday, stopping early at the
			// first sent date. With Monday first and today a Thursday, three steps land on Monday;
			// if the first message went out on that Tuesday, the walk stops at Tuesday.
			while( target.DayOfWeek != fd && target > FirstMessageSentDate )
			{
				target -= day;
			}
			Range.BeginDate = target;
			Range.EndDate = DateTime.Now.Date;
			Range.Validate();
			DirtyControl.Value = bool.TrueString;
			this.Page.DataBind();
		}

		protected void lnkLastWeek_Click(object sender, System.EventArgs e)
		{
			// first day of the week
			DayOfWeek fd = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
			
			// find the first day of week before this week
			DateTime target = DateTime.Now.Date - new TimeSpan( 7, 0, 0, 0, 0 );
			// Same walk as for this week, but it starts seven days ago; the end is always six days
			// after the start found. With Monday first and today a Thursday, the range runs from
			// last week's Monday to its Sunday.
			TimeSpan day = new TimeSpan( 1, 0, 0, 0, 0 );
			while( target.DayOfWeek != fd && target > FirstMessageSentDate )
			{
				target -= day;
			}
			Range.BeginDate = target;
			Range.EndDate = target + new TimeSpan( 6, 0, 0, 0, 0 );
			Range.Validate();
			DirtyControl.Value = bool.TrueString;
			this.Page.DataBind();
		}

		protected void lnkMonth_Click( object sender, EventArgs e )
		{
			DateTime today = DateTime.Today;
			// Days in the current month according to the current culture's calendar.
			int days = DateTimeFormatInfo.CurrentInfo.Calendar.GetDaysInMonth( today.Year, today.Month );
			DateTime first = new DateTime( today.Year, today.Month, 1 );
			DateTime last = new DateTime( today.Year, today.Month, days );
			// Begin is no earlier than the first sent date, and end is no later than today.
			Range.BeginDate = FirstMessageSentDate > first ? FirstMessageSentDate : first;
			Range.EndDate = last > today ? today : last;
			Range.Validate();
			DirtyControl.Value = bool.TrueString;
			this.Page.DataBind();
		}

		protected void lnkLastMonth_Click( object sender, EventArgs e )
		{
			DateTime today = DateTime.Today;
			DateTime lastMonth;
			// January rolls back to December of the previous year; only the Year and Month of
			// lastMonth are used below.
			if( today.Month > 1 )
			{
				lastMonth = new DateTime( today.Year, today.Month - 1, 1 );
			}
			else
			{
				lastMonth = new DateTime( today.Year - 1, 12, today.Day );
			}
			int days = DateTimeFormatInfo.CurrentInfo.Calendar.GetDaysInMonth( lastMonth.Year, lastMonth.Month );
			DateTime first = new DateTime( lastMonth.Year, lastMonth.Month, 1 );
			DateTime last = new DateTime( lastMonth.Year, lastMonth.Month, days );
			Range.BeginDate = FirstMessageSentDate > first ? FirstMessageSentDate : first;
			Range.EndDate = last;
			Range.Validate();
			DirtyControl.Value = bool.TrueString;
			this.Page.DataBind();
		}

		#region -- public properties --
		public DateRange Range
		{
			get { return range; }
			set { range = value; }
		}

		private DateTime FirstMessageSentDate
		{
			get
			{
				// DateTime.MinValue marks the date as not yet loaded for this request.
				if( firstMessageSentDate == DateTime.MinValue )
				{
					firstMessageSentDate = Common.GetCurrentMailing().Statistics.Tracking.FirstMessageSentDate.Date;
				}
				return firstMessageSentDate;
			}
		}

		public string TargetControlID
		{
			get { return targetControlID; }
			set { targetControlID = value; }
		}

		public HiddenField DirtyControl
		{
			get { return dirtyControl; }
			set { dirtyControl = value; }
		}
		#endregion
	}
}
