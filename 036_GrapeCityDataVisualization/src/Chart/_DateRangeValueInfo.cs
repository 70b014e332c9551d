/*
 * Holds a date range, with both ends set at construction and an optional formatter. The range is
 * rendered as "lower - upper".
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _DateRangeValueInfo : _ValueInfo, IDateRangeValue
    {
        private readonly Date _lower;
        private readonly Date _upper;
        private readonly IStringFormatting? _stringFormatting;

        #region IDateRangeValue

        /// <summary>
        /// Each access builds a new copy that has no formatter.
        /// </summary>
        public IDateRangeValue value => new _DateRangeValueInfo(_lower, _upper, null);

        public Date lower => _lower;

        public Date upper => _upper;

        #endregion

        public _DateRangeValueInfo(Date lower, Date upper, IStringFormatting? stringFormatting)
        {
            _lower = lower;
            _upper = upper;
            _stringFormatting = stringFormatting;
        }

        public override string _toString(string? format = null, string? type = null)
        {
            if (_stringFormatting != null)
            {
                if (format == null)
                {
                    // Ranges default to the date-only format even when the dates carry a time
                    // part.
                    format = _stringFormatting.defaultFormat(DataType.dateOnly, true);
                }
                return _stringFormatting.format(format ?? "", _lower, type) + " - " + _stringFormatting.format(format ?? "", _upper, type);
            }
            // A null bound renders as empty, so a missing lower bound gives text like " - 2"
            // around the separator.
            return (_lower != null ? _lower.toString() : "") + " - " + (_upper != null ? _upper.toString() : "");
        }
    }
}
