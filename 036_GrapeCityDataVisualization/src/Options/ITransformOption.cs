/*
 * Base for data transforms: an optional transform kind and a list of names.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Options
{
    public interface ITransformOption : IOption
    {
        TransformType? type { get; set; }
        List<string> names { get; set; }
    }
}
