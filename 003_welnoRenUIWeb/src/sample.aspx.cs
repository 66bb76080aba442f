using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Web.UI.WebControls;
using welnoRen.Model;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Page that opens ready-made sample mailings under an account that is allowed to create
	/// mailings.
	/// </summary>
	public class sample : WelnorenWebClientPage
	{
		#region Members

		protected AccountDictionary accounts;
		protected IList<Sample> _oSamples;
		protected string _sItemClass;
		protected SelectAllCheckBox _chkAll;
		protected Repeater _rpt;
		protected DropDownList _ddlAccount;
		protected OpenBar _sb;

		#endregion

		#region Events

		#region Codebehind events

		protected void Page_Init(object sender, EventArgs e)
		{
			// Cablage des events
			_sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
			_sb.CancelButton.Click += new EventHandler(this.CancelButton_Click);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// Get the dictionnary of account
			accounts = Common.GetCurrentServer().Accounts.WhoCanCreateMailings;

			// Get the list of samples
			_oSamples = Model.Server.Samples;

			// Hide the openbar when no account is available
			_sb.Visible = accounts.Count > 0;
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			_chkAll.Focus();
		}
		#endregion

		#region Web events

		/// <summary>
		/// Handles the item creation of the repeater  (<see cref="Repeater.ItemCreated"/>).
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="RepeaterItemEventArgs"/> that contains the event data.</param>
		protected void _rpt_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			// Get item info
			RepeaterItem item = e.Item;

			// Switch item type
			switch (item.ItemType)
			{
				case ListItemType.Header:
					// Get the main checkbox
					_chkAll = (SelectAllCheckBox)item.FindControl("_chkAll");
					break;

				case ListItemType.AlternatingItem:
					// Alternating rows get "rptaltitem" and plain rows get "rptitem".
					_sItemClass = "rptaltitem";
					break;

				case ListItemType.Item:
					_sItemClass = "rptitem";
					break;
			}

			// Complete real item creation
			if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
			{
				// Get the checkbox and complete properties
				SelectCheckBox cb = item.FindControl("_chk") as SelectCheckBox;
				if (cb != null)
				{
					// Register the main checkbox
					cb.SelectAllCheckBox = _chkAll;
				}
			}
		}
		#endregion

		/// <summary>
		/// Handles the clicks on saving buttons on the page (<see cref="OkBar.Save"/>, <see cref="OkBar.SaveClose"/>,
		/// <see cref="ConfirmationBar.Yes"/>, <see cref="ConfirmationBar.YesClose"/>).
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		/// <remarks>
		/// Opens the selected samples and redirects to the opened item or to the main page.
		/// </remarks>
		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Check security
				if (accounts.Count == 0)
				{
					// The open bar is hidden when there is no account, but a posted click is still
					// refused here.
					throw new Model.Exceptions.AccessDeniedException();
				}

				// Check form focus problem
				if (_chkAll.SelectedValues.Count == 0 ||
					(accounts.Count > 1 && String.IsNullOrEmpty(_ddlAccount.SelectedValue)))
				{
					// Reload page
					Common.ReloadPage();
				}

				// Get the account to open as
				Account acct = accounts.Count > 1
					? Model.Common.GetAccount(Common.GetCurrentServer(), _ddlAccount.SelectedValue)
					: accounts[0];

				// With a single account it is used directly, and the drop-down list is ignored.
				if (acct == null)
				{
					// Reload page
					Common.ReloadPage();
				}


				// A single selection redirects to the opened item. Several selections are all
				// opened, then the main page is shown.
				if (_chkAll.SelectedPositions.Count == 1)
				{
					// Get the url for the page
					string sUrl = _oSamples[Convert.ToInt32(_chkAll.SelectedPositions[0])].Open(acct);

					// Cut the /welnoRen.UI.Web part after
					Response.Redirect(ProjectItemManager.BuildRootUrl(sUrl));
				}
				else
				{
					// Loop to open items
					foreach (int i in _chkAll.SelectedPositions)
					{
						// Positions index into _oSamples, which is loaded in Page_Load in the same
						// order as the rows.
						_oSamples[i].Open(acct);
					}

					// Return to the main page
					Response.Redirect("default.aspx");
				}
			}
			catch (System.Threading.ThreadAbortException )
			{
			}
			catch (Exception ex)
			{
				// Failures other than the redirect's ThreadAbortException go to the default error
				// page.
				Common.RedirectDefaultError(ex);
			}
		}

		/// <summary>
		/// Handles the clicks on canceling buttons on the page (<see cref="OkBar.Cancel"/>, <see cref="ConfirmationBar.No"/>).
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// Goes back to the main page without opening any sample.
		/// </remarks>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			try
			{
				Response.Redirect("default.aspx");
			}
			catch (System.Threading.ThreadAbortException )
			{
			}
			catch (Exception ex)
			{
				Common.RedirectDefaultError(ex);
			}
		}

		#endregion
	}
}
