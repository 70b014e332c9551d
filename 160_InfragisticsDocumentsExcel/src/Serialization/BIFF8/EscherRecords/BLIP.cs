using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords
{
	/// <summary>
	/// The picture data (BLIP) of the Office drawing records. Pictures of the metafile kinds are
	/// kept as enhanced metafiles (EMF).
	/// </summary>
	internal static class BLIP
	{
		[DllImport("gdi32.dll")]
		private static extern uint GetEnhMetaFileBits(IntPtr hemf, uint cbBuffer, [Out] byte[] lpbBuffer);

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool DeleteEnhMetaFile(IntPtr hemf);

		/// <summary>
		/// Writes the metafile to the stream as EMF bytes. Returns false where that isn't possible:
		/// off Windows, where GDI is missing, or when the metafile gives no bytes.
		/// </summary>
		[SecuritySafeCritical]
		internal static bool TrySaveEmfFile(Metafile metafile, Stream stream)
		{
			if (metafile == null || stream == null)
				return false;

			IntPtr handle = IntPtr.Zero;
			try
			{
				// The handle belongs to the caller once taken; the Metafile can't be drawn after.
				handle = metafile.GetHenhmetafile();
				if (handle == IntPtr.Zero)
					return false;

				uint size = GetEnhMetaFileBits(handle, 0, null);
				if (size == 0)
					return false;

				byte[] bytes = new byte[size];
				if (GetEnhMetaFileBits(handle, size, bytes) != size)
					return false;

				stream.Write(bytes, 0, bytes.Length);
				return true;
			}
			catch (DllNotFoundException)
			{
				return false;
			}
			catch (EntryPointNotFoundException)
			{
				return false;
			}
			catch (NotImplementedException)
			{
				return false;
			}
			finally
			{
				if (handle != IntPtr.Zero)
				{
					try
					{
						DeleteEnhMetaFile(handle);
					}
					catch (DllNotFoundException)
					{
					}
				}
			}
		}
	}
}
