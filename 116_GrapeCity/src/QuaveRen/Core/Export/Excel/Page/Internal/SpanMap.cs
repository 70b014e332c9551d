/*
 * Holds the numbered and ignored boundaries produced by BoundarySet.BuildMap and turns the
 * numbered ones into span lengths.
 */
using System;
using System.Collections.Generic;

#nullable enable

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal class SpanMap
  {
    private readonly Dictionary<float, int> boundaries;
    private readonly Dictionary<float, float> ignored;

    public SpanMap(Dictionary<float, int> boundaries, Dictionary<float, float> ignored)
    {
      this.boundaries = boundaries;
      this.ignored = ignored;
    }

    public Dictionary<float, int> Boundaries => this.boundaries;

    public Dictionary<float, float> Ignored => this.ignored;

    public IEnumerable<float> BuildSpans()
    {
      // Yields the difference between each key and the one before it in the dictionary's
      // enumeration order. Keys 0, 10 and 25 give 10 and 15, and a single key gives nothing. An
      // empty map throws only once enumeration begins.
      using (Dictionary<float, int>.Enumerator enumerator = this.Boundaries.GetEnumerator())
      {
        if (!enumerator.MoveNext())
          throw new InvalidOperationException("Sequence contains no elements");
        KeyValuePair<float, int> lastItem = enumerator.Current;
        while (enumerator.MoveNext())
        {
          KeyValuePair<float, int> boundary = enumerator.Current;
          yield return boundary.Key - lastItem.Key;
          lastItem = boundary;
        }
      }
    }
  }
}
