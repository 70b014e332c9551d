using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Reading one JSON object or array of a part the way the generated readers do (a non-object
    /// value is handed to the handler and gives null, a short input is "truncated", a nested read
    /// that ends elsewhere is "unexpected position"), with the properties read by a callback.
    /// Used by the readers written for the chart and extended chart parts.
    /// </summary>
    internal static class JsonObjectReader
    {
        private const string Truncated = "Error reading from JsonReader. File was truncated.";
        private const string UnexpectedPosition = "Error reading from JsonReader. The reader is at unexpected position.";

        /// <summary>A string value as the writers escape it; null stays null.</summary>
        public static string ReadString(JsonReader reader)
        {
            return reader.TokenType == JsonToken.Null ? null : ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads the object the reader stands on (or is about to read): each property's value goes
        /// to readProperty with the reader on the value; a property it does not take is skipped.
        /// Ends on the object's EndObject.
        /// </summary>
        public static T ReadObject<T>(JsonReader reader, UnknownValueHandler handler, string typeName, Func<JsonReader, T, string, bool> readProperty) where T : class, new()
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue(typeName, UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new T();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException(Truncated);
            PopulateObject(reader, handler, typeName, result, readProperty);
            if (reader.Depth != depth)
                throw handler.CreateException(UnexpectedPosition);
            return result;
        }

        /// <summary>
        /// Fills target from the properties of an object whose StartObject the caller has read: the
        /// reader stands on the first property name (or on the EndObject) and is left on the EndObject.
        /// </summary>
        public static void PopulateObject<T>(JsonReader reader, UnknownValueHandler handler, string typeName, T target, Func<JsonReader, T, string, bool> readProperty)
        {
            while (reader.TokenType == JsonToken.PropertyName)
            {
                string name = (string)reader.Value;
                bool taken = false;
                if (!reader.Read())
                    throw handler.CreateException(Truncated);
                if (reader.TokenType != JsonToken.Null)
                    taken = readProperty(reader, target, name);
                if (!taken && reader.TokenType != JsonToken.Null)
                    handler.SkipUnknownValue(typeName, name, reader);
                if (!reader.Read())
                    throw handler.CreateException(Truncated);
            }
            if (reader.TokenType != JsonToken.EndObject)
                throw handler.CreateException(UnexpectedPosition);
        }

        /// <summary>Reads an array: one element per item (null for a JSON null). Ends on the EndArray.</summary>
        public static IReadOnlyList<T> ReadArray<T>(JsonReader reader, UnknownValueHandler handler, string typeName, Func<T> readItem) where T : class
        {
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue(typeName, UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var items = new List<T>();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException(Truncated);
            while (reader.TokenType != JsonToken.EndArray)
            {
                items.Add(reader.TokenType == JsonToken.Null ? null : readItem());
                if (!reader.Read())
                    throw handler.CreateException(Truncated);
            }
            if (reader.Depth != depth)
                throw handler.CreateException(UnexpectedPosition);
            return items;
        }
    }
}
