/*
 * Wizard step that takes the export file name and produces the download. SaveData stores the typed
 * name, or keeps the existing one when the box is blank, in CurrentConfigurator. The download
 * handler then publishes that configurator as the static TrackingExportBase.Configuration and
 * branches on its format. PDF captures a page's HTML through Server.Execute and converts it; CSV
 * writes the selected deliveries, opens and clicks data as zip entries in a temporary file, which
 * is streamed and then deleted. Any other format throws NotSupportedException, which goes to
 * NavigateError.
 */
#region Using directives
using System;
using welnoRen.Model.Tracking;
using welnoRen.Resources;
using welnoRen.UI.Web.Tracking;
using welnoRen.UI.Web.Controls;
using System.Drawing;
using ICSharpCode.SharpZipLib.Zip;
using ActivePlus.Web;
using System.IO;
#endregion Using directives

namespace welnoRen.UI.Web
{
    public class trackingexportfilename : TrackingExportBase
    {
        #region Controls -----

        #region Controls generated -----
        protected welnoRen.UI.Web.Controls.Header Header1;
        protected System.Web.UI.WebControls.TextBox txtFileName;
        protected welnoRen.UI.Web.Controls.PreviousButton btPrevious;
        protected ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace2;
        protected welnoRen.UI.Web.Controls.DownloadButton btDownload;
        protected ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace1;
        protected welnoRen.UI.Web.Controls.CancelButton btCancel;
        #endregion Controls generated -----

        #endregion Controls -----

        #region Event Handlers

