/*
 * Copies a theme pattern fill into a target fill and keeps a fore or back color that the shape
 * sets directly. Raw values are copied, except keys under a kept color, and renamed from the
 * source pattern's parent key to the target's. Each color is then resolved: an unthemed
 * ColorSource.a color becomes black, an unthemed ColorSource.g color is linked to the placeholder
 * with its adjustments, and any other color stays as copied. Last, the fill is normalized and
 * marked fixed.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal static class PatternFillApplier
    {
        public static void ApplyPatternFill(FillFormat target, FillFormat source, SolidColor placeholderColor, bool keepForeColor, bool keepBackColor)
        {
            if (source == null || source.Type != FillType.Pattern)
                return;

            // The predicates test the source's color roots because they filter keys in source
            // naming, before the rename.
            Predicate<string> isForeColorKey = _k => _k.StartsWith(source.PatternFill.ForeColor.RootKey);
            Predicate<string> isBackColorKey = _k => _k.StartsWith(source.PatternFill.BackColor.RootKey);

            source.CopyFormattingValuesExcept(source.Store.DirectFormatting, target.Store.DirectFormatting,
                _k => (keepForeColor && isForeColorKey(_k)) || (keepBackColor && isBackColorKey(_k)));

            FillHelper.RenameKeyPrefix(target.Store.DirectFormatting, source.PatternFill.ParentKey, target.PatternFill.ParentKey);

            ApplyPatternColors(target, source, placeholderColor);

            FillHelper.NormalizeFill(target);
        }

        private static void ApplyPatternColors(FillFormat fillFormat, FillFormat patternFill, SolidColor placeholderColor)
        {
            ApplyPatternColor(fillFormat, patternFill.PatternFill.ForeColor, placeholderColor, fillFormat.PatternFill.ForeColor.ParentKey);
            ApplyPatternColor(fillFormat, patternFill.PatternFill.BackColor, placeholderColor, fillFormat.PatternFill.BackColor.ParentKey);
        }

        /// <summary>
        /// k is the target color's ParentKey; it selects which color gets black and is the root to
        /// which placeholder keys are renamed.
        /// </summary>
        private static void ApplyPatternColor(FillFormat fillFormat, SolidColor thisColor, SolidColor placeholderColor, string k)
        {
            // An unthemed alternate color is written as black to the color being applied.
            if (FillHelper.IsUnthemedAlternateSolid(thisColor))
            {
                // Any k other than the back color's key selects the fore color.
                var targetColor = k == fillFormat.PatternFill.BackColor.ParentKey ? fillFormat.PatternFill.BackColor : fillFormat.PatternFill.ForeColor;
                targetColor.RGB = Color.Black;
                return;
            }

            if (!FillHelper.IsUnthemedDefaultSolid(thisColor))
                return;

            // CopyFillColors replaces GroupSolidFill each time, so after both colors it holds the
            // one linked last.
            FillHelper.CopyFillColors(fillFormat, thisColor, placeholderColor, k);
        }
    }
}
