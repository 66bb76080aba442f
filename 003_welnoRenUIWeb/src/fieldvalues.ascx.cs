/*
 * Edits a field value that can be a constant (string, number, date or boolean), a message body
 * field, a message header picked from a predefined list or typed in, or a dynamic value. The
 * markup reads the protected helper properties to choose and fill editors, and it writes the
 * chosen value class, data kind and dynamic type into three hidden fields. On postback, Page_Load
 * rebuilds Value from those hidden fields and the matching editor. PreRender registers every
 * editor with the SaveBar when one was assigned. Value is never null, because it defaults to an
 * empty string constant.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Constants;
using welnoRen.Resources;
using WebControls = ActivePlus.Web.Controls;
using HtmlControls = System.Web.UI.HtmlControls;
using ActivePlus.Web;
using welnoRen.UI.Web.Filters;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class _fieldvalues : System.Web.UI.UserControl
	{
        private SaveBar _oSb;
        private FieldValue _oValue;
        protected HtmlControls.HtmlTable _tblHeader;
        protected RadioButton _rbPredef;
        protected DropDownList _ddlStringHeaders;
        protected DropDownList _ddlNumericHeaders;
        protected DropDownList _ddlDateHeaders;
        protected DropDownList _ddlBooleanHeaders;
        protected RadioButton _rbCustom;
        protected TextBox _txtHeaders;
        protected TextBox _txtString;
        protected TextBox _txtNumeric;
        protected CalendarPopup _clpDate;
        protected ListBox _lstBool;
        /// <summary>
        /// Data kind name, parsed as EditDataType; it picks which header dropdown is read.
        /// </summary>
        protected HtmlControls.HtmlInputHidden _ihType;
        /// <summary>
        /// Holds the namespace-qualified type name of the value class to rebuild on postback.
        /// </summary>
        protected HtmlControls.HtmlInputHidden _ihValueClass;
        /// <summary>
        /// DynamicValueType name, parsed case-insensitively when the value class is DynamicValue.
        /// </summary>
        protected HtmlControls.HtmlInputHidden _ihDynamicValueType;

		#region Event Handlers
		protected void Page_Load(object sender, EventArgs e)
		{
			if (IsPostBack)
			{
                LoadValueFromControls();
			}
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
            // Runs only when the host assigned a SaveBar; all eleven editors are registered
            // whatever the current kind.
            if (_oSb != null)
            {
                _oSb.RegisterControl(_txtHeaders);
                _oSb.RegisterControl(_txtNumeric);
                _oSb.RegisterControl(_txtString);
                _oSb.RegisterControl(_lstBool);
                _oSb.RegisterControl(_rbCustom);
                _oSb.RegisterControl(_rbPredef);
                _oSb.RegisterControl(_ddlBooleanHeaders);
                _oSb.RegisterControl(_ddlDateHeaders);
                _oSb.RegisterControl(_ddlNumericHeaders);
                _oSb.RegisterControl(_ddlStringHeaders);
                _oSb.RegisterControl(_clpDate);
            }
        }
		#endregion

        #region Properties
        public SaveBar SaveBar
        {
            get { return _oSb; }
            set { _oSb = value; }
        }

        public FieldValue Value
        {
            get 
            {
                // Lazily defaults to an empty string constant, so FieldType and the helpers below
                // never see null.
                if (_oValue == null)
                    _oValue = new StringConstantValue("");

                return _oValue;
            }
            set { _oValue = value; }
        }
        #endregion

        #region Hidden Functions
        protected ListItemCollection BoolItems
		{
			get 
			{
                return new ListItemCollection {new ListItem(Resource.GetString(bool.TrueString), bool.TrueString), 
											   new ListItem(Resource.GetString(bool.FalseString), bool.FalseString) };
			}
		}

        protected int BoolValueIndex
        {
            get
            {
                // Index 0 is True and 1 is False, matching BoolItems order and the SelectedIndex
                // == 0 read in LoadValueFromControls; non-boolean values give 0.
                if (Value != null)
                {
                    if (Value.GetType() == typeof(BooleanConstantValue))
                        return (Value as BooleanConstantValue).Constant ? 0 : 1;
                }

                return 0;
            }
        }

        protected string StringValue
        {
            get
            {
                // Uses is rather than an exact type check, so subclasses of StringConstantValue
                // also return their constant. For a body field, the field name is shown in the
                // same text box.
                if (Value != null && Value is StringConstantValue)
                    return (Value as StringConstantValue).Constant;

                if (Value != null && Value is BodyFieldValue)
                    return (Value as BodyFieldValue).Field;

                return null;
            }
        }

        protected double NumericValue
        {
            get
            {
                if (Value != null)
                {
                    if (Value.GetType() == typeof(NumericConstantValue))
                        return (Value as NumericConstantValue).Constant;
                }

                return 0.0;
            }
        }

        protected DateTime DateValue
        {
            get
            {
                if (Value != null)
                {
                    if (Value.GetType() == typeof(DateTimeConstantValue))
                        return (Value as DateTimeConstantValue).Constant;
                }

                return DateTime.Now;
            }
        }
        
        protected ListItemCollection HeaderStringItems
        {
            get
            {
                // Display text comes from resources, while the values are the literal header names
                // that HeaderFieldValue stores and GetSelIndex matches.
                return new ListItemCollection {new ListItem(Resource.GetString("HeaderSubject"), "Subject"), 
                                               new ListItem(Resource.GetString("HeaderTo"), "To"), 
                                               new ListItem(Resource.GetString("HeaderCC"), "CC"), 
                                               new ListItem(Resource.GetString("HeaderFrom"), "From"), 
                                               new ListItem(Resource.GetString("HeaderDate"), "Date"),
                                               new ListItem(Resource.GetString("HeaderPriority"), "Priority")};
            }
        }

        protected ListItemCollection HeaderNumericItems
        {
            get
            {
                return new ListItemCollection {new ListItem(Resource.GetString("HeaderPriority"), "Priority")};
            }
        }

        protected ListItemCollection HeaderDateItems
        {
            get
            {
                return new ListItemCollection {new ListItem(Resource.GetString("HeaderDate"), "Date")};
            }
        }

        protected ListItemCollection HeaderBooleanItems
        {
            get
            {
                // There are no predefined boolean headers, so GetSelIndex returns -1 for this
                // list.
                return new ListItemCollection();
            }
        }

		protected EditDataType FieldType
		{
			get
			{
                EditDataType oFieldType = EditDataType.None;
                // Only the five constant classes map to a kind; body, header and dynamic values
                // give None. Matches are on exact type.
                if (Value.GetType() == typeof(StringConstantValue))
                    oFieldType = EditDataType.String;
                else if (Value.GetType() == typeof(MemoConstantValue))
                    oFieldType = EditDataType.Memo;
                else if (Value.GetType() == typeof(NumericConstantValue))
                    oFieldType = EditDataType.Numeric;
                else if (Value.GetType() == typeof(BooleanConstantValue))
                    oFieldType = EditDataType.Boolean;
                else if (Value.GetType() == typeof(DateTimeConstantValue))
                    oFieldType = EditDataType.DateTime;

				return oFieldType;
			}
		}
        #endregion

        private void LoadValueFromControls()
        {
            // Read the controls
            try
            {
                // Compared against Type.ToString() of each class, which is the namespace-qualified
                // type name; no match leaves Value unchanged.
                string sType = _ihValueClass.Value;
                if (sType == typeof(StringConstantValue).ToString())
                {
                    Value = new StringConstantValue(_txtString.Text);
                }
                else if (sType == typeof(NumericConstantValue).ToString())
                {
                    Value = new NumericConstantValue(FieldValue.GetDoubleValue(_txtNumeric.Text));
                }
                else if (sType == typeof(DateTimeConstantValue).ToString())
                {
                    Value = new DateTimeConstantValue(_clpDate.SelectedDate);
                }
                else if (sType == typeof(BooleanConstantValue).ToString())
                {
                    Value = new BooleanConstantValue(_lstBool.SelectedIndex == 0);
                }
                else if (sType == typeof(BodyFieldValue).ToString())
                {
                    // Body fields reuse the string text box for the field name.
                    Value = new BodyFieldValue(_txtString.Text);
                }
                else if (sType == typeof(HeaderFieldValue).ToString())
                {
                    // For a predefined header, the dropdown is chosen by the data kind in _ihType;
                    // for example, Numeric uses _ddlNumericHeaders, whose only value is Priority.
                    // Otherwise the typed header name is used.
                    if (_rbPredef.Checked)
                    {
                        DropDownList oDDL = GetHeaderDropDown();
                        Value = new HeaderFieldValue(oDDL.SelectedValue);
                    }
                    else
                    {
                        Value = new HeaderFieldValue(_txtHeaders.Text);
                    }
                }
                else if (sType == typeof(DynamicValue).ToString())
                {
                    // Parsed case-insensitively; an unknown name throws and, like any failure in
                    // this method, is swallowed, leaving Value as it was.
                    Value = new DynamicValue((DynamicValueType)Enum.Parse(typeof(DynamicValueType), _ihDynamicValueType.Value, true));
                }
            }
            catch { }
        }

        /// <summary>
        /// Finds where the current header field sits among the list's bound items. For example, a
        /// HeaderFieldValue for "CC" in the string header list gives 2.
        /// </summary>
        protected int GetSelIndex(DropDownList lst)
        {
            HeaderFieldValue oValue = Value as HeaderFieldValue;
            if (oValue != null && lst.DataSource is ListItemCollection)
            {
                ListItemCollection oItems = lst.DataSource as ListItemCollection;

                ListItem oItem = oItems.FindByValue(oValue.Field);
                if (oItem != null)
                    return oItems.IndexOf(oItem);
            }

            // With no header value or no match, this falls back to the first entry, or to -1 (no
            // selection) when the list has no items, as with the boolean header list.
            if (((ListItemCollection)lst.DataSource).Count > 0)
                return 0;

            return -1;
        }

        protected DropDownList GetHeaderDropDown()
        {
            // Throws on an unparsable kind name; LoadValueFromControls absorbs that in its catch.
            EditDataType oType = (EditDataType)Enum.Parse(typeof(EditDataType), _ihType.Value, true);
            switch (oType)
            {
                // String and Memo share one list, as do Date and DateTime.
                case EditDataType.String:
                case EditDataType.Memo:
                    return _ddlStringHeaders;
                case EditDataType.Numeric:
                    return _ddlNumericHeaders;
                case EditDataType.Date:
                case EditDataType.DateTime:
                    return _ddlDateHeaders;
                case EditDataType.Boolean:
                    return _ddlBooleanHeaders;
                // Kinds without a header list, such as None, return null.
                default:
                    return null;
            }
        }
	}
}
