/*
 * Redirects a help request to a page listed in help.config. With an id, it looks up the page for
 * the requested language and then for the default language. If neither exists it redirects to the
 * error page, passing the id along. Without an id it redirects to the default page. The
 * configuration file is loaded on first use and cached for the rest of the request. Every lookup
 * follows the same pattern: try the language, fall back to the default language, then fail.
 */
using System;
using System.Threading;
using System.Xml;

namespace welnoRen.UI.Web.help {
	public class _default : System.Web.UI.Page {
		private const string HelpConfigFile = "help.config";
		private XmlDocument _oConfig;
		private string _sDefaultLanguage;

		/// <summary>
		/// Loads the help root's help.config on first access. XmlDocument.Load throws if the file
		/// is missing or malformed.
		/// </summary>
		private XmlDocument Config {
			get {
				if (_oConfig == null) {
					string sHelpConfigFile = Server.MapPath(Common.GetHelpRoot() + HelpConfigFile);
					XmlDocument oHelpConfig = new XmlDocument();
					oHelpConfig.Load(sHelpConfigFile);
					_oConfig = oHelpConfig;
				}
				return _oConfig;
			}
		}

		/// <summary>
		/// The query parameter takes precedence; otherwise the culture's two-letter code is used. A
		/// culture of fr-FR gives "fr".
		/// </summary>
		private string Language {
			get {
				string sLanguage = Request.QueryString["language"];
				if (sLanguage != null) {
					return sLanguage.ToLower();
				} else {
					return Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower();
				}
			}
		}

		/// <summary>
		/// Cached after the first read. If there is no help/defaultLanguage element, "en" is used.
		/// </summary>
		private string DefaultLanguage {
			get {
				if (_sDefaultLanguage == null) {
					XmlNode oDefaultLanguage = Config.SelectSingleNode("help/defaultLanguage");
					if (oDefaultLanguage != null) {
						_sDefaultLanguage = oDefaultLanguage.InnerText.ToLower();
					} else {
						_sDefaultLanguage = "en";
					}
				}
				return _sDefaultLanguage;
			}
		}

		/// <summary>
		/// The language serves as the child element name, so "de" selects help/errorPage/de. If
		/// neither language matches, an exception is thrown.
		/// </summary>
		private string ErrorPage {
			get {
				XmlNode oErrorPage = Config.SelectSingleNode("help/errorPage/" + Language);
				if (oErrorPage == null && Language != DefaultLanguage) {
					oErrorPage = Config.SelectSingleNode("help/errorPage/" + DefaultLanguage);
				}
				if (oErrorPage == null) {
					throw new ApplicationException("No error page defined in help.config");
				}
				return oErrorPage.InnerText;
			}
		}

		private string DefaultPage {
			get {
				XmlNode oDefaultPage = Config.SelectSingleNode("help/defaultPage/" + Language);
				if (oDefaultPage == null && Language != DefaultLanguage) {
					oDefaultPage = Config.SelectSingleNode("help/defaultPage/" + DefaultLanguage);
				}
				if (oDefaultPage == null) {
					throw new ApplicationException("No default page defined in help.config");
				}
				return oDefaultPage.InnerText;
			}
		}

		private string PagesBase {
			get {
				// Adds a trailing slash when one is missing, so a base of "docs" becomes "docs/".
				// Without the attribute, page paths are used as they are.
				XmlNode oBasePath = Config.SelectSingleNode("/help/pages/@base");
				if (oBasePath != null) {
					string sBasePath = oBasePath.Value;
					if (!sBasePath.EndsWith("/")) {
						sBasePath += "/";
					}
					return sBasePath;
				} else {
					return String.Empty;
				}
			}
		}

		protected void Page_Load(object sender, EventArgs e) {
			string pageId = Request.QueryString["id"];
			if (pageId != null) {
				// An id containing a double quote would end the quoted XPath literal, so such ids
				// skip the lookup and go to the error page.
				bool validId = pageId.IndexOf('"') < 0;
				// For id "intro" and language "fr", the lookup path is
				// /help/pages/page[@id="intro"]/fr.
				string query = string.Format("/help/pages/page[@id=\"{0}\"]/", pageId);
				XmlNode oHelpPage = validId ? Config.SelectSingleNode(query + Language) : null;
				if (validId && oHelpPage == null && Language != DefaultLanguage) {
					oHelpPage = Config.SelectSingleNode(query + DefaultLanguage);
				}
				if (oHelpPage != null) {
					Response.Redirect(PagesBase + oHelpPage.InnerText);
				} else {
					// The error page receives the original id in the query string.
					Response.Redirect(string.Format("{0}?id={1}", ErrorPage, pageId));
				}
			} else {
				Response.Redirect(DefaultPage);
			}
		}
	}
}
