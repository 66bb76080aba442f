/*
 * Shows the date and time the first message was sent, using the hosting page's tracking data and a
 * resource format string that takes a long date and a short time.
 */
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

using ActivePlus.Web;

namespace welnoRen.UI.Web
{
	/// <summary>
	///		Summary description for _trackingInformation.
	/// </summary>
	public class _trackingInformation : System.Web.UI.UserControl
	{
		private TrackingBase _trackingPage;

		#region -- Controls --
		protected Header Header1;
		#endregion
		
		protected TrackingBase TrackingPage
		{
			get
			{
				if( _trackingPage == null )
				{
					// The control expects to sit on a TrackingBase page; any other page makes this
					// cast throw.
					_trackingPage = ( TrackingBase )this.Page;
				}
				return _trackingPage;
			}
		}
		
		protected string FirstMessageSentDateString
		{
			get
			{
				return string.Format( Resource.GetString( "TrackingInfoSentDateFmt" ), 
					TrackingPage.Tracking.FirstMessageSentDate.ToLongDateString(),
					TrackingPage.Tracking.FirstMessageSentDate.ToShortTimeString() );
			}
		}
	}
}
