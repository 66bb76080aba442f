/*
 * Web part offering Export, Remove filters and Clear for the current mailing's tracking
 * statistics. DataBind builds the three items, taking their enabled state from the account's
 * security settings and the current filter bag. Clicks come back through the base class postback
 * and are dispatched on the item name. Clear runs its postback only after a client-side confirm.
 */
using welnoRen.Model;
using System;
using welnoRen.Model.Tracking;
using System.Text;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using ActivePlus.Web;

namespace welnoRen.UI.Web.Controls
{
    public sealed class TrackingWebPart : WebPart
    {
        private const string Clear = "Clear";
        private const string Export = "Export";
        private const string RemoveFilters = "RemoveFilters";

        private string ResetFmt
        {
            get
            {
                // Braces are doubled so string.Format keeps them literal, giving if (<confirm>)
                // {<postback>;} once {0} is filled in.
                return "if (" + Common.SetJavascriptConfirm(Resource.GetString("TrackingClearConfirm"), false) + ") {{{0};}}";
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.Click += new WebPartClickEventHandler(TrackingWebPart_Click);
        }

        /// <summary>
        /// Items are appended to the collection, not replaced, so each call adds three more
        /// entries.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();

            this.Name = Resource.GetString("TrackingCaption");

            Security security = Common.GetCurrentMailing().Account.Security;
            
            // A redirect item, so its displayed text gains a trailing "...".
            this.Items.Add(new WebPartRedirectItem(Export, Resource.GetString(Export), Resource.GetString("TrackingExportTitle"), Image.ExportIcon, Image.ExportDisabledIcon, security.ViewTracking));
            // Enabled only when the user may view tracking and at least one filter is set.
            this.Items.Add(new WebPartItem(RemoveFilters, Resource.GetString("TrackingRemoveFilters"), Resource.GetString("TrackingRemoveFiltersTitle"), Image.RemoveFilterIcon, Image.RemoveFilterDisabledIcon, security.ViewTracking && !ProjectItemManager.Current.Tracking.FilterBag.IsEmpty));
            WebPartItem oItem = new WebPartItem(Clear, Resource.GetString(Clear), Resource.GetString("TrackingClearTitle"), Image.ClearIcon, Image.ClearDisabledIcon, security.ModifyTracking);
            // The confirm wraps the same postback the base class would otherwise use for this
            // item.
            oItem.ClientEvent = string.Format(this.ResetFmt, base.GetDefaultClientEvent(oItem));
            this.Items.Add(oItem);
        }

        private static void TrackingWebPart_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                // The statistics are fetched before the switch, for every branch.
                welnoRen.Model.Tracking.Tracking oStatistics = Common.GetCurrentMailing().Statistics.Tracking;
                // The case labels are the item names, compared with case. Any other name does
                // nothing.
                switch (e.ClickedItem)
                {
                    case Export:
                        Common.RedirectToPage("statisticsexportformat.aspx");
                        break;
                    case RemoveFilters:
                        // Setting the bag to null removes every filter; the reload then shows
                        // unfiltered data.
                        ProjectItemManager.Current.Tracking.FilterBag = null;
                        Common.ReloadPage();
                        break;
                    case Clear:
                        oStatistics.Reset();
                        Common.ReloadPage();
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {

            }
            catch (System.Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
    }
}
