/*
 * Keeps an editable list of the selected project's contents, two side lists of contents to delete
 * and to exclude, and a dirty flag. These live across postbacks in view state and across one
 * redirect in the session, because OnInit reads and then removes the session keys. CurrentContents
 * clones the project's list on first use, so changes stay off the project item.
 * KeepContentsAndReloadPage redirects to the same URL to rebuild the page from that state.
 */
using System;
using System.Collections;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Model.Contents;

namespace welnoRen.UI.Web.Controls
{
	public class ContentsBase : ProjectPageBase 
	{
		private const string ContentsKey = "ContentList";
		private const string ContentsToDeleteKey = "ContentsToDelete";
		private const string ContentsToExcludeKey = "ContentsToExclude";
		private const string DirtyKey = "ContentsDirty";
		private const string BaseKey = "base";
		private ContentCollection _oContents;
		private ContentCollection _oContentsToDelete;
		private ContentCollection _oContentsToExclude;
		private object _oDirty;
		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			_oContents = (ContentCollection)Session[ContentsKey];
			_oContentsToDelete = (ContentCollection)Session[ContentsToDeleteKey];
			_oContentsToExclude = (ContentCollection)Session[ContentsToExcludeKey];
			// Each key is removed right after reading, so the state is consumed by exactly one
			// request.
			_oDirty = Session[DirtyKey];
			Session.Remove(ContentsKey);
			Session.Remove(ContentsToDeleteKey);
			Session.Remove(ContentsToExcludeKey);
			Session.Remove(DirtyKey);
		}
		protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable table = (Hashtable)savedState;
				base.LoadViewState(table[BaseKey]);
				_oContents = (ContentCollection)table[ContentsKey];
				_oContentsToDelete = (ContentCollection)table[ContentsToDeleteKey];
				_oContentsToExclude = (ContentCollection)table[ContentsToExcludeKey];
				_oDirty = (bool)table[DirtyKey];
			}
		}
		protected override object SaveViewState()
		{
			Hashtable table = new Hashtable();
			table[BaseKey] = base.SaveViewState();
			table[ContentsKey] = CurrentContents;
			table[ContentsToDeleteKey] = ContentsToDelete;
			table[ContentsToExcludeKey] = ContentsToExclude;
			table[DirtyKey] = CurrentContentsDirty;
			return table;
		}
		
		/// <summary>
		/// Requires the selected project item to be a ProjectContents; any other item makes the
		/// cast throw.
		/// </summary>
		protected welnoRen.Model.ContentCollection CurrentContents
		{
			get
			{
				if (_oContents == null)
				{
					ProjectContents contents = (ProjectContents)(ProjectItemManager.Current.Selected);
					_oContents = contents.Contents.Clone() as ContentCollection;
				}
				return _oContents;
			}
		}

		/// <summary>
		/// Created empty on first access, so callers never get null.
		/// </summary>
		protected welnoRen.Model.ContentCollection ContentsToDelete
		{
			get
			{
				if(_oContentsToDelete == null)
				{
					_oContentsToDelete = new ContentCollection();
				}
				return _oContentsToDelete;
			}
		}
		protected welnoRen.Model.ContentCollection ContentsToExclude
		{
			get
			{
				if(_oContentsToExclude == null)
				{
					_oContentsToExclude = new ContentCollection();
				}
				return _oContentsToExclude;
			}
		}

		/// <summary>
		/// An unset flag reads as false.
		/// </summary>
		protected bool CurrentContentsDirty
		{
			get
			{
				return (_oDirty == null)?false:(bool)_oDirty;
			}
			set
			{
				_oDirty = value;
			}
		}
		/// <summary>
		/// The page argument goes to Response.Redirect unchanged, with no URL building.
		/// </summary>
		protected void KeepContentsAndRedirect(string page)
		{
			Session[ContentsKey] = CurrentContents;
			Session[ContentsToDeleteKey] = ContentsToDelete;
			Session[ContentsToExcludeKey] = ContentsToExclude;
			Session[DirtyKey] = CurrentContentsDirty;
			Response.Redirect(page);
		}
		protected void KeepContentsAndReloadPage()
		{
			KeepContentsAndRedirect(Request.RawUrl);
		}
	}
}
