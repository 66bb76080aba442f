/*
 * Adds one trigger to the schedule held by ScheduleBase, or replaces one. TriggerIndex reads the
 * trigger's position from the query string once, and -1 means a new trigger. CurrentTrigger gives
 * either that trigger or a default run-once trigger, and the Get… helpers turn it into the values
 * the form shows: the trigger kind, day and week intervals, the repeat interval and duration in
 * minutes or hours, and checked weekdays ordered by DayOfWeeks. On Save, a new trigger is built
 * from the posted controls and validated. It is then added, or put in place of the edited one, the
 * schedule is marked dirty, and control returns to schedule.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;
using System.Globalization;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;
using welnoRen.Model.Schedules;
using ActivePlus.Web;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class scheduleedit : ScheduleBase
	{
		#region protected variables
		protected TimePicker _tpStartTime;
        protected ActivePlus.Web.Controls.ImageRadioButton _rbOnce;
		protected CalendarPopup _clpOnce;
        protected ActivePlus.Web.Controls.ImageRadioButton _rbDaily;
		protected TextBox _txtDaily;
        protected ActivePlus.Web.Controls.ImageRadioButton _rbWeekly;
		protected TextBox _txtWeekly;
        /// <summary>
        /// The seven weekday boxes map by position to DayOfWeeks[0] through DayOfWeeks[6], not to
        /// fixed days; see GetPostedDays.
        /// </summary>
        protected ActivePlus.Web.Controls.ImageCheckBox _chkWeeklyOne;
        protected ActivePlus.Web.Controls.ImageCheckBox _chkWeeklyTwo;
        protected ActivePlus.Web.Controls.ImageCheckBox _chkWeeklyThree;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkWeeklyFour;
        protected ActivePlus.Web.Controls.ImageCheckBox _chkWeeklyFive;
        protected ActivePlus.Web.Controls.ImageCheckBox _chkWeeklySix;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkWeeklySeven;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkRepeat;
		protected TextBox _txtRepeatInterval;
		protected DropDownList _ddlRepeatInterval;
		protected TextBox _txtRepeatDuration;
		protected DropDownList _ddlRepeatDuration;
		
		protected OkBar _sb;
		#endregion

		#region protected methods
		protected void Page_Init(object sender, EventArgs e)
		{
			((LinkButton) this._sb.SaveButton).Click+=new EventHandler(SaveButton_Click);
			((LinkButton) this._sb.CancelButton).Click+=new EventHandler(CancelButton_Click);
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				TriggerType eTriggerType;

				// Once is chosen when its radio is checked and also when none of the three radios
				// is checked.
				if (this._rbOnce.Checked)
					eTriggerType= TriggerType.Once;
				else
					eTriggerType= this._rbDaily.Checked ? TriggerType.Daily : this._rbWeekly.Checked ? TriggerType.Weekly : TriggerType.Once;

				// A new trigger is always built, and an edit replaces the stored one instead of
				// changing it, so Cancel leaves the original untouched.
				Trigger oNewTrigger= Schedule.CreateTrigger(eTriggerType);
				oNewTrigger.StartTime= this._tpStartTime.SelectedTime;

				if (eTriggerType== TriggerType.Once)
					oNewTrigger.BeginDate= this._clpOnce.SelectedDate;
				else
				{
					// Recurring triggers begin from the moment of saving, not from any earlier
					// begin date.
					oNewTrigger.BeginDate= DateTime.Now;
				
					if (eTriggerType== TriggerType.Daily)
					{
						int iDays;
						
						// Missing, non-numeric, zero or negative text falls back to 1; for
						// example, "0" or "abc" gives an interval of 1 day.
						if (!int.TryParse(_txtDaily.Text, out iDays) || iDays <= 0)
							iDays= 1;
						
						((DailyTrigger)oNewTrigger).DaysInterval= iDays;
					}
					else if (eTriggerType== TriggerType.Weekly)
					{
						WeeklyTrigger oWeekTrigger= (WeeklyTrigger) oNewTrigger;
						
						int iWeek;
						if (!int.TryParse(_txtWeekly.Text, out iWeek) || iWeek <= 0)
							iWeek= 1;

						oWeekTrigger.WeeksInterval= iWeek;
						// If no weekday box is checked, Days becomes 0.
						oWeekTrigger.Days= GetPostedDays();
					}
				}
				
				oNewTrigger.Repeat= _chkRepeat.Checked;

				// Repeat fields are read only when Repeat is checked; otherwise the interval and
				// duration stay as CreateTrigger left them.
				if (_chkRepeat.Checked)
				{
					uint uiRepeatInterval;
					// Text that is not a non-negative integer becomes 0.
					if (!uint.TryParse(_txtRepeatInterval.Text, out uiRepeatInterval))
						uiRepeatInterval= 0;

					uint uiRepeatDuration;
					if (!uint.TryParse(_txtRepeatDuration.Text, out uiRepeatDuration))
						uiRepeatDuration= 0;

					// For example, 90 with "m" gives 1:30:00, and 2 with "h" gives 2:00:00.
					TimeSpan tsRepeatInterval= GetTimeSpan(((int) uiRepeatInterval), _ddlRepeatInterval.SelectedValue);
					TimeSpan tsRepeatDuration= GetTimeSpan(((int) uiRepeatDuration), _ddlRepeatDuration.SelectedValue);

					// The interval must be strictly shorter than the duration. 30 minutes within 2
					// hours passes, 60 minutes with 1 hour fails, and two blank fields, which give
					// 0 and 0, also fail.
					if (tsRepeatInterval >= tsRepeatDuration)
						throw new welnoRen.Model.Exceptions.ScheduleRepeatIntervalGreaterOrEqualThanDurationException();
					
					oNewTrigger.RepeatInterval= tsRepeatInterval;
					oNewTrigger.RepeatDuration= tsRepeatDuration;
				}

				// TriggerIndex is already limited to a valid position or -1, so the indexer
				// assignment stays in range.
				if (TriggerIndex == -1) // A new one to add
					CurrentSchedule.Triggers.Add(oNewTrigger);
				else // Updating...
				{
					CurrentSchedule.Triggers[TriggerIndex]= oNewTrigger;
				}
				if (!ScheduleDirty)
					ScheduleDirty= true;
				RedirectToCaller();
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception oException)
			{
				this.KeepScheduleAndRedirectError(oException);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			RedirectToCaller();
		}
        
		protected void Page_PreRender(object sender, EventArgs e)
		{
			_tpStartTime.Focus();
            
			ClientScript.RegisterStartupScript(typeof(scheduleedit), "init", ActivePlus.Web.Javascript.EmbedInPage("updateUI();"));
			// Changing the trigger kind or the Repeat box reruns updateUI on the client.
			ActivePlus.Web.Javascript.AppendToAttribute(_rbOnce, "onclick", "updateUI();");
			ActivePlus.Web.Javascript.AppendToAttribute(_rbDaily, "onclick", "updateUI();");
			ActivePlus.Web.Javascript.AppendToAttribute(_rbWeekly, "onclick", "updateUI();");
			ActivePlus.Web.Javascript.AppendToAttribute(_chkRepeat, "onclick", "updateUI();");
			
			
			_sb.RegisterControl(this._rbOnce);
			_sb.RegisterControl(this._rbDaily);
			_sb.RegisterControl(this._rbWeekly);
			_sb.RegisterControl(this._tpStartTime);
			_sb.RegisterControl(this._txtDaily);
			_sb.RegisterControl(this._txtWeekly);
			_sb.RegisterControl(this._chkWeeklyOne);
			_sb.RegisterControl(this._chkWeeklyTwo);
			_sb.RegisterControl(this._chkWeeklyThree);
			_sb.RegisterControl(this._chkWeeklyFour);
			_sb.RegisterControl(this._chkWeeklyFive);
			_sb.RegisterControl(this._chkWeeklySix);
			_sb.RegisterControl(this._chkWeeklySeven);
			_sb.RegisterControl(this._chkRepeat);
			_sb.RegisterControl(this._txtRepeatInterval);
			_sb.RegisterControl(this._ddlRepeatInterval);
			_sb.RegisterControl(this._txtRepeatDuration);
			_sb.RegisterControl(this._ddlRepeatDuration);
		}
		#endregion

		#region Private Variables
		ListItemCollection _oTimeItems;
		/// <summary>
		/// -2 means the query string has not been read yet; -1 means a new trigger.
		/// </summary>
		private int _iTriggerIndex= -2;
		/// <summary>
		/// Day order for the weekday positions, fetched once from
		/// ActivePlus.Globalization.Date.GetDayOfWeeks.
		/// </summary>
		private DayOfWeek[] _aeSortedWeeks;
		private Trigger _oTrigger;

		private const string HourValue= "h";
		private const string MinuteValue= "m";

		#endregion
		#region Private properties
		
		protected ListItemCollection TimeItems
		{
			get
			{
				// Built once per request, with minutes first, then hours.
				if (_oTimeItems == null)
				{
					_oTimeItems= new ListItemCollection();
					_oTimeItems.Add(new ListItem(Resources.Resource.GetString("OptSchedMinutes"), MinuteValue));
					_oTimeItems.Add(new ListItem(Resources.Resource.GetString("OptSchedHours"), HourValue));
				}
				return _oTimeItems;
			}
		}

		private DayOfWeek[] DayOfWeeks
		{
			get
			{
				if(_aeSortedWeeks== null)
					_aeSortedWeeks= ActivePlus.Globalization.Date.GetDayOfWeeks();
				return _aeSortedWeeks;
			}
		}
		
		#endregion
		#region Private methods
		protected string GetHeaderIcon()
		{
			// The edit icon and header are used for an existing trigger, and the add versions for
			// a new one.
			return TriggerIndex != -1 ? Constants.Image.EditIcon : Constants.Image.AddIcon;
		}
		
		protected string GetHeaderResource()
		{
			return TriggerIndex != -1 ? "ScheduleEditTriggerHdr" : "ScheduleAddTriggerHdr";
		}

		protected int TriggerIndex
		{
			get
			{
				if (_iTriggerIndex == -2)
				{
					uint uiTriggerIndex;
					// A missing or non-numeric value, a negative number (which fails the uint
					// parse) or an index at or beyond Count gives -1. With two triggers, "1" gives
					// 1, while "2" or "-1" both give -1.
					if (!uint.TryParse(Request.QueryString[TriggerParam], out uiTriggerIndex) || uiTriggerIndex >= (uint)CurrentSchedule.Triggers.Count)
						_iTriggerIndex= -1;
					else
						_iTriggerIndex= (int)uiTriggerIndex;
				}
				return _iTriggerIndex;
			}
		}

		protected string GetIntervalText()
		{
			// With no repeat set, the form shows 10 minutes and 1 hour as defaults.
			if (!CurrentTrigger.Repeat)
				return "10"; // Default value showed when no repeat is checked;
			
			double dInterval= CurrentTrigger.RepeatInterval.TotalMinutes;
			
			// A positive whole multiple of 60 minutes is shown in hours, anything else in minutes:
			// 120 gives "2" with the hour unit, and 90 gives "90" with the minute unit.
			// GetIntervalValue applies the same test, so text and unit match.
			return(IsHour(dInterval) ? dInterval / 60 : dInterval).ToString();
		}
		
		protected string GetIntervalValue()
		{
			if(!CurrentTrigger.Repeat)
				return MinuteValue; // By default minutes when no repeat is checked
			
			int iInterval= (int)CurrentTrigger.RepeatInterval.TotalMinutes;
			
			return (iInterval > 0 && iInterval % 60 == 0 ? HourValue : MinuteValue);
		}
		
		protected string GetDurationText()
		{
			// Same rule as GetIntervalText, applied to the duration, with "1" as the default text.
			return CurrentTrigger.Repeat ? (IsHour(CurrentTrigger.RepeatDuration.TotalMinutes) ? CurrentTrigger.RepeatDuration.TotalMinutes / 60 : CurrentTrigger.RepeatDuration.TotalMinutes).ToString() : "1";
		}
		
		protected string GetDurationValue()
		{
			if(!CurrentTrigger.Repeat)
				return HourValue; // By default Hours when no repeat is checked
				
			int iDuration= (int)CurrentTrigger.RepeatDuration.TotalMinutes;
			
			return (iDuration > 0 && iDuration % 60 == 0 ? HourValue : MinuteValue);			
		}
		
		protected int GetWeekDayPosition(DayOfWeek day)
		{
			// Returns the zero-based position of the day in DayOfWeeks, or -1 if it is absent.
			for(int i= this.DayOfWeeks.Length - 1; i>=0; i--)
				if(day== this.DayOfWeeks[i])
					return i;
			return -1;
		}
		
		protected string GetWeekDayText(int position)
		{
			DateTimeFormatInfo dtf= System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
			// position is one-based, so position 1 names DayOfWeeks[0] in the current culture.
			return dtf.GetDayName(this.DayOfWeeks[position-1]);
		}
		
		protected bool GetWeekDayChecked(int position)
		{
			if (CurrentTrigger is WeeklyTrigger)
			{
				WeeklyTrigger oWeeklyTrigger= (WeeklyTrigger) CurrentTrigger;
				DaysOfTheWeek eCurrentDay= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[position-1]);
				// Checked when the day's flag is fully set in Days.
				return (oWeeklyTrigger.Days & eCurrentDay)== eCurrentDay;
			}
			else return position == this.GetWeekDayPosition(DayOfWeek.Monday)+1;
		}
		
		protected Trigger CurrentTrigger
		{
			get
			{
				if (null == _oTrigger)
					_oTrigger= TriggerIndex == -1 ? CreateDefaultTrigger() : CurrentSchedule.Triggers[TriggerIndex];
				return _oTrigger;
			}
		}
		
		protected bool IsTriggerOnce
		{
			get { return CurrentTrigger is RunOnceTrigger; }
		}
		
		protected bool IsTriggerDaily
		{
			get { return CurrentTrigger is DailyTrigger; }					
		}
		
		protected bool IsTriggerWeekly
		{
			get { return CurrentTrigger is WeeklyTrigger; }
		}

		protected int GetTriggerWeeklyWeeks()
		{
			// Triggers of other kinds show 1 as the week or day interval.
			return IsTriggerWeekly ? ((WeeklyTrigger)CurrentTrigger).WeeksInterval : 1;
		}
				
		protected int GetTriggerDailyDays()
		{
			return IsTriggerDaily ? ((DailyTrigger)CurrentTrigger).DaysInterval : 1;
		}

		private static Trigger CreateDefaultTrigger()
		{
			return Schedule.CreateTrigger(TriggerType.Once);
		}

		private void RedirectToCaller()
		{
			KeepScheduleAndRedirect("schedule.aspx");
		}
		
		private DaysOfTheWeek GetPostedDays()
		{
			// ORs in the flag of each checked box, where box n maps to DayOfWeeks[n-1] as in
			// GetWeekDayText. No checked boxes gives 0.
			DaysOfTheWeek eDays= 0;
			if (_chkWeeklyOne.Checked)
				eDays|= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[0]);
			if (_chkWeeklyTwo.Checked)
				eDays|= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[1]);
			if (_chkWeeklyThree.Checked)
				eDays|= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[2]);
			if (_chkWeeklyFour.Checked)
				eDays|= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[3]);
			if (_chkWeeklyFive.Checked)
				eDays|= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[4]);
			if (_chkWeeklySix.Checked)
				eDays|= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[5]);
			if (_chkWeeklySeven.Checked)
				eDays|= Schedule.GetInnerDayOfWeek(this.DayOfWeeks[6]);
			
			return eDays;			
		}
		
		private static bool IsHour(double value)
		{
			// The minutes are truncated first: 60 gives true, 0 and 90 give false.
			int i= (int) value;
			return i > 0 && i % 60 == 0;
		}
		
		private static TimeSpan GetTimeSpan(int value, string unitValue)
		{
			// "h" fills the hours, "m" fills the minutes, and any other unit gives a zero span;
			// for example, (2, "h") gives 2:00:00.
			return new TimeSpan(unitValue == HourValue ? value : 0, unitValue == MinuteValue ? value : 0, 0);
		}
		#endregion
	}
}
