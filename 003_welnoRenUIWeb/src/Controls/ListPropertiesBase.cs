/*
 * Base wizard page for editing a mailing list's properties on the result of Clone, together with a
 * dirty flag. KeepMailingListAndRedirect puts both in session, and OnInit takes them back and
 * removes the keys. View state carries them across postbacks. CurrentRecordset opens the data the
 * edited list points to, using its current connection string and query.
 */
using System;
using System.Collections;

using DataModel = welnoRen.Model;
using Mailing = welnoRen.Model.Mailing;
using WebUI = welnoRen.UI.Web;

namespace welnoRen.UI.Web.Controls
{
	public class ListPropertiesBase : DataSourceWizardBase
	{
		#region Attributes
		//attributes
		public const string MailingListKey = "CurrentListProperties";
		public const string DirtyKey = "ListPropertiesDirty";
		protected ProjectList _projectList;
		DataModel.List _mailingList;
		DataModel.Recordset _recordset;
		object _dirty;
		#endregion
		#region init, view state
		//init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			
			_mailingList = (DataModel.List)Session[MailingListKey];
			_dirty = Session[DirtyKey];

			Session.Remove(MailingListKey);
			Session.Remove(DirtyKey);
		}

        //load view state
        protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable state = (Hashtable)savedState;
				base.LoadViewState(state["base"]);
				_mailingList = (DataModel.List)state[MailingListKey];
				_dirty = (bool)state[DirtyKey];
			}
		}

		//save view state
		protected override object SaveViewState()
		{
			Hashtable state = new Hashtable();
			state["base"] = base.SaveViewState();
			state[MailingListKey] = CurrentList;
			state[DirtyKey] = MailingListDirty;
			return state;
		}
		#endregion
		#region Properties list
		//CurrentList
		protected DataModel.List CurrentList
		{
			get
			{
				if(_mailingList == null)
				{
					try
					{
						// Works on the result of Clone rather than on ProjectList.MailingList
						// itself. If ProjectList redirects because no list is selected, the
						// resulting ThreadAbortException is ignored and null is returned.
						_mailingList = ProjectList.MailingList.Clone() as DataModel.List;
					}
					catch(System.Threading.ThreadAbortException)
					{
					}
				}
				return _mailingList;
			}
			set
			{
				_mailingList = value;
			}
		}

		//CurrentRecordset
		protected DataModel.Recordset CurrentRecordset
		{
			get
			{
				// Opened once, from the connection string and SQL query CurrentList has at first
				// read. Later edits to them don't reopen it in this request.
				if(_recordset == null)
					_recordset = Mailing.ListManager.GetAdoList(CurrentList.ConnectionString, CurrentList.SqlQuery);
				return _recordset;
			}
		}

		//MailingListDirty
		protected bool MailingListDirty
		{
			get
			{
				// A finished wizard container counts as a change even if the flag was never set.
				if(CurrentContainer != null && CurrentContainer.IsFinished)
					return true;
				if(_dirty == null)
					return false;
				return (bool)_dirty;
			}
			set{ _dirty = value; }
		}
		#endregion
		#region Utilities
		//Keep mailing list and redirect
		protected void KeepMailingListAndRedirect(string url)
		{
			//update session-stored values
			Session[MailingListKey] = CurrentList;
			Session[DirtyKey] = MailingListDirty;
			// The values are stored first, then KeepDsWzdAndRedirect performs the redirect.
			KeepDsWzdAndRedirect(url);
		}
		#endregion
	}
}
