using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds no state of its own; FinalizeStyles is the only method here that changes an argument,
    /// by calling SyncCells on the column spec.
    /// </summary>
    internal static class StyleConverter
    {
        /// <summary>
        /// Builds a flat CellFormat in a single object initializer, and every property it does not
        /// apply is null. With neither record nor format given, every apply flag is false, so only
        /// the override-driven, column and record-name properties can be non-null. Calling it also
        /// runs FinalizeStyles, so columnSpec is synced as a side effect.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat CreateWorksheetStyle(StyleOverride styleOverride, ColumnSpec columnSpec, CellFormat3 format, WorkbookDocument document, FormatRecord record = null)
        {
            // When record is given, its booleans decide each apply flag. Otherwise the matching
            // bit of format.AppliedFlags decides. The "== true" binds before "??", so a null
            // format yields false rather than null.
            var applyAlignment = record?.ApplyNumberFormat ?? format?.AppliedFlags.HasFlag(StyleParts.Alignment) == true;
            var applyBorder = record?.ApplyFont ?? format?.AppliedFlags.HasFlag(StyleParts.Border) == true;
            var applyFill = record?.ApplyAlignment ?? format?.AppliedFlags.HasFlag(StyleParts.Fill) == true;
            var applyFont = record?.ApplyFill ?? format?.AppliedFlags.HasFlag(StyleParts.Font) == true;
            var applyNumberFormat = record?.ApplyBorder ?? format?.AppliedFlags.HasFlag(StyleParts.FormatCode) == true;
            var applyProtection = record?.ApplyProtection ?? format?.AppliedFlags.HasFlag(StyleParts.Protection) == true;
            var borders = format?.Border;
            // Takes the first cell style as the base font, or null when the collection is null or
            // empty; CreateFontKey and PassThroughDocument both receive it.
            var defaultFont = document.RenderContext.Layout.CellStyles?.FirstOrDefault();

            // A border property is filled only when applyBorder holds and its bit is set in
            // EdgeFlags. For example, EdgeFlags = Bottom | Left fills BottomBorder and LeftBorder
            // and leaves the rest null. Each diagonal property also needs its DiagonalUp or
            // DiagonalDown boolean, and both read the single DiagonalBorder edge.
            var style = new GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat
            {
                Font = applyFill ? ToFillDefinition(format?.Fill, document) : null,
                Comment = styleOverride?.BackgroundImage?.Source,
                Indent = (int?)styleOverride?.ImageLayout,
                BottomBorder = applyBorder && borders?.EdgeFlags.HasFlag(BorderEdges.Bottom) == true ? ToBorderValue(format.Border.BottomBorder, document) : null,
                LeftBorder = applyBorder && borders?.EdgeFlags.HasFlag(BorderEdges.Left) == true ? ToBorderValue(format.Border.LeftBorder, document) : null,
                TopBorder = applyBorder && borders?.EdgeFlags.HasFlag(BorderEdges.Right) == true ? ToBorderValue(format.Border.RightBorder, document) : null,
                RightBorder = applyBorder && borders?.EdgeFlags.HasFlag(BorderEdges.Top) == true ? ToBorderValue(format.Border.TopBorder, document) : null,
                Runs = CopyStyleEntries(styleOverride?.CellButtons),
                Label = styleOverride != null && styleOverride.CellPadding != null ? PaddingValues.Parse(styleOverride.CellPadding).ToString() : null,
                Color = FinalizeStyles(columnSpec),
                Gradient = styleOverride?.Decorations?.FirstOrDefault(),
                DiagonalUpBorder = applyBorder && borders?.EdgeFlags.HasFlag(BorderEdges.DiagonalDown) == true && borders.DiagonalDown ? ToBorderValue(format.Border.DiagonalBorder, document) : null,
                DiagonalBorder = applyBorder && borders?.EdgeFlags.HasFlag(BorderEdges.DiagonalUp) == true && borders.DiagonalUp ? ToBorderValue(format.Border.DiagonalBorder, document) : null,
                Conditions = CopyNamedStyles(styleOverride?.DropDowns),
                Fill = applyFont ? CreateFontKey(format?.Font, defaultFont) : null,
                NumberFormat = applyFont ? GetFontColor(format?.Font, document) : null,
                Borders = applyNumberFormat ? CreateNumberFormat(format?.FormatCode) : null,
                HorizontalAlignment = applyAlignment && format?.Alignment?.AppliedFlags.HasFlag(CellAlignmentParts.HAlignment) == true ? ToHorizontalAlign(format?.Alignment?.HorizontalAlign) : null,
                ColumnWidth = (int?)null,
                Superscript = null as bool?,
                TextEffect = PassThroughDocument(styleOverride?.LabelData, defaultFont),
                Wrap = applyProtection && format?.Protection.Modified.HasFlag(ProtectionState.Locked) == true ? format?.Protection.IsLocked : null,
                ShrinkToFit = applyProtection && format?.Protection.Modified.HasFlag(ProtectionState.Hidden) == true ? format?.Protection.IsHidden : null,
                Formula = record?.Name,
                Hint = null,
                Merged = format?.AppliedFlags.HasFlag(StyleParts.QuotePrefix) == true ? format?.QuotePrefix : null,
                Italic = KeepIfEquals(styleOverride?.IsEnabled, true),
                Strikethrough = applyAlignment && format?.Alignment?.AppliedFlags.HasFlag(CellAlignmentParts.ShrinkToFit) == true ? format?.Alignment?.ShrinkToFit : null,
                Visible = KeepIfEquals(styleOverride?.TabStop, false),
                Underline = applyFont ? ToUnderlineStyle(format?.Font) : null,
                Rotation = (double?)(applyAlignment && format?.Alignment?.AppliedFlags.HasFlag(CellAlignmentParts.Indent) == true ? format?.Alignment?.IndentLevel : (int?)null),
                Height = applyAlignment && format?.Alignment?.AppliedFlags.HasFlag(CellAlignmentParts.TextRotation) == true ? NormalizeRotation(format?.Alignment?.TextRotation) : null,
                Hyperlink = applyFont ? GetThemeFontName(format?.Font) : null,
                VerticalAlignment = applyAlignment && format?.Alignment?.AppliedFlags.HasFlag(CellAlignmentParts.VAlignment) == true ? ToVerticalAlign(format?.Alignment?.VerticalAlign) : null,
                Tag = styleOverride?.WaterMark,
                Locked = applyAlignment && format?.Alignment?.AppliedFlags.HasFlag(CellAlignmentParts.WrapText) == true ? format?.Alignment?.WrapText : null
            };
            return style;
        }

        /// <summary>
        /// Turns a freshly built style into concrete defaults. Because CreateWorksheetStyle always
        /// leaves ColumnWidth null, that property becomes 1 here. A missing alignment becomes
        /// General horizontally and Bottom vertically.
        /// </summary>
        internal static void NormalizeStyle(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            // A fill definition whose pattern mode is None carries nothing to draw, so it is
            // dropped entirely.
            if (style.Font?.Definition?.Alignment?.Mode == BrushPattern.None)
                style.Font = null;

            style.HorizontalAlignment = style.HorizontalAlignment ?? AutoIo.Styles.HorizontalAlignment2.General;
            style.VerticalAlignment = style.VerticalAlignment ?? VerticalAlignment2.Bottom;
            style.ColumnWidth = style.ColumnWidth ?? 1;
        }

        /// <summary>
        /// Keeps value only when it equals expected, and turns a null or differing value into null.
        /// For example, with expected true, the input true returns true, while false and null both
        /// return null.
        /// </summary>
        private static bool? KeepIfEquals(bool? value, bool expected)
        {
            if (!value.HasValue) return value;

            if (value == expected)
                return value;

            return null;
        }

        /// <summary>
        /// A null input maps to Bottom. Distributed and any unlisted value map to null, which
        /// leaves VerticalAlignment unset in CreateWorksheetStyle until NormalizeStyle fills it in.
        /// </summary>
        public static VerticalAlignment2? ToVerticalAlign(VerticalAlignment? alignment)
        {
            if (!alignment.HasValue)
                return VerticalAlignment2.Bottom;

            switch (alignment.Value)
            {
                case VerticalAlignment.Top:
                    return VerticalAlignment2.Top;
                case VerticalAlignment.Center:
                    return VerticalAlignment2.Center;
                case VerticalAlignment.Bottom:
                    return VerticalAlignment2.Bottom;
                case VerticalAlignment.Distributed:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null for null input. The value 255 passes through unchanged, and anything above
        /// 90 becomes 90 minus the value. For example, 135 gives -45, while 45 stays 45.
        /// </summary>
        public static double? NormalizeRotation(double? rotation)
        {
            if (!rotation.HasValue)
                return null;

            var value = rotation.Value;

            // The comparison uses a tolerance instead of == because the input is a double.
            if (Math.Abs(value - 255) < 1e-12)
                return 255;

            if (value > 90)
                return 90 - value;

            return value;
        }

        /// <summary>
        /// Returns null unless the font marks an underline or a strike. When it is marked but the
        /// font has neither an underline kind nor a strike, the result is TextDecoration.None
        /// rather than null. For example, Double with Strike gives DoubleUnderline | LineThrough.
        /// </summary>
        public static TextDecoration? ToUnderlineStyle(FontStyle2 font)
        {
            if (font == null) return null;

            if (!font.Flags.HasFlag(FontParts.Underline) && !font.Flags.HasFlag(FontParts.Strike))
                return null;

            var decoration = TextDecoration.None;

            // Both accounting underline kinds collapse into a plain Underline here.
            if (font.Underline == UnderlineType.Single || font.Underline == UnderlineType.SingleAccounting || font.Underline == UnderlineType.DoubleAccounting)
                decoration |= TextDecoration.Underline;
            else if (font.Underline == UnderlineType.Double)
                decoration |= TextDecoration.DoubleUnderline;

            if (font.Strike)
                decoration |= TextDecoration.LineThrough;

            return decoration;
        }

        /// <summary>
        /// A null input maps to General, and any value without a case below maps to null.
        /// </summary>
        public static AutoIo.Styles.HorizontalAlignment2? ToHorizontalAlign(HorizontalAlignment? alignment)
        {
            if (!alignment.HasValue)
                return AutoIo.Styles.HorizontalAlignment2.General;

            switch (alignment.Value)
            {
                case HorizontalAlignment.General:
                    return AutoIo.Styles.HorizontalAlignment2.General;
                case HorizontalAlignment.Left:
                    return AutoIo.Styles.HorizontalAlignment2.Left;
                case HorizontalAlignment.Center:
                    return AutoIo.Styles.HorizontalAlignment2.Center;
                case HorizontalAlignment.Right:
                    return AutoIo.Styles.HorizontalAlignment2.Right;
                case HorizontalAlignment.CenterContinuous:
                    return AutoIo.Styles.HorizontalAlignment2.CenterContinuous;
                case HorizontalAlignment.Distributed:
                    return AutoIo.Styles.HorizontalAlignment2.Distributed;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only Major and Minor produce text, as "Headings" and "Body". ApplyFont matches these
        /// exact strings on the way back, so any change to them has to be made in both places.
        /// </summary>
        private static string GetThemeFontName(FontStyle2 font)
        {
            if (font == null) return null;

            if (!font.Flags.HasFlag(FontParts.Scheme))
                return null;

            switch (font.Scheme)
            {
                case ThemeFont.None:
                    return null;
                case ThemeFont.Major:
                    return "Headings";
                case ThemeFont.Minor:
                    return "Body";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Wraps the format code as the Key of a StyleEntry, and ToFormatCode reads that Key back.
        /// An empty string is kept as it is; only null yields null.
        /// </summary>
        private static AutoIo.WorksheetStyles.StyleEntry CreateNumberFormat(string formatCode)
        {
            if (formatCode == null) return null;

            return new AutoIo.WorksheetStyles.StyleEntry { Key = formatCode };
        }

        /// <summary>
        /// Produces color text only when the Color bit is set. ApplyFont parses this text back with
        /// StyleWriter.ParseColorInfo.
        /// </summary>
        private static string GetFontColor(FontStyle2 font, WorkbookDocument document)
        {
            if (font == null) return null;

            if (!font.Flags.HasFlag(FontParts.Color))
                return null;

            return StylesheetWriter.GetColorText(font.Color, true, document);
        }

        /// <summary>
        /// Delegates to StylesheetWriter.CreateFontStyle with the default font as the base, which
        /// may be null when the document has no cell styles.
        /// </summary>
        private static FontKey CreateFontKey(FontStyle2 font, FontStyle2 defaultFont)
        {
            if (font == null) return null;

            return StylesheetWriter.CreateFontStyle(defaultFont, font);
        }

        /// <summary>
        /// Maps each fill pattern one-to-one onto the brush pattern of the same name; a value not
        /// listed returns null.
        /// </summary>
        public static BrushPattern? ToPatternType(FillPattern pattern)
        {
            switch (pattern)
            {
                case FillPattern.None:
                    return BrushPattern.None;
                case FillPattern.Solid:
                    return BrushPattern.Solid;
                case FillPattern.MediumGray:
                    return BrushPattern.MediumGray;
                case FillPattern.DarkGray:
                    return BrushPattern.DarkGray;
                case FillPattern.LightGray:
                    return BrushPattern.LightGray;
                case FillPattern.DarkHorizontal:
                    return BrushPattern.DarkHorizontal;
                case FillPattern.DarkVertical:
                    return BrushPattern.DarkVertical;
                case FillPattern.DarkDown:
                    return BrushPattern.DarkDown;
                case FillPattern.DarkUp:
                    return BrushPattern.DarkUp;
                case FillPattern.DarkGrid:
                    return BrushPattern.DarkGrid;
                case FillPattern.DarkTrellis:
                    return BrushPattern.DarkTrellis;
                case FillPattern.LightHorizontal:
                    return BrushPattern.LightHorizontal;
                case FillPattern.LightVertical:
                    return BrushPattern.LightVertical;
                case FillPattern.LightDown:
                    return BrushPattern.LightDown;
                case FillPattern.LightUp:
                    return BrushPattern.LightUp;
                case FillPattern.LightGrid:
                    return BrushPattern.LightGrid;
                case FillPattern.LightTrellis:
                    return BrushPattern.LightTrellis;
                case FillPattern.Gray125:
                    return BrushPattern.Gray125;
                case FillPattern.Gray0625:
                    return BrushPattern.Gray0625;
            }

            return null;
        }

        /// <summary>
        /// Returns null when the edge has no parts or its line style is None, even if a color is
        /// set. Otherwise the color text and the numeric style index are each included only when
        /// their part bit is present. ApplyBorderEdge reverses both fields.
        /// </summary>
        private static IndexedValue ToBorderValue(BorderEdge edge, WorkbookDocument document)
        {
            if (edge.PartFlags == BorderParts.None || edge.LineStyle == BorderLineStyle.None)
                return null;

            return new IndexedValue
            {
                Text = edge.PartFlags.HasFlag(BorderParts.Color) ? StylesheetWriter.GetColorText(edge.Color, true, document) : null,
                Index = edge.PartFlags.HasFlag(BorderParts.Style) ? (int?)StyleWriter.FromBorderLineStyle(edge.LineStyle) : null
            };
        }

        /// <summary>
        /// Writes a fill in one of three shapes: a Key holding a solid color, a Definition
        /// describing a pattern, or a Definition describing a gradient. ApplyFill tells the shapes
        /// apart by checking Key first, then the "path" marker, then Items, so each shape here has
        /// to keep the marker that check expects.
        /// </summary>
        private static StyleDefinitionEntry ToFillDefinition(StyleBase fill, WorkbookDocument document)
        {
            if (fill == null) return null;

            if (fill is PatternFillStyle pattern)
            {
                // A pattern fill with no parts set produces no definition at all.
                if (pattern.Flags == FillParts.None)
                    return null;

                if (pattern.PatternType != FillPattern.Solid)
                {
                    return new StyleDefinitionEntry
                    {
                        Definition = new DrawingStyle
                        {
                            Source = pattern.Flags.HasFlag(FillParts.Background) ? StylesheetWriter.GetColorText(pattern.Background, false, document) : null,
                            Title = pattern.Flags.HasFlag(FillParts.Foreground) ? StylesheetWriter.GetColorText(pattern.Foreground, true, document) : null,
                            Alignment = pattern.Flags.HasFlag(FillParts.PatterType) ? new TextAlignmentSettings { Mode = ToPatternType(pattern.PatternType) } : null
                        }
                    };
                }

                // A solid fill keeps only the background color text as the Key. The background is
                // read here even when the Background bit is unset.
                return new StyleDefinitionEntry { Key = StylesheetWriter.GetColorText(pattern.Background, false, document) };
            }

            if (fill is GradientFillStyle gradient)
            {
                if (gradient.Flags == GradientParts.None)
                    return null;

                switch (gradient.FillType)
                {
                    case GradientFillType.Linear:
                        // A linear gradient always writes its stops, whichever bits are set,
                        // because ApplyFill recognizes the linear form by a non-null Items. Scale
                        // carries the angle in degrees.
                        return new StyleDefinitionEntry { Definition = new DrawingStyle { Items = ToGradientStops(document, gradient), Scale = gradient.Flags.HasFlag(GradientParts.Degree) ? gradient.Degree : (double?)null } };
                    case GradientFillType.Path:
                        // The "path" text marks this definition as a path gradient. Left, Top,
                        // Right and Bottom travel in OffsetX, Opacity, OffsetY and Rotation, which
                        // are the same slots that ToPathGradient reads back.
                        return new StyleDefinitionEntry
                        {
                            Definition = new DrawingStyle
                            {
                                Items = gradient.Flags.HasFlag(GradientParts.Stops) ? ToGradientStops(document, gradient) : null,
                                Alignment = new TextAlignmentSettings { Text = "path" },
                                OffsetX = gradient.Flags.HasFlag(GradientParts.Left) ? gradient.Left : (double?)null,
                                Opacity = gradient.Flags.HasFlag(GradientParts.Top) ? gradient.Top : (double?)null,
                                OffsetY = gradient.Flags.HasFlag(GradientParts.Right) ? gradient.Right : (double?)null,
                                Rotation = gradient.Flags.HasFlag(GradientParts.Bottom) ? gradient.Bottom : (double?)null,
                                Scale = gradient.Flags.HasFlag(GradientParts.Degree) ? gradient.Degree : (double?)null
                            }
                        };
                }
            }

            // A fill of any other type, or a gradient with any other fill type, yields null.
            return null;
        }

        /// <summary>
        /// Turns each stop into a DataPoint with the color text as Label and the position as Value,
        /// keeping the stops in their order.
        /// </summary>
        private static AutoIo.WorksheetStyles.DataPoint[] ToGradientStops(WorkbookDocument document, GradientFillStyle gradient)
        {
            return gradient.Stops.Select(op => new AutoIo.WorksheetStyles.DataPoint
            {
                Label = StylesheetWriter.GetColorText(op.Color, false, document), Value = op.Position
            }).ToArray();
        }

        /// <summary>
        /// Each part converter returns null or a default when its controlling boolean is false. The
        /// applied flags are computed only after the initializer runs, because GetAppliedParts
        /// inspects the parts it built.
        /// </summary>
        public static CellFormat3 ToStyleModel(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style == null)
                return null;

            var result = new CellFormat3
            {
                Alignment = ToAlignment(style), Border = ToBorders(style), Fill = ToFill(style), Font = ToFont(style), FormatCode = ToFormatCode(style), Protection = ToProtection(style), QuotePrefix = style.Merged == true
            };
            result.AppliedFlags = GetAppliedParts(result, style);
            return result;
        }

        /// <summary>
        /// Each boolean on the style is tri-state: true forces the bit on, false keeps it off, and
        /// null sets it only when the rebuilt part has content. For example, with Outlined null and
        /// ToBorders returning a non-null value, the Border bit is set.
        /// </summary>
        private static StyleParts GetAppliedParts(CellFormat3 format, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            StyleParts parts = StyleParts.None;

            // Alignment also needs non-zero AppliedFlags, because ToAlignment returns an object
            // even when nothing was set on it.
            if (style.Embossed == true || style.Embossed == null && format.Alignment != null && format.Alignment.AppliedFlags != 0)
                parts |= StyleParts.Alignment;

            if (style.Outlined == true || style.Outlined == null && format.Border != null)
                parts |= StyleParts.Border;

            if (style.Printable == true || style.Printable == null && format.Fill != null)
                parts |= StyleParts.Fill;

            if (style.AllowBlank == true || style.AllowBlank == null && format.Font != null)
                parts |= StyleParts.Font;

            if (style.Kerning == true || style.Kerning == null && format.FormatCode != null)
                parts |= StyleParts.FormatCode;

            // Protection is compared against ProtectionState.None instead of null; Modified stays
            // None when ApplyProtection filled in only defaults.
            if (style.Shadowed == true || style.Shadowed == null && format.Protection.Modified != ProtectionState.None)
                parts |= StyleParts.Protection;

            if (style.Merged == true)
                parts |= StyleParts.QuotePrefix;

            return parts;
        }

        /// <summary>
        /// When Shadowed is false the default value is returned, so Modified stays None.
        /// </summary>
        private static CellProtection ToProtection(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style.Shadowed == false)
                return default(CellProtection);

            var protection = default(CellProtection);
            ApplyProtection(style, ref protection);
            return protection;
        }

        /// <summary>
        /// Each value the style supplies is copied over and its Modified bit is added. A missing
        /// value writes the default (locked true, hidden false) without marking it, so a default
        /// never counts as applied. Modified bits already present on the caller's value are kept,
        /// since the bits are only ever ORed in.
        /// </summary>
        public static void ApplyProtection(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style, ref CellProtection protection)
        {
            if (style.Wrap.HasValue)
            {
                protection.IsLocked = style.Wrap.Value;
                protection.Modified |= ProtectionState.Locked;
            }
            else
            {
                protection.IsLocked = true;
            }

            if (style.ShrinkToFit.HasValue)
            {
                protection.IsHidden = style.ShrinkToFit.Value;
                protection.Modified |= ProtectionState.Hidden;
            }
            else
            {
                protection.IsHidden = false;
            }
        }

        /// <summary>
        /// A Kerning value of false gives "General"; otherwise the result is the wrapped format
        /// code, or null when none exists.
        /// </summary>
        private static string ToFormatCode(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style.Kerning == false)
                return "General";
            return style.Borders?.Key;
        }

        /// <summary>
        /// Returns null when AllowBlank is false, or when applying the style sets no flag bits at
        /// all.
        /// </summary>
        private static FontStyle2 ToFont(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style.AllowBlank == false)
                return null;

            var result = new FontStyle2();
            ApplyFont(style, result);

            return result.Flags == 0 ? null : result;
        }

        /// <summary>
        /// ApplyFontKey has to run first, because it assigns Flags outright and would otherwise
        /// erase the Scheme and Color bits set below. A non-empty name other than the two known
        /// ones leaves Scheme unchanged. An empty or null name sets Scheme to None but leaves its
        /// flag as it was.
        /// </summary>
        public static void ApplyFont(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style, FontStyle2 font)
        {
            ApplyFontKey(style.Fill, font);

            if (!string.IsNullOrEmpty(style.Hyperlink))
            {
                if (style.Hyperlink == "Headings")
                {
                    font.Scheme = ThemeFont.Major;
                    font.Flags |= FontParts.Scheme;
                }
                else if (style.Hyperlink == "Body")
                {
                    font.Scheme = ThemeFont.Minor;
                    font.Flags |= FontParts.Scheme;
                }
            }
            else
            {
                font.Scheme = ThemeFont.None;
            }

            // The color is either set or cleared together with its bit, so any earlier color on
            // the font is never kept.
            if (style.NumberFormat != null)
            {
                font.Color = StyleWriter.ParseColorInfo(style.NumberFormat);
                font.Flags |= FontParts.Color;
            }
            else
            {
                font.Color = default(ExcelColor);
                font.Flags &= ~FontParts.Color;
            }
        }

        /// <summary>
        /// Overwrites Flags with exactly the size, name, bold and italic bits, dropping any bits
        /// set earlier. FontNames has to contain at least one entry.
        /// </summary>
        private static void ApplyFontKey(FontKey key, FontStyle2 font)
        {
            if (key == null) return;

            font.Bold = key.Italic;
            font.Italic = key.Bold;
            font.Size = key.Size;
            font.Name = key.FontNames[0];
            font.Flags = FontParts.Size | FontParts.Name | FontParts.Bold | FontParts.Italic;
        }

        /// <summary>
        /// The default indicator that ApplyFill reports is not used here; only the fill it produces
        /// is returned.
        /// </summary>
        private static StyleBase ToFill(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style.Printable == false)
                return null;

            StyleBase returnValue = null;
            var @default = false;
            
            ApplyFill(style, ref @default, ref returnValue);
            
            return returnValue;
        }

        /// <summary>
        /// The order of the checks matters. A Key wins over a Definition, and "path" is tested
        /// before Items because path gradients carry Items too. isDefault is written only when the
        /// definition is missing or describes a pattern, where it is true exactly when the pattern
        /// is None. When both Key and Definition are null, fill is left as the caller passed it.
        /// </summary>
        public static void ApplyFill(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style, ref bool isDefault, ref StyleBase fill)
        {
            var definition = style.Font;
            if (definition != null)
            {
                if (definition.Key != null)
                {
                    fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, Background = StyleWriter.ParseColorInfo(definition.Key), Flags = FillParts.Background | FillParts.PatterType
                    };
                    return;
                }
                
                var drawing = definition.Definition;
                if (drawing != null)
                {
                    if (drawing.Alignment?.Text == "path")
                    {
                        fill = ToPathGradient(drawing);
                        return;
                    }

                    if (drawing.Items != null)
                    {
                        fill = ToLinearGradient(drawing);
                        return;
                    }

                    var patternFill = ToPatternFill(drawing);
                    fill = patternFill;
                    isDefault = patternFill.PatternType == FillPattern.None;
                }
            }
            else
            {
                isDefault = true;
            }
        }

        /// <summary>
        /// Flags start with FillType alone, and each value that is present adds its own bit. Absent
        /// values are stored as 0 but left unmarked.
        /// </summary>
        private static StyleBase ToPathGradient(DrawingStyle drawing)
        {
            var result = new GradientFillStyle
            {
                Stops = ToGradientStopList(drawing),
                Left = drawing.OffsetX ?? default,
                Top = drawing.Opacity ?? default,
                Right = drawing.OffsetY ?? default,
                Bottom = drawing.Rotation ?? default,
                FillType = GradientFillType.Path,
                Flags = GradientParts.FillType,
                Degree = drawing.Scale ?? default
            };
            
            if (drawing.Items != null)
                result.Flags |= GradientParts.Stops;
            if (drawing.OffsetX.HasValue)
                result.Flags |= GradientParts.Left;
            if (drawing.Opacity.HasValue)
                result.Flags |= GradientParts.Top;
            if (drawing.OffsetY.HasValue)
                result.Flags |= GradientParts.Right;
            if (drawing.Rotation.HasValue)
                result.Flags |= GradientParts.Bottom;
            if (drawing.Scale.HasValue)
                result.Flags |= GradientParts.Degree;

            return result;
        }

        /// <summary>
        /// Returns null when Items is null. Each stop flags Color only when a label exists and
        /// Position only when a value exists, so a stop with neither ends up with no flags.
        /// </summary>
        private static List<GradientStop5> ToGradientStopList(DrawingStyle drawing)
        {
            return drawing.Items?.Select(op => new GradientStop5
            {
                Color = ExcelColor.FromString(op.Label),
                Position = op.Value ?? default,
                Flags = (op.Label != null ? ColorScaleParts.Color : 0) | (op.Value.HasValue ? ColorScaleParts.Position : 0)
            }).ToList();
        }

        /// <summary>
        /// When no mode is given, the default brush pattern is converted. PatterType is always
        /// among the flags, and Background and Foreground are flagged only when their text exists.
        /// </summary>
        private static PatternFillStyle ToPatternFill(DrawingStyle drawing)
        {
            var fill = new PatternFillStyle
            {
                Background = drawing.Source != null ? ExcelColor.FromString(drawing.Source) : default(ExcelColor),
                Foreground = drawing.Title != null ? ExcelColor.FromString(drawing.Title) : default(ExcelColor),
                PatternType = StylesheetReader2.ConvertFillPattern(drawing.Alignment?.Mode ?? default),
                Flags = FillParts.PatterType
            };

            if (drawing.Source != null)
                fill.Flags |= FillParts.Background;
            if (drawing.Title != null)
                fill.Flags |= FillParts.Foreground;
            if (fill.PatternType != 0)
                fill.Flags |= FillParts.PatterType;

            return fill;
        }

        /// <summary>
        /// Only the stops and the angle are restored; the bit for each is added only when that
        /// value is present.
        /// </summary>
        private static StyleBase ToLinearGradient(DrawingStyle drawing)
        {
            var result = new GradientFillStyle
            {
                Stops = ToGradientStopList(drawing), Degree = drawing.Scale ?? default, FillType = GradientFillType.Linear, Flags = GradientParts.FillType
            };

            if (drawing.Scale.HasValue)
                result.Flags |= GradientParts.Degree;
            if (drawing.Items != null)
                result.Flags |= GradientParts.Stops;

            return result;
        }

        /// <summary>
        /// Returns null when Outlined is false or when no edge was filled in.
        /// </summary>
        private static CellBorders ToBorders(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style.Outlined == false)
                return null;

            var result = new CellBorders();
            ApplyBorder(style, result);

            return result.EdgeFlags == 0 ? null : result;
        }

        /// <summary>
        /// Each call updates one edge of the passed borders in place through a reference to its
        /// field and ORs that edge's side into EdgeFlags.
        /// </summary>
        public static void ApplyBorder(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style, CellBorders borders)
        {
            ApplyBorderEdge(borders, style.LeftBorder, ref borders.LeftBorder, BorderEdges.Left);
            ApplyBorderEdge(borders, style.RightBorder, ref borders.TopBorder, BorderEdges.Top);
            ApplyBorderEdge(borders, style.TopBorder, ref borders.RightBorder, BorderEdges.Right);
            ApplyBorderEdge(borders, style.BottomBorder, ref borders.BottomBorder, BorderEdges.Bottom);
        }

        /// <summary>
        /// A null value leaves both the edge and the flags untouched. A non-null value marks the
        /// side even when it holds neither a color nor a style index.
        /// </summary>
        private static void ApplyBorderEdge(CellBorders borders, IndexedValue value, ref BorderEdge edge, BorderEdges side)
        {
            if (value == null) return;

            borders.EdgeFlags |= side;

            if (value.Text != null)
            {
                edge.Color = StyleWriter.ParseColorInfo(value.Text);
                edge.PartFlags |= BorderParts.Color;
            }

            if (value.Index.HasValue)
            {
                edge.LineStyle = StyleWriter.ToBorderLineStyle(value.Index.Value);
                edge.PartFlags |= BorderParts.Style;
            }
        }

        /// <summary>
        /// useDefaults holds only when Embossed is null, which enables the unflagged Top default in
        /// ApplyAlignment.
        /// </summary>
        private static CellAlignment2 ToAlignment(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style.Embossed == false)
                return null;

            var result = new CellAlignment2();
            ApplyAlignment(style, result, style.Embossed == null);

            return result;
        }

        /// <summary>
        /// Each value that is present sets its field and flag. Convert.ToInt32 rounds a half to the
        /// even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public static void ApplyAlignment(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style, CellAlignment2 alignment, bool useDefaults)
        {
            if (style.HorizontalAlignment.HasValue)
            {
                alignment.HorizontalAlign = StylesheetReader2.ConvertHorizontalAlign(style.HorizontalAlignment.Value);
                alignment.AppliedFlags |= CellAlignmentParts.HAlignment;
            }

            if (style.VerticalAlignment.HasValue)
            {
                alignment.AppliedFlags |= CellAlignmentParts.VAlignment;
                alignment.VerticalAlign = StylesheetReader2.ConvertVerticalAlign(style.VerticalAlignment.Value);
            }
            else if (useDefaults)
            {
                // The Top default is written without the VAlignment flag, so it never counts as
                // applied.
                alignment.VerticalAlign = VerticalAlignment.Top;
            }

            if (style.Rotation.HasValue)
            {
                alignment.IndentLevel = Convert.ToInt32(style.Rotation.Value);
                alignment.AppliedFlags |= CellAlignmentParts.Indent;
            }

            if (style.Locked.HasValue)
            {
                alignment.WrapText = style.Locked.Value;
                alignment.AppliedFlags |= CellAlignmentParts.WrapText;
            }

            if (style.Strikethrough.HasValue)
            {
                alignment.ShrinkToFit = style.Strikethrough.Value;
                alignment.AppliedFlags |= CellAlignmentParts.ShrinkToFit;
            }

            if (style.Height.HasValue)
            {
                alignment.TextRotation = style.Height.Value;
                alignment.AppliedFlags |= CellAlignmentParts.TextRotation;
            }
        }

        /// <summary>
        /// Decorations is always a list with one entry, even when Gradient is null, and ShowTip is
        /// always true. A missing Visible gives TabStop true, and a missing Italic gives IsEnabled
        /// false. The padding text is parsed and printed again rather than copied as it stands.
        /// </summary>
        public static StyleOverride ToStyleRecord(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat style)
        {
            if (style == null)
                return null;

            return new StyleOverride
            {
                BackgroundImage = style.Comment != null ? new ImageSource2 { Source = style.Comment } : null,
                ImageLayout = BackgroundImageLayoutConverter.ToBackgroundImageLayout(style.Indent ?? default),
                CellButtons = ToStyleEntries(style.Runs),
                CellPadding = style.Label != null ? PaddingValues.Parse(style.Label).ToString() : null,
                Decorations = new List<StyleRule> { style.Gradient },
                DropDowns = ToNamedStyleEntries(style.Conditions),
                LabelData = style.TextEffect,
                IsEnabled = style.Italic ?? default,
                ShowTip = true,
                TabStop = style.Visible ?? true,
                WaterMark = style.Tag
            };
        }

        /// <summary>
        /// Unlike the null-tolerant copies further down, this calls Select directly, so a null list
        /// throws ArgumentNullException.
        /// </summary>
        public static List<StyleRule> ToPaletteEntries(IReadOnlyList<IBorderCollectionData> entries)
        {
            return entries.Select(op => new StyleRule
            {
                Border = op.Border, Borders = op.Borders
            }).ToList();
        }

        /// <summary>
        /// Copies the four color and visibility fields of each entry into a new StyleFlags; a null
        /// list throws, just as above.
        /// </summary>
        public static List<StyleFlags> ToBorderEntries(IReadOnlyList<CombinedStyle> entries)
        {
            return entries.Select(op => new StyleFlags
            {
                FillColor = op.FillColor, IsEnabled = op.IsEnabled, IsHidden = op.IsHidden, PatternColor = op.PatternColor
            }).ToList();
        }

        /// <summary>
        /// Both readers are disposed once reading ends, and each call gets its own
        /// UnknownValueHandler.
        /// </summary>
        public static NamedEffect DeserializeStyles(string text)
        {
            using (var sw = new StringReader(text))
            using (var json = new JsonTextReader(sw))
            {
                return StyleJsonReader.ReadLabelOptions(json, new UnknownValueHandler());
            }
        }

        public static string SerializeStyles(NamedEffect effect, FontStyle2 defaultFont)
        {
            var value = PassThroughDocument(effect, defaultFont);

            using (var sw = new StringWriter())
            {
                // The JSON writer is disposed before ToString is read, so its buffered output is
                // flushed into the StringWriter first.
                using (var json = new JsonTextWriter(sw))
                {
                    StyleJsonWriter.WriteLabelOptions(json, value);
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// A null list gives null; otherwise each entry becomes a new StyleEntry2 that copies its
        /// indent, text and alignment.
        /// </summary>
        public static List<StyleEntry2> ToNamedStyleEntries(IReadOnlyList<IAlignmentData> entries)
        {
            return entries?.Select(op => new StyleEntry2 { Indent = op.Indent, Text = op.Text, Alignment = op.Alignment }).ToList();
        }

        /// <summary>
        /// A null list gives null; otherwise every listed field is copied into a new CellStyleData,
        /// one for each entry.
        /// </summary>
        public static List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> ToStyleEntries(IReadOnlyList<IStyleData> entries)
        {
            return entries?.Select(op => new GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData
            {
                IndentLevel = op.IndentLevel, BorderWeight = op.BorderWeight, Rotation = op.Rotation, FontFamily = op.FontFamily, WrapText = op.WrapText, Opacity = op.Opacity, FontColor = op.FontColor, NumberFormat = op.NumberFormat, IsBold = op.IsBold, FontSize = op.FontSize, Fill = op.Fill, Pattern = op.Pattern, FontName = op.FontName
            }).ToList();
        }

        /// <summary>
        /// Returns the same ColumnSpec instance, unchanged.
        /// </summary>
        public static ColumnSpec PassThroughStyles(ColumnSpec spec)
        {
            return spec;
        }

        /// <summary>
        /// Returns effect as it is; null in gives null out.
        /// </summary>
        public static NamedEffect PassThroughDocument(NamedEffect effect, FontStyle2 defaultFont)
        {
            return effect == null ? null : effect;
        }

        /// <summary>
        /// Builds a new list, so adding or removing entries in the result does not change the
        /// source list; a null input gives null.
        /// </summary>
        public static IReadOnlyList<StyleEntry2> CopyNamedStyles(IReadOnlyList<StyleEntry2> entries)
        {
            return entries?.ToList();
        }

        /// <summary>
        /// Calls SyncCells on the spec before returning that same instance; a null spec is skipped
        /// and null is returned.
        /// </summary>
        public static ColumnSpec FinalizeStyles(ColumnSpec spec)
        {
            spec?.SyncCells();
            return spec;
        }

        /// <summary>
        /// Builds a new list, just like CopyNamedStyles; a null input gives null.
        /// </summary>
        public static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> CopyStyleEntries(IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> entries)
        {
            return entries?.ToList();
        }
    }
}
