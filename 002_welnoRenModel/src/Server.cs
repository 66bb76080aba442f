using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using welnoRenSrv;

namespace welnoRen.Model
{
	/// <summary>
	/// One session's connection to the mail engine: its accounts, licence, charsets and branding,
	/// and the settings of the installation (HKLM\Software\Active+\welnoRen). What the engine tells
	/// about mailings reaches the session as MailingAdded and MailingClosed, raised before the
	/// engine call that caused them returns.
	/// </summary>
	public sealed class Server : IDisposable
	{
		private MilMailerClass _milMailer;
		private readonly AccountFactory _accountFactory;
		private License _license;
		private CharsetManager _charsetManager;
		private PrivateLabel _privateLabel;
		private ConnectionState _connectionState;
		private IList<CultureInfo> _cultures;

		public event MailingEventHandler MailingAdded;
		public event MailingEventHandler MailingClosed;

		public Server()
		{
			_milMailer = new MilMailerClass();
			_milMailer.OnMailingEvent += OnMailingEvent;
			_accountFactory = new AccountFactory(this);
		}

		#region Instance members
		internal AccountFactory AccountFactory
		{
			get { return _accountFactory; }
		}

		public AccountDictionary Accounts
		{
			get { return _accountFactory.Accounts; }
		}

		internal IMilMailer MilMailer
		{
			get { return _milMailer; }
		}

		public License License
		{
			get
			{
				if (_license == null)
					_license = new License();
				return _license;
			}
		}

		public CharsetManager CharsetManager
		{
			get
			{
				if (_charsetManager == null)
					_charsetManager = new CharsetManager();
				return _charsetManager;
			}
		}

		public PrivateLabel PrivateLabel
		{
			get
			{
				if (_privateLabel == null)
					_privateLabel = new PrivateLabel(this);
				return _privateLabel;
			}
		}

		/// <summary>
		/// Unloading once the engine has said it closes; the session then drops this server.
		/// </summary>
		public ConnectionState ConnectionState
		{
			get { return _connectionState; }
		}

		/// <summary>
		/// Whether the mailer only simulates sending (SimulateOutgoing of the Mailer settings, on
		/// unless set to 0).
		/// </summary>
		public bool SimulateMode
		{
			get { return GetFlag(Constants.welnoRenMailerRegistryKey, Constants.SimulateOutgoingRegistryValue, true); }
		}

		/// <summary>
		/// The cultures a mailing can be rendered in.
		/// </summary>
		public IList<CultureInfo> Cultures
		{
			get
			{
				if (_cultures == null)
				{
					List<CultureInfo> cultures = new List<CultureInfo>(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
					cultures.Sort(delegate(CultureInfo a, CultureInfo b) { return a.LCID.CompareTo(b.LCID); });
					_cultures = cultures.AsReadOnly();
				}
				return _cultures;
			}
		}

		/// <summary>
		/// The account of an id "account" or "account\mailing", or null.
		/// </summary>
		public Account GetAccount(string id)
		{
			return Common.GetAccount(this, id);
		}

		/// <summary>
		/// The mailing of an id "account\mailing", or null.
		/// </summary>
		public Mailing GetMailing(string id)
		{
			return Common.GetMailing(this, id);
		}

		public Mailing[] GetAllMailings()
		{
			List<Mailing> mailings = new List<Mailing>();
			foreach (Account account in Accounts.Values)
				mailings.AddRange(account.Mailings.Values);
			return mailings.ToArray();
		}

		/// <summary>
		/// Sends a previewed message to one receiver through an outgoing queue.
		/// </summary>
		public void SendMessage(string outgoingQueue, MessagePreview message, string receiver)
		{
			_milMailer.SendMessage(outgoingQueue, message.MilMessage, receiver);
		}

		/// <summary>
		/// Turns the engine's notifications into the server's events and into the states of the
		/// mailings this session holds.
		/// </summary>
		private void OnMailingEvent(int status, string mailingId)
		{
			switch ((MailingEventStatus) status)
			{
				case MailingEventStatus.MailingOpen:
				case MailingEventStatus.MailingCreate:
					Raise(MailingAdded, mailingId);
					break;
				case MailingEventStatus.MailingClose:
				case MailingEventStatus.MailingDeleteCompleted:
					Raise(MailingClosed, mailingId);
					break;
				case MailingEventStatus.MailingRenderStatus:
				case MailingEventStatus.MailingMailerStatus:
				case MailingEventStatus.MailingLogChange:
					Mailing mailing = GetMailing(mailingId);
					if (mailing == null)
						break;
					mailing.RefreshRenderMailerStatuses();
					if (status == (int) MailingEventStatus.MailingRenderStatus)
						mailing.NotifyRender();
					else if (status == (int) MailingEventStatus.MailingMailerStatus)
						mailing.NotifyMailer();
					else
						mailing.LogDirty = true;
					break;
				case MailingEventStatus.ServerClose:
					_connectionState = ConnectionState.Unloading;
					break;
			}
		}

		private void Raise(MailingEventHandler handler, string mailingId)
		{
			if (handler != null)
				handler(this, new MailingEventArgs(Common.GetMailingName(mailingId), mailingId.Substring(0, mailingId.IndexOf(Constants.AccountMailingSeparator))));
		}

		public void Dispose()
		{
			if (_milMailer != null)
			{
				_milMailer.OnMailingEvent -= OnMailingEvent;
				_milMailer = null;
			}
			_accountFactory.Dispose();
			if (_license != null)
			{
				_license.Dispose();
				_license = null;
			}
		}
		#endregion

		#region Settings
		private static object GetValue(string key, string name)
		{
			using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(key))
				return registryKey == null ? null : registryKey.GetValue(name);
		}

