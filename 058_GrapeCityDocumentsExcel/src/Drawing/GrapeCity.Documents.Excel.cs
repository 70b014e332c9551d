/*
 * Static helpers that classify chart types, translate enumerations between the public drawing API
 * and the OOModels document model, work out a chart's type from its model tree, convert and test
 * cell values for plotting, and turn colors into CSS strings. Many type tests are explicit lists,
 * but many others are lower-cased substring tests on the ChartType member name, so renaming an
 * enum member can change their answers. GetChartType drives type detection: it tries
 * GetExtendedChartKind, then GetStockChartType, then calls GetSeriesChartType on each chart group,
 * which passes the group to a reader for its family. Range helpers flatten a formula token into
 * CellReference lists, read value and format grids through a DrawingContext, and IsNumericDataOnly
 * combines both kinds of grid to decide whether a data source is numeric. The only shared state is
 * static and readonly: a named-color table, a list of theme-color names and one
 * NumberFormatFactory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Stateless static class. Its methods take everything they need as arguments and share only
    /// the readonly tables at the end of the class, so they can be called in any order.
    /// </summary>
    internal class ChartTypeHelper
    {
        /// <summary>
        /// Get the color value of a named color.
        /// </summary>
        /// <param name="colorIndex">the named color</param>
        /// <returns></returns>
        public static int GetNamedColorValue(OOModels.NamedColor colorIndex)
        {
            // Plain dictionary lookup. A NamedColor with no entry in NamedColorValues makes the
            // indexer throw KeyNotFoundException instead of returning a default. Spelling variants
            // such as darkGray and darkGrey, or dkBlue and darkBlue, are separate keys and each
            // needs its own entry.
            return NamedColorValues[colorIndex];
        }

        /// <summary>
        /// Get the series count of specified chart type.
        /// </summary>
        /// <param name="type">the chart type</param>
        /// <returns>series count</returns>
        public static int GetChartTypeKind(ChartType type)
        {
            // Starts at 1, so any type not named in the switch counts as one value set. For
            // example, BoxWhisker, Funnel, Waterfall, Histogram and Pareto all return 1 through
            // this default.
            var count = 1;

            switch (type)
            {
                // Combo is the only negative result. It lies outside the 1 to 3 range of the other
                // cases, so a caller can tell a mixed chart apart from any real count.
                case ChartType.Combo:
                    count = -1;
                    break;
                case ChartType.Radar:
                case ChartType.Doughnut:
                case ChartType.Pie3D:
                case ChartType.Line3D:
                case ChartType.Column3D:
                case ChartType.Area3D:
                case ChartType.Area:
                case ChartType.Line:
                case ChartType.Pie:
                case ChartType.ColumnClustered:
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                case ChartType.ColumnClustered3D:
                case ChartType.ColumnStacked3D:
                case ChartType.ColumnStacked1003D:
                case ChartType.BarClustered:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.BarClustered3D:
                case ChartType.BarStacked3D:
                case ChartType.BarStacked1003D:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                case ChartType.PieOfPie:
                case ChartType.PieExploded:
                case ChartType.PieExploded3D:
                case ChartType.BarOfPie:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                case ChartType.AreaStacked3D:
                case ChartType.AreaStacked1003D:
                case ChartType.DoughnutExploded:
                case ChartType.RadarMarkers:
                case ChartType.RadarFilled:
                case ChartType.Surface:
                case ChartType.SurfaceWireframe:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    count = 1;
                    break;
                // The five scatter variants, Sunburst and Treemap report two value sets.
                case ChartType.XYScatter:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.Sunburst:
                case ChartType.Treemap:
                    count = 2;
                    break;
                // Both bubble types report three value sets, one more than scatter.
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                    count = 3;
                    break;
            }

            return count;
        }

        /// <summary>
        /// Whether the nested model chain of the shape is fully populated.
        /// </summary>
        /// <param name="m">The shape model</param>
        /// <returns>true if every level of the chain is set, false if not</returns>
        public static bool HasSeriesData(OOModels.AnchoredShape m)
        {
            // The && chain short-circuits from the outside in, so each test guards the dereference
            // in the next one. A null m or a null at any level returns false instead of throwing,
            // and dropping one test would let a NullReferenceException through for a model that
            // stops at that level.
            if (m != null &&
                m.Grouping != null &&
                m.Grouping.Reference != null &&
                m.Grouping.Reference.Geometry != null &&
                m.Grouping.Reference.Geometry.Content != null &&
                m.Grouping.Reference.Geometry.Content.Series != null &&
                m.Grouping.Reference.Geometry.Content.Series.Binding != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether a chart is new chart in Excel 2016（new chart type of 2016, contains SunBurst, TreeMap, BoxWhisker, WaterFall and so on).
        /// </summary>
        /// <param name="chartSpace">The chart OM</param>
        /// <returns>true if chart is 2016 new chart, false if not</returns>
        public static bool HasExtendedChartKind(OOModels.ObjectContainer chartSpace)
        {
            // GetExtendedChartKind returns a value whenever chartSpace.Palette.Shapes is non-null,
            // even when the list is empty (it then returns treemap). So this is true for any chart
            // whose Palette has a Shapes list, and false only when something in that chain is
            // null.
            if (GetExtendedChartKind(chartSpace).HasValue)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the chart is a new 2016 chart type.
        /// </summary>
        /// <param name="type">Type of the chart.</param>
        /// <returns></returns>
        public static bool IsExtendedChartType(ChartType type)
        {
            // Exactly seven types pass: BoxWhisker, Treemap, Sunburst, Waterfall, Funnel,
            // Histogram and Pareto. Combo and every classic type return false.
            if (
                type == ChartType.BoxWhisker ||
                type == ChartType.Treemap ||
                type == ChartType.Sunburst ||
                type == ChartType.Waterfall ||
                type == ChartType.Funnel ||
                type == ChartType.Histogram ||
                type == ChartType.Pareto
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get 2016 chart type from chart OM.
        /// </summary>
        /// <param name="chartSpace">The chart OM</param>
        /// <returns>The 2016 chart type</returns>
        public static OOModels.ExtendedChartType? GetExtendedChartKind(OOModels.ObjectContainer chartSpace)
        {
            // Stays null unless chartSpace, its Palette and Palette.Shapes are all non-null. A
            // null anywhere in that chain makes the method return null, which callers read as "not
            // an extended chart".
            List<OOModels.ShapeData> series = null;
            if (chartSpace != null && chartSpace.Palette != null && chartSpace.Palette.Shapes != null)
            {
                series = chartSpace.Palette.Shapes;
            }

            if (series != null)
            {
                // Treemap is the answer when the Shapes list exists but is empty.
                var is2016chart = OOModels.ExtendedChartType.treemap;
                if (series.Count > 0)
                {
                    // The first shape's Locks value decides the kind, and the remaining shapes are
                    // looked at only in the clusteredColumn case below.
                    is2016chart = series[0].Locks;
                    // When the first shape is clusteredColumn, a scan looks for any shape whose Id
                    // is set and equal to 0, and the first such shape turns the result into
                    // paretoLine. For example, Ids {1, 0} give paretoLine, while Ids {1, null}
                    // stay clusteredColumn, which ToChartType maps to Histogram instead of Pareto.
                    if (series[0].Locks == OOModels.ExtendedChartType.clusteredColumn)
                    {
                        foreach (var serie in series)
                        {
                            if (serie.Id.HasValue)
                            {
                                if (serie.Id.Value == 0)
                                {
                                    is2016chart = OOModels.ExtendedChartType.paretoLine;
                                    break;
                                }
                            }
                        }
                    }
                }

                return is2016chart;
            }

            return null;
        }

        /// <summary>
        /// Checks only the first reference in source. An empty list makes source[0] throw
        /// ArgumentOutOfRangeException. A blank (null) cell counts as non-numeric here, because
        /// IsNumericValue rejects null. So a range holding {1, null} returns false, unlike
        /// IsNumericDataOnly, which lets blanks through.
        /// </summary>
        public static bool AllCellsNumeric(DrawingContext worksheetAccessor, System.Collections.Generic.List<CellReference> source)
        {
            var sheetAccessor = worksheetAccessor.GetSheetDrawingContext(source[0]);
            var isAllValid = true;
            // The grid is indexed from zero and sized RowCount by ColumnCount of the same
            // reference, which matches the loop bounds below.
            var valueFromRange = sheetAccessor.GetValues(source[0].Row, source[0].Column, source[0].RowCount, source[0].ColumnCount, false);
            for (var row = 0; row < source[0].RowCount; row++)
            {
                for (var col = 0; col < source[0].ColumnCount; col++)
                {
                    if (!IsNumericValue(valueFromRange[row, col]))
                    {
                        isAllValid = false;
                        // The first failing cell ends the inner loop. The isAllValid test that
                        // follows then ends the outer loop, so no further cells are read once one
                        // fails.
                        break;
                    }
                }

                if (!isAllValid)
                {
                    break;
                }
            }

            return isAllValid;
        }

        public static bool IsSunburst(ChartType type)
        {
            return type == ChartType.Sunburst;
        }

        public static bool IsTreemap(ChartType type)
        {
            return type == ChartType.Treemap;
        }

        public static bool IsFunnel(ChartType type)
        {
            return type == ChartType.Funnel;
        }

        public static bool IsWaterfall(ChartType type)
        {
            return type == ChartType.Waterfall;
        }

        public static bool IsHistogram(ChartType type)
        {
            return type == ChartType.Histogram;
        }

        public static bool IsPareto(ChartType type)
        {
            return type == ChartType.Pareto;
        }

        public static bool IsBoxWhisker(ChartType type)
        {
            return type == ChartType.BoxWhisker;
        }

        /// <summary>
        /// Treemap and Sunburst are the only types treated as hierarchical; the other extended
        /// types are not.
        /// </summary>
        public static bool IsHierarchical(ChartType type)
        {
            return type == ChartType.Treemap || type == ChartType.Sunburst;
        }

        /// <summary>
        /// True when the type belongs to any of seven families: column, line, pie or doughnut, bar,
        /// area, surface or radar. Scatter, bubble, stock, Combo and the seven extended types match
        /// none of these tests and return false.
        /// </summary>
        public static bool UsesSeriesFill(ChartType type)
        {
            if (IsColumnType(type)
                || IsLineType(type)
                || IsCircularType(type)
                || IsBarType(type)
                || IsAreaType(type)
                || IsSurfaceType(type)
                || IsRadarType(type))
                return true;
            else
                return false;
        }

        public static bool IsSupportedChartType(ChartType type)
        {
            // Returns false when Is2DType is true, or when the type is none of area, bar, column,
            // line, scatter or bubble; otherwise it returns true. For example, ColumnClustered and
            // XYScatter give true, Pie and Radar give false, and Column3D and Area3D give false
            // because Is2DType is true for names containing "3d".
            if
                (
                Is2DType(type) ||
                (!IsAreaType(type) &&
                !IsBarType(type) &&
                !IsColumnType(type) &&
                !IsLineType(type) &&
                !IsScatterType(type) &&
                !IsBubbleType(type))
                )
                return false;
            else
                return true;
        }

        /// <summary>
        /// Lazy iterator: GetRectangle(0, 0) runs for each reference only as the caller enumerates,
        /// so changes to sources before enumeration ends are seen.
        /// </summary>
        public static IEnumerable<CellRange4> EnumerateSplitRanges(System.Collections.Generic.List<CellReference> sources)
        {
            foreach (var source in sources)
            {
                yield return source.GetRectangle(0, 0);
            }
        }

        /// <summary>
        /// Checks that every non-blank cell in the sources is a number or date whose cell format
        /// passes the format test, and that at least one cell is non-blank. Format grids and value
        /// grids are read separately and matched by list index and cell position. A null or empty
        /// list returns false before anything is read.
        /// </summary>
        public static bool IsNumericDataOnly(DrawingContext worksheetAccessor, System.Collections.Generic.List<CellReference> sources, bool isByRow)
        {
            if (sources == null || sources.Count == 0)
            {
                return false;
            }

            var isValid = true;
            var formattedValues = ReadCellGrids(worksheetAccessor, sources, isByRow);
            var formulaValue = ReadValueGrids(worksheetAccessor, sources, isByRow);
            // Walks each grid column by column and, within a column, row by row. The first failing
            // cell sets isValid to false and the three break checks end every loop, so the no-data
            // check below never runs on a failed source.
            for (var index = 0; index < formattedValues.Count; index++)
            {
                var formattedValue = formattedValues[index];
                var rowCount = formattedValue.GetLength(0);
                var colCount = formattedValue.GetLength(1);
                for (var col = 0; col < colCount; col++)
                {
                    for (var row = 0; row < rowCount; row++)
                    {
                        // The as cast yields null when the grid holds no CellFormat3 at this
                        // position, and a missing format marks the cell invalid.
                        var formattedFromRange = formattedValue.GetValue(row, col) as CellFormat3;
                        var formulaFromRange = formulaValue[index].GetValue(row, col);
                        var isInvalid = formattedFromRange == null;
                        if (!isInvalid)
                        {
                            var matchesFormat = false;
                            // Both a format code and a numeric value (number, DateTime or
                            // TimeSpan) are needed before the format test runs, so a formatted
                            // cell holding text keeps matchesFormat false.
                            if (formattedFromRange.FormatCode != null && IsNumericValue(formulaFromRange))
                            {
                                // Converting a value that passed IsNumericValue takes one of
                                // TryConvertToNumber's numeric, DateTime or TimeSpan branches, all
                                // of which set a value. The 0 fallback is only a guard against a
                                // null result.
                                var number = TryConvertToNumber(formulaFromRange, out var converted) && converted.HasValue ? converted.Value : 0d;
                                // ahz chosen as IsNegative: the sheet reads that test as "shown as a date" (CreateValue, MangoConnector); HasDateXValues picks a time scale from it.
                                matchesFormat = FormatFactory.ParseFormat(formattedFromRange.FormatCode, worksheetAccessor.Workbook.Culture).IsNegative(number);
                            }

                            // A cell with a format becomes invalid whenever the format test does
                            // not pass, whatever its value.
                            isInvalid = !matchesFormat;
                        }

                        if (!isInvalid)
                        {
                            // A second test on the raw value. It only runs for cells that passed
                            // the format test.
                            isInvalid = !IsNumericValue(formulaFromRange);
                        }

                        // An invalid cell fails the source only when it actually holds a value. A
                        // blank cell is skipped even when its format or type test failed, so a
                        // range of numbers with gaps still counts as numeric.
                        if (isInvalid && formulaFromRange != null)
                        {
                            isValid = false;
                            break;
                        }
                    }

                    if (!isValid)
                    {
                        break;
                    }
                }

                if (!isValid)
                {
                    break;
                }
            }

            // Second pass, reached only when no cell failed. It requires at least one non-null
            // value across all value grids, so a set of ranges that are all blank returns false
            // rather than true.
            if (isValid)
            {
                var hasNoDataForAll = true;
                foreach (var array in formulaValue)
                {
                    var upper0 = array.GetUpperBound(0);
                    var upper1 = array.GetUpperBound(1);
                    var found = false;
                    // Runs from GetLowerBound to GetUpperBound rather than from zero. The inner
                    // break leaves the column loop, and found ends the row loop on the same
                    // non-null cell.
                    for (var row = array.GetLowerBound(0); row <= upper0 && !found; row++)
                    {
                        for (var col = array.GetLowerBound(1); col <= upper1; col++)
                        {
                            if (array[row, col] != null)
                            {
                                hasNoDataForAll = false;
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (hasNoDataForAll)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Non-null entries must pass NumericValues.IsNumeric, while null entries always pass. An
        /// empty array returns true. A null array makes foreach throw NullReferenceException,
        /// unlike AllValuesArenvoZoOrBlank, which returns false for it.
        /// </summary>
        public static bool AllValuesArenvoZo(object[] values)
        {
            var isAllValid = true;
            foreach (var value in values)
            {
                if (!NumericValues.IsNumeric(value) && value != null)
                {
                    isAllValid = false;
                    break;
                }
            }

            return isAllValid;
        }

        /// <summary>
        /// Unlike AllValuesArenvoZo, this returns false for a null array, and null entries pass
        /// only when allowNull is true.
        /// </summary>
        public static bool AllValuesArenvoZoOrBlank(object[] values, bool allowNull)
        {
            // For example, {1, null} returns true when allowNull is true and false when it is
            // false, while {} returns true either way.
            if (values == null)
            {
                return false;
            }

            var isAllValid = true;
            foreach (var value in values)
            {
                // Set only for a null entry when nulls are allowed. A non-null entry must pass
                // NumericValues.IsNumeric on its own.
                var allowNullIfNullPassed = allowNull && value == null;
                if (!(NumericValues.IsNumeric(value) || allowNullIfNullPassed))
                {
                    isAllValid = false;
                    break;
                }
            }

            return isAllValid;
        }

        /// <summary>
        /// Weighted grayscale: 0.21 of red, 0.72 of green and 0.07 of blue, rounded with
        /// Math.Round, which sends .5 to the nearest even integer. The weights sum to 1, so white
        /// stays 255 and black stays 0. Color.FromArgb(r, g, b) makes the result fully opaque, so
        /// the input's alpha is not kept.
        /// </summary>
        public static System.Drawing.Color ToGrayscale(System.Drawing.Color color)
        {
            // Worked values: pure red (255, 0, 0) gives 53.55 and rounds to 54, while pure green
            // (0, 255, 0) gives 183.6 and rounds to 184, so green-heavy colors end up much
            // lighter.
            var avgLum = (int)Math.Round((color.R * 0.21) + (color.G * 0.72) + (color.B * 0.07));
            return System.Drawing.Color.FromArgb(avgLum, avgLum, avgLum);
        }

        /// <summary>
        /// Adjusts an RGB color by tint or brightness through HslColor. Colors whose ColorType is
        /// not RGB, and RGB colors with both amounts zero, come back unchanged apart from the
        /// optional grayscale step.
        /// </summary>
        public static Color2 ApplyTintAndShade(double tint, double brightness, IColorFormat color, bool isAvgLum = false)
        {
            // The grayscale step runs before the type check, so with isAvgLum set even a non-RGB
            // color comes back gray.
            var baseColor = isAvgLum ? ChartTypeHelper.ToGrayscale(color.RGB) : color.RGB;
            if (color.ColorType != SolidColorType.RGB)
            {
                return (Color2)baseColor;
            }

            if (tint == 0 && brightness == 0)
            {
                return (Color2)baseColor;
            }

            // Brightness is used only when tint is exactly zero. When both are non-zero, tint wins
            // and brightness is ignored.
            if (tint == 0 && brightness != 0)
            {
                tint = brightness;
            }

            // Arithmetic on the k member of the HslColor built from the base color; the l and m
            // members and the final 255 pass through to HslColor.e unchanged.
            var hsl = new HslColor((Color2)baseColor);
            if (tint > 0)
            {
                // Positive tint moves k toward 240 by that fraction of the gap, rounded up. For
                // example, k = 100 and tint = 0.25 give (240 - 100) * 0.25 = 35, so k becomes 135,
                // and tint = 1 takes any k to 240.
                var lum = (240 - hsl.k) * tint;
                return HslColor.e(hsl.l, hsl.k + (int)Math.Ceiling(lum), hsl.m, 255);
            }
            else
            {
                // Negative tint moves k toward 0 by that fraction of k, and the cast truncates.
                // For example, k = 100 and tint = -0.25 give 25, so k becomes 75; k = 90 gives
                // 22.5, truncated to 22, so k becomes 68.
                var lum = hsl.k * -tint;
                return HslColor.e(hsl.l, hsl.k - (int)lum, hsl.m, 255);
            }
        }

        /// <summary>
        /// Builds a CSS color string in one of three forms: "#rrggbb" for theme colors when forSvg
        /// is set, "rgba(...)" when isRgbaProcessed is set, and "rgb(...)" otherwise. A null color
        /// or a ColorType of None gives "transparent". Every format uses InvariantCulture, so the
        /// alpha in rgba always has a '.' decimal point.
        /// </summary>
        public static string ToCssColor(IColorFormat color, bool forSvg, bool isRgbaProcessed = false, bool handleNoColorAsEmpty = false)
        {
            if (color != null && color.ColorType != SolidColorType.None)
            {
                // Tint and brightness from the color itself are applied here. The rgb and rgba
                // forms use this adjusted color, while the SVG theme form writes the unadjusted
                // color.RGB.
                var customedColor = ApplyTintAndShade(color.TintAndShade, color.Brightness, color, false);
                // The cast to SolidColorFormat is reached only when forSvg is true, because &&
                // short-circuits. Any other IColorFormat implementation would throw
                // InvalidCastException at that cast.
                if (forSvg && ((SolidColorFormat)color).ToColorData().Kind == ColorKind.Theme)
                {
                    // Convert.ToString(value, 16) gives lower-case hex with no padding, so each
                    // channel below 16 gets a leading "0". For example, (255, 8, 171) becomes
                    // "#ff08ab" rather than "#ff8ab".
                    var r = Convert.ToString(color.RGB.R, 16);
                    r = r.Length < 2 ? r = "0" + r : r;
                    var g = Convert.ToString(color.RGB.G, 16);
                    g = g.Length < 2 ? g = "0" + g : g;
                    var b = Convert.ToString(color.RGB.B, 16);
                    b = b.Length < 2 ? b = "0" + b : b;
                    return string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0}{1}{2}", r, g, b);
                }
                else if (isRgbaProcessed)
                {
                    // Alpha is 1 minus the SolidColorFormat's Transparency. For example,
                    // Transparency 0.25 writes 0.75 as the fourth value.
                    return string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", customedColor.fc, customedColor.fd, customedColor.fe, 1d - ((SolidColorFormat)color).Transparency);
                }
                else
                {
                    return string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgb({0},{1},{2})", customedColor.fc, customedColor.fd, customedColor.fe);
                }
            }
            else
            {
                if (color != null && color.ColorType != SolidColorType.None && handleNoColorAsEmpty)
                {
                    return string.Empty;
                }
                // Reached for a null color or a ColorType of None.
                return "transparent";
            }
        }

        /// <summary>
        /// Returns the color's transparency rounded to two decimals, a value where 0 means opaque.
        /// An explicit Transparency takes priority; otherwise it is derived from the RGB alpha
        /// channel. A null color or ColorType None gives 0.
        /// </summary>
        public static double GetCssAlpha(IColorFormat color)
        {
            if (color != null && color.ColorType != SolidColorType.None)
            {
                // A non-zero Transparency is returned as is after rounding, for example 0.333
                // gives 0.33.
                if (((SolidColorFormat)color).Transparency != 0)
                {
                    return Math.Round(((SolidColorFormat)color).Transparency, 2);
                }
                else
                {
                    // With no Transparency set, alpha 255 gives 1 - 1.00 = 0, and alpha 128 gives
                    // 128 / 255 = 0.502, rounded to 0.5, so the result is 0.5.
                    return (1 - Math.Round(color.RGB.A / 255.0, 2));
                }
            }
            else
            {
                return (0);
            }
        }

        /// <summary>
        /// Gets the first column or bar chart group that contains series.
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        public static ChartGroup GetFirstSeriesRange(ChartObject series)
        {
            // Column groups take priority. Bar groups are looked at only when the column list is
            // null or empty, so a first column group with no series returns null even if a bar
            // group has series.
            ChartGroup style = null;
            if (series.ColumnSeriesGroups != null && series.ColumnSeriesGroups.Count > 0)
            {
                style = series.ColumnSeriesGroups[0];
            }
            else
            {
                var groupSeries = series.BarSeriesGroups;
                if (groupSeries != null && groupSeries.Count > 0)
                {
                    style = groupSeries[0];
                }
            }

            // GetSeries must be non-null and SeriesCount above zero, so a group that exists but is
            // empty counts as no group.
            if (style != null && style.GetSeries() != null && style.SeriesCount > 0)
                return style;
            return null;
        }

        /// <summary>
        /// Every element must be a boxed DateTime. A null element or a TimeSpan returns false, and
        /// an empty array returns true because the loop never runs.
        /// </summary>
        public static bool AllDates(object[] data)
        {
            foreach (var d in data)
            {
                if (!(d is DateTime))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Converts every element with TryConvertToNumber and keeps going after a failure, so
        /// values always has the same length as data. Failed elements become 0 and blank ones stay
        /// null. For example, {1, "abc", null} gives {1, 0, null} and returns false.
        /// </summary>
        public static bool TryConvertToNumbers(object[] data, out double?[] values)
        {
            values = null;
            // A null or empty input returns false and leaves values null rather than as an empty
            // array.
            if (data == null || data.Length == 0)
            {
                return false;
            }

            var allConvertible = true;

            var stringList = new List<double?>();
            foreach (var o in data)
            {
                if (!TryConvertToNumber(o, out var result))
                {
                    allConvertible = false;
                }

                stringList.Add(result);
            }

            values = stringList.ToArray();
            return allConvertible;
        }

        /// <summary>
        /// Returns true with r set when v is usable as a number, and false with r = 0 otherwise. A
        /// null v succeeds with r left null, so blanks never count as failures.
        /// </summary>
        public static bool TryConvertToNumber(object v, out double? r)
        {
            r = null;
            if (v == null)
            {
                r = null;
                return true;
            }

            if (v is double)
                r = (double)v;
            else if (v is float)
                r = (double)(float)v;
            else if (v is decimal)
                r = (double)(decimal)v;
            else if (v is long)
                r = (double)(long)v;
            else if (v is int)
                r = (double)(int)v;
            else if (v is short)
                r = (double)(short)v;
            else if (v is sbyte)
                r = (double)(sbyte)v;
            else if (v is ulong)
                r = (double)(ulong)v;
            else if (v is uint)
                r = (double)(uint)v;
            else if (v is ushort)
                r = (double)(ushort)v;
            else if (v is byte)
                r = (double)(byte)v;
            else if (v is bool)
                r = ((bool)v) ? 1 : 0;
            else if (v is CalcError)
            {
                // CalcError.NA becomes NaN and any other error becomes 0. Both count as success,
                // so an error cell never makes a series fail conversion.
                if ((CalcError)v == CalcError.NA)
                    r = (double)(double.NaN);
                else
                    r = (double)0;
            }
            else if (v is string)
            {
                CalcError error;
                // Text is first tried as error text, so a string that
                // CalcErrorHelpers.TryParseErrorText recognizes follows the same rule as a
                // CalcError value: NA becomes NaN, anything else becomes 0.
                if (CalcErrorHelpers.TryParseErrorText(v.ToString(), out error))
                {
                    if (error == CalcError.NA)
                        r = (double)(double.NaN);
                    else
                        r = (double)0;
                }
                else if (double.TryParse((string)v, NumberStyles.Any, InvariantFormats.e, out var d))
                {
                    // NumberStyles.Any allows surrounding white space, a leading or trailing sign,
                    // parentheses, an exponent, a decimal point, group separators and a currency
                    // symbol, so " (5) " parses to -5.
                    r = (double)d;
                }
                else if (double.TryParse((string)v, NumberStyles.Any, InvariantFormats.b("en"), out d))
                {
                    // Second attempt, made only when the first format provider rejects the text;
                    // it uses the provider that InvariantFormats.b returns for "en".
                    r = (double)d;
                }
                else
                {
                    // Text that is neither an error nor a number, such as "abc", gives 0 and
                    // false.
                    r = (double)(0);
                    return false;
                }
            }
            else if (v is DateTime)
                r = DateSerial.DateTimeToSerialRounded((DateTime)v);
            else if (v is TimeSpan)
                r = (double)((TimeSpan)v).TotalDays;
            else if (v is IConvertible)
            {
                try
                {
                    r = Convert.ToDouble(v, InvariantFormats.e);
                }
                catch
                {
                    r = (double)0;
                    return false;
                }
            }
            else
            {
                // Values that are not IConvertible, such as an object[], also give 0 and false.
                r = (double)(0);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Explicit list of six bar types. BarOfPie is not one of them; it counts as a pie type
        /// instead.
        /// </summary>
        public static bool IsBarType(ChartType type)
        {
            if (
                type == ChartType.BarClustered ||
                type == ChartType.BarClustered3D ||
                type == ChartType.BarStacked ||
                type == ChartType.BarStacked100 ||
                type == ChartType.BarStacked1003D ||
                type == ChartType.BarStacked3D)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Substring test on the lower-cased member name, so any member containing "column" passes,
        /// for example ColumnStacked1003D and Column3D.
        /// </summary>
        public static bool IsColumnType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("column");
        }

        /// <summary>
        /// BarOfPie passes here through IsPieType, because its lower-cased name "barofpie" contains
        /// "pie".
        /// </summary>
        public static bool IsPieFamily(ChartType type)
        {
            return IsPieType(type) || IsDoughnutType(type) || IsOfPieType(type);
        }

        /// <summary>
        /// Matches every name containing "pie", including PieOfPie, BarOfPie, Pie3D and
        /// PieExploded3D.
        /// </summary>
        public static bool IsPieType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("pie");
        }

        /// <summary>
        /// Includes BarOfPie and PieOfPie through the "pie" substring, and the two doughnut types
        /// through IsDoughnutType.
        /// </summary>
        public static bool IsCircularType(ChartType type)
        {
            return IsPieType(type) || IsDoughnutType(type);
        }

        public static bool IsOfPieType(ChartType type)
        {
            return type == ChartType.PieOfPie || type == ChartType.BarOfPie;
        }

        /// <summary>
        /// Matches both plain and 100% stacked names, for example LineMarkersStacked and
        /// AreaStacked1003D.
        /// </summary>
        public static bool IsStackedType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("stacked");
        }

        /// <summary>
        /// Needs the exact substring "stacked100". BarStacked1003D passes and ColumnStacked3D does
        /// not.
        /// </summary>
        public static bool IsPercentStackedType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("stacked100");
        }

        /// <summary>
        /// Explicit list of seven line types, Line3D included. Stock types are not counted as line
        /// types here, though GetChartGroup puts them in LineGroup.
        /// </summary>
        public static bool IsLineType(ChartType type)
        {
            if (
                type == ChartType.Line3D ||
                type == ChartType.Line ||
                type == ChartType.LineMarkers ||
                type == ChartType.LineMarkersStacked ||
                type == ChartType.LineMarkersStacked100 ||
                type == ChartType.LineStacked ||
                type == ChartType.LineStacked100)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Widens IsLineType to the types drawn with connecting lines. It adds the four scatter
        /// line and smooth variants plus Radar and RadarMarkers, but not RadarFilled or plain
        /// XYScatter.
        /// </summary>
        public static bool IsLineLikeType(ChartType type)
        {
            if (
                type == ChartType.Line ||
                type == ChartType.LineMarkers ||
                type == ChartType.LineMarkersStacked ||
                type == ChartType.LineMarkersStacked100 ||
                type == ChartType.LineStacked ||
                type == ChartType.LineStacked100 ||
                type == ChartType.XYScatterLines ||
                type == ChartType.XYScatterLinesNoMarkers ||
                type == ChartType.XYScatterSmooth ||
                type == ChartType.XYScatterSmoothNoMarkers ||
                type == ChartType.Radar ||
                type == ChartType.RadarMarkers ||
                type == ChartType.Line3D
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Seven types count as having markers, RadarMarkers and plain XYScatter among them.
        /// HasLineMarkers uses the same list without RadarMarkers.
        /// </summary>
        public static bool HasMarkers(ChartType type)
        {
            if (
                type == ChartType.LineMarkers ||
                type == ChartType.LineMarkersStacked ||
                type == ChartType.LineMarkersStacked100 ||
                type == ChartType.RadarMarkers ||
                type == ChartType.XYScatter ||
                type == ChartType.XYScatterLines ||
                type == ChartType.XYScatterSmooth)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// XYScatter is excluded as well, so it counts as neither line-like nor non-line. For
        /// example, RadarFilled and ColumnClustered give true, XYScatter and Line give false.
        /// </summary>
        public static bool IsNonLineType(ChartType type)
        {
            return !IsLineLikeType(type) && type != ChartType.XYScatter;
        }

        public static bool IsRadarType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("radar");
        }

        public static bool IsAreaType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("area");
        }

        public static bool IsScatterType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("scatter");
        }

        public static bool IsSurfaceType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("surface");
        }

        public static bool IsBubbleType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("bubble");
        }

        public static bool IsCylinderColumnType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("CylinderCol");
        }

        public static bool IsCylinderBarType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("CylinderBar");
        }

        public static bool IsConeColumnType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("ConeCol");
        }

        /// <summary>
        /// Matches XYScatterSmooth and XYScatterSmoothNoMarkers.
        /// </summary>
        public static bool IsSmoothType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("smooth");
        }

        /// <summary>
        /// Same as HasMarkers minus RadarMarkers. A radar type with markers gives false here and
        /// true there.
        /// </summary>
        public static bool HasLineMarkers(ChartType type)
        {
            if (type == ChartType.LineMarkers || type == ChartType.LineMarkersStacked || type == ChartType.LineMarkersStacked100 || type == ChartType.XYScatterLines || type == ChartType.XYScatter || type == ChartType.XYScatterSmooth)
                return true;
            return false;
        }

        /// <summary>
        /// Returns true for names containing "3d" (except Bubble3DEffect), any surface type, and
        /// names containing "cylinder", "cone" or "pyramid". So Column3D and SurfaceTopView give
        /// true, while ColumnClustered and Bubble3DEffect give false. IsSupportedChartType rejects
        /// every type this returns true for.
        /// </summary>
        public static bool Is2DType(ChartType type)
        {
            string typeName = type.ToString().ToLowerInvariant();
            if ((typeName.Contains("3d") && type != ChartType.Bubble3DEffect)
                || IsSurfaceType(type)
                || typeName.Contains("cylinder")
                || typeName.Contains("cone")
                || typeName.Contains("pyramid"))
                return true;
            return false;
        }

        /// <summary>
        /// Type tests against six model classes. An instance of a class derived from any of them
        /// also passes, because the is operator accepts subclasses.
        /// </summary>
        public static bool IsNativeSeriesType(OOModels.ChartGroupBase chart)
        {
            return chart is OOModels.ShapeGroupCaption || chart is OOModels.ValueAxisElement || chart is OOModels.ChartTitleElement || chart is OOModels.SeriesBarElement || chart is OOModels.TickLabelFooter || chart is OOModels.TickLabelHeader;
        }

        /// <summary>
        /// The two top-view surface types are excluded.
        /// </summary>
        public static bool IsSurfaceOrWireframe(ChartType type)
        {
            return type == ChartType.Surface || type == ChartType.SurfaceWireframe;
        }

        public static bool IsDoughnutType(ChartType type)
        {
            return type == ChartType.Doughnut || type == ChartType.DoughnutExploded;
        }

        /// <summary>
        /// Three exploded types; plain Pie, Pie3D and Doughnut give false.
        /// </summary>
        public static bool IsExplodedPieType(ChartType type)
        {
            return type == ChartType.PieExploded3D || type == ChartType.DoughnutExploded || type == ChartType.PieExploded;
        }

        /// <summary>
        /// Only Column3D, Area3D, Line3D and the surface types. ColumnClustered3D, BarStacked3D and
        /// Pie3D give false, unlike the broader name test in Is2DType.
        /// </summary>
        public static bool Is3DType(ChartType type)
        {
            return type == ChartType.Column3D || type == ChartType.Area3D || type == ChartType.Line3D || IsSurfaceType(type);
        }

        public static bool IsStockType(ChartType type)
        {
            return type.ToString().ToLowerInvariant().Contains("stock");
        }

        /// <summary>
        /// Same answer as IsStockType and IsStockChartType, all three being a test for "stock" in
        /// the name.
        /// </summary>
        public static bool IsStockChart(ChartType type)
        {
            return IsStockType(type);
        }

        /// <summary>
        ///  Convert tickmark from API type to OM type.
        /// </summary>
        /// <param name="type">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.TickMarkType ToModelTickMark(TickMark type)
        {
            // Any TickMark value without a case maps to none, the same as TickMark.None.
            switch (type)
            {
                case TickMark.None:
                    return OOModels.TickMarkType.none;
                case TickMark.Inside:
                    return OOModels.TickMarkType.@in;
                case TickMark.Outside:
                    return OOModels.TickMarkType.@out;
                case TickMark.Cross:
                    return OOModels.TickMarkType.cross;
                default:
                    return OOModels.TickMarkType.none;
            }
        }

        /// <summary>
        /// Convert  tickmark type from OM to API.
        /// </summary>
        /// <param name="type">tickmark type in OM</param>
        /// <returns>tickmark type in API</returns>
        public static TickMark FromModelTickMark(OOModels.TickMarkType type)
        {
            // An OM value without a case keeps the starting None.
            var tickMarkType = TickMark.None;
            switch (type)
            {
                case OOModels.TickMarkType.cross:
                    tickMarkType = TickMark.Cross;
                    break;
                case OOModels.TickMarkType.@in:
                    tickMarkType = TickMark.Inside;
                    break;
                case OOModels.TickMarkType.none:
                    tickMarkType = TickMark.None;
                    break;
                case OOModels.TickMarkType.@out:
                    tickMarkType = TickMark.Outside;
                    break;
            }

            return tickMarkType;
        }

        /// <summary>
        /// Convert TickLabelPosition from API to OM.
        /// </summary>
        /// <param name="type">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.TickLabelPosition2 ToModelTickLabelPosition(TickLabelPosition type)
        {
            // Values without a case fall back to nextTo, the same mapping as NextToAxis.
            switch (type)
            {
                case TickLabelPosition.None:
                    return OOModels.TickLabelPosition2.none;
                case TickLabelPosition.Low:
                    return OOModels.TickLabelPosition2.low;
                case TickLabelPosition.High:
                    return OOModels.TickLabelPosition2.high;
                case TickLabelPosition.NextToAxis:
                    return OOModels.TickLabelPosition2.nextTo;
                default:
                    return OOModels.TickLabelPosition2.nextTo;
            }
        }

        /// <summary>
        /// Convert  TickLabelPosition  type from OM to API.
        /// </summary>
        /// <param name="type">TickLabelPosition type in OM</param>
        /// <returns>TickLabelPosition type in API</returns>
        public static TickLabelPosition FromModelTickLabelPosition(OOModels.TickLabelPosition2 type)
        {
            // An unknown OM value gives None, while ToModelTickLabelPosition sends unknown API
            // values to nextTo, so the two fallbacks differ.
            var labelPos = TickLabelPosition.None;
            switch (type)
            {
                case OOModels.TickLabelPosition2.high:
                    labelPos = TickLabelPosition.High;
                    break;
                case OOModels.TickLabelPosition2.low:
                    labelPos = TickLabelPosition.Low;
                    break;
                case OOModels.TickLabelPosition2.nextTo:
                    labelPos = TickLabelPosition.NextToAxis;
                    break;
                case OOModels.TickLabelPosition2.none:
                    labelPos = TickLabelPosition.None;
                    break;
            }

            return labelPos;
        }

        /// <summary>
        /// Convert  Theme from API to OM.
        /// </summary>
        /// <param name="themeColor">theme color in API</param>
        /// <returns>theme color in OM</returns>
        public static OOModels.ColorSchemeKind ToModelThemeColor(ThemeColor themeColor)
        {
            // ThemeColor.None and any value without a case become accent1. Light maps to bg and
            // Dark maps to tx, never to lt or dk.
            var theme = OOModels.ColorSchemeKind.accent1;
            switch (themeColor)
            {
                case ThemeColor.Accent1:
                    theme = OOModels.ColorSchemeKind.accent1;
                    break;
                case ThemeColor.Accent2:
                    theme = OOModels.ColorSchemeKind.accent2;
                    break;
                case ThemeColor.Accent3:
                    theme = OOModels.ColorSchemeKind.accent3;
                    break;
                case ThemeColor.Accent4:
                    theme = OOModels.ColorSchemeKind.accent4;
                    break;
                case ThemeColor.Accent5:
                    theme = OOModels.ColorSchemeKind.accent5;
                    break;
                case ThemeColor.Accent6:
                    theme = OOModels.ColorSchemeKind.accent6;
                    break;
                case ThemeColor.Light1:
                    theme = OOModels.ColorSchemeKind.bg1;
                    break;
                case ThemeColor.Light2:
                    theme = OOModels.ColorSchemeKind.bg2;
                    break;
                case ThemeColor.FollowedHyperlink:
                    theme = OOModels.ColorSchemeKind.folHlink;
                    break;
                case ThemeColor.Hyperlink:
                    theme = OOModels.ColorSchemeKind.hlink;
                    break;
                case ThemeColor.None:
                    theme = OOModels.ColorSchemeKind.accent1;
                    break;
                case ThemeColor.Dark1:
                    theme = OOModels.ColorSchemeKind.tx1;
                    break;
                case ThemeColor.Dark2:
                    theme = OOModels.ColorSchemeKind.tx2;
                    break;
            }

            return theme;
        }

        /// <summary>
        /// Convert  theme from OM to API.
        /// </summary>
        /// <param name="themeColor">theme color in OM</param>
        /// <returns>theme color in API</returns>
        public static ThemeColor FromModelThemeColor(OOModels.ColorSchemeKind themeColor)
        {
            // Several OM values share one API color: tx1 and dk1 both give Dark1, and bg1 and lt1
            // both give Light1. phClr gives None, which ToModelThemeColor turns into accent1, so
            // phClr does not come back unchanged after a round trip.
            var theme = ThemeColor.Accent1;
            switch (themeColor)
            {
                case OOModels.ColorSchemeKind.bg1:
                    theme = ThemeColor.Light1;
                    break;
                case OOModels.ColorSchemeKind.tx1:
                    theme = ThemeColor.Dark1;
                    break;
                case OOModels.ColorSchemeKind.bg2:
                    theme = ThemeColor.Light2;
                    break;
                case OOModels.ColorSchemeKind.tx2:
                    theme = ThemeColor.Dark2;
                    break;
                case OOModels.ColorSchemeKind.accent1:
                    theme = ThemeColor.Accent1;
                    break;
                case OOModels.ColorSchemeKind.accent2:
                    theme = ThemeColor.Accent2;
                    break;
                case OOModels.ColorSchemeKind.accent3:
                    theme = ThemeColor.Accent3;
                    break;
                case OOModels.ColorSchemeKind.accent4:
                    theme = ThemeColor.Accent4;
                    break;
                case OOModels.ColorSchemeKind.accent5:
                    theme = ThemeColor.Accent5;
                    break;
                case OOModels.ColorSchemeKind.accent6:
                    theme = ThemeColor.Accent6;
                    break;
                case OOModels.ColorSchemeKind.hlink:
                    theme = ThemeColor.Hyperlink;
                    break;
                case OOModels.ColorSchemeKind.folHlink:
                    theme = ThemeColor.FollowedHyperlink;
                    break;
                case OOModels.ColorSchemeKind.phClr:
                    theme = ThemeColor.None;
                    break;
                case OOModels.ColorSchemeKind.dk1:
                    theme = ThemeColor.Dark1;
                    break;
                case OOModels.ColorSchemeKind.lt1:
                    theme = ThemeColor.Light1;
                    break;
                case OOModels.ColorSchemeKind.dk2:
                    theme = ThemeColor.Dark2;
                    break;
                case OOModels.ColorSchemeKind.lt2:
                    theme = ThemeColor.Light2;
                    break;
            }

            return theme;
        }

        /// <summary>
        /// Returns null for any SystemColor without a case, so callers must handle a missing
        /// mapping. For example, infoBk maps to ColorIndex.Info rather than to a same-named member.
        /// </summary>
        public static ColorIndex? ToSystemColor(OOModels.SystemColor color)
        {
            ColorIndex? res = null;
            switch (color)
            {
                case OOModels.SystemColor.scrollBar:
                    res = ColorIndex.ScrollBar;
                    break;
                case OOModels.SystemColor.activeCaption:
                    res = ColorIndex.ActiveCaption;
                    break;

                case OOModels.SystemColor.inactiveCaption:
                    res = ColorIndex.InactiveCaption;
                    break;
                case OOModels.SystemColor.menu:
                    res = ColorIndex.Menu;
                    break;
                case OOModels.SystemColor.window:
                    res = ColorIndex.Window;
                    break;
                case OOModels.SystemColor.windowFrame:
                    res = ColorIndex.WindowFrame;
                    break;
                case OOModels.SystemColor.menuText:
                    res = ColorIndex.MenuText;
                    break;
                case OOModels.SystemColor.windowText:
                    res = ColorIndex.WindowText;
                    break;
                case OOModels.SystemColor.activeBorder:
                    res = ColorIndex.ActiveBorder;
                    break;
                case OOModels.SystemColor.inactiveBorder:
                    res = ColorIndex.InactiveBorder;
                    break;
                case OOModels.SystemColor.appWorkspace:
                    res = ColorIndex.AppWorkspace;
                    break;
                case OOModels.SystemColor.highlight:
                    res = ColorIndex.Highlight;
                    break;
                case OOModels.SystemColor.highlightText:
                    res = ColorIndex.HighlightText;
                    break;
                case OOModels.SystemColor.btnFace:
                    res = ColorIndex.ButtonFace;
                    break;
                case OOModels.SystemColor.btnShadow:
                    res = ColorIndex.ButtonShadow;
                    break;
                case OOModels.SystemColor.grayText:
                    res = ColorIndex.GrayText;
                    break;
                case OOModels.SystemColor.inactiveCaptionText:
                    res = ColorIndex.InactiveCaptionText;
                    break;
                case OOModels.SystemColor.btnHighlight:
                    res = ColorIndex.ButtonHighlight;
                    break;
                case OOModels.SystemColor.infoText:
                    res = ColorIndex.InfoText;
                    break;
                case OOModels.SystemColor.infoBk:
                    res = ColorIndex.Info;
                    break;
                case OOModels.SystemColor.gradientActiveCaption:
                    res = ColorIndex.GradientActiveCaption;
                    break;
                case OOModels.SystemColor.gradientInactiveCaption:
                    res = ColorIndex.GradientInactiveCaption;
                    break;
                case OOModels.SystemColor.menuHighlight:
                    res = ColorIndex.MenuHighlight;
                    break;
                case OOModels.SystemColor.menuBar:
                    res = ColorIndex.MenuBar;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Reverse of ToSystemColor, with null for any ColorIndex that is not a system color.
        /// ColorIndex.Info has no case here, so it also gives null.
        /// </summary>
        public static OOModels.SystemColor? ToModelSystemColor(ColorIndex color)
        {
            OOModels.SystemColor? res = null;
            switch (color)
            {
                case ColorIndex.ActiveBorder:
                    res = OOModels.SystemColor.activeBorder;
                    break;
                case ColorIndex.ActiveCaption:
                    res = OOModels.SystemColor.activeCaption;
                    break;
                case ColorIndex.ButtonFace:
                    res = OOModels.SystemColor.btnFace;
                    break;
                case ColorIndex.ButtonHighlight:
                    res = OOModels.SystemColor.btnHighlight;
                    break;
                case ColorIndex.ButtonShadow:
                    res = OOModels.SystemColor.btnShadow;
                    break;
                case ColorIndex.GradientActiveCaption:
                    res = OOModels.SystemColor.gradientActiveCaption;
                    break;
                case ColorIndex.GradientInactiveCaption:
                    res = OOModels.SystemColor.gradientInactiveCaption;
                    break;
                case ColorIndex.GrayText:
                    res = OOModels.SystemColor.grayText;
                    break;
                case ColorIndex.Highlight:
                    res = OOModels.SystemColor.highlight;
                    break;
                case ColorIndex.HighlightText:
                    res = OOModels.SystemColor.highlightText;
                    break;
                case ColorIndex.InactiveBorder:
                    res = OOModels.SystemColor.inactiveBorder;
                    break;
                case ColorIndex.InactiveCaption:
                    res = OOModels.SystemColor.inactiveCaption;
                    break;
                case ColorIndex.InactiveCaptionText:
                    res = OOModels.SystemColor.inactiveCaptionText;
                    break;
                case ColorIndex.InfoText:
                    res = OOModels.SystemColor.infoText;
                    break;
                case ColorIndex.Menu:
                    res = OOModels.SystemColor.menu;
                    break;
                case ColorIndex.MenuBar:
                    res = OOModels.SystemColor.menuBar;
                    break;
                case ColorIndex.MenuHighlight:
                    res = OOModels.SystemColor.menuHighlight;
                    break;
                case ColorIndex.MenuText:
                    res = OOModels.SystemColor.menuText;
                    break;
                case ColorIndex.Window:
                    res = OOModels.SystemColor.window;
                    break;
                case ColorIndex.WindowFrame:
                    res = OOModels.SystemColor.windowFrame;
                    break;
                case ColorIndex.WindowText:
                    res = OOModels.SystemColor.windowText;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Convert AxisCrosses from API to OM
        /// </summary>
        /// <param name="value">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.CrossesType ToModelAxisCrosses(AxisCrosses value)
        {
            // Custom keeps the autoZero starting value, the same result as Automatic. A custom
            // crossing position is not carried by this enum.
            var newValue = OOModels.CrossesType.autoZero;
            switch (value)
            {
                case AxisCrosses.Automatic:
                    newValue = OOModels.CrossesType.autoZero;
                    break;
                case AxisCrosses.Maximum:
                    newValue = OOModels.CrossesType.max;
                    break;
                case AxisCrosses.Minimum:
                    newValue = OOModels.CrossesType.min;
                    break;
                case AxisCrosses.Custom:
                    break;
            }

            return newValue;
        }

        /// <summary>
        /// Convert AxisCrosses from OM to API
        /// </summary>
        /// <param name="value">OM type</param>
        /// <returns>API type</returns>
        public static AxisCrosses FromModelAxisCrosses(OOModels.CrossesType value)
        {
            // Any OM value without a case reads back as Automatic.
            var newValue = AxisCrosses.Automatic;
            switch (value)
            {
                case OOModels.CrossesType.autoZero:
                    newValue = AxisCrosses.Automatic;
                    break;
                case OOModels.CrossesType.max:
                    newValue = AxisCrosses.Maximum;
                    break;
                case OOModels.CrossesType.min:
                    newValue = AxisCrosses.Minimum;
                    break;
            }

            return newValue;
        }

        /// <summary>
        /// Convert AxisGroup from API to OM
        /// </summary>
        /// <param name="axisGroup">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.AxisGroup2 ToModelAxisGroup(AxisGroup axisGroup)
        {
            // Every value other than Primary becomes Secondary.
            if (axisGroup == AxisGroup.Primary)
            {
                return OOModels.AxisGroup2.Primary;
            }
            else
            {
                return OOModels.AxisGroup2.Secondary;
            }
        }

        /// <summary>
        /// Convert AxisType from API to OM
        /// </summary>
        /// <param name="axisType">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.AxisType2 ToModelAxisType(AxisType axisType)
        {
            // Every value other than Category and SeriesAxis becomes Value.
            if (axisType == AxisType.Category)
            {
                return OOModels.AxisType2.Category;
            }
            else if (axisType == AxisType.SeriesAxis)
            {
                return OOModels.AxisType2.SeriesAxis;
            }
            else
            {
                return OOModels.AxisType2.Value;
            }
        }

        /// <summary>
        /// Convert LegendMark legend type from API to OM
        /// </summary>
        /// <param name="type">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.LegendLayoutPosition ToModelLegendPosition(LegendPosition type)
        {
            // Corner maps to tr. Custom and any value without a case keep the bottom value b.
            var newType = OOModels.LegendLayoutPosition.b;
            switch (type)
            {
                case LegendPosition.Top:
                    newType = OOModels.LegendLayoutPosition.t;
                    break;
                case LegendPosition.Right:
                    newType = OOModels.LegendLayoutPosition.r;
                    break;
                case LegendPosition.Left:
                    newType = OOModels.LegendLayoutPosition.l;
                    break;
                case LegendPosition.Bottom:
                    newType = OOModels.LegendLayoutPosition.b;
                    break;
                case LegendPosition.Corner:
                    newType = OOModels.LegendLayoutPosition.tr;
                    break;
                case LegendPosition.Custom:
                    break;
            }

            return newType;
        }

        /// <summary>
        /// Convert LegendMark legend type from OM to API
        /// </summary>
        /// <param name="type">OM type</param>
        /// <returns>API type</returns>
        public static LegendPosition FromModelLegendPosition(OOModels.LegendLayoutPosition type)
        {
            // tr reads back as Corner, and any unknown value as Bottom.
            var newType = LegendPosition.Bottom;
            switch (type)
            {
                case OOModels.LegendLayoutPosition.b:
                    newType = LegendPosition.Bottom;
                    break;
                case OOModels.LegendLayoutPosition.tr:
                    newType = LegendPosition.Corner;
                    break;
                case OOModels.LegendLayoutPosition.l:
                    newType = LegendPosition.Left;
                    break;
                case OOModels.LegendLayoutPosition.r:
                    newType = LegendPosition.Right;
                    break;
                case OOModels.LegendLayoutPosition.t:
                    newType = LegendPosition.Top;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// Convert marker type from API to OM
        /// </summary>
        /// <param name="type">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.MarkerSymbol ToModelMarkerStyle(MarkerStyle type)
        {
            // Automatic and Circle both become circle, so FromModelMarkerStyle gives Circle for an
            // Automatic setting after a round trip.
            var newType = OOModels.MarkerSymbol.circle;
            switch (type)
            {
                case MarkerStyle.X:
                    newType = OOModels.MarkerSymbol.x;
                    break;
                case MarkerStyle.Picture:
                    newType = OOModels.MarkerSymbol.picture;
                    break;
                case MarkerStyle.None:
                    newType = OOModels.MarkerSymbol.none;
                    break;
                case MarkerStyle.Dot:
                    newType = OOModels.MarkerSymbol.dot;
                    break;
                case MarkerStyle.Dash:
                    newType = OOModels.MarkerSymbol.dash;
                    break;
                case MarkerStyle.Automatic:
                    newType = OOModels.MarkerSymbol.circle;
                    break;
                case MarkerStyle.Square:
                    newType = OOModels.MarkerSymbol.square;
                    break;
                case MarkerStyle.Diamond:
                    newType = OOModels.MarkerSymbol.diamond;
                    break;
                case MarkerStyle.Triangle:
                    newType = OOModels.MarkerSymbol.triangle;
                    break;
                case MarkerStyle.Star:
                    newType = OOModels.MarkerSymbol.star;
                    break;
                case MarkerStyle.Circle:
                    newType = OOModels.MarkerSymbol.circle;
                    break;
                case MarkerStyle.Plus:
                    newType = OOModels.MarkerSymbol.plus;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// Convert marker type from OM to API
        /// </summary>
        /// <param name="type">OM type</param>
        /// <returns>API type</returns>
        public static MarkerStyle FromModelMarkerStyle(OOModels.MarkerSymbol type)
        {
            // Unknown OM symbols read back as Circle.
            var newType = MarkerStyle.Circle;
            switch (type)
            {
                case OOModels.MarkerSymbol.circle:
                    newType = MarkerStyle.Circle;
                    break;
                case OOModels.MarkerSymbol.dash:
                    newType = MarkerStyle.Dash;
                    break;
                case OOModels.MarkerSymbol.diamond:
                    newType = MarkerStyle.Diamond;
                    break;
                case OOModels.MarkerSymbol.dot:
                    newType = MarkerStyle.Dot;
                    break;
                case OOModels.MarkerSymbol.none:
                    newType = MarkerStyle.None;
                    break;
                case OOModels.MarkerSymbol.picture:
                    newType = MarkerStyle.Picture;
                    break;
                case OOModels.MarkerSymbol.plus:
                    newType = MarkerStyle.Plus;
                    break;
                case OOModels.MarkerSymbol.square:
                    newType = MarkerStyle.Square;
                    break;
                case OOModels.MarkerSymbol.star:
                    newType = MarkerStyle.Star;
                    break;
                case OOModels.MarkerSymbol.triangle:
                    newType = MarkerStyle.Triangle;
                    break;
                case OOModels.MarkerSymbol.x:
                    newType = MarkerStyle.X;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// Convert DisplayBlanksAs from API to OM
        /// </summary>
        /// <param name="value">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.BlankCellsDisplay ToModelDisplayBlanks(DisplayBlanksAs value)
        {
            // NotPlotted maps to gap, Zero to zero and Interpolated to span. Any other value keeps
            // gap.
            var newValue = OOModels.BlankCellsDisplay.gap;
            switch (value)
            {
                case DisplayBlanksAs.NotPlotted:
                    newValue = OOModels.BlankCellsDisplay.gap;
                    break;
                case DisplayBlanksAs.Zero:
                    newValue = OOModels.BlankCellsDisplay.zero;
                    break;
                case DisplayBlanksAs.Interpolated:
                    newValue = OOModels.BlankCellsDisplay.span;
                    break;
            }

            return newValue;
        }

        /// <summary>
        /// Convert DisplayBlanksAs from OM to API
        /// </summary>
        /// <param name="value">OM type</param>
        /// <returns>API type</returns>
        public static DisplayBlanksAs FromModelDisplayBlanks(OOModels.BlankCellsDisplay value)
        {
            // Inverse of ToModelDisplayBlanks; unknown values give NotPlotted.
            var newValue = DisplayBlanksAs.NotPlotted;
            switch (value)
            {
                case OOModels.BlankCellsDisplay.span:
                    newValue = DisplayBlanksAs.Interpolated;
                    break;
                case OOModels.BlankCellsDisplay.gap:
                    newValue = DisplayBlanksAs.NotPlotted;
                    break;
                case OOModels.BlankCellsDisplay.zero:
                    newValue = DisplayBlanksAs.Zero;
                    break;
            }

            return newValue;
        }

        /// <summary>
        /// Convert TextUnderlineType from API to OM
        /// </summary>
        /// <param name="type">API type</param>
        /// <returns>OM type</returns>
        public static OOModels.UnderlineStyle ToModelUnderline(TextUnderlineType type)
        {
            // One case per TextUnderlineType member shown; Single and Double use the OM names sng
            // and dbl. Values without a case become none.
            OOModels.UnderlineStyle newType = OOModels.UnderlineStyle.none;
            switch (type)
            {
                case TextUnderlineType.None:
                    newType = OOModels.UnderlineStyle.none;
                    break;
                case TextUnderlineType.Single:
                    newType = OOModels.UnderlineStyle.sng;
                    break;
                case TextUnderlineType.Double:
                    newType = OOModels.UnderlineStyle.dbl;
                    break;
                case TextUnderlineType.Heavy:
                    newType = OOModels.UnderlineStyle.heavy;
                    break;
                case TextUnderlineType.Dotted:
                    newType = OOModels.UnderlineStyle.dotted;
                    break;
                case TextUnderlineType.DottedHeavy:
                    newType = OOModels.UnderlineStyle.dottedHeavy;
                    break;
                case TextUnderlineType.Dash:
                    newType = OOModels.UnderlineStyle.dash;
                    break;
                case TextUnderlineType.DashHeavy:
                    newType = OOModels.UnderlineStyle.dashHeavy;
                    break;
                case TextUnderlineType.DashLong:
                    newType = OOModels.UnderlineStyle.dashLong;
                    break;
                case TextUnderlineType.DashLongHeavy:
                    newType = OOModels.UnderlineStyle.dashLongHeavy;
                    break;
                case TextUnderlineType.DotDash:
                    newType = OOModels.UnderlineStyle.dotDash;
                    break;
                case TextUnderlineType.DotDashHeavy:
                    newType = OOModels.UnderlineStyle.dotDashHeavy;
                    break;
                case TextUnderlineType.DotDotDash:
                    newType = OOModels.UnderlineStyle.dotDotDash;
                    break;
                case TextUnderlineType.DotDotDashHeavy:
                    newType = OOModels.UnderlineStyle.dotDotDashHeavy;
                    break;
                case TextUnderlineType.Wavy:
                    newType = OOModels.UnderlineStyle.wavy;
                    break;
                case TextUnderlineType.WavyHeavy:
                    newType = OOModels.UnderlineStyle.wavyHeavy;
                    break;
                case TextUnderlineType.WavyDouble:
                    newType = OOModels.UnderlineStyle.wavyDbl;
                    break;
                case TextUnderlineType.Words:
                    newType = OOModels.UnderlineStyle.words;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// UnderlineType carries only Single and Double here. Any other value becomes
        /// TextUnderlineType.None.
        /// </summary>
        public static TextUnderlineType ToTextUnderlineType(UnderlineType type)
        {
            TextUnderlineType value = TextUnderlineType.None;
            switch (type)
            {
                case UnderlineType.Single:
                    value = TextUnderlineType.Single;
                    break;
                case UnderlineType.Double:
                    value = TextUnderlineType.Double;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Narrowing map: only Single and Double survive. Heavy, Wavy and the other styles become
        /// UnderlineType.None.
        /// </summary>
        public static UnderlineType ToUnderlineType(TextUnderlineType type)
        {
            UnderlineType value = UnderlineType.None;
            switch (type)
            {
                case TextUnderlineType.Single:
                    value = UnderlineType.Single;
                    break;
                case TextUnderlineType.Double:
                    value = UnderlineType.Double;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Convert TextUnderlineType from OM to API
        /// </summary>
        /// <param name="type">OM type</param>
        /// <returns>API type</returns>
        public static TextUnderlineType FromModelUnderline(OOModels.UnderlineStyle type)
        {
            // Inverse of ToModelUnderline, with None for unknown OM styles.
            TextUnderlineType newType = TextUnderlineType.None;
            switch (type)
            {
                case OOModels.UnderlineStyle.none:
                    newType = TextUnderlineType.None;
                    break;
                case OOModels.UnderlineStyle.sng:
                    newType = TextUnderlineType.Single;
                    break;
                case OOModels.UnderlineStyle.dbl:
                    newType = TextUnderlineType.Double;
                    break;
                case OOModels.UnderlineStyle.heavy:
                    newType = TextUnderlineType.Heavy;
                    break;
                case OOModels.UnderlineStyle.dotted:
                    newType = TextUnderlineType.Dotted;
                    break;
                case OOModels.UnderlineStyle.dottedHeavy:
                    newType = TextUnderlineType.DottedHeavy;
                    break;
                case OOModels.UnderlineStyle.dash:
                    newType = TextUnderlineType.Dash;
                    break;
                case OOModels.UnderlineStyle.dashHeavy:
                    newType = TextUnderlineType.DashHeavy;
                    break;
                case OOModels.UnderlineStyle.dashLong:
                    newType = TextUnderlineType.DashLong;
                    break;
                case OOModels.UnderlineStyle.dashLongHeavy:
                    newType = TextUnderlineType.DashLongHeavy;
                    break;
                case OOModels.UnderlineStyle.dotDash:
                    newType = TextUnderlineType.DotDash;
                    break;
                case OOModels.UnderlineStyle.dotDashHeavy:
                    newType = TextUnderlineType.DotDashHeavy;
                    break;
                case OOModels.UnderlineStyle.dotDotDash:
                    newType = TextUnderlineType.DotDotDash;
                    break;
                case OOModels.UnderlineStyle.dotDotDashHeavy:
                    newType = TextUnderlineType.DotDotDashHeavy;
                    break;
                case OOModels.UnderlineStyle.wavy:
                    newType = TextUnderlineType.Wavy;
                    break;
                case OOModels.UnderlineStyle.wavyHeavy:
                    newType = TextUnderlineType.WavyHeavy;
                    break;
                case OOModels.UnderlineStyle.wavyDbl:
                    newType = TextUnderlineType.WavyDouble;
                    break;
                case OOModels.UnderlineStyle.words:
                    newType = TextUnderlineType.Words;
                    break;
            }

            return newType;
        }

        /// <summary>
        ///  Convert chart type group
        /// </summary>
        /// <param name="type">char type</param>
        /// <returns></returns>
        public static ChartGroupKind GetChartGroup(ChartType type)
        {
            // Sorts a type into its model group. Stock types go to LineGroup, the bubble types
            // share XYGroup with scatter, the seven extended types go to OtherGroup, and Combo or
            // any type without a case stays UnKnown.
            var chartViewType = ChartGroupKind.UnKnown;
            switch (type)
            {
                case ChartType.ColumnClustered:
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                    chartViewType = ChartGroupKind.ColumnGroup;
                    break;
                case ChartType.Column3D:
                case ChartType.ColumnClustered3D:
                case ChartType.ColumnStacked3D:
                case ChartType.ColumnStacked1003D:
                    chartViewType = ChartGroupKind.Column3DGroup;
                    break;
                case ChartType.BarClustered:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                    chartViewType = ChartGroupKind.BarGroup;
                    break;
                case ChartType.BarClustered3D:
                case ChartType.BarStacked3D:
                case ChartType.BarStacked1003D:
                    chartViewType = ChartGroupKind.Bar3DGroup;
                    break;
                case ChartType.Line:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                    chartViewType = ChartGroupKind.LineGroup;
                    break;
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                    chartViewType = ChartGroupKind.LineGroup;
                    break;
                case ChartType.Line3D:
                    chartViewType = ChartGroupKind.Line3DGroup;
                    break;
                case ChartType.Pie:
                case ChartType.PieOfPie:
                case ChartType.PieExploded:
                case ChartType.BarOfPie:
                    chartViewType = ChartGroupKind.PieGroup;
                    break;
                case ChartType.Pie3D:
                case ChartType.PieExploded3D:
                    chartViewType = ChartGroupKind.Pie3DGroup;
                    break;
                case ChartType.XYScatter:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                    chartViewType = ChartGroupKind.XYGroup;
                    break;
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                    chartViewType = ChartGroupKind.AreaGroup;
                    break;
                case ChartType.Area3D:
                case ChartType.AreaStacked3D:
                case ChartType.AreaStacked1003D:
                    chartViewType = ChartGroupKind.Area3DGroup;
                    break;
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                    chartViewType = ChartGroupKind.DoughnutGroup;
                    break;
                case ChartType.Radar:
                case ChartType.RadarMarkers:
                case ChartType.RadarFilled:
                    chartViewType = ChartGroupKind.RadarGroup;
                    break;
                case ChartType.Surface:
                case ChartType.SurfaceWireframe:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                    chartViewType = ChartGroupKind.SurfaceGroup;
                    break;
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                    chartViewType = ChartGroupKind.XYGroup;
                    break;
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    chartViewType = ChartGroupKind.LineGroup;
                    break;
                case ChartType.Sunburst:
                case ChartType.Treemap:
                case ChartType.BoxWhisker:
                case ChartType.Funnel:
                case ChartType.Waterfall:
                case ChartType.Histogram:
                case ChartType.Pareto:
                    chartViewType = ChartGroupKind.OtherGroup;
                    break;
                case ChartType.Combo:
                    break;
            }

            return chartViewType;
        }

        /// <summary>
        /// Determine whether it's pie of pie or bar of pie.
        /// </summary>
        /// <param name="type">char type</param>
        /// <returns></returns>
        public static bool IsPieSplitType(ChartType type)
        {
            // Same answer as IsOfPieType: true only for PieOfPie and BarOfPie.
            return IsOfPieType(type);
        }

        /// <summary>
        /// Determine whether it's a stock chart.
        /// </summary>
        /// <param name="type">char type</param>
        /// <returns></returns>
        public static bool IsStockChartType(ChartType type)
        {
            return IsStockType(type);
        }

        /// <summary>
        /// Only the two stock types with an opening price. StockHLC and StockVHLC return false.
        /// </summary>
        public static bool HasOpenPrice(ChartType type)
        {
            return type == ChartType.StockOHLC || type == ChartType.StockVOHLC;
        }

        /// <summary>
        /// 转换 BarShape 枚举，将 API 模型枚举转换为OM 模型中的枚举
        /// Convert BarShape enumeration from API model enumeration to OM model enumeration
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static OOModels.Bar3DShape ToModelBarShape(BarShape shape)
        {
            // Box and any value without a case give the box starting value. The "ToPoint" shapes
            // map to the plain OM names pyramid and cone.
            var barShapeTemp = OOModels.Bar3DShape.box;
            switch (shape)
            {
                case BarShape.PyramidToPoint:
                    barShapeTemp = OOModels.Bar3DShape.pyramid;
                    break;
                case BarShape.PyramidToMax:
                    barShapeTemp = OOModels.Bar3DShape.pyramidToMax;
                    break;
                case BarShape.Cylinder:
                    barShapeTemp = OOModels.Bar3DShape.cylinder;
                    break;
                case BarShape.ConeToPoint:
                    barShapeTemp = OOModels.Bar3DShape.cone;
                    break;
                case BarShape.ConeToMax:
                    barShapeTemp = OOModels.Bar3DShape.coneToMax;
                    break;
                case BarShape.Box:
                    break;
            }

            return barShapeTemp;
        }

        /// <summary>
        /// Convert BarShape enumeration from OM model enumeration to API model enumeration
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static BarShape FromModelBarShape(OOModels.Bar3DShape shape)
        {
            // Inverse of ToModelBarShape, with Box for unknown OM shapes.
            var barShapeTemp = BarShape.Box;
            switch (shape)
            {
                case OOModels.Bar3DShape.cone:
                    barShapeTemp = BarShape.ConeToPoint;
                    break;
                case OOModels.Bar3DShape.coneToMax:
                    barShapeTemp = BarShape.ConeToMax;
                    break;
                case OOModels.Bar3DShape.box:
                    barShapeTemp = BarShape.Box;
                    break;
                case OOModels.Bar3DShape.cylinder:
                    barShapeTemp = BarShape.Cylinder;
                    break;
                case OOModels.Bar3DShape.pyramid:
                    barShapeTemp = BarShape.PyramidToPoint;
                    break;
                case OOModels.Bar3DShape.pyramidToMax:
                    barShapeTemp = BarShape.PyramidToMax;
                    break;
            }

            return barShapeTemp;
        }

        /// <summary>
        /// 将 API 模型枚举 DrawingPictureType 转换为 OM 模型枚举 PictureType
        /// Convert API model enum DrawingPictureType to OM model enum PictureType
        /// </summary>
        /// <param name="pictureType"></param>
        /// <returns></returns>
        public static OOModels.PictureStackMode ToModelPictureType(DrawingPictureType pictureType)
        {
            // Values without a case keep stack.
            var pictureTypeTemp = OOModels.PictureStackMode.stack;
            switch (pictureType)
            {
                case DrawingPictureType.Stretch:
                    pictureTypeTemp = OOModels.PictureStackMode.stretch;
                    break;
                case DrawingPictureType.Stack:
                    pictureTypeTemp = OOModels.PictureStackMode.stack;
                    break;
                case DrawingPictureType.StackScale:
                    pictureTypeTemp = OOModels.PictureStackMode.stackScale;
                    break;
            }

            return pictureTypeTemp;
        }

        /// <summary>
        /// Convert OM model PictureType to API DrawingPictureType
        /// </summary>
        /// <param name="pictureType"></param>
        /// <returns></returns>
        public static DrawingPictureType FromModelPictureType(OOModels.PictureStackMode pictureType)
        {
            var drawingPicType = DrawingPictureType.Stack;
            switch (pictureType)
            {
                case OOModels.PictureStackMode.stretch:
                    drawingPicType = DrawingPictureType.Stretch;
                    break;
                case OOModels.PictureStackMode.stack:
                    drawingPicType = DrawingPictureType.Stack;
                    break;
                case OOModels.PictureStackMode.stackScale:
                    drawingPicType = DrawingPictureType.StackScale;
                    break;
            }

            return drawingPicType;
        }

        /// <summary>
        /// Both SquareDot and RoundDot become dot, and FromModelDashStyle reads dot back as
        /// SquareDot, so RoundDot becomes SquareDot after a round trip. DashDotDot maps to
        /// sysDashDotDot, not to a long-dash style.
        /// </summary>
        public static OOModels.LineDashStyle2 ToModelDashStyle(LineDashStyle lineDashStyle)
        {
            var newLineDashStyle = OOModels.LineDashStyle2.solid;
            switch (lineDashStyle)
            {
                case LineDashStyle.Solid:
                    newLineDashStyle = OOModels.LineDashStyle2.solid;
                    break;
                case LineDashStyle.SquareDot:
                    newLineDashStyle = OOModels.LineDashStyle2.dot;
                    break;
                case LineDashStyle.RoundDot:
                    newLineDashStyle = OOModels.LineDashStyle2.dot;
                    break;
                case LineDashStyle.Dash:
                    newLineDashStyle = OOModels.LineDashStyle2.dash;
                    break;
                case LineDashStyle.DashDot:
                    newLineDashStyle = OOModels.LineDashStyle2.dashDot;
                    break;
                case LineDashStyle.DashDotDot:
                    newLineDashStyle = OOModels.LineDashStyle2.sysDashDotDot;
                    break;
                case LineDashStyle.LongDash:
                    newLineDashStyle = OOModels.LineDashStyle2.lgDash;
                    break;
                case LineDashStyle.LongDashDot:
                    newLineDashStyle = OOModels.LineDashStyle2.lgDashDot;
                    break;
                case LineDashStyle.LongDashDotDot:
                    newLineDashStyle = OOModels.LineDashStyle2.lgDashDotDot;
                    break;
                case LineDashStyle.SysDash:
                    newLineDashStyle = OOModels.LineDashStyle2.sysDash;
                    break;
                case LineDashStyle.SysDot:
                    newLineDashStyle = OOModels.LineDashStyle2.sysDot;
                    break;
                case LineDashStyle.SysDashDot:
                    newLineDashStyle = OOModels.LineDashStyle2.sysDashDot;
                    break;
            }

            return newLineDashStyle;
        }

        /// <summary>
        /// Returns null for a value without a case rather than a default, so callers can leave the
        /// cap unset.
        /// </summary>
        public static OOModels.LineCapStyle2? ToModelLineCap(LineCapStyle lineCapStyle)
        {
            switch (lineCapStyle)
            {
                case LineCapStyle.Square:
                    return OOModels.LineCapStyle2.sq;
                case LineCapStyle.Round:
                    return OOModels.LineCapStyle2.rnd;
                case LineCapStyle.Flat:
                    return OOModels.LineCapStyle2.Flat2;
                default:
                    return null;
            }
        }

        /// <summary>
        /// ThinThin maps to the OM name dbl and ThickBetweenThin to tri. Values without a case
        /// become Single2.
        /// </summary>
        public static OOModels.LineCompoundType ToModelCompoundLine(LineStyle style)
        {
            var lineStyleEx = OOModels.LineCompoundType.Single2;
            switch (style)
            {
                case LineStyle.Single:
                    lineStyleEx = OOModels.LineCompoundType.Single2;
                    break;
                case LineStyle.ThinThin:
                    lineStyleEx = OOModels.LineCompoundType.dbl;
                    break;
                case LineStyle.ThinThick:
                    lineStyleEx = OOModels.LineCompoundType.thinThick;
                    break;
                case LineStyle.ThickThin:
                    lineStyleEx = OOModels.LineCompoundType.thickThin;
                    break;
                case LineStyle.ThickBetweenThin:
                    lineStyleEx = OOModels.LineCompoundType.tri;
                    break;
            }

            return lineStyleEx;
        }

        /// <summary>
        /// Inverse of ToModelCompoundLine; unknown OM values give Single.
        /// </summary>
        public static LineStyle FromModelCompoundLine(OOModels.LineCompoundType style)
        {
            var lineStyleEx = LineStyle.Single;
            switch (style)
            {
                case OOModels.LineCompoundType.Single2:
                    lineStyleEx = LineStyle.Single;
                    break;
                case OOModels.LineCompoundType.dbl:
                    lineStyleEx = LineStyle.ThinThin;
                    break;
                case OOModels.LineCompoundType.thickThin:
                    lineStyleEx = LineStyle.ThickThin;
                    break;
                case OOModels.LineCompoundType.thinThick:
                    lineStyleEx = LineStyle.ThinThick;
                    break;
                case OOModels.LineCompoundType.tri:
                    lineStyleEx = LineStyle.ThickBetweenThin;
                    break;
            }

            return lineStyleEx;
        }

        /// <summary>
        /// Inverse of ToModelDashStyle. dot reads back as SquareDot, sysDashDotDot as DashDotDot,
        /// and unknown values as Solid.
        /// </summary>
        public static LineDashStyle FromModelDashStyle(OOModels.LineDashStyle2 lineDashStyle)
        {
            var newLineDashStyle = LineDashStyle.Solid;
            switch (lineDashStyle)
            {
                case OOModels.LineDashStyle2.solid:
                    newLineDashStyle = LineDashStyle.Solid;
                    break;
                case OOModels.LineDashStyle2.dot:
                    newLineDashStyle = LineDashStyle.SquareDot;
                    break;
                case OOModels.LineDashStyle2.dash:
                    newLineDashStyle = LineDashStyle.Dash;
                    break;
                case OOModels.LineDashStyle2.lgDash:
                    newLineDashStyle = LineDashStyle.LongDash;
                    break;
                case OOModels.LineDashStyle2.dashDot:
                    newLineDashStyle = LineDashStyle.DashDot;
                    break;
                case OOModels.LineDashStyle2.lgDashDot:
                    newLineDashStyle = LineDashStyle.LongDashDot;
                    break;
                case OOModels.LineDashStyle2.lgDashDotDot:
                    newLineDashStyle = LineDashStyle.LongDashDotDot;
                    break;
                case OOModels.LineDashStyle2.sysDash:
                    newLineDashStyle = LineDashStyle.SysDash;
                    break;
                case OOModels.LineDashStyle2.sysDot:
                    newLineDashStyle = LineDashStyle.SysDot;
                    break;
                case OOModels.LineDashStyle2.sysDashDot:
                    newLineDashStyle = LineDashStyle.SysDashDot;
                    break;
                case OOModels.LineDashStyle2.sysDashDotDot:
                    newLineDashStyle = LineDashStyle.DashDotDot;
                    break;
            }

            return newLineDashStyle;
        }

        /// <summary>
        /// Values without a case give Flat, the same as Flat2, so a null from ToModelLineCap has no
        /// matching result here.
        /// </summary>
        public static LineCapStyle FromModelLineCap(OOModels.LineCapStyle2 lineCapStyle)
        {
            var newLineCapStyle = LineCapStyle.Flat;
            switch (lineCapStyle)
            {
                case OOModels.LineCapStyle2.rnd:
                    return LineCapStyle.Round;
                case OOModels.LineCapStyle2.sq:
                    return LineCapStyle.Square;
                case OOModels.LineCapStyle2.Flat2:
                    return LineCapStyle.Flat;
                default:
                    return newLineCapStyle;
            }
        }

        /// <summary>
        /// Above and Below map to the OM names t and b. Values without a case keep ctr, the same as
        /// Center.
        /// </summary>
        public static OOModels.DataLabelPosition2 ToModelLabelPosition(DataLabelPosition position)
        {
            var newDataLabelPosition = OOModels.DataLabelPosition2.ctr;
            switch (position)
            {
                case DataLabelPosition.Right:
                    newDataLabelPosition = OOModels.DataLabelPosition2.r;
                    break;
                case DataLabelPosition.Left:
                    newDataLabelPosition = OOModels.DataLabelPosition2.l;
                    break;
                case DataLabelPosition.Center:
                    newDataLabelPosition = OOModels.DataLabelPosition2.ctr;
                    break;
                case DataLabelPosition.Above:
                    newDataLabelPosition = OOModels.DataLabelPosition2.t;
                    break;
                case DataLabelPosition.Below:
                    newDataLabelPosition = OOModels.DataLabelPosition2.b;
                    break;
                case DataLabelPosition.OutsideEnd:
                    newDataLabelPosition = OOModels.DataLabelPosition2.outEnd;
                    break;
                case DataLabelPosition.InsideEnd:
                    newDataLabelPosition = OOModels.DataLabelPosition2.inEnd;
                    break;
                case DataLabelPosition.InsideBase:
                    newDataLabelPosition = OOModels.DataLabelPosition2.inBase;
                    break;
                case DataLabelPosition.BestFit:
                    newDataLabelPosition = OOModels.DataLabelPosition2.bestFit;
                    break;
            }

            return newDataLabelPosition;
        }

        /// <summary>
        /// Inverse of ToModelLabelPosition, with Center for unknown OM values.
        /// </summary>
        public static DataLabelPosition FromModelLabelPosition(OOModels.DataLabelPosition2 position)
        {
            var newDataLabelPosition = DataLabelPosition.Center;
            switch (position)
            {
                case OOModels.DataLabelPosition2.bestFit:
                    newDataLabelPosition = DataLabelPosition.BestFit;
                    break;
                case OOModels.DataLabelPosition2.b:
                    newDataLabelPosition = DataLabelPosition.Below;
                    break;
                case OOModels.DataLabelPosition2.ctr:
                    newDataLabelPosition = DataLabelPosition.Center;
                    break;
                case OOModels.DataLabelPosition2.inBase:
                    newDataLabelPosition = DataLabelPosition.InsideBase;
                    break;
                case OOModels.DataLabelPosition2.inEnd:
                    newDataLabelPosition = DataLabelPosition.InsideEnd;
                    break;
                case OOModels.DataLabelPosition2.l:
                    newDataLabelPosition = DataLabelPosition.Left;
                    break;
                case OOModels.DataLabelPosition2.outEnd:
                    newDataLabelPosition = DataLabelPosition.OutsideEnd;
                    break;
                case OOModels.DataLabelPosition2.r:
                    newDataLabelPosition = DataLabelPosition.Right;
                    break;
                case OOModels.DataLabelPosition2.t:
                    newDataLabelPosition = DataLabelPosition.Above;
                    break;
            }

            return newDataLabelPosition;
        }

        /// <summary>
        /// Logarithmic, Polynomial and Exponential map to the short OM names log, poly and exp.
        /// Values without a case keep linear.
        /// </summary>
        public static OOModels.TrendlineType2 ToModelTrendlineType(TrendlineType type)
        {
            var newTpe = OOModels.TrendlineType2.linear;
            switch (type)
            {
                case TrendlineType.Logarithmic:
                    newTpe = OOModels.TrendlineType2.log;
                    break;
                case TrendlineType.Linear:
                    newTpe = OOModels.TrendlineType2.linear;
                    break;
                case TrendlineType.Polynomial:
                    newTpe = OOModels.TrendlineType2.poly;
                    break;
                case TrendlineType.Power:
                    newTpe = OOModels.TrendlineType2.power;
                    break;
                case TrendlineType.Exponential:
                    newTpe = OOModels.TrendlineType2.exp;
                    break;
                case TrendlineType.MovingAvg:
                    newTpe = OOModels.TrendlineType2.movingAvg;
                    break;
            }

            return newTpe;
        }

        /// <summary>
        /// Inverse of ToModelTrendlineType, with Linear for unknown OM values.
        /// </summary>
        public static TrendlineType FromModelTrendlineType(OOModels.TrendlineType2 type)
        {
            var newTpe = TrendlineType.Linear;
            switch (type)
            {
                case OOModels.TrendlineType2.exp:
                    newTpe = TrendlineType.Exponential;
                    break;
                case OOModels.TrendlineType2.linear:
                    newTpe = TrendlineType.Linear;
                    break;
                case OOModels.TrendlineType2.log:
                    newTpe = TrendlineType.Logarithmic;
                    break;
                case OOModels.TrendlineType2.movingAvg:
                    newTpe = TrendlineType.MovingAvg;
                    break;
                case OOModels.TrendlineType2.poly:
                    newTpe = TrendlineType.Polynomial;
                    break;
                case OOModels.TrendlineType2.power:
                    newTpe = TrendlineType.Power;
                    break;
            }

            return newTpe;
        }

        /// <summary>
        /// OM x and y map to X and Y; any other value gives Y.
        /// </summary>
        public static ErrorBarDirection FromModelErrorBarDirection(OOModels.AxisDirection direction)
        {
            var newDirection = ErrorBarDirection.Y;
            switch (direction)
            {
                case OOModels.AxisDirection.x:
                    newDirection = ErrorBarDirection.X;
                    break;
                case OOModels.AxisDirection.y:
                    newDirection = ErrorBarDirection.Y;
                    break;
            }

            return newDirection;
        }

        public static OOModels.AxisDirection ToModelErrorBarDirection(ErrorBarDirection direction)
        {
            var newDirection = OOModels.AxisDirection.y;
            switch (direction)
            {
                case ErrorBarDirection.X:
                    newDirection = OOModels.AxisDirection.x;
                    break;
                case ErrorBarDirection.Y:
                    newDirection = OOModels.AxisDirection.y;
                    break;
            }

            return newDirection;
        }

        /// <summary>
        /// Unknown OM values read as Both.
        /// </summary>
        public static ErrorBarInclude FromModelErrorBarInclude(OOModels.ErrorBarDirection2 type)
        {
            var newType = ErrorBarInclude.Both;
            switch (type)
            {
                case OOModels.ErrorBarDirection2.both:
                    newType = ErrorBarInclude.Both;
                    break;
                case OOModels.ErrorBarDirection2.minus:
                    newType = ErrorBarInclude.Minus;
                    break;
                case OOModels.ErrorBarDirection2.plus:
                    newType = ErrorBarInclude.Plus;
                    break;
            }

            return newType;
        }

        public static OOModels.ErrorBarDirection2 ToModelErrorBarInclude(ErrorBarInclude type)
        {
            var newType = OOModels.ErrorBarDirection2.both;
            switch (type)
            {
                case ErrorBarInclude.Both:
                    newType = OOModels.ErrorBarDirection2.both;
                    break;
                case ErrorBarInclude.Minus:
                    newType = OOModels.ErrorBarDirection2.minus;
                    break;
                case ErrorBarInclude.Plus:
                    newType = OOModels.ErrorBarDirection2.plus;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// Unknown OM values read as StError.
        /// </summary>
        public static ErrorBarType FromModelErrorBarType(OOModels.ErrorBarAmountType type)
        {
            var newType = ErrorBarType.StError;
            switch (type)
            {
                case OOModels.ErrorBarAmountType.cust:
                    newType = ErrorBarType.Custom;
                    break;
                case OOModels.ErrorBarAmountType.fixedVal:
                    newType = ErrorBarType.FixedValue;
                    break;
                case OOModels.ErrorBarAmountType.percentage:
                    newType = ErrorBarType.Percentage;
                    break;
                case OOModels.ErrorBarAmountType.stdDev:
                    newType = ErrorBarType.StDev;
                    break;
                case OOModels.ErrorBarAmountType.stdErr:
                    newType = ErrorBarType.StError;
                    break;
            }

            return newType;
        }

        public static OOModels.ErrorBarAmountType ToModelErrorBarType(ErrorBarType type)
        {
            var newType = OOModels.ErrorBarAmountType.stdErr;
            switch (type)
            {
                case ErrorBarType.Custom:
                    newType = OOModels.ErrorBarAmountType.cust;
                    break;
                case ErrorBarType.FixedValue:
                    newType = OOModels.ErrorBarAmountType.fixedVal;
                    break;
                case ErrorBarType.Percentage:
                    newType = OOModels.ErrorBarAmountType.percentage;
                    break;
                case ErrorBarType.StDev:
                    newType = OOModels.ErrorBarAmountType.stdDev;
                    break;
                case ErrorBarType.StError:
                    newType = OOModels.ErrorBarAmountType.stdErr;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// WMF has no case here and falls back to png, while FromModelImageType maps wmf to WMF, so
        /// only the OM to API direction carries that format.
        /// </summary>
        public static ImageFileFormat ToModelImageType(ImageType type)
        {
            var newType = ImageFileFormat.png;
            switch (type)
            {
                case ImageType.PNG:
                    newType = ImageFileFormat.png;
                    break;
                case ImageType.JPG:
                    newType = ImageFileFormat.jpg;
                    break;
                case ImageType.JPEG:
                    newType = ImageFileFormat.jpeg;
                    break;
                case ImageType.EMF:
                    newType = ImageFileFormat.emf;
                    break;
                case ImageType.SVG:
                    newType = ImageFileFormat.svg;
                    break;
            }

            return newType;
        }

        public static ImageType FromModelImageType(ImageFileFormat type)
        {
            var newType = ImageType.PNG;
            switch (type)
            {
                case ImageFileFormat.png:
                    newType = ImageType.PNG;
                    break;
                case ImageFileFormat.jpg:
                    newType = ImageType.JPG;
                    break;
                case ImageFileFormat.jpeg:
                    newType = ImageType.JPEG;
                    break;
                case ImageFileFormat.emf:
                    newType = ImageType.EMF;
                    break;
                case ImageFileFormat.wmf:
                    newType = ImageType.WMF;
                    break;
                case ImageFileFormat.svg:
                    newType = ImageType.SVG;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// TopLeft to BottomRight map to two-letter OM corners and single-letter edges. Values
        /// without a case keep ctr.
        /// </summary>
        public static OOModels.Alignment ToModelTextureAlignment(TextureAlignment textureAlignment)
        {
            var newTextureAlignment = OOModels.Alignment.ctr;
            switch (textureAlignment)
            {
                case TextureAlignment.TopLeft:
                    newTextureAlignment = OOModels.Alignment.tl;
                    break;
                case TextureAlignment.Top:
                    newTextureAlignment = OOModels.Alignment.t;
                    break;
                case TextureAlignment.TopRight:
                    newTextureAlignment = OOModels.Alignment.tr;
                    break;
                case TextureAlignment.Left:
                    newTextureAlignment = OOModels.Alignment.l;
                    break;
                case TextureAlignment.Center:
                    newTextureAlignment = OOModels.Alignment.ctr;
                    break;
                case TextureAlignment.Right:
                    newTextureAlignment = OOModels.Alignment.r;
                    break;
                case TextureAlignment.BottomLeft:
                    newTextureAlignment = OOModels.Alignment.bl;
                    break;
                case TextureAlignment.Bottom:
                    newTextureAlignment = OOModels.Alignment.b;
                    break;
                case TextureAlignment.BottomRight:
                    newTextureAlignment = OOModels.Alignment.br;
                    break;
            }

            return newTextureAlignment;
        }

        /// <summary>
        /// Anything other than SizeIsWidth maps to area.
        /// </summary>
        public static OOModels.SizeTarget ToModelSizeRepresents(SizeRepresents size)
        {
            if (size == SizeRepresents.SizeIsWidth)
                return OOModels.SizeTarget.w;
            else
                return OOModels.SizeTarget.area;
        }

        /// <summary>
        /// Only area gives SizeIsArea; every other OM value gives SizeIsWidth.
        /// </summary>
        public static SizeRepresents FromModelSizeRepresents(OOModels.SizeTarget size)
        {
            if (size == OOModels.SizeTarget.area)
                return SizeRepresents.SizeIsArea;
            else
                return SizeRepresents.SizeIsWidth;
        }

        /// <summary>
        /// Builds one CellReference per block in list order, so the result matches merge by index.
        /// An empty list gives an empty array.
        /// </summary>
        public static CellReference[] CreateCellRanges(string sheetName, List<CellRange4> merge)
        {
            var ranges = new List<CellReference>();
            foreach (var range in merge)
            {
                ranges.Add(CreateCellRange(sheetName, range.Row, range.Column, range.RowCount, range.ColumnCount));
            }

            return ranges.ToArray();
        }

        public static CellReference CreateCellRange(string sheetName, int row, int col, int rowCount, int columnCount)
        {
            // A 1 by 1 block leaves LastRow and LastColumn at their defaults, so it becomes a
            // single-cell reference rather than a one-cell range.
            if (rowCount == 1 && columnCount == 1)
            {
                return new CellReference
                {
                    SheetName = sheetName,
                    Row = row,
                    Column = col
                };
            }

            // The last row and column are inclusive. For example, row 2, column 3 with 4 rows and
            // 2 columns gives LastRow 5 and LastColumn 4.
            return new CellReference
            {
                SheetName = sheetName,
                Row = row,
                Column = col,
                LastRow = row + rowCount - 1,
                LastColumn = col + columnCount - 1
            };
        }

        /// <summary>
        /// None and Custom have no OM unit and fall back to hundreds, the same result as Hundreds.
        /// ThousandMillions maps to billions and MillionMillions to trillions.
        /// </summary>
        public static OOModels.BuiltInUnitType ToModelDisplayUnit(DisplayUnit displayUnit)
        {
            var newDisplayUnit = OOModels.BuiltInUnitType.hundreds;
            switch (displayUnit)
            {
                case DisplayUnit.MillionMillions:
                    newDisplayUnit = OOModels.BuiltInUnitType.trillions;
                    break;
                case DisplayUnit.ThousandMillions:
                    newDisplayUnit = OOModels.BuiltInUnitType.billions;
                    break;
                case DisplayUnit.HundredMillions:
                    newDisplayUnit = OOModels.BuiltInUnitType.hundredMillions;
                    break;
                case DisplayUnit.TenMillions:
                    newDisplayUnit = OOModels.BuiltInUnitType.tenMillions;
                    break;
                case DisplayUnit.Millions:
                    newDisplayUnit = OOModels.BuiltInUnitType.millions;
                    break;
                case DisplayUnit.HundredThousands:
                    newDisplayUnit = OOModels.BuiltInUnitType.hundredThousands;
                    break;
                case DisplayUnit.TenThousands:
                    newDisplayUnit = OOModels.BuiltInUnitType.tenThousands;
                    break;
                case DisplayUnit.Thousands:
                    newDisplayUnit = OOModels.BuiltInUnitType.thousands;
                    break;
                case DisplayUnit.Hundreds:
                    newDisplayUnit = OOModels.BuiltInUnitType.hundreds;
                    break;
                case DisplayUnit.None:
                    break;
                case DisplayUnit.Custom:
                    break;
            }

            return newDisplayUnit;
        }

        /// <summary>
        /// Inverse of ToModelDisplayUnit. Unknown OM units give Hundreds, so None and Custom are
        /// not recovered.
        /// </summary>
        public static DisplayUnit FromModelDisplayUnit(OOModels.BuiltInUnitType displayUnit)
        {
            var newDisplayUnit = DisplayUnit.Hundreds;
            switch (displayUnit)
            {
                case OOModels.BuiltInUnitType.hundreds:
                    newDisplayUnit = DisplayUnit.Hundreds;
                    break;
                case OOModels.BuiltInUnitType.thousands:
                    newDisplayUnit = DisplayUnit.Thousands;
                    break;
                case OOModels.BuiltInUnitType.tenThousands:
                    newDisplayUnit = DisplayUnit.TenThousands;
                    break;
                case OOModels.BuiltInUnitType.hundredThousands:
                    newDisplayUnit = DisplayUnit.HundredThousands;
                    break;
                case OOModels.BuiltInUnitType.millions:
                    newDisplayUnit = DisplayUnit.Millions;
                    break;
                case OOModels.BuiltInUnitType.tenMillions:
                    newDisplayUnit = DisplayUnit.TenMillions;
                    break;
                case OOModels.BuiltInUnitType.hundredMillions:
                    newDisplayUnit = DisplayUnit.HundredMillions;
                    break;
                case OOModels.BuiltInUnitType.billions:
                    newDisplayUnit = DisplayUnit.ThousandMillions;
                    break;
                case OOModels.BuiltInUnitType.trillions:
                    newDisplayUnit = DisplayUnit.MillionMillions;
                    break;
            }

            return newDisplayUnit;
        }

        /// <summary>
        /// Joins the ranges with commas and no spaces. With isWithSheetName each part comes from
        /// ToA1Reference(null, null), otherwise from ToAbsoluteAddress(0, 0, null). A null or empty
        /// list returns null rather than an empty string.
        /// </summary>
        public static string FormatRanges(List<CellReference> ranges, bool isWithSheetName = false)
        {
            if (ranges == null || ranges.Count == 0)
            {
                return null;
            }
            else
            {
                var rangeFormulaBuilder = new StringBuilder();
                for (var i = 0; i < ranges.Count; i++)
                {
                    if (i > 0)
                    {
                        rangeFormulaBuilder.Append(",");
                    }

                    if (isWithSheetName)
                    {
                        rangeFormulaBuilder.Append(ranges[i].ToA1Reference(null, null));
                    }
                    else
                    {
                        rangeFormulaBuilder.Append(ranges[i].ToAbsoluteAddress(0, 0, null));
                    }
                }

                return rangeFormulaBuilder.ToString();
            }
        }

        /// <summary>
        /// Determines whether the address directly continues the block in the given direction.
        /// </summary>
        /// <param name="block"></param>
        /// <param name="address"></param>
        /// <param name="isByRow"></param>
        /// <returns></returns>
        public static bool IsMatchingRange(CellRange4 block, CellReference address, bool isByRow)
        {
            // By row, the two must have the same RowCount and the address must start in the column
            // right after the block ends. For example, a block at column 2 with 3 columns joins an
            // address at column 5. By column, the ColumnCount must match and the address must
            // start on the row right after the block's last row. Sheet names and the address's own
            // width or height along the joining direction are not compared.
            var canBeJoined = false;

            if (isByRow)
            {
                var blockRow = block.RowCount;
                var blockCol = block.Column;
                var blockNumber = block.ColumnCount;
                var addressRow = address.RowCount;
                var addressCol = address.Column;
                if ((blockRow == addressRow) && (blockCol + blockNumber == addressCol))
                {
                    canBeJoined = true;
                }
            }
            else
            {
                var blockRow = block.RowCount;
                var blockCol = block.Row;
                var blockNumber = block.ColumnCount;
                var addressRow = address.ColumnCount;
                var addressCol = address.Row;
                if ((blockNumber == addressRow) && (blockCol + blockRow == addressCol))
                {
                    canBeJoined = true;
                }
            }

            return canBeJoined;
        }

        /// <summary>
        /// Turns a formula token into a flat list of references. An error token gives one reference
        /// flagged Error. A cell range gives itself. A union operator is flattened recursively, and
        /// parentheses with one argument are unwrapped. Unless supportInvalidRangeAddress is set, a
        /// range that is both more than one row and more than one column throws ArgumentException.
        /// </summary>
        public static List<CellReference> FlattenReferences(FormulaToken2 range, bool supportInvalidRangeAddress = false)
        {
            var ranges = new List<CellReference>();

            // Returns early so an error token never reaches the checks below.
            if (range is ErrorToken)
            {
                ranges.Add(new CellReference { Flags = ReferenceFlags.Error });
                return ranges;
            }

            if (range is FunctionToken)
            {
                var unionRange = range as FunctionToken;
                // Function tokens with no operator (None, a function call) add nothing. Any other
                // operator goes to FlattenUnion, which throws ArgumentException unless it is Union.
                if (unionRange.Operator != BinaryOperatorKind.None)
                {
                    ranges.AddRange(FlattenUnion(unionRange, supportInvalidRangeAddress));
                }
            }

            // Skipping the shape check allows two-dimensional ranges, for example a 2 by 2 block,
            // which otherwise throws.
            if (range is CellRangeToken)
            {
                if (!supportInvalidRangeAddress)
                {
                    if (((CellRangeToken)range).Reference.RowCount > 1 && ((CellRangeToken)range).Reference.ColumnCount > 1)
                    {
                        throw new ArgumentException(ResourceStrings.ExceptionDrawingInvalidReference2);
                    }
                }

                ranges.Add(((CellRangeToken)range).Reference);
                return ranges;
            }

            // Parentheses must wrap exactly one argument; "()" or a list inside parentheses throws
            // ArgumentException.
            if (range is ParenthesisToken)
            {
                if (((ParenthesisToken)range).Arguments.Count != 1)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionFormulaInvalid2);
                }

                ranges.AddRange(FlattenReferences(((ParenthesisToken)range).Arguments[0], supportInvalidRangeAddress));
            }

            // Any other token kind, and a function call with no operator, gives an empty list
            // rather than an error.
            return ranges;
        }

        /// <summary>
        /// Recursive: each range argument is added in order, and nested operator function tokens
        /// are flattened in place, so A1,(B1,C1) gives A1, B1, C1. Any other argument kind is
        /// ignored.
        /// </summary>
        static List<CellReference> FlattenUnion(FunctionToken unionsRange, bool supportInvalidRangeAddress = false)
        {
            var unionRanges = new List<CellReference>();
            if (unionsRange.Operator != BinaryOperatorKind.Union)
            {
                throw new ArgumentException(ResourceStrings.ExceptionDrawingNonUnionFormula2);
            }

            foreach (var dVspaceReference in unionsRange.Arguments)
            {
                if (dVspaceReference is CellRangeToken)
                {
                    // References flagged Error skip the shape check, so they are added even when
                    // their row and column counts would fail it.
                    if (!supportInvalidRangeAddress && ((CellRangeToken)dVspaceReference).Reference.Flags != ReferenceFlags.Error)
                    {
                        if (((CellRangeToken)dVspaceReference).Reference.RowCount > 1 && ((CellRangeToken)dVspaceReference).Reference.ColumnCount > 1)
                        {
                            throw new ArgumentException(ResourceStrings.ExceptionDrawingInvalidReference2);
                        }
                    }

                    unionRanges.Add(((CellRangeToken)dVspaceReference).Reference);
                }
                else if ((dVspaceReference is FunctionToken) && (dVspaceReference as FunctionToken).IsOperator)
                {
                    unionRanges.AddRange(FlattenUnion(dVspaceReference as FunctionToken, supportInvalidRangeAddress));
                }
            }

            return unionRanges;
        }

        /// <summary>
        /// Any reference flagged IsError gives an empty list for the whole request, not a partial
        /// one. References whose sheet context cannot be found are left out, so the result can be
        /// shorter than ranges.
        /// </summary>
        public static List<object[,]> ReadValueGrids(DrawingContext sheetAccessor, List<CellReference> ranges, bool isByRow)
        {
            var valuesFromRanges = new List<object[,]>();
            if (ranges == null || ranges.Count == 0 || ranges.Any(m => m.IsError))
            {
                return valuesFromRanges;
            }

            foreach (var range in ranges)
            {
                var arrayForOneRange = ReadValueGrid(sheetAccessor, range, isByRow);
                if (arrayForOneRange != null)
                {
                    valuesFromRanges.Add(arrayForOneRange);
                }
            }

            return valuesFromRanges;
        }

        /// <summary>
        /// isByRow chooses GetValuesByAxis; otherwise GetValues is called. Both get the range's
        /// first row and column, its row and column counts, and false. Returns null when
        /// GetSheetDrawingContext finds no sheet for the reference.
        /// </summary>
        public static object[,] ReadValueGrid(DrawingContext sheetAccessor, CellReference range, bool isByRow)
        {
            DrawingContext sheet = sheetAccessor.GetSheetDrawingContext(range);
            if (sheet == null)
            {
                return null;
            }

            object[,] matrix;
            if (isByRow)
            {
                matrix = sheet.GetValuesByAxis(range.Row, range.Column, range.RowCount, range.ColumnCount, false);
            }
            else
            {
                matrix = sheet.GetValues(range.Row, range.Column, range.RowCount, range.ColumnCount, false);
            }

            return matrix;
        }

        /// <summary>
        /// Same rules as ReadValueGrids: an error reference empties the whole result, and ranges
        /// without a sheet are left out.
        /// </summary>
        public static List<CellFormat3[,]> ReadCellGrids(DrawingContext sheetAccessor, List<CellReference> ranges, bool isByRow)
        {
            var valuesFromRanges = new List<CellFormat3[,]>();
            if (ranges == null || ranges.Count == 0 || ranges.Any(m => m.IsError))
            {
                return valuesFromRanges;
            }

            foreach (var range in ranges)
            {
                var arrayForOneRange = ReadCellGrid(sheetAccessor, range, isByRow);
                if (arrayForOneRange != null)
                {
                    valuesFromRanges.Add(arrayForOneRange);
                }
            }

            return valuesFromRanges;
        }

        /// <summary>
        /// isByRow chooses GetCellStyles; otherwise GetCellFormatGrid is called, both with the
        /// range's origin and size. Returns null when no sheet context exists for the reference.
        /// </summary>
        public static CellFormat3[,] ReadCellGrid(DrawingContext sheetAccessor, CellReference range, bool isByRow)
        {
            DrawingContext sheet = sheetAccessor.GetSheetDrawingContext(range);
            if (sheet == null)
            {
                return null;
            }

            CellFormat3[,] matrix;
            if (isByRow)
            {
                matrix = sheet.GetCellStyles(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }
            else
            {
                matrix = sheet.GetCellFormatGrid(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }

            return matrix;
        }

        /// <summary>
        /// Gets the axis ids used by the specified axis group.
        /// For the primary group these are the ids of the first axis entry; otherwise the ids of all other axis entries.
        /// </summary>
        /// <param name="chartSpace">The chart OM</param>
        /// <param name="axisGroup">Primary or secondary axis group</param>
        /// <returns>The axis ids of the group</returns>
        public static List<int> GetAxisIdsForGroup(OOModels.ObjectContainer chartSpace, AxisGroup axisGroup)
        {
            // Primary returns the values from GetCategoryAxisIds, which come from the first entry
            // of Links. For the secondary group, each non-null link whose BaseExtensions.Count is
            // not already among those values adds its count, and the primary values are not
            // included. With null Links the secondary list is empty.
            var result = new List<int>();
            result.AddRange(GetCategoryAxisIds(chartSpace));
            if (axisGroup == AxisGroup.Primary)
            {
                return result;
            }

            var secondaryAxisIDs = new List<int>();
            if (chartSpace.Links != null)
            {
                var axes = chartSpace.Links.FindAll(axis => axis != null && !result.Contains(axis.BaseExtensions.Count));
                if (axes != null)
                {
                    foreach (var axis in axes)
                    {
                        secondaryAxisIDs.Add(axis.BaseExtensions.Count);
                    }
                }
            }

            return secondaryAxisIDs;
        }

        /// <summary>
        /// 获取坐标轴Id
        /// Get axis Id
        /// </summary>
        /// <param name="chartSpace"></param>
        /// <returns></returns>
        public static List<int> GetCategoryAxisIds(OOModels.ObjectContainer chartSpace)
        {
            // Reads only Links[0]: the Count of its BaseExtensions, then of its Extensions, each
            // added only when that list is non-null. So the result holds zero, one or two entries,
            // in that order.
            var axisIDs = new List<int>();
            if (chartSpace.Links != null && chartSpace.Links.Count > 0)
            {
                var chartAxes = chartSpace.Links[0];
                if (chartAxes.BaseExtensions != null)
                {
                    axisIDs.Add(chartAxes.BaseExtensions.Count);
                }

                if (chartAxes.Extensions != null)
                {
                    axisIDs.Add(chartAxes.Extensions.Count);
                }
            }

            return axisIDs;
        }

        /// <summary>
        ///  Get series axis list
        /// </summary>
        /// <param name="chartSpace">char object</param>
        /// <returns></returns>
        public static List<int> GetSeriesIds(OOModels.ObjectContainer chartSpace)
        {
            // One entry per chart in Items whose own Items list is non-empty, holding that list's
            // first element's Count. Charts with null or empty Items add nothing, so entries do
            // not line up with chart positions. chartSpace.Items must be non-null for the foreach.
            var seriesAxisIds = new List<int>();
            foreach (var chart in chartSpace.Items)
            {
                if (chart != null && chart.Items != null && chart.Items.Count > 0)
                {
                    seriesAxisIds.Add(chart.Items[0].Count);
                }
            }

            return seriesAxisIds;
        }

        public static ChartType ToChartType(OOModels.ExtendedChartType is2016chart)
        {
            // clusteredColumn gives Histogram and paretoLine gives Pareto. Any value without a
            // case falls back to Treemap.
            switch (is2016chart)
            {
                case OOModels.ExtendedChartType.boxWhisker:
                    return ChartType.BoxWhisker;
                case OOModels.ExtendedChartType.clusteredColumn:
                    return ChartType.Histogram;
                case OOModels.ExtendedChartType.funnel:
                    return ChartType.Funnel;
                case OOModels.ExtendedChartType.paretoLine:
                    return ChartType.Pareto;
                case OOModels.ExtendedChartType.sunburst:
                    return ChartType.Sunburst;
                case OOModels.ExtendedChartType.treemap:
                    return ChartType.Treemap;
                case OOModels.ExtendedChartType.waterfall:
                    return ChartType.Waterfall;
                default:
                    return ChartType.Treemap;
            }
        }

        /// <summary>
        /// Convert to chart type from marker.
        /// </summary>
        /// <param name="type">Chart type</param>
        /// <returns></returns>
        public static ChartType ToBaseChartType(ChartType type)
        {
            // Strips markers: each marker variant becomes its plain form, for example
            // LineMarkersStacked becomes LineStacked and XYScatterLines becomes
            // XYScatterLinesNoMarkers. All other types, plain XYScatter included, come back
            // unchanged.
            var defaultType = type;
            switch (type)
            {
                case ChartType.LineMarkers:
                    defaultType = ChartType.Line;
                    break;
                case ChartType.LineMarkersStacked:
                    defaultType = ChartType.LineStacked;
                    break;
                case ChartType.LineMarkersStacked100:
                    defaultType = ChartType.LineStacked100;
                    break;
                case ChartType.XYScatterSmooth:
                    defaultType = ChartType.XYScatterSmoothNoMarkers;
                    break;
                case ChartType.XYScatterLines:
                    defaultType = ChartType.XYScatterLinesNoMarkers;
                    break;
                case ChartType.RadarMarkers:
                    defaultType = ChartType.Radar;
                    break;
            }

            return defaultType;
        }

        /// <summary>
        /// Convert 2016 chart type from  API to OM.
        /// </summary>
        /// <param name="type">chart type</param>
        /// <returns>OM type</returns>
        public static OOModels.ExtendedChartType ToExtendedChartKind(ChartType type)
        {
            // Inverse of ToChartType for the seven extended types. Any other ChartType also
            // returns treemap, so a classic type passed here cannot be told apart from Treemap.
            switch (type)
            {
                case ChartType.Sunburst:
                    return OOModels.ExtendedChartType.sunburst;

                case ChartType.Treemap:
                    return OOModels.ExtendedChartType.treemap;
                case ChartType.BoxWhisker:
                    return OOModels.ExtendedChartType.boxWhisker;
                case ChartType.Funnel:
                    return OOModels.ExtendedChartType.funnel;
                case ChartType.Waterfall:
                    return OOModels.ExtendedChartType.waterfall;
                case ChartType.Histogram:
                    return OOModels.ExtendedChartType.clusteredColumn;
                case ChartType.Pareto:
                    return OOModels.ExtendedChartType.paretoLine;
                default:
                    return OOModels.ExtendedChartType.treemap;
            }
        }

        /// <summary>
        /// Convert new style chart type from OM to API.
        /// </summary>
        /// <param name="chartSpace">The chart OM</param>
        /// <returns>chart type in API</returns>
        public static ChartType GetChartType(OOModels.ObjectContainer chartSpace)
        {
            // Extended chart kinds take priority over everything else, so a chart with a
            // Palette.Shapes list never reaches the stock or series checks.
            var is2016chart = GetExtendedChartKind(chartSpace);
            if (is2016chart.HasValue)
            {
                return ToChartType(is2016chart.Value);
            }

            // Stock detection comes before per-group detection, so a matching chart returns a
            // stock type even if its groups would read as line.
            var stockChartType = GetStockChartType(chartSpace);
            if (stockChartType.HasValue)
            {
                return stockChartType.Value;
            }

            var chartLookup = new List<ChartType>();

            // Collects the distinct type of each group in first-seen order. For example, groups
            // read as ColumnClustered, ColumnClustered and Line give two distinct types and so
            // Combo.
            foreach (var chart in chartSpace.Items)
            {
                var type = GetSeriesChartType(chart);

                if (!chartLookup.Contains(type))
                {
                    chartLookup.Add(type);
                }
            }

            // No groups gives ColumnClustered, two or more distinct types give Combo, and exactly
            // one gives that type.
            if (chartLookup.Count == 0)
            {
                return ChartType.ColumnClustered;
            }
            else if (chartLookup.Count > 1)
            {
                return ChartType.Combo;
            }
            else
            {
                return chartLookup[0];
            }
        }

        /// <summary>
        /// Gets the stock chart type (StockHLC, StockOHLC, StockVHLC or StockVOHLC) of the chart.
        /// </summary>
        /// <param name="chartSpace">The chart OM</param>
        /// <returns>The stock chart type, or null if none applies.</returns>
        public static ChartType? GetStockChartType(OOModels.ObjectContainer chartSpace)
        {
            // Charts must be non-null, since Length is read without a check. An empty array
            // returns null.
            if (chartSpace.Charts.Length == 0)
            {
                return null;
            }

            // More than one entry in Items selects the volume variants, and the child count of
            // Charts[0] picks the price set: 3 children give HLC and 4 give OHLC.
            if (chartSpace.Items != null && chartSpace.Items.Count > 1)
            {
                if (chartSpace.Charts[0].Children.Count == 3)
                {
                    return ChartType.StockVHLC;
                }
                else if (chartSpace.Charts[0].Children.Count == 4)
                {
                    return ChartType.StockVOHLC;
                }
            }
            else
            {
                if (chartSpace.Charts[0].Children.Count == 3)
                {
                    return ChartType.StockHLC;
                }
                else if (chartSpace.Charts[0].Children.Count == 4)
                {
                    return ChartType.StockOHLC;
                }
            }

            // Any other child count, such as 2 or 5, gives null, and GetChartType then goes on to
            // the per-group checks.
            return null;
        }

        /// <summary>
        /// Convert chart type from OM to API.
        /// </summary>
        /// <param name="chart">The chart group model</param>
        /// <param name="alterChart">An optional series model used to detect markers for line, pie, radar and scatter charts</param>
        /// <returns>chart type in API</returns>
        public static ChartType GetSeriesChartType(OOModels.ChartGroupBase chart, OOModels.PlotAreaModel alterChart = default)
        {
            // Dispatches on the model class of the group and hands the matching cast of alterChart
            // to the reader. Because as yields null for a different type, a series object of the
            // wrong kind is treated the same as no series. The order of the is tests decides which
            // reader wins for an object that matches more than one.
            if (chart is OOModels.ChartAreaElement)
            {
                return GetBarChartType(chart as OOModels.ChartAreaElement);
            }
            else if (chart is OOModels.ShapeGroupElement)
            {
                return GetAreaChartType(chart as OOModels.ShapeGroupElement);
            }
            else if (chart is OOModels.ChartElement)
            {
                return GetLineChartType(chart as OOModels.ChartElement, alterChart as OOModels.ShapeText);
            }
            else if (chart is OOModels.ChartSeriesElement)
            {
                return GetPieChartType(chart as OOModels.ChartSeriesElement, alterChart as OOModels.EffectNode);
            }
            else if (chart is OOModels.LineSeriesElement)
            {
                return GetRadarChartType(chart as OOModels.LineSeriesElement, alterChart as OOModels.PlaceholderNode);
            }
            else if (chart is OOModels.DataPointElement)
            {
                return GetScatterChartType(chart as OOModels.DataPointElement, alterChart as OOModels.SeriesText);
            }
            else if (chart is OOModels.AxisElement)
            {
                return GetBubbleChartType(chart as OOModels.AxisElement);
            }
            else if (chart is OOModels.TickLabelElement)
            {
                return GetSurfaceChartType(chart as OOModels.TickLabelElement);
            }
            else
            {
                // Unrecognised group classes fall back to ColumnClustered.
                return ChartType.ColumnClustered;
            }
        }

        /// <summary>
        /// 将 OM Bar 图表模型转换为这 API Bar 图表模型
        /// Convert OM Bar chart model to API  bar chart model
        /// </summary>
        /// <param name="barChart">OM's bar chart object</param>
        /// <returns></returns>
        public static ChartType GetBarChartType(OOModels.ChartAreaElement barChart)
        {
            // The subclass test alone decides 3D. In every branch below, a null Sizing or any
            // direction other than bar means column.
            var is3DType = barChart is OOModels.ValueAxisElement;

            if (barChart.Direction != null)
            {
                switch (barChart.Direction.Direction)
                {
                    case OOModels.BarGrouping.percentStacked:
                        if (is3DType)
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.ColumnStacked1003D;
                            else
                                return ChartType.BarStacked1003D;
                        }
                        else
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.ColumnStacked100;
                            else
                                return ChartType.BarStacked100;
                        }
                    case OOModels.BarGrouping.clustered:
                        if (is3DType)
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.ColumnClustered3D;
                            else
                                return ChartType.BarClustered3D;
                        }
                        else
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.ColumnClustered;
                            else
                                return ChartType.BarClustered;
                        }
                    // Standard grouping gives Column3D for 3D columns but BarClustered3D for 3D
                    // bars, and plain ColumnClustered or BarClustered in 2D, so standard reads the
                    // same as clustered except for 3D columns.
                    case OOModels.BarGrouping.standard:
                        if (is3DType)
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.Column3D;
                            else
                                return ChartType.BarClustered3D;
                        }
                        else
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.ColumnClustered;
                            else
                                return ChartType.BarClustered;
                        }
                    case OOModels.BarGrouping.stacked:
                        if (is3DType)
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.ColumnStacked3D;
                            else
                                return ChartType.BarStacked3D;
                        }
                        else
                        {
                            if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                                return ChartType.ColumnStacked;
                            else
                                return ChartType.BarStacked;
                        }
                    // Grouping values without a case give ColumnClustered, whatever the 3D flag
                    // and direction.
                    default:
                        return ChartType.ColumnClustered;
                }
            }

            // Without a Direction element the grouping counts as clustered, in 2D or 3D and in
            // column or bar form.
            if (is3DType)
            {
                if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                    return ChartType.ColumnClustered3D;
                else
                    return ChartType.BarClustered3D;
            }
            else
            {
                if (barChart.Sizing == null || barChart.Sizing.Sizing != OOModels.BarDirection.bar)
                    return ChartType.ColumnClustered;
                else
                    return ChartType.BarClustered;
            }
        }

        /// <summary>
        /// 将 OM Area 图表模型转换为这 API Area 图表模型
        /// Convert OM Area chart model to API  Area chart model
        /// </summary>
        /// <param name="areaChart"></param>
        /// <returns></returns>
        public static ChartType GetAreaChartType(OOModels.ShapeGroupElement areaChart)
        {
            // 3D is decided by the ShapeGroupCaption subclass test. Without a Mode element the
            // result is Area or Area3D.
            var is3DType = areaChart is OOModels.ShapeGroupCaption;

            if (areaChart.Mode != null)
            {
                switch (areaChart.Mode.Mode)
                {
                    case OOModels.GroupingType.percentStacked:
                        if (!is3DType)
                            return ChartType.AreaStacked100;
                        else
                            return ChartType.AreaStacked1003D;
                    case OOModels.GroupingType.standard:
                        if (!is3DType)
                            return ChartType.Area;
                        else
                            return ChartType.Area3D;
                    case OOModels.GroupingType.stacked:
                        if (!is3DType)
                            return ChartType.AreaStacked;
                        else
                            return ChartType.AreaStacked3D;
                    // Mode values without a case give 2D Area, even for a 3D group.
                    default:
                        return ChartType.Area;
                }
            }

            if (!is3DType)
                return ChartType.Area;
            else
                return ChartType.Area3D;
        }

        /// <summary>
        /// 将 OM Line 图表模型 转换为 API Line 图表模型
        /// Convert OM Line chart model to API  Line chart model
        /// </summary>
        /// <param name="lineChart"></param>
        /// <param name="alterLineChart"></param>
        /// <returns></returns>
        public static ChartType GetLineChartType(OOModels.ChartElement lineChart, OOModels.ShapeText alterLineChart)
        {
            // A ChartTitleElement group returns Line3D at once, before grouping or markers are
            // looked at.
            if (lineChart is OOModels.ChartTitleElement)
            {
                return ChartType.Line3D;
            }

            // Marker flag on the group itself: true only when the group is a ChartAxisElement
            // whose Title is non-null and whose Title.Value is true.
            var lineChartIsMarkers = (lineChart as OOModels.ChartAxisElement)?.Title != null && ((OOModels.ChartAxisElement)lineChart).Title.Value;
            var hasLineMarker = false;
            // With the group flag on, markers are kept unless the series has a Layout whose
            // Animation symbol is none; no series, or a series without Layout, keeps them. With
            // the flag off, markers need a series with a Layout whose Animation is null or not
            // none. For example, flag off and no series give plain Line.
            if (lineChartIsMarkers)
            {
                if (alterLineChart == null || alterLineChart.Layout == null)
                {
                    hasLineMarker = lineChartIsMarkers;
                }
                else
                {
                    hasLineMarker = alterLineChart.Layout.Animation == null || alterLineChart.Layout.Animation.Animation != OOModels.MarkerSymbol.none;
                }
            }
            else
            {
                hasLineMarker = alterLineChart != null && alterLineChart.Layout != null && (alterLineChart.Layout.Animation == null || alterLineChart.Layout.Animation.Animation != OOModels.MarkerSymbol.none);
            }

            // Grouping picks the family: percentStacked gives the 100% types, standard the plain
            // ones and stacked the stacked ones. Without Mode the result is Line or LineMarkers.
            if (lineChart.Mode != null)
            {
                switch (lineChart.Mode.Mode)
                {
                    case OOModels.GroupingType.percentStacked:
                        if (!hasLineMarker)
                            return ChartType.LineStacked100;
                        else
                            return ChartType.LineMarkersStacked100;
                    case OOModels.GroupingType.standard:
                        if (!hasLineMarker)
                            return ChartType.Line;
                        else
                            return ChartType.LineMarkers;
                    case OOModels.GroupingType.stacked:
                        if (!hasLineMarker)
                            return ChartType.LineStacked;
                        else
                            return ChartType.LineMarkersStacked;
                    default:
                        return ChartType.Area;
                }
            }

            if (!hasLineMarker)
                return ChartType.Line;
            else
                return ChartType.LineMarkers;
        }

        /// <summary>
        /// 将 OM 饼图 图表模型 转换为 API 饼图 图表模型
        /// Convert the OM pie chart model to the API pie chart model
        /// </summary>
        /// <param name="pieChart"></param>
        /// <param name="alterPieChart"></param>
        /// <returns></returns>
        public static ChartType GetPieChartType(OOModels.ChartSeriesElement pieChart, OOModels.EffectNode alterPieChart)
        {
            // Decided by subclass alone. SeriesLineElement gives Pie, SeriesBarElement gives
            // Pie3D, SeriesNoteElement gives Doughnut, and other classes give Pie. The exploded
            // types are never returned here.
            if (pieChart is OOModels.SeriesLineElement)
            {
                return ChartType.Pie;
            }
            else if (pieChart is OOModels.SeriesBarElement)
            {
                return ChartType.Pie3D;
            }
            else if (pieChart is OOModels.SeriesDetailElement)
            {
                var ofPieChart = (OOModels.SeriesDetailElement)pieChart;
                // A missing Items value, or any value other than bar, gives PieOfPie; only an
                // explicit bar gives BarOfPie.
                if (ofPieChart.Items == null || ofPieChart.Items.Value != OOModels.OfPieChartType.bar)
                {
                    return ChartType.PieOfPie;
                }
                else
                {
                    return ChartType.BarOfPie;
                }
            }
            else if (pieChart is OOModels.SeriesNoteElement)
            {
                return ChartType.Doughnut;
            }
            else
            {
                return ChartType.Pie;
            }
        }

        /// <summary>
        /// 将 OM 雷达 图表模型 转换为 API 雷达 图表模型
        /// Convert the OM radar chart model to the API radar chart model
        /// </summary>
        /// <param name="radarChart"></param>
        /// <param name="alterRadarChart"></param>
        /// <returns></returns>
        public static ChartType GetRadarChartType(OOModels.LineSeriesElement radarChart, OOModels.PlaceholderNode alterRadarChart)
        {
            // The series is treated as marker-free only when every level down to Animation exists
            // and its symbol is none. A missing series or a missing level counts as having
            // markers.
            var isNoneMarker = alterRadarChart != null && alterRadarChart.Layout != null && alterRadarChart.Layout.Animation != null && alterRadarChart.Layout.Animation.Animation == OOModels.MarkerSymbol.none;
            if (radarChart.Items != null)
            {
                // Standard and marker styles both give RadarMarkers unless the series says none,
                // so a standard radar with no series information reads as RadarMarkers. Filled
                // always gives RadarFilled.
                switch (radarChart.Items.Kind)
                {
                    case OOModels.RadarStyle.standard:
                    case OOModels.RadarStyle.marker:
                        if (!isNoneMarker)
                            return ChartType.RadarMarkers;
                        else
                            return ChartType.Radar;
                    case OOModels.RadarStyle.filled:
                        return ChartType.RadarFilled;
                }
            }
            else
            {
                return ChartType.Radar;
            }

            // Reached for a RadarStyle value without a case, which reads as plain Radar.
            return ChartType.Radar;
        }

        /// <summary>
        /// 将 OM 散点 图表模型 转换为 API 散点 图表模型
        /// Convert the OM scatter chart model to the API scatter chart model
        /// </summary>
        /// <param name="xYScatterChart"></param>
        /// <param name="alterXYScatterChart"></param>
        /// <returns></returns>
        public static ChartType GetScatterChartType(OOModels.DataPointElement xYScatterChart, OOModels.SeriesText alterXYScatterChart = null)
        {
            // With no series, the group's style maps straight to a type, and a null Items gives
            // XYScatter. With a series, the style is first adjusted by the series' marker and
            // data-point settings and then looked up.
            OOModels.MarkerHolder scatterStyle = xYScatterChart.Items;
            if (alterXYScatterChart == null)
            {
                switch (scatterStyle != null ? xYScatterChart.Items.Marker : OOModels.SeriesChartStyle.none)
                {
                    case OOModels.SeriesChartStyle.none:
                        return ChartType.XYScatter;
                    case OOModels.SeriesChartStyle.line:
                        return ChartType.XYScatterLinesNoMarkers;
                    case OOModels.SeriesChartStyle.lineMarker:
                        return ChartType.XYScatterLines;
                    case OOModels.SeriesChartStyle.marker:
                        return ChartType.XYScatter;
                    case OOModels.SeriesChartStyle.smooth:
                        return ChartType.XYScatterSmoothNoMarkers;
                    case OOModels.SeriesChartStyle.smoothMarker:
                        return ChartType.XYScatterSmooth;
                    default:
                        return ChartType.XYScatter;
                }
            }
            else
            {
                if (scatterStyle != null)
                {
                    // Same mapping as the switch above: none and marker both give XYScatter, line
                    // and smooth give the NoMarkers types, and lineMarker and smoothMarker give
                    // the types with markers.
                    Dictionary<OOModels.SeriesChartStyle, ChartType> defaultChartType = new Dictionary<OOModels.SeriesChartStyle, ChartType>
                    {
                        { OOModels.SeriesChartStyle.none, ChartType.XYScatter },
                        { OOModels.SeriesChartStyle.line, ChartType.XYScatterLinesNoMarkers },
                        { OOModels.SeriesChartStyle.lineMarker, ChartType.XYScatterLines },
                        { OOModels.SeriesChartStyle.marker, ChartType.XYScatter },
                        { OOModels.SeriesChartStyle.smooth, ChartType.XYScatterSmoothNoMarkers },
                        { OOModels.SeriesChartStyle.smoothMarker, ChartType.XYScatterSmooth }
                    };
                    OOModels.SeriesChartStyle styleSetting = scatterStyle.Marker;
                    OOModels.SeriesText ser = alterXYScatterChart != null ? alterXYScatterChart : xYScatterChart.Items3[0];
                    OOModels.AnimationHolder lineMarkers = ser != null && ser.Layout != null ? ser.Layout.Animation : null;
                    // The series counts as marker-free only when its Layout.Animation symbol is
                    // none. isSetDataPoints needs Fill.SoftEdgeFormat.Title to be non-null.
                    bool isNoneMarker = lineMarkers != null && lineMarkers.Animation == OOModels.MarkerSymbol.none;
                    OOModels.ChartSeriesOptions3 dataPoints = ser != null && ser.Fill != null ? ser.Fill.SoftEdgeFormat : null;
                    bool isSetDataPoints = dataPoints != null && dataPoints.Title != null;
                    // A lineMarker group becomes marker when data points are set, which gives
                    // XYScatter; otherwise it becomes line when markers are off. A smoothMarker
                    // group becomes smooth only when markers are off. For example, lineMarker with
                    // markers off and no data points gives XYScatterLinesNoMarkers.
                    if (styleSetting == OOModels.SeriesChartStyle.lineMarker)
                    {
                        if (isSetDataPoints)
                            styleSetting = OOModels.SeriesChartStyle.marker;
                        else if (isNoneMarker)
                            styleSetting = OOModels.SeriesChartStyle.line;
                    }
                    else if (styleSetting == OOModels.SeriesChartStyle.smoothMarker)
                    {
                        if (isNoneMarker)
                            styleSetting = OOModels.SeriesChartStyle.smooth;
                    }

                    return defaultChartType[styleSetting];
                }
                else
                {
                    return ChartType.XYScatter;
                }
            }
        }

        /// <summary>
        /// 将 OM 气泡 图表模型 转换为 API 气泡 图表模型
        /// Convert the OM bubble chart model to the API bubble chart model
        /// </summary>
        /// <param name="bubbleChart"></param>
        /// <returns></returns>
        public static ChartType GetBubbleChartType(OOModels.AxisElement bubbleChart)
        {
            // Any single series with Fill.Value true makes the whole group Bubble3DEffect, before
            // the group's own Frame flag is read.
            foreach (var serie in bubbleChart.Items8)
            {
                if (serie.Fill != null && serie.Fill.Value)
                {
                    return ChartType.Bubble3DEffect;
                }
            }

            // With no such series, a null or false Frame gives Bubble and true gives
            // Bubble3DEffect. Items8 must be non-null for the loop.
            if (bubbleChart.Frame == null || !bubbleChart.Frame.Value)
            {
                return ChartType.Bubble;
            }
            else
            {
                return ChartType.Bubble3DEffect;
            }
        }

        /// <summary>
        /// 将 OM 曲面 图表模型 转换为 API 曲面 图表模型
        /// Convert the OM surface chart model to the API surface chart model
        /// </summary>
        /// <param name="surfaceChart"></param>
        /// <returns></returns>
        public static ChartType GetSurfaceChartType(OOModels.TickLabelElement surfaceChart)
        {
            // The TickLabelFooter subclass selects the side views (Surface or SurfaceWireframe),
            // and any other subclass selects the top views. Within each, an Items value of true
            // selects the wireframe form and null or false the filled form.
            if (surfaceChart is OOModels.TickLabelFooter)
            {
                if (surfaceChart.Items == null || !surfaceChart.Items.Value)
                {
                    return ChartType.Surface;
                }
                else
                {
                    return ChartType.SurfaceWireframe;
                }
            }
            else
            {
                if (surfaceChart.Items == null || !surfaceChart.Items.Value)
                {
                    return ChartType.SurfaceTopView;
                }
                else
                {
                    return ChartType.SurfaceTopViewWireframe;
                }
            }
        }

        /// <summary>
        /// 将 API SplitType 转换为 OM 中更严格的 SplitType 定义
        /// Convert API SplitType to a stricter SplitType definition in OM
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static OOModels.ValueSourceType ToModelSplitType(ChartSplitType type)
        {
            // SplitByValue maps to val, SplitByPercentValue to percent and SplitByCustomSplit to
            // cust. Values without a case keep pos.
            var newType = OOModels.ValueSourceType.pos;
            switch (type)
            {
                case ChartSplitType.SplitByPosition:
                    newType = OOModels.ValueSourceType.pos;
                    break;
                case ChartSplitType.SplitByValue:
                    newType = OOModels.ValueSourceType.val;
                    break;
                case ChartSplitType.SplitByPercentValue:
                    newType = OOModels.ValueSourceType.percent;
                    break;
                case ChartSplitType.SplitByCustomSplit:
                    newType = OOModels.ValueSourceType.cust;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// 将 OM 中更严格的  SplitType类型 转换为 API SplitType 类型
        /// Convert a stricter SplitType type in OM to an API SplitType type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ChartSplitType FromModelSplitType(OOModels.ValueSourceType type)
        {
            // OM auto and pos both read as SplitByPosition, so auto becomes pos after a round trip
            // through ToModelSplitType.
            var newType = ChartSplitType.SplitByPosition;
            switch (type)
            {
                case OOModels.ValueSourceType.auto:
                    newType = ChartSplitType.SplitByPosition;
                    break;
                case OOModels.ValueSourceType.cust:
                    newType = ChartSplitType.SplitByCustomSplit;
                    break;
                case OOModels.ValueSourceType.percent:
                    newType = ChartSplitType.SplitByPercentValue;
                    break;
                case OOModels.ValueSourceType.pos:
                    newType = ChartSplitType.SplitByPosition;
                    break;
                case OOModels.ValueSourceType.val:
                    newType = ChartSplitType.SplitByValue;
                    break;
            }

            return newType;
        }

        /// <summary>
        /// Convert API TimeUnit  to the OM TimeUnit
        /// </summary>
        /// <param name="timeUnit"></param>
        /// <returns></returns>
        public static OOModels.TimeUnit2 ToModelTimeUnit(TimeUnit timeUnit)
        {
            // Days, Months and Years map one to one; any other value gives days.
            var cUnit = OOModels.TimeUnit2.days;
            switch (timeUnit)
            {
                case TimeUnit.Days:
                    cUnit = OOModels.TimeUnit2.days;
                    break;

                case TimeUnit.Months:
                    cUnit = OOModels.TimeUnit2.months;
                    break;

                case TimeUnit.Years:
                    cUnit = OOModels.TimeUnit2.years;
                    break;
            }

            return cUnit;
        }

        /// <summary>
        /// Convert the OM TimeUnit to the API TimeUnit
        /// </summary>
        /// <param name="timeUnit"></param>
        /// <returns></returns>
        public static TimeUnit FromModelTimeUnit(OOModels.TimeUnit2 timeUnit)
        {
            // Unknown OM units give Days.
            var cUnit = TimeUnit.Days;
            switch (timeUnit)
            {
                case OOModels.TimeUnit2.days:
                    cUnit = TimeUnit.Days;
                    break;

                case OOModels.TimeUnit2.months:
                    cUnit = TimeUnit.Months;
                    break;

                case OOModels.TimeUnit2.years:
                    cUnit = TimeUnit.Years;
                    break;
            }

            return cUnit;
        }

        /// <summary>
        /// Gives the token text ParseLabelToken accepts, so the two round-trip for the nine cases
        /// here, for example BubbleSize gives "BUBBLESIZE" and back. TxLink keeps mixed case while
        /// the rest are upper case. A LinkType without a case gives "".
        /// </summary>
        public static string ToTokenName(LinkType type)
        {
            string label = "";

            switch (type)
            {
                case LinkType.CellRange:
                    label = "CELLRANGE";
                    break;
                case LinkType.SeriesName:
                    label = "SERIESNAME";
                    break;
                case LinkType.CategoryName:
                    label = "CATEGORYNAME";
                    break;
                case LinkType.Value:
                    label = "VALUE";
                    break;
                case LinkType.XValue:
                    label = "XVALUE";
                    break;
                case LinkType.YValue:
                    label = "YVALUE";
                    break;
                case LinkType.BubbleSize:
                    label = "BUBBLESIZE";
                    break;
                case LinkType.Percentage:
                    label = "PERCENTAGE";
                    break;
                case LinkType.TxLink:
                    label = "TxLink";
                    break;
                default:
                    break;
            }


            return label;
        }

        /// <summary>
        /// Bracketed display text, with spaces inside the multi-word names, for example "[SERIES
        /// NAME]". It has no case for Percentage or TxLink, so those, like any other unlisted
        /// value, give "".
        /// </summary>
        public static string ToDisplayLabel(LinkType type)
        {
            string label = "";

            switch (type)
            {
                case LinkType.CellRange:
                    label = "[CELLRANGE]";
                    break;
                case LinkType.SeriesName:
                    label = "[SERIES NAME]";
                    break;
                case LinkType.CategoryName:
                    label = "[CATEGORY NAME]";
                    break;
                case LinkType.Value:
                    label = "[VALUE]";
                    break;
                case LinkType.XValue:
                    label = "[XVALUE]";
                    break;
                case LinkType.YValue:
                    label = "[YVALUE]";
                    break;
                case LinkType.BubbleSize:
                    label = "[BUBBLE SIZE]";
                    break;
                default:
                    break;
            }

            return label;
        }

        /// <summary>
        /// Exact, case-sensitive match on the ToTokenName strings. Any other text, "cellrange" or
        /// "[VALUE]" included, falls back to CellRange, so an unknown token cannot be told apart
        /// from a real CELLRANGE.
        /// </summary>
        public static LinkType ParseLabelToken(string type)
        {
            LinkType label = LinkType.CellRange;

            switch (type)
            {
                case "CELLRANGE":
                    label = LinkType.CellRange;
                    break;
                case "SERIESNAME":
                    label = LinkType.SeriesName;
                    break;
                case "CATEGORYNAME":
                    label = LinkType.CategoryName;
                    break;
                case "VALUE":
                    label = LinkType.Value;
                    break;
                case "XVALUE":
                    label = LinkType.XValue;
                    break;
                case "YVALUE":
                    label = LinkType.YValue;
                    break;
                case "BUBBLESIZE":
                    label = LinkType.BubbleSize;
                    break;
                case "PERCENTAGE":
                    label = LinkType.Percentage;
                    break;
                case "TxLink":
                    label = LinkType.TxLink;
                    break;
                default:
                    break;
            }

            return label;
        }

        public static List<OOModels.ChartSeriesElement> GetChartGroups(OOModels.ObjectContainer chartSpace)
        {
            var result = new List<OOModels.ChartSeriesElement>();
            // Groups come first and the pivot is appended last, so its index equals the number of
            // groups.
            // Groups chosen as Connectors: the container's only ChartSeriesElement list, the one GetFirstChartGroup's callers pass.
            if (chartSpace.Connectors != null)
            {
                foreach (var chart in chartSpace.Connectors)
                {
                    result.Add(chart);
                }
            }

            if (chartSpace.Pivot != null)
            {
                // The cast succeeds only when Pivot's runtime type is a ChartSeriesElement; any
                // other type throws InvalidCastException.
                result.Add((OOModels.ChartSeriesElement)chartSpace.Pivot);
            }

            return result;
        }

        /// <summary>
        /// An empty array returns null; a null array throws NullReferenceException when Length is
        /// read.
        /// </summary>
        public static OOModels.ChartSeriesElement GetFirstChartGroup(OOModels.ChartSeriesElement[] charts)
        {
            if (charts.Length == 0)
            {
                return null;
            }

            return charts[0];
        }

        /// <summary>
        /// Sets eight format members of m to null; m itself must not be null. After this call, any
        /// code reading those members sees null until they are set again.
        /// </summary>
        public static void ResetCaches(OOModels.DrawingObjectOptions m)
        {
            m.LineFormat = null;
            m.Format = null;
            m.EffectFormat = null;
            m.TextBodyFormat = null;
            m.FillFormat = null;
            m.TextFormat = null;
            m.RunFormatting = null;
            m.ReflectionInfo = null;
        }

        /// <summary>
        /// Only built-in numeric types, DateTime and TimeSpan pass. null, bool, string, char and
        /// CalcError do not. So this is stricter than TryConvertToNumber, which accepts bools,
        /// numeric text and errors.
        /// </summary>
        private static bool IsNumericValue(object value)
        {
            if (value is double || value is float || value is decimal || value is long
                || value is int || value is short || value is sbyte || value is ulong
                || value is uint || value is ushort || value is byte
                || value is DateTime || value is TimeSpan)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the chart type is drawn with regular axes.
        /// </summary>
        /// <param name="chartType"></param>
        /// <returns></returns>
        internal static bool SupportsRegularAxes(ChartType chartType)
        {
            // Returns false for the surface types, PieOfPie and BarOfPie, Bubble3DEffect, and four
            // extended types: Histogram, Pareto, BoxWhisker and Waterfall. Every other type, the
            // other extended types and the plain pies included, returns true.
            if (
                IsSurfaceType(chartType) ||
                IsOfPieType(chartType) ||
                chartType == ChartType.Bubble3DEffect ||
                chartType == ChartType.Histogram ||
                chartType == ChartType.Pareto ||
                chartType == ChartType.BoxWhisker ||
                chartType == ChartType.Waterfall)
                return false;
            return true;
        }

        /// <summary>
        /// Integer value for each named color, read only through GetNamedColorValue. Spelling
        /// variants appear as separate keys, so adding a color means adding each spelling the
        /// NamedColor enum has.
        /// </summary>
        private static readonly IReadOnlyDictionary<OOModels.NamedColor, int> NamedColorValues = new Dictionary<OOModels.NamedColor, int>
        {
            {OOModels.NamedColor.aliceBlue, 15792383},
            {OOModels.NamedColor.antiqueWhite, 16444375},
            {OOModels.NamedColor.aqua, 65535},
            {OOModels.NamedColor.aquamarine, 8388564},
            {OOModels.NamedColor.azure, 15794175},
            {OOModels.NamedColor.beige, 16119260},
            {OOModels.NamedColor.bisque, 16770244},
            {OOModels.NamedColor.black, -16777216},
            {OOModels.NamedColor.blanchedAlmond, 16772045},
            {OOModels.NamedColor.blue, 255},
            {OOModels.NamedColor.blueViolet, 9055202},
            {OOModels.NamedColor.brown, 10824234},
            {OOModels.NamedColor.burlyWood, 14596231},
            {OOModels.NamedColor.cadetBlue, 6266528},
            {OOModels.NamedColor.chartreuse, 8388352},
            {OOModels.NamedColor.chocolate, 13789470},
            {OOModels.NamedColor.coral, 16744272},
            {OOModels.NamedColor.cornflowerBlue, 6591981},
            {OOModels.NamedColor.cornsilk, 16775388},
            {OOModels.NamedColor.crimson, 14423100},
            {OOModels.NamedColor.cyan, 65535},
            {OOModels.NamedColor.darkBlue, 139},
            {OOModels.NamedColor.darkCyan, 35723},
            {OOModels.NamedColor.darkGoldenrod, 12092939},
            {OOModels.NamedColor.darkGray, 11119017},
            {OOModels.NamedColor.darkGreen, 25600},
            {OOModels.NamedColor.darkGrey, 11119017},
            {OOModels.NamedColor.darkKhaki, 12433259},
            {OOModels.NamedColor.darkMagenta, 9109643},
            {OOModels.NamedColor.darkOliveGreen, 5597999},
            {OOModels.NamedColor.darkOrange, 16747520},
            {OOModels.NamedColor.darkOrchid, 10040012},
            {OOModels.NamedColor.darkRed, 9109504},
            {OOModels.NamedColor.darkSalmon, 15308410},
            {OOModels.NamedColor.darkSeaGreen, 9419919},
            {OOModels.NamedColor.darkSlateBlue, 4734347},
            {OOModels.NamedColor.darkSlateGray, 3100495},
            {OOModels.NamedColor.darkSlateGrey, 3100495},
            {OOModels.NamedColor.darkTurquoise, 52945},
            {OOModels.NamedColor.darkViolet, 9699539},
            {OOModels.NamedColor.deepPink, 16716947},
            {OOModels.NamedColor.deepSkyBlue, 49151},
            {OOModels.NamedColor.dimGray, 6908265},
            {OOModels.NamedColor.dimGrey, 6908265},
            {OOModels.NamedColor.dkBlue, 139},
            {OOModels.NamedColor.dkCyan, 35723},
            {OOModels.NamedColor.dkGoldenrod, 12092939},
            {OOModels.NamedColor.dkGray, 11119017},
            {OOModels.NamedColor.dkGreen, 25600},
            {OOModels.NamedColor.dkGrey, 11119017},
            {OOModels.NamedColor.dkKhaki, 12433259},
            {OOModels.NamedColor.dkMagenta, 9109643},
            {OOModels.NamedColor.dkOliveGreen, 5597999},
            {OOModels.NamedColor.dkOrange, 16747520},
            {OOModels.NamedColor.dkOrchid, 10040012},
            {OOModels.NamedColor.dkRed, 9109504},
            {OOModels.NamedColor.dkSalmon, 15308410},
            {OOModels.NamedColor.dkSeaGreen, 9419915},
            {OOModels.NamedColor.dkSlateBlue, 4734347},
            {OOModels.NamedColor.dkSlateGray, 3100495},
            {OOModels.NamedColor.dkSlateGrey, 3100495},
            {OOModels.NamedColor.dkTurquoise, 52945},
            {OOModels.NamedColor.dkViolet, 9699539},
            {OOModels.NamedColor.dodgerBlue, 2003199},
            {OOModels.NamedColor.firebrick, 11674146},
            {OOModels.NamedColor.floralWhite, 16775920},
            {OOModels.NamedColor.forestGreen, 2263842},
            {OOModels.NamedColor.fuchsia, 16711935},
            {OOModels.NamedColor.gainsboro, 14474460},
            {OOModels.NamedColor.ghostWhite, 16316671},
            {OOModels.NamedColor.gold, 16766720},
            {OOModels.NamedColor.goldenrod, 14329120},
            {OOModels.NamedColor.gray, 8421504},
            {OOModels.NamedColor.green, 32768},
            {OOModels.NamedColor.greenYellow, 11403055},
            {OOModels.NamedColor.grey, 8421504},
            {OOModels.NamedColor.honeydew, 15794160},
            {OOModels.NamedColor.hotPink, 16738740},
            {OOModels.NamedColor.indianRed, 13458524},
            {OOModels.NamedColor.indigo, 4915330},
            {OOModels.NamedColor.ivory, 16777200},
            {OOModels.NamedColor.khaki, 15787660},
            {OOModels.NamedColor.lavender, 15132410},
            {OOModels.NamedColor.lavenderBlush, 16773365},
            {OOModels.NamedColor.lawnGreen, 8190976},
            {OOModels.NamedColor.lemonChiffon, 16775885},
            {OOModels.NamedColor.lightBlue, 11393254},
            {OOModels.NamedColor.lightCoral, 15761536},
            {OOModels.NamedColor.lightCyan, 14745599},
            {OOModels.NamedColor.lightGoldenrodYellow, 16448210},
            {OOModels.NamedColor.lightGray, 13882323},
            {OOModels.NamedColor.lightGreen, 9498256},
            {OOModels.NamedColor.lightGrey, 13882323},
            {OOModels.NamedColor.lightPink, 16758465},
            {OOModels.NamedColor.lightSalmon, 16752762},
            {OOModels.NamedColor.lightSeaGreen, 2142890},
            {OOModels.NamedColor.lightSkyBlue, 8900346},
            {OOModels.NamedColor.lightSlateGray, 7833753},
            {OOModels.NamedColor.lightSlateGrey, 7833753},
            {OOModels.NamedColor.lightSteelBlue, 11584734},
            {OOModels.NamedColor.lightYellow, 16777184},
            {OOModels.NamedColor.lime, 65280},
            {OOModels.NamedColor.limeGreen, 3329330},
            {OOModels.NamedColor.linen, 16445670},
            {OOModels.NamedColor.ltBlue, 11393254},
            {OOModels.NamedColor.ltCoral, 15761536},
            {OOModels.NamedColor.ltCyan, 14745599},
            {OOModels.NamedColor.ltGoldenrodYellow, 16448120},
            {OOModels.NamedColor.ltGray, 13882323},
            {OOModels.NamedColor.ltGreen, 9498256},
            {OOModels.NamedColor.ltGrey, 13882323},
            {OOModels.NamedColor.ltPink, 16758465},
            {OOModels.NamedColor.ltSalmon, 16752762},
            {OOModels.NamedColor.ltSeaGreen, 2142890},
            {OOModels.NamedColor.ltSkyBlue, 8900346},
            {OOModels.NamedColor.ltSlateGray, 7833753},
            {OOModels.NamedColor.ltSlateGrey, 7833753},
            {OOModels.NamedColor.ltSteelBlue, 11584734},
            {OOModels.NamedColor.ltYellow, 16777184},
            {OOModels.NamedColor.magenta, 16711935},
            {OOModels.NamedColor.maroon, 8388608},
            {OOModels.NamedColor.medAquamarine, 6737322},
            {OOModels.NamedColor.medBlue, 205},
            {OOModels.NamedColor.mediumAquamarine, 6737322},
            {OOModels.NamedColor.mediumBlue, 205},
            {OOModels.NamedColor.mediumOrchid, 12211667},
            {OOModels.NamedColor.mediumPurple, 9662683},
            {OOModels.NamedColor.mediumSeaGreen, 3978097},
            {OOModels.NamedColor.mediumSlateBlue, 8087790},
            {OOModels.NamedColor.mediumSpringGreen, 64154},
            {OOModels.NamedColor.mediumTurquoise, 4772300},
            {OOModels.NamedColor.mediumVioletRed, 13047173},
            {OOModels.NamedColor.medOrchid, 12211667},
            {OOModels.NamedColor.medPurple, 9662683},
            {OOModels.NamedColor.medSeaGreen, 3978097},
            {OOModels.NamedColor.medSlateBlue, 8087790},
            {OOModels.NamedColor.medSpringGreen, 64154},
            {OOModels.NamedColor.medTurquoise, 4772300},
            {OOModels.NamedColor.medVioletRed, 13047173},
            {OOModels.NamedColor.midnightBlue, 1644912},
            {OOModels.NamedColor.mintCream, 16121850},
            {OOModels.NamedColor.mistyRose, 16770273},
            {OOModels.NamedColor.moccasin, 16770229},
            {OOModels.NamedColor.navajoWhite, 16768685},
            {OOModels.NamedColor.navy, 128},
            {OOModels.NamedColor.oldLace, 16643558},
            {OOModels.NamedColor.olive, 8421376},
            {OOModels.NamedColor.oliveDrab, 7048739},
            {OOModels.NamedColor.orange, 16753920},
            {OOModels.NamedColor.orangeRed, 16729344},
            {OOModels.NamedColor.orchid, 14315734},
            {OOModels.NamedColor.paleGoldenrod, 15657130},
            {OOModels.NamedColor.paleGreen, 10025880},
            {OOModels.NamedColor.paleTurquoise, 11529966},
            {OOModels.NamedColor.paleVioletRed, 14381203},
            {OOModels.NamedColor.papayaWhip, 16773077},
            {OOModels.NamedColor.peachPuff, 16767673},
            {OOModels.NamedColor.peru, 13468991},
            {OOModels.NamedColor.pink, 16761035},
            {OOModels.NamedColor.plum, 14524637},
            {OOModels.NamedColor.powderBlue, 11591910},
            {OOModels.NamedColor.purple, 8388736},
            {OOModels.NamedColor.red, 16711680},
            {OOModels.NamedColor.rosyBrown, 12357519},
            {OOModels.NamedColor.royalBlue, 4286945},
            {OOModels.NamedColor.saddleBrown, 9127187},
            {OOModels.NamedColor.salmon, 16416882},
            {OOModels.NamedColor.sandyBrown, 16032864},
            {OOModels.NamedColor.seaGreen, 3050327},
            {OOModels.NamedColor.seaShell, 16774638},
            {OOModels.NamedColor.sienna, 10506797},
            {OOModels.NamedColor.silver, 12632256},
            {OOModels.NamedColor.skyBlue, 8900331},
            {OOModels.NamedColor.slateBlue, 6970061},
            {OOModels.NamedColor.slateGray, 7372944},
            {OOModels.NamedColor.slateGrey, 7372944},
            {OOModels.NamedColor.snow, 16775930},
            {OOModels.NamedColor.springGreen, 65407},
            {OOModels.NamedColor.steelBlue, 4620980},
            {OOModels.NamedColor.tan, 13808780},
            {OOModels.NamedColor.teal, 32896},
            {OOModels.NamedColor.thistle, 14204888},
            {OOModels.NamedColor.tomato, 16737095},
            {OOModels.NamedColor.turquoise, 4251856},
            {OOModels.NamedColor.violet, 15631086},
            {OOModels.NamedColor.wheat, 16113331},
            {OOModels.NamedColor.white, 16777215},
            {OOModels.NamedColor.whiteSmoke, 16119285},
            {OOModels.NamedColor.yellow, 16776960},
            {OOModels.NamedColor.yellowGreen, 10145029}
        };
        private static readonly string[] ThemeColorNames = new string[] { 
            "background 1",
            "background 2",
            "text 1",
            "text 2",
            "accent 1",
            "accent 2",
            "accent 3",
            "accent 4",
            "accent 5",
            "accent 6",
            "hyperlink",
            "followedhyperlink"};

        /// <summary>
        /// One factory shared by every caller. IsNumericDataOnly uses it to parse a cell's format
        /// code with the workbook's culture before testing the cell's number against it.
        /// </summary>
        private static readonly NumberFormatFactory FormatFactory = new NumberFormatFactory();
    }
}
