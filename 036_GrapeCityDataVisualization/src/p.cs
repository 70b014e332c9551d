using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// A group of text points: the smallest width between values, the group kind and its slots.
/// </summary>
internal class p
{
    public p(double minWidth, Group groupKind, List<q> slots)
    {
        this.d = minWidth;
        this.e = groupKind;
        this.f = slots;
    }

    public double d { get; set; }
    public Group e { get; set; }
    public List<q> f { get; set; }
}
