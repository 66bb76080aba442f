namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A menu entry for a WebPart. Name is the postback argument and the key for lookups. Text and
    /// Title are shown to the user, and the icons are image URLs.
    /// </summary>
    public class WebPartItem
    {
        private bool _enabled;
        private bool _visible;
        private string _name;
        private string _text;
        private string _title;
        private string _icon;
        private string _disabledIcon;
        private string _clientEvent;

        /// <summary>
        /// Items are enabled by default, and always start out visible.
        /// </summary>
        public WebPartItem(string name, string text, string title, string icon, string disabledIcon) : this(name, text, title, icon, disabledIcon, true) { }
        public WebPartItem(string name, string text, string title, string icon, string disabledIcon, bool enabled)
        {
            _enabled = enabled;
            _visible = true;
            _name = name;
            _text = text;
            _title = title;
            _icon = icon;
            _disabledIcon = disabledIcon;
        }

        /// <summary>
        /// Gets or sets a bool value that indicates whether this item is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                this._enabled = value;
            }
        }
        /// <summary>
        /// Gets or sets a bool value that indicates whether this item is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                return this._visible;
            }

            set
            {
                this._visible = value;
            }
        }
        /// <summary>
        /// Gets or sets the item name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }
        /// <summary>
        /// Gets or sets the item text.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return this._text;
            }

            set
            {
                this._text = value;
            }
        }
        /// <summary>
        /// Gets or sets the item title.
        /// </summary>
        public string Title
        {
            get
            {
                return this._title;
            }

            set
            {
                this._title = value;
            }
        }
        /// <summary>
        /// Gets or sets the item icon.
        /// </summary>
        public string Icon
        {
            get
            {
                return this._icon;
            }

            set
            {
                this._icon = value;
            }
        }
        /// <summary>
        /// Gets or sets the item icon shown when disabled.
        /// </summary>
        public string DisabledIcon
        {
            get
            {
                return this._disabledIcon;
            }

            set
            {
                this._disabledIcon = value;
            }
        }
        /// <summary>
        /// Gets or sets the ClientEvent.
        /// </summary>
        /// <value>The ClientEvent.</value>
        public string ClientEvent
        {
            // When null, WebPart renders its default postback instead. Otherwise this script is
            // used as the link's javascript.
            get
            {
                return this._clientEvent;
            }
            set
            {
                this._clientEvent = value;
            }
        }
    }
}
