/*
 * Queryable model that exposes an axis's category values as a list.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAxisCategoryModel : IQueryInterface
    {
        List<ICategoryValueModel> categoryValues { get; }
    }
}
