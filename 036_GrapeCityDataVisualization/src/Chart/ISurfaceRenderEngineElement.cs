/*
 * Describes a render element that can also parent other elements and carries a settable width and
 * height.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISurfaceRenderEngineElement : IRenderEngineElementParent, IRenderEngineElement
    {
        double width { get; set; }
        double height { get; set; }
    }
}
