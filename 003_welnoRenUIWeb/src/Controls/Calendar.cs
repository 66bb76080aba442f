/*
 * Preconfigures two calendar controls with the project's CSS classes, icons and localized texts,
 * so that pages can drop them in without styling them. Both do all their setup in OnInit after
 * calling the base OnInit. CalendarPopup is an image-triggered date picker that follows the
 * culture of the current request thread. It enables hide-drop-down behaviour only for the browser
 * detected by Common.CurrentBrowserIsIE. Calendar is an inline month view that allows single-day
 * selection and shows day names as first letters.
 */
using System.Threading;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls {
	#region CalendarPopup
	public class CalendarPopup:eWorld.UI.CalendarPopup {
		protected const string SpanSuffix="_outer";

		/// <summary>
		/// The settings are applied after base.OnInit, so they replace the base control's defaults
		/// for every instance.
		/// </summary>
		protected override void OnInit(System.EventArgs e) {
			base.OnInit (e);

			ControlDisplay						= eWorld.UI.DisplayType.ImageOnly;
			ImageUrl							= Image.CalendarIcon;
			this.CssClass						= "CalendarGeneral";

			#region Label
			TextboxLabelStyle.CssClass			= "CalendarTextBoxLabel";
			#endregion

			#region <tr> week days row
			WeekdayStyle.CssClass				= "CalendarWeekDay";
			MonthHeaderStyle.CssClass			= "CalendarMonthHeader";
			#endregion

			#region <tr> days week day 1-7
			OffMonthStyle.CssClass				= "CalendarOffMonth";
			GoToTodayStyle.CssClass				= "CalendarGotoToday";
			TodayDayStyle.CssClass				= "CalendarTodayDay";
			DayHeaderStyle.CssClass				= "CalendarDayHeader";
			WeekendStyle.CssClass				= "CalendarWeekEnd";
			SelectedDateStyle.CssClass			= "CalendarSelectedDate";
			ClearDateStyle.CssClass				= "CalendarClearDate";
			#endregion
			
			#region others
			// Setting the bound to DateTime.MaxValue leaves the selectable range effectively
			// unlimited above.
			UpperBoundDate						= System.DateTime.MaxValue;
			DisableTextboxEntry					= false;

			// How the calendar looks and how it is displayed
			CalendarLocation					= eWorld.UI.DisplayLocation.Bottom;

			// The culture is read at init time from the thread serving the request. Date
			// formatting and the names of months and days therefore follow that request's culture.
			Culture								= Thread.CurrentThread.CurrentCulture;
			EnableHideDropDown					= Common.CurrentBrowserIsIE();
			ClearDateText						= Resource.GetString("CalendarClearDate");
			GoToTodayText						= Resource.GetString("CalendarGoToToday");
			MonthYearPopupApplyText				= Resource.GetString("Ok");
			MonthYearPopupCancelText			= Resource.GetString("Cancel");
			NullableLabelText					= Resource.GetString("CalendarSelectDate");
			#endregion

			// A Unit parsed from "80" with no suffix is 80 pixels.
			this.Width							= new System.Web.UI.WebControls.Unit("80");
		}

		/// <summary>
		/// Appends SpanSuffix to the control's ClientID. For a ClientID of "cal1" it returns
		/// "cal1_outer".
		/// </summary>
		public string ParentClientID { get { return this.ClientID + SpanSuffix; } }
	}
	#endregion
	
	public class Calendar:ActivePlus.Web.Controls.Calendar {
		protected override void OnInit(System.EventArgs e) {
			base.OnInit (e);
			SelectionMode=System.Web.UI.WebControls.CalendarSelectionMode.Day;
			CssClass="calendar";

			#region Days
			TodayDayStyle.CssClass="CalendarTodayDay";
			DayHeaderStyle.CssClass="CalendarDayHeader";
			WeekendDayStyle.CssClass="CalendarWeekEnd";
			SelectedDayStyle.CssClass="CalendarSelectedDate";
			DayStyle.CssClass="CalendarWeekDay";
			OtherMonthDayStyle.CssClass="CalendarOffMonth";
			#endregion

			#region Navigation
			// The chained assignment gives both the month selector and the next/previous links the
			// same class.
			SelectorStyle.CssClass=NextPrevStyle.CssClass="CalendarMonthHeader";
			#endregion

			DayNameFormat=System.Web.UI.WebControls.DayNameFormat.FirstLetter;
		}
	}
}
