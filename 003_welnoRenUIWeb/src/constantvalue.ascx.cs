/*
 * Edits a single constant field value of type string, memo, number, date or boolean, with one
 * editor control for each kind. Read-only helper properties turn the current Value into what the
 * markup needs: the editor kind, display values, and defaults when no value applies. On postback,
 * Page_Load rebuilds Value from the editor named by the hidden _ihType field. In PreRender the
 * editors are registered with a SaveBar if the host page assigned one.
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
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class _constantvalue : System.Web.UI.UserControl
	{
		private FieldValue _oValue;
        private SaveBar _oSb;
        protected TextBox _txtString;
        protected TextBox _txtNumeric;
        protected CalendarPopup _clpDate;
        protected ListBox _lstBool;
        protected HtmlControls.HtmlInputHidden _ihType;

		#region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only postbacks are read back; on first load Value stays whatever the host set.
            if (IsPostBack)
            {
                LoadValueFromControls();
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
		    if(_oSb != null)
            {
                _oSb.RegisterControl(_txtString);
                _oSb.RegisterControl(_txtNumeric);
                _oSb.RegisterControl(_clpDate);
                _oSb.RegisterControl(_lstBool);            
            }
        }
		#endregion

		public FieldValue Value
		{
			get
			{
				return _oValue;
			}
			set
			{
                _oValue = value;
			}
		}

        public SaveBar SaveBar
        {
            get { return _oSb;}
            set { _oSb = value; }
        }

		protected ListItemCollection BoolItems
		{
			get 
			{
				// Order matters: True is index 0 and False index 1, matching BoolValueIndex and
				// the SelectedIndex == 0 test used when the list is read back.
				return new ListItemCollection {new ListItem(Resource.GetString(bool.TrueString), bool.TrueString), 
											   new ListItem(Resource.GetString(bool.FalseString), bool.FalseString) };

			}
		}

        protected string StringValue
        {
            get
            {
                if (Value != null)
                {
                    // Exact type comparison, so subclasses of these types fall through to null.
                    if (Value.GetType() == typeof(StringConstantValue) || Value.GetType() == typeof(MemoConstantValue))
                        return (Value as StringConstantValue).Constant;
                }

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

                // With no date value the editor starts at the current date and time.
                return DateTime.Now;
            }
        }

        /// <summary>
        /// True maps to index 0 and false to 1; a null or non-boolean value also yields 0.
        /// </summary>
        protected int BoolValueIndex
        {
            get
            {
                if (Value != null)
                {
                    if (Value.GetType() == typeof(BooleanConstantValue))
                        return (Value as BooleanConstantValue).Constant ? 0 : 1;
                }

                return 0;
            }
        }

		protected EditDataType ValueType
		{
			get
			{
				// Maps the exact runtime type of Value to an EditDataType; null or any other type
				// gives None.
				EditDataType oValueType = EditDataType.None;

                if (_oValue != null)
                {
                    if (_oValue.GetType() == typeof(StringConstantValue))
                        oValueType = EditDataType.String;
                    else if (_oValue.GetType() == typeof(MemoConstantValue))
                        oValueType = EditDataType.Memo;
                    else if (_oValue.GetType() == typeof(NumericConstantValue))
                        oValueType = EditDataType.Numeric;
                    else if (_oValue.GetType() == typeof(BooleanConstantValue))
                        oValueType = EditDataType.Boolean;
                    else if (_oValue.GetType() == typeof(DateTimeConstantValue))
                        oValueType = EditDataType.DateTime;
                }

				return oValueType;
			}
		}

        private void LoadValueFromControls()
        {
            // Read the controls
            try
            {
                // Case-insensitive parse of the hidden field. For example, "numeric" selects
                // Numeric and reads _txtNumeric through FieldValue.GetDoubleValue; an unparsable
                // name throws and is swallowed below.
                EditDataType oType = (EditDataType)Enum.Parse(typeof(EditDataType), _ihType.Value, true);
                switch (oType)
                {
                    case EditDataType.String:
                        Value = new StringConstantValue(_txtString.Text);
                        break;
                    case EditDataType.Memo:
                        // String and Memo share the _txtString editor and differ only in the value
                        // class built.
                        Value = new MemoConstantValue(_txtString.Text);
                        break;
                    case EditDataType.Numeric:
                        Value = new NumericConstantValue(FieldValue.GetDoubleValue(_txtNumeric.Text));
                        break;
                    case EditDataType.DateTime:
                        Value = new DateTimeConstantValue(_clpDate.SelectedDate);
                        break;
                    case EditDataType.Boolean:
                        Value = new BooleanConstantValue(_lstBool.SelectedIndex == 0);
                        break;
                    // None or any other kind leaves Value unchanged.
                    default:
                        break;
                }
            }
            // We want to eplace the value with what is preset, thus nothing
            // is processed in the catch operator.
            catch { }
        }

	}
}
