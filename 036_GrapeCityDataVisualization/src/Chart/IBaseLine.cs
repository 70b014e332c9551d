using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBaseLine
    {
        /// start and end are visual points values
        List<IPoint> _getDataPointsOnBaseLine(double start, double end);

        /// start and end are visual points values
        List<IXyLocation> _getLocationsOnBaseLine(double start, double end);

        /// <summary>
        /// Merges points into the baseline.
        /// </summary>
        void _mergeBaseLinePoints(List<IPoint> points);

        /// <summary>
        /// Merges x and y data values into the baseline.
        /// </summary>
        void _mergeDataValuesToBaseLine(List<double> xDataValues, List<double> yDataValues);
    }
}
