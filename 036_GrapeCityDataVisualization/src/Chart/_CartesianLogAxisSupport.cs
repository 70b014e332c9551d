/*
 * Tells from an axis's option whether it uses a log value scale and, if so, its base. A log axis
 * uses logBase, or 10 when that is unset. A non-log axis, including one with no scale, gets false
 * and a null base.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianLogAxisSupport
    {
        public static bool _isLogAxis(IAxisView axis)
        {
            if (axis._getDefinition()._option.scale != null &&
                axis._getDefinition()._option.scale.type == ValueScaleType.LOG)
            {
                return true;
            }
            return false;
        }

        public static double? _getLogBase(IAxisView axis)
        {
            if (_isLogAxis(axis))
            {
                var logBase = axis._getDefinition()._option.logBase;
                return logBase == null ? 10 : (double)logBase;
            }
            return null;
        }
    }
}
