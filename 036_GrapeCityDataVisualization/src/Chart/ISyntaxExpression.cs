/*
 * Base contract for parsed expressions, each exposing its expression as a string.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISyntaxExpression
    {
        string syntaxExpression { get; }
    }
}
