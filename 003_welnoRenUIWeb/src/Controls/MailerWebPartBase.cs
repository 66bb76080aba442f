/*
 * Shared base for the mailer web parts: it holds the Start and Stop item keys and the flags that
 * decide whether those items are enabled.
 */
using System.Web.UI;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{	
	public abstract class MailerWebPartBase : WebPart
	{
		#region Constants

		/// <summary>
		/// Used both as item keys and, in MailerWebPart, as resource keys for the item labels.
		/// </summary>
		protected const string Start = "StartMailer";
		protected const string Stop = "StopMailer";

		#endregion

		#region Fields
		
		protected bool _bCanStart;
		protected bool _bCanStop;
		#endregion


		#region Properties
		
		public bool CanStart
		{
			get {return _bCanStart;}
			set {_bCanStart = value;}
		}

		public bool CanStop
		{
			get {return _bCanStop;}
			set {_bCanStop = value;}
		}

		#endregion
	}
}
