/*
 * Reports the licence level and feature flags by asking a COM licence object that is created
 * lazily. It also reads the install root and the SMS and MMS switches from the welnoRen key under
 * HKEY_LOCAL_MACHINE. Dispose releases the COM object and clears the field, so a later property
 * read creates a new one through the getter.
 */
using System;

using welnoRenClient;
using Microsoft.Win32;

namespace welnoRen.Model {

	public sealed class License : IDisposable {


		IMilLicense _license;


		internal License() {
		}

		/// <summary>
		/// Creates the COM object on first use and whenever Dispose has cleared the field. Every
		/// licence property goes through this getter.
		/// </summary>
		IMilLicense MilLicense {

			get {

				if (_license == null)
					_license = new MilLicenseClass();

				return _license;
			}
		}

		/// <summary>
		/// Maps the COM level onto the public enum. Any value that matches no case keeps the
		/// starting value, Invalid.
		/// </summary>
		public Level Level {

			get {

				Level oLevel = Level.Invalid;

				switch (MilLicense.Level) {

					case MIL_LICENSE_LEVEL.MLL_PROFESSIONAL:

						oLevel = Level.Professional;
						break;

					case MIL_LICENSE_LEVEL.MLL_BRONZE:

						oLevel = Level.Bronze;
						break;

					case MIL_LICENSE_LEVEL.MLL_SILVER:

						oLevel = Level.Silver;
						break;

					case MIL_LICENSE_LEVEL.MLL_GOLD:

						oLevel = Level.Gold;
						break;

					case MIL_LICENSE_LEVEL.MLL_PLATINUM:

						oLevel = Level.Platinum;
						break;

					case MIL_LICENSE_LEVEL.MLL_SERVICE_PROVIDER:

						oLevel = Level.ServiceProvider;
						break;
				}

				return oLevel;
			}
		}

		public bool Enterprise {

			get {

				return MilLicense.Enterprise;
			}
		}

		public bool Pdf {

			get {

				return MilLicense.Pdf;
			}
		}

		public bool Sql {

			get {

				return MilLicense.Sql;
			}
		}

		public bool Accounting {

			get {

				return MilLicense.Accounting;
			}
		}

		public bool NotForResell {

			get {

				return MilLicense.NFR;
			}
		}

		public bool Tracking {

			get {

				return MilLicense.Tracking;
			}
		}

		public bool Smime {

			get {

				return MilLicense.SMime;
			}
		}

		/// <summary>
		/// Returns null when the key or the RootDir value is missing. A value that is not a string
		/// makes the cast throw, and the finally block still closes the key. The path goes to
		/// CheckCriticalDirectory before AddBackSlash puts a trailing backslash on it.
		/// </summary>
		internal string RootDirectory {

			get {

				string sRootDirectory = null;
				RegistryKey oRootKey = null;

				try {

					oRootKey = Registry.LocalMachine.OpenSubKey(@"Software\Active+\welnoRen");

					if (oRootKey != null) {

						object eValue = oRootKey.GetValue("RootDir");

						if (eValue != null)
							sRootDirectory = (string) eValue;
					}

				} finally {

					if (oRootKey != null) {

						oRootKey.Close();
					}
				}

				Common.CheckCriticalDirectory(sRootDirectory);

				return Common.AddBackSlash(sRootDirectory);
			}
		}

		/// <summary>
		/// Needs both the licence SmsMms flag and a nonzero welnoRenSms registry value; a missing key
		/// keeps the licence result, while a value that is not an int fails the cast and yields
		/// false.
		/// </summary>
		public bool Sms {

			get {

				bool bValid = MilLicense.SmsMms;

				if (!bValid)
					return false;

				RegistryKey oRootKey = null;

				try {

					oRootKey = Registry.LocalMachine.OpenSubKey(@"Software\Active+\welnoRen");

					if (oRootKey != null) {

						// GetValue returns the default 0 when the value is absent, so an absent
						// value gives false. A missing key leaves the licence result unchanged.
						bValid = ((int) oRootKey.GetValue("welnoRenSms", 0)) != 0;
					}

				} catch (Exception) {

					bValid = false;

				} finally {

					if (oRootKey != null) {

						oRootKey.Close();
					}
				}

				return bValid;
			}
		}

		/// <summary>
		/// Same rule as Sms, but gated on the welnoRenMms registry value.
		/// </summary>
		public bool Mms {

			get {

				bool bValid = MilLicense.SmsMms;

				if (!bValid)
					return false;

				RegistryKey oRootKey = null;

				try {

					oRootKey = Registry.LocalMachine.OpenSubKey(@"Software\Active+\welnoRen");

					if (oRootKey != null) {

						bValid = ((int) oRootKey.GetValue("welnoRenMms", 0)) != 0;
					}

				} catch (Exception) {

					bValid = false;

				} finally {

					if (oRootKey != null) {

						oRootKey.Close();
					}
				}

				return bValid;
			}
		}

		/// <summary>
		/// ReleaseComObject is called only when the field really holds a COM wrapper. The field is
		/// set to null afterwards, so calling Dispose twice does nothing the second time.
		/// </summary>
		public void Dispose() {

			if (null != _license) {
				if (System.Runtime.InteropServices.Marshal.IsComObject(_license)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_license);
				_license = null;
			}
		}
	}
}
