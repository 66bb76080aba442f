/*
 * Runs the first step of a check wizard backed by ListCheckDuplBase, laid out like the address
 * check. The user picks the field to check and whether matching rows are deleted, given a fixed
 * value in one field, or edited by hand. _btNext_Click validates, stores the choices in inherited
 * state and continues to listcheckduplconfirm.aspx through KeepAndRedirect. DataBind puts stored
 * choices back into the controls. Unlike the address check, there is no ignore-empty option. A
 * client array of field names and types drives which value editor is shown.
 */
using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;
using RadioButton = System.Web.UI.WebControls.RadioButton;
using TextBox = System.Web.UI.WebControls.TextBox;

namespace welnoRen.UI.Web
{
	public class listcheckdupl : welnoRen.UI.Web.Controls.ListCheckDuplBase
	{
		protected System.Web.UI.WebControls.DropDownList _ddlFields;

		protected RadioButton _rbDelete;
		protected RadioButton _rbUpdate;
		protected DropDownList _ddlUpdFields;
		protected TextBox _txtString;
		protected TextBox _txtNumeric;
		protected welnoRen.UI.Web.Controls.CalendarTime _cltDate;
		protected ListBox _lstBool;
		protected RadioButton _rbEdit;

		protected welnoRen.UI.Web.Controls.NextButton _btNext;
		protected welnoRen.UI.Web.Controls.CancelButton _btCancel;

		/// <summary>
		/// Email column name found while WritableFieldsItems is built; it is preselected when no
		/// checked field is stored.
		/// </summary>
		protected string _sAutoSelectedField;
		/// <summary>
		/// Built once per request by WritableFieldsItems.
		/// </summary>
		protected ListItemCollection _oItems;

		protected const string FieldRelationArrayName = "listcheckduplArr";

		protected void Page_PreRender(object sender, System.EventArgs e)
		{
			this._ddlFields.Focus();

			// Choosing a different update field runs the client AutoSelectUpdateColumn function.
			Javascript.AppendToAttribute(this._ddlUpdFields, "onchange", "AutoSelectUpdateColumn()");

			ClientScript.RegisterArrayDeclaration(FieldRelationArrayName,
				GetFieldRelationArray());

			// The client sets the initial visibility of the value editors at page startup.
			ClientScript.RegisterStartupScript(this.GetType(), "startup", Javascript.EmbedInPage("SetUpdateFieldsVisibility()"));
		}

		protected void _btNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Validation failures are thrown and caught below, so KeepAndRedirect carries the
				// message.
				if(string.IsNullOrEmpty(this._ddlFields.SelectedValue))
				{
					throw new ApplicationException(Resource.GetString("LstCheckDuplConfErrNoFieldChk"));
				}
				if(this._rbUpdate.Checked && string.IsNullOrEmpty(this._ddlUpdFields.SelectedValue))
				{
					throw new ApplicationException(Resource.GetString("LstCheckDuplConfErrNoFieldUpd"));
				}

				if(_rbDelete.Checked)
				{
					_verifyAction = VerifyAction.Delete;
				}
				else if(_rbUpdate.Checked)
				{
					_verifyAction = VerifyAction.UpdateField;
				}
				else
				{
					_verifyAction = VerifyAction.Manual;
				}

				_checkedField = this._ddlFields.SelectedValue;
				_updateField = this._ddlUpdFields.SelectedValue;
				// A malformed number makes GetPostedValue throw into the catch.
				_updateFieldValue = this.GetPostedValue();

