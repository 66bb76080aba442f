/*
 * Finds records in the project's mailing list whose checked field fails an e-mail address test and
 * presents them as table rows. Settings such as the checked field, the update field and value, the
 * verify action and the error log pass between pages through Session, where Keep writes them and
 * OnInit reads and removes them. Between postbacks they round-trip through a Hashtable in view
 * state. The List, Positions and Rows properties build on one another: the recordset is scanned
 * once for failing positions, and those records are copied into a table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

using System.Runtime.InteropServices;
using ActivePlus.Web;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
	public class ListCheckAddrBase : ProjectPageBase
	{
		/// <summary>
		/// Defaults to true, so empty values pass the test and are not listed unless a kept setting
		/// turns this off.
		/// </summary>
		protected bool _ignoreEmpty = true;
		protected Recordset _recordset;
		private FieldCollection _writableFields;
		private FieldCollection _fields;
		private List<int> _positions;
		protected string _checkedField;
		protected string _updateField;
		protected object _updateFieldValue;
		protected VerifyAction _verifyAction;
		private DataTable _invalidEmailsTable;
		private IList<ListExceptionLogLine> _errors;

		private const string IgnoreEmptyKey = "ListCheckAddrBase.IgnoreEmpty";
		private const string CheckedFieldKey = "ListCheckAddrBase.CheckedField";
		private const string UpdateFieldKey = "ListCheckAddrBase.UpdateField";
		private const string UpdateFieldValueKey = "ListCheckAddrBase.UpdateFieldValue";
		private const string VerifyActionKey = "ListCheckAddrBase.VerifyAction";
		private const string ErrorsKey = "ListCheckAddrBase.Errors";

		/// <summary>
		/// Each setting replaces its field only when Session holds a value, so the field defaults
		/// survive a missing key. The keys are then removed so they serve a single request.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);

			// Load the control state
			object state = Session[IgnoreEmptyKey];
			if (state != null)
			{
				_ignoreEmpty = (bool) state;
			}
			state = Session[CheckedFieldKey];
			if (state != null)
			{
				_checkedField = (string) state;
			}
			state = Session[UpdateFieldKey];
			if (state != null)
			{
				_updateField = (string) state;
			}
			state = Session[UpdateFieldValueKey];
			if (state != null)
			{
				_updateFieldValue = state;
			}
			state = Session[VerifyActionKey];
			if (state != null)
			{
				_verifyAction = (VerifyAction)state;
			}
			state = Session[ErrorsKey];
			if (state != null)
			{
				_errors = (IList<ListExceptionLogLine>) state;
			}
			Session.Remove(IgnoreEmptyKey);
			Session.Remove(CheckedFieldKey);
			Session.Remove(UpdateFieldKey);
			Session.Remove(UpdateFieldValueKey);
			Session.Remove(VerifyActionKey);
			Session.Remove(ErrorsKey);
		}

		protected override void LoadViewState(object savedState)
		{
			if (savedState != null)
			{
				Hashtable viewState = (Hashtable) savedState;

				// Load any other state
				base.LoadViewState(viewState["base"]);
				// The unboxing cast is safe because SaveViewState always stores _ignoreEmpty.
				_ignoreEmpty = (bool) viewState[IgnoreEmptyKey];
				_checkedField = (string) viewState[CheckedFieldKey];
				_updateField = (string) viewState[UpdateFieldKey];
				_updateFieldValue = viewState[UpdateFieldValueKey];
				_verifyAction = (VerifyAction)viewState[VerifyActionKey];
				_errors = (IList<ListExceptionLogLine>) viewState[ErrorsKey];
			}
		}

		protected override object SaveViewState()
		{
			// Get any other state
			Hashtable viewState = new Hashtable
									{
										{"base", base.SaveViewState()},
										{IgnoreEmptyKey, _ignoreEmpty},
										{CheckedFieldKey, _checkedField},
										{UpdateFieldKey, _updateField},
										{UpdateFieldValueKey, _updateFieldValue},
										{VerifyActionKey, _verifyAction},
										{ErrorsKey, _errors},
									};

			// Return the control state
			return viewState;
		}

		/// <summary>
		/// Created on first read; Keep and SaveViewState store the field, which is still null if
		/// Errors was never read.
		/// </summary>
		protected IList<ListExceptionLogLine> Errors
		{
			get
			{
				if (_errors == null)
				{
					_errors = new List<ListExceptionLogLine>();
				}
				return _errors;
			}
		}

		/// <summary>
		/// If loading fails, Common.RedirectError is called. A ThreadAbortException from a redirect
		/// is swallowed, and the result is null when no recordset was loaded.
		/// </summary>
		protected Recordset List
		{
			get
			{
				if (_recordset == null)
				{
					try
					{
						_recordset = Mailing.ListManager.GetMilList(ProjectList.MailingList);
					}
					catch (System.Threading.ThreadAbortException)
					{
					}
					catch (System.Exception ex)
					{
						Common.RedirectError(ex);
					}
				}
				return _recordset;
			}
		}

		protected FieldCollection WritableFields
		{
			get
			{
				if (_writableFields == null)
				{
					_writableFields = List.WritableFields;
				}
				return _writableFields;
			}
		}

		protected FieldCollection Fields
		{
			get
			{
				if (_fields == null)
				{
					_fields = List.Fields;
				}
				return _fields;
			}
		}

		/// <summary>
		/// Built once per instance: each failing position is fetched with GetRecord and copied by
		/// ItemArray into a table shaped by GetEmptyDataTable, and null records are skipped. Rows
		/// follow Positions, so failures at 2, 5 and 9 appear as 9, 5, 2.
		/// </summary>
		protected DataRowCollection Rows
		{
			get
			{
				if (_invalidEmailsTable == null)
				{
					_invalidEmailsTable = List.GetEmptyDataTable();
					foreach (int pos in Positions)
					{
						DataRow newRow = List.GetRecord(pos);
						if (newRow != null)
						{
							DataRow newDisplayRow = _invalidEmailsTable.NewRow();
							newDisplayRow.ItemArray = newRow.ItemArray;
							_invalidEmailsTable.Rows.Add(newDisplayRow);
						}
					}
				}
				return _invalidEmailsTable.Rows;
			}
		}

		/// <summary>
		/// Builds a new table on every read, with one column per field name, and copies each
		/// invalid row into it by ItemArray.
		/// </summary>
		protected DataTable ListTable
		{
			get
			{
				DataTable table = new DataTable();
				foreach (Field @field in Fields)
				{
					table.Columns.Add(@field.Name);
				}

				foreach (DataRow row in Rows)
				{
					table.Rows.Add(row.ItemArray);
				}

				return table;
			}
		}
		
		/// <summary>
		/// Walks the recordset from position 1 to Eof and records each position whose checked field
		/// fails IsEmailValid, then reverses the list so the highest position comes first. A
		/// COMException ends the scan and keeps the positions found so far.
		/// </summary>
		protected List<int> Positions
		{
			get
			{
				if (_positions == null)
				{
					_positions = new List<int>();
					try
					{
						List.Position = 1;
						while (List.Eof == false)
						{
							string value = List.Fields[_checkedField].Value.ToString();
							if (!IsEmailValid(value))
							{
								_positions.Add(List.Position);
							}
							List.MoveNext();
						}
						_positions.Reverse();
					}
					catch (COMException)
					{
					}
				}
				return _positions;
			}
		}

		private void Keep()
		{
			Session[IgnoreEmptyKey] = _ignoreEmpty;
			Session[CheckedFieldKey] = _checkedField;
			Session[UpdateFieldKey] = _updateField;
			Session[UpdateFieldValueKey] = _updateFieldValue;
			Session[VerifyActionKey] = _verifyAction;
			Session[ErrorsKey] = _errors;
		}

		protected void KeepAndRedirect(System.Exception ex)
		{
			Keep();
			Common.RedirectError(ex);
		}

		protected void KeepAndRedirect(string url)
		{
			Keep();
			Response.Redirect(url);
		}

		/// <summary>
		/// Returns to list.aspx without calling Keep, so none of the settings carry over.
		/// </summary>
		protected void RedirectOnCancel()
		{
			Response.Redirect(ProjectList.BuildUrl("list.aspx"));
		}

		/// <summary>
		/// Null or empty values return _ignoreEmpty: with the default true they pass, and with
		/// false they are listed as invalid. Any other value is judged by EmailAddress.IsValid.
		/// </summary>
		private bool IsEmailValid(string value)
		{
			return (string.IsNullOrEmpty(value) ? _ignoreEmpty : new EmailAddress(value).IsValid);
		}
	}
}
