/*
 * Base page that keeps only a theme dirty flag. The flag is carried by session across the reload
 * redirect and by view state across postbacks, and OnInit takes the session value and removes it.
 */
using System;
using System.Collections;

using ActivePlus.Web;
namespace welnoRen.UI.Web.Controls
{
	public class ThemeBase : WelnorenWebClientPage
	{
		#region States

		public const string DirtyKey = "ThemeDirty";
		
		object _oDirty;
		#endregion
		#region init, view state
		//init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			
			// Null here means no change was recorded, and ThemeDirty then reads false.
			_oDirty = Session[DirtyKey];

			Session.Remove(DirtyKey);
		}

        //load view state
        protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable state = (Hashtable)savedState;
				base.LoadViewState(state["base"]);
				_oDirty = (bool)state[DirtyKey];
			}
		}

		//save view state
		protected override object SaveViewState()
		{
			Hashtable state = new Hashtable();
			state["base"] = base.SaveViewState();
			state[DirtyKey] = ThemeDirty;
			return state;
		}
		#endregion
		#region Theme
		protected bool ThemeDirty
		{
			get
			{
				if(_oDirty == null)
					return false;
				return (bool)_oDirty;
			}
            set { _oDirty = value; }
        }
		#endregion
		#region Utilities

		//Keep theme
		protected void KeepThemeAndReloadPage(string selectedTheme)
		{
			Session[DirtyKey] = ThemeDirty;
			// The selected theme name goes through HttpUtility.UrlEncode before it is put into the
			// query string of theme.aspx.
			Response.Redirect("theme.aspx?theme=" + HttpUtility.UrlEncode(selectedTheme));
		}

		#endregion
	}
}
