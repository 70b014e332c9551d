/*
 * Base for option converters that decides whether a JSON value can become an option: it accepts an
 * object, or an array whose first non-null element is an object.
 */
using GrapeCity.DataVisualization.Options;
using System;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseOptionConverter<T> : _JsonDeserializerConverter<T>
    {
        public _BaseOptionConverter(bool strictMode)
            : base(strictMode)
        {
        }

        public override bool _canConvert(Type typeToConvert, JsonElement json, _JsonDeserializerSettings settings)
        {
            JsonElement item = json;
            // If the array is empty or every element is null, item stays the array itself and the
            // object test runs on it.
            if (json._isArray() == true)
            {
                foreach (var i in json._asArray())
                {
                    if (i._isNull() == false)
                    {
                        item = i;
                        break;
                    }
                }

            }

            if (item._isNull() == false && item._isObject() == true)
            {
                return true;
            }

            return false;
        }
    }
}
