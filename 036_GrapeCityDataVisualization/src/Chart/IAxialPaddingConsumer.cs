/*
 * Queryable object that supplies x and y range padding as lists of doubles and has a preparation
 * step that takes a render.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxialPaddingConsumer : IQueryInterface
    {
        List<double> _xRangePadding();

        List<double> _yRangePadding();

        void _preparePadding(IRender render);
    }
}
