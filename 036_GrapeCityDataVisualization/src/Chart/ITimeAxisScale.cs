/*
 * An axis scale for time values that keeps separate nullable date modes for its base, major and
 * minor levels, and exposes a numeric base value.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITimeAxisScale : IAxisScale
    {
        DateMode? _getBaseDateMode();

        void _setBaseDateMode(DateMode? value);

        DateMode? _getMajorDateMode();

        void _setMajorDateMode(DateMode? value);

        DateMode? _getMinorDateMode();

        void _setMinorDateMode(DateMode? value);

        double _getBaseValue();
    }
}
