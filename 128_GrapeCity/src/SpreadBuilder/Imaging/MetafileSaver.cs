using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.IO;

#region Usings

using System;
using System.Windows;


using GrapeCity.QuaveRen.Export.Excel.AR;

#endregion

namespace GrapeCity.SpreadBuilder.Imaging
{
        internal class MetafileSaver
        {
                /// <summary>
                /// Mapping mode passed to GetWinMetaFileBits, so coordinates come out in twips
                /// (1/1440 inch).
                /// </summary>
                private const int MM_TWIPS = 6;

                #region DLLImports

                [DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError = true)]
                private static extern uint GetWinMetaFileBitsExtern(
                        IntPtr hemf,
                        uint cbBuffer,
                        IntPtr lpBuffer,
                        int fnMapMode,
                        IntPtr hdcRef);
                [DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError = true)]
                private static extern IntPtr GlobalLockExtern(IntPtr hMem);
                [DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError = true)]
                private static extern bool GlobalUnlockExtern(IntPtr hMem);
                [DllImport("user32", EntryPoint = "GetDC", SetLastError = true)]
                private static extern IntPtr GetDCExtern(IntPtr hWnd);
                [DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile", SetLastError = true)]
                private static extern bool DeleteEnhMetaFileExtern(IntPtr hemf);

                #endregion

                /// <summary>
                /// Records the image into an in-memory metafile whose reference DC comes from the
                /// given Graphics. The caller keeps ownership of that Graphics and of the returned
                /// stream.
                /// </summary>
                public static MemoryStream StreamFromImage(Image img, EmfType metafileType, 
                        Graphics aGraphics)
                {
                        MemoryStream saver = new MemoryStream();

                        IntPtr hDC = aGraphics.GetHdc();
                        Metafile file = new Metafile(saver,
                                hDC, metafileType);
                        Graphics aMetaGraphics = aGraphics;
                        // The DC must be released before the Graphics can be used again; the
                        // metafile keeps its own copy of the reference.
                        aGraphics.ReleaseHdc(hDC);

                        aMetaGraphics = Graphics.FromImage(file);

                        aMetaGraphics.DrawImageUnscaled(img, 0, 0);

                        try
                        {
                                // The metafile Graphics must be disposed before the metafile, or
                                // the recording is not flushed to the stream.
                                aMetaGraphics.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                        file.Dispose();

                        return saver;
                }

                /// <summary>
                /// Creates a Windows METAFILE image from the passed methodological
                /// Image and returns an array which contains the raw METAFILE data.
                /// This can be written to a file as is to create a METAFILE compatible with
                /// other Windows applications.
                /// 
                /// This method is ONLY useful when the image was created by a 
                /// .Net GDI+ callback. If you created the METAFILE image with 
                /// specialized native code, simply write out the HENHMETAFILE image.
                /// </summary>
                public static byte[] UnmanagedWmfFromImage(Image image)
                {
                        Graphics graphics = null;
                        IntPtr referenceHDC = IntPtr.Zero;
                        IntPtr thisHDC = IntPtr.Zero;
                        IntPtr hEMF = IntPtr.Zero;
                        Metafile file = null;

                        #region try..finally
                        try
                        {
                                graphics = CreateFakeGraphics();
                                referenceHDC = graphics.GetHdc();
                                MemoryStream stream = new MemoryStream();
                                file = new Metafile(stream,
                                        referenceHDC,
                                        EmfType.EmfOnly);

                                Graphics outputGraphics = Graphics.FromImage(file);
                                outputGraphics.DrawImageUnscaled(image, 0, 0);
                                try
                                {
                                        outputGraphics.Dispose();
                                }
                                catch (Exception)
                                {
                                }
                                // get the real size
                                uint emfSize = 0;

                                // The handle is valid only while the metafile is open, which is
                                // why the metafile is disposed last in the finally block.
                                hEMF = file.GetHenhmetafile();

                                // get the size required
                                emfSize = GetWinMetaFileBitsExtern(
                                        hEMF,
                                        0,
                                        IntPtr.Zero,
                                        MM_TWIPS,
                                        referenceHDC);

                                if (emfSize <= 0)
                                {
                                        throw new SpreadBuilderException(Resources.ERRORCONVERTIMAGETOMETAFILE);
                                }

                                thisHDC = Marshal.AllocHGlobal((int)emfSize);

                                IntPtr lpEMFBits = GlobalLockExtern(thisHDC);

                                // The second call fills the buffer; its return value is the byte
                                // count actually written, which sizes the result array.
                                emfSize = GetWinMetaFileBitsExtern(
                                        hEMF,
                                        emfSize,
                                        lpEMFBits,
                                        MM_TWIPS,
                                        referenceHDC);

                                byte[] metafileBytes = new byte[emfSize];

                                Marshal.Copy(lpEMFBits, metafileBytes, 0, (int)emfSize);

                                return metafileBytes;
                        }
                        #endregion
                        finally
                        {
                                #region try..catch
                                // Every release step runs even after an exception above, and
                                // cleanup errors are swallowed so the original exception is the
                                // one that escapes.
                                try
                                {
                                        if (graphics != null)
                                        {
                                                if (referenceHDC != IntPtr.Zero)
                                                        graphics.ReleaseHdc(referenceHDC);

                                                graphics.Dispose();
                                        }
                                        if (thisHDC != IntPtr.Zero)
                                        {
                                                GlobalUnlockExtern(thisHDC);
                                                // Marshal heap
                                                Marshal.FreeHGlobal(thisHDC);
                                        }
                                        if (file != null)
                                        {
                                                file.Dispose();
                                        }
                                        if (hEMF != IntPtr.Zero)
                                        {
                                                DeleteEnhMetaFileExtern(hEMF);
                                        }
                                }
                                
                                catch (Exception)
                                {
                                }
                                #endregion
                        }

                }

                /// <summary>
                /// Streams out a metafile as a file of the same type  but scaled to the 
                /// size of the image passed. The stream is returned as a byte array.
                /// 
                /// Lets you create a Windows compatible METAFILE from a Image passed.
                /// The Image object is recreated and written out as a METAFILE.
                /// 
                /// This method is only useful for Images of type Meta
                /// </summary>
                /// <param name="img">A .NET Drawing.Image that is to be used to write out a METAFILE.</param>
                /// <param name="metafileType">Type of metafile - Emf or EmfPlus.</param>
                /// <returns>Byte array with a METAFILE that can be written directly to disk as file</returns>
                public static MemoryStream StreamFromImage(Image img, EmfType metafileType)
                {
                        // Uses a throwaway 1x1 bitmap Graphics as the reference device and
                        // disposes it afterwards.
                        Graphics g = CreateFakeGraphics();
                        MemoryStream ms = StreamFromImage(img, metafileType, g);

                        g.Dispose();

                        return ms; 
                }

                /// <summary>
                /// Saves  an image to disk as a file of the same type but
                /// scaled to the size of the bitmap passed.
                /// 
                /// Allows you to save an Image object to a disk file as a
                /// Metafile.
                /// </summary>
                /// <param name="img"></param>
                /// <param name="sFileName"></param>
                /// <param name="metafileType"></param>
                /// <returns></returns>
                public static void SaveToFile(Image img, string sFileName, EmfType metafileType)
                {
                        Graphics refGraphics = CreateFakeGraphics();

                        Graphics g = refGraphics;
                        IntPtr hDC = g.GetHdc();

                        Metafile mf = new Metafile(sFileName, hDC, metafileType);

                        g.ReleaseHdc(hDC);
                        g = Graphics.FromImage(mf);
                        g.DrawImageUnscaled(img, 0, 0);

                        g.Dispose();
                        mf.Dispose();
                }

                /// <summary>
                /// Returns a Graphics created from a 1x1 bitmap that is disposed on leaving the
                /// using block; the caller owns and disposes the returned Graphics.
                /// </summary>
                public static Graphics CreateFakeGraphics()
                {
                        Graphics graphics = null;
                        using (Bitmap b = new Bitmap(1, 1))
                        {
                                graphics = Graphics.FromImage(b);
                        }
                        return graphics;
                }
        }

}
