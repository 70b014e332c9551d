/*
 * Contract for something that writes its blocks out to a stream.
 */
using System.IO;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IBlockWriter
    {
        void WriteBlocks(Stream stream);
    }
}
