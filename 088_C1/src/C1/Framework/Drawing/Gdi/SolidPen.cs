/*
 * Solid pen with a color, width, end cap and line join. CreatePenHandle builds the native pen
 * handle in the constructor, and each setter rebuilds it only when its value actually changes.
 * Omitted arguments default to black, width 0, flat caps and bevel joins. Clone builds a separate
 * pen with its own handle from the same four settings.
 */
using System;

using System.Drawing;
using C1.Framework.Drawing.Gdi;
namespace C1.Framework.Drawing.Gdi
{
    internal sealed class SolidPen : Pen
    {
		private Color color;
		private int width;
		private DashCap cap;
		private LineJoin join;

		public SolidPen()
			: this(Color.Black, 0, DashCap.Flat, LineJoin.Bevel)
		{
		}

		public SolidPen(Color color)
			: this(color, 0, DashCap.Flat, LineJoin.Bevel)
		{
		}

		public SolidPen(Color color, int width)
			: this(color, width, DashCap.Flat, LineJoin.Bevel)
		{
		}
        
		public SolidPen(Color color, int width, DashCap cap, LineJoin join)
		{
			this.color = color;
			this.width = width;
			this.cap = cap;
			this.join = join;
            Handle = CreatePenHandle();
        }

		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				if (color != value)
				{
					color = value;
					Handle = CreatePenHandle();
				}
			}
		}

		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				if (width != value)
				{
					width = value;
					Handle = CreatePenHandle();
				}
			}
		}

		public DashCap Cap
		{
			get
			{
				return cap;
			}
			set
			{
				// EnumHelper.IsValid checks the numeric value against 0 and 2, and a failed check
				// throws ArgumentException before anything changes.
				if (!EnumHelper.IsValid((int)value, 0, 2))
				{
					throw new ArgumentException();
				}
				if (cap != value)
				{
					cap = value;
					Handle = CreatePenHandle();
				}
			}
		}

		public LineJoin Join
		{
			get
			{
				return join;
			}
			set
			{
				// Join uses the same 0 to 2 check as Cap and likewise throws before changing the
				// field or the handle.
				if (!EnumHelper.IsValid((int)value, 0, 2))
				{
					throw new ArgumentException();
				}
				if (join != value)
				{
					join = value;
					Handle = CreatePenHandle();
				}
			}
		}

		private IntPtr CreatePenHandle()
		{
			IntPtr handle;
			// The flat-and-bevel branch passes the same style values, 512 and 4096, that the other
			// branch reaches through its default cases.
			if (Cap == DashCap.Flat && Join == LineJoin.Bevel)
			{
				NativeTypes.bji logbrush = default(NativeTypes.bji);
				logbrush.b = ColorTranslator.ToWin32(Color);
				handle = NativeMethods.ae(65536 | 512 | 4096, Width, ref logbrush, 0, null);
			}
			else
			{
				int style1 = 512;
				switch (Cap)
				{
					case DashCap.Round:
						style1 = 0;
						break;
					case DashCap.Square:
						style1 = 256;
						break;
				}
				int style2 = 4096;
				switch (Join)
				{
					case LineJoin.Miter:
						style2 = 8192;
						break;
					case LineJoin.Round:
						style2 = 0;
						break;
				}
				NativeTypes.bji logbrush = default(NativeTypes.bji);
				logbrush.b = ColorTranslator.ToWin32(Color);
				handle = NativeMethods.ae(65536 | style1 | style2, Width, ref logbrush, 0, null);
			}
			// A zero handle is reported as SystemErrorException instead of being returned and
			// stored in Handle.
			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			return handle;
		}

		public override object Clone()
		{
			return new SolidPen(Color, Width, Cap, Join);
		}
	}
}
