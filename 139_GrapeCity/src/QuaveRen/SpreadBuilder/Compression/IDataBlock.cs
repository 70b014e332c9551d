/*
 * A block that exposes its contents as a byte array.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IDataBlock
    {
        byte[] Data { get; }
    }
}
