/*
 * Wizard step that signs in to the opt-in web service and fetches the user's lists for the next
 * step. SetSessionVariables checks the login fields, calls GetLists with Basic credentials, and
 * stores login and password in the container only after that call returns. When a password is
 * already known, a fixed marker string is put in the password box instead of the real value.
 * Submitting that marker unchanged reuses the stored service password.
 */
using System;
using System.Data;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ActivePlus.Data;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Web.UI;
using welnoRen.Model.welnoRenOptInService;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using EmailTextBox = welnoRen.UI.Web.Controls.EmailTextBox;
using HtmlEncoder = welnoRen.UI.Web.Controls.HtmlEncoder;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web {
	public class eoslogin : DataSourceWizardBase {
		protected HtmlEncoder HtmlEncoder1;
		protected EmailTextBox _txtUserName;
		protected HtmlEncoder HtmlEncoder2;
		protected TextBox _txtPassword;
		protected PreviousButton _btPrevious;
		protected HtmlWhitespace HtmlWhiteSpace1;
		protected NextButton _btNext;
		protected HtmlWhitespace HtmlWhiteSpace2;
		protected CancelButton _btCancel;

		protected void Page_PreRender(object sender, EventArgs e) {
			// Focus goes to the password box when the user name is already filled, otherwise to
			// the user name.
			if(_txtUserName.Text.Length > 0)
				_txtPassword.Focus();
			else
				_txtUserName.Focus();

			if(!string.IsNullOrEmpty(CurrentContainer.Password)) {
				// When the container holds a password, the box is filled client-side with the
				// marker, never with the stored value.
				ClientScript.RegisterStartupScript(typeof(actioncallurl), "password", Javascript.EmbedInPage(
					string.Format("document.getElementById('{0}').value = '{1}';", _txtPassword.ClientID, "aaaaaaaaaaaaa")));
			}
		}

		protected void _btPrevious_Click(object sender, EventArgs e) {
			try {
				SetSessionVariables();

				CurrentContainer.PreviousPage = GetDataSourceWizardProvidersUrl();
				MovePrevious();
			}
			catch(ThreadAbortException) {
			}
			catch(Exception) {
				// A failed login check does not block going back to the providers page.
				MovePrevious();
			}
		}

		protected void _btNext_Click(object sender, EventArgs e) {
			try {
				SetSessionVariables();

				CurrentContainer.PreviousPage = GetDataSourceWizardEosLoginUrl();
				CurrentContainer.NextPage = GetDataSourceWizardEosListsUrl();
				MoveNext();
			}
			catch(ThreadAbortException) {
			}
			catch(Exception x) {
				RedirectError(x, false);
			}
		}

		protected string GetPassword() {
			if(string.IsNullOrEmpty(CurrentContainer.Password))
				return null;
			return "aaaaaaaaaaaaa";
		}

		public void SetSessionVariables() {
			// Unchanged marker text means the box was left untouched, so the previously stored
			// service password is used.
			string password = (_txtPassword.Text == "aaaaaaaaaaaaa") ?
				CurrentContainer.welnoRenOptInServicePassword : _txtPassword.Text;

			if(_txtUserName.Text.Length == 0)
				throw Model.Common.ResourceException("DataSourceWzdEmptyLogin");
			if(!_txtUserName.IsValid())
				throw Model.Common.ResourceException("MsgInvalidEmailAddress");
			if(string.IsNullOrEmpty(password))
				throw Model.Common.ResourceException("DataSourceWzdEmptyPassword");

			Model.welnoRenOptInService.list ws = new Model.welnoRenOptInService.list();
			CredentialCache creds = new CredentialCache();
			NetworkCredential nc = new NetworkCredential(_txtUserName.Text, password);

			// Credentials are registered for the service URL under the Basic scheme only.
			creds.Add(new Uri(ws.Url), "Basic", nc);
			ws.Credentials = creds;
			try {
				CurrentContainer.welnoRenOptInServiceLists = ws.GetLists();
				// An account with no lists is sent to the error page, with the service web site
				// address in the message.
				if(CurrentContainer.welnoRenOptInServiceLists.Length == 0) {
					string error = string.Format(Resource.GetString("ErrNoEosListFmt"), welnoRen.Model.Server.welnoRenOptInServiceWebSiteUrl);

					RedirectError(new ApplicationException(error), false);
				}
			}
			catch(System.Net.WebException e) {
				// A protocol error, such as an HTTP error status from the service, is reported as
				// an invalid login; any other web error is rethrown to the button handler.
				if(e.Status == System.Net.WebExceptionStatus.ProtocolError) {
					string s = string.Format(Resource.GetString("DataSourceWzdInvalidPasswordFmt"), _txtUserName.Text, welnoRen.Model.Server.welnoRenOptInServiceWebSiteUrl);

					RedirectError(new ApplicationException(s), false);
				} else {
					throw;
				}
			}
			// Login and password are stored only after GetLists returned without throwing.
			CurrentContainer.welnoRenOptInServiceLogin = _txtUserName.Text;
			CurrentContainer.welnoRenOptInServicePassword = password;
		}
	}
}
