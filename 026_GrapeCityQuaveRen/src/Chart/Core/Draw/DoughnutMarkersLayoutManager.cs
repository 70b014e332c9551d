/*
 * Lays out the data labels of one doughnut series. The caller feeds each slice through PutMarker,
 * which records a LabelArea, then calls Layout with the available rectangle to get the outside
 * markers that found a place, and DrawOutsideMarkers renders through the shared outside-marker
 * layer. Create picks the strategy from the doughnut style. With OutsideLabels set, every label
 * becomes an outside callout, sorted per side and pushed apart vertically. Otherwise each label is
 * first tried inside its ring, and only colliding labels become outside labels, which are then
 * moved into free vertical gaps. PutMarker must run for all points before Layout, because Layout
 * reads only the areas collected so far.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	/// <summary>
	/// Represents the doughnut markers layout engine.
	/// </summary>
	internal abstract class DoughnutMarkersLayoutManager
	{
		/// <summary>
		/// Areas recorded by PutMarker in call order, one per point while markers are visible; both
		/// LayoutCore implementations read this list.
		/// </summary>
		private readonly IList<LabelArea> _labelAreas;
		private readonly bool _markersVisible;
		private readonly SeriesView _seriesView;
		private readonly int _seriesNo;
		private readonly Device2d _device;
		/// <summary>
		/// Holds the outside callout markers for this manager; both subclasses create their outside
		/// markers through it.
		/// </summary>
		private readonly DoughnutMarkersLayout _outsideMarkerLayer;

		protected DoughnutMarkersLayoutManager(Device2d device, SeriesView seriesView, int seriesNo)
		{
			_device = device;
			_seriesView = seriesView;
			_seriesNo = seriesNo;
			_outsideMarkerLayer = new DoughnutMarkersLayout(device);
			if (device != null)
			{
				// The layer spans from the origin to the right and bottom edges of the output
				// region, not just the region's size.
				_outsideMarkerLayer.LayerSize = new SizeF(device.OutputRegion.Right, device.OutputRegion.Bottom);
			}
			// Markers count as visible only when the series view, its marker, the marker's label
			// and a non-empty label format all exist; otherwise PutMarker records nothing and
			// Layout sees an empty list.
			_markersVisible = seriesView != null && seriesView.Marker != null && seriesView.Marker.Label != null && !string.IsNullOrEmpty(seriesView.Marker.Label.Format);
			_labelAreas = new List<LabelArea>();
		}

		protected IList<LabelArea> LabelAreas
		{
			get { return _labelAreas; }
		}

		protected Device2d Device
		{
			get { return _device; }
		}

		protected SeriesView SeriesView
		{
			get { return _seriesView; }
		}

		protected int SeriesNo
		{
			get { return _seriesNo; }
		}

		/// <summary>
		/// Both subclasses build outside markers only through this wrapper over the shared outside
		/// layer.
		/// </summary>
		protected DoughnutMarkersLayout.OutsidePieMarker CreateOutsidePieMarker(PointF center, float explodeFactor, float calculatedRadius, float midAngle, int pointIndex)
		{
			return _outsideMarkerLayer.CreateMarkerData(center, explodeFactor, calculatedRadius, midAngle, pointIndex);
		}

		public void DrawOutsideMarkers()
		{
			_outsideMarkerLayer.Draw(_seriesView, this);
		}

		protected abstract IEnumerable<DoughnutMarkersLayout.OutsidePieMarker> LayoutCore(RectangleF boundaries);

		public IEnumerable<DoughnutMarkersLayout.OutsidePieMarker> Layout(RectangleF boundaries)
		{
			return LayoutCore(boundaries);
		}

		protected abstract LabelArea PutMarkerCore(int pointIndex, PointF center, float holeSizeFactor, float explodeFactor, float calculatedRadius, float midAngle);

		public void PutMarker(int pointIndex, PointF center, float holeSizeFactor, float explodeFactor, float calculatedRadius, float midAngle)
		{
			if (!_markersVisible)
			{
				return;
			}
			var area = PutMarkerCore(pointIndex, center, holeSizeFactor, explodeFactor, calculatedRadius, midAngle);
			_labelAreas.Add(area);
		}

		public static DoughnutMarkersLayoutManager Create(
			Device2d device,
			MarkerLayer markerLayer,
			SeriesView seriesView,
			int seriesNo,
			RectangleF externalBounds)
		{
			// A style that is not a doughnut style, or has OutsideLabels off, falls back to the
			// mixed inside/outside strategy.
			var seriesStyleDoughnut = seriesView.Style as SeriesStyleDoughnut;
			if (seriesStyleDoughnut != null && seriesStyleDoughnut.OutsideLabels)
			{
				return new OutsideMarkersLayoutManager(device, seriesView, seriesNo);
			}
			return new MixedMarkersLayoutManager(device, seriesView, seriesNo, markerLayer, externalBounds);
		}

		/// <summary>
		/// Tries each label at the middle of its ring first. A label that overlaps an earlier
		/// inside label is hidden there and turned into an outside label, which LayoutCore then
		/// fits into a free vertical gap.
		/// </summary>
		internal class MixedMarkersLayoutManager : DoughnutMarkersLayoutManager
		{
			private readonly RectangleF _externalBounds;
			/// <summary>
			/// Bounds of labels already accepted inside the ring, in put order; each new inside
			/// label is checked against all of them.
			/// </summary>
			private readonly IList<RectangleF> _insideLabelAreas;
			private readonly MarkerLayer _insideMarkerLayer;

			public MixedMarkersLayoutManager(
				Device2d device,
				SeriesView seriesView,
				int seriesNo,
				MarkerLayer markerLayer,
				RectangleF externalBounds)
				: base(device, seriesView, seriesNo)
			{
				_insideMarkerLayer = markerLayer;
				_externalBounds = externalBounds;
				_insideLabelAreas = new List<RectangleF>();
			}

			protected override LabelArea PutMarkerCore(int pointIndex, PointF center, float holeSizeFactor, float explodeFactor, float calculatedRadius, float midAngle)
			{
				// Inner Marker placing
				var curOuterRadius = calculatedRadius * (holeSizeFactor + 1 + 2 * explodeFactor) / 2f;
				// With radius 100, hole factor 0.5 and explode 0.1, curOuterRadius is 100 * (0.5 +
				// 1 + 0.2) / 2 = 85, and the marker center sits that far from center along
				// midAngle.
				var innerMarkerCenter = center + CoreUtil.PolarToDec(curOuterRadius, midAngle);
				// Get bounds of rendered marker with label
				var currentBounds = Label.GetRenderedBounds(Device, pointIndex, innerMarkerCenter, SeriesView, _externalBounds);
				// Only earlier inside labels are tested, so the first label in put order always
				// stays inside and later ones yield to it.
				if (_insideLabelAreas.Any(area => area.IntersectsWith(currentBounds)))
				{
					// Try to place as outside label	
					var outsideMarker = CreateOutsidePieMarker(center, explodeFactor, calculatedRadius, midAngle, pointIndex);
					// Hide item in Layer Journal
					_insideMarkerLayer.HideMarker(SeriesNo, pointIndex);
					// The returned area wraps the outside marker so LayoutCore can move it, while
					// the inside copy stays hidden.
					return new OutsideLabelArea(outsideMarker);
				}
				// Recording the bounds makes this label an obstacle for every later point.
				_insideMarkerLayer.PutMarkerPosition(SeriesNo, pointIndex, innerMarkerCenter);
				_insideLabelAreas.Add(currentBounds);
				return new InsideLabelArea(currentBounds);
			}

			/// <summary>
			/// Works top to bottom. Inside labels are fixed, each outside label that hits no fixed
			/// label is accepted, and the free vertical gaps between accepted labels are collected.
			/// Each rejected label is then moved into the nearest gap tall enough for it, or left
			/// unplaced.
			/// </summary>
			protected override IEnumerable<DoughnutMarkersLayout.OutsidePieMarker> LayoutCore(RectangleF boundaries)
			{
				var labelAreas = LabelAreas.ToList();
				// Sorting by top lets the gap list be built in one pass; List.Sort is not stable,
				// so equal tops may come in either order.
				labelAreas.Sort((area1, area2) => area1.Bounds.Top.CompareTo(area2.Bounds.Top));

				var placedAreas = new List<LabelArea>();
				Action<LabelArea> placeArea = area =>
				{
					area.IsPlaced = true;
					placedAreas.Add(area);
				};
				// placead inner markers has nothing to do
				labelAreas.OfType<InsideLabelArea>().ForEach(area => placeArea(area));

				// identify possible unoccupied vertical gaps
				var blankAreas = new List<RectangleF>();
				var blankArea = new RectangleF(boundaries.Left, boundaries.Top, boundaries.Width, 0);
				var conflictedAreas = new Dictionary<LabelArea, int>();

				foreach (var area in labelAreas)
				{
					// placedAreas holds every inside area from the start, so an outside label is
					// tested against all inside labels but only against outside labels accepted
					// above it.
					if (!area.IsPlaced && !placedAreas.Any(placedArea => placedArea.Bounds.IntersectsWith(area.Bounds)))
					{
						// Intersect with not-placed items are not counted
						placeArea(area);
					}

					if (area.IsPlaced)
					{
						// Closes the open gap at this area's top, with Max keeping the height at
						// zero if the area starts above it. With boundaries 0-100 and placed areas
						// at 10-20 and 50-60, the gaps become 0-10, 20-50 and, after the loop,
						// 60-100.
						blankArea.Height = Math.Max(0, area.Bounds.Top - blankArea.Top);
						blankAreas.Add(blankArea);
						blankArea = new RectangleF(boundaries.Left,
							area.Bounds.Bottom,
							boundaries.Width,
							0);
					}
					else
					{
						// The stored number is the index the currently open gap will get, i.e. the
						// gap below the last placed area above this one; the search for a new slot
						// starts there.
						conflictedAreas.Add(area, blankAreas.Count);
					}
				}

				blankArea.Height = boundaries.Bottom - blankArea.Top;
				blankAreas.Add(blankArea);

				// Move marker to unckecked place
				foreach (var pair in conflictedAreas)
				{
					var labelArea = pair.Key;
					var fromBlankArea = pair.Value;
					// find unoccupied area with the least distance
					var closestIndex = FindNearestPlace(labelArea.Bounds, fromBlankArea, blankAreas);
					// FindNearestPlace returns -1 when no gap in either direction is tall enough,
					// and such a label stays unplaced.
					if (closestIndex < blankAreas.Count && closestIndex >= 0)
					{
						// try to place item	
						if (MoveTo(labelArea, blankAreas, closestIndex))
						{
							placeArea(labelArea);
						}
					}
				}

				// Convert to outside labels
				placedAreas.Reverse(); // back to placement order
				// Only outside areas are returned, in the reverse of the order placeArea added
				// them. The query is deferred until the caller enumerates it.
				return placedAreas.OfType<OutsideLabelArea>().Select(area => area.Marker);
			}

			/// <summary>
			/// Moves the label vertically into gap index and shrinks that gap by the label's
			/// height. A gap lower than the label takes it at its top, otherwise at its bottom.
			/// Example: gap 40-80 and label 20-35 move down by 20 to 40-55, leaving gap 55-80.
			/// Returns false for an immovable area without touching the gap.
			/// </summary>
			private static bool MoveTo(LabelArea labelArea, IList<RectangleF> blankAreas, int index)
			{
				var originalBounds = labelArea.Bounds;
				var blankArea = blankAreas[index];

				var dropTop = blankArea.Top > originalBounds.Top;

				var dy = dropTop
					? blankArea.Top - originalBounds.Top
					: blankArea.Bottom - originalBounds.Bottom;
				if (!labelArea.Move(new SizeF(0, dy)))
				{
					return false;
				}

				blankAreas[index] = new RectangleF(blankArea.Left,
					dropTop ? blankArea.Top + originalBounds.Height : blankArea.Top,
					blankArea.Width,
					blankArea.Height - originalBounds.Height);

				return true;
			}

			/// <summary>
			/// Searches downward from index and upward from index - 1 for the first gap tall enough
			/// and picks the smaller distance, with ties going to the downward match.
			/// </summary>
			private static int FindNearestPlace(RectangleF bounds, int index, IList<RectangleF> blankAreas)
			{
				// look top-down and bottom-up to fond the nearest match
				float topBottomDistance;
				var closestTopBottomIndex = FindPlace(bounds, index, true, blankAreas, out topBottomDistance);
				float bottomTopDistance;
				var closestBottomTopIndex = FindPlace(bounds, index - 1, false, blankAreas, out bottomTopDistance);

				if (closestTopBottomIndex == -1 && closestBottomTopIndex == -1)
				{
					return -1;
				}
				if (closestBottomTopIndex == -1)
				{
					return closestTopBottomIndex;
				}
				if (closestTopBottomIndex == -1)
				{
					return closestBottomTopIndex;
				}
				return bottomTopDistance < topBottomDistance ? closestBottomTopIndex : closestTopBottomIndex;
			}

			/// <summary>
			/// Returns the first gap in one direction whose height is at least the label's;
			/// distance is how far the label's top must move down or its bottom move up. A start of
			/// -1 or past the end yields -1 with distance 0.
			/// </summary>
			private static int FindPlace(RectangleF bounds, int startIndex, bool downDirection, IList<RectangleF> blankAreas, out float distance)
			{
				var advance = downDirection ? 1 : -1;
				var limit = blankAreas.Count;
				for (var index = startIndex; index < limit && index >= 0; index += advance)
				{
					var area = blankAreas[index];
					if (area.Height >= bounds.Height)
					{
						distance = downDirection ? area.Top - bounds.Top : bounds.Bottom - area.Bottom;
						return index;
					}
				}

				distance = 0;
				return -1;
			}
		}

		/// <summary>
		/// Places every label outside. Labels are split into left and right sides, each side is
		/// ordered by junction point Y, and overlaps are resolved by shifting neighbours vertically
		/// or by staggering the label sideways.
		/// </summary>
		internal class OutsideMarkersLayoutManager : DoughnutMarkersLayoutManager
		{
			public OutsideMarkersLayoutManager(Device2d device, SeriesView seriesView, int seriesNo)
				: base(device, seriesView, seriesNo)
			{
			}

			protected override LabelArea PutMarkerCore(int pointIndex, PointF center, float holeSizeFactor, float explodeFactor, float calculatedRadius, float midAngle)
			{
				return new OutsideLabelArea(CreateOutsidePieMarker(center, explodeFactor, calculatedRadius, midAngle, pointIndex));
			}

			protected override IEnumerable<DoughnutMarkersLayout.OutsidePieMarker> LayoutCore(RectangleF boundaries)
			{
				// first stage is layout splitted in two parts and make placement in designed point with possible adjustments - simple and clear
				var markers = LabelAreas.Cast<OutsideLabelArea>().Select(area => area.Marker).ToList();
				var sides = BclSplit(markers, SideCriteria);
				foreach (var side in sides.Values)
				{
					// Each side is sorted as a copy, so markers keep their put order for the
					// deferred result below.
					LayoutOneSideLabels(boundaries, new List<DoughnutMarkersLayout.OutsidePieMarker>(side));
				}
				return markers.Where(marker => marker.IsPlaced);
			}

			private static bool SideCriteria(DoughnutMarkersLayout.OutsidePieMarker marker)
			{
				return marker.IsLeftSide;
			}

			/// <summary>
			/// The first pass accepts a label when it misses the last accepted label above it. The
			/// second pass revisits each rejected label: it is clamped between its placed
			/// neighbours, then neighbours are pushed to make room, and as a last resort it is
			/// staggered sideways. A label accepted in the second pass becomes a neighbour for
			/// later ones.
			/// </summary>
			private static void LayoutOneSideLabels(RectangleF boundaries, List<DoughnutMarkersLayout.OutsidePieMarker> data)
			{
				data.Sort(SortTopDown);
				var prevItemBounds = RectangleF.Empty;
				foreach (var item in data)
				{
					var itemBounds = item.LabelBounds;
					// Only the last accepted label is compared, not all of them.
					if (!prevItemBounds.IsEmpty && itemBounds.IntersectsWith(prevItemBounds))
					{
						item.IsPlaced = false;
					}
					else
					{
						item.IsPlaced = true;
						prevItemBounds = itemBounds;
					}
				}

				for (var itemIndex = 0; itemIndex < data.Count; itemIndex++)
				{
					if (data[itemIndex].IsPlaced)
					{
						continue;
					}
					var labelBounds = data[itemIndex].LabelBounds;
					var originalLocation = labelBounds.Location;
					// try to find visible label below
					var nextIndex = GetNextVisible(itemIndex, data);
					// try to find visible label above
					var prevIndex = GetPreviousVisible(itemIndex, data);
					if (prevIndex < 0 && nextIndex < 0)
					{
						continue; // nothing to do
					}
					var nextLabelBounds = RectangleF.Empty;
					var prevLabelBounds = RectangleF.Empty;
					if (nextIndex >= 0)
					{
						nextLabelBounds = data[nextIndex].LabelBounds;
						if (labelBounds.Y > nextLabelBounds.Y) // adjust position if lower than next visible
						{
							// A label lower than the next placed label is lifted to sit just above
							// it, but not above the top of the boundaries.
							labelBounds.Y = Math.Max(nextLabelBounds.Y - labelBounds.Height, boundaries.Y);
						}
					}
					if (prevIndex >= 0)
					{
						prevLabelBounds = data[prevIndex].LabelBounds;
						if (labelBounds.Y < prevLabelBounds.Y) // adjust position if higher than previos visible
						{
							// Runs after the lift and wins over it: a label above the previous
							// placed one drops to its bottom, limited to staying inside the bottom
							// boundary.
							labelBounds.Y = Math.Min(prevLabelBounds.Bottom, boundaries.Bottom - labelBounds.Height);
						}
					}
					if (originalLocation != labelBounds.Location)
					{
						data[itemIndex].MoveLabel(new SizeF(labelBounds.Location) - new SizeF(originalLocation));
					}
					var isPlaced = false;

					if (prevIndex >= 0)
					{
						// With the label at or below the previous one, a negative height is the
						// overlap: label top 30 and previous bottom 40 give -10.
						var shift = IntersectionSize(labelBounds, prevLabelBounds).Height;
						if (shift < 0)
						{
							// adjust to previous label
							data[itemIndex].MoveLabel(new SizeF(0, -shift));
							// The label first drops below the previous label, then AttemptShiftUp
							// tries to move it back up by the overlap by pushing the labels above
							// upward. If that chain cannot move the full amount, the label stays
							// dropped.
							AttemptShiftUp(data, itemIndex, new SizeF(0, shift), boundaries);
							// reload bounds
							prevLabelBounds = data[prevIndex].LabelBounds;
							labelBounds = data[itemIndex].LabelBounds;
							// check final place
							isPlaced = labelBounds.Bottom <= boundaries.Bottom;
						}
					}
					if (nextIndex >= 0)
					{
						var shift = IntersectionSize(labelBounds, nextLabelBounds).Height;
						// Overrides the result above: the label counts as placed only if it no
						// longer overlaps the next placed label.
						isPlaced = shift == 0;
						if (!isPlaced) // try shift down to next visible
						{
							// Pushes the next placed label and those below it down by the overlap.
							// Success needs the full shift, since AttemptShiftDown returns less or
							// nothing at the bottom boundary.
							var pos = AttemptShiftDown(data, nextIndex, new SizeF(0, shift), boundaries);
							// reload bounds
							nextLabelBounds = data[nextIndex].LabelBounds;
							isPlaced = pos.Height == shift;
						}
					}
					if (!isPlaced) // try stagger-like place to next to last visible
					{
						// Left-side labels are staggered to the left of their neighbours,
						// right-side labels to the right.
						var delta = StaggerAlign(labelBounds, prevLabelBounds, nextLabelBounds, boundaries, data[0].IsLeftSide ? -1 : 1);
						if (!delta.IsEmpty)
						{
							data[itemIndex].MoveLabel(delta, DoughnutMarkersLayout.OutsidePieMarker.MoveOption.KeepCalloutMidPointX);
							isPlaced = true;
						}
					}
					data[itemIndex].IsPlaced = isPlaced;
				}
			}

			/// <summary>
			/// Centres the label vertically on the previous neighbour's bottom, or on the next
			/// one's top without a previous, and sets it 1 unit beyond the neighbours horizontally.
			/// Example: previous bottom 50 and label height 12 give y = 44. Returns an empty size
			/// when neither neighbour exists or the result is not fully inside boundaries.
			/// </summary>
			private static SizeF StaggerAlign(RectangleF rect, RectangleF rc1, RectangleF rc2, RectangleF boundaries, int direction)
			{
				float y;
				if (!rc1.IsEmpty)
				{
					y = rc1.Bottom - rect.Height / 2;
				}
				else if (!rc2.IsEmpty)
				{
					y = rc2.Top - rect.Height / 2;
				}
				else
				{
					return SizeF.Empty; // hmm, its impossible case
				}
				RectangleF adjusted;
				if (direction > 0)
				{
					var left = Math.Max(rc1.Right, rc2.Right);
					adjusted = new RectangleF(left + 1, y, rect.Width, rect.Height);
				}
				else
				{
					var right = float.MaxValue;
					if (!rc1.IsEmpty)
					{
						right = Math.Min(right, rc1.Left);
					}
					if (!rc2.IsEmpty)
					{
						right = Math.Min(right, rc2.Left);
					}
					adjusted = new RectangleF(right - rect.Width - 1, y, rect.Width, rect.Height);
				}
				if (!boundaries.Contains(adjusted))
				{
					return SizeF.Empty;
				}
				return new SizeF(adjusted.X - rect.X, adjusted.Y - rect.Y);
			}

			/// <summary>
			/// Moves the label at itemIndex up by a negative delta, first pushing the placed labels
			/// above it. The free gap to the previous label absorbs part of the shift: delta -10
			/// with a gap of 4 asks the previous label for -6. The topmost label is clamped at the
			/// top boundary; callers compare the returned height with the request to detect a
			/// partial shift.
			/// </summary>
			private static SizeF AttemptShiftUp(IList<DoughnutMarkersLayout.OutsidePieMarker> data, int itemIndex, SizeF delta, RectangleF boundaries)
			{
				var currentItemBounds = data[itemIndex].LabelBounds;
				var prevIndex = GetPreviousVisible(itemIndex, data);
				// check top boundary
				if (prevIndex < 0)
				{
					if (currentItemBounds.Y + delta.Height < boundaries.Y)
					{
						delta.Height = boundaries.Y - currentItemBounds.Y;
					}
					if (delta.Height >= 0)
					{
						return SizeF.Empty;
					}
					data[itemIndex].MoveLabel(delta);
					return delta;
				}
				var prevItemBounds = data[prevIndex].LabelBounds;
				// intersection with previous item
				var intersectionHeight = currentItemBounds.Y - prevItemBounds.Bottom;
				var nextDelta = delta + new SizeF(0, intersectionHeight);
				if (nextDelta.Height < 0)
				{
					if (AttemptShiftUp(data, prevIndex, nextDelta, boundaries).Height != nextDelta.Height)
					{
						return SizeF.Empty;
					}
				}
				data[itemIndex].MoveLabel(delta);
				return delta;
			}

			/// <summary>
			/// Mirror of AttemptShiftUp for a positive delta. The overlap with the next placed
			/// label is passed down the chain, and the bottommost label is clamped to the bottom
			/// boundary. A returned height smaller than requested, or empty, means the full shift
			/// was not made.
			/// </summary>
			private static SizeF AttemptShiftDown(IList<DoughnutMarkersLayout.OutsidePieMarker> data, int itemIndex, SizeF delta, RectangleF boundaries)
			{
				var currentItemBounds = data[itemIndex].LabelBounds;
				var nextIndex = GetNextVisible(itemIndex, data);
				// check bottom boundary
				if (nextIndex < 0)
				{
					if (currentItemBounds.Bottom + delta.Height > boundaries.Bottom)
					{
						delta.Height = boundaries.Bottom - currentItemBounds.Bottom;
					}
					if (delta.Height <= 0)
					{
						return SizeF.Empty;
					}
					data[itemIndex].MoveLabel(delta);
					return delta;
				}
				var nextItemBounds = data[nextIndex].LabelBounds;
				// intersection with next item
				var intersectionHeight = currentItemBounds.Bottom - nextItemBounds.Y;
				var nextDelta = delta + new SizeF(0, intersectionHeight);
				if (nextDelta.Height > 0)
				{
					if (AttemptShiftDown(data, nextIndex, nextDelta, boundaries).Height != nextDelta.Height)
					{
						return SizeF.Empty;
					}
				}
				data[itemIndex].MoveLabel(delta);
				return delta;
			}

			// return index of upper visible item
			private static int GetPreviousVisible(int index, IList<DoughnutMarkersLayout.OutsidePieMarker> data)
			{
				// Relies on IsPlaced, which the second pass of LayoutOneSideLabels updates as it
				// goes; -1 means no placed item above.
				for (var result = index - 1; result >= 0; --result)
				{
					if (data[result].IsPlaced)
					{
						return result;
					}
				}
				return -1;
			}

			// return index of lower visible item
			private static int GetNextVisible(int index, IList<DoughnutMarkersLayout.OutsidePieMarker> data)
			{
				for (var result = index + 1; result < data.Count; ++result)
				{
					if (data[result].IsPlaced)
					{
						return result;
					}
				}
				return -1;
			}

			/// <summary>
			/// Signed overlap per axis, 0 where they do not overlap: positive when rc1 starts
			/// first, negative otherwise. Example: rc1 at Y 0-20 and rc2 at 15-30 give 5; swapped
			/// they give -5.
			/// </summary>
			private static SizeF IntersectionSize(RectangleF rc1, RectangleF rc2)
			{
				// we suppose that there is no complete inclusion of rectangles, to be precise
				var horz = rc1.Left < rc2.Right && rc2.Left < rc1.Right;
				var vert = rc1.Top < rc2.Bottom && rc2.Top < rc1.Bottom;
				var dx = !horz ? 0 :
				  rc1.X < rc2.X ? rc1.Right - rc2.Left : rc1.Left - rc2.Right;
				var dy = !vert ? 0 :
				  rc1.Y < rc2.Y ? rc1.Bottom - rc2.Top : rc1.Top - rc2.Bottom;
				return new SizeF(dx, dy);
			}

			private static int SortTopDown(DoughnutMarkersLayout.OutsidePieMarker p1, DoughnutMarkersLayout.OutsidePieMarker p2)
			{
				// Ties on junction Y fall back to point index, giving a fixed order since
				// List.Sort is not stable.
				var result = p1.JuncPoint.Y.CompareTo(p2.JuncPoint.Y);
				if (result == 0)
				{
					result = p1.PointIndex.CompareTo(p2.PointIndex);
				}
				return result;
			}

			/// <summary>
			/// This method returns a list of lists of elements (in the order they are presented in the collection) split into groups where all elemets have the same value of some discrimination criteria.
			/// </summary>
			/// <typeparam name="T">The element type.</typeparam>
			/// <typeparam name="TC">The criteria type.</typeparam>
			/// <param name="list">Collection to split.</param>
			/// <param name="criteria">A function that defines a group criteria for an element.</param>
			/// <returns>Split collection.</returns>
			private static IDictionary<TC, IList<T>> BclSplit<T, TC>(IEnumerable<T> list, Converter<T, TC> criteria)
			{
				if (list == null)
				{
					throw new ArgumentNullException("list");
				}
				if (criteria == null)
				{
					throw new ArgumentNullException("criteria");
				}

				var result = new Dictionary<TC, IList<T>>();

				foreach (var item in list)
				{
					// Groups keep input order; with the bool side key there are at most two
					// groups.
					var key = criteria(item);
					IList<T> itemList;
					if (!result.TryGetValue(key, out itemList))
					{
						itemList = new List<T>();
						result.Add(key, itemList);
					}
					itemList.Add(item);
				}

				return result;
			}
		}

		/// <summary>
		/// Common view of a label for the mixed layout: Bounds and IsPlaced drive the gap search,
		/// and Move reports whether the area could be shifted.
		/// </summary>
		internal abstract class LabelArea
		{
			public abstract RectangleF Bounds { get; }

			public virtual bool IsPlaced
			{
				get;
				set;
			}

			protected virtual bool Movable
			{
				get { return true; }
			}

			/// <summary>
			/// Returns Movable, so an immovable area ignores the offset and reports false, which
			/// MoveTo treats as a failed placement.
			/// </summary>
			public bool Move(SizeF offset)
			{
				if (Movable)
				{
					MoveCore(offset);
				}

				return Movable;
			}

			protected virtual void MoveCore(SizeF offset)
			{
			}
		}

		/// <summary>
		/// Inside-ring label whose bounds never change and which cannot move.
		/// </summary>
		internal sealed class InsideLabelArea : LabelArea
		{
			private readonly RectangleF _bounds;

			public InsideLabelArea(RectangleF bounds)
			{
				_bounds = bounds;
			}

			public override RectangleF Bounds
			{
				get { return _bounds; }
			}

			protected override bool Movable
			{
				get { return false; }
			}
		}

		/// <summary>
		/// Forwards placement and moves to the wrapped marker, so Bounds follows each move and
		/// IsPlaced is the marker's own flag.
		/// </summary>
		internal sealed class OutsideLabelArea : LabelArea
		{
			private readonly DoughnutMarkersLayout.OutsidePieMarker _marker;

			public OutsideLabelArea(DoughnutMarkersLayout.OutsidePieMarker marker)
			{
				_marker = marker;
			}

			public override bool IsPlaced
			{
				get { return _marker.IsPlaced; }
				set { _marker.IsPlaced = value; }
			}

			public override RectangleF Bounds
			{
				get { return _marker.LabelBounds; }
			}


			protected override void MoveCore(SizeF offset)
			{
				_marker.MoveLabel(offset);
			}

			public DoughnutMarkersLayout.OutsidePieMarker Marker
			{
				get { return _marker; }
			}
		}
	}
}
