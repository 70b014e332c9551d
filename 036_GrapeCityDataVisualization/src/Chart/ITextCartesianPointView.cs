/*
 * A cartesian point view that also acts as a text format proxy and yields its number-carrying text
 * content.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextCartesianPointView : ICartesianPointView, ITextFormatProxy
    {
        ITextNumberContent _getTextNumberContent();
    }
}
