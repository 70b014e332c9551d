/*
 * Turns a JSON value into a typed list whose element kind is picked by the item type name given at
 * construction: "string", "number", "boolean" or "object". _fromJson handles null and lone values,
 * then hands a list of elements to _convert, which dispatches to one per-kind converter. The
 * string, number and boolean converters report each element of the wrong kind through
 * _processError and skip it, so their result can be shorter than the input. The static
 * _toArrayOption is a separate generic path that converts each element with a caller-supplied
 * callback and falls back to a default list.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ArrayConverter : _JsonDeserializerConverter<object>
    {

        /// <summary>
        /// Type name that selects the converter in _convert; any name other than the four handled
        /// there makes conversion throw AssertError.
        /// </summary>
        private string _itemType;
        /// <summary>
        /// When true, a single non-array value is wrapped as a one-element list instead of being
        /// reported as an error.
        /// </summary>
        private bool _castAsArray;

        public _ArrayConverter(bool strictMode, string itemType, bool castAsArray = true)
            : base(strictMode)
        {
            this._itemType = itemType;
            this._castAsArray = castAsArray;
        }

        public override object _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isNull() == true)
            {
                return null;
            }

            if (json._isArray() == true)
            {
                var pointsArray = json._asArray();
                return this._convert(pointsArray, this._itemType, settings);
            }

            // A lone value such as 5 with item type "string" is rejected here with Exception16
            // before wrapping, whereas inside an array the same value would be skipped with
            // Exception23 by convertStringArray. For the other item types the value is wrapped and
            // then checked per element.
            if (this._castAsArray == true)
            {
                var pointsArray = new List<JsonElement>() { json };
                if (this._itemType == "string")
                {
                    if (json._isString() == true)
                    {
                        pointsArray = new List<JsonElement>() { json };
                    }
                    else
                    {
                        this._processError(json, settings, ErrorCode.Exception16);
                        return default(object);
                    }
                }
                else
                {
                    pointsArray = new List<JsonElement>() { json };
                }

                return this._convert(pointsArray, this._itemType, settings);
            }

            // Reached only for a non-null, non-array value when wrapping is turned off.
            this._processError(json, settings, ErrorCode.Exception16);
            return default(object);
        }

        object _convert(List<JsonElement> jsonArray, string arrayType, _JsonDeserializerSettings settings)
        {
            if (arrayType == "string")
            {
                return this.convertStringArray(jsonArray, settings);
            }
            if (arrayType == "number")
            {
                return this.convertNumberArray(jsonArray, settings);
            }
            if (arrayType == "boolean")
            {
                return this.convertBooleanArray(jsonArray, settings);
            }
            if (arrayType == "object")
            {
                // Elements go to _asObject with no kind check and no error reporting, unlike the
                // other branches, and the list is recast to List<object> so every branch returns
                // the same static type.
                return this.convertObjectArray(jsonArray).Cast<object>().ToList();
            }
            throw new AssertError(ErrorCode.Exception1);
        }

        List<string> convertStringArray(List<JsonElement> jsonArray, _JsonDeserializerSettings settings)
        {
            var items = new List<string>();

            foreach (var item in jsonArray)
            {
                if (item._isString() != true)
                {
                    this._processError(item, settings, ErrorCode.Exception23);
                    // Skipping keeps the remaining elements: for ["a", 1, "b"] the result is ["a",
                    // "b"] if _processError returns rather than throws.
                    continue;
                }

                var value = item._asString();
                items.push(value);
            }

            return items;
        }

        List<double> convertNumberArray(List<JsonElement> jsonArray, _JsonDeserializerSettings settings)
        {
            var items = new List<double>();

            foreach (var item in jsonArray)
            {
                if (item._isNumber() != true)
                {
                    this._processError(item, settings, ErrorCode.Exception48);
                    continue;
                }

                var value = item._asNumber();
                items.push(value);
            }

            return items;
        }

        List<bool> convertBooleanArray(List<JsonElement> jsonArray, _JsonDeserializerSettings settings)
        {
            var items = new List<bool>();

            foreach (var item in jsonArray)
            {
                if (item._isBoolean() != true)
                {
                    this._processError(item, settings, ErrorCode.Exception71);
                    continue;
                }

                var value = item._asBoolean();
                items.push(value);
            }

            return items;
        }

        List<Dictionary<string, object>> convertObjectArray(List<JsonElement> jsonArray)
        {
            return jsonArray.Select(item => item._asObject()).ToList();
        }

        /// <summary>
        /// Null input returns defaultValue, and a non-array value is treated as a one-element
        /// array. Callback results that are null are dropped when filterOutNullItem is set, and if
        /// nothing remains, including for an empty array, defaultValue is returned instead of an
        /// empty list. For a value type T the null check never matches, so no item is dropped.
        /// </summary>
        public static List<T> _toArrayOption<T>(JsonElement json, _JsonDeserializerSettings settings, List<T> defaultValue, _ArrayOptionConverterCallback<T> converterCallback, bool filterOutNullItem = true)
        {
            if (json._isNull()== true)
            {
                return defaultValue;
            }

            var jsonArray = new List<JsonElement>();
            if (json._isArray() == true)
            {
                jsonArray = json._asArray();
            }
            else
            {
                jsonArray = new List<JsonElement>() { json };
            }

            var works = new List<T>();
            foreach (var item in jsonArray)
            {
                T work = converterCallback.Invoke(item, settings);
                if (work == null && filterOutNullItem)
                {
                    continue;
                }

                works.push(work);
            }

            if (works.Count > 0)
            {
                return works;
            }
            else
            {
                return defaultValue;
            }
        }

    }
}
