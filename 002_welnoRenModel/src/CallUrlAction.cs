/*
 * An incoming-rule action that holds the settings for calling a URL (address, charset, post data,
 * logging options and credentials) and moves them to and from attributes of a single XML element.
 * Load reads each attribute from an element and fills in defaults for missing or bad values. Save
 * writes the settings to a new child element and leaves out empty optional ones. LimitEntryLog
 * records whether a line limit was present when loading, and Save writes the limit only when that
 * flag is set.
 */
using System;
using System.Text;
using System.Xml;

namespace welnoRen.Model
{
	[Serializable]
	public class CallUrlAction : IncomingRuleAction
	{
		#region Constants
		#region XML
		protected const string UrlAttribute				= "url";					// (attribute) [url|nourl] Url to call
		protected const string CharsetAttribute			= "charset";				// (attribute) [charset|nocharset] Charset of the returned data (the code page is used to find it)
		protected const string LogAttribute				= "log";					// (attribute) [log|nolog] Whether or not to log the operation
		protected const string MaxMaxEntryLogLinesAttribute	= "maxLines";			// (attribute) [maxLines|noMaxLines] Max number of entry log lines
		protected const string UserNameAttribute		= "username";			// (attribute) [username|nousername] The username to connect to the Url
		protected const string UserPasswordAttribute	= "password";			// (attribute) [password|nopassword] The password to connect to the Url
		protected const string PostAttribute			= "post";				// (attribute) [nopost|post] The data to post when calling the url
		#endregion
		#endregion

		#region Members
		private string _sUrl;
		private string _sUserName;
		private string _sUserPassword;
		private Charset _oCharset;
		private string _sPost;
		private bool _bLog;
		private int	_iMaxEntryLogLines;
		private bool _bLimitEntryLog;
		#endregion

		#region Properties
		public string UserName
		{
			get
			{
				return _sUserName;
			}
			set
			{
				_sUserName = value;
			}
		}
		public string UserPassword
		{
			get
			{
				return _sUserPassword;
			}
			set
			{
				_sUserPassword = value;
			}
		}
		public override string Label
		{
			get
			{
				return welnoRen.Resources.Resource.GetString("OptIncActCallUrl");
			}
		}
		public override bool Editable
		{
			get
			{
				return true;
			}
		}
		public string Url
		{
			get
			{
				return _sUrl;
			}
			set
			{
				_sUrl = value;
			}
		}
		public Charset Charset
		{
			get
			{
				return _oCharset;
			}
			set
			{
				_oCharset = value;
			}
		}
		public string Post
		{
			get
			{
				return _sPost;
			}
			set
			{
				_sPost = value;
			}
		}
		public bool Log
		{
			get
			{
				return _bLog;
			}
			set
			{
				_bLog = value;
			}
		}
		public int MaxEntryLogLines
		{
			get
			{
				// The getter clamps the stored value to 1..999 while the setter stores it raw, so
				// a stored 0 reads as 1 and 1500 reads as 999.
				if(_iMaxEntryLogLines <= 0)
				{
					return 1;
				}
				
				if(_iMaxEntryLogLines > 999)
				{
					return 999;
				}

				return _iMaxEntryLogLines;
			}
			set
			{
				_iMaxEntryLogLines = value;
			}
		}
		public bool LimitEntryLog
		{
			get
			{
				return _bLimitEntryLog;
			}
			set
			{
				_bLimitEntryLog = value;
			}
		}
		#endregion

		#region Methods
		#region Public Methods
		public override string ToString()
		{
			return welnoRen.Resources.Resource.GetString("IncActCallUrl");
		}
		#endregion

		#region Inernal Methods
		internal override bool Load(XmlNode node)
		{
			// Any node that is not an element makes Load return false without changing any
			// property.
			XmlElement oXmlItemSrc = node as XmlElement;

			if(oXmlItemSrc == null)
			{
				return false;
			}

			// Url
			this.Url = oXmlItemSrc.GetAttribute(UrlAttribute);

			// Charset
			CharsetManager oChManager	= new CharsetManager();

			string sCharset		= oXmlItemSrc.GetAttribute(CharsetAttribute);
			// Name lookup goes through the code page; a code page that is not a key in Charsets,
			// such as one from an empty attribute, falls back to the manager's default charset.
			int    iCodePage	= oChManager.GetCodePageFromCharset(sCharset);

			this.Charset			= oChManager.Charsets.ContainsKey(iCodePage) ? oChManager.Charsets[iCodePage] : oChManager.GetDefaultCharset();			

			// Post
			this.Post				= oXmlItemSrc.GetAttribute(PostAttribute);

			// Log
			this.Log				= !(oXmlItemSrc.GetAttribute(LogAttribute) == "no");

			// Max entry log lines
			string sMaxMaxEntryLogLines	= oXmlItemSrc.GetAttribute(MaxMaxEntryLogLinesAttribute);
			// The limit is enabled only when the attribute has text; a missing attribute reads as
			// an empty string, so the limit is off.
			this.LimitEntryLog		= !String.IsNullOrEmpty(sMaxMaxEntryLogLines);

			uint uiMaxMaxEntryLogLines;

			// Empty, non-numeric or negative text fails the unsigned parse and becomes 1; for
			// example "abc" gives 1 and "250" gives 250.
			if(!UInt32.TryParse(sMaxMaxEntryLogLines, out uiMaxMaxEntryLogLines))
			{
				uiMaxMaxEntryLogLines = 1;
			}

			this.MaxEntryLogLines	= (int)uiMaxMaxEntryLogLines;

			// UserName
			this.UserName			= oXmlItemSrc.GetAttribute(UserNameAttribute);

			// UserPassword
			this.UserPassword		= oXmlItemSrc.GetAttribute(UserPasswordAttribute);
			
			return true;
		}
		internal override void Save(XmlElement parent)
		{
			// Add the CallUrl element
			XmlElement oCallUrlElement = parent.OwnerDocument.CreateElement(CallUrlElement);

			// Url
			oCallUrlElement.SetAttribute(UrlAttribute, Url);

			// Charset
			oCallUrlElement.SetAttribute(CharsetAttribute, this.Charset != null ? this.Charset.Name : String.Empty);

			// Post
			if(!String.IsNullOrEmpty(this.Post))
			{
				oCallUrlElement.SetAttribute(PostAttribute, this.Post);
			}

			// Log
			oCallUrlElement.SetAttribute(LogAttribute, this.Log ? "yes" : "no");

			// Max entry log lines
			if(this.LimitEntryLog)
			{
				// This writes the clamped getter value, so a stored 0 is saved as "1".
				oCallUrlElement.SetAttribute(MaxMaxEntryLogLinesAttribute, this.MaxEntryLogLines.ToString());
			}

			// UserName
			if(!String.IsNullOrEmpty(this.UserName))
			{
				// The password is nested under the username check, so a password without a
				// username is not saved.
				oCallUrlElement.SetAttribute(UserNameAttribute, this.UserName);

				// UserPassword
				if(!String.IsNullOrEmpty(this.UserPassword))
				{
					oCallUrlElement.SetAttribute(UserPasswordAttribute, this.UserPassword);
				}
			}

			// The element is appended only after all of its attributes are set.
			parent.AppendChild(oCallUrlElement);
		}
		#endregion
		#endregion
	}
}
