/*
 * Builds chart color styles and writes them out as XML. Each ColorStyle pairs a numeric id with a
 * palette of scheme colors, an optional table of transform variations and a color method. For some
 * ids it also holds a level function that scales shade or tint amounts by series count. Create(id)
 * is the entry point: it returns the shared Default (id 10) for id 10 or any id it does not know,
 * and otherwise fills a new instance. GetStyleColor turns a color that points into the style by
 * index into a concrete scheme color through GetSchemeColor, which either cycles through
 * variations or spreads shades and tints, depending on the method. Export writes the palette and
 * variations as a cs:colorStyle element.
 */
using System;
using System.Linq;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Chart color style. The palette and variation arrays are set either by the four-argument
    /// constructor or by Create/CreateDefault. GetSchemeColor and Export both expect _colors to be
    /// non-null.
    /// </summary>
    public sealed class ColorStyle
    {
        /// <summary>
        /// Built once for id 10. Create hands back this same object for id 10 and for unknown ids,
        /// so callers share one instance.
        /// </summary>
        internal static readonly ColorStyle Default = CreateDefault();

        /// <summary>
        /// Base palette. The cycle and across-linear branches of GetSchemeColor pick entries by
        /// index modulo its length. The within-linear branch reads only the first entry.
        /// </summary>
        private GrapeCity.Core.SchemeColor[] _colors;
        /// <summary>
        /// Variation table for cycle-style lookup. Entry k holds the transforms for the k-th pass
        /// through the palette, and a null entry adds none.
        /// </summary>
        private GrapeCity.Core.ColorTransform[][] _variations;
        private int _id;
        /// <summary>
        /// Set in Create or by the four-argument constructor. CreateDefault leaves it at the enum's
        /// default value.
        /// </summary>
        private ColorStyleMethod _method;
        /// <summary>
        /// Maps a series count to a base level on a 0 to 100000 scale. It stays null for ids 2, 10
        /// to 13 and 20, and then the linear branches of GetSchemeColor add no shade or tint.
        /// </summary>
        private Func<int, double> _levelFunction;

        /// <summary>
        /// Leaves every field at its default, so _colors stays null until something assigns it.
        /// </summary>
        internal ColorStyle()
        {
        }

        /// <summary>
        /// Chooses only the level function from the id. The method, palette and variations are
        /// filled in by Create or by the four-argument constructor.
        /// </summary>
        internal ColorStyle(int id)
        {
            this._id = id;
            switch (id)
            {
                // Any id not listed below, including 3 to 8, 14 to 19 and 21 to 26, gets a cubic
                // fit in n = seriesCount - 1, rounded to whole thousands. Example: seriesCount 3
                // gives n 2 and 65459.12 / 1000 = 65.459, which rounds to 65, so the level is
                // 65000. For seriesCount 4 it is 58000.
                default:
                    this._levelFunction = seriesCount =>
                    {
                        var n = seriesCount - 1;
                        var squared = n * n;
                        // Midpoints round away from zero, so seriesCount 1 (89500 / 1000 = 89.5)
                        // gives 90, that is 90000, rather than 89000.
                        return Math.Round((-95.96 * squared * n + 2009.7 * squared - 15656 * n + 89500) / 1000, MidpointRounding.AwayFromZero) * 1000;
                    };

                    break;

                // Ids 1 and 9 derive the level from how many whole passes over the palette the
                // count makes; see GetAcrossLinearLevel.
                case 1:
                case 9:
                    this._levelFunction = GetAcrossLinearLevel;

                    break;

                // These ids leave _levelFunction null, so the linear branches of GetSchemeColor
                // skip their shade and tint step.
                case 2:
                case 10:
                case 11:
                case 12:
                case 13:
                case 20:
                    break;
            }
        }

        /// <summary>
        /// Maps the id to a legacy chart style number. Id 20 gives 101. Ids 14 to 19 and ids 21 to
        /// 26 both map onto 103 to 108, so for example 16 and 23 both give 105. Every other id
        /// gives 102.
        /// </summary>
        internal int GetLegacyChartStyle()
        {
            var id = this._id;

            switch (id)
            {
                // The default branch receives every id outside 14 to 19, so id 20 and the range 21
                // to 26 are tested here before falling back to 102.
                default:
                    if (id == 20)
                    {
                        return 101;
                    }

                    if (21 <= id && id <= 26)
                    {
                        // Offset from 21 so that 21 lines up with 14; both give 103.
                        return 103 + (id - 21);
                    }

                    return 102;

                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                    return 103 + (id - 14);
            }
        }

        /// <summary>
        /// Runs the id constructor first, so the level function is chosen by id. It then stores the
        /// given method, palette and variation arrays by reference.
        /// </summary>
        internal ColorStyle(int id, ColorStyleMethod method, GrapeCity.Core.SchemeColor[] schemeColors, GrapeCity.Core.ColorTransform[][] variants) : this(id)
        {
            this._method = method;
            this._colors = schemeColors;
            this._variations = variants;
        }

        /// <summary>
        /// Create compares ids against Default.Id to decide whether to return the shared instance.
        /// </summary>
        internal int Id => this._id;

        /// <summary>
        /// Resolves a color that may point into this style. A color is resolved only when it is in
        /// the ColorDefaults.Style space, and then Component1 is the palette index. A negative
        /// index means the varying color is wanted, so varyColor is returned as passed. Otherwise
        /// GetSchemeColor runs with count -1, which stands for the palette length. Colors in any
        /// other space pass through unchanged.
        /// </summary>
        internal GrapeCity.Core.SchemeColor GetStyleColor(
            GrapeCity.Core.SchemeColor color,
            GrapeCity.Core.SchemeColor varyColor)
        {
            if (color.Space == ColorDefaults.Style)
            {
                var colorIndex = color.Component1;

                if (colorIndex < 0)
                {
                    return varyColor;
                }

                return this.GetSchemeColor(colorIndex);
            }

            return color;
        }

        /// <summary>
        /// Same resolution as the other overload, but a negative index is replaced by
        /// varyColorIndex, clamped at 0, and the series count is passed on so the linear methods
        /// can spread shades over count items. Example: Component1 -1, varyColorIndex 4 and count 6
        /// give GetSchemeColor(4, 6).
        /// </summary>
        internal GrapeCity.Core.SchemeColor GetStyleColor(
            GrapeCity.Core.SchemeColor color,
            int varyColorIndex,
            int count)
        {
            if (color.Space == ColorDefaults.Style)
            {
                var colorIndex = color.Component1;

                return this.GetSchemeColor(colorIndex < 0 ? Math.Max(0, varyColorIndex) : colorIndex, count);
            }

            return color;
        }

        /// <summary>
        /// Returns the palette color for position index among count items, with transforms added
        /// according to _method. The linear branches expect index in 0 to count - 1, and the
        /// default branch expects index zero or more. A negative count means the palette length.
        /// </summary>
        internal GrapeCity.Core.SchemeColor GetSchemeColor(int index, int count = -1)
        {
            var colorCount = this._colors.Length;

            if (count < 0)
            {
                count = colorCount;
            }

            GrapeCity.Core.SchemeColor color;

            switch (this._method)
            {
                // Cycle-style lookup. index / colorCount is the pass number, wrapped by the number
                // of variations, and the remainder picks the palette color. Example for Default (6
                // colors, 9 variations): index 8 gives pass 1 and color 2, so Accent3 with
                // luminance modulation 0.6. Index 55 gives pass 9, which wraps to 0, and color 1,
                // so Accent2 with the null variation.
                default:
                    int colorIndex;
                    var variationIndex = Math.DivRem(index, colorCount, out colorIndex);

                    // Needs _variations to be non-null and non-empty; every cycle id in Create
                    // sets it.
                    variationIndex %= this._variations.Length;

                    color = this._colors[colorIndex];

                    // A one-transform variation goes into Transform. A null or multi-transform
                    // variation is assigned to Transforms, so a null pass sets Transforms to null.
                    if (this._variations[variationIndex]?.Length == 1)
                    {
                        color.Transform = this._variations[variationIndex][0];
                    }
                    else
                    {
                        color.Transforms = this._variations[variationIndex];
                    }

                    break;

                // Within-linear: one base color, with positions running from shades through an
                // untouched middle (odd counts only) to tints. The reversed method mirrors the
                // index first, so index 0 takes position count - 1.
                case ColorStyleMethod.WithinLinear:
                case ColorStyleMethod.WithinLinearReversed:

                    if (this._method == ColorStyleMethod.WithinLinearReversed)
                    {
                        index = count - index - 1;
                    }

                    // Only the first palette entry is read, even for ids 3 to 8, whose palette
                    // repeats the same accent six times.
                    color = this._colors[0];

                    // A single item, or a style without a level function, gets the base color with
                    // no added shade or tint.
                    if (count > 1 && this._levelFunction != null)
                    {
                        var half = count / 2;

                        var isEven = (count & 1) == 0;

                        // For an odd count the exact middle keeps the base color; with count 3,
                        // index 1 gets no transform.
                        if (!isEven && index == half)
                        {
                            break;
                        }

                        // The level sets the spread: amounts move from level toward 100000 in
                        // steps of (100000 - level) / (half + 1).
                        var level = this._levelFunction(count);

                        var isShade = index < half;

                        // Shades count steps from 1 at index 0. Tints count from index - half,
                        // which is 0 at index half when count is even, and that gives a tint
                        // amount of exactly 100000.
                        var step = isShade ? index + 1 : index - half;

                        double amount;

                        // Example count 3 for the cubic level: level 65000, half 1, step 35000 / 2
                        // = 17500. Index 0 shades to 82500 and index 2 tints to 82500, both 0.825
                        // after the division below. Count 4: level 58000, half 2, step 14000.
                        // Indices 0 and 1 shade to 0.72 and 0.86, index 2 tints to 1.0 and index 3
                        // tints to 0.86.
                        if (isShade)
                        {
                            amount = Math.Round(level + ((step * (100000 - level)) / (half + 1)), MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            amount = Math.Round(100000 - ((step * (100000 - level)) / (half + 1)), MidpointRounding.AwayFromZero);
                        }

                        // Converts from the 0 to 100000 scale to the fraction passed to
                        // ColorTransform.
                        amount /= 100000;

                        // Indices below half are shaded and the rest are tinted.
                        color.Transform = isShade
                            ? new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Shade, amount)
                            : new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, amount);
                    }

                    break;

                // Across-linear: palette colors are used in turn. Each further pass over the
                // palette gets a different shade or tint, so later items repeat colors at another
                // lightness.
                case ColorStyleMethod.AcrossLinear:
                case ColorStyleMethod.AcrossLinearReversed:

                    if (this._method == ColorStyleMethod.AcrossLinearReversed)
                    {
                        index = count - index - 1;
                    }

                    // The remainder picks the color, and index / colorCount below gives the pass
                    // number.
                    color = this._colors[index % colorCount];

                    // Number of complete passes the count covers. With fewer items than palette
                    // entries (rounds 0), or with no level function (id 2), colors keep only the
                    // transform they were built with.
                    var rounds = count / colorCount;

                    if (rounds > 0 && this._levelFunction != null)
                    {
                        // Passes up to and including half are shaded, and later passes are tinted.
                        var half = rounds / 2;

                        // For ids 1 and 9 this is GetAcrossLinearLevel(count).
                        var level = this._levelFunction(count);

                        var round = index / colorCount;

                        double amount;

                        // Example id 1, count 12: rounds 2, level 66000, half 1, step 34000 / 2 =
                        // 17000. Index 3 is pass 0 and gets shade 0.66; index 7 is pass 1 and gets
                        // shade 0.83. Count 18: rounds 3, level 59000, half 1, step 20500. Index
                        // 12 is pass 2, shifted to 1 below, and gets tint 0.795.
                        if (round <= half)
                        {
                            amount = level + ((100000 - level) / (half + 1) * round);

                            // Keeps the palette entry's own transform (its tint for ids 1 and 9)
                            // and lists the new shade after it in Transforms.
                            color.Transforms = new[]
                            {
                                color.Transform,

                                new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Shade, amount / 100000),
                            };
                        }
                        else
                        {
                            // Tint passes are counted from 1 after the shade passes, so the first
                            // tint pass is one step below 100000.
                            round -= half;

                            amount = 100000 - ((100000 - level) / (half + 1) * round);

                            color.Transforms = new[]
                            {
                                color.Transform,

                                new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, amount / 100000),
                            };
                        }

                        // After being copied into Transforms, the single Transform is reset to a
                        // default ColorTransform.
                        color.Transform = new GrapeCity.Core.ColorTransform();
                    }

                    break;
            }

            return color;
        }

        /// <summary>
        /// Writes the style as one cs:colorStyle element: meth and id attributes, each palette
        /// color, then one cs:variation per variation entry, in that order. Palette colors are
        /// written with the workbook reached through the parent frame's worksheet drawing.
        /// </summary>
        internal void Export(XmlWriter writer,PackagePart packagePart, ExportContext context, GraphicFrame parent)
        {
            writer.WriteStartElement("cs", "colorStyle", "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
            // Declares the a prefix on this element so the colors and transform children below can
            // use it.
            writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteAttributeString("meth", Extensions.GetColorStyleMethod(_method));
            // Invariant culture keeps the id free of culture-specific formatting.
            writer.WriteAttributeString("id", _id.ToString(SpreadsheetHelper.InvariantCultureInfo));
            // Every palette entry is written, including the six repeated accents of ids 3 to 8.
            for (int i = 0, length = this._colors.Length; i < length; i++)
            {
                this._colors[i].WriteTo(writer, parent.WorksheetDrawing.Worksheet.Workbook, "a");
            }
            // Styles without variations, such as the linear ones, get no cs:variation elements.
            if (_variations != null)
            {
                for (int i = 0, length = _variations.Length; i < length; i++)
                {
                    // A null namespace here lets the writer resolve the cs prefix already in scope
                    // from the outer element.
                    writer.WriteStartElement("cs", "variation", null);
                    // A null variation, like the first one of the cycle styles, is written as an
                    // empty cs:variation element.
                    if (_variations[i] != null)
                    {
                        for (int j = 0, length2 = _variations[i].Length; j < length2; j++)
                        {
                            // The element name comes from a reverse lookup in
                            // SwitchMapper.ColorTransformTypeMap: the first key whose value equals
                            // this transform's type.
                            writer.WriteStartElement(
                                "a",
                                SwitchMapper.ColorTransformTypeMap.FirstOrDefault(x => x.Value == _variations[i][j].Type).Key,
                                null);
                            // The amount is written in its integer form through ValueAsInt.
                            writer.WriteAttributeString("val", _variations[i][j].ValueAsInt.ToString(SpreadsheetHelper.InvariantCultureInfo));
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds id 10: the six accents and nine variations, the first of them null so the first
        /// pass over the palette is untouched. The method is not set here, and the id constructor
        /// leaves the level function null for id 10.
        /// </summary>
        private static ColorStyle CreateDefault()
        {
            var style = new ColorStyle(10);
            style._colors = new[]
            {
                GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1),
                GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2),
                GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3),
                GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4),
                GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5),
                GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6)
            };
            // Passes 1 to 8 alternate luminance modulation alone (0.6, 0.8, 0.5, 0.7) with
            // modulation plus an offset (0.8 plus 0.2, 0.6 plus 0.4, 0.7 plus 0.3, 0.5 plus 0.5).
            style._variations = new[]
            {
                null,
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6) },
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.2) },
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8)},
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.4) },
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5) },
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.3) },
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7) },
                new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.5) },
            };

            return style;
        }

        /// <summary>
        /// Returns a style for the given id. Id 10 and any id without a case return the shared
        /// Default. Ids 1 to 9 and 11 to 26 get a new instance whose method, palette and, for cycle
        /// ids, variations are set below; the constructor has already chosen its level function.
        /// </summary>
        internal static ColorStyle Create(int id)
        {
            if (id != Default.Id)
            {
                var style = new ColorStyle(id);

                switch (id)
                {
                    // Ids 1 and 9: six tints of Dark1 used across-linear with the log-based level.
                    // They differ only in the first and fourth tint.
                    case 1:
                        style._method = ColorStyleMethod.AcrossLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.88)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.55)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.78)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.92)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.7)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.3))
                        };

                        break;

                    // Id 2: the six accents across-linear with no level function, so
                    // GetSchemeColor only walks through them by index.
                    case 2:
                        style._method = ColorStyleMethod.AcrossLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6)
                        };

                        break;

                    // Ids 3 to 8: a single accent (Accent1 to Accent6 in turn) used within-linear
                    // with the cubic level. The palette repeats it six times; Export writes all
                    // six, while GetSchemeColor reads only the first.
                    case 3:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1),
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1)
                    };

                        break;

                    case 4:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2),
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2)
                    };

                        break;

                    case 5:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3),
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3)
                    };

                        break;

                    case 6:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4),
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4)
                    };

                        break;

                    case 7:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5),
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5)
                    };

                        break;

                    case 8:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6),
                        GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6), GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6),GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6)
                    };

                        break;

                    case 9:
                        style._method = ColorStyleMethod.AcrossLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.05)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.55)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.78)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.15)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.7)),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1, new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.3))
                        };

                        break;

                    // Ids 11 to 13: three accents cycled with the same nine variations as Default.
                    // Id 11 takes accents 1, 3 and 5, id 12 takes 2, 4 and 6, and id 13 takes 6, 5
                    // and 4.
                    case 11:
                        style._method = ColorStyleMethod.Cycle;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5),
                        };

                        style._variations = new[]
                        {
                            null,
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.2) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8)},
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.4) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.3) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.5) },
                        };

                        break;

                    case 12:
                        style._method = ColorStyleMethod.Cycle;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6),
                        };

                        style._variations = new[]
                        {
                            null,
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.2) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8)},
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.4) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.3) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.5) },
                        };

                        break;

                    case 13:
                        style._method = ColorStyleMethod.Cycle;
                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5),
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4),
                        };

                        style._variations = new[]
                        {
                            null,
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.2) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.8)},
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.6),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.4) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.3) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.7) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.5),new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.5) },
                        };

                        break;

                    // Ids 14 to 19: one accent each (Accent1 to Accent6) within-linear with the
                    // cubic level, shades at low indices and tints at high ones.
                    case 14:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1)
                        };

                        break;

                    case 15:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2)
                        };

                        break;

                    case 16:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3)
                        };

                        break;

                    case 17:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4)
                        };

                        break;

                    case 18:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5)
                        };

                        break;

                    case 19:
                        style._method = ColorStyleMethod.WithinLinear;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6)
                        };

                        break;

                    // Id 20: Dark1 alone, cycled through seven tints. With one color, index k uses
                    // variation k % 7, so index 3 gives tint 0.985 and index 7 wraps back to
                    // 0.885.
                    case 20:
                        style._method = ColorStyleMethod.Cycle;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)
                        };

                        style._variations = new[]
                        {
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.885) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.55) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.75) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.985)},
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.3) },
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.6)},
                            new[] { new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.8) }
                        };

                        break;

                    // Ids 21 to 26: the same accents as 14 to 19 but within-linear reversed, so
                    // index 0 takes the position of the last item.
                    case 21:
                        style._method = ColorStyleMethod.WithinLinearReversed;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1)
                        };

                        break;

                    case 22:
                        style._method = ColorStyleMethod.WithinLinearReversed;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2)
                        };

                        break;

                    case 23:
                        style._method = ColorStyleMethod.WithinLinearReversed;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent3)
                        };

                        break;

                    case 24:
                        style._method = ColorStyleMethod.WithinLinearReversed;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent4)
                        };

                        break;

                    case 25:
                        style._method = ColorStyleMethod.WithinLinearReversed;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent5)
                        };

                        break;

                    case 26:
                        style._method = ColorStyleMethod.WithinLinearReversed;

                        style._colors = new[]
                        {
                            GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent6)
                        };

                        break;

                    // Ids without a case drop the instance built above and fall back to Default.
                    default: return ColorStyle.Default;
                }

                return style;
            }

            return ColorStyle.Default;
        }

        /// <summary>
        /// Level for ids 1 and 9. rounds is the number of full passes the count makes over the
        /// palette, and the result is round(-15.77 ln(rounds) + 76.651) thousand. Example: count 6
        /// gives rounds 1 and ln 1 = 0, and 76.651 rounds to 77, so 77000; count 12 gives 66000.
        /// The across-linear branch calls this only after checking rounds &gt; 0, where the
        /// logarithm is finite.
        /// </summary>
        private double GetAcrossLinearLevel(int count)
        {
            var rounds = count / this._colors.Length;

            // Math.Round without a mode rounds midpoints to even, unlike the away-from-zero
            // rounding used in the cubic level.
            return Math.Round(-15.77 * Math.Log(rounds) + 76.651) * 1000;
        }
    }
}
