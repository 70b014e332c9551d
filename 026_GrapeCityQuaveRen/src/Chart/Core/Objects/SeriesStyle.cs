using System;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    #region SeriesStyleBase class

    //represents style of one serie
    internal class SeriesStyleBase
    {
        /// <summary>
        /// Never null; the setter turns null into an empty string.
        /// </summary>
        private string legendText = string.Empty;
        private bool displayInLegend = true;

        public string LegendText
        {
            get { return legendText; }
            set
            {
                //if value explicitly set to null, actualize value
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
        /// Shallow copy: Line and Backdrop references are shared with the clone, not duplicated.
        /// </summary>
        virtual public SeriesStyleBase Clone()
        {
            return MemberwiseClone() as SeriesStyleBase;
        }

    }

    #endregion

    #region SeriesStyle class

    //general style for simpliest series
    internal class SeriesStyle : SeriesStyleBase
    {
        /// <summary>Graphics style of line of border of objects as bars, pies, areas</summary>
        private Line line;
        /// <summary>Graphics style of fill of objects as bars, pies, areas</summary>
        private Backdrop backdrop;
        private LineJoin lineJoin;

        public Line Line
        {
            get { return line; }
            set { line = value; }
        }

        /// <summary>
        /// Another name for Line; both read and write the same field.
        /// </summary>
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
        /// <summary>
        /// allows to specify corners joint appearence in the curves and line styles
        /// </summary>
        public LineJoin LineJoin
        {
            get { return lineJoin; }
            set { lineJoin = value; }
        }

        public SeriesStyle() { }
        /// <summary>
        /// Copies only the Line and Backdrop references; LineJoin and the legend settings keep
        /// their defaults. A null source gives a default style.
        /// </summary>
        public SeriesStyle(SeriesStyle style)
        {
            if (style != null)
            {
                Line = style.Line;
                Backdrop = style.Backdrop;
            }
        }

    }

    #endregion

    #region SeriesStyleArea3D class

    /// <summary>
    /// Describes style of the serie
    /// </summary>
    internal class SeriesStyleArea3D : SeriesStyle
    {
        /// <summary> Graphics style to fill line area</summary>
        private Backdrop lineFill;
        /// <summary>
        /// Thickness and Width are clamped to zero or more; negative input becomes 0.
        /// </summary>
        private float thickness = 1;

        public Backdrop LineBackdrop
        {
            get { return lineFill; }
            set { lineFill = value; }
        }

        /// <summary> Thickness of line area</summary>
        public float Thickness
        {
            get { return thickness; }
            set { thickness = Math.Max(0, value); }
        }

        private float width = 10;
        /// <summary> Width of group in units</summary>
        public float Width
        {
            get { return width; }
            set { width = Math.Max(0, value); }
        }
    }
    #endregion

    #region SeriesStyleCandle class

    /// <summary>
    /// Describes style of the serie
    /// </summary>
    internal class SeriesStyleCandle : SeriesStyleBase
    {
        /// <summary> Line style for wick</summary>
        private Line wickLineStyle;
        /// <summary> Line style for body border</summary>
        private Line bodyBorderStyle;

        /// <summary> Body backgrounds</summary>
        private Backdrop bodyUpswingFill;
        private Backdrop bodyDownswingFill;

        private float bodyWidth;

        /// <summary> Line style for wick</summary>
        public Line WickLine
        {
            get { return wickLineStyle; }
            set { wickLineStyle = value; }
        }
        /// <summary> Backdrop style for upswing bodies</summary>
        public Backdrop BodyUpswingBk
        {
            get { return bodyUpswingFill; }
            set { bodyUpswingFill = value; }
        }
        /// <summary> Backdrop style for downswing bodies</summary>
        public Backdrop BodyDownswingBk
        {
            get { return bodyDownswingFill; }
            set { bodyDownswingFill = value; }
        }
        /// <summary> Body border</summary>
        public Line BodyBorder
        {
            get { return bodyBorderStyle; }
            set { bodyBorderStyle = value; }
        }

        /// <summary> Width of body ad 1 value</summary>
        public float BodyWidth
        {
            get { return bodyWidth; }
            set { bodyWidth = value; }
        }

    }

    #endregion

    #region SeriesStyleHLOC class

    /// <summary>
    /// Describes serie style as High/Low/Open/Close bars
    /// </summary>
    internal class SeriesStyleHLOC : SeriesStyleBase
    {

        /// <summary> Line style for high-low</summary>
        private Line hiloLineStyle;
        /// <summary> Line style for open</summary>
        private Line openLineStyle;
        /// <summary> Line style for close</summary>
        private Line closeLineStyle;
        /// <summary> Length of tick on open-close</summary>
        private float opencloseTickLen;


        /// <summary> Line style for high-low</summary>
        public Line HiloLine
        {
            get { return hiloLineStyle; }
            set { hiloLineStyle = value; }
        }

        /// <summary> Line style for open</summary>
        public Line OpenLine
        {
            get { return openLineStyle; }
            set { openLineStyle = value; }
        }
        /// <summary> Line style for close</summary>
        public Line CloseLine
        {
            get { return closeLineStyle; }
            set { closeLineStyle = value; }
        }
        /// <summary> Length of tick</summary>
        public float TickLen
        {
            get { return opencloseTickLen; }
            set { opencloseTickLen = value; }
        }
    }

    #endregion

    #region SeriesStyleBar3D class

    /// <summary>
    /// Describes serie style as bars, 3D-representation
    /// </summary>
    internal sealed class SeriesStyleBar3D : SeriesStyle
    {
        /// <summary> Type of bar</summary>
        private BarStyle barType;
        /// <summary>
        /// Vertex count stays within 3 to 20; the default 3 gives a triangular prism.
        /// </summary>
        private int vertexNumber = 3;
        private float rotationAngle;
        /// <summary> Upper top of barts XOY plane and cartesian coordinates in percents </summary>
        private int barTopPer = 100;
        private float _depthPct = 100;

        /// <summary> Type of bars</summary>
        public BarStyle BarType
        {
            get { return barType; }
            set
            {
                barType = value;

                // A cone always has a zero top percentage; moving to another bar type later does
                // not restore the old value.
                if (barType == BarStyle.Cone)
                    BarTopPer = 0;
            }
        }

        /// <summary> Bar's vertex number</summary>
        public int VertexNumber
        {
            get { return vertexNumber; }
            set
            {
                if (value > 20)
                    value = 20;
                else if (value < 3)
                    value = 3;

                vertexNumber = value;
                // The angle is re-clamped because the allowed range depends on the vertex count.
                rotationAngle = normalizedRotationAngle(rotationAngle, value);
            }
        }

        /// <summary> Upper top of barts in percents </summary>
        public int BarTopPer
        {
            get { return barTopPer; }
            set
            {
                if (value > 100)
                    value = 100;
                else if (value < 0)
                    value = 0;

                barTopPer = value;
            }
        }

        /// <summary> Rotation angle, in degrees, of the bar around its axis.</summary>
        public float RotationAngle
        {
            get { return rotationAngle; }
            set
            {
                rotationAngle = normalizedRotationAngle(value, vertexNumber);
            }
        }

        /// <summary>Specifies the size of bars Z-axis. Must be within 0 and 1000 inclusive.
        /// </summary>
        public float DepthPct
        {
            get { return _depthPct; }
            set
            {
                // Clamped to the range 0 to 1000, so -5 becomes 0 and 1500 becomes 1000.
                _depthPct = Math.Min(Math.Max(0, value), 1000);
            }
        }

        /// <summary>
        /// Keeps angle * vertNum within ±180. For example, with 6 vertices 40 degrees becomes 30,
        /// because 180 / 6 = 30.
        /// </summary>
        static float normalizedRotationAngle(float angle, int vertNum)
        {
            // Guards against division by a count below 3.
            vertNum = vertNum < 3 ? 3 : vertNum;
            if (angle * vertNum > 180.0f)
            {
                //shrink angle  
                angle = 180.0f / vertNum;
            }
            else if (angle * vertNum < -180.0f)
            {
                angle = -180.0f / vertNum;
            }

            return angle;
        }
    }
    #endregion

    #region SeriesStyleDoughnut class

    /// <summary>
    /// Describes serie style as Pie/Doughnut
    /// </summary>
    internal sealed class SeriesStyleDoughnut : SeriesStyle
    {
        private float explodeFactor;
        private float startAngle;
        private float holeSizeRatio;
        private bool clockwise;
        private bool outsideLabels = true;
        private float radius = 1.0f;

        /// <summary>
		/// Specifies doughnut hole size coefficient. 
		/// </summary>
        public float HoleSize
        {
            get { return holeSizeRatio; }
            // Clamped to the range 0 to 1.
            set { holeSizeRatio = Math.Max(0, Math.Min(1, value)); }
        }

        public float Radius
        {
            get { return radius; }
            set
            {
                // Capped at 2; zero, negative or NaN-free non-positive values fall back to 1.
                radius = Math.Min(2, value);
                if (radius <= 0)
                    radius = 1;
            }
        }

        /// <summary>
        /// Gets or sets the explode factor for series
        /// </summary>
        public float ExplodeFactor
        {
            get { return explodeFactor; }
            // Clamped to the range 0 to 1.
            set { explodeFactor = Math.Max(0, Math.Min(1, value)); }
        }

        public bool Clockwise
        {
            get { return clockwise; }
            set { clockwise = value; }
        }

        public bool OutsideLabels
        {
            get { return outsideLabels; }
            set { outsideLabels = value; }
        }

        public float StartAngle
        {
            get
            {
                return startAngle;
            }
            set
            {
                // Wrapped into [-π, π] radians; for example 4 becomes 4 - 2π, about -2.28.
                startAngle = (float)Math.IEEERemainder(value, 2 * Math.PI);
            }
        }
    }
    #endregion

    #region SeriesStyleBubble class

    /// <summary>
    /// Describes serie style as Bubble
    /// </summary>
    internal sealed class SeriesStyleBubble : SeriesStyle
    {

        private double minValue;

        public Marker.MarkerType BubbleShape
        {
            get { return bubbleShape; }
            set { bubbleShape = value; }
        }

        public float MaxBubbleSizeFactor
        {
            get { return maxBubbleSizeFactor; }
            // Clamped to the range 0 to 1; the default is 0.25.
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

        private Marker.MarkerType bubbleShape = Chart.Core.Marker.MarkerType.Circle;
        private float maxBubbleSizeFactor = 0.25f;
        /// <summary>
        /// NaN is the initial value here; MinValue starts at 0.
        /// </summary>
        private double maxValue = double.NaN;

        public SeriesStyleBubble() : base() { }
        public SeriesStyleBubble(SeriesStyle seriesStyle, Marker.MarkerType bubbleShape)
            : base(seriesStyle)
        {
            this.BubbleShape = bubbleShape;
        }
    }
    #endregion

    #region SeriesStyleFunnumPyramid class

    internal sealed class SeriesStyleFunnelPyramid : SeriesStyle
    {
        private float minPointHeight;
        private float pointGapPct;
        private bool outsideLabels = true;
        private GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle baseStyle = GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle.SquareBase;
        private GrapeCity.QuaveRen.Chart.Core.Objects.LabelsPlacement outsideLabelsPlacement = GrapeCity.QuaveRen.Chart.Core.Objects.LabelsPlacement.Right;
        private GrapeCity.QuaveRen.Chart.Core.Objects.FunnelStyle funnelStyle = GrapeCity.QuaveRen.Chart.Core.Objects.FunnelStyle.YIsHeight;
        private float neckWidth = 5;
        private float neckHeight = 5;
        private Graphics.Line calloutLine;
        private float rotationAngle;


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

        public GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle BaseStyle
        {
            get { return baseStyle; }
            set { baseStyle = value; }
        }

        public GrapeCity.QuaveRen.Chart.Core.Objects.LabelsPlacement OutsideLabelsPlacement
        {
            get { return outsideLabelsPlacement; }
            set { outsideLabelsPlacement = value; }
        }
                
        public GrapeCity.QuaveRen.Chart.Core.Objects.FunnelStyle FunnelStyle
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

        public Graphics.Line CalloutLine
        {
            get { return calloutLine; }
            set { calloutLine = value; }
        }

        public float RotationAngle
        {
            get { return rotationAngle; }
            // Wrapped into [-π, π] radians, the same way as the doughnut StartAngle.
            set { rotationAngle = (float)Math.IEEERemainder(value, 2 * Math.PI); }
        }
    }

    #endregion

    #region SeriesStyleBezier

    internal sealed class SeriesStyleBezier : SeriesStyle
    {
        public float Tension
        {
            get { return tension; }
            set { tension = value; }
        }
        private float tension = 0.5f;
    }

    internal sealed class SeriesStyleBezier3D : SeriesStyleArea3D
    {
        public float Tension
        {
            get { return tension; }
            set { tension = value; }
        }
        private float tension = 0.5f;
    }

    #endregion

    #region SeriesStyleKagi class
    /// <summary>
    /// Represents series style for Kagi charts.
    /// </summary>
    internal class SeriesStyleKagi : SeriesStyleBase
    {
        /// <summary>
        /// Specifies reversal amount type for Kagi series - Percentage or Fixed.
        /// </summary>
        internal enum ReversalAmountType 
        { 
            /// <summary>
            /// Reversal amount is specified in percent of corresponding axis range length.
            /// </summary>
            Percentage, 
            /// <summary>
            /// Reversal amount is specified in units of corresponding axis.
            /// </summary>
            Fixed 
        };
        
        /// <summary>
        /// Gets or sets the reversal amount type for Kagi series.
        /// </summary>
        public ReversalAmountType ReversalType
        {
            get { return reversalType; }
            set { reversalType = value; }
        }
        
        /// <summary>
        /// Gets or sets the reversal amount for Kagi series.
        /// </summary>
        public float ReversalAmount
        {
            get { return reversalAmount; }
            set { reversalAmount = value; }
        }
        
        private ReversalAmountType reversalType = ReversalAmountType.Fixed;
        private float reversalAmount = 1.0f;

        /// <summary>
        /// Default SeriesStyleKagi constructor.
        /// </summary>
        public SeriesStyleKagi()
        {
        }
        
        private Graphics.Line upswingLine = null;

        /// <summary>
        /// Gets or sets the Graphics.Line object for upswings.
        /// </summary>
        public Graphics.Line UpswingLine
        {
            get { return upswingLine; }
            set { upswingLine = value; }
        }

        private Graphics.Line downswingLine = null;

        /// <summary>
        /// Gets or sets the Graphics.Line object for downswings.
        /// </summary>
        public Graphics.Line DownswingLine
        {
            get { return downswingLine; }
            set { downswingLine = value; }
        }
    }

    internal sealed class SeriesStyleKagi3D : SeriesStyleKagi
    {
        private float width = 10f;
        public float Width
        {
            get { return width; }
            set { width = Math.Max(0, value); }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop boxUpswingBackdrop;
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop BoxUpswingBackdrop
        {
            get { return boxUpswingBackdrop; }
            set { boxUpswingBackdrop = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop boxDownswingBackdrop;
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop BoxDownswingBackdrop
        {
            get { return boxDownswingBackdrop; }
            set { boxDownswingBackdrop = value; }
        }
    }

    #endregion

    internal sealed class SeriesStyleRenko : SeriesStyleBase
    {
        private float boxSize = 1.0f;
        public float BoxSize
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Line line = null;
        public GrapeCity.QuaveRen.Chart.Graphics.Line Line
        {
            get { return line; }
            set { line = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop boxUpswingBackdrop;
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop BoxUpswingBackdrop
        {
            get { return boxUpswingBackdrop; }
            set { boxUpswingBackdrop = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop boxDownswingBackdrop;
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop BoxDownswingBackdrop
        {
            get { return boxDownswingBackdrop; }
            set { boxDownswingBackdrop = value; }
        }
    }

    #region SeriesStylePointAndFigure class
    /// <summary>
    /// Represents series style for Point and Figure chars.
    /// </summary>
    internal sealed class SeriesStylePointAndFigure : SeriesStyleBase
    {
        private float boxSize = 1.0f;
        private int reversalAmount = 3;

        /// <summary>
        /// Specifies the box size value for Point and Figure series.
        /// </summary>
        public float BoxSize
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        /// <summary>
        /// Specifies the reversal amount for Point and Figure series.
        /// </summary>
        public int ReversalAmount
        {
            get { return reversalAmount; }
            set { reversalAmount = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Line uptrendLine = null;
        /// <summary>
        /// Gets or sets the Graphics.Line object for uptrends.
        /// </summary>
        public GrapeCity.QuaveRen.Chart.Graphics.Line UptrendLine
        {
            get { return uptrendLine; }
            set { uptrendLine = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Line downtrendLine = null;
        /// <summary>
        /// Gets or sets the Graphics.Line object for downtrends.
        /// </summary>
        public GrapeCity.QuaveRen.Chart.Graphics.Line DowntrendLine
        {
            get { return downtrendLine; }
            set { downtrendLine = value; }
        }
    }
    #endregion

    #region SeriesStyleThreeLineBreak class
    /// <summary>
    /// Represents series style for ThreeLineBreak chars.
    /// </summary>
    internal sealed class SeriesStyleThreeLineBreak : SeriesStyleBase
    {
        private int newLineBreak = 3;
        /// <summary>
        /// Specifies the number of lines to break for ThreeLineBreak series.
        /// </summary>
        public int NewLineBreak
        {
            get { return newLineBreak; }
            set { newLineBreak = value; }
        }

        private Graphics.Line line = null;
        /// <summary>
        /// Gets or sets Graphics.Line object.
        /// </summary>
        public Graphics.Line Line
        {
            get { return line; }
            set { line = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop boxUpswingBackdrop;
        /// <summary>
        /// Gets or sets the filling for box upswings.
        /// </summary>
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop BoxUpswingBackdrop
        {
            get { return boxUpswingBackdrop; }
            set { boxUpswingBackdrop = value; }
        }

        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop boxDownswingBackdrop;
        /// <summary>
        /// Gets or sets the filling for box downswings.
        /// </summary>
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop BoxDownswingBackdrop
        {
            get { return boxDownswingBackdrop; }
            set { boxDownswingBackdrop = value; }
        }
    }
    #endregion
}
