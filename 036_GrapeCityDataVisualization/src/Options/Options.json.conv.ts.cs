/*
 * Helpers that move between System.Text.Json parse trees and option objects. A raw JsonElement is
 * handed to an option through _setOption and then read into its properties by
 * _OptionJsonReader._fromJson. _optionFromJson first creates the option by reflection from a class
 * name. convertJsonElementListToList and _setValue call each other to turn JSON arrays into lists
 * of string-keyed dictionaries. _optionToString goes the other way: it prints the option's stored
 * parse tree when there is one, and otherwise serializes the option's properties.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    internal class _util
    {
        /// <summary>
        /// Only the strict-mode flag is wrapped in fresh deserializer settings, so any other
        /// settings a caller holds are not passed on through this entry point.
        /// </summary>
        public static T optionFromJsonParseTree<T>(T option, JsonElement? element, bool? strictMode) where T : IOption
        {
            return optionFromJsonParseTreeAsync(option, element, new _JsonDeserializerSettings(strictMode));
        }

        /// <summary>
        /// The option must be an _Option or the cast below throws InvalidCastException; with no
        /// element the option is returned untouched.
        /// </summary>
        public static T optionFromJsonParseTreeAsync<T>(T option, JsonElement? element, _JsonDeserializerSettings settings) where T : IOption
        {
            if (!element.HasValue)
            {
                return option;
            }

            ((_Option)(object)option)._setOption(element);

            // The element is given to _setOption before the reader walks it.
            return _OptionJsonReader._fromJson(option, element.Value, settings);
        }

        public static bool _isNumber(JsonElement json)
        {
            return false;
        }

        /// <summary>
        /// Looks up the option class by name in the assembly that defines IOption and calls its
        /// constructor with a null tree and the strict-mode flag; e.g. "_PaddingOption" resolves to
        /// "GrapeCity.DataVisualization.Options._PaddingOption". An unknown name makes GetType
        /// return null, so CreateInstance throws, and a created type that is not a T fails at the
        /// final cast.
        /// </summary>
        public static T _optionFromJson<T>(string name, JsonElement? element, _JsonDeserializerSettings settings) where T : IOption
        {
            var className = "GrapeCity.DataVisualization.Options." + name;

            var type = typeof(IOption).Assembly.GetType(className);

            var option = (IOption)Activator.CreateInstance(type, new object[] { null, settings.strictMode });

            // Without an element, the option keeps only what its constructor set.
            if (element.HasValue)
            {
                ((_Option)option)._setOption(element);

                option = optionFromJsonParseTreeAsync(option, element.Value, settings);
            }
            return (T)option;
        }

        /// <summary>
        /// Each object element becomes a dictionary of its properties; any other element, null
        /// included, becomes a one-entry dictionary under the empty key. For example, [{"a":1}, 5]
        /// gives [{a:1}, {"":5}].
        /// </summary>
        public static List<Dictionary<string, object>> convertJsonElementListToList(List<JsonElement> _jsonElements)
        {
            var _list = new List<Dictionary<string, object>>();

            foreach (var jsonElement in _jsonElements)
            {
                if (!_JsonElementExtension.isNullOrUndefined(jsonElement) && _JsonElementExtension.isObject(jsonElement))
                {
                    var properties = new Dictionary<string, object>();
                    _JsonElementExtension.enumerateObject(jsonElement, (value, propertyName) => _setValue(properties, propertyName, value));
                    ArrayExtension.push(_list, properties);
                    continue;
                }

                var dictionary = new Dictionary<string, object>();
                _setValue(dictionary, "", jsonElement);
                ArrayExtension.push(_list, dictionary);
            }
            return _list;
        }

        /// <summary>
        /// Nulls stay null and scalars are unwrapped. Arrays recurse through
        /// convertJsonElementListToList, but objects are stored as the raw JsonElement, so an
        /// object becomes a dictionary only when it sits directly in an array. An element that
        /// matches none of the checks adds no key.
        /// </summary>
        private static void _setValue(Dictionary<string, object> dictionary, string key, JsonElement jsonElement)
        {
            if (_JsonElementExtension.isNullOrUndefined(jsonElement))
            {
                DictionaryExtension.set<string, object>(dictionary, key, null);
            }
            else if (_JsonElementExtension.isNumber(jsonElement))
            {
                DictionaryExtension.set<string, object>(dictionary, key, _JsonElementExtension.toNumber(jsonElement));
            }
            else if (_JsonElementExtension.isBoolean(jsonElement))
            {
                DictionaryExtension.set<string, object>(dictionary, key, _JsonElementExtension.toBooleanValue(jsonElement));
            }
            else if (_JsonElementExtension.isString(jsonElement))
            {
                DictionaryExtension.set<string, object>(dictionary, key, _JsonElementExtension.toStringValue(jsonElement));
            }
            else if (_JsonElementExtension.isArray(jsonElement))
            {
                DictionaryExtension.set<string, object>(dictionary, key, convertJsonElementListToList(_JsonElementExtension.toArray(jsonElement)));
            }
            else if (_JsonElementExtension.isObject(jsonElement))
            {
                DictionaryExtension.set<string, object>(dictionary, key, jsonElement);
            }
        }

        /// <summary>
        /// A stored parse tree is printed as it is. Otherwise the option's current properties are
        /// written through _JsonSerializer with the default option converter, and the writer is
        /// disposed once its text has been taken.
        /// </summary>
        public static string _optionToString<T>(T option) where T : IOption
        {
            var _parseTree = option.option();
            if (_parseTree.HasValue)
            {
                return _NativeExtension.jsonStringify(_parseTree);
            }
            var _jsonSerializerConverters = new List<IJsonSerializerConverter> { _DefaultOptionJsonSerializerConverter._defaultConverter };
            using (var _jsonWriter = new _JsonWriter())
            {
                var _jsonSerializer = new _JsonSerializer(new _JsonSerializerSettings(false, true, false, false), _jsonSerializerConverters);
                _jsonSerializer._serialize(_jsonWriter, option);

                return _jsonWriter.ToString();
            }
        }
    }
}
