using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    /// <summary>
    /// Turns System.Drawing images into EMF streams or WMF bytes through GDI+ and gdi32.
    /// </summary>
    internal class MetafileHelper
    {
        [DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError = true)]
        private static extern uint GetWinMetaFileBits(IntPtr hemf, uint cbBuffer, IntPtr pbBuffer, int fnMapMode, IntPtr hdcref);

        [DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError = true)]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError = true)]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("user32", EntryPoint = "GetDC", SetLastError = true)]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile", SetLastError = true)]
        private static extern bool DeleteEnhMetaFile(IntPtr hemf);

        /// <summary>
        /// Returns a memory stream of an EMF of the input image
        /// </summary>
        /// <param name="img">Input image to be converted</param>
        /// <param name="metafileType">Type of metafile to convert into</param>
        public static MemoryStream StreamFromImage(Image img, EmfType metafileType, Graphics aGraphics)
        {
            MemoryStream memoryStream = new MemoryStream();
            // The device context is borrowed only long enough to create the metafile and must be
            // released before Graphics.FromImage is called on that metafile.
            IntPtr hdc = aGraphics.GetHdc();

            //Create a metafile instance
            Metafile metafile = new Metafile(memoryStream, hdc, metafileType);

            //We must set a context once the instance is created.
            //The target metafile can only be accesses through a Graphics object

            aGraphics.ReleaseHdc(hdc);

            // Drawing on this Graphics writes records into the metafile backed by memoryStream.
            Graphics graphics = Graphics.FromImage(metafile);

            //Unscaled is important or it will end up doubled
            graphics.DrawImageUnscaled(img, 0, 0);
            // Disposing the drawing Graphics flushes the records into the stream, and any
            // exception from that is ignored.
            try
            {
                graphics.Dispose();
            }
            catch (Exception)
            {
            }
            // The metafile must be disposed before the stream is returned, or its contents may not
            // be complete.
            metafile.Dispose();

            return memoryStream;
        }

        public static byte[] UnmanagedWmfFromImage(Image image)
        {
            Graphics graphics = null;
            byte[] buffer;

            // These handles start at zero so the finally block only releases what was actually
            // acquired.
            IntPtr fakeGraphicsDC = IntPtr.Zero;
            IntPtr hemf = IntPtr.Zero;
            IntPtr thisHemt = IntPtr.Zero;
            Metafile metafile = null;
            try
            {
                MemoryStream ms = new MemoryStream();
                graphics = CreateFakeGraphics();
                fakeGraphicsDC = graphics.GetHdc();
                // This device context stays held until the finally block because
                // GetWinMetaFileBits needs it as a reference.
                metafile = new Metafile(ms, fakeGraphicsDC, EmfType.EmfOnly);
                Graphics fakeGraphics = Graphics.FromImage(metafile);
                fakeGraphics.DrawImageUnscaled(image, 0, 0);
                try
                {
                    fakeGraphics.Dispose();
                }
                catch (Exception)
                {
                }
                uint size = 0;

                // Query the size of the WMF contents by passing IntPtr.Zero as the
                // destination buffer. Returns the number of bytes required for the WMF contents.
                thisHemt = metafile.GetHenhmetafile();
                // The first call with a zero size and a null buffer only asks how many bytes the
                // WMF needs.
                size = GetWinMetaFileBits(thisHemt, 0, IntPtr.Zero, 6 /* MM_ANISOTROPIC */, fakeGraphicsDC);
                // size is unsigned, so this check only catches 0, which means the conversion
                // failed.
                if (size <= 0)
                    throw new GrapeCity.SpreadBuilder.SpreadBuilderException(GrapeCity.SpreadBuilder.Resources.LocalizedText20);

                // Allocate a buffer to receive the WMF image.
                hemf = Marshal.AllocHGlobal((int)size);
                // The memory comes from AllocHGlobal, and the locked pointer is used as the
                // destination buffer.
                IntPtr pbBuffer = GlobalLock(hemf);


                // Retrieve the WMF image and store it in an unmanaged memory buffer.
                size = GetWinMetaFileBits(thisHemt, size, pbBuffer, 6 /* MM_ANISOTROPIC */, fakeGraphicsDC);

                // Copy the image bits to a managed array of bytes.
                buffer = new byte[size];
                // Only as many bytes as the second call reported are copied.
                Marshal.Copy(pbBuffer, buffer, 0, (int)size);
            }
            finally
            {
                // Cleanup runs in order: the device context, then the Graphics, then the unmanaged
                // buffer, then the metafile. Any failure during cleanup is ignored.
                try
                {
                    if (fakeGraphicsDC != IntPtr.Zero)
                        graphics.ReleaseHdc(fakeGraphicsDC);
                    if (graphics != null)
                        graphics.Dispose();

                    if (hemf != IntPtr.Zero)
                    {
                        GlobalUnlock(hemf);
                        Marshal.FreeHGlobal(hemf);
                    }
                    if (metafile != null)
                        metafile.Dispose();
                    if (thisHemt != IntPtr.Zero)
                        DeleteEnhMetaFile(thisHemt);
                }
                catch (Exception)
                {
                }

            }

            return buffer;
        }




        /// <summary>
        /// Returns a memory stream of an EMF of the input image
        /// </summary>
        /// <param name="img">Input image to be converted</param>
        /// <param name="metafileType">Type of metafile to convert into</param>
        public static MemoryStream StreamFromImage(Image img, EmfType metafileType)
        {
            // The temporary Graphics is disposed only after the stream has been fully written.
            Graphics graphics = CreateFakeGraphics();
            MemoryStream returnStream = StreamFromImage(img, metafileType, graphics);
            graphics.Dispose();
            return returnStream;
        }

        public static void SaveToFile(Image img, string sFileName, EmfType metafileType)
        {
            Graphics graphics = CreateFakeGraphics();
            IntPtr hdc = graphics.GetHdc();
            Metafile metafile = new Metafile(sFileName, hdc, metafileType);
            graphics.ReleaseHdc(hdc);
            // The first Graphics is replaced here without being disposed, and only the metafile
            // drawing Graphics is disposed.
            graphics = Graphics.FromImage(metafile);
            graphics.DrawImageUnscaled(img, 0, 0);
            graphics.Dispose();
            metafile.Dispose();
        }


        /// <summary>
        /// Creates a fake graphics object
        /// </summary>
        /// <returns></returns>
        public static Graphics CreateFakeGraphics()
        {
            Graphics graphics = null;
            // The 1x1 bitmap is disposed as soon as the Graphics has been made from it. The
            // returned Graphics is only used for its device context and as a reference for
            // metafiles.
            using (Bitmap bitmap = new Bitmap(1, 1))
                graphics = Graphics.FromImage(bitmap);
            return graphics;
        }
    }
}
