/*
 * Holds a mailing's message-statistics settings: whether statistics are recorded, the list columns
 * to record, and the tracking settings. Load reads them from a "Statistics" element, or, for
 * projects older than 1.4, from the older "Tracking" element. Save always rebuilds "Statistics"
 * from scratch. Columns stay a raw string until ListsColumns is first read. Tracking is created
 * and loaded on first use, and only for accounts allowed to view mailings or tracking.
 */
using System;
using System.Xml;
using welnoRen.Model.Tracking;

namespace welnoRen.Model
{
	public sealed class MessagesStatistics
	{
		private const string EnabledElement = "Enabled";
		private const string FieldsElement = "Fields";

		private Boolean _recordMessagesStatistics;
		private readonly Mailing _mailing;
		private String _columnsString;
		private ListColumnDictionary _listsColumns;
		private Tracking.Tracking _tracking;

		internal MessagesStatistics(Mailing mailing)
		{
			if (mailing == null)
				throw new ArgumentNullException("mailing");

			_mailing = mailing;
			// Recording is on until Load reads a stored setting.
			_recordMessagesStatistics = true;
		}

		public Boolean RecordMessagesStatistics
		{
			get { return _recordMessagesStatistics; }
			set { _recordMessagesStatistics = value; }
		}

		public ListColumnDictionary ListsColumns
		{
			get
			{
				// Parsed once on first read; after that Save writes this object's ToString instead
				// of the raw string.
				if (_listsColumns == null)
					_listsColumns = ListColumnDictionary.GetFromString(this.Mailing, _columnsString);

				return _listsColumns;
			}
		}

		public Tracking.Tracking Tracking
		{
			get
			{
				Security security = _mailing.Account.Security;
				// With neither right the property is null, and Load and Save then skip the
				// tracking settings.
				if (!security.ViewMailings && !security.ViewTracking)
					return null;
				if (_tracking == null)
				{
					_tracking = new Tracking.Tracking(this);
					_tracking.Load(_mailing.RootNode.SelectSingleNode("Statistics"));
				}
				return _tracking;
			}
		}

		public Mailing Mailing
		{
			get { return _mailing; }
		}
		#region Load & Save

		internal Boolean Load(XmlNode node)
		{
			// A missing node is replaced by a new unattached element, so every lookup below falls
			// back to its default.
			XmlHelper helper = new XmlHelper((node as XmlElement) ?? Mailing.ProjectDocument.Document.CreateElement("Statistics"));
			if (this.Mailing.Project.Version < new Version("1.4"))
			{
				XmlElement element = _mailing.RootNode.SelectSingleNode("Tracking") as XmlElement;
				if (element != null)
				{
					XmlHelper helper2 = new XmlHelper(element);
					// The old format stores an integer: any value other than 0 enables recording.
					RecordMessagesStatistics = helper2.GetValue("Enable", 0) != 0;
					_columnsString = helper.GetValue(FieldsElement, String.Empty);
					if (this.Tracking != null)
						this.Tracking.Mode = TrackingMode.Opens | TrackingMode.Clicks;
				}
			}
			else
			{
				// The newer format compares only the first character with '1'; a missing or empty
				// node reads as '0'.
				RecordMessagesStatistics = helper.GetValue(EnabledElement, '0') == '1';
				_columnsString = helper.GetValue(FieldsElement, String.Empty);
				if (this.Tracking != null)
					this.Tracking.Load(node);
			}

			return true;
		}

		internal void Save(XmlElement owner)
		{
			XmlHelper helper = new XmlHelper(owner);
			// Rebuild deletes any existing "Statistics" child and creates an empty one, so no
			// stale values survive a save.
			XmlElement element = helper.Rebuild("Statistics") as XmlElement;
			helper = new XmlHelper(element);

			helper.SetValue(EnabledElement, RecordMessagesStatistics ? '1' : '0', true);
			if (this.Tracking != null)
				this.Tracking.Save(element);

			// If the columns were never parsed, the loaded string is written back unchanged.
			if (_listsColumns == null)
				helper.SetValue(FieldsElement, _columnsString, true);
			else
				helper.SetValue(FieldsElement, _listsColumns.ToString(), true);

			if (element != null)
				owner.AppendChild(element);
		}
		#endregion
	}
}
