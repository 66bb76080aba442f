namespace welnoRen.UI.Web.Constants
{
	/// <summary>
	/// General system constants for string
	/// </summary>
	public class Strings
	{
		#region Fields

		/// <summary>
		/// welnoRen project ID referral
		/// </summary>
		public const string STR_PROJECT_ID = "welnoRenProjectId";

		/// <summary>
		/// Subscribe String
		/// </summary>
		public const string STR_SUBSCRIBE = "Subscribe";

		/// <summary>
		/// Unsubscribe String
		/// </summary>
		public const string STR_UNSUBSCRIBE = "Unsubscribe";

		/// <summary>
		/// Subscribe value for 'Subject' header
		/// </summary>
		public const string STR_SUBJECT_SUBSCRIBE_VALUE = "Subscribe";

		/// <summary>
		/// Unsubscribe value for 'Subject' header
		/// </summary>
		public const string STR_SUBJECT_UNSUBSCRIBE_VALUE = "Unsubscribe,Remove";

		#endregion

		/// <summary>
		/// {0} -> charset
		/// </summary>
		public const string ContentHtmlFmt = 
			"<html>\r\n" + 
			"<head>\r\n" + 
			"\t" + @"<meta http-equiv=""content-type"" content=""text/html; charset={0}"">" + "\r\n" + 
			"</head>\r\n" + 
			"<body>\r\n" + 
			"</body>\r\n" + 
			"</html>";

		/// <summary>
		/// Fixed placeholder text of a set length, usable where a field must show that a password
		/// exists without holding the real one.
		/// </summary>
		public const string FakePassword = "aaaaaaaaaaaaa";
	}
}
