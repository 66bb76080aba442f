/*
 * Composite control that pairs a CalendarPopup (child ID "cl") with a TimePicker (child ID "tp")
 * so that one DateTime is edited as a date plus a time. Enabled, Nullable and the initial
 * SelectedDateTime are kept in view state and copied onto the children in CreateChildControls. On
 * a postback, SelectedDateTime is rebuilt from the two children's posted form values instead.
 * DateTime.MinValue marks "no value" in both directions.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.Controls
{
	#region CalendarTime

	/// <summary>
	/// Represents a composite control in order to select date and time.
	/// </summary>
	[DefaultProperty("SelectedDateTime")]
	public class CalendarTime
		: WebControl, INamingContainer
	{
		#region Constants

		/// <summary>
		/// The SelectedDateTime getter also uses these child IDs to build the posted form keys, so
		/// renaming one changes both the child and the key.
		/// </summary>
		public const string TimePickerID = "tp";
		public const string CalendarID = "cl";

		#endregion

		#region Public methods

		/// <summary>
		/// Setups the 'calendarTime' control.
		/// </summary>
		protected override void CreateChildControls()
		{
			// Clearing first keeps a repeated call from adding a second calendar and a second time
			// picker.
			if (this.Controls.Count > 0)
				this.Controls.Clear();

			CalendarPopup calendarPopup = new CalendarPopup();
			calendarPopup.ID = CalendarID;
			calendarPopup.Enabled = this.Enabled;
			calendarPopup.Nullable = this.Nullable;
			this.Controls.Add(calendarPopup);
			if (this.Nullable)
			{
				calendarPopup.NullableLabelText = welnoRen.Resources.Resource.GetString("CalendarSelectDate");
				calendarPopup.ClearDateText = welnoRen.Resources.Resource.GetString("CalendarClearDate");
			}
			// MinValue means nothing is selected, so the calendar keeps its own default.
			if (this.SelectedDateTime != DateTime.MinValue)
			{
				calendarPopup.SelectedDate = this.SelectedDateTime;
			}

			Literal literal = new Literal();
			literal.Text = "&nbsp;";
			this.Controls.Add(literal);

			TimePicker timePicker = new TimePicker();
			timePicker.ID = TimePickerID;
			timePicker.Enabled = this.Enabled;
			timePicker.Nullable = this.Nullable;
			if (this.Nullable)
			{
				timePicker.NullableLabelText = welnoRen.Resources.Resource.GetString("TimePickerSelectTime");
				timePicker.ClearTimeText = welnoRen.Resources.Resource.GetString("TimePickerClearTime");
			}
			if (this.SelectedDateTime != DateTime.MinValue)
			{
				// Only hour, minute and second carry over; the date part is pinned to
				// DateTime.MinValue's day so the picker receives a pure time.
				DateTime dt = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
					this.SelectedDateTime.Hour, this.SelectedDateTime.Minute, this.SelectedDateTime.Second);
				timePicker.SelectedTime = dt;
			}
			this.Controls.Add(timePicker);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// If true, the selected date/time is nullable.
		/// </summary>
		public bool Nullable
		{
			get
			{
				object oValue = ViewState["CalendarTime.Nullable"];
				return oValue != null && (bool)oValue;
			}
			set
			{
				ViewState["CalendarTime.Nullable"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the enabled state of the 'Calendar'.
		/// </summary>
		/// <value>A value indicating the enabled state of the 'Calendar'.</value>
		public override bool Enabled
		{
			get
			{
				object oValue = ViewState["CalendarTime.Enabled"];
				// An unset Enabled reads as true, while an unset Nullable reads as false.
				return oValue == null || (bool)oValue;
			}
			set
			{
				ViewState["CalendarTime.Enabled"] = value;
			}
		}

		/// <summary>
		/// The selected date time.
		/// </summary>
		public DateTime SelectedDateTime
		{
			get
			{
				object oValue;
				// Before the first postback the view-state value is returned; after it, the posted
				// form always decides and view state is not read.
				if (!Page.IsPostBack)
				{
					oValue = ViewState["CalendarTime.SelectedDateTime"];
					if (oValue != null)
						return (DateTime)oValue;
					return DateTime.MinValue;
				}
				// Through Post back
				const string sKeyFmt = "{0}:{1}";
				// Keys are "{UniqueID}:cl" and "{UniqueID}:tp", e.g. UniqueID "ct1" gives
				// "ct1:cl". The two strings are joined with a space and parsed in the current
				// culture, and any parse failure, including both fields missing, yields MinValue.
				string sDateString = this.Page.Request.Form.Get(
					string.Format(sKeyFmt, this.UniqueID, CalendarID));
				string sTimeString = this.Page.Request.Form.Get(
					string.Format(sKeyFmt, this.UniqueID, TimePickerID));
				DateTime dt;
				if (!DateTime.TryParse(string.Format("{0} {1}", sDateString, sTimeString), out dt))
					return DateTime.MinValue;
				return dt;
			}
			set
			{
				ViewState["CalendarTime.SelectedDateTime"] = value;
			}
		}

		#endregion
	}
	#endregion


}
