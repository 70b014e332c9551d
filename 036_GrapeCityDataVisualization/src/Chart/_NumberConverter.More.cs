using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _NumberConverter
    {
        /// <summary>
        /// A converter that reports a value that is no number with the error code given; it has
        /// no range, so a parsed number needs no further validation.
        /// </summary>
        public _NumberConverter(bool strictMode, bool _validateIfParsed, ErrorCode _errorCode) : this(strictMode, null, false, _errorCode)
        {
        }

        public static double? _getNumberValue(JsonElement json) => json.isNumber() ? json.GetDouble() : (double?)null;
    }
}
