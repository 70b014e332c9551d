/*
 * Reads up to a requested number of bytes from a stream into a new array. A negative count, or a
 * long count above int.MaxValue, throws OverflowException first.
 */
using System;
using System.IO;
using System.Text;

#nullable disable

namespace GrapeCity.Documents.Excel;


internal static class StreamExtensions
{
    public static byte[] ReadBytesLong(this Stream stream, long count)
    {
        if (count > int.MaxValue || count < 0)
            throw new OverflowException("The max size is 2GB.");

        return ReadBytesCore(stream, (int)count);
    }

    public static byte[] ReadBytesInt(this Stream stream, int count)
    {
        if (count < 0)
            throw new OverflowException("The max size is 2GB.");

        return ReadBytesCore(stream, count);
    }

    private static byte[] ReadBytesCore(Stream stream, int count)
    {
        // A zero count returns the shared empty array without creating a reader.
        if (count == 0)
        {
            return Array.Empty<byte>();
        }

        // leaveOpen is true, so disposing the reader leaves the caller's stream open; ReadBytes
        // returns a shorter array if the stream ends first.
        using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
        {
            return reader.ReadBytes(count);
        }
    }
}
