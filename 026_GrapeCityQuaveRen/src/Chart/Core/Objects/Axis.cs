/*
 * Maps data values onto a one-dimensional world range for one chart axis, then sizes and paints
 * the axis line, tick marks, labels, title and any secondary axes stacked beside it. Prepare must
 * run before draw. It sets world coordinates for placed axes from their placement axis, recomputes
 * the scale factor, prepares the secondary axes and then measures the layout. The measuring pass
 * of drawLabelsEx fills _visiblePoints, Margins and _labelsExtent, and the drawing pass then only
 * paints the labels it accepted. Secondary axes register themselves with their parent in the
 * constructor and take its direction, its inside flag and, optionally, its Min and Max.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Graphics;

using StringArray = GrapeCity.QuaveRen.Chart.Core.CoreUtil.StringArray;
using DerivableDouble = GrapeCity.QuaveRen.Chart.Core.CoreUtil.DerivableDouble;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// An axis (x, y, or z) of a chart.
	/// </summary>
	internal abstract class Axis : ChartObject, IDrawCoordReverser
	{
		/// <summary>
		/// Subclasses supply the label text for a major tick; both passes of drawLabelsEx call it
		/// with the same tick index, so the result should depend only on the index and value.
		/// </summary>
		protected abstract string getPointLabel(int tickNumber, double tickValue);

		#region Constants

		/// <summary>
		/// Default major tick count; drawLabelsEx also subtracts it when deciding how far to jump
		/// ahead between widely spaced labels.
		/// </summary>
		private const int NTICK_DEFAULT = 10;
		/// <summary>
		/// Upper clamp applied by the NTicks setter.
		/// </summary>
		private const int MAX_NTICKS = 100;
		/// <summary>
		/// These match the dimensions of anchorCalcTable: 16 angle rows by 4 base-anchor columns.
		/// </summary>
		private const int CANCHOR_NSECTORS = 16;
		private const int CANCHOR_NCOLS = 4;

		#endregion

		#region Static data

		/// <summary>
		/// Rows are the angle sectors from getTextAnchor: even rows are exact multiples of 45
		/// degrees and odd rows lie strictly between them. Columns are the base anchors
		/// MiddleRight, TopMiddle, MiddleLeft and BottomMiddle. Row 0 returns the base anchor
		/// unchanged.
		/// </summary>
		private static readonly TextAnchor[,] anchorCalcTable = new TextAnchor[,]
		{
			{
				TextAnchor.MiddleRight, TextAnchor.TopMiddle,
				TextAnchor.MiddleLeft, TextAnchor.BottomMiddle
			},
			{
				TextAnchor.MiddleRight, TextAnchor.TopLeft,
				TextAnchor.MiddleLeft, TextAnchor.BottomRight
			},
			{
				TextAnchor.MiddleRight, TextAnchor.TopLeft,
				TextAnchor.MiddleLeft, TextAnchor.BottomRight
			},
			{
				TextAnchor.TopRight, TextAnchor.MiddleLeft,
				TextAnchor.BottomLeft, TextAnchor.MiddleRight
			},
			{
				TextAnchor.TopMiddle, TextAnchor.MiddleLeft,
				TextAnchor.BottomMiddle, TextAnchor.MiddleRight
			},
			{
				TextAnchor.TopLeft, TextAnchor.MiddleLeft,
				TextAnchor.BottomRight, TextAnchor.MiddleRight
			},
			{
				TextAnchor.MiddleLeft, TextAnchor.BottomLeft,
				TextAnchor.MiddleRight, TextAnchor.TopRight
			},
			{
				TextAnchor.MiddleLeft, TextAnchor.BottomLeft,
				TextAnchor.MiddleRight, TextAnchor.TopRight
			},
			{
				TextAnchor.MiddleLeft, TextAnchor.BottomMiddle,
				TextAnchor.MiddleRight, TextAnchor.TopMiddle
			},
			{
				TextAnchor.MiddleLeft, TextAnchor.BottomRight,
				TextAnchor.MiddleRight, TextAnchor.TopLeft
			},
			{
				TextAnchor.MiddleLeft, TextAnchor.MiddleRight,
				TextAnchor.MiddleRight, TextAnchor.MiddleLeft
			},
			{
				TextAnchor.BottomLeft, TextAnchor.MiddleRight,
				TextAnchor.TopRight, TextAnchor.MiddleLeft
			},
			{
				TextAnchor.BottomMiddle, TextAnchor.MiddleRight,
				TextAnchor.TopMiddle, TextAnchor.MiddleLeft
			},
			{
				TextAnchor.BottomRight, TextAnchor.MiddleRight,
				TextAnchor.TopLeft, TextAnchor.MiddleLeft
			},
			{
				TextAnchor.MiddleRight, TextAnchor.TopRight,
				TextAnchor.MiddleLeft, TextAnchor.BottomLeft
			},
			{
				TextAnchor.MiddleRight, TextAnchor.TopRight,
				TextAnchor.MiddleLeft, TextAnchor.BottomLeft
			}
		};

		#endregion

		#region Privates

		/// <summary>
		/// Set only when the axis is constructed with another Axis as parent; AxisDirection is then
		/// read from it.
		/// </summary>
		private readonly Axis _parentAxis;
		protected AxisDirection _axisDirection;

		private AutoScaleType _autoScale;

		private bool _isStaggerLabels = false;

		protected ChartFont _labelFont;
		private bool _isAxisInside = false;
		private bool _forceBottom = false;

		/// <summary>
		/// Null for primary axes; it drives IsPrimary, derived Min/Max, inherited IsAxisInside and
		/// the world placement done in Prepare.
		/// </summary>
		private readonly Axis _placementAxis;
		/// <summary>
		/// Start and length are in the placement axis's data units; a NaN value makes the axis span
		/// the placement axis's Min or Max instead.
		/// </summary>
		private double _placementLocation;
		private double _placementLength;

		/// <summary>
		/// Created lazily by the first child constructor that names this axis as parent.
		/// </summary>
		internal AxesCollection _secondaryAxes = null;

		/// <summary>
		/// Computed by calcLayout; a parent reserves the largest _thickness among its secondary
		/// axes.
		/// </summary>
		internal float _thickness; // thickness of the whole axis
		/// <summary>
		/// Only grown (via Math.Max) during the label measuring pass when a label overhangs WorldX1
		/// or WorldX2; nothing here resets it.
		/// </summary>
		internal Margins Margins;
		internal bool _isSecondAxis;
		private float _labelsExtent; // thickness of the axis labels block with ticks
		protected float _worldX1;
		protected float _worldX2;
		protected double _scaleFactor; // from axis units to world units

		internal float _adjacentWallWeight; // wall line weight if the axis is attached to the wall
		internal bool _isAxisPositioned = false;
		internal float _positionOffset = 0; // position offset if the axis is positioned on the diagram

		/// <summary>
		/// Cached by the measuring pass and read by isLabelFeet.
		/// </summary>
		private double _labelFontHeight;

		private double _position = double.NaN;
		protected StringArray _labels = new StringArray();
		private DerivableDouble _min = new DerivableDouble(false, 0d);
		private DerivableDouble _max = new DerivableDouble(false, 0d);
		private string _title = string.Empty;
		private ChartFont _titleFont = new ChartFont();
		private Line _line = new Line();
		private ArrowType _arrowType = ArrowType.Triangle;
		protected Tick _majorTick = new Tick();
		protected Tick _minorTick = new Tick();
		/// <summary>
		/// NaN aligns ticks so they fall on multiples of the step (see getOffset).
		/// </summary>
		private double _tickOffset = double.NaN;
		/// <summary>
		/// 1 keeps every label; 0 or less hides labels entirely, which also keeps the modulo in
		/// drawLabelsEx from dividing by zero.
		/// </summary>
		private int _labelsGap = 1;
		protected string _labelFormat = "{0}";
		private int _numberOfTicks = NTICK_DEFAULT;
		private AxisScroll _axisScroll = new AxisScroll();
		/// <summary>
		/// Indices of major ticks whose labels passed the overlap test in the measuring pass; the
		/// drawing pass paints only these.
		/// </summary>
		private readonly List<int> _visiblePoints = new List<int>();
		#endregion

		#region Constructor

		/// <summary>
		/// Constructs an axis object.
		/// </summary>
		public Axis(ChartObject parent, AxisDirection axisDirection)
		{
			// A child axis stores None as its own direction, uses the parent as placement axis,
			// and appends itself to the parent's secondary list.
			if (parent is Axis parentAxis)
			{
				_parentAxis = parentAxis;
				_axisDirection = AxisDirection.None;
				_placementAxis = parentAxis;
				if (parentAxis._secondaryAxes == null)
					parentAxis._secondaryAxes = new AxesCollection();
				parentAxis._secondaryAxes.Add(this);
			}
			else
				_axisDirection = axisDirection;
		}

		#endregion

		#region Public properties

		public AxisDirection AxisDirection
		{
			// Secondary axes always report the parent's direction, and setting it on them throws.
			get { return _parentAxis == null ? _axisDirection : _parentAxis.AxisDirection; }

			set
			{
				if (_parentAxis != null)
					throw new InvalidOperationException();
				_axisDirection = value;
			}
		}

		/// <summary>
		/// Placed axes overwrite these values in Prepare, so this matters only for axes without a
		/// placement axis.
		/// </summary>
		public void SetWorldCoords(float x1, float x2)
		{
			_worldX1 = x1;
			_worldX2 = x2;
		}

		/// <summary>Automatic scale type.</summary>
		public AutoScaleType AutoScale
		{
			get { return _autoScale; }
			set { _autoScale = value; }
		}

		/// <summary>
		/// Forces axis labels (for category axis) to be drawn at bottom.
		/// </summary>
		public bool LabelsAtBottom
		{
			get { return _forceBottom; }
			set { _forceBottom = value; }
		}

		/// <summary>Minimal data value to plot.</summary>
		public double ActualMin
		{
			// When derived, this returns the placement axis's Min, which already follows that
			// axis's scroll window.
			get { return (_min.IsDerived && _placementAxis != null) ? _placementAxis.Min : _min.Value; }
			set
			{
				_min.Value = value;
				_min.IsDerived = false;
			}
		}

		/// <summary>Maximal data value to plot.</summary>
		public double ActualMax
		{
			get { return (_max.IsDerived && _placementAxis != null) ? _placementAxis.Max : _max.Value; }
			set
			{
				_max.Value = value;
				_max.IsDerived = false;
			}
		}

		/// <summary>Minimal data value to plot.</summary>
		public double Min
		{
			// When scrolling is enabled, the visible window replaces the actual range; ActualMin
			// stays the full range start.
			get { return Scroll.Enabled ? Scroll.ScrollPos : ActualMin; }
		}

		/// <summary>Maximal data value to plot.</summary>
		public double Max
		{
			get { return Scroll.Enabled ? Scroll.ScrollEnd : ActualMax; }
		}

		public bool IsMinDerived
		{
			get { return _min.IsDerived; }
			set
			{
				// Deriving needs an axis to derive from, so this is refused without one.
				if (value && _placementAxis == null)
					throw new ArgumentException("PlacementAxis is not specified");
				_min.IsDerived = value;
			}
		}

		public bool IsMaxDerived
		{
			get { return _max.IsDerived; }
			set
			{
				if (value && _placementAxis == null)
					throw new ArgumentException("PlacementAxis is not specified");
				_max.IsDerived = value;
			}
		}

		public bool IsPrimary => _placementAxis == null;
		public bool IsVertical => AxisDirection == AxisDirection.Y;

		public double Position
		{
			get { return _position; }
			set { _position = value; }
		}

		/// <summary>Axis title.</summary>
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>Axis title font properties.</summary>
		public ChartFont TitleFont
		{
			get { return _titleFont; }
			set { _titleFont = value; }
		}

		/// <summary>Major tick marks properties.</summary>
		public Tick MajorTick
		{
			get { return _majorTick; }
			set { _majorTick = value; }
		}

		/// <summary>Minor tick marks properties.</summary>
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

		/// <summary>Axis line properties.</summary>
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

		/// <summary>Tick label font properties.</summary>
		public ChartFont LabelFont
		{
			get { return _labelFont; }
			set { _labelFont = value; }
		}

		/// <summary>Tick label format.</summary>
		public string LabelFormat
		{
			get { return _labelFormat; }
			set { _labelFormat = value; }
		}

		/// <summary>If result is true labels and ticks are placed inside the axis.</summary>
		public bool IsAxisInside
		{
			get
			{
				// Secondary axes always follow the placement axis; their own _isAxisInside field
				// is not read here.
				if (IsPrimary)
					return _isAxisInside;
				else
					return PlacementAxis.IsAxisInside;
			}

			set { _isAxisInside = value; }
		}

		/// <summary>Defines how many labels will be skipped.</summary>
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

		/// <summary>
		/// The axis on which this axis is plotted. This may be null in which case
		/// the axis uses its absolute position.
		/// </summary>
		public Axis PlacementAxis
		{
			get { return _placementAxis; }
		}

		/// <summary>Specifies the start value on the placement axis.</summary>
		public double PlacementLocation
		{
			get { return _placementLocation; }
			set { _placementLocation = value; }
		}

		public double ActualPlacementStart
		{
			get
			{
				// For example, with a NaN location and a parent range of 0..100, the start is 0.
				return (double.IsNaN(PlacementLocation) && _placementAxis != null)
					? _placementAxis.Min // use range of the parent axis
					: PlacementLocation;
			}
		}

		public double ActualPlacementEnd
		{
			get
			{
				// A NaN length ends at the parent's Max; otherwise, for example, start 10 and
				// length 20 give 30.
				return (double.IsNaN(PlacementLength) && _placementAxis != null)
					? _placementAxis.Max // use range of the parent axis
					: ActualPlacementStart + PlacementLength;
			}
		}

		/// <summary>Determines the axis length.</summary>
		public double PlacementLength
		{
			get { return _placementLength; }
			set { _placementLength = value; }
		}

		public float WorldWidth
		{
			get { return _worldX2 - _worldX1; }
		}

		public float WorldX1 => _worldX1;
		public float WorldX2 => _worldX2;
		public StringArray Labels => _labels;

		/// <summary>Minimal amount of major ticks.</summary>
		public int NTicks
		{
			get { return _numberOfTicks; }
			// Values outside 0..100 are clamped, so 150 becomes 100 and -5 becomes 0.
			set { _numberOfTicks = Math.Min(MAX_NTICKS, Math.Max(0, value)); }
		}

		public AxisScroll Scroll
		{
			get { return _axisScroll; }
			set { _axisScroll = value; }
		}

		public bool Reversed => false;

		#endregion

		#region Convertation methods

		/// <summary>
		/// Clamps the value into the range whichever way Min and Max are ordered, then maps it
		/// linearly. For example, Min 0, Max 100 and world 50..250 give scale 2, so 25 maps to 100
		/// and 150 clamps to 250. With Min 100 and Max 0 the scale is -2, so 25 maps to
		/// (25-100)*-2+50 = 200.
		/// </summary>
		public virtual float ToWorldFromValue(double val)
		{
			if (Min > Max)
			{
				val = Math.Max(Max, Math.Min(Min, val));
			}
			else
			{
				val = Math.Min(Math.Max(val, Min), Max);
			}
			return (float)((val - Min) * _scaleFactor) + _worldX1;
		}

		/// <summary>
		/// Same clamping, but the value is measured from Max. With Min 0, Max 100, scale 2 and
		/// world start 50, the value 100 maps to 50 and 25 maps to -100.
		/// </summary>
		public virtual float ToWorldFromValueForSecondAxis(double val)
		{
			if (Min > Max)
			{
				val = Math.Max(Max, Math.Min(Min, val));
			}
			else
			{
				val = Math.Min(Math.Max(val, Min), Max);
			}
			return (float)((val - Max) * _scaleFactor) + _worldX1;
		}

		#endregion

		public Vector3d AxisWorldVector
		{
			get
			{
				switch (AxisDirection)
				{
					case AxisDirection.X:
						return Vector3d.OrtX;
					case AxisDirection.Y:
						return Vector3d.OrtY;
					case AxisDirection.Z:
						return Vector3d.OrtZ;
					default:
						// A secondary axis reports its parent's direction, so this is reached only
						// when the direction is None.
						return Vector3d.Zero;
				}
			}
		}

		/// <summary>
		/// Calculates layout for the axis.
		/// </summary>
		/// <param name="device">Device context.</param>
		public override void Prepare(Device device)
		{
			// Placed axes take their world span from the placement axis's mapping, which is why
			// parents prepare their secondaries only after computing their own scale factor.
			if (_placementAxis != null)
			{
				_worldX1 = _placementAxis.ToWorldFromValue(ActualPlacementStart);
				_worldX2 = _placementAxis.ToWorldFromValue(ActualPlacementEnd);
			}
			recalcScaleFactor();
			if (_secondaryAxes != null)
			{
				foreach (Axis axis in _secondaryAxes)
					axis.Prepare(device);
			}

			// Invisible axes still get their scroll range validated; only the layout measurement
			// is skipped, so _thickness keeps its previous value.
			_axisScroll.SetRange(ActualMin, ActualMax);
			_axisScroll.Validate();

			if (!Visible)
				return;
			calcLayout(device);
		}

		/// <summary>
		/// Converts data units to world units per unit of value. For example, range 0..50 over
		/// world 100..300 gives 4. A zero, NaN or infinite range gives 0, which maps every value to
		/// _worldX1.
		/// </summary>
		protected virtual void recalcScaleFactor()
		{
			double range = Max - Min;
			if (Double.IsInfinity(range) || Double.IsNaN(range))
				range = 0;

			if (range != 0)
				range = (_worldX2 - _worldX1) / range;

			if (Double.IsInfinity(range) || Double.IsNaN(range))
				range = 0;

			_scaleFactor = range;
		}

		#region Layout calculation

		/// <summary>
		/// Computes layout for the axis.
		/// </summary>
		/// <param name="device">Device context.</param>
		private void calcLayout(Device device)
		{
			// start from bottom and calculate axis layout

			float sz = 0;
			// Thickness is accumulated outward from the wall: wall weight, then, when labels sit
			// outside, secondary axes, line, ticks, labels, scroll bar and title.
			if (IsPrimary)
				sz += _adjacentWallWeight;

			_labelsExtent = 0;
			// Runs even when labels sit inside, because the drawing pass depends on the
			// _visiblePoints it collects.
			drawLabelsEx(device, ref _labelsExtent, false);

			if (AreLabelsOutsideChart)
			{
				if (_secondaryAxes != null)
				{
					// Secondary axes are drawn side by side from the same offset, so only the
					// thickest one adds to this axis.
					float secAxisMaxThickness = 0;
					foreach (Axis secAxis in _secondaryAxes)
						secAxisMaxThickness = Math.Max(secAxisMaxThickness, secAxis._thickness);
					sz += secAxisMaxThickness;
				}
				if (_line != null)
					sz += _line.Weight;
				sz += calcTicksExtent(device);
				sz += _labelsExtent;
				if (_axisScroll.Visible)
					sz += _axisScroll.Width;

				// The title is measured starting from the accumulated size, and its height is then
				// added.
				AxisPaintData pd = new AxisPaintData(sz);
				drawTitleEx(device, ref pd, false);
				sz += pd.Offset;
			}

			_thickness = sz;
		}

		/// <summary>Returns height of the axis ticks block.</summary>
		protected float calcTicksExtent(Device device)
		{
			// Minor and major ticks start at the same offset and overlap, so only the longer
			// length counts.
			float height = 0;
			if (_majorTick != null)
				height = _majorTick.TickLength;
			if (_minorTick != null && _minorTick.TickLength > height)
				height = _minorTick.TickLength;
			return height;
		}

		private bool AreLabelsVisible
		{
			get => Visible && LabelsGap > 0 && _majorTick.Step > 0 && _labelFont != null;
		}

		private bool AreLabelsOutsideChart
		{
			get => !IsAxisInside && (!_isAxisPositioned || _forceBottom);
		}

		#endregion

		#region Drawing

		/// <summary>Paints the axis.</summary>
		/// <param name="device">Device context.</param>
		protected override void draw(Device device)
		{
			// Positioned axes start at the position offset, positive when inside and negative when
			// outside; otherwise an outside primary axis starts past the wall line.
			float secondaryOffset = 0;
			if (_isAxisPositioned)
				secondaryOffset = IsAxisInside ? _positionOffset : -_positionOffset;
			else if (!IsAxisInside && IsPrimary)
				secondaryOffset = _adjacentWallWeight;

			AxisPaintData pd = new AxisPaintData(secondaryOffset);

			AxisPaintData pdSec;
			// AxisPaintData is a class, so the else branch makes pdSec and pd the same object and
			// every offset is shared. Only a positioned axis whose labels are forced to the bottom
			// draws its ticks, labels and title from a separate wall-side offset.
			if (_isAxisPositioned && _forceBottom)
			{
				float secondarySec = !IsAxisInside && IsPrimary
					? _adjacentWallWeight
					: 0;

				pdSec = new AxisPaintData(secondarySec);
			}
			else
				pdSec = pd;

			drawAxis(device, ref pd, ref pdSec);
		}

		/// <summary>Paints the axis.</summary>
		private void drawAxis(Device device, ref AxisPaintData pd, ref AxisPaintData pdSec)
		{
			if (!Visible)
				return;

			// The start/end pairs bracket this axis's drawing for zoom hit-testing; the bracket is
			// closed before the secondary axes and reopened afterwards so they are excluded.
			if (ControlMouseHandler != null)
				device.RegisteredDrawStart();

			// The scroll bar occupies the innermost band and pushes everything after it outward by
			// its width.
			if (_axisScroll.Visible)
			{
				RectangleF rect = new RectangleF(_worldX1, pd.AbsOffset, _worldX2 - _worldX1,
					_axisScroll.Width);
				_axisScroll.Draw(device, rect, this);
				pd.Offset += _axisScroll.Width;
			}
			drawAxisLine(device, ref pd);

			// Both tick sets start at the same offset; the block then advances by the longer tick
			// length.
			drawTickMarks(device, _minorTick, pdSec.AbsOffset);
			drawTickMarks(device, _majorTick, pdSec.AbsOffset);
			pdSec.Offset += calcTicksExtent(device);
			float labelsTickShift = pdSec.AbsOffset;
			drawLabelsEx(device, ref labelsTickShift, true);
			pdSec.Offset += _labelsExtent;

			if (_secondaryAxes != null)
			{
				if (ControlMouseHandler != null)
				{
					DrawParams zoomInfo = new DrawParams((int)MouseMode.Zooming, this );
					device.RegisteredDrawEnd(ControlMouseHandler, zoomInfo);
				}
				float inc = 0;
				// draw the secondary axes
				foreach (Axis axis in _secondaryAxes)
				{
					// Secondary axes lying wholly outside the actual range are skipped; for
					// example, with parent 0..100, a secondary spanning 100..150 is not drawn.
					if (axis.ActualPlacementStart >= ActualMax ||
					    axis.ActualPlacementEnd <= ActualMin)
						continue;

					// Each secondary axis starts right after this axis's labels, and the parent
					// then advances by the thickest one. When pd and pdSec are the same object,
					// this also moves the title past them.
					AxisPaintData secPd = new AxisPaintData(pdSec.AbsOffset);
					axis.drawAxis(device, ref secPd, ref secPd);
					inc = Math.Max(inc, secPd.Offset);
				}
				pd.Offset += inc;

				if (ControlMouseHandler != null)
					device.RegisteredDrawStart();
			}

			drawTitleEx(device, ref pdSec, true);
			if (ControlMouseHandler != null)
			{
				DrawParams zoomInfo = new DrawParams((int)MouseMode.Zooming, this );
				device.RegisteredDrawEnd(ControlMouseHandler, zoomInfo);
			}
		}

		/// <summary>Paints the axis line.</summary>
		private void drawAxisLine(Device device, ref AxisPaintData pd)
		{
			if (_line == null || _line.Style == LineStyle.Empty)
				return;

			var weight = _line.Weight;
			// Centres the line in its band; for example, weight 3 adds 1 to the offset.
			float crossness = pd.AbsOffset + (float)Math.Floor(weight / 2.0f);
			// For example, weight 1 gives arrow size max(1,2)*3 = 6, offset 2.4 and length 9, so
			// the line runs 11.4 past _worldX2 to the arrow tip.
			float arrowSize = ArrowType == ArrowType.None ? 0 : Math.Max((float)_line.Weight, 2) * 3;

			float arrowOffset = (arrowSize * 0.4F);
			float arrowLength = (arrowSize * 1.5f);

			Polyline axis = new Polyline(_line, new PointF(_worldX1, crossness),
				new PointF(_worldX2 + arrowOffset + arrowLength, crossness));
			device.Draw(axis);

			if (ArrowType != ArrowType.None)
			{
				PointF[] arrow = new PointF[]
				{
					new PointF(_worldX2 + arrowOffset, crossness + arrowSize/2),
					new PointF(_worldX2 + arrowOffset + arrowLength, crossness),
					new PointF(_worldX2 + arrowOffset, crossness - arrowSize/2)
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

			// Only the line weight is reserved across the axis; the arrow extends along it.
			pd.Offset += weight;
		}

		/// <summary>Paints the axis title.</summary>
		private void drawTitleEx(Device device, ref AxisPaintData pd, bool draw)
		{
			string title = getAxisTitle();
			if (!String.IsNullOrEmpty(title))
			{
				TextStyle titleStyle = _titleFont.ToGraphicsTextStyle();
				titleStyle.Anchor = TextAnchor.Center;
				Text titleText = new Text(titleStyle, PointF.Empty, title);
				SizeF title_sz = device.MeasureText(titleText).Bounds.Size;
				if (draw)
				{
					bool dontDraw = false;
					float axisTitleW = IsVertical ? title_sz.Height : title_sz.Width;
					// A title longer than the axis plus 3 units is shrunk in proportion. For
					// example, width 100 and title 150 give scale 100/151, so a 12-point font
					// becomes about 7.9 points, never below 1. If building the font fails, the
					// title is not drawn but its space is still reserved.
					if (axisTitleW > WorldWidth + 3)
					{
						float scale = WorldWidth / (axisTitleW + 1);
						Font font = TitleFont.SysFont;
						try
						{
							Font scaledFont = new Font(font.FontFamily, Math.Max(font.Size * scale, 1), font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
							titleStyle.Font = scaledFont;
						}
						catch
						{
							dontDraw = true;
						}
					}

					titleText.AnchorPoint = new PointF(
						WorldX1 + WorldWidth / 2,
						pd.AbsOffset + (IsVertical ? title_sz.Width : title_sz.Height) / 2);
					if (!dontDraw)
						device.Draw(titleText);
				}
				// Advances by the unscaled size so the offsets match what calcLayout measured.
				pd.Offset += IsVertical ? title_sz.Width : title_sz.Height;
			}
		}

		/// <summary>
		/// Finds the first tick at or after the scroll start and its index counted from ActualMin.
		/// For example, ActualMin 0, offset 0, Min 23 and step 10 give index 3 and value 30.
		/// Otherwise it returns Max + 1, so loops that run while the value is at most Max do
		/// nothing.
		/// </summary>
		internal void getFirstVisibleTick(Tick tick, out double tickValue, out int tickNumber)
		{
			tickNumber = 0;
			tickValue = ActualMin;

			if (this.ActualMin <= this.Min && tick.Step > 0)
			{
				double offset = getOffset(tick);
				tickNumber = (int)Math.Ceiling((Min - ActualMin - offset) / tick.Step);
				tickValue = ActualMin + offset + tickNumber * tick.Step;
			}
			else
				tickValue = Max + 1;
		}

		/// <summary>
		/// Returns the shift in [0, step) from ActualMin to the first tick. With a NaN TickOffset,
		/// ActualMin 3 and step 10, IEEERemainder(-3, 10) is -3, and adding the step gives 7, so
		/// the first tick is at 10. The adjustment is needed because IEEERemainder can return
		/// negatives even for positive inputs; for example, 7 gives -3.
		/// </summary>
		internal double getOffset(Tick tick)
		{
			double tickOffset = 0;
			if (tick.Step > 0)
			{
				tickOffset = double.IsNaN(TickOffset)
					? -ActualMin
					: TickOffset;
				tickOffset = Math.IEEERemainder(tickOffset, tick.Step);
				if (tickOffset < 0)
					tickOffset += tick.Step;
			}
			return tickOffset;
		}

		/// <summary>Paints the axis tick marks.</summary>
		private void drawTickMarks(Device device, Tick tick, float verticalOffset)
		{
			if (!tick.Visible || tick.Step <= 0 || tick.Line == null || tick.Line.Style == LineStyle.Empty ||
				tick.TickLength <= 0)
				return;

			Polyline tickLine = new Polyline(tick.Line, PointF.Empty, PointF.Empty);
			double pos;
			int tickNumber;
			getFirstVisibleTick(tick, out pos, out tickNumber);
			float prev_tick = float.MinValue;

			for (; pos <= Max; pos += tick.Step)
			{
				// Rounds to whole world units and skips any tick within 2 units of the last drawn
				// one.
				float x = (float)Math.Round(ToWorldFromValue(pos), 0);
				if (Math.Abs(prev_tick - x) < 2)
					continue;
				prev_tick = x;
				tickLine.Points = new PointF[]
				{
					new PointF(x, verticalOffset),
					new PointF(x, verticalOffset + tick.TickLength)
				};
				device.Draw(tickLine);
			}
		}

		/// <summary>
		/// With actuallyDraw false, this measures and selects labels; with true, it paints the
		/// selected ones. Either way it advances tickShift by the label block's thickness.
		/// </summary>
		private void drawLabelsEx(Device device,
			ref float tickShift, bool actuallyDraw)
		{
			if (!AreLabelsVisible)
				return;

			float maxLabelThickness = 0;
			TextStyle style = _labelFont.ToGraphicsTextStyle();

			PointF labelAnchorPoint = new PointF(0, tickShift);

			Text label = new Text(style, PointF.Empty, String.Empty);

			// In the measuring pass, second axes compute their anchor with the inside flag
			// temporarily inverted, then restore it.
			if (!actuallyDraw && _isSecondAxis)
			{
				_isAxisInside = !_isAxisInside;
				label.Style.Anchor = getTextAnchor(LabelFont.Angle);
				_isAxisInside = !_isAxisInside;
			}
			else
				label.Style.Anchor = getTextAnchor(LabelFont.Angle);


			// Calculate tick variables
			double tickStep = _majorTick.Step;

			// A reversed range walks downward with a negative step.
			bool isReversed = false;
			if (Min > Max)
			{
				tickStep = -tickStep;
				isReversed = true;
			}

			// Staggering alternates labels between two rows and applies only to unrotated labels.
			bool stagger = IsStaggerLabels && LabelFont.Angle == 0;

			double axisMax = ActualMax;
			if (!actuallyDraw)
			{
				// Font height at 96 dpi with 20% spacing, used by isLabelFeet to judge
				// rotated-label spacing.
				_labelFontHeight = LabelFont.SysFont.GetHeight(96) * 1.2;
				_visiblePoints.Clear();
				int valueIndex = 0;
				double lastPointX = double.MinValue;
				RectangleF lastRect = RectangleF.Empty;
				float prev_label = float.MinValue;
				// Starts from ActualMin rather than the scroll window, so the indices match those
				// getFirstVisibleTick returns in the drawing pass.
				double firstValue = getOffset(_majorTick) + ActualMin;
				for (var labelValue = firstValue;
				isReversed && labelValue >= axisMax || !isReversed && labelValue <= axisMax;
				labelValue += tickStep, ++valueIndex)
				{
					// Skip label if LableGap is specified.
					if (valueIndex % LabelsGap != 0)
						continue;

					labelAnchorPoint.X = getAnchorPointX(labelValue);
					if (Math.Abs(prev_label - labelAnchorPoint.X) < 2)
						continue;
					prev_label = labelAnchorPoint.X;
					label.TextValue = getPointLabel(valueIndex, labelValue);
					label.AnchorPoint = labelAnchorPoint;

					RectangleF labelRect = device.MeasureText(label).Bounds;

					// Accepted labels add their thickness, are recorded as visible, and widen
					// Margins by any overhang past WorldX1 or WorldX2.
					if (isLabelFeet(lastPointX, labelValue, lastRect, labelRect))
					{
						maxLabelThickness = Math.Max(maxLabelThickness, IsVertical ? labelRect.Width : labelRect.Height);

						_visiblePoints.Add(valueIndex);

						if (IsVertical)
						{
							if (labelAnchorPoint.X - labelRect.Bottom < WorldX1)
								Margins.Bottom = Math.Max(Margins.Bottom, WorldX1 - (labelAnchorPoint.X - labelRect.Bottom));
							if (labelAnchorPoint.X - labelRect.Top > WorldX2)
								Margins.Top = Math.Max(Margins.Top, (labelAnchorPoint.X - labelRect.Top) - WorldX2);
						}
						else
						{
							if (labelRect.Left < WorldX1)
								Margins.Left = Math.Max(Margins.Left, WorldX1 - labelRect.Left);
							if (labelRect.Right > WorldX2)
								Margins.Right = Math.Max(Margins.Right, labelRect.Right - WorldX2);
						}

						lastPointX = getAnchorPointX(labelValue);
						lastRect = labelRect;

						// Jumps ahead when the last two accepted labels are far apart:
						// (difference*4/5) - 10 steps, using integer arithmetic. A difference of
						// 20 skips 6 ticks; differences of 13 or less skip none.
						if (_visiblePoints.Count >= 2)
						{
							int distancePoints = (_visiblePoints[_visiblePoints.Count - 1] - _visiblePoints[_visiblePoints.Count - 2]) * 4 / 5 - NTICK_DEFAULT;
							if (distancePoints > 0)
							{
								labelValue += tickStep * distancePoints;
								valueIndex += distancePoints;
							}
						}
					}
				}
			}
			else
			{
				label.Style.Align = CalcTextAlignment(label.Style.Anchor);
				int valueIndex;
				double labelValue;
				getFirstVisibleTick(_majorTick, out labelValue, out valueIndex);
				// For categorical axes, steps back one tick when the first visible tick is more
				// than half a step past Min, so a partly visible category still gets a label. For
				// example, Min 2.3 with step 1 gives first tick 3, so 2 is used instead.
				if (labelValue < Max && this is CategoricalAxis && labelValue - Min > 0.5 * _majorTick.Step)
				{
					labelValue -= _majorTick.Step;
					--valueIndex;
				}
				float horMargin;
				bool turnoverFlag = false;
				// The thickness of the string "1" sets how far the second stagger row is shifted.
				label.TextValue = "1";
				var tmpRect = device.MeasureText(label).Bounds;
				horMargin = IsVertical ? tmpRect.Width : tmpRect.Height;
				for (; isReversed && labelValue >= Max ||
						!isReversed && labelValue <= Max; labelValue += tickStep, ++valueIndex)
				{
					if (valueIndex % LabelsGap != 0)
						continue;
					// Labels rejected in the measuring pass are never drawn, so this pass relies
					// on a prior Prepare.
					if (!_visiblePoints.Contains(valueIndex))
						continue;

					if (stagger)
					{
						labelAnchorPoint.Y = tickShift + (turnoverFlag ? horMargin : 0);
						turnoverFlag = !turnoverFlag;
					}

					labelAnchorPoint.X = getAnchorPointX(labelValue);
					label.AnchorPoint = labelAnchorPoint;

					label.TextValue = getPointLabel(valueIndex, labelValue);

					if (label.TextValue.Length != 0)
					{
						RectangleF labelRect = device.MeasureText(label).Bounds;
						// It's a hack to keep using existing methods that operate on horizontal rectangles,
						// simpler than refactoring.
						if (IsVertical)
							labelRect = new RectangleF(labelRect.X, labelRect.Y,
								labelRect.Height, labelRect.Width);

						maxLabelThickness = Math.Max(maxLabelThickness, IsVertical ? labelRect.Width : labelRect.Height);
						device.Draw(label);
					}
				}
			}

			// Two stagger rows take double the thickness.
			if (stagger)
				maxLabelThickness *= 2;
			tickShift += maxLabelThickness;
		}

		// calculates if the next label should be skipped (cannot be placed near to the current label)
		private bool isLabelFeet(double lastPointX, double currentValue, RectangleF lastRect, RectangleF currentValueRect)
		{
			// Uses the sine of the label angle relative to the axis. If the font height divided by
			// that sine is less than the anchor distance, rotated labels cannot collide. For
			// example, 90 degrees on a horizontal axis needs a distance greater than one line
			// height. At 0 degrees the sine is 0, and only the rectangle test applies.
			double adjacentAngleSinus = (Math.Sin(LabelFont.Angle * Math.PI / 180.0 - (IsVertical ? Math.PI / 2 : 0)));
			double distance = Math.Abs(getAnchorPointX(currentValue) - lastPointX);
			if (adjacentAngleSinus != 0 && Math.Abs(_labelFontHeight / adjacentAngleSinus) < distance)
				return true;
			if (!lastRect.IntersectsWith(currentValueRect))
				return true;
			return false;
		}

		protected TextAnchor getTextAnchor(float angle)
		{
			// The base anchor is always one of four, so the default index below is not reached.
			TextAnchor baseAnchor = IsVertical
				? (IsAxisInside ? TextAnchor.BottomMiddle : TextAnchor.TopMiddle)
				: (IsAxisInside ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft);

			int anchorTableIndx;
			switch (baseAnchor)
			{
				case TextAnchor.MiddleRight:
					anchorTableIndx = 0;
					break;
				case TextAnchor.TopMiddle:
					anchorTableIndx = 1;
					break;
				case TextAnchor.MiddleLeft:
					anchorTableIndx = 2;
					break;
				case TextAnchor.BottomMiddle:
					anchorTableIndx = 3;
					break;
				default:
					anchorTableIndx = -1;
					break;
			}

			// Normalises the angle into 0..360 before the row lookup; for example, 540 gives 180,
			// -30 gives 330 and -270 gives 90.
			if (angle >= 360 || angle < 0)
				angle = (float)(((angle % 360d) + 360d) % 360d);

			// For example, 0 gives row 0, 45 gives row 2, 50 gives row 3, and 359.5 gives row 15,
			// the last row.
			int sector = (int)Math.Floor(angle / 45);
			sector = sector * 2 + (Math.IEEERemainder(angle, 45) == 0 ? 0 : 1);

			return anchorCalcTable[sector, anchorTableIndx];
		}


		/// <summary>
		/// Left-edge anchors align text left, right-edge anchors align it right, and all others
		/// centre it.
		/// </summary>
		protected TextAlign CalcTextAlignment(TextAnchor textAnchor)
		{
			TextAlign textAlign = TextAlign.Center;
			switch (textAnchor)
			{
				case TextAnchor.TopLeft:
				case TextAnchor.MiddleLeft:
				case TextAnchor.BottomLeft:
					textAlign = TextAlign.Left;
					break;
				case TextAnchor.TopRight:
				case TextAnchor.MiddleRight:
				case TextAnchor.BottomRight:
					textAlign = TextAlign.Right;
					break;
				default:
					break;
			}
			return textAlign;
		}

		// Returns position of a point on the axis (y for vertical axis)
		protected virtual float getAnchorPointX(double value)
		{
			return ToWorldFromValue(value);
		}

		// Returns an axis title for usage in the axis title text.
		protected virtual string getAxisTitle()
		{
			return _title;
		}

		#endregion

		/// <summary>
		/// Returns the range of visible points.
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

		#region IDrawCoordReverser Members

		/// <summary>
		/// Inverts ToWorldFromValue; for example, with world start 50, scale 2 and Min 0, device
		/// 150 maps back to 50. Both coordinates use the same axis origin and scale.
		/// </summary>
		PointF IDrawCoordReverser.TransformDeviceToUser(PointF devicePoints)
		{
			return new PointF(
				(float)((devicePoints.X - _worldX1) / _scaleFactor + Min),
				(float)((devicePoints.Y - _worldX1) / _scaleFactor + Min));
		}

		#endregion


		#region AxisPaintData class

		/// <summary>
		/// A reference type, so one instance can be shared by pd and pdSec in draw. AbsOffset is
		/// the starting offset plus whatever each drawing step has added.
		/// </summary>
		private class AxisPaintData
		{
			public readonly float BaseOffset;
			public float Offset;

			public float AbsOffset => BaseOffset + Offset;

			public AxisPaintData(float baseOffset)
			{
				BaseOffset = baseOffset;
				Offset = 0;
			}
		}
		#endregion
	}
}
