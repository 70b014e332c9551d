/*
 * Lays out the data labels of one series so they do not overlap, using one of two strategies
 * chosen by Create. Callers pass each label through AddLabelItem, then use GetLabels to get the
 * callouts to draw. ApplyLayout hands the series and this layout to the shared CalloutLayout, and
 * every callout is registered with that same helper through CreateLabel. OverlapAvoidingLayout
 * leaves labels at their natural spot until one collides, turns the colliding ones into callouts
 * and slides them into free horizontal bands. DirectLabelLayout makes every label a callout and
 * arranges each side's column from top to bottom.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Base class for resolving overlapping labels.
    /// </summary>
    internal abstract class LabelLayout
    {
        #region fields

        private readonly IList<LabelItem> _labels;
        /// <summary>
        /// Set once in the constructor. When false, AddLabelItem discards every label, so
        /// LabelItems stays empty and BuildLabels has nothing to arrange.
        /// </summary>
        private readonly bool _isResolveOverlap;
        private readonly LegendItem3 _series;
        private readonly int _seriesIndex;
        private readonly ChartRendererBase _renderer;
        /// <summary>
        /// Shared callout helper: every callout made by CreateLabel is registered here, and
        /// ApplyLayout works on this same instance.
        /// </summary>
        private readonly CalloutLayout _moveHelper;

        protected LabelLayout(ChartRendererBase renderer, LegendItem3 series, int seriesIndex)
        {
            _renderer = renderer;
            _series = series;
            _seriesIndex = seriesIndex;

            _moveHelper = new CalloutLayout(renderer);
            if (renderer != null)
            {
                // The plot size runs from the origin to the viewport's right and bottom edges, so
                // a viewport offset from the origin gives a size larger than the viewport. This is
                // skipped when renderer is null.
                _moveHelper.PlotSize = new SizeF(renderer.Viewport.Right, renderer.Viewport.Bottom);
            }

            // True only when the series, its appearance and its label text all exist and the text
            // is non-empty.
            _isResolveOverlap = series != null && series.Appearance != null && series.Appearance.LabelText != null && !string.IsNullOrEmpty(series.Appearance.LabelText.Text);
            _labels = new List<LabelItem>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the data point labels.
        /// </summary>
        protected IList<LabelItem> LabelItems
        {
            get
            {
                return _labels;
            }
        }

        /// <summary>
        /// Gets the renderer.
        /// </summary>
        protected ChartRendererBase RenderContext
        {
            get
            {
                return _renderer;
            }
        }

        /// <summary>
        /// Gets the series object.
        /// </summary>
        protected LegendItem3 Series
        {
            get
            {
                return _series;
            }
        }

        /// <summary>
        /// Gets the series index.
        /// </summary>
        protected int SeriesIndex
        {
            get
            {
                return _seriesIndex;
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Add label to the move manager.
        /// </summary>
        /// <param name="pt">Data point.</param>
        /// <param name="x">X-offset.</param>
        /// <param name="y">Y-offset.</param>
        /// <param name="w">Width.</param>
        /// <param name="index">The point index.</param>
        protected CalloutLayout.Callout CreateLabel(PointF pt, float x, float y, float w, int index)
        {
            // Registers the callout with the shared helper and returns it, so the same object is
            // tracked by the helper and can be wrapped by a LayoutLabelItem.
            return _moveHelper.AddCallout(pt, x, y, w, index);
        }

        /// <summary>
        /// Moves the callout labels.
        /// </summary>
        public void ApplyLayout()
        {
            _moveHelper.LayoutCallouts(_series, this);
        }

        /// <summary>
        /// Resolves overlapped labels.
        /// </summary>
        /// <param name="rect">Area where labels are placed.</param>
        public IEnumerable<CalloutLayout.Callout> GetLabels(RectangleF rect)
        {
            return BuildLabels(rect);
        }

        /// <summary>
        /// Adds the label position.
        /// </summary>
        /// <param name="index">The point index.</param>
        /// <param name="point">The point position.</param>
        /// <param name="x">The X pixel offset.</param>
        /// <param name="y">The Y pixel offset.</param>
        /// <param name="width">The width of the label.</param>
        /// <param name="height">The height of the label.</param>
        public void AddLabelItem(int index, PointF point, float x, float y, float width, float height)
        {
            // This check comes before CreateLabelItem, so a series without label text causes no
            // sink updates and no callouts.
            if (!_isResolveOverlap)
            {
                return;
            }

            var label = CreateLabelItem(index, point, x, y, width, height);
            _labels.Add(label);
        }
        #endregion

        #region Factory method
        /// <summary>
        /// Creates the label layout.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        /// <param name="sink">The receiver of the label locations.</param>
        /// <param name="series">The series object.</param>
        /// <param name="seriesIndex">Index of the series.</param>
        /// <param name="area">The area rectangle.</param>
        /// <returns>The label layout.</returns>
        public static LabelLayout Create(ChartRendererBase renderer, PointSink sink, LegendItem3 series, int seriesIndex, RectangleF area)
        {
            // Shadowed pie settings select DirectLabelLayout; any other defaults, including
            // non-pie ones, get OverlapAvoidingLayout. series is dereferenced here, so it must not
            // be null.
            var settings = series.Defaults as PieSettings;
            var useCallout = !(settings != null && settings.Shadow);

            if (useCallout)
            {
                return new OverlapAvoidingLayout(renderer, series, seriesIndex, sink, area);
            }

            return new DirectLabelLayout(renderer, series, seriesIndex);
        }

        #endregion

        #region protected abstract methods

        /// <summary>
        /// Called to return set of the callouts.
        /// </summary>
        /// <param name="rect">Area where labels are placed.</param>
        /// <returns>The set of the callouts.</returns>
        protected abstract IEnumerable<CalloutLayout.Callout> BuildLabels(RectangleF rect);

        /// <summary>
        /// Called to add label position.
        /// </summary>
        /// <param name="index">The point index.</param>
        /// <param name="point">The point position.</param>
        /// <param name="x">The X pixel offset.</param>
        /// <param name="y">The Y pixel offset.</param>
        /// <param name="width">The width of the label.</param>
        /// <param name="height">The height of the label.</param>
        /// <returns>The label item.</returns>
        protected abstract LabelItem CreateLabelItem(int index, PointF point, float x, float y, float width, float height);
        #endregion

        #region Overlap avoiding layout
        /// <summary>
        /// Provides resolving overlapping labels using callouts.
        /// </summary>
        internal class OverlapAvoidingLayout : LabelLayout
        {
            /// <summary>
            /// Area passed to ILabelSettings.GetLabelBounds when each label is measured at its
            /// natural position.
            /// </summary>
            private readonly RectangleF _area;
            /// <summary>
            /// Bounds of every label kept at its natural position so far, in the order AddLabelItem
            /// was called, so earlier labels win any collision with later ones.
            /// </summary>
            private readonly IList<RectangleF> _fixedRectangles;
            /// <summary>
            /// Receives the location of each label that stays in place and the removal of each
            /// label that becomes a callout.
            /// </summary>
            private readonly PointSink _sink;

            public OverlapAvoidingLayout(ChartRendererBase renderer, LegendItem3 series, int seriesIndex, PointSink sink, RectangleF area)
                : base(renderer, series, seriesIndex)
            {
                _sink = sink;
                _area = area;
                _fixedRectangles = new List<RectangleF>();
            }

            #region override methods

            /// <summary>
            /// Called to add label position.
            /// </summary>
            /// <param name="index">The point index.</param>
            /// <param name="point">The point position.</param>
            /// <param name="x">The X pixel offset.</param>
            /// <param name="y">The Y pixel offset.</param>
            /// <param name="width">The width of the label.</param>
            /// <param name="height">The height of the label.</param>
            /// <returns>The label item.</returns>
            protected override LabelItem CreateLabelItem(int index, PointF point, float x, float y, float width, float height)
            {
                // Radial distance from the point is width * (x + 1 + 2y) / 2; for width 10, x 0
                // and y 1 this gives 10 * 3 / 2 = 15.
                var distance = width * (x + 1f + 2f * y) / 2f;
                // ChartUtilities.PolarToSize turns the distance and height into an offset from the
                // point, which gives the label's natural location.
                var location = point + ChartUtilities.PolarToSize(distance, height);
                var bounds = ILabelSettings.GetLabelBounds(RenderContext, index, location, Series, _area);

                // A collision with any earlier fixed label turns this one into a callout; labels
                // are checked only against fixed rectangles, never against callouts.
                if (_fixedRectangles.Any(r => r.IntersectsWith(bounds)))
                {
                    // As in DirectLabelLayout, y, width and height fill CreateLabel's x, y and w
                    // parameters.
                    var callout = CreateLabel(point, y, width, height, index);
                    // The sink drops this point's direct label, because the callout now stands for
                    // it.
                    _sink.RemoveLabel(SeriesIndex, index);
                    return new LayoutLabelItem(callout);
                }

                // The bounds are recorded after the sink update, so later labels of this series
                // are checked against this one.
                _sink.SetLabelLocation(SeriesIndex, index, location);
                _fixedRectangles.Add(bounds);
                return new FixedLabelItem(bounds);
            }

            /// <summary>
            /// Called to return set of the callouts.
            /// </summary>
            /// <param name="rect">Area where labels are placed.</param>
            /// <returns>The set of the callouts.</returns>
            protected override IEnumerable<CalloutLayout.Callout> BuildLabels(RectangleF rect)
            {
                // Sort label collection by Y coordinates.
                var labels = LabelItems.ToList();
                // Sorting by top edge makes the scan below walk down the plot. List.Sort is not
                // stable, so labels with equal tops may come in any order.
                labels.Sort((l, r) => l.Bounds.Top.CompareTo(r.Bounds.Top));

                var placedList = new List<LabelItem>();

                // Marking a label placed and adding it to placedList always happen together; for a
                // LayoutLabelItem, IsPlaced also makes its callout visible.
                Action<LabelItem> fixLabel = label =>
                {
                    label.IsPlaced = true;
                    placedList.Add(label);
                };

                // All fixed labels are placed before the scan, so the intersection test below
                // already sees every one of them, including those lower down.
                ChartUtilities.ForEach(labels.OfType<FixedLabelItem>(), label => fixLabel(label));

                var freeRangeRectList = new List<RectangleF>();

                // Starts a zero-height band at the top of rect. Each placed label closes the open
                // band at its own top and opens a new band at its bottom.
                RectangleF freeRect = new RectangleF(rect.Left, rect.Top, rect.Width, 0);

                // Maps each label the scan could not place to the index of the band that was open
                // when the label was reached.
                var rectangles = new Dictionary<LabelItem, int>();

                foreach (var label in labels)
                {
                    // A callout keeps its own spot only if it clears every label placed so far.
                    if (!label.IsPlaced && !placedList.Any(p => p.Bounds.IntersectsWith(label.Bounds)))
                    {
                        fixLabel(label);
                    }

                    if (label.IsPlaced)
                    {
                        // Clamped at zero so that overlapping placed labels give an empty band
                        // rather than a negative one.
                        freeRect.Height = Math.Max(0, label.Bounds.Top - freeRect.Top);
                        freeRangeRectList.Add(freeRect);

                        freeRect = new RectangleF(rect.Left, label.Bounds.Bottom, rect.Width, 0);
                    }
                    else
                    {
                        // Example: rect from 0 to 100, placed labels at 10–20 and 50–60, and a
                        // callout at 15–23 between them. The bands become 0–10, 20–50 and 60–100,
                        // and the callout is stored with index 1, the 20–50 band.
                        rectangles.Add(label, freeRangeRectList.Count);
                    }
                }

                // The last open band runs down to rect.Bottom.
                freeRect.Height = rect.Bottom - freeRect.Top;
                freeRangeRectList.Add(freeRect);

                // Move the remaining labels into the nearest free area that is high enough.
                foreach (var pair in rectangles)
                {
                    var label = pair.Key;
                    // In the example, the 20–50 band is 5 px below the callout's top and the 0–10
                    // band is 13 px above its bottom, so index 1 wins.
                    var number = GetBestArea(label.Bounds, pair.Value, freeRangeRectList);

                    // -1 means no band is tall enough; such a label stays unplaced and is left out
                    // of the result.
                    if (number < freeRangeRectList.Count && number >= 0)
                    {
                        // A failed move leaves the label unplaced and the bands unchanged.
                        if (!MoveLabel(label, freeRangeRectList, number))
                        {
                            continue;
                        }

                        fixLabel(label);
                    }
                }

                // Reversing puts the callouts moved into bands first and those placed during the
                // scan after them; OfType drops the fixed labels.
                placedList.Reverse();

                return placedList.OfType<LayoutLabelItem>().Select(r => r.Label);
            }

            #endregion

            /// <summary>
            /// Slides the label vertically into band number and shrinks that band by the label's
            /// height. When the band's top is below the label's top, the label's top moves to the
            /// band's top and the band loses its upper part; in the example the label moves 5 px to
            /// 20–28 and the band becomes 28–50. Otherwise the label's bottom is aligned with the
            /// band's bottom and the band loses height at its bottom. If TryMove refuses, it
            /// returns false without touching the band.
            /// </summary>
            private static bool MoveLabel(LabelItem label, IList<RectangleF> freeRangeRectList, int number)
            {
                var calloutRect = label.Bounds;
                var freeRect = freeRangeRectList[number];
                var up = freeRect.Top > calloutRect.Top;
                var height = up ? freeRect.Top - calloutRect.Top : freeRect.Bottom - calloutRect.Bottom;

                if (!label.TryMove(new SizeF(0, height)))
                {
                    return false;
                }

                freeRangeRectList[number] = new RectangleF(freeRect.Left, up ? freeRect.Top + calloutRect.Height : freeRect.Top, freeRect.Width, freeRect.Height - calloutRect.Height);
                return true;
            }

            /// <summary>
            /// Searches from order toward higher band indexes and from order - 1 toward lower ones,
            /// and returns -1 when neither search finds a band tall enough. When both succeed, the
            /// lower-index band wins only if its distance is strictly smaller, so ties go to the
            /// higher-index band.
            /// </summary>
            private static int GetBestArea(RectangleF rect, int order, IList<RectangleF> freeRangeRectList)
            {
                float heightDifferenceUp;
                var findIndexUp = FindIndex(rect, order, true, freeRangeRectList, out heightDifferenceUp);
                float heightDifferenceDown;
                var findIndexDown = FindIndex(rect, order - 1, false, freeRangeRectList, out heightDifferenceDown);

                if (findIndexUp == -1 && findIndexDown == -1)
                {
                    return -1;
                }

                if (findIndexDown == -1)
                {
                    return findIndexUp;
                }

                if (findIndexUp == -1)
                {
                    return findIndexDown;
                }

                if (heightDifferenceDown < heightDifferenceUp)
                {
                    return findIndexDown;
                }

                return findIndexUp;
            }

            /// <summary>
            /// Walks freeRectList from startIndex, forward when direction is true and backward
            /// otherwise, and returns the first band at least as tall as labelRect. The distance is
            /// measured top to top going forward and bottom to bottom going backward. A startIndex
            /// outside the list, such as -1 for a label above the first placed one, returns -1 at
            /// once with heightDifference 0.
            /// </summary>
            private static int FindIndex(RectangleF labelRect, int startIndex, bool direction, IList<RectangleF> freeRectList, out float heightDifference)
            {
                var i = direction ? 1 : -1;
                var count = freeRectList.Count;
                for (int index = startIndex; index < count && index >= 0; index += i)
                {
                    var rect = freeRectList[index];
                    if (rect.Height >= labelRect.Height)
                    {
                        heightDifference = direction ? rect.Top - labelRect.Top : labelRect.Bottom - rect.Bottom;
                        return index;
                    }
                }

                heightDifference = 0;
                return -1;
            }
        }
        #endregion

        #region Direct layout
        /// <summary>
        /// Places the callouts per side, shifting them to avoid overlapping.
        /// </summary>
        internal class DirectLabelLayout : LabelLayout
        {
            public DirectLabelLayout(ChartRendererBase renderer, LegendItem3 series, int seriesIndex)
                : base(renderer, series, seriesIndex)
            {
            }

            protected override LabelItem CreateLabelItem(int index, PointF point, float x, float y, float width, float height)
            {
                // Every label becomes a callout; BuildLabels depends on this when it casts every
                // item to LayoutLabelItem.
                return new LayoutLabelItem(CreateLabel(point, y, width, height, index));
            }

            protected override IEnumerable<CalloutLayout.Callout> BuildLabels(RectangleF rect)
            {
                var callouts = LabelItems.Cast<LayoutLabelItem>().Select(l => l.Label).ToList();

                // Left-side and right-side callouts are arranged as independent columns. Each
                // group is copied because ArrangeColumn reorders the list it receives.
                foreach (IList<CalloutLayout.Callout> group in GroupItems(callouts, c => c.IsLeft).Values)
                {
                    ArrangeColumn(rect, new List<CalloutLayout.Callout>(group));
                }

                // The result keeps the order in which labels were added and includes only the
                // callouts ArrangeColumn left visible.
                return callouts.Where(c => c.Visible);
            }

            /// <summary>
            /// Sorts the column by anchor, hides each callout that overlaps the last visible one,
            /// and stops there if nothing was hidden. Otherwise it walks the column again. For each
            /// callout it restores the order against its neighbours, pushes earlier callouts up to
            /// clear overlaps, and may slide the callout sideways. It then decides visibility again
            /// from the final bounds.
            /// </summary>
            private static void ArrangeColumn(RectangleF area, List<CalloutLayout.Callout> callouts)
            {
                callouts.Sort(CompareCallouts);

                var lastRect = RectangleF.Empty;
                foreach (var callout in callouts)
                {
                    var bounds = callout.Bounds;
                    // Only the last visible callout is compared, so a hidden callout never blocks
                    // the one after it.
                    if (!lastRect.IsEmpty && bounds.IntersectsWith(lastRect))
                    {
                        callout.Visible = false;
                    }
                    else
                    {
                        callout.Visible = true;
                        lastRect = bounds;
                    }
                }

                if (callouts.All(c => c.Visible))
                {
                    return;
                }

                // Each previous neighbour's bounds are read after its own adjustment, so
                // corrections carry down the column.
                for (int n = 0; n < callouts.Count; n++)
                {
                    var bounds = callouts[n].Bounds;
                    var location = bounds.Location;
                    int previous = n > 0 ? n - 1 : -1;
                    int next = n + 1 < callouts.Count ? n + 1 : -1;

                    if (next < 0 && previous < 0)
                    {
                        continue;
                    }

                    var nextRect = RectangleF.Empty;
                    var previousRect = RectangleF.Empty;

                    if (next >= 0)
                    {
                        nextRect = callouts[next].Bounds;
                        // A callout that sits below its successor is put directly above it, but
                        // never above the area's top.
                        if (bounds.Y > nextRect.Y)
                        {
                            bounds.Y = Math.Max(nextRect.Y - bounds.Height, area.Y);
                        }
                    }

                    if (previous >= 0)
                    {
                        previousRect = callouts[previous].Bounds;
                        // A callout that sits above its predecessor is put directly below it, but
                        // not so low that its bottom passes the area's bottom. This check runs
                        // second, so it overrides the check against the next callout.
                        if (bounds.Y < previousRect.Y)
                        {
                            bounds.Y = Math.Min(previousRect.Bottom, area.Bottom - bounds.Height);
                        }
                    }

                    if (location != bounds.Location)
                    {
                        callouts[n].Move(new SizeF(bounds.Location) - new SizeF(location));
                    }

                    if (previous >= 0)
                    {
                        // A negative height means the callout starts inside the previous one; for
                        // a callout at 25–35 below one at 20–30 the value is -5.
                        float overlap = GetOverlap(bounds, previousRect).Height;
                        if (overlap < 0f)
                        {
                            // The callout is pushed down clear of its predecessor, then ShiftUp
                            // tries to lift it back by the same amount by pushing earlier callouts
                            // up. If that chain cannot give way, the callout stays pushed down.
                            callouts[n].Move(new SizeF(0f, -overlap));
                            ShiftUp(callouts, n, new SizeF(0f, overlap), area);
                            // Both rectangles are read again because the shifts above may have
                            // moved them.
                            previousRect = callouts[previous].Bounds;
                            bounds = callouts[n].Bounds;
                        }

                        var shift = GetSideShift(bounds, previousRect, nextRect, area, callouts[n].IsLeft ? -1 : 1);
                        // A side shift is taken only when its vertical part is smaller than the
                        // callout's height.
                        if (!shift.IsEmpty && Math.Abs(shift.Height) < bounds.Height)
                        {
                            callouts[n].Move(shift, CalloutLayout.Callout.MoveOption.KeepCalloutMidPointX);
                            bounds = callouts[n].Bounds;
                        }
                    }

                    // Visibility is decided on the final bounds: the callout is hidden if it still
                    // intersects its predecessor or is not fully inside the area.
                    callouts[n].Visible = !bounds.IntersectsWith(previousRect) && area.Contains(bounds);
                }
            }

            /// <summary>
            /// Computes the offset that puts the callout one pixel past its neighbours' outer edge
            /// on its own side. Vertically it is centred on the previous callout's bottom, or on
            /// the next callout's top when there is no previous one. Example: bounds (100, 40,
            /// 30×10), previous (100, 30, 30×10), no next, right side: top is 40 - 5 = 35 and left
            /// is 130 + 1, so the offset is (31, -5). Returns SizeF.Empty when there is no
            /// neighbour or when the target would leave the area.
            /// </summary>
            private static SizeF GetSideShift(RectangleF bounds, RectangleF previous, RectangleF next, RectangleF area, int direction)
            {
                float top;
                if (!previous.IsEmpty)
                {
                    top = previous.Bottom - bounds.Height / 2f;
                }
                else if (!next.IsEmpty)
                {
                    top = next.Top - bounds.Height / 2f;
                }
                else
                {
                    return SizeF.Empty;
                }

                RectangleF target;
                if (direction > 0)
                {
                    float left = Math.Max(previous.Right, next.Right);
                    target = new RectangleF(left + 1f, top, bounds.Width, bounds.Height);
                }
                else
                {
                    float right = float.MaxValue;
                    if (!previous.IsEmpty)
                    {
                        right = Math.Min(right, previous.Left);
                    }

                    if (!next.IsEmpty)
                    {
                        right = Math.Min(right, next.Left);
                    }

                    target = new RectangleF(right - bounds.Width - 1f, top, bounds.Width, bounds.Height);
                }

                if (!area.Contains(target))
                {
                    return SizeF.Empty;
                }

                return new SizeF(target.X - bounds.X, target.Y - bounds.Y);
            }

            /// <summary>
            /// Moves the callout at index by offset, which has a negative height. It first asks the
            /// previous callout to move by whatever part of offset the gap between them cannot
            /// absorb. With offset -5 and a gap of 8 nothing else moves; with a gap of 0 the
            /// previous callout must also move 5, and so on up to the first one. Returns offset on
            /// success, or SizeF.Empty, leaving this callout in place, when the chain could not
            /// give way fully.
            /// </summary>
            private static SizeF ShiftUp(IList<CalloutLayout.Callout> callouts, int index, SizeF offset, RectangleF area)
            {
                var bounds = callouts[index].Bounds;
                int previous = index > 0 ? index - 1 : -1;

                if (previous < 0)
                {
                    // The first callout stops at the area's top. A clamped move still happens, but
                    // the returned offset then differs from the request, so every caller above
                    // leaves its own callout where it is.
                    if (bounds.Y + offset.Height < area.Y)
                    {
                        offset.Height = area.Y - bounds.Y;
                    }

                    if (offset.Height >= 0f)
                    {
                        return SizeF.Empty;
                    }

                    callouts[index].Move(offset);
                    return offset;
                }

                var previousBounds = callouts[previous].Bounds;
                float gap = bounds.Y - previousBounds.Bottom;
                var remaining = offset + new SizeF(0f, gap);

                if (remaining.Height < 0f && ShiftUp(callouts, previous, remaining, area).Height != remaining.Height)
                {
                    return SizeF.Empty;
                }

                callouts[index].Move(offset);
                return offset;
            }

            /// <summary>
            /// Returns the signed overlap on each axis, or zero on an axis where the two do not
            /// overlap. The value is positive when first starts before second and negative when it
            /// starts at or after it. Each axis is judged separately, so a vertical overlap is
            /// reported even for rectangles that sit side by side.
            /// </summary>
            private static SizeF GetOverlap(RectangleF first, RectangleF second)
            {
                bool horizontal = first.Left < second.Right && second.Left < first.Right;
                bool vertical = first.Top < second.Bottom && second.Top < first.Bottom;
                float width = !horizontal ? 0f : first.X < second.X ? first.Right - second.Left : first.Left - second.Right;
                float height = !vertical ? 0f : first.Y < second.Y ? first.Bottom - second.Top : first.Top - second.Bottom;
                return new SizeF(width, height);
            }

            /// <summary>
            /// Sorts by anchor Y and breaks ties by point index, so the unstable List.Sort still
            /// gives a fixed order.
            /// </summary>
            private static int CompareCallouts(CalloutLayout.Callout first, CalloutLayout.Callout second)
            {
                int result = first.AnchorPoint.Y.CompareTo(second.AnchorPoint.Y);
                if (result == 0)
                {
                    result = first.PointIndex.CompareTo(second.PointIndex);
                }

                return result;
            }

            /// <summary>
            /// Buckets source by key and keeps each bucket's items in source order. A null source
            /// or selector throws ArgumentNullException.
            /// </summary>
            private static IDictionary<TKey, IList<TItem>> GroupItems<TItem, TKey>(IEnumerable<TItem> source, Converter<TItem, TKey> keySelector)
            {
                if (source == null)
                {
                    throw new ArgumentNullException(ResourceStrings.GetString(14251));
                }

                if (keySelector == null)
                {
                    throw new ArgumentNullException(ResourceStrings.GetString(14254));
                }

                var result = new Dictionary<TKey, IList<TItem>>();
                foreach (var item in source)
                {
                    var key = keySelector(item);
                    IList<TItem> items;
                    if (!result.TryGetValue(key, out items))
                    {
                        items = new List<TItem>();
                        result.Add(key, items);
                    }

                    items.Add(item);
                }

                return result;
            }
        }
        #endregion

        #region Label items
        /// <summary>
        /// A label that takes part in the layout.
        /// </summary>
        internal abstract class LabelItem
        {
            /// <summary>
            /// Backing store used by FixedLabelItem; LayoutLabelItem overrides IsPlaced and does
            /// not use it.
            /// </summary>
            private bool _isPlaced;

            public abstract RectangleF Bounds { get; }

            public virtual bool IsPlaced
            {
                get { return _isPlaced; }
                set { _isPlaced = value; }
            }

            protected virtual bool CanMove
            {
                get { return true; }
            }

            /// <summary>
            /// Applies the move only when CanMove is true and returns that same value, so a
            /// FixedLabelItem returns false and never changes.
            /// </summary>
            public bool TryMove(SizeF offset)
            {
                if (CanMove)
                {
                    ApplyMove(offset);
                }

                return CanMove;
            }

            /// <summary>
            /// Does nothing by default; LayoutLabelItem passes the offset on to its callout.
            /// </summary>
            protected virtual void ApplyMove(SizeF offset)
            {
            }
        }

        /// <summary>
        /// A label whose position cannot change.
        /// </summary>
        internal sealed class FixedLabelItem : LabelItem
        {
            private readonly RectangleF _bounds;

            public FixedLabelItem(RectangleF bounds)
            {
                _bounds = bounds;
            }

            public override RectangleF Bounds
            {
                get { return _bounds; }
            }

            protected override bool CanMove
            {
                get { return false; }
            }
        }

        /// <summary>
        /// A label that is shown as a movable callout.
        /// </summary>
        internal sealed class LayoutLabelItem : LabelItem
        {
            private readonly CalloutLayout.Callout _label;

            public LayoutLabelItem(CalloutLayout.Callout label)
            {
                _label = label;
            }

            /// <summary>
            /// Placement is the callout's visibility, so in OverlapAvoidingLayout.BuildLabels a
            /// callout that is already visible counts as placed before fixLabel runs.
            /// </summary>
            public override bool IsPlaced
            {
                get { return _label.Visible; }
                set { _label.Visible = value; }
            }

            public override RectangleF Bounds
            {
                get { return _label.Bounds; }
            }

            protected override void ApplyMove(SizeF offset)
            {
                _label.Move(offset);
            }

            public CalloutLayout.Callout Label
            {
                get { return _label; }
            }
        }
        #endregion
    }
}
