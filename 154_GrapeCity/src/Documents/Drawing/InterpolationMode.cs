#if SKIA
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#endif

namespace GrapeCity.Documents.Drawing
{
    public enum InterpolationMode
    {
        NearestNeighbor,
        Linear,
        Cubic,
        Downscale
    }
}
