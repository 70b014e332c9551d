using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal partial class RangeMap<T0>
  {
    /// <summary>
    /// Merges touching neighbours that hold equal values and, with dropDefaults, drops the segments
    /// that hold the default value, which the map leaves implicit (RunList.Compact). Without it the
    /// default-valued segments stay: RunList.RemoveEmpty keeps them, as a cleared overlay of 0s
    /// (RangeFormatStore.ClearRanges) must still write over the old values.
    /// </summary>
    public void Normalize(bool dropDefaults = true)
    {
      if (segmentCount == 0)
        return;
      var list = new List<TaggedSpan<T0>>(segmentCount);
      for (int i = 0; i < segmentCount; i++)
      {
        TaggedSpan<T0> segment = segments[i];
        if (segment.Length <= 0 || dropDefaults && SameValue(segment.Tag, defaultValue))
          continue;
        if (list.Count > 0)
        {
          TaggedSpan<T0> last = list[list.Count - 1];
          if (last.End == segment.Start && SameValue(last.Tag, segment.Tag))
          {
            last.End = segment.End;
            list[list.Count - 1] = last;
            continue;
          }
        }
        list.Add(segment);
      }
      segmentCount = list.Count;
      segments = list.ToArray();
    }

    private static bool SameValue(T0 first, T0 second)
    {
      return first == null ? second == null : first.Equals(second);
    }
  }
}
