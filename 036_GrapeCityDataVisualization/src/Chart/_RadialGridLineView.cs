/*
 * Draws one straight grid line between two fixed points, such as a spoke going out from the center
 * of a radial chart. The stored angle is used only to rotate the hit-test rectangle. Styling
 * follows the same order as the other grid line views: default style, then axis style, then option
 * style, inside a group named for major or minor lines.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
namespace GrapeCity.DataVisualization.Chart
{
public class _RadialGridLineView : _BaseGridLineView
{
    public _RadialGridLineView(IAxisView axisView, double tick, bool isMajor, IPoint startPoint, IPoint endPoint, double angle)
        : base(axisView, tick, isMajor)
    {

        this._p1 = startPoint;
        this._p2 = endPoint;
        this._angle = angle;
    }
    private readonly IPoint _p1;
    private readonly IPoint _p2;
    private readonly double _angle;
    /// <summary>
    /// Left empty, so this view keeps every radial line.
    /// </summary>
    public override void _unvisualizeGridline(List<double> otherAxisLinePositions)
    {
    }
    protected override IShape _shape()
    {
        return new _PolylineShape(new List<IPoint>() { this._p1, this._p2 }, this._width);
    }
    /// <summary>
    /// Hit testing uses a rotated rectangle centered on the segment's midpoint. Its length is the
    /// segment's length and its thickness is the line width, with a minimum of 3. For example,
    /// points (0,0) and (30,40) give center (15,20) and length 50.
    /// </summary>
    protected override _BaseShape _hitTestShape()
    {
        var center = new { x = (this._p1.x + this._p2.x) / 2, y = (this._p1.y + this._p2.y) / 2 };
        // The rectangle's rotation is the line's angle minus 270 degrees in radians.
        var angle = this._angle - Math.PI * 270 / 180;
        var width = Math.sqrt(Math.pow(Math.abs(this._p1.x - this._p2.x), 2) + Math.pow(Math.abs(this._p1.y - this._p2.y), 2));
        var height = this._width < 3 ? 3 : this._width;

        return new _RectangleShape(center.x, center.y, width, height, angle);
    }
    protected override void _drawView(IRender render, IRenderContext context)
    {
        string className;
        render.beginTransform();
        _StyleUtility._clearStyle(render);
        if (this.isMajor)
        {
            _StyleUtility._applyStyle(render, this._defaultMajorGridStyle());
            this._applyAxisStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._majorGridStyle());

            className = _GridLineClassNames.clsGridLine;
        }
        else
        {
            _StyleUtility._applyStyle(render, this._defaultMinorGridStyle());
            this._applyAxisStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._minorGridStyle());

            className = _GridLineClassNames.clsMinorGridLine;
        }
        render.drawGroup(className, null, null, (groupRender) =>
        {
            // The segment is drawn exactly between the stored endpoints; the angle plays no part
            // in drawing.
            groupRender.drawLine(this._p1.x, this._p1.y, this._p2.x, this._p2.y, null, null);
        });
        render.restoreTransform();
    }
}
}
