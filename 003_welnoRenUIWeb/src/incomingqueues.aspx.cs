/*
 * Shows the mailing's incoming queue subscriptions as a repeater of checkboxes and saves the
 * ticked state back to the mailing. Each repeater row maps to the subscription at the same index,
 * so rows and list must keep the same order between render and postback. Save copies the checkbox
 * states, saves the mailing and reloads the page. Cancel only reloads it.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	public partial class incomingqueues : ProjectPageBase
	{
		protected _incomingqueues _incomingQueues;
		protected SaveBar _sb;
		protected string _cssClass;
		protected IList<IncomingQueueSubscription> _oIncomingQueues;

		/// <summary>
		/// Loaded lazily from the message processor on first use and then reused for the rest of
		/// the request.
		/// </summary>
		protected IList<IncomingQueueSubscription> CurrentIncomingQueues
		{
			get
			{
				if (_oIncomingQueues == null)
				{
					_oIncomingQueues = Mailing.MessageProcessor.IncomingQueueSubscriptions;
				}
				return _oIncomingQueues;
			}
		}

		protected void Page_Init(object sender, EventArgs e)
		{
			this._sb.SaveButton.Click += new EventHandler(SaveButton_Click);
			this._sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				SetSubscribedQueues();

				Mailing.Save();
				Redirect();
			}
			catch (System.Threading.ThreadAbortException)
			{ }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			Redirect();
		}


		protected override void OnDataBinding(EventArgs e)
		{
			base.OnDataBinding(e);
			this._incomingQueues.Focused = true;
		}

		public override void DataBind()
		{
			// Checkboxes are registered with the save bar after base.DataBind, because the
			// repeater rows only exist once binding has created them.
			base.DataBind();

			foreach (RepeaterItem item in _incomingQueues.Items)
			{
				if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
				{
					CheckBox chk = item.FindControl("_chk") as CheckBox;
					this._sb.RegisterControl(chk);
				}
			}
		}

		#region Auxiliary Methods

		private void Redirect()
		{
			Response.Redirect(ProjectRules.BuildUrl("incomingqueues.aspx", "tab", "queues"));		
		}

		private void SetSubscribedQueues()
		{
			foreach (RepeaterItem item in this._incomingQueues.Items)
			{
				if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
				{
					CheckBox chk = item.FindControl("_chk") as CheckBox;

					// A row is applied only when it has both the _chk checkbox and an HtmlEncoder
					// label.
					if (chk != null && item.FindControl("_lbl") is HtmlEncoder)
					{
						try
						{
							// Row index N sets Subscribed on subscription N. An index past the end
							// of the list (ArgumentException) or a missing entry
							// (NullReferenceException) is reported as the ErrIncQueuesChanged
							// resource error.
							CurrentIncomingQueues[item.ItemIndex].Subscribed = chk.Checked;
						}
						catch (NullReferenceException)
						{
							throw welnoRen.Model.Common.ResourceException("ErrIncQueuesChanged");
						}
						catch (ArgumentException)
						{
							throw welnoRen.Model.Common.ResourceException("ErrIncQueuesChanged");
						}
					}
				}
			}
		}
		#endregion
	}
}
