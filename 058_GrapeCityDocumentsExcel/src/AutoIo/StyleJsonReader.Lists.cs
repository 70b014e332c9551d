using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        // The style-sheet lists: each element is read by the element reader of its JSON form (a
        // "key:value" string, a string holding JSON, or an object), as ReadNumberFormatList does.

        private static IReadOnlyList<Styles.ParagraphSettings> ReadFontList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsFont", ReadFont, JsonToken.String);
        }

        private static IReadOnlyList<Styles.ValueContainer> ReadFillOrIndexList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsFillOrIndex", ReadFillOrIndex, JsonToken.Integer, JsonToken.String);
        }

        private static IReadOnlyList<Styles.ValueKey> ReadBorderItemList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsBorderItem", ReadEncodedItem, JsonToken.String);
        }

        private static IReadOnlyList<Styles.GridMetrics> ReadBorderList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsBorder", ReadBorder, JsonToken.String);
        }

        private static IReadOnlyList<Styles.StyleOptions3> ReadCellXfList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsCellXf", ReadCellFormat, JsonToken.String);
        }

        private static IReadOnlyList<Styles.FontKey> ReadHtmlFontList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfFontKey",
                (r, h) => ValueConverter<string, Styles.FontKey, FontConverter>.Instance.ConvertTo((string)r.Value), JsonToken.String);
        }

        private static IReadOnlyList<Styles.BorderSettings> ReadFormatStringList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsFormatString", ReadEmbeddedStyleValue, JsonToken.String);
        }

        private static IReadOnlyList<Styles.TextValue> ReadSharedColorList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSharedColor",
                (r, h) => ValueConverter<string, Styles.TextValue, FontNameConverter>.Instance.ConvertTo((string)r.Value), JsonToken.String);
        }

        private static IReadOnlyList<Styles.ReferencePair> ReadStringOrCellTypeList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsStringOrCellType", ReadStringOrCellType, JsonToken.StartObject, JsonToken.String);
        }

        private static IReadOnlyList<Styles.ChartAxisOptions> ReadAlignmentList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsAlignment", ReadAlignment, JsonToken.String);
        }

        private static IReadOnlyList<Styles.Dimension> ReadProtectionList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsProtection", ReadProtection, JsonToken.String);
        }

        private static IReadOnlyList<Styles.SeriesDefinition> ReadTableStyleList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsTableStyle", ReadTableStyle, JsonToken.StartObject);
        }

        private static IReadOnlyList<Styles.SeriesItem> ReadTableStyleElementList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsTableStyleElement", ReadTableStyleElement, JsonToken.StartObject);
        }

        private static IReadOnlyList<Styles.StyleGroup> ReadCtSlicerStyleNodeList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsCtSlicerStyleNode", ReadSlicerStyleNode, JsonToken.StartObject);
        }

        private static IReadOnlyList<Styles.CombinedStyle> ReadCellButtonOrDropDownOrDecorationList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsCellButtonOrDropDownOrDecoration", ReadCellDecorationOptions, JsonToken.StartObject);
        }

        private static IReadOnlyList<Styles.DataPoint> ReadGradientStopList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadArray(reader, handler, "IReadOnlyListOfSjsGradientStop", ReadGradientStop, JsonToken.StartObject);
        }

        /// <summary>
        /// Reads a JSON array and leaves the reader on its EndArray. Each element whose token is one
        /// of itemTokens goes to readItem; a JSON null and any other element (skipped through the
        /// handler) give a null entry, so entries keep their positions, which the style table's
        /// indices point at. A value that is not an array is skipped and gives null.
        /// </summary>
        private static IReadOnlyList<T> ReadArray<T>(JsonReader reader, UnknownValueHandler handler, string typeName,
            Func<JsonReader, UnknownValueHandler, T> readItem, params JsonToken[] itemTokens) where T : class
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue(typeName, UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<T> result = new List<T>();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            do
            {
                if (reader.TokenType == JsonToken.EndArray)
                    break;
                T item = null;
                if (Array.IndexOf(itemTokens, reader.TokenType) >= 0)
                    item = readItem(reader, handler);
                else if (reader.TokenType != JsonToken.Null)
                    handler.SkipUnknownValue(typeName, UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                result.Add(item);
            } while (reader.Read());
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
