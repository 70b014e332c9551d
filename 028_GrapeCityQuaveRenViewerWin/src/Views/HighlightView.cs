/*
 * Draws a page's search and selection highlights onto a Graphics surface. Each area's page-space
 * bounds are clipped to the page size and scaled by the screen resolution before drawing.
 * Highlighted areas get a translucent fill and an outline, and active areas get only a frame.
 * Selected areas are merged row by row and filled last, so the selection tint lies over everything
 * else.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Point = GrapeCity.Viewer.Common.Point;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal class HighlightView : IGraphicsRenderer
	{
		private readonly Color _searchResultBackColor;
		private readonly Color _searchResultForeColor;
		private readonly HighlightPage _page;
		private readonly Size _size;
		public static readonly Color SelectionFrameColor = Color.BlueViolet;
		private static readonly Color SelectionFillColor = Color.FromArgb(128, Color.BlueViolet);

		public HighlightView(HighlightPage page, Size size, Color searchResultForeColor, Color searchResultBackColor)
		{
			_page = page ?? throw new System.ArgumentNullException(nameof(page));
			_size = size;
			// An opaque back colour gets alpha 128 so text stays visible; for example, opaque
			// yellow (A=255) becomes A=128, while a colour that is already translucent is kept as
			// is.
			_searchResultBackColor = searchResultBackColor.A != 255
				? searchResultBackColor
				: Color.FromArgb(128, searchResultBackColor);
			_searchResultForeColor = searchResultForeColor;
		}

		public void Render(Graphics graphics)
		{
			// Returning here skips creating the brushes and pens when there is nothing to draw.
			if (_page.IsEmpty)
				return;

			using var backBrush = new SolidBrush(_searchResultBackColor);
			using var foreBrush = new Pen(_searchResultForeColor);
			using var frameBrush = new Pen(SelectionFrameColor);
			using var fillBrush = new SolidBrush(SelectionFillColor);

			// Intersecting with the page rectangle clips bounds to the page before scaling; an
			// area wholly outside clips to an empty rectangle.
			System.Func<Rect, RectangleF> convertToScreen =
				rect =>
				{
					var resolution = GraphicsPageView.ScreenResolution;

					var screenRegion = rect.Intersect(new Rect(Point.Empty, _size));
					return screenRegion.Scale(resolution.X, resolution.Y).ToSystem();
				};

			// This query is lazy and only runs inside GetUnionAreas, after the loop below has
			// drawn.
			var selectedAreas = _page.Areas.Where(a => a.AreaType == HighlightArea.Type.Selected)
				.Select(a => convertToScreen(a.Bounds));

			foreach (var area in _page.Areas)
			{
				var screenRect = convertToScreen(area.Bounds);
				// Selected areas are skipped here because they are filled in merged form
				// afterwards; other types are not drawn.
				switch (area.AreaType)
				{
					case HighlightArea.Type.Highlighted:
						graphics.FillRectangle(backBrush, screenRect);
						graphics.DrawRectangle(foreBrush, screenRect.X, screenRect.Y, screenRect.Width, screenRect.Height);
						break;
					case HighlightArea.Type.Active:
						graphics.DrawRectangle(frameBrush, screenRect.X, screenRect.Y, screenRect.Width, screenRect.Height);
						break;
				}
			}

			foreach (var highlightedArea in GetUnionAreas(selectedAreas))
				graphics.FillRectangle(fillBrush, highlightedArea);
		}

		/// <summary>
		/// Rectangles with the same Top and Bottom form one row; walking each row in order of
		/// Right, overlapping neighbours are unioned into one run, and a run is emitted when the
		/// next rectangle does not intersect it.
		/// </summary>
		private static IEnumerable<RectangleF> GetUnionAreas(IEnumerable<RectangleF> areas)
		{
			var verticalGrouped =
				from area in areas.OrderBy(area => area.Right)
				group area by
					new Pair<float, float>(area.Top, area.Bottom)
				into horizontalGroup
				select new { horizontalGroup.Key, Values = horizontalGroup };

			foreach (var line in verticalGrouped)
			{
				using var enumerator = line.Values.GetEnumerator();

				var unionArea = line.Values.First();

				// The enumerator starts at the same first element, whose union with itself leaves
				// the run unchanged.
				while (enumerator.MoveNext())
				{
					var current = enumerator.Current;
					if (unionArea.IntersectsWith(current))
					{
						unionArea = RectangleF.Union(unionArea, current);
						continue;
					}
						
					yield return unionArea;
					unionArea = current;
				}
				yield return unionArea;
			}
		}
	}
}
