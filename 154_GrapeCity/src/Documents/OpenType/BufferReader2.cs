/*
 * Reads primitive values from a byte range addressed by a raw pointer. A cursor (Position)
 * advances with each read, and each read is checked against an end (Limit). The range is either
 * memory supplied by the caller through SetBuffer, or an array the reader allocates, fills in
 * ReadFrom and pins with a GCHandle so the pointer stays valid. ownsBuffer records which case
 * holds, and SetBuffer, ReadFrom and Dispose release the pin before replacing or dropping an owned
 * array. BigEndian picks the byte order of multi-byte reads: little-endian arrays are block-copied
 * and big-endian ones are byte-swapped element by element. A failed bounds check throws with the
 * ReadBeyondBufferEnd message before Position changes.
 */
using GrapeCity.Documents.Imaging.Localization;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
  internal class BufferReader2 : IDisposable
  {
    /// <summary>
    /// Owned array; it is null while reading caller memory given to SetBuffer.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Start of the readable range. Every read indexes from here by Position.
    /// </summary>
    private unsafe byte* dataPointer;
    /// <summary>
    /// Pin on buffer, meaningful only while ownsBuffer is true. Freeing it lets the runtime move or
    /// collect the array, so dataPointer must not be used on that array afterwards.
    /// </summary>
    private GCHandle bufferHandle;
    private int position;
    /// <summary>
    /// Count of readable bytes from dataPointer. A read whose end would pass it throws.
    /// </summary>
    private int limit;
    private bool bigEndian;
    private bool ownsBuffer;
    internal unsafe byte* DataPointer
    {
      get
      {
        return this.dataPointer;
      }
    }
    /// <summary>
    /// The setter rejects only a negative position. Every read checks against Limit before it touches
    /// memory, so a position past the end surfaces as an exception on the next read.
    /// </summary>
    internal int Position
    {
      get
      {
        return this.position;
      }
      set
      {
        if (value < 0)
          throw new Exception(Strings.ReadBeyondBufferEnd);
        this.position = value;
      }
    }
    internal int Limit
    {
      get
      {
        return this.limit;
      }
    }
    internal bool BigEndian
    {
      get
      {
        return this.bigEndian;
      }
      set
      {
        this.bigEndian = value;
      }
    }
    internal BufferReader2()
    {
    }

    ~BufferReader2()
    {
    }

    /// <summary>
    /// An owned array is unpinned and dropped first so its handle is released. The caller's memory
    /// is then read in place, so it must stay valid and fixed while reads run. A later ReadFrom
    /// does not reuse this memory; it allocates its own array.
    /// </summary>
    internal unsafe void SetBuffer(byte* data, int length)
    {
      if (this.ownsBuffer)
      {
        this.ownsBuffer = false;
        this.bufferHandle.Free();
        this.buffer = (byte[]) null;
      }
      this.dataPointer = data;
      this.limit = length;
      this.position = 0;
    }
    internal unsafe void ReadFrom(Stream stream, int count)
    {
      // Both are reset first, so a zero or negative count leaves an empty range in which any read
      // of one or more bytes throws.
      this.position = 0;
      this.limit = 0;
      if (this.ownsBuffer)
      {
        // An owned array at least count long is refilled in place and keeps its pin and pointer.
        // For example, a 3072-byte array serves ReadFrom(stream, 500), while ReadFrom(stream,
        // 5000) unpins it and allocates GetCapacity(5000) = 7500 bytes.
        if (this.buffer.Length < count)
        {
          this.bufferHandle.Free();
          this.ownsBuffer = false;
        }
        else
        {
          // Limit is set from the return of ByteUtils.bk rather than from count, so later reads
          // are bounded by that result.
          if (count > 0)
            this.limit = ByteUtils.bk(stream, this.buffer, 0, count);
          return;
        }
      }
      if (count <= 0)
        return;
      // The new array is sized with headroom so later, somewhat larger counts can reuse it. It is
      // pinned after being filled, and its address is cached in dataPointer.
      this.buffer = new byte[BufferReader2.GetCapacity(count)];
      this.limit = ByteUtils.bk(stream, this.buffer, 0, count);
      this.bufferHandle = GCHandle.Alloc((object) this.buffer, GCHandleType.Pinned);
      this.dataPointer = (byte*) (void*) this.bufferHandle.AddrOfPinnedObject();
      this.ownsBuffer = true;
    }

    /// <summary>
    /// Below 2048 bytes, the size gets a 3072-byte floor. Below 131071, it becomes half the size,
    /// rounded down, times three; for example, 10001 gives 5000 * 3 = 15000. Larger sizes are kept
    /// exactly.
    /// </summary>
    private static int GetCapacity(int size)
    {
      if (size < 2048)
        size = 3072;
      else if (size < 131071)
        size = (size >> 1) * 3;
      return size;
    }

    private int GetEnd(int start, int count, int elementSize)
    {
      // Computed in long so a large count cannot wrap around. For example, start 10, count
      // 0x40000000 and element size 4 give 4294967306, which exceeds any int Limit and throws
      // instead of passing as a small or negative int.
      long end = (long) start + (long) count * elementSize;
      if (count < 0 || end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      return (int) end;
    }

    internal unsafe string ReadAscii(int length)
    {
      int start = this.position;
      int end = this.GetEnd(start, length, 1);
      // length counts a trailing byte that is consumed but not turned into text. For example,
      // length 4 yields 3 characters and advances Position by 4, and length 1 yields an empty
      // string but still advances by 1.
      int charCount = length - 1;
      this.position = end;
      if (charCount <= 0)
        return string.Empty;
      return new string((sbyte*) (this.dataPointer + start), 0, charCount, Encoding.ASCII);
    }

    internal unsafe byte ReadByte()
    {
      int start = this.position;
      int end = start + 1;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      return this.dataPointer[start];
    }

    internal unsafe byte[] ReadBytes(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 1);
      this.position = end;
      byte[] result = new byte[count];
      // The result array is pinned only for the copy. count has already passed GetEnd, so the
      // source holds at least count bytes inside Limit.
      fixed (byte* pinned = result)
        Buffer.MemoryCopy((void*) (this.dataPointer + start), (void*) pinned, (long) count, (long) count);
      return result;
    }

    internal unsafe sbyte ReadSByte()
    {
      int start = this.position;
      int end = start + 1;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      return *(sbyte*) (this.dataPointer + start);
    }

    internal unsafe sbyte[] ReadSBytes(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 1);
      this.position = end;
      sbyte[] result = new sbyte[count];
      fixed (sbyte* pinned = result)
        Buffer.MemoryCopy((void*) (this.dataPointer + start), (void*) pinned, (long) count, (long) count);
      return result;
    }

    internal unsafe ushort ReadUShort()
    {
      int start = this.position;
      int end = start + 2;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      // Big-endian treats the first byte as high: bytes 0x12 0x34 give 0x1234, and little-endian
      // gives 0x3412.
      if (this.bigEndian)
        return (ushort) ((uint) *src << 8 | (uint) src[1]);
      return (ushort) ((uint) *src | (uint) src[1] << 8);
    }

    internal unsafe ushort[] ReadUShortArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 2);
      this.position = end;
      byte* src = this.dataPointer + start;
      ushort[] result = new ushort[count];
      fixed (ushort* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          // GetEnd has already bounded count * 2 by Limit, so the product fits in an int before
          // widening.
          long byteCount = (long) (uint) (count * 2);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          // Swaps the two bytes of each element while copying, so the result holds the big-endian
          // values when the host stores the low byte first.
          for (int i = 0; i < count; ++i)
          {
            *dst = src[1];
            dst[1] = *src;
            src += 2;
            dst += 2;
          }
        }
      }
      return result;
    }

    internal unsafe uint ReadUShortAsUInt()
    {
      int start = this.position;
      int end = start + 2;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      if (this.bigEndian)
        return (uint) ((int) *src << 8 | (int) src[1]);
      return (uint) ((int) *src | (int) src[1] << 8);
    }

    internal unsafe uint[] ReadUShortArrayAsUInts(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 2);
      this.position = end;
      byte* src = this.dataPointer + start;
      uint[] result = new uint[count];
      fixed (uint* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          // Only the two low bytes of each four-byte uint are written. The upper two stay zero
          // from allocation, so each element lies in 0..65535 when the host stores the low byte
          // first.
          for (int i = 0; i < count; ++i)
          {
            *dst = *src;
            dst[1] = src[1];
            src += 2;
            dst += 4;
          }
        }
        else
        {
          // Same widening, with the two source bytes swapped for big-endian input.
          for (int i = 0; i < count; ++i)
          {
            *dst = src[1];
            dst[1] = *src;
            src += 2;
            dst += 4;
          }
        }
      }
      return result;
    }

    internal unsafe int ReadUShortAsInt()
    {
      int start = this.position;
      int end = start + 2;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      if (this.bigEndian)
        return (int) *src << 8 | (int) src[1];
      return (int) *src | (int) src[1] << 8;
    }

    internal unsafe short ReadShort()
    {
      int start = this.position;
      int end = start + 2;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      if (this.bigEndian)
        return (short) (ushort) ((uint) *src << 8 | (uint) src[1]);
      return (short) (ushort) ((uint) *src | (uint) src[1] << 8);
    }

    internal unsafe short[] ReadShortArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 2);
      this.position = end;
      byte* src = this.dataPointer + start;
      short[] result = new short[count];
      fixed (short* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          long byteCount = (long) (uint) (count * 2);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          for (int i = 0; i < count; ++i)
          {
            *dst = src[1];
            dst[1] = *src;
            src += 2;
            dst += 2;
          }
        }
      }
      return result;
    }

    internal unsafe uint ReadUInt()
    {
      int start = this.position;
      if (start + 4 > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = start + 4;
      byte* src = this.dataPointer + start;
      if (this.bigEndian)
        return (((uint) *src << 8 | (uint) src[1]) << 8 | (uint) src[2]) << 8 | (uint) src[3];
      // Both little-endian branches give the same value on a little-endian host. A 4-aligned
      // address is read with one load instead of being assembled byte by byte.
      if (((long) src & 3L) == 0L)
        return *(uint*) src;
      return (uint) *src | (uint) src[1] << 8 | (uint) src[2] << 16 | (uint) src[3] << 24;
    }

    internal unsafe uint[] ReadUIntArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 4);
      this.position = end;
      byte* src = this.dataPointer + start;
      uint[] result = new uint[count];
      fixed (uint* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          long byteCount = (long) (uint) (count * 4);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          for (int i = 0; i < count; ++i)
          {
            *dst = src[3];
            dst[1] = src[2];
            dst[2] = src[1];
            dst[3] = *src;
            src += 4;
            dst += 4;
          }
        }
      }
      return result;
    }

    internal unsafe int ReadInt()
    {
      int start = this.position;
      if (start + 4 > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = start + 4;
      byte* src = this.dataPointer + start;
      if (this.bigEndian)
        return (((int) *src << 8 | (int) src[1]) << 8 | (int) src[2]) << 8 | (int) src[3];
      if (((long) src & 3L) == 0L)
        return *(int*) src;
      return (int) *src | (int) src[1] << 8 | (int) src[2] << 16 | (int) src[3] << 24;
    }

    internal unsafe int[] ReadIntArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 4);
      this.position = end;
      byte* src = this.dataPointer + start;
      int[] result = new int[count];
      fixed (int* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          long byteCount = (long) (uint) (count * 4);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          for (int i = 0; i < count; ++i)
          {
            *dst = src[3];
            dst[1] = src[2];
            dst[2] = src[1];
            dst[3] = *src;
            src += 4;
            dst += 4;
          }
        }
      }
      return result;
    }

    internal unsafe (uint first, uint second) ReadUIntPair()
    {
      int start = this.position;
      int end = start + 8;
      // One bounds check covers all eight bytes, so either both values are read or neither is and
      // Position stays put.
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      uint first;
      uint second;
      if (this.bigEndian)
      {
        first = (((uint) *src << 8 | (uint) src[1]) << 8 | (uint) src[2]) << 8 | (uint) src[3];
        second = (((uint) src[4] << 8 | (uint) src[5]) << 8 | (uint) src[6]) << 8 | (uint) src[7];
      }
      else if (((long) src & 3L) == 0L)
      {
        first = *(uint*) src;
        second = *(uint*) (src + 4);
      }
      else
      {
        first = (uint) *src | (uint) src[1] << 8 | (uint) src[2] << 16 | (uint) src[3] << 24;
        second = (uint) src[4] | (uint) src[5] << 8 | (uint) src[6] << 16 | (uint) src[7] << 24;
      }
      return (first, second);
    }

    internal unsafe uint[] ReadUIntPairArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 8);
      this.position = end;
      byte* src = this.dataPointer + start;
      // The result is flattened: pair i occupies indices 2i and 2i+1, so count pairs give 2 *
      // count uints.
      uint[] result = new uint[count * 2];
      fixed (uint* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          long byteCount = (long) (uint) (count * 8);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          // Each four-byte half of a pair is reversed on its own, which keeps first ahead of
          // second.
          for (int i = 0; i < count; ++i)
          {
            *dst = src[3];
            dst[1] = src[2];
            dst[2] = src[1];
            dst[3] = *src;
            dst[4] = src[7];
            dst[5] = src[6];
            dst[6] = src[5];
            dst[7] = src[4];
            src += 8;
            dst += 8;
          }
        }
      }
      return result;
    }

    internal unsafe (int first, int second) ReadIntPair()
    {
      int start = this.position;
      int end = start + 8;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      int first;
      int second;
      if (this.bigEndian)
      {
        first = (((int) *src << 8 | (int) src[1]) << 8 | (int) src[2]) << 8 | (int) src[3];
        second = (((int) src[4] << 8 | (int) src[5]) << 8 | (int) src[6]) << 8 | (int) src[7];
      }
      else if (((long) src & 3L) == 0L)
      {
        first = *(int*) src;
        second = *(int*) (src + 4);
      }
      else
      {
        first = (int) *src | (int) src[1] << 8 | (int) src[2] << 16 | (int) src[3] << 24;
        second = (int) src[4] | (int) src[5] << 8 | (int) src[6] << 16 | (int) src[7] << 24;
      }
      return (first, second);
    }

    internal unsafe int[] ReadIntPairArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 8);
      this.position = end;
      byte* src = this.dataPointer + start;
      // Same flattened layout as ReadUIntPairArray, with signed elements.
      int[] result = new int[count * 2];
      fixed (int* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          long byteCount = (long) (uint) (count * 8);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          for (int i = 0; i < count; ++i)
          {
            *dst = src[3];
            dst[1] = src[2];
            dst[2] = src[1];
            dst[3] = *src;
            dst[4] = src[7];
            dst[5] = src[6];
            dst[6] = src[5];
            dst[7] = src[4];
            src += 8;
            dst += 8;
          }
        }
      }
      return result;
    }

    internal unsafe float ReadFloat()
    {
      int start = this.position;
      int end = start + 4;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      if (this.bigEndian)
      {
        uint bigBits = (((uint) *src << 8 | (uint) src[1]) << 8 | (uint) src[2]) << 8 | (uint) src[3];
        // The assembled bits are reinterpreted as a float, not converted numerically.
        return *(float*) &bigBits;
      }
      if (((long) src & 3L) == 0L)
        return *(float*) src;
      uint bits = (uint) *src | (uint) src[1] << 8 | (uint) src[2] << 16 | (uint) src[3] << 24;
      return *(float*) &bits;
    }

    internal unsafe float[] ReadFloatArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 4);
      this.position = end;
      byte* src = this.dataPointer + start;
      float[] result = new float[count];
      fixed (float* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          long byteCount = (long) (uint) (count * 4);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          for (int i = 0; i < count; ++i)
          {
            *dst = src[3];
            dst[1] = src[2];
            dst[2] = src[1];
            dst[3] = *src;
            src += 4;
            dst += 4;
          }
        }
      }
      return result;
    }

    internal unsafe double ReadDouble()
    {
      int start = this.position;
      int end = start + 8;
      if (end > this.limit)
        throw new Exception(Strings.ReadBeyondBufferEnd);
      this.position = end;
      byte* src = this.dataPointer + start;
      if (!this.bigEndian)
      {
        // In little-endian order, the first four bytes form the low word of the double.
        if (((long) src & 3L) != 0L)
        {
          uint low = (uint) *src | (uint) src[1] << 8 | (uint) src[2] << 16 | (uint) src[3] << 24;
          uint high = (uint) src[4] | (uint) src[5] << 8 | (uint) src[6] << 16 | (uint) src[7] << 24;
          ulong bits = (ulong) low | ((ulong) high << 32);
          return *(double*) &bits;
        }
        uint alignedLow = *(uint*) src;
        uint alignedHigh = *(uint*) (src + 4);
        ulong alignedBits = (ulong) alignedLow | ((ulong) alignedHigh << 32);
        return *(double*) &alignedBits;
      }
      // In big-endian order, the first four bytes, assembled high byte first, form the high word.
      // For example, bytes 3F F0 00 00 00 00 00 00 give bits 0x3FF0000000000000, which is 1.0.
      uint bigHigh = (((uint) *src << 8 | (uint) src[1]) << 8 | (uint) src[2]) << 8 | (uint) src[3];
      uint bigLow = (((uint) src[4] << 8 | (uint) src[5]) << 8 | (uint) src[6]) << 8 | (uint) src[7];
      ulong bigBits = (ulong) bigLow | ((ulong) bigHigh << 32);
      return *(double*) &bigBits;
    }

    internal unsafe double[] ReadDoubleArray(int count)
    {
      int start = this.position;
      int end = this.GetEnd(start, count, 8);
      this.position = end;
      byte* src = this.dataPointer + start;
      double[] result = new double[count];
      fixed (double* pinned = result)
      {
        byte* dst = (byte*) pinned;
        if (!this.bigEndian)
        {
          long byteCount = (long) (uint) (count * 8);
          Buffer.MemoryCopy((void*) src, (void*) dst, byteCount, byteCount);
        }
        else
        {
          // Reverses all eight bytes of each element.
          for (int i = 0; i < count; ++i)
          {
            *dst = src[7];
            dst[1] = src[6];
            dst[2] = src[5];
            dst[3] = src[4];
            dst[4] = src[3];
            dst[5] = src[2];
            dst[6] = src[1];
            dst[7] = *src;
            src += 8;
            dst += 8;
          }
        }
      }
      return result;
    }

    public unsafe void Dispose()
    {
      // Acts only when a range is set. Clearing the pointer and Limit makes later reads of one or
      // more bytes fail the bounds check, and an owned array is unpinned so it can be collected.
      // Memory given through SetBuffer is left to its caller.
      if ((IntPtr) this.dataPointer != IntPtr.Zero)
      {
        this.dataPointer = (byte*) null;
        this.limit = 0;
        if (this.ownsBuffer)
        {
          this.ownsBuffer = false;
          this.bufferHandle.Free();
          this.buffer = (byte[]) null;
        }
      }
      GC.SuppressFinalize((object) this);
    }
  }
}
