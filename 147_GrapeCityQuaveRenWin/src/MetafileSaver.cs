/*
 * Turns a GDI+ Image into Windows Metafile (WMF) bytes: the image is drawn into an in-memory
 * enhanced metafile recorded against the device context of a 1x1 bitmap, and GDI's
 * GetWinMetaFileBits converts that EMF handle to WMF, called once for the size and once to fill a
 * buffer. Every handle and object is released in the finally block, which swallows its own errors.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GrapeCity.QuaveRen.Win
{
	internal class MetafileSaver
	{
		[System.Runtime.InteropServices.DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError = true)]
		private static extern uint GetWinMetaFileBitsExtern(IntPtr hemf, uint cbBuffer, IntPtr lpBuffer, int fnMapMode, IntPtr hdcRef);

		[System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError = true)]
		private static extern IntPtr GlobalLockExtern(IntPtr hMem);

		[System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError = true)]
		private static extern bool GlobalUnlockExtern(IntPtr hMem);

		[System.Runtime.InteropServices.DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile", SetLastError = true)]
		private static extern bool DeleteEnhMetaFileExtern(IntPtr hemf);

		public static byte[] UnmanagedWmfFromImage(System.Drawing.Image image, int mappingMode)
		{
			Bitmap tmpImage = null;
			System.Drawing.Graphics tmpGraphics = null;
			IntPtr hDC = IntPtr.Zero, hWmf = IntPtr.Zero, hEmf = IntPtr.Zero;
			Metafile fakeMetafile = null;

			try
			{
				MemoryStream fakeStream = new MemoryStream();
				tmpImage = new Bitmap(1, 1);
				tmpGraphics = Graphics.FromImage(tmpImage);
				hDC = tmpGraphics.GetHdc();
				// The bitmap's hDC serves as the reference device for the recorded EMF and is
				// passed again to both GetWinMetaFileBits calls.
				fakeMetafile = new Metafile(fakeStream, hDC, EmfType.EmfOnly);
				Graphics fakeGraphics = Graphics.FromImage(fakeMetafile);
				fakeGraphics.DrawImageUnscaled(image, 0, 0);

				try
				{
					// Disposing the Graphics ends recording, so the EMF handle is taken only
					// afterwards.
					fakeGraphics.Dispose();
				}
				catch (Exception)
				{
				}

				uint size = 0;
				// After GetHenhmetafile the Metafile no longer owns this handle, which is why it
				// is freed separately with DeleteEnhMetaFile.
				hEmf = fakeMetafile.GetHenhmetafile();
				// A zero buffer size with a null pointer asks only for the needed byte count; size
				// is unsigned, so the check below fires only on 0.
				size = GetWinMetaFileBitsExtern(hEmf, 0, IntPtr.Zero, mappingMode, hDC);

				if (size <= 0)
				{
					throw new ApplicationException("Error converting image to specialized metafile.");
				}

				hWmf = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)size);
				IntPtr pWmf = GlobalLockExtern(hWmf);
				size = GetWinMetaFileBitsExtern(hEmf, size, pWmf, mappingMode, hDC);
				byte[] blob = new byte[size];
				System.Runtime.InteropServices.Marshal.Copy(pWmf, blob, 0, (int)size);
				return blob;
			}
			finally
			{
				try
				{
					if (hWmf != IntPtr.Zero)
					{
						GlobalUnlockExtern(hWmf);
						System.Runtime.InteropServices.Marshal.FreeHGlobal(hWmf);
					}
					if (fakeMetafile != null)
					{
						fakeMetafile.Dispose();
					}
					if (hDC != IntPtr.Zero)
					{
						tmpGraphics.ReleaseHdc(hDC);
					}
					tmpGraphics?.Dispose();
					tmpImage?.Dispose();
					if (hEmf != IntPtr.Zero)
					{
						DeleteEnhMetaFileExtern(hEmf);
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
