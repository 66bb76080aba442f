/*
 * First step of the Pixi data-source wizard. It collects the service URL, namespace, user name and
 * password, then proves them with a live SOAP call before storing them in the PixiDataSource on
 * CurrentContainer. When a password is already stored, the password box is filled with a
 * placeholder instead, and GetPassword maps that placeholder back to the stored password. Next
 * moves to the items page; Previous returns to the providers page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ActivePlus.Web.Controls;

using welnoRen.Model.Contents;
using welnoRen.UI.Web.Controls;
using UriTextBox = welnoRen.UI.Web.Controls.UriTextBox;

namespace welnoRen.UI.Web
{

	public class pixilogin : DataSourceWizardBase
	{
		/// <summary>
		/// Placeholder written into the password box in place of a stored password; GetPassword
		/// treats it as "keep the stored one".
		/// </summary>
		const string FakePassword = "aaaaaaaaaaaaa";

		protected UriTextBox _txtUrl;
		protected System.Web.UI.WebControls.TextBox _txtNamespace;
		protected System.Web.UI.WebControls.TextBox _txtUserName;
		protected System.Web.UI.WebControls.TextBox _txtPassword;
		protected PreviousButton _btPrevious;
		protected HtmlWhitespace HtmlWhiteSpace1;
		protected NextButton _btNext;
		protected HtmlWhitespace HtmlWhiteSpace2;
		protected CancelButton _btCancel;

		#region Events

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Focuses the first empty field: the URL if empty, else the password if a user name is
			// present, else the user name.
			if (_txtUrl.Text.Length == 0)
				_txtUrl.Focus();
			else if (_txtUserName.Text.Length > 0)
				_txtPassword.Focus();
			else
				_txtUserName.Focus();

			// The box is filled on the client by a startup script, because a password TextBox does
			// not render its server-side Text.
			if (!string.IsNullOrEmpty(DataSource.Password))
				ClientScript.RegisterStartupScript(typeof(actioncallurl), "password", ActivePlus.Web.Javascript.EmbedInPage(string.Format("document.getElementById('{0}').value = '{1}';", _txtPassword.ClientID, FakePassword)));
		}

		protected void _btPrevious_Click(object sender, System.EventArgs e)
		{
			try
			{
				SetSessionVariables();
				CurrentContainer.PreviousPage = GetDataSourceWizardProvidersUrl();
				MovePrevious();
			}
			catch (System.Threading.ThreadAbortException) // just a Redirect()
			{
			}
			catch (Exception)
			{
				// Any failure while copying still moves back; a bad URL makes new Uri throw, which
				// skips the remaining assignments.
				MovePrevious();
			}
		}
		protected void _btNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				ValidateVariables();
				SetSessionVariables();
				CurrentContainer.PreviousPage = GetDataSourceWizardPixiLoginUrl();
				CurrentContainer.NextPage = GetDataSourceWizardPixiItemsUrl();
				MoveNext();
			}
			catch (System.Threading.ThreadAbortException) // just a Redirect()
			{
			}
			catch (Exception ex)
			{
				RedirectError(ex, false);
			}
		}
		#endregion Events

		string GetPassword()
		{
			// If a user types exactly the placeholder text, the stored password is used.
			return _txtPassword.Text != FakePassword ? _txtPassword.Text : DataSource.Password;
		}

		/// <summary>
		/// The password check only tests for empty text, so the placeholder passes it. The final
		/// call fetches one customer with the entered credentials; if it fails, the exception
		/// reaches _btNext_Click, which sends it to the error page.
		/// </summary>
		void ValidateVariables()
		{
			_txtUrl.Validate();
			if (_txtUserName.Text.Length == 0)
				throw welnoRen.Model.Common.ResourceException("DataSourceWzdPixiEmptyLogin");
			if (_txtPassword.Text.Length == 0)
				throw welnoRen.Model.Common.ResourceException("DataSourceWzdEmptyPassword");

			welnoRen.Model.Soap soap = new welnoRen.Model.Soap();
			soap.Url = PixiDataSource.GetSoapUrl(_txtUrl.Text);
			soap.Namespace = PixiDataSource.GetSoapUrl(this._txtNamespace.Text);
			soap.UserName = _txtUserName.Text;
			soap.Password = GetPassword();
			soap.AddParam("top", "1");
			soap.Call("pixiWelnorenGetCustomers");
		}

		void SetSessionVariables()
		{
			DataSource.Url = new Uri(_txtUrl.Text);
			DataSource.Namespace = _txtNamespace.Text;
			DataSource.Login = _txtUserName.Text;
			DataSource.Password = GetPassword();
		}

		#region Protected Properties

		protected PixiDataSource DataSource { get { return CurrentContainer.PixiDatasource; } }

		#endregion Protected Properties
	}

}