        protected void btPrevious_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from saving or from NavigatePrevious is caught and discarded here.
                SaveData();
                NavigatePrevious();
            }
            catch (Exception)
            {
            }
        }

        protected void btDownload_Click(object sender, EventArgs e)
        {
            // click event for generating and downloading file
            try
            {
                SaveData();

                // Assigned before the switch; trackingexportedpage's Configuration property reads
                // this same static value.
                TrackingExportBase.Configuration = CurrentConfigurator;

                switch (TrackingExportBase.Configuration.Format)
                {
                    case TrackingExportFormat.Pdf:
                        ExpertPdf.HtmlToPdf.PdfConverter htmlToPdfConverter;
                        string url;
                        htmlToPdfConverter = new ExpertPdf.HtmlToPdf.PdfConverter();
                        // Scripts are enabled for the conversion, and the avoid-break options keep
                        // images and text from being split across PDF pages.
                        htmlToPdfConverter.ScriptsEnabledInImage = true;
                        htmlToPdfConverter.ScriptsEnabled        = true;
                        
                        htmlToPdfConverter.AvoidImageBreak = true;
                        htmlToPdfConverter.AvoidTextBreak = true;
                        htmlToPdfConverter.LicenseKey = "<EXPERTPDF_LICENSE_KEY>";
                        // The chained assignment sets both the top and bottom margins to 20.
                        htmlToPdfConverter.PdfDocumentOptions.TopMargin = htmlToPdfConverter.PdfDocumentOptions.BottomMargin = 20;

                        // The URL points at the selected project item with print=true added to it.
                        url = ProjectItemManager.Current.Selected.BuildUrl("statisticsexportedpage.aspx", "print", "true");
                        using (System.IO.StringWriter oStringWriter = new System.IO.StringWriter())
                        {
                            // Server.Execute runs the page inside this request, sharing the
                            // session and static configuration, and writes its output into the
                            // writer instead of to the client.
                            Server.Execute(url, oStringWriter);

                            // The current request's scheme and host are passed as the base URL so
                            // relative references in the captured HTML can resolve during
                            // conversion.
                            string baseUrl = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped);
                            string html = oStringWriter.GetStringBuilder().ToString();
                            // The download name is the configured report name followed by the
                            // configuration's file extension.
                            WebUtility.Download(htmlToPdfConverter.GetPdfBytesFromHtmlString(html, baseUrl),
                                TrackingExportBase.Configuration.ReportFileName + TrackingExportBase.Configuration.FileExtension);
                        }
                        break;
                    case TrackingExportFormat.Csv:
                        // One Data object supplies all three CSV sources, and each source uses its
                        // own filter from CurrentConfigurator.FilterBag.
                        welnoRen.Model.Tracking.Data oData = Mailing.Statistics.Tracking.GetData();
                        // The zip is built in a temporary file, and the finally block deletes that
                        // file even when writing or downloading fails.
                        string tempPath = Path.GetTempFileName();
                        try
                        {
                            using (FileStream tempStream = new FileStream(tempPath, FileMode.Create))
                            {
                                using (ZipOutputStream zipStream = new ZipOutputStream(tempStream))
                                {
                                    // Each set flag adds one named entry, so when no flag is set
                                    // the zip contains no entries.
                                    if (TrackingExportBase.Configuration.DeliveriesData == true)
                                    {
                                        AddStreamToZip(zipStream, Resource.GetString("TrackingDeliveriesCsv"),
                                            oData.GetDeliveriesCsv(CurrentConfigurator.FilterBag.DeliveriesDataFilter));
                                    }
                                    if (TrackingExportBase.Configuration.OpensData == true)
                                    {
                                        AddStreamToZip(zipStream, Resource.GetString("TrackingOpensCsv"),
                                            oData.GetOpensCsv(CurrentConfigurator.FilterBag.OpensDataFilter));
                                    }
                                    if (TrackingExportBase.Configuration.ClicksData == true)
                                    {
                                        AddStreamToZip(zipStream, Resource.GetString("TrackingClicksCsv"),
                                            oData.GetClicksCsv(CurrentConfigurator.FilterBag.ClicksDataFilter));
                                    }
                                    //finish, so all data is written to zip
                                    zipStream.Finish();
                                    // Rewinds the file, which the zip writer left at its end, so
                                    // Download streams from the first byte while the zip stream is
                                    // still open.
                                    tempStream.Seek(0, SeekOrigin.Begin);
                                    WebUtility.Download(tempStream, CurrentConfigurator.ReportFileName + CurrentConfigurator.FileExtension);
                                }
                            }
                        }
                        finally
                        {
                            File.Delete(tempPath);
                        }
                        break;
                    default:
                        // Reached for Excel, Word, Xml, Access and any other value; the exception
                        // goes to NavigateError.
                        throw new NotSupportedException();
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // A ThreadAbortException from a response end is ignored by the catch above; every
                // other error goes to NavigateError.
                NavigateError(ex);
            }
        }

        #endregion Event Handlers

        #region Protected Properties

        protected string ReportFileName
        {
            get
            {
                return CurrentConfigurator.ReportFileName;
            }
        }

        protected string FileExtension
        {
            get
            {
                return CurrentConfigurator.FileExtension;
            }
        }

        #endregion Protected Properties

        #region TrackingExportBase implementation

        protected override void SaveData()
        {
            // Blank or whitespace-only input is replaced by the current configured name; e.g. "  "
            // keeps the previous name. A non-blank name is stored untrimmed.
            if (this.txtFileName.Text.Trim().Length == 0)
            {
                this.txtFileName.Text = ReportFileName;
            }
            CurrentConfigurator.ReportFileName = txtFileName.Text;
        }

        #endregion TrackingExportBase implementation

        /// <summary>
        /// Adds one entry named streamName, copies the whole stream into it and closes the source
        /// stream; zipStream stays open for further entries.
        /// </summary>
        private static void AddStreamToZip(ZipOutputStream zipStream, string streamName, Stream stream)
        {
            ZipEntry zipEntry = new ZipEntry(streamName);
            zipEntry.DateTime = System.DateTime.Now;
            try
            {
                // Length throws NotSupportedException on non-seekable streams, in which case the
                // entry size is left unset.
                zipEntry.Size = stream.Length;
            }
            catch (NotSupportedException)
            {
                //proceed without setting the size, Stream does not support seeking...
            }
            zipStream.PutNextEntry(zipEntry);

            //Write the next file to the zip. Every 4096-byte chunk is flushed to the zipstream.
            byte[] buf = new byte[4096];
            // Copies until Read returns 0; e.g. a 10000-byte stream whose reads fill the buffer is
            // written as chunks of 4096, 4096 and 1808 bytes.
            while (true)
            {
                int size = stream.Read(buf, 0, buf.Length);
                if (size == 0)
                {
                    break;
                }
                zipStream.Write(buf, 0, size);
            }
            // The source stream is closed and disposed here, so callers must not use it
            // afterwards.
            stream.Close();
            stream.Dispose();
        }
    }
}
