// Stand-in for the eWorld.UI date and time pickers: the part CalendarPopup and TimePicker share, a
// browser date/time input that posts its value back, parses it and keeps it in view state.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public enum DisplayType { Image, ImageOnly }

    public abstract class DateTimeInput : WebControl, IPostBackDataHandler
    {
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public bool Nullable { get; set; }
        public string NullableLabelText { get; set; }
        public bool DisableTextboxEntry { get; set; }
        public string JavascriptOnChangeFunction { get; set; }
        // The browser's own picker replaces the popup, so its look and trigger image are kept but not drawn.
        public DisplayType ControlDisplay { get; set; }
        public string ImageUrl { get; set; }
        public bool EnableHideDropDown { get; set; }
        public Style TextboxLabelStyle { get; } = new Style();

        protected abstract string InputType { get; }
        protected abstract string ValueFormat { get; }
        protected abstract DateTime Parsed(DateTime input);

        protected DateTime? Value
        {
            get { return (DateTime?) ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        // With no value, a nullable input answers DateTime.MinValue and any other today.
        protected DateTime Selected
        {
            get { return Value ?? (Nullable ? DateTime.MinValue : DateTime.Today); }
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Input; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, InputType);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Value.HasValue || !Nullable ? Selected.ToString(ValueFormat, CultureInfo.InvariantCulture) : "");
            if (NullableLabelText != null) writer.AddAttribute("placeholder", NullableLabelText);
            if (DisableTextboxEntry) writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            // Rendering comes after view state is saved, so this joined handler is not kept.
            if (!string.IsNullOrEmpty(JavascriptOnChangeFunction))
                Attributes["onchange"] = JavascriptOnChangeFunction + ";" + Attributes["onchange"];
            base.AddAttributesToRender(writer);
        }

        // Accepts the browser's invariant form and the culture's; an empty field clears a nullable
        // value, text that does not parse leaves the value as it was.
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string text = (postCollection[postDataKey] ?? "").Trim();
            DateTime input;
            DateTime? value = Value;
            if (text.Length == 0)
            {
                if (Nullable) value = null;
            }
            else if (DateTime.TryParse(text, Culture, DateTimeStyles.None, out input)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out input))
                value = Parsed(input);
            if (value == Value) return false;
            Value = value;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            OnChanged(EventArgs.Empty);
        }

        protected abstract void OnChanged(EventArgs e);
    }
}
