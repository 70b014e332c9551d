/*
 * Converts between the provider's type vocabularies: schema element types to token types, token
 * types to the CLR types reported for columns, and System.Text.Json elements to boxed values. The
 * reader uses ToClrType for GetFieldType and ToValue for GetValue. For numbers and booleans the
 * value follows the JSON content rather than the declared type, so an Integer column reports long
 * while a small number comes back as int.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    using System;
    using System.Linq;
    using System.Text.Json;

    using BI.Data.DataProviders.Json;
    using BI.Data.DataProviders.Json.Schema;

    internal static class JsonValueConverter
    {
        /// <summary>
        /// Any type not listed here, such as Null, Object, Array or String, falls back to string.
        /// </summary>
        public static Type ToClrType(this JTokenType tokenType)
        {
            switch (tokenType)
            {
                case JTokenType.Boolean:
                    return typeof(bool);
                case JTokenType.Integer:
                    return typeof(long);
                case JTokenType.Float:
                    return typeof(double);
                case JTokenType.Date:
                case JTokenType.Datetime:
                    return typeof(DateTime);
                case JTokenType.TimeSpan:
                    return typeof(TimeSpan);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Number becomes Float and Integer stays Integer. Every other schema type becomes String,
        /// so Date and TimeSpan token types are never produced here.
        /// </summary>
        public static JTokenType ToTokenType(this JsonSchemaElementType elementType)
        {
            switch (elementType)
            {
                case JsonSchemaElementType.Null:
                    return JTokenType.Null;
                case JsonSchemaElementType.Array:
                    return JTokenType.Array;
                case JsonSchemaElementType.Object:
                    return JTokenType.Object;
                case JsonSchemaElementType.Number:
                    return JTokenType.Float;
                case JsonSchemaElementType.Integer:
                    return JTokenType.Integer;
                case JsonSchemaElementType.Boolean:
                    return JTokenType.Boolean;
                case JsonSchemaElementType.Datetime:
                    return JTokenType.Datetime;
                default:
                    return JTokenType.String;
            }
        }

        /// <summary>
        /// The declared types matter only for strings and arrays; numbers and booleans are
        /// converted by what the JSON actually holds.
        /// </summary>
        public static object ToValue(this JsonElement element, JTokenType type, JTokenType itemType)
        {
            object result;
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    // Date parsing is tried only for a declared Datetime. If it fails, or the type
                    // is anything else including Date, the raw string is returned.
                    if (type == JTokenType.Datetime)
                    {
                        if (element.TryGetDateTime(out var dateTime))
                        {
                            result = dateTime;
                            break;
                        }
                    }
                    result = element.GetString();
                    break;
                case JsonValueKind.Number:
                    // The narrowest fit wins: 42 gives int, 3000000000 gives long and 1.5 gives
                    // double; a number that none of these accepts is returned as its text.
                    if (element.TryGetInt32(out var intValue))
                    {
                        result = intValue;
                    }
                    else if (element.TryGetInt64(out var longValue))
                    {
                        result = longValue;
                    }
                    else
                    {
                        if (!element.TryGetDouble(out var doubleValue))
                        {
                            result = element.ToString();
                            break;
                        }
                        result = doubleValue;
                    }
                    break;
                case JsonValueKind.True:
                    result = true;
                    break;
                case JsonValueKind.False:
                    result = false;
                    break;
                // Null and Undefined both give null, which GetValue turns into DBNull.
                case JsonValueKind.Null:
                    result = null;
                    break;
                case JsonValueKind.Undefined:
                    result = null;
                    break;
                // Arrays are converted by the declared item type. Each item must already be of
                // that kind, since the typed getters throw otherwise. Nested arrays are refused,
                // and other item types, such as objects, leave the whole array as its JSON text.
                case JsonValueKind.Array:
                    object items;
                    switch (itemType)
                    {
                        case JTokenType.Array:
                            throw new NotSupportedException(ResourceStrings.GetString(23532));
                        case JTokenType.Boolean:
                            // Only items that are true become true, so any other item, including a
                            // string or a number, becomes false.
                            items = element.EnumerateArray().Select((j => j.ValueKind == JsonValueKind.True)).ToArray();
                            break;
                        case JTokenType.Float:
                            items = element.EnumerateArray().Select((j => j.GetDouble())).ToArray();
                            break;
                        case JTokenType.Integer:
                            items = element.EnumerateArray().Select((j => j.GetInt64())).ToArray();
                            break;
                        case JTokenType.String:
                            items = element.EnumerateArray().Select((j => j.GetString())).ToArray();
                            break;
                        case JTokenType.Date:
                        case JTokenType.Datetime:
                            items = element.EnumerateArray().Select((j => j.GetDateTime())).ToArray();
                            break;
                        default:
                            items = element.ToString();
                            break;
                    }
                    result = items;
                    break;
                // Objects land here and are returned as their raw JSON text.
                default:
                    result = element.ToString();
                    break;
            }
            return result;
        }
    }
}
