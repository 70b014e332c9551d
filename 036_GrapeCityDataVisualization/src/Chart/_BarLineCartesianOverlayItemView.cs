/*
 * Draws straight connector lines between neighbouring bars of each cartesian series as an overlay
 * on a bar plot. _drawView runs only outside the label pass, clips to the plot's clipping region,
 * applies the owner overlay's bar-line style, and walks every series' viewport points in pairs.
 * For each connected pair, _drawLine picks endpoints by point kind: rectangle corners for xy bars,
 * angle and radius on the donut shape for radial bars, and polygon corners via _drawFunnelLine for
 * funnels. Which corner or edge is used depends on axis reversal, swapped axes and the bar's
 * direction flag from _getBarPointPositveValue.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using TS = GrapeCity.DataVisualization.TypeScript;

    public class _BarLineCartesianOverlayItemView : _CartesianOverlayItemView<IBarLineCartesianOverlayView>
    {
        public _BarLineCartesianOverlayItemView(IBarLineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView) { }

        /// <summary>
        /// No layout is done here; every endpoint is read from the point views' current geometry at
        /// draw time.
        /// </summary>
        protected override void _layoutContent(IRender render, IRenderContext context) { }

        /// <summary>
        /// For a non-range point with a display value, returns true when value is below previous,
        /// each treated as 0 when null; for example value 2 and previous 3 gives true, value 5 and
        /// previous 3 gives false. Range points and points with no display value fall back to
        /// _isPositive(), where a null result counts as false.
        /// </summary>
        private bool _getBarPointPositveValue(ICartesianPointView pointView)
        {
            if (!pointView._isRangePointView())
            {
                var value = pointView._getDisplayValue();
                if (value == null)
                {
                    return pointView._isPositive() == true;
                }
                else
                {
                    var v = value.value == null ? 0 : (double)value.value;
                    var per = value.previous == null ? 0 : value.previous;
                    return v < per;
                }
            }

            return pointView._isPositive() == true;
        }

        /// <summary>
        /// Returns true when exactly one of the two flags is set: (true, false) or (false, true)
        /// give true, while (true, true) and (false, false) give false, so reversing an axis flips
        /// which bar edge is picked.
        /// </summary>
        private bool _getVFlagFromSwapedAndReversed(bool swaped, bool reversed)
        {
            if (swaped == reversed)
                return false;
            else
                return swaped || reversed;
        }

        /// <summary>
        /// Stays silent unless both point views are the same supported kind; a mixed pair leaves
        /// both points null and nothing is drawn.
        /// </summary>
        private void _drawLine(IRender render, IPointView pointView1, IPointView pointView2)
        {
            IPoint point1 = null;
            IPoint point2 = null;

            var graphGroup = _overlayGroupView._getCartesianGroupView();
            var xReverse = graphGroup._horizontalAxisView()._scaleModel._getReversed();
            var yReverse = graphGroup._verticalAxisView()._scaleModel._getReversed();

            // The funnel branch draws its own line and leaves point1 and point2 null, so the final
            // draw below is skipped for funnels.
            if (pointView1 is _FunnelCartesianPointView && pointView2 is _FunnelCartesianPointView)
            {
                this._drawFunnelLine(render, pointView1 as _FunnelCartesianPointView, pointView2 as _FunnelCartesianPointView);
            }
            else if (pointView1 is _BarXyCartesianPointView && pointView2 is _BarXyCartesianPointView)
            {
                // Unswapped bars: the value axis is vertical, so the XOR of the vertical reversal
                // and the direction flag chooses bottom or top, and the line runs from the first
                // bar's right edge to the second bar's left edge, mirrored when the horizontal
                // axis is reversed.
                if (!_isSwapedAxes())
                {
                    var Yvalue = this._getVFlagFromSwapedAndReversed(yReverse,
                        this._getBarPointPositveValue(pointView1 as _BarXyCartesianPointView)) ?
                        (pointView1 as _BarXyCartesianPointView)._getRectangle().bottom : (pointView1 as _BarXyCartesianPointView)._getRectangle().top;
                    point1 = new _Point(xReverse ?
                   (pointView1 as _BarXyCartesianPointView)._getRectangle().left :
                   (pointView1 as _BarXyCartesianPointView)._getRectangle().right, Yvalue);

                    Yvalue = this._getVFlagFromSwapedAndReversed(yReverse,
                        this._getBarPointPositveValue(pointView2 as _BarXyCartesianPointView)) ?
                       (pointView2 as _BarXyCartesianPointView)._getRectangle().bottom : (pointView2 as _BarXyCartesianPointView)._getRectangle().top;
                    point2 = new _Point(xReverse ?
                    (pointView2 as _BarXyCartesianPointView)._getRectangle().right :
                    (pointView2 as _BarXyCartesianPointView)._getRectangle().left, Yvalue);
                }
                else
                {
                    // Swapped bars: the value axis is horizontal, so the XOR uses the horizontal
                    // reversal to choose left or right, and the first point takes the top edge and
                    // the second the bottom edge, exchanged when the vertical axis is reversed.
                    var Xvalue = this._getVFlagFromSwapedAndReversed(xReverse,
                        this._getBarPointPositveValue(pointView1 as _BarXyCartesianPointView)) ?
                        (pointView1 as _BarXyCartesianPointView)._getRectangle().left : (pointView1 as _BarXyCartesianPointView)._getRectangle().right;
                    point1 = new _Point(Xvalue, yReverse ?
                   (pointView1 as _BarXyCartesianPointView)._getRectangle().bottom :
                   (pointView1 as _BarXyCartesianPointView)._getRectangle().top);

                    Xvalue = this._getVFlagFromSwapedAndReversed(xReverse,
                        this._getBarPointPositveValue(pointView2 as _BarXyCartesianPointView)) ?
                        (pointView2 as _BarXyCartesianPointView)._getRectangle().left : (pointView2 as _BarXyCartesianPointView)._getRectangle().right;
                    point2 = new _Point(Xvalue, yReverse ?
                    (pointView2 as _BarXyCartesianPointView)._getRectangle().top :
                    (pointView2 as _BarXyCartesianPointView)._getRectangle().bottom);
                }
            }
            else if (pointView1 is IBarRadialCartesianPointView && pointView2 is IBarRadialCartesianPointView)
            {
                var p1 = pointView1 as IBarRadialCartesianPointView;
                var p2 = pointView2 as IBarRadialCartesianPointView;
                // Radial bars: the angle is the start angle or the start plus sweep, chosen by the
                // XOR of the relevant axis reversal and the direction flag; the radius is outer or
                // inner, with the two points taking opposite radii and the reversal of the other
                // axis exchanging them.
                if (_isSwapedAxes())
                {
                    var Angle = this._getVFlagFromSwapedAndReversed(xReverse,
                        this._getBarPointPositveValue(p1)) ? p1._getStartAngle() : p1._getStartAngle() + p1._getSweep();
                    var Radium = yReverse ? p1._getInnerRadius() : p1._getRadius();
                    point1 = p1._getPointCoordOnDonutShape(Angle, Radium);

                    Angle = this._getVFlagFromSwapedAndReversed(xReverse,
                        this._getBarPointPositveValue(p2)) ? p2._getStartAngle() : p2._getStartAngle() + p2._getSweep();
                    Radium = yReverse ? p2._getRadius() : p2._getInnerRadius();
                    point2 = p2._getPointCoordOnDonutShape(Angle, Radium);
                }
                else
                {
                    // Unswapped radial case reads the vertical reversal for the angle and the
                    // horizontal reversal for the radius, the reverse of the swapped case above.
                    var Angle = this._getVFlagFromSwapedAndReversed(yReverse,
                        this._getBarPointPositveValue(p1)) ? p1._getStartAngle() : p1._getStartAngle() + p1._getSweep();
                    var Radium = xReverse ? p1._getInnerRadius() : p1._getRadius();
                    point1 = p1._getPointCoordOnDonutShape(Angle, Radium);

                    Angle = this._getVFlagFromSwapedAndReversed(yReverse,
                        this._getBarPointPositveValue(p2)) ? p2._getStartAngle() : p2._getStartAngle() + p2._getSweep();
                    Radium = xReverse ? p2._getRadius() : p2._getInnerRadius();
                    point2 = p2._getPointCoordOnDonutShape(Angle, Radium);
                }
            }

            if (point1 != null && point2 != null)
            {
                render.drawLine(point1.x, point1.y, point2.x, point2.y, null, null);
            }
        }

        /// <summary>
        /// Joins the first funnel segment's right-top corner to the next segment's left-top corner;
        /// if either segment has no polygon, no line is drawn.
        /// </summary>
        private void _drawFunnelLine(IRender render, _FunnelCartesianPointView pointView1, _FunnelCartesianPointView pointView2)
        {
            IPoint freewayPoint = null;
            IPoint cuntryPoint = null;
            if (pointView1._getFunnelPolygon() != null)
            {
                freewayPoint = pointView1._getFunnelPolygon().rightTop;
            }
            if (pointView2._getFunnelPolygon() != null)
            {
                cuntryPoint = pointView2._getFunnelPolygon().leftTop;
            }

            if (freewayPoint != null && cuntryPoint != null)
            {
                render.drawLine(freewayPoint.x, freewayPoint.y, cuntryPoint.x, cuntryPoint.y, null, null);
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            var self = this;
            var graphGroup = _overlayGroupView._getCartesianGroupView();
            // Connector lines are drawn only in the non-label pass, so they are never emitted
            // together with labels.
            if (!context._renderLabel)
            {
                // beginTransform here and restoreTransform after the group must stay paired around
                // the drawing.
                render.beginTransform();
                var clipRegion = graphGroup._getCartesianPlotView()._getClippingRegion();
                render.drawGroup(null, clipRegion, null, (r) =>
                {
                    // The style is passed through _cloneOf before _applyStyle, so what is applied
                    // to the group renderer goes through that helper rather than being the owner's
                    // cached style object directly.
                    var lineStyle = _StyleCloneMaker._styleCloneMaker._cloneOf(self._ownerView._getBarLineStyle());
                    _StyleUtility._applyStyle(r, lineStyle);
                    graphGroup._traverseCartesianSeriesView<ITraverseContext>((seriesView, traverseContext) =>
                    {
                        var viewPoints = seriesView._viewportPointViews();
                        var len = viewPoints.Count;
                        // Iterates pairs (i, i+1) up to len - 2; with 4 points this visits (0,1),
                        // (1,2), (2,3), and a series with 0 or 1 points draws nothing.
                        for (var i = 0; i < len - 1; i++)
                        {
                            var pointView1 = TS.ArrayExtension.get(viewPoints, i);
                            var pointView2 = TS.ArrayExtension.get(viewPoints, i + 1);
                            // Only pairs the series reports as connected get a line, so gaps the
                            // series treats as unconnected stay empty.
                            if (seriesView._getConnectedStatus(pointView1, pointView2))
                            {
                                _drawLine(r, pointView1, pointView2);
                            }
                        }
                    }, null);
                });
                render.restoreTransform();
            }
        }
    }
}
