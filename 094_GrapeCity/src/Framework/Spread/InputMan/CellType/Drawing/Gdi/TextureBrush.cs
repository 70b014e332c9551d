using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	/// <summary>
	/// Brush that tiles a private copy of a bitmap as a GDI pattern brush.
	/// </summary>
	internal sealed class TextureBrush : Brush
	{
		Bitmap _bitmap;

		public TextureBrush(Bitmap bitmap)
		{
			// Copy the original bitmap, since the bitmap may be changed/disposed
			// while the brush object is still using it.
			_bitmap = (Bitmap)bitmap.Clone();
			// The handle is built from the copy's handle, so it depends on the copy staying alive
			// until the brush is disposed.
			Handle = CreateHandle(_bitmap.Handle);
		}

		private IntPtr CreateHandle(IntPtr bitmapHandle)
		{
			IntPtr brushHandle = UnsafeNativeMethods.CreatePatternBrush(bitmapHandle);

			if (brushHandle == IntPtr.Zero)
				throw new SystemErrorException();

			return brushHandle;
		}

		public override object Clone()
		{
			return new TextureBrush(_bitmap);
		}

		/// <summary>
		/// The copied bitmap is disposed only on an explicit Dispose, not from a finalizer, because
		/// it is a managed object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_bitmap.Dispose();

			base.Dispose(disposing);
		}
	}
}
