/*
 * Opens-report control that takes its report, its statistics and its filter from the hosting
 * tracking page; Filter overrides the base property with the opens-report filter from the page's
 * FilterBag.
 */
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	/// <summary>
	///		Summary description for _trackingReportOpens.
	/// </summary>
	public class _trackingReportOpens : StatisticsReportUserControl
	{
		#region -- Controls --
		protected Header Header1;
		protected Container Container1;
		protected Container Container3;
		protected TrackingPie TrackingPie1;
		protected Container Container2;
		protected Note Note1;
		#endregion

		protected OpensReport Opens
		{
			get { return this.TrackingPage.OpensReport; }
		}

		protected StatisticCollection OpensAndClicksStatistics
		{
			get { return this.TrackingPage.OpensStatistics; }
		}

		protected override Filter Filter
		{
			get { return this.TrackingPage.FilterBag.OpensReportFilter; }
		}
	}
}
