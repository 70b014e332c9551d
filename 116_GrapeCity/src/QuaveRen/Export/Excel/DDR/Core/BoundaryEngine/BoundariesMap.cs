/*
 * Holds numbered boundary positions and the boundaries dropped as too close, and turns the
 * numbered positions into span widths. Given keys 0, 100 and 250 in enumeration order, BuildSpans
 * yields 100 then 150, and a single key yields nothing.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
  internal class BoundariesMap
  {
    public BoundariesMap(Dictionary<float, int> boundaries, Dictionary<float, float> ignored)
    {
      Boundaries = boundaries;
      Ignored = ignored;
    }

    public Dictionary<float, int> Boundaries { get; }

    public Dictionary<float, float> Ignored { get; }

    public IEnumerable<float> BuildSpans()
    {
      using (var boundariesIterator = Boundaries.GetEnumerator())
      {
        // An empty map throws instead of yielding no spans.
        if (!boundariesIterator.MoveNext())
        {
          throw new InvalidOperationException("Sequence contains no elements");
        }

        var last = boundariesIterator.Current;
        while (boundariesIterator.MoveNext())
        {
          var boundary = boundariesIterator.Current;
          yield return boundary.Key - last.Key;
          last = boundary;
        }
      }
    }
  }
}
