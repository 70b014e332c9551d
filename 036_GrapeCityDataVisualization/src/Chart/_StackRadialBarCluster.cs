/*
 * Gives a stacked cluster on a radial bar plot its arc geometry by reading it from the cluster's
 * outermost points. The center comes from the top point. Start angle, radius and inner radius come
 * from the top or the bottom point, depending on which axis is reversed. The sweep is either the
 * top point's sweep or the sum of all visible sweeps. Label coordinates are placed either on the
 * bar that spans a given angle or on a circle around the center.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StackRadialBarCluster : _StackClusterView, IStackRadialBarCluster
    {
        public _StackRadialBarCluster(IBarCartesianPlotView plotview, List<ICartesianPointView> cluster) : base(plotview, cluster)
        {
        }

        public IPoint _center()
        {
            return (this._top() as IBarRadialCartesianPointView)._getCenter();
        }

        /// <summary>
        /// With the vertical axis reversed, the top point's start angle is used; otherwise the
        /// bottom point's is used.
        /// </summary>
        public double _startAngle()
        {
            if (this._plotView()._verticalAxisView()._scaleModel._getReversed() == true)
            {
                return (this._top() as IBarRadialCartesianPointView)._getStartAngle();
            }
            else
            {
                return (this._bottom() as IBarRadialCartesianPointView)._getStartAngle();
            }
        }


        /// <summary>
        /// Radius and inner radius read opposite ends. Normally the radius comes from the top point
        /// and the inner radius from the bottom point, and these swap when the horizontal axis is
        /// reversed.
        /// </summary>
        public double _radius()
        {
            if (this._plotView()._horizontalAxisView()._scaleModel._getReversed() == true)
            {
                return (this._bottom() as IBarRadialCartesianPointView)._getRadius();
            }
            else
            {
                return (this._top() as IBarRadialCartesianPointView)._getRadius();
            }
        }

        public double _innerRadius()
        {
            if (this._plotView()._horizontalAxisView()._scaleModel._getReversed() == true)
            {
                return (this._top() as IBarRadialCartesianPointView)._getInnerRadius();
            }
            else
            {
                return (this._bottom() as IBarRadialCartesianPointView)._getInnerRadius();
            }
        }

        /// <summary>
        /// With swapped axes, only the top point's sweep is returned. Otherwise the visible points'
        /// sweeps are added; for example, 0.5 and 0.25 give 0.75.
        /// </summary>
        public double _sweep()
        {
            if (_plotView()._isSwapedAxes() == true)
            {
                return (_top() as IBarRadialCartesianPointView)._getSweep();
            }
            var result = 0.0;
            foreach (var item in _points())
            {
                result += (item as IBarRadialCartesianPointView)._getSweep();
            }
            return result;
        }

        public IPoint _getPointCoordOnStackRadialBarCluster(double pointAngle, double pointRadius)
        {
            IPoint point = null;
            // A radius of 0 is replaced by 70.
            if (pointRadius == 0)
            {
                pointRadius = 70;
            }
            // With a point space policy, the coordinate comes from the bar whose angle span holds
            // pointAngle, and it stays null if no bar does. Without a policy, the coordinate lies
            // on a circle around the cluster center. Example: center (100, 100), angle 0 and
            // radius 0 give (170, 100).
            if ((this._plotView() as IBarCartesianPlotView)._getPointSpacePolicy() != null)
            {
                var pointView = this._getPointViewByAngle(pointAngle);
                if (pointView != null)
                {
                    point = pointView._getPointCoordOnDonutShape(pointAngle, pointRadius);
                }
            }
            else
            {
                var center = this._center();
                point = new _Point(center.x + GrapeCity.DataVisualization.TypeScript.Math.cos(pointAngle) * pointRadius, center.y + GrapeCity.DataVisualization.TypeScript.Math.sin(pointAngle) * pointRadius);
            }
            return point;
        }

        /// <summary>
        /// Returns the first visible point whose span, from its start angle to start plus sweep,
        /// holds the angle. Both ends are included, so an angle on a shared edge goes to the
        /// earlier point. Returns null when no point matches.
        /// </summary>
        private IBarRadialCartesianPointView _getPointViewByAngle(double angle)
        {
            double end_point = 0;
            foreach (var _view in this._points())
            {
                var view = _view as IBarRadialCartesianPointView;
                var start = view._getStartAngle();
                end_point = view._getStartAngle() + view._getSweep();
                if (start <= angle && angle <= end_point)
                {
                    return view;
                }
            }
            return null;
        }
    }
}
