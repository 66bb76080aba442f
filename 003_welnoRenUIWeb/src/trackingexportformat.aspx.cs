/*
 * Wizard step that picks the export output format from a group of image radio buttons. Next saves
 * the choice into CurrentConfigurator and moves on, sending errors to NavigateError. A format the
 * configurator does not treat as a report format clears all three report flags, so later steps see
 * no reports selected.
 */
#region Using directives

using System;
using welnoRen.UI.Web.Tracking;
using welnoRen.Model.Tracking;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using System.Web.UI.WebControls;
using welnoRen.Resources;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class trackingexportformat : TrackingExportBase
    {
        #region Controls -----

        #region Controls generated -----
        protected welnoRen.UI.Web.Controls.Header Header1;
        protected System.Web.UI.WebControls.Image Image1;
        protected ImageRadioButton rbPdf;
        protected ImageRadioButton rbXls;
        protected ImageRadioButton rbWord;
        protected System.Web.UI.WebControls.Image Image2;
        protected ImageRadioButton rbXml;
        protected ImageRadioButton rbAccess;
        protected ImageRadioButton rbCsv;
        protected welnoRen.UI.Web.Controls.NextButton _btNext;
        protected ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace1;
        protected welnoRen.UI.Web.Controls.CancelButton _btCancel;
        #endregion Controls generated -----

        #endregion Controls -----

        #region Event Handlers

        protected void btNext_Click(object sender, EventArgs e)
        {
            try
            {
                SaveData();
                NavigateNext();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                NavigateError(ex);
            }
        }

        #endregion

        #region Properties
        protected TrackingExportFormat Format
        {
            get
            {
                // Returns the stored format, which SaveData sets from the radio buttons.
                return CurrentConfigurator.Format;
            }
        }

        /// <summary>
        /// Checks the buttons in a fixed order and returns the first one checked; if none of
        /// Access, Xml, Word, Excel or Csv is checked, the result is Pdf, and rbPdf itself is never
        /// read. E.g. with both rbXml and rbCsv checked, the result is Xml.
        /// </summary>
        private TrackingExportFormat GetExportFormat()
        {
            if (rbAccess.Checked)
            {
                return TrackingExportFormat.Access;
            }
            else if (rbXml.Checked)
            {
                return TrackingExportFormat.Xml;
            }
            else if (rbWord.Checked)
            {
                return TrackingExportFormat.Word;
            }
            else if (rbXls.Checked)
            {
                return TrackingExportFormat.Excel;
            }
            else if (rbCsv.Checked)
            {
                return TrackingExportFormat.Csv;
            }
            else
            {
                return TrackingExportFormat.Pdf;
            }
        }

        #endregion Properties

        #region TrackingExportBase implementation

        protected override void SaveData()
        {
            CurrentConfigurator.Format = GetExportFormat();

            // Read after the new format is assigned; when it is false, all three report flags are
            // cleared, which makes trackingexportedpage's HasReports false.
            if (!CurrentConfigurator.IsReportFormat)
            {
                CurrentConfigurator.DeliveriesReport = false;
                CurrentConfigurator.ClicksReport = false;
                CurrentConfigurator.OpensReport = false;
            }
        }

        #endregion TrackingExportBase implementation
    }
}
