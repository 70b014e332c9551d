using System;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json.Schema;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json
{
    internal static class JsonExtensions
    {
        /// <summary>
        /// Integer maps to long and Float to double, so any JSON number fits; Null, String and
        /// unlisted token types become string.
        /// </summary>
        public static Type ToDotNetType(this JTokenType jsonType)
        {
            switch (jsonType)
            {
                case JTokenType.Boolean:
                    return typeof(bool);
                case JTokenType.Integer:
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

        public static JTokenType ToJTokenType(this JsonSchemaElementType schemaType)
        {
            switch (schemaType)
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
                default:
                    return JTokenType.String;
            }
        }

        public static object GetValue(this JToken jToken)
        {
            if (jToken == null)
                return null;

            switch (jToken.Type)
            {
                case JTokenType.Boolean:
                    return jToken.ToObject<bool>();
                case JTokenType.Integer:
                    return jToken.ToObject<long>();
                case JTokenType.Float:
                    return jToken.ToObject<double>();
                case JTokenType.Date:
                    return jToken.ToObject<DateTime>();
                case JTokenType.TimeSpan:
                    return jToken.ToObject<TimeSpan>();
                // Containers have no scalar value, so they are returned as their JSON text.
                case JTokenType.Array:
                case JTokenType.Object:
                    return jToken.ToString();
                default:
                    return jToken.ToObject<string>();
            }
        }

        public static string GetRelativePath(this JToken jToken)
        {
            string path = jToken.Path;
            JContainer parent = jToken.Parent;

            // A value token's direct parent is a JProperty, which is skipped to reach the
            // enclosing object or array.
            while (parent != null && !(parent is JObject || parent is JArray))
                parent = parent.Parent;

            // Example: a value at path a.c in the object at a gives .c; an item at a[2] in array a
            // gives [2]; with no container ancestor the whole path is kept.
            int parentPathLength = parent != null ? parent.Path.Length : 0;

            return path.Substring(parentPathLength);
        }
    }
}
