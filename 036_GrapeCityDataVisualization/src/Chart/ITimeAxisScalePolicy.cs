/*
 * Computes the domain and ticks of a time axis. It derives min and max from nullable data bounds,
 * handles separate custom bounds, adjusts a range around an origin, and builds a tick list from a
 * unit, a date mode and an optional maximum tick count.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITimeAxisScalePolicy: IAxisScalePolicy, IQueryInterface
    {
        IDataDomain calculateMinMax(double? min, double? max);

        IDataDomain calculateCustomMinMax(double? min, double? max, double? customMin, double? customMax);

        IDataDomain adjustMinMaxByOrigin(double min, double max, double origin);

        List<double> calculateTicks(double min, double max, double unit, DateMode? dateMode,double? avaiableMaxTickCount);

        IDataDomain calculateValueRange(double min, double max);
    }
}
