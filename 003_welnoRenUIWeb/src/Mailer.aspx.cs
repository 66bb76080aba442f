/*
 * Edits how the current mailing's mailer sends mail: what happens to sent and aborted messages,
 * the message rate limit, the retry count and intervals, delivery status notifications, how much
 * of a returned message is kept, DSN creation and which outgoing queues are used. Page_Init adds
 * range validators and wires up the save, cancel and repeater handlers. Page_PreRender adds
 * client-side click scripts and registers every input with the save bar. On save, each posted
 * value is parsed, numbers that fail parsing or fall out of range get a fallback, and everything
 * is written to one cached Mailer. The mailing is saved and the page reloaded only if at least one
 * outgoing queue ends up selected. Otherwise the error goes through Common.RedirectError.
 */
#region Using directives

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using welnoRen.Model;
using welnoRen.Model.Collections;
using welnoRen.UI.Web.Controls;
using ActivePlus.Web;
using ActivePlus.Web.Controls;

#endregion

namespace welnoRen.UI.Web
{
	public class mailer : ProjectPageBase
	{
		#region Designer generated Fields

		protected Header Header1;
		protected welnoRen.UI.Web.Controls.HtmlEncoder HtmlEncoder3;

		protected ActivePlus.Web.Controls.ImageRadioButton _rbAll;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbFollowing;
		protected HtmlGenericControl _divQueues;
		protected System.Web.UI.WebControls.Repeater _rptQueues;

		protected BackupMessageDropDown _ddlSent;
		protected BackupMessageDropDown _ddlAborted;
		protected System.Web.UI.WebControls.TextBox _txtThrottleMessagePerMinute;
		protected System.Web.UI.WebControls.Label _lblThrottleMessagePerMinuteError;
		protected System.Web.UI.WebControls.TextBox _txtRetriesMax;
		protected System.Web.UI.WebControls.Label _lblRetriesMaxError;
		protected System.Web.UI.WebControls.TextBox _txtRetriesFirstRetryInterval;
		protected System.Web.UI.WebControls.Label _lblRetriesFirstRetryIntervalError;
		protected System.Web.UI.WebControls.TextBox _txtRetriesSecondRetryInterval;
		protected System.Web.UI.WebControls.Label _lblRetriesSecondRetryIntervalError;
		protected System.Web.UI.WebControls.TextBox _txtRetriesSubsequentRetryInterval;
		protected System.Web.UI.WebControls.Label _lblRetriesSubsequentRetryIntervalError;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkNever;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkSuccess;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkFailure;
		protected ActivePlus.Web.Controls.ImageCheckBox _chkDelay;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbHeader;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbMessage;
		protected System.Web.UI.WebControls.CheckBox _chkCreateDsn;

		protected SaveBar _sb;

		#endregion

		#region Protected Fields

		/// <summary>
		/// Filled lazily by CurrentMailer; SetCurrentNotifications uses this field directly, so
		/// CurrentMailer must have been read first in the same request.
		/// </summary>
		protected Mailer _mailer = null;

		/// <summary>
		/// Set during repeater binding to the CSS class of the row being bound.
		/// </summary>
		protected string _cssClass;

		#endregion

		#region Events

		protected void Page_Init(object sender, System.EventArgs e)
		{
			try
			{
				// Validators are attached before any postback data is checked, so the range checks
				// apply on the first request.
				SetValidation();
				_sb.SaveButton.Click += new System.EventHandler(SaveButton_Click);
				_sb.CancelButton.Click += new System.EventHandler(CancelButton_Click);
				_rptQueues.ItemDataBound += new RepeaterItemEventHandler(_rptQueues_ItemDataBound);
			}
			catch(Exception xcpt)
			{
				Common.RedirectError(xcpt);
			}
		}

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The drop-down values must be MailingBackupStatus member names, because
				// Enum.Parse throws on anything else and control goes to RedirectError.
				CurrentMailer.SaveSentMessages = (MailingBackupStatus)Enum.Parse(typeof(MailingBackupStatus), _ddlSent.SelectedValue);
				CurrentMailer.SaveAbortedMessages = (MailingBackupStatus)Enum.Parse(typeof(MailingBackupStatus), _ddlAborted.SelectedValue);

				uint iTemp;
				// Empty or non-numeric text turns off throttling by storing 0. For example, "abc"
				// is stored as 0.
				if(!uint.TryParse(_txtThrottleMessagePerMinute.Text, out iTemp) || iTemp < 0)
				{
					iTemp = 0;
				}
				CurrentMailer.MaximumMessagesPerMinute = iTemp;

				// Accepted range is 1 to 15. For example, "20" or "" is stored as 1.
				if(!uint.TryParse(_txtRetriesMax.Text, out iTemp) || iTemp < 1 || iTemp > 15)
				{
					iTemp = 1;
				}
				CurrentMailer.MaximumRetries = iTemp;

