/*
 * Lays out a polar plot area and maps polar values (radius, radian) to screen points around a
 * stored center. During layout, _layoutContent asks a plugin-chosen or default layout policy for
 * the plot's logical rectangle, then keeps its center and half its shorter side as _center and
 * _radius. _toPoint reads _center, which stays null from construction until the first layout, so
 * points can only be computed after _layoutContent has run.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PolarCoordinateSystemView<TDefinition> : _BaseCoordinateSystemView<ILayoutView, TDefinition, IPlotListView>, IPolarCoordinateSystemView where TDefinition : IPolarCoordinateSystemDefinition
    {
        private double _radius;
        private IPoint _center;

        /// <summary>
        /// Rebuilt on every call: the built-in builder collection chooses a policy from the plot
        /// area's plugin options, and when it returns null the default polar policy is used.
        /// </summary>
        private ICoordinateSystemViewLayoutPolicy _coordinateSystemViewLayoutPolicy()
        {
            List<Options.IConfigPluginOption> plugins = _definition._plotAreaOption.plugins;
            PluginCollection pluginCollection = _definition._pluginCollection;
            ICoordinateSystemViewLayoutPolicy coordinateSystemLayoutPolicy = _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection._defaultBuildInCoordinateSystemLayoutBuilderCollection()._coordinateSystemLayoutPolicy(this, plugins, pluginCollection);
            return coordinateSystemLayoutPolicy != null ? coordinateSystemLayoutPolicy : new _DefaultPolarCoordinateSystemViewLayoutPolicy();
        }

        public _PolarCoordinateSystemView(ILayoutView ownerView, TDefinition definition) : base(ownerView, definition)
        {
            _radius = 0;
            this._center = null;
        }

        protected override IPlotListView _createPlotListView()
        {
            return new _PlotListView<ICoordinateSystemView>(this);
        }

        public double _getRadius()
        {
            return _radius;
        }

        public IPoint _getCenter()
        {
            return _center;
        }

        /// <summary>
        /// The radian is shifted back by Math.PI / 16 before the cosine and sine are taken, the
        /// same shift _adjustPolarCoordinateRadian applies. For example, radius 10 at radian
        /// Math.PI / 16 gives angle 0 and the point (center.x + 10, center.y).
        /// </summary>
        public IPoint _toPoint(IPolarCoordinateValue polarCoordinateValue)
        {
            double radius = polarCoordinateValue._radius;
            double radian = polarCoordinateValue._radian - Math.PI / 16;
            return new _Point(radius * Math.cos(radian) + _center.x, radius * Math.sin(radian) + _center.y);
        }

        public IPolarCoordinateValue _adjustPolarCoordinateRadian(IPolarCoordinateValue polarCoordinateValue)
        {
            return new _PolarCoordinateValue(polarCoordinateValue._radius,
                polarCoordinateValue._radian - Math.PI / 16);
        }

        /// <summary>
        /// Adds or subtracts _Utility._PI2 until the value lies in [0, _Utility._PI2). For example,
        /// -1 becomes _Utility._PI2 - 1. NaN fails both tests and is returned unchanged.
        /// </summary>
        public double _normalizeRadian(double value)
        {
            while (value < 0 || value >= _Utility._PI2)
            {
                if (value < 0)
                {
                    value += _Utility._PI2;
                }

                if (value >= _Utility._PI2)
                {
                    value -= _Utility._PI2;
                }
            }

            return value;
        }

        public void _setRadius(double value)
        {
            if (_radius != value)
            {
                _radius = value;
            }
        }

        public void _setCenter(IPoint value)
        {
            // The center is compared by reference, so an equal point held in a different object
            // still replaces it.
            if (_center != value)
            {
                _center = value;
            }
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _updateRectangle(rectangle);

            IRectangle logicRect;

            // The policy is given the full rectangle, and only the logical plot rectangle from its
            // result is kept.
            logicRect = _coordinateSystemViewLayoutPolicy()._layoutCoordinateSystem(render, rectangle, context, this)._plotLogicRect;

            base._layoutContent(render, rectangle, context);
            // Center and radius are set after the base layout. A 300 by 200 logical rectangle
            // gives a radius of 100.
            _center = logicRect.center;
            _radius = Math.min(logicRect.width, logicRect.height) / 2; // 半径
        }
    }

    internal class _PolarCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public static readonly _PolarCoordinateSystemViewBuilder _defaultBuilder = new _PolarCoordinateSystemViewBuilder();

        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition definition)
        {
            // The definition is cast with as, so a definition that is not polar reaches the view
            // as null.
            return new _PolarCoordinateSystemView<IPolarCoordinateSystemDefinition>(ownerView, definition as IPolarCoordinateSystemDefinition);
        }
    }
}
