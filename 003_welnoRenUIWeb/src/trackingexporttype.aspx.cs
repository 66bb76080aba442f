/*
 * Wizard step where the user chooses which tracking exports to produce: reports and raw data for
 * deliveries, opens and clicks. SaveData copies the six check boxes onto CurrentConfigurator, and
 * both navigation buttons call it before moving. Next refuses to continue when no box is checked
 * and passes that error to NavigateError; Previous saves and moves back, swallowing any error. The
 * read-only properties expose configurator flags on the page.
 */
using System;
using System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class trackingexporttype : Tracking.TrackingExportBase
    {
        protected CheckBox chkReportDeliveries;
        protected CheckBox chkReportOpens;
        protected CheckBox chkReportClicks;
        protected CheckBox chkDataDeliveries;
        protected CheckBox chkDataOpens;
        protected CheckBox chkDataClicks;
        protected PreviousButton btPrevious;
        protected NextButton btNext;
        protected CancelButton btCancel;

        #region Page_Load

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

        #endregion

        #region controlevents

        protected void btPrevious_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from saving or navigating is swallowed here, so the request simply
                // ends on this page.
                SaveData();
                NavigatePrevious();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception)
            {
            }
        }

        protected void btNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Checked before SaveData, so an empty selection is never written to the
                // configurator.
                if (NoCheckBoxSelected)
                    throw new ApplicationException("Vous devez sélectionner au moins un type d'export.");

                SaveData();
                NavigateNext();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                NavigateError(ex);
            }
        }

        #endregion

        /// <summary>
        /// Copies every check box, checked or not, to its matching configurator flag, so unchecking
        /// a box clears a flag set on an earlier visit.
        /// </summary>
        protected override void SaveData()
        {
            CurrentConfigurator.DeliveriesReport = chkReportDeliveries.Checked;
            CurrentConfigurator.ClicksReport = chkReportClicks.Checked;
            CurrentConfigurator.OpensReport = chkReportOpens.Checked;
            CurrentConfigurator.DeliveriesData = chkDataDeliveries.Checked;
            CurrentConfigurator.ClicksData = chkDataClicks.Checked;
            CurrentConfigurator.OpensData = chkDataOpens.Checked;
        }
        protected bool IsReportFormat
        {
            get
            {
                return this.CurrentConfigurator.IsReportFormat;
            }
        }
        protected bool IsDataFormat
        {
            get
            {
                return this.CurrentConfigurator.IsDataFormat;
            }
        }
        protected bool AreOpensExportable
        {
            get
            {
                return this.CurrentConfigurator.AreOpensExportable;
            }
        }
        protected bool AreClicksExportable
        {
            get
            {
                return this.CurrentConfigurator.AreClicksExportable;
            }
        }
        /// <summary>
        /// True only when all six boxes are unchecked; a single checked box makes it false.
        /// </summary>
        private bool NoCheckBoxSelected
        {
            get
            {
                return
                    !chkDataClicks.Checked
                    && !chkDataDeliveries.Checked
                    && !chkDataOpens.Checked
                    && !chkReportClicks.Checked
                    && !chkReportDeliveries.Checked
                    && !chkReportOpens.Checked;
            }
        }
    }
}
