/*
 * Reads a mailing's log as XML from its mailer object. The constructor and Clear cache up to
 * TruncatedLength characters of log text, the full size and a truncated flag. GetBytes asks again,
 * passing the cached size, to get the whole text. LogString decodes the cached bytes. Clear
 * empties the log and then reloads the cache.
 */
using ActivePlus.Text;

namespace welnoRen.Model {
	public sealed class Log {

		const string RootElement = "xemill";
		const string TextElement = "text";
		const string SizeElement = "size";
		const string TruncatedElement = "truncated";
		const int TruncatedLength = 64000;

		readonly Mailing _mailing;

		bool _truncated;
		byte[] _buffer;
		int _length;

		internal Log(Mailing mailing) {

			_mailing = mailing;
			Refresh();
		}

		public string LogString {

			get {

				if (_buffer == null) {

					return null;
				}

				return StringUtility.GetDecodedString(_buffer);
			}
		}

		public long Length {

			get {

				return _length;
			}
		}

		public bool Truncated {

			get {

				return _truncated;
			}
		}

		public override string ToString() {

			return LogString;
		}

		public void Clear() {

			_mailing.MilMailerMailing.ClearLog();
			Refresh();
		}

		public byte[] GetBytes() {

			XmlHelper oHelper = new XmlHelper(_mailing.MilMailerMailing.GetLog(_length), string.Format("{0}/{1}", RootElement, TextElement));

			return System.Text.Encoding.Default.GetBytes(oHelper.RootNode.InnerText);
		}

		/// <summary>
		/// Expects an xemill root element with text, size and truncated children. If one is
		/// missing, SelectSingleNode returns null and the InnerText access throws. The truncated
		/// flag matches yes in any case, and a non-numeric size makes int.Parse throw.
		/// </summary>
		void Refresh() {

			XmlHelper oHelper = new XmlHelper(_mailing.MilMailerMailing.GetLog(TruncatedLength), RootElement);

			_buffer = System.Text.Encoding.Default.GetBytes(oHelper.RootNode.SelectSingleNode(TextElement).InnerText);
			_length = int.Parse(oHelper.RootNode.SelectSingleNode(SizeElement).InnerText);
			_truncated = (string.Compare(oHelper.RootNode.SelectSingleNode(TruncatedElement).InnerText, "yes", true) == 0);
		}
	}
}
