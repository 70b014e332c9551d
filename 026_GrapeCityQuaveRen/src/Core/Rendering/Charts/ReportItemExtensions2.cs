/*
 * Converts a report item's position and size from model lengths to integer twip layout units and
 * builds its layout rectangle, normalising lines whose width or height is negative.
 */
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using Point = GrapeCity.QuaveRen.Layout.Point<int>;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	static class ReportItemExtensions2
	{
		/// <summary>
		/// The int cast truncates, so fractional twips are dropped.
		/// </summary>
		public static int ToLayoutUnits(this Length len) => (int)len.ToTwips();

		/// <summary>
		/// Gets layout area for report item.
		/// </summary>
		/// <param name="item">RDL report item.</param>
		/// <returns>Layout area.</returns>
		public static Rect<int> GetBounds(this IReportItem item) => item == null ? Rect<int>.Empty : new Rect<int>(Location(item), Size(item));

		/// <summary>
		/// Only lines are adjusted for running left or up: a line at Left 100 with Width -40 gets x
		/// 60, and Size reports width 40, so the rectangle covers the same span.
		/// </summary>
		public static Point Location(this IReportItem item)
		{
			var x = item.Left.ToLayoutUnits();
			var y = item.Top.ToLayoutUnits();
			var width = item.Width.ToLayoutUnits();
			var height = item.Height.ToLayoutUnits();

			if (item is ILine)
			{
				if (width < 0) x += width;
				if (height < 0) y += height;
			}
			return new Point(x, y);
		}

		public static Size<int> Size(this IReportItem item)
		{
			var width = Math.Abs(item.Width.ToLayoutUnits());
			var height = Math.Abs(item.Height.ToLayoutUnits());
			return new Size<int>(width, height);
		}
	}
}
