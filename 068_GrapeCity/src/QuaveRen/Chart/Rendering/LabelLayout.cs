/*
 * Lays out the data labels of one pie series so that they do not overlap. Create picks a
 * StackedLayout for an outlined PieSliceStyle and an OverlapAvoidingLayout for anything else.
 * Callers feed each point through AddItem, which does nothing unless the series marker decoration
 * has text. GetLabels then resolves collisions and returns the leader labels that got a place, and
 * ApplyLayout hands the series to the shared PieLabelLayout for its own arrangement. Both layouts
 * build on LayoutItem, which either freezes a rectangle or wraps a leader label whose lock flag
 * doubles as the item's fixed flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class LabelLayout
	{
		private readonly IList<LayoutItem> items;

		private readonly bool hasLabelText;

		private readonly DataSeries series;

		private readonly int index;

		private readonly ProjectedRenderer context;

		/// <summary>
		/// Shared by both subclasses: every leader label made through CreateLabel is registered
		/// here, and ApplyLayout arranges them through it.
		/// </summary>
		private readonly PieLabelLayout pieLayout;

		protected IList<LayoutItem> Items
		{
			get
			{
				return items;
			}
		}

		protected ProjectedRenderer Context
		{
			get
			{
				return context;
			}
		}

		protected DataSeries Series
		{
			get
			{
				return series;
			}
		}

		protected int Index
		{
			get
			{
				return index;
			}
		}

		protected LabelLayout(ProjectedRenderer context, DataSeries series, int index)
		{
			this.context = context;
			this.series = series;
			this.index = index;
			pieLayout = new PieLabelLayout(context);
			if (context != null)
			{
				// The label area is sized to the far corner of the clip bounds, measured from the
				// origin. It is left unset when there is no context.
				pieLayout.LabelSize = new SizeF(context.ClipBounds.Right, context.ClipBounds.Bottom);
			}
			// Evaluated once at construction, so later changes to the series decoration do not
			// switch labelling on or off.
			hasLabelText = series != null && series.Marker != null && series.Marker.Decoration != null && !string.IsNullOrEmpty(series.Marker.Decoration.Text);
			items = new List<LayoutItem>();
		}

		protected PieLabelLayout.PieLabel CreateLabel(PointF center, float spacing, float radius, float angle, int pointIndex)
		{
			return pieLayout.AddLeader(center, spacing, radius, angle, pointIndex);
		}

		protected abstract IEnumerable<PieLabelLayout.PieLabel> CollectLabels(RectangleF area);

		protected abstract LayoutItem CreateItem(int pointIndex, PointF center, float offset, float spacing, float radius, float angle);

		public void ApplyLayout()
		{
			pieLayout.ArrangeLabels(series, this);
		}

		public IEnumerable<PieLabelLayout.PieLabel> GetLabels(RectangleF area)
		{
			return CollectLabels(area);
		}

		public void AddItem(int pointIndex, PointF center, float offset, float spacing, float radius, float angle)
		{
			// Points are silently ignored when the series has no label text, so Items stays empty
			// and GetLabels returns nothing.
			if (!hasLabelText)
			{
				return;
			}
			LayoutItem item = CreateItem(pointIndex, center, offset, spacing, radius, angle);
			items.Add(item);
		}

		public static LabelLayout Create(ProjectedRenderer context, SeriesPointBuffer pointBuffer, DataSeries series, int index, RectangleF bounds)
		{
			// Only an outlined PieSliceStyle gets the stacked layout; any other style, including a
			// non-pie one, gets overlap avoidance.
			if (!(series.Style is PieSliceStyle && ((PieSliceStyle)series.Style).Outlined))
			{
				return new OverlapAvoidingLayout(context, series, index, pointBuffer, bounds);
			}
			return new StackedLayout(context, series, index);
		}

		/// <summary>
		/// Tries to place each label at a fixed radial spot. A label that hits one already placed
		/// is turned into a leader label, and CollectLabels later slides it into free vertical
		/// space.
		/// </summary>
		internal class OverlapAvoidingLayout : LabelLayout
		{
			private readonly RectangleF bounds;

			/// <summary>
			/// Bounds of labels already placed at their radial spot, in AddItem order; each new
			/// label is tested only against these.
			/// </summary>
			private readonly IList<RectangleF> occupied;

			private readonly SeriesPointBuffer pointBuffer;

			public OverlapAvoidingLayout(ProjectedRenderer context, DataSeries series, int index, SeriesPointBuffer pointBuffer, RectangleF bounds)
				: base(context, series, index)
			{
				this.pointBuffer = pointBuffer;
				this.bounds = bounds;
				occupied = new List<RectangleF>();
			}

			protected override LayoutItem CreateItem(int pointIndex, PointF center, float offset, float spacing, float radius, float angle)
			{
				// Radial distance of the label anchor, for example radius 100, offset 0 and
				// spacing 0.1 give 100 * 1.2 / 2 = 60.
				float distance = radius * (offset + 1f + 2f * spacing) / 2f;
				PointF location = center + ChartExtensions.ToCartesianSize(distance, angle);
				RectangleF labelBounds = AlignedTextElement.GetLabelBounds(Context, pointIndex, location, Series, bounds);
				// On a collision the point is cleared in the buffer and a movable leader label is
				// returned; otherwise the point keeps its computed location and its bounds block
				// later labels.
				if (occupied.Any(r => r.IntersectsWith(labelBounds)))
				{
					PieLabelLayout.PieLabel label = CreateLabel(center, spacing, radius, angle, pointIndex);
					pointBuffer.ResetPoint(Index, pointIndex);
					return new WrappedLayoutItem(label);
				}
				pointBuffer.SetPoint(Index, pointIndex, location);
				occupied.Add(labelBounds);
				return new FixedLayoutItem(labelBounds);
			}

			protected override IEnumerable<PieLabelLayout.PieLabel> CollectLabels(RectangleF area)
			{
				List<LayoutItem> list = Enumerable.ToList(Items);
				// Sorting by top edge lets one downward sweep cut the area into gaps between the
				// fixed items.
				list.Sort((LayoutItem a, LayoutItem b) => a.Bounds.Top.CompareTo(b.Bounds.Top));
				List<LayoutItem> fixedItems = new List<LayoutItem>();
				Action<LayoutItem> markFixed = delegate(LayoutItem fixedItem)
				{
					fixedItem.IsFixed = true;
					fixedItems.Add(fixedItem);
				};
				// Labels placed directly are fixed before the sweep, so every wrapped label is
				// checked against all of them.
				ChartExtensions.ForEach(Enumerable.OfType<FixedLayoutItem>(list), fixedItem => markFixed(fixedItem));
				List<RectangleF> gaps = new List<RectangleF>();
				RectangleF gap = new RectangleF(area.Left, area.Top, area.Width, 0f);
				Dictionary<LayoutItem, int> pending = new Dictionary<LayoutItem, int>();
				foreach (LayoutItem item in list)
				{
					// A wrapped label that clears every fixed item so far becomes fixed itself and
					// blocks later labels in the sweep.
					bool skip = item.IsFixed || Enumerable.Any(fixedItems, other => other.Bounds.IntersectsWith(item.Bounds));
					if (!skip)
					{
						markFixed(item);
					}
					if (item.IsFixed)
					{
						// Each fixed item closes the open gap at its own top. The height is
						// clamped to zero when items touch or overlap, and the next gap starts at
						// the item's bottom.
						gap.Height = Math.Max(0f, item.Bounds.Top - gap.Top);
						gaps.Add(gap);
						gap = new RectangleF(area.Left, item.Bounds.Bottom, area.Width, 0f);
					}
					else
					{
						// A pending label remembers the index of the gap open at its position, so
						// the gap search can start next to it.
						pending.Add(item, gaps.Count);
					}
				}
				// The last gap runs from the bottom of the last fixed item to the bottom of the
				// area.
				gap.Height = area.Bottom - gap.Top;
				gaps.Add(gap);
				foreach (KeyValuePair<LayoutItem, int> entry in pending)
				{
					LayoutItem key = entry.Key;
					int gapIndex = FindGap(key.Bounds, entry.Value, gaps);
					// FindGap returns -1 when no gap is tall enough, and the label is then left
					// out of the result.
					if (gapIndex < gaps.Count && gapIndex >= 0 && TryMoveIntoGap(key, gaps, gapIndex))
					{
						markFixed(key);
					}
				}
				// Only wrapped labels are returned, in reverse order of fixing; labels placed at
				// their radial spot need no leader.
				fixedItems.Reverse();
				return from a in Enumerable.OfType<WrappedLayoutItem>(fixedItems)
					select a.Label;
			}

			private static bool TryMoveIntoGap(LayoutItem item, IList<RectangleF> gaps, int gapIndex)
			{
				RectangleF itemBounds = item.Bounds;
				RectangleF rectangleF = gaps[gapIndex];
				// A gap below the label gets the label's top aligned to the gap's top, and a gap
				// above gets the bottoms aligned. The used height is then cut from that side so
				// later labels stack next to it.
				bool below = rectangleF.Top > itemBounds.Top;
				float offset = (below ? (rectangleF.Top - itemBounds.Top) : (rectangleF.Bottom - itemBounds.Bottom));
				if (!item.TryMove(new SizeF(0f, offset)))
				{
					return false;
				}
				gaps[gapIndex] = new RectangleF(rectangleF.Left, below ? (rectangleF.Top + itemBounds.Height) : rectangleF.Top, rectangleF.Width, rectangleF.Height - itemBounds.Height);
				return true;
			}

			private static int FindGap(RectangleF itemBounds, int start, IList<RectangleF> gaps)
			{
				float downDistance;
				int forward = FindGapInDirection(itemBounds, start, true, gaps, out downDistance);
				float upDistance;
				// The backward search starts one gap earlier, so the gap at start is only searched
				// forwards.
				int backward = FindGapInDirection(itemBounds, start - 1, false, gaps, out upDistance);
				if (backward == -1)
				{
					return forward;
				}
				if (forward == -1)
				{
					return backward;
				}
				// The nearer gap wins and a tie goes downward. For example, an item spanning 50–60
				// with a forward gap at top 80 (distance 30) and a backward gap ending at 45
				// (distance 15) moves up.
				if (!(upDistance < downDistance))
				{
					return forward;
				}
				return backward;
			}

			private static int FindGapInDirection(RectangleF itemBounds, int start, bool forward, IList<RectangleF> gaps, out float distance)
			{
				int step = (forward ? 1 : (-1));
				int count = gaps.Count;
				for (int i = start; 0 <= i && i < count; i += step)
				{
					RectangleF rectangleF = gaps[i];
					// Returns the first gap in the given direction that is at least as tall as the
					// item, or -1 with distance 0 when there is none.
					if (!(rectangleF.Height < itemBounds.Height))
					{
						distance = (forward ? (rectangleF.Top - itemBounds.Top) : (itemBounds.Bottom - rectangleF.Bottom));
						return i;
					}
				}
				distance = 0f;
				return -1;
			}
		}

		/// <summary>
		/// Gives every label a leader, then stacks the labels in two columns, one per side of the
		/// pie.
		/// </summary>
		internal class StackedLayout : LabelLayout
		{
			public StackedLayout(ProjectedRenderer context, DataSeries series, int index)
				: base(context, series, index)
			{
			}

			protected override LayoutItem CreateItem(int pointIndex, PointF center, float offset, float spacing, float radius, float angle)
			{
				return new WrappedLayoutItem(CreateLabel(center, spacing, radius, angle, pointIndex));
			}

			protected override IEnumerable<PieLabelLayout.PieLabel> CollectLabels(RectangleF area)
			{
				// The cast holds because CreateItem here only produces WrappedLayoutItem.
				List<PieLabelLayout.PieLabel> labels = Enumerable.ToList(from a in Enumerable.Cast<WrappedLayoutItem>(Items)
					select a.Label);
				// Each side is arranged on its own copy of the list; the labels themselves are
				// moved in place.
				foreach (IList<PieLabelLayout.PieLabel> value in GroupBy<PieLabelLayout.PieLabel, bool>(labels, GetSide).Values)
				{
					ArrangeColumn(area, new List<PieLabelLayout.PieLabel>(value));
				}
				// Labels that could not be placed stay unlocked and are dropped from the result.
				return from a in labels
					where a.IsLocked
					select a;
			}

			private static bool GetSide(PieLabelLayout.PieLabel label)
			{
				return label.IsLeftSide;
			}

			private static void ArrangeColumn(RectangleF area, List<PieLabelLayout.PieLabel> labels)
			{
				// The first pass locks labels greedily in End.Y order. Each one is compared only
				// with the last locked label, and one that intersects it is unlocked for the
				// second pass.
				labels.Sort(CompareLabels);
				RectangleF previous = RectangleF.Empty;
				foreach (PieLabelLayout.PieLabel item in labels)
				{
					RectangleF itemBounds = item.Bounds;
					if (!previous.IsEmpty && itemBounds.IntersectsWith(previous))
					{
						item.IsLocked = false;
						continue;
					}
					item.IsLocked = true;
					previous = itemBounds;
				}
				for (int i = 0; i < labels.Count; i++)
				{
					if (labels[i].IsLocked)
					{
						continue;
					}
					RectangleF rectangleF = labels[i].Bounds;
					PointF location = rectangleF.Location;
					int previousIndex = FindPreviousPlaced(i, labels);
					int nextIndex = FindNextPlaced(i, labels);
					// With no locked neighbour on either side the label stays unlocked.
					if (nextIndex < 0 && previousIndex < 0)
					{
						continue;
					}
					RectangleF nextBounds = RectangleF.Empty;
					RectangleF previousBounds = RectangleF.Empty;
					if (nextIndex >= 0)
					{
						nextBounds = labels[nextIndex].Bounds;
						// Pulls the label just above the next locked label (never above the area)
						// or just below the previous one (never past the area's bottom), then
						// applies the net move.
						if (rectangleF.Y > nextBounds.Y)
						{
							rectangleF.Y = Math.Max(nextBounds.Y - rectangleF.Height, area.Y);
						}
					}
					if (previousIndex >= 0)
					{
						previousBounds = labels[previousIndex].Bounds;
						if (rectangleF.Y < previousBounds.Y)
						{
							rectangleF.Y = Math.Min(previousBounds.Bottom, area.Bottom - rectangleF.Height);
						}
					}
					if (location != rectangleF.Location)
					{
						labels[i].Nudge(new SizeF(rectangleF.Location) - new SizeF(location));
					}
					bool flag = false;
					if (previousIndex >= 0)
					{
						float height = GetOverlap(rectangleF, previousBounds).Height;
						// A negative height means the label overlaps the previous one from below.
						// The label first drops clear of it, then ShiftUp tries to push the locked
						// chain above up by the same amount and bring the label back. If that
						// fails the label stays dropped, and it counts as placed when it still
						// fits in the area.
						if (height < 0f)
						{
							labels[i].Nudge(new SizeF(0f, 0f - height));
							ShiftUp(labels, i, new SizeF(0f, height), area);
							previousBounds = labels[previousIndex].Bounds;
							rectangleF = labels[i].Bounds;
							flag = rectangleF.Bottom <= area.Bottom;
						}
					}
					if (nextIndex >= 0)
					{
						float height2 = GetOverlap(rectangleF, nextBounds).Height;
						// This result replaces the one from the previous-label check. An overlap
						// with the next label counts as solved only if the whole chain below can
						// be pushed down by the full amount.
						flag = height2 == 0f;
						if (!flag)
						{
							SizeF sizeF = ShiftDown(labels, nextIndex, new SizeF(0f, height2), area);
							nextBounds = labels[nextIndex].Bounds;
							flag = sizeF.Height == height2;
						}
					}
					if (!flag)
					{
						// As a last resort the label moves sideways, outward from the pie on its
						// side, while its anchor stays put.
						SizeF sizeF2 = FindSidePlacement(rectangleF, previousBounds, nextBounds, area, labels[0].IsLeftSide ? (-1) : 1);
						if (!sizeF2.IsEmpty)
						{
							labels[i].Move(sizeF2, PieLabelLayout.PieLabel.MoveOption.KeepAnchor);
							flag = true;
						}
					}
					labels[i].IsLocked = flag;
				}
			}

			private static SizeF FindSidePlacement(RectangleF labelBounds, RectangleF previous, RectangleF next, RectangleF area, int direction)
			{
				float y;
				if (!previous.IsEmpty)
				{
					// The candidate is centred vertically on the previous label's bottom edge, or
					// on the next label's top edge when there is no previous one; with neither it
					// gives up.
					y = previous.Bottom - labelBounds.Height / 2f;
				}
				else
				{
					if (next.IsEmpty)
					{
						return SizeF.Empty;
					}
					y = next.Top - labelBounds.Height / 2f;
				}
				RectangleF candidate;
				if (direction <= 0)
				{
					float left = float.MaxValue;
					if (!previous.IsEmpty)
					{
						left = Math.Min(left, previous.Left);
					}
					if (!next.IsEmpty)
					{
						left = Math.Min(left, next.Left);
					}
					// The candidate sits 1 unit outside the outermost neighbour edge, and the move
					// is rejected unless the candidate lies entirely inside the area.
					candidate = new RectangleF(left - labelBounds.Width - 1f, y, labelBounds.Width, labelBounds.Height);
				}
				else
				{
					float right = Math.Max(previous.Right, next.Right);
					candidate = new RectangleF(right + 1f, y, labelBounds.Width, labelBounds.Height);
				}
				if (!area.Contains(candidate))
				{
					return SizeF.Empty;
				}
				return new SizeF(candidate.X - labelBounds.X, candidate.Y - labelBounds.Y);
			}

			/// <summary>
			/// Moves a label up by a negative shift. The gap to the previous locked label absorbs
			/// part of it, and any rest is pushed recursively up the chain. Returns the shift
			/// applied, or Empty when the chain above cannot move the full amount.
			/// </summary>
			private static SizeF ShiftUp(IList<PieLabelLayout.PieLabel> labels, int index, SizeF shift, RectangleF area)
			{
				RectangleF labelBounds = labels[index].Bounds;
				int previousIndex = FindPreviousPlaced(index, labels);
				if (previousIndex >= 0)
				{
					RectangleF rectangleF = labels[previousIndex].Bounds;
					float space = labelBounds.Y - rectangleF.Bottom;
					SizeF sizeF2 = shift + new SizeF(0f, space);
					if (sizeF2.Height < 0f)
					{
						SizeF sizeF = ShiftUp(labels, previousIndex, sizeF2, area);
						if (sizeF.Height != sizeF2.Height)
						{
							return SizeF.Empty;
						}
					}
					labels[index].Nudge(shift);
					return shift;
				}
				// With nothing locked above, the move is clamped at the area top. That partial
				// shift is applied and returned, and callers comparing it to the request treat it
				// as a failure.
				if (labelBounds.Y + shift.Height < area.Y)
				{
					shift.Height = area.Y - labelBounds.Y;
				}
				if (shift.Height >= 0f)
				{
					return SizeF.Empty;
				}
				labels[index].Nudge(shift);
				return shift;
			}

			/// <summary>
			/// Mirror of ShiftUp for a positive shift downward, clamped at the area bottom.
			/// </summary>
			private static SizeF ShiftDown(IList<PieLabelLayout.PieLabel> labels, int index, SizeF shift, RectangleF area)
			{
				RectangleF labelBounds = labels[index].Bounds;
				int nextIndex = FindNextPlaced(index, labels);
				if (nextIndex >= 0)
				{
					RectangleF rectangleF = labels[nextIndex].Bounds;
					float space = labelBounds.Bottom - rectangleF.Y;
					SizeF sizeF2 = shift + new SizeF(0f, space);
					if (sizeF2.Height > 0f)
					{
						SizeF sizeF = ShiftDown(labels, nextIndex, sizeF2, area);
						if (sizeF.Height != sizeF2.Height)
						{
							return SizeF.Empty;
						}
					}
					labels[index].Nudge(shift);
					return shift;
				}
				if (labelBounds.Bottom + shift.Height > area.Bottom)
				{
					shift.Height = area.Bottom - labelBounds.Bottom;
				}
				if (shift.Height <= 0f)
				{
					return SizeF.Empty;
				}
				labels[index].Nudge(shift);
				return shift;
			}

			private static int FindPreviousPlaced(int index, IList<PieLabelLayout.PieLabel> labels)
			{
				int i;
				// Walks back to the nearest locked label and yields -1 when there is none.
				for (i = index - 1; i >= 0 && !labels[i].IsLocked; i--)
				{
				}
				return i;
			}

			private static int FindNextPlaced(int index, IList<PieLabelLayout.PieLabel> labels)
			{
				for (int i = index + 1; i < labels.Count; i++)
				{
					if (labels[i].IsLocked)
					{
						return i;
					}
				}
				return -1;
			}

			/// <summary>
			/// Signed overlap on each axis, zero where there is none. It is positive when first
			/// starts before second, for example first 10–30 and second 25–45 give 5, and negative
			/// otherwise (swapped, -5).
			/// </summary>
			private static SizeF GetOverlap(RectangleF first, RectangleF second)
			{
				bool horizontal = first.Left < second.Right && second.Left < first.Right;
				bool vertical = first.Top < second.Bottom && second.Top < first.Bottom;
				float width = ((!horizontal) ? 0f : ((first.X < second.X) ? (first.Right - second.Left) : (first.Left - second.Right)));
				float height = ((!vertical) ? 0f : ((first.Y < second.Y) ? (first.Bottom - second.Top) : (first.Top - second.Bottom)));
				return new SizeF(width, height);
			}

			private static int CompareLabels(PieLabelLayout.PieLabel first, PieLabelLayout.PieLabel second)
			{
				// Orders labels by the Y of their leader end, breaking ties by series index so the
				// order is stable between runs.
				int num = first.End.Y.CompareTo(second.End.Y);
				if (num == 0)
				{
					num = first.SeriesIndex.CompareTo(second.SeriesIndex);
				}
				return num;
			}

			/// <summary>
			/// Groups items by key while keeping their order inside each group.
			/// </summary>
			private static IDictionary<T1, IList<T0>> GroupBy<T0, T1>(IEnumerable<T0> source, Converter<T0, T1> keySelector)
			{
				if (source == null)
				{
					throw new ArgumentNullException(StringTable.GetString(50811));
				}
				if (keySelector == null)
				{
					throw new ArgumentNullException(StringTable.GetString(50814));
				}
				Dictionary<T1, IList<T0>> dictionary = new Dictionary<T1, IList<T0>>();
				foreach (T0 item in source)
				{
					T1 key = keySelector(item);
					if (!dictionary.TryGetValue(key, out var value))
					{
						value = new List<T0>();
						dictionary.Add(key, value);
					}
					value.Add(item);
				}
				return dictionary;
			}
		}

		internal abstract class LayoutItem
		{
			private bool isFixed;

			public abstract RectangleF Bounds { get; }

			public virtual bool IsFixed
			{
				get
				{
					return isFixed;
				}
				set
				{
					isFixed = value;
				}
			}

			protected virtual bool CanMove
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Reports whether the move happened; an item that cannot move is left unchanged.
			/// </summary>
			public bool TryMove(SizeF offset)
			{
				if (CanMove)
				{
					OnMove(offset);
				}
				return CanMove;
			}

			protected virtual void OnMove(SizeF offset)
			{
			}
		}

		/// <summary>
		/// Bounds of a label drawn at its radial spot; it cannot move and always counts as an
		/// obstacle.
		/// </summary>
		internal sealed class FixedLayoutItem : LayoutItem
		{
			private readonly RectangleF bounds;

			public override RectangleF Bounds
			{
				get
				{
					return bounds;
				}
			}

			protected override bool CanMove
			{
				get
				{
					return false;
				}
			}

			public FixedLayoutItem(RectangleF bounds)
			{
				this.bounds = bounds;
			}
		}

		internal sealed class WrappedLayoutItem : LayoutItem
		{
			private readonly PieLabelLayout.PieLabel label;

			/// <summary>
			/// Marking the item fixed locks the wrapped label, so the fixing done in CollectLabels
			/// shows up directly on the label.
			/// </summary>
			public override bool IsFixed
			{
				get
				{
					return label.IsLocked;
				}
				set
				{
					label.IsLocked = value;
				}
			}

			public override RectangleF Bounds
			{
				get
				{
					// Read live from the label, so it reflects every nudge.
					return label.Bounds;
				}
			}

			public PieLabelLayout.PieLabel Label
			{
				get
				{
					return label;
				}
			}

			public WrappedLayoutItem(PieLabelLayout.PieLabel label)
			{
				this.label = label;
			}

			protected override void OnMove(SizeF offset)
			{
				label.Nudge(offset);
			}
		}
	}
}
