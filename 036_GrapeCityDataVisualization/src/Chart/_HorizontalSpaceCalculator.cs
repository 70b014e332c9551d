using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The room the margins of a list of legends take along the direction they are stacked in:
    /// top and bottom margins when stacked vertically, left and right ones otherwise.
    /// </summary>
    public class _HorizontalSpaceCalculator
    {
        private readonly List<IMarginOption> _margins;
        private readonly bool _isVertical;

        public _HorizontalSpaceCalculator(List<IMarginOption> margins, bool isVertical)
        {
            _margins = margins;
            _isVertical = isVertical;
        }

        public double _calculate()
        {
            double space = 0;
            foreach (var margin in _margins)
            {
                if (margin == null)
                {
                    continue;
                }
                space += _isVertical ? margin.top + margin.bottom : margin.left + margin.right;
            }
            return space;
        }
    }
}
