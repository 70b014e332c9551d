/*
 * Holds a numeric range with optional bounds, a distance computed once at construction, and an
 * optional formatter; `_toString` renders the range as "lower - upper".
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberRangeValueInfo : _ValueInfo, INumberRangeValue
    {
        private readonly double? _lower;
        private readonly double? _upper;
        private readonly double _distance;
        private readonly IStringFormatting? _stringFormatting;

        #region INumberRangeValue

        /// <summary>
        /// Each access returns a new copy without the formatter.
        /// </summary>
        public INumberRangeValue value => new _NumberRangeValueInfo(_lower, _upper, null);

        public double? lower => _lower;

        public double? upper => _upper;

        public double distance => _distance;

        #endregion

        public _NumberRangeValueInfo(double? lower, double? upper, IStringFormatting? stringFormatting)
        {
            _lower = lower;
            _upper = upper;
            // Missing bounds count as 0 for the distance only: lower null and upper 5 give 5,
            // while lower 3 and upper null give -3.
            var l = lower == null ? 0 : lower.Value;
            var u = upper == null ? 0 : upper.Value;
            _stringFormatting = stringFormatting;
            _distance = u - l;
        }

        public override string _toString(string? format = null, string? type = null)
        {
            if (_stringFormatting != null)
            {
                if (format == null)
                {
                    format = _stringFormatting.defaultFormat(DataType.number, true);
                }
                // Each bound is formatted separately with the same format and type, and the two
                // results are joined with " - ".
                return _stringFormatting.format(format, _lower, type) + " - " + _stringFormatting.format(format, _upper, type);
            }
            return (_lower != null ? _lower.toString() : "") + " - " + (_upper != null ? _upper.toString() : "");
        }
    }
}
