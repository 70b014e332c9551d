/*
 * Presents the chart's groups as one indexed, read-only list. Count, the indexer and
 * GetEnumerator2 each rebuild that list from the owning chart, so they always reflect its current
 * groups and nothing is cached. Extension only stores whatever object is assigned to it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartLineCollection : ChartObjectHolder
  {
    private readonly ChartObject chart;
    private object extension;

    public ChartLineCollection(ChartObject parent)
    {
      this.chart = parent;
    }

    public object Extension
    {
      get => this.extension;
      set => this.extension = value;
    }

    /// <summary>
    /// Each read builds a fresh list, so a loop that checks Count and uses the indexer rebuilds it
    /// twice per step.
    /// </summary>
    public int Count => this.GetChartGroups().Count;

    public ChartObject Owner => this.chart;

    public System.Collections.Generic.IEnumerator<ChartGroup> GetEnumerator2() => this.GetChartGroups().GetEnumerator();

    /// <summary>
    /// An index outside 0..Count-1 returns null instead of throwing.
    /// </summary>
    public ChartGroup this[int index]
    {
      get
      {
        var groups = this.GetChartGroups();
        if (index >= 0 && index < groups.Count)
          return groups[index];
        return (ChartGroup) null;
      }
    }

    /// <summary>
    /// The order is fixed. First come the six single groups (3-D area, bar, column, line and pie,
    /// then surface), each added only if present. Then come all groups of each series list, in the
    /// order area, bar, column, doughnut, line, pie, radar, XY and other. Example: a chart with a
    /// 3-D pie group and two line groups lists the pie at index 0 and the line groups at 1 and 2.
    /// </summary>
    private System.Collections.Generic.IList<ChartGroup> GetChartGroups()
    {
      var groups = new System.Collections.Generic.List<ChartGroup>();
      var area3D = this.chart.Area3DChartGroup;
      if (area3D != null)
        groups.Add(area3D);
      var bar3D = this.chart.Bar3DChartGroup;
      if (bar3D != null)
        groups.Add(bar3D);
      var column3D = this.chart.Column3DChartGroup;
      if (column3D != null)
        groups.Add(column3D);
      var line3D = this.chart.Line3DChartGroup;
      if (line3D != null)
        groups.Add(line3D);
      var pie3D = this.chart.Pie3DChartGroup;
      if (pie3D != null)
        groups.Add(pie3D);
      var surface = this.chart.SurfaceChartGroup;
      if (surface != null)
        groups.Add(surface);
      var areaGroups = this.chart.AreaSeriesGroups;
      if (areaGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)areaGroups);
      var barGroups = this.chart.BarSeriesGroups;
      if (barGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)barGroups);
      var columnGroups = this.chart.ColumnSeriesGroups;
      if (columnGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)columnGroups);
      var doughnutGroups = this.chart.DoughnutSeriesGroups;
      if (doughnutGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)doughnutGroups);
      var lineGroups = this.chart.LineSeriesGroups;
      if (lineGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)lineGroups);
      var pieGroups = this.chart.PieSeriesGroups;
      if (pieGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)pieGroups);
      var radarGroups = this.chart.RadarSeriesGroups;
      if (radarGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)radarGroups);
      var xyGroups = this.chart.XYSeriesGroups;
      if (xyGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)xyGroups);
      var otherGroups = this.chart.OtherSeriesGroups;
      if (otherGroups != null)
        groups.AddRange((System.Collections.Generic.IEnumerable<ChartGroup>)otherGroups);
      return (System.Collections.Generic.IList<ChartGroup>)groups;
    }
  }
}
