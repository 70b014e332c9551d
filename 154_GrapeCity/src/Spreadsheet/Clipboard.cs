using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The system clipboard (user32): the copy and paste commands push text and shape data to it and
    /// read text (format 13), enhanced metafiles (14), bitmaps (8, 17) and registered formats such as
    /// "Excel 2007 Internal Shape" back. Data comes and goes as the raw bytes of the clipboard handle.
    /// </summary>
    internal static class Clipboard
    {
        private const uint CF_DIB = 8;
        private const uint CF_UNICODETEXT = 13;
        private const uint CF_ENHMETAFILE = 14;
        private const uint CF_DIBV5 = 17;
        private const uint GMEM_MOVEABLE = 0x0002;

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        internal static extern bool CloseClipboard();

        [DllImport("user32.dll")]
        internal static extern bool EmptyClipboard();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetClipboardFormatName(uint format, StringBuilder lpszFormatName, int cchMaxCount);

        [DllImport("user32.dll")]
        private static extern bool IsClipboardFormatAvailable(uint format);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterClipboardFormat(string lpszFormat);

        [DllImport("user32.dll")]
        private static extern IntPtr GetClipboardData(uint uFormat);

        [DllImport("user32.dll")]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalAlloc(uint uFlags, UIntPtr dwBytes);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalFree(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern UIntPtr GlobalSize(IntPtr hMem);

        [DllImport("gdi32.dll")]
        private static extern uint GetEnhMetaFileBits(IntPtr hemf, uint cbBuffer, byte[] lpbBuffer);

        internal static bool IsAvailable(uint format)
        {
            return IsClipboardFormatAvailable(format);
        }

        internal static bool IsAvailable(string formatName)
        {
            return IsClipboardFormatAvailable(RegisterClipboardFormat(formatName));
        }

        /// <summary>
        /// Empties the clipboard.
        /// </summary>
        internal static void Clear()
        {
            if (OpenClipboard(IntPtr.Zero))
            {
                try
                {
                    EmptyClipboard();
                }
                finally
                {
                    CloseClipboard();
                }
            }
        }

        /// <summary>
        /// Puts the text on the clipboard as Unicode text, with its terminator. The clipboard must be
        /// open; it owns the memory once the call succeeds.
        /// </summary>
        internal static bool PushUnicodeText(string text)
        {
            var bytes = new byte[(text.Length + 1) * 2];
            Encoding.Unicode.GetBytes(text, 0, text.Length, bytes, 0);
            return Push(CF_UNICODETEXT, bytes, bytes.Length);
        }

        /// <summary>
        /// Puts the first length bytes of data on the clipboard under the registered format name, in
        /// place of what it held.
        /// </summary>
        internal static bool SetData(string formatName, byte[] data, int length)
        {
            var format = RegisterClipboardFormat(formatName);
            if (format == 0 || !OpenClipboard(IntPtr.Zero))
                return false;
            try
            {
                EmptyClipboard();
                return Push(format, data, length);
            }
            finally
            {
                CloseClipboard();
            }
        }

        private static bool Push(uint format, byte[] data, int length)
        {
            var handle = GlobalAlloc(GMEM_MOVEABLE, (UIntPtr)(uint)length);
            if (handle == IntPtr.Zero)
                return false;
            var pointer = GlobalLock(handle);
            if (pointer == IntPtr.Zero)
            {
                GlobalFree(handle);
                return false;
            }
            Marshal.Copy(data, 0, pointer, length);
            GlobalUnlock(handle);
            if (SetClipboardData(format, handle) == IntPtr.Zero)
            {
                GlobalFree(handle);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the bytes the clipboard holds in the registered format, or null.
        /// </summary>
        internal static byte[] GetData(string formatName)
        {
            var format = RegisterClipboardFormat(formatName);
            return format == 0 ? null : GetData(format);
        }

        /// <summary>
        /// Returns the bytes the clipboard holds in the format, or null when it holds none.
        /// </summary>
        internal static byte[] GetData(uint format)
        {
            if (!IsClipboardFormatAvailable(format) || !OpenClipboard(IntPtr.Zero))
                return null;
            try
            {
                return ReadHandle(GetClipboardData(format));
            }
            finally
            {
                CloseClipboard();
            }
        }

        private static byte[] ReadHandle(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            var size = (int)(ulong)GlobalSize(handle);
            var pointer = GlobalLock(handle);
            if (pointer == IntPtr.Zero)
                return null;
            try
            {
                var bytes = new byte[size];
                Marshal.Copy(pointer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                GlobalUnlock(handle);
            }
        }

        /// <summary>
        /// Returns the enhanced metafile on the clipboard as an EMF stream, or null.
        /// </summary>
        internal static Stream GetMetafile()
        {
            if (!IsClipboardFormatAvailable(CF_ENHMETAFILE) || !OpenClipboard(IntPtr.Zero))
                return null;
            try
            {
                var handle = GetClipboardData(CF_ENHMETAFILE);
                if (handle == IntPtr.Zero)
                    return null;
                var size = GetEnhMetaFileBits(handle, 0, null);
                if (size == 0)
                    return null;
                var bytes = new byte[size];
                GetEnhMetaFileBits(handle, size, bytes);
                return new MemoryStream(bytes);
            }
            finally
            {
                CloseClipboard();
            }
        }

        /// <summary>
        /// Returns the device-independent bitmap on the clipboard (format 17, else 8) as a BMP file
        /// stream, or null.
        /// </summary>
        internal static Stream GetBitmap(Worksheet worksheet)
        {
            var dib = GetData(CF_DIBV5) ?? GetData(CF_DIB);
            if (dib == null || dib.Length < 40)
                return null;
            // A BMP file is the 14-byte file header, then the DIB. The pixels start after the info
            // header, the colour masks of a 40-byte header with BI_BITFIELDS (3) and the colour table.
            int headerSize = BitConverter.ToInt32(dib, 0);
            int bitCount = BitConverter.ToUInt16(dib, 14);
            int compression = BitConverter.ToInt32(dib, 16);
            int colorsUsed = BitConverter.ToInt32(dib, 32);
            int masks = headerSize == 40 && compression == 3 ? 12 : 0;
            int colors = colorsUsed != 0 ? colorsUsed : (bitCount <= 8 ? 1 << bitCount : 0);
            var stream = new MemoryStream(14 + dib.Length);
            var writer = new BinaryWriter(stream);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(14 + dib.Length);
            writer.Write(0);
            writer.Write(14 + headerSize + masks + colors * 4);
            writer.Write(dib);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Returns the image on the clipboard, PNG first, then bitmap, then metafile, with its content
        /// type; null (and a null type) when it holds no image.
        /// </summary>
        internal static Stream GetImageStream(Worksheet worksheet, out string contentType)
        {
            var png = GetData("PNG");
            if (png != null)
            {
                contentType = "image/png";
                return new MemoryStream(png);
            }
            var bitmap = GetBitmap(worksheet);
            if (bitmap != null)
            {
                contentType = "image/bmp";
                return bitmap;
            }
            var metafile = GetMetafile();
            contentType = metafile != null ? "image/x-emf" : null;
            return metafile;
        }
    }
}
