/*
 * Base class for colors that render themselves as a CSS string. The constructor clamps alpha into
 * 0..1, and the setter stores whatever it is given.
 */
#pragma warning disable CA1720 // Type name 'double' contains a predefined type name
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseNativeColor : INativeColor
    {
        public _BaseNativeColor(double alpha = 1) {
            _alpha = (double)_Utility._clamp(alpha, 0, 1);
        }

        public abstract string _toCss();

        public double _alpha { get; set; }
    }
}
#pragma warning restore CA1720 // Type name 'double' contains a predefined type name
