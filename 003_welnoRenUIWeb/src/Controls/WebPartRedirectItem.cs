/*
 * A web part item whose displayed text always ends with "...". Apart from that it behaves exactly
 * like WebPartItem.
 */
namespace welnoRen.UI.Web.Controls
{
    public class WebPartRedirectItem : WebPartItem
    {
        public WebPartRedirectItem(string name, string text, string title, string icon, string disabledIcon) : this(name, text, title, icon, disabledIcon, true) { }
        public WebPartRedirectItem(string name, string text, string title, string icon, string disabledIcon, bool enabled) 
            : base(name, text, title, icon, disabledIcon, enabled) { }

        public override string Text
        {
            get
            {
                // Only the getter adds the suffix: setting "Export" and then reading gives
                // "Export...", and writing that value back adds a second suffix.
                return string.Format("{0}...", base.Text);
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
