/*
 * Shared helpers for the fill appliers and for FillStyleFormatting. Two predicates sort an
 * unthemed SolidColor by its ColorSource. RenameKeyPrefix moves formatting entries from one key
 * prefix to another. NormalizeFill reads the RGB of every color the fill's current type uses and
 * then marks the fill fixed. CopySolidColor and CopyFillColors link a placeholder color to a
 * target, rename the linked keys under the target's root and append the source's color
 * adjustments.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    // Fill property managemnent
    //
    internal static class FillHelper
    {
        /// <summary>
        /// True only for a color whose ColorType is ColorSource.g and which has no theme color; the
        /// appliers link the placeholder color into such colors.
        /// </summary>
        public static bool IsUnthemedDefaultSolid(SolidColor color) => color.ColorType == ColorSource.g && color.ThemeColor == ThemeColorId.None;

        /// <summary>
        /// Same test with ColorSource.a; the appliers write black into the target for such colors
        /// instead of linking a placeholder.
        /// </summary>
        public static bool IsUnthemedAlternateSolid(SolidColor color) => color.ThemeColor == ThemeColorId.None && color.ColorType == ColorSource.a;

        /// <summary>
        /// Moves every entry whose key starts with oldPrefix to the key with newPrefix in its place
        /// and keeps the value, so with "A.B" to "C" the key "A.B.Color" becomes "C.Color". An
        /// entry already stored under a new key is overwritten.
        /// </summary>
        public static void RenameKeyPrefix(Dictionary<string, object> formattings, string oldPrefix, string newPrefix)
        {
            // Equal prefixes would remove and re-add the same keys, so nothing would change.
            if (oldPrefix.Equals(newPrefix))
                return;

            var _dict = new Dictionary<string, object>();

            // Keys are collected first and changed after the loop, because a Dictionary cannot be
            // modified while it is being enumerated.
            var _list = new List<string>();
            foreach (var _pair in formattings)
            {
                if (_pair.Key.StartsWith(oldPrefix))
                {
                    _list.Add(_pair.Key);
                    _dict.Add(newPrefix + _pair.Key.Remove(0, oldPrefix.Length), _pair.Value);
                }
            }
            // All old keys go before any new key is written; with "A" to "AA", "AX" becomes "AAX",
            // which also starts with "A" and would be deleted if removal came second.
            foreach (var _key in _list)
                formattings.Remove(_key);
            foreach (var _pair in _dict)
                formattings[_pair.Key] = _pair.Value;
        }

        /// <summary>
        /// Reads RGB of the solid color, of each gradient stop, or of the pattern's fore and back
        /// colors, discards the values and then calls SetFixed(true); once fixed,
        /// FillStyleFormatting.IsDirectOnly returns true for this fill.
        /// </summary>
        public static void NormalizeFill(FillFormat fill)
        {
            switch (fill.Type)
            {
                case FillType.Solid:
                    _ = fill.SolidFill.RGB;
                    break;
                case FillType.Gradient:
                    foreach (var _stop in fill.GradientFill.Stops)
                    {
                        _ = _stop.Color.RGB;
                    }
                    break;
                case FillType.Pattern:
                    _ = fill.PatternFill.ForeColor.RGB;
                    _ = fill.PatternFill.BackColor.RGB;
                    break;
                case FillType.Image:
                    throw new NotImplementedException();
                default:
                    throw new NotImplementedException();
                // NoFill has no colors to read but is still marked fixed.
                case FillType.NoFill:
                    break;
            }
            fill.SetFixed(true);
        }

        /// <summary>
        /// The RGB getter runs once before UseCache is turned on.
        /// </summary>
        public static void FlagColorChanged(SolidColor color)
        {
            _ = color.RGB;
            color.UseCache = true;
        }

        /// <summary>
        /// Clearing comes first so the renamed placeholder keys and the appended adjustments are
        /// not mixed with the target's old values.
        /// </summary>
        public static void CopySolidColor(SolidColor target, SolidColor source, SolidColor placeholderColor)
        {
            target.ReapplyFormatting(false);
            target.ClearFormatting();
            placeholderColor.LinkParent(placeholderColor, target);
            RenameKeyPrefix(target.Store.DirectFormatting, placeholderColor.ParentKey, target.RootKey);
            foreach (var _kvp in source.ColorAdjustments)
            {
                target.ColorAdjustments.AddAdjustment(_kvp.Action, _kvp.Mode, _kvp.Amount);
            }
        }

        /// <summary>
        /// Works like CopySolidColor, but on a fresh SolidColor over pf's store and root that
        /// replaces GroupSolidFill. Keys are renamed to rootKey, or to pf.RootKey when it is null;
        /// PatternFillApplier uses this to aim them at a fore or back color key.
        /// </summary>
        public static void CopyFillColors(FillFormat pf, SolidColor source, SolidColor placeholderColor, string rootKey = null)
        {
            pf.GroupSolidFill = new SolidColor(pf.Store, pf.RootKey, false);

            placeholderColor.LinkParent(placeholderColor, pf.GroupSolidFill);
            RenameKeyPrefix(pf.GroupSolidFill.Store.DirectFormatting, placeholderColor.ParentKey, rootKey ?? pf.RootKey);

            foreach (var _kvp in source.ColorAdjustments)
            {
                pf.GroupSolidFill.ColorAdjustments.AddAdjustment(_kvp.Action, _kvp.Mode, _kvp.Amount);
            }
        }

    }
}
