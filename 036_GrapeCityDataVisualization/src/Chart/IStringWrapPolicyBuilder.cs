/*
 * Creates a string wrap policy.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IStringWrapPolicyBuilder : IQueryInterface
    {
        IStringWrapPolicy buildStringWrapPolicy();
    }
}
