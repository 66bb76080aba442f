using System;
using System.Web;
using ComponentArt.Charting;
using welnoRen.Model.Tracking;
using ComponentArt.Charting.ComplexStyle;
using welnoRen.Model;
using System.Web.UI.WebControls;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A class for handling tracking chart rendering.
    /// </summary>
    public abstract class TrackingBar : TrackingChart
    {
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Registered after the base OnInit, so these handlers run after TrackingChart's and
            // can override its settings.
            PreDataBind += new WebChartEventHandler(TrackingBar_PreDataBind);
            PostDataBind += new WebChartEventHandler(TrackingBar_PostDataBind);
        }

        private static void TrackingBar_PreDataBind(WebChart chart)
        {
            chart.MainStyle = "Cylinder";
        }
        private static void TrackingBar_PostDataBind(WebChart chart)
        {
            TrackingChart tchart = (TrackingChart) chart;
            // The "Y@Xmin" annotation is only reached when there is data and at least one Y
            // annotation.
            if (tchart.Statistics.Count > 0 && chart.CoordinateSystem.YAxis.AxisAnnotations.Count > 0)
                // Format as percentage if this number is a rate.
                chart.CoordinateSystem.YAxis.AxisAnnotations["Y@Xmin"].FormatString = tchart.NumberIsRate ? "P" : "N0";
        }
    }
}
