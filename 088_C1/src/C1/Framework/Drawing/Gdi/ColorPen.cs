/*
 * Draws with a solid, one-pixel GDI pen of a chosen color, and that native pen exists only for the
 * length of one drawing call. Each Draw override builds a native pen from the current Color, puts
 * it in the base Handle, lets the base class draw, and then sets Handle back to IntPtr.Zero. A
 * change to Color therefore takes effect at the next draw.
 */
using System;
using System.Drawing;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Represents a color pen based on Gdi32.dll methods.
	/// </summary>
	internal sealed class ColorPen : C1.Framework.Drawing.Gdi.Pen
	{
		#region Fields

		private Color m_color;

		#endregion

		#region Ctors

		public ColorPen(Color color)
		{
			m_color = color;
		}

		#endregion

		#region Public Methods

		public Color Color
		{
			get
			{
				return m_color;
			}
			set 
			{
				m_color = value;
			}
		}

		#endregion

		#region Helper Methods

		private IntPtr CreateColorPen()
		{
			// Width 0 asks GDI for a pen one device pixel wide whatever the mapping mode. ToWin32
			// drops the alpha channel, so a transparent Color is drawn opaque.
			IntPtr handle = NativeMethods.CreatePen((int)PenStyle.PS_SOLID, 0, ColorTranslator.ToWin32(Color));
			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			return handle;
		}
		#endregion

		/// <summary>
		/// Clone the current pen
		/// </summary>
		/// <returns>a copy of the current pen</returns>
		public override Object Clone()
		{
			return MemberwiseClone();
		}

		internal override void DrawLine(DeviceContext dc, Point o, Point e)
		{
			// The base draw is given no color, so the native pen has to be in Handle before it
			// runs.
			Handle = CreateColorPen();

			base.DrawLine(dc, o, e);

			Handle = IntPtr.Zero;
		}

		internal override void DrawBezier(DeviceContext dc, Point p0, Point p1, Point p2, Point p3)
		{
			Handle = CreateColorPen();

			base.DrawBezier(dc, p0, p1, p2, p3);

			Handle = IntPtr.Zero;
		}

		internal override void DrawRectangle(DeviceContext dc, Rectangle bounds)
		{
			Handle = CreateColorPen();

			base.DrawRectangle(dc, bounds);

			Handle = IntPtr.Zero;
		}

		internal override void DrawEllipse(DeviceContext dc, Rectangle bounds)
		{
			Handle = CreateColorPen();

			base.DrawEllipse(dc, bounds);

			Handle = IntPtr.Zero;
		}

		internal override void DrawArc(DeviceContext dc, Rectangle bounds, float startAngle, float sweepAngle)
		{
			Handle = CreateColorPen();

			base.DrawArc(dc, bounds, startAngle, sweepAngle);

			Handle = IntPtr.Zero;
		}

		internal override void DrawPolyLine(DeviceContext dc, Point[] points)
		{
			Handle = CreateColorPen();

			base.DrawPolyLine(dc, points);

			Handle = IntPtr.Zero;
		}

		internal override void DrawPolyBezier(DeviceContext dc, Point[] points)
		{
			Handle = CreateColorPen();

			base.DrawPolyBezier(dc, points);

			Handle = IntPtr.Zero;
		}
	}
}
