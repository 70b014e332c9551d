/*
 * Holds what one conditional format rule applies: a cell style plus optional data bar, icon and
 * hide-text settings, with Parts recording which of them are present. The style constructor and
 * MergeFrom both end in UpdateFlags, which normalizes the style and adds the matching Parts bits.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  internal class ConditionalFormatRule : IEquatable<ConditionalFormatRule>, ICopyable<ConditionalFormatRule>
  {
    public CellFormat3 Style;
    public DataBarRule DataBar;
    public IconSetSelection? IconSet;
    public bool? HideText;
    internal ConditionalFormatKinds Parts;

    public ConditionalFormatRule()
    {
      Style = new CellFormat3();
    }

    public ConditionalFormatRule(CellFormat3 style)
    {
      Style = style.Clone();
      UpdateFlags();
    }

    /// <summary>
    /// Parts only gains bits here, so a part that is cleared later keeps its bit.
    /// </summary>
    public void UpdateFlags()
    {
      Style.ResetDefaults();

      ApplyColorDefault(Style);
      if (Style.AppliedFlags != StyleParts.None)
        Parts |= ConditionalFormatKinds.Style;
      if (DataBar != null)
        Parts |= ConditionalFormatKinds.DataBar;
      if (IconSet.HasValue)
        Parts |= ConditionalFormatKinds.IconSet;
      if (HideText.HasValue)
        Parts |= ConditionalFormatKinds.HideText;
    }

    private static void ApplyColorDefault(CellFormat3 srcStyle)
    {
      // A pattern fill with a background color, pattern None and no explicit pattern-type flag
      // becomes Solid, with the flag then set; the style is changed in place.
      if (srcStyle != null && (srcStyle.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
      {
        var xlsPatt = srcStyle.Fill as PatternFillStyle;
        if (xlsPatt != null && (xlsPatt.Flags & FillParts.PatterType) != FillParts.PatterType &&
                   xlsPatt.PatternType == FillPattern.None && xlsPatt.Background.Kind != ColorKind.None)
        {
          xlsPatt.PatternType = FillPattern.Solid;
          xlsPatt.Flags |= FillParts.PatterType;
        }
      }
    }

    public void MergeFrom(ConditionalFormatRule other)
    {
      if (other == null)
        return;
      // Normalizes other in place first; its style then merges with merge false, while data bar,
      // icon set and hide-text are taken only where this rule has none, so existing values win.
      other.UpdateFlags();
      if (other.Style.AppliedFlags != StyleParts.None)
        Style.Merge(other.Style, false);
      if (DataBar == null && other.DataBar != null)
        DataBar = other.DataBar;

      if (!IconSet.HasValue && other.IconSet.HasValue)
        IconSet = other.IconSet;
      if (!HideText.HasValue && other.HideText.HasValue)
        HideText = other.HideText;
      UpdateFlags();
    }

    public bool Equals(ConditionalFormatRule other)
    {
      if (other == null)
        return false;

      // DataBarRule has no Equals override, so data bars match only as the same instance or when
      // both are null; Parts is not compared.
      return Style.Equals(other.Style)
             && Equals(DataBar, other.DataBar)
             && Equals(IconSet, other.IconSet)
             && Equals(HideText, other.HideText);
    }

    public ConditionalFormatRule Clone()
    {
      var ret = new ConditionalFormatRule();
      if (Style != null)
        ret.Style = Style.Clone();
      if (DataBar != null)
        ret.DataBar = DataBar.Clone();
      ret.IconSet = IconSet;
      ret.HideText = HideText;
      ret.Parts = Parts;
      return ret;
    }
  }
}
