/*
 * Holds the view models and views for chart axes and the coordinate system that hosts plot views.
 * _RectArea measures how far a point lies from a rectangle, along X, along Y or both. The axis
 * label models draw a filled polygon and rotated text from a precomputed RotateRect. _BaseAxisView
 * wraps an axis option and a scale, exposes option values as properties, measures title, tick and
 * category-group label sizes, and formats values. _CoordinateSystemView lays out its plot views,
 * then sorts their overlays into back and front lists; it renders back overlays, plots and front
 * overlays in that order, and hit-tests plot views from the last one to the first.
 */
using DataVisualization.core;
using DataVisualization.models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;

namespace DataVisualization
{
    /// <summary>
    /// Pairs a rectangle with the item it stands for, so the same object serves as a hit area and
    /// as a label anchor.
    /// </summary>
    internal class _RectArea : _IHitArea, _ILabelPoint
    {
        private RectangleF _rect;
        private object _item;

        public _RectArea(RectangleF rect, object item)
        {
            _rect = rect;
            _item = item;
        }

        public RectangleF rect
        {
            get
            {
                return _rect;
            }
        }

        public object item
        {
            get
            {
                return _item;
            }
        }

        /// <summary>
        /// Edges count as inside. For rect (0,0,10,10) the point (10,5) is contained because X
        /// equals Right.
        /// </summary>
        public bool contains(PointF pt)
        {
            RectangleF rt = this._rect;
            return pt.X >= rt.Left && pt.X <= rt.Right && pt.Y >= rt.Top && pt.Y <= rt.Bottom;
        }

        /// <summary>
        /// X returns |dx| and Y returns |dy|; any other option gives the Euclidean length. For
        /// (0,0) and (3,4) these are 3, 4 and 5.
        /// </summary>
        private double pointDistance(PointF pt1, PointF pt2, MeasureOption option)
        {
            float dx = pt2.X - pt1.X;
            float dy = pt2.Y - pt1.Y;
            if (option == MeasureOption.X)
            {
                return Math.Abs(dx);
            }
            else
            {
                if (option == MeasureOption.Y)
                {
                    return Math.Abs(dy);
                }
                else
                {
                    return Math.Sqrt((dx * dx) + (dy * dy));
                }
            }
        }

