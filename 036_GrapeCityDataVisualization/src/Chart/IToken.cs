/*
 * A token exposing its kind and its text.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IToken
    {
        _TokenKind _kind { get; }
        string _text { get; }
    }
}
