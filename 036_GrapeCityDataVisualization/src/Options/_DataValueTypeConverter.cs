/*
 * Reads one data value as a DataValueType. The value is taken from a JSON boolean, number, string
 * or integer, tested in that order, and the first matching check decides the result. Null or
 * undefined gives null. Objects and arrays are reported through _processError.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _DataValueTypeConverter : Chart._JsonDeserializerConverter<DataValueType>
    {
        public _DataValueTypeConverter(bool strictMode) : base(strictMode)
        {
        }

        public override DataValueType _fromJson(JsonElement json, Chart._JsonDeserializerSettings settings)
        {
            if (!json._notUndefinedOrNull())
            {
                return null;
            }
            if (json._isBoolean())
            {
                return json._toBoolean();
            }
            if (json._isNumber())
            {
                return json._toNumber();
            }
            if (json._isString())
            {
                return json._toString();
            }
            if (json._isInteger())
            {
                return json._toInteger();
            }
            // Objects and arrays fail every check above. They are reported, and the result is null
            // if reporting does not throw.
            _processError(json, settings, ErrorCode.PARSE_ERROR);
            return null;
        }
    }
}
