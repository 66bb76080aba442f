/*
 * Base page that keeps a filter manager and a dirty flag for the selected mailing list while the
 * user moves between filtering pages. KeepFilteringAndRedirect writes both to session before a
 * redirect, and OnInit takes them back and clears the keys. View state carries them across
 * postbacks. When nothing was carried over, CurrentFiltering falls back to the list's own
 * Filtering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data = System.Data;

using Web = System.Web;

using ActivePlus;

using DataModel = welnoRen.Model;
using DataObjects = welnoRen.DataObjects;
using Mailing = welnoRen.Model.Mailing;
using Resources = welnoRen.Resources;
using WebUI = welnoRen.UI.Web;
using eWorld.UI;

namespace welnoRen.UI.Web.Controls
{
	public class ListFilteringBase : ProjectPageBase
	{
		#region Attributes
		//attributes
		public const string FilteringKey = "CurrentListFiltering";
		public const string DirtyKey = "ListFilteringDirty";

		DataModel.FilterManager _oFiltering;
		/// <summary>
		/// Held as object so that "nothing stored" (null) can be told apart from false.
		/// </summary>
		object _oDirty;
		#endregion
		#region init, view state
		//init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// A missing key leaves the field null, and CurrentFiltering then fills it on first
			// read.
			_oFiltering = (DataModel.FilterManager)Session[FilteringKey];
			_oDirty = Session[DirtyKey];

			Session.Remove(FilteringKey);
			Session.Remove(DirtyKey);
		}

		//load view state
		protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable state = (Hashtable)savedState;
				base.LoadViewState(state["base"]);
				_oFiltering = (DataModel.FilterManager)state[FilteringKey];
				// SaveViewState always writes a bool under this key, so the cast has a value to
				// unbox.
				_oDirty = (bool)state[DirtyKey];
			}
		}

		//save view state
		protected override object SaveViewState()
		{
			Hashtable state = new Hashtable();
			state["base"] = base.SaveViewState();
			state[FilteringKey] = CurrentFiltering;
			state[DirtyKey] = FilteringDirty;
			return state;
		}
		#endregion
		#region Properties filtering
		//CurrentList
		protected DataModel.List CurrentList
		{
			get
			{
				return ProjectList.MailingList;
			}
		}

		//CurrentFiltering
		protected DataModel.FilterManager CurrentFiltering
		{
			get
			{
				// Read from CurrentList, that is ProjectList.MailingList, which redirects if the
				// selected item isn't a list.
				if(_oFiltering == null)
					_oFiltering = CurrentList.Filtering;
				return _oFiltering;
			}
		}

		//FilteringDirty
		protected bool FilteringDirty
		{
			get
			{
				if(_oDirty == null)
					return false;
				return (bool)_oDirty;
			}
			set{ _oDirty = value; }
		}
		#endregion
		#region Utilities
		//Keep filtering and redirect
		protected void KeepFilteringAndRedirect(string page, params string[] addParams)
		{
			//update session-stored values
			Session[FilteringKey] = CurrentFiltering;
			Session[DirtyKey] = FilteringDirty;

			ProjectItem projectItem = ProjectItemManager.Current.Selected;
			// The URL is built from whichever project item is selected, with the extra parameters
			// passed on.
			Response.Redirect(projectItem.BuildUrl(page, true, addParams));
		}
		#endregion
	}
}
