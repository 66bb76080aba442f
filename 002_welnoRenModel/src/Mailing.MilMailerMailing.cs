using welnoRenSrv;

namespace welnoRen.Model
{
	public sealed partial class Mailing
	{
		/// <summary>
		/// The engine's object for this mailing, opened on first use. Its OnXmlResult event tells
		/// that the mailing's files or messages changed, which drops the cached message folders.
		/// </summary>
		internal MilMailerMailingClass MilMailerMailing
		{
			get
			{
				if (_milMailerMailing == null)
				{
					MilMailerMailingClass milMailerMailing = new MilMailerMailingClass();
					milMailerMailing.Open(ID);
					_milMailerMailingOnXmlResult = new _IMilMailerMailingEvents_OnXmlResultEventHandler(_milMailerMailing_OnXmlResult);
					milMailerMailing.OnXmlResult += _milMailerMailingOnXmlResult;
					_milMailerMailing = milMailerMailing;
				}
				return _milMailerMailing;
			}
		}
	}
}
