/*
 * Lays out and draws a Cartesian coordinate system on a circle. Every axis is created as a
 * _RadialAxis. _layout first initialises the axis scales of each plot view, then measures the Y
 * axes, shrinking the radius by each one's size. From the shrunk radius it builds a square plot
 * rectangle centred in the layout rectangle and lays out each axis around it. _renderContent fills
 * a circular background, renders the axes that have scales, and then draws the base content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.core;
using DataVisualization.options;

namespace DataVisualization
{
    internal class _RadialCartesianCoordinateSystemView : _CartesianCoordinateSystemView
    {
        private PointF ___center;
        private double ___radius;
        private RectangleF _plotRect;

        public override string type
        {
            get { return "RadialCartesian"; }
        }

        public RectangleF plotRect
        {
            get { return _plotRect; }
        }

        public _RadialCartesianCoordinateSystemView(_LayoutView ownerView) : base(ownerView)
        {
            
        }


        public override void _layout(IRender engine, RectangleF rectangle)
        {

            // Scales and axes are initialised first because the measuring loop below skips any
            // axis whose scale is still null.
            foreach (_CartesianPlotView item in PlotViews())
            {
                item._initAxisScale();
                item._initAxis(engine,rectangle);
            }
            ___center = new PointF(rectangle.Left + rectangle.Width / 2, rectangle.Top + rectangle.Height / 2);
            ___radius = rectangle.Width < rectangle.Height ? rectangle.Width / 2 : rectangle.Height / 2;

            float width = rectangle.Width;
            float height = rectangle.Height;
            double cx = rectangle.Left + rectangle.Width / 2, cy = rectangle.Top + rectangle.Height / 2;
            // The starting radius is half the shorter side; a 400×300 rectangle at the origin
            // gives cx 200, cy 150 and radius 150.
            double radius = width < height ? width / 2 : height / 2;
            List<_BaseAxisView> axes = _axes();
            double radialAxisHeight = 0, angleAxisHeight = 0;
            for (int i = 0; i < axes.Count; i++)
            {
                _RadialAxis axis = axes[i] as _RadialAxis;
                if (axis._scale() != null)
                {
                    double origin = axis.origin;
                    axis.getPosition();
                    if (axis._type() == AxisType.Y)
                    {
                        // Each Y axis's measured size is taken off the radius; if it measures 20,
                        // the radius drops from 150 to 130.
                        angleAxisHeight = axis.Measure(engine, width);
                        radius -= angleAxisHeight;
                        axis.radius = radius;
                        axis._axisSize = angleAxisHeight;
                        // An origin counts only when it lies strictly between the axis minimum and
                        // maximum; a value equal to either bound does not.
                        axis._hasOrigin = !Double.IsNaN(origin) && origin > _axisY()._getMinNum() && origin < _axisY()._getMaxNum();
                    }
                    else if (axis._type() == AxisType.X)
                    {
                        radialAxisHeight += axis.Measure(engine, height);
                        axis._hasOrigin = !Double.IsNaN(origin) && origin > _axisX()._getMinNum() && origin < _axisX()._getMaxNum();
                    }
                }
            }
            // A square of side 2·radius centred on (cx, cy); with radius 130 it is (70, 20, 260,
            // 260).
            _plotRect = new RectangleF((float)(cx - radius), (float)(cy - radius), (float)radius * 2, (float)radius * 2);

            for (int i = 0; i < axes.Count; i++)
            {
                _RadialAxis axis = axes[i] as _RadialAxis;
                if (axis._scale() != null)
                {
                    axis.cx = cx;
                    axis.cy = cy;
                    if (axis._type() == AxisType.X)
                    {
                        axis.radius = radius;
                        // The X axis is laid out in a square enlarged by the Y axis size, so its
                        // labels fit outside the plot circle: (50, 0, 300, 300) in the example.
                        RectangleF axisRectangle = new RectangleF((float)(cx - (angleAxisHeight + radius)), (float)(cy - (angleAxisHeight + radius)), (float)((angleAxisHeight + radius) * 2), (float)((angleAxisHeight + radius) * 2));
                        axis._layout(engine, axisRectangle, _plotRect);
                    }
                    else if (axis._type() == AxisType.Y)
                    {
                        // Each Y axis uses its own stored size and radius, which were fixed in the
                        // first loop.
                        RectangleF axisRectangle = new RectangleF((float)(cx - (axis._axisSize + axis.radius)), (float)(cy - (axis._axisSize + axis.radius)), (float)(axis._axisSize + axis.radius) * 2, (float)(axis._axisSize + axis.radius) * 2);
                        axis._layout(engine, axisRectangle, _plotRect);
                    }
                }
            }
            base._layout(engine, rectangle);
        }

        protected override void _renderContent(_RenderContext context)
        {
            var render = context._render();
            RectangleF PlotRect = this.plotRect;
            render.beginTransform();
            float width = PlotRect.Width;
            float height = PlotRect.Height;
            float cx = PlotRect.Left + PlotRect.Width / 2, cy = PlotRect.Top + PlotRect.Height / 2;
            double radius = width < height ? width / 2 : height / 2;
            Utils._applyStyle(render, new _DataPointStyleOption()
            {
                strokeWidth = 0
            });
            _applyBackgroundStyle(render);
            // The background circle is drawn only when a fill is set and is neither "transparent"
            // nor "none", and it is drawn with stroke width 0.
            if (render.fill != null && render.fill.ToString() != "transparent" && render.fill.ToString() != "none")
            {
                render.drawEllipse(cx, cy, radius, radius);
            }
            render.restoreTransform();

            List<_BaseAxisView> axes = _axes();
            for (int i = 0; i < axes.Count; i++)
            {
                _RadialAxis axis = axes[i] as _RadialAxis;
                if (axis._scale() != null)
                {
                    // Axes are rendered after the background and before the base content, so the
                    // base content is drawn over them.
                    axis._render(context);
                }
            }

            base._renderContent(context);
        }

        protected override _BaseAxisView _createAxisView(AxisType type, _AxisOption option)
        {
            // Called from the base constructor, so every axis this system creates is a
            // _RadialAxis.
            return new _RadialAxis(this, type, option);
        }
    }
}
