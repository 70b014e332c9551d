/*
 * Turns cell-style JSON from a Newtonsoft JsonTextReader into a NamedStyle, plus a few helpers for
 * borders, lists and outline columns. ReadCellStyle walks one style object token by token. Most
 * properties go straight into the CellFormat3 parts (fill, font color, alignment, borders,
 * protection) or into a lazily created StyleOverride. Font and formatter properties are held in
 * locals until the object ends, then resolved by ApplyFormatter and ApplyFontSettings. The list
 * readers share one pattern: start on StartArray, read items until EndArray, and compare depths to
 * catch truncation. ReadOutlineColumn and its helpers always consume their tokens, but skip every
 * assignment to the worksheet's outline column while HasFilterState() is true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using StyleEntry = GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleEntry;
using GrapeCity.Documents.Excel.Drawing;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel
{
    internal partial class SheetSerializer2
    {
        /// <summary>
        /// Expects the reader to be on the style's StartObject, because the loop stops at the
        /// EndObject with that same depth. Each case reads its own value token. The optional range
        /// is used only when reading a "validator". The result always has a non-empty styleName,
        /// because a random GUID is assigned when the JSON gives none.
        /// </summary>
        internal static NamedStyle ReadCellStyle(Newtonsoft.Json.JsonTextReader jsonReader, CellRange4? range = null)
        {
            // The alignment, border and font parts are created empty first, so every case below
            // can write into them without a null check. Only the fields that the JSON names get
            // set, each with its applied flag.
            NamedStyle node = new NamedStyle();
            node.styleResult = new CellFormat3();
            node.styleResult.Alignment = new CellAlignment2();
            node.styleResult.Border = new CellBorders();
            node.styleResult.Font = new FontStyle2();

            // The four font properties and the "font" shorthand are only buffered here. After the
            // loop, the Specified flags decide between explicit font settings and parsing the
            // shorthand. A flag becomes true as soon as its property name is seen, even when the
            // value is null.
            var italicSpecified = false;
            string fontStyle = null;
            var fontWeightSpecified = false;
            string fontWeight = null;
            var fontSizeSpecified = false;
            string fontSize = null;
            var fontFamilySpecified = false;
            string fontFamily = null;
            string themeFont = null;
            // A StartObject token and its matching EndObject report the same Depth, so nested
            // objects inside a value (a border, a formatter) never end this loop early.
            int j = jsonReader.Depth;
            // Rotation is settled after the loop, because "isVerticalText" and "textOrientation"
            // may appear in either order and vertical text must win.
            bool isVerticalText = false;
            int textOrientation = 0;
            // Both formatters are kept until the end. ApplyFormatter then prefers "formatter" and
            // falls back to "autoFormatter".
            StyleEntry formatter = null;
            StyleEntry autoFormatter = null;
            while (jsonReader.Read())
            {
                // Only this object's own closing brace ends the read. The caller's reader is left
                // on that EndObject.
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && j == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case "name":
                            jsonReader.Read();
                            node.styleName = jsonReader.Value as string;
                            break;
                        case "parentName":
                            jsonReader.Read();
                            node.basedOnName = jsonReader.Value as string;
                            break;
                        // A JSON object here is read into a dictionary and becomes a gradient
                        // fill. Any other token's value, taken as a string, is passed to
                        // CreateSolidFill.
                        case "backColor":
                            jsonReader.Read();
                            StyleBase fill;
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                Dictionary<string, object> dict = new Dictionary<string, object>();
                                StyleWriter.ReadDictionaryProperties(dict, jsonReader);
                                fill = CreateGradientFill(dict);
                            }
                            else
                            {
                                var colorStr = jsonReader.Value as string;

                                fill = CreateSolidFill(colorStr);
                            }
                            node.styleResult.Fill = fill;
                            break;
                        case "foreColor":
                            jsonReader.Read();
                            // The color string is parsed first and then marked with
                            // SetAllFeatures. The same pairing is used for border colors further
                            // down.
                            node.styleResult.Font.Color = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            node.styleResult.Font.Color.SetAllFeatures();
                            break;
                        case "hAlign":
                            jsonReader.Read();
                            // Inside the switch, continue goes to the next token of the while
                            // loop. Nothing follows the switch, so this acts like break: the
                            // alignment keeps its default value and its applied flag stays clear.
                            if (jsonReader.Value == null)
                                continue;
                            // The JSON holds a numeric code. Convert.ToInt32 turns the boxed long
                            // into an int before ToHorizontalAlignment maps it to the enum.
                            node.styleResult.Alignment.HorizontalAlign = StyleWriter.ToHorizontalAlignment(Convert.ToInt32(jsonReader.Value));
                            node.styleResult.Alignment.AppliedFlags |= CellAlignmentParts.HAlignment;
                            break;
                        case "vAlign":
                            jsonReader.Read();
                            if (jsonReader.Value == null)
                                continue;
                            node.styleResult.Alignment.VerticalAlign = StyleWriter.ToVerticalAlignment(Convert.ToInt32(jsonReader.Value));
                            node.styleResult.Alignment.AppliedFlags |= CellAlignmentParts.VAlignment;
                            break;
                        case "font":
                            jsonReader.Read();
                            // Only a string token is kept as the shorthand. A null or non-string
                            // value leaves themeFont null, which ApplyFontSettings then passes on
                            // as is.
                            themeFont = jsonReader.TokenType == Newtonsoft.Json.JsonToken.String ? jsonReader.Value as string : null;
                            break;
                        case "fontStyle":
                            italicSpecified = true;
                            // ReadAsString moves to the value and returns it as text, so a numeric
                            // value such as 700 for fontWeight arrives as "700". A JSON null gives
                            // null.
                            fontStyle = jsonReader.ReadAsString();
                            break;
                        case "fontWeight":
                            fontWeightSpecified = true;
                            fontWeight = jsonReader.ReadAsString();
                            break;
                        case "fontSize":
                            fontSizeSpecified = true;
                            fontSize = jsonReader.ReadAsString();
                            break;
                        case "fontFamily":
                            fontFamilySpecified = true;
                            fontFamily = jsonReader.ReadAsString();
                            break;
                        case "themeFont":
                            jsonReader.Read();
                            // Unlike the "font" shorthand, a theme font is applied to the Font at
                            // once. Any explicit font settings applied after the loop are written
                            // on top of it.
                            StyleWriter.ApplyThemeFont(ref node.styleResult.Font, jsonReader.Value as string);
                            break;
                        case "formatter":
                            jsonReader.Read();
                            // ReadFormatter accepts a string, an object or any other value. The
                            // result is only stored here and is interpreted later by
                            // ApplyFormatter.
                            formatter = ReadFormatter(jsonReader);
                            break;
                        case "autoFormatter":
                            jsonReader.Read();
                            autoFormatter = ReadFormatter(jsonReader);
                            break;
                        case "borderLeft":
                            jsonReader.Read();
                            // The return value of ReadBorder is ignored for the four outer edges
                            // and the inner edges. SetAllFeatures runs on the edge either way.
                            ReadBorder(ref node.styleResult.Border.LeftBorder, jsonReader);
                            node.styleResult.Border.LeftBorder.SetAllFeatures();
                            break;
                        case "borderTop":
                            jsonReader.Read();
                            ReadBorder(ref node.styleResult.Border.TopBorder, jsonReader);
                            node.styleResult.Border.TopBorder.SetAllFeatures();
                            break;
                        case "borderRight":
                            jsonReader.Read();
                            ReadBorder(ref node.styleResult.Border.RightBorder, jsonReader);
                            node.styleResult.Border.RightBorder.SetAllFeatures();
                            break;
                        case "borderBottom":
                            jsonReader.Read();
                            ReadBorder(ref node.styleResult.Border.BottomBorder, jsonReader);
                            node.styleResult.Border.BottomBorder.SetAllFeatures();
                            break;
                        case "borderHorizontal":
                            jsonReader.Read();
                            ReadBorder(ref node.styleResult.Border.HorizontalBorder, jsonReader);
                            node.styleResult.Border.HorizontalBorder.SetAllFeatures();
                            break;
                        case "borderVertical":
                            jsonReader.Read();
                            ReadBorder(ref node.styleResult.Border.VerticalBorder, jsonReader);
                            node.styleResult.Border.VerticalBorder.SetAllFeatures();
                            break;
                        case "diagonalDown":
                            jsonReader.Read();
                            // Both diagonals share one DiagonalBorder edge, so a later diagonal
                            // overwrites the color and style of an earlier one. The direction flag
                            // is set only when ReadBorder reports a usable edge.
                            if (!ReadBorder(ref node.styleResult.Border.DiagonalBorder, jsonReader))
                                continue;
                            node.styleResult.Border.DiagonalDown = true;
                            break;
                        case "diagonalUp":
                            jsonReader.Read();
                            if (!ReadBorder(ref node.styleResult.Border.DiagonalBorder, jsonReader))
                                continue;
                            node.styleResult.Border.DiagonalUp = true;
                            break;
                        case "locked":
                            jsonReader.Read();
                            if (jsonReader.Value == null)
                                continue;
                            // Unboxing requires a JSON boolean. A number or string token here
                            // throws InvalidCastException rather than being converted.
                            node.styleResult.Protection.IsLocked = (bool)(jsonReader.Value);
                            node.styleResult.Protection.Modified |= ProtectionState.Locked;
                            // Setting the lock state alone is not enough: the Modified bit says
                            // which protection field was given, and StyleParts.Protection marks
                            // the style as carrying protection at all.
                            node.styleResult.AppliedFlags |= StyleParts.Protection;
                            break;
                        case "hidden":
                            jsonReader.Read();
                            if (jsonReader.Value == null)
                                continue;
                            node.styleResult.Protection.IsHidden = (bool)(jsonReader.Value);
                            node.styleResult.Protection.Modified |= ProtectionState.Hidden;
                            node.styleResult.AppliedFlags |= StyleParts.Protection;
                            break;
                        case "textIndent":
                            jsonReader.Read();
                            if (jsonReader.Value == null)
                                continue;
                            node.styleResult.Alignment.IndentLevel = Convert.ToInt32(jsonReader.Value);
                            node.styleResult.Alignment.AppliedFlags |= CellAlignmentParts.Indent;
                            break;
                        case "wordWrap":
                            jsonReader.Read();
                            if (jsonReader.Value == null)
                                continue;
                            node.styleResult.Alignment.WrapText = Convert.ToBoolean(jsonReader.Value);
                            node.styleResult.Alignment.AppliedFlags |= CellAlignmentParts.WrapText;
                            break;
                        case "shrinkToFit":
                            jsonReader.Read();
                            if (jsonReader.Value == null)
                                continue;
                            node.styleResult.Alignment.ShrinkToFit = Convert.ToBoolean(jsonReader.Value);
                            node.styleResult.Alignment.AppliedFlags |= CellAlignmentParts.ShrinkToFit;
                            break;
                        case "validator":
                            jsonReader.Read();
                            node.userData = DataValidationSerializer.ReadValidation(range, jsonReader);
                            break;
                        case "textDecoration":
                            jsonReader.Read();
                            // The invariant culture keeps numeric strings culture-independent. A
                            // JSON null converts to 0, so ApplyUnderlineFlags gets zero flags.
                            StyleWriter.ApplyUnderlineFlags(node.styleResult.Font, Convert.ToInt32(jsonReader.Value, CultureInfo.InvariantCulture));
                            break;
                        case "isVerticalText":
                            jsonReader.Read();
                            // TextRotation 255 is the spreadsheet convention for vertical stacked
                            // text. The TextRotation flag is set even when the value is false, and
                            // the rotation then keeps its default.
                            isVerticalText = Convert.ToBoolean(jsonReader.Value);
                            if (isVerticalText)
                                node.styleResult.Alignment.TextRotation = 255;
                            node.styleResult.Alignment.AppliedFlags |= CellAlignmentParts.TextRotation;
                            break;
                        case "cellType":
                            // The reader is still on the "cellType" property name here;
                            // ReadJsonText advances to the value itself. Only an object or array
                            // gives text, while a scalar value gives an empty string.
                            string cellType = ReadJsonText(jsonReader);
                            node.numberFormat = new CellTypeSerializer().ParseCellType(cellType);
                            break;
                        case "showEllipsis":
                            jsonReader.Read();
                            // Every extra property shares one StyleOverride per style, so
                            // EnsureCellExtras only creates it on first use.
                            EnsureCellExtras(node);
                            node.overrides.IsEnabled = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "showTip":
                            jsonReader.Read();
                            EnsureCellExtras(node);
                            node.overrides.ShowTip = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "tabStop":
                            jsonReader.Read();
                            EnsureCellExtras(node);
                            node.overrides.TabStop = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "textOrientation":
                            jsonReader.Read();
                            // Stored raw. It is validated and mapped after the loop, and only
                            // applied when no vertical text was requested.
                            textOrientation = Convert.ToInt32(jsonReader.Value);
                            break;
                        case "cellButtons":
                            jsonReader.Read();
                            // An explicit null leaves any existing overrides untouched and does
                            // not create the StyleOverride.
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            node.overrides.CellButtons = ReadCellButtons(jsonReader);
                            break;
                        case "dropDowns":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            node.overrides.DropDowns = ReadDropDowns(jsonReader);
                            break;
                        case "cellPadding":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            try
                            {
                                // Parsing and re-formatting normalizes the padding text. A
                                // malformed string throws FormatException, which is swallowed:
                                // CellPadding keeps its previous value, although the StyleOverride
                                // has already been created.
                                node.overrides.CellPadding = PaddingValues.Parse((string)jsonReader.Value).ToString();
                            }
                            catch (FormatException)
                            {
                            }
                            break;
                        case "watermark":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            node.overrides.WaterMark = jsonReader.Value as string;
                            break;
                        case "labelOptions":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            // ReadObject drives StyleJsonReader.ReadLabelOptions over the nested
                            // object and returns the NamedEffect it builds.
                            node.overrides.LabelData = JsonHelper.ReadObject<NamedEffect>(jsonReader, (reader, handler) => StyleJsonReader.ReadLabelOptions(reader, handler));
                            break;
                        case "quotePrefix":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            // The quote-prefix value and its applied flag are set together, the
                            // same way as the protection fields.
                            node.styleResult.QuotePrefix = Convert.ToBoolean(jsonReader.Value);
                            node.styleResult.AppliedFlags |= StyleParts.QuotePrefix;
                            break;
                        case "backgroundImage":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            // An existing BackgroundImage is reused, so ParseSource is called on
                            // the same instance if the property occurs more than once.
                            if (node.overrides.BackgroundImage == null)
                                node.overrides.BackgroundImage = new ImageSource2();
                            node.overrides.BackgroundImage.ParseSource(jsonReader.Value as string);
                            break;
                        case "backgroundImageLayout":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            // The JSON gives a numeric layout code, which the converter maps to
                            // the background image layout enum.
                            node.overrides.ImageLayout = BackgroundImageLayoutConverter.ToBackgroundImageLayout(Convert.ToInt32(jsonReader.Value));
                            break;
                        case "decoration":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            // ReadDecoration accepts a single object or an array. Either way the
                            // result is a list.
                            node.overrides.Decorations = ReadDecoration(jsonReader);
                            break;
                        case "mask":
                            jsonReader.Read();
                            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                continue;
                            EnsureCellExtras(node);
                            // Like "decoration", a single mask object becomes a one-item list,
                            // while an array keeps null entries as null.
                            node.overrides.Masks = ReadMaskList(jsonReader);
                            break;
                        default:
                            // Unknown properties are only logged at debug level. Nothing else is
                            // done with them here.
                            logger.LogDebug($"Unknow node: {jsonReader.Value}");
                            break;
                    }
                }
            }

            // Post-processing order: format code first, then fonts, then ResetDefaults, then
            // rotation, and the generated name last.
            ApplyFormatter(node, formatter, autoFormatter);
            ApplyFontSettings(node.styleResult, italicSpecified, fontStyle, fontWeightSpecified, fontWeight, fontSizeSpecified, fontSize, fontFamilySpecified, fontFamily, themeFont);
            node.styleResult.ResetDefaults();
            // Accepted orientations are 1..90, -90..-1 and 255. Zero counts as unsupported, so no
            // rotation is written. For example, 45 stays 45, 200 and -100 are skipped, and 255
            // passes through unchanged.
            bool unsupportedOrientation = (textOrientation > 90 && textOrientation != 255) || textOrientation < -90 || textOrientation == 0;
            if (!unsupportedOrientation && !isVerticalText)
            {
                // Negative angles use the 91..180 range for downward text. For example, -45
                // becomes 45 + 90 = 135, and -90 becomes 180.
                if (textOrientation < 0)
                    textOrientation = -textOrientation + 90;
                node.styleResult.Alignment.TextRotation = textOrientation;
                node.styleResult.Alignment.AppliedFlags |= CellAlignmentParts.TextRotation;
            }
            // The GUID gives an anonymous inline style a unique name, so it cannot collide with
            // another unnamed style.
            if (string.IsNullOrEmpty(node.styleName))
                node.styleName = Guid.NewGuid().ToString();
            return node;
        }

        /// <summary>
        /// Resolves the buffered formatter entries into FormatCode and, in some cases, a
        /// WorksheetOverlay. When neither entry exists, nothing is set and the style keeps no
        /// format code.
        /// </summary>
        static void ApplyFormatter(NamedStyle jsonStyleNode, StyleEntry formatter, StyleEntry autoFormatter)
        {
            // "formatter" takes precedence. "autoFormatter" is used only when no "formatter"
            // property was read.
            var used = formatter ?? autoFormatter;
            if (used == null)
                return;

            object code = null;
            AutoIo.WorksheetStyles.StyleRecord jsonPattern = used?.Record;
            if (jsonPattern != null)
            {
                // An autoFormatter record that has a Name gives that name as the candidate format
                // code. Any other record is kept as the worksheet overlay, and the overrides are
                // created if needed.
                if (used == autoFormatter && jsonPattern.Name != null)
                {
                    code = jsonPattern.Name;
                }
                else
                {
                    jsonStyleNode.overrides = jsonStyleNode.overrides ?? new StyleOverride();
                    jsonStyleNode.overrides.WorksheetOverlay = jsonPattern;
                }
            }
            // A non-null Key always beats the record's Name. For example, an autoFormatter with
            // Name "0.00%" and no Key gives "0.00%", while a Key of "'#,##0'" gives "#,##0".
            code = used?.Key ?? code;
            if (code != null)
            {
                // An empty-string code sets nothing. Only a null code falls back to "General".
                // That fallback is the case for an entry with no Key whose record gave no Name,
                // such as the empty StyleEntry that ReadFormatter returns for a numeric or null
                // value.
                if (!string.IsNullOrEmpty((string)code))
                {
                    // Every single quote is removed, not just ones at the ends, so "'a'b'" becomes
                    // "ab".
                    var rawString = ((string)code).Replace("'", "");
                    jsonStyleNode.styleResult.FormatCode = rawString;
                    jsonStyleNode.styleResult.AppliedFlags |= StyleParts.FormatCode;
                }
            }
            else
            {
                jsonStyleNode.styleResult.FormatCode = "General";
                jsonStyleNode.styleResult.AppliedFlags |= StyleParts.FormatCode;
            }
        }

        /// <summary>
        /// Exactly one of two paths runs. If any of italic, weight, size or family was given, only
        /// those are applied and the "font" shorthand is ignored. Otherwise the shorthand is
        /// parsed, even when themeFontStr is null.
        /// </summary>
        static void ApplyFontSettings(CellFormat3 ExcelStyle, bool italic, string fontStyleStr, bool fontWeightSpecified, string fontWeightStr, bool fontSizeSpecified, string fontSizeStr,
            bool fontFamilySpecified, string fontFamilyStr, string themeFontStr)
        {
            if (italic || fontWeightSpecified || fontSizeSpecified || fontFamilySpecified)
            {
                if (italic)
                {
                    // The Italic flag is set even when the value is not "italic". A value such as
                    // "normal" or "oblique" therefore records an explicit non-italic font.
                    ExcelStyle.Font.Flags |= FontParts.Italic;
                    ExcelStyle.Font.Italic = string.Equals(fontStyleStr, "italic", StringComparison.OrdinalIgnoreCase);
                }

                if (fontWeightSpecified)
                {
                    ExcelStyle.Font.Flags |= FontParts.Bold;
                    // "bold" in any letter case gives bold. A number counts as bold only above
                    // 500: "600" gives bold, "500" does not. Other words such as "normal" or
                    // "bolder" give non-bold.
                    ExcelStyle.Font.Bold = string.Equals(fontWeightStr, "bold", StringComparison.OrdinalIgnoreCase) ? true : int.TryParse(fontWeightStr, out var fontFight) ? (fontFight > 500 ? true : false) : false;
                }

                if (fontSizeSpecified)
                {
                    // The Size flag is set even when the value is empty or has no unit.
                    ExcelStyle.Font.Flags |= FontParts.Size;
                    if (!string.IsNullOrEmpty(fontSizeStr))
                    {
                        // Only values ending in lower-case "px" or "pt" are parsed. "12", "12PX"
                        // or "1em" leave Size as it was.
                        if (fontSizeStr.EndsWith("px", StringComparison.Ordinal) || fontSizeStr.EndsWith("pt", StringComparison.Ordinal))
                        {
                            double? size = StyleWriter.ParsePixelOrPointSize(fontSizeStr);
                            // Both a null result and NaN are treated as unparseable, and the size
                            // is left unchanged.
                            if (size.HasValue && !double.IsNaN(size.Value))
                                ExcelStyle.Font.Size = size.Value;
                        }
                    }
                }

                if (fontFamilySpecified)
                {
                    ExcelStyle.Font.Flags |= FontParts.Family;
                    if (!string.IsNullOrEmpty(fontFamilyStr))
                    {
                        string fontFamilyStrTrim = fontFamilyStr;
                        fontFamilyStrTrim = fontFamilyStrTrim.Trim();
                        if (!string.IsNullOrEmpty(fontFamilyStrTrim))
                        {
                            // The CSS-style list is split on commas: the first part is the face
                            // name and the second part is the generic family. For example, "'Times
                            // New Roman', serif" gives the name Times New Roman and passes "
                            // serif" to FromFontFamilyName. Any further parts are ignored.
                            string[] nameAndFamily = fontFamilyStrTrim.Split(new char[] { ',' });
                            if (nameAndFamily.Length > 0)
                            {
                                string name = nameAndFamily[0];
                                if (name.StartsWith("'", StringComparison.Ordinal) || name.StartsWith("\"", StringComparison.Ordinal))
                                {
                                    // A quoted name is taken to end with its closing quote, so the
                                    // first and the last character are both cut off.
                                    name = name.Substring(1, name.Length - 2);
                                }

                                FontStyle2 font = ExcelStyle.Font;
                                if (!string.IsNullOrEmpty(name))
                                {
                                    font.Name = name;
                                    font.Flags |= FontParts.Name;
                                }
                                if (nameAndFamily.Length > 1)
                                {
                                    int f = StyleWriter.FromFontFamilyName(nameAndFamily[1]);
                                    font.Family = f;
                                    font.Flags |= FontParts.Family;
                                }
                                else
                                {
                                    // With no generic family given, Family is reset to 0 and still
                                    // flagged, so an inherited family is not kept.
                                    font.Family = 0;
                                    font.Flags |= FontParts.Family;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached only when none of the four explicit font properties appeared. The
                // shorthand string fills the font in place through the ref parameter.
                StyleWriter.ParseFontShorthand(ref ExcelStyle.Font, themeFontStr);
            }
        }

        /// <summary>
        /// Reads a JSON array of drop-down objects. The reader must be on StartArray, or on None
        /// before the first token. The loop expects ReadObject to leave the reader on each item's
        /// EndObject. For example, [{...}, null] gives two entries, the second null, and [] gives
        /// an empty list.
        /// </summary>
        static List<StyleEntry2> ReadDropDowns(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None && !jsonReader.Read())
                throw new FormatException("Error reading JArray from JsonReader.");

            if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                throw new FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            }

            List<StyleEntry2> list = new List<StyleEntry2>();
            int depth = jsonReader.Depth;
            // Steps onto the first element or the closing bracket. A stream that ends right after
            // "[" is reported as truncated.
            if (!jsonReader.Read())
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            do
            {
                StyleEntry2 item = null;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    item = JsonHelper.ReadObject<StyleEntry2>(jsonReader, (reader, handler) => StyleJsonReader2.ReadDropDown(reader, handler));
                }
                else
                {
                    // The array's own EndArray stops the loop. Nested arrays inside an item are
                    // consumed by ReadObject and never reach this point.
                    if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray)
                        break;
                    if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.Null)
                        throw new FormatException("Unexpected token while loading JArray.");
                }
                list.Add(item);
            } while (jsonReader.Read());

            // After a normal break the reader sits on EndArray, at the StartArray's depth. If the
            // input runs out before the closing bracket, the depth differs and this check throws.
            if (jsonReader.Depth != depth)
                throw new FormatException("Unexpected end of content while loading.");
            return list;
        }

        /// <summary>
        /// Same array protocol as ReadDropDowns, but each object is read by
        /// StyleJsonReader.ReadCellButton into CellStyleData. Null elements are kept as null
        /// entries.
        /// </summary>
        static List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> ReadCellButtons(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None && !jsonReader.Read())
                throw new FormatException("Error reading JArray from JsonReader.");

            if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                throw new FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            }

            List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> list = new List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData>();
            int depth = jsonReader.Depth;
            if (!jsonReader.Read())
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData item = null;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    item = JsonHelper.ReadObject<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData>(jsonReader, (reader, handler) => StyleJsonReader.ReadCellButton(reader, handler));
                }
                else
                {
                    if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray)
                        break;
                    if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.Null)
                        throw new FormatException("Unexpected token while loading JArray.");
                }
                list.Add(item);
            } while (jsonReader.Read());

            if (jsonReader.Depth != depth)
                throw new FormatException("Unexpected end of content while loading.");
            return list;
        }

        /// <summary>
        /// Decoration counterpart of the array readers. Unlike the others, it does not check the
        /// result of the first Read on None: an empty stream fails at the StartArray check instead.
        /// </summary>
        static List<StyleRule> ReadDecorationList(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();

            if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                throw new FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            }

            List<StyleRule> list = new List<StyleRule>();
            int depth = jsonReader.Depth;
            if (!jsonReader.Read())
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            do
            {
                StyleRule item = null;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    item = JsonHelper.ReadObject<StyleRule>(jsonReader, (reader, handler) => StyleJsonReader.ReadDecoration(reader, handler));
                }
                else
                {
                    if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray)
                        break;
                    if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.Null)
                        throw new FormatException("Unexpected token while loading JArray.");
                }
                list.Add(item);
            } while (jsonReader.Read());

            if (jsonReader.Depth != depth)
                throw new FormatException("Unexpected end of content while loading.");
            return list;
        }

        /// <summary>
        /// Accepts three shapes: an array of masks, a single mask object (wrapped in a one-item
        /// list), or null (giving a null list). Any other token throws. The reader ends on the
        /// closing token, at the depth it started from.
        /// </summary>
        static List<StyleFlags> ReadMaskList(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            int originalDepth = jsonReader.Depth;
            List<StyleFlags> o;
            switch (jsonReader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartArray:
                    o = ReadMaskArray(jsonReader);
                    break;
                case Newtonsoft.Json.JsonToken.StartObject:
                    o = new List<StyleFlags>() { JsonHelper.ReadObject<StyleFlags>(jsonReader, (reader, handler) => StyleJsonReader.ReadMask(reader, handler)) };
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    o = null;
                    break;
                default:
                    throw new FormatException("Unexpected token while loading composite type.");
            }

            // Whichever branch ran, the reader must end on the matching close token, at the depth
            // of the opening token.
            if (jsonReader.Depth != originalDepth)
                throw new FormatException("Unexpected end of content while loading.");

            return o;
        }

        /// <summary>
        /// Same three-shape rule as ReadMaskList, for decorations. ReadCellStyle has already
        /// skipped a top-level null, so only the array and object branches are reached from there.
        /// </summary>
        static List<StyleRule> ReadDecoration(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None)
                jsonReader.Read();
            int originalDepth = jsonReader.Depth;
            List<StyleRule> o;
            switch (jsonReader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartArray:
                    o = ReadDecorationList(jsonReader);
                    break;
                case Newtonsoft.Json.JsonToken.StartObject:
                    o = new List<StyleRule>() { JsonHelper.ReadObject<StyleRule>(jsonReader, (reader, handler) => StyleJsonReader.ReadDecoration(reader, handler)) };
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    o = null;
                    break;
                default:
                    throw new FormatException("Unexpected token while loading composite type.");
            }

            if (jsonReader.Depth != originalDepth)
                throw new FormatException("Unexpected end of content while loading.");

            return o;
        }

        /// <summary>
        /// Checks the opening bracket and steps to the first element. The item loop is left to
        /// ReadMaskItems, and the depth check afterwards catches an array that was cut short.
        /// </summary>
        static List<StyleFlags> ReadMaskArray(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.None && !jsonReader.Read())
                throw new FormatException("Error reading JArray from JsonReader.");

            if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                throw new FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            }

            List<StyleFlags> list = new List<StyleFlags>();
            int depth = jsonReader.Depth;
            if (!jsonReader.Read())
                throw new FormatException("Error reading from JsonReader. File was truncated.");

            ReadMaskItems(jsonReader, list);

            if (jsonReader.Depth != depth)
                throw new FormatException("Unexpected end of content while loading.");

            return list;
        }

        /// <summary>
        /// Precondition: the reader is already on the first element or on EndArray. Returning on
        /// EndArray, without adding an entry, is what leaves the caller at the expected depth. A
        /// null element adds a null entry.
        /// </summary>
        static void ReadMaskItems(Newtonsoft.Json.JsonTextReader jsonReader, List<StyleFlags> list)
        {
            do
            {
                StyleFlags item = null;
                switch (jsonReader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        item = JsonHelper.ReadObject<StyleFlags>(jsonReader, (reader, handler) => StyleJsonReader.ReadMask(reader, handler));
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        throw new FormatException("Unexpected token while loading JArray.");
                }
                list.Add(item);
            } while (jsonReader.Read());
        }

        /// <summary>
        /// Keeps a single StyleOverride per style, so the extras read by different cases accumulate
        /// in one object.
        /// </summary>
        static void EnsureCellExtras(NamedStyle node)
        {
            if (node.overrides == null)
                node.overrides = new StyleOverride();
        }

        /// <summary>
        /// Re-creates the text of a nested object or array so that it can be handed to a
        /// string-based parser. If the reader is on a property name, it first moves to the value. A
        /// scalar value gives an empty string, and the reader is left on that scalar.
        /// </summary>
        public static string ReadJsonText(Newtonsoft.Json.JsonTextReader value)
        {
            var c = new StringBuilder();

            if (value.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                value.Read();

            if (value.TokenType == Newtonsoft.Json.JsonToken.StartObject || value.TokenType == Newtonsoft.Json.JsonToken.StartArray)
            {
                if (value.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // Only the opening brace or bracket is written here. AppendJsonTokens appends
                    // everything after it.
                    c.Append("{");
                }
                else
                {
                    c.Append("[");
                }

                AppendJsonTokens(value, c);
                // A trailing comma from the appended tokens is trimmed once, so the text ends with
                // the closing token.
                if (c.ToString().EndsWith(",", StringComparison.Ordinal))
                {
                    c.Remove(c.Length - 1, 1);
                }
            }

            return c.ToString();
        }

        /// <summary>
        /// Like ReadJsonText, but a scalar is returned as its raw token value (string, long,
        /// double, bool or null). An object or array is returned as a StringBuilder rather than a
        /// string, and ReadFormatter relies on that type difference.
        /// </summary>
        public static object ReadJsonValue(Newtonsoft.Json.JsonTextReader token)
        {
            if (token.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                token.Read();

            var c = new StringBuilder();

            if (token.TokenType == Newtonsoft.Json.JsonToken.StartObject || token.TokenType == Newtonsoft.Json.JsonToken.StartArray)
            {
                if (token.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    c.Append("{");
                }
                else
                {
                    c.Append("[");
                }

                AppendJsonTokens(token, c);
                if (c.ToString().EndsWith(",", StringComparison.Ordinal))
                {
                    c.Remove(c.Length - 1, 1);
                }
                return c;
            }

            return token.Value;
        }

        /// <summary>
        /// Takes a formatter value in any shape. Nested JSON is re-parsed from its text by a new
        /// JsonTextReader, which is disposed afterwards. A string becomes the Key. Any other value,
        /// such as a number or null, gives an empty StyleEntry, which ApplyFormatter turns into
        /// "General".
        /// </summary>
        static StyleEntry ReadFormatter(Newtonsoft.Json.JsonTextReader reader)
        {
            var code = ReadJsonValue(reader);

            if (code is StringBuilder formatter)
            {
                using (var stringReader = new StringReader(formatter.ToString()))
                using (var jsonReader = new JsonTextReader(stringReader))
                {
                    return StyleJsonReader.ReadFormatterOrString(jsonReader, new UnknownValueHandler());
                }
            }

            if (code is string codeForamt)
            {
                return new StyleEntry { Key = codeForamt };
            }

            return new StyleEntry();
        }

        /// <summary>
        /// Reads one border edge object into the ref edge. It returns false for JSON null (the edge
        /// is untouched) and for an edge with neither color nor line style (its flags are cleared).
        /// Otherwise it returns true. The reader must be on the edge's StartObject.
        /// </summary>
        internal static bool ReadBorder(ref BorderEdge border, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.Null)
                return false;

            // The Style part is flagged before any property is read. Only the empty-edge case at
            // the end clears it again.
            border.PartFlags |= BorderParts.Style;

            int j = jsonReader.Depth;
            bool colorSpecified = false;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && j == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case "color":
                        case "borderColor":
                            jsonReader.Read();
                            // A color property counts as given even when it is blank, so a later
                            // "style" does not put in black. For example, {"color":"","style":1}
                            // leaves the color unset.
                            colorSpecified = true;
                            var colorStr = jsonReader.Value as string;
                            if (string.IsNullOrWhiteSpace(colorStr))
                                continue;
                            border.Color = StyleWriter.ParseColorInfo(colorStr);
                            border.Color.SetAllFeatures();
                            break;
                        case "style":
                            jsonReader.Read();
                            // Only integer or string tokens are accepted as a style code. A null
                            // or other token leaves LineStyle unchanged.
                            if (jsonReader.TokenType != Newtonsoft.Json.JsonToken.Integer && jsonReader.TokenType != Newtonsoft.Json.JsonToken.String)
                                continue;
                            var styleInt32 = Convert.ToInt32(jsonReader.Value);
                            border.LineStyle = StyleWriter.ToBorderLineStyle(styleInt32);
                            // Black is the default when no color has been seen yet. Order matters:
                            // with "style" before "color", black is set first and then replaced by
                            // the given color.
                            if (!colorSpecified)
                            {
                                border.Color = StyleWriter.ParseColorInfo("#000000");
                                border.Color.SetAllFeatures();
                            }
                            break;
                        case "borderStyle":
                            jsonReader.Read();
                            var styleName = jsonReader.Value as string;
                            border.LineStyle = StyleWriter.ParseBorderStyle(styleName);
                            break;
                        case "borderWidth":
                            jsonReader.Read();
                            var thick = Convert.ToInt32(jsonReader.Value);
                            // Only a width of zero has an effect: it forces LineStyle to None. Any
                            // other width leaves the style as it is.
                            if (thick == 0)
                                border.LineStyle = BorderLineStyle.None;
                            break;
                    }
                }
            }
            // An edge with no color and no line is treated as absent: its Style flag is cleared
            // and the caller skips the diagonal flags.
            if (border.Color.Kind == default && border.LineStyle == BorderLineStyle.None)
            {
                border.PartFlags = BorderParts.None;
                return false;
            }
            // A color without a visible line is dropped. For example, {"color":"red"} with
            // LineStyle still None returns true, with the color cleared.
            if (border.LineStyle == BorderLineStyle.None)
                border.Color = default;
            return true;
        }

        /// <summary>
        /// Applies the same rules as ReadBorder to a dictionary that has already been parsed. Only
        /// "color" and "style" are read. Unlike ReadBorder, the Style part is flagged only when a
        /// usable style value is present.
        /// </summary>
        internal static bool ReadBorderDictionary(ref BorderEdge border, Dictionary<string, object> jsonReader)
        {
            if (jsonReader == null) return false;

            bool colorSpecified = false;
            foreach (KeyValuePair<string, object> kvp in jsonReader)
            {
                switch (kvp.Key)
                {
                    case "color":
                        colorSpecified = true;
                        var color = kvp.Value as string;
                        if (string.IsNullOrWhiteSpace(color))
                            continue;
                        border.Color = StyleWriter.ParseColorInfo(color);
                        border.Color.SetAllFeatures();
                        break;
                    case "style":
                        // JSON integers arrive as long in such dictionaries. A string is accepted
                        // too and converted. Any other type, such as a double, skips the style.
                        if (kvp.Value is string || kvp.Value is long)
                        {
                            var styleInt32 = Convert.ToInt32(kvp.Value);
                            border.LineStyle = StyleWriter.ToBorderLineStyle(styleInt32);

                            border.PartFlags |= BorderParts.Style;

                            if (!colorSpecified)
                            {
                                border.Color = StyleWriter.ParseColorInfo("#000000");
                                border.Color.SetAllFeatures();
                            }
                        }
                        break;
                }
            }

            if (border.Color.Kind == default && border.LineStyle == BorderLineStyle.None)
            {
                border.PartFlags = BorderParts.None;
                return false;
            }
            if (border.LineStyle == BorderLineStyle.None)
                border.Color = default;

            return true;
        }

        /// <summary>
        /// Parses the compact form "key_value|key_value", for example "color_#FF0000|style_2". An
        /// item that does not split into exactly two parts on '_' is ignored. The method returns
        /// true for any non-null input, even if nothing was applied.
        /// </summary>
        internal static bool ParseBorderString(ref BorderEdge border, string styleStr)
        {
            if (styleStr is null) return false;

            string[] list = styleStr.Split('|');

            var hasStyleItem = false;
            // Black is the default only when the whole string is a single item starting with
            // "style". So "style_2" gives black, while "color_red|style_2" keeps red, whatever the
            // item order.
            if (list.Length == 1 && list[0].StartsWith("style", StringComparison.Ordinal))
            {
                hasStyleItem = true;
            }
            foreach (var styleItemStr in list)
            {
                var style = styleItemStr.Split('_');
                if (style.Length == 2)
                {
                    if (style[0] == "color")
                    {
                        if (!string.IsNullOrWhiteSpace(style[1]))
                        {
                            border.Color = StyleWriter.ParseColorInfo(style[1]);
                            border.Color.SetAllFeatures();
                        }
                    }
                    else if (style[0] == "style")
                    {
                        if (!string.IsNullOrWhiteSpace(style[1]))
                        {
                            // A non-numeric style value makes Convert.ToInt32 throw
                            // FormatException.
                            var styleInt32 = Convert.ToInt32(style[1]);
                            border.LineStyle = StyleWriter.ToBorderLineStyle(styleInt32);
                            border.PartFlags |= BorderParts.Style;
                            if (hasStyleItem)
                            {
                                border.Color = StyleWriter.ParseColorInfo("#000000");
                                border.Color.SetAllFeatures();
                            }
                        }
                        else
                        {
                            // An empty style value, as in "style_", clears all features of the
                            // edge instead of setting a style.
                            border.ClearFeatures();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the outline column object, on which the reader must start, into
        /// output.OutlineColumn. Each case reads its value before checking HasFilterState(), so the
        /// tokens are consumed even when the assignment is skipped. "images" and "data" go to
        /// helpers that make the same check themselves.
        /// </summary>
        void ReadOutlineColumn(Worksheet3 output, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jsonReader.Depth)
                {
                    break;
                }

                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case "columnIndex":
                            jsonReader.Read();
                            if (HasFilterState())
                                continue;
                            output.OutlineColumn.ColumnIndex = Convert.ToInt32(jsonReader.Value, CultureInfo.InvariantCulture);
                            break;

                        case "showImage":
                            jsonReader.Read();
                            if (HasFilterState()) continue;
                            output.OutlineColumn.ShowImage = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "images":
                            jsonReader.Read();
                            ReadOutlineImages(output, jsonReader);
                            break;

                        case "showCheckBox":
                            jsonReader.Read();
                            if (HasFilterState()) continue;
                            output.OutlineColumn.ShowCheckBox = Convert.ToBoolean(jsonReader.Value);
                            break;

                        case "showIndicator":
                            jsonReader.Read();
                            if (HasFilterState()) continue;
                            output.OutlineColumn.ShowIndicator = Convert.ToBoolean(jsonReader.Value);
                            break;

                        case "expandIndicator":
                            jsonReader.Read();
                            // The indicator image is parsed first. An empty or null value gives
                            // null and leaves the current indicator unchanged.
                            Tuple<object, ImageType> expandImage = ParseOutlineImage(jsonReader.Value as string);
                            if (expandImage == null || HasFilterState())
                                continue;
                            output.OutlineColumn.ExpandIndicator = expandImage;
                            break;

                        case "collapseIndicator":
                            jsonReader.Read();
                            Tuple<object, ImageType> collapseImage = ParseOutlineImage(jsonReader.Value as string);
                            if (collapseImage == null || HasFilterState())
                                continue;
                            output.OutlineColumn.CollapseIndicator = collapseImage;
                            break;

                        case "maxLevel":
                            jsonReader.Read();
                            if (HasFilterState())
                                continue;
                            output.OutlineColumn.MaxLevel = Convert.ToInt32(jsonReader.Value, CultureInfo.InvariantCulture);
                            break;

                        case "data":
                            jsonReader.Read();
                            ReadOutlineData(output, jsonReader);
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The reader must be on the array's StartArray. Each element is parsed as an image string.
        /// A non-string element gives null, and that null is added to Images unless the
        /// filter-state check skips it.
        /// </summary>
        void ReadOutlineImages(Worksheet3 output, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            int depth = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == jsonReader.Depth)
                {
                    break;
                }

                Tuple<object, ImageType> image = ParseOutlineImage(jsonReader.Value as string);
                if (HasFilterState())
                    continue;
                output.OutlineColumn.Images.Add(image);
            }
        }

        /// <summary>
        /// Reads the outline column's "data" as WriteCheckedItems writes it: each property is an
        /// item index whose object holds "checked"; the checked ones go to CheckedItems.
        /// </summary>
        void ReadOutlineData(Worksheet3 output, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // JObject.Load consumes the whole object before the filter-state check, so the reader
            // ends past the data even when nothing is applied.
            Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Load(jsonReader);
            if (HasFilterState())
                return;
            foreach (Newtonsoft.Json.Linq.JProperty item in data.Properties())
            {
                // The nullable cast turns a missing or null "checked" into null, so only an
                // explicit true adds the index. A property name that is not an integer makes
                // Convert.ToInt32 throw.
                if ((bool?)item.Value["checked"] == true)
                {
                    output.OutlineColumn.CheckedItems.Add(Convert.ToInt32(item.Name, CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Reads an outline image as GetImageSource writes it: a base64 data URI becomes its bytes
        /// with the type of its MIME subtype (StyleWriter.ParseImageFormat, png by default); other
        /// text, a link, is kept as the string. Null or empty text gives null.
        /// </summary>
        static Tuple<object, ImageType> ParseOutlineImage(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            // The image type is worked out for both data URIs and links.
            ImageType type = ChartTypeHelper.FromModelImageType(StyleWriter.ParseImageFormat(text));
            // For a value such as "data:image/png;base64,<payload>", everything after the last
            // comma is decoded. A value with no comma, or one without "base64" anywhere in it, is
            // kept as plain text.
            int num = text.LastIndexOf(",", StringComparison.Ordinal);
            if (num != -1 && text.Contains("base64"))
                return new Tuple<object, ImageType>(Convert.FromBase64String(text.Substring(num + 1)), type);
            return new Tuple<object, ImageType>(text, type);
        }
    }
}
