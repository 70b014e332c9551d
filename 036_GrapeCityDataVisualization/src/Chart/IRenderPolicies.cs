/*
 * Exposes the word-wrap policy that rendering uses when it breaks strings into lines.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRenderPolicies:IQueryInterface
    {
        IStringWrapPolicy wordWrapPolicy { get;  }
    }
}
