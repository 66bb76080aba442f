/*
 * Vertical bar form of TrackingBar. Before binding it sets the orientation and the bottom margin;
 * after binding, and only when there is data, it rotates the X axis annotations by 45 degrees.
 */
using System;
using ComponentArt.Charting;

namespace welnoRen.UI.Web.Controls
{
    public class TrackingVerticalBar : TrackingBar
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.PreDataBind += new WebChartEventHandler(TrackingVerticalBar_PreDataBind);
            this.PostDataBind += new WebChartEventHandler(TrackingVerticalBar_PostDataBind);
        }

        private static void TrackingVerticalBar_PreDataBind(WebChart chart)
        {
            chart.CoordinateSystem.Orientation = CoordinateSystemOrientation.Vertical;
            chart.View.Margins.Bottom = 12;
        }
        private static void TrackingVerticalBar_PostDataBind(WebChart chart)
        {
            TrackingChart oStatisticsChart = (TrackingChart)chart;
            
            // Both counts are checked before the annotation is looked up by name, and the name
            // "X@Ymin" has to exist whenever any annotation does.
            if (oStatisticsChart.Statistics.Count > 0 && oStatisticsChart.CoordinateSystem.XAxis.AxisAnnotations.Count > 0)
            {
                oStatisticsChart.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].RotationAngle = 45;
            }
        }
    }
}
