/*
 * Wraps a native GDI bitmap handle and remembers its width, height, plane count and bits per
 * pixel. The handle comes from one of three places: a new bitmap built from raw bits, a bitmap
 * compatible with a device context, or a handle taken from a System.Drawing.Bitmap. If a native
 * create call returns a zero handle, the constructor throws. GetData reads the pixels back using
 * the stored size and depth. Clone and the GDI+ conversion both start from that handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	internal sealed class Bitmap : GdiObject
	{
		private int _width;
		private int _height;
		private int _planes;
		private BitsPerPixel _bitsPerPixel;

		/// <summary>
		/// Monochrome bitmapを作成する。
		/// </summary>
		public Bitmap(int width, int height)
			: this(width, height, Gdi.BitsPerPixel.Bits1Monochrome)
		{
		}

		public Bitmap(int width, int height, BitsPerPixel bitsPerPixel)
			: this(width, height, 1, bitsPerPixel, null)
		{
		}

		/// <summary>
		/// Creates the bitmap with CreateBitmap, passing data as the initial bits. A null data
		/// array passes no bits. The fields simply record the arguments.
		/// </summary>
		public Bitmap(int width, int height, int planes, BitsPerPixel bitsPerPixel, byte[] data)
		{
			IntPtr handle = UnsafeNativeMethods.CreateBitmap(width, height, planes, (int)bitsPerPixel, data);
			if (handle == IntPtr.Zero)
				throw new SystemErrorException();

			base.Handle = handle;
			_width = width;
			_height = height;
			_planes = planes;
			_bitsPerPixel = bitsPerPixel;
		}

		/// <summary>
		/// The depth is not chosen by the caller. It is read from the device context's BITSPIXEL
		/// capability, so it matches the surface the bitmap is compatible with.
		/// </summary>
		public Bitmap(Graphics graphics, int width, int height)
		{
			IntPtr handle = UnsafeNativeMethods.CreateCompatibleBitmap(graphics.DeviceContext.Handle,
				width, height);
			if (handle == IntPtr.Zero)
				throw new SystemErrorException();

			base.Handle = handle;
			_width = width;
			_height = height;
			_planes = 1;
			_bitsPerPixel = (BitsPerPixel)UnsafeNativeMethods.GetDeviceCaps(
				graphics.DeviceContext.Handle, NativeMethods.DeviceCaps.BITSPIXEL);
		}

		/// <summary>
		/// Takes ownership of a handle that was already created. It reads the BITMAP structure and
		/// derives the depth from the row stride. For example, bmWidthBytes 40 and bmWidth 10 give
		/// 40 * 8 / 10 = 32 bits per pixel. Planes is always reported as 1.
		/// </summary>
		private Bitmap(IntPtr bitmapHandle)
		{
			base.Handle = bitmapHandle;
			NativeMethods.BITMAP bmp = new NativeMethods.BITMAP();
			int res = UnsafeNativeMethods.GetObject(this.Handle, Marshal.SizeOf(typeof(NativeMethods.BITMAP)),
				ref bmp);
			_width = bmp.bmWidth;
			_height = bmp.bmHeight;
			_planes = 1;
			_bitsPerPixel = (BitsPerPixel)(bmp.bmWidthBytes * 8 / bmp.bmWidth);
		}

		/// <summary>
		/// System.Drawing.Bitmapからインスタンスを作ります。
		/// </summary>
		public Bitmap(System.Drawing.Bitmap gdiplusBitmap)
			: this(gdiplusBitmap.GetHbitmap())
		{
		}

		/// <summary>
		/// System.Drawing.Bitmapからインスタンスを作ります。
		/// </summary>
		public Bitmap(System.Drawing.Bitmap gdiplusBitmap, System.Drawing.Color backgroundColor)
			: this(gdiplusBitmap.GetHbitmap(backgroundColor))
		{
		}

		public Size Size
		{
			get { return new Size(_width, _height); }
		}

		public int Height
		{
			get { return _height; }
		}

		public int Width
		{
			get { return _width; }
		}

		public int Planes
		{
			get { return _planes; }
		}

		/// <summary>
		/// The row size is (width * bpp + 8) / 8, rounded up to an even byte count. The total is
		/// that row size times the absolute height. For example, width 24 at 8 bpp gives 200 / 8 =
		/// 25 bytes, padded to 26 per row.
		/// </summary>
		public byte[] GetData()
		{
			int align = (_width * (int)_bitsPerPixel + 8) / 8;
			int bmp_size = align + (align % 2 != 0 ? 1 : 0);

			int size = bmp_size * Math.Abs(_height);
			byte[] bits = new byte[size];
			UnsafeNativeMethods.GetBitmapBits(Handle, size, bits);
			return bits;
		}

		public BitsPerPixel BitsPerPixel
		{
			get
			{
				return _bitsPerPixel;
			}
		}

		/// <summary>
		/// Copies the pixels through GetData into a brand-new CreateBitmap, so the clone gets its
		/// own handle.
		/// </summary>
		public override object Clone()
		{
			return new Bitmap(_width, _height, _planes, _bitsPerPixel, GetData());
		}

		public static System.Drawing.Bitmap ToGdiplusBitmap(Bitmap bitmap)
		{
			return System.Drawing.Image.FromHbitmap(bitmap.Handle);
		}
	}
}
