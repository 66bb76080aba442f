/*
 * A Header preset with the click icon and the "TrackingClicksHdr" resource key.
 */
using System.Web.UI;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Summary description for HeaderTrackingClicks.
	/// </summary>
	public class HeaderTrackingClicks : Header
	{
		public HeaderTrackingClicks()
		{
			Icon = Image.ClickIcon;
			Resource = "TrackingClicksHdr";
		}
	}
}
