/*
 * Queryable builder of a bar width option policy that takes no arguments.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarWidthOptionPolicyBuilder : IQueryInterface
    {
        IBarWidthOptionPolicy buildBarWidthOptionPolicy();
    }
}
