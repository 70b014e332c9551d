/*
 * Unpivot category: a list of source field names and one output field name.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Options
{
    public interface IUnpivotCategoryOption : IOption
    {
        List<string> from { get; set; }
        string fieldAs { get; set; }
    }
}