		private static string GetString(string name)
		{
			string value = GetValue(Constants.welnoRenRegistryKey, name) as string;
			return string.IsNullOrEmpty(value) ? null : value;
		}

		private static bool GetFlag(string key, string name, bool defaultValue)
		{
			object value = GetValue(key, name);
			return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0;
		}

		public static bool HideRememberMe
		{
			get { return GetFlag(Constants.welnoRenRegistryKey, Constants.HideRememberMeValue, false); }
		}

		/// <summary>
		/// True when FormAuthentication is set to 0: the site then signs nobody in.
		/// </summary>
		public static bool IsFormAuthenticationDisabled()
		{
			return !GetFlag(Constants.welnoRenRegistryKey, Constants.FormAuthentication, true);
		}

		/// <summary>
		/// Markup added to the head of every page, or null.
		/// </summary>
		public static string EwcHeadInclude
		{
			get { return GetString(Constants.EwcHeadInclude); }
		}

		public static bool BugReportEnabled
		{
			get { return !GetFlag(Constants.welnoRenRegistryKey, Constants.DisableBugReportRegistryValue, false); }
		}

		public static string OptInWebSiteUrl
		{
			get { return GetString(Constants.OptInRegistryValue) ?? Constants.OptInWebSiteUrl; }
		}

		public static string welnoRenOptInServiceWebSiteUrl
		{
			get { return GetString(Constants.welnoRenOptInServiceRegistryValue) ?? Constants.welnoRenOptInServiceWebSiteUrl; }
		}

		/// <summary>
		/// The list web service below the opt-in service's site.
		/// </summary>
		public static string welnoRenOptInServiceListWebServiceUrl
		{
			get
			{
				string site = GetString(Constants.welnoRenOptInServiceRegistryValue);
				return site == null ? Constants.welnoRenOptInServiceListWebServiceUrl : site.TrimEnd('/') + "/services/list.asmx";
			}
		}

		public static bool HasPixiInstalled
		{
			get
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Constants.PixiRegistryKey))
					return key != null;
			}
		}

		/// <summary>
		/// The engine's root folder (RootDir); it must exist.
		/// </summary>
		private static string RootDirectory
		{
			get
			{
				string root = GetString(Constants.RootDirRegistryValue);
				Common.CheckCriticalDirectory(root);
				return root;
			}
		}

		public static string BinDirectory
		{
			get { return Path.Combine(RootDirectory, Constants.BinaryFolder); }
		}

		/// <summary>
		/// The folder of the accounts and mailings: PubDir, else RootDir\pub.
		/// </summary>
		public static string PubDirectory
		{
			get { return GetString(Constants.PubDirRegistryValue) ?? Path.Combine(RootDirectory, Constants.PubFolder); }
		}

		public static string TemporaryPath
		{
			get { return Path.GetTempPath(); }
		}

		/// <summary>
		/// The script every new mailing starts with.
		/// </summary>
		public static string GlobalScriptFullName
		{
			get { return Path.Combine(BinDirectory, Constants.GlobalScriptFile); }
		}

		/// <summary>
		/// The samples of the folders of RootDir\samples.
		/// </summary>
		public static IList<Sample> Samples
		{
			get
			{
				List<Sample> samples = new List<Sample>();
				string directory = Path.Combine(RootDirectory, "samples");
				if (Directory.Exists(directory))
				{
					string[] folders = Directory.GetDirectories(directory);
					Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
					foreach (string folder in folders)
						samples.Add(new Sample(folder));
				}
				return samples;
			}
		}
		#endregion
	}
}
