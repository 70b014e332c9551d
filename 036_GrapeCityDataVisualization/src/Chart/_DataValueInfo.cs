/*
 * Wraps a raw data value together with an optional formatter and turns it into display text,
 * choosing a date-based default format when none is given.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _DataValueInfo : _ValueInfo, IDataValue
    {
        private readonly DataValueType _value;
        private readonly IStringFormatting? _stringFormatting;

        #region IDataValue

        public DataValueType value
        {
            get
            {
                return _value;
            }
        }

        #endregion

        public _DataValueInfo(DataValueType value, IStringFormatting? stringFormatting)
        {
            _value = value;
            _stringFormatting = stringFormatting;
        }

        public override string _toString(string? format = null, string? type = null)
        {
            if (_stringFormatting != null)
            {
                // Without an explicit format, a date-time value gets the default date format and a
                // date-only value gets the date-only default; any other value keeps null and is
                // formatted with an empty format string.
                if (format == null)
                {
                    if (_value.isDateTime())
                    {
                        format = _stringFormatting.defaultFormat(DataType.date, true);
                    }
                    else if (_value.isDateOnly())
                    {
                        format = _stringFormatting.defaultFormat(DataType.dateOnly, true);
                    }
                }
                return _stringFormatting.format(format ?? "", _value, type);
            }

            // Without a formatter, the value's own `toString` is used, and a null value gives an
            // empty string.
            if (_value != null)
            {
                return _value.toString();
            }

            return "";
        }
    }
}
