using System;
using System.Web.UI.WebControls;
using welnoRen.Model;
using welnoRen.Model.Tracking;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A <see cref="System.Web.UI.WebControls.DropDownList"/> class used for rendering tracking filter columns.
    /// </summary>
    public class TrackingFilterColumnDropDownList : DropDownList
    {
        private TrackingFilterType _filterType;

        private TrackingColumnKind _selectedColumnKind;
        private TrackingColumnType _selectedColumnType;
        private string _selectedColumnName;
        private string _selectedColumnCaption;

        private ListItemCollection _items;
        private const char separator = '|';
        /// <summary>
        /// Values are "kind|type|name|caption", with kind and type in lower case; a "|" inside the
        /// name would break parsing.
        /// </summary>
        private static readonly string ValueFormat = "{0}|{1}|{2}|{3}";
        private bool _dirty;

        /// <summary>
        /// Initializes a new instance of the <see cref="welnoRen.UI.Web.Controls.TrackingFilterColumnDropDownList"/> class.
        /// </summary>
        public TrackingFilterColumnDropDownList()
            : base()
        {
            _dirty = true;
        }

        /// <summary>
        /// Gets or sets the type of the filter.
        /// </summary>
        /// <value>The type of the filter.</value>
        public TrackingFilterType FilterType
        {
            get { return _filterType; }
            set { _filterType = value; }
        }
        /// <summary>
        /// Gets the name of the text field.
        /// </summary>
        /// <value>The name of the text field.</value>
        public override string DataTextField
        {
            get { return "Text"; }
        }
        /// <summary>
        /// Gets the name of the value field.
        /// </summary>
        /// <value>The name of the value field.</value>
        public override string DataValueField
        {
            get { return "Value"; }
        }

        /// <summary>
        /// Gets the selected column kind.
        /// </summary>
        /// <value>The selected column kind.</value>
        public TrackingColumnKind SelectedColumnKind
        {
            get
            {
                ParseSelectedValue();
                return _selectedColumnKind;
            }
        }

        /// <summary>
        /// Gets the name of the selected column.
        /// </summary>
        /// <value>The name of the selected column.</value>
        public string SelectedColumnName
        {
            get
            {
                ParseSelectedValue();
                return _selectedColumnName;
            }
        }

        /// <summary>
        /// Gets the caption of the selected column.
        /// </summary>
        /// <value>The caption of the selected column.</value>
        public string SelectedColumnCaption
        {
            get
            {
                ParseSelectedValue();
                return _selectedColumnCaption;
            }
        }

        /// <summary>
        /// Gets the type of the selected column.
        /// </summary>
        /// <value>The type of the selected column.</value>
        public TrackingColumnType SelectedColumnType
        {
            get
            {
                ParseSelectedValue();
                return _selectedColumnType;
            }
        }

        /// <summary>
        /// Gets a reference to the <see cref="T:System.Web.UI.WebControls.ListItemCollection"></see> that contains all the items in the list control.
        /// </summary>
        /// <returns>A reference to the item collection.</returns>
        public override ListItemCollection Items
        {
            // Before the first DataBind a new empty collection is returned on every call, so
            // additions to it are lost.
            get { return (_items == null) ? new ListItemCollection() : _items; }
        }

        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        /// <value>The selected value.</value>
        public override string SelectedValue
        {
            get { return base.SelectedValue; }
            set
            {
                _dirty = true;
                base.SelectedValue = value;
            }
        }

        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            // Items are built only once per instance; later binds keep the first list.
            if (_items == null)
            {
                _items = new ListItemCollection();
                _items.Add(new ActivePlus.Web.Controls.PleaseSelectListItem().Item);

                TrackingColumnDictionary tcd = Common.GetCurrentMailing().Statistics.Tracking.GetTrackingColumns(_filterType);

                foreach (TrackingColumnKind kind in tcd.Keys)
                {
                    // A disabled blank item is placed between kind groups. The count starts at 1
                    // because of the "please select" item.
                    if (_items.Count > 1)
                    {
                        ListItem sep = new ListItem();
                        sep.Attributes.Add("disabled", "disabled");
                        _items.Add(sep);
                    }
                    foreach (TrackingColumn trc in tcd[kind])
                    {
                        _items.Add(new ListItem(trc.Caption, String.Format(ValueFormat, kind.ToString().ToLower(), trc.Type.ToString().ToLower(), trc.Name, trc.Caption)));
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets the value that must be assigned to this control for the given <c>match</c>.
        /// </summary>
        public string GetValue(ColumnMatch match)
        {
            // For Calc columns the kind name replaces the column name, so it matches the value the
            // parser reads back.
            return String.Format(ValueFormat, match.ColumnKind.ToString().ToLower(), match.ColumnType.ToString().ToLower(),
                match.ColumnKind == TrackingColumnKind.Calc ? match.ColumnKind.ToString() : match.Column.Name, match.Column.Caption);
        }

        /// <summary>
        /// Parses the selected value.
        /// </summary>
        private void ParseSelectedValue()
        {
            // Parsing is cached until SelectedValue is set again, so changes made another way are
            // not seen.
            if (!_dirty)
                return;

            // With no selection yet the raw posted form value is used, which covers reads before
            // the items are bound.
            string val = SelectedValue.Length > 0 ? SelectedValue :
                System.Web.HttpContext.Current.Request.Form.Get(UniqueID);
            if (val == null)
                val = string.Empty;
            string str = val;
            int pos = str.IndexOf(separator);
            _selectedColumnKind = 0;
            _selectedColumnName = String.Empty;
            if (pos != -1)
            {
                _selectedColumnKind = (TrackingColumnKind) Enum.Parse(typeof(TrackingColumnKind),
                    str.Substring(0, pos), true);
                int pos2 = str.IndexOf(separator, pos + 1);
                if (pos2 != -1)
                {
                    // Only the first two fields are parsed as enums, ignoring case; an unknown
                    // name throws ArgumentException.
                    _selectedColumnType = (TrackingColumnType) Enum.Parse(typeof(TrackingColumnType),
                        str.Substring(pos + 1, pos2 - pos - 1), true);
                    int pos3 = str.IndexOf(separator, pos2 + 1);
                    // Assumes a third "|" exists; example "calc|number|Calc|Clicks" gives name
                    // "Calc" and caption "Clicks".
                    _selectedColumnName = str.Substring(pos2 + 1, pos3 - pos2 - 1);
                    _selectedColumnCaption = str.Substring(pos3 + 1);
                }
            }
            _dirty = false;
        }
    }
}
