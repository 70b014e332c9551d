/*
 * Supports the spreadsheet UI with color naming, shape and arrow sizing, font-size stepping,
 * picture recolor detection, formula highlighting and chart category listing. Closest-color lookup
 * lazily loads a localized RGB-to-name table into the shared NamedColorTable field and compares
 * colors in CIE Lab space. The font-size helpers step through one fixed size list by binary search
 * and return NaN when no step is possible. Chart category listing tries multi-level data, flat
 * category strings, axis data sources and finally numbered points, and reports through an out flag
 * when the result was cut to the caller's maximum.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Color = System.Drawing.Color;
using CalcEngineValue = GrapeCity.CalcEngine.Value;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Represents the functions to help to build the UI.
    /// Currently there are functions to detect the series count when select the
    /// data for chart, notify the combo chart's series to change their chart type.
    /// </summary>
    public static partial class UIHelper
    {
        #region Color Conversion

        /// <summary>
        /// Converts an sRGB color to CIE L*a*b*: the channels are linearized, mapped to XYZ, scaled
        /// by a reference white, then passed through the Lab cube-root curve; the result array
        /// holds L, a and b in that order.
        /// </summary>
        internal static double[] ConvertRgbToLab(Color rgb)
        {
            double red, green, blue;
            double X, Y, Z;
            // Channels are scaled from the 0-255 byte range into 0..1 before the sRGB transfer
            // curve is undone.
            double rValue = (double)(rgb.R) / 255.0;
            double gValue = (double)(rgb.G) / 255.0;
            double bValue = (double)(rgb.B) / 255.0;
            // Small values use the linear segment of the sRGB curve and larger ones the power
            // segment; the two segments meet near the 0.04045 threshold.
            if (rValue > 0.04045)
            {
                rValue = Math.Pow((rValue + 0.055) / 1.055, 2.4);
            }
            else
            {
                rValue = rValue / 12.92;
            }
            if (gValue > 0.04045)
            {
                gValue = Math.Pow((gValue + 0.055) / 1.055, 2.4);
            }
            else
            {
                gValue = gValue / 12.92;
            }
            if (bValue > 0.04045)
            {
                bValue = Math.Pow((bValue + 0.055) / 1.055, 2.4);
            }
            else
            {
                bValue = bValue / 12.92;
            }
            // Scaling to 0..100 puts XYZ on the same scale as the reference-white constants below,
            // so white gives Y = 100.
            rValue = rValue * 100;
            gValue = gValue * 100;
            bValue = bValue * 100;
            red = rValue;
            green = gValue;
            blue = bValue;
            // Standard linear sRGB-to-XYZ matrix; each row is one of X, Y and Z.
            X = red * 0.4124 + green * 0.3576 + blue * 0.1805;
            Y = red * 0.2126 + green * 0.7152 + blue * 0.0722;
            Z = red * 0.0193 + green * 0.1192 + blue * 0.9505;
            // Reference white; dividing by it makes a pure white input give fx = fy = fz = 1,
            // which yields L = 100 and a = b = 0.
            double xStandardIlluminant = 95.047;
            double yStandardIlluminant = 100.000;
            double zStandardIlluminant = 108.883;
            double fx, fy, fz;
            fx = X / xStandardIlluminant;
            fy = Y / yStandardIlluminant;
            fz = Z / zStandardIlluminant;
            // Above the threshold the cube root is used; below it a linear segment avoids the
            // steep slope of the cube root near zero.
            if (fx > 0.008856)
            {
                fx = Math.Pow(fx, 1.0 / 3.0);
            }
            else
            {
                fx = 7.787 * fx + 16.0 / 116.0;
            }
            if (fy > 0.008856)
            {
                fy = Math.Pow(fy, 1.0 / 3.0);
            }
            else
            {
                fy = 7.787 * fy + 16.0 / 116.0;
            }
            if (fz > 0.008856)
            {
                fz = Math.Pow(fz, 1.0 / 3.0);
            }
            else
            {
                fz = 7.787 * fz + 16.0 / 116.0;
            }
            // L depends only on fy, a on the X-Y difference and b on the Y-Z difference; black
            // gives L = 0.
            return new double[3] { 116.0 * fy - 16.0, 500.0 * (fx - fy), 200.0 * (fy - fz) };
        }
        #endregion Color Conversion
        #region Shape Default Size
        /// <summary>
        /// Gets the default size of shape that need automatically measure.
        /// </summary>
        /// <param name="type">The shape type.</param>
        /// <param name="drawing">The spreadsheet drawing.</param>
        /// <returns>The default size.</returns>
        public static Size GetDefaultSize(FormControl type, WorksheetDrawing drawing)
        {
            // Stays 0 for buttons and labels, so the measured text size is returned unchanged for
            // them.
            double width = 0;
            ControlShape shape;
            // Fixed-size controls return at once; only buttons, labels, option buttons and check
            // boxes are built and measured by their text below.
            switch (type)
            {
                case FormControl.Button:
                case FormControl.Label:
                    // A temporary shape at 0,0 is made only so its caption can be measured.
                    shape = drawing.GetFormControl(type, 0, 0);
                    break;
                case FormControl.OptionButton:
                    shape = drawing.GetFormControl(type, 0, 0);
                    var oprb = (OptionButton)shape.Control;
                    // Layout is calculated against an empty rectangle at scale 1 only to get the
                    // glyph bound, whose width is then subtracted from the measured text width.
                    oprb.CalcuateLayout(Rectangle.Empty, 1, out _, out var bound);
                    width = -bound.Width;
                    break;
                case FormControl.CheckBox:
                    shape = drawing.GetFormControl(type, 0, 0);
                    var chkb = (CheckBox)shape.Control;
                    chkb.CalculateRects(Rectangle.Empty, 1, out _, out bound);
                    width = -bound.Width;
                    break;
                case FormControl.DropDown:
                    return new Size(91, 95);
                case FormControl.GroupBox:
                    return new Size(84, 98);
                case FormControl.ListBox:
                    return new Size(92, 102);
                case FormControl.ScrollBar:
                    return new Size(86, 287);
                default:
                    return new Size(96, 96);
            }
            // A local copy of the counter is passed by ref, so the generated name does not advance
            // the drawing's stored index.
            uint currentIndex = drawing._latestLegacyObjectNameIndex;
            // The caption is set to a unique name so the auto-size pass measures realistic default
            // text.
            shape.TextEffect.Text = drawing.GenerateUniqueName(shape, ref currentIndex, 1024u);
            // AutoSizeText writes the fitted size into size; the width correction from the
            // option-button or check-box case is applied after it.
            shape.AutoSizeText(true, shape.Size, out Size size, false, drawing, true);
            size.Width += width;
            return size;
        }
        #endregion
        #region Picture

        /// <summary>
        /// Gets the recolor option of picture.
        /// </summary>
        /// <param name="picture">The picture.</param>
        /// <returns>The recolor option.</returns>
        public static PictureCommand.RecolorPreset GetPictureRecolorPreset(IPicture picture)
        {
            // The cast means only the concrete Picture type is accepted here.
            Picture spPicture = (Picture)picture;
            // Taken by ref so the struct inside the blip fill is read in place rather than copied.
            ref ChartTextStyle blip = ref spPicture._blipFill._x;
            // Checks run in a fixed order: grayscale, then black-and-white thresholds, then
            // brightness/contrast, then duotone colors; the first match wins.
            if (blip.isHidden)
            {
                return PictureCommand.RecolorPreset.Grayscale;
            }

            // A non-negative kerning value marks a black-and-white preset; any value other than
            // the three listed has no matching preset.
            if (blip.kerning >= 0)
            {
                switch (blip.kerning)
                {
                    case 0x61A8:
                        return PictureCommand.RecolorPreset.BlackWhite25;

                    case 0xC350:
                        return PictureCommand.RecolorPreset.BlackWhite50;

                    case 0x124F8:
                        return PictureCommand.RecolorPreset.BlackWhite75;
                }
                // -1 is not a named preset and tells the caller that the current settings match no
                // preset.
                return (PictureCommand.RecolorPreset)(-1);
            }

            // Washout needs both values at exactly the listed pair; any other non-zero brightness
            // or contrast falls through to -1 without checking duotone.
            if (blip.offset.Brightness != 0 || blip.offset.Contrast != 0)
            {
                if (blip.offset.Brightness == 70000 && blip.offset.Contrast == -70000)
                {
                    return PictureCommand.RecolorPreset.Washout;
                }
            }
            else
            {
                // With no duotone effect and zero brightness and contrast, the picture is not
                // recolored.
                DuotoneEffect clrChange = blip.shadow;
                if (clrChange == null)
                {
                    return PictureCommand.RecolorPreset.NoRecolor;
                }

                // The first duotone color decides whether the preset belongs to the dark group or
                // the light group below.
                var isSepiaColorBackground = clrChange.FirstColor.Space == ColorDefaults.Preset && clrChange.FirstColor.Component1 == 35;

                if (isSepiaColorBackground
                    && (clrChange.SecondColor.Space == ColorDefaults.Rgb && clrChange.SecondColor.GetUintColor() == -2505819))
                {
                    return PictureCommand.RecolorPreset.Sepia;
                }
                // In the dark group the second color carries the theme color; otherwise the first
                // color does.
                var schColor = isSepiaColorBackground ? clrChange.SecondColor : clrChange.FirstColor;
                if (schColor.Space == ColorDefaults.Theme)
                {
                    var sch = (ThemeColors)schColor.Component1;
                    switch (sch)
                    {
                        case ThemeColors.Text2:
                            if (!isSepiaColorBackground)
                            {
                                return PictureCommand.RecolorPreset.LightGrayBackgroundColor2Light;
                            }
                            return PictureCommand.RecolorPreset.BlueGrayTextColor2Dark;

                        case ThemeColors.Accent1:
                        case ThemeColors.Accent2:
                        case ThemeColors.Accent3:
                        case ThemeColors.Accent4:
                        case ThemeColors.Accent5:
                        case ThemeColors.Accent6:
                            {
                                // Accent presets sit in two consecutive runs, base 8 for the dark
                                // group and 15 for the light group; for example Accent3 in the
                                // dark group gives 8 + 2 = 10.
                                return (PictureCommand.RecolorPreset)((isSepiaColorBackground ? 8 : 15) + (sch - ThemeColors.Accent1));
                            }
                    }
                }
            }
            return (PictureCommand.RecolorPreset)(-1);
        }

        #endregion

        #region Rich text command
        /// <summary>
        /// Increases the shape's text font size to next available font size.
        /// </summary>
        /// <param name="font">The font which size needs to change.</param>
        /// <returns>The font size.</returns>
        public static double IncreaseFontSize(Font font)
        {
            // The font is passed by ref only to match the shared helper's signature; its value is
            // read, not replaced.
            return IncreaseCommentFontSize(true, ref font);
        }

        /// <summary>
        /// Decreases the shape's text font size to previous available font size.
        /// </summary>
        /// <param name="font">The font which size needs to change.</param>
        /// <returns>The font size.</returns>
        public static double DecreaseFontSize(Font font)
        {
            return IncreaseCommentFontSize(false, ref font);
        }

        /// <summary>
        /// Returns the next or previous size from the rich text size list, or NaN when no change
        /// applies.
        /// </summary>
        internal static double IncreaseCommentFontSize(bool increase, ref Font commentFont)
        {
            // When increasing and no explicit size is set, the default size is returned as the
            // first step.
            if (increase)
            {
                if (commentFont.IsSet(FontAttributes.Size))
                {
                    return IncreaseFontSize(commentFont.Size, GetRichTextFontSizes(), false);
                }
                return DefaultFontSize;
            }

            if (commentFont.IsSet(FontAttributes.Size))
            {
                var result = DecreaseFontSize(commentFont.Size, GetRichTextFontSizes());

                return result;
            }

            // Decreasing a font without an explicit size gives NaN, meaning the size is left
            // alone.
            return double.NaN;
        }

        /// <summary>
        /// Gets available font sizes.
        /// </summary>
        /// <returns>The rich text font sizes.</returns>
        internal static double[] GetRichTextFontSizes()
        {
            // Array.BinarySearch in the stepping helpers expects this list in ascending order.
            return new double[]
            {
                DefaultFontSize, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, MaxFontSize
            };
        }

        /// <summary>
        /// Below the default size, shapes step by whole points and other callers jump to the
        /// default; at or above it the next larger list entry is returned, or NaN past the last
        /// entry.
        /// </summary>
        internal static double IncreaseFontSize(double size, double[] fontSizes, bool isShape)
        {
            if (size < DefaultFontSize)
            {
                if (isShape)
                {
                    // Fractional sizes round up to the next whole point: 7.5 gives 8, while 7
                    // steps to 8.
                    var remain = Math.Floor(size);

                    if (remain == size)
                        return size + 1;

                    return remain + 1;
                }

                if (size != DefaultFontSize)
                {
                    return DefaultFontSize;
                }

                return double.NaN;
            }

            // A missing size gives the complement of the insertion point: for 13 the search gives
            // ~5, so 14 is returned; an exact 12 is found at index 4 and moved to 5, also giving
            // 14.
            var i = Array.BinarySearch(fontSizes, size);
            if (i < 0)
            {
                i = ~i;
            }
            else
            {
                i++;
            }
            // Sizes at or past the last entry cannot grow further.
            if (i >= fontSizes.Length)
            {
                return double.NaN;
            }
            return fontSizes[i];
        }

        /// <summary>
        /// Returns the next smaller list entry, or NaN when the size is already at or below the
        /// default.
        /// </summary>
        internal static double DecreaseFontSize(double size, double[] fontSizes)
        {
            if (size <= DefaultFontSize)
            {
                return double.NaN;
            }
            // For 13 the insertion point is 5 and stepping back gives index 4, which is 12; an
            // exact 14 at index 5 also steps back to 12.
            int i = Array.BinarySearch(fontSizes, size);
            if (i < 0)
            {
                i = ~i;
            }
            i--;
            if (i < 0)
            {
                return double.NaN;
            }
            return fontSizes[i];
        }
        #endregion

        #region Formula Editing Mode

        /// <summary>
        /// Highlight formula expression.
        /// </summary>
        /// <param name="worksheet">target worksheet.</param>
        /// <param name="formula">a formula string</param>
        /// <param name="row">formula row</param>
        /// <param name="column">formula column</param>
        /// <returns>RichText</returns>
        public static RichText HighlightFormula(IWorksheet worksheet, string formula, int row, int column)
        {
            // A new highlighter is built for each call, so no highlighting state is kept between
            // calls.
            var highlighter = new RichTextBoxSyntaxHighlighter();
            return highlighter.Format(worksheet, formula, row, column);
        }
        #endregion

        #region Arrow Shape

        /// <summary>
        /// Arrowhead size multipliers of the pen width; the arrow style reuses the plain scale one
        /// step larger, so an arrow's short size equals a plain medium size.
        /// </summary>
        private static double PlainShortCapScale = 2.6666666666666665;

        private static double PlainMediumCapScale = 4d;

        private static double PlainLongCapScale = 6.666666666666667;

        private static double ArrowShortCapScale = PlainMediumCapScale;

        private static double ArrowMediumCapScale = PlainLongCapScale;

        private static double ArrowLongCapScale = 9.333333333333334;

        /// <summary>
        /// Gets the max pen width by arrow type
        /// </summary>
        /// <param name="pen">The pen.</param>
        public static void GetMaxPenWidth(Pen pen, ref double maxPenWidth)
        {
            // Raises maxPenWidth to the larger of the pen width (at least 1) and each arrowhead's
            // width and length scaled by that width; a null pen leaves it unchanged.
            if (pen == null) return;

            // Pens thinner than 1 are treated as width 1, so arrowheads on hairlines still get a
            // visible size.
            var init = Math.Max(pen.Width, 1);
            maxPenWidth = Math.Max(init, maxPenWidth);

            // For example a width-2 pen with a long arrow-style head gives a length of 9.333 * 2,
            // about 18.67, which becomes the new maximum.
            if (pen.LineEndHead.Type != ArrowheadStyle.None)
            {
                var width = GetLineCapSize(pen.LineEndHead.Width, pen.LineEndHead.Type) * init;
                var length = GetLineCapSize(pen.LineEndHead.Length, pen.LineEndHead.Type) * init;
                var max = Math.Max(length, width);
                if (maxPenWidth < max)
                {
                    maxPenWidth = max;
                }
            }

            // The tail end is measured the same way as the head, so the larger of the two ends
            // wins.
            if (pen.LineEndTail.Type != ArrowheadStyle.None)
            {
                var width = GetLineCapSize(pen.LineEndTail.Width, pen.LineEndTail.Type) * init;
                var length = GetLineCapSize(pen.LineEndTail.Length, pen.LineEndTail.Type) * init;
                var max = Math.Max(width, length);
                if (maxPenWidth < max)
                {
                    maxPenWidth = max;
                }
            }
        }

        /// <summary>For a shape, get the candidate line cap size, 
        /// returns the possible max line cap size.</summary>
        /// <param name="arrowheadLength">The length of the arrow</param>
        /// <param name="arrowheadStyle">The style of the arrow</param>
        /// <param name="lineCapScale">Specifies the width light scale percent of the size of line cap</param>
        public static double GetLineCapSize(ArrowheadLength arrowheadLength, ArrowheadStyle arrowheadStyle, double lineCapScale = 1)
        {
            // Unlike the width overload, this one does not check for ArrowheadStyle.None; any
            // non-Arrow style, None included, uses the plain scales.
            if (arrowheadStyle == ArrowheadStyle.Arrow)
            {
                switch (arrowheadLength)
                {
                    case ArrowheadLength.Short:
                        return ArrowShortCapScale * lineCapScale;
                    case ArrowheadLength.Long:
                        return ArrowLongCapScale * lineCapScale;
                    default:
                        return ArrowMediumCapScale * lineCapScale;
                }
            }
            else
            {
                switch (arrowheadLength)
                {
                    case ArrowheadLength.Short:
                        return PlainShortCapScale * lineCapScale;
                    case ArrowheadLength.Long:
                        return PlainLongCapScale * lineCapScale;
                    default:
                        return PlainMediumCapScale * lineCapScale;
                }
            }
        }

        /// <summary>For a shape, get the candidate line cap size, 
        /// returns the possible max line cap size.</summary>
        /// <param name="arrowheadWidth">The width of the arrow</param>
        /// <param name="arrowheadStyle">The style of the arrow</param>
        /// <param name="lineCapScale">Specifies the width light scale percent of the size of line cap</param>
        public static double GetLineCapSize(ArrowheadWidth arrowheadWidth, ArrowheadStyle arrowheadStyle, double lineCapScale = 1)
        {
            // Style None gives 0 here, so a missing arrowhead adds no width.
            if (arrowheadStyle != ArrowheadStyle.None)
            {
                if (arrowheadStyle == ArrowheadStyle.Arrow)
                {
                    switch (arrowheadWidth)
                    {
                        case ArrowheadWidth.Narrow:
                            return ArrowShortCapScale * lineCapScale;
                        case ArrowheadWidth.Wide:
                            return ArrowLongCapScale * lineCapScale;
                        default:
                            return ArrowMediumCapScale * lineCapScale;
                    }
                }
                else
                {
                    switch (arrowheadWidth)
                    {
                        case ArrowheadWidth.Narrow:
                            return PlainShortCapScale * lineCapScale;
                        case ArrowheadWidth.Wide:
                            return PlainLongCapScale * lineCapScale;
                        default:
                            return PlainMediumCapScale * lineCapScale;
                    }
                }
            }
            return 0;
        }

        #endregion
        #region Highlight

        /// <summary>
        /// Builds the color-name table from a localized string of ';'-separated entries, each a
        /// 6-digit hex RGB value followed by its name; it also sets BlackColorName as a side
        /// effect.
        /// </summary>
        private static List<Tuple<Color, string>> LoadNamedColors()
        {
            var rgbMap = new List<Tuple<Color, string>>();

            var resourceString = Localizer.ResourceStrings;
            var nameMap = resourceString.GetLocalizedText("TableDesign.TableStyles.RGBColorMap.Text", null);
            BlackColorName = resourceString.GetLocalizedText("TableDesign.TableStyles.RGBColorMap.Black.Name", null);

            var nameArray = nameMap.Split(';');
            for (int i = 0; i < nameArray.Length; i++)
            {
                // The first six characters are the hex color and the rest, trimmed, is the
                // displayed name.
                var rStr = nameArray[i].Substring(0, 6);
                var nStr = nameArray[i].Substring(6, nameArray[i].Length - 6);

                int rInt = int.Parse(rStr, System.Globalization.NumberStyles.HexNumber);
                // Adding the alpha byte makes each parsed color fully opaque before
                // Color.FromArgb.
                rInt = rInt + unchecked((int)0xFF000000);
                rgbMap.Add(new Tuple<Color, string>(Color.FromArgb(rInt), nStr.Trim()));
            }

            return rgbMap;
        }

        public static string GetClosestColorName(Color targetColor)
        {
            // The table is loaded once and cached; loading it first also sets BlackColorName
            // before the fallback result below is built.
            var rgbMap = NamedColorTable ?? (NamedColorTable = LoadNamedColors());

            // The black name is only returned when the table has no entries, since any real
            // distance is below double.MaxValue.
            Tuple<Color, string> retVal = new Tuple<Color, string>(Color.Empty, BlackColorName);
            double minDistance = double.MaxValue;
            foreach (var color in rgbMap)
            {
                double distance = ColorDistance(color.Item1, targetColor);
                // The strict comparison keeps the first of several equally close entries.
                if (distance < minDistance)
                {
                    minDistance = distance;
                    retVal = color;
                }
            }
            return retVal.Item2;
        }

        /// <summary>
        /// Euclidean distance between two colors in Lab space; both colors are converted on every
        /// call, so the target is converted once per table entry.
        /// </summary>
        private static double ColorDistance(Color a, Color b)
        {
            var lab1 = ConvertRgbToLab(a);
            var lab2 = ConvertRgbToLab(b);
            double l = lab1[0] - lab2[0];
            double a1 = lab1[1] - lab2[1];
            double b1 = lab1[2] - lab2[2];
            return Math.Sqrt(l * l + a1 * a1 + b1 * b1);
        }

        #endregion

        #region Calc engine
        /// <summary>
        /// Returns a new calc engine value for callers that only see the IValue interface.
        /// </summary>
        public static IValue CreateValue()
        {
            return new CalcEngineValue();
        }
        #endregion
        #region Chart helper functions
        /// <summary>
        /// Resolves the legend swatch for a series from its marker when the chart type shows
        /// markers, otherwise from the series' data point shape properties, then builds the brush
        /// and pen using the workbook theme.
        /// </summary>
        public static (Brush fill, Pen stroke) GetLegendEntryColor(ISeries iSeries)
        {
            SeriesImpl series = iSeries as SeriesImpl;
            ChartType chartType = iSeries.ChartType;
            ChartObject chartObject = series.ChartObject;
            Series seriesObj = series.Series;
            Chart chart = chartObject.PlotArea.GetChartFromSeries(seriesObj);

            ShapeProperties shapeProps;
            // A series whose Marker is NoMarker uses the data point styling instead of marker
            // styling.
            if (chart.IsSupportedMarker && seriesObj.Marker != Marker.NoMarker)
            {
                var pointIndex = chart.GetVaryColor(chartObject, seriesObj, -1);
                shapeProps = seriesObj.Marker.ShapeProperties.ApplyChartStyleColor(chartObject.ColorStyle, pointIndex.Item1, pointIndex.Item2);
            }
            else
            {
                // The -1 arguments here and in GetVaryColor appear to request series-level rather
                // than single-point styling.
                shapeProps = chart.GetDataPointSpPr(chartObject, seriesObj, null, -1, chart.GetDataPointCount(), -1, true);
            }
            var fill = shapeProps.GetFillBrush(chartObject.Worksheet.Workbook.Theme, null, true, false, false);
            var lineStroke = shapeProps.GetOutlinePen(null, chartObject.Worksheet.Workbook.Theme, true, false, 1d);
            return (fill, lineStroke);
        }

        /// <summary>
        /// Returns the category formula and the numbered label list for a series; (null, null)
        /// means categories are not shown or not defined, and an empty array means there is no data
        /// to list.
        /// </summary>
        public static (string formula, (int itemNo, string itemValue, bool isString)[] items) GetChartCategoryItems(IChart iChart, ISeries iSeries, int maxItems, out bool exceedItems)
        {
            exceedItems = false;
            SeriesImpl series = iSeries as SeriesImpl;
            ChartObject chartObject = series.ChartObject;
            Series seriesObj = series.Series;
            Chart chart = chartObject.PlotArea.GetChartFromSeries(seriesObj);
            IAxis iAxis = iChart.Axes[AxisType.Category, iSeries.AxisGroup];
            AxisImpl axis = iAxis as AxisImpl;
            // With an axis present, categories are listed only when this chart shows them on that
            // category axis.
            if (iAxis == null || chart.IsShownInCategoryAxis(chartObject.PlotArea, axis.Axis))
            {
                Charts.Axis owner = axis?.Axis;
                Workbook workbook = chartObject.Worksheet.Workbook;

                // The data source covers explicit category values; when it is null the series has
                // no X values and numbered labels are generated further below.
                IAxisDataSource dataSource = seriesObj.GetCategoryAxisSource(null, false, true, true);
                if (dataSource != null)
                {
                    if (iAxis != null)
                    {
                        SeriesEx seriesEx = seriesObj as SeriesEx;
                        if (seriesEx != null)
                        {
                            // For this series type an empty category formula means there are no
                            // category names to list.
                            if (string.IsNullOrEmpty(iAxis.CategoryNamesFormula))
                                return (null, null);
                            ChartData chartData = dataSource as ChartData;
                            if (chartData != null)
                            {
                                // Multi-level categories are joined into one label per category;
                                // flat category strings are copied without checking maxItems.
                                if (chartData.IsMultiLevels)
                                {
                                    return GetMultiLevelCategoryItems(iAxis.CategoryNamesFormula, chartData, maxItems, out exceedItems);
                                }
                                else
                                {
                                    var dimension = chartData.GetDimension(StringDimensionType.Category);
                                    if (dimension != null)
                                    {
                                        StringValue[] values = dimension.Values;
                                        if (values != null && values.Length > 0)
                                        {
                                            var count = values.Length;
                                            var categoryCount = count;
                                            var items = new (int itemNo, string itemValue, bool isString)[categoryCount];
                                            for (int itemNo = 0; itemNo < categoryCount; itemNo++)
                                                items[itemNo] = (itemNo, values[itemNo].Text, true);
                                            return (iAxis.CategoryNamesFormula, items);
                                        }
                                    }
                                }
                            }
                        }
                        // Numeric or mixed category data is formatted item by item using the axis'
                        // linked number format.
                        if (dataSource.Count > 0)
                        {
                            return GetCategoryItemsFromSource(iAxis.CategoryNamesFormula, dataSource, chartObject, axis.Axis.LinkedNumberFormat, maxItems, out exceedItems);
                        }

                        // Without category values, labels come from the axis' own label formatting
                        // of each point index.
                        INumericValues nvs = seriesObj.GetNumberValues();
                        if (nvs != null)
                        {
                            NumberFormat numFmt = axis.Axis.LinkedNumberFormat._numFmt;
                            int count = nvs.Count;
                            // The list is cut to maxItems and exceedItems tells the caller that
                            // more categories exist.
                            exceedItems = count > maxItems;
                            var categoryCount = exceedItems ? maxItems : count;
                            var items = new (int itemNo, string itemValue, bool isString)[categoryCount];
                            for (int itemNo = 0; itemNo < categoryCount; itemNo++)
                            {
                                FormatResult rslt = owner.GetLabelFormat(workbook, null, null, chartObject, chart, itemNo, itemNo, itemNo + 1, (object)true, false);
                                items[itemNo] = (itemNo, rslt.Success ? rslt.Text : null, true);
                            }
                            return (iAxis.CategoryNamesFormula, items);
                        }
                    }
                    else
                    {
                        // Without a category axis the series' X values formula is returned instead
                        // of the axis' category formula.
                        ChartData chartData = dataSource as ChartData;
                        if (chartData != null)
                        {
                            if (chartData.IsMultiLevels)
                            {
                                return GetMultiLevelCategoryItems(iSeries.XValuesFormula, chartData, maxItems, out exceedItems);
                            }
                            else
                            {
                                // Flat string categories are truncated to maxItems in this branch.
                                var categories = dataSource.GetStringSeriesValues();
                                if (categories != null)
                                {
                                    var count = categories.Length;
                                    exceedItems = count > maxItems;
                                    var categoryCount = exceedItems ? maxItems : count;
                                    var items = new (int itemNo, string itemValue, bool isString)[categoryCount];
                                    for (int itemNo = 0; itemNo < categoryCount; itemNo++)
                                        items[itemNo] = (itemNo, categories[itemNo], true);
                                    return (iSeries.XValuesFormula, items);
                                }
                            }
                        }
                        else if (dataSource.Count > 0)
                        {
                            // The default linked number format is used here because there is no
                            // axis to supply one.
                            return GetCategoryItemsFromSource(iSeries.XValuesFormula, dataSource, chartObject, LinkedNumberFormat.Default, maxItems, out exceedItems);
                        }
                    }
                }

                else
                {
                    // XValues not assigned
                    INumericValues nvs = seriesObj.GetNumberValues();
                    // Series without assigned X values get labels 1, 2, 3, ... formatted with the
                    // axis number format, or General when the axis has none.
                    if (nvs != null)
                    {
                        var count = nvs.Count;
                        exceedItems = count > maxItems;
                        var categoryCount = exceedItems ? maxItems : count;
                        var items = new (int itemNo, string itemValue, bool isString)[categoryCount];
                        NumberFormat numberFormat = (axis != null && !axis.Axis.LinkedNumberFormat._numFmt.IsEmpty()
                                                    ? axis.Axis.LinkedNumberFormat._numFmt
                                                    : NumberFormat.GeneralInternal);
                        for (int itemNo = 0; itemNo < categoryCount; itemNo++)
                        {
                            // Labels are 1-based: item 0 is formatted from 1.
                            FormatResult rslt = numberFormat.GetFormatter(workbook, workbook._workbookSet.Culture).Format((double)(itemNo + 1), workbook.FormatOptions);
                            items[itemNo] = (itemNo, rslt.Success ? rslt.Text : null, true);
                        }
                        return (null, items);
                    }
                }
                // A data source with nothing usable, or no number values, gives an empty list
                // rather than null.
                return (null, Array.Empty<(int itemNo, string itemValue, bool isString)>());
            }
            return (null, null);
        }

        /// <summary>
        /// Formats up to maxCount items of a category data source, using the category axis
        /// formatting for numbers and plain text for everything else.
        /// </summary>
        private static (string formula, (int itemNo, string itemValue, bool isString)[] items) GetCategoryItemsFromSource(string formula, IAxisDataSource source, ChartObject chartObject, LinkedNumberFormat linkedNumberFormat, int maxCount, out bool exceedItems)
        {
            var count = source.Count;
            exceedItems = count > maxCount;
            var categoryCount = exceedItems ? maxCount : count;
            var items = new (int itemNo, string itemValue, bool isString)[categoryCount];
            for (int itemNo = 0; itemNo < categoryCount; itemNo++)
            {
                string itemValue;
                // Values are read by item index; the -1 argument is passed unchanged to the data
                // source.
                object value = source.GetValue(itemNo, -1);
                if (value is NumberValue nv)
                {
                    // NaN numbers, such as empty cells, become empty labels instead of formatted
                    // text.
                    if (double.IsNaN(nv._value))
                        itemValue = "";
                    else
                    {
                        // The linked number format is passed by ref, so a change made by one item
                        // carries into the next item's formatting.
                        FormatResult rslt = CategoryAxis.GetCategoryText(chartObject, source, -1, itemNo, ref linkedNumberFormat);
                        itemValue = rslt.Success ? rslt.Text : "";
                    }
                }
                else if (value is string s)
                    itemValue = s;
                else if (value != null)
                    itemValue = value.ToString();
                else
                    itemValue = "";
                // Every item is marked as a string, including numbers, since they have already
                // been formatted to text.
                items[itemNo] = (itemNo, itemValue, true);
            }
            return (formula, items);
        }
        /// <summary>
        /// Lists one combined label per category of a multi-level dimension, cut to maxCount;
        /// returns (null, null) when the dimension has no category data.
        /// </summary>
        private static (string formula, (int itemNo, string itemValue, bool isString)[] items) GetMultiLevelCategoryItems(string formula, ChartData chartData, int maxCount, out bool exceedItems)
        {
            StringDimension stringDimension = chartData.GetDimension(StringDimensionType.Category);
            exceedItems = false;
            var items = Array.Empty<(int itemNo, string itemValue, bool isString)>();
            if (stringDimension != null)
            {
                // Categories run along the dimension's direction: columns for row-oriented data,
                // rows otherwise.
                var count = stringDimension.Direction == FormulaDirection.Row ? stringDimension.ColumnCount : stringDimension.RowCount;

                exceedItems = count > maxCount;
                var categoryCount = exceedItems ? maxCount : count;
                var isMultipleLevels = stringDimension.IsMultipleLevels;
                items = new (int itemNo, string itemValue, bool isString)[categoryCount];
                for (int itemNo = 0; itemNo < categoryCount; itemNo++)
                    items[itemNo] = (itemNo, BuildMultiLevelLabel(stringDimension, itemNo), true);

                return (formula, items);
            }
            return (null, null);
        }

        private static string BuildMultiLevelLabel(StringDimension stringDimension, int index)
        {
            // The flat value list holds secondDimensionItemsCount level cells per category, so
            // category index and level c sit at position count * index + c.
            string[] values = GetDimensionTexts(stringDimension);

            // Counts the levels per category, across the direction opposite to the one used for
            // the category count.
            int secondDimensionItemsCount = stringDimension.Direction == FormulaDirection.Row ? stringDimension.RowCount : stringDimension.ColumnCount;

            var sb = StringBuilderCache.Acquire(secondDimensionItemsCount + 2);
            // The text is inserted from "last" multilevel number under the specified first multilevel category.
            // For example, if we have the following multilevel info:
            //
            //   Row   |  Column
            //   N003  |  N005  |  N001  |  N005     
            //         |  N001  |        |  N002     
            //
            // In this case stringDimension.MultilevelValues.GetLength(0) = 3, and stringDimension.MultilevelValues.GetLength(1) = 4
            // Suppose we need to get text for category at (0,1), the first non-empty multilevel
            // category value we met is "N005" (0,4).

            bool isAllValuesEmpty = true;

            // Worked example with 2 levels: values ["A","x","","y"] and index 1 give an empty
            // first cell that inherits "A" from category 0, then "y", so the label is "A y".
            for (int c = 0; c < secondDimensionItemsCount; c++)
            {
                int pos = secondDimensionItemsCount * index + c;
                string s = string.Empty;
                if (pos < values.Length)
                    s = values[pos];

                bool isCurrentValueEmpty = string.IsNullOrEmpty(s);
                isAllValuesEmpty &= isCurrentValueEmpty;

                // Empty cells in category 0 have nothing above them to inherit from and are
                // skipped.
                if (isCurrentValueEmpty)
                {
                    if (index == 0)
                        continue;
                    // An empty outer level inherits the nearest non-empty value above it in
                    // earlier categories.
                    if (c == 0)
                        s = FindFallbackCategoryText(values, index - 1, c, secondDimensionItemsCount);
                    else
                    {
                        // An empty innermost level is left empty rather than inherited.
                        if (c == secondDimensionItemsCount - 1)
                            continue;
                        // An inner level inherits only when the next deeper level of this category
                        // has text, so labels stay aligned with the group the deeper value belongs
                        // to.
                        if (!string.IsNullOrEmpty(values[++pos]))
                        {
                            pos = secondDimensionItemsCount * (index - 1) + c;
                            if (pos < values.Length)
                                s = FindFallbackCategoryText(values, index - 1, c, secondDimensionItemsCount);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(s))
                {
                    sb.Append(s);
                    sb.Append(' ');
                }
            }
            // If all of the category's own cells are empty the label is empty, even when fallback
            // text was found; otherwise the trailing space is dropped.
            var label = (sb.Length == 0 || isAllValuesEmpty) ? "" : sb.ToString(0, sb.Length - 1);
            StringBuilderCache.Release(sb);
            return label;
        }

        /// <summary>
        /// Copies the text of each dimension value into a string array, or returns null when the
        /// dimension has no values.
        /// </summary>
        private static string[] GetDimensionTexts(StringDimension stringDimension)
        {
            StringValue[] values = stringDimension.Values;
            string[] valueArray = null;
            if (values != null && values.Length > 0)
            {
                valueArray = new string[values.Length];
                for (int i = 0, count = values.Length; i < count; i++)
                    valueArray[i] = values[i].Text;
            }
            return valueArray;
        }

        /// <summary>
        /// Searches from category firstIndex back to 0 at the same level and returns the first
        /// non-empty text, or an empty string if none is found.
        /// </summary>
        private static string FindFallbackCategoryText(string[] values, int firstIndex, int secondIndex, int count)
        {
            // Goes up the values to find a possible alternative value
            for (int i = firstIndex; i >= 0; i--)
            {
                int pos = i * count + secondIndex;
                string s = string.Empty;
                if (pos < values.Length)
                {
                    s = values[pos];
                    if (!string.IsNullOrEmpty(s))
                        return s;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts the series into its flattened index across all charts in the plot area, which
        /// is the index ChartHelper uses to update the combo-chart options.
        /// </summary>
        public static void UpdateComboChartData(ChartCommand.SeriesChartTypeData[] options, ISeries series, ChartType type, bool secondary)
        {
            SeriesImpl impl = series as SeriesImpl;
            ChartHelper.UpdateComboChartData(options, impl.ChartObject.PlotArea.GetSeriesFlattenIndex(impl.Chart, impl.Chart.GetSeriesIndex(impl.Series)), type, secondary);
        }

        /// <summary>
        /// Estimates how many series a chart of the given type would create from a range, or 0 when
        /// the input is not a Range or no data region is found.
        /// </summary>
        public static int DetectSeriesCount(IRange range, ChartType chartType)
        {
            if (range is Range rng)
            {
                // The accessible part of the selection is widened to the surrounding chart data
                // region before series and category ranges are split out.
                var chartDataRanges = new Reference[] { rng.GetAccessibleRangeRef() };
                chartDataRanges = ChartHelper.DetectChartDataRange(rng.Worksheet, chartDataRanges);
                var reference = chartDataRanges[0];
                if (!reference.IsEmpty())
                {
                    RowCol? byRowCol = null;
                    // byRowCol starts unset so detection chooses whether series run by rows or by
                    // columns and writes the choice back.
                    ChartHelper.DetectChartRanges(rng.Worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, chartType, ref byRowCol, out var categoryRef, out _, out var seriesRef, true, null);
                    if (!seriesRef.IsEmpty())
                    {
                        // When series run by columns each column is one series; otherwise each row
                        // is one series.
                        if (byRowCol.HasValue && byRowCol.Value == RowCol.Columns)
                            return seriesRef.ColumnCount;
                        return seriesRef.RowCount;
                    }
                }
            }
            return 0;
        }

        #endregion
    }
}
