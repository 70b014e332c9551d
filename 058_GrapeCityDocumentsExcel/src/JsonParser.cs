/*
 * Turns UTF-8 JSON bytes into plain objects: objects become JsonObject, arrays become
 * List<object>, strings stay strings, numbers become double and true/false become bool. Parse
 * reads the first token and returns null unless that token opens an object or array. ParseObject
 * and ParseArray recurse into each other, and each one consumes tokens until the reader returns to
 * the depth where its container started.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.Documents.Excel
{
    internal static class JsonParser
    {
        public static object Parse(byte[] data)
        {
            // Default reader options apply, so comments or trailing commas in the input make the
            // reader throw.
            var reader = new Utf8JsonReader(data);
            reader.Read();
            if (reader.TokenType == JsonTokenType.StartObject)
                return ParseObject(ref reader);
            if (reader.TokenType == JsonTokenType.StartArray)
                return ParseArray(ref reader);
            return null;
        }

        private static JsonObject ParseObject(ref Utf8JsonReader reader)
        {
            var x = new JsonObject();
            // This is the depth of the StartObject token. The matching EndObject is at the same
            // depth and ends the loop, while nested containers are consumed by the recursive calls
            // before control returns here.
            var depth = reader.CurrentDepth;
            while (reader.Read())
            {
                if (reader.CurrentDepth <= depth) break;
                if (reader.TokenType == JsonTokenType.PropertyName)
                {
                    var propertyName = reader.GetString();
                    object value = null;
                    // Moves onto the property's value. A JSON null matches no case below and is
                    // stored as null.
                    reader.Read();
                    switch (reader.TokenType)
                    {
                        case JsonTokenType.StartObject:
                            value = ParseObject(ref reader); break;
                        case JsonTokenType.StartArray:
                            value = ParseArray(ref reader); break;
                        case JsonTokenType.String:
                            value = reader.GetString(); break;
                        case JsonTokenType.Number:
                            value = reader.GetDouble(); break;
                        case JsonTokenType.True:
                            value = true; break;
                        case JsonTokenType.False:
                            value = false; break;
                        case JsonTokenType.None: break;
                    }
                    x.Add(propertyName, value);
                }
            }
            return x;
        }
        private static List<object> ParseArray(ref Utf8JsonReader reader)
        {
            var x = new List<object>();
            // Same depth rule as ParseObject: the matching EndArray ends the loop without being
            // added.
            var depth = reader.CurrentDepth;
            while (reader.Read())
            {
                if (reader.CurrentDepth <= depth) break;
                // A token that matches no case, such as a JSON null, is added as a null element.
                object value = null;
                switch (reader.TokenType)
                {
                    case JsonTokenType.StartObject:
                        value = ParseObject(ref reader); break;
                    case JsonTokenType.StartArray:
                        value = ParseArray(ref reader); break;
                    case JsonTokenType.String:
                        value = reader.GetString(); break;
                    case JsonTokenType.Number:
                        value = reader.GetDouble(); break;
                    case JsonTokenType.True:
                        value = true; break;
                    case JsonTokenType.False:
                        value = false; break;
                }
                x.Add(value);
            }
            return x;
        }
    }
}
