/*
 * Draws a grid line as a polygon instead of a circle, placing one vertex at the stored radius for
 * each angle in the list. It reuses the center, radius and width from the circular grid line it
 * extends, but replaces the drawn shape, the hit-test shape and the drawing itself. Vertices are
 * computed on demand from the angle list, which is used as given in radians and in its stored
 * order.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
namespace GrapeCity.DataVisualization.Chart
{
public class _PolygonalGridLineView : _CircleGridLineView
{
    /// <summary>
    /// The angles passed in set both the vertex count and the vertex order.
    /// </summary>
    public _PolygonalGridLineView(IAxisView axisView, double tick, bool isMajor, IPoint center, double radius, double startAngle, double sweepAngle, List<double> angles)
        : base(axisView, tick, isMajor, center, radius, startAngle, sweepAngle)
    {
        this._angles = angles;
    }
    private readonly List<double> _angles;
    /// <summary>
    /// Turns each angle into a point on the circle of the grid radius. For example, angle 0, radius
    /// 100 and center (10,20) give (110,20). A null angle list gives an empty list.
    /// </summary>
    private List<IPoint> _getAxisPoints()
    {
        var angles = this._angles;
        var points = new List<IPoint>();
        if (angles != null)
        {
            for (int i = 0, al = angles.Count; i < al; i++)
            {
                var angle = angles[i];
                var x = Math.cos(angle) * this._radius + this._center.x;
                var y = Math.sin(angle) * this._radius + this._center.y;
                points.Add(new _Point(x, y));
            }
        }
        return points;
    }
    protected override IShape _shape()
    {
        return new _PolygonalLineShape(this._center, this._radius, this._angles, this._width);
    }
    /// <summary>
    /// Builds a closed band around the polygon: the outer vertices go forward, then the inner
    /// vertices go backward, so the outline walks around the band without crossing itself. With two
    /// or fewer angles, the point list stays empty.
    /// </summary>
    protected override _BaseShape _hitTestShape()
    {
        var angles = this._angles;
        var points = new List<IPoint>();
        // As in the circular view, the band is at least 3 units wide, split evenly on each side of
        // the radius.
        var width = this._width < 3 ? 3 : this._width;
        if (angles.Count > 2)
        {
            var innerRadius = this._radius - width / 2;
            var outerRadius = this._radius + width / 2;
            for (int i = 0; i < angles.Count; i++)
            {
                var angle = angles[i];
                var x = Math.cos(angle) * outerRadius + this._center.x;
                var y = Math.sin(angle) * outerRadius + this._center.y;
                points.Add(new _Point(x, y));
            }
            for (int i = angles.Count - 1; i >= 0; i--)
            {
                var angle = angles[i];
                var x = Math.cos(angle) * innerRadius + this._center.x;
                var y = Math.sin(angle) * innerRadius + this._center.y;
                points.Add(new _Point(x, y));
            }
        }
        return new _PolygonShape(points);
    }
    protected override void _drawView(IRender render, IRenderContext context)
    {
        var axisPoints = this._getAxisPoints();
        string className;
        // Both branches clear the style and begin a transform in the same order; only the style
        // sources and the class name differ.
        if (!this.isMajor)
        {
            _StyleUtility._clearStyle(render);
            render.beginTransform();
            _StyleUtility._applyStyle(render, this._defaultMinorGridStyle());
            this._applyAxisStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._minorGridStyle());
            className = _GridLineClassNames.clsMinorGridLine;
        }
        else
        {
            _StyleUtility._clearStyle(render);
            render.beginTransform();
            _StyleUtility._applyStyle(render, this._defaultMajorGridStyle());
            this._applyAxisStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._majorGridStyle());
            className = _GridLineClassNames.clsGridLine;
        }
        // The fill is cleared only around drawLines and then put back, so the polygon draws as an
        // outline.
        render.drawGroup(className, null, null, (groupRender) =>
        {
            var fillColor = groupRender.fill;
            _StyleUtility._applyFill(groupRender, _CssColor._none());
            // The point list is split into parallel x and y arrays, both in the same vertex order.
            groupRender.drawLines(ArrayExtension.map<double, IPoint>(axisPoints, a => a.x), ArrayExtension.map<double, IPoint>(axisPoints, a => a.y), null, null);
            _StyleUtility._applyFill(groupRender, fillColor);
        });
        render.restoreTransform();
    }
}
}
