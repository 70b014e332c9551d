/*
 * Overlay definition for bar lines that exposes its bar line overlay option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IBarLineOverlayDefinition : IOverlayDefinition
    {
        IBarLineOverlayOption _option { get; }
    }
}
