using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using welnoRen.Model.Collections;
using welnoRen.Model.Data;
using welnoRen.Extensions;
using welnoRen.Model.Exceptions;
using welnoRen.Resources;
using welnoRenClient;
using welnoRen.Model.Extensions;

namespace welnoRen.Model
{
	/// <summary>
	/// Represents a mailing list associated to a <see cref="Mailing"/> object.
	/// </summary>
	[Serializable]
	public abstract class List
	{
		#region Private fields
		private string _name;
		private string _connectionString;
		[SuppressMessage("Microsoft.Usage", "CA2235:MarkAllNonSerializableFields")]
		private String _encryptedConnectionString;

		private bool _enabled;
		private bool _copySource;
		private FilterManager _filtering;
		private ChannelCollection _channels;
		private readonly ColumnBindingDictionary _bindings;
		private ColumnDictionary _columns;
        private readonly bool _smsAllowed;
		private string _password; 

		[NonSerialized]
		private Mailing _mailing;
		#endregion

		#region Constructors and destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="List"/> class.
		/// </summary>
		/// <param name="mailing">The owner <see cref="Mailing"/> instance.</param>
		protected List(Mailing mailing)
		{
			if (mailing == null)
			{
				throw new ArgumentNullException("mailing");
			}

			_mailing = mailing;

			// bindings
			Account account = mailing.Account;

			// The binding dictionary is only sized from the account bindings here; its entries are
			// not filled in this constructor.
			_bindings = new ColumnBindingDictionary(account.Bindings.Count);
            
			// check license filtering for sms type binding
            _smsAllowed = _mailing.OwnerServer.License.Sms;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the abstract behavior of the current list (allows sort of the columns).
		/// </summary>
		public abstract bool IsSortable
		{
			get;
		}

		/// <summary>
		/// Gets or sets name of this mailing list.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this mailing list is enabled at rules level.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets connection string (secured when saved into xml).
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return _connectionString;
			}
			set
			{
				_connectionString = value;
				// Every assignment re-encrypts the string and replaces both the stored encrypted
				// form and the password, so the three values stay in step.
				List.EncryptConnectionString(_connectionString, out _encryptedConnectionString, out _password);
			}
		}

		/// <summary>
		/// The password pairs with the encrypted connection string; both are needed to recover the
		/// clear string.
		/// </summary>
		public string Password
		{
			get
			{
				return _password;
			}
			set { _password = value; }
		}

		/// <summary>
		/// Gets or sets the welnoRenClient secured/encrypted connect string for this datasource.
		/// </summary>
		public string EncryptedConnectionString
		{
			get
			{
				return _encryptedConnectionString;
			}
			set
			{
				// Setting this does not update the clear connection string; Load decrypts it
				// separately afterwards.
				_encryptedConnectionString = value;
			}
		}

		/// <summary>
		/// True when the connection string starts with the shared-list provider built by
		/// GetSharedListConnectionString.
		/// </summary>
		public bool IsSharedList
		{
			get
			{
				return IsSharedListConnectString(_connectionString);
			}
		}

		/// <summary>
		/// Gets or sets column name as mapped for email address.
		/// </summary>
		public Column EmailColumn
		{
			get
			{
				// This throws when no Email binding exists, because the indexer is used without a
				// check.
				return _bindings[BindingType.Email].Column;
			}
			set
			{
				_bindings[BindingType.Email].Column = value;
			}
		}

