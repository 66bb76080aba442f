namespace welnoRen.UI.Web
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Model;

	using welnoRen.Model.Contents;
	using welnoRen.Resources;
	using welnoRen.Model.Exceptions;
	using Image = welnoRen.UI.Web.Constants.Image;
	using Url = welnoRen.UI.Web.Constants.Url;
	using DomainClass = ActivePlus.Web.DomainClass;

	using ActivePlus.Web;
	using Content = welnoRen.Model.Contents.Content;


	/// <summary>
	/// Contiene varie funzioni di uso comune nell\'applicazione.
	/// Tutti i metodi statici pubblici presenti in questa classe
	/// sono utilizzabili direttamente all\'interno delle pagine.
	/// </summary>
	public static class Common
	{
		private const string JavaScriptEmbedFmt = "<script type=\"text/javascript\">\r\n<!--\r\n{0}\r\n//-->\r\n</script>";

		public static welnoRen.Model.License License
		{
			get { return GetCurrentServer().License; }
		}

		/// <summary>
		/// Gets the file name ofthe icon used to identify a mailing binding
		/// </summary>
		/// <param name="obj">the BindingType value of the binding</param>
		/// <returns>the file name of the icon identifying the binding type</returns>
		public static string GetBindingIcon(object obj)
		{
			string result = null;
			if (obj == null) return result;
			switch ((BindingType)obj)
			{
				case BindingType.Email:
					result = Image.MessageIcon;
					break;
				case BindingType.Sms:
					result = Image.SmsIcon;
					break;
				case BindingType.FirstName:
					result = Image.FirstNameIcon;
					break;
				case BindingType.LastName:
					result = Image.LastNameIcon;
					break;
			}
			return result;
		}

		/// <summary>
		/// Recupera l\'istanza del server corrente
		/// </summary>
		/// <returns>modello dati del server corrente</returns>
		public static Server GetCurrentServer()
		{
			return ServerContextManager.Get();
		}

		private const string CurrentAccountKey = "Common.GetCurrentAccount";

		public static welnoRen.Model.Account GetCurrentAccount()
		{
			// HttpContext.Items lives for one request only, so the account is looked up at most
			// once per request and never shared between users.
			IDictionary items = HttpContext.Current.Items;
			welnoRen.Model.Account result = items[CurrentAccountKey] as welnoRen.Model.Account;
			if (result == null)
			{
				string luid = HttpContext.Current.Request.QueryString["mlg"];
				// No "mlg" parameter means no account for this request; null is returned and
				// nothing is cached, so the query string is read again on the next call.
				if (luid == null)
					return null;

				result = Model.Common.GetAccount(GetCurrentServer(), luid);
				// The parameter is present but matches no account, which is treated as an error
				// rather than as an absent account.
				if (result == null)
					throw Model.Common.ResourceException("ErrAccountNotFound");

				// Add throws on a duplicate key; this is reached only when the cache lookup above
				// missed, so the key is not yet present in this request.
				items.Add(CurrentAccountKey, result);
			}
			return result;
		}

		private const string CurrentMailingKey = "Common.GetCurrentMailing";

		public static welnoRen.Model.Mailing GetUncachedCurrentMailing()
		{
			string luid = HttpContext.Current.Request.QueryString["mlg"];
			// Throws NullReferenceException when the request has no current account.
			return Model.Common.GetMailing(GetCurrentAccount().OwnerServer, luid);
		}

		/// <summary>
		/// Retrieves the mailing currently selected by the user
		/// </summary>
		public static welnoRen.Model.Mailing GetCurrentMailing()
		{
			welnoRen.Model.Mailing result = null;
			try
			{
				IDictionary items = HttpContext.Current.Items;
				result = items[CurrentMailingKey] as welnoRen.Model.Mailing;
				if (result == null)
					result = GetUncachedCurrentMailing();

				if (result == null || !result.IsValid)
					throw Model.Common.ResourceException("ErrMailingNotValid");

				// The indexer is used rather than Add, so storing again a mailing already cached
				// in this request does not throw a duplicate key error.
				items[CurrentMailingKey] = result;
			}
			catch (System.Threading.ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				// Any failure, including an invalid mailing, redirects to the default error page;
				// callers must be ready for a null result if execution goes on.
				RedirectDefaultError(ex);
			}
			return result;

		}

		/// <summary>
		/// Retrieves the mailing referenced in the query string.
		/// </summary>
		public static welnoRen.Model.Mailing GetCurrentMailing(string query)
		{
			if (query.StartsWith("?"))
				query = query.Substring(1);
			foreach (string pair in query.Split('&'))
			{
				string[] avp = pair.Split('=');
				if (avp.Length == 2 && avp[0].StartsWith("mlg"))
					return Model.Common.GetMailing(GetCurrentServer(), System.Web.HttpUtility.UrlDecode(avp[1]));
			}
			return null;
		}

		/// <summary>
		/// Remove a set of parameters from an URL
		/// </summary>
		/// <param name="url">the URL to ajust</param>
		/// <param name="remove">the name of the query parameters to remove</param>
		/// <returns>the url with the parameters removed</returns>
		public static string UrlRemoveParameters(string url, params string[] remove)
		{
			int index = url.IndexOf('?');
			if (index == -1)
				return url;
			StringBuilder sb = new StringBuilder(url, 0, index, url.Length);
			bool first = true;
			foreach (string nameValue in url.Substring(index + 1).Split('&'))
			{
				bool valid = true;
				foreach (string name in remove)
				{
					string key = name + '=';
					// Case-insensitive prefix match on "name=", so "mlg" removes "MLG=x" but not
					// "mlgx=1" nor a bare "mlg" without '='.
					if (string.Compare(key, 0, nameValue, 0, key.Length, true) == 0)
					{
						valid = false;
						break;
					}
				}
				if (valid)
				{
					if (first)
					{
						sb.Append('?');
						first = false;
					}
					else
						sb.Append('&');
					sb.Append(nameValue);
				}
			}
			// The path before '?' is kept. With "a.aspx?x=1&y=2" and remove "x" the result is
			// "a.aspx?y=2", and it is the bare path when every parameter is removed.
			return sb.ToString();
		}

		public static string UrlResolve(string relativeUrl)
		{
			if (relativeUrl == null)
				return null;
			HttpContext cnt = HttpContext.Current;
			if (cnt == null)
				return null;

			System.Web.UI.Page page = cnt.Handler as System.Web.UI.Page;
			if (page != null)
				return page.ResolveUrl(relativeUrl);

			return null;
		}

		/// <summary>
		/// Reloads current page
		/// </summary>
		public static void ReloadPage()
		{
			HttpContext cnt = HttpContext.Current;
			// Redirect to the same raw URL forces a fresh GET, dropping any postback state.
			cnt.Response.Redirect(cnt.Request.RawUrl);
		}

		///<summary>
		///Funzione di Redirect verso una pagina specificata nel parametro solo nel caso di pagina di tipo eml
		///<param name="page">Pagina verso la quale redirezionare</param>
		///</summary>
		public static void RedirectToPage(string page)
		{
			string url = ProjectItemManager.Current.Selected.BuildUrl(page, true);
			HttpContext.Current.Response.Redirect(url);
		}

		/// <summary>
		/// Redirects the current user to the generic error page specifying the
		/// error message.
		/// </summary>
		/// <param name="ex">the exception that occurred</param>
		public static void RedirectError(System.Exception ex)
		{
			RedirectError(ex, true, true);
		}

		public static void RedirectError(System.Exception ex, bool keepTabs)
		{
			RedirectError(ex, keepTabs, true);
		}

		public static void RedirectError(Exception ex, bool keepTabs, bool encodeText)
		{
			ex = ExceptionFactory.GetException(ex);
			HttpRequest request = HttpContext.Current.Request;
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(16);
			if (keepTabs)
			{
				if (request["tab"] != null)
				{
					list.Add("tab");
					list.Add(request["tab"]);
				}
			}

			HttpResponse response = HttpContext.Current.Response;
			try
			{
				list.Add(MsgQueryParam);
				list.Add(ex.Message.Trim());
				if (! encodeText)
				{
					list.Add("mode");
					list.Add("passthrough");
				}
				string[] pairs = new string[list.Count];
				list.CopyTo(pairs);
				string url = ProjectItemManager.Current.Selected.BuildUrl("error.aspx", pairs);
				// Only a mailing already cached in this request is released, so pages without a
				// valid mailing still go on to the error page below.
				welnoRen.Model.Mailing mailing = HttpContext.Current.Items[CurrentMailingKey] as welnoRen.Model.Mailing;
				if (mailing != null)
					mailing.Dispose();
				response.Redirect(url);
			}
			catch(System.Threading.ThreadAbortException)
			{
				// Passed on: under Mono an abort caught in a handler that runs inside a caller's catch
				// is not raised again, and the caller's page would go on (and redirect elsewhere).
				throw;
			}
			catch(Exception)
			{
				// Fallback when building the tab-aware URL or releasing the mailing fails; tab and
				// passthrough mode are dropped and the message goes out as it stands.
				response.Redirect(ProjectItemManager.BuildUrl("error", "error.aspx", MsgQueryParam, ex.Message));
			}
		}

		/// <summary>
		/// Redirects the current user to the generic iframe error page specifying the
		/// error message. It is used in case of error inside an iframe.
		/// </summary>
		/// <param name="ex">the exception that occurred</param>
		public static void RedirectIFrameError(Exception ex)
		{
			ex = ExceptionFactory.GetException(ex);
			HttpResponse response = HttpContext.Current.Response;
			try
			{
				response.Redirect("iframeerror.aspx?msg=" + ActivePlus.Web.HttpUtility.UrlEncode(ex.Message));
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
		}

		/// <summary>
		/// Redirects the current user to the generic error page specifying the
		/// error message if the error occurs outside the login page.
		/// Used when applying page settings,
		/// </summary>
		/// <param name="ex">the exception that occurred</param>
		public static void RedirectDefaultError(Exception ex)
		{
			ex = ExceptionFactory.GetException(ex);
			HttpResponse response = HttpContext.Current.Response;
			try
			{
				response.Redirect(string.Format("{0}?{1}={2}", Url.DefaultErrorUrl, MsgQueryParam, ActivePlus.Web.HttpUtility.UrlEncode(ex.Message)));
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
		}

		public static void RedirectGenericError(Exception ex)
		{
			ex = ExceptionFactory.GetException(ex);
			HttpResponse response = HttpContext.Current.Response;
			try
			{
				response.Redirect("error.html?msg=" + ActivePlus.Web.HttpUtility.UrlEncode(ex.Message));
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
		}

		/// <summary>
		/// Build the string to set in a client event script necessary to ask for
		/// confirm using a javascript
		/// </summary>
		/// <param name="message">the message to be displayed
		/// in the confirm window</param>
		/// <returns>the string to set in the client event script</returns>
		public static string SetJavascriptConfirm(string message)
		{
			return SetJavascriptConfirm(message, true);
		}

		/// <summary>
		/// Build the string to set in a client event script necessary to ask for
		/// confirm using a javascript
		/// </summary>
		/// <param name="message">the message to be displayed
		/// in the confirm window</param>
		/// <param name="javaScriptReturnPrefixed"><b>True</b> if "<b>return</b>" clause
		/// has to be prefixed to command.</param>
		/// <returns>the string to set in the client event script</returns>
		public static string SetJavascriptConfirm(string message, bool javaScriptReturnPrefixed)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(javaScriptReturnPrefixed?"return confirm(\"":"confirm(\"");
			// Double quotes in the message are escaped so they cannot end the JavaScript string
			// literal early.
			sb.Append(ActivePlus.Text.StringUtility.Escape(message, "\""));
			sb.Append(javaScriptReturnPrefixed?"\");":"\")");
			return sb.ToString();
		}

		/// <summary>
		/// Allows to change the validation error checking script of a control
		/// </summary>
		/// <param name="oValidatedControl">WebControl which contains text ot validate</param>
		/// <param name="oDisplayErrorControl">WebControl where display error message</param>
		/// <param name="sMessage">message to be displayed if validation fails</param>
		/// <param name="sPattern">dynamic regular expression to control text to validate</param>
		/// <param name="bRequired">
		/// <para><b>True</b> if user must enter required value</para> 
		/// <para><b>False</b> otherwise</para>
		/// </param>
		public static void SetValidation(WebControl oValidatedControl, WebControl oDisplayErrorControl, string sMessage, string sPattern, bool bRequired)
		{
			// Message and pattern are placed into the script as they stand; a double quote in the
			// message or a '/' in the pattern changes the generated script. The flag is emitted as
			// "True" or "False" inside quotes.
			string js = "validateControl(this, document.getElementById(\"" + oDisplayErrorControl.ClientID + "\"), \"" + sMessage + "\", /" + sPattern + "/, \"" + bRequired.ToString() + "\");";
			if (oValidatedControl.Attributes["onblur"] == null)
				oValidatedControl.Attributes.Add("onblur", "javascript:" + js);
			else
				oValidatedControl.Attributes["onblur"] += js;
		}

		/// <summary>
		/// Allows to set validation script statement as javascript onclick attribute
		/// </summary>
		/// <param name="oValidatedControl">WebControl which contains text ot validate</param>
		/// <param name="sMessage">the message to be displayed if validation fails</param>
		/// <param name="sPattern">dynamic regular expression to control text to validate</param>
		/// <param name="bRequired">
		/// <para><b>True</b> if user must enter required value</para> 
		/// <para><b>False</b> otherwise</para>
		/// </param>
		/// <returns>the validation script</returns>
		public static string SetJavascriptAlert(WebControl oValidatedControl, string sMessage, string sPattern, bool bRequired)
		{
			// Unlike SetValidation, the flag here is a lowercase JavaScript boolean literal, not a
			// quoted string.
			return "if(!throwAlert(document.getElementById('" + oValidatedControl.ClientID + "'), \"" + sMessage + "\", /" + sPattern + "/, " + bRequired.ToString().ToLower() + ")) return false;";
		}

		///<summary>
		///<para>Funzione che avvolge il codice javascript passato come parametro in uno statement script che può essere inserito nella pagina</para>
		///<param name="value">Stringa che contiene il codice javascript da inserire nella pagina</param>
		///<returns>Il blocco script contenente il codice javascript</returns>
		///</summary>
		public static string JavascriptEmbed(string value)
		{
			return string.Format(JavaScriptEmbedFmt, value);
		}

		/// <summary>
		/// Allows to change the validation error checking script relative to a numeric
		/// range of a control
		/// </summary>
		/// <param name="oValidatedControl">WebControl which contains text ot validate</param>
		/// <param name="oDisplayErrorControl">WebControl where display error message</param>
		/// <param name="sMessage">message to be displayed if validation fails</param>
		/// <param name="lFirstInterval">interval lower limit</param>
		/// <param name="lLastInterval">interval upper limit</param>
		public static void SetValidationBetween(WebControl oValidatedControl, WebControl oDisplayErrorControl, string sMessage, long lFirstInterval, long lLastInterval)
		{
			string js = "validateControlBetween(this, document.getElementById(\"" + oDisplayErrorControl.ClientID + "\"), \"" + sMessage + "\"," + lFirstInterval.ToString() + ", " + lLastInterval.ToString() + ");";
			if (oValidatedControl.Attributes["onblur"] == null)
				oValidatedControl.Attributes.Add("onblur", "javascript:" + js);
			else
				oValidatedControl.Attributes["onblur"] += js;
		}

		public static string GetStartRenderIcon(object status)
		{
			RenderStatus status2 = (RenderStatus)status;
			// Start is disabled while rendering is running or waiting, and also when the status is
			// unknown.
			return status2 == RenderStatus.Unknown || status2 == RenderStatus.Working || status2 == RenderStatus.Waiting ? Image.RenderStartDisabledIcon : Image.RenderStartIcon;
		}

		public static string GetStopRenderIcon(object status)
		{
			RenderStatus status2 = (RenderStatus) status;
			// Stop is enabled for Unknown, Running and Paused; for Unknown, both start and stop
			// are treated as in progress.
			return status2 == RenderStatus.Unknown || status2 == RenderStatus.Working || status2 == RenderStatus.Paused ? Image.RenderStopIcon : Image.RenderStopDisabledIcon;
		}

		public static string GetPauseContinueRenderIcon(object status)
		{
			RenderStatus status2 = (RenderStatus) status;
			return status2 == RenderStatus.Unknown || status2 == RenderStatus.Working ? Image.RenderPauseIcon : Image.RenderPauseDisabledIcon;
		}

		public static string GetStartRenderCaption(object status)
		{
			return (RenderStatus) status != RenderStatus.Paused ? Resource.GetString("StartRenderCaption") : Resource.GetString("ResumeRenderCaption");
		}

		public static string GetStartRenderText(object status)
		{
			return (RenderStatus) status != RenderStatus.Paused ? Resource.GetString("StartRender") : Resource.GetString("ResumeRender");
		}

		public static string GetStartMailerIcon(object status)
		{
			MailerStatus status2 = (MailerStatus)status;
			// Any status other than Closed, Opened or Error yields an empty string, meaning no
			// icon.
			return status2 == MailerStatus.Stopped ? Image.MailerStartIcon : status2 == MailerStatus.Started || status2 == MailerStatus.Error ? Image.MailerStartDisabledIcon : String.Empty;
		}

		public static string GetStopMailerIcon(object status)
		{
			MailerStatus status2 = (MailerStatus)status;
			return status2 == MailerStatus.Started ? Image.MailerStopIcon : status2 == MailerStatus.Stopped || status2 == MailerStatus.Error ? Image.MailerStopDisabledIcon : String.Empty;
		}

		/// <summary>
		/// Imposta la gestione del tasto invio andare in postback su un ctrlToPostBack
		/// </summary>
		/// <param name="txt">TextBox nel quale scrivere</param>
		/// <param name="ctrlToPostBack">WepControl sul quale andare in postback premendo invio nel txt</param>
		public static void JavascriptEnterPressed(TextBox txt, WebControl ctrlToPostBack)
		{
			string js = txt.Page.ClientScript.GetPostBackEventReference(ctrlToPostBack, "");
			// Older IE exposes the key only through window.event.keyCode, other browsers through
			// event.which; 13 is Enter. Returning false after the postback keeps the default form
			// submit from also running.
			if (CurrentBrowserIsIE())
				txt.Attributes.Add("OnKeyPress", "javascript:if(window.event.keyCode != 13) return true; else {" + js + "; return false;}");
			else
				txt.Attributes.Add("OnKeyPress", "javascript:if(event.which != 13) return true; else {" + js + "; return false;}");
		}

		public static int PageCount(int elementsNumber, int pageSize)
		{
			//aggiornamento numero pagine
			int pageCount = (elementsNumber + pageSize-1)/pageSize;
			if (pageCount == 0)
				pageCount = 1;
			return pageCount;
		}

		/// <summary>
		/// Restituisce true se il browser corrente è il Microsoft Internet Explorer
		/// </summary>
		public static bool CurrentBrowserIsIE()
		{
			return HttpContext.Current.Request.Browser.Browser == "IE";
		}

		public static string GetValidFileName(string fileName)
		{
			if (fileName == null)
				return fileName;

			// The commas inside the class are themselves matched, so ',' is also replaced with '_'
			// along with the characters not allowed in file names.
			Regex regexChars = new Regex(@"[\\,/,:,*,?,"",<,>,|,\r,\n]");
			string result = regexChars.Replace(fileName, "_");
			// Long names are cut to 219 characters, keeping the extension: a 230-character name
			// ending ".txt" keeps its first 215 characters plus ".txt". An extension longer than
			// 219 characters makes the length negative and Substring throws.
			if (result.Length > 219)
			{
				int last = result.LastIndexOf(".");
				if (last != -1)
				{
					int size = result.Length - last;
					result = result.Substring(0, 219 - size) + result.Substring(last, size);
				}
				else
					result = result.Substring(0, 219);
			}
			return result;
		}
		
		public static string GetObjectString(object o)
		{
			if (o == null)
				return String.Empty;
			else
				return o.ToString();
		}

		public static string GetListImageUrl(object list)
		{
			Model.List castList = list as Model.List;
			string url = null;
			if (castList != null)
			{
				if (castList.Filtering.Enabled && castList.Filtering.Filters.Count > 0)
				{
					// Only receivers lists that run a script show the plain icon despite active
					// filters; black lists always show the filtered icon. The cast throws for any
					// other list type that is not a BlackList.
					if (castList is BlackList || !((Model.ReceiversList)castList).UseScript)
						url = castList.Enabled ? Image.ListFilteredIcon : Image.ListFilteredDisabledIcon;
					else
						url = castList.Enabled ? Image.ListIcon : Image.ListDisabledIcon;
				}
				else
					url = castList.Enabled ? Image.ListIcon : Image.ListDisabledIcon;
			}
			return url;
		}

		public static string GetStringFromIntArray(int[] arr, char separator)
		{
			if (arr == null || arr.Length == 0)
				return String.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (int val in arr)
			{
				if (sb.Length > 0)
					sb.Append(separator);
				sb.Append(val.ToString());
			}
			return sb.ToString();
		}

		public static string GetHelpRoot()
		{
			return Common.UrlResolve("~/help/");
		}

		public static string GetHelpUrl(string helpID)
		{
			return String.Format("{0}{1}?id={2}", GetHelpRoot(), "default.aspx", ActivePlus.Web.HttpUtility.UrlEncode(helpID));
		}

		public static string GetFullConnectionString(string connectionString)
		{
			return Model.Common.GetFullConnectionString(connectionString, GetCurrentMailing());
		}

		public static bool IsEmailAddress(string email)
		{
			return IsEmailAddress(email, true);
		}

		public static bool IsEmailAddress(string email, bool allowDisplayName)
		{
			ActivePlus.Web.EmailAddress[] addrs = ActivePlus.Web.EmailAddressUtility.SplitEmailAddresses(email, ",;", allowDisplayName);
			if (addrs == null || addrs.Length == 0)
				return true;

			foreach (ActivePlus.Web.EmailAddress addr in addrs)
			{
				if (! IsEmailAddress(addr))
					return false;
			}
			return true;
		}

		public static bool IsEmailAddress(ActivePlus.Web.EmailAddress email)
		{
			int prefixLen = "mailto:".Length;
			string value = email.ToString().Trim();
			// An optional "mailto:" prefix, in any case, is removed before validation.
			if (value.Length > prefixLen && string.Compare(value.Substring(0, prefixLen), "mailto:", true) == 0)
				value = value.Substring(prefixLen);

			ActivePlus.Web.EmailAddress addr = new ActivePlus.Web.EmailAddress(value, email.AllowDisplayName);
			if (! addr.IsValid)
				return false;

			if (addr.DomainClass == default(DomainClass))
			{
				int last = addr.Domain.LastIndexOf(".");
				// When the domain class is the default one, a final label of one character, or a
				// domain without a dot, is rejected: for "a.b" the length 3 minus index 1 gives 2.
				if (addr.Domain.Length - last <= 2)		// dominio troppo corto
					return false;
			}
			return addr.IsValid;
		}

		public static string GetPreviewUrl(Content c)
		{
			int currentPage = 1;
			try
			{
				if (ProjectPreview.IsCacheSet())
					currentPage = ProjectPreview.GetCache().Position;
			}
			catch
			{
			}
			return ProjectItemManager.BuildUrl("part", "part.aspx", 
				"partname", c.Name,
				"tab", "content",
				"p", currentPage.ToString());
		}

		public static bool TryParse(string v, Type type)
		{
			try
			{
				if (type == typeof(int))
					int.Parse(v);
				else
					throw new NotImplementedException("Type not implemented in try parse");
				return true;
			}
			catch (ArgumentNullException)
			{
				return false;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}

		public static void SetUserCookie(string name, string value)
		{
			if (HttpContext.Current == null)
				return;

			HttpRequest request = HttpContext.Current.Request;
			HttpResponse response = HttpContext.Current.Response;
			HttpCookie cookie = request.Cookies["UserPreferences"];
			// When one came in with the request it is reused and sent back with its values; since
			// the browser does not return an expiry, the 50-year expiry is set again every time.
			if (cookie == null || cookie.Values == null || cookie.Values.Count == 0)
			{
				cookie = new HttpCookie("UserPreferences");
			}
			cookie.Expires = DateTime.Now.AddYears(50);
			// Set replaces an existing value of the same name rather than adding a second one.
			cookie.Values.Set(name, value);
			response.Cookies.Set(cookie);
		}

		public static string GetUserCookieValue(string name)
		{
			if (HttpContext.Current == null)
				return null;

			HttpCookie cookie = HttpContext.Current.Request.Cookies["UserPreferences"];
			if (cookie == null)
				return null;

			return cookie.Values[name];
		}

		public static bool IsIis5
		{
			get
			{
				Version ver = Environment.OSVersion.Version;
				// OS version 5.0 and 5.1 ship IIS 5.x; 5.2 and later are excluded.
				return ver.Major == 5 && ver.Minor < 2;
			}
		}

		public static bool IsContextValid
		{
			get
			{
				try
				{
					// The value is not used; reading it only checks that the identity can be read
					// without an UnauthorizedAccessException.
					string identity = HttpContext.Current.User.Identity.AuthenticationType;
					return true;
				}
				catch (UnauthorizedAccessException)
				{
					return false;
				}

			}
		}

		public static string ConvertRelativeUrlToAbsoluteUrl(string relativeUrl)
		{
			HttpContext cnt = HttpContext.Current;
			// IIS 5 quando preleva una pagina dalla cache in un contesto nullo
			// lancia una NullReferenceException
			if (cnt == null)
				return null;
			
			HttpRequest request = cnt.Request;
			if (request == null)
				return null;

			Page page = cnt.Handler as Page;
			if (page != null)
				return string.Format("http{2}://{0}{3}{1}", request.Url.Host, page.ResolveUrl(relativeUrl), request.IsSecureConnection ? "s" : "",  request.Url.IsDefaultPort ? "" : ":" + request.Url.Port.ToString());

			return null;
		}

		public static bool GetComputerDomain(out string computerDomain)
		{
			computerDomain = "";
			try
			{

				System.DirectoryServices.ActiveDirectory.Domain d = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain();
				computerDomain = d.Name;
				return true;

			}
			catch (System.Security.Authentication.AuthenticationException)
			{
				// Account/dominio rifiutato
				// consentiamo l\'accesso comunque
				// visto che comunque serve solo x suggerire i domini.
				return true;
			}
			catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException)
			{
				//server non appartenente a nessun dominio
				return false;
			}
			catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryServerDownException)
			{
				// server di dominio non raggiungibile.
				return false;
			}
			catch (NotImplementedException)
			{
				// no Active Directory on this system (Mono): no domain to suggest.
				return false;
			}
		}

		///<summary>
		///Nome del parametro di query che contiene il messaggio di errore
		///</summary>
		public const string MsgQueryParam = "msg";        // error.aspx?msg=
		#region Constants

		///<summary>
		///Costante di traccia per la pagina di errore dei messaggi di help
		///</summary>
		public const string ErrorHelpID = "error.general";
		#endregion
	}
}
