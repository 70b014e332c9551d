/*
 * Maps data values onto a world-space segment and draws an axis line, tick marks, labels, group
 * brackets and a title on a projected plane. Callers run Prepare, which picks the label side and
 * measures the axis thickness. They may then shrink it with SetMaxExtent and LayoutLabels, set the
 * world span with Layout, and finally call Draw. Labels are cached per Prepare and keyed by tick
 * index, so measuring and drawing walk the same ticks. An axis whose parent is another axis
 * becomes a child that borrows its direction, chart, extent vector and, when derived, its range.
 * Draw can also report pixel areas to a measurement context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using ChartPartArea = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics.ChartPartArea;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using ChartType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType;
	using AxisTextOrientation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.AxisTextOrientation;
	using AxisLabelOrientation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.AxisLabelOrientation;
    internal abstract class ChartAxis2 : ChartArea2, CoordinateReverser
    {
        #region fields
        /// <summary>
        /// Each end of the range either holds its own value or, when derived, follows the placement
        /// axis's Min or Max; see ActualMin and ActualMax.
        /// </summary>
        private DerivedValue minValue = new DerivedValue(false, 0);
        private DerivedValue maxValue = new DerivedValue(false, 0);
        private string title = string.Empty;
        private TextStyle2 titleFont = new TextStyle2();

        private StrokeStyle line = new StrokeStyle();
        private ArrowType arrowType = ArrowType.Triangle;
        protected AxisTickOptions majorTickStore = new AxisTickOptions();
        protected AxisTickOptions minorTickStore = new AxisTickOptions();
        /// <summary>
        /// NaN aligns ticks to multiples of the step; any other value is used as the phase of the
        /// first tick, see GetTickStartOffset.
        /// </summary>
        private double tickOffset = double.NaN;
        /// <summary>
        /// Upper bound applied by the NTicks setter.
        /// </summary>
        private const int MaxTickCount = 100;
        /// <summary>
        /// Only every labelsGap-th tick gets a label; zero or a negative value turns labels off in
        /// measuring, layout and drawing alike.
        /// </summary>
        private int labelsGap = 1;
        public const string DEF_LABEL_FORMAT = "{0}";
        private string labelFormat = DEF_LABEL_FORMAT;
        /// <summary>
        /// Child axes copy the parent axis's chart reference; it stays null when the parent is
        /// neither an axis nor a Plot3D.
        /// </summary>
        protected readonly Plot3D chart;

        private int tickCount = 8;

        protected AxisDirection direction;
        private AutoScaleType autoScale;
        private double position = Double.NaN;
        private bool interlaced;

        private AxisLabelLayout labelLayout = AxisLabelLayout.Default;

        /// <summary>
        /// World direction across the axis, used as the plane's Y axis in Prepare; child axes read
        /// the placement axis's vector instead.
        /// </summary>
        private Vector3d axisExtentVector = -Vector3d.OrtY;
        private Vector3d axisOriginOrt = -Vector3d.OrtY;
        /// <summary>
        /// labelFontStore is the working style whose Angle, Anchor and Alignment LayoutLabels and
        /// DrawLabels overwrite; labelFontTemplate holds a clone of the assigned style so Prepare
        /// can reset the working style before each pass.
        /// </summary>
        protected TextStyle2 labelFontStore;
        private TextStyle2 labelFontTemplate;
        /// <summary>
        /// Device-space corners of the drawn axis line, filled by StoreLinePoints and reported by
        /// Draw.
        /// </summary>
        private readonly System.Drawing.PointF[] linePoints = new System.Drawing.PointF[2];
        /// <summary>
        /// Padded device rectangles of every label drawn in the last DrawLabels pass, reported by
        /// Draw.
        /// </summary>
        private readonly List<RectangleF> labelBounds = new List<RectangleF>();
        /// <summary>
        /// Set in Prepare from how the axis projects on the device; it drives IsVertical, label
        /// anchors and alignment, and where the title goes.
        /// </summary>
        private ElementsPosition labelsPosition = ElementsPosition.Bottom;

        private bool axisInside;
        private readonly ChartAxis2 placementAxis;
        private bool verticalTitle;
        private bool staggerLabels;
        private double placementLocation;
        private double placementLength;
        /// <summary>
        /// Created lazily by a child's constructor the first time this axis gets a child.
        /// </summary>
        internal AxisCollection2 childAxes;
        private bool axisPositioned;
        protected double holeValue;
        private bool reversed;

        private AxisTextOrientation titleOrientation;
        private AxisLabelOrientation labelOrientation;
        private Dictionary<string, float> labelWidths;
        private bool hasMargins;

        private AxisLabelProvider labelProvider;

        /// <summary>
        /// Device rectangle of the last drawn title; DrawTitle empties it when there is no title
        /// text.
        /// </summary>
        private RectangleF titleBounds;
        private float adjacentWallWeight;
        private float width;
        /// <summary>
        /// Thickness across the axis reserved for labels and for the title; width combines them
        /// with the line, the ticks and a fixed gap, see MeasureAxis.
        /// </summary>
        private float labelsExtent;
        private float titleExtent;
        /// <summary>
        /// For a vertical axis with a horizontal title, the length cut from the end of the axis so
        /// the title fits there; set in MeasureAxis, used by Layout.
        /// </summary>
        private float titleHeight;
        /// <summary>
        /// World start and end of the axis along the plane's X axis; with worldScale they define
        /// the value-to-world mapping.
        /// </summary>
        protected float worldX1;
        protected float worldX2;
        /// <summary>
        /// Stored by the three-argument Layout; AxisOffset uses it to place an Opposite axis on the
        /// far side.
        /// </summary>
        private float layoutBottom;
        /// <summary>
        /// World units per value unit, recomputed by UpdateWorldScale whenever the span changes;
        /// negative when Min is larger than Max.
        /// </summary>
        protected double worldScale;
        private float labelHeight;
        private TextShape titleShape;
        /// <summary>
        /// Tick index to label text; null until Labels builds it, and reset to null by Prepare.
        /// </summary>
        private Hashtable labelsCache;
        /// <summary>
        /// Offset is the axis's distance from its layout edge; Opposite puts the axis on the far
        /// side, negating tick extents and offsets so its elements grow the other way.
        /// </summary>
        public float Offset;
        public bool Opposite;
        #endregion

        #region .ctors

        /// <summary>
        /// When the parent is another axis, this axis becomes its child: it takes the parent's
        /// direction and ignores axisDirection, registers in the parent's childAxes, shares its
        /// chart, and returns early. Otherwise the chart comes from a Plot3D parent, or stays null
        /// for any other parent, and axisDirection is used.
        /// </summary>
        public ChartAxis2(ChartArea2 parent, AxisDirection axisDirection)
        {
            if (parent is ChartAxis2 axis)
            {
                direction = axis.direction;
                placementAxis = axis;
                if (axis.childAxes == null)
                    axis.childAxes = new AxisCollection2();
                axis.childAxes.Add(this);
                chart = axis.chart;
                return;
            }
            if (parent is Plot3D plot)
                chart = plot;
            direction = axisDirection;
        }
        #endregion

        protected internal ChartHost ChartModel => chart.Chart;

        public AxisLabelProvider LabelProvider
        {
            get => labelProvider;
            set => labelProvider = value;
        }

        public bool Reversed
        {
            get => reversed;
            set => reversed = value;
        }

        public float AdjacentWallWeight
        {
            get => adjacentWallWeight;
            set => adjacentWallWeight = value;
        }

        /// <summary>
        /// True only when axisPositioned is set and no multi-level label provider is attached; with
        /// label levels the axis always stays at its edge.
        /// </summary>
        public bool IsAxisPositioned
        {
            get => axisPositioned && LevelCount == 0;
            set => axisPositioned = value;
        }

        public AutoScaleType AutoScale
        {
            get => autoScale;
            set => autoScale = value;
        }

        /// <summary>
        /// A child axis whose minimum is derived reads the placement axis's Min, which may itself
        /// be derived, so a chain resolves upward. Setting a value clears the derived flag, so an
        /// explicit value wins from then on.
        /// </summary>
        public virtual double ActualMin
        {
            get => placementAxis != null && minValue.IsDerived ? placementAxis.Min : minValue.Value;
            set
            {
                minValue.Value = value;
                minValue.IsDerived = false;
            }
        }

        public virtual double ActualMax
        {
            get => placementAxis != null && maxValue.IsDerived ? placementAxis.Max : maxValue.Value;
            set
            {
                maxValue.Value = value;
                maxValue.IsDerived = false;
            }
        }

        public double Min => ActualMin;
        public double Max => ActualMax;

        /// <summary>
        /// Derivation is allowed only on child axes; a primary axis throws, having no axis to
        /// derive from.
        /// </summary>
        public bool IsMinDerived
        {
            get => minValue.IsDerived;
            set
            {
                if (value && placementAxis == null)
                    throw new ArgumentException("PlacementAxis is not specified");
                minValue.IsDerived = value;
            }
        }

        public bool IsMaxDerived
        {
            get => maxValue.IsDerived;
            set
            {
                if (value && placementAxis == null)
                    throw new ArgumentException("PlacementAxis is not specified");
                maxValue.IsDerived = value;
            }
        }

        /// <summary>
        /// NaN gives 0. Otherwise the stored value is clamped into the range, whichever end is
        /// larger; e.g. Min 10, Max 0 and holeValue 15 gives Math.Max(15, 0) = 15, then
        /// Math.Min(15, 10) = 10.
        /// </summary>
        public virtual double HoleValue
        {
            get => double.IsNaN(holeValue)
                       ? 0
                       : Min < Max
                             ? Math.Min(Math.Max(holeValue, Min), Max)
                             : Math.Min(Math.Max(holeValue, Max), Min);
            set => holeValue = value;
        }

        public bool IsPrimary => placementAxis == null;

        /// <summary>
        /// The label side is decided in Prepare, so this result reflects the last Prepare call.
        /// </summary>
        public bool IsVertical => labelsPosition == ElementsPosition.Left || labelsPosition == ElementsPosition.Right;

        public AxisTextOrientation FontAngle
        {
            get => titleOrientation;
            set => titleOrientation = value;
        }

        public AxisLabelOrientation LabelsFontAngle
        {
            get => labelOrientation;
            set => labelOrientation = value;
        }

        public double Position
        {
            get => position;
            set => position = value;
        }

        public string Title
        {
            get => title;
            set => title = value;
        }

        public TextStyle2 TitleFont
        {
            get => titleFont;
            set => titleFont = value;
        }

        public AxisTickOptions MajorTick
        {
            get => majorTickStore;
            set => majorTickStore = value;
        }

        public AxisTickOptions MinorTick
        {
            get => minorTickStore;
            set => minorTickStore = value;
        }

        public double TickOffset
        {
            get => tickOffset;
            set => tickOffset = value;
        }

        public bool Interlaced
        {
            get => interlaced;
            set => interlaced = value;
        }

        public StrokeStyle Line
        {
            get => line;
            set => line = value;
        }

        public ArrowType ArrowType
        {
            get => arrowType;
            set => arrowType = value;
        }

        /// <summary>
        /// Besides storing the style, the setter keeps a separate clone as the template, so angle
        /// changes made during layout don't carry into the next Prepare; null clears both.
        /// </summary>
        public TextStyle2 LabelFont
        {
            get => labelFontStore;
            set
            {
                labelFontTemplate = value == null ? null : (TextStyle2)value.Clone();
                labelFontStore = value;
            }
        }

        public string LabelFormat
        {
            get => labelFormat;
            set => labelFormat = value;
        }

        /// <summary>
        /// Child axes ignore their own flag and follow the axis at the top of the placement chain.
        /// </summary>
        public bool IsAxisInside
        {
            get => IsPrimary ? axisInside : PlacementAxis.IsAxisInside;
            set => axisInside = value;
        }

        public int LabelsGap
        {
            get => labelsGap;
            set => labelsGap = value;
        }

        public bool IsStaggerLabels
        {
            get => staggerLabels;
            set => staggerLabels = value;
        }

        public ChartAxis2 PlacementAxis => placementAxis;

        public double PlacementLocation
        {
            get => placementLocation;
            set => placementLocation = value;
        }

        /// <summary>
        /// On a child axis a NaN location means start at the placement axis's Min; otherwise, and
        /// always on a primary axis, the stored location is used. Example: parent range 0 to 100,
        /// location 20 and length 30 give a span of 20 to 50.
        /// </summary>
        public double ActualPlacementStart => !double.IsNaN(PlacementLocation) || placementAxis == null
                                                    ? PlacementLocation
                                                    : placementAxis.Min;

        /// <summary>
        /// Same rule for the end: a NaN length on a child axis ends at the placement axis's Max,
        /// otherwise the end is start plus length.
        /// </summary>
        public double ActualPlacementEnd
            => !double.IsNaN(PlacementLength) || placementAxis == null
                   ? ActualPlacementStart + PlacementLength
                   : placementAxis.Max;

        public double PlacementLength
        {
            get => placementLength;
            set => placementLength = value;
        }

        public bool HasMargins
        {
            get => hasMargins;
            set => hasMargins = value;
        }

        public bool VerticalTitle
        {
            get => verticalTitle;
            set => verticalTitle = value;
        }

        public float WorldWidth => worldX2 - worldX1;

        public float WorldX1 => worldX1;

        public float WorldX2 => worldX2;

        /// <summary>
        /// The setter clamps into 0 to MaxTickCount; e.g. 250 becomes 100 and -3 becomes 0.
        /// </summary>
        public int NTicks
        {
            get => tickCount;
            set => tickCount = Math.Min(MaxTickCount, Math.Max(0, value));
        }

        /// <summary>
        /// Virtual hooks; the base reports an empty point range and zero bounds. GetPointBounds
        /// supplies the bracket ends that TickLabelGrouper draws.
        /// </summary>
        public virtual void GetPointsRange(out int startPointIndex, out int pointCount)
        {
            startPointIndex = pointCount = 0;
        }

        public virtual void GetPointBounds(int pointIndex, out float startX, out float endX)
        {
            startX = endX = 0;
        }

        public virtual float CellWidth => 0;

        /// <summary>
        /// Unit world direction of the axis, used as plane X in Prepare; any other direction value
        /// yields a zero vector.
        /// </summary>
        public Vector3d AxisWorldVector
        {
            get
            {
                switch (direction)
                {
                    case AxisDirection.X:
                        return Vector3d.OrtX;
                    case AxisDirection.Y:
                        return Vector3d.OrtY;
                    case AxisDirection.Z:
                        return Vector3d.OrtZ;
                    default:
                        return Vector3d.Zero;
                }
            }
        }

        public AxisDirection AxisDirection => direction;

        /// <summary>
        /// Child axes read the placement axis's vector, so the setter only takes effect on the axis
        /// at the top of the chain.
        /// </summary>
        public Vector3d AxisExtentVector
        {
            get => placementAxis?.AxisExtentVector ?? axisExtentVector;
            set => axisExtentVector = value;
        }

        public Vector3d AxisOriginOrt
        {
            get => axisOriginOrt;
            set => axisOriginOrt = value;
        }

        public float Width => width;

        /// <summary>
        /// First step of each pass, before layout and drawing.
        /// </summary>
        public override void Prepare(ChartPlane device)
        {
            // Undoes the Angle and other style changes that LayoutLabels and DrawLabels made to
            // the working label style on the last pass.
            if (labelFontTemplate != null)
                labelFontStore = (TextStyle2)labelFontTemplate.Clone();
            // A child spans the parent's world positions of its placement start and end, so it
            // lines up with that part of the parent's range.
            if (placementAxis != null)
            {
                worldX1 = placementAxis.ToWorldFromValue(ActualPlacementStart);
                worldX2 = placementAxis.ToWorldFromValue(ActualPlacementEnd);
            }

            // Drops cached labels so that range or step changes since the last pass are picked up.
            labelsCache = null;
            // Plane X follows the axis and plane Y the extent direction; the three transformed
            // unit points give the device directions of both.
            device.SetPlane(Vector3d.Zero, AxisWorldVector, AxisExtentVector);
            var pt = new System.Drawing.PointF[]
                         {
                             new System.Drawing.PointF(0, 0), new System.Drawing.PointF(1, 0),
                             new System.Drawing.PointF(0, 1)
                         };
            pt = device.TransformPoints(pt);
            FloatPoint axisVectorDevice = (FloatPoint)pt[1] - (FloatPoint)pt[0];
            FloatPoint axisVectorLabelDir = !axisVectorDevice;
            var normalDir = (((FloatPoint)pt[2] - (FloatPoint)pt[0]) * axisVectorLabelDir) * axisVectorLabelDir;
            // An axis that runs mostly up and down on the device puts labels Left or Right by the
            // sign of normalDir.X, flipped by Opposite; otherwise they go Bottom or Top by the
            // sign of normalDir.Y.
            if (Math.Abs(axisVectorDevice.Y) > Math.Abs(axisVectorDevice.X))
                labelsPosition = (normalDir.X < 0) ^ Opposite ? ElementsPosition.Left : ElementsPosition.Right;
            else
                labelsPosition = normalDir.Y > 0 ? ElementsPosition.Bottom : ElementsPosition.Top;

            // Hidden axes, or charts that hide walls and axes, skip measuring and keep the width
            // from the last measurement.
            if (Visible && !chart.HideWallsAndAxes)
                MeasureAxis(device);
        }

        /// <summary>
        /// Shrinks the measured thickness to fit maxExtent, title first. Nothing changes when the
        /// budget exceeds width. The title is cut to a quarter of the budget, then any remaining
        /// overflow comes out of the labels, at most labelsExtent. Example: width 1000, titleExtent
        /// 400, labelsExtent 500 and maxExtent 600 give an offset of 250, leaving title 150 and
        /// width 750; dd is then 150, leaving labels 350 and width 600.
        /// </summary>
        public void SetMaxExtent(float maxExtent)
        {
            if (maxExtent > width)
                return;
            float offset = titleExtent - maxExtent * .25F;
            if (offset > 0)
            {
                titleExtent -= offset;
                width -= offset;
            }
            float dd = width - maxExtent;
            if (dd > 0)
            {
                dd = Math.Min(dd, labelsExtent);
                labelsExtent -= dd;
                width -= dd;
            }
        }

        /// <summary>
        /// Chooses how labels sit along the axis and resizes labelsExtent and width to match,
        /// capped by maxExtent. Auto orientation escalates from Default to Staggered, Angled and
        /// Rotated as labels outgrow their slot; user-set orientations apply a fixed angle. The
        /// chosen labelLayout and the angle left in labelFontStore are what DrawLabels uses.
        /// </summary>
        public void LayoutLabels(ChartPlane device, float axisLength, float maxExtent)
        {
            if (majorTickStore.Step <= 0 || labelsGap <= 0 || labelFontStore == null || Labels.Count == 0)
                return;
            // Measuring a single space at angle 0 gives the height of one label line, the unit
            // used for slots and level rows.
            labelFontStore.Angle = 0;
            TextShape text = new TextShape(labelFontStore, PointF.Empty, " ");
            text.Style.Anchor = LabelAnchor;
            labelHeight = device.MeasureText(text).Bounds.Height;
            // Room now reserved for the label text itself, without the rows kept for grouped label
            // levels.
            float distClientAxis = labelsExtent - labelHeight * LevelCount;
            // Turns maxExtent into the budget left for labels once the line, ticks, title and gap
            // are taken out.
            maxExtent = maxExtent - (width - distClientAxis);
            // With less than three line heights of budget there is nothing to choose; labels get
            // exactly the budget, which can shrink them.
            if (maxExtent < labelHeight * 3)
            {
                float delta = maxExtent - distClientAxis;
                labelsExtent += delta;
                width += delta;
                return;
            }

            float axisWorldLen = axisLength;
            var rect = chart.PlotBounds;
            var wx1 = rect.Left;
            // With margins, just under one value unit is left empty at each end and wx1 moves
            // right by it; e.g. range 10 over length 5000 gives a margin of 495 and 4010 usable
            // length.
            if (HasMargins)
            {
                float rng = (float)(Max - Min);
                const float eps = .99F;
                float margin = eps / rng * axisWorldLen;
                wx1 += margin;
                axisWorldLen -= margin * 2;
            }

            // Length available per label; each label's measured size is tested against it.
            float step1 = axisWorldLen / Labels.Count;
            float maxWidth = 0;
            switch (labelOrientation)
            {
                case AxisLabelOrientation.Auto:
                    labelLayout = AxisLabelLayout.Default;
                    break;
                case AxisLabelOrientation.Angled:
                    labelLayout = AxisLabelLayout.Angled;
                    break;
                default:
                    labelLayout = AxisLabelLayout.SetByUser;
                    break;
            }

            // Tolerances for the staggered and angled tests, from the font size times 1.25 and
            // 0.8, each times 20; e.g. size 10 gives 250 and 160.
            var shift = text.Style.Font.Size * 1.25f * 20;
            var stdheight = text.Style.Font.Size * 0.8f * 20;
            float? maxAngledWidth = null;
            labelWidths = new Dictionary<string, float>();
            // Each label's unrotated width is kept once per text for Rotated90 anchoring in
            // DrawLabels. Escalation example: with step1 1000 and shift 250, an 800-wide label
            // gives 1050 ≥ 1000 and turns Default into Staggered; it stays Staggered while 800 +
            // 160 < 2000.
            foreach (string label in Labels.Values)
            {
                text.TextValue = label;
                var rectangleF = device.MeasureText(text).Bounds;
                if (!labelWidths.ContainsKey(text.TextValue))
                    labelWidths.Add(text.TextValue, rectangleF.Width);
                if (labelLayout == AxisLabelLayout.Default && rectangleF.Width + shift >= step1)
                    labelLayout = AxisLabelLayout.Staggered;
                if (labelLayout == AxisLabelLayout.Staggered && rectangleF.Width + stdheight >= step1 * 2)
                    labelLayout = AxisLabelLayout.Angled;
                // Angled is no longer enough once a -45° square of stdheight is already wider than
                // a slot; rotation is then chosen and measuring stops.
                if (labelLayout == AxisLabelLayout.Angled)
                {
                    if (!maxAngledWidth.HasValue)
                    {
                        var angledRect = TextRangeExtensions.GetRotatedBounds(stdheight, stdheight, -45);
                        maxAngledWidth = angledRect.Width;
                    }

                    if (maxAngledWidth.Value >= step1)
                    {
                        labelLayout = AxisLabelLayout.Rotated;
                        break;
                    }
                }

                // Collects the largest label height, the thickness each label needs across the
                // axis in its unrotated form.
                maxWidth = Math.Max(maxWidth, rectangleF.Height);
            }

            // User-set orientations skip the automatic choice: they fix the angle, then grow
            // labels to the thickest rotated or stacked label.
            if (labelOrientation != AxisLabelOrientation.Auto && labelOrientation != AxisLabelOrientation.Angled)
            {
                if (LabelsPosition == ElementsPosition.Bottom)
                    text.Style.Alignment = StringAlignmentEx.Far;
                switch (labelOrientation)
                {
                    case AxisLabelOrientation.Horizontal:
                        labelFontStore.Angle = text.Style.Angle = 0;
                        break;
                    case AxisLabelOrientation.Rotated270:
                        labelFontStore.Angle = text.Style.Angle = -90;
                        break;
                    case AxisLabelOrientation.Rotated90:
                        labelFontStore.Angle = text.Style.Angle = 90;
                        break;
                    case AxisLabelOrientation.Stacked:
                        labelFontStore.Angle = text.Style.Angle = 0;
                        break;
                }

                // Rotated text is measured again; the height of its bounds is its thickness across
                // the axis.
                if (labelOrientation == AxisLabelOrientation.Rotated270 || labelOrientation == AxisLabelOrientation.Rotated90)
                {
                    maxWidth = 0;
                    foreach (string textValue in Labels.Values)
                    {
                        text.TextValue = textValue;
                        var measure = device.MeasureText(text).Bounds;
                        maxWidth = Math.Max(maxWidth, measure.Height);
                    }
                }
                else if (labelOrientation == AxisLabelOrientation.Stacked)
                {
                    // Stacked labels put one character per line, so the thickness is the longest
                    // label's character count times the line height; e.g. 6 characters at 200 give
                    // 1200.
                    maxWidth = 0;
                    int max = 0;
                    foreach (string value in Labels.Values)
                        max = Math.Max(max, value.Length);
                    maxWidth = Math.Max(maxWidth, max * labelHeight);
                }

                // Labels only grow on this path, and the stored widths are capped at the new
                // extent.
                float add = Math.Min(maxWidth, maxExtent) - distClientAxis;
                if (add > 0)
                {
                    labelsExtent += add;
                    labelWidths = ClampLabelWidths(labelWidths, labelsExtent);
                    width += add;
                }

                return;
            }

            // Short labels that need no rotation end here; adw can be negative, shrinking labels
            // to their real thickness. A staggered layout adds one extra line for the second row.
            if (maxWidth <= labelHeight * 3 && labelLayout != AxisLabelLayout.Rotated && labelLayout != AxisLabelLayout.Angled)
            {
                float adw = maxWidth - distClientAxis;
                labelsExtent += adw;
                if (labelLayout == AxisLabelLayout.Staggered)
                {
                    labelsExtent += labelHeight;
                    width += labelHeight;
                }
                width += adw;
                return;
            }

            if (LabelsPosition == ElementsPosition.Bottom)
                text.Style.Alignment = StringAlignmentEx.Far;
            // At -45° the thickest label becomes the new line height, unless the first label's
            // width passes wx1 or, for Auto, labels exceed three lines while a slot holds more
            // than one line. Example: step1 1000 and labelHeight 200 give floor(4.8) = 4 > 1, so
            // rotation is taken.
            if (labelLayout == AxisLabelLayout.Angled)
            {
                labelFontStore.Angle = text.Style.Angle = -45;
                maxWidth = 0;
                float? maxLabelHeight = null;
                foreach (string textValue in Labels.Values)
                {
                    text.TextValue = textValue;
                    var measure = device.MeasureText(text).Bounds;
                    maxWidth = Math.Max(maxWidth, measure.Height);
                    if (!maxLabelHeight.HasValue)
                        maxLabelHeight = measure.Width;
                }

                if (maxLabelHeight.HasValue && maxLabelHeight.Value > wx1 ||
                    labelOrientation == AxisLabelOrientation.Auto && maxWidth > labelHeight * 3 &&
                    Math.Floor((step1 / labelHeight - 0.2f)) > 1)
                    labelLayout = AxisLabelLayout.Rotated;
                else
                    labelHeight = maxWidth;
            }

            // Rotated labels are measured at -90° with the output region's width and height
            // swapped, so wrapping limits follow the turned text; the region is put back
            // afterwards.
            if (labelLayout == AxisLabelLayout.Rotated)
            {
                labelFontStore.Angle = text.Style.Angle = -90;
                var outputRegion = device.OutputRegion;
                device.OutputRegion = new System.Drawing.Rectangle(0, 0, outputRegion.Height,
                                                                   outputRegion.Width);
                maxWidth = 0;
                foreach (string label in Labels.Values)
                {
                    text.TextValue = label;
                    var labelRect = device.MeasureText(text).Bounds;
                    maxWidth = Math.Max(maxWidth, labelRect.Height);
                }

                device.OutputRegion = outputRegion;
            }

            // Same growth-only rule as for user-set orientations.
            float extra = Math.Min(maxWidth, maxExtent) - distClientAxis;
            if (extra > 0)
            {
                labelsExtent += extra;
                width += extra;
            }
        }

        /// <summary>
        /// Returns a new dictionary; e.g. widths 300 and 900 with max 500 become 300 and 500.
        /// </summary>
        private static Dictionary<string, float> ClampLabelWidths(Dictionary<string, float> widths, float max)
        {
            return widths.ToDictionary(pair => pair.Key, pair => Math.Min(max, pair.Value));
        }

        /// <summary>
        /// y2 is kept for Opposite axes through AxisOffset. A vertical axis with a horizontal title
        /// ends titleHeight early, leaving the strip where DrawTitle anchors the title past
        /// WorldX2. The scale is refreshed because the span changed.
        /// </summary>
        public void Layout(float x1, float x2, float y2)
        {
            layoutBottom = y2;
            worldX1 = x1;
            worldX2 = IsVertical && !VerticalTitle ? x2 - titleHeight : x2;
            UpdateWorldScale();
        }

        /// <summary>
        /// Same as the three-argument overload but leaves layoutBottom as it was.
        /// </summary>
        public void Layout(float x1, float x2)
        {
            worldX1 = x1;
            worldX2 = IsVertical && !VerticalTitle ? x2 - titleHeight : x2;
            UpdateWorldScale();
        }

        public ElementsPosition LabelsPosition => labelsPosition;

        /// <summary>
        /// Rotated labels on a horizontal axis align Far at the bottom and Near at the top; side
        /// axes use Far on the left and Near on the right, and other cases Center.
        /// </summary>
        private StringAlignmentEx LabelAlignment
        {
            get
            {
                if (labelFontStore != null && labelFontStore.Angle != 0 && !IsVertical)
                    return LabelsPosition == ElementsPosition.Bottom ? StringAlignmentEx.Far : StringAlignmentEx.Near;
                if (LabelsPosition == ElementsPosition.Left)
                    return StringAlignmentEx.Far;
                if (LabelsPosition == ElementsPosition.Right)
                    return StringAlignmentEx.Near;
                return StringAlignmentEx.Center;
            }
        }

        /// <summary>
        /// Angled labels hang from their top-right corner at the tick. Rotated labels on horizontal
        /// axes, and labels on side axes, anchor at the middle of the side facing the axis.
        /// </summary>
        private TextAnchor LabelAnchor
        {
            get
            {
                if (labelLayout == AxisLabelLayout.Angled)
                    return TextAnchor.TopRight;
                if (labelFontStore != null && labelFontStore.Angle != 0 && !IsVertical)
                    return labelsPosition != ElementsPosition.Bottom ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
                if (labelsPosition == ElementsPosition.Left)
                    return TextAnchor.MiddleRight;
                if (labelsPosition == ElementsPosition.Right)
                    return TextAnchor.MiddleLeft;
                if (labelsPosition == ElementsPosition.Bottom)
                    return TextAnchor.TopMiddle;
                return TextAnchor.BottomMiddle;
            }
        }

        public virtual float ToWorldFromValue(double val)
        {
            return ToWorldFromValue(val, true);
        }

        /// <summary>
        /// Clamps to the range, whichever end is larger, then maps linearly. Example: Min 0, Max
        /// 100, worldX1 1000 and worldX2 6000 give scale 50, so 40 maps to 3000, or 4000 when
        /// Reversed; 150 is clamped to 100 and maps to 6000.
        /// </summary>
        public virtual float ToWorldFromValue(double val, bool isClipped)
        {
            if (isClipped)
            {
                if (Min > Max)
                    val = Math.Max(Max, Math.Min(Min, val));
                else
                    val = Math.Min(Math.Max(val, Min), Max);
            }

            float distance = (float)((val - Min) * worldScale);
            return Reversed ? worldX2 - distance : worldX1 + distance;
        }

        /// <summary>
        /// A zero, infinite or NaN range or ratio gives scale 0, mapping every value to worldX1, or
        /// worldX2 when reversed. Descending ranges give a negative scale: Min 100 and Max 0 over a
        /// span of 5000 give -50, so 40 maps 3000 past worldX1.
        /// </summary>
        protected virtual void UpdateWorldScale()
        {
            double scale = Max - Min;
            if (double.IsInfinity(scale) || double.IsNaN(scale))
                scale = 0;
            if (scale != 0)
                scale = (worldX2 - worldX1) / scale;
            if (double.IsInfinity(scale) || double.IsNaN(scale))
                scale = 0;
            worldScale = scale;
        }

        /// <summary>
        /// Rebuilds width from zero. Labels are measured first; an inside axis then stops, adding
        /// nothing. Otherwise line weight and outside tick length are added, then labels and title.
        /// A vertical axis with a horizontal title lets them share one thickness, the larger of the
        /// two, since that title sits at the axis end. Elsewhere they stack with the same fixed gap
        /// of 100 that DrawAxisElements leaves between labels and title.
        /// </summary>
        private void MeasureAxis(ChartPlane device)
        {
            width = 0;
            labelsExtent = MeasureLabels(device);
            if (IsAxisInside)
                return;

            if (line != null)
                width += line.Weight;
            SizeF titleSize = MeasureTitle(device);
            titleExtent = IsVertical ? titleSize.Width : titleSize.Height;
            if (IsVertical && !VerticalTitle)
            {
                titleHeight = titleSize.Height;
                width += GetTickExtent();
                width += Math.Max(labelsExtent, titleExtent);
                return;
            }

            width += GetTickExtent();
            width += labelsExtent;
            width += 100;
            width += titleExtent;
        }

        /// <summary>
        /// Only outside ticks stick out; the longer of major and minor counts, negated for Opposite
        /// so offsets run the other way.
        /// </summary>
        protected float GetTickExtent()
        {
            float pos = 0;
            if (majorTickStore != null && (majorTickStore.TickStyle & TickStyle.Outside) != 0)
                pos = Math.Max(pos, majorTickStore.TickLength);
            if (minorTickStore != null && (minorTickStore.TickStyle & TickStyle.Outside) != 0)
                pos = Math.Max(pos, minorTickStore.TickLength);

            return Opposite ? -pos : pos;
        }

        /// <summary>
        /// Outside primary axes start past the adjacent wall's thickness. With a measurement
        /// context, the stored line, label and title areas are divided by twips per pixel and added
        /// as chart parts; axes in any direction other than X or Y report nothing.
        /// </summary>
        public override void Draw(ProjectedDeviceBase device, MeasurementContext measurementsContext)
        {
            float offset = AxisOffset;
            if (!IsAxisInside && IsPrimary)
                offset += AdjacentWallWeight;
            DrawAxisElements(device, ref offset);

            if (measurementsContext == null)
                return;

            var twipsPerPixelX = measurementsContext.TwipsPerPixelX;
            var twipsPerPixelY = measurementsContext.TwipsPerPixelY;

            // Bar and dot plot charts swap the X and Y part names, so the Y axis reports as the X
            // parts and the other way round.
            var isBar = ChartModel != null && (ChartModel.Type == ChartType.Bar || ChartModel.Type == ChartType.DotPlot);
            ChartParts plotLinePart;
            ChartParts labelsPart;
            ChartParts titlePart;
            if (AxisDirection == AxisDirection.Y)
            {
                plotLinePart = isBar ? ChartParts.AxisXLine : ChartParts.AxisYLine;
                labelsPart = isBar ? ChartParts.AxisXLabel : ChartParts.AxisYLabel;
                titlePart = isBar ? ChartParts.AxisXTitle : ChartParts.AxisYTitle;
            }
            else if (AxisDirection == AxisDirection.X)
            {
                plotLinePart = isBar ? ChartParts.AxisYLine : ChartParts.AxisXLine;
                labelsPart = isBar ? ChartParts.AxisYLabel : ChartParts.AxisXLabel;
                titlePart = isBar ? ChartParts.AxisYTitle : ChartParts.AxisXTitle;
            }
            else
                return;
            var linePixels = new List<float>(4)
                             {
                                 linePoints[0].X / twipsPerPixelX,
                                 linePoints[0].Y / twipsPerPixelY,
                                 linePoints[1].X / twipsPerPixelX,
                                 linePoints[1].Y / twipsPerPixelY
                             };
            var renderingRegion = measurementsContext.GetCountPartsChart(plotLinePart);
            measurementsContext.AddMeasure(new ChartPartArea(plotLinePart, linePixels, renderingRegion));

            var labelRegions = new List<RectangleF>(labelBounds.Count);
            foreach (RectangleF region in labelBounds)
                labelRegions.Add(Translate(region, twipsPerPixelX, twipsPerPixelY));
            renderingRegion = measurementsContext.GetCountPartsChart(labelsPart);
            measurementsContext.AddMeasure(new ChartPartArea(labelsPart, labelRegions, renderingRegion));

            renderingRegion = measurementsContext.GetCountPartsChart(titlePart);
            measurementsContext.AddMeasure(new ChartPartArea(titlePart, Translate(titleBounds,
                                                                                  twipsPerPixelX,
                                                                                  twipsPerPixelY), renderingRegion));
        }

        /// <summary>
        /// Divides position and size by the pixel ratios, e.g. 1500 twips at 15 twips per pixel
        /// becomes 100 pixels.
        /// </summary>
        private static RectangleF Translate(RectangleF rectangle, float twipsPerPixelX, float twipsPerPixelY)
        {
            return new RectangleF(rectangle.X / twipsPerPixelX, rectangle.Y / twipsPerPixelY, rectangle.Width / twipsPerPixelX,
                                  rectangle.Height / twipsPerPixelY);
        }

        /// <summary>
        /// Order matters: the line moves offset past its weight, ticks start from there, and labels
        /// and title go on a new plane shifted by the whole offset, so each element sits beyond the
        /// previous one. The state scope restores the device plane afterwards.
        /// </summary>
        protected void DrawAxisElements(ProjectedDeviceBase device, ref float offset)
        {
            if (!Visible)
                return;

            DrawAxisLine(device, ref offset);
            DrawTicks(device, minorTickStore, offset);
            DrawTicks(device, majorTickStore, offset);
            offset += GetTickExtent();
            // Vertical axes leave an extra 40 units between ticks and labels, mirrored for
            // Opposite.
            if (IsVertical)
                offset += 20f * (Opposite ? -2 : 2);
            using (new ProjectedDeviceBase.StateScope(device))
            {
                Vector3d pos = device.PlaneOrigin + device.PlaneAxisY * offset;
                Vector3d normal = GetLabelPlaneNormal(device);
                if (Opposite)
                    normal = new Vector3d(-normal.X, normal.Y, normal.Z);
                device.SetPlane(pos, device.PlaneAxisX, normal);
                // From here offsets are measured from the label plane's origin.
                offset = 0;
                DrawLabels(device, offset);
                offset += labelsExtent;
                offset += 100;
                DrawTitle(device, offset);
            }
        }

        /// <summary>
        /// Without a projection the current plane Y is the normal. Otherwise candidates in the XZ
        /// plane are tried from -90° to +90° in 6° steps, keeping the one whose unit step moves
        /// least along the axis on the device. The winner is scaled by the inverse of its device
        /// length and negated when the sign test against axisDir disagrees with the original plane
        /// Y. If no candidate measures under 1000, the normal stays zero.
        /// </summary>
        private Vector3d GetLabelPlaneNormal(ProjectedDeviceBase device)
        {
            Vector3d normal = Vector3d.Zero;
            if (device.Projection == default(ProjectionType))
                return device.PlaneAxisY;

            using (new ProjectedDeviceBase.StateScope(device))
            {
                float minLength = 1000;
                for (double angle = -Math.PI / 2; angle <= Math.PI / 2; angle += Math.PI / 30)
                {
                    Vector3d candidate = new Vector3d((float)(-Math.Cos(angle)), 0, (float)Math.Sin(angle));
                    PointF[] points = { new PointF(0, 0), new PointF(0, 1) };
                    device.SetPlane(device.PlaneOrigin, device.PlaneAxisX, candidate);
                    points = device.TransformPoints(points);
                    float length = IsVertical ? points[1].Y - points[0].Y : points[1].X - points[0].X;
                    length = Math.Abs(length);
                    if (length < minLength)
                    {
                        normal = candidate;
                        minLength = length;
                    }
                }
            }

            // The plane set below stays on the device after return, being outside the state scope;
            // DrawAxisElements replaces it right away using its own saved origin.
            PointF[] unitPoints = { new PointF(0, 0), new PointF(1, 0), new PointF(0, 1) };
            PointF[] original = device.TransformPoints(unitPoints);
            device.SetPlane(device.PlaneOrigin, device.PlaneAxisX, normal);
            PointF[] projected = device.TransformPoints(unitPoints);
            FloatPoint originalDir = (FloatPoint)original[2] - (FloatPoint)original[0];
            FloatPoint projectedDir = (FloatPoint)projected[2] - (FloatPoint)projected[0];
            FloatPoint axisDir = !((FloatPoint)projected[1] - (FloatPoint)projected[0]);
            float scale = projectedDir.Length > 0 ? 1 / projectedDir.Length : 1;
            if (originalDir * axisDir * (projectedDir * axisDir) < 0)
                scale = -scale;
            normal *= scale;
            return normal;
        }

        /// <summary>
        /// An Opposite axis is placed from layoutBottom in the negative direction.
        /// </summary>
        private float AxisOffset => Opposite ? -layoutBottom - Offset : Offset;

        /// <summary>
        /// The line is centred on offset: half its weight, floored, is added before drawing and the
        /// rest after, so offset ends past the whole line. A positioned axis moves back by Position
        /// as a fraction of the plot's width or height.
        /// </summary>
        protected void DrawAxisLine(ProjectedDeviceBase device, ref float offset)
        {
            if (line == null || line.Style == LineStyle.None)
                return;

            offset += (float)Math.Floor(line.Weight / 2f);
            if (IsAxisPositioned)
                offset -= (float)Position * (IsVertical ? chart.PlotBounds.Width : chart.PlotBounds.Height);

            // Arrow size is 60 for lines up to 20 wide, otherwise three times the weight; e.g.
            // weight 30 gives 90, a tail of 36 and a length of 135. The line runs past worldX2 by
            // tail plus length, so it ends at the arrow tip.
            float arrowSize;
            if (ArrowType == ArrowType.None)
                arrowSize = 0;
            else if (line.Weight <= 20)
                arrowSize = 60;
            else
                arrowSize = Math.Max(line.Weight, 2) * 3;
            float arrowTail = arrowSize * 0.4f;
            float arrowLength = arrowSize * 1.5f;
            var axisLine = new PolygonShape2(line, new PointF(worldX1, offset), new PointF(worldX2 + arrowTail + arrowLength, offset));
            device.Draw(axisLine);
            StoreLinePoints(offset, arrowTail, arrowLength, device);
            if (ArrowType != ArrowType.None)
            {
                PointF[] arrow =
                    {
                        new PointF(worldX2 + arrowTail, offset + arrowSize / 2),
                        new PointF(worldX2 + arrowTail + arrowLength, offset),
                        new PointF(worldX2 + arrowTail, offset - arrowSize / 2)
                    };
                if (ArrowType == ArrowType.Triangle)
                    device.FillPolygonStyled(new Backdrop2(line.Color), arrow);
                else if (ArrowType == ArrowType.Lines)
                    device.StrokePolyline(new StrokeStyle(line.Color, 1), arrow, false);
            }

            offset += line.Weight - (float)Math.Floor(line.Weight / 2f);
        }

        /// <summary>
        /// Records the drawn line's device extent as two corners of its bounds, padded by 20 on
        /// every side. If the transformed start and end already came out as top-left and
        /// bottom-right they keep that order; otherwise bottom-left and top-right are stored, the
        /// other diagonal.
        /// </summary>
        private void StoreLinePoints(float offset, float arrowTailLen, float arrowLen, ProjectedDeviceBase device)
        {
            PointF[] points = device.TransformPoints(new[]
                                                     {
                                                         new PointF(worldX1, offset),
                                                         new PointF(worldX2 + arrowTailLen + arrowLen, offset)
                                                     });
            PointF start = points[0];
            PointF end = points[1];
            PointF originalStart = start;
            PointF originalEnd = end;
            RectangleMath.ConvertToLTRB(ref start, ref end);
            bool unchanged = originalStart == start && originalEnd == end;
            RectangleF bounds = RectangleF.FromLTRB(start.X, start.Y, end.X, end.Y);
            bounds.Inflate(20, 20);
            if (unchanged)
            {
                linePoints[0] = new PointF(bounds.Left, bounds.Top);
                linePoints[1] = new PointF(bounds.Right, bounds.Bottom);
                return;
            }

            linePoints[0] = new PointF(bounds.Left, bounds.Bottom);
            linePoints[1] = new PointF(bounds.Right, bounds.Top);
        }

        /// <summary>
        /// Built once. The title angle is set only at creation and only for VerticalTitle, written
        /// into TitleFont itself. Each call refreshes the text and re-links the style if TitleFont
        /// was replaced.
        /// </summary>
        private TextShape TitleShape
        {
            get
            {
                if (titleShape == null)
                {
                    if (VerticalTitle)
                    {
                        switch (titleOrientation)
                        {
                            case AxisTextOrientation.Auto:
                                TitleFont.Angle = LabelsPosition == ElementsPosition.Left ? -90 : LabelsPosition == ElementsPosition.Right ? 90 : 0;
                                break;
                            case AxisTextOrientation.Rotated90:
                                TitleFont.Angle = 90;
                                break;
                            case AxisTextOrientation.Horizontal:
                                TitleFont.Angle = 0;
                                break;
                            case AxisTextOrientation.Rotated270:
                                TitleFont.Angle = -90;
                                break;
                            case AxisTextOrientation.Stacked:
                                TitleFont.IsVertical = true;
                                break;
                        }
                    }

                    titleShape = new TextShape(TitleFont, PointF.Empty, string.Empty);
                }

                titleShape.TextValue = GetTitleText();
                if (!ReferenceEquals(titleShape.Style, TitleFont))
                    titleShape.Style = TitleFont;
                return titleShape;
            }
        }

        /// <summary>
        /// An empty title measures as zero, leaving no title extent. Wrapping is limited to the
        /// device's output region.
        /// </summary>
        protected SizeF MeasureTitle(ChartPlane device)
        {
            if (string.IsNullOrEmpty(GetTitleText()))
                return SizeF.Empty;

            TextStyle2 style = TitleShape.Style;
            style.ExternalBounds = device.OutputRegion.Size;
            return device.MeasureText(TitleShape).Bounds.Size;
        }

        /// <summary>
        /// titleBounds is cleared first, so an empty title reports an empty area.
        /// </summary>
        protected void DrawTitle(ProjectedDeviceBase device, float offset)
        {
            string titleValue = GetTitleText();
            titleBounds = RectangleF.Empty;
            if (string.IsNullOrEmpty(titleValue))
                return;

            TextShape text = TitleShape;
            // Vertical axes with a horizontal title anchor it bottom-right, 100 past the axis end,
            // in the strip Layout cut off with titleHeight. Other titles are centred along the
            // axis, half the title extent past offset, with width and height of the bounds swapped
            // for rotated or stacked text.
            if (IsVertical && !VerticalTitle)
            {
                text.Style.Anchor = TextAnchor.BottomRight;
                text.AnchorPoint = new PointF(WorldX1 + WorldWidth + 100, 0);
                text.Style.ExternalBounds = new SizeF(width, titleHeight + 100);
            }
            else
            {
                text.Style.Anchor = TextAnchor.Center;
                text.AnchorPoint = new PointF(WorldX1 + WorldWidth / 2, offset + titleExtent / 2);
                if (IsVertical)
                {
                    if (Math.Abs(TitleFont.Angle) > 0 || titleOrientation == AxisTextOrientation.Stacked)
                        text.Style.ExternalBounds = new SizeF(titleExtent, WorldWidth);
                    else
                        text.Style.ExternalBounds = new SizeF(WorldWidth, titleExtent);
                }
                else if (TitleFont.Angle < 0)
                    text.Style.ExternalBounds = new SizeF(titleExtent, WorldWidth);
                else
                    text.Style.ExternalBounds = new SizeF(WorldWidth, titleExtent);
            }

            // Stacked titles put each character on its own line, e.g. "Sum" becomes "S\nu\nm".
            // Stacked, horizontal and rotated titles on horizontal axes mirror their alignment
            // into the line alignment.
            if (titleOrientation == AxisTextOrientation.Stacked)
            {
                text.TextValue = string.Join("\n", titleValue.ToCharArray().Select(x => x.ToString()).ToArray());
                text.Style.LineAlignment = MirrorAlignment(text.Style.Alignment);
            }
            else if (titleOrientation == AxisTextOrientation.Horizontal)
                text.Style.LineAlignment = MirrorAlignment(text.Style.Alignment);

            if (!IsVertical && text.Style.Angle != 0)
                text.Style.LineAlignment = MirrorAlignment(text.Style.Alignment);

            device.Draw(text);
            StoreTitleBounds(text, offset, device);
        }

        /// <summary>
        /// Swaps Near and Far; Center and any other value give Center.
        /// </summary>
        private StringAlignmentEx MirrorAlignment(StringAlignmentEx alignment)
        {
            switch (alignment)
            {
                case StringAlignmentEx.Center:
                    return StringAlignmentEx.Center;
                case StringAlignmentEx.Far:
                    return StringAlignmentEx.Near;
                case StringAlignmentEx.Near:
                    return StringAlignmentEx.Far;
                default:
                    return StringAlignmentEx.Center;
            }
        }

        /// <summary>
        /// Measures the drawn title on the device, taking corners 0 and 2 as its rectangle, and
        /// compares it with the device area of the title's external bounds. On side axes an
        /// oversized horizontal or rotated title is cut to fit; on top and bottom axes an over-wide
        /// title is cut and moved to the area's start. Centred titles are then padded by 40. Others
        /// are first moved to the start or end of the area by their alignment.
        /// </summary>
        private void StoreTitleBounds(TextShape text, float offset, ProjectedDeviceBase device)
        {
            PointF anchor = device.TransformPoints(new[] { text.AnchorPoint })[0];
            TextLayout2 measureResult = device.MeasureTextEx(text.TextValue, anchor, text.Style);
            if (measureResult.TextBounds == null || measureResult.TextBounds.Length < 4)
                return;

            PointF topLeft = measureResult.TextBounds[0];
            PointF bottomRight = measureResult.TextBounds[2];
            RectangleMath.ConvertToLTRB(ref topLeft, ref bottomRight);
            titleBounds = RectangleF.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            SizeF externalBounds = text.Style.ExternalBounds;
            PointF[] area = device.TransformPoints(new[]
                                                   {
                                                       new PointF(0, offset),
                                                       new PointF(externalBounds.Width, offset + externalBounds.Height)
                                                   });
            topLeft = area[0];
            bottomRight = area[1];
            RectangleMath.ConvertToLTRB(ref topLeft, ref bottomRight);
            RectangleF available = RectangleF.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            float angle = text.Style.Angle;
            bool isRotated = angle == 90 || angle == -90;

            if (LabelsPosition == ElementsPosition.Left || LabelsPosition == ElementsPosition.Right)
            {
                if (titleBounds.Height > available.Width && angle == 0)
                {
                    titleBounds.Height = available.Width;
                    titleBounds.Y = available.Y + available.Height - available.Width;
                }
                else if (titleBounds.Width > available.Height && isRotated)
                {
                    titleBounds.Width = available.Height;
                    if (LabelsPosition == ElementsPosition.Left)
                        titleBounds.X = available.X + available.Width - available.Height;
                    if (LabelsPosition == ElementsPosition.Right)
                        titleBounds.X = available.X;
                }
            }

            if (titleBounds.Width > available.Width &&
                (LabelsPosition == ElementsPosition.Top || LabelsPosition == ElementsPosition.Bottom))
            {
                titleBounds.Width = available.Width;
                titleBounds.X = available.X;
            }

            if (text.Style.Alignment == StringAlignmentEx.Center)
            {
                titleBounds.Inflate(40, 40);
                return;
            }

            PointF location = PointF.Empty;
            if (LabelsPosition == ElementsPosition.Left || LabelsPosition == ElementsPosition.Right)
            {
                if (LabelsPosition == ElementsPosition.Left)
                    available.X = available.X + available.Width - titleBounds.Width;
                if (isRotated)
                {
                    // XOR with angle -90 swaps which alignment counts as the start; e.g. Near at
                    // -90 fails the first test and takes the second branch.
                    if (text.Style.Alignment == StringAlignmentEx.Near ^ angle == -90)
                        location = new PointF(available.X, available.Y + available.Height - available.Width);
                    else if (text.Style.Alignment == StringAlignmentEx.Far ^ angle == -90)
                        location = new PointF(available.X, available.Y + available.Height - titleBounds.Height);
                }
                else if (text.Style.Alignment == StringAlignmentEx.Near)
                    location = new PointF(available.X, available.Y + available.Height - titleBounds.Height);
                else if (text.Style.Alignment == StringAlignmentEx.Far)
                    location = new PointF(available.X, available.Y + available.Height - available.Width);
            }

            if (LabelsPosition == ElementsPosition.Top || LabelsPosition == ElementsPosition.Bottom)
            {
                bool alignStart = isRotated
                                      ? text.Style.Alignment == StringAlignmentEx.Near ^ angle == -90
                                      : text.Style.Alignment == StringAlignmentEx.Near;
                location = alignStart
                               ? new PointF(available.X, titleBounds.Y)
                               : new PointF(available.X + available.Width - titleBounds.Width, titleBounds.Y);
            }

            titleBounds = new RectangleF(location.X, location.Y, titleBounds.Width, titleBounds.Height);
            titleBounds.Inflate(40, 40);
        }

        /// <summary>
        /// Returns the thickness labels need across the axis: the largest label width on vertical
        /// axes or height otherwise, doubled when stagger is on with unrotated text, plus one line
        /// per label level. Example: largest height 200, staggered, and two levels of 200 give 400
        /// + 400 = 800. Without a step, gap or font the result is 0.
        /// </summary>
        private float MeasureLabels(ChartPlane device)
        {
            if (majorTickStore.Step <= 0 || labelsGap <= 0 || labelFontStore == null)
                return 0;

            TextShape text = new TextShape(labelFontStore, PointF.Empty, " ");
            text.Style.Anchor = LabelAnchor;
            labelHeight = device.MeasureText(text).Bounds.Height;
            bool staggered = IsStaggerLabels && labelFontStore.Angle == 0;
            float extent = 0;
            foreach (string label in Labels.Values)
            {
                text.TextValue = label;
                RectangleF bounds = device.MeasureText(text).Bounds;
                extent = Math.Max(extent, IsVertical ? bounds.Width : bounds.Height);
            }

            if (staggered)
                extent *= 2;
            extent += labelHeight * LevelCount;
            return extent;
        }

        /// <summary>
        /// Built lazily and kept until Prepare clears it. Values start at the aligned first tick
        /// and step toward ActualMax, stepping down when Min &gt; Max. Every LabelsGap-th tick
        /// index is formatted, and empty texts are left out, so DrawLabels draws nothing there.
        /// Example: Min 0, Max 10, step 2 and gap 2 give keys 0, 2 and 4 with values 0, 4 and 8.
        /// </summary>
        private IDictionary Labels
        {
            get
            {
                if (labelsCache == null)
                {
                    labelsCache = new Hashtable();
                    if (majorTickStore.Step > 0 && labelsGap > 0)
                    {
                        double step = majorTickStore.Step;
                        bool descending = false;
                        if (Min > Max)
                        {
                            step = -step;
                            descending = true;
                        }

                        int index = 0;
                        double value = GetTickStartOffset(ActualMin, majorTickStore.Step) + ActualMin;
                        while (descending ? value >= ActualMax : value <= ActualMax)
                        {
                            if (index % LabelsGap == 0)
                            {
                                string label = FormatTickLabel(index, value);
                                if (!string.IsNullOrEmpty(label))
                                    labelsCache[index] = label;
                            }

                            index++;
                            value = GetNextTickValue(value, index, step);
                        }
                    }
                }

                return labelsCache;
            }
        }

        /// <summary>
        /// Turns a tick into its text; a null or empty result leaves that tick unlabelled.
        /// </summary>
        protected abstract string FormatTickLabel(int tickNumber, double tickValue);

        /// <summary>
        /// Hooks for uneven tick spacing; the base advances by a constant step. GetNextTickValue
        /// steps labels and major ticks.
        /// </summary>
        internal virtual double GetTickStep(int tickIndex, double tickStep)
        {
            return tickStep;
        }

        internal virtual double GetNextTickValue(double prevTickValue, int tickIndex, double tickStep)
        {
            return prevTickValue + GetTickStep(tickIndex, tickStep);
        }

        /// <summary>
        /// Minor ticks are rounded to 10 decimals so repeated adding doesn't drift; e.g. 0.1 + 0.2
        /// gives 0.3 rather than 0.30000000000000004.
        /// </summary>
        internal virtual double RoundNextTick(double tickValue, double tickStep)
        {
            return Math.Round(tickValue + tickStep, 10);
        }

        internal virtual double GetNextRoundedTick(double tickValue, double tickStep)
        {
            return RoundNextTick(tickValue, tickStep);
        }

        /// <summary>
        /// Writes anchor, alignment and angle straight into labelFontStore. Each tick from
        /// GetFirstTick to Max that has a cached label gets a fixed-size box; with checkOverlap on,
        /// a label whose box meets the last drawn one is skipped. Every labelled tick also goes to
        /// the grouper, which draws the level brackets.
        /// </summary>
        private void DrawLabels(ProjectedDeviceBase device, float tickShift)
        {
            if (majorTickStore.Step <= 0 || labelsGap <= 0 || labelFontStore == null)
                return;

            TextStyle2 style = labelFontStore;
            style.Anchor = LabelAnchor;
            style.Alignment = LabelAlignment;
            TextShape text = new TextShape(style, PointF.Empty, string.Empty);
            double step = majorTickStore.Step;
            bool descending = false;
            if (Min > Max)
            {
                step = -step;
                descending = true;
            }

            bool staggered = (IsStaggerLabels || labelLayout == AxisLabelLayout.Staggered) && labelFontStore.Angle == 0;
            GetFirstTick(majorTickStore, out double tickValue, out int tickNumber);
            bool checkOverlap = false;
            float boundsWidth;
            float boundsHeight;
            RectangleF labelRect = RectangleF.Empty;
            // Box sizes by layout: vertical axes use a line of thickness and one tick spacing, at
            // least a line long; angled labels use a square of the label area; horizontal axes use
            // one tick spacing, two when staggered, or at least a line with overlap checks for
            // rotated and user layouts.
            if (IsVertical)
            {
                boundsWidth = labelsExtent - LevelCount * labelHeight;
                boundsHeight = Math.Abs(ConvertToWorld(tickValue) - ConvertToWorld(tickValue + step));
                boundsHeight = Math.Max(boundsHeight, labelHeight);
                checkOverlap = true;
                labelRect.Size = new SizeF(labelHeight, boundsWidth);
            }
            else if (labelLayout == AxisLabelLayout.Angled)
            {
                boundsHeight = labelsExtent - LevelCount * labelHeight;
                boundsHeight = Math.Max(boundsHeight, labelHeight);
                boundsWidth = boundsHeight;
                labelRect.Size = new SizeF(boundsWidth, boundsHeight);
            }
            else
            {
                float cellWidth = Math.Abs(ToWorldFromValue(Min + step) - ToWorldFromValue(Min));
                if (labelLayout == AxisLabelLayout.Default)
                    boundsWidth = cellWidth;
                else if (labelLayout == AxisLabelLayout.Staggered)
                    boundsWidth = cellWidth * 2;
                else
                {
                    boundsWidth = Math.Max(cellWidth, labelHeight);
                    checkOverlap = true;
                }

                boundsHeight = labelsExtent - (LevelCount + (labelLayout == AxisLabelLayout.Staggered ? 1 : 0)) * labelHeight;
                labelRect.Size = new SizeF(labelHeight, boundsHeight);
            }

            text.Style.ExternalBounds = new SizeF(boundsWidth, boundsHeight);
            // Staggered labels alternate between the axis and halfway across labelsExtent.
            float staggerShift = labelsExtent / 2;
            bool shifted = false;
            // The grouper's baseline is the far edge of the label area; level rows sit back from
            // it by whole line heights.
            var grouper = new TickLabelGrouper(this, device, labelHeight, tickShift + labelsExtent);
            labelBounds.Clear();
            RectangleF previousRect = RectangleF.Empty;
            while (descending ? tickValue >= Max : tickValue <= Max)
            {
                if (Labels.Contains(tickNumber))
                {
                    PointF anchor = new PointF(ConvertToWorld(tickValue), tickShift);
                    if (staggered)
                    {
                        anchor.Y += shifted ? staggerShift : 0;
                        shifted = !shifted;
                    }

                    labelRect.Location = anchor;
                    if (!checkOverlap || !previousRect.IntersectsWith(labelRect))
                    {
                        text.AnchorPoint = anchor;
                        text.TextValue = (string)Labels[tickNumber];
                        text.Style.VerticalLabelAxis = IsVertical;
                        if (labelOrientation == AxisLabelOrientation.Stacked)
                            text.TextValue = string.Join("\n", text.TextValue.ToCharArray().Select(x => x.ToString()).ToArray());
                        // Rotated 90° text on a horizontal axis has its anchor moved along plane Y
                        // by the label's unrotated width, as measured in LayoutLabels.
                        if (labelOrientation == AxisLabelOrientation.Rotated90)
                        {
                            text.Style.Angle = 90;
                            if (!IsVertical && labelWidths != null)
                                text.AnchorPoint = new PointF(text.AnchorPoint.X, text.AnchorPoint.Y + labelWidths[text.TextValue]);
                        }
                        else if (labelOrientation == AxisLabelOrientation.Rotated270)
                            text.Style.Angle = -90;

                        device.Draw(text);
                        StoreLabelBounds(text, device);
                        previousRect = labelRect;
                    }

                    // The tick value cast to int serves as the point index for category grouping.
                    grouper.ProcessNextPoint((int)tickValue);
                }

                tickNumber++;
                tickValue = GetNextTickValue(tickValue, tickNumber, step);
            }

            // Closes every group still open after the last tick.
            grouper.CloseLastGroup();
        }

        /// <summary>
        /// Records the label's device rectangle, padded by 20 on the left and right. For side
        /// anchors the box is instead shifted left by 20 without widening, then united with a copy
        /// moved one width outward, left for MiddleRight and right for MiddleLeft, which doubles
        /// its width.
        /// </summary>
        private void StoreLabelBounds(TextShape text, ProjectedDeviceBase device)
        {
            var point = device.TransformPoints(new PointF[] { text.AnchorPoint })[0];
            var measureResult = device.MeasureTextEx(text.TextValue, point, text.Style);

            if (measureResult.TextBounds == null || measureResult.TextBounds.Length < 4)
                return;

            var basePoint = measureResult.TextBounds[0];
            var corner = measureResult.TextBounds[2];
            RectangleMath.ConvertToLTRB(ref basePoint, ref corner);
            const float border = 20;
            var textBounds = RectangleF.FromLTRB(basePoint.X - border, basePoint.Y, corner.X + border, corner.Y);

            if (text.Style.Anchor == TextAnchor.MiddleRight || text.Style.Anchor == TextAnchor.MiddleLeft)
            {
                textBounds = RectangleF.FromLTRB(basePoint.X - border, basePoint.Y, corner.X - border, corner.Y);
                var offset = text.Style.Anchor == TextAnchor.MiddleRight
                                 ? textBounds.X - textBounds.Width
                                 : textBounds.X + textBounds.Width;
                textBounds = RectangleF.Union(new System.Drawing.RectangleF(offset
                                                                            , textBounds.Y
                                                                            , textBounds.Width
                                                                            , textBounds.Height), textBounds);
            }

            labelBounds.Add(textBounds);
        }

        /// <summary>
        /// Number of grouped label rows from the provider, zero when there is none.
        /// </summary>
        private int LevelCount => LabelProvider?.LevelCount ?? 0;

        /// <summary>
        /// Finds the first tick at or after Min and its index, counted in steps from the aligned
        /// start so it matches the keys of Labels. When the step is not positive, the value is set
        /// one past the larger end, so ascending loops draw nothing.
        /// </summary>
        internal void GetFirstTick(AxisTickOptions tick, out double tickValue, out int tickNumber)
        {
            tickNumber = 0;
            if (ActualMin <= Min && tick.Step > 0)
            {
                double offset = GetTickStartOffset(ActualMin, tick.Step);
                tickNumber = (int)Math.Ceiling((Min - ActualMin - offset) / tick.Step);
                tickValue = ActualMin + offset + tickNumber * tick.Step;
                return;
            }

            tickValue = Max > Min ? Max + 1 : Min + 1;
        }

        /// <summary>
        /// Returns how far the first tick lies past min, within [0, step). A NaN TickOffset aligns
        /// ticks to multiples of step: min 5 and step 2 give IEEERemainder(-5, 2) = -1, plus 2 is
        /// 1, so the first tick is 6. ValueAxisScale instances always get 0, starting ticks at min.
        /// </summary>
        internal double GetTickStartOffset(double min, double step)
        {
            double offset = 0.0;
            if (step > 0)
            {
                offset = double.IsNaN(TickOffset) ? -min : TickOffset;
                offset = Math.IEEERemainder(offset, step);
                if (offset < 0)
                    offset += step;
            }

            if (this is ValueAxisScale)
                return 0;
            return offset;
        }

        /// <summary>
        /// Draws one tick set across the line. Ticks on both sides are twice the length long;
        /// inside ticks, or outside ticks when Opposite, start one length back from offset. A wall
        /// next to the axis lengthens the ticks and moves them back by its weight. Major ticks step
        /// like labels, minor ticks by rounded steps, and positions are rounded to whole world
        /// units.
        /// </summary>
        private void DrawTicks(ProjectedDeviceBase device, AxisTickOptions tick, float verticalOffset)
        {
            if (!tick.IsVisible)
                return;

            PolygonShape2 tickLine = new PolygonShape2(tick.Line, PointF.Empty, PointF.Empty);
            float tickSize = tick.TickLength;
            if (tick.TickStyle == (TickStyle.Inside | TickStyle.Outside))
                tickSize += tick.TickLength;
            if (!Opposite && (tick.TickStyle & TickStyle.Inside) != 0 || Opposite && (tick.TickStyle & TickStyle.Outside) != 0)
                verticalOffset -= tick.TickLength;
            if (AdjacentWallWeight > 0)
            {
                tickSize += AdjacentWallWeight;
                verticalOffset -= AdjacentWallWeight;
            }

            GetFirstTick(tick, out double tickValue, out int tickNumber);
            bool isMajor = tick == majorTickStore;
            // A descending axis (Min > Max) steps its ticks down toward Max, as the labels do.
            bool descending = Min > Max && tick.Step > 0;
            double step = descending ? -tick.Step : tick.Step;
            for (; descending ? tickValue >= Max : tickValue <= Max; tickValue = isMajor ? GetNextTickValue(tickValue, tickNumber, step) : GetNextRoundedTick(tickValue, step), ++tickNumber)
            {
                float posX = (float)Math.Round(ToWorldFromValue(tickValue), 0);
                tickLine.Points[0] = new PointF(posX, verticalOffset);
                tickLine.Points[1] = new PointF(posX, verticalOffset + tickSize);
                device.Draw(tickLine);
            }
        }

        /// <summary>
        /// Hook for label positions in DrawLabels; the base uses the clipped mapping.
        /// </summary>
        protected virtual float ConvertToWorld(double value)
        {
            return ToWorldFromValue(value);
        }

        /// <summary>
        /// Hook for a computed title; the base returns Title.
        /// </summary>
        protected virtual string GetTitleText()
        {
            return title;
        }

        /// <summary>
        /// X inverts the unreversed value mapping: with Min 0, worldX1 1000 and scale 50, X 3000
        /// becomes 40.
        /// </summary>
        public System.Drawing.PointF TransformDeviceToUser(System.Drawing.PointF devicePoints)
        {
            var result = new System.Drawing.PointF();
            result.X = (float)((devicePoints.X - worldX1) / worldScale + Min);
            result.Y = (float)((devicePoints.Y - worldX1) / worldScale + Min);
            return result;
        }

        /// <summary>
        /// Draws bracketed group labels for multi-level category axes. Points are fed in order. For
        /// each level from 0 up, the provider's label is compared with the open group; the loop
        /// stops at the first level that still matches, and otherwise closes the open group,
        /// drawing it over its points, and opens a new one. Example: level-1 labels A, A, B for
        /// points 0 to 2 draw A over 0 to 1 at point 2, then B over 2 to 2 when the last group
        /// closes.
        /// </summary>
        private sealed class TickLabelGrouper
        {
            private readonly ChartAxis2 axis;
            private readonly AxisLabelProvider labelProvider;
            private readonly string[] currentLabels;
            private readonly int[] groupStarts;
            private readonly float labelHeight;
            private readonly float bottomOffset;
            private readonly ProjectedDeviceBase device;

            private PolygonShape2 groupLine;
            private TextShape groupLabel;

            /// <summary>
            /// With no label levels only the axis is kept and every call returns at once.
            /// int.MinValue and empty text mark a level with no open group.
            /// </summary>
            public TickLabelGrouper(ChartAxis2 axis, ProjectedDeviceBase device, float labelFontHeight, float bottomOffset)
            {
                this.axis = axis;
                if (this.axis.LevelCount == 0) return;
                labelProvider = axis.LabelProvider;
                this.device = device;
                labelHeight = labelFontHeight;
                this.bottomOffset = bottomOffset;
                currentLabels = new string[this.axis.LevelCount];
                groupStarts = new int[this.axis.LevelCount];
                for (int i = 0; i < this.axis.LevelCount; ++i)
                {
                    currentLabels[i] = String.Empty;
                    groupStarts[i] = int.MinValue;
                }
            }

            public void ProcessNextPoint(int pointIndex)
            {
                if (axis.LevelCount == 0) return;
                for (int level = 0; level < axis.LevelCount; ++level)
                {
                    string label = string.Empty;
                    // Points past (int)Max get an empty label, which closes the open group without
                    // starting a drawable one.
                    if (pointIndex <= (int)axis.Max)
                        label = labelProvider.GetLabel(pointIndex, level + 1);
                    if (currentLabels[level] == label) break;
                    // Level 0 sits LevelCount lines back from bottomOffset, and the last level one
                    // line back.
                    if (currentLabels[level] != String.Empty)
                        DrawGroup(groupStarts[level], pointIndex - 1
                            , bottomOffset - labelHeight * (axis.LevelCount - level)
                            , currentLabels[level]);
                    currentLabels[level] = label;
                    groupStarts[level] = pointIndex;
                }
            }

            /// <summary>
            /// Feeding a point past Max gives every level an empty label, closing the groups still
            /// open.
            /// </summary>
            public void CloseLastGroup()
            {
                if (axis.LevelCount == 0) return;
                ProcessNextPoint((int)axis.Max + 1);
            }

            /// <summary>
            /// Draws an open bracket from the left bound of the first point to the right bound of
            /// the last, inset by the line weight, with end strokes a quarter line high. The text
            /// is centred on the bracket, rotated ±90 on side axes, with bounds sized to the
            /// bracket length.
            /// </summary>
            private void DrawGroup(double startValue, double endValue, float offset, string groupText)
            {
                float bracketHeight = labelHeight / 4;
                float lineWeight = ChartConstants.CLINE_WEIGHT.ToTwips();
                axis.GetPointBounds((int)startValue, out float left, out _);
                axis.GetPointBounds((int)endValue, out _, out float right);
                left += lineWeight;
                right -= lineWeight;
                float yOffset = offset + ChartConstants.CLINE_WEIGHT.ToTwips();
                var bracket = GroupLine;
                bracket.Points = new PointF[]
                                 {
                                     new PointF(left, yOffset - bracketHeight), new PointF(left, yOffset),
                                     new PointF(right, yOffset), new PointF(right, yOffset - bracketHeight)
                                 };
                device.Draw(bracket);

                var text = GroupLabel;
                var style = text.Style;
                style.Anchor = TextAnchor.Center;
                style.Alignment = StringAlignmentEx.Center;
                style.Angle = axis.LabelsPosition == ElementsPosition.Left ? -90 : axis.LabelsPosition == ElementsPosition.Right ? 90 : 0;
                style.ExternalBounds = axis.IsVertical ? new SizeF(labelHeight, Math.Abs(right - left)) : new SizeF(Math.Abs(right - left), labelHeight);
                text.TextValue = groupText;
                text.AnchorPoint = new PointF((right + left) / 2, offset + labelHeight / 2);
                text.Style = style;
                device.Draw(text);
            }

            /// <summary>
            /// Cloned from the axis label font on first use, so group text leaves the axis label
            /// style untouched; DrawGroup resets its angle on every call.
            /// </summary>
            private TextShape GroupLabel
            {
                get
                {
                    if (groupLabel == null)
                    {
                        TextStyle2 style = (TextStyle2)axis.LabelFont.Clone();
                        style.Anchor = TextAnchor.Center;
                        style.Angle = axis.IsVertical ? -90 : 0;
                        style.Alignment = StringAlignmentEx.Center;
                        groupLabel = new TextShape(style, System.Drawing.PointF.Empty, String.Empty);
                    }
                    return groupLabel;
                }
            }

            /// <summary>
            /// Open polyline in the axis line colour; DrawGroup replaces its points for each group.
            /// </summary>
            private PolygonShape2 GroupLine
            {
                get
                {
                    if (groupLine == null)
                    {
                        groupLine = new PolygonShape2(new System.Drawing.PointF[0]);
                        groupLine.LineStyle = new StrokeStyle(axis.Line.Color, ChartConstants.CLINE_WEIGHT.ToTwips());
                        groupLine.IsClosed = false;
                    }
                    return groupLine;
                }
            }
        }

        /// <summary>
        /// Result of LayoutLabels: Auto orientation moves through the first four in order, Angled
        /// orientation starts at Angled, and the other orientations use SetByUser.
        /// </summary>
        private enum AxisLabelLayout
        {
            Default,
            Staggered,
            Angled,
            Rotated,
            SetByUser
        }
    }
}
