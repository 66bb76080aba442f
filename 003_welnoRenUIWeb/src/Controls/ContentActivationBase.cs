/*
 * Holds a working copy of the selected project content and its dirty flags for pages that edit
 * content activation. State moves between pages through the session: KeepContent stores it before
 * a redirect, and the next page's OnInit reads it and removes it. It therefore survives exactly
 * one hop. Between postbacks it travels in view state. When there is no stored copy,
 * CurrentContent clones ProjectContent.Content, so edits stay off the project item.
 */
using System;
using System.Collections;
using ActivePlus.Web.Controls;
using welnoRen.Model.Contents;

namespace welnoRen.UI.Web.Controls
{
	
	public class ContentActivationBase : ProjectPageBase 
	{
		private const string ContentKey = "CurrentContent";
		private const string DirtyKey = "ContentDirty";
		private const string ConditionDirtyKey = "ContentConditionDirty";
		private Content _oContent;
		private object _oDirty;
		private object _oConditionDirty;
		private const string BaseKey = "base";

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			// The keys are removed right after reading, so a later request that was not reached by
			// a redirect starts from a fresh clone.
			_oContent = (Content)Session[ContentKey];
			_oDirty = Session[DirtyKey];
			_oConditionDirty = Session[ConditionDirtyKey];
			Session.Remove(ContentKey);
			Session.Remove(DirtyKey);
			Session.Remove(ConditionDirtyKey);
		}
		protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable table = (Hashtable)savedState;
				base.LoadViewState(table[BaseKey]);
				_oContent = (Content)table[ContentKey];
				// SaveViewState always stores a bool under these keys, so these casts hold for
				// state this class saved.
				_oDirty = (bool)table[DirtyKey];
				_oConditionDirty = (bool)table[ConditionDirtyKey];
			}
		}
		protected override object SaveViewState()
		{
			Hashtable table = new Hashtable();
			table[BaseKey] = base.SaveViewState();
			table[ContentKey] = CurrentContent;
			table[DirtyKey] = ContentDirty;
			table[ConditionDirtyKey] = ConditionDirty;
			return table;
		}
		public override void DataBind()
		{
			try
			{
				base.DataBind ();
			}
			catch(System.Threading.ThreadAbortException)
			{}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}
		
		protected welnoRen.Model.Contents.Content CurrentContent
		{
			get
			{
				// Errors other than ThreadAbortException propagate. If a ThreadAbortException is
				// caught, _oContent stays null and null is returned.
				if (_oContent == null)
				{
					try
					{
						_oContent = (Content)ProjectContent.Content.Clone();
					}
					catch(System.Threading.ThreadAbortException)
					{}
				}
				return _oContent;
			}
		}

		protected welnoRen.Model.ContentConditionCollection CurrentConditions
		{
			get
			{
				return CurrentContent.Conditions;					
			}
		}

		protected bool ContentDirty
		{
			get
			{
				// An unset flag reads as false.
				return (_oDirty == null)?false:(bool)_oDirty;
			}
			set
			{
				_oDirty = value;
			}
		}

		protected bool ConditionDirty
		{
			get
			{
				return (_oConditionDirty == null)?false:(bool)_oConditionDirty;
			}
			set
			{
				_oConditionDirty = value;
			}
		}
		private void KeepContent()
		{
			Session[ContentKey] = CurrentContent;
			Session[DirtyKey] = ContentDirty;
			Session[ConditionDirtyKey] = ConditionDirty;
		}

		protected void KeepContentAndRedirect(string page, params string[] addParams)
		{
			KeepContent();
			ProjectContent.BuildUrl(page,true,addParams);
			Response.Redirect(ProjectContent.BuildUrl(page,true,addParams));
		}

		/// <summary>
		/// Stores the working copy before going to the error page, so the next page can pick it up
		/// again.
		/// </summary>
		protected void KeepContentAndRedirectError(Exception ex)
		{
			KeepContent();
			Common.RedirectError(ex);
		}
	}
}
