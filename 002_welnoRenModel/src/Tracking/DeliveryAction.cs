using System;
using System.Collections.Specialized;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Represents an action that happened on a mail delivery.
	/// </summary>
	public class DeliveryAction
	{
		private readonly string _email;
		private readonly DateTime _sent;
		/// <summary>
		/// May be null. The Data queries always pass null here.
		/// </summary>
		private readonly NameValueCollection _values;

		/// <summary>
		/// Initializes an DeliveryAction instance.
		/// </summary>
		/// <param name="email">eMail of the delivery.</param>
		/// <param name="sent">Date when the mailing was sent.</param>
		/// <param name="values">Values used for the mailing.</param>
		public DeliveryAction(string email, DateTime sent, NameValueCollection values)
		{
			_email = email;
			// DateTime.MinValue when Data could not parse the send date for opens or clicks.
			_sent = sent;
			_values = values;
		}

		/// <summary>
		/// Gets the delivery email.
		/// </summary>
		public string Email
		{
			get { return _email; }
		}

		/// <summary>
		/// Gets when the delivery was sent.
		/// </summary>
		public DateTime Sent
		{
			get { return _sent; }
		}

		/// <summary>
		/// Gets values used for the mailing.
		/// </summary>
		public NameValueCollection Values
		{
			get { return _values; }
		}
	}
}
