/*
 * Copies the current mailing under a new name, into a chosen account when more than one account
 * can create mailings. Init loads those accounts and sends invalid mailings to the error page
 * before the save handler is wired. On the first view, Load preselects the current account.
 * PreRender adds an onclick script, built by Common.SetJavascriptAlert, to the save button and
 * makes cancel go back in browser history. Save clones the mailing and then goes to default.aspx.
 */
using System;

using ActivePlus.Web;
using welnoRen.UI.Web.Constants;
using welnoRen.Model;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// duplicatemailing.
	/// </summary>
	public class duplicatemailing : welnoRen.UI.Web.Controls.ProjectPageBase
	{
		protected System.Web.UI.WebControls.TextBox _txtMailing;
		protected welnoRen.UI.Web.Controls.Container Container1;
		protected welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder1;
		protected System.Web.UI.WebControls.DropDownList _ddlAccount;
		protected welnoRen.UI.Web.Controls.SaveBar _sb;

		#region Page_Init
		protected AccountDictionary accounts;
		protected void Page_Init(object sender, System.EventArgs e)
		{
			// Loaded in Init so that Page_Load and SaveButton_Click can both use it.
			accounts = Common.GetCurrentServer().Accounts.WhoCanCreateMailings;
			try
			{
				// The save handler is wired only for a valid mailing.
				if(!Mailing.IsValid) throw welnoRen.Model.Common.ResourceException("ErrCannotDuplicateMailingNotValid");

				((System.Web.UI.WebControls.LinkButton)_sb.SaveButton).Click += new System.EventHandler(SaveButton_Click);
			}
			catch(System.Threading.ThreadAbortException) {}
			catch(Exception ex) {	Common.RedirectDefaultError(ex); }
		}
		#endregion
		#region Page_PreRender
		protected void Page_PreRender(object sender, System.EventArgs e)
		{		
			_txtMailing.Focus();
			((System.Web.UI.WebControls.WebControl)_sb.SaveButton).Attributes.Add("onclick", Common.SetJavascriptAlert(_txtMailing, welnoRen.Resources.Resource.GetString("MsgEnterMailingName"), "\\w", true));

			((System.Web.UI.WebControls.WebControl)_sb.CancelButton).Attributes.Add("href", "javascript:history.back();");
		}
		#endregion
		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The dropdown is used only when more than one account is available.
			if(!IsPostBack && accounts.Count > 1 && Account != null)
				this._ddlAccount.SelectedValue = this.Account.Name;
		}
		#endregion

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (accounts.Count > 1)
				{
					 // The selected dropdown value is the account name, which is used as the key
					 // into accounts.
					 Account.CloneMailing(Mailing.Name,_txtMailing.Text, accounts[_ddlAccount.SelectedValue]);
				}
				else
				{
					Account.CloneMailing(Mailing.Name,_txtMailing.Text);
				}
				// Response.Redirect ends the request with a ThreadAbortException, which the next
				// catch ignores.
				Response.Redirect("default.aspx");
			}
			catch(System.Threading.ThreadAbortException) {}
			catch (Exception ex) {	Common.RedirectDefaultError(ex); }
		}
	}
}
