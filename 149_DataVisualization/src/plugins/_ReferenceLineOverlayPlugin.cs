/*
 * Reports its overlay type as "ReferenceLine". It creates a _CartesianReferenceLineOverlay only
 * when given a _CartesianPlotView and an option whose type is "ReferenceLine", after wrapping the
 * option in _ReferenceLineOverlayOption. Any other input yields null.
 */
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _ReferenceLineOverlayPlugin : IOverlayPlugin
    {
        public string type
        {
            get
            {
                return "ReferenceLine";
            }
        }

        public _Overlay create(_PlotView plotview, IOverlayOption option)
        {
            if (option != null && plotview != null && plotview is _CartesianPlotView && option.type == "ReferenceLine")
            {
                _ReferenceLineOverlayOption option2 = new _ReferenceLineOverlayOption(option);
                _Overlay overlay = new _CartesianReferenceLineOverlay(plotview, option2);

                return overlay;
            }
            return null;
        }
    }
}
