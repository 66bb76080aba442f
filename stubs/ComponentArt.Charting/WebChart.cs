// Stand-in for the ComponentArt charting library (ComponentArt.Charting.WebChart): a chart control
// that binds its series to the data source through value paths and draws them as a flat image.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using ComponentArt.Web.Visualization.Charting;

namespace ComponentArt.Charting
{
    public class WebChart : WebControl
    {
        readonly Dictionary<string, string> _valuePaths = new Dictionary<string, string>();

        public event WebChartEventHandler PreDataBind;
        public event WebChartEventHandler PostDataBind;

        public object DataSource { get; set; }
        public string MainStyle { get; set; }
        public bool SaveImageOnDisk { get; set; }
        public string SelectedPaletteName { get; set; }
        public GradientKind BackGradientKind { get; set; }
        public WebChartImageType WebChartImageType { get; set; }
        public GeometricEngineKind GeometricEngineKind { get; set; }
        public bool ResizeMarginsToFitLabels { get; set; }
        public int SafetyMarginsPercentage { get; set; }
        public View View { get; } = new View();
        public CoordinateSystem CoordinateSystem { get; } = new CoordinateSystem();
        public Legend Legend { get; } = new Legend();
        public List<Series> Series { get; } = new List<Series>();
        public List<LabelStyle> LabelStyles { get; } = new List<LabelStyle> { new LabelStyle() };
        public Dictionary<string, DataPointLabelStyle> DataPointLabelStyles { get; } =
            new Dictionary<string, DataPointLabelStyle> { { "Default", new DataPointLabelStyle() } };

        // seriesPath is "<series name>:x" or "<series name>:y"; dataPath names a data item's property.
        public void DefineValuePath(string seriesPath, string dataPath)
        {
            _valuePaths[seriesPath] = dataPath;
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            PreDataBind?.Invoke(this);

            foreach (Series series in Series)
            {
                series.Points.Clear();
                string x, y;
                if (DataSource is IEnumerable items && _valuePaths.TryGetValue(series.Name + ":x", out x) && _valuePaths.TryGetValue(series.Name + ":y", out y))
                    foreach (object item in items)
                        series.Points.Add(new KeyValuePair<string, double>(
                            Convert.ToString(DataBinder.Eval(item, x)), Convert.ToDouble(DataBinder.Eval(item, y))));
            }
            Annotate();

            PostDataBind?.Invoke(this);
        }

        // Category labels along the X axis, value ticks (0 to a round maximum) along the Y axis.
        void Annotate()
        {
            var xAnnotation = new AxisAnnotation("X@Ymin");
            var yAnnotation = new AxisAnnotation("Y@Xmin");
            double max = 0;
            if (Series.Count > 0)
                foreach (KeyValuePair<string, double> point in Series[0].Points)
                {
                    xAnnotation.Labels.Add(new AxisLabel(xAnnotation, point.Key));
                    max = Math.Max(max, point.Value);
                }
            if (max <= 0) max = 1;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(max / 5)));
            double step = magnitude * (max / 5 <= magnitude ? 1 : max / 5 <= 2 * magnitude ? 2 : max / 5 <= 5 * magnitude ? 5 : 10);
            for (int i = 0; i <= Math.Ceiling(max / step - 1e-9); i++)
                yAnnotation.Labels.Add(new AxisLabel(yAnnotation, i * step));

            CoordinateSystem.XAxis.AxisAnnotations.Clear();
            CoordinateSystem.XAxis.AxisAnnotations.Add(xAnnotation);
            CoordinateSystem.YAxis.AxisAnnotations.Clear();
            CoordinateSystem.YAxis.AxisAnnotations.Add(yAnnotation);
        }

        public Bitmap Draw()
        {
            return ChartPainter.Draw(this);
        }
    }
}
