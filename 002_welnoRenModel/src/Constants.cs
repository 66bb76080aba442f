/*
 * Holds the model's shared constants. These cover registry key paths and value names for client
 * settings, folder and file names on the server side, OLE DB provider names, format strings for
 * queries and content templates, and limits and delimiters used by business rules. Most members
 * are internal and so are visible only inside this assembly. A public const is copied into each
 * assembly that uses it at compile time, so a changed value only reaches those assemblies once
 * they are rebuilt.
 */
namespace welnoRen.Model
{
	/// <summary>
	/// Summary description for Constants.
	/// </summary>
	public static class Constants 
	{
		#region Cost

		// Lato client
		internal const string welnoRenRegistryKey = @"Software\Active+\welnoRen";
		internal const string PixiRegistryKey = @"Software\CytaNia\Pixi";
		internal const string welnoRenMailerRegistryKey = @"Software\Active+\welnoRen\Mailer";
		internal const string HideRememberMeValue = @"HideRememberMe"; 
		// Old
		internal const string RootDirRegistryValue = @"RootDir";
		internal const string PubDirRegistryValue = @"PubDir";
		// New
		internal const string SimulateOutgoingRegistryValue = @"SimulateOutgoing";
		internal const string SmtpServersRegistryValue = @"SMTPServers";
		internal const string IncomingQueuesRegistryValue = @"IncomingQueues";
		internal const string OptInRegistryValue = @"OptinUrl";
		internal const string SmsRegistryValue = @"welnoRenSms";
		internal const string MmsRegistryValue = @"welnoRenMms";
		internal const string DisableBugReportRegistryValue = @"DisableBugReport"; 
		internal const string welnoRenOptInServiceRegistryValue = @"welnoRenOptInServiceUrl";

		internal const string FormAuthentication = @"FormAuthentication"; 

		// Lato server
		internal const string EwcHeadInclude =@"EwcHeadInclude";
		internal const string BinaryFolder = @"bin";
		internal const string PubFolder = @"pub";
		internal const string ProjectFolder = @"Project";
		internal const string GlobalScriptFile = @"Milset.vbs";

		internal const string LogFile = @"log.txt";
		internal const string ProjectVersion = @"1.4";
        /// <summary>
        /// The literal '\\' is a single backslash character, the separator between the account and
        /// mailing parts.
        /// </summary>
        public const char AccountMailingSeparator = '\\';
		internal const string BrandXmlFileName = @"brand.xml";
        public const string DefaultTheme = @"BasicBlue";
        internal const string DefaultLogo = @"~/images/logo.gif";

		internal const char IncomingQueueValueSep = '=';
		internal const string IncomingQueueNameValue = @"Queue";

		internal const string welnoRenOptInServiceWebSiteUrl = @"http://optin.mailer.example/service/";
		internal const string OptInWebSiteUrl = @"http://optin.mailer.example/";
        internal const string welnoRenOptInServiceListWebServiceUrl = @"http://optin.mailer.example/service/services/list.asmx";

		/// <summary>
		/// Composite format string whose {0} is a table name placed inside square brackets; for
		/// example, Contacts gives SELECT * FROM [Contacts].
		/// </summary>
		public const string AccessDatabaseSqlQueryFmt = "SELECT * FROM [{0}]";
		public const string SharedListProvider = "welnoRen Shared List";
		public const string JetProvider = "Microsoft.Jet.OLEDB.4.0";
		public const string AceProvider12 = "Microsoft.ACE.OLEDB.12.0";
        public const string AceProvider15 = "Microsoft.ACE.OLEDB.15.0";
		public const string welnoRenConnectorProvider = "welnoRenConnector";
		public const string ProjectDir = @"%ProjectDir%";
		public const string SmsMimeHeader = "X-Sms-Original-Message";
        #endregion

        #region Cost - Content Templates

        /// <summary>
        /// Composite format string whose {0} becomes the charset in the meta tag; each doubled
        /// quote in the verbatim string yields one quote character.
        /// </summary>
        internal const string ContentHtmlFmt =
@"<html>
<head>
	<meta http-equiv=""content-type"" content=""text/html; charset={0}"">
</head>
<body>
</body>
</html>";

        /// <summary>
        /// The {0} placeholder becomes the key passed to Mail.Contents inside the script block; the
        /// doubled quotes become single quote characters.
        /// </summary>
        internal const string ContentTextFmt =
@"<%
	Response.Write HtmlToText(Mail.Contents(""{0}"").Data)
%>";

        #endregion

        #region Cost - Business rules

        internal const int MaxMailingNameLength = 60;

		#region Statistic

		public const char ListColumnStatisticsBeginQuoteChar = '[';
		public const char ListColumnStatisticsEndQuoteChar = ']';

		#endregion

		#endregion

	}
}
