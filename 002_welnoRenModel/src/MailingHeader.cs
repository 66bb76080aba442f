/*
 * Holds a mailing's header values: SMTP sender, From, Reply-To, organization, subject, priority
 * and dating mode. Load fills every property from a Header XML node and falls back to defaults
 * when the node is absent. Save rebuilds the Header element under a parent and writes each value
 * back. Priority and dating are stored as integers, while the other values are stored as text.
 */
using System.Xml;

namespace welnoRen.Model {
	public class MailingHeader {

		#region Members

		protected Mailing _oMailing;

		protected string _sSmtpSender;
		protected string _sFrom;
		protected string _sReplyTo;
		protected string _sOrganization;
		protected string _sSubject;
		protected MessagePriority _ePriority;
		protected MessageDateSet _eMessageDating;

		protected const string SenderElement = "Sender";
		protected const string FromElement = "From";
		protected const string ReplyToElement = "ReplyTo";
		protected const string OrganizationElement = "Organization";
		protected const string SubjectElement = "Subject";
		protected const string PriorityElement = "Priority";
		protected const string MailDateElement = "MailDate";
		#endregion

		#region Constructors

		internal MailingHeader(Mailing mlg) {

			_oMailing = mlg;
		}
		#endregion

		#region Properties

		public string SmtpSender {

			get { return _sSmtpSender; }
			set { _sSmtpSender = value;	}
		}

		public string From {

			get { return _sFrom; }
			set { _sFrom = value; }
		}

		public string ReplyTo {

			get { return _sReplyTo; }
			set { _sReplyTo = value; }
		}

		public string Organization {

			get { return _sOrganization; }
			set { _sOrganization = value; }
		}

		public string Subject {

			get { return _sSubject; }
			set { _sSubject = value; }
		}

		public MessagePriority Priority {

			get { return _ePriority; }
			set { _ePriority = value; }
		}

		public MessageDateSet MessageDating {

			get { return _eMessageDating; }
			set { _eMessageDating = value; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns true on every path. A null or non-element node is replaced by a new, detached
		/// Header element, so every field gets its default: empty strings, Normal priority and Now
		/// dating.
		/// </summary>
		internal bool Load(XmlNode node) {

			XmlElement oElement = node as XmlElement;

			if (oElement == null)
				oElement = _oMailing.ProjectDocument.Document.CreateElement("Header");

			XmlHelper oHelper = new XmlHelper(oElement);

			SmtpSender = oHelper.GetValue(SenderElement, string.Empty);
			From = oHelper.GetValue(FromElement, string.Empty);
			ReplyTo = oHelper.GetValue(ReplyToElement, string.Empty);
			Organization = oHelper.GetValue(OrganizationElement, string.Empty);
			Subject = oHelper.GetValue(SubjectElement, string.Empty);
			// The cast accepts any stored integer, including one with no named enum member, and
			// passes it through unchanged.
			Priority = (MessagePriority)oHelper.GetValue(PriorityElement, (int)MessagePriority.Normal);
			MessageDating = (MessageDateSet)oHelper.GetValue(MailDateElement, (int)MessageDateSet.Now);

			return true;
		}

		internal void Save(XmlElement parent) {

			XmlHelper oHelper = new XmlHelper(parent);
			// No AppendChild follows, unlike the S/MIME and SMS savers, so the values go straight
			// into whatever element Rebuild returns for the parent.
			XmlHelper oHeader = new XmlHelper(oHelper.Rebuild("Header") as XmlElement);

			oHeader.SetValue(SenderElement, SmtpSender, true);
			oHeader.SetValue(FromElement, From, true);
			oHeader.SetValue(ReplyToElement, ReplyTo, true);
			oHeader.SetValue(OrganizationElement, Organization, true);
			oHeader.SetValue(SubjectElement, Subject, true);
			oHeader.SetValue(PriorityElement, (int)Priority, true);
			oHeader.SetValue(MailDateElement, (int)MessageDating, true);
		}
		#endregion
	}
}
