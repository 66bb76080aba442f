using System;
using System.Drawing;
using System.Web.UI;
using welnoRen.Model.Tracking;
using ComponentArt.Charting;
using System.Web;
using welnoRen.Common;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A base class for rendering tracking charts.
    /// </summary>
    public abstract class TrackingChart : WebChart
    {
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PreDataBind += new WebChartEventHandler(TrackingChart_PreDataBind);
            PostDataBind += new WebChartEventHandler(TrackingChart_PostDataBind);
        }

        //--

        private static void TrackingChart_PreDataBind(WebChart chart)
        {
            chart.SaveImageOnDisk = false; // Enable in-memory storage.
            chart.SelectedPaletteName = "Cool Blue";
            chart.BackGradientKind = GradientKind.None;
            chart.WebChartImageType = WebChartImageType.Png;
            chart.View.Kind = ProjectionKind.Normal3D;
            chart.View.LightsOffOn2D = false;
            chart.BackColor = Color.White;
            chart.ResizeMarginsToFitLabels = true;

            chart.Series.Clear();
            chart.Series.Add(new Series("S0"));

            // Zero margins on every side let ResizeMarginsToFitLabels size the plot only around
            // the labels.
            chart.SafetyMarginsPercentage = 0;
            chart.View.Margins.Left = 0;
            chart.View.Margins.Right = 0;
            chart.View.Margins.Top = 0;
            chart.View.Margins.Bottom = 0;

            chart.GeometricEngineKind = GeometricEngineKind.GDIPlus;

            chart.DefineValuePath("S0:x", "Text");
            // The Y value path must match NumberIsRate, which has to be set before data binding.
            chart.DefineValuePath("S0:y", ((TrackingChart) chart).NumberIsRate ? "Rate" : "Value");
        }
        /// <summary>
        /// Renders the chart as an image link to a specified HTML writer.
        /// </summary>
        /// <param name="output">An <see cref="System.Web.UI.HtmlTextWriter">HtmlTextWriter</see> object that represents the output stream to render HTML content on the client.</param>
		protected override void Render(HtmlTextWriter output)
		{
            // A new GUID per render gives a unique temp file name, so FileMode.CreateNew does not
            // collide.
            Guid gui = Guid.NewGuid();
            string trackingId = gui + ".png";
            string actualPath = Path.Combine(Path.GetTempPath(), trackingId);

            // Create the target file.
            FileSecurity fs = new FileSecurity();
            // The built-in Users group gets full control, so a handler running under another
            // account can read the file.
            FileSystemAccessRule fsar = new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                FileSystemRights.FullControl,
                AccessControlType.Allow);
            fs.AddAccessRule(fsar);
            
            using (FileStream fs2 = new FileStream(actualPath, FileMode.CreateNew, FileSystemRights.FullControl, FileShare.ReadWrite, 4096, FileOptions.None, fs))
            {
                using (Bitmap bmp = Draw())
                {
                    bmp.Save(fs2, System.Drawing.Imaging.ImageFormat.Png);
                }
                fs2.Close();
            }

            // Chart.ashx is expected to serve the PNG from the temp folder by this id.
            string trackPath = Common.UrlResolve(String.Format("~/Chart.ashx?id={0}", gui));

            output.Write(String.Format("<img src=\"{0}\" />", trackPath));
        }
        private static void TrackingChart_PostDataBind(WebChart chart)
        {
            TrackingChart tchart = (TrackingChart) chart;
            tchart.Series[0].Style.RelativeRightSpace = 0;
            // The chart hides itself when there are no statistics.
            tchart.Visible = tchart.Statistics.Count > 0;
        }

        //--

        /// <summary>
        /// Gets or sets a value indicating whether the number binded is a rate.
        /// </summary>
        /// <value><c>true</c> if the number is a rate; otherwise, <c>false</c>.</value>
        public bool NumberIsRate
        {
            set { ViewState["NumberIsRate"] = value; }
            get
            {
                object o = ViewState["NumberIsRate"];
                // Defaults to false when no value is stored in view state.
                return o != null && (bool) o;
            }
        }
        /// <summary>
        /// Gets a reference to the <see cref="welnoRen.Model.Tracking.StatisticCollection"/> for this control.
        /// </summary>
        public StatisticCollection Statistics
        {
            get
            {
                StatisticCollection sc = DataSource as StatisticCollection;
                // Never null; a non-matching DataSource gives an empty collection.
                return sc ?? new StatisticCollection(0);
            }
        }
    }
}
