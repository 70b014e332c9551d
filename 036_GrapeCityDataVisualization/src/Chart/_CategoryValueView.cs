/*
 * Base view for one category value on an axis: it keeps the value, its point views, the region it
 * occupies and a scale position, and answers hit tests, tracker requests and interface queries.
 * Tracker options come from the owning axis view's definition, and each subclass turns an option
 * into a tracker for its own region shape through _getTrackerWithOption.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _CategoryValueView : ICategoryValueView, ICategoryValueModel, IQueryInterface
    {
        private readonly IAxisView _axisView;
        /// <summary>
        /// Stays 0 until _setTick is called, and only _getTick reads it.
        /// </summary>
        private double _tick;
        protected _BaseShape _region;
        protected readonly double _scaleValue;

        public ElementType type { get; private set; }

        public _CategoryValueView(DataValueType categoryValue, IAxisView axisView, List<IPointView> pointViews, _BaseShape region, double scaleValue)
        {
            value= categoryValue;
            type = ElementType.CategoryValue;
            _axisView = axisView;
            _region = region;
            _pointViews= pointViews;
            _scaleValue = scaleValue;
        }

        public List<IPointView> _pointViews { get; private set; }

        public bool contains(IPoint point)
        {
            return _ShapeUtil._shapeContainsPoint(_region, point);
        }

        /// <summary>
        /// Replaces the region used by contains and by any later tracker build.
        /// </summary>
        public void _layout(_BaseShape region)
        {
            _region = region;
        }

        // ICategoryValueView
        public IViewModel parent => _axisView;

        public double _getTick()
        {
            return _tick;
        }

        public void _setTick(double value)
        {
            _tick = value;
        }

        protected List<ITrackerOption> _trackersOption()
        {
            // With no axis view there are no tracker options, so _tracker returns an empty list.
            return _axisView != null ? _axisView._getDefinition()._option.trackers : new List<ITrackerOption>();
        }

        protected IPlotConfigTooltipOption _tooltipOption()
        {
            return _axisView != null ? _axisView._getDefinition()._option.tooltip : null;
        }

        public virtual Orientation _orientation => Orientation.Horizontal;

        // IShowTooltipModel
        public ITooltipContent _tooltipContent()
        {
            return null;
        }

        // IShowTrackerViewModel
        public List<ITracker> _tracker()
        {
            var trackers = new List<ITracker>();
            foreach (var trackerOption in _trackersOption())
            {
                // Subclasses return null for tracker types they don't handle; those options are
                // skipped instead of being added.
                var tracker = _getTrackerWithOption(trackerOption);
                if (tracker != null)
                {
                    ArrayExtension.push(trackers, tracker);
                }
            }
            return trackers;
        }

        protected virtual ITracker _getTrackerWithOption(ITrackerOption option)
        {
            return null;
        }

        // ICategoryValueModel
        public DataValueType value { get; private set; }
        /// <summary>
        /// Point views that are not IPointModel map to null and are then filtered out, so this list
        /// can be shorter than _pointViews.
        /// </summary>
        public List<IPointModel> points => ArrayExtension.filter(ArrayExtension.map(_pointViews, pointView =>
            pointView is IPointModel ? pointView as IPointModel : null
        ), pointModel =>
            pointModel != null
        );

        // IQueryInterface
        public IQueryInterface queryInterface(string name)
        {
            // Names are compared exactly and case-sensitively; any other name, including
            // ICategoryValueView, returns null.
            if (name == "ICategoryValueModel" || name == "IShowTooltipViewModel" || name == "IShowTrackerViewModel" || name == "IShowViewModel")
            {
                return this;
            }

            return null;
        }
    }
}
