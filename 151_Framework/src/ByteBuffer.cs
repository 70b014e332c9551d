/*
 * Wraps a non-empty byte array, rejecting null or empty input, and returns that same array from
 * Buffer.
 */
using System;

internal sealed class ByteBuffer
{
    private byte[] data;

    internal ByteBuffer(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            throw new ArgumentNullException();
        }

        this.data = data;
    }

    internal byte[] Buffer
    {
        get { return data; }
    }
}
