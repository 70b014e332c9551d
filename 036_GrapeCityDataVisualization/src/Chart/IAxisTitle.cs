/*
 * Queryable source of an axis title model.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAxisTitle: IQueryInterface
    {
        IAxisTitleModel title();
    }
}
