using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// The legend margin arranger under the short names the legend list layouters call.
/// </summary>
internal class an : _LegendMarginArranger
{
    public an(List<IMarginOption> itemMargins, bool isTopBottom) : base(itemMargins, isTopBottom)
    {
    }

    public void a()
    {
        this._record();
    }

    public void b()
    {
        this._restore();
    }

    public double? d()
    {
        return this._getNextMargin();
    }

    public double? e()
    {
        return this._getPreviousMargin();
    }
}
