/*
 * Axis view for line parallel plots that adds only _measure, which returns a zero SizeF whatever
 * engine and suggested size it gets.
 */
using System.Drawing;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    class _LineParallelAxisView : _ParallelAxisView
    {
        public _LineParallelAxisView(_ParallelPlotView plotView, _AxisOption option, _ParallelDimension dimension) : base(plotView, option, dimension)
        { }

        public SizeF _measure(IRender engine, SizeF suggestedSize)
        {
            return new SizeF(0, 0);
        }
    }
}
