using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using Newtonsoft.Json;
using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
// ReSharper disable LocalizableElement

namespace GrapeCity.Documents.Excel
{
    internal static class StyleWriter
    {
        public const int BorderIndexOffset = 10000000;
        public const int StyleIndexOffset = 20000000;
        public const int FillIndexOffset = 30000000;

        public const string NameKey = "name";

        public const string BorderStyleKey = "borderStyle";

        public const string BorderColorKey = "borderColor";

        public const string BorderWidthKey = "borderWidth";

        public const string StyleKey = "style";

        public const string BackColorKey = "backColor";

        public const string ForeColorKey = "foreColor";

        public const string HAlignKey = "hAlign";

        public const string VAlignKey = "vAlign";

        public const string FontKey = "font";

        public const string ThemeFontKey = "themeFont";

        public const string QuotePrefixKey = "quotePrefix";

        public const string FormatterKey = "formatter";

        public const string BorderLeftKey = "borderLeft";

        public const string BorderTopKey = "borderTop";

        public const string BorderRightKey = "borderRight";

        public const string BorderBottomKey = "borderBottom";

        public const string BorderHorizontalKey = "borderHorizontal";

        public const string BorderVerticalKey = "borderVertical";

        public const string LockedKey = "locked";

        public const string HiddenKey = "hidden";

        public const string TextIndentKey = "textIndent";

        public const string IsVerticalTextKey = "isVerticalText";

        public const string WordWrapKey = "wordWrap";

        public const string ShrinkToFitKey = "shrinkToFit";

        public const string ValidatorKey = "validator";

        public const string TabStopKey = "tabStop";

        public const string TextDecorationKey = "textDecoration";

        public const string ColorKey = "color";

        public const string ThemeFontValueKey = "themeFont";

        public const string DefaultDataNodeKey = "defaultDataNode";

        public const string TextOrientationKey = "textOrientation";

        public const string NamedStylesKey = "namedStyles";

        public const string SizeKey = "size";

        public const string SpansKey = "spans";

        public const string RowKey = "row";

        public const string ColKey = "col";

        public const string RowCountKey = "rowCount";

        public const string ColCountKey = "colCount";

        public const string ColumnCountKey = "columnCount";

        public static double Divide(double dividend, double divisor)
        {
            return dividend / divisor;
        }

        public static double ToPoints(double value, double dpi)
        {
            // Converts a length at the given dots per inch to points, for example 96 at 96 dpi
            // gives 72.
            return value * 72 / dpi;
        }

        public static string GetThemeColorName(int themeIndex, double tint)
        {
            string text = "";
            switch (themeIndex)
            {
                case 0:
                    text = "Background 1";
                    break;
                case 1:
                    text = "Text 1";
                    break;
                case 2:
                    text = "Background 2";
                    break;
                case 3:
                    text = "Text 2";
                    break;
                case 4:
                    text = "Accent 1";
                    break;
                case 5:
                    text = "Accent 2";
                    break;
                case 6:
                    text = "Accent 3";
                    break;
                case 7:
                    text = "Accent 4";
                    break;
                case 8:
                    text = "Accent 5";
                    break;
                case 9:
                    text = "Accent 6";
                    break;
                case 10:
                    text = "Hyperlink";
                    break;
                case 11:
                    text = "Followed Hyperlink";
                    break;
            }

            if (text != "")
            {
                if (tint == 0)
                {
                    return text;
                }

                // The tint is written as a rounded percentage. Theme 4 with tint -0.25 gives
                // "Accent 1 -25", and with tint 0 gives "Accent 1". An index outside 0 to 11
                // yields an empty string whatever the tint.
                return text = text + " " + Math.Round(tint * 100.0).ToString(InvariantFormats.e);
            }

            return "";
        }

        public static string ToCssRgb(Color2 color, double tint)
        {
            var tinted = ColorScheme2.ApplyTint(color, tint);
            var alpha = tinted.ff;
            // Alpha 0 is treated like 255 and written as opaque rgb, so a fully transparent color
            // gets no rgba form.
            if (alpha == 255 || alpha == 0)
            {
                return "rgb(" + tinted.fc + "," + tinted.fd + "," + tinted.fe + ")";
            }

            // Alpha is written as a fraction of 255, so alpha 128 gives about 0.502.
            return "rgba(" + tinted.fc + "," + tinted.fd + "," + tinted.fe + "," + (alpha / 255.0).ToString(InvariantFormats.e) + ")";
        }

        public static string ToHexColor(Color2 color, double tint)
        {
            var tinted = ColorScheme2.ApplyTint(color, tint);
            // An opaque color gives #rrggbb. Any other alpha is put first, as #aarrggbb.
            if (tinted.ff == 255)
            {
                return $"#{tinted.fc:x2}{tinted.fd:x2}{tinted.fe:x2}";
            }

            return $"#{tinted.ff:x2}{tinted.fc:x2}{tinted.fd:x2}{tinted.fe:x2}";
        }

        public static ExcelColor ParseColorInfo(string text)
        {
            return ExcelColor.FromString(text);
        }

        public static HorizontalAlignment ToHorizontalAlignment(int value)
        {
            // Unknown codes map to General, and General itself has code 3, so this numbering is
            // not in enum order.
            HorizontalAlignment result = HorizontalAlignment.General;
            switch (value)
            {
                case 3:
                    result = HorizontalAlignment.General;
                    break;
                case 0:
                    result = HorizontalAlignment.Left;
                    break;
                case 1:
                    result = HorizontalAlignment.Center;
                    break;
                case 2:
                    result = HorizontalAlignment.Right;
                    break;
                case 4:
                    result = HorizontalAlignment.CenterContinuous;
                    break;
                case 5:
                    result = HorizontalAlignment.Distributed;
                    break;
            }

            return result;
        }

        public static int FromHorizontalAlignment(HorizontalAlignment alignment)
        {
            // Alignments missing from the switch, such as Justify and Fill, map to 0, the code for
            // Left.
            int result = 0;
            switch (alignment)
            {
                case HorizontalAlignment.General:
                    result = 3;
                    break;
                case HorizontalAlignment.Left:
                    result = 0;
                    break;
                case HorizontalAlignment.Center:
                    result = 1;
                    break;
                case HorizontalAlignment.Right:
                    result = 2;
                    break;
                case HorizontalAlignment.CenterContinuous:
                    result = 4;
                    break;
                case HorizontalAlignment.Distributed:
                    result = 5;
                    break;
            }

            return result;
        }

        public static VerticalAlignment ToVerticalAlignment(int value)
        {
            // Unknown codes map to Top.
            VerticalAlignment result = VerticalAlignment.Top;
            switch (value)
            {
                case 0:
                    result = VerticalAlignment.Top;
                    break;
                case 1:
                    result = VerticalAlignment.Center;
                    break;
                case 2:
                    result = VerticalAlignment.Bottom;
                    break;
            }

            return result;
        }

        public static int FromVerticalAlignment(VerticalAlignment alignment)
        {
            // Vertical alignments other than Top, Center and Bottom map to 0, the code for Top.
            int result = 0;
            switch (alignment)
            {
                case VerticalAlignment.Top:
                    result = 0;
                    break;
                case VerticalAlignment.Center:
                    result = 1;
                    break;
                case VerticalAlignment.Bottom:
                    result = 2;
                    break;
            }

            return result;
        }

        public static BorderLineStyle ToBorderLineStyle(int value)
        {
            // Codes outside 0 to 13 map to None.
            BorderLineStyle result = BorderLineStyle.None;
            switch (value)
            {
                case 0:
                    result = BorderLineStyle.None;
                    break;
                case 1:
                    result = BorderLineStyle.Thin;
                    break;
                case 2:
                    result = BorderLineStyle.Medium;
                    break;
                case 3:
                    result = BorderLineStyle.Dashed;
                    break;
                case 4:
                    result = BorderLineStyle.Dotted;
                    break;
                case 5:
                    result = BorderLineStyle.Thick;
                    break;
                case 6:
                    result = BorderLineStyle.Double;
                    break;
                case 7:
                    result = BorderLineStyle.Hair;
                    break;
                case 8:
                    result = BorderLineStyle.MediumDashed;
                    break;
                case 9:
                    result = BorderLineStyle.DashDot;
                    break;
                case 10:
                    result = BorderLineStyle.MediumDashDot;
                    break;
                case 11:
                    result = BorderLineStyle.DashDotDot;
                    break;
                case 12:
                    result = BorderLineStyle.MediumDashDotDot;
                    break;
                case 13:
                    result = BorderLineStyle.SlantDashDot;
                    break;
            }

            return result;
        }

        public static int FromBorderLineStyle(BorderLineStyle lineStyle)
        {
            int result = 0;
            switch (lineStyle)
            {
                case BorderLineStyle.None:
                    result = 0;
                    break;
                case BorderLineStyle.Thin:
                    result = 1;
                    break;
                case BorderLineStyle.Medium:
                    result = 2;
                    break;
                case BorderLineStyle.Dashed:
                    result = 3;
                    break;
                case BorderLineStyle.Dotted:
                    result = 4;
                    break;
                case BorderLineStyle.Thick:
                    result = 5;
                    break;
                case BorderLineStyle.Double:
                    result = 6;
                    break;
                case BorderLineStyle.Hair:
                    result = 7;
                    break;
                case BorderLineStyle.MediumDashed:
                    result = 8;
                    break;
                case BorderLineStyle.DashDot:
                    result = 9;
                    break;
                case BorderLineStyle.MediumDashDot:
                    result = 10;
                    break;
                case BorderLineStyle.DashDotDot:
                    result = 11;
                    break;
                case BorderLineStyle.MediumDashDotDot:
                    result = 12;
                    break;
                case BorderLineStyle.SlantDashDot:
                    result = 13;
                    break;
            }

            return result;
        }

        public static string EscapeJsonString(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled first. Otherwise the backslashes added for quotes and line
            // breaks would be doubled again.
            text = text.Replace("\\", "\\\\").Replace("\"", "\\\"");
            text = text.Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");

            // The remaining control characters are dropped rather than escaped. Tab, line feed and
            // carriage return were already turned into two-character escapes above, so only their
            // escaped forms survive.
            text = Regex.Replace(text, "[\u0000-\u0009]|[\u000B-\u001F]", string.Empty, RegexOptions.CultureInvariant);

            return text;
        }

        /// <summary>
        /// The ampersand is replaced first so the entities added by the later replacements are not
        /// escaped a second time.
        /// </summary>
        public static string EscapeXmlString(string text)
        {
            return text
                   .Replace("&", "&amp;")
                   .Replace("'", "&apos;")
                   .Replace("\"", "&quot;")
                   .Replace(">", "&gt;")
                   .Replace("<", "&lt;");
        }

        /// <summary>
        /// The detector and the pattern cover only control characters 0x00 to 0x1F, the first two
        /// hex digits of each code being fixed at 00.
        /// </summary>
        private static readonly Regex EscapedCharDetector =
            new Regex("_x00[0-1][0-9A-Fa-f]_");

        /// <summary>
        /// Group 1 catches an escape whose leading underscore was itself escaped as _x005F. Such a
        /// sequence is restored to its literal code text instead of being decoded to a character.
        /// </summary>
        private static readonly Regex EscapedCharPattern =
            new Regex("(_x005[fF])?_x00([0-1][0-9A-Fa-f])_");

        private static readonly string[] EscapedCharCodes = new string[]
        {
            "_x0000_", "_x0001_", "_x0002_", "_x0003_", "_x0004_", "_x0005_", "_x0006_", "_x0007_", "_x0008_", "_x0009_",
            "_x000a_", "_x000b_", "_x000c_", "_x000d_", "_x000e_", "_x000f_", "_x0010_", "_x0011_", "_x0012_", "_x0013_",
            "_x0014_", "_x0015_", "_x0016_", "_x0017_", "_x0018_", "_x0019_", "_x001a_", "_x001b_", "_x001c_", "_x001d_",
            "_x001e_", "_x001f_"
        };

