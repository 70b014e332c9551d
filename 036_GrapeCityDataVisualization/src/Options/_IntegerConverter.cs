/*
 * Reads an optional whole number from JSON and falls back to the default given at construction.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /** @hidden */
    public class _IntegerConverter : _JsonDeserializerConverter<int?>
    {
        /// <summary>
        /// Returned both for JSON null and after an invalid value has been reported.
        /// </summary>
        private int _defaultValue;

        public _IntegerConverter(bool strictMode, int defaultValue) : base(strictMode)
        {
            _defaultValue = defaultValue;
        }

        public override int? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (_Utility._isNull(json))
                return _defaultValue;
            if (_Utility._isNumber(json))
            {
                var value = _Utility._toNumber(json);
                // The number must pass _Utility._isInteger before the cast. A value that fails
                // this check, or a non-number, is reported via _processError, and the default is
                // returned.
                if (_Utility._isInteger(value))
                    return (int)value;
            }

            _processError(json, settings);
            return _defaultValue;
        }
    }
}
