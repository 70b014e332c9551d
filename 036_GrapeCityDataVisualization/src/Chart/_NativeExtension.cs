/*
 * Static helpers giving CLR versions of script-style operations: defaults for nullable values,
 * enum conversions, invariant-culture date parsing, console warnings and argument formatting. The
 * reflection helpers treat an IDictionary by its keys and any other object by its public
 * properties and fields, looking up properties before fields. getPropertyValue and
 * setPropertyValue also accept a member name carrying an item suffix after a ']' and ending in
 * '.', which they split into the member name and a key passed to that member's Item indexer.
 * _format and formatArg render arguments as script-like text before an invariant-culture
 * string.Format.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Text.Json;
using System.Reflection;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// a clr native extension lib that convert some node implementation
    /// </summary>
    public static partial class _NativeExtension
    {
        public static bool _isMacOS()
        {
            return Environment.OSVersion.Platform == PlatformID.MacOSX;
        }
        public static bool _isNullOrEmptyString(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
        public static bool _isNullOrWhiteSpace(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Parses with the invariant culture and RoundtripKind, so the DateTime keeps the Kind
        /// implied by the text; unparseable input, null included, gives null rather than a number.
        /// </summary>
        public static double? _parseDateByPlatform(string value)
        {
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind,out var valueResult))
            {
                return new Date(valueResult, null).valueOf();
            }
            return null;
        }

        /// <summary>
        /// enumType is not used here; the name comes straight from the value.
        /// </summary>
        public static string _enumValueToString(Enum value, Type enumType)
        {
            return value.ToString();
        }

        /// <summary>
        /// Boxes the number as enumType, so the string is the member name when a member has that
        /// value.
        /// </summary>
        public static string _enumValueToString(this int value, Type enumType)
        {
            return Enum.ToObject(enumType, value).ToString();
        }

        public static T _enumValueToEnum<T>(this int value, Type enumType) where T : Enum
        {
            return (T)Enum.ToObject(enumType, value);
        }

        /// <summary>
        /// Unboxing to int requires the enum's underlying type to be int; the double is then
        /// compared exactly, so 2.0 matches a member with value 2 but 2.5 matches none.
        /// </summary>
        public static bool _equalWithEnum<TEnum>(double value, TEnum enumValue) where TEnum : Enum
        {
            return value == (int)(object)enumValue;
        }

        /// <summary>
        /// A null list yields -1, the not-found result, instead of a call on null.
        /// </summary>
        public static int _findIndex<T>(this List<T> array, Predicate<T> match)
        {
            if (array != null)
            {
                return array.findIndex(match);
            }
            return -1;
        }

        public static bool _toNonNullBoolean(this bool? value, bool defaultValue)
        {
            if (!value.HasValue)
            {
                return defaultValue;
            }
            return value.Value;
        }

        public static double _toNonNullNumber(this double? value, double defaultValue)
        {
            if (!value.HasValue)
            {
                return defaultValue;
            }
            return value.Value;
        }

        /// <summary>
        /// Round-trips the value through its name with Enum.Parse, so T must be an enum type even
        /// though the constraint also admits other structs.
        /// </summary>
        public static T _toNonNullEnum<T>(this T? value, T defaultValue) where T : struct, IConvertible
        {
            if (!value.HasValue)
            {
                return defaultValue;
            }
            return (T)Enum.Parse(typeof(T), value.ToString());
        }

        /// <summary>
        /// For an IDictionary the keys are returned as strings and every flag is ignored; otherwise
        /// public instance field names come before property names.
        /// </summary>
        public static List<string> properties(this object obj, bool inherit = default, bool includeProperies = true, bool includeFields = true, bool ignoreReadonlyProperty = false, bool ignoreReadonlyField = false)
        {
            if (obj is IDictionary dict)
            {
                var list = new List<string>();
                foreach (var key in dict.Keys)
                {
                    list.Add(Convert.ToString(key));
                }
                return list;
            }

            //properies
            var names = new List<string>();
            // With inherit true only DeclaredOnly is used; with false FlattenHierarchy is added to
            // the same flags, so the first argument picks between these two lookups.
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            if (includeFields)
            {
                var fields = inherit ? obj.GetType().GetFields(flags) : obj.GetType().GetFields(flags | BindingFlags.FlattenHierarchy);
                for (var i = 0; i < fields.Length; i++)
                {
                    var field = fields[i];
                    if (ignoreReadonlyField)
                    {
                        if (field.IsInitOnly)
                        {
                            continue;
                        }
                    }
                    names.Add(field.Name);
                }
            }
            if (includeProperies)
            {
                var properties = inherit ? obj.GetType().GetProperties(flags) : obj.GetType().GetProperties(flags | BindingFlags.FlattenHierarchy);
                for (var i = 0; i < properties.Length; i++)
                {
                    var property = properties[i];
                    // Only readable properties without a setter are dropped; write-only properties
                    // are still listed.
                    if (ignoreReadonlyProperty)
                    {
                        if (property.CanRead)
                        {
                            if (!property.CanWrite)
                            {
                                continue;
                            }
                        }
                    }
                    names.Add(property.Name);
                }
            }
            return names;
        }

        /// <summary>
        /// Checks dictionary keys, then JSON object properties, then public instance properties and
        /// fields; inherit again picks DeclaredOnly alone versus DeclaredOnly plus
        /// FlattenHierarchy.
        /// </summary>
        public static bool hasProperty(this object obj, string name, bool inherit = false)
        {
            if (obj is IDictionary dict)
            {
                return dict.Contains(name);
            }
            else if (obj is JsonElement jsonElement)
            {
                // TryGetProperty requires the element to be a JSON object.
                return jsonElement.TryGetProperty(name, out var value);
            }
            else
            {
                var type = obj.GetType();
                var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                if (inherit)
                {
                    return (type.GetProperty(name, flags) != null) || (type.GetField(name, flags) != null);
                }
                else
                {
                    return (type.GetProperty(name, flags | BindingFlags.FlattenHierarchy) != null) || (type.GetField(name, flags | BindingFlags.FlattenHierarchy) != null);
                }
            }
        }

        /// <summary>
        /// Undefined is plain null, so callers can't tell it apart from a real null value.
        /// </summary>
        public static readonly object Undefined = null;

        /// <summary>
        /// Reads by name through getPropertyValueInternal and then adjusts the result: a missing
        /// "Values" on a list retries as "values", and a boxed decimal is turned into a double.
        /// </summary>
        public static object getPropertyValue(this object obj, string name)
        {
            var value = getPropertyValueInternal(obj, name);

            if (value == null)
            {
                if (obj is IList)
                {
                    if (name == "Values")
                    {
                        value = getPropertyValueInternal(obj, "values");
                    }
                }
            }

            if (value != null)
            {
                if (value.GetType() == decimalType)
                {
                    value = Convert.ToDouble(value);
                }
            }
            return value;
        }
        /// <summary>
        /// Writes by name: dictionaries get the key set directly; other objects try a public
        /// property, then a public field, and nothing happens when neither exists or obj is null.
        /// </summary>
        public static void setPropertyValue(object obj, string name, object value)
        {
            if (obj is IDictionary dict)
            {
                dict[name] = value;
                return;
            }
            if (obj != null)
            {
                string itemKey = null;
                // Worked example: for "A]0x." the last ']' is at 1 and the name has 5 characters,
                // so the key is the 5-1-3 = 1 character starting at 2, "0", and the member name
                // becomes "A".
                var idx = name.LastIndexOf("]");
                if (idx >= 0)
                {
                    if (name[name.Length - 1] == '.')
                    {
                        itemKey = name.Substring(1 + idx, name.Length - idx - 3);
                        name = name.Substring(0, idx);
                    }

                }

                var type = obj.GetType();
                var property = type.GetProperty(name);
                if (property != null)
                {
                    // With an item key the member itself is not replaced; the new value is stored
                    // into the member's current value through that object's Item indexer.
                    if (!string.IsNullOrEmpty(itemKey))
                    {
                        updatePropertyValue(property.GetValue(obj), value, itemKey);
                    }
                    else
                    {
                        //convert type
                        value = convertValueType(property, value);
                        property.SetValue(obj, value);
                    }
                }
                else
                {
                    var field = type.GetField(name);
                    if (field != null)
                    {
                        if (!string.IsNullOrEmpty(itemKey))
                        {
                            updatePropertyValue(field.GetValue(obj), value, itemKey);
                        }
                        else
                        {
                            //convert type
                            value = convertValueType(field, value);
                            field.SetValue(obj, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// fromStaticValue true skips the dictionary branch and the property lookup, leaving only
        /// the public field search on obj's runtime type.
        /// </summary>
        static object getPropertyValueInternal(object obj, string name, bool fromStaticValue = false)
        {
            if (!fromStaticValue)
            {
                if (obj is IDictionary dict)
                {
                    if (dict.Contains(name))
                    {
                        return dict[name];
                    }
                    return null;
                }
            }

            if (obj != null)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    //type will patch a static value only
                    if (obj is Type t)
                    {
                        // A Type argument reads a field of that name declared on that type, static
                        // or instance, public or not, with a null target.
                        return t.GetField(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).GetValue(null);
                    }

                    string itemKey = null;
                    var idx = name.LastIndexOf("]");
                    // Same item-suffix split as setPropertyValue, so "A]0x." reads item "0" of
                    // member A.
                    if (idx >= 0)
                    {
                        if (name[name.Length - 1] == '.')
                        {
                            itemKey = name.Substring(1 + idx, name.Length - idx - 3);
                            name = name.Substring(0, idx);
                        }

                    }

                    var type = obj.GetType();
                    var property = default(PropertyInfo);
                    var field = default(FieldInfo);
                    if (!fromStaticValue)
                    {
                        property = type.GetProperty(name);
                        if (property != null)
                        {
                            var propertyValue = property.GetValue(obj);
                            if (!string.IsNullOrEmpty(itemKey))
                            {
                                return getItemValue(propertyValue, itemKey);
                            }
                            return propertyValue;
                        }
                    }
                    // Fields are searched only when no public property of that name was found.
                    field = type.GetField(name);
                    if (field != null)
                    {
                        var fieldValue = field.GetValue(obj);
                        if (!string.IsNullOrEmpty(itemKey))
                        {
                            return getItemValue(fieldValue, itemKey);
                        }
                        return fieldValue;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A key that parses as an int is passed as an int, any other key as the string itself, to
        /// an Item indexer found by its int parameter.
        /// </summary>
        static object getItemValue(object value, string key)
        {
            object[] args = null;
            if (int.TryParse(key, out var number))
            {
                args = new object[] { number };
            }
            else
            {
                args = new object[] { key };
            }
            var property = value.GetType().GetProperty("Item", new Type[] { typeof(int) });
            return property.GetValue(value, args);
        }
        static void updatePropertyValue(object value, object newValue, string key)
        {
            object[] args = null;
            if (int.TryParse(key, out var number))
            {
                // For a generic type named Opt`1 a numeric key is passed as a double instead of an
                // int.
                if (value.GetType().Name == "Opt`1")
                {
                    args = new object[] { (double)number };
                }
                else
                {
                    args = new object[] { number };
                }
            }
            else
            {
                args = new object[] { key };
            }
            // The Item property is looked up by name alone, and the new value goes through
            // convertValueType against it before being set.
            var property = value.GetType().GetProperty("Item");
            newValue = convertValueType(property, newValue);
            property.SetValue(value, newValue, args);
        }



        /// <summary>
        /// Prefixes an ANSI color escape sequence and writes no reset, so the color can carry over
        /// to later console output.
        /// </summary>
        public static void _ConsoleWarning(string message)
        {
            Console.WriteLine("\x1b[93m" + message);
        }

        public static string _format(string format, params object[] args)
        {
            // With no arguments the format string is returned as is, so escaped braces such as {{
            // stay doubled.
            if (args == null || args.Length == 0)
            {
                return format;
            }
            var list = new List<object>();
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                list.Add(formatArg(arg));
            }
            return string.Format(CultureInfo.InvariantCulture, format, list.ToArray());
        }
        /// <summary>
        /// Gives script-style text for one argument: null and undefined JSON elements become
        /// undefined, strings are wrapped in double quotes without escaping, lists are formatted
        /// item by item, and common numbers use the invariant culture.
        /// </summary>
        internal static string formatArg(object a)
        {
            if (a == null)
            {
                return "undefined";
            }
            if (a is JsonElement)
            {
                var element = (JsonElement)a;
                if (element.ValueKind == JsonValueKind.Undefined)
                {
                    return "undefined";
                }
            }
            if (a is string)
            {
                return "\"" + a.ToString() + "\"";
            }
            // A JSON null is quoted; any other JSON element kind falls through to ToString at the
            // end.
            if (a is JsonElement)
            {
                var json = (JsonElement)a;
                if (json.ValueKind == JsonValueKind.Null)
                {
                    return "\"" + json.ToString() + "\"";
                }
            }
            else
            {
                // Items are joined by commas with no spaces, e.g. a list of 1 and "a" becomes
                // [1,"a"].
                if (a is IList)
                {
                    var list = a as IList;
                    var text = "[";
                    for (var j = 0; j < list.Count; j++)
                    {
                        var arg = formatArg(list[j]);
                        if (j == 0)
                        {
                            text += arg;
                        }
                        else
                        {
                            text += "," + arg;
                        }
                    }
                    text += "]";
                    return text;
                }
                // Invariant culture keeps a dot as the decimal mark, so 1.5 prints as 1.5 under
                // any current culture.
                if (a is double || a is double?)
                {
                    return ((double)a).ToString(CultureInfo.InvariantCulture);
                }
                if (a is int || a is int?)
                {
                    return ((int)a).ToString(CultureInfo.InvariantCulture);
                }
                if (a is long || a is long?)
                {
                    return ((long)a).ToString(CultureInfo.InvariantCulture);
                }
            }
            // Everything else, such as float, decimal or bool, uses its own ToString, which for
            // float and decimal follows the current culture.
            return a.ToString();
        }

        /// <summary>
        /// Compared by exact type in getPropertyValue to spot boxed decimal values.
        /// </summary>
        private static readonly Type decimalType = typeof(decimal);
    }
}
