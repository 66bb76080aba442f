using System;
using System.Text;
using ActivePlus.Text;

namespace welnoRen.Model
{
	/// <summary>
	/// Holds the mailing's script text, read from the mailing's files on first access and cached.
	/// </summary>
	public sealed class GlobalScript
	{
		private readonly Mailing _mailing;
		private string _script;
		internal GlobalScript(Mailing mailing)
		{
			_mailing = mailing;
		}

		public string Script
		{
			get
			{
				// Loaded once; a null value set later makes the next read fetch the file again.
				if (_script == null)
				{
					try
					{
						Byte[] data = _mailing.ReadFile("Milset.vbs");
						// Not kept until the file is there: a new mailing's first save reads it before
						// its script is published.
						if (data.Length == 0)
							return string.Empty;
						_script = StringUtility.GetDecodedString(data);
					}
					catch (Exception)
					{
						// A read failure is rethrown and the script stays unloaded, so no other text
						// stands in for it and GetBytes cannot write such text out.
						throw;
					}
				}
				return _script;
			}
			set
			{
				_script = value;
			}
		}

		internal Byte[] GetBytes()
		{
			// Encoding.Default is the system ANSI code page, so characters outside it are replaced
			// on the way out.
			return Encoding.Default.GetBytes(Script);
		}
	}
}
