/*
 * Text content that also carries an optional number, together with its format and string
 * formatting.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextNumberContent:ITextContent
    {
        double? number { get; set; }

        string _format();

        IStringFormatting _stringFormatting();

    }
}
