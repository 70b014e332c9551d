/*
 * Draws the background of a polygonal cartesian coordinate system, a radial view variant.
 * _renderCartesianSystem walks the vertical axis views twice inside one transform, first filling
 * and then stroking. _renderFill turns each axis view's angles and radii into one closed band
 * polygon lying between an inner and an outer ring.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PolygonalCartesianCoordinateSystemView : _RadialCartesianCoordinateSystemView
    {
        public _PolygonalCartesianCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition coordinateSystemDefinition) : base(ownerView, coordinateSystemDefinition)
        {
        }

        public override void _renderCartesianSystem(IRender render, IRenderContext context)
        {
            // Nothing is drawn during the label pass.
            if (!context._renderLabel)
            {
                render.beginTransform();
                render.strokeWidth = 2;

                var verticalAxisViews = _getVerticalAxisViews().asArray();
                _applyInnerFillStyle(render);
                if (_ColorUtility._isTransparent(render.fill) == false)
                {
                    foreach (var verticalAxisView in verticalAxisViews)
                    {
                        this._renderFill(render, (IPolygonalAxisView)verticalAxisView);
                    }
                }

                // Clearing the fill makes the second pass draw only the outlines of the same
                // polygons.
                _StyleUtility._applyFill(render, _CssColor._none());
                _applyInnerBorderStyle(render);
                // A null or zero border width skips the outline pass.
                if (render.strokeWidth != null && render.strokeWidth > 0)
                {
                    foreach (var verticalAxisView in verticalAxisViews)
                    {
                        this._renderFill(render, (IPolygonalAxisView)verticalAxisView);
                    }
                }

                render.restoreTransform();
            }
        }

        private void _renderFill(IRender render, IPolygonalAxisView axisView)
        {
            var i = 0;
            // _innerRadius is scaled by _radius, so radius 100 with _innerRadius 0.3 gives an
            // inner ring of radius 30.
            var innerRadius = axisView._innerRadius * axisView._radius;
            {
                var outerRadius = axisView._radius;
                var angles = axisView.__angles(axisView);
                var pnts = new List<IPoint>();
                // Outer ring vertices are added in angle order, one point per angle around the
                // centre (_cx, _cy).
                for (; i < angles.Count; i++)
                {
                    var angle = angles.@get(i);
                    var x = Math.cos(angle) * outerRadius + axisView._cx;
                    var y = Math.sin(angle) * outerRadius + axisView._cy;
                    pnts.push(new _Point(x, y));
                }

                // Inner vertices go in reverse order so the outline runs out and back without
                // crossing itself; with no angles the polygon has no points.
                for (var j = angles.Count - 1; j >= 0; j--)
                {
                    var angle = angles.@get(j);
                    var x = Math.cos(angle) * innerRadius + axisView._cx;
                    var y = Math.sin(angle) * innerRadius + axisView._cy;
                    pnts.push(new _Point(x, y));
                }

                render.drawPolygon(pnts.map(a => a.x), pnts.map(a => a.y), null, null);

            }
        }
    }
}
