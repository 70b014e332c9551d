/*
 * Wraps a byte array and returns the same array through Data, with no copy; a null or empty array
 * throws ArgumentNullException.
 */
using System;

internal sealed class ByteBlob
{
    private byte[] rawData;

    internal ByteBlob(byte[] rawData)
    {
        if (rawData == null || rawData.Length == 0)
        {
            throw new ArgumentNullException();
        }

        this.rawData = rawData;
    }

    internal byte[] Data
    {
        get
        {
            return this.rawData;
        }
    }
}
