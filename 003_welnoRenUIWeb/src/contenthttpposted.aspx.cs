/*
 * Edits one HTTP data entry (a single named field or a prefixed field set, sent by URL or POST) in
 * the list that CurrentData exposes. CurrentIndex reads the "index" query value to choose between
 * adding a new entry (-1) and editing an existing one, and Data holds the entry being worked on.
 * The form-binding properties read Data to pre-fill the controls. SaveButton_Click validates the
 * form, builds a new entry, appends it or replaces the one at CurrentIndex, marks ContentDirty and
 * redirects to contenthttp.aspx. Record-based choices are offered only when the mailing has
 * receivers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using ActivePlus.Web.Controls;
using welnoRen.Constants;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Modals;
using welnoRen.UI.Web.Constants;
using welnoRen.Model.Personalization;
using ActivePlus.Web;
using welnoRen.Model.Contents;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;
using HttpDataMethod = welnoRen.Model.Contents.HttpDataMethod;

namespace welnoRen.UI.Web
{
	public class contenthttpposted : ContentHttpBase
	{
		// Page controls.
		protected System.Web.UI.WebControls.ListBox _lstMethods;
		protected ImageRadioButton _rbSingleField;
		protected System.Web.UI.WebControls.TextBox _txtName;
		protected System.Web.UI.WebControls.ListBox _lstSingleFieldValues;
		protected System.Web.UI.WebControls.RadioButton _rbPredefinedRecord;
		protected System.Web.UI.WebControls.DropDownList _ddlRecord;
		protected System.Web.UI.WebControls.RadioButton _rbCustomRecord;
		protected System.Web.UI.WebControls.TextBox _txtRecord;
		protected System.Web.UI.WebControls.TextBox _txtSession;
		protected System.Web.UI.WebControls.ListBox _lstServerVariable;
		protected System.Web.UI.WebControls.TextBox _txtConstant;
		protected ImageRadioButton _rbFieldSet;
		protected System.Web.UI.WebControls.TextBox _txtPrefix;
		protected System.Web.UI.WebControls.ListBox _lstFieldSetValues;
		protected OkBar _sb;

		/// <summary>
		/// Client handlers appended in Page_PreRender; updateUI is called bare, while autoSelect is
		/// called with the changed control as its argument.
		/// </summary>
		protected const string UpdateUIFunction = "updateUI()";
		protected const string AutoSelectRecordFunction = "autoSelect";

		// Private members.
		
		private int _iIndex;
		/// <summary>
		/// Lazily built option lists and the entry under edit, cached for the rest of the request.
		/// </summary>
		private System.Web.UI.WebControls.ListItemCollection _oMethods;
		private System.Web.UI.WebControls.ListItemCollection _oServerVariableValues;
		private ValueCollection _oFieldSetValues;
		private ValueCollection _oSingleFieldValues;
		private HttpContentData _oData;
		private FieldCollection _oRecordFields;
		#region Page Event handlers

		protected void Page_Init(Object sender, System.EventArgs e) 
		{
			// -2 means "not yet read from the query string"; CurrentIndex checks for it, so the
			// reset must happen before any property reads the index.
			_iIndex = -2;
			((LinkButton)_sb.SaveButton).Click += new EventHandler(SaveButton_Click);
			((LinkButton)_sb.CancelButton).Click += new EventHandler(CancelButton_Click);
		}

		/// <summary>
		/// Page_PreRender - register controls and client script before rendering
		/// </summary>
		protected void Page_PreRender(Object sender, System.EventArgs e) 
		{
			// Register controls for keyboard management
			_sb.RegisterControl(_lstMethods);
			_sb.RegisterControl(_rbSingleField);
			_sb.RegisterControl(_txtName);
			_sb.RegisterControl(_lstSingleFieldValues);
			_sb.RegisterControl(_rbPredefinedRecord);
			_sb.RegisterControl(_ddlRecord);
			_sb.RegisterControl(_rbCustomRecord);
			_sb.RegisterControl(_txtRecord);
			_sb.RegisterControl(_txtSession);
			_sb.RegisterControl(_lstServerVariable);
			_sb.RegisterControl(_txtConstant);
			_sb.RegisterControl(_rbFieldSet);
			_sb.RegisterControl(_txtPrefix);
			_sb.RegisterControl(_lstFieldSetValues);

			// Add javascript function
			Javascript.AppendToAttribute(_rbSingleField, "onclick", UpdateUIFunction);
			Javascript.AppendToAttribute(_lstSingleFieldValues, "onchange", UpdateUIFunction);
			Javascript.AppendToAttribute(_ddlRecord, "onchange", AutoSelectRecordFunction + "(this)");
			Javascript.AppendToAttribute(_txtRecord, "onchange", AutoSelectRecordFunction + "(this)");
			Javascript.AppendToAttribute(_rbFieldSet, "onclick", UpdateUIFunction);

			// Focus goes to the method list, the first control in the form.
			_lstMethods.Focus();
		}
		#endregion
		#region Button Event Handlers

		// Save form information and exit:
		private void SaveButton_Click(Object sender, System.EventArgs e) 
		{
			// If a redirect ends the request by aborting the thread, the first catch swallows it;
			// any other failure, including a failed Enum.Parse on an empty selection, goes to the
			// error page.
			try
			{
				// The list values are enum names (see Methods), so parsing the selection gives
				// back the chosen HttpDataMethod.
				HttpDataMethod oMethod = (HttpDataMethod)Enum.Parse(typeof(HttpDataMethod), _lstMethods.SelectedValue);
				if(_rbSingleField.Checked)
				{
					// We are building a HttpContentDataSingleField content data to be added
					//
					HttpContentDataSingleField oData = new HttpContentDataSingleField();
					SingleFieldValue oValue = null;

					// The field name is checked before the value type, so an empty name is
					// reported first.
					if(_txtName.Text == string.Empty)
						throw new HttpPostedFieldException(HttpPostedFieldExceptionReason.EmptyName);

					// Each case checks its own input before building the matching value object;
					// for example, choosing Constant with an empty constant box throws
					// EmptyConstantValue.
					switch((HttpSingleFieldType)Enum.Parse(typeof(HttpSingleFieldType),_lstSingleFieldValues.SelectedValue))
					{
						case HttpSingleFieldType.RecordField:
							if(_rbCustomRecord.Checked && _txtRecord.Text == string.Empty)
								throw new HttpPostedFieldException(HttpPostedFieldExceptionReason.EmptyRecord);

							// The custom text is required only when the custom radio is checked;
							// otherwise the dropdown's selected record field is used.
							oValue = new RecordFieldValue();
							((RecordFieldValue)oValue).Field = _rbCustomRecord.Checked ? _txtRecord.Text : _ddlRecord.SelectedValue;
							break;
						case HttpSingleFieldType.SessionItem:
							if(_txtSession.Text == string.Empty)
								throw new HttpPostedFieldException(HttpPostedFieldExceptionReason.EmptySessionItem);

							oValue = new SessionItemValue();
							((SessionItemValue)oValue).Value = _txtSession.Text;
							break;
						case HttpSingleFieldType.ServerVariable:
							oValue = new ServerVariableValue();

							if(_lstServerVariable.SelectedValue == string.Empty)
								throw new HttpPostedFieldException(HttpPostedFieldExceptionReason.EmptyServerVariable);

							((ServerVariableValue)oValue).Variable = _lstServerVariable.SelectedValue;
							break;
						case HttpSingleFieldType.Constant:
							if(_txtConstant.Text == string.Empty)
								throw new HttpPostedFieldException(HttpPostedFieldExceptionReason.EmptyConstantValue);

							oValue = new SingleConstantValue();
							((SingleConstantValue)oValue).Value = _txtConstant.Text; 
							break;
						// A selection outside the known types leaves the form by redirecting to
						// the list page instead of saving.
						default:
							KeepContentAndRedirect("contenthttp.aspx");
							break;
					}
					// Method and name are set the same way for every value type, after the switch.
					oData.Value = oValue;
					oData.Method = oMethod;
					oData.NamePrefix =_txtName.Text;
					// Assigning Data replaces the cached or cloned entry with the newly built one,
					// which is what gets stored below.
					Data = oData;
				}	
				else if(_rbFieldSet.Checked)
				{
					// We are building a HttpContentDataFieldSet content data to be added
					//
					HttpContentDataFieldSet oData =	new HttpContentDataFieldSet();
					FieldSetValue oValue = null;
				
					// Field sets carry no extra input, so only the value type is chosen here, and
					// the prefix may be empty.
					switch((HttpFieldSetType)Enum.Parse(typeof(HttpFieldSetType),_lstFieldSetValues.SelectedValue))
					{
						case HttpFieldSetType.RecordFields:
							oValue = new RecordFieldsValue();
							break;
						case HttpFieldSetType.ServerVariables:
							oValue = new ServerVariablesValue();
							break;
						case HttpFieldSetType.SessionItems:
							oValue = new SessionItemsValue();
							break;
						default:
							KeepContentAndRedirect("contenthttp.aspx");
							break;
					}
					oData.Value = oValue;
					oData.Method = oMethod;
					oData.NamePrefix = _txtPrefix.Text;
					Data = oData;
				}
				// If neither radio button is checked, Data is whatever the getter produced: a
				// default instance when adding or the clone when editing.
				if(CurrentIndex == -1)
					// Adding a new HttpContentData
					CurrentData.Add(Data);
				else
					// Updating a previous HttpContentData
					CurrentData[CurrentIndex] = Data;

				// Data changed
				ContentDirty = true;

				// Go back to HttpContentData list page
				KeepContentAndRedirect("contenthttp.aspx");
			}
			catch(System.Threading.ThreadAbortException) {}
			catch(Exception ex) {Common.RedirectError(ex, true);}
		}

		// Abandon any modifications and exit:
		private void CancelButton_Click(Object sender, System.EventArgs e) 
		{
			KeepContentAndRedirect("contenthttp.aspx");
		}
		#endregion

		// Protected properties.
		#region Protected Properties

		protected HttpContentData Data
		{
			get
			{
				// Built once per request: a fresh default when adding, or the result of Clone on
				// the list entry when editing, so the list entry itself is not what the form
				// reads.
				if(_oData == null)
				{
					if(CurrentIndex == -1)
						// We are adding a new HttpContentData, create default instance
						_oData = HttpContentData.CreateInstance();
					else
						// We are editing an existing HttpContentData, make a clone
						_oData = (HttpContentData)CurrentData[CurrentIndex].Clone();
				}
				return _oData;
			}
			set{_oData = value;}
		}

		protected string Icon
		{
			get
			{
				// The add icon and header are shown for a new entry, and the edit ones for an
				// existing one.
				string sIcon = Constants.Image.AddIcon;
				if(CurrentIndex != -1)
					sIcon = Constants.Image.EditIcon;
				return sIcon;
			}
		}
		protected string HeaderResource
		{
			get
			{
				string sResource = "ContentHttpPostedHeaderAdd";
				if(CurrentIndex != -1)
					sResource = "ContentHttpPostedHeaderEdit";

				return sResource;
			}
		}
		protected ValueCollection SingleFieldValues
		{
			get
			{
				// The record option comes first and only when receivers exist; session, server
				// variable and constant are always offered.
				if(_oSingleFieldValues == null)
				{
					_oSingleFieldValues = new ValueCollection();
					if(this.HasReceiversList)
						_oSingleFieldValues.Add(new RecordFieldValue());
					
					_oSingleFieldValues.Add(new SessionItemValue());
					_oSingleFieldValues.Add(new ServerVariableValue());
					_oSingleFieldValues.Add(new SingleConstantValue());
				}
				return _oSingleFieldValues;
			}
		}
		/// <summary>
		/// Without receivers the record option does not exist, so the session item becomes the
		/// default choice unless an existing non-record single field is edited.
		/// </summary>
		protected string SingleFieldSelectedValue
		{
			get
			{
				// Worked cases: with no receivers and a session-item single field being edited,
				// the first test fails and its own type is returned; with no receivers and a
				// record value or a field set, SessionItem is returned; with receivers and a field
				// set, RecordField is returned.
				if(!this.HasReceiversList && !(this.Data is HttpContentDataSingleField && !(((HttpContentDataSingleField)this.Data).Value is RecordFieldValue)))
					return HttpSingleFieldType.SessionItem.ToString();

				if(this.Data is HttpContentDataSingleField)
					return ((HttpContentDataSingleField)this.Data).Value.Type.ToString();

				return HttpSingleFieldType.RecordField.ToString();
			}
		}		
		protected ValueCollection FieldSetValues
		{
			get
			{
				if(_oFieldSetValues == null)
				{
					_oFieldSetValues = new ValueCollection();
					if(this.HasReceiversList)
						_oFieldSetValues.Add(new RecordFieldsValue());
					
					_oFieldSetValues.Add(new SessionItemsValue());
					_oFieldSetValues.Add(new ServerVariablesValue());
				}
				return _oFieldSetValues;
			}
		}
		protected string FieldSetSelectedValue
		{
			get
			{
				// Same rule as SingleFieldSelectedValue, applied to field sets: without receivers,
				// SessionItems replaces RecordFields unless an existing non-record field set is
				// edited.
				if(!this.HasReceiversList && !(this.Data is HttpContentDataFieldSet && !(((HttpContentDataFieldSet)this.Data).Value is RecordFieldsValue)))
					return HttpFieldSetType.SessionItems.ToString();

				if(this.Data is HttpContentDataFieldSet)
					return ((HttpContentDataFieldSet)this.Data).Value.Type.ToString();

				return HttpFieldSetType.RecordFields.ToString();
			}
		}		
		protected System.Web.UI.WebControls.ListItemCollection Methods
		{
			get
			{
				if(_oMethods == null)
				{
					_oMethods = new System.Web.UI.WebControls.ListItemCollection();
					// Display text comes from resources, and the value is the enum name that
					// SaveButton_Click parses back.
					_oMethods.Add(new System.Web.UI.WebControls.ListItem(Resource.GetString("HttpMethodUrl"), HttpDataMethod.Url.ToString()));
					_oMethods.Add(new System.Web.UI.WebControls.ListItem(Resource.GetString("HttpMethodPost"),HttpDataMethod.Post.ToString()));
				}
				return _oMethods;
			}
		}
		protected System.Web.UI.WebControls.ListItemCollection ServerVariableValues
		{
			get
			{
				if(_oServerVariableValues == null)
				{
					_oServerVariableValues = new System.Web.UI.WebControls.ListItemCollection();
					// Two fixed variable names; the item text doubles as its value.
					_oServerVariableValues.Add(new System.Web.UI.WebControls.ListItem("CONTENT_NAME"));
					_oServerVariableValues.Add(new System.Web.UI.WebControls.ListItem("PROJECT_PATH"));
				}
				return _oServerVariableValues;
			}
		}
		protected string ServerVariableSelectedValue
		{
			get
			{
				// The stored variable is used only when a server-variable single field is edited;
				// otherwise CONTENT_NAME is preselected.
				if(this.Data is HttpContentDataSingleField)
				{
					HttpContentDataSingleField oData = this.Data as HttpContentDataSingleField;
					if(oData.Value is ServerVariableValue)
						return ((ServerVariableValue)oData.Value).Variable;
				}
				return "CONTENT_NAME";
			}
		}
		protected FieldCollection RecordFields
		{
			get
			{
				if(_oRecordFields == null)
				{
					_oRecordFields= new FieldCollection();
					// Fields come from the first enabled receiver list only. The collection stays
					// empty when receivers exist but none is enabled, so the record option can
					// show with no fields.
					List oList = this.GetFirstActiveReceiverList();
					if(oList != null)
					{
						// Copy MIL record fields
						FieldCollection oFields = Mailing.ListManager.GetMilList(oList).Fields;
						foreach(Field oField in oFields)
						{
							_oRecordFields.Add(oField);
						}
					}
				}
				return _oRecordFields;
			}
		}
		protected string RecordFieldSelectedValue
		{
			get
			{
				if(this.Data is HttpContentDataSingleField)
				{
					HttpContentDataSingleField oData = this.Data as HttpContentDataSingleField;
					if(oData.Value is RecordFieldValue)
					{
						RecordFieldValue oValue = (RecordFieldValue)oData.Value;
						// A stored field that the list's fields do not contain is treated as
						// custom and falls through to the default selection. For example, with
						// fields [Email, Name] and stored "Zip", the result is Email.
						if(this.RecordFields.ContainsKey(oValue.Field))
							return oValue.Field;
					}
				}

				if(this.RecordFields.Count>0)
					return this.RecordFields[0].Name;
				else
					return string.Empty;
			}
		}
		protected bool RecordFieldIsCustomOne
		{
			get
			{
				if(this.Data is HttpContentDataSingleField)
				{
					HttpContentDataSingleField oData = this.Data as HttpContentDataSingleField;
					if(oData.Value is RecordFieldValue)
					{
						RecordFieldValue oValue = (RecordFieldValue)oData.Value;
						// An empty stored field is not custom, so a new record value selects the
						// predefined radio.
						if(string.IsNullOrEmpty(oValue.Field))
							return false;

						if(!this.RecordFields.ContainsKey(oValue.Field))
							return true;
					}
				}
				return false;
			}
		}		
		protected string ConstantValueString
		{
			get
			{
				if(this.Data is HttpContentDataSingleField)
				{
					HttpContentDataSingleField oData = this.Data as HttpContentDataSingleField;
					if(oData.Value is SingleConstantValue)
						return ((SingleConstantValue)oData.Value).Value;
				}
				return null;
			}
		}
		protected string RecordFieldCustomValue
		{
			get
			{
				if(this.Data is HttpContentDataSingleField)
				{
					HttpContentDataSingleField oData = this.Data as HttpContentDataSingleField;
					if(oData.Value is RecordFieldValue && this.RecordFieldIsCustomOne)
						return ((RecordFieldValue)oData.Value).Field;
				}
				return null;
			}
		}
		protected string SessionItemString
		{
			get
			{
				if(this.Data is HttpContentDataSingleField)
				{
					HttpContentDataSingleField oData = this.Data as HttpContentDataSingleField;
					if(oData.Value is SessionItemValue)
						return ((SessionItemValue)oData.Value).Value;
				}
				return null;
			}
		}
		protected string SingleFieldName
		{
			get
			{ 
				if(this.Data is HttpContentDataSingleField)
					return ((HttpContentData)(HttpContentDataSingleField)this.Data).NamePrefix;
				return null;
			}
		}
		protected string FieldSetPrefix
		{
			get
			{ 
				if(this.Data is HttpContentDataFieldSet)
					return ((HttpContentData)(HttpContentDataFieldSet)this.Data).NamePrefix;
				return null;
			}
		}

		protected int CurrentIndex
		{
			get
			{
				if(_iIndex == -2)
				{
					// Missing, non-numeric, negative or too-large values all give -1 (add mode).
					// For example, with three entries, index=2 edits the last one and index=3 adds
					// a new one.
					if(
						!Int32.TryParse(Request.QueryString["index"], out _iIndex) 
						|| _iIndex < 0 
						|| _iIndex >= this.CurrentData.Count
						)
						_iIndex = -1;
				}
				return _iIndex;
			}			
		}		
		protected bool HasReceiversList
		{
			// This counts every receiver list, enabled or not, whereas RecordFields uses only the
			// first enabled one.
			get{return Mailing.Receivers.Count > 0;}
		}
		#endregion

		#region Protected Methods
		public override void DataBind()
		{
			// Base binding runs first, so the dropdown already holds the record fields when its
			// selection is set.
			base.DataBind ();
				
			// If a list of receivers is available set default record field selected value
			if(this.HasReceiversList)
				_ddlRecord.SelectedValue = this.RecordFieldSelectedValue;
		}

		#endregion
		#region Private Methods

		private List GetFirstActiveReceiverList()
		{
			// Receivers are scanned in order; null means no list is enabled.
			foreach(List oList in Mailing.Receivers)
			{
				if(oList.Enabled)
					return oList;
			}
			return null;
		}
		#endregion
	}
}
