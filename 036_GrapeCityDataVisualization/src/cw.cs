using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// One column of sankey nodes: its index (-1 for the sink column until it is placed) and its
/// nodes.
/// </summary>
internal class cw
{
    public int d;
    public List<ISankeyXyNodeView> c;

    public cw(int index)
    {
        this.d = index;
        this.c = new List<ISankeyXyNodeView>();
    }

    /// <summary>
    /// The total weight of the column's nodes.
    /// </summary>
    public double a()
    {
        double total = 0;
        foreach (var node in this.c)
        {
            total += node._weight();
        }
        return total;
    }
}
