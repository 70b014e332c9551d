/*
 * Holds per-chart-type series appearance settings: legend options, line and backdrop references,
 * and numeric shape parameters. Most setters store values as given, but several clamp or normalize
 * them into fixed ranges or an angle interval, and some setters adjust related fields.
 * GetDefaultMarkerStyle starts from transparent colors in the base class, and each override
 * replaces them with colors from its own lines or backdrops where those are set. Clone and the
 * copy constructors share line and backdrop references instead of duplicating them.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    // this is a container for all avalaible chart type style classes

    // class containng all chart types styles
    internal class SeriesStyleBase
    {
        #region public members

        public string LegendText
        {
            get { return legendText; }
            // A null value is stored as an empty string, so the getter never returns null.
            set
            {
                if (value == null)
                    value = string.Empty;
                legendText = value;
            }
        }

        public bool DisplayInLegend
        {
            get { return displayInLegend; }
            set { displayInLegend = value; }
        }

        /// <summary>
        /// MemberwiseClone copies the runtime type's fields one level deep, so a clone of a
        /// subclass keeps its extra settings but shares every Line and Backdrop object with the
        /// original.
        /// </summary>
        public virtual SeriesStyleBase Clone()
        {
            return MemberwiseClone() as SeriesStyleBase;
        }

        #endregion

        /// <summary>
        /// Both colors default to transparent. Overrides call this first and then replace a color
        /// only when the style object it comes from is present.
        /// </summary>
        public virtual void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
        {
            backgroundColor = Color.Transparent;
            borderColor = Color.Transparent;
        }

        #region private members

        private string legendText = string.Empty;
        private bool displayInLegend = true;

        #endregion
    } // SeriesStyleBase

    // Line style
    internal class SeriesStyle : SeriesStyleBase
    {
        #region public members

        public Line Line
        {
            get { return line; }
            set { line = value; }
        }

        public Line BorderLine
        {
            get { return line; }
            set { line = value; }
        }

        public Backdrop Backdrop
        {
            get { return backdrop; }
            set { backdrop = value; }
        }

        #endregion

        public SeriesStyle()
        { }

        /// <summary>
        /// A null source yields an empty style. Only the Line and Backdrop references are taken
        /// over, so LegendText and DisplayInLegend stay at their defaults.
        /// </summary>
        public SeriesStyle(SeriesStyle style)
        {
            if (style != null)
            {
                Line = style.Line;
                Backdrop = style.Backdrop;
            }
        }

        /// <summary>
        /// The marker fill comes from the backdrop's graphics color and the marker border from the
        /// line color.
        /// </summary>
        public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
        {
            base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);
            if(Backdrop != null)
            {
                backgroundColor = this.Backdrop.GraphicsBackdrop.Color;
            }
            if (this.Line != null)
            {
                borderColor = this.Line.Color;
            }
        }

        #region private members

        private Line line;
        private Backdrop backdrop;

        #endregion
    }

    // Area3D style
    internal class SeriesStyleArea3D : SeriesStyle
    {
        #region public properties

        public Backdrop LineBackdrop
        {
            get { return lineFill; }
            set { lineFill = value; }
        }

        /// <summary>
        /// Negative thickness or width is stored as 0, and no upper bound is applied.
        /// </summary>
        public float Thickness
        {
            get { return thickness; }
            set { thickness = System.Math.Max(0, value); }
        }

        public float Width
        {
            get { return width; }
            set { width = System.Math.Max(0, value); }
        }

        #endregion

        #region private members

        private Backdrop lineFill;
        private float thickness = 1.0f;
        private float width = 10.0f;

        #endregion
    }

    internal class SeriesStyleCandle : SeriesStyleBase
    {
        #region public members

        public Line WickLine
        {
            get { return wickLineStyle; }
            set { wickLineStyle = value; }
        }

        public Backdrop BodyUpswingBk
        {
            get { return bodyUpswingFill; }
            set { bodyUpswingFill = value; }
        }

        public Backdrop BodyDownswingBk
        {
            get { return bodyDownswingFill; }
            set { bodyDownswingFill = value; }
        }

        public Line BodyBorder
        {
            get { return bodyBorderStyle; }
            set { bodyBorderStyle = value; }
        }

        public float BodyWidth
        {
            get { return bodyWidth; }
            set { bodyWidth = value; }
        }

        #endregion

        /// <summary>
        /// The wick line color becomes the marker fill, and the body border color becomes the
        /// marker border.
        /// </summary>
        public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
        {
            base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);
            if (this.WickLine != null)
            {
                backgroundColor = this.WickLine.Color;
            }
            if (this.BodyBorder != null)
            {
                borderColor = this.BodyBorder.Color;
            }
        }

        #region private members

        private Line wickLineStyle;
        private Line bodyBorderStyle;
        private Backdrop bodyUpswingFill;
        private Backdrop bodyDownswingFill;
        private float bodyWidth;

        #endregion
    }

    internal class SeriesStyleHLOC : SeriesStyleBase
    {
        #region public members

        public Line HiloLine
        {
            get { return hiloLineStyle; }
            set { hiloLineStyle = value; }
        }

        public Line OpenLine
        {
            get { return openLineStyle; }
            set { openLineStyle = value; }
        }

        public Line CloseLine
        {
            get { return closeLineStyle; }
            set { closeLineStyle = value; }
        }

        // length of the open/close marks
        public float TickLen
        {
            get { return opencloseTickLen; }
            set { opencloseTickLen = value; }
        }

        #endregion

        /// <summary>
        /// Only the marker fill is taken from the high-low line, so the marker border stays
        /// transparent.
        /// </summary>
        public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
        {
            base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);
            if (hiloLineStyle != null)
            {
                backgroundColor = this.hiloLineStyle.Color;
            }
        }

        #region private members

        private Line hiloLineStyle;
        private Line openLineStyle;
        private Line closeLineStyle;
        private float opencloseTickLen;

        #endregion
    }

    internal sealed class SeriesStyleBar3D : SeriesStyle
    {
        #region public members
        public BarStyle BarType
        {
            get { return barType; }
            // Choosing Cone forces the top percentage to 0. Switching to another type afterwards
            // does not restore the earlier value.
            set
            {
                barType = value;
                if (barType == BarStyle.Cone)
                    BarTopPer = 0;
            }
        }

        public int VertexNumber
        {
            get { return vertexNumber; }
            // The vertex count is clamped to 3..20. The current rotation is then re-limited for
            // the new count: an angle of 50 is accepted with 3 vertices (150) but becomes 45 when
            // the count changes to 4 (200 exceeds 180).
            set
            {
                if (value > 20)
                {
                    value = 20;
                }
                else if (value < 3)
                {
                    value = 3;
                }
                vertexNumber = value;
                rotationAngle = normalizedRotationAngle(rotationAngle,value);
            }
        }

        public int BarTopPer
        {
            get { return barTopPer; }
            // Values are clamped to 0..100, so 150 is stored as 100 and -5 as 0.
            set
            {
                if (value > 100)
                {
                    value = 100;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                barTopPer = value;
            }
        }

        public float RotationAngle
        {
            get { return rotationAngle; }
            // The angle passes through the same limit as for a vertex-count change, using the
            // current count.
            set
            {
                rotationAngle = normalizedRotationAngle(value, vertexNumber);
            }
        }

        public float DepthPct
        {
            get { return _depthPct; }
            // Depth percentage is clamped to 0..1000.
            set { _depthPct = Math.Min(Math.Max(0, value), 1000); }
        }

        #endregion

        /// <summary>
        /// Limits the angle so that its absolute value times the vertex count stays within 180. A
        /// count below 3 is treated as 3, so 90 with 3 vertices becomes 60 and -90 becomes -60.
        /// </summary>
        private float normalizedRotationAngle(float angle, int vertNum)
        {
            vertNum = vertNum < 3 ? 3 : vertNum;
            if (angle * vertNum > 180)
            {
                angle = 180f / vertNum;
            }
            else if (angle * vertNum < - 180)
            {
                angle = -180f / vertNum;
            }
            return angle;
        }
        #region private members
        private BarStyle barType;
        private float rotationAngle;
        private int vertexNumber = 3;
        private int barTopPer = 100;
        private float _depthPct = 100;
        #endregion
    }

    internal sealed class SeriesStyleDoughnut : SeriesStyle
    {
        #region public members
        public float HoleSize
        {
            get { return holeSizeRatio; }
            // Hole size and explode factor are both clamped to 0..1.
            set { holeSizeRatio = Math.Max(0, Math.Min(1, value)); }
        }

        public float ExplodeFactor
        {
            get { return explodeFactor; }
            set { explodeFactor = Math.Max(0, Math.Min(1, value)); }
        }

        public bool OutsideLabels
        {
            get { return outsideLabels; }
            set { outsideLabels = value; }
        }

        public float StartAngle  //angle in radians
        {
            get { return startAngle; }
            // IEEERemainder maps the angle into [-PI, PI]: 3PI/2 gives 3PI/2 - 2PI * round(0.75) =
            // -PI/2.
            set { startAngle = (float)Math.IEEERemainder(value, 2 * Math.PI); }
        }
        #endregion
        #region private members
        private float explodeFactor;
        private float startAngle;
        private float holeSizeRatio;
        private bool outsideLabels = true;
        #endregion
    }

    internal sealed class SeriesStyleBubble : SeriesStyle
    {
        #region public members
        public Marker.MarkerType BubbleShape
        {
            get { return bubbleShape; }
            set { bubbleShape = value; }
        }
        public float MaxBubbleSizeFactor
        {
            get { return maxBubbleSizeFactor; }
            // The factor is clamped to 0..1. It starts at 0.25, while MaxValue starts as NaN and
            // MinValue as 0.
            set { maxBubbleSizeFactor = Math.Max(0, Math.Min(1, value)); }
        }
        public double MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }
        public double MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }
        #endregion
        #region ctors
        public SeriesStyleBubble() { }
        /// <summary>
        /// The base copy constructor takes over the line and backdrop references before the shape
        /// is set.
        /// </summary>
        public SeriesStyleBubble(SeriesStyle seriesStyle, Marker.MarkerType bubbleShape)
            : base(seriesStyle)
        {
            BubbleShape = bubbleShape;
        }
        #endregion
        #region private members
        private Marker.MarkerType bubbleShape = Marker.MarkerType.Circle;
        private float maxBubbleSizeFactor = 0.25f;
        private double maxValue = double.NaN;
        private double minValue;
        #endregion
    }

    internal sealed class SeriesStyleFunnelPyramid : SeriesStyle
    {
        #region public members
        public bool OutsideLabels
        {
            get { return outsideLabels; }
            set { outsideLabels = value; }
        }
        public float MinPointHeight
        {
            get { return minPointHeight; }
            set { minPointHeight = value; }
        }
        public float PointGapPct
        {
            get { return pointGapPct; }
            set { pointGapPct = value; }
        }
        public BaseStyle BaseStyle
        {
            get { return baseStyle; }
            set { baseStyle = value; }
        }
        public LabelsPlacement OutsideLabelsPlacement
        {
            get { return outsideLabelsPlacement; }
            set { outsideLabelsPlacement = value; }
        }
        public FunnelStyle FunnelStyle
        {
            get { return funnelStyle; }
            set { funnelStyle = value; }
        }
        public float NeckWidth
        {
            get { return neckWidth; }
            set { neckWidth = value; }
        }
        public float NeckHeight
        {
            get { return neckHeight; }
            set { neckHeight = value; }
        }
        public Line CalloutLine
        {
            get { return calloutLine; }
            set { calloutLine = value; }
        }
        public float RotationAngle  //angle in radians
        {
            get { return rotationAngle; }
            // the the values in range into [-PI, PI] interval
            set { rotationAngle = (float)Math.IEEERemainder(value, 2 * Math.PI); }
        }
        #endregion
        #region private members
        private bool outsideLabels = true;
        /// <summary>
        /// Defaults are labels outside on the right, a square base, the YIsHeight funnel style and
        /// a neck of 5 by 5. The gap, minimum height and rotation start at 0.
        /// </summary>
        private BaseStyle baseStyle = Components.Chart.Items.BaseStyle.SquareBase;
        private LabelsPlacement outsideLabelsPlacement = LabelsPlacement.Right;
        private FunnelStyle funnelStyle = Components.Chart.Items.FunnelStyle.YIsHeight;
        private float neckWidth = 5;
        private float neckHeight = 5;
        private Line calloutLine;
        private float minPointHeight;
        private float pointGapPct;
        private float rotationAngle;
        #endregion
    }

    internal sealed class SeriesStyleBezier : SeriesStyle
    {
        #region public members
        /// <summary>
        /// Tension starts at 0.5 and is stored without range checks.
        /// </summary>
        public float Tension
        {
            get { return tension; }
            set { tension = value; }
        }
        #endregion
        #region private members
        private float tension = 0.5f;
        #endregion
    }

    /// <summary>
    /// Tension is added on top of the Area3D style, so width and thickness keep that class's
    /// non-negative clamping.
    /// </summary>
    internal sealed class SeriesStyleBezier3D : SeriesStyleArea3D
    {
        #region public members
        public float Tension
        {
            get { return tension; }
            set { tension = value; }
        }
        #endregion
        #region private members
        private float tension = 0.5f;
        #endregion
    }

    internal sealed class SeriesStyleThreeLineBreak : SeriesStyleBase
    {
        #region public members
        /// <summary>
        /// The break count starts at 3 and is stored without validation.
        /// </summary>
        public int NewLineBreak
        {
            get { return newLineBreak; }
            set { newLineBreak = value; }
        }
        public Line Line
        {
            get { return line; }
            set { line = value; }
        }
        public Backdrop BoxUpswingBackdrop
        {
            get { return boxUpswingBackdrop; }
            set { boxUpswingBackdrop = value; }
        }
        public Backdrop BoxDownswingBackdrop
        {
            get { return boxDownswingBackdrop; }
            set { boxDownswingBackdrop = value; }
        }
        #endregion
        #region private members
        private int newLineBreak = 3;
        private Line line;
        private Backdrop boxUpswingBackdrop;
        private Backdrop boxDownswingBackdrop;
        #endregion
    }

    internal class SeriesStyleKagi : SeriesStyleBase
    {
        public enum ReversalAmountType
        {
            Percentage,
            Fixed
        }
        /// <summary>
        /// A new Kagi style starts with a fixed reversal amount of 1. Neither the type nor the
        /// amount is checked when set.
        /// </summary>
        public ReversalAmountType ReversalType
        {
            get { return reversalType; }
            set { reversalType = value; }
        }
        public float ReversalAmount
        {
            get { return reversalAmount; }
            set { reversalAmount = value; }
        }
        public Line UpswingLine
        {
            get { return upswingLine; }
            set { upswingLine = value; }
        }
        public Line DownswingLine
        {
            get { return downswingLine; }
            set { downswingLine = value; }
        }

        private ReversalAmountType reversalType = ReversalAmountType.Fixed;
        private float reversalAmount = 1;
        private Line upswingLine;
        private Line downswingLine;
    }

    internal sealed class SeriesStyleKagi3D : SeriesStyleKagi
    {
        public float Width
        {
            get { return width; }
            set
            {
                // Negative widths are stored as 0. The width starts at 10.
                width = Math.Max(0, value);
            }
        }
        public Backdrop BoxUpswingBackdrop
        {
            get
            {
                return boxUpswingBackdrop;
            }
            set
            {
                boxUpswingBackdrop = value;
            }
        }
        public Backdrop BoxDownswingBackdrop
        {
            get
            {
                return boxDownswingBackdrop;
            }
            set
            {
                boxDownswingBackdrop = value;
            }
        }
        private float width = 10;
        private Backdrop boxUpswingBackdrop;
        private Backdrop boxDownswingBackdrop;
    }
}
