/*
 * Pie chart form of TrackingChart. Before binding it adds series labels to the first series, and
 * styles the legend, the view angle and the default point labels. After binding, once the
 * statistics are known, it sizes the top margin to the number of legend rows, hides the legend
 * when there is no data, and picks a percent or integer label format from NumberIsRate.
 */
using System;
using System.Drawing;
using ComponentArt.Charting;
using welnoRen.Model.Tracking;

namespace welnoRen.UI.Web.Controls
{
    public class TrackingPie : TrackingChart
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.PreDataBind += new WebChartEventHandler(TrackingPie_PreDataBind);
            this.PostDataBind += new WebChartEventHandler(TrackingPie_PostDataBind);
        }

        private static void TrackingPie_PreDataBind(WebChart chart)
        {
            // Expects the chart to already have at least one series.
            chart.Series[0].Labels.Add(new SeriesLabels());

            // Legend
            chart.Legend.Visible = true;
            chart.Legend.DrawBackgroundRectangle = true;
            chart.Legend.LegendLayout = LegendKind.Vertical;
            chart.Legend.LegendPosition = LegendPositionKind.Bottom;
            chart.Legend.Font = new Font("Verdana", 16);
            chart.Legend.BackColor = Color.White;
            chart.Legend.NumberOfItems = 3;
            chart.MainStyle = "PieThin";

            chart.View.ViewDirection = new Vector3D(1, 15, 10);
            chart.View.Margins.Bottom = 5;

            DataPointLabelStyle oDataPointLabelStyle = chart.DataPointLabelStyles["Default"];
            oDataPointLabelStyle.Font = new Font("Verdana", 16, FontStyle.Bold);
            oDataPointLabelStyle.ForeColor = Color.White;
            oDataPointLabelStyle.ShadowDepthPxl = 1;
            // Provisional format; it is replaced after binding based on NumberIsRate.
            oDataPointLabelStyle.FormattingString = "P";
        }

        private static void TrackingPie_PostDataBind(WebChart chart)
        {
            TrackingChart oStatisticsChart = (TrackingChart)chart;

            // Adjust the top margin to account for the size of the legend
            if (oStatisticsChart.Statistics.Count > 0)
            {
                // Eight units per legend row, capped at NumberOfItems. Example: 5 statistics give
                // 8 * min(5, 3) = 24, and 2 statistics give 16.
                oStatisticsChart.View.Margins.Top = 8 * Math.Min(oStatisticsChart.Statistics.Count, oStatisticsChart.Legend.NumberOfItems);
            }
            // Hide legend if there is no statistics
            else
            {
                oStatisticsChart.Legend.Visible = false;
            }

            // "P" formats values as percentages for rates; "N0" formats them as whole numbers.
            oStatisticsChart.DataPointLabelStyles["Default"].FormattingString = oStatisticsChart.NumberIsRate ? "P" : "N0";
        }
    }
}
