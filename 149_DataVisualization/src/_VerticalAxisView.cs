/*
 * Abstract axis view that adds nothing to _AxisView beyond its constructor.
 */
using DataVisualization.options;

namespace DataVisualization
{
    internal abstract class _VerticalAxisView : _AxisView
    {
        public _VerticalAxisView(_AxisOption option, IAxisScale scale) : base(option, scale)
        {

        }
    }
}
