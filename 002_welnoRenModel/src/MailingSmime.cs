/*
 * Holds a mailing's S/MIME settings: the signature mode, whether to encrypt, the encryption
 * algorithm, and what to do when signing or encrypting fails. These settings are stored as
 * lowercase tokens in an SMime XML element. Load reads each token with a default and maps it
 * through the string-to-enum helpers. Save rebuilds the element, writes tokens through the
 * enum-to-string helpers and appends the element to the parent. Unknown tokens fall back to a
 * default instead of failing. The one exception is the string-to-enum signature and algorithm
 * helpers, which throw on a null or empty token.
 */
using System;
using System.Xml;

namespace welnoRen.Model {

	public class MailingSmime {

		#region Members

		protected Mailing _oMailing;

		protected DigitallySign _eSignature;
		protected EncryptionAlgorithm _eEncryption;
		protected ActionOnError _eSignFailure;
		protected ActionOnError _eEncryptFailure;
		protected bool _bEncrypted;

		protected const string SignElement = "Sign";
		protected const string EncryptElement = "Encrypt";
		protected const string OnFailedSignElement = "OnFailedSign";
		protected const string EncryptAlgorithmElement = "EncryptAlgorithm";
		protected const string OnFailedEncryptElement = "OnFailedEncrypt";

		protected const string Ignore = "ignore";
		protected const string AbortMail = "abortmail";
		protected const string AbortMailing = "abortmailing";

		protected const string No = "no";
		protected const string Yes = "yes";

		protected const string Bit168_3DES = "3des";
		protected const string Bit128_RSARC2 = "rsa-rc2-128";
		protected const string Bit128_RSARC4 = "rsa-rc4-128";
		protected const string Bit40_RSARC2 = "rsa-rc2-40";
		protected const string Bit40_RSARC4 = "rsa-rc4-40";
		protected const string Bit56_DES = "des";
		protected const string Bit56_RSARC2 = "rsa-rc2-56";
		protected const string Bit56_RSARC4 = "rsa-rc4-56";

		protected const string Clear = "clear";
		protected const string Opaque = "opaque";
		#endregion

		#region Constructors

		internal MailingSmime(Mailing mlg) {

			_oMailing = mlg;
		}
		#endregion

		#region Properties

		public DigitallySign MessageSignature {

			get { return _eSignature; }
			set { _eSignature = value; }
		}

		public bool Encrypted {

			get { return _bEncrypted; }
			set { _bEncrypted = value;	}
		}

		public ActionOnError SignFailure {

			get { return _eSignFailure; }
			set { _eSignFailure = value;	}
		}

		public EncryptionAlgorithm MessageEncryption {

			get { return _eEncryption; }
			set { _eEncryption = value; }
		}

		public ActionOnError EncryptFailure {

			get { return _eEncryptFailure; }
			set { _eEncryptFailure = value; }
		}
		#endregion

		#region Methods

		public bool IsSigned() {

			return MessageSignature != DigitallySign.No;
		}

		/// <summary>
		/// DigitallySign.No counts as clear too, so with No this returns true while IsSigned
		/// returns false.
		/// </summary>
		public bool IsClearSignature() {

			return ((MessageSignature == DigitallySign.Clear) || (MessageSignature == DigitallySign.No));
		}

		public bool IsOpaqueSignature() {

			return (MessageSignature == DigitallySign.Opaque);
		}

		/// <summary>
		/// Always returns true. Without an element, the defaults are: no signature, Ignore for both
		/// failure actions, not encrypted, and 3DES.
		/// </summary>
		internal bool Load(XmlNode node) {

			XmlElement	oElement = node as XmlElement;

			if (oElement == null)
				oElement = _oMailing.ProjectDocument.Document.CreateElement("SMime");

			XmlHelper oHelper = new XmlHelper(oElement);

			MessageSignature = GetSignature(oHelper.GetValue(SignElement, No));
			SignFailure = GetActionOnError(oHelper.GetValue(OnFailedSignElement, Ignore));
			// This is an ordinal, case-sensitive match against the lowercase token, unlike the
			// other tokens, so only exactly yes turns encryption on.
			Encrypted = oHelper.GetValue(EncryptElement, No) == Yes;
			EncryptFailure = GetActionOnError(oHelper.GetValue(OnFailedEncryptElement, Ignore));
			// The algorithm is read even when encryption is off. Save writes it only when
			// Encrypted is true, so a reloaded unencrypted mailing gets the 3DES default given
			// here.
			MessageEncryption = GetEncryptionAlgorithm(oHelper.GetValue(EncryptAlgorithmElement, Bit168_3DES));

			return true;
		}

