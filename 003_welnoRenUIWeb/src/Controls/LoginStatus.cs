/*
 * Customises the standard login status control from the current thread principal. For an
 * authenticated user it shows a logout text built from the account name, with any domain prefix
 * before the last backslash removed. It is only visible for an authenticated Windows identity.
 * Logging out signs out of forms authentication and redirects to the login URL with a return URL
 * to default.aspx.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using ActivePlus.Text;
using System.Web.UI;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	public class LoginStatus: System.Web.UI.WebControls.LoginStatus
	{
		#region Constructors
		public LoginStatus()
		{
			this.Init += new EventHandler(LoginStatus_Init);
			this.LoggingOut += new System.Web.UI.WebControls.LoginCancelEventHandler(LoginStatus_LoggingOut);
		}
		#endregion

		#region Event Handlers
		private static void LoginStatus_LoggingOut(object sender, System.Web.UI.WebControls.LoginCancelEventArgs e)
		{
			FormsAuthentication.SignOut();
			HttpContext.Current.Response.Redirect(string.Format("{0}?ReturnUrl={1}", FormsAuthentication.LoginUrl, HttpUtility.UrlEncode(Common.UrlResolve("default.aspx"))));
		}

		private void LoginStatus_Init(object sender, EventArgs e)
		{
			IIdentity oId = System.Threading.Thread.CurrentPrincipal.Identity;
			if(oId.IsAuthenticated == true)
			{
				string sName = oId.Name;
				// For "CORP\\smith" the part after the last backslash, "smith", is passed to
				// ModifyFirstLetterCase; a name without a backslash is used unchanged.
				int iBack = sName.LastIndexOf(@"\");
				if(iBack != -1)
				{
					sName = StringUtility.ModifyFirstLetterCase(sName.Substring(iBack + 1), false);
				}
				this.LogoutText = string.Format(Resource.GetString("LogoutFmt"), sName);
			}
			else
			{
				this.LoginText = Resource.GetString("Login");
			}
			LogoutPageUrl = "~/login.aspx";
			this.ToolTip = Resource.GetString((oId.IsAuthenticated == true) ? "LogoutTitle" : "LoginTitle");
			// The control stays hidden for anonymous users and for identities that are not a
			// WindowsIdentity.
			this.Visible = (oId.IsAuthenticated == true && oId is WindowsIdentity);
		}
		#endregion
	}
}
