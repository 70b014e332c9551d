using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Queries on JSON values with JavaScript's sense of undefined (a missing value) and null,
    /// under the names the converted code calls them by.
    /// </summary>
    public static partial class _JsonElementExtension
    {
        public static bool isNullOrUndefined(this JsonElement json) => json.ValueKind == JsonValueKind.Undefined || json.ValueKind == JsonValueKind.Null;
        public static bool IsNullOrUndefined(this JsonElement? json) => json == null || json.Value.isNullOrUndefined();
        public static bool IsNullJsonElement(this JsonElement json) => json.isNullOrUndefined();
        public static bool IsNull(this JsonElement json) => json.isNullOrUndefined();
        public static bool itNull(this JsonElement json) => json.isNullOrUndefined();
        public static bool _isNull(this JsonElement json) => json.isNullOrUndefined();
        public static bool _isUndefinedOrNull(this JsonElement json) => json.isNullOrUndefined();
        public static bool _isNoneOrUndefined(this JsonElement json) => json.isNullOrUndefined();
        public static bool _notUndefinedOrNull(this JsonElement json) => !json.isNullOrUndefined();
        public static bool _isUndefined(this JsonElement json) => json.ValueKind == JsonValueKind.Undefined;
        public static bool isUndefined(this JsonElement json) => json.ValueKind == JsonValueKind.Undefined;
        public static bool isNull(this JsonElement json) => json.ValueKind == JsonValueKind.Null;
        public static bool _haveContent(this JsonElement json) => !json.isNullOrUndefined();

        public static bool isObject(this JsonElement json) => json.ValueKind == JsonValueKind.Object;
        public static bool IsObject(this JsonElement json) => json.isObject();
        public static bool _isObject(this JsonElement json) => json.isObject();
        public static bool IsEmptyObject(this JsonElement json)
        {
            if (!json.isObject())
            {
                return false;
            }
            foreach (var property in json.EnumerateObject())
            {
                return false;
            }
            return true;
        }

        public static bool isArray(this JsonElement json) => json.ValueKind == JsonValueKind.Array;
        public static bool IsArray(this JsonElement json) => json.isArray();
        public static bool _isArray(this JsonElement json) => json.isArray();
        public static bool _isEmptyArray(this JsonElement json) => json.isArray() && json.GetArrayLength() == 0;

        public static bool isString(this JsonElement json) => json.ValueKind == JsonValueKind.String;
        public static bool IsString(this JsonElement json) => json.isString();
        public static bool _isString(this JsonElement json) => json.isString();

        public static bool isNumber(this JsonElement json) => json.ValueKind == JsonValueKind.Number;
        public static bool IsNum(this JsonElement json) => json.isNumber();
        public static bool _isNumber(this JsonElement json) => json.isNumber();
        public static bool _isNumberOrString(this JsonElement json) => json.isNumber() || json.isString();
        public static bool _isInteger(this JsonElement json)
        {
            if (!json.isNumber())
            {
                return false;
            }
            double value = json.GetDouble();
            return System.Math.Floor(value) == value && !double.IsInfinity(value);
        }

        public static bool isBoolean(this JsonElement json) => json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False;
        public static bool _isBoolean(this JsonElement json) => json.isBoolean();

        /// <summary>
        /// A property of an object; a missing property or a value that is no object gives undefined.
        /// </summary>
        public static bool hasKey(this JsonElement json, string name) => json.isObject() && json.TryGetProperty(name, out _);
        public static bool _has(this JsonElement json, string name) => json.hasKey(name);
        public static bool Has(this JsonElement json, string name) => json.hasKey(name);
        public static bool hasOwnProperty(this JsonElement json, string name) => json.hasKey(name);
        public static bool objectHasProp(this JsonElement json, string name) => json.hasKey(name);
        public static bool _hasProperty(this JsonElement json, string name) => json.hasKey(name);
        public static bool hasKeys(this JsonElement json) => json.isObject() && !json.IsEmptyObject();
        public static JsonElement _get(this JsonElement json, string name)
        {
            JsonElement value;
            return json.isObject() && json.TryGetProperty(name, out value) ? value : default(JsonElement);
        }
        public static JsonElement Get(this JsonElement json, string name) => json._get(name);
        public static JsonElement getProperty(this JsonElement json, string name) => json._get(name);
        public static JsonElement _getProperty(this JsonElement json, string name) => json._get(name);
        public static JsonElement objectGetProp(this JsonElement json, string name) => json._get(name);
        public static JsonElement? getObjectValue(this JsonElement json, string name)
        {
            JsonElement value = json._get(name);
            return value.isNullOrUndefined() ? (JsonElement?)null : value;
        }

        public static string toStringValue(this JsonElement json) => json.isString() ? json.GetString() : null;
        public static string valueAsString(this JsonElement json) => json.toStringValue();
        public static string _asString(this JsonElement json) => json.toStringValue();
        public static string _getString(this JsonElement json) => json.toStringValue();
        public static string String(this JsonElement json) => json.toStringValue();
        public static string _toStringOrThrow(this JsonElement json)
        {
            if (!json.isString())
            {
                throw new OptionError(ErrorCode.StringRequired, json);
            }
            return json.GetString();
        }
        /// <summary>
        /// Any value as text: strings as they are, other values as their JSON text; undefined gives
        /// null.
        /// </summary>
        public static string _toString(this JsonElement json)
        {
            if (json.ValueKind == JsonValueKind.Undefined)
            {
                return null;
            }
            return json.isString() ? json.GetString() : json.GetRawText();
        }

        public static double toNumber(this JsonElement json)
        {
            if (json.isNumber())
            {
                return json.GetDouble();
            }
            if (json.isString())
            {
                double value;
                return Functions.TryParse(json.GetString(), out value) ? value : Functions.NaN;
            }
            if (json.isBoolean())
            {
                return json.GetBoolean() ? 1 : 0;
            }
            return Functions.NaN;
        }
        public static double _toNumber(this JsonElement json) => json.toNumber();
        public static double _asNumber(this JsonElement json) => json.toNumber();
        public static double _getNumber(this JsonElement json) => json.toNumber();
        public static double _toValue(this JsonElement json) => json.toNumber();
        public static double Num(this JsonElement json) => json.toNumber();
        public static int _toInteger(this JsonElement json) => (int)json.toNumber();
        public static int valueAsInt32(this JsonElement json) => (int)json.toNumber();

        /// <summary>
        /// JavaScript truthiness: false, 0, NaN, "", null and undefined are false.
        /// </summary>
        public static bool toBooleanValue(this JsonElement json)
        {
            switch (json.ValueKind)
            {
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.Number:
                    double number = json.GetDouble();
                    return number != 0 && !double.IsNaN(number);
                case JsonValueKind.String:
                    return json.GetString().Length > 0;
                case JsonValueKind.Object:
                case JsonValueKind.Array:
                    return true;
                default:
                    return false;
            }
        }
        public static bool _toBoolean(this JsonElement json) => json.toBooleanValue();
        public static bool _asBoolean(this JsonElement json) => json.toBooleanValue();
        public static bool _getBoolean(this JsonElement json) => json.toBooleanValue();

        /// <summary>
        /// The items of an array; anything else gives an empty list.
        /// </summary>
        public static List<JsonElement> toArray(this JsonElement json)
        {
            var items = new List<JsonElement>();
            if (json.isArray())
            {
                foreach (var item in json.EnumerateArray())
                {
                    items.Add(item);
                }
            }
            return items;
        }
        public static List<JsonElement> _asArray(this JsonElement json) => json.toArray();
        public static List<JsonElement> _getArray(this JsonElement json) => json.toArray();
        public static List<JsonElement> GetArray(this JsonElement json) => json.toArray();
        public static List<JsonElement> AsList(this JsonElement json) => json.toArray();
        public static List<JsonElement> _tryToArray(this JsonElement json) => json.toArray();
        public static List<JsonElement> _toArrayOrThrow(this JsonElement json)
        {
            if (!json.isArray())
            {
                throw new OptionError(ErrorCode.Json_UnexpectedType_0, json);
            }
            return json.toArray();
        }
        public static void arrayEnumerateExt(this JsonElement json, System.Action<JsonElement> action)
        {
            foreach (var item in json.toArray())
            {
                action(item);
            }
        }
        public static void enumerateObject(this JsonElement json, System.Action<JsonElement, string> action)
        {
            if (json.isObject())
            {
                foreach (var property in json.EnumerateObject())
                {
                    action(property.Value, property.Name);
                }
            }
        }

        /// <summary>
        /// An object's properties as plain values: numbers, strings, booleans, nested dictionaries
        /// and lists.
        /// </summary>
        public static Dictionary<string, object> _asObject(this JsonElement json)
        {
            if (!json.isObject())
            {
                return null;
            }
            var result = new Dictionary<string, object>();
            foreach (var property in json.EnumerateObject())
            {
                result[property.Name] = _plainValue(property.Value);
            }
            return result;
        }
        private static object _plainValue(JsonElement json)
        {
            switch (json.ValueKind)
            {
                case JsonValueKind.Number:
                    return json.GetDouble();
                case JsonValueKind.String:
                    return json.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return json.GetBoolean();
                case JsonValueKind.Object:
                    return json._asObject();
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in json.EnumerateArray())
                    {
                        list.Add(_plainValue(item));
                    }
                    return list;
                default:
                    return null;
            }
        }
        public static T To<T>(this JsonElement json)
        {
            return (T)ReflectionExtensions.Cast(_plainValue(json), typeof(T));
        }
        /// <summary>
        /// Fills an option's properties from a JSON object and returns the option.
        /// </summary>
        public static T _updateOption<T>(this JsonElement json, T option, _JsonDeserializerSettings settings)
        {
            return Deserializer.Deserialize(option, json, settings);
        }
        public static T _toJson2<T>(this JsonElement json, T option, _JsonDeserializerSettings settings) => json._updateOption(option, settings);
        public static T _toJson<T>(this JsonElement json, T option, bool? strictMode) => json._updateOption(option, new _JsonDeserializerSettings(strictMode));
        public static T _toJson<T>(this JsonElement? json, T option, bool? strictMode) => _OptionFactory._updateField(option, json, strictMode);
    }
}
