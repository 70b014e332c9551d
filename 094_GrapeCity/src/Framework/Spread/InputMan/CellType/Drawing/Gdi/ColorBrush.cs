/*
 * Solid-colour brush that keeps only a Color and makes a native GDI brush on demand. Each fill
 * override creates a handle from the current colour, passes it to the base Brush fill through the
 * Handle property, then sets Handle back to Zero, so a colour change takes effect at the next
 * fill.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	using System.Drawing;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
	using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

	internal sealed class ColorBrush : Brush
	{
		private Color _color;
		public ColorBrush(Color color)
		{
			_color = color;
		}
		private System.IntPtr CreateHandle()
		{
			System.IntPtr handle;
			// Transparent or Empty gets a LOGBRUSH with the BS_NULL style, which fills nothing;
			// any other colour becomes a solid brush.
			if (Color == Color.Transparent || Color == Color.Empty)
			{
				var lb = new NativeMethods.LOGBRUSH();
				lb.Style = PInvoke.BS_NULL;

				handle = UnsafeNativeMethods.CreateBrushIndirect(ref lb);
			}
			else
			{
				handle = UnsafeNativeMethods.CreateSolidBrush(ColorTranslator.ToWin32(Color));
			}
			// A zero handle means the brush was not created; it is turned into a
			// SystemErrorException.
			if (handle == System.IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			return handle;
		}

		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		}

		/// <summary>
		/// Shallow copy that duplicates _color along with any base-class fields.
		/// </summary>
		public override object Clone()
		{
			return MemberwiseClone();
		}

		internal override void FillRectangle(DeviceContext deviceContext, Rectangle rectangle)
		{
			Handle = CreateHandle();
			base.FillRectangle(deviceContext, rectangle);
			Handle = System.IntPtr.Zero;
		}
		internal override void FillEllipse(DeviceContext deviceContext, Rectangle rectangle)
		{
			Handle = CreateHandle();
			base.FillEllipse(deviceContext, rectangle);
			Handle = System.IntPtr.Zero;
		}
		internal override void FillPie(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle)
		{
			Handle = CreateHandle();
			base.FillPie(deviceContext, rectangle, startAngle, sweepAngle);
			Handle = System.IntPtr.Zero;
		}
		internal override void FillPolygon(DeviceContext deviceContext, Point[] points)
		{
			Handle = CreateHandle();
			base.FillPolygon(deviceContext, points);
			Handle = System.IntPtr.Zero;
		}
		internal override void FillRegion(DeviceContext deviceContext, Region region)
		{
			Handle = CreateHandle();
			base.FillRegion(deviceContext, region);
			Handle = System.IntPtr.Zero;
		}
	}
}
