/*
 * Lays out and draws a two-dimensional Cartesian coordinate system whose axes are _LineAxis views.
 * _layout first lets every plot initialise its scales and axes, then measures the axes in
 * _LineAxis.Comparer order and accumulates the space they need on each side. From that it fixes
 * _plotRect and sets each scale's pixel range, then places every axis either at an edge stack or
 * at the other axis's origin. _renderContent reads the _plotRect left by the last _layout, so
 * layout must run before rendering. It fills the plot background, gives each axis the line
 * positions of the perpendicular axes, and draws the axes before the base content.
 */
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization
{
    /// <summary>
    /// 二维直角坐标系。
    /// </summary>
    internal class _LineCartesianCoordinateSystemView : _CartesianCoordinateSystemView
    {
        /// <summary>
        /// Plot area in absolute coordinates, set at the end of the sizing phase of _layout and
        /// read by _renderContent and by each axis's own layout.
        /// </summary>
        private RectangleF _plotRect;

        /// <summary>
        /// Identifier string reported for this coordinate-system kind.
        /// </summary>
        public override string type { get { return "LineCartesian"; } }

        /// <summary>
        /// 绘图区域。
        /// </summary>
        public RectangleF plotRect
        {
            get { return _plotRect; }
        }

        /// <summary>
        /// 获取 X 轴。
        /// </summary>
        /// <returns>轴 X。</returns>
        public override _BaseAxisView _axisX()
        {
            return base._axisX();
        }

        public _LineAxis AxisX()
        {
            // Picks the first X axis that has a scale and shares the Y axis's option object; when
            // none matches it falls back to the base X axis cast to _LineAxis, which may be null.
            _LineAxis result = Axes().FirstOrDefault(
                p => p._option() == _axisY()._option() && p._scale() != null && p._type() == AxisType.X
            );
            if (result == null)
            {
                return _axisX() as _LineAxis;
            }
            return result;
        }

        /// <summary>
        /// 获取 Y 轴。
        /// </summary>
        /// <returns>轴 Y。</returns>
        public override _BaseAxisView _axisY()
        {
            return base._axisY();
        }

        public _LineAxis AxisY()
        {
            // Mirror of AxisX: the first Y axis with a scale that shares the X axis's option,
            // otherwise the base Y axis cast to _LineAxis.
            _LineAxis result = Axes().FirstOrDefault(
                p => p._option() == _axisX()._option() && p._scale() != null && p._type() == AxisType.Y
            );
            if (result == null)
            {
                return _axisY() as _LineAxis;
            }
            return result;
        }

        /// <summary>
        /// 获取所有轴。
        /// </summary>
        /// <returns>轴的集合。</returns>
        public override List<_BaseAxisView> _axes()
        {
            return base._axes();
        }

        public List<_LineAxis> Axes()
        {
            // Each entry is converted with "as", so any axis view that is not a _LineAxis becomes
            // a null element rather than being dropped.
            return _axes()
                .Select(i => i as _LineAxis)
                .ToList();
        }

        /// <summary>
        /// Passes the owning layout view to the base constructor.
        /// </summary>
        public _LineCartesianCoordinateSystemView(_LayoutView ownerView)
            : base(ownerView)
        {
        }

        public override void _layout(IRender engine, RectangleF rectangle)
        {
            // Scales and axes must be initialised before anything below calls _scale(),
            // _getMinNum() or Measure.
            foreach (var plot in PlotViews())
            {
                plot._initAxisScale();
                plot._initAxis(engine, rectangle);
            }


            float width = rectangle.Width;
            float height = rectangle.Height;

            // Caps on axis thickness: an X axis may take at most 75% of the height, and a Y axis
            // at most 75% of the width. For example, with a 400×300 rectangle an X axis is capped
            // at 225 and a Y axis at 300. The Y size keeps the axis length in Width and its
            // thickness in Height.
            SizeF xAxisDefaultSize = new SizeF(width, 0.75f * height);
            SizeF yAxisDefaultSize = new SizeF(height, 0.75f * width);

            float xMinPadding = 0f;
            float yMinPadding = 0f;

            float xMaxPadding = width;
            float yMaxPadding = height;

            // Edge accumulators, used as they are named: bottomYAxisHeight sums left Y-axis
            // thickness, topYAxisHeight sums top X-axis thickness, leftXAxisWidth shrinks from the
            // full width by right Y axes, and rightXAxisWidth shrinks from the full height by
            // bottom X axes.
            float bottomYAxisHeight = 0;
            float topYAxisHeight = 0;
            float leftXAxisWidth = width;
            float rightXAxisWidth = height;

            double totalHeight = 0;
            double totalWidth = 0;

            var axesList = Axes().ToList();
            // Sorting fixes both the order in which axes consume space here and the order in which
            // they stack outward in the placement loop.
            axesList.Sort(_LineAxis.Comparer);

            for (int i = 0; i < axesList.Count; i++)
            {
                var axis = axesList[i];
                if (axis._scale() != null)
                {
                    double origin = axis.origin;
                    var axisPosition = axis.getPosition();
                    if (axis._type() == AxisType.X)
                    {
                        // An X axis is measured against the width left after the Y axes already
                        // seen in sorted order, so later Y axes do not reduce it.
                        double axisHeight = axis.Measure(engine, width - totalWidth);

                        var optionHeight = axis._option().height;
                        // A non-NaN option height is a fraction of the plot area view's height and
                        // replaces the measured value, before the 75% cap is applied.
                        if (!double.IsNaN(optionHeight))
                        {
                            double h = optionHeight;
                            axisHeight = (float)(h * _plotAreaView()._rectangle().Height);
                        }

                        totalHeight += axisHeight;
                        if (axisHeight > xAxisDefaultSize.Height)
                        {
                            axisHeight = xAxisDefaultSize.Height;
                        }
                        axis._desiredSize = new SizeF(xAxisDefaultSize.Width, (float)axisHeight);
                        // The axis counts as having an origin only when its origin is a number
                        // strictly between the Y axis's minimum and maximum; a value equal to
                        // either bound places it at an edge instead.
                        axis._hasOrigin = !double.IsNaN(origin) && origin > AxisY()._getMinNum() && origin < AxisY()._getMaxNum();

                        if (axisPosition == Position.Bottom)
                        {
                            // Half the annotation width is kept clear at each end so the end
                            // labels stay inside the rectangle. For example, an annoSize.Width of
                            // 40 gives xMinPadding ≥ 20 and xMaxPadding ≤ width − 20.
                            xMinPadding = Math.Max(xMinPadding, (float)0.5 * axis._annoSize.Width);
                            xMaxPadding = Math.Min(xMaxPadding, width - (float)0.5 * axis._annoSize.Width);
                            rightXAxisWidth -= (float)axisHeight;
                        }
                        else if (axisPosition == Position.Top)
                        {
                            xMinPadding = Math.Max(xMinPadding, (float)0.5 * axis._annoSize.Width);
                            xMaxPadding = Math.Min(xMaxPadding, width - (float)0.5 * axis._annoSize.Width);
                            topYAxisHeight += (float)axisHeight;
                        }
                    }
                    else if (axis._type() == AxisType.Y)
                    {
                        double yaxisWidth = axis.Measure(engine, height);

                        var optionWidth = axis._option().width;
                        if (!double.IsNaN(optionWidth))
                        {
                            double h = optionWidth;
                            // A non-NaN option width is likewise a fraction of the plot area
                            // view's width.
                            yaxisWidth = (float)(h * _plotAreaView()._rectangle().Width);
                        }

                        if (yaxisWidth > yAxisDefaultSize.Height)
                        {
                            yaxisWidth = yAxisDefaultSize.Height;
                        }
                        totalWidth += yaxisWidth;
                        axis._desiredSize = new SizeF(yAxisDefaultSize.Width, (float)yaxisWidth);
                        axis._hasOrigin = !double.IsNaN(origin) && origin > AxisX()._getMinNum() && origin < AxisX()._getMaxNum();

                        if (axisPosition == Position.Left)
                        {
                            yMinPadding = Math.Max(yMinPadding, (float)0.5 * axis._annoSize.Height);
                            yMaxPadding = Math.Min(yMaxPadding, height - (float)0.5 * axis._annoSize.Height);
                            bottomYAxisHeight += (float)yaxisWidth;
                        }
                        else if (axisPosition == Position.Right)
                        {
                            yMinPadding = Math.Max(yMinPadding, (float)0.5 * axis._annoSize.Height);
                            yMaxPadding = Math.Min(yMaxPadding, height - (float)0.5 * axis._annoSize.Height);
                            leftXAxisWidth -= (float)yaxisWidth;
                        }
                    }
                }
            }

            // Each edge takes the larger of the label half-size and the stacked axis thickness,
            // offset by the rectangle origin. For example, Left = 10, label half = 20 and left
            // axes = 50 give 60. The chained assignment also seeds the cursors that the placement
            // loop moves outward.
            xMinPadding = bottomYAxisHeight = Math.Max(xMinPadding, bottomYAxisHeight) + rectangle.Left;
            xMaxPadding = leftXAxisWidth = Math.Min(xMaxPadding, leftXAxisWidth) + rectangle.Left;

            yMinPadding = topYAxisHeight = Math.Max(yMinPadding, topYAxisHeight) + rectangle.Top;
            yMaxPadding = rightXAxisWidth = Math.Min(yMaxPadding, rightXAxisWidth) + rectangle.Top;

            // Y 轴的长度需要等 X 轴确定后才能确定。
            for (int i = 0; i < axesList.Count; i++)
            {
                var axis = axesList[i];
                if (axis._scale() != null)
                {
                    if (axis._type() == AxisType.Y)
                    {
                        axis._measure(engine, rightXAxisWidth - yMinPadding);
                    }
                }
            }

            // Clamping to 1 keeps the plot rectangle non-empty when the axes consume all the
            // space.
            width = Math.Max(1, xMaxPadding - xMinPadding);
            height = Math.Max(1, rightXAxisWidth - yMinPadding);
            _plotRect = new RectangleF(xMinPadding, yMinPadding, width, height);

            for (int i = 0; i < axesList.Count; i++)
            {
                var axis = axesList[i];
                var axisPosition = axis.getPosition();
                if (axis._scale() != null)
                {
                    double start = 0;
                    double end = 0;
                    if (axis._type() == AxisType.X)
                    {
                        // An X range runs left to right inside the horizontal offsets.
                        start = xMinPadding + axis.offset.left;
                        end = start + width - (axis.offset.left + axis.offset.right);
                    }
                    else if (axis._type() == AxisType.Y)
                    {
                        // A Y range starts at the bottom pixel and ends at the top one. For
                        // example, yMinPadding 20, height 200 and zero offsets give [220, 20].
                        end = yMinPadding + axis.offset.top;
                        start = end + height - (axis.offset.top + axis.offset.bottom);
                    }

                    axis._scale().range(new List<double>() { start, end });
                }
            }

            for (int i = 0; i < axesList.Count; i++)
            {
                var axis = axesList[i];
                if (axis._scale() != null)
                {
                    double origin = axis.origin;
                    var axisPosition = axis.getPosition();
                    if (axis._type() == AxisType.X)
                    {
                        RectangleF axisRect;
                        // Without an origin, bottom X axes stack downward from the plot bottom and
                        // top X axes stack upward from the plot top, each moving its cursor by its
                        // own thickness. Any other position gets a 1-pixel strip at the top
                        // cursor.
                        if (!axis._hasOrigin)
                        {
                            if (axisPosition == Position.Bottom)
                            {
                                axisRect = new RectangleF(
                                    xMinPadding, yMaxPadding, width, axis._desiredSize.Height);
                                yMaxPadding += axis._desiredSize.Height;
                            }
                            else if (axisPosition == Position.Top)
                            {
                                axisRect = new RectangleF(
                                         xMinPadding, topYAxisHeight - axis._desiredSize.Height, width, axis._desiredSize.Height);
                                topYAxisHeight -= axis._desiredSize.Height;
                            }
                            else
                            {
                                axisRect = new RectangleF(xMinPadding, topYAxisHeight, width, 1);
                            }
                        }
                        else
                        {
                            // With an origin, the axis sits at the pixel where the Y scale maps
                            // the origin value. The bottom and top cursors move only by the part
                            // that sticks out past the plot rectangle.
                            double value = (float)AxisY()._scale().value(origin);
                            if (axisPosition == Position.Bottom)
                            {
                                axisRect = new RectangleF(
                                    xMinPadding, (float)value, width, axis._desiredSize.Height);
                                yMaxPadding += Math.Max(0, axisRect.Bottom - _plotRect.Bottom);
                            }
                            else if (axisPosition == Position.Top)
                            {
                                axisRect = new RectangleF(
                                         xMinPadding, (float)value - axis._desiredSize.Height, width, axis._desiredSize.Height);
                                topYAxisHeight -= Math.Max(0, _plotRect.Top - axisRect.Top);
                            }
                            else
                            {
                                axisRect = new RectangleF(xMinPadding, topYAxisHeight, width, 1);
                            }
                        }
                        // Each axis receives its own rectangle and the shared plot rectangle.
                        axis._layout(engine, axisRect, _plotRect);
                    }
                    else if (axis._type() == AxisType.Y)
                    {
                        RectangleF axisRect;
                        if (!axis._hasOrigin)
                        {
                            // Y rectangles use the plot height as their Width and the axis
                            // thickness as their Height, matching _desiredSize. Left axes stack
                            // leftward from the plot's left edge, and right axes stack rightward
                            // from its right edge.
                            if (axisPosition == Position.Left)
                            {
                                axisRect = new RectangleF(
                                    bottomYAxisHeight - axis._desiredSize.Height, yMinPadding, height, axis._desiredSize.Height);
                                bottomYAxisHeight -= axis._desiredSize.Height;
                            }
                            else if (axisPosition == Position.Right)
                            {
                                axisRect = new RectangleF(
                                         leftXAxisWidth, yMinPadding, height, axis._desiredSize.Height);
                                leftXAxisWidth += axis._desiredSize.Height;
                            }
                            else
                            {
                                axisRect = new RectangleF(bottomYAxisHeight, yMinPadding, height, 1);
                            }
                        }
                        else
                        {
                            // The origin pixel comes from the X scale. A left axis is shifted left
                            // by its thickness so that it ends at that pixel.
                            double value = (float)AxisX()._scale().value(origin);
                            if (axisPosition == Position.Left)
                            {
                                value -= axis._desiredSize.Height;
                                axisRect = new RectangleF(
                                    (float)value, yMinPadding, height, axis._desiredSize.Height);
                                bottomYAxisHeight -= axis._desiredSize.Height;
                            }
                            else if (axisPosition == Position.Right)
                            {
                                axisRect = new RectangleF(
                                         (float)value, yMinPadding, height, axis._desiredSize.Height);
                                leftXAxisWidth += axis._desiredSize.Height;
                            }
                            else
                            {
                                axisRect = new RectangleF(xMinPadding, topYAxisHeight, height, 1);
                            }
                        }
                        axis._layout(engine, axisRect, _plotRect);
                    }
                }
            }

            // Base layout runs only after the axes and _plotRect are fixed.
            base._layout(engine, rectangle);
        }


        protected override void _renderContent(_RenderContext context)
        {
            IRender render = context._render();

            render.beginTransform();
            // A zero stroke width keeps the background rectangle free of an outline.
            var option = new _DataPointStyleOption();
            option.strokeWidth = 0;
            Utils._applyStyle(render, option);
            _layoutView();
            _applyBackgroundStyle(render);
            // The plot background is drawn only when the applied fill is set and is not
            // "transparent" or "none".
            if ((render.fill != null) && (render.fill != "transparent") && (render.fill != "none"))
            {
                render.drawRect(plotRect.Left, plotRect.Top,
                    plotRect.Width, plotRect.Height, "", null, "");
            }


            render.restoreTransform();
            var axes = _axes();

            // Collects the line position of every X axis and every Y axis, so each axis can be
            // told where the perpendicular axes cross it.
            List<double> xAxisPositionList = new List<double>();
            List<double> yAxisPositionList = new List<double>();
            foreach (var axis in axes)
            {
                if (axis._type() == AxisType.X)
                {
                    xAxisPositionList.Add(axis._axisLinePosition);

                }
                else if (axis._type() == AxisType.Y)
                {
                    yAxisPositionList.Add(axis._axisLinePosition);
                }
            }
            for (int i = 0; i < axes.Count; i++)
            {
                var axis = axes[i] as _LineAxis;
                if (axis._scale() != null)
                {
                    if (axis._type() == AxisType.X)
                    {
                        // X axes receive the Y-axis positions, and Y axes receive the X-axis
                        // positions. Both lists are shared by reference among the axes of one
                        // type.
                        axis._allAxisLinePosition = yAxisPositionList;
                    }
                    else if (axis._type() == AxisType.Y)
                    {
                        axis._allAxisLinePosition = xAxisPositionList;
                    }
                    // Only axes with a scale are drawn. The base content is rendered afterwards,
                    // so it appears over the axes.
                    _drawAxis(context, axis);
                }
            }
            base._renderContent(context);
        }

        protected override _BaseAxisView _createAxisView(AxisType type, _AxisOption option)
        {
            // Creating _LineAxis instances here is what lets Axes() and the casts in
            // _renderContent yield usable _LineAxis objects.
            return new _LineAxis(this, type, option);
        }

        /// <summary>
        /// Overridable hook for drawing one axis; by default it renders the axis with the given
        /// context.
        /// </summary>
        protected virtual void _drawAxis(_RenderContext context, _LineAxis axis)
        {

            axis._render(context);
        }
    }
}
