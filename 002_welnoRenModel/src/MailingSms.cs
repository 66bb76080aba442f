/*
 * Holds where a mailing's SMS text is taken from (subject, text body, or both) and the separator
 * used between them. Both are stored as lowercase tokens in an Sms XML element. Load maps tokens
 * to enum values, falling back to Body and CarriageReturn for anything unrecognised. Save rebuilds
 * the element, writes the tokens and appends the element to the parent.
 */
using System.Xml;
using ActivePlus.Text;

namespace welnoRen.Model {
	public class MailingSms {

		#region Members

		protected Mailing _oMailing;

		protected SmsLocation _eLocation;
		protected SmsSeparator _eSeparator;

		protected const string LocationElement = "MessageLocation";
		protected const string SeparatorElement = "SeparationChar";

		protected const string LocationSubject = "subject";
		protected const string LocationBody = "textbody";
		protected const string LocationSubjectBody = "subjectandbody";

		protected const string SeparatorSpace = "space";
		protected const string SeparatorLineBreak = "carriagereturn";
		#endregion

		#region Constructors

		public MailingSms(Mailing mlg) {

			_oMailing = mlg;
		}
		#endregion

		#region Properties

		public SmsSeparator Separator {

			get { return _eSeparator; }
			set { _eSeparator = value; }
		}

		public SmsLocation Location {

			get { return _eLocation; }
			set { _eLocation = value; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Always returns true. With no element, the defaults passed to GetValue give Body and
		/// CarriageReturn.
		/// </summary>
		internal bool Load(XmlNode node) {

			XmlElement oElement = node as XmlElement;

			if (oElement == null)
				oElement = _oMailing.ProjectDocument.Document.CreateElement("Sms");

			XmlHelper oHelper = new XmlHelper(oElement);

			Location = GetLocation(oHelper.GetValue(LocationElement, LocationBody));
			Separator = GetSeparator(oHelper.GetValue(SeparatorElement, SeparatorLineBreak));

			return true;
		}

		internal void Save(XmlElement parent) {

			XmlHelper oHelper = new XmlHelper(parent);
			XmlElement oElement = oHelper.Rebuild("Sms") as XmlElement;
			oHelper = new XmlHelper(oElement);

			oHelper.SetValue(LocationElement, GetLocation(Location));
			oHelper.SetValue(SeparatorElement, GetSeparator(Separator));

			// AppendChild moves the element if Rebuild had already attached it, so Sms ends up as
			// the parent's last child.
			parent.AppendChild(oElement);
		}

		/// <summary>
		/// Compares ignoring case under the current culture. For example, SUBJECT gives Subject,
		/// SubjectAndBody gives SubjectAndBody, and null, body or any other text gives Body.
		/// </summary>
		protected SmsLocation GetLocation(string location) {

			if (string.Compare(location, LocationSubject, true) == 0)
				return SmsLocation.Subject;

			if (string.Compare(location, LocationSubjectBody, true) == 0)
				return SmsLocation.SubjectAndBody;

			return SmsLocation.Body;
		}

		protected string GetLocation(SmsLocation location) {

			switch (location) {

				default:
				case SmsLocation.Body:
					return LocationBody;

				case SmsLocation.Subject:
					return LocationSubject;

				case SmsLocation.SubjectAndBody:
					return LocationSubjectBody;
			}
		}

		/// <summary>
		/// Only space, in any case, selects Space. Everything else, including null or tab, gives
		/// CarriageReturn.
		/// </summary>
		protected SmsSeparator GetSeparator(string separator) {

			if (string.Compare(separator, SeparatorSpace, true) == 0)
				return SmsSeparator.Space;

			return SmsSeparator.CarriageReturn;
		}

		protected string GetSeparator(SmsSeparator separator) {

			if (separator == SmsSeparator.Space)
				return SeparatorSpace;

			return SeparatorLineBreak;
		}
		#endregion
	}
}
