using System;
using System.Globalization;

namespace welnoRen.UI.Web.Constants
{
	/// <summary>
	/// Associate the known Urls to the base application
	/// </summary>
	public static class Url
	{
		#region Instance Fields

		/// <summary>
		/// Base URL of the welnoRen application web
		/// </summary>
		public static readonly string DefaultUrl = 
			welnoRen.UI.Web.Common.UrlResolve("~/default.aspx");

		/// <summary>
		/// ULR of the deafult error page used by the framework
		/// </summary>
		public static readonly string DefaultErrorUrl = 
			welnoRen.UI.Web.Common.UrlResolve("~/defaulterror.aspx");

		#endregion

		#region Properties

		/// <summary>
		/// URL where the user can report support issues.
		/// </summary>
		public static Uri FeedBackUrl
		{
			get
			{
				string url;
				// Keyed on the two-letter UI language, so regional cultures such as fr-CA or de-AT
				// map to the same page as fr or de.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "fr":
						url = "164";
						break;
					case "de":
						url = "support-formular";
						break;
					default:
						url = "207";
						break;
				}

				// The chosen segment becomes the page name, e.g. "de" gives
				// .../support-formular.html; every other language falls back to page 207.
				return new Uri(
					string.Format("http://www.feedback.example/{0}.html",
						url)
				);
			}
		}

		#endregion
	}
}
