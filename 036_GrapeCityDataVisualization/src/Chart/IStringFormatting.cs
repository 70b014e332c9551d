/*
 * Formats a data value with a format string and an optional type, and gives the default format for
 * a data type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface IStringFormatting
  {
    string format(string format, DataValueType value, string type = null);

    string defaultFormat(DataType dataType, bool? percentage = default);
  }
}
