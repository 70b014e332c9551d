/*
 * Looks up the direct-formatting value for one bag entry of a formatting source, starting from the
 * caller's value. The source's DirectFormatting bag is read only when HasDirectFormatting(null) is
 * true. An exact key match is cast to T and returned. Otherwise, if the entry name starts with one
 * of a fixed set of composite property paths and the bag holds that path's "UseDirectValues"
 * marker, dstAttrVal is set to int.MaxValue and success is reported with value still equal to
 * bagValue.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
  internal class DirectFormatLookup
  {
    /// <summary>
    /// Each entry is a joined key path ending in "#". It serves both as a prefix tested against bag
    /// entry names and, with "UseDirectValues" appended, as the marker key looked up in the bag.
    /// </summary>
    private static readonly HashSet<string> DFPropsWithUseDirectValuesToken = new HashSet<string>
    {
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "Font", "FillFormat" }) + "#"),
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "Font", "LineFormat" }) + "#"),
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "TableFormat", "Shading" }) + "#"),
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "Font", "TextEffects", "OuterShadow" }) + "#"),
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "Font", "TextEffects", "Reflection" }) + "#"),
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "Font", "TextEffects", "Glow" }) + "#"),
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "Font", "TextEffects", "ThreeDFormat" }) + "#"),
      (GrapeCity.Documents.Word.FormattingBag.JoinKeyPath(new string[] { "Font", "TextEffects", "ThreeDScene" }) + "#"),
    };

    public static bool TryGetDirectValue<T>(IFormattingSource2 context, string bagEntryName, T bagValue,
      ref int dstAttrVal, out T value)
    {
      value = bagValue;
      if (!context.HasDirectFormatting(null))
        return false;
      var bag = context.DirectFormatting;
      if (bag.TryGetValue(bagEntryName, out var bagValueObj))
      {
        // If the stored object is not a T, this cast throws.
        value = (T)bagValueObj;
        return true;
      }

      foreach (var str in DFPropsWithUseDirectValuesToken)
      {
        if (bagEntryName.StartsWith(str))
          if (bag.ContainsKey(str + "UseDirectValues"))
          {
            // The marker is reported through dstAttrVal alone; value keeps the bagValue assigned
            // at the start.
            dstAttrVal = int.MaxValue;
            return true;
          }

      }
      // Reached when there is neither an exact entry nor a marker; value is still bagValue.
      return false;
    }
  }
}
