/*
 * How a GIF frame's area is treated before the next frame is drawn.
 */
namespace GrapeCity.Documents.Imaging
{
    internal enum GifDisposalMethod
    {
        NotSpecified,
        DoNotDispose,
        RestoreToBackgroundColor,
        RestoreToPrevious
    }
}
