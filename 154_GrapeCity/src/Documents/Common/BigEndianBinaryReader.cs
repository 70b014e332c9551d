/*
 * Reads big-endian integers from a wrapped stream, with one little-endian 32-bit read. Each read
 * method asks FillBuffer for 2 or 4 bytes into the shared scratch buffer and then builds the value
 * with shifts; ReadBytes returns a new array.
 */
using GrapeCity.Documents.OpenType;
using System;
using System.IO;

namespace GrapeCity.Documents.Common
{
  /// <summary>
  /// A binary reader to read big endian primitive values.
  /// </summary>
  internal class BigEndianBinaryReader: IDisposable
  {
    Stream _baseStream;
    bool _leaveOpen;
    private byte[] _buffer = new byte[16];

    public BigEndianBinaryReader(Stream baseStream, bool leaveOpen)
    {
      _baseStream = baseStream;
      _leaveOpen = leaveOpen;
    }

    ~BigEndianBinaryReader()
    {
      Dispose(false);
    }

    /// <summary>
    /// The stream is closed only on an explicit Dispose with leaveOpen false; the finalizer passes
    /// false and leaves the stream alone. In both cases the reference is dropped.
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (disposing && !_leaveOpen && _baseStream != null)
      {
        _baseStream.Dispose();
      }
      _baseStream = null;
    }

    private void FillBuffer(Int32 count) { BitFlags.bj(_baseStream, _buffer, 0, count); }

    public void Dispose()
    {
      Dispose(true);
    }

    public Int32 ReadInt32LE()
    {
      FillBuffer(4);
      // The bytes are read least significant first, so 00 00 01 02 gives 0x02010000.
      return (_buffer[3] << 24 | _buffer[2] << 16 | _buffer[1] << 8 | _buffer[0]);
    }

    public Int32 ReadInt32()
    {
      FillBuffer(4);
      // The most significant byte comes first, so 00 00 01 02 gives 258.
      return (_buffer[0] << 24 | _buffer[1] << 16 | _buffer[2] << 8 | _buffer[3]);
    }

    public UInt32 ReadUInt32()
    {
      FillBuffer(4);
      return ((UInt32)_buffer[0] << 24 | ((UInt32)_buffer[1] << 16) | ((UInt32)_buffer[2] << 8) | _buffer[3]);
    }

    public Int16 ReadInt16()
    {
      FillBuffer(2);
      return (Int16)(_buffer[0] << 8 | _buffer[1]);
    }

    public UInt16 ReadUInt16()
    {
      FillBuffer(2);
      return  (UInt16)(_buffer[0] << 8 | _buffer[1]);
    }

    public byte[] ReadBytes(int count)
    {
      return BitFlags.bi(_baseStream, count);
    }
  }
}
