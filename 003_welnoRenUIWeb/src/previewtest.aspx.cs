/*
 * Page that sends the cached preview message as a test to one address through a chosen outgoing
 * queue. The send bar's save and cancel buttons are wired in OnLoad. Both buttons end by
 * redirecting back to preview.aspx for the selected item, and send failures go to the shared error
 * redirect.
 */
#region "Using"
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web;
using welnoRen.Resources;
#endregion

namespace welnoRen.UI.Web
{
	public class previewtest : ProjectPageBase
	{
		protected EmailTextBox _txtReceiver;
		protected HtmlEncoder HtmlEncoder1;
		
		protected System.Web.UI.WebControls.DropDownList ddlOutgoingQueue;
		protected SendBar _sb;


		private void _btSend_Click(Object sender, EventArgs e)
		{
			try
			{
				// An invalid receiver is turned into an exception so it takes the same error
				// redirect as a failed send.
				if (!_txtReceiver.IsValid())
					throw new ApplicationException(Resource.GetString("MsgInvalidEmailAddress"));
				
				Common.GetCurrentServer().SendMessage(
					this.ddlOutgoingQueue.SelectedValue,
					welnoRen.UI.Web.ProjectPreview.GetCache().Message,
					((System.Web.UI.WebControls.TextBox)this._txtReceiver).Text);
				
				// Response.Redirect raises ThreadAbortException, and the empty catch below
				// swallows it so a successful send is not reported as an error.
				RedirectToPreview();
			}
			catch (System.Threading.ThreadAbortException)
			{}
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}


		private void _btCancel_Click(Object sender, EventArgs e)
		{
			RedirectToPreview();
		}


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			this._sb.SaveButton.Click += new EventHandler(this._btSend_Click);
			this._sb.CancelButton.Click += new EventHandler(this._btCancel_Click);
		}


		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			this._txtReceiver.Focus();
		}


		protected string DefaultEmail
		{
			get
			{
				return Mailing.Header.SmtpSender;
			}
		}


		// -- Member properties --


		protected static IEnumerable<OutgoingQueue> Queues
		{
			get
			{
				// Lists the current account's outgoing queues for the queue drop-down.
				return Common.GetCurrentAccount().GetOutgoingQueues().Values;
			}
		}


		// -- Member functions --


		protected void RedirectToPreview()
		{
			Response.Redirect(ProjectItemManager.Current.Selected.BuildUrl("preview.aspx"));
		}


	}
}
