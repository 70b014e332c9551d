/*
 * Resolves a token, a path and an optional index to an IValue.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITokenProxy: IQueryInterface
    {
        IValue getTokenValue(string token, string path, double? index);
    }
}
