/*
 * Base for statistics report user controls. Each derived control supplies its Filter and reaches
 * its hosting page as a TrackingBase. It also keeps a ShowFilteringNote flag in view state that
 * defaults to true.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Common;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using welnoRen.Model;
using welnoRen.Model.Search;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using welnoRen.Model.Tracking.Statistics;
using welnoRen.UI.Web.ComponentArt;
using Filter = welnoRen.Model.Tracking.Filtering.Filter;

namespace welnoRen.UI.Web.Controls
{
    public abstract class StatisticsReportUserControl : System.Web.UI.UserControl
	{
		#region · Private attributes ·
		private TrackingBase trackingPage;
		#endregion

		#region · Protected properties ·
		protected abstract Filter Filter { get; }

		protected TrackingBase TrackingPage
		{
			get
			{
				if(trackingPage == null)
				{
					// The cast throws InvalidCastException on a page that is not a TrackingBase;
					// the result is cached for later reads.
					trackingPage = (TrackingBase)this.Page;
				}
				return trackingPage;
			}
		}
		#endregion

		#region · Public properties ·
		public bool ShowFilteringNote
		{
			get
			{
				// True when nothing has been stored in view state.
				object showFilterNote = ViewState["ShowFilteringNote"];
				if(showFilterNote == null)
					return true;
				else
					return (bool)showFilterNote;
			}
			set { ViewState["ShowFilteringNote"] = value; }
		}
		#endregion
	}
}
