using System;

using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls {
	/// <summary>
	/// Notice shown only when the account may modify queues and the current mailing has no
	/// subscribed incoming queue.
	/// </summary>
	public class IncomingQueueNote : Note {
		public IncomingQueueNote() : base() {
			// The tab name is inserted into the localized format string.
			Text = string.Format(welnoRen.Resources.Resource.GetString("IncomingQueuesNotSubscribedLblFmt"), welnoRen.Resources.Resource.GetString("IncomingQueuesTab"));
		}// IncomingQueueNote()

		// Only display if user can modify queues
		//   and no queues are subscribed

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			Visible = IsControlVisible();
		}// OnLoad()

		/// <summary>
		/// Returns false as soon as one subscribed queue is found; with no subscriptions at all,
		/// the notice is shown.
		/// </summary>
		protected static bool IsControlVisible() {
			if(!Common.GetCurrentAccount().Security.ModifyQueues) return false;

			// Check subscriptions
			foreach(IncomingQueueSubscription subscription in Common.GetCurrentMailing().MessageProcessor.IncomingQueueSubscriptions) {
				if(subscription.Subscribed) return false;
			}// foreach()

			// All tests succeded. Control is visible.
			return true;
		}// IsControlVisible()
	}// IncomingQueueNote
}
