/*
 * Edits or displays one field of a mailing list record. OnPreRender builds a single child control,
 * chosen from the field's EditDataType and the ReadOnly flag, filled from DataSourceValue and
 * given the fixed ID innerCtrl. On post-back, Value reads the submitted text straight from
 * Request.Form under that child's naming-container key. GetTypedFieldValue then turns the text
 * into the CLR type of the field. The DataSource setter is what stores Type in view state, and
 * MailingList is needed for the e-mail and SMS column checks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Common;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using ActivePlus.Web.Controls;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
   /// Has no childcontrols that are accesible from the code
   /// Retrieves it value from Request.Form
	/// </summary>
	public sealed class DataControl : WebControl, INamingContainer
	{
		#region · Private attributes ·
		/// <summary>
		/// The list is held in a plain field, not in view state, so it has to be assigned on every
		/// request before rendering.
		/// </summary>
		private List _oMList;
		private Field _oField;
      /// <summary>
      /// ID of the one child control. Value rebuilds the posted key from UniqueID, IdSeparator and
      /// this ID, so the two must agree.
      /// </summary>
      private const string CtrlID = "innerCtrl";
		#endregion

		#region · Public properties ·
		#region MailingList
		public List MailingList
		{
			get
			{
				return _oMList;
			}
			set
			{
				_oMList = value;
			}
		}
		#endregion
		#region ReadOnly
		public bool ReadOnly
		{
			// Defaults to false when nothing has been stored.
			get { return ViewState["ReadOnly"] != null && (bool)ViewState["ReadOnly"]; }
			set { ViewState["ReadOnly"] = value; }
		}
		#endregion
		#region Type
		public EditDataType Type
		{
			get { return (EditDataType)ViewState["Type"]; }
			set { ViewState["Type"] = value; }
		}
		#endregion
		#region DataSource
		public Field DataSource
		{
			get { return _oField; }
			set
			{
				_oField = value;
				// Requires a non-null field, because the setter reads its data type. This is the
				// only place Type is set here, and the Type getter casts the stored view-state
				// value back to EditDataType.
				this.Type = value.Type.DataType;
			}
		}
		#endregion
		#region DataSourceValue
		public object DataSourceValue
		{
			get { return ViewState["DataSourceValue"]; }
			set { ViewState["DataSourceValue"] = value; }
		}
		#endregion
		#region Focus
		public bool Focus
		{
			get { return ViewState["Focus"] != null && (bool)ViewState["Focus"]; }
			set { ViewState["Focus"] = value; }
		}
		#endregion
		#region Value
    /// <summary>
    /// retrieves the value from the Request.Form
    /// and returns it as string
    /// </summary>
		public string Value
		{
			get
			{
				System.Collections.Specialized.NameValueCollection postParams = this.Context.Request.Form;

				if (Type == EditDataType.DateTime || Type == EditDataType.Date)
				{
               // Date and date-time editors post two fields. For example, UniqueID ctl00$data with
               // separator $ gives the keys ctl00$data$innerCtrl$cl and ctl00$data$innerCtrl$tp.
               string strDate = postParams.Get(string.Format("{0}{1}{2}{1}{3}", this.UniqueID, IdSeparator, CtrlID, "cl"));
               string strTime = postParams.Get(string.Format("{0}{1}{2}{1}{3}", this.UniqueID, IdSeparator, CtrlID, "tp"));

					string strDateTime = string.Empty;
               if (!string.IsNullOrEmpty(strDate))
               {
                  // The time is appended after a space only when a date was posted. Date text D
                  // and time text T give "D T"; a time without a date gives an empty string.
                  strDateTime = strDate + (!string.IsNullOrEmpty(strTime) ? " " + strTime : "");
               }

					return strDateTime;
				}
				else
				{
					return postParams.Get(string.Format("{0}{1}{2}", this.UniqueID, IdSeparator, CtrlID));
				}
			}
		}
		#endregion
		#endregion

		#region · Protected methods ·
		#region OnPreRender
    /// <summary>
    /// Render the edit control as a child
    /// </summary>
    /// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			// The control is added to Controls, and the page disposes it with the control tree.
			Control ctrl = GetControl();
			{
				if (ctrl != null)
				{
					// The child is added during PreRender, after post data has been processed.
					// That is why Value reads Request.Form instead of a child property.
					this.Controls.Add(ctrl);
					// HtmlEncoder is what this control uses for plain display, so focus is
					// requested only for the other controls.
					if (this.Focus && !(ctrl is HtmlEncoder))
					{
						ctrl.Focus();
					}
				}
			}

			base.OnPreRender(e);
		}
		#endregion
		#endregion

		#region · Public methods ·
		#region GetTypedFieldValue
		/// <summary>
		/// Converts posted text for fld. Empty text becomes false for bool; otherwise it becomes
		/// DBNull for nullable fields, the field's default when it has one, or else the type
		/// default. Non-empty text is parsed with the current culture's rules. Parse errors are
		/// passed to the caller; for example, "300" for a byte field throws OverflowException.
		/// </summary>
		public static object GetTypedFieldValue(Field fld, string val)
		{
			Type clrType = fld.Type.ClrType;
			object fldValue;
			if (IsEmptyValue(val) && clrType == typeof(bool))
			{
				fldValue = false;
			}
			else if (IsEmptyValue(val))
			{
				if (fld.Nullable)
				{
					fldValue = DBNull.Value;
				}
				else if (fld.DefaultValue != DBNull.Value && fld.DefaultValue != null)
				{
					fldValue = fld.DefaultValue;
				}
				else
				{
					fldValue = GetDefaultValue(fld.Type.ClrType);
				}
			}
			else if (clrType == typeof(bool))
			{
				// A checked HTML checkbox posts "on", so any other text gives false.
				fldValue = (val == "on");
			}
			else if (clrType == typeof(DateTime))
			{
				fldValue = DateTime.Parse(val);
			}
			else if (clrType == typeof(sbyte))
			{
				fldValue = sbyte.Parse(val);
			}
			else if (clrType == typeof(byte))
			{
				fldValue = byte.Parse(val);
			}
			else if (clrType == typeof(short))
			{
				fldValue = short.Parse(val);
			}
			else if (clrType == typeof(int))
			{
				fldValue = int.Parse(val);
			}
			else if (clrType == typeof(long))
			{
				fldValue = long.Parse(val);
			}
			else if (clrType == typeof(double))
			{
				fldValue = double.Parse(val);
			}
			else if (clrType == typeof(decimal))
			{
				fldValue = decimal.Parse(val);
			}
			else if (clrType == typeof(short))
			{
				fldValue = short.Parse(val);
			}
			else if (clrType == typeof(float))
			{
				fldValue = float.Parse(val);
			}
			else if (clrType == typeof(Guid))
			{
				// Guid values are returned as their 16-byte array form, not as a Guid.
				fldValue = new Guid(val).ToByteArray();
			}
			else if (clrType == typeof(string))
			{
				fldValue = val;
			}
			else
			{
				// Any CLR type not listed, such as char, throws ApplicationException.
				throw new ApplicationException("");
			}
			return fldValue;
		}
		#endregion
		#endregion

		#region · Private methods ·
		#region IsEmptyValue
		/// <summary>
		/// Strings count as empty when null or ""; other objects count as empty when null or
		/// DBNull.
		/// </summary>
		private static bool IsEmptyValue(object val)
		{
			if(val is string)
				return string.IsNullOrEmpty((string)val);
			else
				return (val == null || val == DBNull.Value);
		}
		#endregion
		#region GetDefaultValue
		private static object GetDefaultValue(Type type)
		{
			object o;
			if (type == typeof(bool))
			{
				o = false;
			}
			else if (type == typeof(DateTime))
			{
				// The DateTime default is the current local time, not MinValue.
				o = DateTime.Now;
			}
			else if (type == typeof(byte))
			{
				o = (byte)0;
			}
			else if (type == typeof(short))
			{
				o = (short)0;
			}
			else if (type == typeof(int))
			{
				o = 0;
			}
			else if (type == typeof(long))
			{
				o = 0L;
			}
			else if (type == typeof(double))
			{
				o = 0.0;
			}
			else if (type == typeof(decimal))
			{
				o = 0.0M;
			}
			else if (type == typeof(short))
			{
				o = (short)0;
			}
			else if (type == typeof(float))
			{
				o = (float)0;
			}
			else if (type == typeof(Guid))
			{
				Guid emptyGuid = new Guid();
				o = emptyGuid.ToByteArray();
			}
			else
			{
				// Any other type, string included, defaults to an empty string.
				o = string.Empty;
			}
			return o;
		}
		#endregion
		#region GetControl()
		private Control GetControl()
		{
			object fieldValue = DataSourceValue;
			Control ctrl;

			// String, hyperlink and numeric fields all use a text editor. The read-only form goes
			// through GetControl(string).
			if (Type == EditDataType.String
			    || Type == EditDataType.Hyperlink
             || Type == EditDataType.Numeric)
			{
            string sFldValue = GetStringValue(fieldValue);
            if (!ReadOnly)
            {
					if(IsEmail())
					{
						EmailTextBox emailTxt = new EmailTextBox();
						emailTxt.Style.Add("width", "99%");
						emailTxt.AllowSeveral = true;
                  // An empty address is allowed only when the mailing list's e-mail channel is not
                  // selected.
                  emailTxt.AllowEmpty = !this.MailingList.Channels[ChannelType.Email].Selected;
						emailTxt.Text = sFldValue;
						ctrl = emailTxt;
					}
					else
               {
						HtmlInputText txt = new HtmlInputText("text");
						txt.Style.Add("width", "99%");
						txt.Value = sFldValue;
						ctrl = txt;
               }
            }
            else
            {
					ctrl = GetControl(sFldValue);
            }
			}
			else if (Type == EditDataType.Boolean)
			{
				bool fld;
				// Values that are not bool, DBNull included, show an unchecked box.
				if (fieldValue is bool)
				{
					fld = (bool)fieldValue;
				}
				else
				{
					fld = false;
				}
				ctrl = new HtmlInputCheckBox { Checked = fld, Disabled = ReadOnly };
			}
			else if (Type == EditDataType.DateTime || Type == EditDataType.Date)
			{
            string fld;
            if (fieldValue is DateTime)
            {
               DateTime dt = (DateTime)fieldValue;
               // Values at exactly midnight show only the short date. A value at 14:05:00 uses the
               // full ToString form.
               if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
               {
                  fld = dt.ToShortDateString();
               }
               else
               {
                  fld = dt.ToString();
               }
            }
            else
            {
               fld = null;
            }
				if (!ReadOnly)
				{
               CalendarTime ect = new CalendarTime();
               ect.Style.Add("white-space", "nowrap");
               ect.Nullable = this.DataSource.Nullable;
               ect.Enabled = !ReadOnly;
					ctrl = ect;
					// With no stored date, a non-nullable field starts at DateTime.MinValue; a
					// nullable field gets no SelectedDateTime here.
					if(fld == null)
               {
                  if(!ect.Nullable)
						   ect.SelectedDateTime = DateTime.MinValue;
               }
               else
               {
						ect.SelectedDateTime = (DateTime)fieldValue;
               }
				}
				else
				{
					HtmlEncoder lbl = new HtmlEncoder();
               // fld is non-null only when fieldValue is a DateTime, so the cast below cannot
               // fail.
               if (!IsNull(fld))
               {
                  DateTime dt = (DateTime)fieldValue;
						if (dt != DateTime.MinValue)
						{
							if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
							{
								fld = dt.ToShortDateString();
							}
							else
							{
								fld = dt.ToString();
							}
						}
					}
					lbl.Text = fld == string.Empty ? " " : fld;
					lbl.MaxLength = 50;
					ctrl = lbl;
				}
			}
			else if (Type == EditDataType.Memo)
			{
				string fld = GetStringValue(fieldValue);

            // The field is an HTML with hyperlink inside
            if (fld.StartsWith("#") && fld.EndsWith("#"))
            {
               if(!ReadOnly)
			   {
                  System.Web.UI.WebControls.TextBox memo = new System.Web.UI.WebControls.TextBox();  // Make this one-line
                  memo.Style.Add("width", "99%");
                  memo.Text = fld;
                  ctrl = memo;
               }
               else
               {
                  try
                  {
                     // Parses the text between the surrounding # marks as a URI; for example,
                     // "#X#" passes X to Uri. If parsing fails, the value is shown as plain text,
                     // with the e-mail and SMS checks applied.
                     Uri uri = new Uri(fld.Substring(1, fld.Length - 2));

                     HyperLink link = new HyperLink();
                     link.Text = link.NavigateUrl = uri.ToString();
                     ctrl = link;
                  }
                  catch (UriFormatException)
                  {
                     ctrl = GetControl(fld);  // Get PLAIN text control
                  }
               }
            }
				else if (!ReadOnly)
				{
					// Editable memo that is not a # link.
					ctrl = new MemoTextBox {
                  Text = fld,
               };
				}
				else
				{
					ctrl = new HtmlEncoder(fld, true);
				}
			}
			else if (Type == EditDataType.Invalid)
			{
				// Fields of the Invalid type show a fixed text instead of their value.
				ctrl = new HtmlEncoder("DataControlLblObject");
			}
			else
			{
				throw new ApplicationException("Data Type not handled: " + Type.ToString());
			}

			// Every branch gets the same ID, which Value relies on to find the posted field.
			ctrl.ID = CtrlID;
			return ctrl;
		}
		#endregion
		#region IsNull
   /// <summary>
   /// Determines whether the field value is considered NULL
   /// </summary>
   /// <param name="fieldValue"></param>
		private static bool IsNull(object fieldValue)
		{
			return fieldValue == DBNull.Value || fieldValue == null;
		}
		#endregion
		#region GetControl
   /// <summary>
   /// Returns a control that shows string data (but not input)
   /// </summary>
   /// <param name="sFldValue"></param>
   /// <returns></returns>
		private Control GetControl(string sFldValue)
		{
         // Empty values render as an empty encoded text, with no e-mail or SMS checks.
         if (string.IsNullOrEmpty(sFldValue))
         {
				return new HtmlEncoder(string.Empty, true);
         }
         // Should it look as a wrong e-mail?
			bool bMail = this.MailingList.EmailColumn != null
							&& string.Equals(this.MailingList.EmailColumn.Name, this.DataSource.Name, StringComparison.InvariantCultureIgnoreCase);
			// The field counts as the e-mail or SMS column when its name matches that column's
			// name, ignoring case.
			bool bSms  = this.MailingList.SmsColumn != null
							&& string.Equals(this.MailingList.SmsColumn.Name, this.DataSource.Name, StringComparison.InvariantCultureIgnoreCase);

			bool bTransformed = false;
			if (bSms)
			{
				// Apply Dialing transformations
				foreach (DialingTransformation transform in Common.GetCurrentMailing().Dialing.Transformations)
				{
					// The transformations run in order on the current value, so each one sees the
					// previous results. A null result leaves the value unchanged, and a
					// transformation that throws ApplicationException is skipped.
					try
					{
                  string transformedVal = transform.Transform(sFldValue);
						if (transformedVal != null)
						{
							sFldValue = transformedVal;
							bTransformed = true;
						}
					}
					catch (ApplicationException)
					{			
					}
				}
			}

			// An address that fails validation is wrapped in a span with class invalid. For SMS,
			// the transformed value is the one checked. A valid value that a transformation
			// changed gets class info instead.
			if (
				(bMail && !Common.IsEmailAddress(sFldValue))
				|| (bSms && !ActivePlus.Text.Validation.IsSmsAddress(sFldValue))
			)
			{
				return new HtmlSpan
				{
               Attributes = { ["class"] = "invalid" },
					Controls = { new HtmlEncoder(sFldValue, true) },
				};
			}
			else if (bTransformed)
			{
				return new HtmlSpan
				{
					Attributes = { ["class"] = "info" },
					Controls = { new HtmlEncoder(sFldValue, true) },
				};
			}
			else
			{
				return new HtmlEncoder(sFldValue, true) { MaxLength = 50 };
			}
		}
		#endregion
		#region IsEmail()
		/// <summary>
		/// Returns false when there is no list or no e-mail column; otherwise it compares names,
		/// ignoring case.
		/// </summary>
		private bool IsEmail()
		{
         if(MailingList == null || MailingList.EmailColumn == null)
         {
            return false;
         }
         else
         {
				return string.Equals(this.DataSource.Name, MailingList.EmailColumn.Name, StringComparison.InvariantCultureIgnoreCase);
         }
		}
		#endregion
		#region GetStringValue
		private string GetStringValue(object fieldValue)
		{
			// Tests DataSourceValue rather than the argument. Every caller in this class passes
			// DataSourceValue, so the two agree.
			if (IsNull(DataSourceValue))
         {
            return string.Empty;
         }

         return fieldValue.ToString();
		}
		#endregion
		#endregion
	}
}
