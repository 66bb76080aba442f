/*
 * Holds delivery-status notification criteria: whether a notification is expected, which action
 * kinds match (delivered, failed, relayed, delayed, expanded, or any), and an optional status code
 * with a comment. Load turns the comma-separated actions attribute into flags and pulls the status
 * and comment out of the status attribute with a regular expression. Save writes the same fields
 * back in the forms that Load reads. ToString and GetActionsString build a localized description
 * from the flags.
 */
using System;
using System.Xml;
using welnoRen.Resources;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;

namespace welnoRen.Model
{
	/// <summary>
	/// Dsn condition - contains DSN information.
	/// </summary>
	[Serializable]
	public class DsnCondition : IncomingCondition
	{
		#region "Attributes"
		protected const string ActionsAttribute = "actions";
		protected const string DsnAttribute = "dsn";
		protected const string DeliveredAttributeValue = "delivered";
		protected const string FailedAttributeValue = "failed";
		protected const string RelayedAttributeValue = "relayed";
		protected const string DelayedAttributeValue = "delayed";
		protected const string ExpandedAttributeValue = "expanded";
		protected const string AnyAttributeValue = "any";
		protected const string StatusAttributeValue = "status";
		protected bool _bDelivered;
		protected bool _bFailed;
		protected bool _bRelayed;
		protected bool _bDelayed;
		protected bool _bExpanded;
		protected bool _bAny;
		protected bool _bDsn;
		protected string _sDsnStatus;
		protected string _sDsnComment;
		#endregion

		#region "Constructor"

		public DsnCondition()
			: base()
		{
			// A new condition selects Failed only. Dsn stays false, so ToString reports that no
			// notification is expected.
			Failed = true;
		}

		#endregion

		#region "Properties"

		public bool Dsn
		{
			get { return _bDsn; }
			set { _bDsn = value; }
		}
		
		public bool Delivered
		{
			get { return _bDelivered; }
			set { _bDelivered = value; }
		}

		public bool Failed
		{
			get { return _bFailed; }
			set { _bFailed = value; }
		}

		public bool Relayed
		{
			get { return _bRelayed; }
			set { _bRelayed = value; }
		}

		public bool Delayed
		{
			get { return _bDelayed; }
			set { _bDelayed = value; }
		}

		public bool Expanded
		{
			get { return _bExpanded; }
			set { _bExpanded = value; }
		}

		public bool Any
		{
			get { return _bAny; }
			set { _bAny = value; }
		}

		/// <summary>
		/// Gets the condition label.
		/// </summary>
		public override string Label
		{
			get { return Resource.GetString("OptIncCondDsn"); }
		}

		public string DsnStatus
		{
			get { return _sDsnStatus; }
			set { _sDsnStatus = value; }
		}

		public string DsnComment
		{
			get { return _sDsnComment; }
			set { _sDsnComment = value; }
		}

		public bool MatchingStatus
		{
			// True only when a status code is set. An empty string counts as no status.
			get { return (!string.IsNullOrEmpty(_sDsnStatus)); }
		}

		#endregion

		#region "Implementation"

		internal override bool Load(XmlNode node)
		{
			XmlElement element = node as XmlElement;

			if (element == null)
				return false;

			// A case-sensitive comparison: any value other than YesAttributeValue, including a
			// missing attribute, gives false.
			Dsn = String.Compare(element.GetAttribute(DsnAttribute), YesAttributeValue) == 0;
			// The tokens are trimmed and lower-cased, so " Failed " sets Failed. Unknown tokens
			// are ignored.
			ArrayList actions = GetActions(element.GetAttribute(ActionsAttribute));
			Delivered = (actions.IndexOf(DeliveredAttributeValue) > -1);
			Failed = (actions.IndexOf(FailedAttributeValue) > -1);
			Relayed = (actions.IndexOf(RelayedAttributeValue) > -1);
			Delayed = (actions.IndexOf(DelayedAttributeValue) > -1);
			Expanded = (actions.IndexOf(ExpandedAttributeValue) > -1);
			Any = (actions.IndexOf(AnyAttributeValue) > -1);
			string status = element.GetAttribute(StatusAttributeValue, String.Empty);
			if (!String.IsNullOrEmpty(status))
			{
				// Group 1 is a run of digits, dots and asterisks. Group 2 is an optional comment
				// in parentheses. For example, "5.1.1 (user unknown)" gives status "5.1.1" and
				// comment "user unknown". Only the first match is used.
				Regex statRegex = new Regex(@"([0-9\.\*]+)\s?(?:\(([^\)]*)?\))?");
				MatchCollection matches = statRegex.Matches(status);
				if (matches.Count > 0)
				{
					Match m = matches[0];

					// Groups.Count comes from the pattern's groups, so these checks pass for any
					// match. With no parenthesised part, group 2's Value is empty.
					if (m.Groups.Count > 1)
					{
						_sDsnStatus = m.Groups[1].Value;
						if (m.Groups.Count > 2)
						{
							_sDsnComment = m.Groups[2].Value;
						}
					}
				}
			}
			return true;
		}

