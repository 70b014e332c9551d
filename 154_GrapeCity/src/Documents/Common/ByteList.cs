/*
 * A growable byte array whose Buffer and Count are public fields, so callers read Buffer[0..Count)
 * directly; any bytes past Count are unused capacity.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Common
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  class ByteList
  {
    public byte[] Buffer;
    public int Count;

    public ByteList() : this(10)
    {
    }

    public ByteList(int capacity)
    {
      Buffer = new byte[capacity];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Add(byte value)
    {
      if (Buffer.Length == Count)
      {
        // Grows by half, with Count + 1 as the floor so small buffers still grow: 0 becomes 1, 1
        // becomes 2, and 10 becomes 15.
        Array.Resize(ref Buffer, Math.Max(Count * 3 / 2, Count + 1));
      }
      Buffer[Count] = value;
      Count++;
    }

    public void AddAsciiString(string value)
    {
      if (string.IsNullOrEmpty(value)) return;
      foreach (var ch in value)
        Add((byte)ch);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Clear()
    {
      // The allocated buffer is kept so it can be reused.
      Count = 0;
    }
  }

}
