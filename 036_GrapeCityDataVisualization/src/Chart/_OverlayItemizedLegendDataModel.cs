/*
 * An itemized legend data model for overlays, built from an overlay definition and a legend
 * option, with null passed as the base constructor's third argument.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    #region _OverlayItemizedLegendDataModel

    public class _OverlayItemizedLegendDataModel : _ItemizedLegendDataModel
    {
        public _OverlayItemizedLegendDataModel(ILegendDefinition overlayDefinition, ILegendOption option)
            : base(overlayDefinition, option, null)
        {

        }
    }

    #endregion
}
