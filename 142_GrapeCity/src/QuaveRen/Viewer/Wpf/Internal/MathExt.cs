/*
 * Extension helpers that return scaled, grown or offset copies of WPF Size and Rect values; the
 * caller's structs are passed by value and stay unchanged.
 */
using System.Windows;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class SizeExtensions
	{
		public static Size Scale(this Size sz, double factor)
		{
			return new Size(sz.Width * factor, sz.Height * factor);
		}

		/// <summary>
		/// The Size constructor throws ArgumentException on a negative result, e.g. width 10 grown
		/// by -15.
		/// </summary>
		public static Size Grow(this Size sz, double dx, double dy)
		{
			return new Size(sz.Width + dx, sz.Height + dy);
		}

		public static Size Scale(this Size sz, Size factor)
		{
			return new Size(sz.Width * factor.Width, sz.Height * factor.Height);
		}
	}

	internal static class RectExtensions
	{
		public static Rect Scale(this Rect rc, double factor)
		{
			return new Rect(rc.X * factor, rc.Y * factor, rc.Width * factor, rc.Height * factor);
		}

		public static Rect Move(this Rect rc, double dx, double dy)
		{
			rc.Offset(dx, dy);
			return rc;
		}
	}
}
