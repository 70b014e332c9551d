/*
 * A syntax expression holding a token, a path and an optional index, the same three parts that
 * ITokenProxy.getTokenValue takes.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITokenSyntaxExpression: ISyntaxExpression
    {
        string token { get; }
        string path { get; }
        double? index { get; }
    }
}
