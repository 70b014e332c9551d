/*
 * Contract for filling an object from a byte array or stream, and writing it to bytes.
 */
using System.IO;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IBinarySerializable
    {
        void ReadFromBytes(byte[] data);
        void ReadFromStream(System.IO.Stream stream);
        string ToString();
        void WriteToBytes(byte[] data);

    }
}
