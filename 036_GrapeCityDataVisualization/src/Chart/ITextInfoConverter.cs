/*
 * Converts either a raw data value or an IValue into display text, taking the same format, format
 * type and string formatting arguments in both cases.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextInfoConverter
    {

        string _convertDataValue(GrapeCity.DataVisualization.Options.DataValueType value, string format, string formatType, IStringFormatting stringFormatting);

        string _convertValueInfo(IValue value, string format, string formatType, IStringFormatting stringFormatting);
    }
}
