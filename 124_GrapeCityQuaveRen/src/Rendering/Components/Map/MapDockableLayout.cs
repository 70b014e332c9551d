/*
 * Computes a rectangle for each sub-item of a map inside given bounds, in four steps: freely
 * placed items first, then items docked outside the viewport, then the viewport, then items docked
 * inside it. Each docked item starts at a natural spot on one of twelve edge positions. When that
 * spot overlaps earlier items or leaves the available area, a search moves it past those items,
 * using coordinate lists that a per-position LayoutContext collects and sorts. Every rectangle is
 * written into a shared dictionary as soon as it is known, so earlier items become obstacles for
 * later ones and input order affects the result. Sizes include the item's margins, which are
 * stripped from every rectangle only at the end.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;

    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

    /// <summary>
    /// The only state kept between calls is the dictionary field, and each Layout call with
    /// non-empty bounds replaces it.
    /// </summary>
    internal class MapDockableLayout
    {
        /// <summary>
        /// Caller-supplied measuring function; it receives the item and the constraint size left
        /// after margins, and its result is treated as the size without margins.
        /// </summary>
        private readonly Func<IMapSubItem, SizeF, SizeF> _measurer;
        /// <summary>
        /// Rectangles placed so far in the current Layout call, margins still included; every
        /// LayoutContext reads this same dictionary to find obstacles, so entries must be added in
        /// placement order.
        /// </summary>
        private Dictionary<IMapSubItem, RectangleF> _layoutItems;

        /// <summary>
        /// A null measurer is rejected here, so Measure can call it without a check.
        /// </summary>
        public MapDockableLayout(Func<IMapSubItem, SizeF, SizeF> measurer)
        {
            if (measurer == null)
            {
                throw new ArgumentNullException(nameof(measurer));
            }

            _measurer = measurer;
        }

        private SizeF Measure(IMapSubItem item, SizeF constraints)
        {
            // Margins are subtracted from the constraints before measuring and added back
            // afterwards, so the result is the outer size. Example: constraints 1000×500 with
            // margins 10/20 left/right and 5/5 top/bottom give the measurer 970×490; if it returns
            // 400×100, the result is 430×110.
            var twipsHMargins = item.LeftMargin.ToTwips() + item.RightMargin.ToTwips();
            var twipsBMargins = item.TopMargin.ToTwips() + item.BottomMargin.ToTwips();
            var originalSizeF = _measurer(item, new SizeF(constraints.Width - twipsHMargins, constraints.Height - twipsBMargins));
            return new SizeF(originalSizeF.Width + twipsHMargins, originalSizeF.Height + twipsBMargins);
        }

        /// <summary>
        /// Chooses the constraint box: legends are limited by viewBounds, every other item by
        /// availBounds.
        /// </summary>
        private SizeF Measure(IMapSubItem item, RectangleF viewBounds, RectangleF availBounds)
        {
            if (item is IMapLegend legend)
            {
                // A legend on the left or right side may take at most half the view width, and one
                // on the top or bottom at most half the view height. Example: in a 2000×1000 view,
                // a TopLeft legend is measured against 2000×500 and a RightCenter legend against
                // 1000×1000.
                float w = IsRightSide(legend.Position) || IsLeftSide(legend.Position) ? 0.5f : 1, h = IsTopSide(legend.Position) || IsBottomSide(legend.Position) ? 0.5f : 1;
                return Measure(item, new SizeF(viewBounds.Width * w, viewBounds.Height * h));
            }

            return Measure(item, new SizeF(availBounds.Width, availBounds.Height));
        }

        /// <summary>
        /// Returns a new dictionary mapping every item and the viewport to its final rectangle,
        /// with margins removed. Inner docked items are placed within the viewport's rectangle, so
        /// the viewport must be positioned before them, and it in turn depends on the space left by
        /// the outside-docked items.
        /// </summary>
        public IDictionary<IMapSubItem, RectangleF> Layout(RectangleF bounds, IMapSubItem viewport, IEnumerable<IMapDockableSubItem> items)
        {
            if (bounds.IsEmpty)
            {
                // Empty bounds return an empty result at once, leaving the field as the previous
                // call left it.
                return new Dictionary<IMapSubItem, RectangleF>();
            }

            // A fresh dictionary per call, which drops the previous call's rectangles.
            _layoutItems = new Dictionary<IMapSubItem, RectangleF>();
            var dockedItems = new List<IMapDockableSubItem>();
            var dockedOutsideItems = new List<IMapDockableSubItem>();

            // step 1: align the non-docked items at the container
            foreach (var item in items)
            {
                // Docked items are only collected here; they are placed after all non-docked items
                // are stored, so the non-docked items already count as obstacles.
                if (item.IsDocked())
                {
                    if (!item.DockOutsideViewport)
                    {
                        dockedItems.Add(item);
                    }
                    else
                    {
                        dockedOutsideItems.Add(item);
                    }

                    continue;
                }

                // Non-docked items are placed directly from their own bounds and are never moved
                // away from overlaps.
                _layoutItems[item] = LayoutNonDockedItem(item, bounds);
            }

            // step 2: align docked items outside viewport
            var viewBounds = LayoutDockedItems(bounds, bounds, dockedOutsideItems);

            // step 3: align the viewport
            var vp = viewport.GetBounds(bounds);
            // GetBounds yields offsets relative to the container, so they are shifted by the
            // bounds origin.
            var rcVp = new RectangleF(bounds.X + vp.Left, bounds.Y + vp.Top, vp.Width, vp.Height);
            // An auto-sized docked viewport fills whatever the outside-docked items left over;
            // otherwise its own bounds are used unchanged.
            var viewportSize = (viewport.HasAutoSize() && viewport.IsDocked()) ? viewBounds : rcVp;
            _layoutItems[viewport] = viewportSize;

            // step 4: align docked items inside viewport
            var availableRect = ExcludeMargins(viewport, viewportSize);
            // Inner items are measured against the viewport's full rectangle but placed within its
            // margin-free area; the shrunken rectangle returned here is not used.
            LayoutDockedItems(viewportSize, availableRect, dockedItems);
            // Stored rectangles include margins, so margins take part in every overlap check; this
            // final copy strips them from each entry, the viewport included.
            return _layoutItems.ToDictionary(x => x.Key, x => ExcludeMargins(x.Key, x.Value));
        }

        /// <summary>
        /// Shrinks a rectangle inward by the item's four margins. Example: (0,0,500,300) with left
        /// 10, top 20, right 30 and bottom 40 becomes (10,20,460,240). Margins larger than the
        /// rectangle yield a negative width or height, which is returned as is.
        /// </summary>
        private static RectangleF ExcludeMargins(IMapSubItem mapSubItem, RectangleF bounds)
        {
            var leftMargin = mapSubItem.LeftMargin.ToTwips();
            var topMargin = mapSubItem.TopMargin.ToTwips();
            var rightMargin = mapSubItem.RightMargin.ToTwips();
            var bottomMargin = mapSubItem.BottomMargin.ToTwips();
            var hMargins = leftMargin + rightMargin;
            var vMargins = topMargin + bottomMargin;
            return new RectangleF(bounds.Left + leftMargin, bounds.Top + topMargin, bounds.Width - hMargins, bounds.Height - vMargins);
        }

        /// <summary>
        /// Finds a position for one docked item that collides with nothing, or returns its original
        /// rectangle when no candidate fits. Each candidate is built from two coordinates: an
        /// orthogonal one, which is the distance from the docking edge, and one along the edge. A
        /// collision means overlapping a stored dockable rectangle with positive area, or lying
        /// outside the available area while at least one dockable rectangle is stored.
        /// </summary>
        private static RectangleF LayoutItem(LayoutContext layoutContext)
        {
            var result = layoutContext.OriginalRect;

            // First try to find aligment for each layout item(inclusive not docked items), on the same side with the current one, but outside the partent rectangle.
            if (layoutContext.IntersectedWithAnyItems(result))
            {
                // Orthogonal coordinates are tried nearest the edge first. For each one, every
                // start coordinate is tried, then the end coordinates running the other way, and
                // the first candidate with no collision wins.
                foreach (var orthogonal in layoutContext.CommonOrthogonalCoordinates)
                {
                    foreach (var from in layoutContext.StartCoordinates)
                    {
                        result = layoutContext.CreateRectangle(from, orthogonal);
                        if (!layoutContext.IntersectedWithAnyItems(result))
                        {
                            return result;
                        }
                    }

                    // Only the three center positions build end coordinates; corner positions
                    // slide in a single direction.
                    if (layoutContext.EndCoordinates != null)
                    {
                        foreach (var to in layoutContext.EndCoordinates)
                        {
                            result = layoutContext.CreateRectangle(to, orthogonal);
                            if (!layoutContext.IntersectedWithAnyItems(result))
                            {
                                return result;
                            }
                        }
                    }
                }
            }

            // Second try to find aligment for current layout item, but  only inside group of docked items, which are in the same side of parent rectangle.
            result = layoutContext.OriginalRect;
            // Second pass: items on other sides are ignored, and the item only steps away from its
            // edge past items on its own side, keeping its original along-edge coordinate.
            if (layoutContext.IntersectedWithCurrentGroupItems(result))
            {
                foreach (var orthogonal in layoutContext.CurrentCroupOrthogonalCoordinates)
                {
                    // Element 0 is always the start point's along-edge coordinate, inserted by the
                    // LayoutContext constructor, so this index exists even when no other items are
                    // stored.
                    var from = layoutContext.StartCoordinates[0];
                    result = layoutContext.CreateRectangle(from, orthogonal);
                    if (!layoutContext.IntersectedWithCurrentGroupItems(result))
                    {
                        return result;
                    }
                }
            }

            // No candidate fits in either pass, so the item stays at its natural spot despite the
            // overlap.
            return layoutContext.OriginalRect;
        }

        /// <summary>
        /// Builds the search parameters for one docked item from its position. The start point's X
        /// is the along-edge coordinate and its Y the orthogonal one. createRectangle maps such a
        /// pair back to a rectangle: unchanged for top and bottom positions, swapped for left and
        /// right. For bottom positions, right positions and LeftCenter the coordinates name the far
        /// edge, so the rectangle is shifted back by its height or width.
        /// </summary>
        private LayoutContext CreateLayoutContext(IMapDockableSubItem mapDockableSubItem, RectangleF viewBounds, RectangleF availableRect)
        {
            var originalRect = GetDockedSubItemOriginRect(mapDockableSubItem, viewBounds, availableRect);
            switch (mapDockableSubItem.Position)
            {
                // Moves down past the bottom edges of items on the top, left or right side. Along
                // the edge it first tries positions right of TopLeft, TopCenter or left-side
                // items, ascending, then positions left of TopCenter, TopRight or right-side
                // items, descending. Example: an original x of 350 and a TopLeft item ending at
                // x=400 give start candidates 350, then 400.
                case MapPosition.TopCenter:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Left, originalRect.Top),
                        (x, y) => new RectangleF(x, y, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Top, true),
                        new CoordinateComparer(originalRect.Left + originalRect.Width, true),
                        new CoordinateComparer(originalRect.Left, false),
                        p => IsTopSide(p) || IsLeftSide(p) || IsRightSide(p),
                        p => p == MapPosition.TopLeft || p == MapPosition.TopCenter || IsLeftSide(p),
                        p => p == MapPosition.TopCenter || p == MapPosition.TopRight || IsRightSide(p),
                        r => r.Top + r.Height,
                        r => r.Left + r.Width,
                        r => r.Left - originalRect.Width,
                        r => r.Left + r.Width > availableRect.Left + availableRect.Width || r.Left < availableRect.Left || r.Top + r.Height > availableRect.Top + availableRect.Height,
                        IsTopSide);

                // Corner variant: it slides right only past items at TopLeft or on the left side,
                // steps down past items on the top, left or right side, and has no end
                // coordinates.
                case MapPosition.TopLeft:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Left, originalRect.Top),
                        (x, y) => new RectangleF(x, y, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Top, true),
                        new CoordinateComparer(originalRect.Left, true),
                        p => IsTopSide(p) || IsLeftSide(p) || IsRightSide(p),
                        p => p == MapPosition.TopLeft || IsLeftSide(p),
                        r => r.Top + r.Height,
                        r => r.Left + r.Width,
                        r => r.Left + r.Width > availableRect.Left + availableRect.Width || r.Top + r.Height > availableRect.Top + availableRect.Height,
                        IsTopSide);

                // Mirror of TopLeft: each candidate puts its right edge at the left edge of a
                // TopRight or right-side item, trying the rightmost first.
                case MapPosition.TopRight:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Left, originalRect.Top),
                        (x, y) => new RectangleF(x, y, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Top, true),
                        new CoordinateComparer(originalRect.Left + originalRect.Width, false),
                        p => IsTopSide(p) || IsLeftSide(p) || IsRightSide(p),
                        p => p == MapPosition.TopRight || IsRightSide(p),
                        r => r.Top + r.Height,
                        r => r.Left - originalRect.Width,
                        r => r.Left < availableRect.Left || r.Top + r.Height > availableRect.Top + availableRect.Height,
                        IsTopSide);

                // Coordinates here name the bottom edge: the orthogonal list holds other items'
                // top edges, descending, so each candidate sits just above one of them, and
                // createRectangle subtracts the height to get the top.
                case MapPosition.BottomCenter:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Left, originalRect.Top + originalRect.Height),
                        (x, y) => new RectangleF(x, y - originalRect.Height, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Top + originalRect.Height, false),
                        new CoordinateComparer(originalRect.Left + originalRect.Width, true),
                        new CoordinateComparer(originalRect.Left, false),
                        p => IsBottomSide(p) || IsLeftSide(p) || IsRightSide(p),
                        p => p == MapPosition.BottomLeft || p == MapPosition.BottomCenter || IsLeftSide(p),
                        p => p == MapPosition.BottomRight || p == MapPosition.BottomCenter || IsRightSide(p),
                        r => r.Top,
                        r => r.Left + r.Width,
                        r => r.Left - originalRect.Width,
                        r => r.Left + r.Width > availableRect.Left + availableRect.Width || r.Left < availableRect.Left || r.Top < availableRect.Top,
                        IsBottomSide);

                // Like TopLeft but rising from the bottom edge; the candidate must stay inside the
                // available area on the right and at the top.
                case MapPosition.BottomLeft:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Left, originalRect.Top + originalRect.Height),
                        (x, y) => new RectangleF(x, y - originalRect.Height, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Top + originalRect.Height, false),
                        new CoordinateComparer(originalRect.Left, true),
                        p => IsBottomSide(p) || IsLeftSide(p) || IsRightSide(p),
                        p => p == MapPosition.BottomLeft || IsLeftSide(p),
                        r => r.Top,
                        r => r.Left + r.Width,
                        r => r.Left + r.Width > availableRect.Left + availableRect.Width || r.Top < availableRect.Top,
                        IsBottomSide);

                // Mirror of BottomLeft: it slides left past BottomRight or right-side items and
                // must stay inside on the left and at the top.
                case MapPosition.BottomRight:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Left, originalRect.Top + originalRect.Height),
                        (x, y) => new RectangleF(x, y - originalRect.Height, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Top + originalRect.Height, false),
                        new CoordinateComparer(originalRect.Left, false),
                        p => IsBottomSide(p) || IsLeftSide(p) || IsRightSide(p),
                        p => p == MapPosition.BottomRight || IsRightSide(p),
                        r => r.Top,
                        r => r.Left - originalRect.Width,
                        r => r.Left < availableRect.Left || r.Top < availableRect.Top,
                        IsBottomSide);

                // The along-edge coordinate is vertical and names the bottom edge. Start values
                // put the item just above LeftCenter, LeftBottom or bottom-side items, descending;
                // end values put it just below LeftCenter, LeftTop or top-side items (their bottom
                // plus this height), ascending. The orthogonal coordinate is the left edge, moving
                // right past items on the left, top or bottom side.
                case MapPosition.LeftCenter:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Top + originalRect.Height, originalRect.Left),
                        (x, y) => new RectangleF(y, x - originalRect.Height, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Left, true),
                        new CoordinateComparer(originalRect.Top, false),
                        new CoordinateComparer(originalRect.Top + originalRect.Height, true),
                        p => IsLeftSide(p) || IsTopSide(p) || IsBottomSide(p),
                        p => p == MapPosition.LeftCenter || p == MapPosition.LeftBottom || IsBottomSide(p),
                        p => p == MapPosition.LeftCenter || p == MapPosition.LeftTop || IsTopSide(p),
                        r => r.Left + r.Width,
                        r => r.Top,
                        r => r.Top + r.Height + originalRect.Height,
                        r => r.Top + r.Height > availableRect.Top + availableRect.Height || r.Top < availableRect.Top || r.Left + r.Width > availableRect.Left + availableRect.Width,
                        IsLeftSide);

                // The along-edge coordinate is the top edge, moving down below LeftTop or top-side
                // items; there are no end coordinates.
                case MapPosition.LeftTop:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Top, originalRect.Left),
                        (x, y) => new RectangleF(y, x, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Left, true),
                        new CoordinateComparer(originalRect.Top, true),
                        p => IsLeftSide(p) || IsTopSide(p) || IsBottomSide(p),
                        p => p == MapPosition.LeftTop || IsTopSide(p),
                        r => r.Left + r.Width,
                        r => r.Top + r.Height,
                        r => r.Top + r.Height > availableRect.Top + availableRect.Height || r.Left + r.Width > availableRect.Left + availableRect.Width,
                        IsLeftSide);

                // Again the top edge, but each candidate sits just above a LeftBottom or
                // bottom-side item, trying the lowest first.
                case MapPosition.LeftBottom:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Top, originalRect.Left),
                        (x, y) => new RectangleF(y, x, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Left, true),
                        new CoordinateComparer(originalRect.Top + originalRect.Height, false),
                        p => IsLeftSide(p) || IsTopSide(p) || IsBottomSide(p),
                        p => p == MapPosition.LeftBottom || IsBottomSide(p),
                        r => r.Left + r.Width,
                        r => r.Top - originalRect.Height,
                        r => r.Top < availableRect.Top || r.Left + r.Width > availableRect.Left + availableRect.Width,
                        IsLeftSide);

                // Unlike LeftCenter, the along-edge coordinate is the top edge here. The
                // orthogonal one is the right edge, stepping left past the left edges of items on
                // the right, top or bottom side, and createRectangle subtracts the width.
                case MapPosition.RightCenter:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Top, originalRect.Left + originalRect.Width),
                        (x, y) => new RectangleF(y - originalRect.Width, x, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Left + originalRect.Width, false),
                        new CoordinateComparer(originalRect.Top, false),
                        new CoordinateComparer(originalRect.Top + originalRect.Height, true),
                        p => IsRightSide(p) || IsTopSide(p) || IsBottomSide(p),
                        p => p == MapPosition.RightCenter || p == MapPosition.RightBottom || IsBottomSide(p),
                        p => p == MapPosition.RightCenter || p == MapPosition.RightTop || IsTopSide(p),
                        r => r.Left,
                        r => r.Top - originalRect.Height,
                        r => r.Top + r.Height,
                        r => r.Top + r.Height > availableRect.Top + availableRect.Height || r.Top < availableRect.Top || r.Left < availableRect.Left,
                        IsRightSide);

                // Moves down below RightTop or top-side items and must stay inside the available
                // area at the bottom and on the left.
                case MapPosition.RightTop:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Top, originalRect.Left + originalRect.Width),
                        (x, y) => new RectangleF(y - originalRect.Width, x, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Left + originalRect.Width, false),
                        new CoordinateComparer(originalRect.Top, true),
                        p => IsRightSide(p) || IsTopSide(p) || IsBottomSide(p),
                        p => p == MapPosition.RightTop || IsTopSide(p),
                        r => r.Left,
                        r => r.Top + r.Height,
                        r => r.Top + r.Height > availableRect.Top + availableRect.Height || r.Left < availableRect.Left,
                        IsRightSide);

                // Moves up above RightBottom or bottom-side items and must stay inside the
                // available area at the top and on the left.
                case MapPosition.RightBottom:
                    return new LayoutContext(
                        _layoutItems,
                        originalRect,
                        new PointF(originalRect.Top, originalRect.Left + originalRect.Width),
                        (x, y) => new RectangleF(y - originalRect.Width, x, originalRect.Width, originalRect.Height),
                        new CoordinateComparer(originalRect.Left + originalRect.Width, false),
                        new CoordinateComparer(originalRect.Top + originalRect.Height, false),
                        p => IsRightSide(p) || IsTopSide(p) || IsBottomSide(p),
                        p => p == MapPosition.RightBottom || IsBottomSide(p),
                        r => r.Left,
                        r => r.Top - originalRect.Height,
                        r => r.Top < availableRect.Top || r.Left < availableRect.Left,
                        IsRightSide);
                // Any other position trips a debug assertion and yields no context.
                default:
                    Debug.Assert(false);
                    return null;
            }
        }

        /// <summary>
        /// Places the items one by one in input order, storing each rectangle so it becomes an
        /// obstacle for the next, and returns availableRect shrunk by the deepest band each side
        /// took. Example: availableRect (0,0,1000,800), a top item at (0,0,200,100) and a left item
        /// at (0,100,150,300) give (150,100,850,700). An item placed away from its edge also counts
        /// the gap.
        /// </summary>
        private RectangleF LayoutDockedItems(RectangleF viewBounds, RectangleF availableRect, IEnumerable<IMapDockableSubItem> mapSubItems)
        {
            // Band thicknesses start at zero, so a side with no items, or an empty sequence,
            // leaves that edge where it was.
            var topMostSideCoord = 0F;
            var bottomMostSideCoord = 0F;
            var leftMostSideCoord = 0F;
            var rightMostSideCoord = 0F;
            foreach (var mapSubItem in mapSubItems)
            {
                var rect = LayoutItem(CreateLayoutContext(mapSubItem, viewBounds, availableRect));
                // Each item counts toward one side only, chosen by the first matching test; a
                // position on no side changes no thickness.
                if (IsTopSide(mapSubItem.Position))
                {
                    // All four sides record the thickness taken up from their own edge of
                    // availableRect, measured relative to that edge.
                    topMostSideCoord = Math.Max(topMostSideCoord, rect.Top + rect.Height - availableRect.Top);
                }
                else if (IsBottomSide(mapSubItem.Position))
                {
                    bottomMostSideCoord = Math.Max(bottomMostSideCoord, availableRect.Top + availableRect.Height - rect.Top);
                }
                else if (IsLeftSide(mapSubItem.Position))
                {
                    leftMostSideCoord = Math.Max(leftMostSideCoord, rect.Left + rect.Width - availableRect.Left);
                }
                else if (IsRightSide(mapSubItem.Position))
                {
                    rightMostSideCoord = Math.Max(rightMostSideCoord, availableRect.Left + availableRect.Width - rect.Left);
                }

                // Stored at once so later items in this loop, and the inner docking pass, treat it
                // as an obstacle; an item listed twice is placed twice, and its second rectangle
                // replaces the first.
                _layoutItems[mapSubItem] = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height);
            }

            // new side size
            return new RectangleF(
                availableRect.Left + leftMostSideCoord,
                availableRect.Top + topMostSideCoord,
                availableRect.Width - leftMostSideCoord - rightMostSideCoord,
                availableRect.Height - topMostSideCoord - bottomMostSideCoord);
        }

        /// <summary>
        /// The offset always comes from GetBounds relative to the container; only the size differs,
        /// measured for auto-size items and taken from GetBounds otherwise. Example: a container at
        /// (100,50) and bounds (20,30,200,80) give (120,80,200,80).
        /// </summary>
        private RectangleF LayoutNonDockedItem(IMapDockableSubItem item, RectangleF containerBounds)
        {
            var rc = item.GetBounds(containerBounds);
            if (item.HasAutoSize())
            {
                // The container serves as both view and available bounds, so a legend here is
                // capped at half the container in one direction.
                var size = Measure(item, containerBounds, containerBounds);
                return new RectangleF(containerBounds.Left + rc.Left, containerBounds.Top + rc.Top, size.Width, size.Height);
            }

            return new RectangleF(containerBounds.X + rc.Left, containerBounds.Y + rc.Top, rc.Width, rc.Height);
        }

        /// <summary>
        /// Each of the four side tests matches three positions: the center one and the two corners
        /// whose name starts with that side.
        /// </summary>
        private static bool IsTopSide(MapPosition position) => position == MapPosition.TopCenter || position == MapPosition.TopLeft || position == MapPosition.TopRight;

        private static bool IsBottomSide(MapPosition position) => position == MapPosition.BottomCenter || position == MapPosition.BottomLeft || position == MapPosition.BottomRight;

        private static bool IsLeftSide(MapPosition position) => position == MapPosition.LeftCenter || position == MapPosition.LeftTop || position == MapPosition.LeftBottom;

        private static bool IsRightSide(MapPosition position) => position == MapPosition.RightCenter || position == MapPosition.RightTop || position == MapPosition.RightBottom;

        /// <summary>
        /// Sorts coordinates ascending when increase is true and descending otherwise.
        /// </summary>
        private class CoordinateComparer : IComparer<float>
        {
            private readonly float _start;
            private readonly bool _increase;

            public CoordinateComparer(float start, bool increase)
            {
                this._start = start;
                this._increase = increase;
            }

            public int Compare(float x, float y)
            {
                // Subtracting the same start from both values shifts them equally, so in effect it
                // leaves the order unchanged; equal values compare as 0.
                float xx = (float)(x - _start), yy = (float)(y - _start);
                if (_increase)
                {
                    if (xx > yy)
                    {
                        return 1;
                    }

                    return xx < yy ? -1 : 0;
                }
                else
                {
                    if (xx < yy)
                    {
                        return 1;
                    }

                    return xx > yy ? -1 : 0;
                }
            }
        }

        /// <summary>
        /// Gives a docked item's natural rectangle before collision handling: flush against the
        /// edges of availableRect that its position names, and centered along the edge for center
        /// positions. Only the size from GetBounds is used; its location is ignored. Example: an
        /// available width of 1000 and an item width of 300 give deltaX 350, so TopCenter starts
        /// 350 right of the left edge.
        /// </summary>
        private RectangleF GetDockedSubItemOriginRect(IMapDockableSubItem mapSubItem, RectangleF viewBounds, RectangleF availableRect)
        {
            // Positions not listed below keep this empty rectangle at the origin.
            var originalRect = new RectangleF(0, 0, 0, 0);
            var rcMapSubItem = mapSubItem.GetBounds(availableRect);
            var mapSubItemSizeF = (mapSubItem.HasAutoSize() ? Measure(mapSubItem, viewBounds, availableRect) : new SizeF(rcMapSubItem.Width, rcMapSubItem.Height));
            var deltaX = (availableRect.Width / 2) - (mapSubItemSizeF.Width / 2);
            var deltaY = (availableRect.Height / 2) - (mapSubItemSizeF.Height / 2);
            switch (mapSubItem.Position)
            {
                case MapPosition.TopCenter:
                    originalRect = new RectangleF(availableRect.Left + deltaX, availableRect.Top, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.TopLeft:
                    originalRect = new RectangleF(availableRect.Left, availableRect.Top, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.TopRight:
                    originalRect = new RectangleF(availableRect.Left + availableRect.Width - mapSubItemSizeF.Width, availableRect.Top, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.BottomCenter:
                    originalRect = new RectangleF(availableRect.Left + deltaX, availableRect.Top + availableRect.Height - mapSubItemSizeF.Height, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.BottomLeft:
                    originalRect = new RectangleF(availableRect.Left, availableRect.Top + availableRect.Height - mapSubItemSizeF.Height, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.BottomRight:
                    originalRect = new RectangleF(availableRect.Left + availableRect.Width - mapSubItemSizeF.Width, availableRect.Top + availableRect.Height - mapSubItemSizeF.Height, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                // Corners named with the side first get the same rectangle as the matching top or
                // bottom corner; only the side they are counted on differs.
                case MapPosition.LeftBottom:
                    originalRect = new RectangleF(availableRect.Left, availableRect.Top + availableRect.Height - mapSubItemSizeF.Height, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.LeftCenter:
                    originalRect = new RectangleF(availableRect.Left, availableRect.Top + deltaY, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.LeftTop:
                    originalRect = new RectangleF(availableRect.Left, availableRect.Top, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.RightBottom:
                    originalRect = new RectangleF(availableRect.Left + availableRect.Width - mapSubItemSizeF.Width, availableRect.Top + availableRect.Height - mapSubItemSizeF.Height, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.RightCenter:
                    originalRect = new RectangleF(availableRect.Left + availableRect.Width - mapSubItemSizeF.Width, availableRect.Top + deltaY, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
                case MapPosition.RightTop:
                    originalRect = new RectangleF(availableRect.Left + availableRect.Width - mapSubItemSizeF.Width, availableRect.Top, mapSubItemSizeF.Width, mapSubItemSizeF.Height);
                    break;
            }

            return originalRect;
        }

        /// <summary>
        /// Holds the precomputed coordinate lists and collision tests for placing one docked item.
        /// The lists are snapshots of the dictionary taken at construction, while the two tests
        /// read the dictionary each time they run; a context is built and used for one item before
        /// the next is stored, so both see the same entries.
        /// </summary>
        private class LayoutContext
        {
            /// <summary>
            /// Each of the two tests is true when a candidate overlaps a stored dockable rectangle,
            /// or breaks the position's bounds rule, among the entries that test considers.
            /// </summary>
            private readonly Func<RectangleF, bool> _intersectedWithAnyItems;
            private readonly Func<RectangleF, bool> _intersectedWithCurrentGroupItems;
            private readonly Func<float, float, RectangleF> _createRectangle;

            /// <summary>
            /// Overload for corner positions: it passes null for all three end parameters, which
            /// leaves EndCoordinates null.
            /// </summary>
            public LayoutContext(
                Dictionary<IMapSubItem, RectangleF> layoutItems,
                RectangleF originalRect,
                PointF start,
                Func<float, float, RectangleF> createRectangle,
                IComparer<float> orthogonalComparer,
                IComparer<float> fromComparer,
                Func<MapPosition, bool> orthogonalWhereCondition,
                Func<MapPosition, bool> fromWhereCondition,
                Func<RectangleF, float> orthogonalSelectCondition,
                Func<RectangleF, float> fromSelectCondition,
                Func<RectangleF, bool> validateCondition,
                Func<MapPosition, bool> isSameSide)
                : this(
                      layoutItems,
                      originalRect,
                      start,
                      createRectangle,
                      orthogonalComparer,
                      fromComparer,
                      null,
                      orthogonalWhereCondition,
                      fromWhereCondition,
                      null,
                      orthogonalSelectCondition,
                      fromSelectCondition,
                      null,
                      validateCondition,
                      isSameSide)
            {
            }

            /// <summary>
            /// The where-conditions pick which stored items contribute, the select-conditions turn
            /// each chosen rectangle into one coordinate, and the comparers order the resulting
            /// list.
            /// </summary>
            public LayoutContext(
                Dictionary<IMapSubItem, RectangleF> layoutItems,
                RectangleF originalRect,
                PointF start,
                Func<float, float, RectangleF> createRectangle,
                IComparer<float> orthogonalComparer,
                IComparer<float> fromComparer,
                IComparer<float> toComparer,
                Func<MapPosition, bool> orthogonalWhereCondition,
                Func<MapPosition, bool> fromWhereCondition,
                Func<MapPosition, bool> toWhereCondition,
                Func<RectangleF, float> orthogonalSelectCondition,
                Func<RectangleF, float> fromSelectCondition,
                Func<RectangleF, float> toSelectCondition,
                Func<RectangleF, bool> validateCondition,
                Func<MapPosition, bool> isSameSide)
            {
                OriginalRect = originalRect;
                // Only entries whose key is an IMapDockableSubItem contribute, since filtering
                // uses its Position; the viewport is skipped unless it is one.
                CommonOrthogonalCoordinates = layoutItems.Where(l => l.Key is IMapDockableSubItem).Where(l => orthogonalWhereCondition(((IMapDockableSubItem)l.Key).Position)).Select(l => orthogonalSelectCondition(l.Value)).ToList();
                StartCoordinates = layoutItems.Where(l => l.Key is IMapDockableSubItem).Where(l => fromWhereCondition(((IMapDockableSubItem)l.Key).Position)).Select(l => fromSelectCondition(l.Value)).ToList();
                CurrentCroupOrthogonalCoordinates = layoutItems.Where(l => l.Key is IMapDockableSubItem).Where(l => isSameSide(((IMapDockableSubItem)l.Key).Position)).Select(l => orthogonalSelectCondition(l.Value)).ToList();
                CommonOrthogonalCoordinates.Sort(orthogonalComparer);
                StartCoordinates.Sort(fromComparer);
                CurrentCroupOrthogonalCoordinates.Sort(orthogonalComparer);
                // The start values are inserted after sorting, so the item's own coordinates are
                // always tried first and every list has at least one element.
                CommonOrthogonalCoordinates.Insert(0, start.Y);
                StartCoordinates.Insert(0, start.X);
                CurrentCroupOrthogonalCoordinates.Insert(0, start.Y);
                // End coordinates are built only when all three end parameters are given.
                if (toWhereCondition != null && toSelectCondition != null && toComparer != null)
                {
                    this.EndCoordinates = layoutItems.Where(l => l.Key is IMapDockableSubItem).Where(l => toWhereCondition(((IMapDockableSubItem)l.Key).Position)).Select(l => toSelectCondition(l.Value)).ToList();
                    this.EndCoordinates.Sort(toComparer);
                    this.EndCoordinates.Insert(0, start.X);
                }

                // Any is false for an empty collection, so while no dockable rectangle is stored,
                // even a candidate outside the available area counts as free. Rectangles that only
                // touch give a zero-width or zero-height intersection and do not count as
                // overlapping.
                _intersectedWithAnyItems = r => layoutItems.Where(l => l.Key is IMapDockableSubItem).Select(l => l.Value).Any(r1 =>
                {
                    var rInter = RectangleF.Intersect(r1, r);
                    return (rInter.Width > 0 && rInter.Height > 0) || validateCondition(r);
                });

                // The same test, restricted to stored items on this item's side.
                _intersectedWithCurrentGroupItems = r => layoutItems.Where(l => l.Key is IMapDockableSubItem && isSameSide(((IMapDockableSubItem)l.Key).Position)).Select(l => l.Value).Any(r1 =>
                {
                    var rInter = RectangleF.Intersect(r1, r);
                    return (rInter.Width > 0 && rInter.Height > 0) || validateCondition(r);
                });

                _createRectangle = createRectangle;
            }

            /// <summary>
            /// Orthogonal coordinates for the first pass, ordered nearest the edge first.
            /// </summary>
            public List<float> CommonOrthogonalCoordinates { get; private set; }

            /// <summary>
            /// Orthogonal coordinates from items on this side only, used by the second pass.
            /// </summary>
            public List<float> CurrentCroupOrthogonalCoordinates { get; private set; }

            /// <summary>
            /// Along-edge coordinates to try first; element 0 is the original one.
            /// </summary>
            public List<float> StartCoordinates { get; private set; }

            /// <summary>
            /// Along-edge coordinates for the opposite direction; null for corner positions.
            /// </summary>
            public List<float> EndCoordinates { get; private set; }

            public RectangleF OriginalRect { get; private set; }

            public bool IntersectedWithAnyItems(RectangleF RectangleF) => _intersectedWithAnyItems(RectangleF);

            public bool IntersectedWithCurrentGroupItems(RectangleF RectangleF) => _intersectedWithCurrentGroupItems(RectangleF);

            /// <summary>
            /// Arguments are (along-edge, orthogonal), the order in which LayoutItem passes them.
            /// </summary>
            public RectangleF CreateRectangle(float x, float y) => _createRectangle(x, y);
        }
    }
}
