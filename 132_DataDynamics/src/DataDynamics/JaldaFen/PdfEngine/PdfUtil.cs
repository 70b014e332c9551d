/*
 * Helpers for writing PDF content: extension methods scale points and rectangles, two disposable
 * wrappers release a Graphics device context or delete a GDI object handle, and string builders
 * turn System.Drawing colors, alpha values and dash styles into PDF color and dash operators. All
 * numbers are formatted with the invariant culture, so the output does not depend on the current
 * locale.
 */
using System;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataDynamics.JaldaFen.PdfEngine
{
	internal static class PdfUtil
	{
		public static PointF Scale(this PointF point, float scale)
		{
			return new PointF(point.X * scale, point.Y * scale);
		}

		public static RectangleF Scale(this RectangleF rectangle, float scale)
		{
			return new RectangleF(rectangle.X * scale, rectangle.Y * scale, rectangle.Width * scale, rectangle.Height * scale);
		}

		/// <summary>
		/// Holds the device context handle taken from the Graphics at construction; Dispose hands
		/// it back to that same Graphics, and the _disposed flag makes a second Dispose do nothing.
		/// </summary>
		internal sealed class SafeHdc : IDisposable
		{
			private readonly Graphics _deviceContext;
			private readonly IntPtr _hdc;
			private bool _disposed;

			public SafeHdc(Graphics g)
			{
				_deviceContext = g;
				_hdc = g.GetHdc();
			}

			public static implicit operator IntPtr(SafeHdc hdc)
			{
				return hdc._hdc;
			}

			public void Dispose()
			{
				if (_disposed) return;
				_disposed = true;
				_deviceContext.ReleaseHdc(_hdc);
			}
		}

		/// <summary>
		/// Owns a GDI handle; Dispose deletes it and zeroes the field, so a repeated Dispose is a
		/// no-op. The implicit conversion from IntPtr wraps any handle and takes over deleting it.
		/// </summary>
		internal sealed class SafeGdiObject: IDisposable {
			private IntPtr _handle;

			public SafeGdiObject(IntPtr handle) {
				this._handle = handle;
			}

			public static implicit operator IntPtr(SafeGdiObject h) {
				return h._handle;
			}

			public static implicit operator SafeGdiObject(IntPtr h) {
				return new SafeGdiObject(h);
			}

			#region IDisposable Members

			public void Dispose() {
				if (this._handle != IntPtr.Zero) {
					PdfUnsafe.DeleteObject(this._handle);
					this._handle = IntPtr.Zero;
				}
			}

			#endregion
		}

		public static string FillColorToPS(Color color)
		{
			return ColorToPS(color) + " rg ";
		}

		/// <summary>
		/// 0 and 255 map exactly to "0" and "1"; other values are divided by 255 and written with
		/// at most five decimals and no leading zero, e.g. 128 gives ".50196".
		/// </summary>
		private static string ColorComponentToStr(int colorComponent)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			if (colorComponent == 0)
			{
				return "0";
			}
			if (colorComponent == 255)
			{
				return "1";
			}
			return (colorComponent / 255f).ToString(".#####", ci);
		}

		public static string ColorToPS(Color color)
		{
			int[] colorComponents = new int[3] { color.R, color.G, color.B };
			// Produces the three components separated by spaces, e.g. pure red gives "1 0 0".
			return String.Join(" ", Array.ConvertAll(colorComponents, ColorComponentToStr));
		}
		
		public static string AlphaToPS(byte a)
		{
  			return ColorComponentToStr(a);
		}

		public static string StrokeColorToPS(Color color)
		{
			return ColorToPS(color) + " RG ";
		}

		public static string LineStyleToPS(DashStyle style, float thickness, bool isMetafileLine)
		{
			// Dash lengths derive from the scaled thickness: 0.01 becomes 1.44, so Dash gives
			// "[2.88 0.72] 0 d".
			thickness *= 144f;
			// hack to keep lines visible:
			if (isMetafileLine && thickness < 3 && style != DashStyle.Solid)
			{
				thickness = 3;
			}
			const float ZeroMargin = 0.000001f;
			// A zero thickness would make every dash length zero, so it is replaced by 1.
			if (Math.Abs(thickness) < ZeroMargin)
			{
				thickness = 1;
			}
			switch (style)
			{
				case DashStyle.Solid:
					return "[] 0 d";
				case DashStyle.Dash:
					return String.Format(CultureInfo.InvariantCulture, "[{0:0.#####} {1:0.#####}] 0 d", thickness * 2, thickness * 0.5f);
				case DashStyle.Dot:
					return String.Format(CultureInfo.InvariantCulture, "[{0:0.#####} {1:0.#####}] 0 d", thickness * 0.5f, thickness * 0.5f);
				case DashStyle.DashDot:
					return String.Format(CultureInfo.InvariantCulture, "[{0:0.#####} {1:0.#####} {2:0.#####} {3:0.#####}] 0 d", thickness * 2, thickness * 0.5f, thickness * 0.5f, thickness * 0.5f);
				case DashStyle.DashDotDot:
					return String.Format(CultureInfo.InvariantCulture, "[{0:0.#####} {1:0.#####} {2:0.#####} {3:0.#####} {4:0.#####} {5:0.#####}] 0 d", thickness * 2, thickness * 0.5f, thickness * 0.5f, thickness * 0.5f, thickness * 0.5f, thickness * 0.5f);
				// Any other style, such as Custom, yields an empty string, so no dash operator is
				// written.
				default:
					return "";
			}
		}

		public static string LineStyleToPS(DashStyle style, float thickness)
		{
			return LineStyleToPS(style, thickness, false);
		}

		public static readonly Encoding Win1252 = Encoding.GetEncoding(1252);
	}
}
