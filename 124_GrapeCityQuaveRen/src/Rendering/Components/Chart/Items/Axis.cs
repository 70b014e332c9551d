/*
 * Lays out and draws one chart axis: its line and arrow, major and minor tick marks, tick labels,
 * grouped multi-level labels and title, and it maps data values to world coordinates along the
 * axis. Prepare works out on which side the labels fall and measures the axis thickness through
 * prepareLayout; LayoutLabels and SetMaxExtent then grow or shrink that thickness to fit the
 * space; Layout fixes the world range and scale factor, which ToWorldFromValue and Draw rely on. A
 * secondary axis is built with another Axis as parent and takes its range, placement, extent
 * vector and inside flag from it. Subclasses supply the label text and may change tick stepping
 * and value mapping.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
    internal abstract class Axis : ChartObject, IDrawCoordReverser
    {
        /// <summary>
        /// Upper bound that the NTicks setter clamps to.
        /// </summary>
        private const int MAX_NTICKS = 100;
        public const string DEF_LABEL_FORMAT = "{0}";
        /// <summary>
        /// Axis minimum; when marked derived on a secondary axis, ActualMin reads the parent axis's
        /// Min instead of this value.
        /// </summary>
        private DerivableDouble _min = new DerivableDouble(false, 0d);
        private DerivableDouble _max = new DerivableDouble(false, 0d);
        private string _title = string.Empty;
        private TextStyle _titleFont = new TextStyle();
        private Line _line = new Line();
        private ArrowType _arrowType = ArrowType.Triangle;
        protected Tick _majorTick = new Tick();
        protected Tick _minorTick = new Tick();
        /// <summary>
        /// NaN means no explicit offset: getOffset then aligns ticks to multiples of the step.
        /// </summary>
        private double _tickOffset = double.NaN;
        private int _labelsGap = 1;
        private string _labelFormat = DEF_LABEL_FORMAT;
        /// <summary>
        /// Requested tick count, kept in the range 0..MAX_NTICKS by the NTicks setter.
        /// </summary>
        private int _numberOfTicks = 8;
        /// <summary>
        /// Fraction of the plot area by which drawAxisLine shifts the line when IsAxisPositioned is
        /// true.
        /// </summary>
        private double _position = double.NaN;
        /// <summary>
        /// Default plane direction in which labels and title extend away from the axis; secondary
        /// axes read their parent's value instead.
        /// </summary>
        private Vector3d _axisExtentVector = -Vector3d.OrtY;
        private Vector3d _axisOriginOrt = -Vector3d.OrtY;
        protected readonly PlotArea _plotArea;
        protected AxisDirection _axisDirection;
        private AutoScaleType _autoScale;
        private bool _interlaced;
        private bool _isStaggerLabels;
        private AxisLabelLayout _labelLayout;
        protected TextStyle _labelFont;
        /// <summary>
        /// Untouched copy of the label font given to LabelFont, used by Prepare to undo the angle
        /// changes that LayoutLabels writes into _labelFont.
        /// </summary>
        private TextStyle _origLabelFont;
        private bool _isAxisInside;
        private readonly Axis _parentAxis;
        private bool _verticalTitle;
        private double _placementLocation;
        private double _placementLength;
        /// <summary>
        /// Secondary axes created with this axis as parent; created lazily by their constructor.
        /// </summary>
        internal AxesCollection _secondaryAxes;
        private bool _isAxisPositioned;
        protected double _holeValue;
        private bool _isReversed;
        private AxisTextOrientation _fontAngle;
        private AxisLabelOrientation _labelsFontAngle;
        /// <summary>
        /// Unrotated width of each distinct label text, filled by LayoutLabels and read by
        /// drawLabels to push 90-degree labels down on horizontal axes.
        /// </summary>
        private Dictionary<string, float> _labelsOffsets;
        private bool _hasMargins;
        private ILabelProvider _labelProvider;

        private RectangleF _titleBounds;
        private float _adjacentWallWeight;
        /// <summary>
        /// Total extent of the axis across its length: line weight, tick extent, labels, gap and
        /// title, as summed in prepareLayout and adjusted later.
        /// </summary>
        private float _thickness;
        /// <summary>
        /// Part of the thickness taken by the labels, including one font row per label level.
        /// </summary>
        private float _labelsExtent;
        private float _titleExtent;
        private float _titleFontHeight;
        /// <summary>
        /// Distance of the axis from its plane origin; the Y property combines it with Opposite and
        /// _worldY2.
        /// </summary>
        public float Offset;
        /// <summary>
        /// Set for axes on the far side; it flips label side, tick direction and the sign of the
        /// tick extent.
        /// </summary>
        public bool Opposite;
        protected float _worldX1;
        protected float _worldX2;
        private float _worldY2;
        /// <summary>
        /// World units per data unit, set by recalcScaleFactor from the current world range and
        /// Min/Max.
        /// </summary>
        protected double _scaleFactor;

        /// <summary>
        /// Two corners of the padded device box around the axis line, written by
        /// MesureAxisLineBounds and reported by Draw.
        /// </summary>
        private readonly PointF[] _lineCoordinates = new PointF[2];
        /// <summary>
        /// Device bounds of each label drawn in the last drawLabels pass, reported by Draw.
        /// </summary>
        private readonly List<RectangleF> _labelBounds = new List<RectangleF>();
        private float _labelFontHeight;
        private ElementsPosition _labelPosition = ElementsPosition.Bottom;
        private Text _cachedTitleShape;

        /// <summary>
        /// A parent that is an Axis makes this a secondary axis: its own axisDirection argument is
        /// ignored, it takes the parent's direction and plot area and adds itself to the parent's
        /// secondary axes. Any other parent is used as the plot area through an `as` cast.
        /// </summary>
        public Axis(ChartObject parent, AxisDirection axisDirection)
        {
            Axis parentAxis = parent as Axis;
            if (parentAxis != null)
            {
                _axisDirection = parentAxis._axisDirection;
                _parentAxis = parentAxis;
                if (parentAxis._secondaryAxes == null)
                    parentAxis._secondaryAxes = new AxesCollection();
                parentAxis._secondaryAxes.Add(this);
                _plotArea = parentAxis._plotArea;
            }
            else
            {
                _plotArea = parent as PlotArea;
                _axisDirection = axisDirection;
            }
        }

        protected internal CoreChart CoreChart
        {
            get { return _plotArea.CoreChart; }
        }

        public ILabelProvider LabelProvider
        {
            get { return _labelProvider; }
            set { _labelProvider = value; }
        }


        public bool Reversed
        {
            get { return _isReversed; }
            set { _isReversed = value; }
        }

        public float AdjacentWallWeight
        {
            get { return _adjacentWallWeight; }
            set { _adjacentWallWeight = value; }
        }

        /// <summary>
        /// Positioning is only honoured when there are no label levels from the label provider.
        /// </summary>
        public bool IsAxisPositioned
        {
            get { return _isAxisPositioned && LevelCount == 0; }
            set { _isAxisPositioned = value; }
        }

        public AutoScaleType AutoScale
        {
            get { return _autoScale; }
            set { _autoScale = value; }
        }

        /// <summary>
        /// A derived minimum on a secondary axis follows the parent's Min; setting a value stores
        /// it and turns derivation off.
        /// </summary>
        public virtual double ActualMin
        {
            get
            {
                if (_min.IsDerived && _parentAxis != null)
                    return _parentAxis.Min;
                return _min.Value;
            }
            set
            {
                _min.Value = value;
                _min.IsDerived = false;
            }
        }

        /// <summary>
        /// Same rule as ActualMin: a derived maximum follows the parent's Max, and assigning a
        /// value ends derivation.
        /// </summary>
        public virtual double ActualMax
        {
            get
            {
                if (_max.IsDerived && _parentAxis != null)
                    return _parentAxis.Max;
                return _max.Value;
            }
            set
            {
                _max.Value = value;
                _max.IsDerived = false;
            }
        }

        public double Min
        {
            get { return ActualMin; }
        }

        public double Max
        {
            get { return ActualMax; }
        }

        /// <summary>
        /// Derivation needs a parent axis, so turning it on for a primary axis throws
        /// ArgumentException.
        /// </summary>
        public bool IsMinDerived
        {
            get { return _min.IsDerived; }
            set
            {
                if (value && _parentAxis == null)
                    throw new ArgumentException("PlacementAxis is not specified");
                _min.IsDerived = value;
            }
        }

        public bool IsMaxDerived
        {
            get { return _max.IsDerived; }
            set
            {
                if (value && _parentAxis == null)
                    throw new ArgumentException("PlacementAxis is not specified");
                _max.IsDerived = value;
            }
        }

        /// <summary>
        /// Returns 0 when the stored value is NaN, otherwise clamps it into the axis range in
        /// either order; for example with Min 10, Max 0 and a stored 15, Math.Max(15, 0) is 15 and
        /// Math.Min(15, 10) gives 10.
        /// </summary>
        public virtual double HoleValue
        {
            get
            {
                if (double.IsNaN(_holeValue))
                    return 0d;
                if (Min < Max)
                    return Math.Min(Math.Max(_holeValue, Min), Max);
                return Math.Min(Math.Max(_holeValue, Max), Min);
            }
            set { _holeValue = value; }
        }

        public bool IsPrimary
        {
            get { return _parentAxis == null; }
        }

        /// <summary>
        /// Vertical here means the labels sit left or right of the axis on screen, as chosen in
        /// Prepare.
        /// </summary>
        public bool IsVertical
        {
            get { return LabelsPosition == ElementsPosition.Left || LabelsPosition == ElementsPosition.Right; }
        }

        public AxisTextOrientation FontAngle
        {
            get { return _fontAngle; }
            set { _fontAngle = value; }
        }

        public AxisLabelOrientation LabelsFontAngle
        {
            get { return _labelsFontAngle; }
            set { _labelsFontAngle = value; }
        }

        public double Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public TextStyle TitleFont
        {
            get { return _titleFont; }
            set { _titleFont = value; }
        }

        public Tick MajorTick
        {
            get { return _majorTick; }
            set { _majorTick = value; }
        }

        public Tick MinorTick
        {
            get { return _minorTick; }
            set { _minorTick = value; }
        }

        public double TickOffset
        {
            get { return _tickOffset; }
            set { _tickOffset = value; }
        }

        public bool Interlaced
        {
            get { return _interlaced; }
            set { _interlaced = value; }
        }

        public Line Line
        {
            get { return _line; }
            set { _line = value; }
        }

        public ArrowType ArrowType
        {
            get { return _arrowType; }
            set { _arrowType = value; }
        }

        /// <summary>
        /// The setter stores a clone alongside the font so Prepare can restore it before each
        /// layout pass; null clears both.
        /// </summary>
        public TextStyle LabelFont
        {
            get { return _labelFont; }
            set
            {
                _origLabelFont = value == null ? null : (TextStyle)value.Clone();
                _labelFont = value;
            }
        }

        public string LabelFormat
        {
            get { return _labelFormat; }
            set { _labelFormat = value; }
        }

        public bool IsAxisInside
        {
            // A secondary axis always follows its placement axis for this flag and ignores its own
            // stored value.
            get { return IsPrimary ? _isAxisInside : PlacementAxis.IsAxisInside; }
            set { _isAxisInside = value; }
        }

        public int LabelsGap
        {
            get { return _labelsGap; }
            set { _labelsGap = value; }
        }

        public bool IsStaggerLabels
        {
            get { return _isStaggerLabels; }
            set { _isStaggerLabels = value; }
        }

        public Axis PlacementAxis
        {
            get { return _parentAxis; }
        }

        public double PlacementLocation
        {
            get { return _placementLocation; }
            set { _placementLocation = value; }
        }

        /// <summary>
        /// A secondary axis with a NaN location starts at its parent's Min; otherwise the stored
        /// location is used as given.
        /// </summary>
        public double ActualPlacementStart
        {
            get { return !double.IsNaN(PlacementLocation) || _parentAxis == null ? PlacementLocation : _parentAxis.Min; }
        }

        /// <summary>
        /// End is start plus length, except that a secondary axis with a NaN length ends at its
        /// parent's Max. For example location 2 and length 3 give an end of 5.
        /// </summary>
        public double ActualPlacementEnd
        {
            get
            {
                return !double.IsNaN(PlacementLength) || _parentAxis == null ? ActualPlacementStart + PlacementLength : _parentAxis.Max;
            }
        }

        public double PlacementLength
        {
            get { return _placementLength; }
            set { _placementLength = value; }
        }

        public bool HasMargins
        {
            get { return _hasMargins; }
            set { _hasMargins = value; }
        }

        public bool VerticalTitle
        {
            get { return _verticalTitle; }
            set { _verticalTitle = value; }
        }

        public float WorldWidth
        {
            get { return _worldX2 - _worldX1; }
        }

        public float WorldX1
        {
            get { return _worldX1; }
        }

        public float WorldX2
        {
            get { return _worldX2; }
        }

        public int NTicks
        {
            get { return _numberOfTicks; }
            // Clamps into 0..MAX_NTICKS, so 150 becomes 100 and -5 becomes 0.
            set { _numberOfTicks = Math.Min(MAX_NTICKS, Math.Max(0, value)); }
        }

        /// <summary>
        /// Default reports no points; subclasses with per-point cells override this and
        /// GetPointBounds, which the group drawing helper uses for bracket edges.
        /// </summary>
        public virtual void GetPointsRange(out int startPointIndex, out int pointCount)
        {
            startPointIndex = pointCount = 0;
        }

        public virtual void GetPointBounds(int pointIndex, out float startX, out float endX)
        {
            startX = endX = 0;
        }

        public virtual float CellWidth
        {
            get { return 0; }
        }

        /// <summary>
        /// Unit world vector for the axis direction; any other direction yields the zero vector.
        /// </summary>
        public Vector3d AxisWorldVector
        {
            get
            {
                switch (_axisDirection)
                {
                    case AxisDirection.X: return Vector3d.OrtX;
                    case AxisDirection.Y: return Vector3d.OrtY;
                    case AxisDirection.Z: return Vector3d.OrtZ;
                    default: return Vector3d.Zero;
                }
            }
        }

        public AxisDirection AxisDirection
        {
            get { return _axisDirection; }
        }

        public Vector3d AxisExtentVector
        {
            // Secondary axes always use their parent's extent vector, so labels on both extend the
            // same way.
            get { return _parentAxis == null ? _axisExtentVector : _parentAxis.AxisExtentVector; }
            set { _axisExtentVector = value; }
        }

        public Vector3d AxisOriginOrt
        {
            get { return _axisOriginOrt; }
            set { _axisOriginOrt = value; }
        }

        public float Width
        {
            get { return _thickness; }
        }

        /// <summary>
        /// Restores the label font, maps a secondary axis's placement range into the parent's world
        /// coordinates, clears the cached labels and then works out the label side before
        /// measuring.
        /// </summary>
        public override void Prepare(MeasuringDevice device)
        {
            if (_origLabelFont != null)
                _labelFont = (TextStyle)_origLabelFont.Clone();

            if (_parentAxis != null)
            {
                _worldX1 = _parentAxis.ToWorldFromValue(ActualPlacementStart);
                _worldX2 = _parentAxis.ToWorldFromValue(ActualPlacementEnd);
            }
            _pointLabelsCached = null;
            // Projects the unit X and Y of the axis plane to screen so the on-screen direction of
            // the axis and of its extent can be compared.
            device.SetPlane(Vector3d.Zero, AxisWorldVector, AxisExtentVector);
            PointF[] points = new[] { new PointF(0, 0), new PointF(1, 0), new PointF(0, 1) };
            points = device.TransformPoints(points);
            Vector2d axisDir = (Vector2d)points[1] - (Vector2d)points[0];
            // Direction derived from the screen axis direction by the Vector2d ! operator; the
            // extent image is projected onto it to find which side the labels fall on.
            Vector2d extentDir = !axisDir;
            Vector2d testOt = (Vector2d)points[2] - (Vector2d)points[0];
            Vector2d axisProjOnExtent = (testOt * extentDir) * extentDir;
            // An axis that runs more vertically than horizontally on screen gets labels left or
            // right, with Opposite flipping the choice through XOR; otherwise labels go above or
            // below depending on the sign of the projection.
            if (Math.Abs(axisDir.Y) > Math.Abs(axisDir.X))
                _labelPosition = axisProjOnExtent.X < 0 ^ Opposite ? ElementsPosition.Left : ElementsPosition.Right;
            else
                _labelPosition = axisProjOnExtent.Y > 0 ? ElementsPosition.Top : ElementsPosition.Bottom;

            // Hidden axes, or plot areas that hide walls and axes, keep the thickness from the
            // last layout.
            if (Visible && !_plotArea.HideWallsAndAxes)
                prepareLayout(device);
        }

        /// <summary>
        /// Shrinks the thickness to fit maxExtent: first the title is capped at a quarter of
        /// maxExtent, then labels give up what is still over. Example: thickness 1000, title 400,
        /// labels 500, maxExtent 600 gives title 150, thickness 750, then labels 350, thickness
        /// 600.
        /// </summary>
        public void SetMaxExtent(float maxExtent)
        {
            // Nothing to do when the axis already fits.
            if (maxExtent > _thickness)
                return;
            float delta = _titleExtent - maxExtent * 0.25F;
            if (delta > 0)
            {
                _titleExtent -= delta;
                _thickness -= delta;
            }
            delta = _thickness - maxExtent;
            if (delta > 0)
            {
                // Labels can shrink at most to zero; any excess left after that stays in the
                // thickness.
                delta = Math.Min(delta, _labelsExtent);
                _labelsExtent -= delta;
                _thickness -= delta;
            }
        }

        /// <summary>
        /// Chooses how tick labels are laid out along an axis of the given length and resizes the
        /// label part of the thickness so labels and the rest fit within maxExtent. Auto layout
        /// escalates from Default to Staggered, Angled and Rotated as labels get wider than their
        /// columns; explicit orientations are measured as set.
        /// </summary>
        public void LayoutLabels(MeasuringDevice device, float axisLength, float maxExtent)
        {
            // No layout without a tick step, label gap, font or any label text.
            if (_majorTick.Step <= 0 || _labelsGap <= 0 || _labelFont == null || PointLabels.Count == 0)
                return;
            _labelFont.Angle = 0;
            Text shape = new Text(_labelFont, PointF.Empty, " ");
            shape.Style.Anchor = LabelsAnchor;
            // Height of a single-space string serves as the row height for one line of label text.
            _labelFontHeight = device.MeasureText(shape).Bounds.Height;
            // Label space left after removing one row per group level.
            float labelsHeight = _labelsExtent - _labelFontHeight * LevelCount;
            // maxExtent becomes the room available for labels alone, after removing line, ticks,
            // gap and title.
            maxExtent -= _thickness - labelsHeight;
            // With less than three rows of room, labels simply take all the room left (the offset
            // may be negative and shrink them) and no layout choice is made.
            if (maxExtent < _labelFontHeight * 3)
            {
                float offset = maxExtent - labelsHeight;
                _labelsExtent += offset;
                _thickness += offset;
                return;
            }
            float widthAccumulator = axisLength;
            float leftSpace = _plotArea.OutputRectangle.Left;
            // With margins, the axis loses 0.99 of a data unit on each side; for length 1000 and a
            // range of 10 the margin is 99, so leftSpace grows by 99 and 802 remains for the
            // labels.
            if (HasMargins)
            {
                float margin = 0.99f / (float)(Max - Min) * widthAccumulator;
                leftSpace += margin;
                widthAccumulator -= margin * 2;
            }
            // Each label gets an equal column; the count is the number of labels, not of ticks.
            float columnWidth = widthAccumulator / PointLabels.Count;
            float heightAccumulator = 0;
            // Auto starts from Default, Angled is fixed from the start, and every other
            // orientation is marked as set by the user.
            _labelLayout = _labelsFontAngle == AxisLabelOrientation.Auto ? AxisLabelLayout.Default :
                _labelsFontAngle == AxisLabelOrientation.Angled ? AxisLabelLayout.Angled : AxisLabelLayout.SetByUser;
            // Thresholds scale with font size; for size 10 they are 250 and 160 world units.
            var staggeredToRotatedThreshold = shape.Style.Font.Size * 1.25F * 20;
            var staggeredToAngledThreshold = shape.Style.Font.Size * 0.8F * 20;
            float? width45Degree = default(float?);
            _labelsOffsets = new Dictionary<string, float>();
            // Hashtable values come in no set order, so the layout choice rests on the
            // widest-fitting test over all labels rather than on their position.
            foreach (string textValue in PointLabels.Values)
            {
                shape.TextValue = textValue;
                var measure = device.MeasureText(shape);

                // Duplicate texts keep the width measured first.
                if (!_labelsOffsets.ContainsKey(shape.TextValue))
                    _labelsOffsets.Add(shape.TextValue, measure.Bounds.Width);

                // Default becomes Staggered once a label plus the threshold fills its column, and
                // Staggered becomes Angled once it fills two columns.
                if (_labelLayout == AxisLabelLayout.Default && measure.Bounds.Width + staggeredToRotatedThreshold >= columnWidth)
                    _labelLayout = AxisLabelLayout.Staggered;
                if (_labelLayout == AxisLabelLayout.Staggered && measure.Bounds.Width + staggeredToAngledThreshold >= (columnWidth * 2))
                    _labelLayout = AxisLabelLayout.Angled;
                // Angled gives way to Rotated when a square of the smaller threshold side, turned
                // by 45 degrees, is already as wide as a column; the loop then stops, so later
                // labels are neither measured nor recorded.
                if (_labelLayout == AxisLabelLayout.Angled)
                {
                    if (!width45Degree.HasValue)
                        width45Degree = TextLayoutExtensions.CalcRectRotation(staggeredToAngledThreshold, staggeredToAngledThreshold, -45).Width;
                    if (width45Degree.Value >= columnWidth)
                    {
                        _labelLayout = AxisLabelLayout.Rotated;
                        break;
                    }
                }

                heightAccumulator = Math.Max(heightAccumulator, measure.Bounds.Height);
            }

            // Explicit orientations other than Angled are handled here and return without the
            // automatic steps below.
            if (_labelsFontAngle != AxisLabelOrientation.Auto && _labelsFontAngle != AxisLabelOrientation.Angled)
            {
                if (LabelsPosition == ElementsPosition.Bottom)
                    shape.Style.Alignment = StringAlignmentEx.Far;

                switch (_labelsFontAngle)
                {
                    case AxisLabelOrientation.Horizontal: _labelFont.Angle = shape.Style.Angle = 0; break;
                    case AxisLabelOrientation.Rotated270: _labelFont.Angle = shape.Style.Angle = -90; break;
                    case AxisLabelOrientation.Rotated90: _labelFont.Angle = shape.Style.Angle = 90; break;
                    case AxisLabelOrientation.Stacked: _labelFont.Angle = shape.Style.Angle = 0; break;
                }

                // Rotated labels are measured again at their angle because their height is now
                // their text length.
                if (_labelsFontAngle == AxisLabelOrientation.Rotated270 || _labelsFontAngle == AxisLabelOrientation.Rotated90)
                {
                    heightAccumulator = 0;
                    foreach (string textValue in PointLabels.Values)
                    {
                        shape.TextValue = textValue;
                        var measure = device.MeasureText(shape);
                        heightAccumulator = Math.Max(heightAccumulator, measure.Bounds.Height);
                    }
                }
                else if (_labelsFontAngle == AxisLabelOrientation.Stacked)
                {
                    // Stacked labels put one character per line, so height is the longest label's
                    // character count times the row height.
                    heightAccumulator = 0;
                    int maxLength = 0;
                    foreach (string textValue in PointLabels.Values)
                        maxLength = Math.Max(maxLength, textValue.Length);
                    heightAccumulator = Math.Max(heightAccumulator, maxLength * _labelFontHeight);
                }
                
                // Labels only grow here, never beyond maxExtent; their recorded widths are then
                // capped at the new label extent.
                float offset = Math.Min(heightAccumulator, maxExtent) - labelsHeight;
                if (offset > 0)
                {
                    _labelsExtent += offset;
                    _labelsOffsets = MajorantDictionary(_labelsOffsets, _labelsExtent);
                    _thickness += offset;
                }
                return;
            }

            // Unrotated labels that fit in three rows set the label extent to their tallest
            // height, which may shrink it; staggered labels need one extra row for the second
            // line.
            if (heightAccumulator <= _labelFontHeight * 3 && _labelLayout != AxisLabelLayout.Rotated && _labelLayout != AxisLabelLayout.Angled)
            {
                heightAccumulator -= labelsHeight;
                _labelsExtent += heightAccumulator;
                if (_labelLayout == AxisLabelLayout.Staggered)
                {
                    _labelsExtent += _labelFontHeight;
                    _thickness += _labelFontHeight;
                }
                _thickness += heightAccumulator;
                return;
            }
            if (LabelsPosition == ElementsPosition.Bottom)
                shape.Style.Alignment = StringAlignmentEx.Far;

            float offset1;
            // Angled labels are measured at -45 degrees; the first enumerated label's width is
            // compared with the space left of the plot area.
            if (_labelLayout == AxisLabelLayout.Angled)
            {
                shape.Style.Angle = _labelFont.Angle = -45;
                heightAccumulator = 0;
                float? headrowWidth = null;
                foreach (string textValue in PointLabels.Values)
                {
                    shape.TextValue = textValue;
                    var measure = device.MeasureText(shape);
                    heightAccumulator = Math.Max(heightAccumulator, measure.Bounds.Height);
                    if (!headrowWidth.HasValue)
                        headrowWidth = measure.Bounds.Width;
                }

                // Switches to Rotated when the first angled label would run past the left edge,
                // or, in Auto, when angled labels are taller than three rows and a column holds
                // more than one row height: column 500 and row 200 give Floor(2.5 - 0.2) = 2,
                // which is above 1.
                if ((headrowWidth.HasValue && headrowWidth.Value > leftSpace)
                    || (_labelsFontAngle == AxisLabelOrientation.Auto && (heightAccumulator > _labelFontHeight * 3
                                                                            && Math.Floor(columnWidth / _labelFontHeight - 0.2F) > 1)))
                {
                    _labelLayout = AxisLabelLayout.Rotated;
                }
                else
                {
                    // Otherwise the angled height becomes the row height used later for label
                    // boxes.
                    _labelFontHeight = heightAccumulator;
                }
            }

            if (_labelLayout == AxisLabelLayout.Rotated)
            {
                shape.Style.Angle = _labelFont.Angle = -90;
                Rectangle prev = device.OutputRegion;
                // Width and height of the output region are swapped while measuring text turned by
                // -90 degrees, and restored afterwards.
                device.OutputRegion = new Rectangle(0, 0, prev.Height, prev.Width);
                heightAccumulator = 0;
                foreach (string textValue in PointLabels.Values)
                {
                    shape.TextValue = textValue;
                    var measure = device.MeasureText(shape);
                    heightAccumulator = Math.Max(heightAccumulator, measure.Bounds.Height);
                }
                device.OutputRegion = prev;
            }

            // Final resize only grows the label extent, capped by the room available.
            offset1 = Math.Min(heightAccumulator, maxExtent) - labelsHeight;
            if (offset1 > 0)
            {
                _labelsExtent += offset1;
                _thickness += offset1;
            }
        }
        /// <summary>
        /// Returns a copy of the map with every value capped at max; the input map is left as it
        /// was.
        /// </summary>
        private static Dictionary<string, float> MajorantDictionary(Dictionary<string, float> dict, float max)
        {
            return dict.ToDictionary(k => k.Key, k => Math.Min(max, k.Value));
        }

        /// <summary>
        /// Sets the world span and far edge; a vertical axis with a horizontal title loses the
        /// title's font height at the end so the title fits after the axis. The scale factor is
        /// recomputed, so this must come before mapping values or drawing.
        /// </summary>
        public void Layout(float x1, float x2, float y2)
        {
            _worldY2 = y2;
            _worldX1 = x1;
            if (IsVertical && !VerticalTitle)
                _worldX2 = x2 - _titleFontHeight;
            else
                _worldX2 = x2;
            recalcScaleFactor();
        }

        /// <summary>
        /// Same as the three-argument form but keeps the current far edge.
        /// </summary>
        public void Layout(float x1, float x2)
        {
            _worldX1 = x1;
            if (IsVertical && !VerticalTitle)
                _worldX2 = x2 - _titleFontHeight;
            else
                _worldX2 = x2;
            recalcScaleFactor();
        }

        public ElementsPosition LabelsPosition
        {
            get { return _labelPosition; }
        }

        /// <summary>
        /// Rotated labels on horizontal axes align to the far side below the axis and the near side
        /// above it; otherwise left labels align far, right labels near and top or bottom labels
        /// centre.
        /// </summary>
        private StringAlignmentEx LabelsAlignment
        {
            get
            {
                if (_labelFont != null && _labelFont.Angle != 0 && !IsVertical)
                    return LabelsPosition == ElementsPosition.Bottom ? StringAlignmentEx.Far : StringAlignmentEx.Near;
                switch (LabelsPosition)
                {
                    case ElementsPosition.Left: return StringAlignmentEx.Far;
                    case ElementsPosition.Right: return StringAlignmentEx.Near;
                    default: return StringAlignmentEx.Center;
                }
            }
        }

        /// <summary>
        /// Anchor of each label relative to its tick: top-right for angled labels, middle-right or
        /// middle-left for other rotated horizontal labels, and otherwise the side facing the axis.
        /// </summary>
        private TextAnchor LabelsAnchor
        {
            get
            {
                if (_labelLayout == AxisLabelLayout.Angled)
                    return TextAnchor.TopRight;
                if (_labelFont != null && _labelFont.Angle != 0 && !IsVertical)
                    return _labelPosition == ElementsPosition.Bottom ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;
                switch (_labelPosition)
                {
                    case ElementsPosition.Left: return TextAnchor.MiddleRight;
                    case ElementsPosition.Right: return TextAnchor.MiddleLeft;
                    case ElementsPosition.Bottom: return TextAnchor.TopMiddle;
                    default: return TextAnchor.BottomMiddle;
                }
            }
        }

        public virtual float ToWorldFromValue(double val)
        {
            return ToWorldFromValue(val, true);
        }

        /// <summary>
        /// Clamps the value into the range (in either order) when asked, then maps linearly from
        /// X1, or back from X2 when Reversed. Example: Min 0, Max 10, X1 100, X2 1100 gives scale
        /// 100, so 2.5 maps to 350, or 850 when reversed.
        /// </summary>
        public virtual float ToWorldFromValue(double val, bool isClipped)
        {
            if (isClipped)
                if (Min > Max)
                    val = Math.Max(Max, Math.Min(Min, val));
                else
                    val = Math.Min(Math.Max(val, Min), Max);
            float delta = (float)((val - Min) * _scaleFactor);
            if (!Reversed)
                return _worldX1 + delta;
            return _worldX2 - delta;
        }

        /// <summary>
        /// Scale is world span divided by data span; an empty, infinite or NaN range, or an
        /// infinite or NaN result, gives 0, so every value maps to X1.
        /// </summary>
        protected virtual void recalcScaleFactor()
        {
            double delta = Max - Min;
            if (double.IsInfinity(delta) || double.IsNaN(delta))
                delta = 0;

            if (delta != 0)
                delta = (_worldX2 - _worldX1) / delta;

            if (double.IsInfinity(delta) || double.IsNaN(delta))
                delta = 0;

            _scaleFactor = delta;
        }

        /// <summary>
        /// Measures labels every time; an axis drawn inside the plot keeps thickness 0, so it takes
        /// no space outside.
        /// </summary>
        private void prepareLayout(MeasuringDevice device)
        {
            _thickness = 0;
            _labelsExtent = measureLabels(device);
            if (!IsAxisInside)
            {
                if (_line != null)
                    _thickness += _line.Weight;

                SizeF titleSize = measureTitle(device);
                _titleExtent = IsVertical ? titleSize.Width : titleSize.Height;
                // A vertical axis with a horizontal title puts the title beside the labels, so
                // only the larger of the two counts and no gap is added.
                if (IsVertical && !VerticalTitle)
                {
                    _titleFontHeight = titleSize.Height;
                    _thickness += calcTicksExtent();
                    _thickness += Math.Max(_labelsExtent, _titleExtent);
                    return;
                }
                // Otherwise line, ticks, labels, a 100-unit gap and the title are stacked;
                // drawAxis uses the same 100-unit gap between labels and title.
                _thickness += calcTicksExtent();
                _thickness += _labelsExtent;
                _thickness += 100;
                _thickness += _titleExtent;
            }
        }

        /// <summary>
        /// Only ticks marked Outside reach beyond the line; the extent is negated for opposite
        /// axes, which grow the other way.
        /// </summary>
        protected float calcTicksExtent()
        {
            float extent = 0;
            if (_majorTick != null && (_majorTick.TickStyle & TickStyle.Outside) != 0)
                extent = Math.Max(extent, _majorTick.TickLength);
            if (_minorTick != null && (_minorTick.TickStyle & TickStyle.Outside) != 0)
                extent = Math.Max(extent, _minorTick.TickLength);
            if (Opposite)
                return -extent;
            return extent;
        }

        /// <summary>
        /// Draws the axis and, when a measurements context is given, records the line, label and
        /// title areas in pixels under chart part identifiers chosen by axis direction.
        /// </summary>
        public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
        {
            float offset = Y;
            // Primary axes drawn outside the plot start past the adjacent wall.
            if (!IsAxisInside && IsPrimary)
                offset += AdjacentWallWeight;

            drawAxis(device, ref offset);

            if (measurementsContext == null)
                return;
            var twipsPerPixelX = measurementsContext.TwipsPerPixelX;
            var twipsPerPixelY = measurementsContext.TwipsPerPixelY;
            ChartParts axisLineParts;
            ChartParts axisLabelsParts;
            ChartParts axisTitleParts;
            // Bar and dot plot charts use the other letter in the part identifiers, so a Y axis
            // there is reported with the X-based variant.
            var isBar = this.CoreChart != null &&
                        (this.CoreChart.Type == ChartType.Bar || this.CoreChart.Type == ChartType.DotPlot);

            if (this.AxisDirection == AxisDirection.Y)
            {
                axisLineParts = isBar ? ChartParts.AxisYx : ChartParts.AxisYy;
                axisLabelsParts = isBar ? ChartParts.AxisYLabelsx : ChartParts.AxisYLabelsy;
                axisTitleParts = isBar ? ChartParts.AxisYTitlex : ChartParts.AxisYTitley;
            }
            else if (this.AxisDirection == AxisDirection.X)
            {
                axisLineParts = isBar ? ChartParts.AxisXy : ChartParts.AxisXx;
                axisLabelsParts = isBar ? ChartParts.AxisXLabelsy : ChartParts.AxisXLabelsx;
                axisTitleParts = isBar ? ChartParts.AxisXTitley : ChartParts.AxisXTitlex;
            }
            else
                return;

            // Line area is the two stored diagonal corners, each divided by twips per pixel.
            var axisLinePartSize = new List<float>(4);
            axisLinePartSize.Add(_lineCoordinates[0].X / twipsPerPixelX);
            axisLinePartSize.Add(_lineCoordinates[0].Y / twipsPerPixelY);
            axisLinePartSize.Add(_lineCoordinates[1].X / twipsPerPixelX);
            axisLinePartSize.Add(_lineCoordinates[1].Y / twipsPerPixelY);

            var countParts = measurementsContext.GetCountPartsChart(axisLineParts);
            measurementsContext.AddMeasure(new ChartPartArea(axisLineParts, axisLinePartSize, countParts));

            var axisLabelsPartsSize = new List<RectangleF>(_labelBounds.Count);
            foreach (var rectangleF in _labelBounds)
            {
                axisLabelsPartsSize.Add(ToPixels(rectangleF, twipsPerPixelX, twipsPerPixelY));
            }

            countParts = measurementsContext.GetCountPartsChart(axisLabelsParts);
            measurementsContext.AddMeasure(new ChartPartArea(axisLabelsParts, axisLabelsPartsSize, countParts));

            countParts = measurementsContext.GetCountPartsChart(axisTitleParts);
            measurementsContext.AddMeasure(new ChartPartArea(axisTitleParts, ToPixels(_titleBounds, twipsPerPixelX, twipsPerPixelY), countParts));
        }

        /// <summary>
        /// Converts a twip rectangle to pixels by dividing each coordinate and size by twips per
        /// pixel.
        /// </summary>
        private static RectangleF ToPixels(RectangleF rectangle, float twipsPerPixelX, float twipsPerPixelY)
        {
            return new RectangleF(rectangle.X / twipsPerPixelX, rectangle.Y / twipsPerPixelY, rectangle.Width / twipsPerPixelX, rectangle.Height / twipsPerPixelY);
        }

        /// <summary>
        /// Drawing order matters: the line advances offset by its weight, both tick sets are drawn
        /// at that offset, then offset moves past the ticks, plus 40 units (negative when Opposite)
        /// for vertical axes.
        /// </summary>
        protected void drawAxis(DrawingDevice device, ref float offset)
        {
            if (!Visible)
                return;
            drawAxisLine(device, ref offset);
            drawTickMarks(device, _minorTick, offset);
            drawTickMarks(device, _majorTick, offset);
            offset += calcTicksExtent();
            if (IsVertical)
                offset += 20 * (Opposite ? -2 : 2);
            // Labels and title are drawn in a plane rebuilt at the current offset with the chosen
            // extent vector; the state keeper restores the device plane afterwards.
            using (new DrawingDevice.StateKeeper(device))
            {
                Vector3d axisOrigin = device.LastPlaneOrigin + device.LastPlaneOy * offset;
                Vector3d axisExtentVector = CalculateExtentVector(device);
                // Opposite axes mirror the extent vector's X so labels extend to the other side.
                if (Opposite)
                    axisExtentVector = new Vector3d(-axisExtentVector.X, axisExtentVector.Y, axisExtentVector.Z);
                device.SetPlane(axisOrigin, device.LastPlaneOx, axisExtentVector);
                offset = 0;
                drawLabels(device, offset);
                offset += _labelsExtent;
                offset += 100;
                drawTitle(device, offset);
            }
        }

        /// <summary>
        /// For orthogonal projection the plane's Y direction is kept. Otherwise a direction in the
        /// XZ plane is searched, stepping angles from -90 to 90 degrees by 6, for the one whose
        /// screen image moves least along the axis's screen direction, then it is scaled to unit
        /// screen length and given the same side as the plane's own Y direction.
        /// </summary>
        private Vector3d CalculateExtentVector(DrawingDevice device)
        {
            Vector3d extentVector = Vector3d.Zero;
            if (device.Projection == Projection.Orthogonal)
            {
                extentVector = device.LastPlaneOy;
            }
            else
            {
                using (new DrawingDevice.StateKeeper(device))
                {
                    // A direction is only taken if its screen movement is under 1000; if none is,
                    // the zero vector is returned.
                    float minDelta = 1000;
                    const double step = Math.PI / 30;
                    for (double angle = -Math.PI / 2; angle <= Math.PI / 2; angle += step)
                    {
                        var dir = new Vector3d((float)-Math.Cos(angle), 0, (float)Math.Sin(angle));
                        PointF[] points = new[] { new PointF(0, 0), new PointF(0, 1) };
                        device.SetPlane(device.LastPlaneOrigin, device.LastPlaneOx, dir);
                        points = device.TransformPoints(points);
                        float delta;
                        // For labels left or right the unwanted movement is vertical, otherwise
                        // horizontal.
                        if (IsVertical)
                            delta = points[1].Y - points[0].Y;
                        else
                            delta = points[1].X - points[0].X;
                        delta = Math.Abs(delta);
                        if (delta < minDelta)
                        {
                            extentVector = dir;
                            minDelta = delta;
                        }
                    }
                }
                // After the state keeper has restored the plane, the original Y image and the new
                // extent image are both projected onto a direction derived from the axis image; if
                // their signs differ the scale is negated.
                PointF[] basePoints = new[] { new PointF(0, 0), new PointF(1, 0), new PointF(0, 1) };
                PointF[] axisPoints = device.TransformPoints(basePoints);
                device.SetPlane(device.LastPlaneOrigin, device.LastPlaneOx, extentVector);
                PointF[] pts = device.TransformPoints(basePoints);
                Vector2d xAxisDir = (Vector2d)axisPoints[2] - (Vector2d)axisPoints[0];
                Vector2d extentAxisDir = (Vector2d)pts[2] - (Vector2d)pts[0];
                Vector2d extentDir = !((Vector2d)pts[1] - (Vector2d)pts[0]);
                float scale = extentAxisDir.Length > 0 ? 1 / extentAxisDir.Length : 1;
                if ((xAxisDir * extentDir) * (extentAxisDir * extentDir) < 0)
                    scale = -scale;
                extentVector *= scale;
            }
            return extentVector;
        }

        /// <summary>
        /// Opposite axes sit beyond the far world edge, so their offset starts at minus _worldY2.
        /// </summary>
        private float Y
        {
            get { return Opposite ? -_worldY2 - Offset : Offset; }
        }

        /// <summary>
        /// Draws the axis line centred on the running offset, with an optional arrow beyond X2, and
        /// leaves offset advanced by the full line weight: weight 15 moves it by 7 before drawing
        /// and 8 after.
        /// </summary>
        protected void drawAxisLine(DrawingDevice device, ref float offset)
        {
            if (_line == null || _line.Style == LineStyle.None)
                return;
            offset += (float)Math.Floor(_line.Weight / 2);
            // A positioned axis moves back by Position times the plot area's height, or width for
            // vertical axes.
            if (IsAxisPositioned)
                offset -= (float)Position * (IsVertical ? _plotArea.OutputRectangle.Width : _plotArea.OutputRectangle.Height);

            // Arrow length is 60 for lines up to weight 20 and three times the weight above that;
            // weight 30 gives 90, a tail of 36 and a head of 135, and the line extends by tail
            // plus head.
            float arrowLen = ArrowType != ArrowType.None ? _line.Weight <= 20 ? 60
                : Math.Max(_line.Weight, 2) * 3 : 0;
            float arrowTailLen = arrowLen * 0.4F;
            float arrowHeadLen = arrowLen * 1.5F;
            Polyline xAxisLine = new Polyline(_line, new PointF(_worldX1, offset), new PointF(_worldX2 + arrowTailLen + arrowHeadLen, offset));
            device.Draw(xAxisLine);
            // Recorded before the arrow is drawn, using the same extended end point.
            MesureAxisLineBounds(offset, arrowTailLen, arrowHeadLen, device);
            if (ArrowType != ArrowType.None)
            {
                PointF[] arrow = new PointF[]
                {
                    new PointF(_worldX2 + arrowTailLen, offset + arrowLen / 2),
                    new PointF(_worldX2 + arrowTailLen + arrowHeadLen, offset),
                    new PointF(_worldX2 + arrowTailLen, offset - arrowLen / 2)
                };
                switch (ArrowType)
                {
                    case ArrowType.Triangle:
                        device.DrawPolygon(new Backdrop(_line.Color), arrow);
                        break;
                    case ArrowType.Lines:
                        device.DrawPolyline(new Line(_line.Color, 1), arrow, false);
                        break;
                }
            }

            offset += _line.Weight - (float)Math.Floor(_line.Weight / 2);
        }

        /// <summary>
        /// Turns the line into a device box padded by 20 on every side and stores its diagonal;
        /// when ConvertToLTRB leaves the points as given, the top-left to bottom-right diagonal is
        /// stored, otherwise bottom-left to top-right.
        /// </summary>
        private void MesureAxisLineBounds(float offset, float arrowTailLen, float arrowLen, DrawingDevice device)
        {
            PointF[] axisLinePointF = device.TransformPoints(new[]
            {
                new PointF(_worldX1, offset),
                new PointF(_worldX2 + arrowTailLen + arrowLen, offset)
            });
            PointF p1 = axisLinePointF[0];
            PointF p2 = axisLinePointF[1];
            PointF pOrigin1 = p1;
            PointF pOrigin2 = p2;
            DrawingUtils.ConvertToLTRB(ref p1, ref p2);
            var isCrossed = pOrigin1 == p1 && pOrigin2 == p2;
            RectangleF axislineWithOffset = RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
            axislineWithOffset.Inflate(20, 20);

            _lineCoordinates[0] = _lineCoordinates[1] = PointF.Empty;
            if (isCrossed)
            {
                _lineCoordinates[0] = new PointF(axislineWithOffset.Left, axislineWithOffset.Top);
                _lineCoordinates[1] = new PointF(axislineWithOffset.Right, axislineWithOffset.Bottom);
                return;
            }
            _lineCoordinates[0] = new PointF(axislineWithOffset.Left, axislineWithOffset.Bottom);
            _lineCoordinates[1] = new PointF(axislineWithOffset.Right, axislineWithOffset.Top);
        }

        /// <summary>
        /// Created once, and only on that first creation is a vertical title's angle written into
        /// TitleFont from the text orientation; Auto turns it -90 for left labels and 90 for right
        /// ones. Every access refreshes the text and rebinds the style if TitleFont was replaced.
        /// </summary>
        private Text TitleShape
        {
            get
            {
                if (_cachedTitleShape == null)
                {
                    if (VerticalTitle)
                    {
                        switch (_fontAngle)
                        {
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
                            case AxisTextOrientation.Auto:
                                TitleFont.Angle = LabelsPosition == ElementsPosition.Left ? -90 : LabelsPosition == ElementsPosition.Right ? 90 : 0;
                                break;
                        }
                    }
                    _cachedTitleShape = new Text(TitleFont, PointF.Empty, string.Empty);
                }
                _cachedTitleShape.TextValue = getAxisTitle();
                if (!ReferenceEquals(_cachedTitleShape.Style, TitleFont))
                    _cachedTitleShape.Style = TitleFont;
                return _cachedTitleShape;
            }
        }

        /// <summary>
        /// An empty title measures as zero size; otherwise the title is measured within the device
        /// output region.
        /// </summary>
        protected SizeF measureTitle(MeasuringDevice device)
        {
            if (!string.IsNullOrEmpty(getAxisTitle()))
            {
                TitleShape.Style.ExternalBounds = device.OutputRegion.Size;
                return device.MeasureText(TitleShape).Bounds.Size;
            }
            return SizeF.Empty;
        }

        /// <summary>
        /// Clears the recorded title bounds, then draws a non-empty title either anchored at the
        /// end of a vertical axis, 100 units beyond it, or centred over the axis at the middle of
        /// the title extent, and records its device bounds.
        /// </summary>
        protected void drawTitle(DrawingDevice device, float offset)
        {
            string title = getAxisTitle();
            _titleBounds = RectangleF.Empty;
            if (!string.IsNullOrEmpty(title))
            {
                var shape = TitleShape;
                if (IsVertical && !VerticalTitle)
                {
                    shape.Style.Anchor = TextAnchor.BottomRight;
                    shape.AnchorPoint = new PointF(WorldX1 + WorldWidth + 100, 0);
                    shape.Style.ExternalBounds = new SizeF(_thickness, _titleFontHeight + 100);
                }
                else
                {
                    shape.Style.Anchor = TextAnchor.Center;
                    shape.AnchorPoint = new PointF(WorldX1 + WorldWidth / 2, (offset + _titleExtent / 2));
                    if (IsVertical)
                    {
                        // Rotated or stacked titles on vertical axes get their bounding box with
                        // width and height swapped.
                        if (Math.Abs(TitleFont.Angle) > 0 || _fontAngle == AxisTextOrientation.Stacked)
                            shape.Style.ExternalBounds = new SizeF(_titleExtent, WorldWidth);
                        else
                            shape.Style.ExternalBounds = new SizeF(WorldWidth, _titleExtent);
                    }
                    else if (TitleFont.Angle < 0)
                        shape.Style.ExternalBounds = new SizeF(_titleExtent, WorldWidth);
                    else
                        shape.Style.ExternalBounds = new SizeF(WorldWidth, _titleExtent);
                }

                // Stacked titles put each character on its own line.
                if (_fontAngle == AxisTextOrientation.Stacked)
                {
                    shape.TextValue = string.Join("\n", title.ToCharArray().Select(x => x.ToString()).ToArray());
                    shape.Style.LineAlignment = RotatePosition(shape.Style.Alignment);
                }
                else if (_fontAngle == AxisTextOrientation.Horizontal)
                    shape.Style.LineAlignment = RotatePosition(shape.Style.Alignment);

                if (!IsVertical && shape.Style.Angle != 0)
                    shape.Style.LineAlignment = RotatePosition(shape.Style.Alignment);

                device.Draw(shape);
                MeasureTitleBounds(shape, offset, device);
            }
        }

        /// <summary>
        /// Maps text alignment to line alignment with Near and Far exchanged and Center kept.
        /// </summary>
        private StringLineAlignmentEx RotatePosition(StringAlignmentEx property)
        {
            switch (property)
            {
                case StringAlignmentEx.Center: return StringLineAlignmentEx.Center;
                case StringAlignmentEx.Far: return StringLineAlignmentEx.Near;
                case StringAlignmentEx.Near: return StringLineAlignmentEx.Far;
                default: return StringLineAlignmentEx.Center;
            }
        }

        /// <summary>
        /// Records the title's device bounds from the first and third corners of the measured text,
        /// then limits and moves them to the box the title was given, and pads them by 40 on each
        /// side.
        /// </summary>
        private void MeasureTitleBounds(Text text, float offset, DrawingDevice device)
        {
            PointF firstPoint = device.TransformPoints(new[] { text.AnchorPoint })[0];
            MeasureTextInfoEx measureInfo = device.MeasureTextEx(text.TextValue, firstPoint, text.Style);
            // Without four corner points there is nothing to measure and the bounds stay empty.
            if (measureInfo.TextBounds == null || measureInfo.TextBounds.Length < 4)
                return;
            PointF p1 = measureInfo.TextBounds[0];
            PointF p2 = measureInfo.TextBounds[2];
            DrawingUtils.ConvertToLTRB(ref p1, ref p2);
            _titleBounds = RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);

            var titleBoundsLimited = text.Style.ExternalBounds;
            // Device rectangle of the box the title was allowed, starting at the title offset.
            PointF[] axisTitleBoundsLimitedPointF = device.TransformPoints(new[]
            {
                 new PointF(0f, offset),
                 new PointF(titleBoundsLimited.Width, offset + titleBoundsLimited.Height)
            });
            PointF p1BoundsLimited = axisTitleBoundsLimitedPointF[0];
            PointF p2BoundsLimited = axisTitleBoundsLimitedPointF[1];
            DrawingUtils.ConvertToLTRB(ref p1BoundsLimited, ref p2BoundsLimited);
            RectangleF titleBoundsLimitedMeasured = RectangleF.FromLTRB(p1BoundsLimited.X, p1BoundsLimited.Y, p2BoundsLimited.X, p2BoundsLimited.Y);

            // For side labels, an unrotated title taller than the box's width is cut to that
            // width, aligned to the bottom; a 90-degree title wider than the box's height is cut
            // to that height and aligned to the outer edge.
            if (LabelsPosition == ElementsPosition.Left || LabelsPosition == ElementsPosition.Right)
            {
                if (_titleBounds.Height > titleBoundsLimitedMeasured.Width && text.Style.Angle == 0)
                {
                    _titleBounds.Height = titleBoundsLimitedMeasured.Width;
                    _titleBounds.Y = titleBoundsLimitedMeasured.Y + titleBoundsLimitedMeasured.Height - titleBoundsLimitedMeasured.Width;
                }
                else if (_titleBounds.Width > titleBoundsLimitedMeasured.Height)
                {
                    if (text.Style.Angle == 90 || text.Style.Angle == -90)
                    {
                        _titleBounds.Width = titleBoundsLimitedMeasured.Height;
                        if (LabelsPosition == ElementsPosition.Left)
                            _titleBounds.X = titleBoundsLimitedMeasured.X + titleBoundsLimitedMeasured.Width - titleBoundsLimitedMeasured.Height;
                        if (LabelsPosition == ElementsPosition.Right)
                            _titleBounds.X = titleBoundsLimitedMeasured.X;
                    }
                }
            }
            // Titles above or below the axis are cut to the box width.
            if (_titleBounds.Width > titleBoundsLimitedMeasured.Width)
            {
                if (LabelsPosition == ElementsPosition.Top || LabelsPosition == ElementsPosition.Bottom)
                {
                    _titleBounds.Width = titleBoundsLimitedMeasured.Width;
                    _titleBounds.X = titleBoundsLimitedMeasured.X;
                }
            }
            // Non-centred titles are moved to the near or far end of the box; for 90-degree text
            // XOR with -90 swaps which end counts as near.
            if (text.Style.Alignment != StringAlignmentEx.Center)
            {
                PointF location = PointF.Empty;
                if (LabelsPosition == ElementsPosition.Left || LabelsPosition == ElementsPosition.Right)
                {
                    if (LabelsPosition == ElementsPosition.Left)
                        titleBoundsLimitedMeasured.X = titleBoundsLimitedMeasured.X + titleBoundsLimitedMeasured.Width - _titleBounds.Width;
                    if (text.Style.Angle == 90 || text.Style.Angle == -90)
                    {
                        if (text.Style.Alignment == StringAlignmentEx.Near ^ text.Style.Angle == -90)
                            location = new PointF(titleBoundsLimitedMeasured.X,
                                titleBoundsLimitedMeasured.Y + titleBoundsLimitedMeasured.Height - titleBoundsLimitedMeasured.Width);
                        else if (text.Style.Alignment == StringAlignmentEx.Far ^ text.Style.Angle == -90)
                            location = new PointF(titleBoundsLimitedMeasured.X,
                                titleBoundsLimitedMeasured.Y + titleBoundsLimitedMeasured.Height - _titleBounds.Height);
                    }
                    else if (text.Style.Alignment == StringAlignmentEx.Near)
                        location = new PointF(titleBoundsLimitedMeasured.X, titleBoundsLimitedMeasured.Y + titleBoundsLimitedMeasured.Height - _titleBounds.Height);
                    else if (text.Style.Alignment == StringAlignmentEx.Far)
                        location = new PointF(titleBoundsLimitedMeasured.X,
                                            titleBoundsLimitedMeasured.Y + titleBoundsLimitedMeasured.Height - titleBoundsLimitedMeasured.Width);

                }
                if (LabelsPosition == ElementsPosition.Top || LabelsPosition == ElementsPosition.Bottom)
                {
                    if (text.Style.Angle == 90 || text.Style.Angle == -90)
                    {
                        if (text.Style.Alignment == StringAlignmentEx.Near ^ text.Style.Angle == -90)
                            location = new PointF(titleBoundsLimitedMeasured.X, _titleBounds.Y);
                        else
                            location = new PointF(titleBoundsLimitedMeasured.X + titleBoundsLimitedMeasured.Width - _titleBounds.Width, _titleBounds.Y);
                    }
                    else if (text.Style.Alignment == StringAlignmentEx.Near)
                        location = new PointF(titleBoundsLimitedMeasured.X, _titleBounds.Y);
                    else
                        location = new PointF(titleBoundsLimitedMeasured.X + titleBoundsLimitedMeasured.Width - _titleBounds.Width, _titleBounds.Y);
                }
                _titleBounds = new RectangleF(location.X, location.Y, _titleBounds.Width, _titleBounds.Height);
            }
            _titleBounds.Inflate(40, 40);
        }

        /// <summary>
        /// Returns the largest label size across the axis, doubled when unrotated labels are
        /// staggered, plus one row per label level. Example: tallest label 200, stagger on, row
        /// 200, two levels gives 800.
        /// </summary>
        private float measureLabels(MeasuringDevice device)
        {
            if (_majorTick.Step <= 0 || _labelsGap <= 0 || _labelFont == null)
                return 0;
            Text shape = new Text(_labelFont, PointF.Empty, " ");
            shape.Style.Anchor = LabelsAnchor;
            _labelFontHeight = device.MeasureText(shape).Bounds.Height;
            bool staggerLabels = IsStaggerLabels && _labelFont.Angle == 0;
            float extent = 0;
            foreach (string textValue in PointLabels.Values)
            {
                shape.TextValue = textValue;
                var measure = device.MeasureText(shape);
                extent = Math.Max(extent, IsVertical ? measure.Bounds.Width : measure.Bounds.Height);
            }
            if (staggerLabels)
                extent *= 2;
            extent += _labelFontHeight * LevelCount;
            return extent;
        }

        /// <summary>
        /// Labels keyed by tick number; cleared by Prepare and rebuilt on next access.
        /// </summary>
        private Hashtable _pointLabelsCached;

        /// <summary>
        /// Walks major ticks from the aligned first tick to the maximum, in either direction, and
        /// keeps the text of every LabelsGap-th tick; null or empty texts leave a gap in the
        /// numbering.
        /// </summary>
        private IDictionary PointLabels
        {
            get
            {
                if (_pointLabelsCached == null)
                {
                    _pointLabelsCached = new Hashtable();
                    if (_majorTick.Step > 0 && _labelsGap > 0)
                    {
                        double delta = _majorTick.Step;
                        bool reverse = false;

                        if (Min > Max)
                        {
                            delta = -delta;
                            reverse = true;
                        }
                        int tickNumber = 0;
                        double tickValue = getOffset(ActualMin, _majorTick.Step) + ActualMin;
                        while ((reverse == false && tickValue <= ActualMax) || (reverse && tickValue >= ActualMax))
                        {
                            if (tickNumber % LabelsGap == 0)
                            {
                                string pointLabel = getPointLabel(tickNumber, tickValue);
                                if (pointLabel != null && pointLabel.Length > 0)
                                    _pointLabelsCached[tickNumber] = pointLabel;
                            }
                            tickNumber++;
                            tickValue = GetNextTickValue(tickValue, tickNumber, delta);
                        }
                    }
                }
                return _pointLabelsCached;
            }
        }

        protected abstract string getPointLabel(int tickNumber, double tickValue);

        /// <summary>
        /// Default steps are constant; subclasses can vary the step per tick.
        /// </summary>
        internal virtual double TransformTickStep(int tickIndex, double tickStep)
        {
            return tickStep;
        }

        internal virtual double GetNextTickValue(double prevTickValue, int tickIndex, double tickStep)
        {
            return prevTickValue + TransformTickStep(tickIndex, tickStep);
        }

        /// <summary>
        /// Rounding to 10 decimals stops repeated additions drifting, so 0.1 + 0.2 is stored as
        /// 0.3.
        /// </summary>
        internal virtual double GetNextMinorTickValue(double tickValue, double tickStep)
        {
            return Math.Round(tickValue + tickStep, 10);
        }

        internal virtual double GetNextMarkTickValue(double tickValue, double tickStep)
        {
            return GetNextMinorTickValue(tickValue, tickStep);
        }

        /// <summary>
        /// Draws every labelled major tick at its mapped position and records its bounds; on
        /// vertical or rotated layouts a label whose box overlaps the last drawn one is skipped.
        /// Group levels are drawn along the way.
        /// </summary>
        private void drawLabels(DrawingDevice device, float tickShift)
        {
            if (_majorTick.Step <= 0 || _labelsGap <= 0 || _labelFont == null)
                return;
            // Anchor and alignment are written into the label font itself, not a copy.
            var textStyle = _labelFont;
            textStyle.Anchor = LabelsAnchor;
            textStyle.Alignment = LabelsAlignment;
            Text shape = new Text(textStyle, PointF.Empty, string.Empty);
            double delta = _majorTick.Step;
            bool reverse = false;
            if (Min > Max)
            {
                delta = -delta;
                reverse = true;
            }
            // Staggering needs unrotated text and comes from the setting or from the Staggered
            // layout.
            bool staggerLabels = (IsStaggerLabels || _labelLayout == AxisLabelLayout.Staggered) && _labelFont.Angle == 0;
            int tickNumber;
            double tickValue;

            getFirstVisibleTick(_majorTick, out tickValue, out tickNumber);

            bool autoFit = false;
            float labelWidth, labelHeight;
            RectangleF labelBounds = RectangleF.Empty;

            // Vertical labels get the label width from the extent and a height of one tick
            // spacing, at least one row.
            if (IsVertical)
            {
                labelWidth = _labelsExtent - LevelCount * _labelFontHeight;
                labelHeight = Math.Abs(getAnchorPointX(tickValue) - getAnchorPointX(tickValue + delta));
                labelHeight = Math.Max(labelHeight, _labelFontHeight);
                autoFit = true;
                labelBounds.Size = new SizeF(_labelFontHeight, labelWidth);
            }
            else
            {
                if (_labelLayout == AxisLabelLayout.Angled)
                {
                    labelHeight = _labelsExtent - LevelCount * _labelFontHeight;
                    labelHeight = Math.Max(labelHeight, _labelFontHeight);
                    labelWidth = labelHeight;
                    labelBounds.Size = new SizeF(labelWidth, labelHeight);
                }
                else
                {
                    // World distance of one tick step; Default labels may use one step, Staggered
                    // two, and Rotated at least one row height with overlap checking.
                    float dXPerDelta = Math.Abs(ToWorldFromValue(Min + delta) - ToWorldFromValue(Min));

                    if (_labelLayout == AxisLabelLayout.Default)
                        labelWidth = dXPerDelta;
                    else if (_labelLayout == AxisLabelLayout.Staggered)
                        labelWidth = dXPerDelta * 2.0F;
                    else
                    {
                        labelWidth = Math.Max(dXPerDelta, _labelFontHeight);
                        autoFit = true;
                    }

                    labelHeight = _labelsExtent - (LevelCount + (_labelLayout == AxisLabelLayout.Staggered ? 1 : 0)) * _labelFontHeight;
                    labelBounds.Size = new SizeF(_labelFontHeight, labelHeight);
                }
            }

            shape.Style.ExternalBounds = new SizeF(labelWidth, labelHeight);

            // Staggered labels alternate between the tick line and half the label extent below it.
            float heightAccumulator = _labelsExtent / 2;
            bool offset = false;

            GroupsDrawingHelper groupsHelper = new GroupsDrawingHelper(this, device, _labelFontHeight, tickShift + _labelsExtent);
            _labelBounds.Clear();

            RectangleF prevBounds = RectangleF.Empty;
            while ((reverse == false && tickValue <= Max) || (reverse && tickValue >= Max))
            {
                if (PointLabels.Contains(tickNumber))
                {
                    PointF anchor = new PointF(getAnchorPointX(tickValue), tickShift);
                    if (staggerLabels)
                    {
                        anchor.Y += offset ? heightAccumulator : 0;
                        offset = !offset;
                    }
                    labelBounds.Location = anchor;

                    // labelBounds only serves the overlap test; prevBounds is updated only when a
                    // label is drawn.
                    if ((autoFit == false || prevBounds.IntersectsWith(labelBounds) == false))
                    {
                        shape.AnchorPoint = anchor;
                        shape.TextValue = (string)PointLabels[tickNumber];
                        shape.Style.VerticalLabelAxis = IsVertical;
                        if (_labelsFontAngle == AxisLabelOrientation.Stacked)
                            shape.TextValue = string.Join("\n", shape.TextValue.ToCharArray().Select(x => x.ToString()).ToArray());
                        // Labels at 90 degrees on horizontal axes are pushed down by their
                        // measured width so they hang below the axis.
                        if (_labelsFontAngle == AxisLabelOrientation.Rotated90)
                        {
                            shape.Style.Angle = 90;
                            if (!IsVertical && _labelsOffsets != null)
                                shape.AnchorPoint = new PointF(shape.AnchorPoint.X, shape.AnchorPoint.Y + _labelsOffsets[shape.TextValue]);
                        }
                        else if (_labelsFontAngle == AxisLabelOrientation.Rotated270)
                            shape.Style.Angle = -90;
                        device.Draw(shape);
                        MeasureAxisLabels(shape, device);
                        prevBounds = labelBounds;
                    }
                    // Group levels advance on the integer part of the tick value.
                    groupsHelper.ProcessNextPoint((int)tickValue);
                }

                tickNumber++;
                tickValue = GetNextTickValue(tickValue, tickNumber, delta);
            }

            // Closes open groups so the last ones are drawn.
            groupsHelper.CloseLastGroup();
        }

        /// <summary>
        /// Adds 20 units of horizontal padding; for middle anchors the right edge is pulled in
        /// instead and the box is joined with a copy one width further out on the anchor side.
        /// </summary>
        private void MeasureAxisLabels(Text text, DrawingDevice device)
        {
            PointF firstPoint = device.TransformPoints(new[] { text.AnchorPoint })[0];
            MeasureTextInfoEx measureInfo = device.MeasureTextEx(text.TextValue, firstPoint, text.Style);
            var bounds = measureInfo.TextBounds;
            if (measureInfo.TextBounds == null || measureInfo.TextBounds.Length < 4)
                return;
            PointF p1 = bounds[0];
            PointF p2 = bounds[2];
            DrawingUtils.ConvertToLTRB(ref p1, ref p2);
            float textOffset = 20;
            var textBounds = RectangleF.FromLTRB(p1.X - textOffset, p1.Y, p2.X + textOffset, p2.Y);
            if (text.Style.Anchor == TextAnchor.MiddleRight || text.Style.Anchor == TextAnchor.MiddleLeft)
            {
                textBounds = RectangleF.FromLTRB(p1.X - textOffset, p1.Y, p2.X - textOffset, p2.Y);
                float textOffsetMiddleAnchor = text.Style.Anchor == TextAnchor.MiddleRight ? textBounds.X - textBounds.Width : textBounds.X + textBounds.Width;
                textBounds = RectangleF.Union(new RectangleF(textOffsetMiddleAnchor, textBounds.Y, textBounds.Width, textBounds.Height), textBounds);
            }
            _labelBounds.Add(textBounds);
        }

        /// <summary>
        /// Number of label levels from the label provider, or 0 without one.
        /// </summary>
        private int LevelCount
        {
            get
            {
                if (LabelProvider == null)
                    return 0;
                return LabelProvider.LevelCount;
            }
        }

        /// <summary>
        /// Draws bracketed group labels for each level while ticks are visited in order, closing a
        /// group when its label changes. With no levels the constructor leaves its fields unset and
        /// every method returns at once.
        /// </summary>
        private class GroupsDrawingHelper
        {
            private readonly Axis _axis;
            private readonly ILabelProvider _labelProvider;
            private readonly string[] _runningGroupLabel;
            private readonly int[] _runningGroupStartValue;
            private readonly float _labelFontHeight;
            private readonly float _bottomOffset;
            private Polyline _boundaryLineShape;
            private Text _labelShape;
            private readonly DrawingDevice _device;

            public GroupsDrawingHelper(Axis axis, DrawingDevice device, float labelFontHeight, float bottomOffset)
            {
                _axis = axis;
                if (_axis.LevelCount == 0)
                    return;
                _labelProvider = axis.LabelProvider;
                _device = device;
                _labelFontHeight = labelFontHeight;
                _bottomOffset = bottomOffset;
                _runningGroupLabel = new string[_axis.LevelCount];
                _runningGroupStartValue = new int[_axis.LevelCount];
                for (int i = 0; i < _axis.LevelCount; i++)
                {
                    _runningGroupLabel[i] = string.Empty;
                    _runningGroupStartValue[i] = int.MinValue;
                }
            }

            /// <summary>
            /// A level whose label has not changed stops the walk, so deeper levels are not checked
            /// for this point. When a label changes, the finished group runs from its start point
            /// to the previous one and is drawn at bottom offset minus a row per remaining level:
            /// with two levels, level 0 sits two rows up and level 1 one row up.
            /// </summary>
            public void ProcessNextPoint(int pointIndex)
            {
                if (_axis.LevelCount == 0)
                    return;
                for (int levelIndex = 0; levelIndex < _axis.LevelCount; levelIndex++)
                {
                    string newLabel = string.Empty;
                    // Points past Max get an empty label, which closes the group without opening a
                    // new one.
                    if (pointIndex <= (int)_axis.Max)
                        newLabel = _labelProvider.GetLabel(pointIndex, levelIndex + 1);
                    if (_runningGroupLabel[levelIndex] == newLabel)
                        break;
                    if (_runningGroupLabel[levelIndex] != string.Empty)
                        DrawLabelGroup(
                            _runningGroupStartValue[levelIndex],
                            pointIndex - 1,
                            _bottomOffset - _labelFontHeight * (_axis.LevelCount - levelIndex),
                            _runningGroupLabel[levelIndex]
                        );
                    _runningGroupLabel[levelIndex] = newLabel;
                    _runningGroupStartValue[levelIndex] = pointIndex;
                }
            }

            /// <summary>
            /// Feeds a point just past Max so every open group is drawn.
            /// </summary>
            public void CloseLastGroup()
            {
                if (_axis.LevelCount == 0)
                    return;
                ProcessNextPoint((int)_axis.Max + 1);
            }

            /// <summary>
            /// Draws a bracket from the left edge of the first point to the right edge of the last,
            /// inset by the line weight, with legs a quarter row high, and centres the group text
            /// over it.
            /// </summary>
            private void DrawLabelGroup(double startValue, double endValue, float offset, string groupText)
            {
                float levelDelimiterHeight = _labelFontHeight / 4F;
                float horzMargin = Constants.CLINE_WEIGHT.ToTwips();

                float startX, endX, endY;
                _axis.GetPointBounds((int)startValue, out startX, out endY);
                // endY only receives throwaway values; the second call supplies the right edge.
                _axis.GetPointBounds((int)endValue, out endY, out endX);
                startX += horzMargin;
                endX -= horzMargin;

                float vertOffset = offset + Constants.CLINE_WEIGHT.ToTwips();

                Polyline boundaryLineShape = BoundaryLineShape;

                boundaryLineShape.Points = new[]
                                        {
                                            new PointF(startX, vertOffset - levelDelimiterHeight),
                                            new PointF(startX, vertOffset),
                                            new PointF(endX, vertOffset),
                                            new PointF(endX, vertOffset - levelDelimiterHeight)
                                        };

                _device.Draw(boundaryLineShape);

                Text labelShape = LabelShape;
                var newstyle = labelShape.Style;
                newstyle.Anchor = TextAnchor.Center;
                newstyle.Alignment = StringAlignmentEx.Center;
                newstyle.Angle = _axis.LabelsPosition == ElementsPosition.Left ? -90 :
                                _axis.LabelsPosition == ElementsPosition.Right ? 90 : 0;
                newstyle.ExternalBounds = _axis.IsVertical ? new SizeF(_labelFontHeight, Math.Abs(endX - startX))
                                                            : new SizeF(Math.Abs(endX - startX), _labelFontHeight);
                labelShape.TextValue = groupText;
                labelShape.AnchorPoint = new PointF((endX + startX) / 2, offset + _labelFontHeight / 2);
                labelShape.Style = newstyle;

                _device.Draw(labelShape);
            }

            /// <summary>
            /// Built once from a clone of the axis label font, so later style changes stay out of
            /// the axis font.
            /// </summary>
            private Text LabelShape
            {
                get
                {
                    if (_labelShape == null)
                    {
                        TextStyle style = (TextStyle)_axis.LabelFont.Clone();
                        style.Anchor = TextAnchor.Center;
                        style.Angle = _axis.IsVertical ? -90 : 0;
                        style.Alignment = StringAlignmentEx.Center;
                        _labelShape = new Text(style, PointF.Empty, string.Empty);
                    }
                    return _labelShape;
                }
            }

            /// <summary>
            /// Open polyline in the axis line colour, created once and given new points for each
            /// group.
            /// </summary>
            private Polyline BoundaryLineShape
            {
                get
                {
                    if (_boundaryLineShape == null)
                    {
                        _boundaryLineShape = new Polyline(new PointF[] { });
                        _boundaryLineShape.LineStyle = new Line(_axis.Line.Color, Constants.CLINE_WEIGHT.ToTwips());
                        _boundaryLineShape.IsClosed = false;
                    }
                    return _boundaryLineShape;
                }
            }
        }

        /// <summary>
        /// Finds the first tick at or above Min and its number. When the step is not positive, or
        /// ActualMin exceeds Min, it returns a value past the larger bound so loops testing against
        /// Max draw nothing.
        /// </summary>
        internal void getFirstVisibleTick(Tick tick, out double tickValue, out int tickNumber)
        {
            tickNumber = 0;
            if (ActualMin <= Min && tick.Step > 0)
            {
                double offset = getOffset(ActualMin, tick.Step);
                tickNumber = (int)Math.Ceiling((Min - ActualMin - offset) / tick.Step);
                tickValue = ActualMin + offset + tickNumber * tick.Step;
            }
            else
                tickValue = Max > Min ? Max + 1 : Min + 1;
        }

        /// <summary>
        /// Offset of the first tick from the minimum, kept in 0..step: with NaN TickOffset, min 3
        /// and step 2, IEEERemainder(-3, 2) is 1, so ticks start at 4, a multiple of the step.
        /// Numerical axes always get 0.
        /// </summary>
        internal double getOffset(double min, double step)
        {
            double offset = 0;
            if (step > 0)
            {
                offset = double.IsNaN(TickOffset) ? -min : TickOffset;
                offset = Math.IEEERemainder(offset, step);
                if (offset < 0)
                    offset += step;
            }
            return this is NumericalAxis ? 0 : offset;
        }

        /// <summary>
        /// Cross ticks are twice as long; ticks reaching inward, or outward on opposite axes, start
        /// one tick length back; an adjacent wall lengthens them and moves them back by its weight.
        /// </summary>
        private void drawTickMarks(DrawingDevice device, Tick tick, float verticalOffset)
        {
            if (tick.IsVisible)
            {
                Polyline shape = new Polyline(tick.Line, PointF.Empty, PointF.Empty);
                float tickLength = tick.TickLength;
                if (tick.TickStyle == TickStyle.Cross)
                    tickLength += tick.TickLength;
                if (((!Opposite && (tick.TickStyle & TickStyle.Inside) != 0)) || (Opposite && (tick.TickStyle & TickStyle.Outside) != 0))
                    verticalOffset -= tick.TickLength;
                if (AdjacentWallWeight > 0)
                {
                    tickLength += AdjacentWallWeight;
                    verticalOffset -= AdjacentWallWeight;
                }
                double tickValue;
                int tickNumber;
                getFirstVisibleTick(tick, out tickValue, out tickNumber);
                bool majorTick = tick == _majorTick;
                while (tickValue <= Max)
                {
                    // Positions are rounded to whole world units before drawing.
                    float anchor = (float)Math.Round((double)ToWorldFromValue(tickValue), 0);
                    shape.Points[0] = new PointF(anchor, verticalOffset);
                    shape.Points[1] = new PointF(anchor, verticalOffset + tickLength);
                    device.Draw(shape);
                    // Major ticks use the subclass-aware step, minor ones the rounded mark step.
                    tickValue = majorTick ? GetNextTickValue(tickValue, tickNumber, tick.Step) : GetNextMarkTickValue(tickValue, tick.Step);
                    tickNumber++;
                }
            }
        }

        protected virtual float getAnchorPointX(double value)
        {
            return ToWorldFromValue(value);
        }

        protected virtual string getAxisTitle()
        {
            return _title;
        }

        /// <summary>
        /// The X part inverts the non-reversed mapping: with X1 100, scale 100 and Min 0, device X
        /// 350 gives 2.5.
        /// </summary>
        public PointF TransformDeviceToUser(PointF devicePoints)
        {
            return new PointF((float)((devicePoints.X - _worldX1) / _scaleFactor + Min), (float)((devicePoints.Y - _worldX1) / _scaleFactor + Min));
        }

        /// <summary>
        /// Auto layout moves through Default, Staggered, Angled and Rotated in that order;
        /// SetByUser marks explicit orientations.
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
