/*
 * Plain mutable holder that pairs a legend view with its rectangle and margin option, storing each
 * value as given with no checks or change notification.
 */
using GrapeCity.DataVisualization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendRect
    {
        IRectangle _rect;

        public IRectangle rect
        {
            get { return _rect; }
            // Only assigns, so null is accepted.
            set
            {
                _rect = value;
            }
        }

        ILegendView _view;

        public ILegendView view
        {
            get { return _view; }
            set { _view = value; }
        }

        IMarginOption _margin;

        public IMarginOption margin
        {
            get { return _margin; }
            set { _margin = value; }
        }
    }
}
