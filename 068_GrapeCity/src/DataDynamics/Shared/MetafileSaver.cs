using System;

using System.Runtime.InteropServices;

namespace DataDynamics.Shared
{
	/// <summary>
	/// This class is used to convert .NET images to unmanaged metafiles.
	/// </summary>
	internal class MetafileSaver
	{
		//import Win32 APIs to convert to Windows 3.0 Metafile
		[DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError=true)]
		static extern uint GetWinMetaFileBitsExtern(
			IntPtr hemf,
			uint cbBuffer, 
			IntPtr lpBuffer,
			int fnMapMode, 
			IntPtr hdcRef); 

		//API to lock the converted metafile to memory
		[DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError=true)]
		static extern IntPtr GlobalLockExtern(IntPtr hMem);
        
		//API to unlock the memory once the locked metafile is read into an unmanaged buffer
		[DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError=true)]
		static extern bool GlobalUnlockExtern(IntPtr hMem);

		//API to delete the enhanced metafile handle detached from the metafile object
		[DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile", SetLastError=true)]
		static extern bool DeleteEnhMetaFileExtern(IntPtr hemf);

		/// <summary>
		/// UnamanagedWmfFromImage - this method converts GDI+ image to a binary
		/// blob of a specified MappingMode.
		/// </summary>
		public static byte[] UnmanagedWmfFromImage(
			System.Drawing.Image image,
			int mappingMode)
		{
			// Handles start as null or zero so the finally block can tell which ones were created
			// before a failure.
			System.Drawing.Bitmap	bitmap = null;
			System.Drawing.Graphics	bitmapGr = null;
			IntPtr					graphHdc = IntPtr.Zero;
			IntPtr					metaDataHandle = IntPtr.Zero;
			IntPtr					henhMetaFile = IntPtr.Zero;
			System.Drawing.Imaging.Metafile metaFile = null;

			byte[] fileData = null;
      
			try
			{
				System.IO.MemoryStream	ms = new System.IO.MemoryStream();
				// The 1x1 bitmap only provides a reference device context for creating the
				// metafile and for converting it.
				bitmap = new System.Drawing.Bitmap(1,1);
				bitmapGr = System.Drawing.Graphics.FromImage(bitmap); 
				graphHdc = bitmapGr.GetHdc();

				// EmfOnly leaves out GDI+ records, which GetWinMetaFileBits cannot convert.
				metaFile = new System.Drawing.Imaging.Metafile(ms,
					graphHdc, System.Drawing.Imaging.EmfType.EmfOnly);

				System.Drawing.Graphics grDraw = System.Drawing.Graphics.FromImage(metaFile);
				grDraw.DrawImageUnscaled(image,0,0);
				try
				{
					// The drawing Graphics has to be disposed before GetHenhmetafile so the
					// recording is finished.
					grDraw.Dispose();
				}
				catch (Exception){}
					
				uint bufferSize = 0;
				// After this call the metafile object no longer owns the handle;
				// GetWinMetaFileBits is then called twice, first with a zero-size buffer to get
				// the required size and then to fill the buffer.
				henhMetaFile = metaFile.GetHenhmetafile();
				bufferSize = GetWinMetaFileBitsExtern(henhMetaFile, 0, IntPtr.Zero, mappingMode, graphHdc); 

				// A zero result means the conversion failed; the result is unsigned, so it can
				// never be below zero.
				if(bufferSize <= 0) 
				{
					throw new System.ApplicationException("Error converting image to specialized metafile."); 
				}
				metaDataHandle = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)bufferSize);
				IntPtr lpData = GlobalLockExtern(metaDataHandle);
				bufferSize = GetWinMetaFileBitsExtern(henhMetaFile, bufferSize, lpData, mappingMode, graphHdc);
				// The array is sized from the second call's result, which is the number of bytes
				// actually written.
				fileData = new byte[(int)bufferSize];
				System.Runtime.InteropServices.Marshal.Copy(lpData, fileData, 0 , (int)bufferSize); 
      
				return fileData;
			}
			finally
			{
				// Cleanup runs in reverse order of creation, and the device context must be
				// released before the Graphics that owns it is disposed. Any exception during
				// cleanup is swallowed so it does not replace the original error.
				try
				{	
					if(metaDataHandle != IntPtr.Zero)
					{
						GlobalUnlockExtern(metaDataHandle); 
						System.Runtime.InteropServices.Marshal.FreeHGlobal(metaDataHandle); 
					}
					if(metaFile != null)
					{
						metaFile.Dispose(); 
					}
					if(graphHdc != IntPtr.Zero && bitmapGr != null)
					{
						bitmapGr.ReleaseHdc(graphHdc); 
					}

					if(bitmapGr != null) bitmapGr.Dispose();
					if(bitmap != null) bitmap.Dispose();
					if(henhMetaFile != IntPtr.Zero)
					{
						DeleteEnhMetaFileExtern(henhMetaFile);
					}
				}
				catch (Exception){}
			}
		}
	}
}
