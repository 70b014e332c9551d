using System.Collections.Generic;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    /// <summary>How an area of a chart is filled; the chart designers list fills by their class.</summary>
    public partial class Fill
    {
    }

    public partial class NoFill : Fill
    {
    }

    public partial class SolidFill : Fill
    {
        public SolidFill(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    /// <summary>The direction a gradient runs in.</summary>
    public enum GradientStyle
    {
        Horizontal,
        Vertical,
        ForwardDiagonal,
        BackwardDiagonal
    }

    /// <summary>A fill going from one colour to another.</summary>
    public partial class GradientFill : Fill
    {
        public GradientFill(Color color0, Color color1)
            : this(color0, color1, GradientStyle.Horizontal)
        {
        }

        public GradientFill(Color color0, Color color1, GradientStyle style)
        {
            Color0 = color0;
            Color1 = color1;
            Style = style;
        }

        public Color Color0 { get; set; }

        public Color Color1 { get; set; }

        public GradientStyle Style { get; set; }
    }

    public partial class ImageFill : Fill
    {
        public ImageFill(Image image)
        {
            Image = image;
        }

        public Image Image { get; set; }
    }

    /// <summary>How a line or an outline of a chart is drawn.</summary>
    public partial class Line
    {
    }

    public partial class NoLine : Line
    {
    }

    public partial class SolidLine : Line
    {
        public SolidLine(Color color)
            : this(color, 1f)
        {
        }

        public SolidLine(Color color, float width)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; set; }

        public float Width { get; set; }
    }

    public enum MarkerShape
    {
        Square,
        Circle,
        Diamond,
        Triangle
    }

    /// <summary>The mark drawn at each point of a series.</summary>
    public partial class Marker
    {
    }

    public partial class NoMarker : Marker
    {
    }

    public partial class BuiltinMarker : Marker
    {
        public BuiltinMarker(MarkerShape shape, float size)
        {
            Shape = shape;
            Size = size;
        }

        public MarkerShape Shape { get; set; }

        public float Size { get; set; }
    }

    /// <summary>The raised edge of a 3-D bar or pie: its height and width in points.</summary>
    public abstract partial class Bevel
    {
        public abstract float Height { get; }

        public abstract float Width { get; }
    }

    public partial class NoBevel : Bevel
    {
        public override float Height => 0f;

        public override float Width => 0f;
    }

    /// <summary>A rounded edge; six points high and wide unless given.</summary>
    public partial class CircleBevel : Bevel
    {
        private readonly float height;
        private readonly float width;

        public CircleBevel()
            : this(6f, 6f)
        {
        }

        public CircleBevel(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public override float Height => height;

        public override float Width => width;
    }

    /// <summary>A light of a 3-D plot area.</summary>
    public abstract partial class Light
    {
    }

    /// <summary>Light coming from one direction, as from far away.</summary>
    public partial class DirectionalLight : Light
    {
    }

    /// <summary>Light coming from a point.</summary>
    public partial class PositionalLight : Light
    {
    }

    /// <summary>A band drawn across a plot area between two values of an axis.</summary>
    public partial class Stripe
    {
    }

    /// <summary>A value axis of a plot area.</summary>
    public partial class ValueAxis
    {
    }

    /// <summary>A radius axis of a polar plot area.</summary>
    public partial class PolarRadiusAxis
    {
    }

    /// <summary>A value axis of a radar plot area.</summary>
    public partial class RadarValueAxis
    {
    }

    /// <summary>Fills by index; an entry may be null (automatic), as the designer code writes them.</summary>
    public partial class FillCollection : List<Fill>
    {
        /// <summary>Sets the fill at the index, adding null entries up to it.</summary>
        public void SetFill(int index, Fill fill)
        {
            while (Count <= index)
                Add(null);
            this[index] = fill;
        }
    }

    public partial class LineCollection : List<Line>
    {
    }

    public partial class MarkerCollection : List<Marker>
    {
    }

    public partial class BevelCollection : List<Bevel>
    {
    }

    public partial class LightCollection : List<Light>
    {
    }

    public partial class StripeCollection : List<Stripe>
    {
    }

    public partial class ValueAxisCollection : List<ValueAxis>
    {
    }

    public partial class PolarRadiusAxisCollection : List<PolarRadiusAxis>
    {
    }

    public partial class RadarValueAxisCollection : List<RadarValueAxis>
    {
    }

    public partial class DoubleCollection : List<double>
    {
    }

    public partial class LineSeriesCollection : List<LineSeries>
    {
    }
}
