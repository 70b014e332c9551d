using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Reads an array of strings and leaves the reader on its EndArray. A JSON null is a null
        /// entry and a number or boolean its text; a nested object or array is skipped and gives
        /// a null entry, so positions stay aligned. Any token other than StartArray is skipped and
        /// gives null.
        /// </summary>
        private static List<string> ReadStringList(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<string>();
            int depth = reader.Depth;
            while (reader.Read() && reader.TokenType != JsonToken.EndArray)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.Null:
                        list.Add(null);
                        break;
                    case JsonToken.StartObject:
                    case JsonToken.StartArray:
                        reader.Skip();
                        list.Add(null);
                        break;
                    default:
                        list.Add(System.Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
    }
}
