/*
 * Computes the rectangle of each sub-item of a map (the viewport, legends and other dockable
 * items) inside a given area, using a caller-supplied measurer for items that size themselves.
 * Layout drives the process. Free-floating items get fixed rectangles first. Items docked outside
 * the viewport are then auto-placed around the whole area, and the space they leave can become the
 * viewport. Items docked inside are then auto-placed within the viewport. Auto-placement writes
 * every result into the shared layoutItems dictionary, and LayoutContext2 reads it back so that
 * each later item avoids those already placed, which makes input order significant.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MapLayout
	{
		/// <summary>
		/// Returns the content size of an item for the given constraint size; Measure adds the
		/// item's margins around the result.
		/// </summary>
		private readonly Func<IMapSubItem, SizeF, SizeF> measurer;
		/// <summary>
		/// Holds the rectangles placed so far during one Layout call, keyed by item; it is replaced
		/// at the start of each non-empty Layout call and read by LayoutContext2 for collision
		/// checks.
		/// </summary>
		private Dictionary<IMapSubItem, RectangleF> layoutItems;
		public MapLayout(Func<IMapSubItem, SizeF, SizeF> measurer)
		{
			// A null measurer is rejected here, so Measure can call it without checking.
			if (measurer == null)
				throw new ArgumentNullException(nameof(measurer));
			this.measurer = measurer;
		}

		/// <summary>
		/// Shrinks the constraints by the item's horizontal and vertical margin sums (in twips),
		/// measures the content, then adds the margins back. Example: constraints 1000x500 with
		/// margins L100 R100 T50 B50 give the measurer 800x400; a returned 600x300 becomes 800x400.
		/// </summary>
		private SizeF Measure(IMapSubItem item, SizeF constraints)
		{
			var leftMargin = item.LeftMargin.ToTwips() + item.RightMargin.ToTwips();
			var topMargin = item.TopMargin.ToTwips() + item.BottomMargin.ToTwips();

			var size = measurer(item, new SizeF(constraints.Width - leftMargin, constraints.Height - topMargin));

			return new SizeF(size.Width + leftMargin, size.Height + topMargin);
		}

		/// <summary>
		/// Legends are limited by the view: half its width when docked on a left or right side,
		/// half its height when docked top or bottom. Example: a RightCenter legend in a 2000x1000
		/// view is measured against 1000x1000. Every other item is measured against the full
		/// available bounds.
		/// </summary>
		private SizeF GetAutoSize(IMapSubItem item, RectangleF viewBounds, RectangleF availBounds)
		{
			if (item is IMapLegend legend)
			{
				var xDivider = IsRightPosition(legend.Position) || IsLeftPosition(legend.Position) ? 0.5f : 1f;
				var yDivider = IsTopPosition(legend.Position) || IsBottomPosition(legend.Position) ? 0.5f : 1f;
				return Measure(item, new SizeF(viewBounds.Width * xDivider, viewBounds.Height * yDivider));
			}

			return Measure(item, new SizeF(availBounds.Width, availBounds.Height));
		}

		/// <summary>
		/// Returns an empty dictionary for an empty bounds. Otherwise it sorts items into fixed,
		/// outside-docked and inside-docked groups, places them in that order around and then
		/// inside the viewport, and returns every rectangle with its item's margins removed.
		/// </summary>
		public IDictionary<IMapSubItem, RectangleF> Layout(
			RectangleF bounds,
			IMapSubItem viewport,
			IEnumerable<IMapDockableSubItem> items)
		{
			// RectangleF.IsEmpty is true when width or height is zero or less, so no placement is
			// attempted in a degenerate area.
			if (bounds.IsEmpty)
				return new Dictionary<IMapSubItem, RectangleF>();
			layoutItems = new Dictionary<IMapSubItem, RectangleF>();
			var autoSizeItems = new List<IMapDockableSubItem>();
			var viewportDockedOutsideViewportItems = new List<IMapDockableSubItem>();
			foreach (var item in items)
			{
				// Docked items wait for auto-placement, while undocked ones are positioned
				// straight away from their own bounds relative to the full area.
				if (item.IsDocked())
				{
					if (item.DockOutsideViewport)
						viewportDockedOutsideViewportItems.Add(item);
					else
						autoSizeItems.Add(item);
				}
				else
				{
					layoutItems[item] = GetFixedBounds(item, bounds);
				}
			}

			// Outside-docked items are placed in the full bounds; the returned rectangle is what
			// remains after the largest band taken on each side.
			var availableRect = AutoPlace(bounds, bounds, viewportDockedOutsideViewportItems);

			// GetBounds returns a position relative to the container, so it is offset by the
			// bounds origin to get absolute coordinates.
			var viewportBounds = viewport.GetBounds(bounds);
			var usedRect = new RectangleF(
				bounds.X + viewportBounds.Left,
				bounds.Y + viewportBounds.Top,
				viewportBounds.Width,
				viewportBounds.Height);
			// An auto-sized, docked viewport fills the space left by the outside-docked items;
			// otherwise it keeps its own declared rectangle.
			var viewportRect = viewport.HasAutoSize() && viewport.IsDocked() ? availableRect : usedRect;
			layoutItems[viewport] = viewportRect;

			// Inside-docked items are placed within the viewport minus its margins. The viewport
			// rectangle itself is passed as the view used for sizing legends.
			var viewBounds = GetViewBounds(viewport, viewportRect);
			AutoPlace(viewportRect, viewBounds, autoSizeItems);

			// Margins are removed from every stored rectangle here, so the caller receives content
			// rectangles and not the outer boxes used during placement.
			return layoutItems.ToDictionary(k => k.Key, v => GetViewBounds(v.Key, v.Value));
		}

		/// <summary>
		/// Deflates a rectangle by an item's four margins. Example: bounds (100,100,500,400) with
		/// margins L10 T20 R30 B40 give (110,120,460,340).
		/// </summary>
		private static RectangleF GetViewBounds(IMapSubItem mapSubItem, RectangleF bounds)
		{
			var leftMargin = mapSubItem.LeftMargin.ToTwips();
			var topMargin = mapSubItem.TopMargin.ToTwips();
			var rightMargin = mapSubItem.RightMargin.ToTwips();
			var bottomMargin = mapSubItem.BottomMargin.ToTwips();
			var xAdustment = leftMargin + rightMargin;
			var yAdustment = topMargin + bottomMargin;

			return new RectangleF(
				bounds.Left + leftMargin,
				bounds.Top + topMargin,
				bounds.Width - xAdustment,
				bounds.Height - yAdustment);
		}

		/// <summary>
		/// Resolves a collision for a candidate rectangle. If it overlaps any placed dockable item,
		/// it tries each orthogonal coordinate (nearest first) paired with each along-edge
		/// coordinate, first from StartCoordinates and then from EndCoordinates, and returns the
		/// first free rectangle. If none is free, it retries against same-side items only, at the
		/// original along-edge position. If both searches fail, the original rectangle is kept.
		/// </summary>
		private static RectangleF FixCoordinates(LayoutContext2 layoutContext)
		{
			var rect = layoutContext.OriginalRect;
			// Example (TopLeft): a candidate (0,0,200,50) overlaps a placed TopLeft item
			// (0,0,300,60). The orthogonal list is [0,60] and the start list is [0,300], so (0,0)
			// fails and (300,0,200,50) is returned, provided it stays inside the available area.
			if (layoutContext.IntersectedWithAnyItems(rect))
				foreach (var fixedCoordinate in layoutContext.CommonOrthogonalCoordinates)
				{
					foreach (var end in layoutContext.StartCoordinates)
					{
						rect = layoutContext.CreateRectangle(end, fixedCoordinate);
						if (!layoutContext.IntersectedWithAnyItems(rect))
							return rect;
					}

					if (layoutContext.EndCoordinates != null)
						foreach (var end in layoutContext.EndCoordinates)
						{
							rect = layoutContext.CreateRectangle(end, fixedCoordinate);
							if (!layoutContext.IntersectedWithAnyItems(rect))
								return rect;
						}
				}

			rect = layoutContext.OriginalRect;
			if (layoutContext.IntersectedWithCurrentGroupItems(rect))
				foreach (var fixedCoordinate in layoutContext.CurrentCroupOrthogonalCoordinates)
				{
					// Index 0 always exists because the context inserts the candidate's own
					// along-edge coordinate first, so this keeps the candidate's original position
					// along its side.
					var start = layoutContext.StartCoordinates[0];
					rect = layoutContext.CreateRectangle(start, fixedCoordinate);
					if (!layoutContext.IntersectedWithCurrentGroupItems(rect))
						return rect;
				}

			return layoutContext.OriginalRect;
		}

		/// <summary>
		/// Orders coordinates by their offset from a start value: ascending when increase is true,
		/// descending otherwise. Example with start 100: values 150 and 120 sort as 120,150 when
		/// increasing and 150,120 when not. This puts the positions nearest the candidate's edge
		/// first in the direction the search moves.
		/// </summary>
		private class CoordinateComparer : IComparer<float>
		{
			private readonly float start;
			private readonly bool increase;
			public CoordinateComparer(float start, bool increase)
			{
				this.start = start;
				this.increase = increase;
			}

			public int Compare(float x, float y)
			{
				var sizeByOrtho1 = x - start;
				var sizeByOrtho2 = y - start;
				if (increase)
				{
					if (sizeByOrtho1 < sizeByOrtho2)
						return -1;
					if (sizeByOrtho1 > sizeByOrtho2)
						return +1;
					return 0;
				}

				if (sizeByOrtho1 > sizeByOrtho2)
					return -1;
				if (sizeByOrtho1 < sizeByOrtho2)
					return +1;
				return 0;
			}
		}

		/// <summary>
		/// Holds the candidate coordinates and collision tests for one item being placed.
		/// Coordinates use an along-side axis (X of start) and an orthogonal axis (Y of start). For
		/// left and right positions the caller swaps the axes, and createRect swaps them back.
		/// </summary>
		private class LayoutContext2
		{
			/// <summary>
			/// Tests whether a rectangle overlaps any placed dockable item by positive area, or
			/// fails the caller's bounds test.
			/// </summary>
			private readonly Func<RectangleF, bool> intersectedWithItemsCondition;
			/// <summary>
			/// Same test as above, but only against items on the candidate's own side.
			/// </summary>
			private readonly Func<RectangleF, bool> intersectedWithCurrentGroupItemsCondition;
			private readonly Func<float, float, RectangleF> createRect;
			private List<float> commonOrthogonalCoordinates;
			private List<float> currentCroupOrthogonalCoordinates;
			private List<float> startCoordinates;
			private List<float> endCoordinates;
			private RectangleF originalRect;
			/// <summary>
			/// The overload for corner positions, which search in one direction only; it leaves the
			/// end comparer, filter and selector null, so EndCoordinates stays null.
			/// </summary>
			public LayoutContext2(Dictionary<IMapSubItem, RectangleF> layoutItems,
				RectangleF originalRect, PointF start, Func<float, float, RectangleF> createRectangle,
				IComparer<float> orthogonalComparer, IComparer<float> fromComparer,
				Func<MapPosition, bool> orthogonalWhereCondition, Func<MapPosition, bool> fromWhereCondition, 
				Func<RectangleF, float> orthogonalSelectCondition, Func<RectangleF, float> fromSelectCondition,
				Func<RectangleF, bool> validateCondition, Func<MapPosition, bool> isSameSide)
			: this(layoutItems, originalRect, start, createRectangle, orthogonalComparer, fromComparer,
				null, orthogonalWhereCondition, fromWhereCondition, null, orthogonalSelectCondition,
				fromSelectCondition, null, validateCondition, isSameSide)
			{
				
			}

			public LayoutContext2(Dictionary<IMapSubItem, RectangleF> layoutItems,
				RectangleF originalRect, PointF start, Func<float, float, RectangleF> createRectangle,
				IComparer<float> orthogonalComparer, IComparer<float> fromComparer, IComparer<float> toComparer,
				Func<MapPosition, bool> orthogonalWhereCondition, Func<MapPosition, bool> fromWhereCondition, Func<MapPosition, bool> toWhereCondition,
				Func<RectangleF, float> orthogonalSelectCondition, Func<RectangleF, float> fromSelectCondition, Func<RectangleF, float> toSelectCondition,
				Func<RectangleF, bool> validateCondition, Func<MapPosition, bool> isSameSide)
			{
				OriginalRect = originalRect;

				// Orthogonal stop lines are the facing edges (for example, the bottom edges when
				// docking on top) of placed dockable items that the condition accepts.
				CommonOrthogonalCoordinates =
					layoutItems.Where(l => l.Key is IMapDockableSubItem)
						.Where(l => orthogonalWhereCondition(((IMapDockableSubItem) l.Key).Position))
						.Select(l => orthogonalSelectCondition(l.Value)).ToList();

				// Along-side stop positions come from items on the side the search starts from,
				// already converted by the selector into a candidate coordinate next to them.
				StartCoordinates =
					layoutItems.Where(l => l.Key is IMapDockableSubItem)
						.Where(l => fromWhereCondition(((IMapDockableSubItem) l.Key).Position))
						.Select(l => fromSelectCondition(l.Value)).ToList();

				// Same-side orthogonal edges are used only by the fallback search in
				// FixCoordinates.
				CurrentCroupOrthogonalCoordinates =
					layoutItems.Where(l => l.Key is IMapDockableSubItem)
						.Where(l => isSameSide(((IMapDockableSubItem) l.Key).Position)).Select(l => orthogonalSelectCondition(l.Value)).ToList();

				CommonOrthogonalCoordinates.Sort(orthogonalComparer);
				StartCoordinates.Sort(fromComparer);
				CurrentCroupOrthogonalCoordinates.Sort(orthogonalComparer);

				// The candidate's own coordinates go first, ahead of the sorted values, so the
				// first attempt keeps the original orthogonal or along-side position.
				CommonOrthogonalCoordinates.Insert(0, start.Y);
				StartCoordinates.Insert(0, start.X);
				CurrentCroupOrthogonalCoordinates.Insert(0, start.Y);

				// Only center positions supply all three, giving a second search direction toward
				// the opposite end of the side.
				if (toWhereCondition != null && toSelectCondition != null && toComparer != null)
				{
					EndCoordinates =
						layoutItems.Where(l => l.Key is IMapDockableSubItem)
							.Where(l => toWhereCondition(((IMapDockableSubItem) l.Key).Position)).Select(l => toSelectCondition(l.Value)).ToList();
					EndCoordinates.Sort(toComparer);
					EndCoordinates.Insert(0, start.X);
				}

				// Undocked items are ignored here, since only dockable keys pass the filter.
				intersectedWithItemsCondition = r => layoutItems.Where(l => l.Key is IMapDockableSubItem)
					.Select(l => l.Value).Any(r1 =>
					{
						var intersectetRect = RectangleF.Intersect(r1, r);
						// The bounds test runs inside Any, so when no dockable item has been
						// placed the result is false even for a rectangle that lies outside the
						// area.
						return intersectetRect.Width > 0 && intersectetRect.Height > 0 || validateCondition(r);
					});

				intersectedWithCurrentGroupItemsCondition = r => layoutItems.Where(l =>
						l.Key is IMapDockableSubItem && isSameSide(((IMapDockableSubItem) l.Key).Position)).Select(l => l.Value)
					.Any(r1 =>
					{
						var intersectetRect = RectangleF.Intersect(r1, r);
						return intersectetRect.Width > 0 && intersectetRect.Height > 0 || validateCondition(r);
					});

				this.createRect = createRectangle;
			}

			public List<float> CommonOrthogonalCoordinates
			{
				get => commonOrthogonalCoordinates;
				private set => commonOrthogonalCoordinates = value;
			}

			public List<float> CurrentCroupOrthogonalCoordinates
			{
				get => currentCroupOrthogonalCoordinates;
				private set => currentCroupOrthogonalCoordinates = value;
			}

			public List<float> StartCoordinates
			{
				get => startCoordinates;
				private set => startCoordinates = value;
			}

			public List<float> EndCoordinates
			{
				get => endCoordinates;
				private set => endCoordinates = value;
			}

			public RectangleF OriginalRect
			{
				get => originalRect;
				private set => originalRect = value;
			}

			public bool IntersectedWithAnyItems(RectangleF RectangleF)
			{
				return intersectedWithItemsCondition.Invoke(RectangleF);
			}

			public bool IntersectedWithCurrentGroupItems(RectangleF RectangleF)
			{
				return intersectedWithCurrentGroupItemsCondition.Invoke(RectangleF);
			}

			public RectangleF CreateRectangle(float x, float y)
			{
				return createRect.Invoke(x, y);
			}
		}

		/// <summary>
		/// Computes the size (measured if auto-sized, declared otherwise) and anchors it to the
		/// corner, edge or centre of placeRect named by the position. It does not check for
		/// collisions; FixCoordinates handles that.
		/// </summary>
		private RectangleF GetAutoPlaceableRect(IMapDockableSubItem mapSubItem, RectangleF viewRect, RectangleF placeRect)
		{
			var bounds = mapSubItem.GetBounds(placeRect);
			SizeF size;
			if (mapSubItem.HasAutoSize())
			{
				size = GetAutoSize(mapSubItem, viewRect, placeRect);
			}
			else
			{
				size = new SizeF(bounds.Width, bounds.Height);
			}

			// Offsets that centre the item. Example: a place width of 1000 and an item width of
			// 200 give dX = 400.
			var dX = placeRect.Width / 2 - size.Width / 2;
			float dY = placeRect.Height / 2 - size.Height / 2;
			RectangleF rect;
			switch (mapSubItem.Position)
			{
				case MapPosition.TopCenter:
					rect = new RectangleF(
						placeRect.Left + dX,
						placeRect.Top,
						size.Width,
						size.Height);
					break;
				case MapPosition.TopLeft:
					rect = new RectangleF(
						placeRect.Left,
						placeRect.Top,
						size.Width,
						size.Height);
					break;
				case MapPosition.TopRight:
					rect = new RectangleF(
						placeRect.Left + placeRect.Width - size.Width,
						placeRect.Top,
						size.Width,
						size.Height);
					break;
				case MapPosition.BottomCenter:
					rect = new RectangleF(
						placeRect.Left + dX,
						placeRect.Top + placeRect.Height - size.Height,
						size.Width,
						size.Height);
					break;
				case MapPosition.BottomLeft:
					rect = new RectangleF(
						placeRect.Left,
						placeRect.Top + placeRect.Height - size.Height,
						size.Width,
						size.Height);
					break;
				case MapPosition.BottomRight:
					rect = new RectangleF(
						placeRect.Left + placeRect.Width - size.Width,
						placeRect.Top + placeRect.Height - size.Height,
						size.Width,
						size.Height);
					break;
				// Side positions share geometry with the matching corner (LeftBottom places like
				// BottomLeft); they differ only in which side's margin AutoPlace increases.
				case MapPosition.LeftBottom:
					rect = new RectangleF(
						placeRect.Left,
						placeRect.Top + placeRect.Height - size.Height,
						size.Width,
						size.Height);
					break;
				case MapPosition.LeftCenter:
					rect = new RectangleF(
						placeRect.Left,
						placeRect.Top + dY,
						size.Width,
						size.Height);
					break;
				case MapPosition.LeftTop:
					rect = new RectangleF(
						placeRect.Left,
						placeRect.Top,
						size.Width,
						size.Height);
					break;
				case MapPosition.RightBottom:
					rect = new RectangleF(
						placeRect.Left + placeRect.Width - size.Width,
						placeRect.Top + placeRect.Height - size.Height,
						size.Width,
						size.Height);
					break;
				case MapPosition.RightCenter:
					rect = new RectangleF(
						placeRect.Left + placeRect.Width - size.Width,
						placeRect.Top + dY,
						size.Width,
						size.Height);
					break;
				case MapPosition.RightTop:
					rect = new RectangleF(
						placeRect.Left + placeRect.Width - size.Width,
						placeRect.Top,
						size.Width,
						size.Height);
					break;
				// Unlisted positions yield an empty rectangle at the origin.
				default:
					return new RectangleF();
			}

			return rect;
		}

		/// <summary>
		/// Places items one at a time, each avoiding those stored earlier, and records how far each
		/// intrudes from its side. It returns availableRect shrunk by the deepest intrusion per
		/// side. Example: in (0,0,1000,800), a top item ending at y=50 and a right item starting at
		/// x=900 give (0,50,900,750).
		/// </summary>
		private RectangleF AutoPlace(RectangleF viewBounds, RectangleF availableRect,
			IEnumerable<IMapDockableSubItem> mapSubItems)
		{
			float topMargin = 0;
			float rightMargin = 0;
			float bottomMargin = 0;
			float leftMargin = 0;
			foreach (var mapSubItem in mapSubItems)
			{
				// The first argument sizes legends and the second is the area items are anchored
				// in and kept within.
				var rect = FixCoordinates(GetLayoutContext(mapSubItem, viewBounds, availableRect));
				// The margin for a side is the distance from that side of the area to the item's
				// far edge, so stacked or shifted items take the largest value.
				if (IsTopPosition(mapSubItem.Position))
					topMargin = Math.Max(topMargin, rect.Top + rect.Height - availableRect.Top);
				if (IsBottomPosition(mapSubItem.Position))
					bottomMargin = Math.Max(bottomMargin, availableRect.Top + availableRect.Height - rect.Top);
				if (IsLeftPosition(mapSubItem.Position))
					leftMargin = Math.Max(leftMargin, rect.Left + rect.Width - availableRect.Left);
				if (IsRightPosition(mapSubItem.Position))
					rightMargin = Math.Max(rightMargin,
						availableRect.Left + availableRect.Width - rect.Left);
				// Storing the result before the next iteration is what makes later items in the
				// same call avoid this one.
				layoutItems[mapSubItem] = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height);
			}

			return new RectangleF(
				availableRect.Left + leftMargin,
				availableRect.Top + topMargin,
				availableRect.Width - leftMargin - rightMargin,
				availableRect.Height - topMargin - bottomMargin);
		}

		/// <summary>
		/// Positions an undocked item at its declared offset within the container. If auto-sized,
		/// the declared width and height are replaced by the measured size, with the container used
		/// as both limits.
		/// </summary>
		private RectangleF GetFixedBounds(IMapDockableSubItem item, RectangleF containerBounds)
		{
			var bounds = item.GetBounds(containerBounds);
			if (item.HasAutoSize())
			{
				var size = GetAutoSize(item, containerBounds, containerBounds);
				return new RectangleF(
					containerBounds.Left + bounds.Left,
					containerBounds.Top + bounds.Top,
					size.Width,
					size.Height);
			}

			return new RectangleF(
				containerBounds.X + bounds.Left,
				containerBounds.Y + bounds.Top,
				bounds.Width,
				bounds.Height);
		}

		/// <summary>
		/// Each of the twelve positions in the switches belongs to exactly one of these four side
		/// groups.
		/// </summary>
		private static bool IsTopPosition(MapPosition position)
		{
			return position == MapPosition.TopCenter || position == MapPosition.TopLeft ||
			       position == MapPosition.TopRight;
		}

		private static bool IsBottomPosition(MapPosition position)
		{
			return position == MapPosition.BottomCenter || position == MapPosition.BottomLeft ||
			       position == MapPosition.BottomRight;
		}

		private static bool IsLeftPosition(MapPosition position)
		{
			return position == MapPosition.LeftBottom || position == MapPosition.LeftCenter ||
			       position == MapPosition.LeftTop;
		}

		private static bool IsRightPosition(MapPosition position)
		{
			return position == MapPosition.RightCenter || position == MapPosition.RightBottom ||
			       position == MapPosition.RightTop;
		}

		/// <summary>
		/// Builds the search context for the item's position. Top and bottom positions use X as the
		/// along-side axis, and left and right positions swap to Y. For bottom and right positions
		/// the orthogonal coordinate is the far edge, and createRect subtracts the size to get back
		/// the top-left corner. Positions not listed give null.
		/// </summary>
		private LayoutContext2 GetLayoutContext(
			IMapDockableSubItem mapSubItem,
			RectangleF viewBounds,
			RectangleF availableRect)
		{
			var rect = GetAutoPlaceableRect(mapSubItem, viewBounds, availableRect);
			switch (mapSubItem.Position)
			{
				case MapPosition.TopLeft:
					// TopLeft searches rightwards: from-items are TopLeft or left-side items, the
					// candidate starts at their right edge, and it must stay inside the right and
					// bottom of the area.
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Left, rect.Top),
						(x, y) => new RectangleF(x, y, rect.Width, rect.Height), new CoordinateComparer(rect.Top, true), new CoordinateComparer(rect.Left, true),
						p => IsTopPosition(p) || IsLeftPosition(p) || IsRightPosition(p), p => p == MapPosition.TopLeft || IsLeftPosition(p),
						r => r.Top + r.Height, r => r.Left + r.Width,
						r => r.Left + r.Width > availableRect.Left + availableRect.Width ||
						     r.Top + r.Height > availableRect.Top + availableRect.Height, p => IsTopPosition(p));

				case MapPosition.TopRight:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Left, rect.Top),
						(x, y) => new RectangleF(x, y, rect.Width, rect.Height), new CoordinateComparer(rect.Top, true),
						new CoordinateComparer(rect.Left + rect.Width, false), p => IsTopPosition(p) || IsLeftPosition(p) || IsRightPosition(p),
						p => p == MapPosition.TopRight || IsRightPosition(p),
						r => r.Top + r.Height, r => r.Left - rect.Width,
						r => r.Left < availableRect.Left || r.Top + r.Height > availableRect.Top + availableRect.Height, p => IsTopPosition(p));

				case MapPosition.TopCenter:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Left, rect.Top),
						(x, y) => new RectangleF(x, y, rect.Width, rect.Height),
						new CoordinateComparer(rect.Top, true), new CoordinateComparer(rect.Left + rect.Width, true), new CoordinateComparer(rect.Left, false),
						p => IsTopPosition(p) || IsLeftPosition(p) || IsRightPosition(p),
						p => p == MapPosition.TopCenter || p == MapPosition.TopLeft || IsLeftPosition(p),
						p => p == MapPosition.TopCenter || p == MapPosition.TopRight || IsRightPosition(p),
						r => r.Top + r.Height, r => r.Left + r.Width, r => r.Left - rect.Width,
						r => r.Left + r.Width > availableRect.Left + availableRect.Width || r.Left < availableRect.Left ||
						     r.Top + r.Height > availableRect.Top + availableRect.Height, p => IsTopPosition(p));

				case MapPosition.BottomLeft:
					// Bottom positions stack upwards, so the orthogonal stops are the top edges of
					// other items, sorted in descending order from the candidate's bottom edge.
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Left, rect.Top + rect.Height),
						(x, y) => new RectangleF(x, y - rect.Height, rect.Width, rect.Height),
						new CoordinateComparer(rect.Top + rect.Height, false), new CoordinateComparer(rect.Left, true),
						p => IsBottomPosition(p) || IsLeftPosition(p) || IsRightPosition(p), p => p == MapPosition.BottomLeft || IsLeftPosition(p),
						r => r.Top, r => r.Left + r.Width,
						r => r.Left + r.Width > availableRect.Left + availableRect.Width ||
						     r.Top < availableRect.Top, p => IsBottomPosition(p));

				case MapPosition.BottomRight:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Left, rect.Top + rect.Height),
						(x, y) => new RectangleF(x, y - rect.Height, rect.Width, rect.Height),
						new CoordinateComparer(rect.Top + rect.Height, false), new CoordinateComparer(rect.Left, false),
						p => IsBottomPosition(p) || IsLeftPosition(p) || IsRightPosition(p), p => p == MapPosition.BottomRight || IsRightPosition(p),
						r => r.Top, r => r.Left - rect.Width,
						r => r.Left < availableRect.Left || r.Top < availableRect.Top, p => IsBottomPosition(p));

				case MapPosition.BottomCenter:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Left, rect.Top + rect.Height),
						(x, y) => new RectangleF(x, y - rect.Height, rect.Width, rect.Height),
						new CoordinateComparer(rect.Top + rect.Height, false), new CoordinateComparer(rect.Left + rect.Width, true),
						new CoordinateComparer(rect.Left, false),
						p => IsBottomPosition(p) || IsLeftPosition(p) || IsRightPosition(p),
						p => p == MapPosition.BottomCenter || p == MapPosition.BottomLeft || IsLeftPosition(p),
						p => p == MapPosition.BottomCenter || p == MapPosition.BottomRight || IsRightPosition(p),
						r => r.Top, r => r.Left + r.Width, r => r.Left - rect.Width,
						r => r.Left + r.Width > availableRect.Left + availableRect.Width || r.Left < availableRect.Left ||
						     r.Top < availableRect.Top, p => IsBottomPosition(p));

				case MapPosition.LeftBottom:
					// Axes are swapped: start holds (Top, Left), and createRect builds (y, x), so
					// the along-side search runs vertically. The selector r.Top - rect.Height
					// places the candidate directly above a found item.
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Top, rect.Left),
						(x, y) => new RectangleF(y, x, rect.Width, rect.Height),
						new CoordinateComparer(rect.Left, true), new CoordinateComparer(rect.Top + rect.Height, false),
						p => IsLeftPosition(p) || IsTopPosition(p) || IsBottomPosition(p), p => p == MapPosition.LeftBottom || IsBottomPosition(p),
						r => r.Left + r.Width, r => r.Top - rect.Height,
						r => r.Top < availableRect.Top || r.Left + r.Width > availableRect.Left + availableRect.Width, p => IsLeftPosition(p));

				case MapPosition.LeftTop:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Top, rect.Left),
						(x, y) => new RectangleF(y, x, rect.Width, rect.Height), new CoordinateComparer(rect.Left, true),
						new CoordinateComparer(rect.Top, true), p => IsLeftPosition(p) || IsTopPosition(p) || IsBottomPosition(p),
						p => p == MapPosition.LeftTop || IsTopPosition(p),
						r => r.Left + r.Width, r => r.Top + r.Height,
						r => r.Top + r.Height > availableRect.Top + availableRect.Height ||
						     r.Left + r.Width > availableRect.Left + availableRect.Width, p => IsLeftPosition(p));

				case MapPosition.LeftCenter:
					// The along-side coordinate here is the candidate's bottom edge. createRect
					// subtracts the height, from-items place it above others, and to-items place
					// its top at another item's bottom.
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Top + rect.Height, rect.Left),
						(x, y) => new RectangleF(y, x - rect.Height, rect.Width, rect.Height), new CoordinateComparer(rect.Left, true),
						new CoordinateComparer(rect.Top, false), new CoordinateComparer(rect.Top + rect.Height, true),
						p => IsLeftPosition(p) || IsTopPosition(p) || IsBottomPosition(p),
						p => p == MapPosition.LeftCenter || p == MapPosition.LeftBottom || IsBottomPosition(p),
						p => p == MapPosition.LeftCenter || p == MapPosition.LeftTop || IsTopPosition(p),
						r => r.Left + r.Width, r => r.Top, r => r.Top + r.Height + rect.Height,
						r => r.Top + r.Height > availableRect.Top + availableRect.Height || r.Top < availableRect.Top ||
						     r.Left + r.Width > availableRect.Left + availableRect.Width, p => IsLeftPosition(p));

				case MapPosition.RightBottom:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Top, rect.Left + rect.Width),
						(x, y) => new RectangleF(y - rect.Width, x, rect.Width, rect.Height),
						new CoordinateComparer(rect.Left + rect.Width, false), new CoordinateComparer(rect.Top + rect.Height, false),
						p => IsRightPosition(p) || IsTopPosition(p) || IsBottomPosition(p), p => p == MapPosition.RightBottom || IsBottomPosition(p),
						r => r.Left, r => r.Top - rect.Height,
						r => r.Top < availableRect.Top || r.Left < availableRect.Left, p => IsRightPosition(p));

				case MapPosition.RightTop:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Top, rect.Left + rect.Width),
						(x, y) => new RectangleF(y - rect.Width, x, rect.Width, rect.Height),
						new CoordinateComparer(rect.Left + rect.Width, false), new CoordinateComparer(rect.Top, true),
						p => IsRightPosition(p) || IsTopPosition(p) || IsBottomPosition(p), p => p == MapPosition.RightTop || IsTopPosition(p),
						r => r.Left, r => r.Top + r.Height,
						r => r.Top + r.Height > availableRect.Top + availableRect.Height || r.Left < availableRect.Left, p => IsRightPosition(p));

				case MapPosition.RightCenter:
					return new LayoutContext2(layoutItems, rect, new PointF(rect.Top, rect.Left + rect.Width),
						(x, y) => new RectangleF(y - rect.Width, x, rect.Width, rect.Height),
						new CoordinateComparer(rect.Left + rect.Width, false), new CoordinateComparer(rect.Top, false),
						new CoordinateComparer(rect.Top + rect.Height, true), p => IsRightPosition(p) || IsTopPosition(p) || IsBottomPosition(p),
						p => p == MapPosition.RightCenter || p == MapPosition.RightBottom || IsBottomPosition(p),
						p => p == MapPosition.RightCenter || p == MapPosition.RightTop || IsTopPosition(p),
						r => r.Left, r => r.Top - rect.Height, r => r.Top + r.Height,
						r => r.Top + r.Height > availableRect.Top + availableRect.Height || r.Top < availableRect.Top ||
						     r.Left < availableRect.Left, p => IsRightPosition(p));

				// Returns null for any position not handled above.
				default:
					return null;
			}
		}

	}
}
