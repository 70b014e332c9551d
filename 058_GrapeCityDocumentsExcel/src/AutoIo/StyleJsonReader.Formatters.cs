/*
 * Reads cell-style and formatter objects from a Newtonsoft JsonReader one token at a time and
 * builds WorksheetStyles records from them. Each single-object entry method first moves a fresh
 * reader onto its first token. It sends any value that is not an object to rctx, creates the
 * record and records the depth of the opening brace. It then steps inside, lets a matching
 * Properties method fill the record, and checks that the reader ended back at that depth. The
 * Properties methods loop over PropertyName tokens, convert scalar values with System.Convert,
 * hand nested values to other Read methods, and pass unrecognised names or value shapes to
 * UnknownValueHandler. Every Properties loop must be entered on the token just after StartObject,
 * and it returns with the reader on the matching EndObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COM = Newtonsoft.Json.JsonToken;
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Fills an existing CellFormat from the members of one JSON object. The reader must sit on
        /// the first token inside the object, either a PropertyName or the closing EndObject. The
        /// method returns with the reader on that EndObject. Each recognised JSON name writes one
        /// CellFormat member, and the member name does not always match the JSON name, so check the
        /// case body before changing either side. When a name appears twice, the later value
        /// overwrites the earlier one.
        /// </summary>
        private static void ReadCellStyleProperties(Newtonsoft.Json.JsonReader reader, WorksheetStyles.CellFormat i, UnknownValueHandler rctx)
        {
            // A do-while is used because the caller has already read the first token inside the
            // object, and that token must be handled before the next Read. At the bottom, the loop
            // stops if Read returns false, meaning the input ended without an EndObject.
            do
            {
                // Between members, the reader is always on either a PropertyName or the EndObject.
                // Each case leaves the reader on the last token of the value it consumed, so the
                // loop's Read moves to the next member.
                switch (reader.TokenType)
                {
                    case COM.PropertyName:
                        // For a PropertyName token, Value holds the member name as a string.
                        var propertyName = (string)reader.Value;
                        // The names are compared with case sensitivity, so "BackColor" does not
                        // match "backColor" and falls to the default case.
                        switch(propertyName)
                        {
                            case "backColor":
                                // Moves from the property name onto its value. If Read returns
                                // false, the input ended right after a name, which is reported as
                                // truncation rather than treated as a missing value.
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                // A JSON null clears the member instead of leaving its earlier
                                // value. The continue inside this switch jumps to the do-while
                                // condition, so it has the same effect as the breaks below.
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Font = null;
                                    continue;
                                }
                                // The value of "backColor" goes to ReadBackgroundBrush with the
                                // reader on its first token, and the result is stored in Font. No
                                // object/array guard is applied here, because the helper receives
                                // the value in whatever shape it has.
                                i.Font = ReadBackgroundBrush(reader, rctx);
                                break;
                            // "foreColor" is stored as text in NumberFormat.
                            case "foreColor":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.NumberFormat = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    // A scalar member was given an object or array. The whole
                                    // value is passed to the handler under the
                                    // "SjsCtLosslessStyle" label instead of being converted, and
                                    // the member keeps whatever it held before.
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // Convert.ToString turns any scalar into text: the number 12
                                // becomes "12", and the boolean true becomes "True".
                                i.NumberFormat = Convert.ToString(reader.Value);
                                break;
                            case "hAlign":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.HorizontalAlignment = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // The raw value goes through Convert.ToInt32 and then through
                                // NullableEnumConverter for HorizontalAlignment2. A JSON float
                                // such as 2.5 rounds to the even integer 2 before conversion. A
                                // number above Int32.MaxValue throws OverflowException, and a
                                // non-numeric string throws FormatException.
                                i.HorizontalAlignment = ValueConverter<int?, Styles.HorizontalAlignment2?, NullableEnumConverter<Styles.HorizontalAlignment2>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                break;
                            case "vAlign":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.VerticalAlignment = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "vAlign" follows the same path as "hAlign": the integer is
                                // converted to VerticalAlignment2 through NullableEnumConverter.
                                // For example, 1.5 rounds to 2 and 3.5 rounds to 4 before the enum
                                // conversion.
                                i.VerticalAlignment = ValueConverter<int?, Styles.VerticalAlignment2?, NullableEnumConverter<Styles.VerticalAlignment2>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                break;
                            case "font":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Fill = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // The "font" text is parsed by FontConverter into a FontKey, which
                                // is stored in Fill. An object or array value was already diverted
                                // above, so only scalar text reaches the converter.
                                i.Fill = ValueConverter<string, Styles.FontKey, FontConverter>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                break;
                            case "themeFont":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Hyperlink = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // The "themeFont" text is kept as it is, in Hyperlink.
                                i.Hyperlink = Convert.ToString(reader.Value);
                                break;
                            case "formatter":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Borders = null;
                                    continue;
                                }
                                // "formatter" accepts more than one value shape, so no
                                // object/array guard is applied. The value is passed to
                                // ReadFormatterOrString, and the result is stored in Borders.
                                i.Borders = ReadFormatterOrString(reader, rctx);
                                break;
                            case "borderLeft":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.LeftBorder = null;
                                    continue;
                                }
                                // Each border member, including the two diagonal ones, is read by
                                // ReadLineBorder from the value token. The reader is left for the
                                // loop's Read to advance past that value.
                                i.LeftBorder = ReadLineBorder(reader, rctx);
                                break;
                            case "borderTop":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.RightBorder = null;
                                    continue;
                                }
                                // "borderTop" is stored in RightBorder.
                                i.RightBorder = ReadLineBorder(reader, rctx);
                                break;
                            case "borderRight":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.TopBorder = null;
                                    continue;
                                }
                                // "borderRight" is stored in TopBorder.
                                i.TopBorder = ReadLineBorder(reader, rctx);
                                break;
                            case "borderBottom":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.BottomBorder = null;
                                    continue;
                                }
                                // "borderBottom" is stored in BottomBorder.
                                i.BottomBorder = ReadLineBorder(reader, rctx);
                                break;
                            case "diagonalUp":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.DiagonalBorder = null;
                                    continue;
                                }
                                // "diagonalUp" is stored in DiagonalBorder.
                                i.DiagonalBorder = ReadLineBorder(reader, rctx);
                                break;
                            case "diagonalDown":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.DiagonalUpBorder = null;
                                    continue;
                                }
                                // "diagonalDown" is stored in DiagonalUpBorder.
                                i.DiagonalUpBorder = ReadLineBorder(reader, rctx);
                                break;
                            case "locked":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Wrap = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // Convert.ToBoolean maps a JSON true or false directly. An integer
                                // 0 gives false and any other integer gives true. The strings
                                // "true" and "False" are parsed case-insensitively, and any other
                                // string throws FormatException. "locked" is stored in Wrap.
                                i.Wrap = Convert.ToBoolean(reader.Value);
                                break;
                            case "textIndent":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Rotation = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Rotation = Convert.ToDouble(reader.Value);
                                break;
                            case "hidden":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.ShrinkToFit = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "hidden" is stored in ShrinkToFit, using the same boolean rules
                                // as above.
                                i.ShrinkToFit = Convert.ToBoolean(reader.Value);
                                break;
                            case "wordWrap":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Locked = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "wordWrap" is stored in Locked.
                                i.Locked = Convert.ToBoolean(reader.Value);
                                break;
                            case "showEllipsis":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Italic = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "showEllipsis" is stored in Italic.
                                i.Italic = Convert.ToBoolean(reader.Value);
                                break;
                            case "shrinkToFit":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Strikethrough = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "shrinkToFit" is stored in Strikethrough.
                                i.Strikethrough = Convert.ToBoolean(reader.Value);
                                break;
                            case "isVerticalText":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Superscript = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "isVerticalText" is stored in Superscript.
                                i.Superscript = Convert.ToBoolean(reader.Value);
                                break;
                            case "backgroundImage":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Comment = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // The "backgroundImage" text is stored in Comment.
                                i.Comment = Convert.ToString(reader.Value);
                                break;
                            case "backgroundImageLayout":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Indent = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "backgroundImageLayout" is converted with Convert.ToInt32 into
                                // Indent. The string "7" gives 7, and the float 6.5 rounds to the
                                // even value 6.
                                i.Indent = Convert.ToInt32(reader.Value);
                                break;
                            case "cellType":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Color = null;
                                    continue;
                                }
                                // "cellType" can be a structured value, so there is no guard. The
                                // value is passed to ReadCellTypeChoice, and the result is stored
                                // in Color.
                                i.Color = ReadCellTypeChoice(reader, rctx);
                                break;
                            case "tabStop":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Visible = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "tabStop" is stored in Visible.
                                i.Visible = Convert.ToBoolean(reader.Value);
                                break;
                            case "name":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Formula = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "name" is stored in Formula as text, and "parentName" below is
                                // stored in Hint.
                                i.Formula = Convert.ToString(reader.Value);
                                break;
                            case "parentName":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Hint = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Hint = Convert.ToString(reader.Value);
                                break;
                            case "textDecoration":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Underline = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "textDecoration" is an integer converted through
                                // NullableEnumConverter for TextDecoration and stored in
                                // Underline, with the same rounding and overflow rules as
                                // "hAlign".
                                i.Underline = ValueConverter<int?, Styles.TextDecoration?, NullableEnumConverter<Styles.TextDecoration>>.Instance.ConvertTo(Convert.ToInt32(reader.Value));
                                break;
                            case "decoration":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Gradient = null;
                                    continue;
                                }
                                // "decoration" is read by ReadDecoration into Gradient.
                                // "cellButtons" and "dropDowns" below are handled the same way
                                // through their own readers.
                                i.Gradient = ReadDecoration(reader, rctx);
                                break;
                            case "cellButtons":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Runs = null;
                                    continue;
                                }
                                i.Runs = ReadCellButtons(reader, rctx);
                                break;
                            case "dropDowns":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Conditions = null;
                                    continue;
                                }
                                i.Conditions = ReadDropDowns(reader, rctx);
                                break;
                            case "imeMode":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.ColumnWidth = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "imeMode" is stored in ColumnWidth as an Int32.
                                i.ColumnWidth = Convert.ToInt32(reader.Value);
                                break;
                            case "watermark":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Tag = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // The text of "watermark" is stored in Tag, and the text of
                                // "cellPadding" below is stored in Label.
                                i.Tag = Convert.ToString(reader.Value);
                                break;
                            case "cellPadding":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Label = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Label = Convert.ToString(reader.Value);
                                break;
                            case "labelOptions":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.TextEffect = null;
                                    continue;
                                }
                                // "labelOptions" is read by ReadLabelOptions into TextEffect.
                                i.TextEffect = ReadLabelOptions(reader, rctx);
                                break;
                            case "quotePrefix":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Merged = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "quotePrefix" is stored in Merged.
                                i.Merged = Convert.ToBoolean(reader.Value);
                                break;
                            case "textOrientation":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Height = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // "textOrientation" is stored in Height as a double.
                                i.Height = Convert.ToDouble(reader.Value);
                                break;
                            case "applyFont":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.AllowBlank = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                // The "apply…" flags are each stored in a separate boolean member:
                                // applyFont in AllowBlank, applyFill in Printable, applyAlignment
                                // in Embossed, applyBorder in Outlined, applyProtection in
                                // Shadowed, and applyNumberFormat in Kerning.
                                i.AllowBlank = Convert.ToBoolean(reader.Value);
                                break;
                            case "applyFill":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Printable = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Printable = Convert.ToBoolean(reader.Value);
                                break;
                            case "applyAlignment":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Embossed = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Embossed = Convert.ToBoolean(reader.Value);
                                break;
                            case "applyBorder":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Outlined = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Outlined = Convert.ToBoolean(reader.Value);
                                break;
                            case "applyProtection":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Shadowed = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Shadowed = Convert.ToBoolean(reader.Value);
                                break;
                            case "applyNumberFormat":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Kerning = null;
                                    continue;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, reader);
                                    continue;
                                }
                                i.Kerning = Convert.ToBoolean(reader.Value);
                                break;
                            default:
                                // Unlike every named case, no Read happens here, so the handler
                                // receives the reader still on the PropertyName. The outer loop's
                                // Read then continues from wherever the handler leaves the reader.
                                rctx.SkipUnknownProperty("SjsCtLosslessStyle", propertyName, reader);
                                break;
                        }
                        // Leaves the outer switch so that the do-while condition reads the token
                        // after the value just handled.
                        break;
                    case COM.EndObject:
                        // Returns with the reader on the object's EndObject and does not consume
                        // it. The calling method's depth check and the enclosing loop's Read both
                        // rely on this position.
                        return;
                    default:
                        throw rctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one general-formatter object into a new NameValuePair, or returns null when the
        /// value is not an object. The reader may be fresh or already on the value. On success, the
        /// reader is left on the object's closing brace.
        /// </summary>
        private static WorksheetStyles.NameValuePair ReadGeneralFormatter(Newtonsoft.Json.JsonReader reader, UnknownValueHandler rctx)
        {
            // A reader that has not been read yet reports TokenType None, so one Read places it on
            // the first token of the input before the shape check.
            if (reader.TokenType == COM.None) reader.Read();
            // Any value that is not an object, such as a string or an array, is passed to the
            // handler against the start-object marker, and null is returned. The caller then
            // stores null as if the property were absent.
            if (reader.TokenType != COM.StartObject)
            {
                rctx.SkipUnknownValue("SjsCtLosslessGeneralFormatter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var i = new WorksheetStyles.NameValuePair();
            // The StartObject token and its matching EndObject share the same depth. The depth
            // recorded here is used after the properties are read.
            var depth = reader.Depth;
            // Steps onto the first token inside the braces. For an empty object "{}", that token
            // is the EndObject, and the properties loop returns at once, giving a record with
            // every member unset.
            if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
            ReadGeneralFormatterProperties(reader, i, rctx);
            // Rejects a reader that stopped at any depth other than the opening brace's depth.
            // This happens when the properties loop ran out of input instead of returning on the
            // matching EndObject.
            if (reader.Depth != depth) throw rctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return i;
        }
        /// <summary>
        /// Fills a NameValuePair from one formatter object. "formatCached" goes into Name and
        /// "customerCultureName" goes into Value, and any other member is skipped. The entry and
        /// exit positions are the same as in ReadCellStyleProperties. Here the null and skip paths
        /// use break instead of continue, which leads to the same loop Read.
        /// </summary>
        private static void ReadGeneralFormatterProperties(Newtonsoft.Json.JsonReader reader, WorksheetStyles.NameValuePair i, UnknownValueHandler rctx)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case COM.PropertyName:
                        var propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "formatCached":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                // A null clears Name, so {"formatCached":null} gives a pair whose
                                // Name is null even if an earlier duplicate had set it.
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Name = null;
                                    break;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessGeneralFormatter", propertyName, reader);
                                    break;
                                }
                                // A number such as 0 is stored as the text "0". A string is stored
                                // unchanged.
                                i.Name = Convert.ToString(reader.Value);
                                break;
                            case "customerCultureName":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Value = null;
                                    break;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessGeneralFormatter", propertyName, reader);
                                    break;
                                }
                                // The culture-name value is stored as text in Value.
                                i.Value = Convert.ToString(reader.Value);
                                break;
                            default:
                                // Unknown members of a general formatter are passed to the handler
                                // and are not kept on the record, unlike
                                // ReadCustomFormatterProperties, which retains them.
                                rctx.SkipUnknownProperty("SjsCtLosslessGeneralFormatter", propertyName, reader);
                                break;
                        }
                        break;
                    case COM.EndObject:
                        return;
                    default:
                        throw rctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads one custom-formatter object into a new ExtendedStyleData, or returns null for a
        /// value that is not an object. The priming, shape check, depth capture and depth check are
        /// the same as in ReadGeneralFormatter.
        /// </summary>
        private static WorksheetStyles.ExtendedStyleData ReadCustomFormatter(Newtonsoft.Json.JsonReader reader, UnknownValueHandler rctx)
        {
            if (reader.TokenType == COM.None) reader.Read();
            if (reader.TokenType != COM.StartObject)
            {
                // A value that is not an object is reported under the
                // "SjsCtLosslessCustomFormatter" label against the start-object marker, and no
                // record is created.
                rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The record is created only after the shape check passes, so a null return always
            // means the value was not an object.
            var i = new WorksheetStyles.ExtendedStyleData();
            var depth = reader.Depth;
            if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
            ReadCustomFormatterProperties(reader, i, rctx);
            if (reader.Depth != depth) throw rctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return i;
        }
        /// <summary>
        /// Fills an ExtendedStyleData from one custom-formatter object. "formatCached" goes into
        /// Name, "cultureName" goes into Type and "typeName" goes into Version. Members with any
        /// other name are kept in Extra and are not discarded, so a record can carry members this
        /// reader does not interpret. The method returns with the reader on the object's EndObject.
        /// </summary>
        private static void ReadCustomFormatterProperties(Newtonsoft.Json.JsonReader reader, WorksheetStyles.ExtendedStyleData i, UnknownValueHandler rctx)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case COM.PropertyName:
                        var propertyName = (string)reader.Value;
                        switch(propertyName)
                        {
                            case "formatCached":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Name = null;
                                    break;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", propertyName, reader);
                                    break;
                                }
                                i.Name = Convert.ToString(reader.Value);
                                break;
                            case "cultureName":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Type = null;
                                    break;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", propertyName, reader);
                                    break;
                                }
                                // The "cultureName" text is stored in Type.
                                i.Type = Convert.ToString(reader.Value);
                                break;
                            case "typeName":
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == COM.Null)
                                {
                                    i.Version = null;
                                    break;
                                }
                                else if (reader.TokenType == COM.StartObject || reader.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", propertyName, reader);
                                    break;
                                }
                                // The "typeName" text is stored in Version.
                                i.Version = Convert.ToString(reader.Value);
                                break;
                            default:
                                // This default case, unlike the others, moves onto the value
                                // before handling it, because JToken.ReadFrom needs the reader on
                                // the first token of the value and not on its name.
                                if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                // Extra is created only on the first unknown member and keeps the
                                // order in which members appear. JToken.ReadFrom consumes the
                                // whole value, including nested objects and arrays, and leaves the
                                // reader on its last token. For example,
                                // {"formatCached":"0.00","x":{"a":1}} gives Name "0.00" and Extra
                                // {"x":{"a":1}}. A repeated unknown name makes JObject.Add throw
                                // ArgumentException.
                                i.Extra = i.Extra ?? new JObject();i.Extra.Add(propertyName, JToken.ReadFrom(reader));
                                break;
                        }
                        break;
                    case COM.EndObject:
                        // Returns on the closing brace, which ReadCustomFormatter compares against
                        // its recorded depth.
                        return;
                    default:
                        throw rctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a formatter-choice object into a new StyleRecord and returns it, or returns null
        /// when the value is not an object. The priming, shape check and depth check are the same
        /// as in the formatter readers above. The members are filled by the three-argument
        /// ReadFormatterChoice overload.
        /// </summary>
        internal static WorksheetStyles.StyleRecord ReadFormatterChoice(Newtonsoft.Json.JsonReader reader, UnknownValueHandler rctx)
        {
            // Priming lets this method be called on a reader that has not been read yet.
            if (reader.TokenType == COM.None) reader.Read();
            if (reader.TokenType != COM.StartObject)
            {
                // A value that is not an object is reported under the "SjsFormatterChoice" label,
                // and null is returned without creating a record.
                rctx.SkipUnknownValue("SjsFormatterChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var i = new WorksheetStyles.StyleRecord();
            var depth = reader.Depth;
            if (!reader.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
            // Calls the overload that takes the record, with the reader on the first token inside
            // the braces. That overload must leave the reader on the matching EndObject, or the
            // depth check below throws.
            ReadFormatterChoice(reader, i, rctx);
            if (reader.Depth != depth) throw rctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            // The record returned here has been filled in place by the overload call above.
            return i;
        }
    }
}
