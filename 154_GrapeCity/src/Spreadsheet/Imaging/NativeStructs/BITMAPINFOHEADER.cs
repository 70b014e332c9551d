/*
 * Mirrors a bitmap info header as a struct with 2-byte packing and fields in declaration order, so
 * the whole value can be copied to and from raw bytes. Read and Write move exactly
 * sizeof(BITMAPINFOHEADER) bytes in the machine's byte order. The icon code reads headers with
 * Read and writes them back out with Write.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;


namespace GrapeCity.Spreadsheet.Imaging.NativeStructs
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct BITMAPINFOHEADER
    {
        public uint biSize;
        public uint biWidth;
        public uint biHeight;
        public ushort biPlanes;
        public ushort biBitCount;
        public uint biCompression;
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;

        public unsafe void Read(Stream stream)
        {
            byte[] buffer = new byte[sizeof(BITMAPINFOHEADER)];
            // A short read leaves the rest of the zeroed buffer, and so the later fields, at 0.
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr = buffer)
            {
                this = *(BITMAPINFOHEADER*)ptr;
            }
        }

        public unsafe void Write(Stream stream)
        {
            byte[] destination = new byte[sizeof(BITMAPINFOHEADER)];
            fixed (BITMAPINFOHEADER* _this = &this)
            {
                Marshal.Copy((IntPtr)_this, destination, 0, sizeof(BITMAPINFOHEADER));
            }
            stream.Write(destination, 0, sizeof(BITMAPINFOHEADER));
        }
    }
}
