using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// One ring of a sunburst: its points, centre, angle span, radii, depth and the value that
/// spans the whole angle.
/// </summary>
internal class bp
{
    public bp(List<IHierarchicalPointView> points, double cx, double cy, double startAngle, double endAngle, double innerRadius, double radius, int level, double value)
    {
        this.m = points;
        this.o = cx;
        this.p = cy;
        this.j = startAngle;
        this.r = endAngle - startAngle;
        this.l = innerRadius;
        this.k = radius;
        this.q = level;
        this.n = value;
    }

    public List<IHierarchicalPointView> m { get; }
    public double o { get; }
    public double p { get; }
    public double j { get; }
    public double r { get; }
    public double l { get; }
    public double k { get; }
    public int q { get; }
    public double n { get; }
}
