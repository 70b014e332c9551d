/*
 * Draws one circular grid line as an arc of fixed radius around a center, covering the sweep from
 * the start angle. The constructor stores the geometry, and the shape, hit-test and draw methods
 * all read those same fields, together with the inherited line width. Drawing applies the default
 * major or minor style, then the axis style, then the option style, and wraps the arc in a group
 * carrying the matching grid-line class name.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
public class _CircleGridLineView : _BaseGridLineView
{
    public _CircleGridLineView(IAxisView axisView, double tick, bool isMajor, IPoint center, double radius, double startAngle, double sweepAngle)
        : base(axisView, tick, isMajor)
    {
        // Geometry is fixed at construction; the fields are readonly, so the later shape and
        // drawing calls all see the same values.
        this._center = center;
        this._radius = radius;
        this._startAngle = startAngle;
        this._sweepAngle = sweepAngle;
    }
    protected readonly IPoint _center;
    protected readonly double _radius;
    protected readonly double _startAngle;
    protected readonly double _sweepAngle;
    /// <summary>
    /// Left empty, so this view keeps every circular grid line.
    /// </summary>
    public override void _unvisualizeGridline(List<double> otherAxisLinePositions)
    {
    }
    protected override IShape _shape()
    {
        return new _ArcShape(this._center, this._radius, this._radius, this._width, this._startAngle, this._sweepAngle);
    }
    protected override _BaseShape _hitTestShape()
    {
        // The hit band is never narrower than 3 units. For example, width 1 and radius 50 give a
        // band from 48.5 to 51.5.
        var width = this._width < 3 ? 3 : this._width;
        return new _DonutShape(this._center, this._radius + width / 2, this._radius - width / 2, this._startAngle, this._sweepAngle);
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
            className = clsGridLine;
        }
        else
        {
            _StyleUtility._applyStyle(render, this._defaultMinorGridStyle());
            this._applyAxisStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._minorGridStyle());
            className = clsMinorGridLine;
        }
        // Fill is set to none only while the donut is drawn, so just its outline shows, and is
        // then restored so the group's renderer keeps its earlier fill.
        render.drawGroup(className, null, null, (groupRender) =>
        {
            var fillColor = groupRender.fill;
            _StyleUtility._applyFill(groupRender, _CssColor._none());
            // Equal inner and outer radii reduce the donut to a single arc.
            groupRender.drawDonut(this._center.x, this._center.y, this._radius, this._radius, this._startAngle, this._sweepAngle, null, null);
            _StyleUtility._applyFill(groupRender, fillColor);
        });
        render.restoreTransform();
    }
}
}
