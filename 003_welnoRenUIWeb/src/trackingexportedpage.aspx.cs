/*
 * Renders the tracking reports chosen for an export. On first load, it replaces the page's
 * FilterBag with the one held in the shared export configuration and data-binds the whole page, so
 * the deliveries, opens and clicks report controls are bound under that filter. A postback skips
 * this step. Errors are redirected, except the ThreadAbortException of a response end, which is
 * ignored.
 */
#region Using directives

using System;
using System.Configuration;
using System.Resources;
using welnoRen.Model;
using welnoRen.Model.Tracking;
using ActivePlus.Data;
using ActivePlus.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using welnoRen.UI.Web.Tracking;
using welnoRen.UI.Web.Controls;

using System.Security;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model.Messaging;
using welnoRen.Model.Messaging.Messages;
using welnoRen.Model.Trends;
using welnoRen.UI.Web;
using ActivePlus.Web;
using ActivePlus.Web.Configuration;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Util;
#endregion Using directives

namespace welnoRen.UI.Web
{
    public class trackingexportedpage : TrackingBase
    {
        #region controls generated -----
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected _trackingReportDeliveries trkReportDeliveries;
        protected _trackingReportOpens trkReportOpens;
        protected _trackingReportClicks trkReportClicks;
        #endregion controls generated -----

        #region Event Handlers
        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // FilterBag is replaced before DataBind so binding evaluated during it uses
                    // the export filter, not the user's current one.
                    FilterBag = Configuration.FilterBag;

                    this.Page.DataBind();
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex, true);
            }

        }
        #endregion event Handlers


        #region properties

        protected TrackingExportConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    // Read once per page instance from the static
                    // TrackingExportBase.Configuration, which the file-name step's download
                    // handler assigns.
                    _configuration = TrackingExportBase.Configuration;
                }
                return _configuration;
            }
        }


        protected bool HasReports
        {
            get
            {
                // True when at least one of the three report flags is set; trackingexportformat
                // clears all three for non-report formats.
                return Configuration.DeliveriesReport || Configuration.OpensReport || Configuration.ClicksReport;
            }
        }

        #endregion properties

        #region Fields
        private TrackingExportConfiguration _configuration;

        #endregion Fields
    }
}
