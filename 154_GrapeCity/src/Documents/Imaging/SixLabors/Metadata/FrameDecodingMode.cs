/*
 * Decode every frame (All, value 0 and default) or only the first.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Metadata
{
    internal enum FrameDecodingMode
    {
        All = 0,
        First = 1,
    }
}
