/*
 * Sets up the eWorld time picker in its constructor: it takes the thread's culture, applies the
 * site's CSS classes and popup sizes, shows an image button, and offers times without bounds in
 * 30-minute steps.
 */
using System;
using eWorld.UI;
using System.Threading;
using System.Web;
using welnoRen.UI.Web.Constants;
using System.Web.UI.WebControls;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// An extended implementation of eWorld.UI.TimePicker
    /// </summary>
    public class TimePicker : eWorld.UI.TimePicker
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public TimePicker()
        {
            Culture = Thread.CurrentThread.CurrentCulture;
            // HttpContext.Current is null when no request is running, so the browser check is
            // skipped then and EnableHideDropDown keeps its base value.
            if (HttpContext.Current != null)
            {
                EnableHideDropDown = Common.CurrentBrowserIsIE();
            }
            CssClass = "TimePicker";
            TimeStyle.CssClass = "TimePickerPopup";
            ClearTimeStyle.CssClass = "TimePickerPopup";
            TextboxLabelStyle.CssClass = "TimePickerTextBox";
            PopupWidth = Unit.Pixel(100);
            NetscapeWindowWidth = 120;
            PopupHeight = Unit.Pixel(120);
            NetscapeWindowHeight = 120;
            NumberOfColumns = 1;
            ControlDisplay = DisplayType.Image;
            DisableTextboxEntry = false;
            ImageUrl = Constants.Image.CalendarIcon;
            CellSpacing = Unit.Pixel(0);
            CellPadding = Unit.Pixel(0);
            // MinValue and MaxValue as the bounds leave every time of day selectable.
            LowerBoundTime = DateTime.MinValue;
            UpperBoundTime = DateTime.MaxValue;
            MinuteInterval = TimeInterval.Interval30;
            RoundUpMinutes = false;
        }
    }
}
