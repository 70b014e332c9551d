/*
 * For every subnode, tries each index in Indexes in list order through NewWithoutHash and yields
 * the non-null results, so output is grouped by subnode first and then by index.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
  internal class IndexListFilter : JsonElementFlattener
  {
    /// <summary>
    /// Holds the caller's list itself rather than a copy, so later changes to that list affect
    /// later enumerations.
    /// </summary>
    internal List<int> Indexes;

    public IndexListFilter(List<int> sampleIndices) => this.Indexes = sampleIndices;

    public override IEnumerable<JsonElement> FilterElements(
      JsonElement jsonElement,
      IEnumerable<JsonElement> subnodes,
      bool isInOut)
    {
      foreach (JsonElement element in subnodes)
      {
        foreach (int sampleIndex in this.Indexes)
        {
          JsonElement? nullable = JsonElementFlattener.NewWithoutHash(element, isInOut, sampleIndex);
          if (nullable.HasValue)
            yield return nullable.Value;
        }
      }
    }
  }
}
