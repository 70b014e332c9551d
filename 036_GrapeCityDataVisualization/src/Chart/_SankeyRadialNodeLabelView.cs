/*
 * Places a node's text label in a radial Sankey chart according to the configured text position.
 * Inside centres the label in the node ring. Outside and Start put it a fixed offset beyond or
 * within the node's radius. For these two, the quadrant of the node's angle decides which corner
 * of the text box touches the anchor point, so the box extends away from the ring. Only the Inside
 * case fills in a default rotation, flipping labels on one half of the circle.
 */
using System;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialNodeLabelView : _SankeyNodeLabelView<ISankeyRadialNodeView>
    {
        public _SankeyRadialNodeLabelView(ISankeyRadialNodeView nodeView, string text, IPlotConfigTextOption option) : base(nodeView, text, option)
        {
        }

        protected override ISankeyRadialNodeView _getNodeView()
        {
            return _ownerView;
        }

        public override void _layout(IRender render, IRenderContext context)
        {
            IPolarCoordinateValue location;
            ISankeyRadialNodeView nodeView = this._getNodeView();
            var textPosition = this._getTextPosition(this._textOption);
            var maxWidth = this._getMaxWidth(this._textOption);
            // The label is measured against the configured maximum width and a fixed height limit
            // of 38; its size drives all the anchor offsets below.
            var textSize = this._measureLabelSize(render, new _Size(maxWidth, 38))._size;
            var textAngle = this._getTextAngleFromOption(this._textOption);
            double? x = null;
            double? y = null;
            var textOffset = this._textOption.offset;
            var sankeyCoordinateSystemView = nodeView._sankeyPlotView()._sankeyCoordinateSystemView();
            var normalizedRadian = sankeyCoordinateSystemView._normalizeRadian(nodeView._getLocation()._radian);
            // Anchored halfway through the node's radial height, with the text box centred on that
            // point. If no angle is configured, it is rotated to follow the radius.
            if (textPosition == TextPosition.Inside)
            {
                location = new _PolarCoordinateValue(nodeView._getLocation()._radius - nodeView._getHeightInRadius() / 2, normalizedRadian);
                var rect = nodeView._sankeyPlotView()._sankeyCoordinateSystemView()._toPoint(location);
                x = rect.x - textSize.width / 2;
                y = rect.y - textSize.height / 2;
                if (!textAngle.HasValue)
                    textAngle = this._getAngle(location, sankeyCoordinateSystemView);
            }
            else if (textPosition == TextPosition.Outside)
            {
                location = new _PolarCoordinateValue(nodeView._getLocation()._radius + textOffset, normalizedRadian);
                var angle1 = this._normalize(location, sankeyCoordinateSystemView);
                var rect = nodeView._sankeyPlotView()._sankeyCoordinateSystemView()._toPoint(location);
                // Each quadrant of the normalized angle picks the box corner placed at the anchor
                // point, so the text grows outward from the ring. In [0, π/2) the box's minimum-x,
                // minimum-y corner is placed there.
                if (angle1 >= 0 && angle1 < Math.PI / 2)
                {
                    x = rect.x;
                    y = rect.y;
                }
                else if (angle1 >= Math.PI / 2 && angle1 < Math.PI)
                {
                    x = rect.x - textSize.width;
                    y = rect.y;
                }
                else if (angle1 >= Math.PI && angle1 < 3 * Math.PI / 2)
                {
                    x = rect.x - textSize.width;
                    y = rect.y - textSize.height;
                }
                else if (angle1 >= 3 * Math.PI / 2 && angle1 < 2 * Math.PI)
                {
                    x = rect.x;
                    y = rect.y - textSize.height;
                }
            }
            else if (textPosition == TextPosition.Start)
            {
                location = new _PolarCoordinateValue(nodeView._getLocation()._radius - textOffset, normalizedRadian);
                var angle = this._normalize(location, sankeyCoordinateSystemView);
                var rect = nodeView._sankeyPlotView()._sankeyCoordinateSystemView()._toPoint(location);
                // Mirrors the Outside case: each quadrant uses the opposite corner, so the text
                // grows inward toward the centre.
                if (angle >= 0 && angle < Math.PI / 2)
                {
                    x = rect.x - textSize.width;
                    y = rect.y - textSize.height;
                }
                else if (angle >= Math.PI / 2 && angle < Math.PI)
                {
                    x = rect.x;
                    y = rect.y - textSize.height;
                }
                else if (angle >= Math.PI && angle < 3 * Math.PI / 2)
                {
                    x = rect.x;
                    y = rect.y;
                }
                else if (angle >= 3 * Math.PI / 2 && angle < 2 * Math.PI)
                {
                    x = rect.x - textSize.width;
                    y = rect.y;
                }
            }

            // x and y stay unset for positions other than Inside, Outside and Start. They also
            // stay unset when the angle falls in none of the four ranges covering [0, 2π). In
            // either case the label is left unpositioned.
            if (!x.HasValue || !y.HasValue) return;
            var textView = this._getTextView();
            textView._layout(render, new _Rectangle(x.Value, y.Value, textSize.width, textSize.height), context);
            this._setTextLocation(textView._getRectangle().center);
            // For Outside and Start this is only the configured angle, which may be null.
            this._setTextAngle(textAngle);
        }

        /// <summary>
        /// Angles in (π/2, 3π/2] get π added, keeping labels on that half from reading upside down.
        /// For example, π becomes 2π, while π/4 stays unchanged.
        /// </summary>
        double _getAngle(IPolarCoordinateValue coordinateValue, ISankeyRadialCoordinateSystemView coordinateSystem)
        {
            var angle = this._normalize(coordinateValue, coordinateSystem);
            if (angle <= 3 * Math.PI / 2 && angle > Math.PI / 2)
                angle += Math.PI;
            return angle;
        }

        /// <summary>
        /// The coordinate system first adjusts the radian of the polar value, then normalizes it,
        /// so the quadrant tests see its final orientation.
        /// </summary>
        double _normalize(IPolarCoordinateValue coordinateValue, ISankeyRadialCoordinateSystemView coordinateSystem)
        {
            var newCoordinateValue = coordinateSystem._adjustPolarCoordinateRadian(coordinateValue);
            return coordinateSystem._normalizeRadian(newCoordinateValue._radian);
        }
    }
}
