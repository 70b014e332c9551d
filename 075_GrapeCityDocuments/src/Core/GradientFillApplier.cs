/*
 * Copies a theme gradient into a target fill. All direct values of the source fill go into the
 * target's store, gradient keys are renamed from the source gradient's parent key to the target's,
 * and each stop whose color is an unthemed ColorSource.g color is linked to the placeholder along
 * with its adjustments. The target fill is then normalized and marked fixed.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    // Gradient managemnet
    //
    internal static class GradientFillApplier
    {
        public static void ApplyGradientFill(FillFormat target, FillFormat source, SolidColor placeholderColor, bool option = false)
        {
            source.CopyFormattingValues(source.Store.DirectFormatting, target.Store.DirectFormatting);
            FillHelper.RenameKeyPrefix(target.Store.DirectFormatting, source.GradientFill.ParentKey, target.GradientFill.ParentKey);
            ApplyGradientColors(target, source, placeholderColor);
            FillHelper.NormalizeFill(target);
        }

        /// <summary>
        /// A null or non-gradient source leaves the copied values without stop colors.
        /// </summary>
        private static void ApplyGradientColors(FillFormat target, FillFormat source, SolidColor placeholderColor)
        {
            if (source == null || source.Type != FillType.Gradient)
                return;

            CopyStopColors(target, source, placeholderColor);
        }

        private static void CopyStopColors(FillFormat target, FillFormat source, SolidColor placeholderColor)
        {
            // A fresh GroupSolidFill over the target's store and root; the renames below run in
            // its store.
            target.GroupSolidFill = new SolidColor(target.Store, target.RootKey, false);

            // Stops are paired by index, and target stop i is read for every source stop i, so the
            // target needs at least as many stops as the source.
            for (int i = 0; i != source.GradientFill.Stops.Count(); i++)
            {
                GradientStop sourceStop = source.GradientFill.Stops[i];
                GradientStop targetStop = target.GradientFill.Stops[i];

                if (FillHelper.IsUnthemedDefaultSolid(sourceStop.Color))
                {
                    placeholderColor.LinkParent(placeholderColor, targetStop.Color);
                    // Keys written under the placeholder's ParentKey by the link are moved to this
                    // stop's root key.
                    FillHelper.RenameKeyPrefix(target.GroupSolidFill.Store.DirectFormatting, placeholderColor.ParentKey, targetStop.RootKey);
                    foreach (var kvp in sourceStop.Color.ColorAdjustments)
                    {
                        targetStop.Color.ColorAdjustments.AddAdjustment(kvp.Action, kvp.Mode, kvp.Amount);
                    }
                }
            }
        }
    }
}
