using System;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    /// <summary>
    /// Reads untyped JSON into CLR primitives, arrays, or values wrapped as
    /// {"type":...,"value":...}.
    /// </summary>
    internal static class ObjectJsonHelper
    {
        public static object ReadObject(ref Utf8JsonReader reader, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.Null:
                    return null;
                case JsonTokenType.False:
                    return false;
                case JsonTokenType.True:
                    return true;
                case JsonTokenType.Number:
                    // Whole numbers that fit in 32 bits become int, and all others become double.
                    // So 3000000000 reads back as a double.
                    return reader.TryGetInt32(out int value) ? (object)value : reader.GetDouble();
                case JsonTokenType.String:
                    // Any string that parses as an ISO date becomes a DateTime, so string values
                    // in date format do not stay strings.
                    return reader.TryGetDateTime(out DateTime dt) ? (object)dt : reader.GetString();
                case JsonTokenType.StartArray:
                    return JsonSerializer.Deserialize<object[]>(ref reader, options);
                case JsonTokenType.StartObject:
                    string type = null;
                    object obj = null;
                    // Only "type" and "value" are used. The result stays null if "value" is
                    // missing.
                    while (reader.Read())
                    {
                        if (reader.TokenType == JsonTokenType.EndObject)
                            return obj;
                        if (reader.TokenType != JsonTokenType.PropertyName)
                            continue;
                        var propName = reader.GetString();
                        reader.Read();
                        switch (propName)
                        {
                            case "type":
                                type = reader.GetString();
                                break;
                            case "value":
                                // "type" must come before "value". Otherwise decimal and float
                                // values fall back to the generic reader and come back as int or
                                // double.
                                if (type != null)
                                {
                                    if (type == "decimal")
                                    {
                                        obj = reader.GetDecimal();
                                        break;
                                    }
                                    if (type == "float")
                                    {
                                        obj = reader.GetSingle();
                                        break;
                                    }
                                }
                                obj = ReadObject(ref reader, options);
                                break;
                        }
                    }
                    return obj;
            }
            return reader.GetString();
        }
    }
}
