/*
 * Marks a path whose geometry is carried as a string expression, readable through _expression.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISvgPath : IPath
    {
        string _expression { get; }
    }
}