				// Accepted range is 1 to 60. Anything else becomes 1.
				if(!uint.TryParse(_txtRetriesFirstRetryInterval.Text, out iTemp) || iTemp < 1 || iTemp > 60)
				{
					iTemp = 1;
				}
				CurrentMailer.FirstRetryInterval = iTemp;

				// The second and subsequent intervals accept 1 to 240 and otherwise fall back to
				// 1.
				if(!uint.TryParse(_txtRetriesSecondRetryInterval.Text, out iTemp) || iTemp < 1 || iTemp > 240)
				{
					iTemp = 1;
				}
				CurrentMailer.SecondRetryInterval = iTemp;

				if(!uint.TryParse(_txtRetriesSubsequentRetryInterval.Text, out iTemp) || iTemp < 1 || iTemp > 240)
				{
					iTemp = 1;
				}
				CurrentMailer.SubsequentRetryInterval = iTemp;

				// Runs after CurrentMailer has been read above, which sets the _mailer field that
				// this method relies on.
				SetCurrentNotifications();

				// Unless the header option is checked, the entire message is kept.
				CurrentMailer.ReturnedMessage = _rbHeader.Checked ? ReturnedMessage.HeaderOnly : ReturnedMessage.EntireMessage;

				CurrentMailer.CreateDsnForAbortedMessages = _chkCreateDsn.Checked;

				// set outgoing queues, we create an error message if no outgoing queue has beeb checked
				if(!SetOutgoingQueues())
				{
					// Thrown after the other settings have already changed the in-memory mailer,
					// but before Mailing.Save, so nothing is persisted. The catch below sends it
					// to the error page.
					throw welnoRen.Model.Common.ResourceException("ErrNoOutgoingQueueSelectedFmt",
						Resources.Resource.GetString("PrjMlrOutgoingQueuesAllAvailableLbl"));
				}

