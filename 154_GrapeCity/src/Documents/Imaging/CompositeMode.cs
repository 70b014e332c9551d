/*
 * Pixel compositing operators that combine a source with a destination, numbered from Clear at
 * zero through Lighter.
 */
namespace GrapeCity.Documents.Imaging
{
    public enum CompositeMode
    {
        Clear,
        Copy,
        BoundedCopy,
        Destination,
        SourceOver,
        DestinationOver,
        SourceIn,
        DestinationIn,
        SourceOut,
        DestinationOut,
        SourceAtop,
        DestinationAtop,
        XOR,
        Lighter,
    }
}
