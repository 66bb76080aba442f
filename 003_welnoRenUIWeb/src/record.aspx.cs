/*
 * Add/edit form for one record of the project's mailing list. Page_Init picks add or edit mode
 * from the query string, then loads the writable fields and either the record at the requested
 * position or a new blank row. The repeater builds a label per column, and each item's data
 * control is found by DataControlID. Before render, every data control gets a client change hook
 * that marks the save bar dirty. Saving collects and validates the posted values, writes only
 * changed fields, updates and reloads the list, then redirects to the list page; failures are
 * reported as record-update errors.
 */
#region "Usings"
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Text;
using Encoder = System.Text.Encoder;
using welnoRen.Model;
using Validation = ActivePlus.Text.Validation;
using welnoRen.Model.Exceptions;
#endregion

namespace welnoRen.UI.Web
{
	public class record : ProjectPageBase
	{

		// --- Member Fields ---
		private Recordset _recordset;
		private RecordMode _mode;
		protected FieldCollection _oFields;
		protected DataTable _oTable;
		protected int _i;
		protected int _position;
		
		public const string ModeParameter = "mode";
		public const string ModeAddParameterValue = "add";
		public const string ModeEditParameterValue = "edit";
		public const string RecordParameter = "record";
		
		
		protected Repeater _rpt;
		protected SaveRecordBar _sb;

		// ControlID of the web control containing the data
		// It must be the same (value and type) for populating (aspx) & getting the value (C#)
		protected const string DataControlID = "v";


		// --- Public Properties ---


		protected RecordMode Mode
		{
			get
			{
				return this._mode;
			}
		}



		// --- Private Properties ---


		private Int32 RecordPosition
		{
			get
			{
				// The position is 1-based and cached in _position. A missing, unparsable, zero or
				// negative "record" parameter gives 1.
				if (this._position == 0)
				{
					Int32 nRecord;
					
					Int32.TryParse(Request.QueryString[RecordParameter], out nRecord);
					
					if (nRecord <= 0)
						nRecord = 1;
					
					this._position = nRecord;
				}

				return this._position;
			}
		}


		private Recordset Recordset
		{
			get
			{
				// Loaded lazily once per request; SaveButton_Click replaces it with the refreshed
				// list after an update.
				if (this._recordset == null)
					this._recordset = Mailing.ListManager.GetMilList(this.ProjectList.MailingList);
				
				return this._recordset;
			}
		}


		// --- Events ---


		protected void Page_Init(Object sender, EventArgs e)
		{
			this._sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
			this._sb.CancelButton.Click += new EventHandler(this.CancelButton_Click);
			
			try
			{
				// A case-insensitive match on "add" selects add mode; any other or missing value
				// means edit.
				this._mode = (String.Compare(Request.QueryString[ModeParameter], ModeAddParameterValue, true) == 0) ? RecordMode.Add : RecordMode.Edit;
				this._oFields = this.Recordset.WritableFields;

				// A list with no writable fields cannot be edited, so the page goes straight to
				// the error redirect.
				if (this._oFields.Count == 0)
					throw welnoRen.Model.Common.ResourceException("ErrNoUpdatableFieldRecord");

				if (this.Mode == RecordMode.Edit)
					this._oTable = this.Recordset.GetRecords(this.RecordPosition, this.RecordPosition, true);
				else
					this._oTable = this.Recordset.GetNewRow();
				
			}
			catch (System.Threading.ThreadAbortException) {}
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}