        /// <summary>
        /// A NaN coordinate means that axis is ignored: NaN X measures only along Y, and NaN Y only
        /// along X. Points inside the rectangle give 0. Points in a corner region are measured to
        /// the nearest corner; points beside a side get the straight gap to that side.
        /// </summary>
        public double distance(PointF pt)
        {
            MeasureOption option = MeasureOption.XY;
            // The X test comes first, so a point with both coordinates NaN is measured along Y.
            // NaN fails every comparison below, so it ends in the middle branch and returns 0.
            if (float.IsNaN(pt.X))
            {
                option = MeasureOption.Y;
            }
            else
            {
                if (float.IsNaN(pt.Y))
                {
                    option = MeasureOption.X;
                }
            }
            RectangleF rt = this._rect;
            // Worked example with rect (0,0,10,10): (-3,-4) is above-left and measures 5 to the
            // corner (0,0) under XY; (-3,5) is level with the rectangle and measures 3.
            if (pt.X < rt.Left)
            {
                if (pt.Y < rt.Top)
                {
                    return pointDistance(pt, new PointF(rt.Left, rt.Top), option);
                }
                else
                {
                    if (pt.Y > rt.Bottom)
                    {
                        return pointDistance(pt, new PointF(rt.Left, rt.Bottom), option);
                    }
                    else
                    {
                        // Under Y the point lies within the rectangle's vertical span, so it
                        // counts as touching.
                        if (option == MeasureOption.Y)
                        {
                            return 0;
                        }
                        return rt.Left - pt.X;
                    }
                }
            }
            else
            {
                if (pt.X > rt.Right)
                {
                    if (pt.Y < rt.Top)
                    {
                        return pointDistance(pt, new PointF(rt.Right, rt.Top), option);
                    }
                    else
                    {
                        if (pt.Y > rt.Bottom)
                        {
                            return pointDistance(pt, new PointF(rt.Right, rt.Bottom), option);
                        }
                        else
                        {
                            // Same as on the left side: a point level with the rectangle has no
                            // vertical gap.
                            if (option == MeasureOption.Y)
                            {
                                return 0;
                            }
                        }
                        // Horizontal gap from the right edge; for (13,5) against (0,0,10,10) this
                        // is 3.
                        return pt.X - rt.Right;
                    }
                }
                else
                {
                    // The point lies between Left and Right, so under X it counts as touching.
                    // Otherwise only the vertical gap to Top or Bottom remains.
                    if (option == MeasureOption.X)
                    {
                        return 0;
                    }
                    else
                    {
                        if (pt.Y < rt.Top)
                        {
                            return rt.Top - pt.Y;
                        }
                        else
                        {
                            if (pt.Y > rt.Bottom)
                            {
                                return (pt.Y - rt.Bottom);
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the rectangle's center; for (0,0,10,20) that is (5,10).
        /// </summary>
        public PointF getPoint()
        {
            return new PointF((float)(this.rect.Left + 0.5 * this.rect.Width), (float)(this.rect.Top + 0.5 * this.rect.Height));
        }
    }

    /// <summary>
    /// Measure, layout and render all have empty bodies, so an instance draws nothing.
    /// </summary>
    internal class _AxisGroupViewModel : _View
    {
        public _AxisGroupViewModel()
        {

        }

        public void _measure(IRender engine)
        {

        }

        public override void _layout(IRender engine, RectangleF rectangle)
        {

        }

        public override void _render(_RenderContext context)
        {

        }
    }

    /// <summary>
    /// Holds one axis label's value, text, tick settings and geometry. labelRect must be assigned
    /// before rendering or hit-testing, because both read it without a null check.
    /// </summary>
    internal class _AxisLabelViewModel : _View, IAxisLabelModel
    {
        /// <summary>
        /// The owning axis view is kept so that hover rendering can read the axis option's hover
        /// style.
        /// </summary>
        public _AxisLabelViewModel(_BaseAxisView axisView,
            TickMark majorTick,
            TickMark minorTick,
            options._LabelStyleOption labelStyle,
            options._StyleOption bg,
            options._LineStyleOption majorTickStyle,
            options._LineStyleOption minorTickStyle)
        {
            this.___axisView = axisView;
            this.majorTicks = majorTick;
            this.minorTicks = minorTick;
            this.labelStyle = labelStyle;
            this.backgroundStyle = bg;
            this.majorTickStyle = majorTickStyle;
            this.minorTickStyle = minorTickStyle;
        }
        /// <summary>
        /// Forwards to the _hover accessors inherited from _View. Its value decides whether
        /// ___renderLabel applies the hover style.
        /// </summary>
        public bool hover
        {
            get
            {
                return this._hover();
            }
            set
            {
                this._hover(value);
            }
        }
        public object value;
        public string label;
        public TickMark minorTicks;
        public TickMark majorTicks;
        public options._LabelStyleOption labelStyle;
        public options._StyleOption backgroundStyle;
        public options._LineStyleOption majorTickStyle;
        public options._LineStyleOption minorTickStyle;
        public RotateRect labelRect;
        public List<RotateLine> minorTickLines = new List<RotateLine>();
        public RotateLine majorTickLine;
        public bool hidden;
        public bool majorGrid;

        private _BaseAxisView ___axisView;

        public ElementType type { get { return ElementType.AxisLabel; } }

        /// <summary>
        /// The explicit interface member forwards to parent below, which returns null, so the label
        /// reports no parent either way.
        /// </summary>
        IModel IModel.parent { get { return parent; } }

        public IAxisModel parent { get { return null; } }

        protected _BaseAxisView _axisView()
        {
            return this.___axisView;
        }

        /// <summary>
        /// Applies the background style, then overrides its fill with the background color text, or
        /// "none" when no color is set. Then it draws labelRect's first four points as a polygon.
        /// beginTransform and restoreTransform bracket the style changes so they do not carry over
        /// to later drawing.
        /// </summary>
        private void ___renderBg(IRender engine)
        {
            engine.beginTransform();
            Utils._applyStyle(engine, this.backgroundStyle);
            // This second style goes on after the first, so its fill replaces any fill from
            // backgroundStyle.
            Utils._applyStyle(engine, new options._DataPointStyleOption
            {
                fill = this.backgroundStyle.backgroundColor != null ? this.backgroundStyle.backgroundColor.ToString() : "none"
            });
            List<double> xlist = new List<double>();
            List<double> ylist = new List<double>();
            for (int k = 0; k < 4; k++)
            {
                xlist.Add(this.labelRect.points[k].X);
                ylist.Add(this.labelRect.points[k].Y);
            }
            engine.drawPolygon(xlist, ylist);
            engine.restoreTransform();
        }

        /// <summary>
        /// Skips a null label. The hover style goes on after labelStyle so its values override. The
        /// text is drawn in a label class group, anchored and rotated about labelRect's left-bottom
        /// corner.
        /// </summary>
        private void ___renderLabel(IRender engine)
        {
            if (label != null)
            {
                engine.beginTransform();
                Utils._applyStyle(engine, this.labelStyle);
                if (this._hover())
                {
                    Utils._applyStyle(engine, _axisView()._option().hoverStyle);
                }
                engine.startGroup(Utils.___Constant_Core_Label_ClassName);
                // labelRect.angle is in radians and the engine takes degrees: π/2 becomes 90.
                engine.drawStringRotated(label, labelRect.leftBottom, labelRect.leftBottom, labelRect.angle * 180 / Math.PI);
                engine.endGroup();
                engine.restoreTransform();
            }
        }

        /// <summary>
        /// Draws the major tick only when major ticks are not None and a line exists. Minor ticks
        /// draw one line per entry in minorTickLines. Each set applies its default style first so
        /// the option style overrides it.
        /// </summary>
        private void ___renderTick(IRender engine)
        {
            if ((this.majorTicks != TickMark.None) && this.majorTickLine != null)
            {
                engine.beginTransform();
                Utils._applyStyle(engine, _defaultMajorTickStyle());
                Utils._applyStyle(engine, this.majorTickStyle);
                engine.drawLine(this.majorTickLine.startPoint.X, this.majorTickLine.startPoint.Y, this.majorTickLine.endPoint.X, this.majorTickLine.endPoint.Y, Utils.___Constant_Core_Tick_Major_ClassName);
                engine.restoreTransform();
            }
            if (this.minorTicks != TickMark.None)
            {
                engine.beginTransform();
                Utils._applyStyle(engine, _defaultMinorTickStyle());
                Utils._applyStyle(engine, this.minorTickStyle);
                for (int k = 0; k < this.minorTickLines.Count; k++)
                {
                    RotateLine rl = this.minorTickLines[k];
                    engine.drawLine(rl.startPoint.X, rl.startPoint.Y, rl.endPoint.X, rl.endPoint.Y, Utils.___Constant_Core_Tick_Minor_ClassName);
                }
                engine.restoreTransform();
            }
        }

        /// <summary>
        /// A hidden label returns before any drawing. The background is drawn before the text so
        /// the text lands on top.
        /// </summary>
        public override void _render(_RenderContext context)
        {
            if (hidden)
            {
                return;
            }
            IRender engine = context._render();
            ___renderBg(engine);
            ___renderLabel(engine);
        }

        /// <summary>
        /// Each call builds a new style object: NaN opacity, the core stroke, width 1 and no dash.
        /// </summary>
        protected options._LineStyleOption _defaultMajorTickStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        protected options._LineStyleOption _defaultMinorTickStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        protected options._LineStyleOption _defaultMajorGridStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        protected options._LineStyleOption _defaultMinorGridStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        /// <summary>
        /// Hit when the event point lies inside labelRect. This view is passed twice in the
        /// arguments, with an empty element-type list. Otherwise the base _View handles the test.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            PointF p = new PointF((float)mEvent.x, (float)mEvent.y);
            if(labelRect.contains(p))
            {
                return new HitTestEventArgs(p, this, null, this, new List<ElementType>(), null, null);
            }
            return base.onHitted(mEvent);
        }
    }

    /// <summary>
    /// Label model for a radial axis. It has extra angle and radius fields and draws the same
    /// background polygon and rotated text, with no hover step.
    /// </summary>
    internal class _RadialAxisViewModel : _View
    {
        public object value;
        public string label;
        public RotateRect labelRect;

        public double angle;
        public double radius;

        public RotateLine majorTickLine;
        public bool hidden;

        public TickMark minorTicks;
        public TickMark majorTicks;
        public options._LabelStyleOption labelStyle;
        public options._StyleOption backgroundStyle;
        public options._LineStyleOption majorTickStyle;
        public options._LineStyleOption minorTickStyle;
        public bool majorGrid;

        public List<RotateLine> minorTickLines = new List<RotateLine>();

        public _RadialAxisViewModel(TickMark majorTick,
            TickMark minorTick,
            options._LabelStyleOption labelStyle,
            options._StyleOption bg,
            options._LineStyleOption majorTickStyle,
            options._LineStyleOption minorTickStyle)
        {
            this.majorTicks = majorTick;
            this.minorTicks = minorTick;
            this.labelStyle = labelStyle;
            this.backgroundStyle = bg;
            this.majorTickStyle = majorTickStyle;
            this.minorTickStyle = minorTickStyle;
        }

        /// <summary>
        /// The background is drawn before the label so the text sits on top.
        /// </summary>
        public override void _render(_RenderContext context)
        {
            IRender engine = context._render();

            ___renderBg(engine);
            ___renderLabel(engine);
        }

        private void ___renderBg(IRender engine)
        {
            engine.beginTransform();
            Utils._applyStyle(engine, this.backgroundStyle);
            Utils._applyStyle(engine, new options._DataPointStyleOption
            {
                fill = this.backgroundStyle.backgroundColor != null ? backgroundStyle.backgroundColor.ToString() : "none"
            });
            List<double> xlist = new List<double>();
            List<double> ylist = new List<double>();
            for (int k = 0; k < 4; k++)
            {
                xlist.Add(this.labelRect.points[k].X);
                ylist.Add(this.labelRect.points[k].Y);
            }
            engine.drawPolygon(xlist, ylist);
            engine.restoreTransform();
        }

        /// <summary>
        /// The label group is opened before labelStyle is applied, and the text is rotated about
        /// labelRect's left-bottom corner, converted from radians to degrees.
        /// </summary>
        private void ___renderLabel(IRender engine)
        {
            if (label != null)
            {
                engine.beginTransform();
                engine.startGroup(Utils.___Constant_Core_Label_ClassName);
                Utils._applyStyle(engine, this.labelStyle);
                engine.drawStringRotated(label, labelRect.leftBottom, labelRect.leftBottom, labelRect.angle * 180 / Math.PI);
                engine.endGroup();
                engine.restoreTransform();
            }
        }
    }

    /// <summary>
    /// Orders X axes before any other type and treats axes of equal type as equal: X vs Y gives -1,
    /// Y vs X gives 1, Y vs Y gives 0. Sorting with it groups the X axes first. List.Sort is not
    /// stable, so axes of the same type may change their relative order.
    /// </summary>
    internal class BaseAxisViewComparer : IComparer<_BaseAxisView>
    {
        public int Compare(_BaseAxisView a, _BaseAxisView b)
        {
            if (a._type() == b._type())
            {
                return 0;
            }
            if (a._type() == AxisType.X)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Base view for an axis. It keeps the coordinate system, axis type and option; most public
    /// properties read the option on each access, so option changes show up at once. convert,
    /// _getMinNum, _getMaxNum, actualMin and actualMax dereference the scale, so a scale must be
    /// set through _scale before they are used.
    /// </summary>
    internal class _BaseAxisView : IHitTest, IAxisModel
    {
        public _BaseAxisView(_CoordinateSystemView coordinateSystemView, AxisType type, options._AxisOption option)
        {
            this.___coordinateSystemView = coordinateSystemView;
            this.___type = type;
            this.___option = option;
            // _createScale returns null here, so the axis starts with no scale.
            this.___scale = _createScale();
        }

        #region private field
        private _CoordinateSystemView ___coordinateSystemView;
        private options._AxisOption ___option;
        private AxisType ___type;
        private string ___title;
        private IAxisScale ___scale;
        #endregion
        #region protected field
        protected double _logBase;

        /// <summary>
        /// Shared comparer instance for sorting axes with X first.
        /// </summary>
        public static BaseAxisViewComparer Comparer = new BaseAxisViewComparer();

        /// <summary>
        /// Measurement constants. _TICK_LABEL_DISTANCE is added to each group label's extent in
        /// _getGrouplabelsHeight, and _TICK_OVERLAP is the starting overlap in
        /// _getTickHeightBelowAxis.
        /// </summary>
        public double _GRIDLINE_WIDTH = 0.25;
        public int _LINE_WIDTH = 1;
        public int _TICK_WIDTH = 1;
        public int _TICK_OVERLAP = 1;
        public int _TICK_LABEL_DISTANCE = 4;

        public static int MAX_MAJOR = 1000;
        public static int MAX_MINOR = 2000;

        protected string _labelAlign;
        protected SizeF _szTitle;

        protected static int _id = 0;
        protected string _name;

        /// <summary>
        /// Backing field of itemFormatter.
        /// </summary>
        protected Func<IRender, tValTextPosCls, tValTextPosCls> _ifmt;
        /// <summary>
        /// Time format that _formatValue uses on a time axis when the option has no format.
        /// </summary>
        protected string _tfmt;
        /// <summary>
        /// Set by _updateActualLimits; _getHeightOrdinal reads it to decide whether grouped
        /// category labels need room.
        /// </summary>
        protected ISiteModel _site;

        #endregion
        #region public field
        public RectangleF _axrect;
        public RectangleF _plotrect;
        public bool _isTimeAxis = false;
        public double _actualAngle;
        public SizeF _desiredSize;
        public SizeF _annoSize;
        public bool _hasOrigin;
        public object _vals;
        public double _measureSize;
        public List<IHitTest> _children;
        #endregion
        #region protected method

        protected List<_View> _layoutList = new List<_View>();
        /// <summary>
        /// One entry per group depth, each holding the largest label extent at that depth.
        /// _getHeightOrdinal adds the entries together.
        /// </summary>
        protected List<double> _axisLabelLineheightlist = new List<double>();
        protected tRect _offset = new tRect
        {
            left = 0,
            top = 0,
            right = 0,
            bottom = 0
        };
        #endregion
        #region public method
        /// <summary>
        /// NaN marks that no axis line position has been set.
        /// </summary>
        public double _axisLinePosition = double.NaN;
        public List<double> _allAxisLinePosition = new List<double>();

        public event EventHandler rangeChanged;
        public virtual RectangleF rectangle => rect;

        private bool? ___majorGrid;
        /// <summary>
        /// Returns an explicitly set value if there is one, else the option's majorGrid. Setting
        /// null falls back to the option again.
        /// </summary>
        public bool? majorGrid
        {
            get
            {
                if (___majorGrid.HasValue) { return ___majorGrid; }
                else { return _option().majorGrid; }
            }
            set { ___majorGrid = value; }
        }
        /// <summary>
        /// The setter stores only a changed value and raises no event.
        /// </summary>
        public string labelAlign
        {
            get
            {
                return _labelAlign;
            }
            set
            {
                if (value != _labelAlign)
                {
                    _labelAlign = value;
                }
            }
        }

        public Func<IRender, tValTextPosCls, tValTextPosCls> itemFormatter
        {
            get
            {
                return _ifmt;
            }
            set
            {
                if (_ifmt != value)
                {
                    _ifmt = value;
                }
            }
        }
        public tRect offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        public _CoordinateSystemView _coordinateSystemView()
        {
            return ___coordinateSystemView;
        }

        public options._AxisOption _option()
        {
            return ___option;
        }

        public AxisType _type()
        {
            return ___type;
        }

        public ElementType type => ElementType.Axis;

        IModel IModel.parent { get { return parent; } }

        public IPlotAreaModel parent { get { return null; } }

        /// <summary>
        /// With no argument it acts as a getter, and a non-null option title wins over the stored
        /// title. With arguments it stores the first one and returns the stored title. Example:
        /// after _title("A"), a later _title() still returns the option's title unless that title
        /// is null.
        /// </summary>
        public string _title(params string[] value)
        {
            if (value.Length == 0)
            {
                options._AxisOption option = _option();
                if (option.title == null)
                {
                    return ___title;
                }
                return option.title;
            }
            if (this.___title != value.FirstOrDefault())
            {
                ___title = value.FirstOrDefault();
            }
            return ___title;
        }
        protected IAxisScale _createScale()
        {
            return null;
        }

        /// <summary>
        /// With no argument it returns the current scale; otherwise it replaces the scale with the
        /// first argument and returns it.
        /// </summary>
        public IAxisScale _scale(params IAxisScale[] value)
        {
            if (value.Length == 0)
            {
                return ___scale;
            }
            ___scale = value.FirstOrDefault();
            return value.FirstOrDefault();
        }

        /// <summary>
        /// The class name passed to string measurement depends on whether this is an X axis.
        /// </summary>
        protected string _styleClassName()
        {
            return _type() == AxisType.X ? Utils.___Constant_Core_Axis_X_ClassName : Utils.___Constant_Core_Axis_Y_ClassName;
        }

        protected options._LineStyleOption _defaultLineStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        /// <summary>
        /// Like the other default style methods, it returns a new object each call, so changes by a
        /// caller do not affect later calls.
        /// </summary>
        protected options._LineStyleOption _defaultMajorTickStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        protected options._LineStyleOption _defaultMinorTickStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        protected options._LineStyleOption _defaultMajorGridStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        protected options._LineStyleOption _defaultMinorGridStyle()
        {
            return new options._LineStyleOption
            {
                opacity = double.NaN,
                stroke = Utils.___Constant_Core_Style_Stroke,
                strokeWidth = 1,
                strokeDasharray = null
            };
        }

        /// <summary>
        /// None gives no fixed side. Otherwise, Near puts X at the bottom and Y on the left, and
        /// Far puts them on the opposite sides.
        /// </summary>
        public virtual Position? getPosition()
        {
            if (position == AxisPosition.None)
            {
                return null;
            }
            if (_type() == AxisType.X)
            {
                return (position == AxisPosition.Near ? Position.Bottom : Position.Top);
            }
            if (_type() == AxisType.Y)
            {
                return (position == AxisPosition.Near ? Position.Left : Position.Right);
            }
            // Reached only for an axis type that is neither X nor Y.
            return null;
        }

        protected virtual void _overlapAxis()
        {
        }

        public void onRangeChanged(EventArgs e)
        {
            // Raising the event with no handlers attached does nothing.
            rangeChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Recurses into each group's children at depth+1 before measuring the group's own value
        /// text. For angle θ in degrees, the rotated extents are l = W·|cos| + H·|sin| along the
        /// axis and w = W·|sin| + H·|cos| across it. A NaN angle keeps the unrotated size. X axes
        /// use w and other axes use l, each plus _TICK_LABEL_DISTANCE. Example: 40×10 text at 90°
        /// gives w = 40, so an X axis records 44.
        /// </summary>
        protected void _getGrouplabelsHeight(IRender engine, List<_CategoriedDimensionGroup> groups, double angle, int depth)
        {

            string className = Utils.___Constant_Core_Label_ClassName; 
            int max = 0;
            int newdepth = depth + 1;
            for (int k = 0; k < groups.Count; k++)
            {
                if (groups[k] != null && groups[k]._children != null && groups[k]._children.Count > 0)
                {
                    _getGrouplabelsHeight(engine, groups[k]._children, angle, newdepth);
                }
                string str = groups[k]._value.ToString();

                var sz = engine.measureString(str, className, _styleClassName());
                float w = sz.Height;
                float l = sz.Width;
                if (!double.IsNaN(angle))
                {
                    var quad = angle * Math.PI / 180;
                    l = (float)(sz.Width * Math.Abs(Math.Cos(quad)) + sz.Height * Math.Abs(Math.Sin(quad)));
                    w = (float)(sz.Width * Math.Abs(Math.Sin(quad)) + sz.Height * Math.Abs(Math.Cos(quad)));
                }

                if (_type() == AxisType.X)
                {
                    if (max < w + _TICK_LABEL_DISTANCE)
                    {
                        // The cast truncates the measured float, so 12.7 plus 4 is stored as 16.
                        max = (int)w + _TICK_LABEL_DISTANCE;
                    }
                }
                else if (max < l + _TICK_LABEL_DISTANCE)
                {
                    max = (int)l + _TICK_LABEL_DISTANCE;
                }
            }
            // Pads the list with zeros so that the index depth exists; at depth 2 an empty list
            // gets three zeros.
            while (_axisLabelLineheightlist.Count < (depth + 1))
            {
                _axisLabelLineheightlist.Add(0);
            }
            // Keeps the larger value, so later calls can only grow an entry and never shrink it.
            if (_axisLabelLineheightlist[depth] < max)
            {
                _axisLabelLineheightlist[depth] = max;
            }
        }

        /// <summary>
        /// Returns the part of a tick that lies below the axis line: 0.5·(1+overlap)·size. With
        /// size 6, Outside gives 6, Cross gives 3, and Inside and None give 0.
        /// </summary>
        public double _getTickHeightBelowAxis(IRender engine, TickMark tick, double ticksize)
        {
            double height = 0;
            double tick_size = ticksize;
            int overlap = _TICK_OVERLAP;
            switch (tick)
            {
                case TickMark.None:
                    break;
                case TickMark.Outside:
                    overlap = 1;
                    break;
                case TickMark.Inside:
                    overlap = -1;
                    break;
                case TickMark.Cross:
                    overlap = 0;
                    break;
            }

            if (tick != TickMark.None)
                height += 0.5 * (1 + overlap) * tick_size;
            return height;
        }

        /// <summary>
        /// Applies the title style before measuring so its font sets the size, and caches that size
        /// in _szTitle. A null or empty title gives 0 and leaves _szTitle unchanged.
        /// </summary>
        public double _getTitleHeight(IRender engine)
        {
            string text = _title();
            if (text != null && text.Length > 0)
            {
                Utils._applyStyle(engine, this.titleStyle);
                _szTitle = engine.measureString(text, Utils.___Constant_Core_Title_ClassName, _styleClassName());
                return _szTitle.Height;
            }
            return 0;
        }

        /// <summary>
        /// Non-zero only for an ordinal site that is an _XCategorySiteModel with at least one group
        /// level. In that case it fills the per-depth heights and returns their sum; with depths 14
        /// and 20 it returns 34.
        /// </summary>
        public double _getHeightOrdinal(IRender engine, double angle)
        {
            if (_site != null && _site.isOrdinal)
            {
                if (_site is _XCategorySiteModel sites1 && sites1.groupLevels > 0)
                {
                    Utils._applyStyle(engine, this.style);
                    var groups = sites1.groups;
                    _getGrouplabelsHeight(engine, groups, angle, 0);

                    double max1 = 0;
                    for (int k = 0; k < _axisLabelLineheightlist.Count; k++)
                    {
                        max1 += _axisLabelLineheightlist[k];
                    }
                    return max1;
                }
            }
            return 0;
        }


        /// <summary>
        /// The base axis measures as 0, wrapped in a MultiType.
        /// </summary>
        public virtual MultiType _measure(IRender engine, double maxw)
        {
            return new MultiType((object)0);
        }

        /// <summary>
        /// An empty format becomes null. The value argument does not change the result here.
        /// </summary>
        protected virtual string _getformat(double? value = null)
        {
            if (string.IsNullOrEmpty(this._option().format))
            {
                return null;
            }
            return this._option().format;
        }

        /// <summary>
        /// Once the axis is marked as a time axis it stays one; otherwise it follows the site's
        /// data type. The site must be non-null unless the axis is already a time axis, because its
        /// dataType is read.
        /// </summary>
        public virtual void _updateActualLimits(ISiteModel site)
        {
            this._site = site;
            if (this._isTimeAxis==false)
            {
                _isTimeAxis = _site.dataType == DataType.DateTime;
            }
        }

        public virtual void _layout(IRender engine, RectangleF axisRect, RectangleF plotRect)
        {
        }

        public virtual void _render(_RenderContext context)
        {
        }

        /// <summary>
        /// Maps a data value through the current scale.
        /// </summary>
        public virtual double convert(double val, double maxValue = double.NaN, double minValue = double.NaN)
        {
            return (double)(_scale().value(val));
        }

        public virtual double _getMinNum()
        {
            return _scale().min;
        }

        public virtual double _getMaxNum()
        {
            return _scale().max;
        }

        /// <summary>
        /// Looks up the "Default" formatting plugin. On a time axis the value is wrapped in
        /// core.DateTime and formatted with the option format, or with _tfmt when the option format
        /// is empty. Other axes pass the option format as it is. Without the plugin, ToString is
        /// used.
        /// </summary>
        public string _formatValue(double val)
        {
            IStringFormatting formatting = plugins._Plugins._stringFormatting("Default");
            if (_isTimeAxis)
            {
                if (formatting != null)
                {
                    if (!string.IsNullOrEmpty(_option().format))
                    {
                        return formatting.format(_option().format, new core.DateTime(val));
                    }
                    return formatting.format(_tfmt, new core.DateTime(val));
                }
                return new core.DateTime(val).ToString();
            }
            if (formatting != null)
            {
                return formatting.format(_option().format, val);
            }
            return val.ToString();
        }

        public double labelAngle => _option().labelAngle;
        public bool reversed => _option().reversed;
        public AxisPosition position => _option().position;
        public options._TextStyleOption textStyle => _option().textStyle;
        public options._LabelStyleOption labelStyle => _option().labelStyle;
        public MultiType min => _option().min;
        public MultiType max => _option().max;
        public double origin => _option().origin;
        public RectangleF rect => this._axrect;
        /// <summary>
        /// A time axis returns the scale minimum wrapped in core.DateTime; other axes return the
        /// raw number.
        /// </summary>
        public object actualMin
        {
            get
            {
                if (_isTimeAxis)
                {
                    return new core.DateTime(_scale().min);
                }
                return _scale().min;
            }
        }
        public object actualMax
        {
            get
            {
                if (_isTimeAxis)
                {
                    return new core.DateTime(_scale().max);
                }
                return _scale().max;
            }
        }
        public double majorUnit => _option().majorUnit;
        public double minorUnit => _option().minorUnit;
        public string format => _option().format;
        public TickMark majorTicks => _option().majorTicks;
        public bool minorGrid => _option().minorGrid;
        public TickMark minorTicks => _option().minorTicks;
        public bool axisLine => _option().axisLine;
        public bool labels => _option().labels;
        public AxisOverlappingLabels overlappingLabels => this._option().overlappingLabels;
        /// <summary>
        /// A NaN log base in the option means base 10.
        /// </summary>
        public double logBase => !double.IsNaN(_option().logBase) ? _option().logBase : 10;
        public options._ValueScaleOption scale => _option().scale;
        public double majorTickSize => _option().majorTickSize;
        public double minorTickSize => _option().minorTickSize;
        public List<string> plots => _option().plots;
        public options._StyleOption style => _option().style;
        public options._LabelStyleOption titleStyle => _option().titleStyle;

        public options._LineStyleOption majorGridStyle => _option().majorGridStyle;

        public options._LineStyleOption minorGridStyle => _option().minorGridStyle;
        public options._LineStyleOption majorTickStyle => _option().majorTickStyle;

        public options._LineStyleOption minorTickStyle => _option().minorTickStyle;

        public options._LineStyleOption lineStyle => _option().lineStyle;
        #endregion

        /// <summary>
        /// The base axis reports no hit.
        /// </summary>
        internal virtual HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            return null;
        }
    }

    /// <summary>
    /// Axis label view holding text, tick value and placement (location, rotation center and
    /// degrees). Placement uses the pattern of a getter with no argument and a setter with one.
    /// </summary>
    internal class _AxisLabelView : _View
    {
        #region private field
        private _AxisView ___axisView;
        private string ___title;
        private object ___tick;
        private PointF ___location;
        private PointF ___center;
        private double ___degree;
        #endregion

        public _AxisLabelView(_AxisView axisView, string title, object tick)
        {
            this.___axisView = axisView;
            this.___title = title;
            this.___tick = tick;
        }

        public string _title()
        {
            return ___title;
        }

        public object _tick()
        {
            return ___tick;
        }

        /// <summary>
        /// With no argument it returns the stored location; otherwise it stores the first argument
        /// and returns it.
        /// </summary>
        public PointF _location(params PointF[] value)
        {
            if (value.Length == 0)
            {
                return ___location;
            }
            ___location = value.FirstOrDefault();
            return value.FirstOrDefault();
        }

        public PointF _center(params PointF[] value)
        {
            if (value.Length == 0)
            {
                return ___center;
            }
            ___center = value.FirstOrDefault();
            return value.FirstOrDefault();
        }

        public double _degree(params double[] value)
        {
            if (value.Length == 0)
            {
                return ___degree;
            }
            ___degree = value.FirstOrDefault();
            return value.FirstOrDefault();
        }
        protected _AxisView _axisView()
        {
            return ___axisView;
        }

        /// <summary>
        /// Draws only when the axis option enables labels. The text is anchored at _location and
        /// rotated by _degree about _center, between beginTransform and restoreTransform so the
        /// label style stays local.
        /// </summary>
        protected override void _renderContent(_RenderContext context)
        {
            options._AxisOption option = _axisView()._option();
            if (option.labels == true)
            {
                IRender engine = context._render();
                engine.beginTransform();
                Utils._applyStyle(engine, option.labelStyle);
                engine.drawStringRotated(_title(), _location(), _center(), _degree(), "", null);
                engine.restoreTransform();
            }
        }
    }

    /// <summary>
    /// Hosts the plot views of one coordinate system and the overlays they carry.
    /// </summary>
    internal class _CoordinateSystemView : _View
    {
        #region private field
        private _LayoutView ___layoutView;
        private List<_PlotView> ___plotViews = new List<_PlotView>();
        private List<_Overlay> ___frontlays = new List<_Overlay>();
        private List<_Overlay> ___backlays = new List<_Overlay>();
        #endregion

        public _CoordinateSystemView(_LayoutView layoutView)
        {
            this.___layoutView = layoutView;
        }

        /// <summary>
        /// Virtual; the base view reports "None".
        /// </summary>
        public virtual string type
        {
            get
            {
                return "None";
            }
        }

        protected virtual _LayoutView _layoutView()
        {
            return ___layoutView;
        }
        public _PlotAreaView _plotAreaView()
        {
            return _layoutView()._plotAreaView();
        }

        public virtual List<_PlotView> _plotViews()
        {
            return ___plotViews;
        }

        /// <summary>
        /// Plot views are laid out before overlays, and both use the same rectangle. Layout also
        /// rebuilds the overlay lists that rendering uses.
        /// </summary>
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            _layoutPlotViews(engine, rectangle);
            _layoutOverlays(engine, rectangle);
        }

        /// <summary>
        /// Back overlays, then plot views, then front overlays, so each group is drawn over the
        /// previous one. The overlay lists are filled only in _layoutOverlays, so rendering before
        /// any layout draws no overlays.
        /// </summary>
        protected override void _renderContent(_RenderContext context)
        {
            foreach (_Overlay olay in ___backlays)
            {
                olay._render(context);
            }

            foreach (_PlotView pv in _plotViews())
            {
                pv._render(context);
            }

            foreach (_Overlay olay in ___frontlays)
            {
                olay._render(context);
            }
        }

        #region protected method
        protected void _layoutPlotViews(IRender engine, RectangleF rectangle)
        {
            foreach (_PlotView pv in _plotViews())
            {
                pv._layout(engine, rectangle);
            }
        }

        /// <summary>
        /// The lists are cleared first so that repeated layouts do not add overlays twice. Any
        /// position other than Back goes to the front list. Each overlay is laid out against the
        /// whole rectangle passed in.
        /// </summary>
        protected void _layoutOverlays(IRender engine, RectangleF rectangle)
        {
            this.___frontlays.Clear();
            this.___backlays.Clear();
            foreach (_PlotView pv in this._plotViews())
            {
                if (pv.overlays != null)
                {
                    foreach (_Overlay olay in pv.overlays)
                    {
                        if (olay._position() == OverlayPosition.Back)
                        {
                            this.___backlays.Add(olay);
                        }
                        else
                        {
                            this.___frontlays.Add(olay);
                        }
                        olay._layout(engine, rectangle);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Tests plot views in reverse on a copied list, so the last one, which is drawn on top,
        /// answers first and the underlying list keeps its order. The first non-null result wins;
        /// null means no plot view was hit.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            HitTestEventArgs ret = null;

            var plotviews = _plotViews().ToList();
            plotviews.Reverse();
            if (plotviews != null)
            {
                foreach (var pv in plotviews)
                {
                    ret = pv.onHitted(mEvent);
                    if (ret != null)
                        break;
                }
            }
            return ret;
        }
    }


    /// <summary>
    /// Abstract horizontal axis that passes its option and scale straight to the _AxisView base.
    /// </summary>
    internal abstract class _HorizontalAxisView : _AxisView
    {
        public _HorizontalAxisView(options._AxisOption option, IAxisScale scale) : base(option, scale)
        {
        }
    }
}
