using System;
using System.Web;
using ComponentArt.Charting;
using welnoRen.Model.Tracking;
using ComponentArt.Charting.ComplexStyle;
using System.Drawing;
using System.Web.UI.WebControls;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// A class used for rendering horizontal bar charts.
    /// </summary>
    public class TrackingHorizontalBar : TrackingBar
    {
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PreDataBind += new WebChartEventHandler(TrackingHorizontalBar_PreDataBind);
            PostDataBind += new WebChartEventHandler(TrackingHorizontalBar_PostDataBind);
        }

        private static void TrackingHorizontalBar_PreDataBind(WebChart chart)
        {
            chart.CoordinateSystem.Orientation = CoordinateSystemOrientation.Horizontal;
            
            foreach(LabelStyle ls in chart.LabelStyles)
                ls.Font = new Font("Arial", 12F);
        }
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.WebControls.BaseDataBoundControl.DataBinding"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            // Each bar adds 25 px to a 150 px base, with at least 250 px; 10 statistics give 400
            // px and 3 give 250 px.
            Height = Unit.Pixel(Math.Max(150 + Statistics.Count * 25, 250));
        }

        private static void TrackingHorizontalBar_PostDataBind(WebChart chart)
        {
            // Blank repeated labels in the bar chart.
            AxisAnnotation aa = chart.CoordinateSystem.YAxis.AxisAnnotations["Y@Xmin"];
            if (aa != null)
            {
                // Only adjacent duplicates are blanked; the last label of each run of equal labels
                // keeps its text.
                for (int i = 0; i < aa.Labels.Count - 1; i++)
                {
                    if (aa.Labels[i].Text == aa.Labels[i + 1].Text)
                    {
                        aa.Labels[i].Text = String.Empty;
                    }
                }
            }
        }
    }
}
