/*
 * Maps data values to pixel positions along one chart axis, then measures and draws the axis line,
 * arrow, ticks, labels, title, scroll bar and any child axes. A child axis is created by passing
 * another axis as the parent. It then takes its direction, and optionally its range, from that
 * primary axis, and is positioned inside the primary's pixel range. Draw runs a measuring pass: it
 * computes the scale, recurses into children, and records which label indices fit and the total
 * thickness in extent. DrawContent later runs the rendering pass, which relies on those recorded
 * indices and sizes. Thickness is tracked with LabelSpan objects that grow outward from the axis
 * as each part is laid out.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal abstract class AxisBase2 : StyledElement, IPointTransformer
    {
    	// The names the series renderers use for these members.
    	internal OrientationKind Axis => Orientation;
    	internal float baal => Length;
    	internal float mid => extent;
    	internal float Transform(double value) => ValueToPosition(value);
    	internal float ToScreen(double value) => ValueToPosition(value);
    	internal void GetPointRange(int index, out float start, out float end) => GetLabelSize(index, out start, out end);
    	internal void GetBounds(int index, out float start, out float end) => GetLabelSize(index, out start, out end);
    	internal void GetEdges(int index, out float start, out float end) => GetLabelSize(index, out start, out end);
    	internal void GetVisibleRange(out int first, out int count) => GetLabelRange(out first, out count);
    	internal void NumberRange(out int first, out int count) => GetLabelRange(out first, out count);

        /// <summary>
        /// The default spacing of the axis
        /// </summary>
        private const int DefaultSpacing = 10;

        /// <summary>
        /// The largest allowed spacing of the axis
        /// </summary>
        private const int MaxSpacing = 100;

        /// <summary>
        /// Set only when the constructor receives another axis as parent, and never changed
        /// afterwards; Direction reads through it.
        /// </summary>
        private readonly AxisBase2 parentAxis;
        protected Core.Objects.AxisDirection direction;
        private Core.Objects.AutoScaleType autoScaleType;
        private bool isAligned;
        protected TextStyle2 labelStyle;
        private bool isInside;
        private bool showLabels;
        private readonly AxisBase2 primaryAxis;
        private double explicitMin;
        private double span;
        /// <summary>
        /// Created lazily by the first child's constructor, so it stays null on an axis with no
        /// children. Draw, MeasureExtent and DrawAxis all check for null before looping over it.
        /// </summary>
        internal ItemCollection2 childAxes;
        /// <summary>
        /// Total thickness across the axis, written by MeasureExtent. A parent adds the largest
        /// child extent to its own, so children must be measured first.
        /// </summary>
        internal float extent;
        /// <summary>
        /// Only ever grown, by taking the maximum in LayoutLabels' measuring pass, when a label
        /// sticks out past StartPos or EndPos; nothing in this class resets it.
        /// </summary>
        internal Margins2 margins;
        internal bool isLabelSide;
        private float labelExtent;
        protected float startPos;
        protected float endPos;
        /// <summary>
        /// Pixels per value unit, computed by ComputeScale as (endPos - startPos) / (ScaleMax -
        /// ScaleMin). It is negative when ScaleMin &gt; ScaleMax and zero when the range is empty
        /// or not finite.
        /// </summary>
        protected double scaleFactor;
        internal float gap;
        internal bool isOuter;
        internal float tickLength;
        /// <summary>
        /// Label font height at 96 dpi times 1.2. It is set in the measuring pass of LayoutLabels
        /// and read by IsLabelClear.
        /// </summary>
        private double labelLineHeight;

        protected abstract string FormatLabel(int index, double value);

        /// <summary>
        /// NaN by default. Nothing in this class reads it except the TickStep property.
        /// </summary>
        private double tickStep = double.NaN;
        protected ChartExtensions.StringCollection2 layoutInfo = new ChartExtensions.StringCollection2();
        private ChartExtensions.FlaggedValue userMin = new ChartExtensions.FlaggedValue(false, 0d);
        private ChartExtensions.FlaggedValue userMax = new ChartExtensions.FlaggedValue(false, 0d);
        private string title = string.Empty;
        private TextStyle2 titleStyle = new TextStyle2();
        private Line axisLine = new Line();
        private Core.Objects.ArrowType arrowStyle = Core.Objects.ArrowType.Triangle;
        protected LineSettings majorTicks = new LineSettings();
        protected LineSettings minorTicks = new LineSettings();
        /// <summary>
        /// NaN means ticks are phased from UserMin (see GetTickPhase); any other value sets the
        /// tick phase directly.
        /// </summary>
        private double offset = double.NaN;
        private int labelInterval = 1;
        protected string labelFormat = StringTable.GetString(50308);
        private int spacing = DefaultSpacing;
        private ScrollBar2 scrollBar = new ScrollBar2();
        /// <summary>
        /// Filled by the measuring pass of LayoutLabels with the indices of labels that fit without
        /// overlap. The rendering pass draws only these indices. The list is not cleared when
        /// HasLabels is false.
        /// </summary>
        private readonly System.Collections.Generic.List<int> visibleLabelIndices = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisBase2"/> class.
        /// </summary>
        /// <param name="parent">The parent element.</param>
        /// <param name="direction">The axis direction.</param>
        public AxisBase2(StyledElement parent, Core.Objects.AxisDirection direction)
        {
            // Passing another axis as parent makes this a child: its own direction becomes None
            // and it registers itself in the parent's childAxes. Any other parent makes a
            // top-level axis with the given direction.
            var primary = parent as AxisBase2;
            if (primary != null)
            {
                parentAxis = primary;
                this.direction = Core.Objects.AxisDirection.None;
                primaryAxis = primary;
                if (primary.childAxes == null)
                {
                    primary.childAxes = new ItemCollection2();
                }
                primary.childAxes.Add(this);
                return;
            }
            this.direction = direction;
        }

        /// <summary>
        /// Gets or sets the axis direction.
        /// </summary>
        public Core.Objects.AxisDirection Direction
        {
            // A child axis always reports its primary's direction, looked up through the chain of
            // parents on each call.
            get
            {
                if (parentAxis == null)
                    return direction;
                return parentAxis.Direction;
            }
            set
            {
                // Only a top-level axis may change its direction; a child throws because its
                // direction comes from the parent.
                if (parentAxis != null)
                {
                    throw new System.InvalidOperationException();
                }
                direction = value;
            }
        }

        /// <summary>
        /// Sets the pixel range along the axis. Draw overwrites both values on a child axis from
        /// the primary's mapping, so this only matters for a primary axis.
        /// </summary>
        public void SetBounds(float start, float end)
        {
            startPos = start;
            endPos = end;
        }

        public Core.Objects.AutoScaleType AutoScaleType
        {
            get
            {
                return autoScaleType;
            }
            set
            {
                autoScaleType = value;
            }
        }

        /// <summary>
        /// Gets or sets the value whether show axis labels
        /// </summary>
        public bool ShowLabels
        {
            get
            {
                return showLabels;
            }
            set
            {
                showLabels = value;
            }
        }

        public double UserMin
        {
            // When the min flag is set on a child axis, the value follows the primary's current
            // visible minimum instead of the stored value.
            get
            {
                if (userMin.Flag && primaryAxis != null)
                    return primaryAxis.ScaleMin;
                return userMin.Value;
            }
            // Assigning a value clears the flag, so an explicit value stops following the primary
            // axis.
            set
            {
                userMin.Value = value;
                userMin.Flag = false;
            }
        }

        public double UserMax
        {
            // Mirrors UserMin: with the flag set on a child, the maximum follows the primary's
            // ScaleMax.
            get
            {
                if (userMax.Flag && primaryAxis != null)
                    return primaryAxis.ScaleMax;
                return userMax.Value;
            }
            set
            {
                userMax.Value = value;
                userMax.Flag = false;
            }
        }

        public double ScaleMin
        {
            // With a visible scroll bar, the visible window starts at the scroll position rather
            // than at the user minimum.
            get
            {
                if (!scrollBar.Visible)
                    return UserMin;
                return scrollBar.Value;
            }
        }

        public double ScaleMax
        {
            // With a visible scroll bar, the window ends at the end of the thumb; otherwise it is
            // the user maximum.
            get
            {
                if (!scrollBar.Visible)
                    return UserMax;
                return scrollBar.ThumbEnd;
            }
        }

        public bool IsMinFixed
        {
            get
            {
                return userMin.Flag;
            }
            // Only a child axis can set the flag to true; a top-level axis throws because it has
            // no primary to follow. Setting false is always allowed.
            set
            {
                if (value && primaryAxis == null)
                    throw new System.ArgumentException(StringTable.GetString(50312));
                userMin.Flag = value;
            }
        }

        public bool IsMaxFixed
        {
            get
            {
                return userMax.Flag;
            }
            // Same rule as IsMinFixed: true is rejected on an axis without a primary.
            set
            {
                if (value && primaryAxis == null)
                    throw new System.ArgumentException(StringTable.GetString(50345));
                userMax.Flag = value;
            }
        }

        public bool IsPrimary => primaryAxis == null;

        public bool IsVertical => Direction == Core.Objects.AxisDirection.Y;

        public double TickStep
        {
            get
            {
                return tickStep;
            }
            set
            {
                tickStep = value;
            }
        }

        /// <summary>
        /// Gets or sets the title of this axis
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public TextStyle2 TitleStyle
        {
            get
            {
                return titleStyle;
            }
            set
            {
                titleStyle = value;
            }
        }

        public LineSettings MajorTicks
        {
            get
            {
                return majorTicks;
            }
            set
            {
                majorTicks = value;
            }
        }

        public LineSettings MinorTicks
        {
            get
            {
                return minorTicks;
            }
            set
            {
                minorTicks = value;
            }
        }

        public double Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        public Line AxisLine
        {
            get
            {
                return axisLine;
            }
            set
            {
                axisLine = value;
            }
        }

        public Core.Objects.ArrowType ArrowStyle
        {
            get
            {
                return arrowStyle;
            }
            set
            {
                arrowStyle = value;
            }
        }

        public TextStyle2 LabelStyle
        {
            get
            {
                return labelStyle;
            }
            set
            {
                labelStyle = value;
            }
        }

        public string LabelFormat
        {
            get
            {
                return labelFormat;
            }
            set
            {
                labelFormat = value;
            }
        }

        public bool IsInside
        {
            // A child axis always reports its primary's side. The setter still stores into its own
            // field, but a child ignores that field when reading.
            get
            {
                if (!IsPrimary)
                    return PrimaryAxis.IsInside;
                return isInside;
            }
            set
            {
                isInside = value;
            }
        }

        public int LabelInterval
        {
            get
            {
                return labelInterval;
            }
            set
            {
                labelInterval = value;
            }
        }

        public bool IsAligned
        {
            get
            {
                return isAligned;
            }
            set
            {
                isAligned = value;
            }
        }

        public AxisBase2 PrimaryAxis => primaryAxis;

        public double ExplicitMin
        {
            get
            {
                return explicitMin;
            }
            set
            {
                explicitMin = value;
            }
        }

        public double MinValue
        {
            // On a child, a NaN ExplicitMin means start at the primary's visible minimum. The
            // field defaults to 0, not NaN, so this only applies after NaN is assigned.
            get
            {
                if (double.IsNaN(ExplicitMin) && primaryAxis != null)
                    return primaryAxis.ScaleMin;
                return ExplicitMin;
            }
        }

        public double MaxValue
        {
            // On a child, a NaN Span means end at the primary's visible maximum. Otherwise the end
            // is MinValue + Span; for example ExplicitMin 10 and Span 5 give 15.
            get
            {
                if (double.IsNaN(Span) && primaryAxis != null)
                    return primaryAxis.ScaleMax;
                return MinValue + Span;
            }
        }

        public double Span
        {
            get
            {
                return span;
            }
            set
            {
                span = value;
            }
        }

        public float Length => endPos - startPos;

        public float StartPos => startPos;

        public float EndPos => endPos;

        public ChartExtensions.StringCollection2 LayoutInfo => layoutInfo;

        public int Spacing
        {
            get
            {
                return spacing;
            }
            // Clamped into 0..100, so 150 stores 100 and -5 stores 0.
            set
            {
                spacing = System.Math.Min(MaxSpacing,
                    System.Math.Max(0, value));
            }
        }

        /// <summary>
        /// Exposes the scroll bar whose Visible, Value and ThumbEnd feed ScaleMin and ScaleMax.
        /// </summary>
        public ScrollBar2 ElementLayout
        {
            get
            {
                return scrollBar;
            }
            set
            {
                scrollBar = value;
            }
        }

        public bool IsCollapsed => false;

        /// <summary>
        /// Clamps the value into the visible range, in whichever order its ends are, then maps it
        /// linearly. With ScaleMin 0, ScaleMax 100, startPos 50 and endPos 250, scaleFactor is 2:
        /// 30 maps to 110 and 150 clamps to 100 and maps to 250. Reversed to ScaleMin 100, ScaleMax
        /// 0, the factor is -2 and 30 maps to (30-100)*-2+50 = 190.
        /// </summary>
        public virtual float ValueToPosition(double value)
        {
            var vmin = ScaleMin;
            var vmax = ScaleMax;
            if (vmin > vmax)
                value = System.Math.Max(ScaleMax,
                    System.Math.Min(ScaleMin, value));
            else
                value = System.Math.Min(System.Math.Max(value, ScaleMin),
                    ScaleMax);
            return (float)((value - ScaleMin) * scaleFactor) + startPos;
        }

        /// <summary>
        /// Same clamping as ValueToPosition, but measures from ScaleMax. With the non-reversed
        /// example above, 30 gives (30-100)*2+50 = -90.
        /// </summary>
        public virtual float ValueToPositionFromMax(double value)
        {
            var vmin = ScaleMin;
            var vmax = ScaleMax;
            if (vmin > vmax)
                value = System.Math.Max(ScaleMax,
                    System.Math.Min(ScaleMin, value));
            else
                value = System.Math.Min(System.Math.Max(value, ScaleMin),
                    ScaleMax);
            return (float)((value - ScaleMax) * scaleFactor) + startPos;
        }

        public OrientationKind Orientation
        {
            get
            {
                // Any direction other than X, Y or Z, including the None given to child axes, maps
                // to Origin. Because children read their primary's direction, they report the
                // primary's orientation.
                switch (Direction)
                {
                    case Core.Objects.AxisDirection.X:
                        return OrientationKind.XAxis;
                    case Core.Objects.AxisDirection.Y:
                        return OrientationKind.YAxis;
                    case Core.Objects.AxisDirection.Z:
                        return OrientationKind.ZAxis;
                    default:
                        return OrientationKind.Origin;
                }
            }
        }

        /// <summary>
        /// This is the measuring pass. The scale must be computed before the children are drawn,
        /// because each child takes its pixel range from this axis's ValueToPosition. The children
        /// must also be measured before MeasureExtent reads their extents.
        /// </summary>
        public override void Draw(ChartRendererBase renderer)
        {
            // Places a child's start and end at the primary's positions for the child's MinValue
            // and MaxValue, so the child occupies only that stretch of the primary.
            if (primaryAxis != null)
            {
                startPos = primaryAxis.ValueToPosition(MinValue);
                endPos = primaryAxis.ValueToPosition(MaxValue);
            }
            ComputeScale();
            if (childAxes != null)
            {
                foreach (AxisBase2 child in childAxes)
                {
                    child.Draw(renderer);
                }
            }
            // Scroll range and clamping are refreshed after the scale is computed. A hidden axis
            // stops here and keeps its previous extent and visible label list.
            scrollBar.SetRange(UserMin, UserMax);
            scrollBar.ClampPosition();
            if (!IsVisible)
                return;
            MeasureExtent(renderer);
        }

        /// <summary>
        /// Computes the factor that maps values to positions.
        /// </summary>
        protected virtual void ComputeScale()
        {
            // A NaN or infinite range gives factor 0. A zero range skips the division, so a
            // degenerate range maps every value to startPos instead of producing infinity.
            double factor = ScaleMax - ScaleMin;
            if (double.IsInfinity(factor) || double.IsNaN(factor))
                factor = 0d;
            if (factor != 0d)
                factor = (endPos - startPos) / factor;
            // Guards against an overflow when the value range is tiny but not zero.
            if (double.IsInfinity(factor) || double.IsNaN(factor))
                factor = 0d;
            scaleFactor = factor;
        }

        /// <summary>
        /// Adds up the thickness of the axis into extent. The label step also refills
        /// visibleLabelIndices and grows margins, which the rendering pass depends on.
        /// </summary>
        private void MeasureExtent(ChartRendererBase renderer)
        {
            float size = 0f;
            if (IsPrimary)
            {
                size += gap;
            }
            labelExtent = 0f;
            LayoutLabels(renderer, ref labelExtent, false);
            // When the title is not shown, the extent is just the gap (primary axes only). Line,
            // ticks, labels, children and scroll bar are then not counted.
            if (ShowsTitle)
            {
                if (childAxes != null)
                {
                    float childExtent = 0f;
                    foreach (AxisBase2 child in childAxes)
                    {
                        childExtent = System.Math.Max(childExtent, child.extent);
                    }
                    size += childExtent;
                }
                if (axisLine != null)
                {
                    size += axisLine.Weight;
                }
                size += MaxTickLength(renderer);
                size += labelExtent;
                if (scrollBar.IsEnabled)
                {
                    size += scrollBar.ButtonSize;
                }
                // The title is measured starting after everything already counted; with render
                // false, DrawTitle only adds its thickness.
                var titleSpan = new LabelSpan(size);
                DrawTitle(renderer, ref titleSpan, false);
                size += titleSpan.size;
            }
            extent = size;
        }

        /// <summary>
        /// LineWidth is used as the tick length: the value returned is the longer of the major and
        /// minor ticks, and 0 for a missing settings object.
        /// </summary>
        protected float MaxTickLength(ChartRendererBase renderer)
        {
            float length = 0f;
            if (majorTicks != null)
                length = majorTicks.LineWidth;
            if (minorTicks != null && minorTicks.LineWidth > length)
                length = minorTicks.LineWidth;
            return length;
        }

        /// <summary>
        /// A positive LabelInterval keeps the modulo in LayoutLabels from dividing by zero. A
        /// positive major step keeps its label loops from running forever.
        /// </summary>
        private bool HasLabels => IsVisible && LabelInterval > 0 && majorTicks.Offset > 0d && labelStyle != null;

        private bool ShowsTitle
        {
            get
            {
                // Inside axes never count a title; outer axes count it only when labels are shown;
                // all others count it.
                if (IsInside)
                    return false;
                if (isOuter)
                    return showLabels;
                return true;
            }
        }

        protected override void DrawContent(ChartRendererBase renderer)
        {
            float start = 0f;
            // An outer axis starts one tick length away, with the sign set by the side. A
            // non-outer, outside, primary axis starts after the gap.
            if (isOuter)
            {
                start = IsInside ? tickLength : -tickLength;
            }
            else if (!IsInside && IsPrimary)
            {
                start = gap;
            }
            var lineSpan = new LabelSpan(start);
            LabelSpan labelSpan;
            // LabelSpan is a class, so outside this branch labelSpan and lineSpan are the same
            // object. Sizes added to either one then move both the labels and the line outward
            // together.
            if (isOuter && showLabels)
            {
                labelSpan = new LabelSpan(!IsInside && IsPrimary ? gap : 0f);
            }
            else
            {
                labelSpan = lineSpan;
            }
            DrawAxis(renderer, ref lineSpan, ref labelSpan);
        }

        /// <summary>
        /// This is the rendering pass. Layers are placed outward in order: scroll bar, axis line,
        /// minor then major ticks, labels, child axes and finally the title, each starting at the
        /// End of the span grown so far.
        /// </summary>
        private void DrawAxis(ChartRendererBase renderer, ref LabelSpan lineSpan, ref LabelSpan labelSpan)
        {
            if (!IsVisible)
                return;
            if (MouseHandler != null)
            {
                renderer.ResetViewport();
            }
            if (scrollBar.IsEnabled)
            {
                // The scroll bar is placed along the full pixel range at the current line offset,
                // and that offset is pushed out by the button size.
                var bounds = new System.Drawing.RectangleF(startPos, lineSpan.End, endPos - startPos, (float)scrollBar.ButtonSize);
                scrollBar.Draw(renderer, bounds, this);
                lineSpan.size += scrollBar.ButtonSize;
            }
            DrawAxisLine(renderer, ref lineSpan);
            DrawTicks(renderer, minorTicks, labelSpan.End);
            DrawTicks(renderer, majorTicks, labelSpan.End);
            labelSpan.size += MaxTickLength(renderer);
            // Labels start after the ticks. labelPos is a local that is not used afterwards; the
            // span grows by labelExtent from the measuring pass, not by the sizes drawn here.
            float labelPos = labelSpan.End;
            LayoutLabels(renderer, ref labelPos, true);
            labelSpan.size += labelExtent;
            if (childAxes != null)
            {
                if (MouseHandler != null)
                {
                    var param = new DrawParams(1, this);
                    renderer.DrawWithHandler(MouseHandler, param);
                }
                float childSize = 0f;
                foreach (AxisBase2 child in childAxes)
                {
                    // Draws a child only if its value range overlaps the open interval (UserMin,
                    // UserMax). A child that only touches an end is skipped. The same span
                    // variable is passed for both the line and the labels of the child.
                    if (!(child.MinValue >= UserMax) && !(child.MaxValue <= UserMin))
                    {
                        var childSpan = new LabelSpan(labelSpan.End);
                        child.DrawAxis(renderer, ref childSpan, ref childSpan);
                        childSize = System.Math.Max(childSize, childSpan.size);
                    }
                }
                // The line span grows by the thickest child. When the spans are shared, this also
                // pushes the title past the children.
                lineSpan.size += childSize;
                if (MouseHandler != null)
                {
                    renderer.ResetViewport();
                }
            }
            DrawTitle(renderer, ref labelSpan, true);
            if (MouseHandler != null)
            {
                var param = new DrawParams(1, this);
                renderer.DrawWithHandler(MouseHandler, param);
            }
        }

        /// <summary>
        /// Draws the axis line and its arrow.
        /// </summary>
        private void DrawAxisLine(ChartRendererBase renderer, ref LabelSpan span)
        {
            if (axisLine == null || axisLine.Style == GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None)
                return;
            float weight = axisLine.Weight;
            // Offsets by half the weight, rounded down, so a thick line's near edge sits at the
            // span end. For example, weight 3 puts the centre 1 pixel out.
            float high = span.End + (float)System.Math.Floor(weight / 2f);
            // The arrow size grows with the line weight but never goes below 2 * 3. Weight 1 gives
            // shaftSize 6, head gap 2.4 and body 9, so the line reaches endPos + 11.4.
            float shaftSize = ArrowStyle != Core.Objects.ArrowType.None
                ? System.Math.Max((float)axisLine.Weight, 2f) * 3f
                : 0f;
            float arrowHead = shaftSize * 0.4f;
            float arrowBody = shaftSize * 1.5f;
            // The line is lengthened past endPos to the arrow tip whenever ArrowStyle is not None,
            // including styles that draw no head in the switch below.
            var line = new FilledPolyline(axisLine, new System.Drawing.PointF(startPos, high), new System.Drawing.PointF(endPos + arrowHead + arrowBody, high));
            renderer.AddItem(line);
            if (ArrowStyle != Core.Objects.ArrowType.None)
            {
                var arrow = new[]
                            {
                                new System.Drawing.PointF(endPos + arrowHead, high + shaftSize / 2f),
                                new System.Drawing.PointF(endPos + arrowHead + arrowBody, high),
                                new System.Drawing.PointF(endPos + arrowHead, high - shaftSize / 2f)
                            };
                switch (ArrowStyle)
                {
                    case Core.Objects.ArrowType.Triangle:
                        renderer.FillBackdrop(new Backdrop(axisLine.Color), arrow);
                        break;
                    case Core.Objects.ArrowType.Lines:
                        renderer.StrokePolyline(new Line(axisLine.Color, 1), arrow, false);
                        break;
                }
            }
            // The span grows by the full weight, even though only the rounded-down half was used
            // to offset the line.
            span.size += weight;
        }

        /// <summary>
        /// Measures and, when rendering, draws the axis title.
        /// </summary>
        private void DrawTitle(ChartRendererBase renderer, ref LabelSpan span, bool render)
        {
            // A null or empty title draws nothing and adds no thickness.
            string text = GetTitleText();
            if (string.IsNullOrEmpty(text))
                return;
            Shape2 style = titleStyle.ToTextFormat();
            style.Anchor = TextAnchor.Center;
            var label = new TextLabel(style, System.Drawing.PointF.Empty, text);
            var size = renderer.MeasureText(label).Bounds.Size;
            if (render)
            {
                var isExtra = false;
                // The along-axis length is the measured height for a vertical axis and the width
                // otherwise. The thickness added at the end uses the other dimension.
                var extraLen = IsVertical
                    ? size.Height
                    : size.Width;
                // A title longer than the axis by more than 3 pixels is shrunk by
                // Length/(extraLen+1), with the font size kept at least 1. For example, Length 200
                // and width 300 scale a 12-point font to about 7.97.
                if (extraLen > Length + 3f)
                {
                    var factor = Length / (extraLen + 1f);
                    var font = TitleStyle.Font;
                    try
                    {
                        var tempfont = new System.Drawing.Font(
                            font.FontFamily,
                            System.Math.Max(font.Size * factor, 1f),
                            font.Style,
                            font.Unit,
                            font.GdiCharSet,
                            font.GdiVerticalFont);
                        style.Font = tempfont;
                    }
                    catch
                    {
                        // If creating the smaller font throws, the title is not drawn at all, but
                        // its thickness is still added below.
                        isExtra = true;
                    }
                }
                label.Position = new System.Drawing.PointF(
                    StartPos + Length / 2f,
                    span.End + (IsVertical
                        ? size.Width
                        : size.Height) / 2f);
                if (!isExtra)
                    renderer.AddItem(label);
            }
            // The thickness comes from the size measured before any shrinking, so the measuring
            // and rendering passes add the same amount.
            span.size += IsVertical
                ? size.Width
                : size.Height;
        }

        /// <summary>
        /// Finds the first tick at or after ScaleMin on the grid UserMin + phase + k * step. With
        /// UserMin 3, ScaleMin 12, phase 2 and step 5, index = ceil(7/5) = 2 and value = 15.
        /// Because phase is below the step, index is never negative.
        /// </summary>
        internal void GetTickStart(LineSettings ticks, out double value, out int index)
        {
            index = 0;
            value = UserMin;
            if (UserMin <= ScaleMin && ticks.Offset > 0d)
            {
                double phase = GetTickPhase(ticks);
                index = (int)System.Math.Ceiling((ScaleMin - UserMin - phase) / ticks.Offset);
                value = UserMin + phase + index * ticks.Offset;
                return;
            }
            // Without a usable start, value is set above ScaleMax, so DrawTicks draws nothing.
            value = ScaleMax + 1d;
        }

        /// <summary>
        /// Returns the grid offset in [0, step). By default ticks land on multiples of the step:
        /// with UserMin 3 and step 5, IEEERemainder(-3, 5) = 2, so ticks fall at 5, 10 and so on. A
        /// set Offset is used instead of -UserMin.
        /// </summary>
        internal double GetTickPhase(LineSettings ticks)
        {
            double phase = 0d;
            if (ticks.Offset > 0d)
            {
                phase = double.IsNaN(Offset) ? -UserMin : Offset;
                phase = System.Math.IEEERemainder(phase, ticks.Offset);
                if (phase < 0d)
                    phase += ticks.Offset;
            }
            return phase;
        }

        private void DrawTicks(ChartRendererBase renderer, LineSettings ticks, float pos)
        {
            if (!ticks.IsVisible || ticks.Offset <= 0d || ticks.StartLine == null)
                return;
            if (ticks.StartLine.Style == GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None || ticks.LineWidth <= 0f)
                return;
            // One polyline object is used for every tick; its Points are replaced before each
            // AddItem.
            var line = new FilledPolyline(ticks.StartLine, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty);
            GetTickStart(ticks, out var value, out var index);
            var start = float.MinValue;
            while (value <= ScaleMax)
            {
                // Positions are rounded to whole pixels, and a tick within 2 pixels of the last
                // drawn one is skipped. For example, 10.4 rounds to 10 and is drawn, 11.2 rounds
                // to 11 and is skipped, and 11.6 rounds to 12 and is drawn.
                var ln = (float)System.Math.Round(ValueToPosition(value), 0);
                if (System.Math.Abs(start - ln) >= 2f)
                {
                    start = ln;
                    line.Points = new[]
                                  {
                                      new System.Drawing.PointF(ln, pos),
                                      new System.Drawing.PointF(ln, pos + ticks.LineWidth)
                                  };
                    renderer.AddItem(line);
                }
                value += ticks.Offset;
            }
        }

        /// <summary>
        /// Chooses the visible labels when measuring and draws them when rendering.
        /// </summary>
        private void LayoutLabels(ChartRendererBase renderer, ref float pos, bool render)
        {
            if (!HasLabels)
                return;
            float maxSize = 0f;
            Shape2 style = labelStyle.ToTextFormat();
            var point = new System.Drawing.PointF(0f, pos);
            var label = new TextLabel(style, System.Drawing.PointF.Empty, string.Empty);
            // For an axis marked with isLabelSide, the measuring pass computes the anchor as if
            // the axis were on the opposite side, by flipping isInside and then restoring it.
            if (!render && isLabelSide)
            {
                isInside = !isInside;
                label.Style.Anchor = GetTextAnchor(LabelStyle.Size);
                isInside = !isInside;
            }
            else
            {
                label.Style.Anchor = GetTextAnchor(LabelStyle.Size);
            }
            double step = majorTicks.Offset;
            bool reversed = false;
            // A reversed scale walks downward, so the step becomes negative and the loop
            // conditions flip.
            if (ScaleMin > ScaleMax)
            {
                step = -step;
                reversed = true;
            }
            // Horizontal labels on an aligned axis alternate between two rows, which is why
            // maxSize is doubled at the end.
            bool staggered = IsAligned && labelStyle.Size == 0f;
            if (!render)
            {
                labelLineHeight = LabelStyle.Font.GetHeight(96f) * 1.2;
                visibleLabelIndices.Clear();
                int index = 0;
                double lastPosition = double.MinValue;
                var lastBounds = System.Drawing.RectangleF.Empty;
                float lastX = float.MinValue;
                double value = GetTickPhase(majorTicks) + UserMin;
                while (reversed ? value >= UserMax : value <= UserMax)
                {
                    if (index % LabelInterval == 0)
                    {
                        point.X = GetLabelPosition(value);
                        // A label within 2 pixels of the previous candidate is skipped without
                        // being measured.
                        if (!(System.Math.Abs(lastX - point.X) < 2f))
                        {
                            lastX = point.X;
                            label.Text = FormatLabel(index, value);
                            label.Position = point;
                            var bounds = renderer.MeasureText(label).Bounds;
                            if (IsLabelClear(lastPosition, value, lastBounds, bounds))
                            {
                                visibleLabelIndices.Add(index);
                                // Records how far the label sticks out past either end of the
                                // axis, so the surrounding layout can reserve room through
                                // margins.
                                if (IsVertical)
                                {
                                    if (point.X - bounds.Bottom < StartPos)
                                        margins.Bottom = System.Math.Max(margins.Bottom, StartPos - point.X + bounds.Bottom);
                                    if (point.X - bounds.Top > EndPos)
                                        margins.Right = System.Math.Max(margins.Right, point.X - bounds.Top - EndPos);
                                }
                                else
                                {
                                    if (bounds.Left < StartPos)
                                        margins.Left = System.Math.Max(margins.Left, StartPos - bounds.Left);
                                    if (bounds.Right > EndPos)
                                        margins.Top = System.Math.Max(margins.Top, bounds.Right - EndPos);
                                }
                                lastPosition = GetLabelPosition(value);
                                lastBounds = bounds;
                                maxSize = System.Math.Max(maxSize, IsVertical ? bounds.Width : bounds.Height);
                                // After two accepted labels, jumps ahead in proportion to their
                                // index gap d, by d*4/5 - 10 ticks. For example, d = 20 skips 6
                                // ticks, while d of 13 or less skips none. This keeps dense axes
                                // from measuring every tick.
                                if (visibleLabelIndices.Count >= 2)
                                {
                                    int skip = (visibleLabelIndices[visibleLabelIndices.Count - 1] - visibleLabelIndices[visibleLabelIndices.Count - 2]) * 4 / 5 - 10;
                                    if (skip > 0)
                                    {
                                        value += step * skip;
                                        index += skip;
                                    }
                                }
                            }
                        }
                    }
                    value += step;
                    index++;
                }
            }
            else
            {
                label.Style.Align = GetTextAlign(label.Style.Anchor);
                GetTickStart(majorTicks, out var value, out var index);
                // On a FormattedAxis, if the first tick is more than half a step past ScaleMin,
                // the walk starts one tick earlier so that label is also drawn.
                if (value < ScaleMax && this is FormattedAxis && value - ScaleMin > 0.5 * majorTicks.Offset)
                {
                    value -= majorTicks.Offset;
                    index--;
                }
                bool alternate = false;
                label.Text = StringTable.GetString(50378);
                // Measures a fixed sample string to get the row height used to offset every second
                // label when staggered.
                var sample = renderer.MeasureText(label).Bounds;
                float rowSize = IsVertical ? sample.Width : sample.Height;
                while (reversed ? value >= ScaleMax : value <= ScaleMax)
                {
                    if (index % LabelInterval == 0 && visibleLabelIndices.Contains(index))
                    {
                        if (staggered)
                        {
                            point.Y = pos + (alternate ? rowSize : 0f);
                            alternate = !alternate;
                        }
                        point.X = GetLabelPosition(value);
                        label.Position = point;
                        label.Text = FormatLabel(index, value);
                        // Labels that format to empty text are neither measured nor drawn.
                        if (label.Text.Length != 0)
                        {
                            var rct = renderer.MeasureText(label).Bounds;
                            if (IsVertical)
                            {
                                rct = new System.Drawing.RectangleF(rct.X, rct.Y, rct.Height, rct.Width);
                            }
                            maxSize = System.Math.Max(maxSize, IsVertical ? rct.Width : rct.Height);
                            renderer.AddItem(label);
                        }
                    }
                    value += step;
                    index++;
                }
            }
            if (staggered)
            {
                maxSize *= 2f;
            }
            pos = pos + maxSize;
        }

        /// <summary>
        /// A label is clear when the distance to the previous label exceeds the line height divided
        /// by the sine of its angle, which is the angle plus 90 degrees for vertical axes. For
        /// example, a 90° label on a horizontal axis with line height 16 needs more than 16 pixels.
        /// Otherwise, or when the sine is 0, the label is clear only if its box does not intersect
        /// the previous one.
        /// </summary>
        private bool IsLabelClear(double lastPosition, double value, System.Drawing.RectangleF lastBounds, System.Drawing.RectangleF bounds)
        {
            double sin = System.Math.Sin(LabelStyle.Size * System.Math.PI / 180d - (IsVertical ? System.Math.PI / 2 : 0d));
            double distance = System.Math.Abs(GetLabelPosition(value) - lastPosition);
            if (sin != 0d && System.Math.Abs(labelLineHeight / sin) < distance)
                return true;
            if (!lastBounds.IntersectsWith(bounds))
                return true;
            return false;
        }

        /// <summary>
        /// The default anchor depends only on the side and the direction, so the column is always
        /// one of 0 to 3. The row is twice the 45° sector of the angle, plus 1 when the angle is
        /// not an exact multiple of 45. For example, 90 gives row 4 and 100 gives row 5.
        /// </summary>
        protected TextAnchor GetTextAnchor(float angle)
        {
            TextAnchor anchor;
            if (IsVertical)
                anchor = IsInside ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
            else
                anchor = IsInside ? TextAnchor.BottomMiddle : TextAnchor.TopMiddle;
            int column;
            switch (anchor)
            {
                case TextAnchor.MiddleRight:
                    column = 0;
                    break;
                case TextAnchor.TopMiddle:
                    column = 1;
                    break;
                case TextAnchor.MiddleLeft:
                    column = 2;
                    break;
                case TextAnchor.BottomMiddle:
                    column = 3;
                    break;
                default:
                    column = -1;
                    break;
            }
            if (angle >= 360f || angle < 0f)
            {
                // Angles outside 0..360 are folded into that range; for example, 540 gives 180,
                // -30 gives 330 and -270 gives 90.
                angle = (float)(((angle % 360d) + 360d) % 360d);
            }
            int row = (int)System.Math.Floor(angle / 45d);
            row = row * 2 + (System.Math.IEEERemainder(angle, 45d) == 0d ? 0 : 1);
            return AnchorTable[row, column];
        }

        /// <summary>
        /// Left-side anchors align left, right-side anchors align right, and all others centre.
        /// </summary>
        protected TextAlign GetTextAlign(TextAnchor anchor)
        {
            switch (anchor)
            {
                case TextAnchor.TopLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.BottomLeft:
                    return TextAlign.Left;
                case TextAnchor.TopRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.BottomRight:
                    return TextAlign.Right;
                default:
                    return TextAlign.Center;
            }
        }

        /// <summary>
        /// Default label placement is the tick position; derived axes can override it.
        /// </summary>
        protected virtual float GetLabelPosition(double value)
        {
            return ValueToPosition(value);
        }

        protected virtual string GetTitleText()
        {
            return title;
        }

        /// <summary>
        /// The base axis reports an empty range; derived axes override it.
        /// </summary>
        public virtual void GetLabelRange(out int first, out int last)
        {
            first = last = 0;
        }

        public virtual void GetLabelSize(int index, out float width, out float height)
        {
            width = height = 0f;
        }

        public virtual float LabelPadding => 0f;

        /// <summary>
        /// Inverts ValueToPosition for both coordinates, using the same startPos and ScaleMin for X
        /// and Y.
        /// </summary>
        System.Drawing.PointF IPointTransformer.Transform(System.Drawing.PointF point)
        {
            return new System.Drawing.PointF(
                (float)((point.X - startPos) / scaleFactor + ScaleMin),
                (float)((point.Y - startPos) / scaleFactor + ScaleMin));
        }

        /// <summary>
        /// Indexed by [row, column] from GetTextAnchor: 16 rows, one for each exact 45° angle and
        /// one for the range up to the next multiple of 45, and one column for each default anchor.
        /// </summary>
        private static readonly TextAnchor[,] AnchorTable = new TextAnchor[,]
        {
            { TextAnchor.MiddleRight, TextAnchor.TopMiddle, TextAnchor.MiddleLeft, TextAnchor.BottomMiddle },
            { TextAnchor.MiddleRight, TextAnchor.TopLeft, TextAnchor.MiddleLeft, TextAnchor.BottomRight },
            { TextAnchor.MiddleRight, TextAnchor.TopLeft, TextAnchor.MiddleLeft, TextAnchor.BottomRight },
            { TextAnchor.TopRight, TextAnchor.MiddleLeft, TextAnchor.BottomLeft, TextAnchor.MiddleRight },
            { TextAnchor.TopMiddle, TextAnchor.MiddleLeft, TextAnchor.BottomMiddle, TextAnchor.MiddleRight },
            { TextAnchor.TopLeft, TextAnchor.MiddleLeft, TextAnchor.BottomRight, TextAnchor.MiddleRight },
            { TextAnchor.MiddleLeft, TextAnchor.BottomLeft, TextAnchor.MiddleRight, TextAnchor.TopRight },
            { TextAnchor.MiddleLeft, TextAnchor.BottomLeft, TextAnchor.MiddleRight, TextAnchor.TopRight },
            { TextAnchor.MiddleLeft, TextAnchor.BottomMiddle, TextAnchor.MiddleRight, TextAnchor.TopMiddle },
            { TextAnchor.MiddleLeft, TextAnchor.BottomRight, TextAnchor.MiddleRight, TextAnchor.TopLeft },
            { TextAnchor.MiddleLeft, TextAnchor.MiddleRight, TextAnchor.MiddleRight, TextAnchor.MiddleLeft },
            { TextAnchor.BottomLeft, TextAnchor.MiddleRight, TextAnchor.TopRight, TextAnchor.MiddleLeft },
            { TextAnchor.BottomMiddle, TextAnchor.MiddleRight, TextAnchor.TopMiddle, TextAnchor.MiddleLeft },
            { TextAnchor.BottomRight, TextAnchor.MiddleRight, TextAnchor.TopLeft, TextAnchor.MiddleLeft },
            { TextAnchor.MiddleRight, TextAnchor.TopRight, TextAnchor.MiddleLeft, TextAnchor.BottomLeft },
            { TextAnchor.MiddleRight, TextAnchor.TopRight, TextAnchor.MiddleLeft, TextAnchor.BottomLeft }
        };

        /// <summary>
        /// Tracks a strip across the axis that starts at a fixed offset and grows by size as layers
        /// are added; End is where the next layer begins. Because it is a class, one instance can
        /// be shared by several span variables.
        /// </summary>
        private class LabelSpan
        {
            public readonly float start;
            public float size;

            public float End => start + size;

            public LabelSpan(float start)
            {
                this.start = start;
                size = 0f;
            }
        }
    }
}
