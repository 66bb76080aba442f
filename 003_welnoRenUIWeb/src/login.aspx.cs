/*
 * Checks the login, password and domain boxes by impersonating that Windows account. On success it
 * encrypts a forms authentication ticket for the account into the forms cookie and redirects to
 * the requested page. Page_Load reads the remember-me and domain settings on each request, and on
 * the first request it can fill the boxes from the query string. When both login and password
 * arrive that way, PreRender registers a script that submits the form through the Save button once
 * the page loads. Failures go to the default error page.
 */
using System;
using System.Web;
using System.Web.Security;
using ActivePlus.Security;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Constants;
using Resource = welnoRen.Resources.Resource;
using HtmlEncoder = welnoRen.UI.Web.Controls.HtmlEncoder;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
    public class login : ProjectPageBase
    {
        #region Fields (7)

        //
        private bool _hideRememberMe;
        private bool _showComputerDomain;
        //
        protected TextBox txtLogin;
        protected HtmlEncoder HtmlEncoder1;
        protected TextBox txtPassword;
        protected HtmlEncoder HtmlEncoder2;
        //
        protected TextBox txtDomain;
        private bool _autoLogin;
        private string _domain;
        protected ImageCheckBox chkRemember;
        protected LoginBar sb;

        #endregion Fields

        #region Methods (7)


        // Protected Methods (6) 

        protected void Page_Init(object sender, EventArgs e)
        {
            sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            sb.CancelButton.Click += new EventHandler(CancelButton_Click);

            ServerContextManager.Dispose();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Read settings
            _hideRememberMe = welnoRen.Model.Server.HideRememberMe;
            // Settings are read on every request, postbacks included, because these fields are not
            // kept between requests; the computer domain seeds _domain and decides whether the
            // domain box is shown.
            _showComputerDomain = Common.GetComputerDomain(out _domain);

            if (!IsPostBack)
            {
                // Auto login/password (from query string)
                string login = Request.QueryString["login"];
                string pwd = Request.QueryString["password"];
                string domain = Request.QueryString["domain"];

                if (!string.IsNullOrEmpty(login))
                    txtLogin.Text = login;

                if (!string.IsNullOrEmpty(pwd))
                    txtPassword.Attributes.Add("value", pwd);

                // A domain from the query string replaces the computer domain.
                if (!string.IsNullOrEmpty(domain))
                    _domain = domain;

                if (!string.IsNullOrEmpty(login) &&
                    !string.IsNullOrEmpty(pwd))
                    _autoLogin = true;
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Register controls with save bar, for exapmle to support enter key
            sb.RegisterControl(txtLogin);
            sb.RegisterControl(txtPassword);
            sb.RegisterControl(txtDomain);
            // The remember-me box is registered only when it is shown.
            if (!HideRememberMe)
                sb.RegisterControl(chkRemember);

            if (!IsPostBack)
            {
                this.txtLogin.Focus();

                if (_autoLogin)
                {
                    // On window load the script posts back as the Save button, using its UniqueID,
                    // so SaveButton_Click runs without user input.
                    this.Page.ClientScript.RegisterClientScriptBlock(
                        this.GetType(),
                        "auto_login",
                        Javascript.EmbedInPage("window.onload = function() { __doPostBack('" + this.sb.SaveButton.UniqueID + "', ''); }"));
                }
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate login/password
                using (WindowsImpersonation wImp = new WindowsImpersonation(txtLogin.Text, txtPassword.Text, txtDomain.Text))
                {
                    // An exception while creating or using the impersonation goes to the catch
                    // below. The ticket is version 2, issued to the impersonated account name and
                    // valid for one month, and it is persistent only when remember-me is shown and
                    // checked.
                    wImp.Impersonate();
                    
                    // Create authentication ticket
                    FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(
                        2,
                        wImp.Name,
                        DateTime.Now,
                        DateTime.Now.AddMonths(1),
                        (!HideRememberMe && chkRemember.Checked),
                        string.Format("{0},{1}", wImp.Domain, wImp.Password));

                    string cookieStr = FormsAuthentication.Encrypt(ticket);                    
                    HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, cookieStr);
                    // A persistent ticket gets a cookie that expires with it; otherwise the cookie
                    // has no expiry and lasts for the browser session.
                    if (ticket.IsPersistent)
                        cookie.Expires = ticket.Expiration;
                    Response.Cookies.Add(cookie);

                    // Redirect
                    string strRedirect = FormsAuthentication.GetRedirectUrl(wImp.Name, !HideRememberMe && ticket.IsPersistent);

                    Response.Redirect(strRedirect);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This is thrown after Response.Redirect, simply ignore it.
            }
            catch (Exception ex)
            {
                Common.RedirectDefaultError(ex);
            }
        }

        /// <summary>
        /// Static because it uses no page state.
        /// </summary>
        private static void CancelButton_Click(object sender, EventArgs e)
        {
            // Reload login page            
            Common.ReloadPage();
        }



        // Protected Properties (5) 

        protected bool HideRememberMe
        {
            get
            {
                return _hideRememberMe;
            }
        }

        protected string Domain
        {
            get
            {
                return this._domain;
            }
        }

        protected bool HideDomain
        {
            get
            {
                return !_showComputerDomain;
            }
        }

        #endregion Methods
    }
}
