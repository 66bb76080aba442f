/*
 * Shows a paged list of delivery tracking records. The delivery filter and the first and last
 * message bounds come from TrackingPage, and the control caches both the total count and the
 * current page of DeliveryAction rows. Each backing query therefore runs at most once per control
 * instance. The pager caption is built from the pager's record and page counts.
 */
#region Using directives

using System.Data;
using System.Collections;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using welnoRen.Model;
using welnoRen.Model.Tracking;
using welnoRen.UI.Web;
using ActivePlus.Web;
using ActivePlus.Web.Configuration;
using ActivePlus.Web.Controls;
using ActivePlus.Web.UI.HtmlControls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Util;
using HtmlEncoder = welnoRen.UI.Web.Controls.HtmlEncoder;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class _statisticsDataDeliveries : StatisticsDataUserControl 
    {

        #region Private methods

        /// <summary>
        /// Puts the record count and page count into the localized format, each with N0 grouping;
        /// e.g. 12345 records over 13 pages gives "12,345" and "13" under an en-US culture.
        /// </summary>
        protected string GetPagerCaption()
        {
            return
                string.Format(Resource.GetString("TrackingDataDeliveriesMessagesFmt"), _pager.RecordCount.ToString("N0"), _pager.PageCount.ToString("N0"));
        }   

        #endregion Private methods

        #region Properties

        protected int DeliveriesCount
        {
            get
            {
                // HasValue marks the cache rather than a zero check, so a real count of 0 is
                // cached and not queried again.
                if (!_deliveriesCount.HasValue)
                {
                    _deliveriesCount = TrackingPage.GetDeliveriesCount(TrackingPage.FilterBag.DeliveriesDataFilter);
                }
                return _deliveriesCount.Value;
            }
        }

        protected IList<DeliveryAction> Deliveries
        {
            get
            {
                // Only a null field triggers the query, so an empty list, if one is returned,
                // stays cached for the rest of the instance.
                if (_deliveries == null)
                {
                    _deliveries = TrackingPage.GetDeliveriesData(
                        TrackingPage.FilterBag.DeliveriesDataFilter, TrackingPage.FirstMessage, TrackingPage.LastMessage);
                }
                return _deliveries;
            }
        }

        #endregion Properties
        #region control generated -----
        protected WelnorenPager _pager;
        protected HtmlEncoder HtmlEncoder1;
        protected Repeater _rpt;
        #endregion control generated -----

        #region Fields

        private int? _deliveriesCount;
        private IList<DeliveryAction> _deliveries;

        #endregion Fields
    }
}
