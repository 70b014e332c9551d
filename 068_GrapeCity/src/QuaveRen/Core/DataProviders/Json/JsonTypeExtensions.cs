/*
 * Maps JSON token types to CLR types for column metadata, maps schema element types to token
 * types, and turns JsonElement values into .NET objects for field reads.
 */
using System;
using System.Text.Json;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

#nullable enable
namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    internal static class JsonTypeExtensions
    {
        /// <summary>
        /// Determines the type of value in the JSON token.
        /// </summary>
        /// <param name="tokenType">The source token type.</param>
        /// <returns>The equivalent type.</returns>
        public static Type ToClrType(this JTokenType tokenType)
        {
            // Token types not listed, such as String, Null, Object or Array, report string as
            // their field type.
            switch (tokenType)
            {
                case JTokenType.Boolean:
                    return typeof(bool);
                case JTokenType.Integer:
                    // Integer columns report long, so values beyond the int range still fit the
                    // declared type.
                    return typeof(long);
                case JTokenType.Float:
                    return typeof(double);
                case JTokenType.Date:
                    return typeof(DateTime);
                case JTokenType.TimeSpan:
                    return typeof(TimeSpan);
                default:
                    return typeof(string);
            }
        }

        public static JTokenType ToJTokenType(this JsonSchemaElementType elementType)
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
                    // Schema Number becomes Float and so reports double; schema Integer reports
                    // long.
                    return JTokenType.Float;
                case JsonSchemaElementType.Integer:
                    return JTokenType.Integer;
                case JsonSchemaElementType.Boolean:
                    return JTokenType.Boolean;
                default:
                    return JTokenType.String;
            }
        }

        /// <summary>
        /// Converts a <see cref="JsonElement"/> to value.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>.NET value equivalent of element value.</returns>
        public static object? ToNativeValue(this JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    // Strings in a format TryGetDateTime accepts become DateTime values; all other
                    // strings are returned as text.
                    if (element.TryGetDateTime(out DateTime dateValue))
                        return dateValue;
                    return element.GetString();
                case JsonValueKind.Number:
                    // The narrowest fitting type wins. 5 becomes int, 3000000000 becomes long, and
                    // 1.5 becomes double.
                    if (element.TryGetInt32(out int intValue))
                        return intValue;
                    if (element.TryGetInt64(out long longValue))
                        return longValue;
                    if (element.TryGetDouble(out double doubleValue))
                        return doubleValue;
                    // When no numeric conversion succeeds, the raw number text is returned.
                    return element.ToString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Undefined:
                case JsonValueKind.Null:
                    // Null here is turned into DBNull by the reader's GetValue.
                    return null;
                default:
                    // Objects and arrays come back as their raw JSON text.
                    return element.ToString();
            }
        }
    }
}
