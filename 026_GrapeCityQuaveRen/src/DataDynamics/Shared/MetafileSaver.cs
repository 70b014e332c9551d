/*
 * Turns a GDI+ Image into metafile data. Each conversion draws the image at the origin into an EMF
 * created against a reference device context, then uses GDI's GetWinMetaFileBits to turn that EMF
 * into Windows metafile bytes. The two UnmanagedWmfFromImage overloads differ only in the mapping
 * mode passed to GDI, twips or the caller's choice. SaveToFile instead records straight into a
 * file-backed metafile of the requested type. All three take their reference Graphics from
 * CreateFakeGraphics and release every handle they obtain in a finally block.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace DataDynamics.Shared
{
	/// <summary>
	/// Handles working with metafile.
	/// </summary>
	internal class MetafileSaver 
	{
		/// <summary>
		/// GDI mapping mode MM_TWIPS, in which one logical unit is 1/1440 inch.
		/// </summary>
		private const int MappingModeTwips = 6;

		//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/metafile_11dm.asp
		[DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError=true)]
		private static extern uint GetWinMetaFileBitsExtern(
			IntPtr	hemf,			 
			uint	cbBuffer,		 
			IntPtr	lpBuffer,		 
			int		fnMapMode,		 
			IntPtr	hdcRef			
			);
		/// <summary>
		/// Frees an enhanced-metafile handle; the handle returned by Metafile.GetHenhmetafile
		/// belongs to the caller, which must delete it.
		/// </summary>
		[DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile", SetLastError=true)]
		private static extern bool DeleteEnhMetaFileExtern(IntPtr hemf);
		//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/memory/base/globallock.asp
		[DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError=true)]
		private static extern IntPtr GlobalLockExtern(
			IntPtr	hMem		// handle to global memory object 
			);
		//http://msdn.microsoft.com/library/en-us/memory/base/globalunlock.asp
		[DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError=true)]
		private static extern bool GlobalUnlockExtern(
			IntPtr	hMem		// handle to global memory object 
			);
		//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/devcons_5nw5.asp
		[DllImport("user32", EntryPoint = "GetDC", SetLastError=true)]
		private static extern IntPtr GetDCExtern(
			IntPtr	hWnd		// handle of window 
			);

		/// <summary>
		/// Returns the image as Windows metafile bits in twips. GDI is called twice, first to learn
		/// the size and then to fill a buffer of exactly that size, and the result is copied into a
		/// managed array before the unmanaged memory is freed.
		/// </summary>
		public static byte[] UnmanagedWmfFromImage(Image image)
		{
			Graphics g = null;
			IntPtr hdcScreen = IntPtr.Zero;
			IntPtr hGlobal = IntPtr.Zero;
			IntPtr metafileHandle = IntPtr.Zero;
			Metafile mf = null;
			try
			{
				Stream stream = new MemoryStream();
				g = CreateFakeGraphics();
				hdcScreen = g.GetHdc();
				// EmfOnly records plain GDI records, which is what the GDI conversion below reads.
				mf = new Metafile(stream, hdcScreen, EmfType.EmfOnly);
				Graphics gMf = Graphics.FromImage(mf);
				// Draws at (0,0) without scaling, so the metafile frame follows the image's own
				// size and resolution.
				gMf.DrawImageUnscaled(image, 0, 0);
				try
				{
					// Disposing the recording Graphics ends recording; the EMF handle taken below
					// is only complete after this.
					gMf.Dispose();
				}
				catch (Exception)
				{
				}

				uint bufferSize = 0;
				metafileHandle = mf.GetHenhmetafile();
				//    Recovers the image to unmanaged memory.
				bufferSize = GetWinMetaFileBitsExtern(metafileHandle, 0, IntPtr.Zero,
					MappingModeTwips, hdcScreen );
				// bufferSize is unsigned, so this test catches exactly zero, the failure result.
				if (bufferSize <= 0)
					throw new ApplicationException("Error converting image to specialized metafile.");
				//	Reserve the memory for the WMF bits in unmanaged memory.
				hGlobal = Marshal.AllocHGlobal((int)bufferSize);
				IntPtr lpBuffer = GlobalLockExtern(hGlobal);
				// The same mapping mode and reference DC as the sizing call, so the output fits
				// the buffer just sized.
				bufferSize = GetWinMetaFileBitsExtern(metafileHandle, bufferSize, lpBuffer,
					MappingModeTwips, hdcScreen );
				byte[] tempData = new byte[bufferSize];
				// Copies into managed memory because the unmanaged buffer is freed in the finally
				// block before the caller sees the result.
				Marshal.Copy(lpBuffer, tempData, 0, (int)bufferSize);
				return tempData;
			}
			finally
			{
				// Each handle is checked before release, so a failure partway through setup only
				// undoes what was created. Exceptions from cleanup are swallowed so they do not
				// replace the return value or an exception already in flight.
				try
				{
					if (hdcScreen != IntPtr.Zero)
						g.ReleaseHdc(hdcScreen);
					if (g != null)
						g.Dispose();
					if (hGlobal != IntPtr.Zero)
					{
						GlobalUnlockExtern(hGlobal);
						Marshal.FreeHGlobal(hGlobal);
					}
					if (mf != null)
						mf.Dispose();
					if (metafileHandle != IntPtr.Zero)
						DeleteEnhMetaFileExtern(metafileHandle);
				}
				catch (Exception)
				{
				}
			}
		}

        /// <summary>
        /// Same sequence as the twips overload, with mappingMode passed to both the sizing call and
        /// the fill call so that the two agree.
        /// </summary>
        public static byte[] UnmanagedWmfFromImage(Image image, int mappingMode)
        {
            Graphics g = null;
            IntPtr hdcScreen = IntPtr.Zero;
            IntPtr hGlobal = IntPtr.Zero;
            IntPtr metafileHandle = IntPtr.Zero;
            Metafile mf = null;
            try
            {
                Stream stream = new MemoryStream();
                g = CreateFakeGraphics();
                hdcScreen = g.GetHdc();
                mf = new Metafile(stream, hdcScreen, EmfType.EmfOnly);
                Graphics gMf = Graphics.FromImage(mf);
                gMf.DrawImageUnscaled(image, 0, 0);
                try
                {
                    gMf.Dispose();
                }
                catch (Exception)
                {
                }

                uint bufferSize = 0;
                metafileHandle = mf.GetHenhmetafile();
                //    Recovers the image to unmanaged memory.
                bufferSize = GetWinMetaFileBitsExtern(metafileHandle, 0, IntPtr.Zero,
					mappingMode, hdcScreen);
                if (bufferSize <= 0)
                    throw new ApplicationException("Error converting image to specialized metafile.");
                //	Reserve the memory for the WMF bits in unmanaged memory.
                hGlobal = Marshal.AllocHGlobal((int)bufferSize);
                IntPtr lpBuffer = GlobalLockExtern(hGlobal);
                bufferSize = GetWinMetaFileBitsExtern(metafileHandle, bufferSize, lpBuffer,
					mappingMode, hdcScreen);
                byte[] tempData = new byte[bufferSize];
                Marshal.Copy(lpBuffer, tempData, 0, (int)bufferSize);
                return tempData;
            }
            finally
            {
                try
                {
                    if (hdcScreen != IntPtr.Zero)
                        g.ReleaseHdc(hdcScreen);
                    if (g != null)
                        g.Dispose();
                    if (hGlobal != IntPtr.Zero)
                    {
                        GlobalUnlockExtern(hGlobal);
                        Marshal.FreeHGlobal(hGlobal);
                    }
                    if (mf != null)
                        mf.Dispose();
                    if (metafileHandle != IntPtr.Zero)
                        DeleteEnhMetaFileExtern(metafileHandle);
                }
                catch (Exception)
                {
                }
            }
        }

		/// <summary>
		/// Saves image to metafile format.
		/// </summary>
		/// <param name="img"></param>
		/// <param name="sFileName">Specify full path to file name.</param>
		/// <param name="metafileType"></param>
		public static void SaveToFile(Image img, string sFileName, EmfType metafileType) 
		{
			Graphics g = CreateFakeGraphics();
			// The device context is needed only while the metafile is constructed as its
			// reference, and it is released straight after.
			IntPtr hDC = g.GetHdc();
			
			var metafile = new Metafile(sFileName, hDC, metafileType);
			g.ReleaseHdc(hDC);
			
			// Drawing goes into the file-backed metafile; the file is completed when the
			// metafile is disposed.
			g = Graphics.FromImage(metafile);
			// Recording goes into the metafile, which writes to sFileName.
			g.DrawImageUnscaled(img,0,0);            
			g.Dispose();
			metafile.Dispose();
		}

		/// <summary>
		/// Every method here gets its reference Graphics through this one call, so changing it
		/// changes the reference device for all three.
		/// </summary>
		private static Graphics CreateFakeGraphics()
		{
			return SafeGraphics.CreateReferenceGraphics();
		}
	}
}