        public static string DecodeEscapedText(string text)
        {
            if (!string.IsNullOrEmpty(text) && EscapedCharDetector.IsMatch(text))
            {
                // Only runs the slower replace when the cheap detector finds at least one escape
                // code, so plain text is returned unchanged.
                return EscapedCharPattern.Replace(text, DecodeEscapeMatch);
            }

            return text;
        }

        public static string DecodeEscapeMatch(Match match)
        {
            Group escapePrefix = match.Groups[1];
            Capture code = match.Groups[2];
            // "_x005F_x000A_" becomes the literal text "_x000A_", not a line feed.
            if (!string.IsNullOrEmpty(escapePrefix.Value) && !string.IsNullOrEmpty(code.Value))
            {
                return "_x00" + code.Value + "_";
            }

            if (!string.IsNullOrEmpty(code.Value))
            {
                // Group 2 holds two hex digits below 0x20, so "_x0009_" becomes a tab character.
                return Convert.ToString((char)int.Parse(code.Value, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.InvariantCulture));
            }

            return null;
        }

        /// <summary>
        /// Fills missing border edges in place. A null format or a null border leaves everything
        /// unchanged.
        /// </summary>
        public static void EnsureBorders(CellFormat3 format)
        {
            FillMissingBorders(format);
        }

        private static void FillMissingBorders(CellFormat3 format)
        {
            if (format == null || format.Border == null)
            {
                return;
            }

            // An edge whose color flags byte is zero counts as missing. It becomes a white RGB
            // color with no line and all color parts marked, so later writers see a complete edge.
            if ((byte)format.Border.LeftBorder.Color.Flags == 0)
            {
                format.Border.LeftBorder.Color.Value = Color2.f(byte.MaxValue, byte.MaxValue, byte.MaxValue).fl;
                format.Border.LeftBorder.Color.Kind = ColorKind.RGB;
                format.Border.LeftBorder.LineStyle = BorderLineStyle.None;
                format.Border.LeftBorder.Color.Flags = ColorParts.All;
            }

            if ((byte)format.Border.RightBorder.Color.Flags == 0)
            {
                format.Border.RightBorder.Color.Value = Color2.f(byte.MaxValue, byte.MaxValue, byte.MaxValue).fl;
                format.Border.RightBorder.Color.Kind = ColorKind.RGB;
                format.Border.RightBorder.LineStyle = BorderLineStyle.None;
                format.Border.RightBorder.Color.Flags = ColorParts.All;
            }

            if ((byte)format.Border.TopBorder.Color.Flags == 0)
            {
                format.Border.TopBorder.Color.Value = Color2.f(byte.MaxValue, byte.MaxValue, byte.MaxValue).fl;
                format.Border.TopBorder.Color.Kind = ColorKind.RGB;
                format.Border.TopBorder.LineStyle = BorderLineStyle.None;
                format.Border.TopBorder.Color.Flags = ColorParts.All;
            }

            if ((byte)format.Border.BottomBorder.Color.Flags == 0)
            {
                format.Border.BottomBorder.Color.Value = Color2.f(byte.MaxValue, byte.MaxValue, byte.MaxValue).fl;
                format.Border.BottomBorder.Color.Kind = ColorKind.RGB;
                format.Border.BottomBorder.LineStyle = BorderLineStyle.None;
                format.Border.BottomBorder.Color.Flags = ColorParts.All;
            }
        }

        public static void WriteDataValidations(Worksheet3 sheet, JsonStreamWriter2 writer, List<CellFormat3> formats)
        {
            DataValidation3 copy = null;
            writer.StartArray();
            foreach (DataValidation3 rule in ((ValidationCollection)(object)sheet.Shapes2).Rules)
            {
                // Formulas are formatted onto a clone, so the rule stored on the sheet is never
                // changed by writing.
                copy = rule.Clone();
                // The formula text replaces the stored form only when formatting yields a
                // non-empty string. Otherwise the clone keeps its own formula.
                if (rule.Formula1Internal != null && rule.Formula1Internal.IsFormula)
                {
                    string formula1 = rule.FormatFormula(FormulaSlot.Formula1, FormulaFormat.General, null, null);
                    if (!string.IsNullOrEmpty(formula1))
                    {
                        copy.SetFormula(FormulaSlot.Formula1, formula1);
                    }
                }

                if (rule.Formula2Internal != null && rule.Formula2Internal.IsFormula)
                {
                    string formula2 = rule.FormatFormula(FormulaSlot.Formula2, FormulaFormat.General, null, null);
                    if (!string.IsNullOrEmpty(formula2))
                    {
                        copy.SetFormula(FormulaSlot.Formula2, formula2);
                    }
                }

                WriteValidationRule(copy, writer);
            }

            writer.EndArray();
        }

        public static void WriteStyleTables(Worksheet3 sheet, SheetRanges2 ranges, JsonStreamWriter2 writer, List<CellFormat3> formats)
        {
            var written = new HashSet<string>();
            writer.StartArray();
            // Cell, row and column tables share one written-key set and are written in that order,
            // so an earlier scope wins on a duplicate key.
            WriteStyleTable(sheet, ranges.Cells.GroupByValue(), writer, formats, RangeScope.Cell, written);
            WriteStyleTable(sheet, ranges.Rows.GroupByValue(), writer, formats, RangeScope.Row, written);
            WriteStyleTable(sheet, ranges.Columns.GroupByValue(), writer, formats, RangeScope.Column, written);
            writer.EndArray();
        }

        private static void WriteStyleTable(Worksheet3 sheet, IDictionary<string, IntervalList> entries, JsonStreamWriter2 writer,
            List<CellFormat3> formats, RangeScope scope, HashSet<string> written)
        {
            foreach (var entry in entries)
            {
                // Keys are split on '-'. Only the inner parts hold indices; the first and last
                // parts are skipped. A key with fewer than three parts carries no index and is
                // ignored.
                string[] parts = entry.Key.Split('-');
                // The same key can appear in the cell, row and column tables, and only its first
                // occurrence is written.
                if (parts.Length < 3 || written.Contains(entry.Key))
                {
                    continue;
                }

                written.Add(entry.Key);
                FormatRecord record = new FormatRecord();
                record.Name = entry.Key;
                ColumnSpec cellType = null;
                StyleOverride overrides = null;
                for (int i = 1; i < parts.Length - 1; i++)
                {
                    if (string.IsNullOrEmpty(parts[i]))
                    {
                        continue;
                    }

                    int index = int.Parse(parts[i]);
                    // The index range selects the table. Below 10000000 it is a cell format. The
                    // range from 10000000 to 20000000 is a hyperlink, looked up only when it falls
                    // inside the link list. From 20000000 to 30000000 it is a cell type. From
                    // 30000000 upward it is a style override. For example, 20000003 selects cell
                    // type 3 of the current scope.
                    if (index < 10000000)
                    {
                        CellFormat3 format = formats[index];
                        // Any border edge with no color parts gets white, no-line defaults before
                        // writing, which changes the shared format list in place.
                        EnsureBorders(format);
                        // When a key holds several format indices, the last one wins.
                        record.Format = format;
                    }
                    else if (index < 20000000)
                    {
                        int linkIndex = index - 10000000;
                        IHyperlinkCollection links = sheet.CellData2;
                        if (linkIndex >= 0 && linkIndex < links.Links.Count)
                        {
                            _ = links.Links[linkIndex];
                        }
                    }
                    else if (index < 30000000)
                    {
                        int specIndex = index - 20000000;
                        if (scope == RangeScope.Cell)
                            cellType = sheet.CellStyles.Cells.ValueAt(specIndex);
                        else if (scope == RangeScope.Row)
                            cellType = sheet.CellStyles.Rows.ValueAt(specIndex);
                        else if (scope == RangeScope.Column) cellType = sheet.CellStyles.Columns.ValueAt(specIndex);
                    }
                    else
                    {
                        int overrideIndex = index - 30000000;
                        if (scope == RangeScope.Cell)
                            overrides = sheet.CellFills.Cells.ValueAt(overrideIndex);
                        else if (scope == RangeScope.Row)
                            overrides = sheet.CellFills.Rows.ValueAt(overrideIndex);
                        else if (scope == RangeScope.Column) overrides = sheet.CellFills.Columns.ValueAt(overrideIndex);
                    }
                }

                WriteStyleRecord(sheet.Workbook2, record, writer, cellType, overrides);
            }
        }

        public static void WriteRangeJson(CellRange4 range, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            writer.WriteProperty("row", range.Row);
            writer.WriteProperty("col", range.Column);
            writer.WriteProperty("rowCount", range.RowCount);
            writer.WriteProperty("colCount", range.ColumnCount);
            writer.EndObject();
        }

        public static void WriteCellFormat(WorkbookDocument workbook, CellFormat3 format, JsonStreamWriter2 writer, bool isCell = false, FontStyle2 cellFont = null)
        {
            if (format == null)
            {
                return;
            }

            if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null)
            {
                WriteFontProperties(workbook.RenderContext.Layout, format.Font, writer, true, isCell, cellFont);
                if ((format.Font.Flags & FontParts.Color) == FontParts.Color)
                {
                    WriteColorProperty(workbook, "foreColor", format.Font.Color, writer, false, false, true);
                }
            }

            if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && format.Fill != null)
            {
                if ((object)format.Fill is PatternFillStyle)
                {
                    PatternFillStyle fill = (object)format.Fill as PatternFillStyle;
                    WriteFontFill(workbook, fill, writer);
                }
            }

