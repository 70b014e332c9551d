/*
 * Turns a System.Drawing Image into metafile data by recording it unscaled at the origin into a
 * GDI+ Metafile, producing EMF-type output as a MemoryStream or a file, or WMF bytes through the
 * GDI conversion in UnmanagedWmfFromImage. Each path takes a device context from a Graphics to
 * construct the Metafile; StreamFromImage and SaveToFile release it at once, while
 * UnmanagedWmfFromImage keeps it for the conversion call. The drawing Graphics is disposed before
 * the Metafile so recording is complete, and CreateFakeGraphics supplies the reference Graphics
 * when the caller gives none.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GrapeCity.SpreadBuilder.Imaging
{
   internal class MetafileSaver
   {
      [DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError = true)]
      private static extern uint GetWinMetaFileBitsExtern(IntPtr hemf, uint cbBuffer, IntPtr lpBuffer, int fnMapMode, IntPtr hdcRef);

      [DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError = true)]
      private static extern IntPtr GlobalLockExtern(IntPtr hMem);

      [DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError = true)]
      private static extern bool GlobalUnlockExtern(IntPtr hMem);

      [DllImport("user32", EntryPoint = "GetDC", SetLastError = true)]
      private static extern IntPtr GetDCExtern(IntPtr hWnd);

      [DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile", SetLastError = true)]
      private static extern bool DeleteEnhMetaFileExtern(IntPtr hemf);

      /// <summary>
      /// aGraphics serves only as the reference device and stays owned by the caller; the returned
      /// stream holds the recorded metafile.
      /// </summary>
      public static MemoryStream StreamFromImage(Image img, EmfType metafileType, Graphics aGraphics)
      {
         MemoryStream stream = new MemoryStream();
         IntPtr hdc = aGraphics.GetHdc();
         Metafile metafile = new Metafile(stream, hdc, metafileType);
         // Released right after construction because GetHdc locks aGraphics until ReleaseHdc is
         // called.
         aGraphics.ReleaseHdc(hdc);
         Graphics graphics = Graphics.FromImage(metafile);
         graphics.DrawImageUnscaled(img, 0, 0);

		   // Disposing the drawing Graphics ends recording; an error there is ignored so the
		   // metafile is still disposed and its data flushed into the stream.
		   try
		   {
			   graphics.Dispose();
		   }
		   catch (Exception) { }

		   metafile.Dispose();
         return stream;
      }

      public static byte[] UnmanagedWmfFromImage(Image image)
      {
         Graphics graphics = null;
         IntPtr zero = IntPtr.Zero;
         IntPtr destination = IntPtr.Zero;
         IntPtr henhmetafile = IntPtr.Zero;
         Metafile metafile = null;
         try
         {
            MemoryStream stream = new MemoryStream();
            graphics = MetafileSaver.CreateFakeGraphics();
            zero = graphics.GetHdc();
            metafile = new Metafile(stream, zero, EmfType.EmfOnly);
            Graphics graphics2 = Graphics.FromImage(metafile);
            graphics2.DrawImageUnscaled(image, 0, 0);
            try
            {
               graphics2.Dispose();
            }
            catch (Exception)
            {
            }
            uint winMetaFileBitsExtern = 0;
            henhmetafile = metafile.GetHenhmetafile();
            // Called first with size 0 and no buffer to learn the WMF size in bytes; a result of 0
            // means the conversion failed.
            winMetaFileBitsExtern = MetafileSaver.GetWinMetaFileBitsExtern(henhmetafile, 0, IntPtr.Zero, 6, zero);
            if (winMetaFileBitsExtern <= 0)
            {
               throw new SpreadBuilderException(Resources.ERRORCONVERTIMAGETOMETAFILE);
            }
            // The second call fills a buffer of exactly that size, and its returned count sizes
            // the managed copy.
            destination = Marshal.AllocHGlobal((int)winMetaFileBitsExtern);
            IntPtr hMem = MetafileSaver.GlobalLockExtern(destination);
            winMetaFileBitsExtern = MetafileSaver.GetWinMetaFileBitsExtern(henhmetafile, winMetaFileBitsExtern, hMem, 6, zero);
            byte[] destination2 = new byte[winMetaFileBitsExtern];
            Marshal.Copy(hMem, destination2, 0, (int)winMetaFileBitsExtern);
            return destination2;
         }
         finally
         {
            // Releases the context before disposing its Graphics, frees the buffer, then disposes
            // the metafile and deletes the handle from GetHenhmetafile; errors are swallowed so
            // they never replace the result or an earlier exception.
            try
            {
               if (zero != IntPtr.Zero)
               {
                  graphics.ReleaseHdc(zero);
               }
               if (graphics != null)
               {
                  graphics.Dispose();
               }
               if (destination != IntPtr.Zero)
               {
                  MetafileSaver.GlobalUnlockExtern(destination);
                  Marshal.FreeHGlobal(destination);
               }
               if (metafile != null)
               {
                  metafile.Dispose();
               }
               if (henhmetafile != IntPtr.Zero)
               {
                  MetafileSaver.DeleteEnhMetaFileExtern(henhmetafile);
               }
            }
            catch (Exception)
            {
            }
         }
      }

      public static MemoryStream StreamFromImage(Image img, EmfType metafileType)
      {
         // Wraps the three-argument overload with a throwaway reference Graphics, disposed once
         // recording is done.
         Graphics graphics = MetafileSaver.CreateFakeGraphics();
         MemoryStream memoryStream = MetafileSaver.StreamFromImage(img, metafileType, graphics);
         graphics.Dispose();
         return memoryStream;
      }

      public static void SaveToFile(Image img, string sFileName, EmfType metafileType)
      {
         Graphics graphics = MetafileSaver.CreateFakeGraphics();
         IntPtr hdc = graphics.GetHdc();
         // Same steps as StreamFromImage, but GDI+ writes the metafile to sFileName; the file is
         // complete once the metafile is disposed.
         Metafile metafile = new Metafile(sFileName, hdc, metafileType);
         graphics.ReleaseHdc(hdc);
         graphics = Graphics.FromImage(metafile);
         graphics.DrawImageUnscaled(img, 0, 0);
         graphics.Dispose();
         metafile.Dispose();
      }

      public static Graphics CreateFakeGraphics()
      {
         Graphics graphics = null;
         // The 1x1 bitmap only seeds a Graphics whose device context can back Metafile
         // construction; callers dispose the returned Graphics.
         using (Bitmap bitmap = new Bitmap(1, 1))
         {
            graphics = Graphics.FromImage(bitmap);
         }
         return graphics;
      }
   }
}
