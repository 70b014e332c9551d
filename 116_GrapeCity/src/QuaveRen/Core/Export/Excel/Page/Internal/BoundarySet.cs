/*
 * Keeps the sorted, distinct boundaries of page areas along one axis and numbers them for a
 * SpanMap. Boundaries reported by ExcelPageBuilder.GetIgnoredBoundaries get no number. BuildMap
 * caches that result, and AddBoundary recomputes it after each insertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal class BoundarySet
  {
    public SortedSet<float> Boundaries => this.boundaries;

    private readonly SortedSet<float> boundaries = new SortedSet<float>();
    private Dictionary<float, float>? ignoredBoundaries;
    private Dictionary<float, int>? boundaryIndexes;

    public BoundarySet(float bound) => this.Boundaries.Add(bound);

    public BoundarySet(IEnumerable<PageArea2> areas, Func<PageArea2, float[]> getAreaBounds)
    {
      foreach (PageArea2 area in areas)
      {
        foreach (float bound in getAreaBounds(area))
          this.Boundaries.Add(bound);
      }
    }

    public SpanMap BuildMap(int startItemNumber)
    {
      if (this.ignoredBoundaries == null)
        this.ignoredBoundaries = ExcelPageBuilder.GetIgnoredBoundaries(this.Boundaries);
      int itemIndex = startItemNumber;
      // Numbers the kept boundaries in ascending order from startItemNumber. For example, {0, 10,
      // 20} with none ignored and a start of 1 gives 0→1, 10→2 and 20→3.
      this.boundaryIndexes = this.Boundaries.Where(a => !this.ignoredBoundaries!.ContainsKey(a)).ToDictionary(a => a, a => itemIndex++);
      return new SpanMap(this.boundaryIndexes, this.ignoredBoundaries);
    }

    public bool AddBoundary(float item, out int spanIndex)
    {
      spanIndex = -1;
      // A duplicate returns false with spanIndex -1, and so does a change in the ignored count.
      if (!this.Boundaries.Add(item))
        return false;
      int previousCount = this.ignoredBoundaries?.Count() ?? 0;
      this.ignoredBoundaries = ExcelPageBuilder.GetIgnoredBoundaries(this.Boundaries);
      bool unchanged = this.ignoredBoundaries.Count() == previousCount;
      if (unchanged)
        spanIndex = this.Boundaries.GetViewBetween(0.0f, item).Count(a => !this.ignoredBoundaries.ContainsKey(a)) - 2;
      return unchanged;
    }
  }
}