		/// <summary>
		/// Gets or sets column name as mapped for mobile number.
		/// </summary>
		public Column SmsColumn
		{
			get
			{
				// The SMS binding is optional; with no entry the getter returns null and the
				// setter does nothing.
				if (!_bindings.ContainsKey(BindingType.Sms))
				{
					return null;
				}
				return _bindings[BindingType.Sms].Column;
			}
			set
			{
				if (_bindings.ContainsKey(BindingType.Sms))
				{
					_bindings[BindingType.Sms].Column = value;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a string of the SQL query for this datasource.
		/// </summary>
		public string SqlQuery
		{
			get
			{
				return _sqlQuery;
			}
			set
			{
				_sqlQuery = value;
			}
		}
		private string _sqlQuery;

		/// <summary>
		/// Gets or sets a value indicating whether the recipients data will be copied to queue folder.
		/// </summary>
		public bool CopySource
		{
			get
			{
				return _copySource;
			}
			set
			{
				_copySource = value;
			}
		}


		/// <summary>
		/// Gets query filtering instance.
		/// </summary>
		public FilterManager Filtering
		{
			get
			{
				if (_filtering == null)
				{
					_filtering = new FilterManager();
				}
				return _filtering;
			}
			set
			{
				_filtering = value;
			}
		}

		/// <summary>
		/// Gets channels available for this mailing list.
		/// </summary>
		public ChannelCollection Channels
		{
			get
			{
				// The default collection always holds Email, plus Sms only when the licence
				// allowed it at construction.
				if (_channels == null)
				{
					ChannelCollection channels = new ChannelCollection();

					//EMAIL
					channels.Add(new Channel(ChannelType.Email));
						
					//SMS
					if (_smsAllowed)
                {
                        channels.Add(new Channel(ChannelType.Sms));
                }

					_channels = channels;
				}
				return _channels;
			}
			set
			{
				_channels = value;
			}
		}

		/// <summary>
		/// Gets the columns as found in source datasource.
		/// </summary>
		public ColumnDictionary Columns
		{
			get
			{
				if (_columns == null)
				{
					// The empty dictionary is assigned before the query runs, so a COM failure
					// leaves an empty, cached result and the query is not retried on later reads.
					_columns = new ColumnDictionary();
					try
					{
						QueryInfo info = _mailing.DatabaseManager.GetQueryInfo(ConnectionString, SqlQuery);
						_columns = info.Columns;
					}
					catch (COMException)
					{
					}
				}
				return _columns;
			}
		}

		/// <summary>
		/// Gets the available bindings.
		/// </summary>
		public ColumnBindingDictionary Bindings
		{
			get { return _bindings; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the string identifying the source data (for example, <c>name@mdb</c> or <c>srv.database.Recipient</c>).
		/// </summary>
		/// <param name="mailing">A <see cref="Mailing"/> used to get the source name in association with its source definitions.</param>
		/// <returns>A <see cref="string"/> with the short source name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="mailing"/> is <see langword="null"/>.</exception>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		public string GetSource(Mailing mailing)
		{
			if (mailing == null)
			{
				throw new ArgumentNullException("mailing");
			}
				
			try
			{
				// Any COM failure while resolving the source gives null instead of an exception.
				return mailing.DatabaseManager.GetConnectionStringSource(ConnectionString).ShortName;
			}
			catch (COMException)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the bound column names of the selected channels, Email first. A selected channel
		/// with no column binding throws here.
		/// </summary>
		public List<string> GetChannelsFieldNamesSubscribed()
		{
			var channelFieldNames = new List<string>();
			if (Channels[ChannelType.Email] != null && Channels[ChannelType.Email].Selected)
				channelFieldNames.Add(EmailColumn.Name);
			if (Channels[ChannelType.Sms] != null && Channels[ChannelType.Sms].Selected)
				channelFieldNames.Add(SmsColumn.Name);
			return channelFieldNames;
		}

		/// <summary>
		/// Creates a <see cref="ChannelCollection"/> instance from the channels string occurrence.
		/// </summary>
		/// <param name="channels">The list of channels.</param>
		/// <returns>A <see cref="ChannelCollection"/> instance.</returns>
		public static ChannelCollection GetChannels(string channels)
		{
			// Entries have the form name:flag, for example "email:1,sms:0". The separator must be
			// the second-to-last character, so the flag is exactly one character.
			ChannelCollection list = new ChannelCollection();
			License license = new License();

			if (channels != null)
			{
				string[] values = channels.Split(',');
				foreach (string value in values)
				{
					int subFieldIndex = value.IndexOf(ChannelValueSeparator);
					// Entries that do not fit the form, such as "email:10" or "email", are skipped
					// silently.
					if (subFieldIndex > -1 && subFieldIndex == value.Length - 2)
					{
						string channel = value.Substring(0, subFieldIndex);
						string selected = value.Substring(subFieldIndex + 1, 1);

						if (String.Compare(channel, EmailValue, StringComparison.OrdinalIgnoreCase) == 0)
						{
							list.Add(new Channel(ChannelType.Email, (selected == "1")));
						}
						else if (String.Compare(channel, SmsValue, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// Sms entries are dropped when this machine's licence lacks SMS, even
							// if they were saved as selected.
							if (license.Sms)
							{
								list.Add(new Channel(ChannelType.Sms, (selected == "1")));
							}
						}
					}
				}
			}

			// check not set existing channels
			if (list[ChannelType.Email] == null)
			{
				// A missing or malformed Email entry falls back to a selected Email channel, so
				// every list always has Email.
				list.Add(new Channel(ChannelType.Email, true));
			}

			// check license authorized channels not set in list (if some)
			if (license.Sms)
			{
				if (list[ChannelType.Sms] == null)
				{
					// A licensed SMS channel that is missing from the string is added as a default
					// channel.
					list.Add(new Channel(ChannelType.Sms));
				}
			}

			license.Dispose();
			return list;
		}
		#endregion

		#region Implementation of ICloneable
		/// <summary>
		/// Creates a shallow copy of the current <see cref="Object"/>.
		/// </summary>
		/// <returns>An object copy of this instance.</returns>
		public object Clone()
		{
			// The copy is shallow, so the clone shares its bindings, channels, filters and mailing
			// with the original.
			return MemberwiseClone();
		}
		#endregion

		#region Implementation of IXmlSerializable
		internal virtual bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;
			
			if (element == null)
			{
				return false;
			}
			
			XmlHelper helper = new XmlHelper(element);
			Name = element.GetAttribute(NameAttribute);
			// Any value other than "0", including a missing attribute, loads the list as enabled.
			Enabled = element.GetAttribute(ActiveAttribute) != "0";
			Password = helper.GetValue(PasswordElement, string.Empty);
			EncryptedConnectionString = helper.GetValue(ConnectionElement, string.Empty);
			// The backing field is written directly so that decrypting does not trigger the
			// setter's re-encryption.
			_connectionString = UnencryptConnectionString(EncryptedConnectionString, Password);
			// With no stored password, the decrypted string is encrypted again to obtain a new
			// encrypted form and password, and then decrypted with them so that all three agree.
			if (string.IsNullOrEmpty(Password))
			{
				EncryptConnectionString(_connectionString, out _encryptedConnectionString, out _password);
				_connectionString = UnencryptConnectionString(EncryptedConnectionString, Password);
			}

			SqlQuery = helper.GetValue(QueryElement, string.Empty);
			// The Email binding is always replaced. Sms is replaced only when a binding entry for
			// it already exists.
			_bindings[BindingType.Email] = new ColumnBinding(new Binding(BindingType.Email), new Column(helper.GetValue(EMailFieldElement, string.Empty)));
			
			if (_bindings.ContainsKey(BindingType.Sms))
			{
				_bindings[BindingType.Sms] = new ColumnBinding(new Binding(BindingType.Sms), new Column(helper.GetValue(SmsFieldElement, string.Empty)));
			}

			string channels = helper.GetValue(ChannelsElement, string.Empty);
			_channels = GetChannels(channels);

			CopySource = helper.GetValue(CopySourceElement, "0") != "0";

			Filtering.Load(helper.GetNode("Filtering", true));
			return true;
		}

		internal virtual void Save(XmlElement parent)
		{
			XmlHelper helper = new XmlHelper(parent);
			// The list name is attribute-encoded inside the lookup path, so a name containing
			// quotes still finds its own element. The true argument presumably creates the element
			// when it is missing.
			XmlElement element = (XmlElement)helper.GetNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, DataSourceXPathFmt, ActivePlus.Web.HttpUtility.HtmlAttributeEncode(Name)), true);
			helper = new XmlHelper(element);
			element.SetAttribute(NameAttribute, Name);
			element.SetAttribute(ActiveAttribute, Enabled ? "1" : "0");
			helper.SetValue(ConnectionElement, EncryptedConnectionString, true);
			helper.SetValue(QueryElement, SqlQuery, true);
			helper.SetValue(EMailFieldElement, EmailColumn == null ? null : EmailColumn.Name, true);
            // Without the SMS licence the SMS field is not written, and any value already in the
            // element stays as it was.
            if (_smsAllowed)
            {
                helper.SetValue(SmsFieldElement, SmsColumn == null ? null : SmsColumn.Name, true);
            }

			StringBuilder buffer = new StringBuilder(128);
			foreach (Channel channel in Channels)
			{
				if (buffer.Length > 0)
				{
					buffer.Append(',');
				}
				// Each channel is written through its ToString, which must produce the name:flag
				// form that GetChannels reads.
				buffer.Append(channel);
			}
			helper.SetValue(ChannelsElement, buffer.ToString(), true);

			helper.SetValue(CopySourceElement, CopySource ? "1" : "0", true);
			Filtering.Save(element);
			// The password is saved next to the encrypted connection string, which cannot be
			// decrypted without it.
			helper.SetValue(PasswordElement, Password, true);
		}
		#endregion

		/// <summary>
		/// Returns this list name.
		/// </summary>
		/// <returns>A <see cref="string"/> representing the name of this list.</returns>
		public override string ToString()
		{
			return Name;
		}

		#region Rules validation and update
		/// <summary>
		/// Returns each rule that refers to this list by name, compared without case, in a record
		/// condition or record action. Each rule is added at most once.
		/// </summary>
		public IncomingRuleCollection GetUnderlyingMessageRules(Mailing mailing)
		{
			if (mailing == null)
			{
				throw new ArgumentNullException("mailing");
			}

			IncomingRuleCollection items = new IncomingRuleCollection();
			string listName = Name;

			foreach (IncomingRule rule in mailing.MessageProcessor.IncomingRules)
			{
				bool underlyingRule = false;

				foreach (IncomingCondition condition in rule.Conditions)
				{
					if (condition is RecordCondition)
					{
						if (String.Compare(((RecordCondition)condition).ListName, listName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							items.Add(rule);
							underlyingRule = true;
							// The break stops scanning conditions, and the flag skips the action
							// scan, so the rule is not added twice.
							break;
						}
					}
				}

				if (!underlyingRule)
				{
					foreach (IncomingRuleAction action in rule.Actions)
					{
						if (action is RecordAction)
						{
							if (String.Compare(((RecordAction)action).ListName, listName, StringComparison.OrdinalIgnoreCase) == 0)
							{
								items.Add(rule);
								break;
							}
						}
					}
				}
			}

			return items;
		}

		/// <summary>
		/// Gets rules affecting only a field in this list.
		/// </summary>
		/// <param name="mailing">The owner mailing instance.</param>
		/// <param name="fieldName">The field to verify or <see langword="null"/> to evaluate only the list name.</param>
		/// <returns>A collection containing rules.</returns>
		public IncomingRuleCollection GetUnderlyingMessageRules(Mailing mailing, string fieldName)
		{
			if (mailing == null)
			{
				throw new ArgumentNullException("mailing");
			}

			IncomingRuleCollection items = new IncomingRuleCollection();
			string listName = Name;

			// analyze all configured rules
			foreach (IncomingRule rule in mailing.MessageProcessor.IncomingRules)
			{
				bool underlyingRule = false;

				// check conditions
				foreach (IncomingCondition condition in rule.Conditions)
				{
					if (!underlyingRule)
					{
						if (condition is RecordCondition && String.Compare(((RecordCondition)condition).ListName, listName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// With a null field name, any reference to the list is enough, which
							// matches the one-argument overload.
							if (fieldName == null)
							{
								items.Add(rule);
								underlyingRule = true;
								break;
							}
							// analyze the where filters
							foreach (IncomingCondition subCond in ((RecordCondition)condition).WhereConditions)
							{
								// Every where condition is assumed to be a ColumnCondition; any
								// other type makes this cast throw.
								if (String.Compare(((ColumnCondition)subCond).FieldName, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
								{
									items.Add(rule);
									underlyingRule = true;
									break;
								}
							}
						}
					}
				}

				if (!underlyingRule)
				{
					// check actions
					foreach (IncomingRuleAction action in rule.Actions)
					{
						if (!underlyingRule)
						{
							if (action is RecordAction && String.Compare(((RecordAction)action).ListName, listName, StringComparison.OrdinalIgnoreCase) == 0)
							{
								if (fieldName == null)
								{
									items.Add(rule);
									// This break does not set underlyingRule, but it exits the
									// action loop, so the rule is still added only once.
									break;
								}
								AddRecordAction addAction = action as AddRecordAction;
								if (addAction != null)
								{
									// analyze the where filters
									foreach (IncomingCondition subCond in addAction.InsertFields)
									{
										if (String.Compare(((ColumnCondition)subCond).FieldName, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
										{
											items.Add(rule);
											underlyingRule = true;
											break;
										}
									}
								}
								else
								{
									DeleteRecordAction deleteAction = action as DeleteRecordAction;
									if (deleteAction != null)
									{
										// analyze the where filters
										foreach (IncomingCondition subCond in deleteAction.WhereFields)
										{
											if (String.Compare(((ColumnCondition)subCond).FieldName, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
											{
												items.Add(rule);
												underlyingRule = true;
												break;
											}
										}
									}
									else
									{
										UpdateRecordAction updateAction = action as UpdateRecordAction;
										if (updateAction != null)
										{
											// analyze the where filters
											foreach (IncomingCondition subCond in updateAction.UpdateFields)
											{
												if (String.Compare(((ColumnCondition)subCond).FieldName, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
												{
													items.Add(rule);
													underlyingRule = true;
													break;
												}
											}
											// Where fields are checked only when no update field
											// has matched, so the rule is still added only once.
											if (!underlyingRule)
											{
												// analyze the where filters
												foreach (IncomingCondition subCond in updateAction.WhereFields)
												{
													if (String.Compare(((ColumnCondition)subCond).FieldName, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
													{
														items.Add(rule);
														underlyingRule = true;
														break;
													} 
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return items;
		}

		/// <summary>
		/// Deletes the rules referencing this list.
		/// </summary>
		public void DeleteUnderlyingMessageRules()
		{
			// The matching rules are collected into a separate collection first, so removing rules
			// from the processor does not change the sequence being enumerated.
			foreach (IncomingRule rule in GetUnderlyingMessageRules(_mailing))
			{
				_mailing.MessageProcessor.IncomingRules.Remove(rule);
			}
		}
		#endregion

		#region Underlying rules handling
		/// <summary>
		/// Updates the underlying rules for this data source changing its name in the conditions and actions.
		/// </summary>
		/// <param name="newListName">The new name to update data sources with.</param>
		/// <exception cref="ArgumentNullException"><paramref name="newListName"/> is <see langword="null"/>.</exception>
		/// <remarks>This method references to the current name to retrieve matching rules.</remarks>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		public void UpdateUnderlyingMessageRules(string newListName)
		{
			if (newListName == null)
			{
				throw new ArgumentNullException("newListName");
			}

			// A blank or whitespace name is rejected before any rule is changed.
			ValidateName(newListName);

			// The current name is captured before the loop because matching depends on it; rename
			// the list itself only after this call.
			string listName = Name;
			IncomingRuleCollection items = GetUnderlyingMessageRules(_mailing);
			foreach (IncomingRule rule in items)
			{
				foreach (IncomingCondition condition in rule.Conditions)
				{
					if (condition is RecordCondition)
					{
						if (String.Compare(((RecordCondition)condition).ListName, listName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							((RecordCondition)condition).ListName = newListName;
						}
					}
				}

				foreach (IncomingRuleAction action in rule.Actions)
				{
					if (action is RecordAction)
					{
						if (String.Compare(((RecordAction)action).ListName, listName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							((RecordAction)action).ListName = newListName;
						}
					}
				}
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// Gets a value indicating whether this object is valid.
		/// </summary>
		/// <value>
		/// If the object is valid, <see langworld="true"/>; otherwise, <see langworld="false"/>.
		/// </value>
		public bool IsValid
		{
			get
			{
				// Only WelnorenException counts as invalid; other exceptions from Validate pass
				// through to the caller.
				bool valid = true;
				try
				{
					Validate();
				}
				catch (WelnorenException)
				{
					valid = false;
				}
				return valid;
			}
		}

		/// <summary>
		/// Gets the error message for the this instance or <see cref="String.Empty"/> if it hasn't validation errors.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				try
				{
					Validate();
				}
				catch (WelnorenException ex)
				{
					return ex.Message;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Validates owned object and its collections.
		/// </summary>
		/// <remarks>Throws exceptions that are usually derived from <see cref="WelnorenException"/>.</remarks>
		public void Validate()
		{
			ValidateName(Name);
			Bindings.Validate();
		}

		private static void ValidateName(string name)
		{
			if (name == null || name.Trim().Length == 0)
			{
				throw new ListNameEmptyException();
			}
		}
		#endregion

		#region Data Source attributes and elements name
		private const string ConnectionElement = "Connection";
		private const string PasswordElement = "Password";
		private const string QueryElement = "ReceiversQuery";
		private const string EMailFieldElement = "EMailField";
		private const string SmsFieldElement = "SmsField";
		private const string CopySourceElement = "CopySource";
	    private const string ChannelsElement = "Channels";
		private const string NameAttribute = "name";
		private const string ActiveAttribute = "active";

		protected const string DataSourceXPathFmt = "DataSource name=\"{0}\"";

		private const string EmailValue = "email";
		private const string SmsValue = "sms";
		private const char ChannelValueSeparator = ':';
		#endregion

        public static string UnencryptConnectionString(string encryptedConnectionString, string password)
        {
            string connectString;

            // The COM object is released in finally so that an exception does not leave the
            // interop reference held.
            IMilConnectString secureAcces = new MilConnectString();
            try
            {
                secureAcces.connectString = encryptedConnectionString;
                secureAcces.Password = password;
                connectString = secureAcces.GetFullConnectString();
            }
            finally
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(secureAcces)) System.Runtime.InteropServices.Marshal.ReleaseComObject(secureAcces);
            }

            return connectString;
        }

        public static void EncryptConnectionString(string clearConnectionString, out string encryptedConnectionString, out string password)
        {

            IMilConnectString secureAcces = new MilConnectString();
            try
            {
                secureAcces.SetFullConnectString(clearConnectionString);

                encryptedConnectionString = secureAcces.connectString;
                password = secureAcces.Password;
            }
            finally
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(secureAcces)) System.Runtime.InteropServices.Marshal.ReleaseComObject(secureAcces);
            }

        }

		public static string GetSharedListConnectionString(string listName)
		{
			return string.Format("Provider={0}; Server={1}; Data Source={2}", "welnoRen Shared List", Environment.MachineName, listName);
		}

		public static bool IsSharedListConnectString(string connectString)
		{
            // The match must be at the very start, with any spaces around '=', and the value must
            // end at ';' or at the end of the string. A null string makes Match throw.
            var exp = new Regex(string.Format("^Provider\\s*=\\s*{0}\\s*(;|$)", "welnoRen Shared List"));

			return exp.Match(connectString).Success;
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="List"/> items.
	/// </summary>
	[Serializable]
	public abstract class ListCollection<T> : MoveableList<T>, ICloneable where T : List
	{
		#region Constructors and destructor
		[NonSerialized]
		private Mailing _mailing;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ListCollection{T}"/> class that is empty and has the default initial capacity.
		/// </summary>
		/// <param name="mailing">A <see cref="Mailing"/> object reference to the owner mailing object.</param>
		protected ListCollection(Mailing mailing) : this(mailing, 16)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ListCollection{T}"/> class that is empty and has the specified initial capacity.
		/// </summary>
		/// <param name="mailing">A <see cref="Mailing"/> object reference to the owner mailing object.</param>
		/// <param name="capacity">The initial number of elements that the <see cref="ListCollection{T}"/> can contain.</param>
		protected ListCollection(Mailing mailing, int capacity) : base(capacity)
		{
			if (mailing == null)
			{
                throw new ArgumentNullException("mailing");
			}

			_mailing = mailing;
		}
		#endregion

		#region Properties
		protected abstract string DefaultListNameResource
		{
			get;
		}

		protected abstract string ListsElement
		{
			get;
		}

		public abstract ListType Type
		{
			get;
		}


		#endregion

		/// <summary>
		/// Gets or sets the <typeparamref name="T"/> with the specified name.
		/// </summary>
		public virtual T this[string name]
		{
			[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Performance reasons: Item inherited from a CollectionBase.")]
			get
			{
				foreach (T mlg in this)
				{
					if (String.Compare(mlg.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return mlg;
					}
				}
				return null;
			}
			set
			{
				// Replacing an item by name needs an existing item of that name; otherwise this
				// throws rather than adding one.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				T current = this[name];
				
				if (current == null)
				{
					throw new ArgumentOutOfRangeException("name");
				}

				int i = IndexOf(current);
				
				if (i == -1)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				this[i] = value;
			}
		}

		#region Internal and protected methods
		/// <summary>
		/// Gets the next list default name.
		/// </summary>
		public string DefaultListName
		{
			get
			{
				// Numbering starts at 2 so the second default name reads as "Name (2)"; the first
				// free name is returned.
				int i = 2;
				string newName = Resource.GetString(DefaultListNameResource);
				string fmt = newName + " ({0})";
				// The lookup ignores case, so an existing list named with different case also
				// counts as taken.
				while (this[newName] != null)
				{
					newName = string.Format(System.Globalization.CultureInfo.InvariantCulture, fmt, i++);
				}
				return newName;
			}
		}
		#endregion

		#region Implementation of IXmlSerializable
		internal bool Load(XmlNode node)
		{
			if (node == null)
			{
				return false;
			}

			foreach (XmlNode child in node.ChildNodes)
			{
				XmlElement element = child as XmlElement;
				if (element != null)
				{
					// Each T needs a public constructor that takes a Mailing, or CreateInstance
					// throws.
					T newMlgLst = (T)Activator.CreateInstance(typeof(T), _mailing);
					List dt = newMlgLst as List;
					if (dt != null)
					{
						// The return value of Load is ignored, so an element that fails to load is
						// still added with default values.
						dt.Load(element);
					}
					base.Add(newMlgLst);
				}
			}

			return true;
		}

		internal void Save(XmlElement parent)
		{
			XmlHelper helper = new XmlHelper(parent);
			// Rebuild presumably recreates the container element, so lists removed from the
			// collection disappear from the saved XML.
			XmlElement element = helper.Rebuild(ListsElement) as XmlElement;
			foreach (T list in this)
			{
				List dataSource = list as List;
				if (dataSource != null)
				{
					dataSource.Save(element);
				}
			}
		}
		#endregion

		#region Implementation of ICloneable
		/// <summary>
		/// Creates a shallow copy of the current <see cref="Object"/>.
		/// </summary>
		/// <returns>An object copy of this instance.</returns>
		public object Clone()
		{
			return MemberwiseClone();
		}
		#endregion
	}
}
