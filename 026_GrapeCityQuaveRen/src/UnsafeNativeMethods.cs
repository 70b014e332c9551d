/*
 * Declares Win32 and OLE entry points, plus a COM IStream view of a .NET Stream for native calls
 * that read or write one. ComStreamFromDataStream forwards IStream calls to the wrapped stream. A
 * seek past the end is held as a pending position, and the stream is not touched until the next
 * read, write or commit. The stream is then lengthened to reach that position. Methods that have
 * no stream counterpart either do nothing or throw an ExternalException.
 */
using System;  
using System.Security;  
using System.Runtime.InteropServices;  
using System.IO;  
  
namespace GrapeCity.QuaveRen  
{  
    internal static partial class UnsafeNativeMethods  
    {  
        /// <summary>
        /// The ANSI and wide CHARFORMAT overloads are marshalled as a pointer to the struct. In,
        /// Out copies any fields the window changes back into the passed object.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]  
        public static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, [In, Out, MarshalAs(UnmanagedType.LPStruct)] NativeMethods.CHARFORMATA lParam);  
  
        [DllImport("user32.dll", CharSet = CharSet.Auto)]  
        public static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, [In, Out, MarshalAs(UnmanagedType.LPStruct)] NativeMethods.CHARFORMATW lParam);  
  
        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception, so the picture interface
        /// comes back as the return value.
        /// </summary>
        [DllImport("oleaut32.dll", PreserveSig = false)]  
        public static extern SafeNativeMethods.IPicture OleLoadPicture(IStream pStream, int lSize, bool fRunmode, ref Guid refiid);  
  
        [DllImport("user32.dll", SetLastError = true)]  
        [SuppressUnmanagedCodeSecurity]  
        public static extern IntPtr GetFocus();  
  
        [DllImport("user32.dll", SetLastError = true)]  
        [SuppressUnmanagedCodeSecurity]  
        public static extern IntPtr SetFocus(IntPtr hWnd);  
  
        /// <summary>
        /// SystemPrinter.CreateHdc calls this with a null driver and output, the printer name and a
        /// locked DEVMODE pointer; a zero result means no DC was made.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]  
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDeviceName, string lpszOutput, HandleRef devMode);  
  
        /// <summary>
        /// SystemPrinter.SetDevmode calls this on its live printer DC so an edited DEVMODE, such as
        /// a new orientation or paper source, takes effect.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]  
        public static extern IntPtr ResetDC(IntPtr hDC, IntPtr pDevMode); 
  
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]  
        public static extern int GetDeviceCaps(HandleRef hDC, int nIndex);  
  
        public class ComStreamFromDataStream: IStream  
        {  
            /// <summary>
            /// A derived class using the protected constructor must assign this before any IStream
            /// call, since every method reads it.
            /// </summary>
            protected System.IO.Stream dataStream;  
            /// <summary>
            /// The value -1 means no pending position, so the wrapped stream's own Position is
            /// current. Any other value is a seek target beyond the stream's length.
            /// </summary>
            private long virtualPosition;  
  
            protected ComStreamFromDataStream()  
            {  
                virtualPosition = -1;  
            }  
  
            public ComStreamFromDataStream(System.IO.Stream dataStream)  
            {  
                virtualPosition = -1;  
                if (dataStream == null)  
                {  
                    throw new ArgumentNullException("dataStream");  
                }  
                this.dataStream = dataStream;  
            }  
  
            /// <summary>
            /// Runs before each Read and Write and after Commit's flush. For a pending position of
            /// 20 on a 10-byte stream, the length becomes 20, Position becomes 20, and the pending
            /// value is cleared.
            /// </summary>
            private void ActualizeVirtualPosition()  
            {  
                if (virtualPosition == -1)  
                {  
                    return;  
                }  
                if (virtualPosition > dataStream.Length)  
                {  
                    dataStream.SetLength(virtualPosition);  
                }  
                dataStream.Position = virtualPosition;  
                virtualPosition = -1;  
            }  
  
            public IStream Clone()  
            {  
                NotImplemented();  
                return null;  
            }  
  
            public void Commit(int grfCommitFlags)  
            {  
                dataStream.Flush();  
                ActualizeVirtualPosition();  
            }  
  
            /// <summary>
            /// Copies in 4096-byte chunks through one unmanaged buffer, freed even on failure. For
            /// cb = 10000 it reads 4096, 4096 and then 1808 bytes. An empty read ends the loop
            /// early, and the bytes written so far are returned and stored in pcbRead[0].
            /// </summary>
            public long CopyTo(IStream pstm, long cb, long[] pcbRead)  
            {  
                int bufsize = 4096;  
                IntPtr buffer = Marshal.AllocHGlobal(bufsize);  
                if (buffer == IntPtr.Zero)  
                {  
                    throw new OutOfMemoryException();  
                }  
                int read;  
                long written = 0;  
                try  
                {  
                    while (written < cb)  
                    {  
                        int toRead = bufsize;  
                        if (written + toRead > cb)  
                        {  
                            toRead = (int)(cb - written);  
                        }  
                        read = Read(buffer, toRead);  
                        if (read == 0)  
                        {  
                            break;  
                        }  
                        if (pstm.Write(buffer, read) != read)  
                        {  
                            throw EFail("Wrote an incorrect number of bytes");  
                        }  
                        written += read;  
                    }  
                }  
                finally  
                {  
                    Marshal.FreeHGlobal(buffer);  
                }  
                if (pcbRead != null && pcbRead.Length > 0)  
                {  
                    pcbRead[0] = written;  
                }  
                return written;  
            }  
  
            /// <summary>
            /// The throw happens in here, so callers' throw EFail(...) only satisfies the compiler.
            /// </summary>
            protected static ExternalException EFail(string msg)  
            {  
                throw new ExternalException(msg, -2147467259);  
            }  
  
            public Stream GetDataStream()  
            {  
                return dataStream;  
            }  
  
            public void LockRegion(long libOffset, long cb, int dwLockType)  
            {  
            }  
  
            protected static void NotImplemented()  
            {  
                throw new ExternalException("Not implemented.", -2147467263);  
            }  
  
            /// <summary>
            /// Reads go through a managed array of the requested length, which is then copied into
            /// the native buffer.
            /// </summary>
            public int Read(IntPtr buf, int length)  
            {  
                byte[] buffer = new byte[length];  
                int result = Read(buffer, length);  
                Marshal.Copy(buffer, 0, buf, length);  
                return result;  
            }  
  
            public int Read(byte[] buffer, int length)  
            {  
                ActualizeVirtualPosition();  
                return dataStream.Read(buffer, 0, length);  
            }  
  
            public void Revert()  
            {  
                NotImplemented();  
            }  
  
            /// <summary>
            /// Origin 0 counts from the start, 1 from the current or pending position, 2 from the
            /// end. With length 10 and position 4, Seek(3, 1) sets Position to 7. Seek(20, 0) only
            /// records 20 as pending and returns 20. An origin outside 0 to 2 changes nothing and
            /// returns the current position.
            /// </summary>
            public long Seek(long offset, int origin)  
            {  
                long pos = virtualPosition;  
                if (virtualPosition == -1)  
                {  
                    pos = dataStream.Position;  
                }  
                long len = dataStream.Length;  
                switch (origin)  
                {  
                    case 0:  
                        if (offset <= len)  
                        {  
                            dataStream.Position = offset;  
                            virtualPosition = -1;  
                        }  
                        else  
                        {  
                            virtualPosition = offset;  
                        }  
                        break;  
  
                    case 1:  
                        if (offset + pos <= len)  
                        {  
                            dataStream.Position = pos + offset;  
                            virtualPosition = -1;  
                        }  
                        else  
                        {  
                            virtualPosition = offset + pos;  
                        }  
                        break;  
  
                    case 2:  
                        if (offset <= 0)  
                        {  
                            dataStream.Position = len + offset;  
                            virtualPosition = -1;  
                        }  
                        else  
                        {  
                            virtualPosition = len + offset;  
                        }  
                        break;  
                }  
                if (virtualPosition != -1)  
                {  
                    return virtualPosition;  
                }  
                return dataStream.Position;  
            }  
  
            /// <summary>
            /// Changes the length directly and leaves any pending position as it is.
            /// </summary>
            public void SetSize(long value)   
            {  
                dataStream.SetLength(value);  
            }  
  
            /// <summary>
            /// Only the type, the size and the lock flags are filled in; the other fields of the
            /// passed object are left untouched.
            /// </summary>
            public void Stat(NativeMethods.STATSTG pstatstg, int grfStatFlag)  
            {  
                pstatstg.type = 2;  
                pstatstg.cbSize = dataStream.Length;  
                pstatstg.grfLocksSupported = 2;  
            }  
  
            public void UnlockRegion(long libOffset, long cb, int dwLockType)  
            {  
            }  
  
            /// <summary>
            /// Copies the native bytes into a managed array first, because the wrapped stream only
            /// accepts byte arrays.
            /// </summary>
            public int Write(IntPtr buf, int length)  
            {  
                byte[] buffer = new byte[length];  
                Marshal.Copy(buf, buffer, 0, length);  
                return Write(buffer, length);  
            }  
  
            /// <summary>
            /// Always reports the full length as written; a failure can only surface as an
            /// exception from the stream.
            /// </summary>
            public int Write(byte[] buffer, int length)  
            {  
                ActualizeVirtualPosition();  
                dataStream.Write(buffer, 0, length);  
                return length;  
            }  
        }  
  
        /// <summary>
        /// The members of a ComImport interface map to vtable slots in declaration order.
        /// Reordering or removing any of them would make native callers invoke the wrong method.
        /// </summary>
        [ComImport, Guid("0000000C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]  
        public interface IStream  
        {  
            int Read(IntPtr buf, int len);  
            int Write(IntPtr buf, int len);  
            [return: MarshalAs(UnmanagedType.I8)]  
            long Seek([In, MarshalAs(UnmanagedType.I8)] long dlibMove, int dwOrigin);  
            void SetSize([In, MarshalAs(UnmanagedType.I8)] long libNewSize);  
            [return: MarshalAs(UnmanagedType.I8)]  
            long CopyTo([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In, MarshalAs(UnmanagedType.I8)] long cb, [Out, MarshalAs(UnmanagedType.LPArray)] long[] pcbRead);  
            void Commit(int grfCommitFlags);  
            void Revert();  
            void LockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);  
            void UnlockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);  
            void Stat([Out] NativeMethods.STATSTG pStatstg, int grfStatFlag);  
            [return: MarshalAs(UnmanagedType.Interface)]  
            IStream Clone();  
        }  
  
    }  
}  
