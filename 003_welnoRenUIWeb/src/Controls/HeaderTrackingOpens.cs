/*
 * A Header preset with the open icon and the "TrackingOpensHdr" resource key.
 */
using System.Web.UI;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Summary description for HeaderTrackingOpens.
	/// </summary>
	public class HeaderTrackingOpens : Header
	{
		public HeaderTrackingOpens()
		{
			Icon = Image.OpenIcon;
			Resource = "TrackingOpensHdr";
		}
	}
}
