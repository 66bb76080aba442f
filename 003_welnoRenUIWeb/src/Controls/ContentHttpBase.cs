/*
 * Same working-copy pattern as ContentActivationBase, but for HttpContent and with a single dirty
 * flag. OnInit takes the content and flag from the session and clears them. View state carries
 * them across postbacks. KeepContentAndRedirect puts them back into the session before
 * redirecting. With nothing stored, CurrentContent clones ProjectContent.Content, and that cast
 * requires the project's content to be an HttpContent.
 */
using System;
using System.Collections;
using ActivePlus.Web.Controls;
using welnoRen.Model.Contents;

namespace welnoRen.UI.Web.Controls
{
	public class ContentHttpBase : ProjectPageBase 
	{
		private const string ContentKey = "CurrentContent";
		private const string DirtyKey = "ContentDirty";
		private HttpContent _oContent;
		private object _oDirty;
		private const string BaseKey = "base";

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			// The cast throws if the session holds a content that is not an HttpContent.
			_oContent = (HttpContent)Session[ContentKey];
			_oDirty = Session[DirtyKey];
			Session.Remove(ContentKey);
			Session.Remove(DirtyKey);
		}
		protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable table = (Hashtable)savedState;
				base.LoadViewState(table[BaseKey]);
				_oContent = (HttpContent)table[ContentKey];
				_oDirty = (bool)table[DirtyKey];
			}
		}
		protected override object SaveViewState()
		{
			Hashtable table = new Hashtable();
			table[BaseKey] = base.SaveViewState();
			table[ContentKey] = CurrentContent;
			table[DirtyKey] = ContentDirty;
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
		
		protected welnoRen.Model.Contents.HttpContent CurrentContent
		{
			get
			{
				if (_oContent == null)
				{
					// Cloned once and cached, so later reads return the same object, including
					// CurrentConditions and CurrentData.
					_oContent = (HttpContent)ProjectContent.Content.Clone();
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
		protected welnoRen.Model.Contents.HttpContentDataCollection CurrentData
		{
			get
			{
				return CurrentContent.Data;					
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
		/// <summary>
		/// The session values are read back and removed by the target page's OnInit.
		/// </summary>
		protected void KeepContentAndRedirect(string page, params string[] addParams)
		{
			Session[ContentKey] = CurrentContent;
			Session[DirtyKey] = ContentDirty;
			ProjectContent.BuildUrl(page,true,addParams);
			Response.Redirect(ProjectContent.BuildUrl(page,true,addParams));
		}
	}
}
