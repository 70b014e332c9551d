/*
 * Collects edge positions in a sorted set, numbers the ones not dropped as too close, and tracks
 * whether a newly added edge changes which edges are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
  internal class CellBoundaries
  {
    private Dictionary<float, float> _ignored;
    private Dictionary<float, int> _mapBoundaries;

    public CellBoundaries(float bound)
    {
      Boundaries.Add(bound);
    }

    public CellBoundaries(IEnumerable<ExcelArea> areas, Func<ExcelArea, float[]> getAreaBounds)
    {
      foreach (var area in areas)
      {
        foreach (var bound in getAreaBounds(area))
        {
          Boundaries.Add(bound);
        }
      }
    }

    public SortedSet<float> Boundaries { get; } = new SortedSet<float>();

    public BoundariesMap BuildMap(int startItemNumber)
    {
      // The ignored set is computed only on the first call; later calls reuse it unless
      // AddBoundary has refreshed it.
      if (_ignored == null)
      {
        _ignored = Boundaries.GetIgnoredBoundaries();
      }

      var itemIndex = startItemNumber;
      _mapBoundaries =
        Boundaries.Where(item => !_ignored.ContainsKey(item)).ToDictionary(key => key, val => itemIndex++);

      return new BoundariesMap(_mapBoundaries, _ignored);
    }

    public bool AddBoundary(float item, out int spanIndex)
    {
      spanIndex = -1;
      if (!Boundaries.Add(item))
      {
        return false;
      }

      var ignoredCount = _ignored?.Count() ?? 0;
      _ignored = Boundaries.GetIgnoredBoundaries();
      // Success requires the number of dropped edges to stay the same after the new edge is added.
      var ret = _ignored.Count() == ignoredCount;
      if (ret)
      {
        var boundaries = Boundaries.GetViewBetween(0, item);
        // Counts the kept edges from 0 up to the new one, minus two: with kept edges 0, 100 and
        // 200, adding 150 gives 3 − 2 = 1.
        spanIndex = boundaries.Count(value => !_ignored.ContainsKey(value)) - 2;
      }

      return ret;
    }
  }
}
