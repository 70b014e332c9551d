namespace GrapeCity.QuaveRen
{
  using System;
  using System.IO;
  using System.Drawing.Imaging;
  using System.Drawing.Design;
  using System.Security;
  using System.Security.Permissions;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.InteropServices;
  using System.Runtime.Serialization.Formatters;
  using System.Runtime.Versioning;
  using Microsoft.Win32;

  /// <summary>
  /// This class allows stack walks for unmanaged code permission.
  /// (System.Security.SuppressUnmanagedCodeSecurityAttribute is not applied to this class.)
  /// This class is for methods that are potentially unsafe and need to do a full security review,
  /// whenever used, to make sure that the usage is secure.
  /// </summary>
  static internal class UnsafeNativeMethods
  {
    // NativeMethods.CHARFORMATA
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    [ResourceExposure(ResourceScope.None)]
    public static extern IntPtr SendMessage(HandleRef hWnd,
                                            int msg,
                                            int wParam,
                                            [In, Out, MarshalAs(UnmanagedType.LPStruct)] NativeMethods.CHARFORMATA lParam);

    // NativeMethods.CHARFORMATW
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    [ResourceExposure(ResourceScope.None)]
    public static extern IntPtr SendMessage(HandleRef hWnd,
                                            int msg,
                                            int wParam,
                                            [In, Out, MarshalAs(UnmanagedType.LPStruct)] NativeMethods.CHARFORMATW lParam);

    /// <summary>
    /// This is the managed version of the IStream.  It is included to make it easier to write code
    /// that interfaces with com, however be careful using it, it does NOT have the same semantics
    /// as a real IStream.
    /// <para> See the MSDN docs on IStream.</para>
    /// </summary>
    [ComImport(), Guid("0000000C-0000-0000-C000-000000000046"),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStream
    {
      /// <summary>
      /// Members must stay in this order. COM calls through vtable slots in declaration order, so
      /// inserting, removing or reordering a member shifts every later slot and calls the wrong
      /// method.
      /// </summary>
      int Read([In] IntPtr buf, [In] int len);
      int Write([In] IntPtr buf, [In] int len);
      [return: MarshalAs(UnmanagedType.I8)]
      long Seek([In, MarshalAs(UnmanagedType.I8)] long dlibMove, [In] int dwOrigin);
      void SetSize([In, MarshalAs(UnmanagedType.I8)] long libNewSize);
      [return: MarshalAs(UnmanagedType.I8)]
      long CopyTo([In, MarshalAs(UnmanagedType.Interface)] IStream pstm,
                  [In, MarshalAs(UnmanagedType.I8)] long cb,
                  [Out, MarshalAs(UnmanagedType.LPArray)] long[] pcbRead);
      void Commit([In] int grfCommitFlags);
      void Revert();
      void LockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset,
                      [In, MarshalAs(UnmanagedType.I8)] long cb,
                      [In] int dwLockType);
      void UnlockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset,
                        [In, MarshalAs(UnmanagedType.I8)] long cb,
                        [In] int dwLockType);
      void Stat([Out] NativeMethods.STATSTG pStatstg,
                [In] int grfStatFlag);
      [return: MarshalAs(UnmanagedType.Interface)]
      IStream Clone();

    }

    /**
     * Represents the ole IStream from a managed perpsective.  This class is used
     * to help provide a clean interlop layer when a coclass implements the IStream
     * interface.
     */
    public class ComStreamFromDataStream : IStream
    {
      /// <summary>
      /// The type of our underlying data store.
      /// </summary>
      protected Stream dataStream;

      /// <summary>
      /// SEEK_END cannot go past the end of the stream, but seek_set can.
      /// SEEK_CURRENT can go either side depending on how far you are seeking.
      /// We keep track of where we are with a virtualPosition.
      /// </summary>
      private long virtualPosition = -1;

      /// <summary>
      /// Leaves dataStream null. A derived class must assign it before calling any member that
      /// touches the stream.
      /// </summary>
      protected ComStreamFromDataStream()
      {
        virtualPosition = -1;
      }

      /// <summary>
      /// Create a new IStream over the specified dataStream.
      /// </summary>
      /// <param name="dataStream">The managed data stream on which to base this IStream.</param>
      public ComStreamFromDataStream(Stream dataStream)
      {
        virtualPosition = -1;
        // Checked here so a null stream fails at construction rather than on the first Read, Write
        // or Seek.
        if (dataStream == null) throw new ArgumentNullException("dataStream");
        this.dataStream = dataStream;;
      }
      /// <summary>
      /// Resolve the virtual position and the real position into the dataStream.
      /// </summary>
      void ActualizeVirtualPosition()
      {
        // -1 means no position is pending and the real stream position is already correct. Any
        // other value is a seek past the end that has not been applied yet.
        if (virtualPosition != -1)
        {
          // Grows the stream so the pending position lies inside it. Example: length 100 with
          // pending 150 gives length 150 and position 150. Read calls this too, so reading after
          // such a seek also extends the stream.
          if (virtualPosition > dataStream.Length)
            dataStream.SetLength(virtualPosition);

          dataStream.Position = virtualPosition;
          virtualPosition = -1;
        }
      }
      /// <summary>
      /// Not yet supported.
      /// </summary>
      public IStream Clone()
      {
        NotImplemented();
        return null;
      }

      /// <summary>
      /// Ensures any changes made to the stream object are
      /// reflected in the parent storage by flushing the underlying stream.
      /// </summary>
      public void Commit(int grfCommitFlags)
      {
        // grfCommitFlags is ignored. Every commit flushes and then applies any pending seek past
        // the end.
        dataStream.Flush();
        // Handle pending position updates.
        ActualizeVirtualPosition();
      }
      /// <summary>
      ///  Copies a specified number of bytes from the current seek pointer in the stream
      /// to the current seek pointer in another stream.
      /// </summary>
      /// <param name="pstm">A reference to the destination stream.</param>
      /// <param name="cb">The number of bytes to copy from the source stream.</param>
      /// <param name="pcbRead">On return, pcbRead contains the actual number of bytes
      /// read from the source.</param>
      public long CopyTo(IStream pstm, long cb, long[] pcbRead)
      {
        // Copies in chunks of at most 4096 bytes. Example: cb 10000 gives blocks of 4096, 4096 and
        // 1808. A cb of zero or less copies nothing and returns 0.
        const int maxBlock = 4096;
        IntPtr buffer = Marshal.AllocHGlobal(maxBlock);
        if (buffer == IntPtr.Zero) throw new OutOfMemoryException();
        long totalRead = 0;

        try
        {
          while (totalRead < cb)
          {
            int blockSize = maxBlock;
            if (totalRead + blockSize > cb)
              blockSize = (int)(cb - totalRead);

            int read = Read(buffer, blockSize);
            // A zero read means the source is exhausted. The loop then ends early, so the result
            // can be less than cb.
            if (read != 0)
            {
              if (pstm.Write(buffer, read) != read)
              {
                throw EFail("Wrote an incorrect number of bytes");
              }

              totalRead += read;
            }
            else
              break;
          }
        }
        finally
        {
          // Freed in finally so the unmanaged block is released even when Read or the destination
          // Write throws.
          Marshal.FreeHGlobal(buffer);
        }

        // pcbRead is optional, and only its first element is written.
        if (pcbRead != null && pcbRead.Length > 0)
          pcbRead[0] = totalRead;

        return totalRead;
      }

      protected static ExternalException EFail(string msg)
      {
        ExternalException ex = new ExternalException(msg, NativeMethods.E_FAIL);
        throw ex;
      }

      /// <summary>
      /// Retrieve the underlying datastore.  This enables quick access for trusted
      /// assemblies.
      /// </summary>
      public Stream GetDataStream()
      {
        return dataStream;
      }

      /// <summary>
      /// Not yet supported.
      /// </summary>
      public void LockRegion(long libOffset, long cb, int dwLockType)
      {
      }

      protected static void NotImplemented()
      {
        ExternalException ex = new ExternalException("Not implemented.", NativeMethods.E_NOTIMPL);
        throw ex;
      }

      /// <summary>
      /// Reads up to length bytes from the stream into unmanaged memory
      /// and advances the current seek pointer.
      /// </summary>
      public int Read(IntPtr buf, int length)
      {
        // Reads into a managed buffer, then copies all length bytes to buf, whatever count the
        // read returned.
        byte[] buffer = new byte[length];
        int ret = Read(buffer, length);
        Marshal.Copy(buffer, 0, buf, length);
        return ret;
      }

      /// <summary>
      /// Reads up to length bytes from the stream into the buffer
      /// and advances the current seek pointer.
      /// </summary>
      public int Read(byte[] buffer, int length)
      {
        // Handle pending position updates.
        ActualizeVirtualPosition();
        return dataStream.Read(buffer, 0, length);
      }

      /// <summary>
      /// Not yet supported.
      /// </summary>
      public void Revert()
      {
        NotImplemented();
      }

      /// <summary>
      /// Changes the seek pointer to a new location.
      /// The new location is relative to either the beginning of the stream,
      /// the end of the stream, or the current seek pointer.
      /// </summary>
      public long Seek(long offset, int origin)
      {
        // The current position is the pending virtual one if set, otherwise the real one. This
        // lets relative seeks chain correctly after a seek past the end.
        long pos = virtualPosition;
        if (virtualPosition == -1)
        {
          pos = dataStream.Position;
        }

        long len = dataStream.Length;

        switch (origin)
        {
          case NativeMethods.StreamConsts.STREAM_SEEK_SET:
            // Targets at or inside the end move the real stream at once and drop any pending
            // position, while targets past the end are only recorded. Example: with length 100,
            // Seek(150, SET) returns 150, and the length stays 100 until the next Read, Write or
            // Commit.
            if (offset <= len)
            {
              dataStream.Position = offset;
              virtualPosition = -1;
            }
            else
              virtualPosition = offset;
            break;

          case NativeMethods.StreamConsts.STREAM_SEEK_CUR:
            if (offset + pos <= len)
            {
              dataStream.Position = pos + offset;
              virtualPosition = -1;
            }
            else
              virtualPosition = offset + pos;
            break;

          case NativeMethods.StreamConsts.STREAM_SEEK_END:
            // A non-positive offset stays within the stream. Example: with length 100, offset -10
            // gives position 90, and offset 20 records a pending 120.
            if (offset <= 0)
            {
              dataStream.Position = len + offset;
              virtualPosition = -1;
            }
            else
              virtualPosition = len + offset;
            break;
        }

        // An unrecognised origin matches no case, changes nothing and returns the current
        // position.
        if (virtualPosition != -1)
        {
          return virtualPosition;
        }
        else
        {
          return dataStream.Position;
        }
      }
      /// <summary>
      /// Changes the size of the stream object.
      /// </summary>
      public void SetSize(long value)
      {
        // Does not clear a pending position. If that position lies beyond the new size, the next
        // Read, Write or Commit grows the stream again.
        dataStream.SetLength(value);
      }
      /// <summary>
      /// Retrieves the STATSTG structure for this stream.
      /// </summary>
      public void Stat(NativeMethods.STATSTG pstatstg, int grfStatFlag)
      {
        // We only support one type of stream
        pstatstg.type = NativeMethods.StreamConsts.STGTY_STREAM;
        // Only the type, size and lock fields are filled. Other STATSTG fields keep whatever the
        // caller passed in.
        pstatstg.cbSize = dataStream.Length;
        pstatstg.grfLocksSupported = 2;
      }
      /// <summary>
      /// Not yet supported.
      /// </summary>
      public void UnlockRegion(long libOffset, long cb, int dwLockType)
      {
      }
      /// <summary>
      /// Writes length bytes from unmanaged memory to the stream at the current seek pointer.
      /// </summary>
      public int Write(IntPtr buf, int length)
      {
        byte[] buffer = new byte[length];
        Marshal.Copy(buf, buffer, 0, length);
        return Write(buffer, length);
      }

      /// <summary>
      /// Writes length bytes from the buffer to the stream at the current seek pointer.
      /// </summary>
      public int Write(byte[] buffer, int length)
      {
        //Handle pending position updates.
        ActualizeVirtualPosition();
        dataStream.Write(buffer, 0, length);

        // Always reports the full length. Stream.Write returns nothing, so a failed write surfaces
        // as an exception instead of a short count.
        return length;
      }

    }
    // ------------------------------- OLE ---------------------------


    /// <summary>
    ///  Loads a picture from a stream.
    /// </summary>
    [DllImport("oleaut32.dll", PreserveSig=false)]
    [
    ResourceExposure(ResourceScope.Machine)
    ]
    public static extern SafeNativeMethods.IPicture OleLoadPicture(IStream pStream, int lSize, bool fRunmode, ref Guid refiid);

    // ------------------------------- USER ---------------------------
    [DllImport("user32.dll", SetLastError=true)]
    [ResourceExposure(ResourceScope.None)]
    [SuppressUnmanagedCodeSecurity]
    public static extern IntPtr GetFocus();

    /// <summary>
    /// SetLastError lets Marshal.GetLastWin32Error report why a call failed. It must be read right
    /// after the call, before another native call overwrites it.
    /// </summary>
    [DllImport("user32.dll", SetLastError=true)]
    [ResourceExposure(ResourceScope.None)]
    [SuppressUnmanagedCodeSecurity]
    public static extern IntPtr SetFocus(IntPtr hWnd);

    // ------------------------------- GDI ----------------------------
    [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    [ResourceExposure(ResourceScope.Machine)]
    public static extern IntPtr CreateDC(string lpszDriver,
                                     string lpszDeviceName,
                                     string lpszOutput,
                                     HandleRef devMode);

    /// <summary>
    /// Takes raw handles, so nothing keeps their owners alive during the call; the caller must do
    /// that.
    /// </summary>
    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    [ResourceExposure(ResourceScope.None)]
    public static extern IntPtr ResetDC(IntPtr hDC, IntPtr pDevMode);

    /// <summary>
    /// GetDeviceCaps has no A or W variant, so ExactSpelling looks up the name exactly as written.
    /// HandleRef keeps the owner of the DC reachable until the call returns.
    /// </summary>
    [DllImport("gdi32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
    [ResourceExposure(ResourceScope.None)]
    public static extern int GetDeviceCaps(HandleRef hDC, int nIndex);
  }
}
