/*
 * Builds localized display names for table-style colors in the ribbon. GetTableStyleColorName
 * picks a color from a table style: the band stripe fills for a font color, or the whole-table
 * fill for a highlight. GetColorDisplayNameWithBrightness then names that color through
 * UIHelper.GetClosestColorName and adds a localized Light or Dark prefix taken from its tint. The
 * cached localized black name in _blackName is used for empty colors and also blocks any prefix.
 * GetColorToNameCollection parses a resource string into color/name pairs, and ToGrayscale maps a
 * color to gray using luminance weights.
 */
using GrapeCity.Spreadsheet.Extensions.Gdi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Text;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    internal static class ColorExtentions
    {
        static List<Tuple<System.Drawing.Color, string>> _colorToNames;

        /// <summary>
        /// Each ';'-separated entry of the RGBColorMap resource must start with six hex digits,
        /// followed by the name, as in "FF0000 Red". A shorter entry makes Substring throw. Non-hex
        /// digits make int.Parse throw.
        /// </summary>
        static List<Tuple<System.Drawing.Color, string>> GetColorToNameCollection()
        {
            var colorToNames = new List<Tuple<System.Drawing.Color, string>>();
            var resourceManager = new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonBar", typeof(ColorExtentions).Assembly);

            var rgbColorMap = resourceManager.GetString(@"TableDesign.TableStyles.RGBColorMap.Text");
            // The black name is also set here as a side effect.
            _blackName = resourceManager.GetString("TableDesign.TableStyles.RGBColorMap.Black.Name");

            var colorNames = rgbColorMap.Split(new char[] { ';' });
            for (int i = 0; i < colorNames.Length; i++)
            {
                var rgbValue = colorNames[i].Substring(0, 6);
                var colorName = colorNames[i].Substring(6, colorNames[i].Length - 6);
                // Adding 0xff000000 makes the color fully opaque. For example, 0x00FF00 becomes
                // 0xFF00FF00.
                var rgbDecimal = int.Parse(rgbValue, System.Globalization.NumberStyles.HexNumber) + unchecked((int)0xff000000);
                colorToNames.Add(new Tuple<System.Drawing.Color, string>(System.Drawing.Color.FromArgb(rgbDecimal), colorName.Trim()));
            }
            return colorToNames;
        }

        static string _blackName;

        /// <summary>
        /// For a font color, the pattern color comes from FirstRowStripe, then FirstColumnStripe if
        /// that is empty, then BlankRow as well when fromTableBand is set. If all are still empty,
        /// the result is the black name. For a highlight, the WholeTable pattern color is used, or
        /// Color.Auto when it is empty or the fill has a gradient.
        /// </summary>
        internal static string GetTableStyleColorName(IWorkbook wb, TableStyle ts, bool isFontColor = true, bool fromTableBand = false)
        {
            Color color;
            if (isFontColor)
            {
                TableStyleElement tsBand = ts[TableStyleElementType.FirstRowStripe];
                Fill bandRegionFill = tsBand.Formatting.Fill;
                color = bandRegionFill.PatternColor;

                if (color.IsEmpty())
                {
                    tsBand = ts[TableStyleElementType.FirstColumnStripe];
                    bandRegionFill = tsBand.Formatting.Fill;
                    color = bandRegionFill.PatternColor;

                }
                if (fromTableBand && color.IsEmpty())
                {
                    //PivotStyle can carry banding information
                    tsBand = ts[TableStyleElementType.BlankRow];
                    bandRegionFill = tsBand.Formatting.Fill;
                    color = bandRegionFill.PatternColor;
                }

                return ColorExtentions.GetColorDisplayNameWithBrightness(wb, color);
            }
            else
            {
                //highlight color
                var tableHighlight = ts[TableStyleElementType.WholeTable];
                var bandRegionFill = tableHighlight.Formatting.Fill;
                var tableBackGroundColor = bandRegionFill.PatternColor;

                if (!tableBackGroundColor.IsEmpty() && !bandRegionFill.HasGradientEffect)
                    color = tableBackGroundColor;
                else
                    color = Color.Auto;

            }
            return ColorExtentions.GetColorDisplayNameWithBrightness(wb, color);
        }

        /// <summary>
        /// _blackName is loaded lazily here, so this method works even if GetColorToNameCollection
        /// has never run.
        /// </summary>
        static string GetColorDisplayNameWithBrightness(IWorkbook wb, Color color)
        {
            if (_blackName == null)
                _blackName = new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonBar", typeof(ColorExtentions).Assembly).GetString("TableDesign.TableStyles.RGBColorMap.Black.Name");
            if (!color.IsEmpty())
            {
                // The name is looked up for the color with its tint set to 0. The tint read from c
                // then decides the Light or Dark prefix.
                var c = color;
                color.Tint = 0;
                System.Drawing.Color drawingColor = color.ToGdiColor(wb);
                var colorName = GetColorDisplayName(drawingColor);
                // A base color that resolves to the black name gets no prefix. It returns the same
                // string as an empty color.
                if (colorName != _blackName)
                {
                    if (c.Tint != 0)
                    {
                        var resourceManager = new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonBar", typeof(ColorExtentions).Assembly);
                        if (c.Tint > 0)
                        {
                            colorName = resourceManager.GetString(@"TableDesign.TableStyles.Light") + " " + colorName;
                        }
                        else
                        {
                            // A negative tint on theme color Light1 gets no Dark prefix, so its
                            // plain name is returned.
                            if (!color.Equals(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Light1, 0)))
                            {
                                colorName = resourceManager.GetString(@"TableDesign.TableStyles.Dark") + " " + colorName;
                            }
                        }
                    }
                    return colorName;
                }
            }
            return _blackName;
        }

        internal static string GetColorDisplayName(System.Drawing.Color color)
        {
            return GrapeCity.Spreadsheet.UI.UIHelper.GetClosestColorName(GrapeCity.Spreadsheet.Color.FromArgb(color.ToArgb()));
        }

        /// <summary>
        /// Uses the weights 0.299, 0.587 and 0.114, which sum to 1, so the gray stays in 0..255 and
        /// alpha is kept. Pure red (255,0,0) gives 76.245, which rounds to 76.
        /// </summary>
        internal static System.Drawing.Color ToGrayscale(System.Drawing.Color drawingColor)
        {
            var gray = (int)Math.Round(drawingColor.R * .299 + drawingColor.G * .587 + drawingColor.B * .114, MidpointRounding.AwayFromZero);
            return System.Drawing.Color.FromArgb(drawingColor.A, gray, gray, gray);
        }
    }

}
