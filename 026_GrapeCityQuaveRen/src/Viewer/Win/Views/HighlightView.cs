/*
 * Paints one page's highlight areas onto a Graphics: search hits, selection frames and selection
 * fills. Each area's bounds are clipped to the page size and scaled by the screen resolution
 * before drawing. Selection pieces are collected first and merged row by row, so overlapping
 * pieces are filled once instead of being blended twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal class HighlightView : IGraphicsRenderer
	{
		private readonly Color _searchResultBackColor;
		private readonly Color _searchResultForeColor;
		private readonly HighlightPage _page;
		private readonly GrapeCity.Viewer.Common.Size _size;

		public HighlightView(HighlightPage page, GrapeCity.Viewer.Common.Size size, Color searchResultForeColor,
			Color searchResultBackColor)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}
			_page = page;
			_size = size;
			// An opaque back color (alpha 255) is made half transparent with alpha 128, so opaque
			// yellow becomes ARGB(128, yellow); a color that is already translucent is kept as
			// given.
			_searchResultBackColor = searchResultBackColor.A != 255
				? searchResultBackColor
				: Color.FromArgb(128, searchResultBackColor);
			_searchResultForeColor = searchResultForeColor;
		}

		/// <summary>
		/// Color for selection frame
		/// </summary>
		public static readonly Color SelectionFrameColor = Color.BlueViolet;

		/// <summary>
		/// Color for selection fill
		/// </summary>
		private static readonly Color SelectionFillColor = Color.FromArgb(128, Color.BlueViolet);

		/// <summary>
		/// Paint areas
		/// </summary>
		public void Render(Graphics graphics)
		{
			// An empty page draws nothing and creates no pens or brushes.
			if (_page.IsEmpty)
			{
				return;
			}
			using (var enumerationBrush = new SolidBrush(_searchResultBackColor))
			{
				using (var enumerationPen = new Pen(_searchResultForeColor))
				{
					using (var borderPen = new Pen(SelectionFrameColor))
					{
						using (var borderFilling = new SolidBrush(SelectionFillColor))
						{
							// Clips each area to the page rectangle from the origin to _size
							// before scaling, so parts outside the page are not drawn.
							Func<GrapeCity.Viewer.Common.Rect, RectangleF> convertToScreen = rect =>
							{
								var resolution = GraphicsPageView.ScreenResolution;
								return rect.Intersect(new GrapeCity.Viewer.Common.Rect(GrapeCity.Viewer.Common.Point.Empty, _size))
									.Scale(resolution.X, resolution.Y).ToSystem();
							};
							var selectedRects = new List<RectangleF>();
							foreach (var area in _page.Areas)
							{
								RectangleF bounds;
								switch (area.AreaType)
								{
									// Selection pieces are deferred for merging, while search and
									// frame areas are drawn at once in enumeration order; any
									// other area type is skipped.
									case HighlightArea.Type.Selection:
										selectedRects.Add(convertToScreen(area.Bounds));
										break;
									case HighlightArea.Type.Search:
										bounds = convertToScreen(area.Bounds);
										graphics.FillRectangle(enumerationBrush, bounds);
										graphics.DrawRectangle(enumerationPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
										break;
									case HighlightArea.Type.SelectionFrame:
										bounds = convertToScreen(area.Bounds);
										graphics.DrawRectangle(borderPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
										break;
								}
							}
							// The merged selection fill is painted after the loop, so it lies over
							// the search highlights drawn earlier.
							foreach (var rect in GetUnionAreas(selectedRects))
							{
								graphics.FillRectangle(borderFilling, rect);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Groups rectangles by identical Top and Bottom, keeping the Right ordering inside each
		/// group, then extends a running rectangle while the next one intersects it. For example, a
		/// row holding [0,10], [5,20] and [30,40] yields [0,20] and then [30,40].
		/// </summary>
		private static IEnumerable<RectangleF> GetUnionAreas(IEnumerable<RectangleF> areas)
		{
			var groupRight = from area in areas.OrderBy(area => area.Right)
							 group area by new { Top = area.Top, Bottom = area.Bottom } into horizontalGroup
							 select new { GroupRange = horizontalGroup.Key, Values = horizontalGroup };
			foreach (var groupItem in groupRight)
			{
				var resultRect = groupItem.Values.First();
				foreach (var currentRect in groupItem.Values)
				{
					if (resultRect.IntersectsWith(currentRect))
					{
						// it means that rectangles have equal Tops and Bottoms and they touch each other
						resultRect = RectangleF.Union(resultRect, currentRect);
					}
					else
					{
						yield return resultRect;
						resultRect = currentRect;
					}
				}
				// Emits the last run of each row, which the inner loop never yields.
				yield return resultRect;
			}
		}
	}
}
