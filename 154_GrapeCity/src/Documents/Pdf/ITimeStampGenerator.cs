/*
 * Produces a time-stamp token from either a byte array or a stream.
 */
using System.IO;

namespace GrapeCity.Documents.Pdf
{
    public interface ITimeStampGenerator
    {
        byte[] GetTimeStampToken(byte[] data);

        byte[] GetTimeStampToken(Stream stream);
    }
}
