/*
 * Produces an image at a given size, and a hash string for that size.
 */
using GrapeCity.QuaveRen.Extensibility;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    public interface ImageVisualizerBase
    {
        string GetImageHash(float width, float height);
        byte[] GetImage(float width, float height);
    }
}
