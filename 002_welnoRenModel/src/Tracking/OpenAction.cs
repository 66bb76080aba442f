using System;
using System.Collections.Specialized;

namespace welnoRen.Model.Tracking
{
	/// <summary>
	/// Represents an open action on some thing.
	/// </summary>
	public class OpenAction : DeliveryAction
	{
		private DateTime _opened;

		/// <summary>
		/// Initializes an OpenAction instance.
		/// </summary>
		/// <param name="email">eMail of the delivery.</param>
		/// <param name="sent">Date when the mailing was sent.</param>
		/// <param name="opened">Date when the open was performed.</param>
		/// <param name="values">Values used for the mailing.</param>
		public OpenAction(string email, DateTime sent, DateTime opened, NameValueCollection values)
			: base(email, sent, values)
		{
			// DateTime.MinValue here marks an open date that Data could not parse.
			_opened = opened;
		}

		/// <summary>
		/// Gets when the message was opened.
		/// </summary>
		public DateTime Opened
		{
			get
			{
				return _opened;
			}
		}
	}
}
