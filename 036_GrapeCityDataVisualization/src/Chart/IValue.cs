/*
 * Queryable value that turns itself into text given a format and a type string.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IValue: IQueryInterface
    {
        string _toString(string format,string type);
    }
}
