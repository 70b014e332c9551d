/*
 * Copies a theme solid fill into a target fill. Solid-color values are copied into the target's
 * store and renamed from the source color's parent key to the target's root, and the target's
 * adjustments are cleared. The color is then resolved, black for an unthemed ColorSource.a color
 * or a placeholder link for an unthemed ColorSource.g one, before normalizing.
 */
using System;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal static class SolidFillApplier
    {
        public static void ApplySolidFill(FillFormat f, FillFormat o, SolidColor placeholderColor)
        {
            // A null or non-solid source leaves the target untouched.
            if (o == null || o.Type != FillType.Solid)
                return;

            CopySolidFill(f, o);
            ApplySolidColor(f, o, placeholderColor);

            FillHelper.NormalizeFill(f);
        }

        private static void CopySolidFill(FillFormat f, FillFormat thisFill)
        {
            thisFill.SolidFill.CopyFormattingValues(thisFill.Store.DirectFormatting, f.Store.DirectFormatting);
            FillHelper.RenameKeyPrefix(f.Store.DirectFormatting, thisFill.SolidFill.ParentKey, f.RootKey);
            f.SolidFill.ColorAdjustments.Clear();

        }

        private static void ApplySolidColor(FillFormat f, FillFormat thisFill, SolidColor placeholderColor)
        {
            // Black is written and no placeholder is linked.
            if (FillHelper.IsUnthemedAlternateSolid(thisFill.SolidFill))
            {
                f.SolidFill.RGB = System.Drawing.Color.Black;
                return;
            }

            if (!FillHelper.IsUnthemedDefaultSolid(thisFill.SolidFill))
                return;

            FillHelper.CopyFillColors(f, thisFill.SolidFill, placeholderColor);
        }
    }
}
