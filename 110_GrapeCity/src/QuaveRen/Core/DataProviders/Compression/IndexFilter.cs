/*
 * Expands the subnodes of a flattening step lazily. With TargetIndex set, it asks NewWithoutHash
 * for that one index in each subnode and keeps the non-null results. Otherwise array subnodes are
 * expanded into their items. Non-array subnodes are skipped, or rejected in in-out mode.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
  internal class IndexFilter : JsonElementFlattener
  {
    /// <summary>
    /// Null means no index is selected, which switches FilterElements to expanding whole arrays.
    /// </summary>
    private int? _targetIndex;

    public int? TargetIndex
    {
      get => this._targetIndex;
      set => this._targetIndex = value;
    }

    /// <summary>
    /// This is an iterator, so none of the body runs until the result is enumerated.
    /// </summary>
    public override IEnumerable<JsonElement> FilterElements(
      JsonElement jsonElement,
      IEnumerable<JsonElement> subnodes,
      bool isInOut)
    {
      foreach (JsonElement subnode in subnodes)
      {
        int? targetIndex = this.TargetIndex;
        if (targetIndex.HasValue)
        {
          JsonElement? nullable = JsonElementFlattener.NewWithoutHash(subnode, isInOut, this.TargetIndex.GetValueOrDefault());
          if (nullable.HasValue)
            yield return nullable.Value;
        }
        else if (subnode.ValueKind == JsonValueKind.Array)
        {
          foreach (JsonElement item in subnode.EnumerateArray())
            yield return item;
        }
        else if (isInOut)
        {
          // Because of deferred execution, this exception is thrown only when enumeration reaches
          // the offending subnode, after earlier results were already yielded.
          throw new JsonException(StringFormatExtensions.FormatWith("Json array required, but found {0}", (System.IFormatProvider) CultureInfo.InvariantCulture, (object) subnode.GetType().Name));
        }
      }
    }
  }
}
