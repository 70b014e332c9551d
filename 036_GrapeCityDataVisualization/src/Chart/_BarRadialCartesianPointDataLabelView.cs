/*
 * Lays out and draws the data label of one ring-sector point in a radial bar chart. _layoutContent
 * takes the sector's mid angle and resolves the text position; Auto becomes a concrete position
 * through _calculateRadius and getAutoTextPosition. It then builds the label rectangle with
 * getInsideLabelRectangle or _getOutsideLabelRectangleByPoint and records the start and end of the
 * connecting line. Two pieces of state are set from outside. The rotate angle shapes the bound box
 * used for placement, and linePoints, once it holds two or more points, replaces the base
 * connecting line in _renderConnectingLine.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
// ReSharper disable AssignNullToNotNullAttribute

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * @hidden
     */
    public class _BarRadialCartesianPointDataLabelView : _RadialCartesianPointDataLabelView<IBarRadialCartesianPointView>, IBarRadialCartesianPointDataLabelView
    {
        /// <summary>
        /// Rotation used for the label rectangles built in this class; it starts at 0 and changes
        /// only through _setRotateAngle.
        /// </summary>
        private double m_rotateAngle;

        /// <summary>
        /// Polyline for the connecting line; _renderConnectingLine uses it only when it has at
        /// least two points.
        /// </summary>
        private List<IPoint> m_linePoints;

        /**
         * @hidden
         */
        public List<IPoint> linePoints
        {
            get
            {
                return m_linePoints;
            }

            set
            {
                m_linePoints = value;
            }
        }
        /**
         * @hidden
         */
        public _BarRadialCartesianPointDataLabelView(IBarRadialCartesianPointView pointView, IDataLabelContent content, IPlotConfigTextOption option) : base(pointView, content, option)
        {
            // Starting with an empty list means the base connecting line is drawn until a caller
            // assigns two or more points.
            this.linePoints = new List<IPoint>();
            this.m_rotateAngle = 0;
        }
        /**
         * @hidden
         */
        public double getConnectingLineWidth()
        {
            // Gives 0 when no connecting line style or no stroke width is set.
            var pointOption = this.__option.connectingLineStyle;
            if (pointOption == null || pointOption.strokeWidth == null)
            {
                return 0;
            }
            return pointOption.strokeWidth.Value;
        }
        /**
         * @hidden
         */
        public double _getRotateAngle()
        {
            return m_rotateAngle;
        }
        /**
         * @hidden
         */
        public void _setRotateAngle(double? value)
        {
            // The value must not be null; reading Value of an empty nullable throws
            // InvalidOperationException.
            this.m_rotateAngle = value.Value;
        }

        /// <summary>
        /// Turns Auto into a concrete position by probing a point just past the shape edge along
        /// the label angle; any other position is returned as it is.
        /// </summary>
        private TextPosition getAutoTextPosition(TextPosition position, IPoint center, double angle, double radius, ISize labelSize, double? offset)
        {
            double shapeRadius, x, y;
            if(position != TextPosition.Auto)
            {
                return position;
            }

            // A missing offset counts as 0, so the probe point lies right on the shape radius.
            if(offset == null)
            {
                offset = 0;
            }

            var pointView = this._getPointView() as IBarRadialCartesianPointView;

            // The probe distance comes from the point view's own donut shape info, while the
            // radius argument (the auto radius from _calculateRadius) goes on to
            // _calculateTextAutoPositionBy.
            shapeRadius = pointView._calculateDonutShapeInfo(pointView._getCenter().x, pointView._getCenter().y, pointView._getRadius(), pointView._getInnerRadius(), pointView._getStartAngle(), pointView._getSweep()).radius;
            x = center.x + Math.cos(angle) * (shapeRadius + offset.Value);
            y = center.y + Math.sin(angle) * (shapeRadius + offset.Value);
            return this._calculateTextAutoPositionBy(x, y, center, radius, angle, labelSize);
        }

        /**
         * @hidden
         */
        public _RectangleShape getDefaultLabelRectangle(TextPosition textPosition, IPoint center, double angle, double radius, ISize labelSize)
        {
            // Center and Auto both put the label halfway along the radius, rotated to the label
            // angle itself rather than to the stored rotate angle.
            if (textPosition == TextPosition.Center || textPosition == TextPosition.Auto)
            {
                var labelRadius = radius / 2.0;
                return new _RectangleShape(center.x + labelRadius * Math.cos(angle), center.y + labelRadius * Math.sin(angle), labelSize.width, labelSize.height, angle);
            }

            if (textPosition == TextPosition.Inside)
            {
                return getInsideLabelRectangle(center, angle, radius, labelSize);
            }

            if (textPosition == TextPosition.Outside)
            {

                // The endpoint is a new point, so the in-place clamping done by
                // _getOutsideLabelRectangleByPoint does not reach the caller here.
                return _getOutsideLabelRectangleByPoint(new _Point(center.x + Math.cos(angle) * radius, center.y + Math.sin(angle) * radius), center, labelSize, true);
            }

            // Only Center, Auto, Inside and Outside are handled; any other position throws.
            throw new AssertError(ErrorCode.NotReachHere, textPosition);

        }
        /*创建 内部标签 位置信息*/
        private _RectangleShape getInsideLabelRectangle(IPoint center, double angle, double radius, ISize labelSize)
        {
            double cosa, sina, tempx, tempy, centerX, centerY, width, height, halfWidth, halfHeight, rotateAngle;
            sina = Math.sin(angle);
            cosa = Math.cos(angle);
            centerX = center.x;
            centerY = center.y;
            rotateAngle = _getRotateAngle();
            width = labelSize.width;
            height = labelSize.height;
            // The label is first built at the origin only to measure the axis-aligned bound box of
            // the rotated label; half of that box gives the inward shift.
            var point = new _RectangleShape(0, 0, width, height, rotateAngle);
            var boundSize = point.getBoundRectangle().size;
            halfWidth = boundSize.width / 2.0;
            halfHeight = boundSize.height / 2.0;
            // Point on the circle of the given radius at the label angle; the label is then pulled
            // toward the centre so it sits inside that edge.
            IPoint position = new _Point(centerX + cosa * radius, centerY + sina * radius);
            tempx = position.x;
            tempy = position.y;

            // Each axis is shifted by half the bound box toward the centre and left as it is when
            // it lines up with the centre. Example: centre (0,0), angle 0, radius 100, bound width
            // 40 gives tempx 100, tempy 0, and a label centred at (80, 0).
            if (tempx > centerX)
            {
                if (tempy > centerY) point = new _RectangleShape(tempx - halfWidth, tempy - halfHeight, width, height, rotateAngle);
                else if (tempy < centerY) point = new _RectangleShape(tempx - halfWidth, tempy + halfHeight, width, height, rotateAngle);
                else point = new _RectangleShape(tempx - halfWidth, tempy, width, height, rotateAngle);
            }
            else if (tempx < centerX)
            {
                if (tempy > centerY) point = new _RectangleShape(tempx + halfWidth, tempy - halfHeight, width, height, rotateAngle);
                else if (tempy < centerY) point = new _RectangleShape(tempx + halfWidth, tempy + halfHeight, width, height, rotateAngle);
                else point = new _RectangleShape(tempx + halfWidth, tempy, width, height, rotateAngle);
            }
            else
            {
                if (tempy > centerY) point = new _RectangleShape(tempx, tempy - halfHeight, width, height, rotateAngle);
                else if (tempy < centerY) point = new _RectangleShape(tempx, tempy + halfHeight, width, height, rotateAngle);
                else point = new _RectangleShape(tempx, tempy, width, height, rotateAngle);
            }
            return point;
        }
        /*创建 外部标签 位置信息*/
        /**
         * @hidden
         */
        public _RectangleShape _getOutsideLabelRectangleByPoint(IPoint endPosition, IPoint center, ISize labelSize, bool ensureInbound)
        {
            // Clamping uses the layout view's data label rectangle, not the plot area.
            var bounds = _getPointView()._getPlotView()._getLayoutView()._dataLabelsRectangle();
            var rotateAngle = this._getRotateAngle();

            var width = labelSize.width;
            var height = labelSize.height;
            var cx = center.x;
            var cy = center.y;

            // As in the inside case, a rectangle at the origin serves only to measure the rotated
            // label's bound size.
            var point = new _RectangleShape(0, 0, width, height, rotateAngle);

            var rect = point.getBoundRectangle();

            var widthL = rect.size.width;
            var heightL = rect.size.height;

            var radiusX = widthL / 2.0;
            var radiusY = heightL / 2.0;

            var px = endPosition.x;
            var py = endPosition.y;

            var bounderRight = bounds.right;
            var bounderLeft = bounds.left;
            var bounderTop = bounds.top;
            var bounderBottom = bounds.bottom;

            // The label is pushed outward from endPosition by half its bound size on each axis
            // that differs from the centre. The clamps then keep the far edge on the boundary:
            // with right edge 500, width 40 and px 480, px becomes 460 and the label centre 480,
            // so its right edge sits at 500.
            if (px > cx)
            {
                // 处理右方完全位于范围之外的情况
                if (ensureInbound && px + widthL > bounderRight)
                {
                    px = bounderRight - widthL;
                }
                if (py > cy)
                {
                    // 处理下方完全位于范围之外的情况
                    if (ensureInbound && py + heightL > bounderBottom)
                    {
                        py = bounderBottom - heightL;
                    }
                    point = new _RectangleShape(px + radiusX, py + radiusY, width, height, rotateAngle);
                }
                else if (py < cy)
                {
                    // 处理上方完全位于范围之外的情况
                    if (ensureInbound && py - heightL < bounderTop)
                    {
                        // Above the centre the label centre is py - radiusY, so setting py to top
                        // + heightL places the label's top edge exactly on the boundary.
                        py = bounderTop + heightL;
                    }
                    point = new _RectangleShape(px + radiusX, py - radiusY, width, height, rotateAngle);
                }
                else
                {
                    point = new _RectangleShape(px + radiusX, py, width, height, rotateAngle);
                }
            }
            else if (px < cx)
            {
                // 处理左方完全位于范围之外的情况
                if (ensureInbound && px - widthL < bounderLeft)
                {
                    px = bounderLeft + widthL;
                }
                if (py > cy)
                {
                    // 处理下方完全位于范围之外的情况
                    if (ensureInbound && py + heightL > bounderBottom)
                    {
                        py = bounderBottom - heightL;
                    }
                    point = new _RectangleShape(px - radiusX, py + radiusY, width, height, rotateAngle);
                }
                else if (py < cy)
                {
                    // 处理上方完全位于范围之外的情况
                    if (ensureInbound && py - heightL < bounderTop)
                    {
                        py = bounderTop + heightL;
                    }
                    point = new _RectangleShape(px - radiusX, py - radiusY, width, height, rotateAngle);
                }
                else
                {
                    point = new _RectangleShape(px - radiusX, py, width, height, rotateAngle);
                }
            }
            else
            {
                if (py > cy)
                {
                    // 处理下方完全位于范围之外的情况
                    if (ensureInbound && py + heightL > bounderBottom)
                    {
                        py = bounderBottom - heightL;
                    }
                    point = new _RectangleShape(px, py + radiusY, width, height, rotateAngle);
                }
                else if (py < cy)
                {
                    // 处理上方完全位于范围之外的情况
                    if (ensureInbound && py - heightL < bounderTop)
                    {
                        py = bounderTop + heightL;
                    }
                    point = new _RectangleShape(px, py - radiusY, width, height, rotateAngle);
                }
                else
                {
                    point = new _RectangleShape(px, py, width, height, rotateAngle);
                }
            }
            // With ensureInbound the caller's endPosition is changed in place, so a connecting
            // line that ends there meets the moved label.
            if (ensureInbound)
            {
                endPosition.x = px;
                endPosition.y = py;
            }
            return point;
        }
        /**
         * @hidden
         */
        protected override void _renderConnectingLine(IRender render, IRenderContext context)
        {
            // Without a connecting line style, neither the polyline nor the base line is drawn.
            if (this.__option.connectingLineStyle == null)
            {
                return;
            }
            var points = linePoints;
            if (points != null)
            {
                if (points.Count > 1)
                {
                    _applyConnectingLineStyle(render);
                    // The transform is begun before drawing and restored after it, and the return
                    // skips the base line so only one line is drawn.
                    render.beginTransform();
                    //图表经过transform 点的定位转换为逻辑 从而导致渲染时位置出现偏差，故需要调用drawLines方法进行坐标转换重新定位位置
                    render.drawLines(points.map(a => a.x), points.map(a => a.y), null, null);
                    render.restoreTransform();
                    return;
                }
            }
            // Reached when linePoints is null or has fewer than two points.
            base._renderConnectingLine(render, context);

        }
        /**
         * @hidden
         */
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // A given rectangle takes the base layout; this computation runs only when the
            // rectangle is null.
            if (rectangle != null)
            {
                base._layoutContent(render, rectangle, context);
                return;
            }

            var pointView = this._pointView;

            var groupView = pointView._getCartesianSeriesView()._getCartesianGroupView();

            // The text is measured against the label's maxWidth and a fixed height.
            var textSize = this._measure(render, new _Size(this.maxWidth, 38))._size;

            double? offset = this.__option.offset;

            IPoint outsideTextLocation = null;

            IPoint contentLocation = null;

            var position = this._position();

            var center = pointView._getCenter();

            // Labels are placed along the sector's mid angle.
            var angle = pointView._getStartAngle() + pointView._getSweep() / 2.0;

            if (position == TextPosition.Center)
            {

                // Center puts the label on the middle of the ring, between the inner and outer
                // radius; start and end of the connecting line are then the same point.
                var radius = pointView._getInnerRadius() + (pointView._getRadius() - pointView._getInnerRadius()) / 2;

                this._setTextAngle(angle);

                outsideTextLocation = pointView._getPointCoordOnDonutShape(angle, radius);

                contentLocation = outsideTextLocation.clone();

                this._setTextLocation(new _Point(contentLocation.x, contentLocation.y));

                this._textView()._layout(render, new _Rectangle(contentLocation.x - textSize.width / 2.0, contentLocation.y - textSize.height / 2.0, textSize.width, textSize.height), context);
            }

            else
            {
                // The other cases start from the outer radius; this point on the outer edge is
                // also the default start of the connecting line.
                var radius = pointView._getRadius();

                outsideTextLocation = pointView._getPointCoordOnDonutShape(angle, radius);

                if (position == TextPosition.Auto)
                {
                    var autoRadius = this._calculateRadius(groupView._verticalAxisView() as IRadialAxisView, angle);
                    // Any result other than Inside, Center included, takes the outside branch
                    // below. This path reads autoRadius.Value, so _calculateRadius must give a
                    // value here.
                    position = this.getAutoTextPosition(position, center, angle, autoRadius.Value, textSize, offset);
                }

                if (position == TextPosition.Inside)
                {
                    if (offset != null)
                    {
                        // For Inside the offset moves the anchor toward the centre; for Outside it
                        // moves it away.
                        radius -= offset.Value;
                    }

                    contentLocation = pointView._getPointCoordOnDonutShape(angle, radius);

                    var insideLabelRectangle = this.getInsideLabelRectangle(center, angle, radius, textSize);

                    this._setTextLocation(insideLabelRectangle.center);

                    this._setTextAngle(insideLabelRectangle.angle);

                    this._textView()._layout(render, new _Rectangle(insideLabelRectangle.center.x - textSize.width / 2.0, insideLabelRectangle.center.y - textSize.height / 2.0, textSize.width, textSize.height), context);
                }
                else
                {
                    if (offset != null)
                    {
                        radius += offset.Value;
                    }

                    contentLocation = pointView._getPointCoordOnDonutShape(angle, radius);

                    // contentLocation may be clamped in place here, and it later becomes
                    // _endPoint.
                    var outsideLabelRectangle = this._getOutsideLabelRectangleByPoint(contentLocation, center, textSize, true);

                    this._setTextLocation(outsideLabelRectangle.center);

                    this._setTextAngle(outsideLabelRectangle.angle);

                    this._textView()._layout(render, new _Rectangle(outsideLabelRectangle.center.x - textSize.width / 2.0, outsideLabelRectangle.center.y - textSize.height / 2.0, textSize.width, textSize.height), context);

                }
            }

            // A Polygon line position starts the connecting line on the middle of the ring; any
            // other starts it on the outer edge.
            if (this._linePosition() == LinePosition.Polygon)
            {
                var lineStartLocation = pointView._getInnerRadius() + (pointView._getRadius() - pointView._getInnerRadius()) / 2;
                this._startPoint = pointView._getPointCoordOnDonutShape(angle, lineStartLocation);
            }
            else
            {
                this._startPoint = outsideTextLocation;
            }
            this._endPoint = contentLocation;
        }

    }
}
