/*
 * Lays out data labels with three-point connector lines around a radial bar plot, in the manner of
 * ECharts pie labels. The constructor caches the plot center, the blank radius and the two
 * connector lengths. _layoutDataLabelViewList keeps only ECharts label views and clears their
 * overlap flags. When hideOverlap is set, it then builds each connector and places the label
 * beside its end (_stage_3), and restacks each side's labels inside the plot rectangle, dragging
 * the connectors along (_stage_4). Finally it flags labels that intersect earlier ones
 * (_hide_overlap). Each label's linePoints and rectangle are mutated in place, so later stages
 * rely on stage 3 having produced three points and a measured rectangle.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using static GrapeCity.DataVisualization.TypeScript.Math;
using static System.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// _EChartsSmartDataLabelViewLayout: 模拟echarts标签布局。
    /// </summary>
    public class _EChartsSmartDataLabelViewLayout : IPlotDataLabelViewListLayoutPolicy
    {
        /// <summary>
        /// Length of the radial leg: the elbow point sits on a ring of _blankRadius plus this value
        /// around the plot center; 28 when the option has no connecting line style.
        /// </summary>
        private double _connectingLineLength;
        /// <summary>
        /// Length of the horizontal leg from the elbow to the point the label attaches to; also 28
        /// by default.
        /// </summary>
        private double _connectingLineLength2;
        private IPoint _center;
        /// <summary>
        /// Outer radius of the radial bars, used as the base of the elbow ring and of the ellipse
        /// in _atStage4LayoutAdditionalLabels.
        /// </summary>
        private double _blankRadius;
        private bool _hideOverlap;
        private IBarCartesianPlotView _plotView;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="plotView"></param>
        /// <param name="option"></param>
        public _EChartsSmartDataLabelViewLayout(IBarCartesianPlotView plotView, IBelrovanRadialPlotSmartDataLabelOption option)
        {
            _connectingLineLength = option.connectingLineStyle != null ? option.connectingLineStyle.length : 28;
            _connectingLineLength2 = option.connectingLineStyle != null ? option.connectingLineStyle.length2 : 28;
            _center = plotView._getCenter();
            _plotView = plotView;
            _blankRadius = _getBlankRadius(plotView);
            _hideOverlap = option.hideOverlap;
        }

        /// <summary>
        /// A point counts as right-hand when it is at or right of the center, or less than 52 to
        /// its left; with center.x 200, a point at x 160 is 40 left and so still right-hand.
        /// </summary>
        private bool _is_right(IPoint point)
        {
            return point.x >= _center.x || _center.x - point.x < 52;
        }

        /// <summary>
        /// With a point space policy, the radius of the first point view is used; otherwise the
        /// largest radius among radial point views, staying 0 when there are none.
        /// </summary>
        private double _getBlankRadius(IBarCartesianPlotView plotView)
        {
            double rv = 0;
            if (plotView._getPointSpacePolicy() != null)
            {
                rv = ((plotView._getCartesianPointViews().get(0)) as IBarRadialCartesianPointView)._getRadius();
            }
            else
            {
                foreach (var v in plotView._getCartesianPointViews())
                {
                    if (v is IBarRadialCartesianPointView v1)
                    {
                        rv = Max(rv, v1._getRadius());
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// _layoutDataLabelViewList
        /// </summary>
        /// <param name="render"></param>
        /// <param name="labels"></param>
        /// <param name="context"></param>
        public void _layoutDataLabelViewList(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            // Without a center no geometry can be computed, so labels are left as they are.
            if (_center == null)
            {
                return;
            }

            var labelViews = _find_echarts_label_views(labels);
            // Flags from an earlier layout are cleared so that only this pass's _hide_overlap
            // decides what is hidden.
            _stage_1(labelViews);

            if (_hideOverlap)
            {
                // Only labels backed by a radial bar point view come back from stage 3, so stage 4
                // and the overlap check never see the others.
                labelViews = _stage_3(render, context, labelViews);
                _stage_4(render, context, labelViews);
                _hide_overlap(labelViews);
            }
        }

        private List<IEChartsDataLabelView> _find_echarts_label_views(List<IDataLabelView> labels)
        {
            var ret = new List<IEChartsDataLabelView>();

            foreach (var v in labels)
            {
                if (v is IEChartsDataLabelView)
                {
                    ret.push(v as IEChartsDataLabelView);
                }
            }

            return ret;
        }

        private void _stage_1(List<IEChartsDataLabelView> views)
        {
            foreach (var v in views)
            {
                v._setOverlap(false);
            }
        }

        private List<IEChartsDataLabelView> _stage_3(IRender render, IRenderContext context, List<IEChartsDataLabelView> views)
        {
            var ret = new List<IEChartsDataLabelView>();

            foreach (var v in views)
            {
                var tv = v._radialBarPointView();
                // A label with no radial bar point view gets no connector and is dropped from the
                // returned list.
                if (tv == null)
                {
                    continue;
                }

                _atLayoutLabel(v, tv);
                ret.push(v);
                // Measuring comes after _atLayoutLabel because it reads the linePoints just set.
                _atMeasureLabel(render, context, v);
            }

            return ret;
        }

        private void _atLayoutLabel(IEChartsDataLabelView label, IBarRadialCartesianPointView pointView)
        {
            // find label position
            IDonutShape shape = pointView._calculateDonutShapeInfo(
                pointView._getCenter().x, pointView._getCenter().y,
                pointView._getRadius(), pointView._getInnerRadius(),
                pointView._getStartAngle(), pointView._getSweep());
            // Mid-angle of the slice, fed to cos and sin, so the connector leaves from the middle
            // of the arc.
            double middleAngle = shape.startAngle + shape.sweepAngle / 2;
            IPoint donutShapeCenter = shape.center;
            double radius = shape.radius;
            // First point: on the slice's outer edge at the mid-angle, measured from the slice's
            // own center.
            IPoint point1 = new _Point(donutShapeCenter.x + cos(middleAngle) * radius,
                donutShapeCenter.y + sin(middleAngle) * radius);
            // Elbow: same angle but on the common ring around the plot center; with blank radius
            // 100 and length 28 it lies 128 from the center.
            IPoint point2 = new _Point(_center.x + cos(middleAngle) * (_blankRadius + _connectingLineLength),
                _center.y + sin(middleAngle) * (_blankRadius + _connectingLineLength));
            
            // The horizontal leg points away from the plot, its direction taken from the side of
            // the first point.
            IPoint point3 = this._is_right(point1)
                ? new _Point(point2.x + this._connectingLineLength2, point2.y)
                : new _Point(point2.x - this._connectingLineLength2, point2.y);
            
            label.linePoints = new List<IPoint>
            {
                point1,
                point2,
                point3,
            };
        }

        private void _atMeasureLabel(IRender render, IRenderContext context, IEChartsDataLabelView label)
        {
            label._refresh(render);
            // Labels lacking exactly three line points keep whatever rectangle refresh gave them.
            if (label.linePoints != null && label.linePoints.Count == 3)
            {
                // place label beside the third point
                var rect = label._getRectangle();
                var labelSize = label._getSize();
                // Right-hand labels start at the third point and left-hand ones end at it, so the
                // text always sits outside the connector; vertically the label is centered on that
                // point.
                rect.left = _is_right(label.linePoints.get(0)) ? label.linePoints.get(2).x : label.linePoints.get(2).x - labelSize.width;
                rect.top = label.linePoints.get(2).y - labelSize.height / 2;
                rect.width = labelSize.width;
                rect.height = labelSize.height;
            }
        }

        private void _stage_4(IRender render, IRenderContext context, List<IEChartsDataLabelView> views)
        {
            // calculate label max height
            double maxLabelHeight = 0;
            foreach (var v in views)
            {
                maxLabelHeight = Max(v._getSize().height, maxLabelHeight);
            }

            // If even the tallest label does not fit in the plot height, stacking is skipped and
            // stage 3 positions stand.
            if (maxLabelHeight >= this._plotView._rectangle().height)
            {
                return;
            }

            // split labels into left part and and right part
            List<IEChartsDataLabelView> leftLabels = new List<IEChartsDataLabelView>();
            List<IEChartsDataLabelView> rightLabels = new List<IEChartsDataLabelView>();

            foreach (var v in views)
            {
                // Same side rule as the connector direction, so each group's labels all extend the
                // same way.
                if (this._is_right(v.linePoints.get(0)))
                {
                    rightLabels.push(v);
                }
                else
                {
                    leftLabels.push(v);
                }
            }
            this._atStage4LayoutSideLabels(render, context, rightLabels);
            this._atStage4LayoutSideLabels(render, context, leftLabels);
        }

        private void _atStage4LayoutSideLabels(IRender render, IRenderContext context, List<IEChartsDataLabelView> views)
        {
            if (views.Count == 0)
            {
                return;
            }
            
            // Every label in the list shares one side, so the first label's side holds for all.
            bool isRight = this._is_right(views.get(0).linePoints.get(0));

            // calculate available y space and extra space, put all labels into plot
            views.sort((a, b) => a.linePoints.get(1).y - b.linePoints.get(1).y);
            // Labels, now ordered by elbow y from top to bottom, are walked downward; any label
            // above the plot top or overlapping the previous label is pushed down, and extraSpace
            // totals those pushes. With top 40 and a label top of 10, it moves 30 and extraSpace
            // grows by 30.
            var top = this._plotView._rectangle().top;
            var extraSpace = 0.0;
            List<double> extraSpaces = new List<double>();
            for (int i = 0; i < views.Count; i += 1)
            {
                var rect = views.get(i)._getRectangle();
                if (rect.top < top)
                {
                    extraSpace += top - rect.top;
                    extraSpaces.push(top - rect.top);
                    rect.top = top;
                }
                else
                {
                    extraSpaces.push(0);
                }

                top = rect.bottom;
            }
            // calculate y space needed
            var outLength = views.get(views.Count - 1)._getRectangle().bottom - this._plotView._rectangle().bottom;
            if (outLength > 0)
            {
                // calculate space need
                var availableSpace = 0.0;
                var spaces = new List<double>();
                // spaces holds one entry per label: the gap above the first label, then the gap
                // between each label and the one before it, with 0 where they touch or overlap.
                var _atSpaceNeeded = views.get(0)._getRectangle().top - this._plotView._rectangle().top;
                availableSpace += _atSpaceNeeded;
                spaces.push(_atSpaceNeeded);
                for (int i = 0; i < views.Count - 1; i += 1)
                {
                    var rect = views.get(i)._getRectangle();
                    var nextRect = views.get(i + 1)._getRectangle();
                    if (nextRect.top > rect.bottom)
                    {
                        var gap = nextRect.top - rect.bottom;
                        spaces.push(gap);
                        availableSpace += gap;
                    }
                    else
                    {
                        spaces.push(0);
                    }
                }

                if (availableSpace > 0 && outLength <= availableSpace)
                {
                    // Every gap shrinks by the same factor so the total removed equals outLength;
                    // with 50 available and 20 out, scale is 0.6 and each gap keeps 60%, putting
                    // the last bottom on the plot bottom.
                    var scale = 1 - outLength / availableSpace;
                    // move label down
                    var hitTop = this._plotView._rectangle().top;
                    for (int i = 0; i < views.Count; i += 1)
                    {
                        views.get(i)._getRectangle().top = hitTop + spaces.get(i) * scale;
                        hitTop = views.get(i)._getRectangle().bottom;
                    }
                }
                else
                {
                    // labels can not layout without overlap, just place it tight togather
                    var gap = (outLength - availableSpace) / (views.Count - 1);
                    views.get(0)._getRectangle().top = this._plotView._rectangle().top;
                    for (int i = 1; i < views.Count; i += 1)
                    {
                        views.get(i)._getRectangle().top = views.get(i - 1)._getRectangle().bottom - gap;
                    }
                }
            }

            // move connecting lines to the labels
            foreach (var v in views)
            {
                var rect = v._getRectangle();
                // The horizontal leg length is kept while the third point moves to the label's
                // inner edge and the elbow is brought level with the label's middle.
                var length = v.linePoints.get(2).x - v.linePoints.get(1).x;
                if (isRight)
                {
                    v.linePoints.get(2).x = rect.left;
                }
                else
                {
                    v.linePoints.get(2).x = rect.right;
                }

                v.linePoints.get(2).y = rect.top + rect.height / 2;
                v.linePoints.get(1).x = v.linePoints.get(2).x - length;
                v.linePoints.get(1).y = v.linePoints.get(2).y;
            }

            // layout additional label
            if (extraSpace > 0)
            {
                // Runs only when the first pass pushed labels down. Despite the names, the first
                // list takes labels whose elbow is above the center and the second those at or
                // below it.
                var leftLabels = new List<IEChartsDataLabelView>();
                var rightLabels = new List<IEChartsDataLabelView>();

                foreach (var v in views)
                {
                    if (v.linePoints.get(1).y < this._center.y)
                    {
                        leftLabels.push(v);
                    }
                    else
                    {
                        rightLabels.push(v);
                    }
                }

                this._atStage4LayoutAdditionalLabels(leftLabels);
                this._atStage4LayoutAdditionalLabels(rightLabels);
            }

            // The last adjustments may have moved the third point, so each rectangle is
            // re-anchored to it and vertically centered.
            foreach (var v in views)
            {
                if (isRight)
                {
                    v._getRectangle().left = v.linePoints.get(2).x;
                }
                else
                {
                    v._getRectangle().left = v.linePoints.get(2).x - v._getRectangle().width;
                }

                v._getRectangle().top = v.linePoints.get(2).y - v._getRectangle().height / 2;
            }
        }

        private void _atStage4LayoutAdditionalLabels(List<IEChartsDataLabelView> views)
        {
            if (views.Count == 0)
            {
                return;
            }
            
            // Sort order survives the splits, so the first label is the topmost and the last the
            // bottommost.
            var first = views.get(0).linePoints.get(1);
            var isTopSide = views.get(0).linePoints.get(1).y < this._center.y;
            var last = views.get(views.Count - 1).linePoints.get(1);
            var radius = this._blankRadius + this._connectingLineLength;
            var isRight = this._is_right(views.get(0).linePoints.get(0));
            // Vertical semi-axis: the distance from the center to the outermost elbow, but never
            // less than the ring radius.
            var outerRadius = isTopSide
                ? Max(this._center.y - first.y, radius)
                : Max(last.y - this._center.y, radius);

            // limit second point y to the outermost label
            if (isTopSide)
            {
                // No elbow may rise above the first label's elbow; the bottom branch likewise
                // keeps elbows from sinking below the last.
                var upY = first.y;
                for (int i = 0; i < views.Count; i += 1)
                {
                    if (views.get(i).linePoints.get(1).y < upY)
                    {
                        views.get(i).linePoints.get(1).y = upY;
                    }
                }
            }
            else
            {
                var downY = last.y;
                for (int i = 0; i < views.Count; i += 1)
                {
                    if (views.get(i).linePoints.get(1).y > downY)
                    {
                        views.get(i).linePoints.get(1).y = downY;
                    }
                }
            }

            // set second point
            for (int i = 0; i < views.Count; i += 1)
            {
                var lb = views.get(i);
                var length = lb.linePoints.get(2).x - lb.linePoints.get(1).x;
                var side = this._center.y - lb.linePoints.get(1).y;
                // Elbows are put on an ellipse with horizontal semi-axis radius and vertical
                // semi-axis outerRadius: x offset = radius·sqrt(1 − side²/outerRadius²). With
                // radius 128, outerRadius 160 and side 96, that gives sqrt(0.64·16384) = 102.4.
                var sqrt = Sqrt((1 - side * side / (outerRadius * outerRadius)) * radius * radius);
                // set second point
                if (isRight)
                {
                    lb.linePoints.get(1).x = this._center.x + sqrt;
                }
                else
                {
                    lb.linePoints.get(1).x = this._center.x - sqrt;
                }

                // keep the outermost second point from crossing its first point
                if (isTopSide)
                {
                    // Only the outermost label, first on the top side and last on the bottom, is
                    // held so its elbow does not pass inward across its first point.
                    if (i == 0)
                    {
                        if (isRight && lb.linePoints.get(1).x < lb.linePoints.get(0).x)
                        {
                            lb.linePoints.get(1).x = lb.linePoints.get(0).x;
                        }
                        else if (!isRight && lb.linePoints.get(1).x > lb.linePoints.get(0).x)
                        {
                            lb.linePoints.get(1).x = lb.linePoints.get(0).x;
                        }
                    }
                }
                else
                {
                    if (i == views.Count - 1)
                    {
                        if (isRight && lb.linePoints.get(1).x < lb.linePoints.get(0).x)
                        {
                            lb.linePoints.get(1).x = lb.linePoints.get(0).x;
                        }
                        else if (!isRight && lb.linePoints.get(1).x > lb.linePoints.get(0).x)
                        {
                            lb.linePoints.get(1).x = lb.linePoints.get(0).x;
                        }
                    }
                }

                // The third point follows the elbow with the leg length kept; the left edge set
                // here is recomputed afterward by the calling loop.
                lb.linePoints.get(2).x = lb.linePoints.get(1).x + length;
                lb._getRectangle().left = lb.linePoints.get(2).x;
            }
        }

        private void _hide_overlap(List<IEChartsDataLabelView> views)
        {
            if (views.Count == 0)
            {
                return;
            }

            // Greedy pass in list order: each visible label flags every later visible label that
            // intersects it, and flagged labels flag nothing. If A hits B and B hits C but A
            // misses C, only B is hidden.
            for (int i = 0; i < views.Count; i += 1)
            {
                if (!views.get(i)._getOverlap())
                {
                    for (int j = i + 1; j < views.Count; j += 1)
                    {
                        if (!views.get(j)._getOverlap())
                        {
                            if (views.get(i)._getRectangle().intersectsWith(views.get(j)._getRectangle()))
                            {
                                views.get(j)._setOverlap(true);
                            }
                        }
                    }
                }
            }
        }
    }
}
