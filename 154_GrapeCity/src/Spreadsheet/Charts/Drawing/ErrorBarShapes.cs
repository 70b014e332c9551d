/*
 * Groups one series' error bars under a single series shape, with selection returning the child
 * shapes collected in _childShapes.
 */
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class ErrorBarShapes : SeriesShape
    {
        int _errorBarIndex;
        public ErrorBarShapes(int chartIndex, int seriesIndex, int errorBarIndex = 0)
            : base(chartIndex, seriesIndex, null, AutoShapeType.Unspecified)
        {
            _chartElement = ChartElement.ErrorBar;
            _errorBarIndex = errorBarIndex;
        }

        internal int ErrorBarIndex => _errorBarIndex;
        /// <summary>
        /// Returns a copy of the current children, so a caller changing the array does not change
        /// this shape.
        /// </summary>
        public override Shape[] GetSelectionShapes()
        {
            return _childShapes.ToArray();
        }

    }
}