		private void SaveButton_Click(Object sender, EventArgs e)
		{
			try
			{
				// A new record is always written even when no value differs, while an existing one
				// is written only when a field changed.
				Boolean bNew = (this.Mode == RecordMode.Add);
				Boolean bUpdate = false;
				// Values are read and validated first. An invalid email or SMS throws
				// ApplicationException, which cancels any pending edit and redirects with an
				// update error.
				ArrayList fieldList = this.GetValuePairs();

				if (this.Mode == RecordMode.Edit)
					this.Recordset.Position = this.RecordPosition;
				else
					this.Recordset.AddNew();

				foreach (DictionaryEntry de in fieldList)
				{
					String sFldName = (String)de.Key;
					Field fld = this._oFields[sFldName];
					
					// Only changed fields are assigned, and bUpdate records whether any field was.
					if (IsDifferent(fld, de.Value))
					{
						if (!bUpdate)
							bUpdate = true;
						
						fld.Value = de.Value;
					}
				}

				if (bNew || bUpdate)
				{
					this.Recordset.Update();
					// The list is reloaded after the update so that GetListUrl counts the new row
					// when it computes the last page.
					this._recordset = Mailing.ListManager.RefreshList(this.ProjectList.MailingList);
					ProjectPreview.Refresh();
				}
				// The redirect aborts the thread; that abort is rethrown below so it is not
				// treated as an update failure.
				Response.Redirect(this.GetListUrl());
			}
			catch (System.Threading.ThreadAbortException) { throw; }
			catch (ApplicationException ex)
			{
				// Only ApplicationException and COMException cancel the pending recordset edit;
				// other exceptions just redirect with an update error.
				this.CancelUpdate();
				RedirUpdError(ex);
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				this.CancelUpdate();
				RedirUpdError(ex);
			}
			catch (Exception ex)
			{
				RedirUpdError(ex);
			}
		}


		private void CancelButton_Click(Object sender, EventArgs e)
		{
			try
			{
				Response.Redirect(this.GetListUrl());
			}
			catch (System.Threading.ThreadAbortException) { throw; }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}


		// --- Repeater Events ---


		protected void _rpt_ItemDataBound(Object sender, RepeaterItemEventArgs e)
		{
			ListItemType et = e.Item.ItemType;
			
			// _i counts the data rows bound so far; header and footer items are skipped.
			if (et == ListItemType.Item || et == ListItemType.AlternatingItem)
				this._i++;
		}


		protected void _rpt_ItemCreated(Object sender, RepeaterItemEventArgs e)
		{
			RepeaterItem item = e.Item;
			
			if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
			{
				PlaceHolder plhHost = item.FindControl("_plhColumn") as PlaceHolder;

				if (plhHost != null)
				{
					Control ctrl;
					// The item index is used as the column index, so items must come in the same
					// order as the table columns.
					String strName = this._oTable.Columns[item.ItemIndex].ColumnName;

					// Email, SMS, first-name and last-name columns get their own labels, checked
					// in that order. Any other column shows its name in a div indented by 16px.
					if (IsEmailField(strName))
					{
						ctrl = new EmailLabel(strName);
					}
					else if (IsSmsField(strName))
					{
						ctrl = new SmsLabel(strName);
					}
					else if (this.IsFirstNameField(strName))
					{
						ctrl = new FirstNameLabel(strName);
					}
					else if (this.IsLastNameField(strName))
					{
						ctrl = new LastNameLabel(strName);
					}
					else
					{
						HtmlDiv span = new HtmlDiv();
						span.Style.Add(HtmlTextWriterStyle.PaddingLeft, "16px");
						
						span.Controls.Add(new HtmlWhitespace());
						span.Controls.Add(new welnoRen.UI.Web.Controls.HtmlEncoder(strName, true));
						ctrl = span;
					}
					plhHost.Controls.Add(ctrl);
				}
			}
		}


		// --- Other ---

		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);