            if ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode && format.FormatCode != null)
            {
                writer.WriteProperty("formatter", format.FormatCode);
            }

            if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border && format.Border != null)
            {
                WriteBorderBlock(workbook, format.Border, writer);
            }

            if ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment && format.Alignment != null)
            {
                WriteAlignment(format.Alignment, writer);
            }
        }

        public static void WriteStyleRecord(WorkbookDocument workbook, FormatRecord record, JsonStreamWriter2 writer, ColumnSpec cellType = null, StyleOverride overrides = null)
        {
            writer.StartObject();
            if (!string.IsNullOrEmpty(record.Name))
            {
                writer.WriteProperty("name", record.Name);
            }

            CellFormat3 format = record.Format;
            if (format != null)
            {
                WriteFormatProperties(workbook, format, writer, false, false, overrides?.WorksheetOverlay);
            }

            CellTypeSerializer.WriteCellType(workbook, cellType, writer);
            CellOptionsSerializer.WriteOptions(writer, overrides);
            writer.EndObject();
        }

        internal static void WriteFormatProperties(WorkbookDocument workbook, CellFormat3 sourceFormat, JsonStreamWriter2 writer, bool overGrid = false, bool testStyle = false, IWorksheetStyleData styleData = null)
        {
            ISheetCore names = workbook.RenderContext.Layout;
            if ((sourceFormat.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && sourceFormat.Fill != null)
            {
                WriteFill(workbook, sourceFormat.Fill, writer);
            }

            if ((sourceFormat.AppliedFlags & StyleParts.Font) == StyleParts.Font && sourceFormat.Font != null)
            {
                WriteFontProperties(names, sourceFormat.Font, writer, testStyle, false, null, overGrid);
                if ((sourceFormat.Font.Flags & FontParts.Color) == FontParts.Color)
                {
                    WriteColorProperty(workbook, "foreColor", sourceFormat.Font.Color, writer, false, false, false);
                }

                if (sourceFormat.Font.Scheme != ThemeFont.None)
                {
                    writer.WriteProperty("themeFont", sourceFormat.Font.Scheme == ThemeFont.Major ? "Headings" : "Body");
                }
            }

            // With the border part applied but no border object present, a border with every
            // feature set is created and stored back on the format before writing.
            if ((sourceFormat.AppliedFlags & StyleParts.Border) == StyleParts.Border)
            {
                if (sourceFormat.Border == null)
                {
                    sourceFormat.Border = new CellBorders();
                    sourceFormat.Border.SetAllFeatures();
                }

                WriteBorderBlock(workbook, sourceFormat.Border, writer);
            }

            if ((sourceFormat.AppliedFlags & StyleParts.Protection) == StyleParts.Protection &&
                (sourceFormat.Protection.Modified & ProtectionState.Locked) == ProtectionState.Locked)
            {
                writer.WriteProperty("locked", sourceFormat.Protection.IsLocked);
            }

            if ((sourceFormat.AppliedFlags & StyleParts.Protection) == StyleParts.Protection &&
                (sourceFormat.Protection.Modified & ProtectionState.Hidden) == ProtectionState.Hidden)
            {
                writer.WriteProperty("hidden", sourceFormat.Protection.IsHidden);
            }

            // The alignment is completed the same way, which also changes the format that was
            // passed in.
            if ((sourceFormat.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment)
            {
                if (sourceFormat.Alignment == null)
                {
                    sourceFormat.Alignment = new CellAlignment2();
                    sourceFormat.Alignment.SetAllFeatures();
                }

                WriteAlignment(sourceFormat.Alignment, writer);
            }

            if ((sourceFormat.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                // Without worksheet style data, a missing or empty format code is written as
                // "General". With it, the formatter is rebuilt from the style data and written as
                // raw JSON.
                if (styleData == null)
                {
                    if (String.IsNullOrEmpty(sourceFormat.FormatCode))
                    {
                        writer.WriteProperty("formatter", "General");
                    }
                    else
                    {
                        writer.WriteProperty("formatter", sourceFormat.FormatCode);
                    }
                }
                else
                {
                    // Value is left null, so only the version, type, name and extra data of the
                    // style data reach the formatter.
                    var formatterEntry = new GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleEntry
                    {
                        Record = new GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleRecord
                        {
                            Version = styleData.Version,
                            Type = styleData.Type,
                            Value = null,
                            Name = styleData.Name,
                            Extra = styleData.Extra
                        }
                    };

                    // The Newtonsoft writer must be disposed before its text is read, so the inner
                    // using block closes before ToString is called.
                    using (var textWriter = new StringWriter())
                    {
                        using (var jsonWriter = new JsonTextWriter(textWriter))
                        {
                            StyleJsonConverter.WriteFormatterValue(jsonWriter, formatterEntry);
                        }

                        writer.WritePropertyName("formatter");
                        writer.WriteRawContent(textWriter.ToString());
                        writer.EndProperty();
                    }
                }
            }

            if (sourceFormat.AppliedFlags.HasFlag(StyleParts.QuotePrefix))
            {
                writer.WriteProperty("quotePrefix", sourceFormat.QuotePrefix);
            }
        }

        public static void WriteStyleBlock(WorkbookDocument workbook, CellFormat3 format, JsonStreamWriter2 writer, StyleOverride dataFormat = null)
        {
            ISheetCore names = workbook.RenderContext.Layout;
            writer.WritePropertyName("style");
            writer.StartObject();
            if (format != null)
            {
                if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && format.Fill != null)
                {
                    if ((object)format.Fill is PatternFillStyle)
                    {
                        WriteSolidFill(workbook, (object)format.Fill as PatternFillStyle, writer);
                    }
                }

                if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null)
                {
                    WriteFontProperties(names, format.Font, writer);
                    if ((format.Font.Flags & FontParts.Color) == FontParts.Color)
                    {
                        WriteColorProperty(workbook, "foreColor", format.Font.Color, writer, false, false, false);
                    }

                    if (format.Font.Scheme != ThemeFont.None)
                    {
                        writer.WriteProperty("themeFont", format.Font.Scheme == ThemeFont.Major ? "Headings" : "Body");
                    }
                }

                if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border && format.Border != null)
                {
                    WriteBorderBlock(workbook, format.Border, writer);
                }

                if ((format.AppliedFlags & StyleParts.Protection) == StyleParts.Protection && (format.Protection.Modified & ProtectionState.Locked) == ProtectionState.Locked)
                {
                    writer.WriteProperty("locked", format.Protection.IsLocked);
                }

                if ((format.AppliedFlags & StyleParts.Protection) == StyleParts.Protection && (format.Protection.Modified & ProtectionState.Hidden) == ProtectionState.Hidden)
                {
                    writer.WriteProperty("hidden", format.Protection.IsHidden);
                }

                if ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment && format.Alignment != null)
                {
                    WriteAlignment(format.Alignment, writer);
                }

                // The style block leaves out a "General" format code, which WriteFormatProperties
                // would write.
                if ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode && format.FormatCode != null && format.FormatCode != "General")
                {
                    writer.WriteProperty("formatter", format.FormatCode);
                }
            }

            CellOptionsSerializer.WriteOptions(writer, dataFormat);
            writer.EndObject();
            writer.EndProperty();
        }

        private static void WriteValidationRule(DataValidation3 rule, JsonStreamWriter2 writer)
        {
            if (rule == null)
            {
                return;
            }

            try
            {
                new DataValidationSerializer().WriteValidation(rule, writer);
            }
            catch (InvalidFormulaException ex)
            {
                // Wraps the serializer's error with the rule's range so the failing validation can
                // be found.
                throw new InvalidFormulaException("The data validation's formula in " + rule.Range2 +
                                                  " is invalid! [" + ex.Message + "]");
            }
        }

        public static void EnsureFormatCode(CellFormat3 label)
        {
            if ((label.AppliedFlags & StyleParts.FormatCode) != StyleParts.FormatCode)
            {
                // Formats with no applied format code are given "General" and marked as applied,
                // which changes the format in place.
                label.FormatCode = "General";
                label.AppliedFlags |= StyleParts.FormatCode;
            }
        }

        public static void WriteSolidFill(WorkbookDocument nc, PatternFillStyle bgrdColor, JsonStreamWriter2 jPut)
        {
            if (bgrdColor != null)
            {
                if (bgrdColor.PatternType == FillPattern.None)
                {
                    jPut.WriteProperty("backColor", (string)null);
                }
                else
                {
                    WriteColorProperty(nc, "backColor", bgrdColor.Background, jPut, false, true);
                }
            }
        }

        public static void WriteFill(WorkbookDocument nc, StyleBase bgrdColor, JsonStreamWriter2 jPut)
        {
            if (bgrdColor == null)
            {
                return;
            }

            if ((object)bgrdColor is PatternFillStyle patternFill)
            {
                PatternFillStyle bActual = patternFill;
                if (bActual.PatternType == FillPattern.None)
                {
                    jPut.WriteProperty("backColor", (string)null);
                    return;
                }

                // A solid fill becomes a plain color string. Any other pattern becomes an object
                // holding the pattern type number and both colors.
                if (bActual.PatternType == FillPattern.Solid)
                {
                    WriteColorProperty(nc, "backColor", bActual.Background, jPut);
                    return;
                }

                jPut.WritePropertyName("backColor");
                jPut.StartObject();
                jPut.WriteProperty("type", Convert.ToInt32(ToPattern(bActual.PatternType)));
                WriteColorProperty(nc, "backgroundColor", bActual.Background, jPut);
                WriteColorProperty(nc, "patternColor", bActual.Foreground, jPut);
                jPut.EndObject();
            }
            else if ((object)bgrdColor is GradientFillStyle gradient)
            {
                // Gradient types other than Linear and Path write nothing.
                switch (gradient.FillType)
                {
                    case GradientFillType.Linear:
                        jPut.WritePropertyName("backColor");
                        jPut.StartObject();
                        jPut.WriteProperty("degree", gradient.Degree);
                        WriteGradientStops(nc, jPut, gradient);
                        jPut.EndObject();
                        break;
                    case GradientFillType.Path:
                        jPut.WritePropertyName("backColor");
                        jPut.StartObject();
                        jPut.WriteProperty("type", "path");
                        jPut.WriteProperty("left", gradient.Left);
                        jPut.WriteProperty("top", gradient.Top);
                        jPut.WriteProperty("right", gradient.Right);
                        jPut.WriteProperty("bottom", gradient.Bottom);
                        WriteGradientStops(nc, jPut, gradient);
                        jPut.EndObject();
                        break;
                }
            }
        }

        public static Pattern ToPattern(FillPattern inFillPattern)
        {
            // Pattern names differ between the two models. For example, MediumGray is Gray50 and
            // LightTrellis is CrissCross. Unknown patterns become None.
            return inFillPattern switch
            {
                FillPattern.DarkVertical => Pattern.Vertical,
                FillPattern.DarkUp => Pattern.Up,
                FillPattern.None => Pattern.None,
                FillPattern.Solid => Pattern.Solid,
                FillPattern.MediumGray => Pattern.Gray50,
                FillPattern.DarkGray => Pattern.Gray75,
                FillPattern.LightGray => Pattern.Gray25,
                FillPattern.DarkHorizontal => Pattern.Horizontal,
                FillPattern.DarkDown => Pattern.Down,
                FillPattern.DarkGrid => Pattern.Checker,
                FillPattern.DarkTrellis => Pattern.SemiGray75,
                FillPattern.LightHorizontal => Pattern.LightHorizontal,
                FillPattern.LightVertical => Pattern.LightVertical,
                FillPattern.LightDown => Pattern.LightDown,
                FillPattern.LightUp => Pattern.LightUp,
                FillPattern.LightGrid => Pattern.Grid,
                FillPattern.LightTrellis => Pattern.CrissCross,
                FillPattern.Gray125 => Pattern.Gray16,
                FillPattern.Gray0625 => Pattern.Gray8,
                _ => Pattern.None,
            };
        }

        public static FillPattern FromPattern(Pattern inFillPattern)
        {
            switch (inFillPattern)
            {
                case Pattern.Vertical:
                    return FillPattern.DarkVertical;
                case Pattern.Up:
                    return FillPattern.DarkUp;
                case Pattern.None:
                    return FillPattern.None;
                case Pattern.Horizontal:
                    return FillPattern.DarkHorizontal;
                case Pattern.Gray75:
                    return FillPattern.DarkGray;
                case Pattern.Gray50:
                    return FillPattern.MediumGray;
                case Pattern.Gray25:
                    return FillPattern.LightGray;
                case Pattern.Down:
                    return FillPattern.DarkDown;
                // Automatic reads back as Solid. The two gradient patterns have no fill pattern
                // and read back as None.
                case Pattern.Automatic:
                    return FillPattern.Solid;
                case Pattern.Solid:
                    return FillPattern.Solid;
                case Pattern.Checker:
                    return FillPattern.DarkGrid;
                case Pattern.SemiGray75:
                    return FillPattern.DarkTrellis;
                case Pattern.LightHorizontal:
                    return FillPattern.LightHorizontal;
                case Pattern.LightVertical:
                    return FillPattern.LightVertical;
                case Pattern.LightDown:
                    return FillPattern.LightDown;
                case Pattern.LightUp:
                    return FillPattern.LightUp;
                case Pattern.Grid:
                    return FillPattern.LightGrid;
                case Pattern.CrissCross:
                    return FillPattern.LightTrellis;
                case Pattern.Gray16:
                    return FillPattern.Gray125;
                case Pattern.Gray8:
                    return FillPattern.Gray0625;
                case Pattern.LinearGradient:
                    return FillPattern.None;
                case Pattern.RectangularGradient:
                    return FillPattern.None;
                default:
                    return FillPattern.None;
            }
        }

        private static void WriteGradientStops(WorkbookDocument workbook, JsonStreamWriter2 writer, GradientFillStyle gradient)
        {
            writer.WritePropertyName("stops");
            writer.StartArray();
            foreach (GradientStop5 stop in gradient.Stops)
            {
                writer.StartObject();
                writer.WriteProperty("position", stop.Position);
                WriteColorProperty(workbook, "color", stop.Color, writer);
                writer.EndObject();
            }

            writer.EndArray();
        }

        public static void WriteFontFill(WorkbookDocument workbook, PatternFillStyle bgrdColor, JsonStreamWriter2 writer)
        {
            // The method returns early unless the fill reports IsEmpty as true. When it does go
            // on, an explicit None pattern is checked first, then the background color, then the
            // foreground color as the source of backColor.
            if (bgrdColor == null || !bgrdColor.IsEmpty)
            {
                return;
            }

            if (((bgrdColor.Flags & FillParts.PatterType) == FillParts.PatterType) && (bgrdColor.PatternType == FillPattern.None))
            {
                writer.WriteProperty("backColor", (string)null);
            }
            else if ((bgrdColor.Flags & FillParts.Background) == FillParts.Background)
            {
                WriteColorProperty(workbook, "backColor", bgrdColor.Background, writer, false, true, true);
            }
            else if ((bgrdColor.Flags & FillParts.Foreground) == FillParts.Foreground)
            {
                WriteColorProperty(workbook, "backColor", bgrdColor.Foreground, writer, false, true, true);
            }
        }

        public static void WriteColorProperty(WorkbookDocument parentJPO, string name, ExcelColor color, JsonStreamWriter2 jPut, bool mbThemeAsJSON = false,
            bool mbDefaultIsRGB = true, bool mbInStyle = false)
        {
            ISheetCore names = parentJPO.RenderContext.Layout;
            // A theme color is written either as a CSS rgb string resolved through the workbook
            // theme or as a readable name such as "Accent 1 -25". Colors whose kind matches none
            // of these branches write nothing.
            if (color.Kind == ColorKind.Theme)
            {
                if (mbThemeAsJSON)
                {
                    Color2 cRGB = parentJPO.RenderContext.Styles.ThemeSettings.ColorScheme[(ThemeColor)color.Value];
                    jPut.WriteProperty(name, ToCssRgb(cRGB, color.Tint));
                }
                else
                {
                    jPut.WriteProperty(name, GetThemeColorName(color.Value, color.Tint));
                }
            }
            else if (color.Kind == ColorKind.RGB)
            {
                jPut.WriteProperty(name, ToCssRgb(Color2.b(color.Value), color.Tint));
            }
            else if (color.Kind == ColorKind.Index)
            {
                // The tint goes both into the indexed-color lookup and into ToCssRgb.
                Color2 cRGB = names.GetIndexedColor(color.Value, color.Tint);
                jPut.WriteProperty(name, ToCssRgb(cRGB, color.Tint));
            }
            else if (color.Kind == ColorKind.Auto)
            {
                // An automatic color resolves to one of two fixed defaults chosen by
                // mbDefaultIsRGB, with no tint.
                jPut.WriteProperty(name, ToCssRgb(mbDefaultIsRGB ? DefaultColorSource.a : DefaultColorSource.b, 0));
            }
        }

        public static void WriteColorFormatProperty(WorkbookDocument parentJPO, string name, IColorFormat color, JsonStreamWriter2 jPut, bool mbThemeAsJSON = false,
            bool mbDefaultIsRGB = true, bool mbInStyle = false)
        {
            var sheetTheme = parentJPO.RenderContext.Layout;
            if (color.ColorType == SolidColorType.Theme)
            {
                if (mbThemeAsJSON)
                {
                    Color2 cRGB = parentJPO.RenderContext.Styles.ThemeSettings.ColorScheme[color.ObjectThemeColor];
                    jPut.WriteProperty(name, ToCssRgb(cRGB, color.TintAndShade));
                }
                else
                {
                    jPut.WriteProperty(name, GetThemeColorName((int)color.ObjectThemeColor, color.TintAndShade));
                }
            }
            else if (color.ColorType == SolidColorType.RGB)
            {
                jPut.WriteProperty(name, ToCssRgb(Color2.b(color.RGB.ToArgb()), color.TintAndShade));
            }
            else if (color.ColorType == SolidColorType.Automatic)
            {
                jPut.WriteProperty(name, ToCssRgb(mbDefaultIsRGB ? DefaultColorSource.a : DefaultColorSource.b, 0));
            }
            else if (!mbInStyle)
            {
                jPut.WriteProperty(name, default(string));
            }
        }

        public static void WriteFontProperties(ISheetCore sheet, FontStyle2 sourceFont, JsonStreamWriter2 writer, bool testStyle = false, bool testCell = false, FontStyle2 cellFmt = null,
            bool ssOverGrid = false, bool noOutput = false)
        {
            // The font is cloned so the merge below never changes the caller's font.
            FontStyle2 font = sourceFont.Clone();
            // The bitwise & evaluates both flags, and the base font is merged in only when both
            // are set. The cell font is preferred. Without one, and when not over the grid, the
            // sheet's style 0 is used.
            if (testStyle & testCell)
            {
                FontStyle2 baseFont = cellFmt;
                if (!ssOverGrid && baseFont == null)
                {
                    baseFont = sheet.GetCellStyle(0).Font;
                }

                font.Merge(baseFont, false);
            }

            string fontText = "";
            int decoration;
            if ((font.Flags & FontParts.Italic) == FontParts.Italic)
            {
                fontText += font.Italic ? "italic" : "normal";
            }

            if ((font.Flags & FontParts.Bold) == FontParts.Bold)
            {
                fontText += font.Bold ? " bold" : " normal";
            }

            // The size is left out only in style mode with a non-positive size, so a cell font
            // always states a size.
            if (!testStyle || font.Size > 0)
            {
                fontText = fontText + " " + font.Size.ToString(InvariantFormats.e) + "pt";
            }

            if (!string.IsNullOrEmpty(font.Name))
            {
                // Names that contain a space are quoted. For an italic, bold, 11 pt "Calibri
                // Light" the shorthand is "italic bold 11pt 'Calibri Light'".
                fontText = fontText + " " + ((font.Name.IndexOf(" ", StringComparison.Ordinal) > 0)
                        ? "'" + font.Name + "'"
                        : font.Name);
            }
            else if (!testStyle && !ssOverGrid)
            {
                CellFormat3 format = sheet.GetCellStyle(0);
                fontText = fontText + " " + ((format.Font.Name.IndexOf(" ", StringComparison.Ordinal) > 0)
                        ? "'" + format.Font.Name + "'"
                        : format.Font.Name);
            }

            if ((font.Flags & FontParts.Family) == FontParts.Family)
            {
                var familyName = ToFontFamilyName(font.Family);
                if (familyName != null)
                {
                    fontText = fontText + "," + familyName;
                }
            }

            if (!string.IsNullOrEmpty(fontText))
            {
                writer.WriteProperty("font", fontText);
            }

            if (!noOutput)
            {
                if ((font.Flags & FontParts.Italic) == FontParts.Italic)
                {
                    writer.WriteProperty("fontStyle", font.Italic ? "italic" : "normal");
                }

                if ((font.Flags & FontParts.Bold) == FontParts.Bold)
                {
                    writer.WriteProperty("fontWeight", font.Bold ? "bold" : "normal");
                }

                if (!testStyle || font.Size > 0)
                {
                    writer.WriteProperty("fontSize", font.Size.ToString(InvariantFormats.e) + "pt");
                }

                if (!string.IsNullOrEmpty(font.Name))
                {
                    writer.WriteProperty("fontFamily", font.Name);
                }
                else if (!testStyle && !ssOverGrid)
                {
                    CellFormat3 format2 = sheet.GetCellStyle(0);
                    writer.WriteProperty("fontFamily", format2.Font.Name);
                }
            }

            // textDecoration is a bit set: 1 for underline, including the accounting kinds, 2 for
            // strike-through and 8 for double underline. Double underline sets only 8.
            decoration = 0;
            if (font.Underline != UnderlineType.None)
            {
                if (font.Underline == UnderlineType.Single || font.Underline == UnderlineType.SingleAccounting ||
                    font.Underline == UnderlineType.DoubleAccounting)
                {
                    decoration |= 1;
                }
                else if (font.Underline == UnderlineType.Double)
                {
                    decoration |= 8;
                }
            }

            if (font.Strike)
            {
                decoration |= 2;
            }

            // A zero is still written when the underline part is flagged, so a cleared underline
            // is not lost.
            if (decoration > 0 || (font.Flags & FontParts.Underline) == FontParts.Underline)
            {
                writer.WriteProperty("textDecoration", decoration);
            }
        }

        /// <summary>
        /// Same shorthand as WriteFontProperties without its style-mode and over-grid rules. Size
        /// is added only when positive, and a missing name falls back to the sheet's style 0.
        /// </summary>
        public static string BuildFontString(ISheetCore sheet, FontStyle2 f)
        {
            string text = "";
            if ((f.Flags & FontParts.Italic) == FontParts.Italic)
            {
                text += f.Italic ? "italic" : "normal";
            }

            if ((f.Flags & FontParts.Bold) == FontParts.Bold)
            {
                text += f.Bold ? " bold" : " normal";
            }

            if (f.Size > 0)
            {
                text = text + " " + f.Size.ToString(InvariantFormats.e) + "pt";
            }

            if (!string.IsNullOrEmpty(f.Name))
            {
                text = text + " " + ((f.Name.IndexOf(" ", StringComparison.Ordinal) > 0)
                                        ? "'" + f.Name + "'"
                                        : f.Name);
            }
            else
            {
                CellFormat3 format = sheet.GetCellStyle(0);
                text = text + " " + ((format.Font.Name.IndexOf(" ", StringComparison.Ordinal) > 0)
                                        ? "'" + format.Font.Name + "'"
                                        : format.Font.Name);
            }

            if ((f.Flags & FontParts.Family) == FontParts.Family)
            {
                var familyName = ToFontFamilyName(f.Family);
                if (familyName != null)
                {
                    text = text + "," + familyName;
                }
            }

            return text;
        }

        /// <summary>
        /// Despite the name, the size is still added when it is positive. The only difference from
        /// BuildFontString is that there is no fallback font name.
        /// </summary>
        public static string BuildFontStringNoSize(FontStyle2 f)
        {
            string text = "";
            if ((f.Flags & FontParts.Italic) == FontParts.Italic)
            {
                text += f.Italic ? "italic" : "normal";
            }

            if ((f.Flags & FontParts.Bold) == FontParts.Bold)
            {
                text += f.Bold ? " bold" : " normal";
            }

            if (f.Size > 0)
            {
                text = text + " " + f.Size.ToString(InvariantFormats.e) + "pt";
            }

            if (!string.IsNullOrEmpty(f.Name))
            {
                text = text + " " + ((f.Name.IndexOf(" ", StringComparison.Ordinal) > 0)
                                        ? "'" + f.Name + "'"
                                        : f.Name);
            }

            if ((f.Flags & FontParts.Family) == FontParts.Family)
            {
                var familyName = ToFontFamilyName(f.Family);
                if (familyName != null)
                {
                    text = text + "," + familyName;
                }
            }

            return text;
        }

        /// <summary>
        /// Family codes 1 to 5 map to generic CSS families. Any other code yields null, so nothing
        /// is appended.
        /// </summary>
        public static string ToFontFamilyName(int family)
        {
            string result = null;
            switch (family)
            {
                case 1:
                    result = "serif";
                    break;
                case 2:
                    result = "sans-serif";
                    break;
                case 3:
                    result = "monospace";
                    break;
                case 4:
                    result = "cursive";
                    break;
                case 5:
                    result = "fantasy";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Unknown names map to 0, which ToFontFamilyName turns back into no family.
        /// </summary>
        public static int FromFontFamilyName(string family)
        {
            int result = 0;
            switch (family)
            {
                case "serif":
                    result = 1;
                    break;
                case "sans-serif":
                    result = 2;
                    break;
                case "monospace":
                    result = 3;
                    break;
                case "cursive":
                    result = 4;
                    break;
                case "fantasy":
                    result = 5;
                    break;
            }

            return result;
        }

        internal static void WriteBorders(WorkbookDocument workbook, CellBorders borders, JsonStreamWriter2 writer)
        {
            WriteBorderStyles(workbook, borders, writer);
        }

        private static void WriteBorderStyles(WorkbookDocument nc, CellBorders bordersFmt, JsonStreamWriter2 jPut)
        {
            if ((bordersFmt.EdgeFlags & BorderEdges.Left) == BorderEdges.Left && (byte)bordersFmt.LeftBorder.PartFlags != 0)
            {
                jPut.WritePropertyName("borderLeft");
                WriteBorderStyle(nc, bordersFmt.LeftBorder, jPut);
                jPut.EndProperty();
            }

            if ((bordersFmt.EdgeFlags & BorderEdges.Top) == BorderEdges.Top && (byte)bordersFmt.TopBorder.PartFlags != 0)
            {
                jPut.WritePropertyName("borderTop");
                WriteBorderStyle(nc, bordersFmt.TopBorder, jPut);
                jPut.EndProperty();
            }

            if ((bordersFmt.EdgeFlags & BorderEdges.Right) == BorderEdges.Right && (byte)bordersFmt.RightBorder.PartFlags != 0)
            {
                jPut.WritePropertyName("borderRight");
                WriteBorderStyle(nc, bordersFmt.RightBorder, jPut);
                jPut.EndProperty();
            }

            if ((bordersFmt.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom && (byte)bordersFmt.BottomBorder.PartFlags != 0)
            {
                jPut.WritePropertyName("borderBottom");
                WriteBorderStyle(nc, bordersFmt.BottomBorder, jPut);
                jPut.EndProperty();
            }

            if ((bordersFmt.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal && (byte)bordersFmt.HorizontalBorder.PartFlags != 0)
            {
                jPut.WritePropertyName("borderHorizontal");
                WriteBorderStyle(nc, bordersFmt.HorizontalBorder, jPut);
                jPut.EndProperty();
            }

            if ((bordersFmt.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical && (byte)bordersFmt.VerticalBorder.PartFlags != 0)
            {
                jPut.WritePropertyName("borderVertical");
                WriteBorderStyle(nc, bordersFmt.VerticalBorder, jPut);
                jPut.EndProperty();
            }
        }

        private static void WriteBorderStyle(WorkbookDocument workbook, BorderEdge edge, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            // A None line is written as width 0 with no color or style. Other styles get a
            // CSS-like name and a width of 1, 2 or 3.
            if (edge.LineStyle == BorderLineStyle.None)
            {
                writer.WriteProperty("borderWidth", 0);
            }
            else
            {
                WriteColorProperty(workbook, "borderColor", edge.Color, writer, false, false, true);
                writer.WriteProperty("borderStyle", ToBorderStyleName(edge.LineStyle));
                writer.WriteProperty("borderWidth", GetBorderWidth(edge.LineStyle));
            }

            writer.EndObject();
        }

        private static int GetBorderWidth(BorderLineStyle lineStyle)
        {
            return lineStyle switch
            {
                BorderLineStyle.None => 1, // narrow
                BorderLineStyle.Hair => 1, // narrow            
                BorderLineStyle.DashDotDot => 1, // narrow     
                BorderLineStyle.DashDot => 1, // narrow         
                BorderLineStyle.Dotted => 1, // narrow        
                BorderLineStyle.Dashed => 1, // narrow        
                BorderLineStyle.Thin => 1, // narrow            
                BorderLineStyle.MediumDashDotDot => 2, // medium
                BorderLineStyle.SlantDashDot => 2, // medium    
                BorderLineStyle.MediumDashDot => 2, // medium   
                BorderLineStyle.MediumDashed => 2, // medium    
                BorderLineStyle.Medium => 2, // medium           
                BorderLineStyle.Thick => 3, // thick
                BorderLineStyle.Double => 3, // thick
                _ => 1,
            };
        }

        public static void WriteBorderBlock(WorkbookDocument workbook, CellBorders borders, JsonStreamWriter2 writer)
        {
            if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left && (byte)borders.LeftBorder.PartFlags != 0)
            {
                writer.WritePropertyName("borderLeft");
                WriteBorderColorStyle(workbook, borders.LeftBorder, writer);
                writer.EndProperty();
            }

            if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top && (byte)borders.TopBorder.PartFlags != 0)
            {
                writer.WritePropertyName("borderTop");
                WriteBorderColorStyle(workbook, borders.TopBorder, writer);
                writer.EndProperty();
            }

            if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right && (byte)borders.RightBorder.PartFlags != 0)
            {
                writer.WritePropertyName("borderRight");
                WriteBorderColorStyle(workbook, borders.RightBorder, writer);
                writer.EndProperty();
            }

            if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom && (byte)borders.BottomBorder.PartFlags != 0)
            {
                writer.WritePropertyName("borderBottom");
                WriteBorderColorStyle(workbook, borders.BottomBorder, writer);
                writer.EndProperty();
            }

            if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal && (byte)borders.HorizontalBorder.PartFlags != 0)
            {
                writer.WritePropertyName("borderHorizontal");
                WriteBorderColorStyle(workbook, borders.HorizontalBorder, writer);
                writer.EndProperty();
            }

            if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical && (byte)borders.VerticalBorder.PartFlags != 0)
            {
                writer.WritePropertyName("borderVertical");
                WriteBorderColorStyle(workbook, borders.VerticalBorder, writer);
                writer.EndProperty();
            }

            // Both diagonals share DiagonalBorder. Each is written only when its own edge flag and
            // its own boolean are set.
            if ((borders.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown && borders.DiagonalDown && (byte)borders.DiagonalBorder.PartFlags != 0)
            {
                writer.WritePropertyName("diagonalDown");
                WriteBorderColorStyle(workbook, borders.DiagonalBorder, writer);
                writer.EndProperty();
            }

            if ((borders.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp && borders.DiagonalUp && (byte)borders.DiagonalBorder.PartFlags != 0)
            {
                writer.WritePropertyName("diagonalUp");
                WriteBorderColorStyle(workbook, borders.DiagonalBorder, writer);
                writer.EndProperty();
            }
        }

        /// <summary>
        /// Writes the edge as a color plus the numeric style code from FromBorderLineStyle, unlike
        /// WriteBorderStyle, which writes a name and a width.
        /// </summary>
        public static void WriteBorderColorStyle(WorkbookDocument workbook, BorderEdge edge, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            WriteColorProperty(workbook, "color", edge.Color, writer, false, false, false);
            writer.WriteProperty("style", FromBorderLineStyle(edge.LineStyle));
            writer.EndObject();
        }

        private static string ToBorderStyleName(BorderLineStyle lineStyle)
        {
            string result = "solid";
            switch (lineStyle)
            {
                case BorderLineStyle.Dashed:
                    result = "dashed";
                    break;
                case BorderLineStyle.Dotted:
                    result = "dotted";
                    break;
                case BorderLineStyle.Thick:
                    result = "thick";
                    break;
                case BorderLineStyle.Double:
                    result = "double";
                    break;
                case BorderLineStyle.Hair:
                    result = "hair";
                    break;
                case BorderLineStyle.MediumDashed:
                    result = "mediumDashed";
                    break;
                case BorderLineStyle.DashDot:
                    result = "dashDot";
                    break;
                case BorderLineStyle.MediumDashDot:
                    result = "mediumDashDot";
                    break;
                case BorderLineStyle.DashDotDot:
                    result = "dashDotDot";
                    break;
                case BorderLineStyle.MediumDashDotDot:
                    result = "mediumDashDotDot";
                    break;
                case BorderLineStyle.SlantDashDot:
                    result = "slantedDashDot";
                    break;
                case BorderLineStyle.Medium:
                    result = "medium";
                    break;
                case BorderLineStyle.Thin:
                    result = "thin";
                    break;
                case BorderLineStyle.None:
                    result = "empty";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Unknown or null names fall back to Thin.
        /// </summary>
        public static BorderLineStyle ParseBorderStyle(string styleName)
        {
            BorderLineStyle result = BorderLineStyle.Thin;
            switch (styleName)
            {
                case "empty":
                    result = BorderLineStyle.None;
                    break;
                case "hair":
                    result = BorderLineStyle.Hair;
                    break;
                case "slantedDashDot":
                    result = BorderLineStyle.SlantDashDot;
                    break;
                case "dotted":
                    result = BorderLineStyle.Dotted;
                    break;
                case "mediumDashDot":
                    result = BorderLineStyle.MediumDashDot;
                    break;
                case "mediumDashDotDot":
                    result = BorderLineStyle.MediumDashDotDot;
                    break;
                case "dashDotDot":
                    result = BorderLineStyle.DashDotDot;
                    break;
                case "mediumDashed":
                    result = BorderLineStyle.MediumDashed;
                    break;
                case "dashDot":
                    result = BorderLineStyle.DashDot;
                    break;
                case "medium":
                    result = BorderLineStyle.Medium;
                    break;
                case "dashed":
                    result = BorderLineStyle.Dashed;
                    break;
                case "thick":
                    result = BorderLineStyle.Thick;
                    break;
                case "thin":
                    result = BorderLineStyle.Thin;
                    break;
                case "double":
                    result = BorderLineStyle.Double;
                    break;
            }

            return result;
        }

        public static void WriteAlignment(CellAlignment2 information, JsonStreamWriter2 jPut)
        {
            if ((information.AppliedFlags & CellAlignmentParts.HAlignment) == CellAlignmentParts.HAlignment)
            {
                jPut.WriteProperty("hAlign", FromHorizontalAlignment(information.HorizontalAlign));
            }

            if ((information.AppliedFlags & CellAlignmentParts.VAlignment) == CellAlignmentParts.VAlignment)
            {
                jPut.WriteProperty("vAlign", FromVerticalAlignment(information.VerticalAlign));
            }

            if ((information.AppliedFlags & CellAlignmentParts.Indent) == CellAlignmentParts.Indent)
            {
                jPut.WriteProperty("textIndent", information.IndentLevel);
            }

            // Justify and distributed alignment always write wordWrap true, whatever the wrap flag
            // holds.
            if (information.HorizontalAlign == HorizontalAlignment.Justify ||
                information.HorizontalAlign == HorizontalAlignment.Distributed ||
                information.VerticalAlign == VerticalAlignment.Justify ||
                information.VerticalAlign == VerticalAlignment.Distributed)
            {
                jPut.WriteProperty("wordWrap", true);
            }
            else if ((information.AppliedFlags & CellAlignmentParts.WrapText) == CellAlignmentParts.WrapText)
            {
                jPut.WriteProperty("wordWrap", information.WrapText);
            }

            if ((information.AppliedFlags & CellAlignmentParts.ShrinkToFit) == CellAlignmentParts.ShrinkToFit)
            {
                jPut.WriteProperty("shrinkToFit", information.ShrinkToFit);
            }

            if ((information.AppliedFlags & CellAlignmentParts.TextRotation) == CellAlignmentParts.TextRotation)
            {
                // A rotation of 255 marks vertical stacked text and ends the method, so no
                // textOrientation is written.
                if (information.TextRotation == 255.0)
                {
                    jPut.WriteProperty("isVerticalText", true);
                    return;
                }

                if (information.TextRotation != 0.0)
                {
                    // Rotations above 90 are turned into negative angles: 135 gives -45. Values
                    // from 1 to 90 are written as they are.
                    if (information.TextRotation > 90.0)
                    {
                        jPut.WriteProperty("textOrientation", (int)(-information.TextRotation + 90.0));
                        return;
                    }

                    jPut.WriteProperty("textOrientation", (int)information.TextRotation);
                }
            }
        }

        public static void WriteRangeRecord(CellRange4 range, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            writer.WritePropertyName("row");
            writer.WriteValue(range.Row);
            writer.EndProperty();
            writer.WritePropertyName("col");
            writer.WriteValue(range.Column);
            writer.EndProperty();
            writer.WritePropertyName("rowCount");
            writer.WriteValue(range.RowCount);
            writer.EndProperty();
            writer.WritePropertyName("colCount");
            writer.WriteValue(range.ColumnCount);
            writer.EndProperty();
            writer.EndObject();
        }

        public static void WritePlacement(ShapeBase shape, JsonStreamWriter2 jPut)
        {
            switch (shape.ObjectPlacement)
            {
                // MoveAndSize is the viewer default, so nothing is written. Each weaker placement
                // writes only the flags it turns off.
                case Placement.MoveAndSize:
                    break;
                case Placement.Move:
                    jPut.WriteProperty("dynamicSize", false);
                    break;
                case Placement.FreeFloating:
                    jPut.WriteProperty("dynamicMove", false);
                    jPut.WriteProperty("dynamicSize", false);
                    break;
            }
        }

        public static Placement ToPlacement(bool dynamicMove, bool dynamicSize)
        {
            Placement result = Placement.MoveAndSize;
            // Switching off resizing gives Move, and also switching off moving gives FreeFloating.
            // Moving off with resizing on still gives MoveAndSize.
            if (!dynamicSize)
            {
                result = Placement.Move;
                if (!dynamicMove)
                {
                    result = Placement.FreeFloating;
                }
            }

            return result;
        }

        public static void WriteShapeBounds(AnchoredShape anchor, double scaleX, double scaleY, JsonStreamWriter2 writer)
        {
            double x = 0.0;
            double y = 0.0;
            double width = 0.0;
            double height = 0.0;
            if (anchor is RangeSegment)
            {
                var twoCellAnchor = (RangeSegment)(object)anchor;
                // A two-cell anchor gives the size as the far corner minus the near corner, both
                // scaled. A one-cell anchor takes its size from the EMU extent, converted without
                // the scale.
                x = twoCellAnchor.Geometry.Width * scaleX;
                y = twoCellAnchor.Geometry.Height * scaleY;
                width = twoCellAnchor.Connector.Width * scaleX - x;
                height = twoCellAnchor.Connector.Height * scaleY - y;
            }
            else
            {
                var oneCellAnchor = (SizedSegment)(object)anchor;
                x = oneCellAnchor.Group.Width * scaleX;
                y = oneCellAnchor.Group.Height * scaleY;
                width = FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(oneCellAnchor.Connector.Low));
                height = FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(oneCellAnchor.Connector.High));
            }

            writer.WriteProperty("x", x);
            writer.WriteProperty("y", y);
            writer.WriteProperty("width", width);
            writer.WriteProperty("height", height);
        }

        public static string StripFormulaPrefix(string formula)
        {
            if (!formula.StartsWith("=", StringComparison.Ordinal))
            {
                return formula;
            }

            return formula.Substring(1);
        }

        public static int ToOperatorCode(ValidationOperator2 op)
        {
            // Between and NotBetween have no code here and give -1, as does any other operator. In
            // this numbering GreaterThanOrEqual is 3 and LessThan is 4.
            int result = -1;
            switch (op)
            {
                case ValidationOperator2.Equal:
                    result = 0;
                    break;
                case ValidationOperator2.NotEqual:
                    result = 1;
                    break;
                case ValidationOperator2.GreaterThan:
                    result = 2;
                    break;
                case ValidationOperator2.LessThan:
                    result = 4;
                    break;
                case ValidationOperator2.GreaterThanOrEqual:
                    result = 3;
                    break;
                case ValidationOperator2.LessThanOrEqual:
                    result = 5;
                    break;
                case ValidationOperator2.Between:
                case ValidationOperator2.NotBetween:
                    break;
            }

            return result;
        }

        public static ValidationOperator2 FromOperatorCode(int code)
        {
            // Unknown codes fall back to Between. 6 and 7 decode to Between and NotBetween even
            // though ToOperatorCode never produces them.
            ValidationOperator2 result = ValidationOperator2.Between;
            switch (code)
            {
                case 6:
                    result = ValidationOperator2.Between;
                    break;
                case 7:
                    result = ValidationOperator2.NotBetween;
                    break;
                case 0:
                    result = ValidationOperator2.Equal;
                    break;
                case 1:
                    result = ValidationOperator2.NotEqual;
                    break;
                case 2:
                    result = ValidationOperator2.GreaterThan;
                    break;
                case 4:
                    result = ValidationOperator2.LessThan;
                    break;
                case 3:
                    result = ValidationOperator2.GreaterThanOrEqual;
                    break;
                case 5:
                    result = ValidationOperator2.LessThanOrEqual;
                    break;
            }

            return result;
        }

        public static int ToOperatorCodeAlt(ValidationOperator2 op)
        {
            // This alternate numbering swaps the comparison codes: LessThan is 2, LessThanOrEqual
            // 3, GreaterThan 4 and GreaterThanOrEqual 5.
            int result = -1;
            switch (op)
            {
                case ValidationOperator2.Equal:
                    result = 0;
                    break;
                case ValidationOperator2.NotEqual:
                    result = 1;
                    break;
                case ValidationOperator2.GreaterThan:
                    result = 4;
                    break;
                case ValidationOperator2.LessThan:
                    result = 2;
                    break;
                case ValidationOperator2.GreaterThanOrEqual:
                    result = 5;
                    break;
                case ValidationOperator2.LessThanOrEqual:
                    result = 3;
                    break;
                case ValidationOperator2.Between:
                case ValidationOperator2.NotBetween:
                    break;
            }

            return result;
        }

        public static ValidationOperator2 FromOperatorCodeAlt(int code)
        {
            // Unknown codes, including 6 and 7, fall back to Between.
            ValidationOperator2 result = ValidationOperator2.Between;
            switch (code)
            {
                case 0:
                    result = ValidationOperator2.Equal;
                    break;
                case 1:
                    result = ValidationOperator2.NotEqual;
                    break;
                case 2:
                    result = ValidationOperator2.LessThan;
                    break;
                case 4:
                    result = ValidationOperator2.GreaterThan;
                    break;
                case 3:
                    result = ValidationOperator2.LessThanOrEqual;
                    break;
                case 5:
                    result = ValidationOperator2.GreaterThanOrEqual;
                    break;
            }

            return result;
        }

        public static List<CellRange4> ReadRanges(Newtonsoft.Json.JsonTextReader jost)
        {
            List<CellRange4> list = new List<CellRange4>();
            // The depth is taken before the loop, so only the array's own end token stops it.
            // Range objects are consumed by ReadRangeObject.
            int depth = jost.Depth;
            while (jost.Read())
            {
                Newtonsoft.Json.JsonToken token = jost.TokenType;
                if (token == Newtonsoft.Json.JsonToken.EndArray && depth == jost.Depth)
                {
                    break;
                }

                if (token == Newtonsoft.Json.JsonToken.StartObject)
                {
                    CellRange4? range = ReadRangeObject(jost);
                    if (range.HasValue)
                    {
                        list.Add(range.GetValueOrDefault());
                    }
                }
            }

            return list;
        }

        public static CellRange4? ReadRangeFromDictionary(Dictionary<string, object> jsonData)
        {
            if (jsonData == null)
            {
                return null;
            }

            CellRange4 value = default(CellRange4);
            var enumerator = jsonData.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                switch (current.Key)
                {
                    case "row":
                        value.Row = Convert.ToInt32(current.Value, InvariantFormats.e);
                        break;
                    case "col":
                        value.Column = Convert.ToInt32(current.Value, InvariantFormats.e);
                        break;
                    case "rowCount":
                        value.RowCount = Convert.ToInt32(current.Value, InvariantFormats.e);
                        break;
                    case "colCount":
                        value.ColumnCount = Convert.ToInt32(current.Value, InvariantFormats.e);
                        break;
                }
            }

            // Keys other than the four range keys are ignored. Missing keys stay at the default of
            // 0 before Normalize.
            value.Normalize();
            return value;
        }

        public static CellRange4? ReadRangeObject(Newtonsoft.Json.JsonTextReader jost)
        {
            // Missing properties stay at -1 before Normalize. A null row or column becomes 0,
            // while a null count goes through Convert.ToInt32.
            int row = -1;
            int column = -1;
            int rowCount = -1;
            int columnCount = -1;
            while (jost.Read())
            {
                Newtonsoft.Json.JsonToken token = jost.TokenType;
                if (token == Newtonsoft.Json.JsonToken.EndObject)
                {
                    break;
                }

                if (token != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                switch (jost.Value as string)
                {
                    case "row":
                        jost.Read();
                        if (jost.Value != null)
                        {
                            row = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        }
                        else
                        {
                            row = 0;
                        }

                        break;
                    case "col":
                        jost.Read();
                        if (jost.Value != null)
                        {
                            column = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        }
                        else
                        {
                            column = 0;
                        }

                        break;
                    case "rowCount":
                        jost.Read();
                        rowCount = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        break;
                    case "colCount":
                        jost.Read();
                        columnCount = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        break;
                }
            }

            CellRange4 result = new CellRange4(row, column, rowCount, columnCount);
            result.Normalize();
            return result;
        }

        public static CellRange4? ReadRangeWithSheet(Newtonsoft.Json.JsonTextReader jost, out string sheetName)
        {
            // A null token gives a null range and a null sheet name without reading further.
            if (jost.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                sheetName = null;
                return null;
            }

            int row = -1;
            int column = -1;
            int rowCount = -1;
            int columnCount = -1;
            sheetName = null;
            while (jost.Read())
            {
                Newtonsoft.Json.JsonToken token = jost.TokenType;
                if (token == Newtonsoft.Json.JsonToken.EndObject)
                {
                    break;
                }

                if (token != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                switch (jost.Value as string)
                {
                    case "row":
                        jost.Read();
                        row = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        break;
                    case "col":
                        jost.Read();
                        column = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        break;
                    case "rowCount":
                        jost.Read();
                        rowCount = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        break;
                    case "colCount":
                        jost.Read();
                        columnCount = Convert.ToInt32(jost.Value, InvariantFormats.e);
                        break;
                    case "sheetName":
                        jost.Read();
                        sheetName = Convert.ToString(jost.Value, InvariantFormats.e);
                        break;
                }
            }

            // A range is returned only when both counts are positive. Otherwise the result is
            // null, although the object has still been consumed.
            if (rowCount > 0 && columnCount > 0)
            {
                CellRange4 result = new CellRange4(row, column, rowCount, columnCount);
                result.Normalize();
                return result;
            }

            return null;
        }

        internal static void SkipValue(Newtonsoft.Json.JsonTextReader jostReader)
        {
            // A string value is a single token already under the reader, so nothing more needs
            // skipping.
            if (jostReader.TokenType == Newtonsoft.Json.JsonToken.String)
            {
                return;
            }

            int depth = jostReader.Depth;
            while (jostReader.Read())
            {
                switch (jostReader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.EndObject:
                    case Newtonsoft.Json.JsonToken.EndArray:
                        if (depth == jostReader.Depth)
                        {
                            return;
                        }

                        break;
                }
            }
        }

        internal static void ReadObjectProperties(Dictionary<string, object> jsonData, Newtonsoft.Json.JsonTextReader jostReader)
        {
            if (jostReader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return;
            }

            int depth = jostReader.Depth;
            while (jostReader.Read())
            {
                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jostReader.Depth)
                {
                    break;
                }

                if (jostReader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                string key = jostReader.Value as string;
                jostReader.Read();
                // Nested objects become dictionaries and arrays become lists of dictionaries;
                // array items that are not objects are dropped. The "ranges" branch runs only for
                // a key whose value is neither an object nor an array.
                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    ReadObjectProperties(dictionary, jostReader);
                    // Dictionary.Add throws on a key that appears twice in the same object.
                    jsonData.Add(key, dictionary);
                }
                else if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                {
                    List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
                    ReadObjectArray(list, jostReader);
                    jsonData.Add(key, list);
                }
                else if (key == "ranges")
                {
                    jsonData.Add(key, ReadRanges(jostReader));
                }
                else
                {
                    jsonData.Add(key, jostReader.Value);
                }
            }
        }

        internal static void ReadDictionaryProperties(Dictionary<string, object> jsonData, Newtonsoft.Json.JsonTextReader jostReader)
        {
            if (jostReader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return;
            }

            int depth = jostReader.Depth;
            while (jostReader.Read())
            {
                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jostReader.Depth)
                {
                    break;
                }

                if (jostReader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                string key = jostReader.Value as string;
                jostReader.Read();
                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    ReadObjectProperties(dictionary, jostReader);
                    jsonData.Add(key, dictionary);
                }
                else if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                {
                    List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
                    ReadObjectArray(list, jostReader);
                    jsonData.Add(key, list);
                }
                else if (key == "ranges")
                {
                    jsonData.Add(key, ReadRanges(jostReader));
                }
                else
                {
                    jsonData.Add(key, jostReader.Value);
                }
            }
        }

        internal static void ReadObjectArray(List<Dictionary<string, object>> jsonData, Newtonsoft.Json.JsonTextReader jostReader)
        {
            if (jostReader.TokenType != Newtonsoft.Json.JsonToken.Null)
            {
                // Stops at the first end-array token. That is only safe because nested objects are
                // consumed whole by ReadObjectProperties.
                while (jostReader.Read() && jostReader.TokenType != Newtonsoft.Json.JsonToken.EndArray)
                {
                    if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                    {
                        Dictionary<string, object> dictionary = new Dictionary<string, object>();
                        ReadObjectProperties(dictionary, jostReader);
                        jsonData.Add(dictionary);
                    }
                }
            }
        }

        internal static string SerializeObjectJson(Newtonsoft.Json.JsonTextReader jostReader)
        {
            if (jostReader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("{");
            bool needsSeparator = false;
            int depth = jostReader.Depth;
            while (jostReader.Read())
            {
                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jostReader.Depth)
                {
                    stringBuilder.Append("}");
                    break;
                }

                if (needsSeparator)
                {
                    stringBuilder.Append(",");
                }

                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = jostReader.Value as string;
                    stringBuilder.Append("\"");
                    stringBuilder.Append(propertyName);
                    stringBuilder.Append("\"");
                    stringBuilder.Append(":");
                    jostReader.Read();
                    if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                    {
                        stringBuilder.Append(SerializeObjectJson(jostReader));
                    }
                    else if (propertyName == "ranges")
                    {
                        stringBuilder.Append(SerializeObjectJson(jostReader));
                    }
                    else
                    {
                        // Every scalar, numbers and booleans included, is written as a quoted
                        // string with no escaping.
                        stringBuilder.Append("\"");
                        stringBuilder.Append(jostReader.Value);
                        stringBuilder.Append("\"");
                    }

                    needsSeparator = true;
                }
            }

            return stringBuilder.ToString();
        }

        internal static string SerializeObjectKeys(Newtonsoft.Json.JsonTextReader jostReader)
        {
            if (jostReader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            StringBuilder stringBuilder = new StringBuilder();
            bool needsSeparator = false;
            int depth = jostReader.Depth;
            while (jostReader.Read())
            {
                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jostReader.Depth)
                {
                    break;
                }

                if (needsSeparator)
                {
                    // Produces a flat key such as "a_1|b_x", with nested objects written in place
                    // after their key and underscore.
                    stringBuilder.Append("|");
                }

                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = jostReader.Value as string;
                    stringBuilder.Append(propertyName);
                    stringBuilder.Append("_");
                    jostReader.Read();
                    if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                    {
                        stringBuilder.Append(SerializeObjectKeys(jostReader));
                    }
                    else if (propertyName == "ranges")
                    {
                        stringBuilder.Append(SerializeObjectKeys(jostReader));
                    }
                    else
                    {
                        stringBuilder.Append(jostReader.Value);
                    }

                    needsSeparator = true;
                }
            }

            return stringBuilder.ToString();
        }

        internal static List<int> ReadIntegerList(Newtonsoft.Json.JsonTextReader jostReader)
        {
            List<int> list = new List<int>();
            while (jostReader.Read() && jostReader.TokenType != Newtonsoft.Json.JsonToken.EndArray)
            {
                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.Integer)
                {
                    list.Add(Convert.ToInt32(jostReader.Value));
                }
            }

            return list;
        }

        /// <summary>
        /// Copies the next JSON value from the reader back into JSON text, recursing through
        /// objects and arrays. It returns null for a null or missing token.
        /// </summary>
        internal static string SerializeJsonValue(Newtonsoft.Json.JsonTextReader jostReader, bool bTokenAlreadyRead = false)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (!bTokenAlreadyRead)
            {
                jostReader.Read();
            }

            switch (jostReader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.None:
                case Newtonsoft.Json.JsonToken.Null:
                    return null;
                case Newtonsoft.Json.JsonToken.StartObject:
                    stringBuilder.Append("{");
                    break;
                case Newtonsoft.Json.JsonToken.StartArray:
                    stringBuilder.Append("[");
                    break;
                case Newtonsoft.Json.JsonToken.PropertyName:
                case Newtonsoft.Json.JsonToken.Undefined:
                case Newtonsoft.Json.JsonToken.EndObject:
                case Newtonsoft.Json.JsonToken.EndArray:
                case Newtonsoft.Json.JsonToken.EndConstructor:
                    // Reaching a property name, an end token or an undefined token here means the
                    // reader is not at the start of a value, so the method throws instead of
                    // guessing.
                    throw new Newtonsoft.Json.JsonReaderException(
                        string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected state: {0}.",
                            jostReader.TokenType), jostReader.Path, jostReader.LineNumber, jostReader.LinePosition, null);
                case Newtonsoft.Json.JsonToken.String:
                case Newtonsoft.Json.JsonToken.Date:
                    stringBuilder.Append("\"");
                    stringBuilder.Append(EscapeJsonString(jostReader.Value as string));
                    stringBuilder.Append("\"");
                    return stringBuilder.ToString();
                case Newtonsoft.Json.JsonToken.Integer:
                case Newtonsoft.Json.JsonToken.Float:
                case Newtonsoft.Json.JsonToken.Boolean:
                    // Numbers and booleans are appended through the default object-to-string
                    // conversion of the token value.
                    stringBuilder.Append(jostReader.Value);
                    return stringBuilder.ToString();
                case Newtonsoft.Json.JsonToken.Bytes:
                    // Byte tokens are written as their UTF-8 text with no quotes, so the bytes
                    // must already hold valid JSON.
                    stringBuilder.Append(Encoding.UTF8.GetString(jostReader.Value as byte[]));
                    return stringBuilder.ToString();
            }

            bool needsSeparator = false;
            int depth = jostReader.Depth;
            while (jostReader.Read())
            {
                // Depth is taken just after the opening token has been read. A token at or above
                // that depth is the matching close bracket, so it ends this value. Nested values
                // are consumed by the recursive calls below.
                if (depth >= jostReader.Depth)
                {
                    if (jostReader.TokenType == Newtonsoft.Json.JsonToken.EndArray)
                    {
                        stringBuilder.Append("]");
                    }
                    else if (jostReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                    {
                        stringBuilder.Append("}");
                    }

                    break;
                }

                if (needsSeparator)
                {
                    stringBuilder.Append(",");
                }

                if (jostReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = jostReader.Value as string;
                    stringBuilder.Append("\"");
                    stringBuilder.Append(propertyName);
                    stringBuilder.Append("\"");
                    stringBuilder.Append(":");
                    // The recursive call advances the reader itself to reach the value that
                    // follows the property name.
                    stringBuilder.Append(SerializeJsonValue(jostReader));
                    needsSeparator = true;
                }
                else if (jostReader.TokenType == Newtonsoft.Json.JsonToken.StartArray || jostReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // The opening token was already read by this loop, so the recursive call is
                    // told not to advance the reader again.
                    stringBuilder.Append(SerializeJsonValue(jostReader, true));
                    needsSeparator = true;
                }
            }

            return stringBuilder.ToString();
        }

        internal static Color2? GetThemeOrRgbColor(Worksheet3 formattingContext, ExcelColor color)
        {
            ISheetCore names = formattingContext.Workbook2.RenderContext.Layout;
            if (color.Kind == ColorKind.Theme)
            {
                // The tint is applied to every color kind. Automatic and other kinds give null, so
                // callers must handle a missing color.
                return ColorScheme2.ApplyTint(formattingContext.Workbook2.RenderContext.Styles.ThemeSettings.ColorScheme[(ThemeColor)color.Value], color.Tint);
            }

            if (color.Kind == ColorKind.RGB)
            {
                return ColorScheme2.ApplyTint(Color2.b(color.Value), color.Tint);
            }

            if (color.Kind == ColorKind.Index)
            {
                return ColorScheme2.ApplyTint(names.GetIndexedColor(color.Value, color.Tint), color.Tint);
            }

            return null;
        }

        internal static int ToErrorCode(CalcError error)
        {
            // Error codes follow a fixed numbering: #NULL! 0, #DIV/0! 7, #VALUE! 15, #REF! 23,
            // #NAME? 29, #NUM! 36, #N/A 42, plus 99 and 100 for the two newer errors. None and
            // unknown errors give -1.
            int result = -1;
            switch (error)
            {
                case CalcError.Null:
                    result = 0;
                    break;
                case CalcError.Div0:
                    result = 7;
                    break;
                case CalcError.Value:
                    result = 15;
                    break;
                case CalcError.Ref:
                    result = 23;
                    break;
                case CalcError.Name:
                    result = 29;
                    break;
                case CalcError.NA:
                    result = 42;
                    break;
                case CalcError.Num:
                    result = 36;
                    break;
                case CalcError.Spill:
                    result = 99;
                    break;
                case CalcError.Calc:
                    result = 100;
                    break;
                case CalcError.None:
                    break;
            }

            return result;
        }

        internal static void ParseFontShorthand(ref FontStyle2 font, string shorthand)
        {
            if (string.IsNullOrWhiteSpace(shorthand))
            {
                return;
            }

            string familyText = "";
            bool? italic = null;
            bool? bold = null;
            double? size = null;
            char[] separator = new char[1] { ' ' };
            // Tokens are split on spaces only. Any token not read as style, weight or size is
            // added to the family text, so a family list such as "Arial,sans-serif" stays
            // together.
            foreach (string token in shorthand.Split(separator, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token == "normal")
                {
                    // "normal" fills only a style or weight that is still unset, so "italic
                    // normal" stays italic.
                    italic ??= false;
                    bold ??= false;
                }
                else if (token == "italic")
                {
                    italic = true;
                }
                else if (token == "bold" || token == "bolder")
                {
                    bold = true;
                }
                else if (token.EndsWith("px", StringComparison.Ordinal) || token.EndsWith("pt", StringComparison.Ordinal))
                {
                    double? parsed = ParsePixelOrPointSize(token);
                    if (parsed.HasValue && !double.IsNaN(parsed.Value))
                    {
                        size = parsed;
                    }
                    else
                    {
                        // A px or pt token that does not parse as a size is kept as part of the
                        // family text.
                        familyText += token;
                        familyText += " ";
                    }
                }
                else if (int.TryParse(token, out var weight))
                {
                    // A numeric weight above 500 counts as bold, so 600 is bold and 500 is not.
                    bold = weight > 500;
                }
                else
                {
                    familyText += token;
                    familyText += " ";
                }
            }

            if (italic.HasValue)
            {
                font.Italic = italic.Value;
            }

            // The italic and bold parts are marked even when the shorthand did not state them.
            font.Flags |= FontParts.Italic;
            if (bold.HasValue)
            {
                font.Bold = bold.Value;
            }

            font.Flags |= FontParts.Bold;
            if (size.HasValue)
            {
                font.Size = size.Value;
                font.Flags |= FontParts.Size;
            }

            familyText = familyText.Trim();
            if (!string.IsNullOrEmpty(familyText))
            {
                string[] families = familyText.Split(',');
                if (families.Length >= 1)
                {
                    var fontName = families[0];
                    if (fontName.StartsWith("'", StringComparison.Ordinal) || fontName.StartsWith("\"", StringComparison.Ordinal))
                    {
                        // The first and last characters are removed on the assumption that the
                        // name is wrapped in matching quotes.
                        fontName = fontName.Substring(1, fontName.Length - 2);

                    }

                    if (!string.IsNullOrEmpty(fontName))
                    {
                        font.Name = fontName;
                        font.Flags |= FontParts.Name;
                    }

                    // A second comma-separated entry sets the generic family. Without one the
                    // family is reset to 0 but still flagged.
                    if (families.Length > 1)
                    {
                        var family = FromFontFamilyName(families[1]);
                        font.Family = family;
                        font.Flags |= FontParts.Family;
                    }
                    else
                    {
                        font.Family = 0;
                        font.Flags |= FontParts.Family;
                    }

                }
            }
        }

        internal static double? ParsePixelOrPointSize(string text)
        {
            double? result = default(double?);
            // Anything after a slash, such as a line height in "12pt/1.5", is ignored.
            int slashIndex = text.IndexOf("/", StringComparison.Ordinal);
            if (slashIndex != -1)
            {
                text = text.Substring(0, slashIndex);
            }

            if (text.IndexOf("px", StringComparison.Ordinal) > 0)
            {
                if (double.TryParse(text.Replace("px", ""),
                        System.Globalization.NumberStyles.Float, InvariantFormats.e, out var pixels))
                {
                    // A pixel size is passed through FormulaUtil.PointsToPixels with -1 as the
                    // second argument. A pt size is used as it is.
                    result = FormulaUtil.PointsToPixels(pixels, -1);
                }
            }
            else if (text.IndexOf("pt", StringComparison.Ordinal) > 0 &&
                     double.TryParse(text.Replace("pt", ""), System.Globalization.NumberStyles.Float, InvariantFormats.e,
                         out var points))
            {
                result = points;
            }

            return result;
        }

        internal static void ApplyUnderlineFlags(FontStyle2 font, int flags)
        {
            bool single = (flags & 1) == 1;
            bool strike = (flags & 2) == 2;
            bool doubleLine = (flags & 8) == 8;
            // Flags 0 clears the underline. Single and double are applied in that order, so 9 ends
            // as a double underline.
            if (flags == 0)
            {
                font.Underline = UnderlineType.None;
                font.Flags |= FontParts.Underline;
            }

            if (single)
            {
                font.Underline = UnderlineType.Single;
                font.Flags |= FontParts.Underline;
            }

            if (strike)
            {
                font.Strike = true;
                font.Flags |= FontParts.Strike;
            }

            if (doubleLine)
            {
                font.Underline = UnderlineType.Double;
                font.Flags |= FontParts.Underline;
            }
        }

        public static string FirstFontToken(string fontText)
        {
            var tokens = fontText.Split(' ');
            // String.Split always returns at least one element, so the first space-separated
            // token, possibly empty, is returned.
            if (tokens.Length >= 1)
            {
                return tokens[0];
            }

            return fontText;
        }

        internal static void ApplyThemeFont(ref FontStyle2 font, string themeFont)
        {
            // Only "Headings" and "Body" are understood. Any other value leaves the font
            // unchanged.
            if (!string.IsNullOrEmpty(themeFont))
            {
                if (themeFont == "Headings")
                {
                    font.Scheme = ThemeFont.Major;
                    font.Flags |= FontParts.Scheme;
                    return;
                }

                if (themeFont == "Body")
                {
                    font.Scheme = ThemeFont.Minor;
                    font.Flags |= FontParts.Scheme;
                }
            }
        }

        public static bool ParseFlag(object value)
        {
            // Strings accept "true"/"false" or an integer, and only 1 counts as true. Other types
            // and unparsable strings give false.
            if (value is string s)
            {
                if (Boolean.TryParse(s, out var bResult))
                    return bResult;
                if (Int32.TryParse(s, out var iResult))
                    return iResult == 1;
            }

            if (value is bool)
            {
                bool b = (bool)value;
                return b;
            }

            if (value is int)
            {
                int i = (int)value;
                return i == 1;
            }

            return false;

        }


        public static Tuple<int, int> GetShapeExtent(Worksheet3 sheet)
        {
            var shapes = sheet.Shapes;
            if ((object)shapes == null)
            {
                return new Tuple<int, int>(0, 0);
            }

            // Only resizable shapes count toward the extent, and comments count only while
            // visible.
            List<ShapeBase> list = shapes.Where((ShapeBase p) => p.CanResize && (!(p is CommentShape) || ((CommentShape)p).IsVisible3))
                .ToList<ShapeBase>();
            if (list.Count == 0)
            {
                return new Tuple<int, int>(0, 0);
            }

            double bottom = list.Max((ShapeBase p) => p.Height + p.Top);
            double right = list.Max((ShapeBase p) => p.Left + p.Width);
            // The extent is the one-based row and column holding the lowest and rightmost shape
            // edge. A sheet with no shapes, or none that qualify, gives (0, 0).
            int row = sheet.FindRowIndex(bottom, ExportFormat.Screen) + 1;
            int col = sheet.FindColumnIndex(right, ExportFormat.Screen) + 1;
            return new Tuple<int, int>(row, col);
        }

        public static Tuple<int, int> GetShapeCellSpan(Worksheet3 sheet, VmlShape shape)
        {
            // A null shape gives null instead of a tuple.
            if (shape == null)
            {
                return null;
            }

            double left = shape.Style.MarginLeft.Value;
            double width = shape.Style.Width.Value;
            double top = shape.Style.MarginTop.Value;
            double height = shape.Style.Height.Value;
            int col = sheet.FindRowIndex(top + height, ExportFormat.Screen) + 1;
            int row = sheet.FindColumnIndex(left + width, ExportFormat.Screen) + 1;
            return new Tuple<int, int>(col, row);
        }

        public static string ToDataUri(byte[] data, ImageFileFormat format = ImageFileFormat.png)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("data:");
            string mimeSubtype = format.ToString().ToLowerInvariant();
            // Format names follow MIME subtypes, so emf is written as x-emf and svg as svg+xml.
            if (mimeSubtype == "emf")
            {
                mimeSubtype = "x-emf";
            }

            if (mimeSubtype == "svg")
            {
                mimeSubtype = "svg+xml";
            }

            stringBuilder.Append("image/" + mimeSubtype + ";");
            stringBuilder.Append("base64,");
            stringBuilder.Append(Convert.ToBase64String(data));
            return stringBuilder.ToString();
        }

        public static ImageFileFormat ParseImageFormat(string dataUri)
        {
            var imageFormat = ImageFileFormat.png;
            var separatorIndex = dataUri.LastIndexOf(";", StringComparison.Ordinal);
            if (separatorIndex != -1 && dataUri.Contains("base64"))
            {
                // The subtype is taken from the text between the "data:image/" prefix and the last
                // semicolon. A missing semicolon or no "base64" marker, as well as an unknown
                // subtype, defaults to png.
                switch (dataUri.Substring(0, separatorIndex).Replace("data:image/", ""))
                {
                    case "jpg":
                        imageFormat = ImageFileFormat.jpg;
                        break;
                    case "jpeg":
                        imageFormat = ImageFileFormat.jpeg;
                        break;
                    case "png":
                        imageFormat = ImageFileFormat.png;
                        break;
                    case "emf":
                    case "x-emf":
                        imageFormat = ImageFileFormat.emf;
                        break;
                    case "gif":
                        imageFormat = ImageFileFormat.gif;
                        break;
                    case "wmf":
                        imageFormat = ImageFileFormat.wmf;
                        break;
                    case "svg":
                    case "svg+xml":
                        imageFormat = ImageFileFormat.svg;
                        break;

                    default:
                        imageFormat = ImageFileFormat.png;
                        break;
                }
            }

            return imageFormat;
        }

        public static double ParseOADate(string text)
        {
            // Reads the number inside a "/OADate(n)/" token. Text without that token gives -1.
            var regex = new Regex("/OADate\\((\\d+\\.?\\d*)\\)/", RegexOptions.CultureInvariant);
            Match match = regex.Match(text);
            if (match.Success)
            {
                return Convert.ToDouble(match.Groups[1].Value, InvariantFormats.e);
            }

            return -1.0;
        }

        /// <summary>
        /// Moves the reader past one JSON value, using the first token to decide which token ends
        /// the value.
        /// </summary>
        public static void SkipToEnd(Newtonsoft.Json.JsonTextReader jost, bool bSkip)
        {
            Newtonsoft.Json.JsonToken endType = Newtonsoft.Json.JsonToken.Null;
            // bSkip lets a recursive call treat the token already under the reader as its first
            // token instead of reading past it.
            while (bSkip || jost.Read())
            {
                bSkip = false;
                Newtonsoft.Json.JsonToken token = jost.TokenType;
                // endType starts as Null, so a null token met before any opening token also stops
                // the loop.
                if (token == endType)
                {
                    break;
                }

                switch (token)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        if (endType == Newtonsoft.Json.JsonToken.Null)
                        {
                            endType = Newtonsoft.Json.JsonToken.EndObject;
                        }
                        else
                        {
                            // A nested object or array is skipped whole by recursion, so its own
                            // closing token cannot end the outer skip early.
                            SkipToEnd(jost, true);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.StartArray:
                        if (endType == Newtonsoft.Json.JsonToken.Null)
                        {
                            endType = Newtonsoft.Json.JsonToken.EndArray;
                        }
                        else
                        {
                            SkipToEnd(jost, true);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        if (endType == Newtonsoft.Json.JsonToken.Null)
                        {
                            // A property name ends the skip at the next property name, so only the
                            // value that follows it is skipped.
                            endType = Newtonsoft.Json.JsonToken.PropertyName;
                        }

                        break;
                    default:
                        if (endType == Newtonsoft.Json.JsonToken.Null)
                        {
                            // A scalar met first is a complete value by itself, so nothing more is
                            // read.
                            return;
                        }

                        break;
                }
            }
        }

        public static void ApplyChartSizes(Worksheet3 formattingContext, RangeMap<double> rowOffsets, RangeMap<double> colOffsets)
        {
            RangeMap<double> columnSizes = formattingContext.ColumnAxis.RawSizeRuns.Clone();
            RangeMap<double> rowSizes = formattingContext.ColumnAxis2.SizeRuns.Clone();
            // Despite the names, rowOffsets receives the column widths converted to points, and
            // colOffsets receives the row heights.
            rowOffsets.DefaultValue = FormulaUtil.PixelsToPoints(formattingContext.ColumnSize);
            colOffsets.DefaultValue = formattingContext.RowPadding;
            CellFormat3 format = formattingContext.CellValues.rn.GetCellStyle(0);
            double fontWidth = FormulaUtil.MeasureFontWidth(format.Font.Name, format.Font.Size, ExportFormat.Screen);
            foreach (TaggedSpan<double> item in columnSizes)
            {
                double width = FormulaUtil.PixelsToPoints(item.Tag);
                // Each segment overwrites any value already present in its span.
                rowOffsets.AddSegment(new TaggedSpan<double> { Start = item.Start, End = item.End, Tag = width }, true);
            }

            foreach (TaggedSpan<double> item2 in rowSizes)
            {
                // Row heights are quantized against the width of the default font of style 0
                // before they are stored.
                double height = SheetAxis.QuantizeSize(item2.Tag, fontWidth, formattingContext.ColumnAxis2.IsDefaultSize);
                colOffsets.AddSegment(new TaggedSpan<double> { Start = item2.Start, End = item2.End, Tag = height }, true);
            }
        }
    }
}