				this.KeepAndRedirect(this.ProjectList.BuildUrl("listcheckduplconfirm.aspx"));
			}
			catch(ThreadAbortException)
			{ throw; }
			catch(Exception ex)
			{
				this.KeepAndRedirect(ex);
			}
		}

		protected void _btCancel_Click(object sender, System.EventArgs e)
		{
			RedirectOnCancel();
		}

		public override void DataBind()
		{
			base.DataBind();

			// Uses the stored field first, otherwise the email column.
			if(_checkedField == null)
			{
				SetSelectedValue(this._ddlFields, _sAutoSelectedField);
			}
			else
			{
				SetSelectedValue(this._ddlFields, _checkedField);
			}

			SetSelectedValue(this._ddlUpdFields, _updateField);

			// Permissions win over the stored action: if only update is allowed, Delete is hidden;
			// if only delete is allowed, Update and Edit are hidden.
			if(!this.List.CanDelete && this.List.CanUpdate)
			{
				this._rbUpdate.Checked = true;
				this._rbDelete.Visible = false;
			}
			else if(!this.List.CanUpdate && this.List.CanDelete)
			{
				this._rbDelete.Checked = true;
				this._rbUpdate.Visible = this._rbEdit.Visible = false;
			}
			else if(_verifyAction == VerifyAction.UpdateField)
			{
				this._rbUpdate.Checked = true;
			}
			else if(_verifyAction == VerifyAction.Manual)
			{
				this._rbEdit.Checked = true;
			}
			else
			{
				this._rbDelete.Checked = true;
			}
		}

		protected ListItemCollection BoolItems
		{
			get
			{
				ListItemCollection items = new ListItemCollection();
				items.Add(new ListItem(Resource.GetString(bool.TrueString), bool.TrueString));
				items.Add(new ListItem(Resource.GetString(bool.FalseString), bool.FalseString));
				return items;
			}
		}

		protected int BoolValueIndex
		{
			get {
				if(_updateFieldValue != null && _updateFieldValue.GetType() == typeof(bool))
				{
					bool b = (bool)_updateFieldValue;
					// True maps to index 0 and False to 1, matching the BoolItems order; with no
					// bool stored the result is 0.
					return b?0:1;
				}
				return 0;
			}
		}

		protected string StringValue
		{
			get {
				if(_updateFieldValue != null && _updateFieldValue.GetType() == typeof(string))
				{
					return (string)_updateFieldValue;
				}
				return null;
			}
		}

		protected double NumericValue
		{
			get {
				if(_updateFieldValue != null)
				{
					Type type = _updateFieldValue.GetType();
					if(type == typeof(double) || type == typeof(int))
					{
						return (double)_updateFieldValue;
					}
				}
				return 0.0;
			}
		}

		protected DateTime DateValue
		{
			get {
				if(_updateFieldValue != null && _updateFieldValue.GetType() == typeof(DateTime))
				{
					return (DateTime)_updateFieldValue;
				}
				// The current time is used when no date is stored.
				return DateTime.Now;
			}
		}

		protected ListItemCollection WritableFieldsItems
		{
			get
			{
				if(_oItems == null)
				{
					ListItemCollection items = new ListItemCollection();

					// A placeholder first entry forces an explicit choice.
					items.Add(new PleaseSelectListItem().Item);

					string strEmailColumnName = this.ProjectList.MailingList.EmailColumn.Name;

					foreach(Field @field in this.WritableFields)
					{
						string strName = @field.Name;
						ListItem item = new ListItem(strName, strName);
						items.Add(item);

						// Compared without regard to case; a later match overwrites an earlier
						// one.
						if(String.Compare(strName,
							strEmailColumnName, true) == 0)
						{
							//Select the email column
							_sAutoSelectedField = strName;
						}
					}

					_oItems = items;
				}
				return _oItems;
			}
		}

		protected object GetPostedValue()
		{
			if(this._rbUpdate.Checked)
			{
				// The update field's type picks the editor control the value is read from.
				EditDataType type = this.WritableFields[this._ddlUpdFields.SelectedValue].Type.DataType;

				if(type == EditDataType.String || type == EditDataType.Memo)
				{
					return this._txtString.Text;
				}
				else if(type == EditDataType.Date || type == EditDataType.Time)
				{
					return this._cltDate.SelectedDateTime;
				}
				else if(type == EditDataType.Numeric)
				{
					return double.Parse(this._txtNumeric.Text);
				}
				else if(type == EditDataType.Boolean)
				{
					return bool.Parse(this._lstBool.SelectedValue);
				}
			}
			// Null unless Update is chosen and the type is one handled above.
			return null;
		}

		protected string GetFieldRelationArray()
		{
			StringBuilder sb = new StringBuilder();

			foreach(Field field in this.Fields)
			{
				if(sb.Length > 0)
				{
					sb.Append(',');
				}
				// Flattens pairs, so two fields X and Y yield 'X','typeX','Y','typeY'; it draws on
				// Fields rather than WritableFields.
				sb.AppendFormat("'{0}','{1}'", 
					StringUtility.Escape(field.Name, "'"),
					StringUtility.Escape(field.Type.DataType.ToString(), "'"));
			}

			return sb.ToString();
		}

		private void SetSelectedValue(DropDownList list, string value)
		{
			if(list == null)
			{
				return;
			}
			// A value not among the items would make the SelectedValue setter throw, so it is
			// skipped.
			if(list.Items.FindByValue(value) == null)
			{
				return;
			}
			
			list.SelectedValue = value;
		}
	}
}