				// Persists every change made to the cached mailer above, then reloads so the page
				// shows the stored values.
				Mailing.Save();
				Common.ReloadPage();
			}
			catch(ThreadAbortException)
			{
			}
			catch(Exception xcpt)
			{
				Common.RedirectError(xcpt);
			}
		}

		private static void CancelButton_Click(object sender, System.EventArgs e)
		{
			Common.ReloadPage();
		}

		protected void Page_PreRender(object sender, System.EventArgs e)
		{
			// Both queue radio buttons call the client-side refreshUI, so the queue list can react
			// to the choice of all queues or selected ones.
			Javascript.AppendToAttribute(_rbAll, "onclick", "refreshUI()");
			Javascript.AppendToAttribute(_rbFollowing, "onclick", "refreshUI()");
			// Clicking "never" calls the client-side setNever with the IDs of all four
			// notification boxes.
			Javascript.AppendToAttribute(_chkNever, "onclick", GetDisableCheckBoxCallFunction());

			// we register controls with savebar
			_sb.RegisterControl(_rbAll);
			_sb.RegisterControl(_rbFollowing);

			_sb.RegisterControl(_ddlSent);
			_sb.RegisterControl(_ddlAborted);

			_sb.RegisterControl(_txtThrottleMessagePerMinute);

			_sb.RegisterControl(_txtRetriesMax);
			_sb.RegisterControl(_txtRetriesFirstRetryInterval);
			_sb.RegisterControl(_txtRetriesSecondRetryInterval);
			_sb.RegisterControl(_txtRetriesSubsequentRetryInterval);

			_sb.RegisterControl(_chkNever);
			_sb.RegisterControl(_chkSuccess);
			_sb.RegisterControl(_chkFailure);
			_sb.RegisterControl(_chkDelay);

			_sb.RegisterControl(_chkCreateDsn);
			_sb.RegisterControl(_rbHeader);
			_sb.RegisterControl(_rbMessage);
		}

		#endregion

		#region Properties

		protected Mailer CurrentMailer
		{
			get
			{
				// Caching keeps every read and write during one request on the same Mailer
				// instance that Mailing.Save later stores.
				if(_mailer == null)
				{
					_mailer = Mailing.Mailer;
				}
				return _mailer;
			}
		}

		protected bool Never
		{
			get { return GetDSN(DeliveryStatusNotification.Never); }
		}

		protected bool Success
		{
			get { return GetDSN(DeliveryStatusNotification.Success); }
		}

		protected bool Failure
		{
			get { return GetDSN(DeliveryStatusNotification.Failure); }
		}

		protected bool Delay
		{
			get { return GetDSN(DeliveryStatusNotification.Delay); }
		}

		#endregion

		#region Methods

		protected string GetDisableCheckBoxCallFunction()
		{
			// Uses ClientID because the script needs the rendered element IDs, not the server-side
			// names.
			return string.Format("setNever('{0}', '{1}', '{2}', '{3}')",
				_chkNever.ClientID,
				_chkSuccess.ClientID,
				_chkFailure.ClientID,
				_chkDelay.ClientID);
		}

		private bool GetDSN(DeliveryStatusNotification dsn)
		{
			// Linear search of the mailer's current notification list. It returns true when any
			// entry equals the requested value.
			foreach(DeliveryStatusNotification dsnC in CurrentMailer.DeliveryStatusNotifications)
			{
				if(dsnC == dsn)
				{
					return true;
				}
			}
			return false;
		}

		private void SetCurrentNotifications()
		{
			// The list is rebuilt from scratch, so a box left unchecked removes its notification.
			_mailer.DeliveryStatusNotifications.Clear();
			NameValueCollection nmv = Request.Form;

			// Read from Request.Form rather than the Checked property. Browsers post "on" for a
			// checked checkbox that has no value attribute and post nothing for an unchecked one,
			// so an unchecked box gives null.
			if(nmv[_chkNever.UniqueID] == "on")
			{
				_mailer.DeliveryStatusNotifications.Add(DeliveryStatusNotification.Never);
			}
			if(nmv[_chkSuccess.UniqueID] == "on")
			{
				_mailer.DeliveryStatusNotifications.Add(DeliveryStatusNotification.Success);
			}
			if(nmv[_chkFailure.UniqueID] == "on")
			{
				_mailer.DeliveryStatusNotifications.Add(DeliveryStatusNotification.Failure);
			}
			if(nmv[_chkDelay.UniqueID] == "on")
			{
				_mailer.DeliveryStatusNotifications.Add(DeliveryStatusNotification.Delay);
			}
		}

		private bool SetOutgoingQueues()
		{
			CurrentMailer.OutgoingQueueSubscriptions.AllAvailable = _rbAll.Checked;
			// With all queues selected, the individual subscriptions are not touched, and the
			// check counts as passing.
			if(CurrentMailer.OutgoingQueueSubscriptions.AllAvailable) return true;

			bool bOneSubscribed = false;
			CurrentMailer.OutgoingQueueSubscriptions.AllAvailable = false;
			foreach(RepeaterItem ri in _rptQueues.Items)
			{
				if(ri.ItemType == ListItemType.Item || ri.ItemType == ListItemType.AlternatingItem)
				{
					System.Web.UI.WebControls.CheckBox cTC = ri.FindControl("_chk") as System.Web.UI.WebControls.CheckBox;
					// Rows without both the "_chk" checkbox and the "_lbl" encoder are skipped and
					// leave their subscription unchanged.
					if(cTC == null || !(ri.FindControl("_lbl") is welnoRen.UI.Web.Controls.HtmlEncoder)) continue;

					if(!bOneSubscribed && cTC.Checked) 
					{
						bOneSubscribed = true;
					}
					// The repeater row index is used as the subscription index, so rows must be
					// bound in the same order as OutgoingQueueSubscriptions.
					CurrentMailer.OutgoingQueueSubscriptions[ri.ItemIndex].Subscribed = cTC.Checked;
				}
			}
			// True when at least one row was checked. For example, three rows with only the second
			// checked give true.
			return bOneSubscribed;
		}

		private void SetValidation()
		{
			string sMessage = Resources.Resource.GetString("MsgEnterPositiveInteger");
			// Allows the whole uint range, matching the parse in SaveButton_Click.
			Common.SetValidationBetween(_txtThrottleMessagePerMinute, _lblThrottleMessagePerMinuteError, sMessage, 0, uint.MaxValue);

			Common.SetValidationBetween(_txtRetriesMax, _lblRetriesMaxError,
				string.Format(Resources.Resource.GetString("MsgEnterIntegerBetweenFmt"), 0, 15), 0, 15);
			Common.SetValidationBetween(_txtRetriesFirstRetryInterval, _lblRetriesFirstRetryIntervalError,
				string.Format(Resources.Resource.GetString("MsgEnterIntegerBetweenFmt"), 1, 60), 1, 60);
			Common.SetValidationBetween(_txtRetriesSecondRetryInterval, _lblRetriesSecondRetryIntervalError,
				string.Format(Resources.Resource.GetString("MsgEnterIntegerBetweenFmt"), 1, 240), 1, 240);
			Common.SetValidationBetween(_txtRetriesSubsequentRetryInterval, _lblRetriesSubsequentRetryIntervalError,
				string.Format(Resources.Resource.GetString("MsgEnterIntegerBetweenFmt"), 1, 240), 1, 240);
		}

		private void _rptQueues_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			RepeaterItem e_t = e.Item;
			// Rows alternate between the two classes. The header shares its class with alternating
			// rows, and other item types leave _cssClass unchanged.
			switch(e_t.ItemType)
			{
				case ListItemType.Header:
				case ListItemType.AlternatingItem:
					_cssClass = "rptitem";
					break;
				case ListItemType.Item:
					_cssClass = "rptaltitem";
					break;
			}

			// Only the first data row takes focus. Only its direct child controls are searched,
			// and focus goes to the first CheckBox found.
			if(e_t.ItemType == ListItemType.Item && e_t.ItemIndex == 0)
			{
				foreach(Control c in e.Item.Controls)
				{
					if(c is System.Web.UI.WebControls.CheckBox)
					{
						c.Focus();
						return;
					}
				}
			}
		}

		#endregion
	}
}
