/*
 * Reads and writes values of static type object so that scalars come back with a usable CLR type.
 * Reading maps each JSON token to a bool, int, double, DateTime, string or object[]. A JSON object
 * is read as a {"type":...,"value":...} wrapper, which is the form WriteObject produces for
 * decimal and float, so those two types survive a round trip. All other values are written by the
 * serializer according to their runtime type.
 */
using System;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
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
                    // Integers in Int32 range come back as int and every other number as double: 3
                    // gives int 3, while 3.5 and 3000000000 give double.
                    return reader.TryGetInt32(out int value) ? (object)value : reader.GetDouble();
                case JsonTokenType.String:
                    // Any string the reader accepts as a DateTime is returned as a DateTime, not
                    // as text.
                    return reader.TryGetDateTime(out DateTime dt) ? (object)dt : reader.GetString();
                case JsonTokenType.StartArray:
                    // Elements go back through the serializer with the same options, so they reach
                    // ReadObject again only when those options hold ObjectConverter.
                    return JsonSerializer.Deserialize<object[]>(ref reader, options);
                case JsonTokenType.StartObject:
                    string type = null;
                    // Stays null when the object has no "value" property.
                    object obj = null;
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
                                // "type" must come before "value": {"type":"decimal","value":1.5}
                                // yields decimal 1.5, while the same pair in the other order, or
                                // {"value":1.5} alone, yields double 1.5.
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

        /// <summary>
        /// Writes a value in the form ReadObject reads back: decimal and float values are wrapped
        /// as {"type":...,"value":...}, arrays are written element by element.
        /// </summary>
        public static void WriteObject(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    return;
                case decimal d:
                    writer.WriteStartObject();
                    writer.WriteString("type", "decimal");
                    writer.WriteNumber("value", d);
                    writer.WriteEndObject();
                    return;
                case float f:
                    writer.WriteStartObject();
                    writer.WriteString("type", "float");
                    writer.WriteNumber("value", f);
                    writer.WriteEndObject();
                    return;
                case object[] array:
                    writer.WriteStartArray();
                    foreach (var item in array)
                        WriteObject(writer, item, options);
                    writer.WriteEndArray();
                    return;
            }
            // Other values, ints and strings included, are serialized by runtime type. A double
            // with no fraction, such as 2.0, is written as 2 and therefore reads back as int.
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
        }
    }
}
