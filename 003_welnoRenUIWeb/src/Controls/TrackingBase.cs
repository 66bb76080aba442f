/*
 * A page base class for tracking reports. It loads the current mailing's tracking reports and raw
 * data on first use and caches them for the life of the page instance. Each report is built with
 * the matching filter from FilterBag. The statistics properties turn report dictionaries into
 * StatisticCollections ready for binding. Paging reads "p" from the query string in windows of 40
 * rows, and paging is turned off on the export page.
 */
namespace welnoRen.UI.Web.Controls;

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Model.Tracking;
using welnoRen.Model.Tracking.Filtering;
using welnoRen.Resources;
using Tracking = welnoRen.Model.Tracking.Tracking;

public class TrackingBase : ProjectPageBase
{
	private Tracking _tracking;
	private Reports _reports;
	private Data _data;

	private DeliveriesReport _deliveriesReport;
	private OpensReport _opensReport;
	private ClicksReport _clicksReport;
	private int? _receiversCount;

	private TrackingFilterBag _filterBag;
	private TrackingFilterType _filterType;

	/// <summary>
	/// Header and footer rows are skipped; each data row's "trDomain" element alternates between
	/// the rptitem and rptaltitem classes.
	/// </summary>
	protected void rptDomain_ItemDataBound(object sender, RepeaterItemEventArgs e)
	{
		if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
		{
			((HtmlControl) e.Item.FindControl("trDomain")).Attributes["class"] =
				(e.Item.ItemType == ListItemType.Item) ? "rptitem" : "rptaltitem";
		}
	}

	#region Properties

	public Reports Reports
	{
		get { return _reports ?? (_reports = Tracking.GetReports()); }
	}

	public TrackingFilterType FilterType
	{
		get { return _filterType; }
		set { _filterType = value; }
	}

	public TrackingFilterBag FilterBag
	{
		// Defaults to the selected project item's tracking filters; reports already cached are not
		// rebuilt when the bag is replaced.
		get { return _filterBag ?? (_filterBag = ProjectItemManager.Current.Tracking.FilterBag); }
		set { _filterBag = value; }
	}

	private Data Data
	{
		get { return _data ?? (_data = Tracking.GetData()); }
	}

	public int ReceiversCount
	{
		get
		{
			// The nullable field caches the count, so later reads skip Reports.GetTotalReceivers
			// even when the count is 0.
			if (!_receiversCount.HasValue)
			{
				_receiversCount = Reports.GetTotalReceivers(FilterBag.DeliveriesReportFilter);
			}
			return _receiversCount.Value;
		}
	}

	/// <summary>
	/// Zero-based start of a 40-row page, e.g. p=3 gives 80; a missing, non-numeric or sub-1 value
	/// gives 0, and the export page gives -1.
	/// </summary>
	public int FirstMessage
	{
		get
		{
			if (!HandlePager())
			{
				return -1;
			}
			int nPageNumber;
			if (!int.TryParse(Request.QueryString["p"], out nPageNumber) || nPageNumber < 1)
			{
				nPageNumber = 1;
			}
			return (nPageNumber - 1) * 40;
		}
	}

	/// <summary>
	/// FirstMessage plus 40, e.g. 120 for p=3; the export page gives -1.
	/// </summary>
	public int LastMessage
	{
		get
		{
			if (!HandlePager())
			{
				return -1;
			}
			return FirstMessage + 40;
		}
	}

	public DeliveriesReport DeliveriesReport
	{
		get { return _deliveriesReport ?? (_deliveriesReport = Reports.GetDeliveriesReport(FilterBag.DeliveriesReportFilter)); }
	}

	public OpensReport OpensReport
	{
		get { return _opensReport ?? (_opensReport = Reports.GetOpensReport(FilterBag.OpensReportFilter)); }
	}

	public ClicksReport ClicksReport
	{
		get { return _clicksReport ?? (_clicksReport = Reports.GetClicksReport(FilterBag.ClicksReportFilter)); }
	}

	public IList<OpenAction> GetOpensData(OpensDataFilter filter, int firstMessage, int lastMessage)
	{
		return Data.GetOpensData(filter, firstMessage, lastMessage);
	}

	public IList<ClickAction> GetClicksData(ClicksDataFilter filter, int firstMessage, int lastMessage)
	{
		return Data.GetClicksData(filter, firstMessage, lastMessage);
	}

	public IList<DeliveryAction> GetDeliveriesData(DeliveriesDataFilter filter, int firstMessage, int lastMessage)
	{
		return Data.GetDeliveriesData(filter, firstMessage, lastMessage);
	}

	public int GetClicksCount(ClicksDataFilter filter)
	{
		return Data.GetClicksCount(filter);
	}

	public int GetOpensCount(OpensDataFilter filter)
	{
		return Data.GetOpensCount(filter);
	}

	public int GetDeliveriesCount(DeliveriesDataFilter filter)
	{
		return Data.GetDeliveriesCount(filter);
	}

