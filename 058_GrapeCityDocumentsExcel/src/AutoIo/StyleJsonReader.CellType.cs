using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Reads a cell type object into a ColumnSpec, key by key as StyleJsonConverter.WriteCellType
        /// writes it; keys it does not know are kept in Extras, which the writer copies back. A
        /// value that is not an object is skipped and gives null.
        /// </summary>
        internal static Styles.ColumnSpec ReadCellTypeChoice(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCellType", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var spec = new Styles.ColumnSpec();
            int depth = reader.Depth;
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                string name = (string)reader.Value;
                if (!reader.Read())
                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                // A scalar key holding an object or array is skipped, as the other readers do.
                if (CellTypeScalarKeys.Contains(name) && (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray))
                {
                    handler.SkipUnknownValue("SjsCellType", name, reader);
                    continue;
                }
                bool isNull = reader.TokenType == JsonToken.Null;
                switch (name)
                {
                    case "marginTop": spec.Left = ToDouble(reader); break;
                    case "marginRight": spec.Top = ToDouble(reader); break;
                    case "marginBottom": spec.Width = ToDouble(reader); break;
                    case "marginLeft": spec.Height = ToDouble(reader); break;
                    case "buttonBackColor": spec.Caption = ToText(reader); break;
                    case "padding": spec.Prefix = ToText(reader); break;
                    case "selectedBackColor": spec.Suffix = ToText(reader); break;
                    case "selectedForeColor": spec.Format = ToText(reader); break;
                    case "selectionMode": spec.Level = ToInt(reader); break;
                    case "caption": spec.Font = isNull ? null : ReadStringOrAnyArray(reader, handler); break;
                    case "textTrue": spec.Color = ToText(reader); break;
                    case "textIndeterminate": spec.Pattern = ToText(reader); break;
                    case "textFalse": spec.Alignment = ToText(reader); break;
                    case "isThreeState": spec.Wrap = ToBool(reader); break;
                    case "editorValueType": spec.MinValue = ToInt(reader); break;
                    case "itemHeight": spec.MaxValue = ToInt(reader); break;
                    case "editable": spec.Required = ToBool(reader); break;
                    case "maxDropDownItems": spec.Order = ToInt(reader); break;
                    case "linkColor": spec.Title = ToText(reader); break;
                    case "visitedLinkColor": spec.Subtitle = ToText(reader); break;
                    case "linkToolTip": spec.Note = ToText(reader); break;
                    case "target": spec.Count = ToInt(reader); break;
                    case "link": spec.Placeholder = ToText(reader); break;
                    case "activeOnClick": spec.Visible = ToBool(reader); break;
                    case "layout": spec.Fill = isNull ? null : ReadTemplateLayout(reader, handler); break;
                    case "resolver": spec.NumberFormat = isNull ? null : ReadTemplateDataResolver(reader, handler); break;
                    case "resolvor": spec.DisplayFormat = isNull ? null : ReadTemplateDataResolver(reader, handler); break;
                    case "editorType": spec.IndentLevel = ToInt(reader); break;
                    case "format": spec.Description = ToText(reader); break;
                    case "boxSize": spec.Value = isNull ? null : ReadNumber(reader, handler); break;
                    case "direction": spec.Ordinal = ToInt(reader); break;
                    case "isFlowLayout": spec.Selected = ToBool(reader); break;
                    case "items": spec.Cells = isNull ? null : ReadAnyCellTypeItemChoices(reader, handler); break;
                    case "itemSpacing": spec.Background = isNull ? null : ReadItemSpacing(reader, handler); break;
                    case "maxColumnCount": spec.X = ToDouble(reader); break;
                    case "maxRowCount": spec.Y = ToDouble(reader); break;
                    case "text": spec.Tooltip = ToText(reader); break;
                    case "textAlign": spec.Index = ToInt(reader); break;
                    case "typeName": spec.Identifier = ToText(reader); break;
                    case "allowFloat": spec.Hidden = ToBool(reader); break;
                    case "forStartDate": spec.Protected = ToBool(reader); break;
                    case "leftTextStyle": spec.BorderLeft = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "topTextStyle": spec.BorderRight = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "rightTextStyle": spec.BorderTop = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "bottomTextStyle": spec.BorderBottom = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "insideTextStyle": spec.BorderDiagonal = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "showDefaultTips": spec.DiagonalUp = ToBool(reader); break;
                    case "allowMoveOrResizeTask": spec.DiagonalDown = ToBool(reader); break;
                    case "allowLinkTask": spec.Outline = ToBool(reader); break;
                    case "allowChangeProgress": spec.Shadow = ToBool(reader); break;
                    case "allowDragNewTask": spec.Hyperlink = ToBool(reader); break;
                    case "backColor": spec.BorderColor = ToText(reader); break;
                    case "topTierTextStyle": spec.OuterLeft = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "middleTierTextStyle": spec.OuterRight = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "bottomTierTextStyle": spec.OuterTop = isNull ? null : ReadProjectTaskbarTextStyle(reader, handler); break;
                    case "allowDragScroll": spec.ShowBorders = ToBool(reader); break;
                    case "maxSize": spec.Rotation = ToDouble(reader); break;
                    case "accept": spec.TextAlignment = ToText(reader); break;
                    case "isPreviewEnabled": spec.Justify = ToBool(reader); break;
                    case "isDownloadEnabled": spec.WrapText = ToBool(reader); break;
                    case "isClearEnabled": spec.ShrinkToFit = ToBool(reader); break;
                    case "valuePath": spec.Orientation = ToText(reader); break;
                    default:
                        if (spec.Extras == null)
                            spec.Extras = new JObject();
                        spec.Extras[name] = JToken.ReadFrom(reader);
                        break;
                }
            }
            if (reader.TokenType != JsonToken.EndObject || reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return spec;
        }

        // The keys whose values are numbers, booleans or text.
        private static readonly System.Collections.Generic.HashSet<string> CellTypeScalarKeys = new System.Collections.Generic.HashSet<string>
        {
            "marginTop", "marginRight", "marginBottom", "marginLeft", "buttonBackColor", "padding",
            "selectedBackColor", "selectedForeColor", "selectionMode", "textTrue", "textIndeterminate", "textFalse",
            "isThreeState", "editorValueType", "itemHeight", "editable", "maxDropDownItems", "linkColor",
            "visitedLinkColor", "linkToolTip", "target", "link", "activeOnClick", "editorType", "format",
            "direction", "isFlowLayout", "maxColumnCount", "maxRowCount", "text", "textAlign", "typeName",
            "allowFloat", "forStartDate", "showDefaultTips", "allowMoveOrResizeTask", "allowLinkTask",
            "allowChangeProgress", "allowDragNewTask", "backColor", "allowDragScroll", "maxSize", "accept",
            "isPreviewEnabled", "isDownloadEnabled", "isClearEnabled", "valuePath"
        };

        private static double? ToDouble(JsonReader reader)
        {
            return reader.TokenType == JsonToken.Null ? (double?)null : Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
        }

        private static int? ToInt(JsonReader reader)
        {
            return reader.TokenType == JsonToken.Null ? (int?)null : Convert.ToInt32(reader.Value, CultureInfo.InvariantCulture);
        }

        private static bool? ToBool(JsonReader reader)
        {
            return reader.TokenType == JsonToken.Null ? (bool?)null : Convert.ToBoolean(reader.Value, CultureInfo.InvariantCulture);
        }

        private static string ToText(JsonReader reader)
        {
            return reader.TokenType == JsonToken.Null ? null : Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
        }
    }
}
