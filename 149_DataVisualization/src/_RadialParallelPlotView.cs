/*
 * Lays out a parallel plot radially: the axes radiate at evenly stepped angles from the centre of
 * the largest square that fits in the plot rectangle, and then the base class lays out the series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DataVisualization.models;
using DataVisualization.options;
using System.Drawing.Text;

namespace DataVisualization
{
    internal class _RadialParallelPlotView: _ParallelPlotView
    {
        public _RadialParallelPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }
        public override List<_ParallelAxisView> _axisViews()
        {
            return base._axisViews();
        }
        public List<_RadialParallelAxisView> AxisViews()
        {
            return _axisViews().Select(i => i as _RadialParallelAxisView).ToList();
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            var axisViewList = AxisViews();
            var center = new PointF((rectangle.Left + rectangle.Right) / 2f, (rectangle.Top + rectangle.Bottom) / 2f);
            var radius = Math.Min(rectangle.Width / 2f, rectangle.Height / 2f);
            var rect = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
            if (axisViewList.Count > 0)
            {
                // Integer division in degrees: 7 axes give a step of 51, placing the axes at 0
                // through 306 and leaving a 54-degree gap before the first.
                var step = 360 / axisViewList.Count;
                var angle = 0;
                foreach (var axisView in axisViewList)
                {
                    // Centre, radius and angle are set before _initScale and _layout so that both
                    // calls see this axis's placement; every axis gets the same square.
                    axisView.center = center;
                    axisView.radius = radius;
                    axisView.degree = angle;
                    axisView._initScale();
                    axisView._layout(engine, rect);
                    angle += step;
                }
            }
            // Runs after every axis is placed, so the point views laid out by the base class find
            // their axes positioned.
            base._layout(engine, rectangle);
        }
        protected override _ParallelAxisView _createAxisView(_ParallelDimension dimension, _AxisOption option)
        {
            return new _RadialParallelAxisView(this, option, dimension);
        }
        protected _RadialParallelAxisView CreateAxisView(_ParallelDimension dimension, _AxisOption option)
        {
            return _createAxisView(dimension, option) as _RadialParallelAxisView;
        }
    }
}
