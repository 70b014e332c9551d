/*
 * A region made up of a list of other regions.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IUnionRegion : IRegion
    {
        List<IRegion> regions { get; }
    }
}