	/// <summary>
	/// Delivered, bounced and failed, in that order; the first read builds DeliveriesReport if
	/// needed.
	/// </summary>
	public StatisticCollection DeliveriesStatistics
	{
		get
		{
			var list = new StatisticCollection(3)
				{
					DeliveriesReport.Delivered,
					DeliveriesReport.Bounced,
					DeliveriesReport.Failed
				};
			return list;
		}
	}

	public StatisticCollection OpensStatistics
	{
		get
		{
			var list = new StatisticCollection(2)
				{
					OpensReport.OpensAndClicks,
					OpensReport.OpensOnly
				};
			return list;
		}
	}

	protected StatisticCollection SoftBouncesStatistics
	{
		get
		{
			// Keys are enumerated in the SortedDictionary's key order; the string values are not
			// used.
			SortedDictionary<BounceStatistic, string> d = DeliveriesReport.Bounced.Soft;
			var list = new StatisticCollection(d.Count);
			foreach (BounceStatistic statistic in d.Keys)
			{
				list.Add(statistic);
			}
			return list;
		}
	}

	protected StatisticCollection HardBouncesStatistics
	{
		get
		{
			SortedDictionary<BounceStatistic, string> d = DeliveriesReport.Bounced.Hard;
			var list = new StatisticCollection(d.Count);
			foreach (BounceStatistic statistic in d.Keys)
			{
				list.Add(statistic);
			}
			return list;
		}
	}

	protected StatisticCollection OpensPerHourStatistics
	{
		get
		{
			// Values come out in ascending hour order because the dictionary is keyed and sorted
			// by hour.
			SortedDictionary<int, HourStatistic> d = OpensReport.PerHour;
			var list = new StatisticCollection(d.Count);
			foreach (HourStatistic statistic in d.Values)
			{
				list.Add(statistic);
			}
			return list;
		}
	}

	protected StatisticCollection OpensTimelineStatistics
	{
		get
		{
			// Sorted by DateTime key, so the timeline is chronological.
			SortedDictionary<DateTime, DateTimeStatistic> d = OpensReport.Timeline;
			var list = new StatisticCollection(d.Count);
			foreach (DateTimeStatistic statistic in d.Values)
			{
				list.Add(statistic);
			}
			return list;
		}
	}

	public StatisticCollection ClicksStatistics
	{
		get
		{
			var list = new StatisticCollection(3)
				{
					ClicksReport.Format.Html,
					ClicksReport.Format.Text,
					ClicksReport.Format.Unspecified
				};
			return list;
		}
	}

	protected StatisticCollection ClicksPerHourStatistics
	{
		get
		{
			SortedDictionary<int, HourStatistic> d = ClicksReport.PerHour;
			var list = new StatisticCollection(d.Count);
			foreach (HourStatistic statistic in d.Values)
			{
				list.Add(statistic);
			}
			return list;
		}
	}

	protected StatisticCollection ClicksTimelineStatistics
	{
		get
		{
			SortedDictionary<DateTime, DateTimeStatistic> d = ClicksReport.Timeline;
			var list = new StatisticCollection(d.Count);
			foreach (DateTimeStatistic statistic in d.Values)
			{
				list.Add(statistic);
			}
			return list;
		}
	}

	/// <summary>
	/// The first 100 links in key order are kept; the rest are summed into one "ReportOthers" entry
	/// whose Total is taken from the first link. For example, 130 links give 100 entries plus one
	/// holding the other 30 values. The extra entry is appended whenever the count reaches 100.
	/// </summary>
	protected StatisticCollection ClicksPerLinkStatistics
	{
		get
		{
			int n = 0;
			SortedDictionary<LinkStatistic, string> d = ClicksReport.PerLink;
			var list = new StatisticCollection(d.Count);
			var ls = new LinkStatistic(Resource.GetString("ReportOthers"));
			int nTotal = -1;
			foreach (LinkStatistic l in d.Keys)
			{
				if (nTotal == -1)
				{
					nTotal = l.Total;
				}
				if (n >= 100)
				{
					ls.Value += l.Value;
					ls.Total = nTotal;
				}
				else
				{
					n++;
					list.Add(l);
				}
			}
			if (n >= 100)
			{
				list.Add(ls);
			}
			return list;
		}
	}

	#endregion

	#region Methods

	public Tracking Tracking
	{
		get { return _tracking ?? (_tracking = Mailing.Statistics.Tracking); }
	}

	/// <summary>
	/// N0 groups thousands with no decimals in the current culture, e.g. 1234 becomes "1,234" under
	/// en-US.
	/// </summary>
	public static string IntString(int value)
	{
		return value.ToString("N0");
	}

	public static string FloatString(float value)
	{
		return value.ToString("N1");
	}

	/// <summary>
	/// P multiplies by 100 and shows two decimals with the culture's percent sign, e.g. 0.256 shows
	/// as 25.60.
	/// </summary>
	public static string RateString(float rate)
	{
		return rate.ToString("P");
	}

	/// <summary>
	/// False only when the request path ends with statisticsexportedpage.aspx, compared
	/// case-insensitively.
	/// </summary>
	private bool HandlePager()
	{
		return Request.Path.EndsWith("statisticsexportedpage.aspx", StringComparison.InvariantCultureIgnoreCase) == false;
	}

	#endregion
}
