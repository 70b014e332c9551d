/*
 * Byte order of multi-byte values; BigEndian is value 0, so it is the default.
 */
namespace GrapeCity.Documents.Imaging.SixLabors
{
    internal enum ByteOrder
    {
        BigEndian,
        LittleEndian,
    }
}
