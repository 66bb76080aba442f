/*
 * A web part menu with Start and Stop items for the mailer of the current mailing. DataBind sets
 * whether each item is enabled from the mailer status and the account's mailer permission.
 * CreateChildControls rebuilds the items from those flags. A click runs the action, then
 * RefreshState rebinds and rebuilds before StateChanged is raised.
 */
using System;
using System.Threading;
using System.Web.UI;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	public class MailerWebPart : MailerWebPartBase
	{
		#region Constructors 

		/// <summary>
		/// Initializes a new instance of the <see cref="MailerWebPart"/> class.
		/// </summary>
		public MailerWebPart()
		{
		}

		#endregion

		#region Event handlers
		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			// The handler is attached in OnInit so it is in place before postback events are
			// dispatched.
			Click += new WebPartClickEventHandler(MailerWebPart_Click);
		}

		#endregion
		#region Event handlers
		
		private void MailerWebPart_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				// The mailer is fetched fresh on each click, not taken from the state computed in
				// DataBind.
				Mailer mailer = Common.GetCurrentMailing().Mailer;

				switch (e.ClickedItem)
				{
					// Start
					case Start:
						mailer.Start();
						break;
				
					// Stop
					case Stop:
						mailer.Stop();
						break;

					// "_all" changes nothing but still refreshes the state and raises
					// StateChanged.
					case "_all":
						break;

					// Unknown items return early, so there is no refresh and no StateChanged.
					default:
						return;
				}
				RefreshState();
				OnStateChanged(EventArgs.Empty);
			}
			catch (ThreadAbortException)
			{
				// Rethrown so that the thread abort raised by a redirect or a response end is not
				// sent to the error page.
				throw;
			}
			catch (Exception ex)
			{
				// redirect error handling
				Common.RedirectError(ex);
			}	
		}

		#endregion

		#region Methods
		
		protected override void CreateChildControls()
		{
			base.CreateChildControls ();
			Items.Clear();

			Name = Resource.GetString("Mailer");

			// Start
			WebPartItem startItem = new WebPartItem(
				MailerWebPartBase.Start,
				Resource.GetString(MailerWebPartBase.Start),
				Resource.GetString("StartMailerTitle"),
				Image.MailerStartIcon,
				Image.MailerStartDisabledIcon,
				CanStart);
			Items.Add(startItem);

			// Stop
			Items.Add(new WebPartItem(
				MailerWebPartBase.Stop,
				Resource.GetString(MailerWebPartBase.Stop),
				Resource.GetString("StopMailerTitle"),
				Image.MailerStopIcon,
				Image.MailerStopDisabledIcon,
				CanStop));
		}
	
		/// <summary>
		/// Start is enabled only for a Stopped mailer and Stop only for a Started one, and both
		/// also need the account's Security.Mailer permission.
		/// </summary>
		public override void DataBind()
		{
			base.DataBind ();
			
			Mailing mailing = Common.GetCurrentMailing();
			_bCanStart = mailing.Mailer.Status == MailerStatus.Stopped && mailing.Account.Security.Mailer;
			_bCanStop = mailing.Mailer.Status == MailerStatus.Started && mailing.Account.Security.Mailer;
		}

		/// <summary>
		/// DataBind must run first, because CreateChildControls reads CanStart and CanStop when it
		/// builds the items.
		/// </summary>
		public void RefreshState()
		{
			DataBind();		// simulate a post-back synchronous between web part and mailing mailer
			CreateChildControls();	// rebuild menu content to take new mailing mailer state into account
		}
		#endregion
	}
}
