/*
 * Where a read offset is measured from: stream start or current position.
 */
namespace GrapeCity.Documents.Imaging.SixLabors
{
    internal enum ReadOrigin
    {
        Begin,
        Current,
    }
}
