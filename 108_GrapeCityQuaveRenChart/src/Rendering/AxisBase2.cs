/*
 * Maps numeric values to pixel positions along a chart axis, and lays out and draws the axis's
 * scroll bar, line and arrow, ticks, tick labels and title. A top-level axis gets its pixels from
 * SetPosition. An axis whose owner is another axis becomes that axis's child: it takes the owner's
 * direction and inversion and maps its own resolved range onto the owner's pixels. PrepareRender
 * must run before DrawContent, because it sets the scale, recurses into children, syncs the scroll
 * bar and runs a measuring pass that records which labels fit, label margins and the needed
 * thickness. Drawing reuses those results and stacks each part outward along a span.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using GrapeCity.QuaveRen.Chart.Core.Objects;
    using GrapeCity.QuaveRen.Chart.Graphics;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using Font = GrapeCity.QuaveRen.Chart.Drawing.Font;

    /// <summary>
    /// A subclass must implement FormatLabel and may override UpdateScale, ValueToPosition,
    /// GetLabelPosition, GetTitleText and the offset and bounds queries, which return zeros here.
    /// </summary>
    internal abstract class AxisBase2 : IAxis, IPointTransformer
    {
        private const int NTICK_DEFAULT = 10;
        /// <summary>
        /// The TickCount setter clamps to the same upper bound, written there as the literal 100.
        /// </summary>
        private const int MAX_NTICKS = 100;
        /// <summary>
        /// Set only when the constructor receives another AxisBase2 as owner; Direction then reads
        /// through it and refuses assignment.
        /// </summary>
        private readonly AxisBase2 ownerAxis;
        /// <summary>
        /// Holds the direction of a top-level axis; a child stores None here and reports its
        /// owner's direction instead.
        /// </summary>
        protected AxisDirection BaseDirection;
        private double customInterval = double.NaN;
        protected ChartUtilities.StringList RangeInfo = new ChartUtilities.StringList();
        /// <summary>
        /// Enabled makes a child follow its primary axis's limit through RequestedMinimum; Value is
        /// the stored limit used otherwise.
        /// </summary>
        private ChartUtilities.FlaggedValue minimumSetting = new ChartUtilities.FlaggedValue(false, 0.0);
        private ChartUtilities.FlaggedValue maximumSetting = new ChartUtilities.FlaggedValue(false, 0.0);
        private string title = string.Empty;
        private LabelStyle titleStyle = new LabelStyle();
        private Line axisLine = new Line();
        private ArrowType arrowStyle = ArrowType.Triangle;
        protected LineStyle2 MajorTickSettings = new LineStyle2();
        protected LineStyle2 MinorTickSettings = new LineStyle2();
        /// <summary>
        /// When NaN, GetTickPhase aligns ticks to multiples of the tick step; any other value is a
        /// phase measured from RequestedMinimum.
        /// </summary>
        private double tickOffset = double.NaN;
        /// <summary>
        /// Every LabelInterval-th tick gets a label; a value of 0 or less hides labels through
        /// CanShowLabels, which also keeps the modulo in LayoutLabels from dividing by zero.
        /// </summary>
        private int labelInterval = 1;
        protected string DefaultLabelPattern = "\x0001Number";
        private AutoScaleType autoScaleType;
        private bool mirrorLabels;
        protected LabelStyle TickLabelStyle;
        private bool isInverse;
        private bool allowOverlap;
        private readonly AxisBase2 primaryAxis;
        /// <summary>
        /// fixedMinimum and fixedSpan start at 0, not NaN, so a child that never sets them resolves
        /// to the range 0..0 rather than following its primary.
        /// </summary>
        private double fixedMinimum;
        private double fixedSpan;
        /// <summary>
        /// Created by the first child's constructor; null for an axis without children.
        /// </summary>
        internal AxisCollection ChildAxes;
        private int tickCount = 10;
        private ScrollBar scrollBar = new ScrollBar();
        /// <summary>
        /// Thickness across the axis that this axis asks for. MeasureRequiredExtent writes it, and
        /// a parent reads it when summing its own.
        /// </summary>
        internal float RequiredExtent;
        /// <summary>
        /// The measuring pass of LayoutLabels grows these values, and never shrinks them, when a
        /// label's bounds pass the start or end pixel.
        /// </summary>
        internal Margins2 LabelMargins;
        /// <summary>
        /// When set, the measuring pass picks label anchors as if IsInverse were flipped; the
        /// drawing pass does not.
        /// </summary>
        internal bool AnchorFlipEnabled;
        /// <summary>
        /// Label thickness from the last measuring pass; DrawAxis advances the outside span by this
        /// value rather than by the thickness it draws.
        /// </summary>
        private float labelExtent;
        /// <summary>
        /// Pixel range of the axis: SetPosition sets it for a top-level axis, and PrepareRender
        /// recomputes it for a child.
        /// </summary>
        protected float StartPixel;
        protected float EndPixel;
        /// <summary>
        /// Signed pixels per value unit, set by UpdateScale; negative when Minimum exceeds Maximum,
        /// and 0 when the range is empty or not finite.
        /// </summary>
        protected double PixelsPerUnit;
        internal float TickExtent;
        /// <summary>
        /// When set, drawing starts at SecondaryOffset (negated unless inverse), and unless
        /// allowOverlap is also set the outer parts are left out of RequiredExtent.
        /// </summary>
        internal bool can;
        internal float SecondaryOffset;
        /// <summary>
        /// Minimum gap used by CanPlaceLabel. Each measuring pass sets it to 1.6 times the label
        /// font size in points.
        /// </summary>
        private double labelSpacing;
        private const int CANCHOR_NSECTORS = 0x10;
        private const int CANCHOR_NCOLS = 4;
        /// <summary>
        /// GetLabelAnchor indexes this table as [sector, column]. The 16 rows cover the label
        /// angle: even rows are exact multiples of 45 degrees and odd rows the angles between them.
        /// The 4 columns cover the base anchor chosen from orientation and inversion.
        /// </summary>
        private static readonly TextAnchor[,] anchorCalcTable = new TextAnchor[,] { { TextAnchor.MiddleRight, TextAnchor.TopMiddle, TextAnchor.MiddleLeft, TextAnchor.BottomMiddle }, { TextAnchor.MiddleRight, TextAnchor.TopLeft, TextAnchor.MiddleLeft, TextAnchor.BottomRight }, { TextAnchor.MiddleRight, TextAnchor.TopLeft, TextAnchor.MiddleLeft, TextAnchor.BottomRight }, { TextAnchor.TopRight, TextAnchor.MiddleLeft, TextAnchor.BottomLeft, TextAnchor.MiddleRight }, { TextAnchor.TopMiddle, TextAnchor.MiddleLeft, TextAnchor.BottomMiddle, TextAnchor.MiddleRight }, { TextAnchor.TopLeft, TextAnchor.MiddleLeft, TextAnchor.BottomRight, TextAnchor.MiddleRight }, { TextAnchor.MiddleLeft, TextAnchor.BottomLeft, TextAnchor.MiddleRight, TextAnchor.TopRight }, { TextAnchor.MiddleLeft, TextAnchor.BottomLeft, TextAnchor.MiddleRight, TextAnchor.TopRight }, { TextAnchor.MiddleLeft, TextAnchor.BottomMiddle, TextAnchor.MiddleRight, TextAnchor.TopMiddle }, { TextAnchor.MiddleLeft, TextAnchor.BottomRight, TextAnchor.MiddleRight, TextAnchor.TopLeft }, { TextAnchor.MiddleLeft, TextAnchor.MiddleRight, TextAnchor.MiddleRight, TextAnchor.MiddleLeft }, { TextAnchor.BottomLeft, TextAnchor.MiddleRight, TextAnchor.TopRight, TextAnchor.MiddleLeft }, { TextAnchor.BottomMiddle, TextAnchor.MiddleRight, TextAnchor.TopMiddle, TextAnchor.MiddleLeft }, { TextAnchor.BottomRight, TextAnchor.MiddleRight, TextAnchor.TopLeft, TextAnchor.MiddleLeft }, { TextAnchor.MiddleRight, TextAnchor.TopRight, TextAnchor.MiddleLeft, TextAnchor.BottomLeft }, { TextAnchor.MiddleRight, TextAnchor.TopRight, TextAnchor.MiddleLeft, TextAnchor.BottomLeft } };
        /// <summary>
        /// Tick indices whose labels the measuring pass accepted. The drawing pass draws only
        /// these, so both passes must number ticks from the same origin.
        /// </summary>
        private readonly List<int> visibleLabelIndices = new List<int>();

        /// <summary>
        /// An AxisBase2 owner makes this axis a child: it is added to the owner's ChildAxes, uses
        /// the owner as both owner and primary axis, and ignores direction. Any other owner,
        /// including null, yields a primary axis with the given direction.
        /// </summary>
        public AxisBase2(IAxis owner, AxisDirection direction)
        {
            AxisBase2 parentAxis = owner as AxisBase2;
            if (parentAxis != null)
            {
                this.ownerAxis = parentAxis;
                this.BaseDirection = AxisDirection.None;
                this.primaryAxis = parentAxis;
                if (parentAxis.ChildAxes == null)
                {
                    parentAxis.ChildAxes = new AxisCollection();
                }
                parentAxis.ChildAxes.Add(this);
            }
            else
            {
                this.BaseDirection = direction;
            }
        }

        public AxisDirection Direction
        {
            get
            {
                if (this.ownerAxis == null)
                {
                    return this.BaseDirection;
                }
                return this.ownerAxis.Direction;
            }
            set
            {
                if (this.ownerAxis != null)
                {
                    throw new InvalidOperationException();
                }
                this.BaseDirection = value;
            }
        }

        /// <summary>
        /// Sets the pixel range of a top-level axis; for a child, PrepareRender overwrites both
        /// values from the primary axis. UpdateScale must run afterwards for the new range to
        /// affect mapping.
        /// </summary>
        public void SetPosition(float start, float end)
        {
            this.StartPixel = start;
            this.EndPixel = end;
        }

        public AutoScaleType AutoScaleType
        {
            get
            {
                return this.autoScaleType;
            }
            set
            {
                this.autoScaleType = value;
            }
        }

        public bool AllowOverlap
        {
            get
            {
                return this.allowOverlap;
            }
            set
            {
                this.allowOverlap = value;
            }
        }

        /// <summary>
        /// Follows the primary axis's visible Minimum when HasFixedMinimum is set on a child;
        /// otherwise returns the stored limit, which is the only case for a primary axis. Assigning
        /// a value clears the follow flag.
        /// </summary>
        public double RequestedMinimum
        {
            get
            {
                if (this.minimumSetting.Enabled && this.primaryAxis != null)
                {
                    return this.primaryAxis.Minimum;
                }
                return this.minimumSetting.Value;
            }
            set
            {
                this.minimumSetting.Value = value;
                this.minimumSetting.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as RequestedMinimum, applied to the upper limit.
        /// </summary>
        public double RequestedMaximum
        {
            get
            {
                if (this.maximumSetting.Enabled && this.primaryAxis != null)
                {
                    return this.primaryAxis.Maximum;
                }
                return this.maximumSetting.Value;
            }
            set
            {
                this.maximumSetting.Value = value;
                this.maximumSetting.Enabled = false;
            }
        }

        /// <summary>
        /// Visible lower bound: with Layout2 enabled it is the scroll bar's Value; otherwise it is
        /// the requested limit.
        /// </summary>
        public double Minimum
        {
            get
            {
                if (!Layout2.Enabled)
                {
                    return this.RequestedMinimum;
                }
                return Layout2.Value;
            }
        }

        /// <summary>
        /// Visible upper bound, taken from the scroll bar's ThumbEnd when Layout2 is enabled.
        /// </summary>
        public double Maximum
        {
            get
            {
                if (!Layout2.Enabled)
                {
                    return this.RequestedMaximum;
                }
                return Layout2.ThumbEnd;
            }
        }

        /// <summary>
        /// Only a child axis can follow its primary axis's limits; enabling this on a primary axis
        /// throws.
        /// </summary>
        public bool HasFixedMinimum
        {
            get
            {
                return this.minimumSetting.Enabled;
            }
            set
            {
                if (value && this.primaryAxis == null)
                {
                    throw new ArgumentException("First make sure that Pane property is assigned.");
                }
                this.minimumSetting.Enabled = value;
            }
        }

        public bool HasFixedMaximum
        {
            get
            {
                return this.maximumSetting.Enabled;
            }
            set
            {
                if (value && this.primaryAxis == null)
                {
                    throw new ArgumentException("First make sure that Pane property is assigned.");
                }
                this.maximumSetting.Enabled = value;
            }
        }

        public bool IsPrimary
        {
            get
            {
                return (this.primaryAxis == null);
            }
        }

        public bool IsVertical
        {
            get
            {
                return (this.Direction == AxisDirection.Y);
            }
        }

        public double CustomInterval
        {
            get
            {
                return this.customInterval;
            }
            set
            {
                this.customInterval = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public LabelStyle TitleStyle
        {
            get
            {
                return this.titleStyle;
            }
            set
            {
                this.titleStyle = value;
            }
        }

        public LineStyle2 MajorTicks
        {
            get
            {
                return this.MajorTickSettings;
            }
            set
            {
                this.MajorTickSettings = value;
            }
        }

        public LineStyle2 MinorTicks
        {
            get
            {
                return this.MinorTickSettings;
            }
            set
            {
                this.MinorTickSettings = value;
            }
        }

        public double TickOffset
        {
            get
            {
                return this.tickOffset;
            }
            set
            {
                this.tickOffset = value;
            }
        }

        public Line AxisLine
        {
            get
            {
                return this.axisLine;
            }
            set
            {
                this.axisLine = value;
            }
        }

        public ArrowType ArrowStyle
        {
            get
            {
                return this.arrowStyle;
            }
            set
            {
                this.arrowStyle = value;
            }
        }

        public LabelStyle LabelAppearance
        {
            get
            {
                return this.TickLabelStyle;
            }
            set
            {
                this.TickLabelStyle = value;
            }
        }

        public string LabelPattern
        {
            get
            {
                return this.DefaultLabelPattern;
            }
            set
            {
                this.DefaultLabelPattern = value;
            }
        }

        /// <summary>
        /// A child reports its primary axis's flag, so setting this on a child does not change what
        /// the getter returns.
        /// </summary>
        public bool IsInverse
        {
            get
            {
                if (!this.IsPrimary)
                {
                    return this.PrimaryAxis.IsInverse;
                }
                return this.isInverse;
            }
            set
            {
                this.isInverse = value;
            }
        }

        public int LabelInterval
        {
            get
            {
                return this.labelInterval;
            }
            set
            {
                this.labelInterval = value;
            }
        }

        public bool MirrorLabels
        {
            get
            {
                return this.mirrorLabels;
            }
            set
            {
                this.mirrorLabels = value;
            }
        }

        public AxisBase2 PrimaryAxis
        {
            get
            {
                return this.primaryAxis;
            }
        }

        public double FixedMinimum
        {
            get
            {
                return this.fixedMinimum;
            }
            set
            {
                this.fixedMinimum = value;
            }
        }

        /// <summary>
        /// FixedMinimum is used unless it is NaN on a child; in that case the primary axis's
        /// visible Minimum is used.
        /// </summary>
        public double ResolvedMinimum
        {
            get
            {
                if (!double.IsNaN(this.FixedMinimum) || (this.primaryAxis == null))
                {
                    return this.FixedMinimum;
                }
                return this.primaryAxis.Minimum;
            }
        }

        /// <summary>
        /// Example: FixedMinimum 10 and FixedSpan 5 give 15. A NaN FixedSpan on a child falls back
        /// to the primary axis's visible Maximum, and on a primary axis it yields NaN.
        /// </summary>
        public double ResolvedMaximum
        {
            get
            {
                if (!double.IsNaN(this.FixedSpan) || (this.primaryAxis == null))
                {
                    return (this.ResolvedMinimum + this.FixedSpan);
                }
                return this.primaryAxis.Maximum;
            }
        }

        public double FixedSpan
        {
            get
            {
                return this.fixedSpan;
            }
            set
            {
                this.fixedSpan = value;
            }
        }

        public float Extent
        {
            get
            {
                return (this.EndPixel - this.StartPixel);
            }
        }

        public float StartPosition
        {
            get
            {
                return this.StartPixel;
            }
        }

        public float EndPosition
        {
            get
            {
                return this.EndPixel;
            }
        }

        public ChartUtilities.StringList Range
        {
            get
            {
                return this.RangeInfo;
            }
        }

        public int TickCount
        {
            get
            {
                return this.tickCount;
            }
            // Clamped to 0..100, so 250 stores 100 and -3 stores 0.
            set
            {
                this.tickCount = Math.Min(100, Math.Max(0, value));
            }
        }

        public ScrollBar Layout2
        {
            get
            {
                return this.scrollBar;
            }
            set
            {
                this.scrollBar = value;
            }
        }

        public bool IsLabelStaggered
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Clamps the value into the visible window, whichever way round Minimum and Maximum are,
        /// then scales it from StartPixel. Example: Minimum 0 and Maximum 50 over pixels 100..600
        /// give 10 px per unit, so 20 maps to 300, and 75 clamps to 50 and maps to 600.
        /// </summary>
        public virtual float ValueToPosition(double value)
        {
            if (this.Minimum > this.Maximum)
            {
                value = Math.Max(this.Maximum, Math.Min(this.Minimum, value));
            }
            else
            {
                value = Math.Min(Math.Max(value, this.Minimum), this.Maximum);
            }
            return ((float)((value - this.Minimum) * this.PixelsPerUnit)) + this.StartPixel;
        }

        /// <summary>
        /// Clamps like ValueToPosition but measures from Maximum, so Maximum itself maps to
        /// StartPixel. With the example above, 20 maps to 100 + (20 - 50) * 10 = -200.
        /// </summary>
        public virtual float ValueToEndPosition(double value)
        {
            if (this.Minimum > this.Maximum)
            {
                value = Math.Max(this.Maximum, Math.Min(this.Minimum, value));
            }
            else
            {
                value = Math.Min(Math.Max(value, this.Minimum), this.Maximum);
            }
            return ((float)((value - this.Maximum) * this.PixelsPerUnit)) + this.StartPixel;
        }

        /// <summary>
        /// X, Y and Z map to the matching orientation; None and any other direction map to Zero.
        /// </summary>
        public Orientation2 Orientation
        {
            get
            {
                Orientation2 zero;
                switch (this.Direction)
                {
                    case AxisDirection.X:
                        zero = Orientation2.OrtX;
                        break;

                    case AxisDirection.Y:
                        zero = Orientation2.OrtY;
                        break;

                    case AxisDirection.Z:
                        zero = Orientation2.OrtZ;
                        break;

                    default:
                        zero = Orientation2.Zero;
                        break;
                }
                return zero;
            }
        }

        /// <summary>
        /// Order matters here. UpdateScale sets this axis's scale before the children run, because
        /// each child converts its resolved range through this axis's ValueToPosition. The children
        /// also finish, including their own measuring, before MeasureRequiredExtent reads their
        /// RequiredExtent. Example: a primary axis 0..100 over pixels 50..450 places a child
        /// resolved to 25..50 at pixels 150..250.
        /// </summary>
        public override void PrepareRender(ChartRendererBase renderer)
        {
            if (this.primaryAxis != null)
            {
                this.StartPixel = this.primaryAxis.ValueToPosition(this.ResolvedMinimum);
                this.EndPixel = this.primaryAxis.ValueToPosition(this.ResolvedMaximum);
            }
            this.UpdateScale();
            if (this.ChildAxes != null)
            {
                foreach (AxisBase2 child in this.ChildAxes)
                {
                    child.PrepareRender(renderer);
                }
            }
            // The scroll bar spans the full requested range, and its value is clamped into that
            // range.
            this.scrollBar.SetRange(this.RequestedMinimum, this.RequestedMaximum);
            this.scrollBar.ClampValue();
            if (base.cio)
            {
                this.MeasureRequiredExtent(renderer);
            }
        }

        /// <summary>
        /// Example: Minimum 0 and Maximum 50 over 500 pixels give 10; Minimum 50 and Maximum 0 give
        /// -10. An empty, infinite or NaN range, or a non-finite quotient, leaves 0, so every value
        /// then maps to StartPixel.
        /// </summary>
        protected virtual void UpdateScale()
        {
            double scale = this.Maximum - this.Minimum;
            if (double.IsInfinity(scale) || double.IsNaN(scale))
            {
                scale = 0.0;
            }
            if (scale != 0.0)
            {
                scale = (this.EndPixel - this.StartPixel) / scale;
            }
            if (double.IsInfinity(scale) || double.IsNaN(scale))
            {
                scale = 0.0;
            }
            this.PixelsPerUnit = scale;
        }

        /// <summary>
        /// Adds up the thickness the axis needs across its length, with TickExtent counted only for
        /// a primary axis. The label pass runs even when the sum below is skipped, because it also
        /// fills visibleLabelIndices and LabelMargins for drawing.
        /// </summary>
        private void MeasureRequiredExtent(ChartRendererBase renderer)
        {
            float extent = 0f;
            if (this.IsPrimary)
            {
                extent += this.TickExtent;
            }
            this.labelExtent = 0f;
            this.LayoutLabels(renderer, ref this.labelExtent, false);
            if (this.IncludesOuterExtent)
            {
                if (this.ChildAxes != null)
                {
                    // Children are drawn in the same band, so only the thickest child adds to the
                    // sum.
                    float childExtent = 0f;
                    foreach (AxisBase2 child in this.ChildAxes)
                    {
                        childExtent = Math.Max(childExtent, child.RequiredExtent);
                    }
                    extent += childExtent;
                }
                if (this.axisLine != null)
                {
                    extent += this.axisLine.Weight;
                }
                extent += this.GetTickExtent(renderer);
                extent += this.labelExtent;
                if (this.scrollBar.Visible)
                {
                    extent += this.scrollBar.ButtonSize;
                }
                // Title thickness is measured without drawing, starting after everything summed so
                // far.
                Span span = new Span(extent);
                this.DrawTitle(renderer, ref span, false);
                extent += span.Extent;
            }
            this.RequiredExtent = extent;
        }

        /// <summary>
        /// Major and minor ticks start from the same edge, so only the thicker of the two adds; a
        /// missing style counts as 0. The renderer argument is not used.
        /// </summary>
        protected float GetTickExtent(ChartRendererBase renderer)
        {
            float thickness = 0f;
            if (this.MajorTickSettings != null)
            {
                thickness = this.MajorTickSettings.Thickness;
            }
            if (((this.MinorTickSettings != null) && (this.MinorTickSettings.Thickness > thickness)))
            {
                thickness = this.MinorTickSettings.Thickness;
            }
            return thickness;
        }

        /// <summary>
        /// Labels need base.cio, a positive LabelInterval, a positive major tick step to advance
        /// by, and a label style.
        /// </summary>
        private bool CanShowLabels
        {
            get
            {
                return (((base.cio && (this.LabelInterval > 0)) && (this.MajorTickSettings.Offset > 0.0)) && (this.TickLabelStyle != null));
            }
        }

        /// <summary>
        /// Outer parts (children, line, ticks, labels, scroll bar and title) count only for a
        /// non-inverse axis, and not when can is set without allowOverlap.
        /// </summary>
        private bool IncludesOuterExtent
        {
            get
            {
                return (!this.IsInverse && (!this.can || this.allowOverlap));
            }
        }

        /// <summary>
        /// Works out where drawing starts across the axis. Unless outside is created separately, it
        /// is the same Span object as inside, so every advance of one moves the other and the parts
        /// stack in sequence. With can and allowOverlap, ticks, labels and title get their own
        /// span, while the scroll bar, line and children advance the inside one.
        /// </summary>
        protected override void DrawContent(ChartRendererBase renderer)
        {
            float start = 0f;
            if (this.can)
            {
                start = this.IsInverse ? this.SecondaryOffset : -this.SecondaryOffset;
            }
            else if (!this.IsInverse && this.IsPrimary)
            {
                start = this.TickExtent;
            }
            Span insideSpan = new Span(start);
            Span outsideSpan = this.can && this.allowOverlap ? new Span(!this.IsInverse && this.IsPrimary ? this.TickExtent : 0.0f) : insideSpan;
            this.DrawAxis(renderer, ref insideSpan, ref outsideSpan);
        }

        /// <summary>
        /// Draws outward in this order: scroll bar, line, minor ticks, major ticks, labels,
        /// children, title. Labels advance outside by labelExtent from the measuring pass, so
        /// PrepareRender must have measured first. When fcp is set, the renderer is flushed first,
        /// and a mouse handler is registered before the children and again at the end.
        /// </summary>
        private void DrawAxis(ChartRendererBase renderer, ref Span inside, ref Span outside)
        {
            if (!base.cio)
            {
                return;
            }
            if (((HandlerHost)this).fcp != null)
            {
                renderer.OnFlush();
            }
            if (this.scrollBar.Visible)
            {
                // The scroll bar spans the axis's full pixel length and is ButtonSize thick.
                RectangleF bounds = new RectangleF(this.StartPixel, inside.End, this.EndPixel - this.StartPixel, (float)this.scrollBar.ButtonSize);
                this.scrollBar.Draw(renderer, bounds, this);
                inside.Extent += this.scrollBar.ButtonSize;
            }
            this.DrawAxisLine(renderer, ref inside);
            // Both tick sets start at the same edge, and the span then advances once, by the
            // thicker of the two.
            this.DrawTicks(renderer, this.MinorTickSettings, outside.End);
            this.DrawTicks(renderer, this.MajorTickSettings, outside.End);
            outside.Extent += this.GetTickExtent(renderer);
            float top = outside.End;
            this.LayoutLabels(renderer, ref top, true);
            outside.Extent += this.labelExtent;
            if (this.ChildAxes != null)
            {
                if (((HandlerHost)this).fcp != null)
                {
                    DrawParams drawProperty = new DrawParams(1, this);
                    renderer.OnRegisterMouseHandler(((HandlerHost)this).fcp, drawProperty);
                }
                float childExtent = 0f;
                foreach (AxisBase2 child in this.ChildAxes)
                {
                    // Only children whose resolved range overlaps the requested range are drawn;
                    // touching at an end is not enough, so a child starting exactly at
                    // RequestedMaximum is skipped. Each child gets a fresh span at the current
                    // outer edge, used as both its inside and outside span.
                    if (!(child.ResolvedMinimum >= this.RequestedMaximum) && !(child.ResolvedMaximum <= this.RequestedMinimum))
                    {
                        Span childSpan = new Span(outside.End);
                        child.DrawAxis(renderer, ref childSpan, ref childSpan);
                        childExtent = Math.Max(childExtent, childSpan.Extent);
                    }
                }
                // Inside grows by the thickest child only; when the spans are shared, this also
                // pushes the title past the children.
                inside.Extent += childExtent;
                if (((HandlerHost)this).fcp != null)
                {
                    renderer.OnFlush();
                }
            }
            this.DrawTitle(renderer, ref outside, true);
            if (((HandlerHost)this).fcp != null)
            {
                DrawParams params2 = new DrawParams(1, this);
                renderer.OnRegisterMouseHandler(((HandlerHost)this).fcp, params2);
            }
        }

        /// <summary>
        /// The line is centred on the span edge by half its weight, rounded down, and runs past
        /// EndPixel to make room for the arrow. Example: weight 1 gives arrow size 6, gap 2.4 and
        /// length 9, so the line ends at EndPixel + 11.4 and the arrow base sits at EndPixel + 2.4,
        /// 3 pixels either side. Arrow types other than Triangle and Lines draw no head.
        /// </summary>
        private void DrawAxisLine(ChartRendererBase renderer, ref Span span)
        {
            if ((this.axisLine != null) && (this.axisLine.Style != LineStyle.None))
            {
                float weight = this.axisLine.Weight;
                float top = span.End + ((float)Math.Floor((double)(weight / 2f)));
                float arrowSize = (this.ArrowStyle != ArrowType.None) ? Math.Max((float)this.axisLine.Weight, 2f) * 3f : 0f;
                float arrowGap = arrowSize * 0.4f;
                float arrowLength = arrowSize * 1.5f;
                Polyline line = new Polyline(this.axisLine, new PointF(this.StartPixel, top), new PointF((this.EndPixel + arrowGap) + arrowLength, top));
                renderer.DrawItem(line);
                if (this.ArrowStyle != ArrowType.None)
                {
                    PointF[] arrow = new PointF[] { new PointF(this.EndPixel + arrowGap, top + (arrowSize / 2f)), new PointF((this.EndPixel + arrowGap) + arrowLength, top), new PointF(this.EndPixel + arrowGap, top - (arrowSize / 2f)) };
                    switch (this.ArrowStyle)
                    {
                        case ArrowType.Triangle:
                            renderer.FillPolygon(new Backdrop(this.axisLine.Color), arrow);
                            break;

                        case ArrowType.Lines:
                            renderer.DrawPolyline(new Line(this.axisLine.Color, 1), arrow, false);
                            break;
                    }
                }
                span.Extent += weight;
            }
        }

        /// <summary>
        /// Measures the title at the origin with a centred anchor and advances the span by its
        /// thickness across the axis. Because drawing is optional, the same call serves measuring
        /// and drawing and keeps both in step. The advance uses the unscaled bounds even when the
        /// drawn font is shrunk.
        /// </summary>
        private void DrawTitle(ChartRendererBase renderer, ref Span span, bool draw)
        {
            string text = this.GetTitleText();
            if (!string.IsNullOrEmpty(text))
            {
                TextStyle style = this.titleStyle.CreateStyle();
                style.Anchor = TextAnchor.Center;
                TextShape shape = new TextShape(style, PointF.Empty, text);
                SizeF bounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(shape, false)).Size;
                if (draw)
                {
                    bool fontFailed = false;
                    float length = this.IsVertical ? bounds.Height : bounds.Width;
                    // A title longer than the axis plus 3 pixels is drawn with a font scaled by
                    // Extent / (length + 1), never below size 1. Example: Extent 200, length 400
                    // and size 12 give ratio 200/401 and a size of about 5.99.
                    if (length > (this.Extent + 3f))
                    {
                        float ratio = this.Extent / (length + 1f);
                        Font titleFont = this.titleStyle.Font;
                        if (ratio < 1f)
                        {
                            try
                            {
                                // OriginalFontName is used when it is present. If creating the
                                // font throws, the title is not drawn this time, though the span
                                // still advances.
                                Font scaledFont = new Font(!string.IsNullOrEmpty(titleFont.OriginalFontName) ? titleFont.OriginalFontName : titleFont.Name, (float)Math.Max((float)(titleFont.Size * ratio), (float)1f), titleFont.Style, titleFont.Unit, titleFont.GdiCharSet, titleFont.GdiVerticalFont);
                                style.Font = scaledFont;
                            }
                            catch
                            {
                                fontFailed = true;
                            }
                        }
                    }
                    // Centred along the axis and placed half its thickness past the span edge,
                    // which matches the centre anchor.
                    shape.Position = new PointF(this.StartPosition + (this.Extent / 2f), span.End + ((this.IsVertical ? bounds.Width : bounds.Height) / 2f));
                    if (!fontFailed)
                    {
                        renderer.DrawItem(shape);
                    }
                }
                span.Extent += this.IsVertical ? bounds.Width : bounds.Height;
            }
        }

        /// <summary>
        /// Finds the first tick at or above the visible Minimum, numbering ticks from
        /// RequestedMinimum plus the phase. Example: RequestedMinimum 0, Minimum 23, step 10 and
        /// TickOffset NaN give phase 0, index ceil(23/10) = 3 and value 30. If the visible minimum
        /// is below the requested one, or the step is not positive, Maximum + 1 is returned so tick
        /// loops end at once.
        /// </summary>
        internal void GetFirstTick(LineStyle2 ticks, out double firstValue, out int firstIndex)
        {
            firstIndex = 0;
            firstValue = this.RequestedMinimum;
            if ((this.RequestedMinimum <= this.Minimum) && (ticks.Offset > 0.0))
            {
                double startValue = this.GetTickPhase(ticks);
                firstIndex = (int)Math.Ceiling(((this.Minimum - this.RequestedMinimum) - startValue) / ticks.Offset);
                firstValue = this.RequestedMinimum + startValue + (firstIndex * ticks.Offset);
            }
            else
            {
                firstValue = this.Maximum + 1.0;
            }
        }

        /// <summary>
        /// Returns the first tick's offset from RequestedMinimum, in [0, step). With TickOffset NaN
        /// it uses -RequestedMinimum, so ticks fall on multiples of the step. Example:
        /// RequestedMinimum 3 and step 10 give IEEERemainder(-3, 10) = -3, raised to 7, so the
        /// first tick is at 10. A set TickOffset is reduced the same way, so 14 becomes 4.
        /// </summary>
        internal double GetTickPhase(LineStyle2 ticks)
        {
            double phase = 0.0;
            if (ticks.Offset > 0.0)
            {
                phase = double.IsNaN(this.TickOffset) ? -this.RequestedMinimum : this.TickOffset;
                phase = Math.IEEERemainder(phase, ticks.Offset);
                if (phase < 0.0)
                {
                    phase += ticks.Offset;
                }
            }
            return phase;
        }

        /// <summary>
        /// Draws only when the tick set is visible, has a positive step, and has a drawable line
        /// with positive thickness. One Polyline is reused, with its points replaced for each tick.
        /// Positions are rounded to whole pixels, and a tick within 2 pixels of the last drawn one
        /// is skipped. Values grow by repeated addition of the step until they pass Maximum.
        /// </summary>
        private void DrawTicks(ChartRendererBase renderer, LineStyle2 ticks, float top)
        {
            if ((((ticks.IsVisible && (ticks.Offset > 0.0)) && (ticks.StartLine != null)) && ((ticks.StartLine.Style != LineStyle.None) && (ticks.Thickness > 0f))))
            {
                Polyline tick = new Polyline(ticks.StartLine, PointF.Empty, PointF.Empty);
                double value;
                int index;
                float lastX = float.MinValue;
                this.GetFirstTick(ticks, out value, out index);
                while (value <= this.Maximum)
                {
                    float x = (float)Math.Round((double)this.ValueToPosition(value), 0);
                    if (!(Math.Abs((float)(lastX - x)) < 2f))
                    {
                        lastX = x;
                        tick.Points = new PointF[] { new PointF(x, top), new PointF(x, top + ticks.Thickness) };
                        renderer.DrawItem(tick);
                    }
                    value = value + ticks.Offset;
                }
            }
        }

        /// <summary>
        /// Makes one of two passes over the major ticks. With draw false it walks the whole
        /// requested range, decides which labels fit, records their indices, grows LabelMargins and
        /// sets labelSpacing. With draw true it walks only the visible window and draws just the
        /// recorded labels. In both passes, offset advances by the thickest label, doubled when the
        /// labels are staggered.
        /// </summary>
        private void LayoutLabels(ChartRendererBase renderer, ref float offset, bool draw)
        {
            if (this.CanShowLabels)
            {
                float maxSize = 0f;
                TextStyle style = this.TickLabelStyle.CreateStyle();
                PointF position = new PointF(0f, offset);
                TextShape label = new TextShape(style, PointF.Empty, string.Empty);
                // The flip toggles the private field, not the property, so it changes the anchor
                // only for a primary axis; the field is restored straight away.
                if (!draw && this.AnchorFlipEnabled)
                {
                    this.isInverse = !this.isInverse;
                    label.Style.Anchor = this.GetLabelAnchor(this.LabelAppearance.Angle);
                    this.isInverse = !this.isInverse;
                }
                else
                {
                    label.Style.Anchor = this.GetLabelAnchor(this.LabelAppearance.Angle);
                }
                double step = this.MajorTickSettings.Offset;
                bool descending = false;
                // For a reversed range the walk steps downward, and the loop conditions test in
                // the other direction.
                if (this.Minimum > this.Maximum)
                {
                    step = -step;
                    descending = true;
                }
                // Staggering alternates labels between two rows and applies only to unrotated
                // labels.
                bool staggered = this.MirrorLabels && (this.TickLabelStyle.Angle == 0.0);
                if (!draw)
                {
                    this.labelSpacing = this.LabelAppearance.Font.SizeInPoints * 1.6;
                    this.visibleLabelIndices.Clear();
                    int index = 0;
                    double previousPosition = double.MinValue;
                    RectangleF previousBounds = RectangleF.Empty;
                    float lastX = float.MinValue;
                    // Measuring starts at RequestedMinimum plus the tick phase with index 0, the
                    // same origin GetFirstTick numbers from, so indices match between the two
                    // passes.
                    double value = this.GetTickPhase(this.MajorTickSettings) + this.RequestedMinimum;
                    while ((!descending && (value <= this.RequestedMaximum)) || (descending && (value >= this.RequestedMaximum)))
                    {
                        if ((index % this.LabelInterval) == 0)
                        {
                            position.X = this.GetLabelPosition(value);
                            // A label within 2 pixels of the last considered one is skipped
                            // without being measured.
                            if (!(Math.Abs((float)(lastX - position.X)) < 2f))
                            {
                                lastX = position.X;
                                label.Text = this.FormatLabel(index, value);
                                label.Position = position;
                                RectangleF bounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(label, false));
                                // Each label is compared only with the last accepted label;
                                // rejected labels never become the reference.
                                if (this.CanPlaceLabel(previousPosition, value, previousBounds, bounds))
                                {
                                    this.visibleLabelIndices.Add(index);
                                    // On a vertical axis, the extent along the axis comes from
                                    // position.X against bounds.Top and bounds.Bottom; overflow
                                    // before StartPosition grows LabelMargins.Right, and overflow
                                    // past EndPosition grows Bottom. On a horizontal axis,
                                    // overflow before the start grows Top and overflow past the
                                    // end grows Left.
                                    if (this.IsVertical)
                                    {
                                        if ((position.X - bounds.Bottom) < this.StartPosition)
                                        {
                                            this.LabelMargins.Right = Math.Max(this.LabelMargins.Right, (this.StartPosition - position.X) + bounds.Bottom);
                                        }
                                        if ((position.X - bounds.Top) > this.EndPosition)
                                        {
                                            this.LabelMargins.Bottom = Math.Max(this.LabelMargins.Bottom, (position.X - bounds.Top) - this.EndPosition);
                                        }
                                    }
                                    else
                                    {
                                        if (bounds.Left < this.StartPosition)
                                        {
                                            this.LabelMargins.Top = Math.Max(this.LabelMargins.Top, (this.StartPosition - bounds.Left));
                                        }
                                        if (bounds.Right > this.EndPosition)
                                        {
                                            this.LabelMargins.Left = Math.Max(this.LabelMargins.Left, (bounds.Right - this.EndPosition));
                                        }
                                    }
                                    previousPosition = this.GetLabelPosition(value);
                                    previousBounds = bounds;
                                    maxSize = Math.Max(maxSize, this.IsVertical ? bounds.Width : bounds.Height);
                                    // Speeds up the walk on dense axes by skipping (gap * 4) / 5 -
                                    // 10 further ticks, in integer arithmetic, where gap is the
                                    // distance between the last two accepted indices. Example:
                                    // accepted indices 0 and 20 give 16 - 10 = 6 skipped ticks. A
                                    // gap of 13 or less skips nothing, and a gap of 14 skips one
                                    // tick.
                                    if (this.visibleLabelIndices.Count >= 2)
                                    {
                                        int skip = ((((this.visibleLabelIndices[this.visibleLabelIndices.Count - 1]) - (this.visibleLabelIndices[this.visibleLabelIndices.Count - 2])) * 4) / 5) - 10;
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
                        index += 1;
                    }
                }
                else
                {
                    label.Style.Align = this.GetLabelAlign(label.Style.Anchor);
                    int tickIndex;
                    double tickValue;
                    this.GetFirstTick(this.MajorTickSettings, out tickValue, out tickIndex);
                    // For an AxisLabelLayout instance, when the first visible tick is more than
                    // half a step past Minimum, the walk starts one tick earlier so the label
                    // before it is considered too. Example: Minimum 23, first tick 30 and step 10
                    // give 7 > 5, so the walk starts at 20 with index 2.
                    if (((tickValue < this.Maximum) && (this is AxisLabelLayout)) && ((tickValue - this.Minimum) > (0.5 * this.MajorTickSettings.Offset)))
                    {
                        tickValue -= this.MajorTickSettings.Offset;
                        tickIndex--;
                    }
                    bool shifted = false;
                    // A one-character sample gives the row height used to offset staggered labels.
                    label.Text = "1";
                    RectangleF sampleBounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(label, false));
                    for (float rowHeight = this.IsVertical ? sampleBounds.Width : sampleBounds.Height; (!descending && (tickValue <= this.Maximum)) || (descending && (tickValue >= this.Maximum)); tickValue += step, tickIndex++)
                    {
                        // Only labels whose indices the measuring pass accepted are drawn.
                        if (((tickIndex % this.LabelInterval) == 0) && this.visibleLabelIndices.Contains(tickIndex))
                        {
                            if (staggered)
                            {
                                position.Y = offset + (shifted ? rowHeight : 0f);
                                shifted = !shifted;
                            }
                            position.X = this.GetLabelPosition(tickValue);
                            label.Position = position;
                            label.Text = this.FormatLabel(tickIndex, tickValue);
                            // An empty label text is neither drawn nor counted toward maxSize.
                            if (label.Text.Length != 0)
                            {
                                RectangleF bounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(label, false));
                                if (this.IsVertical)
                                {
                                    // On a vertical axis, width and height are swapped before the
                                    // thickness is taken.
                                    bounds = new RectangleF(bounds.X, bounds.Y, bounds.Height, bounds.Width);
                                }
                                maxSize = Math.Max(maxSize, this.IsVertical ? bounds.Width : bounds.Height);
                                renderer.DrawItem(label);
                            }
                        }
                    }
                }
                if (staggered)
                {
                    maxSize *= 2f;
                }
                offset = offset + maxSize;
            }
        }

        /// <summary>
        /// Accepts a label when its distance along the axis from the previous accepted label
        /// exceeds labelSpacing divided by the sine of the label angle, with the angle shifted by
        /// 90 degrees on a vertical axis. Otherwise it accepts the label when its bounds do not
        /// overlap the previous label's bounds. Example: a horizontal axis at 90 degrees with a 10
        /// pt font needs a distance above 16; at 0 degrees the sine is 0, so only the overlap test
        /// applies.
        /// </summary>
        private bool CanPlaceLabel(double previousPosition, double value, RectangleF previousBounds, RectangleF bounds)
        {
            double sine = Math.Sin((this.LabelAppearance.Angle * 3.1415926535897931) / 180.0 - (this.IsVertical ? 1.5707963267948966 : 0.0));
            double distance = Math.Abs(this.GetLabelPosition(value) - previousPosition);
            if (((sine != 0.0) && (Math.Abs(this.labelSpacing / sine) < distance)))
            {
                return true;
            }
            if (!previousBounds.IntersectsWith(bounds))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the base anchor from orientation and inversion and maps it to a table column. It
        /// then normalises the angle to [0, 360) and takes the row as twice the number of whole 45
        /// degree steps, plus 1 when the angle is not an exact multiple of 45. Examples: 0 gives
        /// row 0, 30 gives 1, 45 gives 2, 100 gives 5, and -30 becomes 330, which gives 15.
        /// </summary>
        protected TextAnchor GetLabelAnchor(float angle)
        {
            int column;
            TextAnchor baseAnchor = this.IsVertical ? (this.IsInverse ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight) : (this.IsInverse ? TextAnchor.BottomMiddle : TextAnchor.TopMiddle);
            switch (baseAnchor)
            {
                case TextAnchor.MiddleRight:
                    column = 0;
                    break;

                case TextAnchor.BottomMiddle:
                    column = 3;
                    break;

                case TextAnchor.MiddleLeft:
                    column = 2;
                    break;

                case TextAnchor.TopMiddle:
                    column = 1;
                    break;

                default:
                    column = -1;
                    break;
            }
            if (angle >= 360f || angle < 0f)
            {
                angle = angle % 360f;
                if (angle < 0f)
                {
                    angle += 360f;
                }
            }
            int sector = ((int)Math.Floor((double)(angle / 45.0))) * 2;
            sector += (Math.IEEERemainder((double)angle, (double)45.0) == 0.0) ? 0 : 1;
            return anchorCalcTable[sector, column];
        }

        /// <summary>
        /// Anchors on the left side align left, anchors on the right side align right, and all
        /// others centre.
        /// </summary>
        protected TextAlign GetLabelAlign(TextAnchor anchor)
        {
            TextAlign align = TextAlign.Center;
            switch (anchor)
            {
                case TextAnchor.TopLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.BottomLeft:
                    align = TextAlign.Left;
                    break;

                case TextAnchor.TopRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.BottomRight:
                    align = TextAlign.Right;
                    break;
            }
            return align;
        }

        /// <summary>
        /// Both label passes and CanPlaceLabel call this, so an override moves measured and drawn
        /// labels together.
        /// </summary>
        protected virtual float GetLabelPosition(double value)
        {
            return this.ValueToPosition(value);
        }

        /// <summary>
        /// An empty or null result makes DrawTitle neither draw a title nor reserve space for one.
        /// </summary>
        protected virtual string GetTitleText()
        {
            return this.title;
        }

        /// <summary>
        /// Receives the tick index, counted from RequestedMinimum plus the tick phase, and the tick
        /// value.
        /// </summary>
        protected abstract string FormatLabel(int index, double value);
        public virtual void GetOffsets(out int start, out int end)
        {
            start = end = 0;
        }

        public virtual void GetLabelBounds(int index, out float start, out float end)
        {
            start = end = 0f;
        }

        public virtual float ExtraExtent
        {
            get
            {
                return 0f;
            }
        }

        /// <summary>
        /// Inverts ValueToPosition for both coordinates, using this axis's start pixel and scale,
        /// without clamping. Example: with 10 px per unit from pixel 100 and Minimum 0, x 300 gives
        /// 20.
        /// </summary>
        PointF IPointTransformer.TransformPoint(PointF point)
        {
            return new PointF(((float)(((point.X - this.StartPixel) / this.PixelsPerUnit) + this.Minimum)), ((float)(((point.Y - this.StartPixel) / this.PixelsPerUnit) + this.Minimum)));
        }

        /// <summary>
        /// Tracks how far drawing has moved outward from a fixed start: callers grow Extent and
        /// read End. Because Span is a class, instances are shared by reference, and DrawContent
        /// relies on this when one instance serves as both the inside and the outside span.
        /// </summary>
        private class Span
        {
            public readonly float Start;
            public float Extent;

            public Span(float start)
            {
                this.Start = start;
                this.Extent = 0f;
            }

            public float End
            {
                get
                {
                    return (this.Start + this.Extent);
                }
            }
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase that holds child axes; GetAt casts each stored item back
    /// to AxisBase2.
    /// </summary>
    internal sealed class AxisCollection : CollectionBase
    {
        public int Add(AxisBase2 anObject)
        {
            return base.List.Add(anObject);
        }

        public void Remove(AxisBase2 axis)
        {
            base.List.Remove(axis);
        }

        public AxisBase2 GetAt(int index)
        {
            return (AxisBase2)base.List[index];
        }

        public int IndexOf(AxisBase2 axis)
        {
            return base.List.IndexOf(axis);
        }
    }
}