		internal override void Save(XmlElement parent)
		{
			XmlElement child = parent.OwnerDocument.CreateElement(DsnElement);

			child.SetAttribute(DsnAttribute, Dsn ? YesAttributeValue : NoAttributeValue);
			child.SetAttribute(ActionsAttribute, GetActions());
			// Writes "status (comment)" when a comment exists, which is the form the Load regex
			// splits apart. Otherwise the bare status is written.
			if (!string.IsNullOrEmpty(DsnComment))
			{
				child.SetAttribute(StatusAttributeValue, string.Format("{0} ({1})", DsnStatus, DsnComment));
			}
			else
			{
				child.SetAttribute(StatusAttributeValue, DsnStatus);
			}
			parent.AppendChild(child);
		}

		public override string ToString()
		{
			// A disabled notification overrides every flag, and Any overrides the individual
			// action flags.
			if (!Dsn)
				return Resource.GetString("OptIncCondNoDsn");
			if (Any)
				return String.Format(Resource.GetString("OptIncCondDsnFmt"), Resource.GetString("OptIncCondDsnAny"));

			return String.Format(Resource.GetString("OptIncCondDsnFmt"), GetActionsString());
		}

		/// <summary>
		/// Joins the localized names of the set flags with commas, trims stray commas, then
		/// replaces the last comma with a spaced localized "Or". For example, Delivered, Failed and
		/// Delayed give "Delivered,Failed,Delayed", which becomes "Delivered,Failed Or Delayed".
		/// </summary>
		protected string GetActionsString()
		{
			StringBuilder sb = new StringBuilder();

			if (Delivered)
			{
				sb.Append(Resource.GetString("OptIncCondDsnDelivered"));
				sb.Append(",");
			}
			if (Failed)
			{
				sb.Append(Resource.GetString("OptIncCondDsnFailed"));
				sb.Append(",");
			}
			if (Relayed)
			{
				sb.Append(Resource.GetString("OptIncCondDsnRelayed"));
				sb.Append(",");
			}
			if (Delayed)
			{
				sb.Append(Resource.GetString("OptIncCondDsnDelayed"));
				sb.Append(",");
			}
			if (Expanded)
			{
				sb.Append(Resource.GetString("OptIncCondDsnExpanded"));
			}
			// Every flag except Expanded appends a trailing comma. Trimming removes it when
			// Expanded is not set.
			sb = new StringBuilder(sb.ToString().Trim(','));
			int pos = sb.ToString().LastIndexOf(",");
			if (pos > -1)
			{
				StringBuilder sbTemp = new StringBuilder();
				for (int i = 0; i < sb.Length; i++)
				{
					if (i != pos)
					{
						sbTemp.Append(sb[i]);
					}
					else
					{
						sbTemp.Append(" ");
						sbTemp.Append(Resource.GetString("Or"));
						sbTemp.Append(" ");
					}
				}
				sb = sbTemp;
			}
			return sb.ToString();
		}

		protected string GetActions()
		{
			// "any" is written alone and the individual flags are not saved. On load, the flags
			// then read back false and only Any is true.
			if (Any)
				return AnyAttributeValue;
			StringBuilder sb = new StringBuilder();
			if (Delivered)
			{
				sb.Append(DeliveredAttributeValue);
				sb.Append(",");
			}
			if (Failed)
			{
				sb.Append(FailedAttributeValue);
				sb.Append(",");
			}
			if (Relayed)
			{
				sb.Append(RelayedAttributeValue);
				sb.Append(",");
			}
			if (Delayed)
			{
				sb.Append(DelayedAttributeValue);
				sb.Append(",");
			}
			if (Expanded)
			{
				sb.Append(ExpandedAttributeValue);
			}
			
			// For example, Failed and Delayed give "failed,delayed". With no flags set the result
			// is an empty string.
			return sb.ToString().Trim(',');
		}

		protected static ArrayList GetActions(string actions)
		{
			// A missing or empty attribute gives an empty list, so every action flag loads as
			// false.
			if (string.IsNullOrEmpty(actions))
				return new ArrayList(0);
			string[] ar = actions.Split(',');
			ArrayList retVal = new ArrayList(ar.Length);
			foreach (string a in ar)
				retVal.Add(a.Trim().ToLower());
			return retVal;
		}

		#endregion
	}
}
