// Stand-in for the eWorld.UI time picker (eWorld.UI.TimePicker): a time input keeping SelectedTime,
// offering the times MinuteInterval apart as suggestions.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public enum TimeInterval { Interval30 = 30 }

    public class TimePicker : DateTimeInput
    {
        public event EventHandler TimeChanged;

        public DateTime SelectedTime
        {
            get { return Selected; }
            set { Value = value; }
        }

        public DateTime LowerBoundTime { get; set; } = DateTime.MinValue;
        public DateTime UpperBoundTime { get; set; } = DateTime.MaxValue;
        public TimeInterval MinuteInterval { get; set; } = TimeInterval.Interval30;

        // The popup list is the browser's, so its size, layout and styles are kept but not drawn.
        public bool RoundUpMinutes { get; set; }
        public string ClearTimeText { get; set; }
        public Unit CellPadding { get; set; }
        public Unit CellSpacing { get; set; }
        public Unit PopupWidth { get; set; }
        public Unit PopupHeight { get; set; }
        public int NetscapeWindowWidth { get; set; }
        public int NetscapeWindowHeight { get; set; }
        public int NumberOfColumns { get; set; }
        public Style TimeStyle { get; } = new Style();
        public Style ClearTimeStyle { get; } = new Style();

        protected override string InputType { get { return "time"; } }
        protected override string ValueFormat { get { return "HH:mm"; } }

        // The posted time keeps the date of the current value, within the bounds' times of day.
        protected override DateTime Parsed(DateTime input)
        {
            TimeSpan time = input.TimeOfDay;
            if (time < LowerBoundTime.TimeOfDay) time = LowerBoundTime.TimeOfDay;
            if (time > UpperBoundTime.TimeOfDay) time = UpperBoundTime.TimeOfDay;
            return Selected.Date + time;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute("list", ClientID + "_times");
            base.AddAttributesToRender(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            writer.Write("<datalist id=\"{0}_times\">", ClientID);
            for (int minutes = 0; minutes < 24 * 60; minutes += (int) MinuteInterval)
                writer.Write("<option value=\"{0:00}:{1:00}\"></option>", minutes / 60, minutes % 60);
            writer.Write("</datalist>");
        }

        protected override void OnChanged(EventArgs e)
        {
            TimeChanged?.Invoke(this, e);
        }
    }
}
