using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using COM = Newtonsoft.Json.JsonToken;
using System;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        private static void ReadCellStyleProperties(Newtonsoft.Json.JsonReader r, WorksheetStyles.CellFormat i, UnknownValueHandler rctx)
        {
            do
            {
                switch (r.TokenType)
                {
                    case COM.PropertyName:
                        var propertyName = (string)r.Value;
                        switch(propertyName)
                        {
                            case "backColor":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Font = null;
                                    continue;
                                }
                                i.Font = ReadBackgroundBrush(r, rctx);
                                break;
                            case "foreColor":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.NumberFormat = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.NumberFormat = Convert.ToString(r.Value);
                                break;
                            case "hAlign":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.HorizontalAlignment = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.HorizontalAlignment = ValueConverter<int?, Styles.HorizontalAlignment2?, NullableEnumConverter<Styles.HorizontalAlignment2>>.Instance.ConvertTo(Convert.ToInt32(r.Value));
                                break;
                            case "vAlign":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.VerticalAlignment = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.VerticalAlignment = ValueConverter<int?, Styles.VerticalAlignment2?, NullableEnumConverter<Styles.VerticalAlignment2>>.Instance.ConvertTo(Convert.ToInt32(r.Value));
                                break;
                            case "font":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Fill = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Fill = ValueConverter<string, Styles.FontKey, FontConverter>.Instance.ConvertTo(Convert.ToString(r.Value));
                                break;
                            case "themeFont":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Hyperlink = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Hyperlink = Convert.ToString(r.Value);
                                break;
                            case "formatter":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Borders = null;
                                    continue;
                                }
                                i.Borders = ReadFormatterOrString(r, rctx);
                                break;
                            case "borderLeft":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.LeftBorder = null;
                                    continue;
                                }
                                i.LeftBorder = ReadLineBorder(r, rctx);
                                break;
                            case "borderTop":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.RightBorder = null;
                                    continue;
                                }
                                i.RightBorder = ReadLineBorder(r, rctx);
                                break;
                            case "borderRight":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.TopBorder = null;
                                    continue;
                                }
                                i.TopBorder = ReadLineBorder(r, rctx);
                                break;
                            case "borderBottom":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.BottomBorder = null;
                                    continue;
                                }
                                i.BottomBorder = ReadLineBorder(r, rctx);
                                break;
                            case "diagonalUp":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.DiagonalBorder = null;
                                    continue;
                                }
                                i.DiagonalBorder = ReadLineBorder(r, rctx);
                                break;
                            case "diagonalDown":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.DiagonalUpBorder = null;
                                    continue;
                                }
                                i.DiagonalUpBorder = ReadLineBorder(r, rctx);
                                break;
                            case "locked":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Wrap = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Wrap = Convert.ToBoolean(r.Value);
                                break;
                            case "textIndent":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Rotation = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Rotation = Convert.ToDouble(r.Value);
                                break;
                            case "hidden":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.ShrinkToFit = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.ShrinkToFit = Convert.ToBoolean(r.Value);
                                break;
                            case "wordWrap":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Locked = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Locked = Convert.ToBoolean(r.Value);
                                break;
                            case "showEllipsis":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Italic = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Italic = Convert.ToBoolean(r.Value);
                                break;
                            case "shrinkToFit":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Strikethrough = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Strikethrough = Convert.ToBoolean(r.Value);
                                break;
                            case "isVerticalText":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Superscript = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Superscript = Convert.ToBoolean(r.Value);
                                break;
                            case "backgroundImage":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Comment = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Comment = Convert.ToString(r.Value);
                                break;
                            case "backgroundImageLayout":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Indent = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Indent = Convert.ToInt32(r.Value);
                                break;
                            case "cellType":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Color = null;
                                    continue;
                                }
                                i.Color = ReadCellTypeChoice(r, rctx);
                                break;
                            case "tabStop":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Visible = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Visible = Convert.ToBoolean(r.Value);
                                break;
                            case "name":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Formula = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Formula = Convert.ToString(r.Value);
                                break;
                            case "parentName":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Hint = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Hint = Convert.ToString(r.Value);
                                break;
                            case "textDecoration":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Underline = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Underline = ValueConverter<int?, Styles.TextDecoration?, NullableEnumConverter<Styles.TextDecoration>>.Instance.ConvertTo(Convert.ToInt32(r.Value));
                                break;
                            case "decoration":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Gradient = null;
                                    continue;
                                }
                                i.Gradient = ReadDecoration(r, rctx);
                                break;
                            case "cellButtons":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Runs = null;
                                    continue;
                                }
                                i.Runs = ReadCellButtons(r, rctx);
                                break;
                            case "dropDowns":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Conditions = null;
                                    continue;
                                }
                                i.Conditions = ReadDropDowns(r, rctx);
                                break;
                            case "imeMode":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.ColumnWidth = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.ColumnWidth = Convert.ToInt32(r.Value);
                                break;
                            case "watermark":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Tag = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Tag = Convert.ToString(r.Value);
                                break;
                            case "cellPadding":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Label = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Label = Convert.ToString(r.Value);
                                break;
                            case "labelOptions":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.TextEffect = null;
                                    continue;
                                }
                                i.TextEffect = ReadLabelOptions(r, rctx);
                                break;
                            case "quotePrefix":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Merged = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Merged = Convert.ToBoolean(r.Value);
                                break;
                            case "textOrientation":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Height = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Height = Convert.ToDouble(r.Value);
                                break;
                            case "applyFont":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.AllowBlank = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.AllowBlank = Convert.ToBoolean(r.Value);
                                break;
                            case "applyFill":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Printable = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Printable = Convert.ToBoolean(r.Value);
                                break;
                            case "applyAlignment":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Embossed = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Embossed = Convert.ToBoolean(r.Value);
                                break;
                            case "applyBorder":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Outlined = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Outlined = Convert.ToBoolean(r.Value);
                                break;
                            case "applyProtection":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Shadowed = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Shadowed = Convert.ToBoolean(r.Value);
                                break;
                            case "applyNumberFormat":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Kerning = null;
                                    continue;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessStyle", propertyName, r);
                                    continue;
                                }
                                i.Kerning = Convert.ToBoolean(r.Value);
                                break;
                            default:
                                rctx.SkipUnknownProperty("SjsCtLosslessStyle", propertyName, r);
                                break;
                        }
                        break;
                    case COM.EndObject:
                        return;
                    default:
                        throw rctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (r.Read());
        }

        private static WorksheetStyles.NameValuePair ReadGeneralFormatter(Newtonsoft.Json.JsonReader r, UnknownValueHandler rctx)
        {
            if (r.TokenType == COM.None) r.Read();
            if (r.TokenType != COM.StartObject)
            {
                rctx.SkipUnknownValue("SjsCtLosslessGeneralFormatter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
                return null;
            }
            var i = new WorksheetStyles.NameValuePair();
            var depth = r.Depth;
            if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
            ReadGeneralFormatterProperties(r, i, rctx);
            if (r.Depth != depth) throw rctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return i;
        }
        private static void ReadGeneralFormatterProperties(Newtonsoft.Json.JsonReader r, WorksheetStyles.NameValuePair i, UnknownValueHandler rctx)
        {
            do
            {
                switch (r.TokenType)
                {
                    case COM.PropertyName:
                        var propertyName = (string)r.Value;
                        switch(propertyName)
                        {
                            case "formatCached":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Name = null;
                                    break;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessGeneralFormatter", propertyName, r);
                                    break;
                                }
                                i.Name = Convert.ToString(r.Value);
                                break;
                            case "customerCultureName":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Value = null;
                                    break;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessGeneralFormatter", propertyName, r);
                                    break;
                                }
                                i.Value = Convert.ToString(r.Value);
                                break;
                            default:
                                rctx.SkipUnknownProperty("SjsCtLosslessGeneralFormatter", propertyName, r);
                                break;
                        }
                        break;
                    case COM.EndObject:
                        return;
                    default:
                        throw rctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (r.Read());
        }
        private static WorksheetStyles.ExtendedStyleData ReadCustomFormatter(Newtonsoft.Json.JsonReader r, UnknownValueHandler rctx)
        {
            if (r.TokenType == COM.None) r.Read();
            if (r.TokenType != COM.StartObject)
            {
                rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
                return null;
            }
            var i = new WorksheetStyles.ExtendedStyleData();
            var depth = r.Depth;
            if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
            ReadCustomFormatterProperties(r, i, rctx);
            if (r.Depth != depth) throw rctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return i;
        }
        private static void ReadCustomFormatterProperties(Newtonsoft.Json.JsonReader r, WorksheetStyles.ExtendedStyleData i, UnknownValueHandler rctx)
        {
            do
            {
                switch (r.TokenType)
                {
                    case COM.PropertyName:
                        var propertyName = (string)r.Value;
                        switch(propertyName)
                        {
                            case "formatCached":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Name = null;
                                    break;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", propertyName, r);
                                    break;
                                }
                                i.Name = Convert.ToString(r.Value);
                                break;
                            case "cultureName":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Type = null;
                                    break;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", propertyName, r);
                                    break;
                                }
                                i.Type = Convert.ToString(r.Value);
                                break;
                            case "typeName":
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                if (r.TokenType == COM.Null)
                                {
                                    i.Version = null;
                                    break;
                                }
                                else if (r.TokenType == COM.StartObject || r.TokenType == COM.StartArray)
                                {
                                    rctx.SkipUnknownValue("SjsCtLosslessCustomFormatter", propertyName, r);
                                    break;
                                }
                                i.Version = Convert.ToString(r.Value);
                                break;
                            default:
                                if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
                                i.Extra = i.Extra ?? new JObject();i.Extra.Add(propertyName, JToken.ReadFrom(r));
                                break;
                        }
                        break;
                    case COM.EndObject:
                        return;
                    default:
                        throw rctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (r.Read());
        }

        internal static WorksheetStyles.StyleRecord ReadFormatterChoice(Newtonsoft.Json.JsonReader r, UnknownValueHandler rctx)
        {
            if (r.TokenType == COM.None) r.Read();
            if (r.TokenType != COM.StartObject)
            {
                rctx.SkipUnknownValue("SjsFormatterChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, r);
                return null;
            }
            var i = new WorksheetStyles.StyleRecord();
            var depth = r.Depth;
            if (!r.Read()) throw rctx.CreateException("Error reading from JsonReader. File was truncated.");
            ReadFormatterChoice(r, i, rctx);
            if (r.Depth != depth) throw rctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return i;
        }
    }
}
