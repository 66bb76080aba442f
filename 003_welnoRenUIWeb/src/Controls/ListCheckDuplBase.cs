/*
 * Base page for finding records of the selected mailing list that share a value in one field. The
 * checked field, an update field and its value, a VerifyAction and an error list move between
 * requests in two ways: KeepAndRedirect puts them in session just before a redirect and OnInit
 * takes them back out, while SaveViewState and LoadViewState carry them across postbacks. List
 * opens the recordset lazily. Duplicates scans it once to group record positions by field value,
 * and Positions flattens those groups into one ordered list.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Data = System.Data;
using System.Collections.Generic;
using Web = System.Web;
using ActivePlus;
using Mailing = welnoRen.Model.Mailing;
using Rules = welnoRen.Rules;
using RulesLib = welnoRen.Rules.lib;
using DataModel = welnoRen.Model;
using DataObjects = welnoRen.DataObjects;
using Resources = welnoRen.Resources;
using WebUI = welnoRen.UI.Web;
using eWorld.UI;

namespace welnoRen.UI.Web.Controls
{
	public class ListCheckDuplBase : ProjectPageBase
	{
		#region Attributes
		//attributes
		protected DataModel.Recordset _recordset;
		DataModel.FieldCollection _writableFields;
		DataModel.FieldCollection _fields;
		/// <summary>
		/// Maps each non-empty value of the checked field to the recordset positions that hold it.
		/// Once built, only values seen at least twice remain.
		/// </summary>
		SortedDictionary<string,List<int>> _duplicates;
		/// <summary>
		/// Every position taken from Duplicates, cached in descending order.
		/// </summary>
		List<int> _positions;
		protected string _checkedField;
		protected string _updateField;
		protected object _updateFieldValue;
		protected VerifyAction _verifyAction;
		IList<ListExceptionLogLine> _errors;
		#endregion
		#region Cnst
		//cnst
		const string CheckedFieldKey = "ListCheckDuplBase.CheckedField";
		const string UpdateFieldKey = "ListCheckDuplBase.UpdateField";
		const string UpdateFieldValueKey = "ListCheckDuplBase.UpdateFieldValue";
		const string VerifyActionKey = "ListCheckDuplBase.VerifyAction";
		const string ErrorsKey = "ListCheckDuplBase.Errors";
		#endregion
		#region init, view state
		//init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			object o;
			
			// Each value is read only if present, so a field keeps its default when the previous
			// page stored nothing.
			o = Session[CheckedFieldKey];
			if(o != null)
				_checkedField = (string)o;
			o = Session[UpdateFieldKey];
			if(o != null)
				_updateField = (string)o;
			o = Session[UpdateFieldValueKey];
			if(o != null)
				_updateFieldValue = o;
			o = Session[VerifyActionKey];
			if(o != null)
				_verifyAction = (VerifyAction)o;
			o = Session[ErrorsKey];
			if(o != null)
				_errors = (IList<ListExceptionLogLine>)o;

			// Removing the keys means a value set by Keep reaches only the next page that runs
			// OnInit. A later plain visit starts empty.
			Session.Remove(CheckedFieldKey);
			Session.Remove(UpdateFieldKey);
			Session.Remove(UpdateFieldValueKey);
			Session.Remove(VerifyActionKey);
			Session.Remove(ErrorsKey);
		}

        //load view state
        protected override void LoadViewState(object savedState)
		{
			// On a postback ASP.NET runs this after OnInit, so values from view state replace any
			// taken from session.
			if(savedState != null)
			{
				Hashtable state = (Hashtable)savedState;
				base.LoadViewState(state["base"]);
				_checkedField = (string)state[CheckedFieldKey];
				_updateField = (string)state[UpdateFieldKey];
				_updateFieldValue = state[UpdateFieldValueKey];
				_verifyAction = (VerifyAction)state[VerifyActionKey];
				_errors = (IList<ListExceptionLogLine>)state[ErrorsKey];

			}
		}

		//save view state
		protected override object SaveViewState()
		{
			// The base class state goes under "base" beside this class's values. LoadViewState
			// reads the same keys back.
			Hashtable state = new Hashtable();
			state["base"] = base.SaveViewState();
			state[CheckedFieldKey] = _checkedField;
			state[UpdateFieldKey] = _updateField;
			state[UpdateFieldValueKey] = _updateFieldValue;
			state[VerifyActionKey] = _verifyAction;
			state[ErrorsKey] = _errors;
			return state;
		}
		#endregion
		#region Properties
		protected IList<ListExceptionLogLine> Errors
		{

			get
			{
				// The list is created on first read and kept, so items added through Errors are
				// the ones Keep and SaveViewState store. Until then _errors stays null.
				if(_errors == null)
					_errors = new List<ListExceptionLogLine>();
				return _errors;
			}
		}
		//List
		protected DataModel.Recordset List
		{
			get
			{
				if(_recordset == null)
				{
					// A ThreadAbortException, as thrown when a redirect ends the request, is
					// ignored. Any other failure goes to the error page and _recordset stays null,
					// so the next read tries again.
					try
					{
						_recordset = Mailing.ListManager.GetMilList(ProjectList.MailingList);
					}
					catch(System.Threading.ThreadAbortException)
					{
					}
					catch(Exception ex)
					{
						Common.RedirectError(ex);
					}
				}
				return _recordset;
			}
		}

		//WritableFields
		protected DataModel.FieldCollection WritableFields
		{
			get
			{
				if(_writableFields == null)
					_writableFields = List.WritableFields;
				return _writableFields;
			}
		}

		//Fields
		protected DataModel.FieldCollection Fields
		{
			get
			{
				if(_fields == null)
					_fields = List.Fields;
				return _fields;
			}
		}

		//Positions
		protected List<int> Positions
		{

			get
			{
				if(_positions == null)
				{
					// Groups with fewer than two positions are skipped, then the result is sorted
					// and reversed. For example, {"a":[1,3], "b":[2,5]} gives [5,3,2,1].
					_positions = new List<int>();
					foreach(List<int> listPositions in Duplicates.Values)
						if(listPositions.Count > 1)
							foreach(int pos in listPositions)
								_positions.Add(pos);
					_positions.Sort();
					_positions.Reverse();
				}
				return _positions;
			}
		}

		//Duplicates
		protected SortedDictionary<string,List<int>> Duplicates
		{

			get
			{
				if(_duplicates == null)
				{
					_duplicates = new SortedDictionary<string,List<int>>();
					DataModel.Field oValue;
					string sValue;
					// Needs _checkedField to be set from session or view state first. The field
					// object is fetched once and read again after each move, so it yields the
					// current record's value.
					oValue = List.Fields[_checkedField];
					// A COMException from the recordset ends the build, and whatever was collected
					// by then stays cached.
					try{
						// The scan starts at position 1 and walks to Eof, storing List.Position
						// for each record it groups.
						List.Position = 1;
						while(! List.Eof)
						{
							// DBNull becomes "" and empty values are not grouped. For example,
							// values "a", "", "b", "a" at positions 1 to 4 give {"a":[1,4],
							// "b":[2]} before the removal step.
							sValue = (oValue.Value == System.DBNull.Value) ? "" : oValue.Value.ToString();
							if(!string.IsNullOrEmpty(sValue))
							{
								if(! _duplicates.ContainsKey(sValue))
									_duplicates.Add(sValue, new List<int>());
								_duplicates[sValue].Add(List.Position);
							}
							List.MoveNext();
						}

						// remove non duplicates
						List<string> keysToDelete = new List<string>();
						// Keys are gathered first and removed afterwards because a dictionary
						// can't be changed while its keys are being enumerated. In the example
						// above {"b":[2]} goes and {"a":[1,4]} stays.
						foreach(string key in _duplicates.Keys)
							if(_duplicates[key].Count < 2)
								keysToDelete.Add(key);
						foreach(string key in keysToDelete)
							_duplicates.Remove(key);
					}
					catch(COMException)
					{
					}
				}
				return _duplicates;
			}
		}
		#endregion
		#region Utilities
		//Keep
		void Keep()
		{
			// Stores the current values under the same keys OnInit reads, for the next page to
			// pick up.
			Session[CheckedFieldKey] = _checkedField;
			Session[UpdateFieldKey] = _updateField;
			Session[UpdateFieldValueKey] = _updateFieldValue;
			Session[VerifyActionKey] = _verifyAction;
			Session[ErrorsKey] = _errors;

		}

		//Keep and redirect
		protected void KeepAndRedirect(System.Exception ex)
		{
			Keep();
			Common.RedirectError(ex);
		}

		//Keep and redirect
		protected void KeepAndRedirect(string url)
		{
			Keep();
			Response.Redirect(url);
		}

        //Redirect to the list page
        protected void RedirectOnCancel()
        {
            // Unlike the Keep methods, this saves nothing, so the check state is dropped on return
            // to list.aspx.
            Response.Redirect(ProjectList.BuildUrl("list.aspx"));
        }
		#endregion
	}
}
