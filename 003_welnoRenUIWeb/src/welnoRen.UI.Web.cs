namespace welnoRen.UI.Web
{
	/// <summary>
	/// welnoRen authentication HttpModule used to set the authentication context for an application.
	/// </summary>
    public class welnoRenAuthenticationModule : System.Web.IHttpModule
    {
		/// <summary>
		/// Name of the cookie added for the welnoRen client and when form authentication is
		/// disabled.
		/// </summary>
		private const string AuthCookieName = ".EMILLAUTH";
		/// <summary>
		/// Initializes the module and subscribes to the BeginRequest event of the HttpApplication instance.
		/// </summary>
		/// <param name="context">An object that provides access to the methods, properties, and events common to all objects in an ASP.NET application.</param>
		public void Init(System.Web.HttpApplication context)
		{
			// BeginRequest decides on authentication, and EndRequest clears a pending thread
			// abort.
			context.BeginRequest += context_BeginRequest;
			context.EndRequest += context_EndRequest;
		}

		/// <summary>
		/// Under Mono, the ThreadAbortException of a Response.Redirect that page code catches stays
		/// pending on the thread and breaks a later request there: it is cleared when the request ends.
		/// </summary>
		private static void context_EndRequest(object sender, System.EventArgs e)
		{
			if ((System.Threading.Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
				System.Threading.Thread.ResetAbort();
		}

		/// <summary>
		/// Releases all resources used by the welnoRenAuthenticationModule instance.
		/// </summary>
		public void Dispose() { }

		/// <summary>
		/// Authenticate the user requesting.
		/// </summary>
		/// <param name="sender">Event is raised by.</param>
		/// <param name="e">Data of the event.</param>
		private static void context_BeginRequest(object sender, System.EventArgs e)
		{
			System.Web.HttpApplication application = (System.Web.HttpApplication)sender;
			System.Web.HttpRequest request = application.Request;
			System.Web.HttpResponse response = application.Response;
			System.Web.HttpCookie cookie = request.Cookies[AuthCookieName];

			// Application-relative form of the path, for example '~/api.aspx', used to compare
			// against fixed pages.
			string relative = System.Web.VirtualPathUtility.ToAppRelative(request.Url.LocalPath);

			// if welnoRen client or Form Authentication are disabled create a cookie
			if (request.Browser.Browser == "welnoRen" || Model.Server.IsFormAuthenticationDisabled())
			{
				if (cookie == null)
				{
					// The cookie is added to the response with no value and only when the request
					// lacks it.
					application.Response.Cookies.Add(new System.Web.HttpCookie(AuthCookieName));
				}
			}
			else // browser client
			{
				// request to api.aspx does not need a authentication
				if (relative == "~/api.aspx")
				{
					// Turns off URL authorization for this one request.
					application.Context.SkipAuthorization = true;
				}
				else //validate user
				{
					if (cookie == null)
					{
						FormAuthenticate(application.Context);
					}
				}
			}
		}

		/// <summary>
		/// Performs a user authentication in a Form Authenticate application.
		/// </summary>
		/// <param name="context">An object that provides access to the methods, properties, and events common to all objects in an ASP.NET context.</param>
		private static void FormAuthenticate(System.Web.HttpContext context)
		{
			// Set first so that URL authorization lets the request through while this method
			// decides. It is turned back off only when credential validation fails.
			context.SkipAuthorization = true;

			string currentPath = context.Request.Url.LocalPath;
			string relative = System.Web.VirtualPathUtility.ToAppRelative(currentPath);
			// The search starts at index 2 to skip '~/'. For example, '~/Images/a.png' gives
			// '~/images', while '~/login.aspx' has no further '/' and gives '~'.
			int i = relative.IndexOf("/", 2);
			string folder = i == -1 ? "~" : relative.Substring(0, i).ToLower();

			switch (folder)
			{
				case "~/app_browsers":
				case "~/app_themes":
				case "~/help":
				case "~/images":
				case "~/scripts":
				case "~/stylesheets":
					return;
			}

			// These paths need no ticket: the login page itself, so its own request is not sent
			// back to it, the default error page, and the listed resource types.
			if (string.Compare(currentPath, System.Web.Security.FormsAuthentication.LoginUrl, true) == 0
				|| currentPath.EndsWith("/defaulterror.aspx", System.StringComparison.InvariantCultureIgnoreCase) // default error page
				|| currentPath.EndsWith(".axd", System.StringComparison.InvariantCultureIgnoreCase)
				|| currentPath.EndsWith(".png", System.StringComparison.InvariantCultureIgnoreCase)
				|| currentPath.EndsWith("/statisticsexportedpage.aspx", System.StringComparison.InvariantCultureIgnoreCase)
                || currentPath.EndsWith("chart.ashx", System.StringComparison.InvariantCultureIgnoreCase))
            {
				return;
			}

			// check to see if the user is already authenticated
			System.Security.Principal.IPrincipal currentUser = context.User;
			// A WindowsPrincipal already on the context is accepted without checking a ticket.
			if ((currentUser == null) || !(currentUser is System.Security.Principal.WindowsPrincipal))
			{
				string cookieName = System.Web.Security.FormsAuthentication.FormsCookieName;
				// get their authentication ticket
				System.Web.HttpCookie authCookie = context.Request.Cookies[cookieName];
				string authTicketString;
				if (authCookie == null)
				{
					// Without a cookie, the ticket may arrive as a query value under the forms
					// cookie name.
					authTicketString = context.Request.QueryString[cookieName];
					if (authTicketString == null)
					{
						// The page asked for, which the sign-in page goes on to: Mono's RedirectToLoginPage does not add it.
						System.Web.Security.FormsAuthentication.RedirectToLoginPage("ReturnUrl=" + System.Web.HttpUtility.UrlEncode(context.Request.RawUrl));
						return;
					}
				}
				else
				{
					authTicketString = authCookie.Value;
				}
				try
				{
					// decrypt it and get user data from the cookie
					System.Web.Security.FormsAuthenticationTicket authTicket = System.Web.Security.FormsAuthentication.Decrypt(authTicketString);
					// An undecryptable ticket that yields null clears the forms cookie and goes to
					// the login page.
					if (authTicket == null)
					{
						System.Web.Security.FormsAuthentication.SignOut();
						System.Web.Security.FormsAuthentication.RedirectToLoginPage("ReturnUrl=" + System.Web.HttpUtility.UrlEncode(context.Request.RawUrl));
						return;
					}

					string userData = authTicket.UserData;
					// User data is 'domain,password', split at the first comma. For example,
					// 'CORP,pw,x' gives domain 'CORP' and password 'pw,x', while ',pw' gives an
					// empty domain. With no comma, Substring throws ArgumentOutOfRangeException,
					// which none of the catches below handles.
					int separator = userData.IndexOf(',');

					string userName = authTicket.Name;
					string domain = userData.Substring(0, separator);
					string password = userData.Substring(separator + 1);

					// clear the existing user
					if (!ValidateUser(context, domain, userName, password))
					{
                        // SignOut can throw NullReferenceException here, which is ignored so the
                        // redirect still happens.
                        try
                        {
                            System.Web.Security.FormsAuthentication.SignOut();
                        }
                        catch (System.NullReferenceException)
                        {
                            // the user may already have logged out
                        }
                        // Reverses the SkipAuthorization set at the start, so URL authorization
                        // applies to this request again.
                        context.SkipAuthorization = false;
                        System.Web.Security.FormsAuthentication.RedirectToLoginPage("ReturnUrl=" + System.Web.HttpUtility.UrlEncode(context.Request.RawUrl));
					}
				}
				catch (System.Security.Cryptography.CryptographicException)
				{
					// the key in the web.config has changed so clear the cookie and redirect to login page
					System.Web.Security.FormsAuthentication.SignOut();
					System.Web.Security.FormsAuthentication.RedirectToLoginPage("ReturnUrl=" + System.Web.HttpUtility.UrlEncode(context.Request.RawUrl));
				}
				catch (System.Web.HttpException)
				{
					// an exception has occured when trying to decrypt the authentication ticket cookie
					// e.g. ticket has expired so clear the cookie and redirect to login page
					System.Web.Security.FormsAuthentication.SignOut();
					System.Web.Security.FormsAuthentication.RedirectToLoginPage("ReturnUrl=" + System.Web.HttpUtility.UrlEncode(context.Request.RawUrl));
				}
			}
		}

		private static bool ValidateUser(System.Web.HttpContext context, string domain, string userName, string password)
		{
			// An empty user name fails without attempting a logon.
			if (string.IsNullOrEmpty(userName))
			{
				return false;
			}

			// Without a domain, the two-argument constructor is used.
			ActivePlus.Security.WindowsImpersonation winImpersonation = string.IsNullOrEmpty(domain) ? new ActivePlus.Security.WindowsImpersonation(userName, password) : new ActivePlus.Security.WindowsImpersonation(userName, password, domain);

			try
			{
				// Only a Win32Exception counts as failure, and other exceptions propagate. On
				// success the request runs as a WindowsPrincipal for the impersonated identity.
				winImpersonation.Impersonate();
				context.User = new System.Security.Principal.WindowsPrincipal(winImpersonation.Identity);
			}
			catch (System.ComponentModel.Win32Exception)
			{
				return false;
			}
			
			return true;
		}
    }

    /// <summary>
    /// Convenient class to store methods for welnoRen platform.
    /// </summary>
    public sealed class welnoRenUIProcessor
    {
        private const string CurrenteMillUIProcessor = "welnoRenUIProcessor";
        private readonly bool _isWebClient;

        /// <summary>
        /// Evaluated once per request. The request counts as a web client unless the handler is a
        /// Page whose request has a user agent and the browser name 'welnoRen', so a non-page
        /// handler always counts as a web client.
        /// </summary>
        private welnoRenUIProcessor()
        {
            System.Web.UI.Page page = System.Web.HttpContext.Current.Handler as System.Web.UI.Page;

            this._isWebClient = page == null ||
                  page.Request.UserAgent == null ||
                  page.Request.Browser.Browser != "welnoRen";
        }

        /// <summary>
        /// Gets the current welnoRenUIProcessor instance associated to the current HttpContext.
        /// </summary>
        /// <value>The welnoRenUIProcessor current instance.</value>
        public static welnoRenUIProcessor Current
        {
            get
            {
                // One instance per request, kept in HttpContext.Items. Items.Add is reached only
                // when the key is absent, so it cannot hit a duplicate key.
                object instance = System.Web.HttpContext.Current.Items[CurrenteMillUIProcessor];
                if (instance == null)
                {
                    instance = new welnoRenUIProcessor();
                    System.Web.HttpContext.Current.Items.Add(CurrenteMillUIProcessor, instance);
                }

                return (welnoRenUIProcessor)instance;
            }
        }

        /// <summary>
        /// Gets a value indicated if request is being processed for a browser client. 
        /// </summary>
        /// <value>true if request is being processed for a browser client; otherwise, false.</value>
        public bool IsWebClient
        {
            get
            {
                return this._isWebClient;
            }
        }
    }
}
