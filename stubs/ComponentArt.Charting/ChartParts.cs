// Stand-in for the ComponentArt charting library (ComponentArt.Charting): the parts of a chart
// that the tracking charts set up (series, axes and their annotations, legend, view, styles).
using System.Collections.Generic;
using System.Drawing;
using ComponentArt.Charting.ComplexStyle;

namespace ComponentArt.Charting
{
    public enum CoordinateSystemOrientation { Vertical, Horizontal }
    public enum GeometricEngineKind { GDIPlus }
    public enum GradientKind { None }
    public enum LegendKind { Vertical }
    public enum LegendPositionKind { Bottom }
    public enum ProjectionKind { Normal3D }
    public enum WebChartImageType { Png }

    public delegate void WebChartEventHandler(WebChart chart);

    public class Series
    {
        internal readonly List<KeyValuePair<string, double>> Points = new List<KeyValuePair<string, double>>();

        public Series(string name) { Name = name; }
        public string Name { get; }
        public SeriesStyle Style { get; } = new SeriesStyle();
        // A series with labels gets its data points labelled.
        public List<SeriesLabels> Labels { get; } = new List<SeriesLabels>();
    }

    public class SeriesLabels { }

    public class LabelStyle
    {
        public Font Font { get; set; } = new Font("Arial", 8F);
    }

    public class DataPointLabelStyle
    {
        public Font Font { get; set; } = new Font("Arial", 8F);
        public Color ForeColor { get; set; } = Color.Black;
        public int ShadowDepthPxl { get; set; }
        public string FormattingString { get; set; } = "G";
    }

    public class AxisLabel
    {
        string _text;
        readonly AxisAnnotation _owner;
        internal readonly object Value;

        internal AxisLabel(AxisAnnotation owner, object value) { _owner = owner; Value = value; }

        // Until set, the text is the value in the annotation's format.
        public string Text
        {
            get { return _text ?? (Value is double d ? d.ToString(_owner.FormatString) : Value.ToString()); }
            set { _text = value; }
        }
    }

    public class AxisAnnotation
    {
        internal AxisAnnotation(string name) { Name = name; }
        public string Name { get; }
        public string FormatString { get; set; } = "G";
        public int RotationAngle { get; set; }
        public List<AxisLabel> Labels { get; } = new List<AxisLabel>();
    }

    public class AxisAnnotationCollection : List<AxisAnnotation>
    {
        public AxisAnnotation this[string name] { get { return Find(a => a.Name == name); } }
    }

    public class Axis
    {
        public AxisAnnotationCollection AxisAnnotations { get; } = new AxisAnnotationCollection();
    }

    public class CoordinateSystem
    {
        public CoordinateSystemOrientation Orientation { get; set; }
        public Axis XAxis { get; } = new Axis();
        public Axis YAxis { get; } = new Axis();
    }

    public class Legend
    {
        public bool Visible { get; set; }
        public bool DrawBackgroundRectangle { get; set; }
        public LegendKind LegendLayout { get; set; }
        public LegendPositionKind LegendPosition { get; set; }
        public Font Font { get; set; } = new Font("Arial", 8F);
        public Color BackColor { get; set; } = Color.White;
        // Items per legend column.
        public int NumberOfItems { get; set; } = 5;
    }

    // Margins in percent of the image size.
    public class Margins
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    public class Vector3D
    {
        public Vector3D(double x, double y, double z) { }
    }

    // The stand-in draws flat, so the projection settings are kept but not applied.
    public class View
    {
        public ProjectionKind Kind { get; set; }
        public bool LightsOffOn2D { get; set; }
        public Vector3D ViewDirection { get; set; }
        public Margins Margins { get; } = new Margins();
    }
}

namespace ComponentArt.Charting.ComplexStyle
{
    public class SeriesStyle
    {
        // Extra space after each bar, in percent of the bar's width.
        public int RelativeRightSpace { get; set; }
    }
}
