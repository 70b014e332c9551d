/*
 * Overlay definition that carries a style option for waterfall connecting lines.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IWaterfallConnectLineDefinition:IOverlayDefinition
    {
        IStyleOption _option { get; }
    }
}
