/*
 * Queryable source of an axis's label models as a list.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAxisLabel : IQueryInterface
    {
        List<IAxisLabelModel> labels();
    }
}
