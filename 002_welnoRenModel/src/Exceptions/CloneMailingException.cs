using System;
using System.Text;
using System.Xml;

namespace welnoRen.Model.Exceptions
{
	/// <summary>
	/// Raised when the server refuses to duplicate a mailing; the message lists the texts of the
	/// Error elements it answered with, one a line.
	/// </summary>
	[Serializable]
	public class CloneMailingException : WelnorenException
	{
		public CloneMailingException(XmlNodeList errors)
			: base("ErrCloneMailingFmt", GetErrors(errors))
		{
		}

		private static string GetErrors(XmlNodeList errors)
		{
			StringBuilder sb = new StringBuilder();
			foreach (XmlNode error in errors)
			{
				if (sb.Length > 0)
					sb.AppendLine();
				sb.Append(error.InnerText.Trim());
			}
			return sb.ToString();
		}
	}
}
