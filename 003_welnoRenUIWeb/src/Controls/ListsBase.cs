/*
 * Abstract wizard base page holding working copies of the receiver lists or the black lists, a
 * dirty flag, and the names of lists that have rules. KeepMailingListsAndRedirect stores all four
 * in session before a redirect, and OnInit reads them back and removes the keys. View state
 * carries them over postbacks. ReloadPage uses the same path to redirect to the current raw URL,
 * so edits survive a reload. Subclasses supply ProjectListsItem and TypeList.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using DataModel = welnoRen.Model;
using Mailing = welnoRen.Model.Mailing;

namespace welnoRen.UI.Web.Controls
{
	public abstract class ListsBase : DataSourceWizardBase
	{
		#region Attributes
		//attributes
		public const string ReceiversListsKey = "CurrentReceiversLists";
		public const string BlackListsKey = "CurrentBlackLists";
		public const string DirtyKey = "MailingListsDirty";
		public const string ListsWithRulesKey = "ListsWithRules";

		DataModel.ReceiversListCollection _oReceiversLists;
		DataModel.BlackListCollection _oBlackLists;
		object _oDirty;
		StringCollection _oListsWithRules;


		#endregion
		#region abstract
		public abstract ProjectLists ProjectListsItem { get; }
		public abstract DataModel.ListType TypeList{ get; set; }

		#endregion
		#region init, view state
		//init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			
			// Missing keys leave these fields null. The Current properties and ListsWithRules then
			// rebuild them when first read.
			_oReceiversLists = (DataModel.ReceiversListCollection)Session[ReceiversListsKey];
			_oBlackLists = (DataModel.BlackListCollection)Session[BlackListsKey];
			_oDirty = Session[DirtyKey];
			_oListsWithRules = (StringCollection)Session[ListsWithRulesKey];

			Session.Remove(ReceiversListsKey);
			Session.Remove(BlackListsKey);
			Session.Remove(DirtyKey);
			Session.Remove(ListsWithRulesKey);
		}

        //load view state
        protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable state = (Hashtable)savedState;
				base.LoadViewState(state["base"]);
				_oReceiversLists = (DataModel.ReceiversListCollection)state[ReceiversListsKey];
				_oBlackLists = (DataModel.BlackListCollection)state[BlackListsKey];
				// Always a bool, because SaveViewState writes MailingListsDirty here.
				_oDirty = (bool)state[DirtyKey];
				_oListsWithRules = (StringCollection)state[ListsWithRulesKey];
			}
		}

		//save view state
		protected override object SaveViewState()
		{
			Hashtable state = new Hashtable();
			state["base"] = base.SaveViewState();
			// Reading the properties rather than the fields creates any missing copy, and the
			// empty ListsWithRules collection, before saving.
			state[ReceiversListsKey] = CurrentReceiversLists;
			state[BlackListsKey] = CurrentBlackLists;
			state[DirtyKey] = MailingListsDirty;
			state[ListsWithRulesKey] = ListsWithRules;
			return state;
		}
		#endregion
		#region Properties lists

		//CurrentReceiversLists
		protected DataModel.ReceiversListCollection CurrentReceiversLists
		{
			get
			{
				// Filled only when the list type is Receivers, from Clone of Mailing.Receivers.
				// For black lists this stays null, and null is what gets saved and stored.
				if(_oReceiversLists == null && ProjectLists.ListType == DataModel.ListType.Receivers)
					_oReceiversLists = (DataModel.ReceiversListCollection)Mailing.Receivers.Clone();
				return _oReceiversLists;
			}
		}

		//CurrentBlackLists
		protected DataModel.BlackListCollection CurrentBlackLists
		{
			get
			{
				// The mirror of CurrentReceiversLists: filled only for the Blacklists type, from
				// Clone of Mailing.BlackLists.
				if(_oBlackLists == null && ProjectLists.ListType == DataModel.ListType.Blacklists)
					_oBlackLists = (DataModel.BlackListCollection)Mailing.BlackLists.Clone();
				return _oBlackLists;
			}
		}

		//MailingListsDirty
		protected bool MailingListsDirty
		{
			get
			{
				// A finished wizard container makes the lists count as changed, whatever the flag
				// holds.
				if(CurrentContainer != null && CurrentContainer.IsFinished)
					return true;
				if(_oDirty == null)
					return false;
				return (bool)_oDirty;
			}
			set{ _oDirty = value; }
		}

		//ListsWithRules
		protected StringCollection ListsWithRules
		{
			// An empty collection is made when nothing is stored, and kept, so that the lists added
			// to it reach the confirm and the save.
			get{ return _oListsWithRules ?? (_oListsWithRules = new StringCollection()); }
			set{ _oListsWithRules = value; }
		}
		#endregion
		#region Utilities

		//Keep and redirect
		protected void KeepMailingListsAndRedirect(string page)
		{
			//update session-stored values
			Session[ReceiversListsKey] = CurrentReceiversLists;
			Session[BlackListsKey] = CurrentBlackLists;
			Session[DirtyKey] = MailingListsDirty;
			Session[ListsWithRulesKey] = ListsWithRules;

			//perform redirect
			Response.Redirect(page);
		}

		//Reload page
		protected void ReloadPage()
		{
			//keep the values and redirect to this page
			KeepMailingListsAndRedirect(Request.RawUrl);
		}
		#endregion
	}
}