			for (int i = 0; i < _rpt.Items.Count; i++)
			{
				DataControl dc = _rpt.Items[i].FindControl(DataControlID) as DataControl;

				if (dc == null)
					continue;

				// The data control's first child decides where the hook goes. With no web control
				// there, the data control gets onChange itself. A CalendarTime hooks its date
				// popup (child 0) and time picker (child 2). Popups and pickers use their
				// JavaScript property, and any other web control gets an onChange attribute.
				WebControl wc = dc.Controls[0] as WebControl;

				if (wc == null)
				{
					dc.Attributes["onChange"] = SaveBar.DirtyFunctionCall;
					continue;
				}

				else if (wc is CalendarTime)
				{
					CalendarPopup cal = (CalendarPopup)wc.Controls[0];
					TimePicker tmp = (TimePicker)wc.Controls[2];

					cal.JavascriptOnChangeFunction = SaveBar.DirtyFunctionCall;
					tmp.JavascriptOnChangeFunction = SaveBar.DirtyFunctionCall;
				}
				
				else if (wc is CalendarPopup)
				{
					((CalendarPopup)wc).JavascriptOnChangeFunction = SaveBar.DirtyFunctionCall;
				}
				
				else if (wc is TimePicker)
				{
					((TimePicker)wc).JavascriptOnChangeFunction = SaveBar.DirtyFunctionCall;
				}


				else
					wc.Attributes["onChange"] = SaveBar.DirtyFunctionCall;
			}
		}


		protected Object[] GetRow()
		{
			try
			{
				// Returns the values of the single loaded row, or null when the table has no rows.
				return this._oTable.Rows[0].ItemArray;
			}
			catch (IndexOutOfRangeException)
			{
				return null;
			}
		}


		private static Boolean IsDifferent(Field fld, Object newValue)
		{
			if (fld.Type.DataType == EditDataType.Computed)
				return false;

			// DBNull on either side is treated as null: two nulls are equal, and a null against a
			// value counts as a change.
			Object oValue1 = fld.Value;

			if (oValue1 == DBNull.Value)
				oValue1 = null;

			if (newValue == DBNull.Value)
				newValue = null;

			Type valueType;

			if (oValue1 == null)
				valueType = fld.Type.ClrType;
			else
				valueType = oValue1.GetType();

			if (oValue1 == newValue)
				return false;

			if (oValue1 == null || newValue == null)
				return true;

			// The new value is parsed from its string form into the stored type, so a stored Int32
			// 5 against "5" is unchanged and against "6" is changed; text that fails to parse
			// throws. Strings compare case-sensitively, DateTime needs a DateTime, and types not
			// listed are never reported as changed.
			if (valueType == typeof(String))
				return String.Compare((string)oValue1, (string)newValue) != 0;

			if (valueType == typeof(Boolean))
				return (Boolean)oValue1 != Boolean.Parse(newValue.ToString());

			if (valueType == typeof(SByte))
				return (SByte)oValue1 != SByte.Parse(newValue.ToString());

			if (valueType == typeof(Int16))
				return (Int16)oValue1 != Int16.Parse(newValue.ToString());

			if (valueType == typeof(Int32))
				return (Int32)oValue1 != Int32.Parse(newValue.ToString());

			if (valueType == typeof(Int64))
				return (Int64)oValue1 != Int64.Parse(newValue.ToString());

			if (valueType == typeof(Byte))
				return (Byte)oValue1 != Byte.Parse(newValue.ToString());

			if (valueType == typeof(UInt16))
				return (UInt16)oValue1 != UInt16.Parse(newValue.ToString());

			if (valueType == typeof(UInt32))
				return (UInt32)oValue1 != UInt32.Parse(newValue.ToString());

			if (valueType == typeof(UInt64))
				return (UInt64)oValue1 != UInt64.Parse(newValue.ToString());

			if (valueType == typeof(Single))
				return (Single)oValue1 != Single.Parse(newValue.ToString());

			if (valueType == typeof(Double))
				return (Double)oValue1 != Double.Parse(newValue.ToString());

			if (valueType == typeof(Decimal))
				return (Decimal)oValue1 != Decimal.Parse(newValue.ToString());

			if (valueType == typeof(DateTime))
				return (DateTime)oValue1 != (DateTime)newValue;

			return false;
		}


		protected Boolean IsEmailField(String name)
		{
			// Names match case-insensitively, and a list without an email column matches nothing.
			welnoRen.Model.Data.Column c = this.ProjectList.MailingList.EmailColumn;

			return c != null && String.Compare(name, c.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
		}


		protected Boolean IsSmsField(String name)
		{
			welnoRen.Model.Data.Column c = this.ProjectList.MailingList.SmsColumn;

			return c != null && String.Compare(name, c.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
		}


		protected Boolean IsFirstNameField(String name)
		{
			// A BlackList has no name columns; any other list is cast to ReceiversList.
			if (this.ProjectList.MailingList is BlackList)
				return false;

			return String.Compare(name, ((ReceiversList)this.ProjectList.MailingList).FirstNameColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
		}


		protected Boolean IsLastNameField(String name)
		{
			if (this.ProjectList.MailingList is BlackList)
				return false;

			return String.Compare(name, ((ReceiversList)this.ProjectList.MailingList).LastNameColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
		}


		protected ArrayList GetRepeaterValues()
		{
			Int32 nbItem = this._rpt.Items.Count;
			ArrayList list = new ArrayList(nbItem);

			for (Int32 i = 0; i < nbItem; i++)
			{
				RepeaterItem item = this._rpt.Items[i];
				// Collects each item's data control in item order, so index i lines up with field
				// i in GetValuePairs.
				DataControl dataCtrl = (DataControl)item.FindControl(DataControlID);

				list.Add(dataCtrl);
			}

			return list;
		}


		protected ArrayList GetValuePairs()
		{
			Int32 fieldCount = this._oFields.Count;
			ArrayList list = new ArrayList(fieldCount);

			try
			{
				ArrayList dataList = GetRepeaterValues();
				welnoRen.Model.List list1 = this.ProjectList.MailingList;

				for (Int32 i = 0; i < fieldCount; i++)
				{
					Field fld = this._oFields[i];
					String strName = fld.Name;
					// Assumes the repeater items and the writable fields have the same order and
					// count.
					DataControl ctrl = (DataControl)dataList[i];
					Object value = DataControl.GetTypedFieldValue(fld, ctrl.Value);

					// Email is checked when the email channel is selected or SMS is not licensed.
					// SMS is checked only when its channel is selected and SMS is licensed.
					Boolean fcMail = IsEmailChannelSelected(list1.Channels) || !Common.License.Sms;
					Boolean fcSms = IsSmsChannelSelected(list1.Channels) && Common.License.Sms;

					if (fcMail && list1.EmailColumn != null && String.Compare(strName, list1.EmailColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						if (IsEmptyValue(value) ||
								!Common.IsEmailAddress((String)value))
							throw new ApplicationException(welnoRen.Resources.Resource.GetString("ErrInvalidEmail"));
					}

					if (fcSms && String.Compare(strName, list1.SmsColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						// An empty SMS number is allowed, but the field is then left out of the
						// pairs, so it is not written. A non-empty number must be a valid SMS
						// address.
						if (IsEmptyValue(value))
							continue;
						else if (!Validation.IsSmsAddress((String)value))
							throw new ApplicationException(welnoRen.Resources.Resource.GetString("ErrInvalidSms"));
					}

		            // Each pair holds the field name and the typed value from its data control.
		            list.Add(new DictionaryEntry(strName, value));
				}
			}
			catch (System.Threading.ThreadAbortException) { throw; }

			return list;
		}


		private static Boolean IsEmailChannelSelected(ChannelCollection channels)
		{
			Channel l1 = channels[ChannelType.Email];

			if (l1 != null && l1.Selected)
				return true;
			else
				return false;
		}


		private static Boolean IsSmsChannelSelected(ChannelCollection channels)
		{
			Channel l1 = channels[ChannelType.Sms];

			if (l1 != null && l1.Selected)
				return true;
			else
				return false;
		}


		private static Boolean IsEmptyValue(Object val)
		{
			// Null, DBNull and the empty string count as empty.
			if (val is String)
				return String.IsNullOrEmpty((String)val);
			else
				return (val == null || val == DBNull.Value);
		}


		private static void RedirUpdError(Exception ex)
		{
			// The message is kept, but the error is reported as CannotUpdateRecordException.
			ex = new CannotUpdateRecordException(ex.Message);
			Common.RedirectError(ex);
			return;
		}


		protected void CancelUpdate()
		{
			// Cancels only when the recordset is positioned on a record.
			if (!this.Recordset.Bof && !this.Recordset.Eof)
				this.Recordset.CancelUpdate();
		}


		protected String GetListUrl()
		{
			String strUrl;
			
			// After an edit the list returns to the page in "p". After an add it opens at the last
			// page, computed from the record count at 40 per page.
			if (this.Mode == RecordMode.Edit)
				strUrl = this.ProjectList.BuildUrl("list.aspx", "p", Request.QueryString["p"]);
			else
				strUrl = this.ProjectList.BuildUrl("list.aspx", "p", Common.PageCount(this.Recordset.Count, 40).ToString());

			return strUrl;
		}


	}
}
