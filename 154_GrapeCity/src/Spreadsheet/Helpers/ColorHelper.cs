/*
 * Supplies color helpers for the spreadsheet UI: palettes of six theme colors for quick-color
 * pickers, a name lookup for a color, and a black-or-white text choice for a background. Workbook
 * and scheme colors are first resolved to ARGB through the workbook set's ColorManager, so results
 * follow the workbook's theme. The GetAutoTextColor overloads share one rule: a weighted
 * brightness at or above AutoTextLuminanceThreshold gives black text, and anything darker gives
 * white.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Helpers
{
    /// <summary>
    /// Keeps the class out of IntelliSense in consuming projects while it stays public.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class ColorHelper
    {
        /// <summary>
        /// Cut-off on the 0–255 weighted brightness scale used by every GetAutoTextColor overload;
        /// a background scoring exactly 160 still counts as light and gets black text.
        /// </summary>
        private const double AutoTextLuminanceThreshold = 160; // threshold
        /// <summary>
        /// Rec. 709 luma weights for red, green and blue, visible to the rest of the assembly; they
        /// sum to 1.
        /// </summary>
        internal const double LUMA_COEFFICIENTS_RED = 0.2126;
        internal const double LUMA_COEFFICIENTS_GREEN = 0.7152;
        internal const double LUMA_COEFFICIENTS_BLUE = 0.0722;

        /// <summary>
        /// Builds the six swatches for one quick-color row and reports the row's chart color number
        /// through chartColor. With isColorfull, index 0 to 3 picks a fixed accent pattern, and any
        /// other index leaves the entries unset and chartColor 0. Without it, each swatch is one
        /// theme color shaded or tinted by a step from the first lums row.
        /// </summary>
        public static SchemeColor[] GetQuickColors(int index, out int chartColor, int colorFullItemCount, bool isColorfull = true)
        {
            SchemeColor[] schemeColor = new SchemeColor[6];
            chartColor = 0;
            GrapeCity.Core.ColorTransform luminance;
            if (isColorfull)
            {
                switch (index)
                {
                    case 0:
                        schemeColor[0] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
                        schemeColor[1] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
                        schemeColor[2] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
                        schemeColor[3] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
                        schemeColor[4] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
                        schemeColor[5] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
                        chartColor = 10;
                        break;
                    case 1:
                        // Rows 1 to 3 repeat three accents: plain in the first three slots,
                        // luminance modulated to 60% in the last three.
                        schemeColor[0] = schemeColor[3] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
                        schemeColor[1] = schemeColor[4] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
                        schemeColor[2] = schemeColor[5] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
                        schemeColor[3].Apply(luminance = GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.60));
                        schemeColor[4].Apply(luminance);
                        schemeColor[5].Apply(luminance);
                        chartColor = 11;
                        break;
                    case 2:
                        schemeColor[0] = schemeColor[3] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
                        schemeColor[1] = schemeColor[4] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
                        schemeColor[2] = schemeColor[5] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
                        schemeColor[3].Apply(luminance = GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.60));
                        schemeColor[4].Apply(luminance);
                        schemeColor[5].Apply(luminance);
                        chartColor = 12;
                        break;
                    case 3:
                        schemeColor[0] = schemeColor[3] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
                        schemeColor[1] = schemeColor[4] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
                        schemeColor[2] = schemeColor[5] = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
                        schemeColor[3].Apply(luminance = GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.60));
                        schemeColor[4].Apply(luminance);
                        schemeColor[5].Apply(luminance);
                        chartColor = 13;
                        break;
                }
                return schemeColor;
            }

            int i = 0;
            // Index 6 takes its own branch with the third lums row; 7 and above wrap through index
            // % 7, so 7 reuses the first theme color with a different shade/tint split.
            int[] indexFilter = { 4, 5, 6, 7, 8, 9, 13 };
            double[][] lums = {
                new double[] { 0.50, 0.70, 0.90, 0.90, 0.70, 0.50 },
                new double[] { 0.90, 0.78, 0.66, 0.54, 0.42, 0.30 },
                new double[] { 0.885, 0.55, 0.75, 0.985, 0.30, 0.60 }
            };

            for (; i < 6; i++)
            {
                if (index == 6)
                {
                    schemeColor[i] = SchemeColor.CreateThemeColor((SchemeThemeColors)(indexFilter[index]));
                    schemeColor[i].Apply(ColorTransform.Create(ColorTransformType.Tint, lums[2][i]));
                }
                else
                {
                    schemeColor[i] = SchemeColor.CreateThemeColor((SchemeThemeColors)(indexFilter[index % 7]));
                    // Example index 0: slot 0 is Shade 0.50 and slot 3 is Tint 0.90. Index 7: slot
                    // 0 is Tint 0.50 and slot 5 is Shade 0.50.
                    ColorTransformType paramType = (i < 3 && index < 6) || (i > 3 && index > 6) ? ColorTransformType.Shade : ColorTransformType.Tint;
                    schemeColor[i].Apply(ColorTransform.Create(paramType, lums[0][i]));
                }
            }
            // With colorFullItemCount 4 and index 2 the value is 16.
            chartColor = 10 + colorFullItemCount + index;
            return schemeColor;
        }
        /// <summary>
        /// An empty color gives an empty string. Otherwise the method clears the tint, resolves the
        /// color to ARGB through the workbook and passes it to the UI name lookup.
        /// </summary>
        public static string GetClosestColorName(IWorkbook workbook, Color color)
        {
            if (!color.IsEmpty())
            {
                color.Tint = 0;
                var drawingColor = Color.FromArgb(
                    workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, color).ToArgb());
                var result = GrapeCity.Spreadsheet.UI.UIHelper.GetClosestColorName(drawingColor);
                return result;
            }
            return string.Empty;
        }
        /// <summary>
        /// Weights R, G and B by 0.299, 0.587 and 0.114. Example: yellow (255,255,0) scores about
        /// 225.9, so the text is black; pure blue scores about 29.1, so it is white.
        /// </summary>
        public static Color GetAutoTextColor(IWorkbook workbook, Color backgroundColor)
        {
            backgroundColor = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, backgroundColor);

            // 0xFF000000 is opaque black; -1 has every bit set, which is opaque white.
            return Color.FromArgb(
                (backgroundColor.R * 0.299 + backgroundColor.G * 0.587 + backgroundColor.B * 0.114) >= AutoTextLuminanceThreshold ? unchecked((int)0xFF000000) : -1
                );
        }
        public static Color GetAutoTextColor(IWorkbook workbook, SchemeColor backgroundColor)
        {
            var argb = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, backgroundColor);
            return Color.FromArgb(
                (argb.R * 0.299 + argb.G * 0.587 + argb.B * 0.114) >= AutoTextLuminanceThreshold ? unchecked((int)0xFF000000) : -1
                );
        }
        /// <summary>
        /// Reads red from bits 16–23, green from 8–15 and blue from 0–7, ignoring any alpha byte.
        /// Example: 0x00FF00 scores about 149.7, so the text is white.
        /// </summary>
        public static Color GetAutoTextColor(int rgb)
        {
            return Color.FromArgb(
                ((rgb >> 16 & 0xff) * 0.299 + (rgb >> 8 & 0xff) * 0.587 + (rgb & 0xff) * 0.114) >= AutoTextLuminanceThreshold ? unchecked((int)0xFF000000) : -1
                );
        }
        /// <summary>
        /// Solid brushes use their color and pattern brushes their background color; any other
        /// brush gets black without consulting the workbook.
        /// </summary>
        public static Color GetAutoTextColor(IWorkbook workbook, Brush brush)
        {
            if (brush is SolidColorBrush sb)
            {
                return GetAutoTextColor(workbook, sb.color);
            }
            else if (brush is PatternBrush pb)
            {
                return GetAutoTextColor(workbook, pb.backgroundColor);
            }
            else
            {
                return Color.FromArgb(0xFF000000u);
            }
        }
    }
}
