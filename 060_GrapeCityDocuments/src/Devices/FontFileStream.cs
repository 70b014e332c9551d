/*
 * Copies font bytes into a native DataStream and serves DirectWrite's reads by returning pointers
 * straight into that memory, so no fragment needs to be allocated or freed.
 */
using System;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.DX.DirectWrite;

namespace GrapeCity.Documents.Devices
{
  internal class FontFileStream : CallbackBase, IFontFileStream
  {
    DataStream mStream;

    public FontFileStream(byte[] buffer)
    {
      mStream = new DataStream(buffer.Length, true, true);
      mStream.Write(buffer, 0, buffer.Length);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        mStream.Dispose();
      base.Dispose(disposing);
    }

    void IFontFileStream.ReadFileFragment(
        out IntPtr fragmentStart,
        long fileOffset,
        long fragmentSize,
        out IntPtr fragmentContext
      )
    {
      // Position is set and then read back to get the pointer, and the lock keeps concurrent reads
      // from moving it in between. The fragment size isn't used, and the context is zero, so
      // ReleaseFileFragment has nothing to free.
      lock (this)
      {
        fragmentContext = IntPtr.Zero;
        mStream.Position = fileOffset;
        fragmentStart = mStream.PositionPointer;
      }
    }

    void IFontFileStream.ReleaseFileFragment(IntPtr fragmentContext)
    {
    }

    long IFontFileStream.GetFileSize()
    {
      return mStream.Length;
    }

    long IFontFileStream.GetLastWriteTime()
    {
      // Zero is reported as the last write time.
      return 0;
    }
  }
}
