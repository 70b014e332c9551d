/*
 * Renders a System.Drawing image into a metafile, either as enhanced-metafile data in a memory
 * stream or a file, or converted into Windows Metafile (WMF) bytes through GDI. Each path takes a
 * device context from a reference Graphics, which is either supplied or made by
 * SafeGraphics.CreateReferenceGraphics, and builds a Metafile against it. It then draws the image
 * unscaled at the origin through a Graphics made from that metafile and disposes the drawing
 * surface and the metafile to finish the recording. The WMF path keeps the reference DC until GDI
 * has converted the enhanced metafile, then frees the DC, the global buffer, the metafile and the
 * enhanced handle in a finally block.
 */
using DataDynamics.QuaveRen;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace DataDynamics.Shared
{
    internal class MetafileSaver
    {
        #region PInvoke

#pragma warning disable CA2101 // Specify marshaling for P/Invoke string arguments

        /// <summary>
        /// Used as a two-pass call: with a zero size and null buffer it returns the byte count
        /// needed, and with a buffer it copies the WMF bits and returns the count written. Zero
        /// means failure, and hdcRef supplies the reference device.
        /// </summary>
        [DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError = true)]
        private static extern uint GetWinMetaFileBitsExtern(
            IntPtr hemf,
            uint cbBuffer,
            IntPtr lpBuffer,
            int fnMapMode,
            IntPtr hdcRef);

        [DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError = true)]
        private static extern System.IntPtr GlobalLockExtern(IntPtr hMem);

        [DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError = true)]
        private static extern bool GlobalUnlockExtern(System.IntPtr hMem);

        [DllImport("user32", EntryPoint = "GetDC", SetLastError = true)]
        private static extern IntPtr GetDCExtern(System.IntPtr hWnd);

        [DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile", SetLastError = true)]
        private static extern bool DeleteEnhMetaFileExtern(IntPtr hemf);

#pragma warning restore CA2101 // Specify marshaling for P/Invoke string arguments
        #endregion

        /// <summary>
        /// Draws img into a new metafile recorded in a fresh MemoryStream and returns that stream.
        /// aGraphics only lends its device context as the reference for the Metafile constructor.
        /// </summary>
        public static MemoryStream StreamFromImage(Image img, EmfType metafileType, Graphics aGraphics)
        {
            MemoryStream memStream = new MemoryStream();
            IntPtr hDC = aGraphics.GetHdc();
            Metafile metafile = new Metafile(memStream, hDC, metafileType);
            // The DC is needed only while the Metafile is built, so it is handed back before any
            // drawing starts.
            aGraphics.ReleaseHdc(hDC);
            Graphics graphics1 = Graphics.FromImage(metafile);
            graphics1.DrawImageUnscaled(img, 0, 0);
            // Disposing the drawing Graphics ends the recording. Any exception here is swallowed
            // so that the metafile is still disposed and the stream is still returned.
            try
            {
                graphics1.Dispose();
            }
            catch (Exception)
            {
            }

            // Disposing the metafile completes the data in memStream, so the stream should not be
            // read before this line.
            metafile.Dispose();
            hDC = IntPtr.Zero;
            return memStream;
        }

        /// <summary>
        /// Does the same recording as the overload above, but writes into a stream the caller owns
        /// and returns nothing.
        /// </summary>
        public static void StreamFromImage(MemoryStream memStream, Image img, EmfType metafileType, Graphics aGraphics)
        {
            IntPtr hDC = aGraphics.GetHdc();
            Metafile metafile = new Metafile(memStream, hDC, metafileType);
            aGraphics.ReleaseHdc(hDC);
            Graphics graphics = Graphics.FromImage(metafile);
            graphics.DrawImageUnscaled(img, 0, 0);
            try
            {
                graphics.Dispose();
            }
            catch (Exception)
            {
            }

            metafile.Dispose();
            hDC = IntPtr.Zero;
        }

        /// <summary>
        /// Produces WMF bytes. It records the image as an EMF-only metafile in memory, then asks
        /// GDI to convert its enhanced handle using the fixed mapping mode 6 and the same DC that
        /// served as reference. It throws ApplicationException when GDI reports a size of zero.
        /// </summary>
        public static byte[] UnmanagedWmfFromImage(Image image)
        {
            Graphics tempGraphics = null;
            IntPtr hdc = IntPtr.Zero;
            IntPtr dataBuffer = IntPtr.Zero;
            IntPtr henhmetafile = IntPtr.Zero;
            Metafile metafile = null;
            try
            {
                MemoryStream memStream = new MemoryStream();
                tempGraphics = CreateFakeGraphics();
                // hdc stays acquired until the finally block, because both GetWinMetaFileBits
                // calls below use it as the reference DC.
                hdc = tempGraphics.GetHdc();
                metafile = new Metafile(memStream, hdc, EmfType.EmfOnly);

                Graphics dest = Graphics.FromImage(metafile);
                dest.DrawImageUnscaled(image, 0, 0);
                try // Sometimes, Dispose() throws a generic GDI+ error.
                {
                    dest.Dispose();
                }
                catch { }

                uint bufferSize = 0;
                // The enhanced-metafile handle obtained here is deleted in the finally block with
                // DeleteEnhMetaFile.
                henhmetafile = metafile.GetHenhmetafile();
                // The first pass only sizes the output. Because bufferSize is unsigned, the check
                // below can only catch zero.
                bufferSize = GetWinMetaFileBitsExtern(henhmetafile, 0, IntPtr.Zero, 6, hdc);
                if (bufferSize <= 0)
                    throw new ApplicationException("Error converting image to specialized metafile.");

                // The unmanaged buffer has exactly the reported size. The second call fills it and
                // returns the count actually written, and that count sizes the managed array.
                dataBuffer = Marshal.AllocHGlobal((int)bufferSize);
                IntPtr buffPtr = GlobalLockExtern(dataBuffer);

                bufferSize = GetWinMetaFileBitsExtern(henhmetafile, bufferSize, buffPtr, 6, hdc);
                byte[] metafileBits = new byte[bufferSize];
                Marshal.Copy(buffPtr, metafileBits, 0, (int)bufferSize);
                // The finally block still runs after this return, which is why the bytes are
                // copied into a managed array before the buffer is freed.
                return metafileBits;
            }
            finally
            {
                // If an exception is raised inside the try block, it would
                // leave the GDI in a mess. The code below makes sure
                // that won't happen.
                try
                {
                    // Each release has its own null or zero check, so cleanup handles whichever
                    // step threw. Exceptions during cleanup are swallowed so they cannot replace
                    // the original exception or the returned bytes.
                    if (hdc != IntPtr.Zero)
                        tempGraphics.ReleaseHdc(hdc);
                    if (tempGraphics != null)
                        tempGraphics.Dispose();
                    if (dataBuffer != IntPtr.Zero)
                    {
                        GlobalUnlockExtern(dataBuffer);
                        Marshal.FreeHGlobal(dataBuffer);
                    }
                    if (metafile != null)
                        metafile.Dispose();
                    if (henhmetafile != IntPtr.Zero)
                        DeleteEnhMetaFileExtern(henhmetafile);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Identical to the overload above, except that the caller chooses the mapping mode passed
        /// to both GetWinMetaFileBits calls.
        /// </summary>
        public static byte[] UnmanagedWmfFromImage(Image image, int mappingMode)
        {
            Graphics tempGraphics = null;
            IntPtr hdc = IntPtr.Zero;
            IntPtr dataBuffer = IntPtr.Zero;
            IntPtr henhmetafile = IntPtr.Zero;
            Metafile metafile = null;
            try
            {
                MemoryStream memStream = new MemoryStream();
                tempGraphics = CreateFakeGraphics();
                hdc = tempGraphics.GetHdc();
                metafile = new Metafile(memStream, hdc, EmfType.EmfOnly);

                Graphics dest = Graphics.FromImage(metafile);
                dest.DrawImageUnscaled(image, 0, 0);
                try // Sometimes, Dispose() throws a generic GDI+ error.
                {
                    dest.Dispose();
                }
                catch { }

                uint bufferSize = 0;
                henhmetafile = metafile.GetHenhmetafile();
                bufferSize = GetWinMetaFileBitsExtern(henhmetafile, 0, IntPtr.Zero, mappingMode, hdc);
                if (bufferSize <= 0)
                    throw new ApplicationException("Error converting image to specialized metafile.");

                dataBuffer = Marshal.AllocHGlobal((int)bufferSize);
                IntPtr buffPtr = GlobalLockExtern(dataBuffer);

                bufferSize = GetWinMetaFileBitsExtern(henhmetafile, bufferSize, buffPtr, mappingMode, hdc);
                byte[] metafileBits = new byte[bufferSize];
                Marshal.Copy(buffPtr, metafileBits, 0, (int)bufferSize);
                return metafileBits;
            }
            finally
            {
                // If an exception is raised inside the try block, it would
                // leave the GDI in a mess. The code below makes sure
                // that won't happen.
                try
                {
                    if (hdc != IntPtr.Zero)
                        tempGraphics.ReleaseHdc(hdc);
                    if (tempGraphics != null)
                        tempGraphics.Dispose();
                    if (dataBuffer != IntPtr.Zero)
                    {
                        GlobalUnlockExtern(dataBuffer);
                        Marshal.FreeHGlobal(dataBuffer);
                    }
                    if (metafile != null)
                        metafile.Dispose();
                    if (henhmetafile != IntPtr.Zero)
                        DeleteEnhMetaFileExtern(henhmetafile);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Supplies its own reference Graphics and disposes it once the stream has been produced.
        /// </summary>
        public static MemoryStream StreamFromImage(Image img, EmfType metafileType)
        {
            var aGraphics = CreateFakeGraphics();
            MemoryStream memStream;
            using (aGraphics)
                memStream = StreamFromImage(img, metafileType, aGraphics);
            return memStream;
        }

        /// <summary>
        /// Records the image straight into a file. The metafile object is disposed here, so the
        /// file is completed before this method returns.
        /// </summary>
        public static void SaveToFile(Image img, string sFileName, EmfType metafileType)
        {
            var aGraphics = CreateFakeGraphics();
            IntPtr hDC = aGraphics.GetHdc();
            Metafile m = new Metafile(sFileName, hDC, metafileType);
            aGraphics.ReleaseHdc(hDC);
            aGraphics = Graphics.FromImage(m);
            aGraphics.DrawImageUnscaled(img, 0, 0);
            aGraphics.Dispose();
            m.Dispose();
        }

        /// <summary>
        /// Every entry point that is not given a Graphics gets its reference device context from
        /// here.
        /// </summary>
        private static Graphics CreateFakeGraphics() => SafeGraphics.CreateReferenceGraphics();
    }
}
