using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
namespace welnoRen.UI.Web
{
	/// <summary>
	/// Lists the themes installed as folders under ~/App_Themes. Names compare ignoring case.
	/// </summary>
	public sealed class ThemeManager
	{
		private readonly Dictionary<string, Theme> _themes = new Dictionary<string, Theme>(StringComparer.OrdinalIgnoreCase);

		public ThemeManager()
		{
			string sDir = HttpContext.Current.Server.MapPath("~/App_Themes");
			if (Directory.Exists(sDir))
			{
				foreach (string sFolder in Directory.GetDirectories(sDir))
				{
					string sName = Path.GetFileName(sFolder);
					_themes[sName] = new Theme(sName);
				}
			}
		}

		public Dictionary<string, Theme> Themes{get{return _themes;}}

		public bool Exists(string name)
		{
			return name != null && _themes.ContainsKey(name);
		}

		/// <summary>
		/// The default theme when it is installed, else the first installed theme, else null (no
		/// theme).
		/// </summary>
		public string GetFallbackThemeName()
		{
			if (Exists(welnoRen.Model.Constants.DefaultTheme))
				return welnoRen.Model.Constants.DefaultTheme;
			foreach (string sName in _themes.Keys)
				return sName;
			return null;
		}
	}
}
