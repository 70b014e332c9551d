/*
 * Computes evenly spaced numeric tick values for an axis range, and defines the tooltip and
 * tracker objects that charts use for point tooltips and highlight shapes. _NumberTicksGenerator
 * checks its range and count in the constructor, then builds ticks lazily on the first _ticks call
 * and caches them. The step is either a unit set through _setUnit or one derived from the range
 * and count and snapped to 1, 2 or 5 times a power of ten. Each concrete tracker draws between
 * beginTransform and restoreTransform, applying its default style and then the option's style, and
 * answers contains from a separate region rather than from the geometry it draws.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberTicksGenerator
    {
        private System.Nullable<double> _unit;
        /// <summary>
        /// Null until the first _ticks call; after that it is returned as is and never cleared.
        /// </summary>
        private System.Collections.Generic.List<double> _ticksCache;
        private readonly double _minimumValue;
        private readonly double _maximumValue;
        private readonly double _countValue;
        /// <summary>
        /// Thresholds on the step's leading factor, set once in the static constructor.
        /// </summary>
        private static readonly double _e10;
        private static readonly double _e5;
        private static readonly double _e2;
        public System.Nullable<double> _getUnit()
        {
            return this._unit;
        }
        /// <summary>
        /// Must be called before the first _ticks call to have any effect, because that call caches
        /// the ticks computed with whatever unit is set at that moment.
        /// </summary>
        public void _setUnit(System.Nullable<double> value)
        {
            (this._unit) = value;
        }
        public System.Collections.Generic.List<double> _ticks()
        {
            if (!((this._ticksCache) != null))
                (this._ticksCache) = (this)._calculateTicks((this)._minimum(), (this)._maximum());
            return this._ticksCache;
        }
        protected double _minimum()
        {
            return this._minimumValue;
        }
        protected double _maximum()
        {
            return this._maximumValue;
        }
        protected double _count()
        {
            return this._countValue;
        }
        /// <summary>
        /// Rejects an inverted range or a count of zero or less; an empty range (minimum equal to
        /// maximum) is allowed.
        /// </summary>
        public _NumberTicksGenerator(double minimum, double maximum, double count)
        {
            if (maximum < minimum)
            {
                throw new AssertError(ErrorCode.NumberTicksGenerator_Maximum_greater_than_minimun, maximum, minimum);
            }
            if (count <= 0)
            {
                throw new AssertError(ErrorCode.NumberTicksGenerator_Count_greater_than_0, count);
            }
            this._minimumValue = minimum;
            this._maximumValue = maximum;
            this._countValue = count;
        }
        /// <summary>
        /// Counts the multiplications by ten needed to bring a value in (1e-38, 1) up to at least
        /// 1, for example 0.05 -&gt; 0.5 -&gt; 5 gives 2. Values of 1 or more, negative values and
        /// values at or below 1e-38 give 0.
        /// </summary>
        private double _decimalPlaces(double value)
        {
            if (value == 0)
                return 0;
            var places = 0;
            while (1e-38 < value && value < 1)
            {
                value *= 10;
                places += 1;
            }
            return places;
        }
        protected System.Collections.Generic.List<double> _calculateTicks(double minimum, double maximum)
        {
            var ticks = new System.Collections.Generic.List<double>();
            // An empty range gives a single tick. This also avoids deriving a unit from a zero
            // span.
            if (minimum == maximum)
            {
                ticks.push(minimum);
                return ticks;
            }
            var unit = (this)._getUnit();
            if (!((unit).HasValue))
                (unit) = (this)._calculateUnit(minimum, maximum, (this)._count());
            var decimals = (this)._decimalPlaces((double)unit);
            // The range is widened outward to whole multiples of the unit. For example, with
            // minimum 3, maximum 47 and unit 10, start is 0 and end is 50, giving ticks 0, 10, 20,
            // 30, 40 and 50.
            var start = Math.floor(minimum / (double)unit) * (double)unit;
            var end = Math.ceil(maximum / (double)unit) * (double)unit;
            // Each value is rounded to the unit's decimal places so repeated addition does not
            // drift. Without it, 0.1 + 0.2 would give 0.30000000000000004, which could also push
            // the last tick past the rounded end and drop it.
            var current = this._round(start, decimals);
            unit = this._round((double)unit, decimals);
            // The end is compared after the same rounding so the final multiple is kept.
            while (current <= this._round(end, decimals))
            {
                ticks.push(current);
                current = this._round(current + (double)unit, decimals);
            }
            return ticks;
        }
        /// <summary>
        /// Rounds by formatting the value to a fixed number of decimals and parsing that text back
        /// into a number.
        /// </summary>
        private double _round(double value, double decimals)
        {
            return (Functions.parseFloat(value.toFixed(decimals)));
        }
        private double _calculateUnit(double minimum, double maximum, double count)
        {
            if (maximum < minimum)
            {
                throw new AssertError(ErrorCode.NumberTicksGenerator_Maximum_greater_than_minimun, maximum, minimum);
            }
            if (count <= 0)
            {
                throw new AssertError(ErrorCode.NumberTicksGenerator_Count_greater_than_0, count);
            }
            // rawStep is the span divided evenly by count. step is the largest power of ten not
            // above it, since log(x)/LN10 is the base-10 logarithm. error is therefore the leading
            // factor in [1, 10).
            var rawStep = (maximum - minimum) / count;
            double step = Math.pow(10, Math.floor((Math.log(rawStep) / Math.LN10)));
            double error = rawStep / step;
            // Snaps the leading factor to the nearest of 1, 2, 5 or 10 on a log scale. For minimum
            // 3, maximum 47 and count 5: rawStep 8.8, power 1, error 8.8 >= 7.07, so the step
            // becomes 10.
            if (error >= _e10)
                step *= 10;
            else if (error >= _e5)
                step *= 5;
            else if (error >= _e2)
                step *= 2;
            return step;
        }
        static _NumberTicksGenerator()
        {
            // Each threshold is the geometric mean of two neighbouring step factors: sqrt(5*10),
            // sqrt(2*5) and sqrt(1*2).
            _e10 = Math.sqrt(50);
            _e5 = Math.sqrt(10);
            _e2 = Math.sqrt(2);
        }
    }
    /// <summary>
    /// Tooltip info for one data point. The HTML is built by the point view from its own tooltip
    /// value, and queryInterface calls go to the point view as well.
    /// </summary>
    public class _DataPointTooltipInfo : ITooltipInfo, IQueryInterface
    {
        private readonly IPointView _pointView;

        public _DataPointTooltipInfo(IPointView pointView)
        {
            this._pointView = pointView;
        }

        public string html()
        {
            return this._pointView._createTooltipHtmlContent(this._pointView.tooltip);
        }

        public IQueryInterface queryInterface(string name)
        {
            return this._pointView.queryInterface(name);
        }
    }
    /// <summary>
    /// Text and style pair fixed at construction; the private setters allow no later change.
    /// </summary>
    public class _TextTooltipContent : ITextTooltipContent
    {
        public IStyle style
        {
            get
            {
                return this._style;
            }
            private set
            {
                this._style = value;
            }
        }
        private IStyle _style;
        public string text
        {
            get
            {
                return this._text;
            }
            private set
            {
                this._text = value;
            }
        }
        private string _text;

        public _TextTooltipContent(string text, IStyle style)
        {
            this.text = text;
            this.style = style;
        }
    }

    /// <summary>
    /// Rectangle highlight. It draws at the given location and size, but hit testing uses the
    /// separate region rectangle.
    /// </summary>
    public class _CartesianTrackArea : _TrackArea
    {
        private readonly IPoint _location;
        private readonly ISize _size;
        private readonly IRectangle _region;
        public _CartesianTrackArea(GrapeCity.DataVisualization.Options.ITrackerOption option, IPoint location, ISize size, IRectangle region)
            : base(option)
        {
            this._location = location;
            this._size = size;
            this._region = region;
        }
        public override void draw(IRender render)
        {
            GrapeCity.DataVisualization.Options.ITrackerOption curOption = this.option;
            render.beginTransform();
            // The default fill goes on first so the option's style, applied next, can replace it.
            _StyleUtility._applyFillStyle(render, this._getDefaultStyle());
            _OptionUtility._applyFillStyleFromStyleOption(render, curOption.style);
            render.drawRect(this._location.x, this._location.y, this._size.width, this._size.height, null, null);
            render.restoreTransform();
        }
        public override bool contains(IPoint pt)
        {
            return this._region.contains(pt);
        }
    }
    /// <summary>
    /// Donut-sector highlight. It draws the area shape, while contains tests the region shape.
    /// </summary>
    public class _RadialTrackArea : _TrackArea
    {
        private readonly _DonutShape _region;
        private readonly _DonutShape _area;
        public _RadialTrackArea(GrapeCity.DataVisualization.Options.ITrackerOption option, _DonutShape area, _DonutShape region)
            : base(option)
        {
            this._region = region;
            this._area = area;
        }
        public override void draw(IRender render)
        {
            _DonutShape area = this._area;
            render.beginTransform();
            _StyleUtility._applyFillStyle(render, this._getDefaultStyle());
            GrapeCity.DataVisualization.Options.ITrackerOption curOption = this.option;
            _OptionUtility._applyFillStyleFromStyleOption(render, curOption.style);
            render.drawDonut(area.center.x, area.center.y, area.radius, area.innerRadius, area.startAngle, area.sweepAngle, null, null);
            render.restoreTransform();
        }
        public override bool contains(IPoint point)
        {
            return this._region._shapeContainsPoint(point);
        }
    }
    /// <summary>
    /// Base for filled trackers; it supplies a shared default fill style.
    /// </summary>
    public abstract class _TrackArea : _Tracker
    {
        private IStyle _defaultStyle;
        public _TrackArea(GrapeCity.DataVisualization.Options.ITrackerOption option)
            : base(option)
        {

        }



        /// <summary>
        /// Built on first use from 0.1 and black, then reused on every later draw.
        /// </summary>
        protected IStyle _getDefaultStyle()
        {
            if (!((this._defaultStyle) != null))
                (this._defaultStyle) = _StyleUtility._buildFillStyle(0.1, "rgb(0, 0, 0)");
            return this._defaultStyle;
        }
    }
    /// <summary>
    /// Holds the tracker option. By default it draws nothing and contains no point, so a subclass
    /// must override both to be visible and hit-testable.
    /// </summary>
    public abstract class _Tracker : ITracker
    {
        public GrapeCity.DataVisualization.Options.ITrackerOption option
        {
            get
            {
                return this._option;
            }
            private set
            {
                this._option = value;
            }
        }
        private GrapeCity.DataVisualization.Options.ITrackerOption _option;

        public _Tracker(GrapeCity.DataVisualization.Options.ITrackerOption option)
        {
            this.option = option;
        }

        public virtual void draw(IRender render)
        { }
        public virtual bool contains(IPoint pt)
        {
            return false;
        }
    }
    /// <summary>
    /// Straight segment between two points, with hit testing against a rectangle.
    /// </summary>
    public class _CartesianTrackLine : _TrackLine
    {
        private readonly IPoint _p1;
        private readonly IPoint _p2;
        private readonly IRectangle _region;
        public _CartesianTrackLine(GrapeCity.DataVisualization.Options.ITrackerOption option, IPoint p1, IPoint p2, IRectangle region)
            : base(option)
        {
            this._p1 = p1;
            this._p2 = p2;
            this._region = region;
        }

        public override void draw(IRender render)
        {
            GrapeCity.DataVisualization.Options.ITrackerOption curOption = this.option;
            render.beginTransform();
            // A stroke default is used here rather than a fill, and the option's line style is
            // layered on top.
            _StyleUtility._applyStrokeStyle(render, this._getDefaultStyle());
            _OptionUtility._applyLineStyleFromStyleOption(render, curOption.style);
            render.drawLine(this._p1.x, this._p1.y, this._p2.x, this._p2.y, null, null);
            render.restoreTransform();
        }
        public override bool contains(IPoint pt)
        {
            return this._region.contains(pt);
        }
    }
    /// <summary>
    /// Circular-arc highlight around a centre, hit-tested against the given region shape.
    /// </summary>
    public class _RadialTrackLine : _TrackLine
    {
        private readonly double _cx;
        private readonly double _cy;
        private readonly double _radius;
        private readonly double _startAngle;
        private readonly double _sweep;
        private readonly _BaseShape _region;
        public _RadialTrackLine(GrapeCity.DataVisualization.Options.ITrackerOption option, double cx, double cy, double radius, double startAngle, double sweep, _BaseShape region)
            : base(option)
        {
            this._cx = cx;
            this._cy = cy;
            this._radius = radius;
            this._startAngle = startAngle;
            this._sweep = sweep;
            this._region = region;
        }
        public override void draw(IRender render)
        {
            GrapeCity.DataVisualization.Options.ITrackerOption curOption = this.option;
            render.beginTransform();
            _StyleUtility._applyStrokeStyle(render, this._getDefaultStyle());
            // Fill is cleared so only the stroke of the arc shows.
            render.fill = _CssColor._none();
            _OptionUtility._applyLineStyleFromStyleOption(render, curOption.style);
            var distance = this._radius;
            // Passing the same value as outer and inner radius gives a ring of zero width, so the
            // donut call traces just the arc from startAngle over sweep.
            render.drawDonut(this._cx, this._cy, distance, distance, this._startAngle, this._sweep, null, null);
            render.restoreTransform();
        }
        public override bool contains(IPoint point)
        {
            return this._region._shapeContainsPoint(point);
        }
    }
    /// <summary>
    /// Straight segment like _CartesianTrackLine. Hit testing is delegated to an arbitrary shape,
    /// and fill is cleared before drawing.
    /// </summary>
    public class _TrackStraightLine : _TrackLine
    {
        private readonly IPoint _p1;
        private readonly IPoint _p2;
        private readonly _BaseShape _region;
        public _TrackStraightLine(GrapeCity.DataVisualization.Options.ITrackerOption option, IPoint p1, IPoint p2, _BaseShape region)
            : base(option)
        {
            this._p1 = p1;
            this._p2 = p2;
            this._region = region;
        }
        public override void draw(IRender render)
        {
            var p1 = this._p1;
            render.beginTransform();
            _StyleUtility._applyStrokeStyle(render, this._getDefaultStyle());
            render.fill = _CssColor._none();
            GrapeCity.DataVisualization.Options.ITrackerOption curOption = this.option;
            _OptionUtility._applyLineStyleFromStyleOption(render, curOption.style);
            IPoint p2 = this._p2;
            render.drawLine(p1.x, p1.y, p2.x, p2.y, null, null);
            render.restoreTransform();
        }
        public override bool contains(IPoint point)
        {
            return this._region._shapeContainsPoint(point);
        }
    }
    /// <summary>
    /// Base for line trackers; it supplies a shared default stroke style.
    /// </summary>
    public abstract class _TrackLine : _Tracker
    {
        private IStyle _defaultStyle;
        public _TrackLine(GrapeCity.DataVisualization.Options.ITrackerOption option)
            : base(option)
        {

        }



        /// <summary>
        /// Built on first use from width 1, black and 1, then reused on every later draw.
        /// </summary>
        protected IStyle _getDefaultStyle()
        {
            if (!((this._defaultStyle) != null))
                (this._defaultStyle) = _StyleUtility._buildStrokeStyle(1, "rgb(0, 0, 0)", 1, null, default(System.Nullable<bool>));
            return this._defaultStyle;
        }
    }
    /// <summary>
    /// Traversal context that carries a single contained flag, backed by _flag.
    /// </summary>
    public class _ContainTraverseContext : _TraverseContext, IContainTraverseContext
    {
        public bool _contained
        {
            get
            {
                return this._flag;
            }
            set
            {
                this._flag = value;
            }
        }
        private bool _flag;

        public _ContainTraverseContext()
        {
            // Starts false, so the flag stays false unless it is set during traversal.
            this._contained = false;
        }
    }
}
