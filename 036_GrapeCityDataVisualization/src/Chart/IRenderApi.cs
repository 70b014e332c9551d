/*
 * Names a render API through one read-only string.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRenderApi
    {
        string api { get; }
    }
}
