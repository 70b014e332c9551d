/*
 * Holds mutable text and can produce a copy of itself through _clone.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextContent
    {
        string text { get; set; }

        ITextContent _clone();
    }
}
