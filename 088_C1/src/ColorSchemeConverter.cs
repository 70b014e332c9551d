/*
 * Converts colors between the workbook's Color and SchemeColor in both directions. ToSchemeColor
 * writes a theme color's tint as a fixed chain of three transforms (Shade 0.5,
 * LuminanceModulation, LuminanceOffset) and gives ARGB colors alpha 0x80. ToWorkbookColor
 * recognizes exactly those patterns and recovers the tint, or rebuilds the color without that
 * alpha. Every other color goes through the workbook set's ColorManager.
 */
using GrapeCity.Spreadsheet;
using System;

internal class ColorSchemeConverter
{
    /// <summary>
    /// The ColorManager result is returned unchanged unless it matches one of the two patterns that
    /// ToSchemeColor writes.
    /// </summary>
    public static Color ToWorkbookColor(GrapeCity.Spreadsheet.IWorkbook bk, GrapeCity.Core.SchemeColor color)
    {
        Color cor = bk.WorkbookSet.ColorManager.ToColor(bk, color);
        if (cor.Type == ColorType.Theme)//考虑变形的情况
        {
            // Only a chain of exactly three transforms, in the order Shade 0.5,
            // LuminanceModulation, LuminanceOffset, is read as an encoded tint. Any other chain
            // keeps the ColorManager result.
            if (color.GetColorTransformCount() == 3)
            {
                GrapeCity.Core.ColorTransform transform = color.GetColorTransform(0);
                if (transform.Type == GrapeCity.Core.ColorTransformType.Shade && transform.Value == 0.5)
                {
                    transform = color.GetColorTransform(1);
                    if (transform.Type == GrapeCity.Core.ColorTransformType.LuminanceModulation)
                    {
                        double lumMod = transform.Value;
                        transform = color.GetColorTransform(2);
                        if (transform.Type == GrapeCity.Core.ColorTransformType.LuminanceOffset)
                        {
                            double lumOff = transform.Value;

                            double tint = 0;
                            // A zero offset is the zero-or-negative tint case, where ToSchemeColor
                            // wrote lumMod = 1 + tint. Example: lumMod 0.75 gives tint -0.25.
                            // Otherwise the offset is the tint itself, e.g. lumOff 0.4 gives tint
                            // 0.4.
                            if (lumOff == 0)
                            {
                                tint = lumMod - 1;
                            }
                            else
                            {
                                tint = lumOff;
                            }
                            return Color.FromThemeColor((GrapeCity.Core.ThemeColors)cor.B, tint);
                        }
                    }
                }
            }
        }
        else if (cor.Type == ColorType.ARGB)
        {
            // Alpha 0x80 is the value ToSchemeColor gives ARGB colors, so the color is rebuilt
            // from R, G and B only. ARGB colors with any other alpha are returned as they are.
            if (cor.A == 0x80)
                return Color.FromArgb(cor.R, cor.G, cor.B);
        }
        return cor;
    }
    /// <summary>
    /// Theme and ARGB colors are encoded here in the form ToWorkbookColor expects. All other types
    /// go to the ColorManager.
    /// </summary>
    public static GrapeCity.Core.SchemeColor ToSchemeColor(GrapeCity.Spreadsheet.IWorkbook bk, GrapeCity.Spreadsheet.Color color)
    {
        if (color.Type == ColorType.Theme)
        {
            GrapeCity.Core.SchemeColor sc = GrapeCity.Core.SchemeColor.CreateThemeColor(color.ToThemeColors());
            // Shade 0.5 must be applied first, because ToWorkbookColor checks the transforms at
            // positions 0, 1 and 2 in this order.
            sc.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.Shade, 0.5));
            var tint = color.Tint;
            // Positive tint 0.4 gives lumMod 0.6 and lumOff 0.4. Tint -0.25 gives lumMod 0.75 and
            // lumOff 0. A positive tint never has a zero offset, which keeps the two cases apart
            // on the way back.
            if (tint > 0)
            {
                sc.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceModulation, 1 - tint));
                sc.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceOffset, tint));
            }
            else
            {
                sc.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceModulation, 1 + tint));
                sc.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0));
            }
            return sc;
        }
        else if (color.Type == ColorType.ARGB)
        {
            // The color's own alpha is not carried over. Alpha 0x80 is always written instead.
            return GrapeCity.Core.SchemeColor.CreateArgbColor(color.R, color.G, color.B, 0x80);
        }
        return bk.WorkbookSet.ColorManager.ToSchemeColor(bk, color);
    }
}