		internal void Save(XmlElement parent) {

			XmlHelper oHelper = new XmlHelper(parent);
			XmlElement oElement = oHelper.Rebuild("SMime") as XmlElement;
			oHelper = new XmlHelper(oElement);

			oHelper.SetValue(SignElement, GetSignature(MessageSignature), true);
			oHelper.SetValue(OnFailedSignElement, GetActionOnError(SignFailure), true);
			oHelper.SetValue(EncryptElement, Encrypted ? Yes : No, true);
			oHelper.SetValue(OnFailedEncryptElement, GetActionOnError(EncryptFailure), true);

			if (Encrypted)
				oHelper.SetValue(EncryptAlgorithmElement, GetEncryptionAlgorithm(MessageEncryption), true);

			// AppendChild removes a node from its current position before adding it. The SMime
			// element therefore ends up as the parent's last child whether or not Rebuild had
			// already attached it.
			parent.AppendChild(oElement);
		}

		
		/// <summary>
		/// The default branch maps any undefined enum value to the ignore token, the same as
		/// Ignore.
		/// </summary>
		protected static string GetActionOnError(ActionOnError action) {

			switch (action) {

				default:
					return Ignore;

				case ActionOnError.Ignore:
					return Ignore;

				case ActionOnError.AbortMail:
					return AbortMail;

				case ActionOnError.AbortMailing:
					return AbortMailing;
			}
		}

		/// <summary>
		/// Compares ignoring case under the current culture. Null, empty and unrecognised text all
		/// give Ignore, so this method never throws.
		/// </summary>
		protected static ActionOnError GetActionOnError(string action) {

			if (action == null || action.Length == 0)
				return ActionOnError.Ignore;

			if (string.Compare(action, Ignore, true) == 0)
				return ActionOnError.Ignore;

			if (string.Compare(action, AbortMail, true) == 0)
				return ActionOnError.AbortMail;

			if (string.Compare(action, AbortMailing, true) == 0)
				return ActionOnError.AbortMailing;

			return ActionOnError.Ignore;
		}

		/// <summary>
		/// Any value outside the named members falls through to the 3des token.
		/// </summary>
		public static string GetEncryptionAlgorithm(EncryptionAlgorithm algorithm) {

			switch (algorithm) {

				default:
				case EncryptionAlgorithm.Bit168_3DES:
					return Bit168_3DES;

				case EncryptionAlgorithm.Bit56_DES:
					return Bit56_DES;

				case EncryptionAlgorithm.Bit128_RSARC4:
					return Bit128_RSARC4;

				case EncryptionAlgorithm.Bit56_RSARC4:
					return Bit56_RSARC4;

				case EncryptionAlgorithm.Bit40_RSARC4:
					return Bit40_RSARC4;

				case EncryptionAlgorithm.Bit128_RSARC2:
					return Bit128_RSARC2;

				case EncryptionAlgorithm.Bit56_RSARC2:
					return Bit56_RSARC2;

				case EncryptionAlgorithm.Bit40_RSARC2:
					return Bit40_RSARC2;
			}
		}

		/// <summary>
		/// Null or empty input throws ArgumentNullException. A non-empty unknown token matches no
		/// branch and returns Bit168_3DES. Matching ignores case under the invariant culture, so
		/// RSA-RC2-40 gives Bit40_RSARC2.
		/// </summary>
		public static EncryptionAlgorithm GetEncryptionAlgorithm(string algorithm) {

			if (algorithm == null || algorithm.Length == 0)
				throw new ArgumentNullException();

			EncryptionAlgorithm value = EncryptionAlgorithm.Bit168_3DES;

			if (string.Compare(algorithm, Bit168_3DES, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit168_3DES;

			} else if (string.Compare(algorithm, Bit56_DES, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit56_DES;

			} else if (string.Compare(algorithm, Bit128_RSARC4, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit128_RSARC4;

			} else if (string.Compare(algorithm, Bit56_RSARC4, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit56_RSARC4;

			} else if (string.Compare(algorithm, Bit40_RSARC4, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit40_RSARC4;

			} else if (string.Compare(algorithm, Bit128_RSARC2, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit128_RSARC2;

			} else if (string.Compare(algorithm, Bit56_RSARC2, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit56_RSARC2;

			} else if (string.Compare(algorithm, Bit40_RSARC2, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = EncryptionAlgorithm.Bit40_RSARC2;
			}

			return value;
		}

		protected static string GetSignature(DigitallySign sign) {

			switch (sign) {

				default:
				case DigitallySign.No:
					return No;

				case DigitallySign.Clear:
					return Clear;

				case DigitallySign.Opaque:
					return Opaque;
			}
		}

		/// <summary>
		/// Null or empty input throws. Any other unrecognised token keeps the starting value No.
		/// Matching ignores case, so OPAQUE gives Opaque.
		/// </summary>
		protected static DigitallySign GetSignature(string signature) {

			if (signature == null || signature.Length == 0)
				throw new ArgumentNullException();

			DigitallySign value = DigitallySign.No;

			if (string.Compare(signature, No, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = DigitallySign.No;

			} else if (string.Compare(signature, Clear, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = DigitallySign.Clear;

			} else if (string.Compare(signature, Opaque, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {

				value = DigitallySign.Opaque;
			}

			return value;
		}
		#endregion
	}
}
