// Stand-in for the eWorld.UI date picker (eWorld.UI.CalendarPopup): a date input keeping SelectedDate.
using System;
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public enum DisplayLocation { Bottom }

    public class CalendarPopup : DateTimeInput
    {
        public event EventHandler DateChanged;

        public DateTime SelectedDate
        {
            get { return Selected; }
            set { Value = value; }
        }

        public DateTime UpperBoundDate { get; set; } = DateTime.MaxValue;

        // The popup calendar is the browser's, so its texts, place and styles are kept but not drawn.
        public DisplayLocation CalendarLocation { get; set; }
        public string ClearDateText { get; set; }
        public string GoToTodayText { get; set; }
        public string MonthYearPopupApplyText { get; set; }
        public string MonthYearPopupCancelText { get; set; }
        public Style ClearDateStyle { get; } = new Style();
        public Style DayHeaderStyle { get; } = new Style();
        public Style GoToTodayStyle { get; } = new Style();
        public Style MonthHeaderStyle { get; } = new Style();
        public Style OffMonthStyle { get; } = new Style();
        public Style SelectedDateStyle { get; } = new Style();
        public Style TodayDayStyle { get; } = new Style();
        public Style WeekdayStyle { get; } = new Style();
        public Style WeekendStyle { get; } = new Style();

        protected override string InputType { get { return "date"; } }
        protected override string ValueFormat { get { return "yyyy-MM-dd"; } }

        protected override DateTime Parsed(DateTime input)
        {
            return input.Date > UpperBoundDate ? UpperBoundDate.Date : input.Date;
        }

        protected override void OnChanged(EventArgs e)
        {
            DateChanged?.Invoke(this, e);
        }
    }
}
