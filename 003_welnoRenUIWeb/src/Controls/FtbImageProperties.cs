/*
 * A serializable holder of image attributes (source, title, alt, alignment, border, size, spacing,
 * state), each kept as a plain string.
 */
using System;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Summary description for FtbImageProperties.
	/// </summary>
	[Serializable]
	public class FtbImageProperties
	{
		public string Source;
		public string Title;
		public string Alternate;
		public string Alignment;
		public string Border;
		public string Width;
		public string Height;
		public string HSpace;
		public string VSpace;
		public string State;

		public FtbImageProperties()
		{
		}
	}
}
