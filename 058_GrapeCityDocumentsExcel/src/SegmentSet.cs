/*
 * Stores tagged rectangular cell regions as a list of column segments, each holding a list of row
 * spans, and each row span carries a set of values. Merge adds another set into this one and
 * unions the value sets where regions overlap. ExceptWith keeps only the overlap with another set
 * and intersects the values, Intersect removes another set's values from overlapping cells, and
 * RemoveIntervals clips to an interval list. Each of these sweeps two ordered lists with two
 * indexes; MergeValueSpans, IntersectSpans, SubtractSpans and ClipSpans do the row-level matching,
 * and AppendSegment or CompactSpans join touching neighbours that are equal. InsertGap and
 * DeleteRange shift rows inside every segment, while InsertAt and CollapseRange shift the column
 * segments themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Outer segments run along columns and inner spans along rows, as AddRegion and Bounds map
	/// them. The two-index sweeps below expect both levels to be sorted by Start and to have no
	/// overlaps.
	/// </summary>
	internal class SegmentSet<T> : IEquatable<SegmentSet<T>> where T : IComparable<T>, IEquatable<T>
	{
		/// <summary>
		/// May be null. IsEmpty treats null and an empty list alike, and ExceptWith and
		/// RemoveIntervals can set it back to null.
		/// </summary>
		public List<TextSegment<T>> Segments;

		/// <summary>
		/// Cached flag for Bounds; every method that replaces or reshapes Segments through Merge,
		/// ExceptWith, RemoveIntervals or Intersect clears it. InsertAt and CollapseRange clear it
		/// too. InsertGap and DeleteRange do not clear it.
		/// </summary>
		bool boundsValid;

		/// <summary>
		/// Holds the last rectangle computed by Bounds; it is only meaningful while boundsValid is
		/// set.
		/// </summary>
		CellRange4 bounds;

		public bool IsEmpty => Segments == null || Segments.Count == 0;
		/// <summary>
		/// Column end of the last segment, which is the largest column end only because segments
		/// are kept in Start order; 0 for an empty set.
		/// </summary>
		public int End
		{
			get
			{
				if (this.IsEmpty)
				{
					return 0;
				}
				return Segments[Segments.Count - 1].End;
			}
		}
		public CellRange4 Bounds
		{
			get
			{
				// The rectangle is rebuilt lazily and kept until an operation clears boundsValid.
				if (!boundsValid)
				{
					boundsValid = true;
					if (this.IsEmpty)
					{
						bounds = default(CellRange4);
					}
					else
					{
						// Columns come from the first and last segments because of their ordering.
						// Rows need the smallest first-span start and the largest last-span end
						// over all segments. Example: segments [0,3) with rows [2,5) and [5,9)
						// with rows [1,4) give Column 0, ColumnCount 9, Row 1, RowCount 4.
						int start = Segments[0].Start;
						int end = Segments[Segments.Count - 1].End;
						// Indexing [0] requires every segment to hold at least one row span.
						int innerStart = Segments[0].Segments[0].Start;
						int innerEnd = Segments[0].Segments[Segments[0].Segments.Count - 1].End;
						for (int i = 1; i < Segments.Count; i++)
						{
							if (innerStart > Segments[i].Segments[0].Start)
							{
								innerStart = Segments[i].Segments[0].Start;
							}
							int segmentEnd = Segments[i].Segments[Segments[i].Segments.Count - 1].End;
							if (innerEnd < segmentEnd)
							{
								innerEnd = segmentEnd;
							}
						}
						bounds = new CellRange4
						{
							Row = innerStart,
							Column = start,
							RowCount = (innerEnd - innerStart),
							ColumnCount = (end - start)
						};
					}
				}
				return bounds;
			}
		}

		public void Clear()
		{
			if (Segments != null)
			{
				Segments.Clear();
			}
		}

		public void TrimExcess()
		{
			if (Segments != null)
			{
				foreach (TextSegment<T> item in Segments)
				{
					item.Segments.TrimExcess();
				}
				Segments.TrimExcess();
			}
		}

		/// <summary>
		/// Produces one IntervalList per distinct value set, adding one rectangle for every row
		/// span. Spans whose value sets the dictionary finds equal share a list.
		/// </summary>
		public IDictionary<SortedValueSet<T>, IntervalList> GroupByTag()
		{
			Dictionary<SortedValueSet<T>, IntervalList> dictionary = new Dictionary<SortedValueSet<T>, IntervalList>();
			if (Segments == null)
			{
				return dictionary;
			}
			for (int i = 0; i < Segments.Count; i++)
			{
				TextSegment<T> segment = Segments[i];
				for (int j = 0; j < segment.Segments.Count; j++)
				{
					SpanWithValues<T> span = segment.Segments[j];
					// Row and row count come from the span, column and column count from the
					// enclosing segment.
					CellRange4 region = new CellRange4(span.Start, segment.Start, span.Length, segment.Length);
					IntervalList value = null;
					if (!dictionary.TryGetValue(span.Values, out value))
					{
						value = new IntervalList();
						// The key stored is the result of Clone rather than the span's own set.
						dictionary.Add(span.Values.Clone(), value);
					}
					value.AddRegion(region);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Unions other into this set. The ordered segments of both sets are interleaved by Start,
		/// and each incoming segment is reconciled with the tail of the output (last).
		/// Non-overlapping segments are appended; overlapping ones are cut so that the overlap gets
		/// MergeValueSpans' combined rows. Example: this [0,10) rows [0,5){A} merged with [4,6)
		/// rows [0,5){B} yields [0,4){A}, [4,6){A,B}, [6,10){A}.
		/// </summary>
		public void Merge(SegmentSet<T> other)
		{
			if (!other.IsEmpty)
			{
				boundsValid = false;
				// An empty target takes segment clones from other; no merging is needed.
				if (this.IsEmpty)
				{
					Segments = new List<TextSegment<T>>();
					foreach (TextSegment<T> item in other.Segments)
					{
						Segments.Add(item.Clone());
					}
				}
				else
				{
					List<TextSegment<T>> list = new List<TextSegment<T>>();
					int i = 0;
					int j = 0;
					// Placeholder tail, never compared while list is empty because of the Count
					// check below.
					TextSegment<T> last = new TextSegment<T>();
					while (i < Segments.Count || j < other.Segments.Count)
					{
						TextSegment<T> next;
						if (i < Segments.Count)
						{
							if (j < other.Segments.Count)
							{
								TextSegment<T> mine = Segments[i];
								TextSegment<T> theirs = other.Segments[j];
								if (mine.Start <= theirs.Start)
								{
									next = mine;
									i++;
								}
								else
								{
									next = theirs;
									j++;
								}
							}
							else
							{
								next = Segments[i];
								i++;
							}
						}
						else
						{
							next = other.Segments[j];
							j++;
						}
						// Either this is the first segment or there is a real gap after the tail,
						// so nothing needs reconciling.
						if (list.Count == 0 || next.Start > last.End)
						{
							list.Add(next);
							last = next;
						}
						else if (SegmentSet<T>.SpansEqual(next.Segments, last.Segments))
						{
							last.Length = Math.Max(last.End, next.End) - last.Start;
						}
						else if (next.Start == last.End)
						{
							list.Add(next);
							last = next;
						}
						else
						{
							// The segments overlap and their rows differ, so the combined row
							// layout for the overlap is computed.
							List<SpanWithValues<T>> merged = SegmentSet<T>.MergeValueSpans(next.Segments, last.Segments);
							// next adds nothing inside the overlap. Only a part extending beyond
							// the tail survives, trimmed to start at last.End.
							if (SegmentSet<T>.SpansEqual(merged, last.Segments))
							{
								if (next.End > last.End)
								{
									next.SetRange(last.End, next.End);
									list.Add(next);
									last = next;
								}
							}
							else if (next.Start == last.Start)
							{
								// next ends inside the tail: the merged part goes in front of the
								// tail, and the tail keeps only the columns after next.
								if (next.End < last.End)
								{
									if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && SegmentSet<T>.SpansEqual(list[list.Count - 2].Segments, merged))
									{
										list[list.Count - 2].Length += next.Length;
										last.SetRange(next.End, last.End);
									}
									else
									{
										next.Segments = merged;
										list.Insert(list.Count - 1, next);
										last.SetRange(next.End, last.End);
									}
								}
								else if (next.End == last.End)
								{
									if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && SegmentSet<T>.SpansEqual(list[list.Count - 2].Segments, merged))
									{
										list[list.Count - 2].Length += next.Length;
										last = list[list.Count - 2];
										list.RemoveAt(list.Count - 1);
									}
									else
									{
										last.Segments = merged;
									}
								}
								else if (list.Count > 1 && list[list.Count - 2].End == list[list.Count - 1].Start && SegmentSet<T>.SpansEqual(list[list.Count - 2].Segments, merged))
								{
									list[list.Count - 2].Length += last.Length;
									last.SetRange(last.End, next.End);
									last.Segments = next.Segments;
								}
								else
								{
									last.Segments = merged;
									next.SetRange(last.End, next.End);
									list.Add(next);
									last = next;
								}
							}
							else if (next.End < last.End)
							{
								int lastEnd = last.End;
								last.Length = next.Start - last.Start;
								next.Segments = merged;
								list.Add(next);
								last = new TextSegment<T>
								{
									Segments = new List<SpanWithValues<T>>(last.Segments)
								};
								last.SetRange(next.End, lastEnd);
								list.Add(last);
							}
							else if (next.End == last.End)
							{
								last.Length = next.Start - last.Start;
								next.Segments = merged;
								list.Add(next);
								last = next;
							}
							else
							{
								int lastEnd = last.End;
								last.Length = next.Start - last.Start;
								list.Add(new TextSegment<T>
								{
									Start = next.Start,
									Length = lastEnd - next.Start,
									Segments = merged
								});
								next.SetRange(lastEnd, next.End);
								list.Add(next);
								last = next;
							}
						}
					}
					Segments = list;
				}
			}
		}

		public void AddIntervals(IntervalList intervals, T value)
		{
			Merge(FromIntervals(intervals, value));
		}

		public void AddBlocks(RunList<T> runs)
		{
			Merge(FromBlocks(runs));
		}

		/// <summary>
		/// Builds a one-rectangle set with the single value and merges it. CellRange4 columns map
		/// to the segment and rows to its one span.
		/// </summary>
		public void AddRegion(CellRange4 region, T value)
		{
			TextSegment<T> item = new TextSegment<T>
			{
				Start = region.Column,
				Length = region.ColumnCount,
				Segments = new List<SpanWithValues<T>>
				{
					new SpanWithValues<T>
					{
						Start = region.Row,
						Length = region.RowCount,
						Values = new SortedValueSet<T>(value)
					}
				}
			};
			Merge(new SegmentSet<T>
			{
				Segments = new List<TextSegment<T>>
				{
					item
				}
			});
		}

		/// <summary>
		/// Row-level counterpart of Merge. It interleaves the two ordered span lists and splits
		/// overlaps so that shared rows carry the union of both value sets. Example: [0,4){A} with
		/// [2,6){B} yields [0,2){A}, [2,4){A,B}, then a span from 4 carrying {B}.
		/// </summary>
		private static List<SpanWithValues<T>> MergeValueSpans(List<SpanWithValues<T>> first, List<SpanWithValues<T>> second)
		{
			List<SpanWithValues<T>> list = new List<SpanWithValues<T>>();
			int i = 0;
			int j = 0;
			SpanWithValues<T> last = new SpanWithValues<T>();
			while (i < first.Count || j < second.Count)
			{
				SpanWithValues<T> next;
				if (i < first.Count)
				{
					if (j < second.Count)
					{
						if (first[i].Start <= second[j].Start)
						{
							next = first[i];
							i++;
						}
						else
						{
							next = second[j];
							j++;
						}
					}
					else
					{
						next = first[i];
						i++;
					}
				}
				else
				{
					next = second[j];
					j++;
				}
				if (list.Count == 0 || next.Start > last.End)
				{
					// Taking a clone lets later trimming of last leave the input lists untouched.
					last = next.Clone();
					list.Add(last);
				}
				else if (SegmentSet<T>.TagsEqual(next.Values, last.Values))
				{
					last.End = Math.Max(last.End, next.End);
				}
				else if (next.Start == last.End)
				{
					last = next.Clone();
					list.Add(last);
				}
				else
				{
					SortedValueSet<T> values = next.Values.Clone();
					values.Union(last.Values);
					// next sticks out past last: the overlap gets the union, and the part of next
					// beyond last.End becomes the new tail.
					if (next.End > last.End)
					{
						if (next.Start == last.Start)
						{
							last.Values = values;
							SpanWithValues<T> tail = next.Clone();
							tail.Start = last.End;
							last = tail;
							list.Add(last);
						}
						else
						{
							SpanWithValues<T> tail = next.Clone();
							tail.Start = last.End;
							last.End = next.Start;
							SpanWithValues<T> middle = new SpanWithValues<T>();
							middle.SetBounds(last.End, tail.Start);
							middle.Values = values;
							list.Add(middle);
							last = tail;
							list.Add(last);
						}
					}
					else if (next.Start == last.Start && next.End == last.End)
					{
						last.Values = values;
					}
					else if (next.Start == last.Start)
					{
						last.Start = next.End;
						SpanWithValues<T> head = next.Clone();
						head.Values = values;
						list.Insert(list.Count - 1, head);
					}
					else if (next.End == last.End)
					{
						last.End = next.Start;
						last = next.Clone();
						last.Values = values;
						list.Add(last);
					}
					else
					{
						SpanWithValues<T> tail = last.Clone();
						SpanWithValues<T> middle = next.Clone();
						last.End = next.Start;
						middle.Values = values;
						list.Add(middle);
						tail.Start = next.End;
						list.Add(tail);
						last = tail;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Wraps every interval and each of its formats in a segment or span tagged with the single
		/// given value. The result follows the interval list's order.
		/// </summary>
		public static SegmentSet<T> FromIntervals(IntervalList intervals, T value)
		{
			SegmentSet<T> set = new SegmentSet<T>();
			set.Segments = new List<TextSegment<T>>();
			foreach (TextSpan item in intervals)
			{
				TextSegment<T> segment = new TextSegment<T>
				{
					Start = item.Start,
					Length = item.Length,
					Segments = new List<SpanWithValues<T>>()
				};
				foreach (IndexSpan span in item.Formats)
				{
					segment.Segments.Add(new SpanWithValues<T>
					{
						Start = span.Start,
						Length = span.Length,
						Values = new SortedValueSet<T>(value)
					});
				}
				set.Segments.Add(segment);
			}
			return set;
		}

		/// <summary>
		/// Same conversion as FromIntervals, but each row span takes its own tag from the run list.
		/// </summary>
		public static SegmentSet<T> FromBlocks(RunList<T> runs)
		{
			SegmentSet<T> set = new SegmentSet<T>();
			set.Segments = new List<TextSegment<T>>();
			foreach (TypedTextSpan<T> item in runs)
			{
				TextSegment<T> segment = new TextSegment<T>
				{
					Start = item.Start,
					Length = item.Length,
					Segments = new List<SpanWithValues<T>>()
				};
				foreach (TaggedSpan<T> span in item.Values)
				{
					segment.Segments.Add(new SpanWithValues<T>
					{
						Start = span.Start,
						Length = span.Length,
						Values = new SortedValueSet<T>(span.Tag)
					});
				}
				set.Segments.Add(segment);
			}
			return set;
		}

		/// <summary>
		/// Order matters: lists count as equal only when spans match pairwise by position, using
		/// SpanWithValues equality.
		/// </summary>
		internal static bool SpansEqual(List<SpanWithValues<T>> first, List<SpanWithValues<T>> second)
		{
			if (first.Count != second.Count)
			{
				return false;
			}
			for (int i = 0; i < first.Count; i++)
			{
				if (!first[i].Equals(second[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Two null sets are equal; a null and a non-null set are not.
		/// </summary>
		internal static bool TagsEqual(SortedValueSet<T> first, SortedValueSet<T> second)
		{
			if (first != null)
			{
				return first.Equals(second);
			}
			return second == null;
		}

		/// <summary>
		/// Rewrites the list in place. Spans of zero or negative length are dropped, and each span
		/// that starts where the kept one ends with equal values is folded into it. Example:
		/// [0,2){A}, an empty span, [2,5){A}, [5,6){B} become [0,5){A}, [5,6){B}.
		/// </summary>
		private static void CompactSpans(List<SpanWithValues<T>> spans)
		{
			// Index of the last kept span; it stays -1 while nothing has been kept.
			int last = -1;
			for (int i = 0; i < spans.Count; i++)
			{
				if (spans[i].Length <= 0)
				{
					continue;
				}
				if (last >= 0 && spans[i].Start == spans[last].End && spans[i].Values.Equals(spans[last].Values))
				{
					spans[last].Length += spans[i].Length;
					continue;
				}
				last++;
				if (i > last)
				{
					spans[last] = spans[i];
				}
			}
			if (last < 0)
			{
				spans.Clear();
				return;
			}
			// Whatever follows the kept prefix is a moved or absorbed leftover and is cut off.
			if (last < spans.Count - 1)
			{
				spans.RemoveRange(last + 1, spans.Count - last - 1);
			}
		}

		/// <summary>
		/// Tests half-open overlap with the region on both axes. Segments must be non-null here, as
		/// there is no IsEmpty check.
		/// </summary>
		public bool Intersects(CellRange4 region)
		{
			for (int i = 0; i < Segments.Count; i++)
			{
				TextSegment<T> segment = Segments[i];
				// A segment entirely left or right of the region's columns cannot contain an
				// overlapping row span.
				if (segment.Start >= region.EndColumn || segment.End <= region.FirstColumn)
				{
					continue;
				}
				for (int j = 0; j < segment.Segments.Count; j++)
				{
					if (segment.Segments[j].Start < region.EndRow && segment.Segments[j].End > region.FirstRow)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Keeps only the cells covered by both sets, with each kept span carrying the intersection
		/// of both value sets. An empty other leaves this set null.
		/// </summary>
		public void ExceptWith(SegmentSet<T> other)
		{
			if (this.IsEmpty)
			{
				return;
			}
			boundsValid = false;
			if (other.IsEmpty)
			{
				if (!this.IsEmpty)
				{
					Segments = null;
				}
				return;
			}
			List<TextSegment<T>> list = new List<TextSegment<T>>();
			int i = 0;
			int j = 0;
			// Each step takes the pair and advances whichever segment ends first, which becomes
			// second. The overlap, if any, runs from the later start to that earlier end.
			while (i < Segments.Count && j < other.Segments.Count)
			{
				TextSegment<T> first = Segments[i];
				bool swapped = false;
				TextSegment<T> second = other.Segments[j];
				// On a tie the other set's index advances, so this set's segment can be matched
				// again with the next one.
				if (first.End < second.End)
				{
					TextSegment<T> temp = second;
					second = first;
					first = temp;
					i++;
					swapped = true;
				}
				else
				{
					j++;
				}
				if (second.End <= first.Start)
				{
					continue;
				}
				int start = Math.Max(second.Start, first.Start);
				int length = second.End - start;
				TextSegment<T> segment = new TextSegment<T>
				{
					Start = start,
					Length = length
				};
				// The swap flag keeps this set's spans as the first argument to IntersectSpans in
				// both cases.
				segment.Segments = ((!swapped) ? SegmentSet<T>.IntersectSpans(first.Segments, second.Segments) : SegmentSet<T>.IntersectSpans(second.Segments, first.Segments));
				if (segment.Segments.Count > 0)
				{
					// A touching predecessor with identical rows is widened instead of a new
					// segment being added.
					if (list.Count > 0 && list[list.Count - 1].End == segment.Start && SegmentSet<T>.SpansEqual(list[list.Count - 1].Segments, segment.Segments))
					{
						list[list.Count - 1].Length += segment.Length;
					}
					else
					{
						list.Add(segment);
					}
				}
			}
			Segments = list;
		}

		public void RemoveRegion(CellRange4 region)
		{
			TextSegment<T> item = new TextSegment<T>
			{
				Start = region.Column,
				Length = region.ColumnCount,
				Segments = new List<SpanWithValues<T>>
				{
					new SpanWithValues<T>
					{
						Start = region.Row,
						Length = region.RowCount
					}
				}
			};
			ExceptWith(new SegmentSet<T>
			{
				Segments = new List<TextSegment<T>>
				{
					item
				}
			});
		}

		/// <summary>
		/// Keeps only the parts of this set lying inside the intervals, on columns by interval
		/// extent and on rows by each interval's Formats. Values are unchanged. Empty intervals
		/// leave this set null.
		/// </summary>
		internal void RemoveIntervals(IntervalList intervals)
		{
			if (this.IsEmpty)
			{
				return;
			}
			boundsValid = false;
			if (intervals.IsEmpty)
			{
				if (!this.IsEmpty)
				{
					Segments = null;
				}
				return;
			}
			List<TextSegment<T>> list = new List<TextSegment<T>>();
			int i = 0;
			int j = 0;
			TextSpan span;
			while (i < Segments.Count && j < intervals.Count)
			{
				TextSegment<T> segment = Segments[i];
				span = intervals[j];
				// Whichever ends first is consumed; on a tie the interval advances. The continue
				// skips pairs that do not overlap.
				if (segment.End >= span.End)
				{
					j++;
					if (span.End <= segment.Start)
					{
						continue;
					}
				}
				else
				{
					i++;
					if (segment.End <= span.Start)
					{
						continue;
					}
				}
				int start = Math.Max(span.Start, segment.Start);
				// Overlap runs from the later start to the earlier end.
				int length = Math.Min(span.End, segment.End) - start;
				TextSegment<T> clipped = new TextSegment<T>
				{
					Start = start,
					Length = length,
					Segments = SegmentSet<T>.ClipSpans(segment.Segments, span.Formats)
				};
				if (clipped.Segments.Count > 0)
				{
					if (list.Count > 0 && list[list.Count - 1].End == clipped.Start && SegmentSet<T>.SpansEqual(list[list.Count - 1].Segments, clipped.Segments))
					{
						list[list.Count - 1].Length += clipped.Length;
					}
					else
					{
						list.Add(clipped);
					}
				}
			}
			Segments = list;
		}

		/// <summary>
		/// Intersects two ordered row-span lists. Each overlap gets the intersection of both value
		/// sets, then touching equal spans are joined by CompactSpans.
		/// </summary>
		private static List<SpanWithValues<T>> IntersectSpans(List<SpanWithValues<T>> first, List<SpanWithValues<T>> second)
		{
			List<SpanWithValues<T>> list = new List<SpanWithValues<T>>();
			int i = 0;
			int j = 0;
			while (i < first.Count && j < second.Count)
			{
				SpanWithValues<T> left = first[i];
				SpanWithValues<T> right = second[j];
				if (left.End < right.End)
				{
					SpanWithValues<T> temp = right;
					right = left;
					left = temp;
					i++;
				}
				else
				{
					j++;
				}
				if (right.End <= left.Start)
				{
					continue;
				}
				int start = Math.Max(right.Start, left.Start);
				int length = right.End - start;
				SortedValueSet<T> values = right.Values.Clone();
				values.IntersectWith(left.Values);
				list.Add(new SpanWithValues<T>
				{
					Start = start,
					Length = length,
					Values = values
				});
			}
			SegmentSet<T>.CompactSpans(list);
			return list;
		}

		/// <summary>
		/// Cuts each span to the index ranges it overlaps, keeping a copy of its values. The same
		/// span can yield several pieces when several ranges fall inside it.
		/// </summary>
		private static List<SpanWithValues<T>> ClipSpans(List<SpanWithValues<T>> spans, RangeSet ranges)
		{
			List<SpanWithValues<T>> list = new List<SpanWithValues<T>>();
			int i = 0;
			int j = 0;
			while (i < spans.Count && j < ranges.Count)
			{
				SpanWithValues<T> span = spans[i];
				IndexSpan range = ranges[j];
				if (span.End >= range.End)
				{
					j++;
					if (range.End <= span.Start)
					{
						continue;
					}
				}
				else
				{
					i++;
					if (span.End <= range.Start)
					{
						continue;
					}
				}
				int start = Math.Max(range.Start, span.Start);
				int length = Math.Min(range.End, span.End) - start;
				list.Add(new SpanWithValues<T>
				{
					Start = start,
					Length = length,
					Values = span.Values.Clone()
				});
			}
			return list;
		}

		/// <summary>
		/// Builds a one-rectangle set tagged with value and passes it to Intersect, which takes
		/// that value away from the cells of the region.
		/// </summary>
		public void SetRegion(CellRange4 region, T value)
		{
			TextSegment<T> item = new TextSegment<T>
			{
				Start = region.Column,
				Length = region.ColumnCount,
				Segments = new List<SpanWithValues<T>>
				{
					new SpanWithValues<T>
					{
						Start = region.Row,
						Length = region.RowCount,
						Values = new SortedValueSet<T>(value)
					}
				}
			};
			Intersect(new SegmentSet<T>
			{
				Segments = new List<TextSegment<T>>
				{
					item
				}
			});
		}

		/// <summary>
		/// Removes other's values from every cell the two sets share, cutting segments so that only
		/// the overlapped columns take the reduced rows. Example: this [0,10) rows [0,5){A,B} with
		/// other [4,6) rows [0,5){B} yields [0,4){A,B}, [4,6){A}, [6,10){A,B}. The Bounds check
		/// skips all work when the rectangles are disjoint.
		/// </summary>
		public void Intersect(SegmentSet<T> other)
		{
			if (this.IsEmpty || other.IsEmpty || !Bounds.Intersects(other.Bounds))
			{
				return;
			}
			boundsValid = false;
			List<TextSegment<T>> list = new List<TextSegment<T>>();
			int i = 0;
			int j = 0;
			// mine is the segment of this set being processed, possibly shortened from the left as
			// parts of it are emitted. A null value means the next one must be fetched.
			TextSegment<T> mine = null;
			TextSegment<T> theirs = other.Segments[0];
			while (true)
			{
				if (mine == null)
				{
					bool first = true;
					// Segments wholly before theirs pass through unchanged. Only the first needs
					// AppendSegment, since the ones after it already sat apart in the input.
					while (i < Segments.Count && Segments[i].End <= theirs.Start)
					{
						if (first)
						{
							first = false;
							SegmentSet<T>.AppendSegment(list, Segments[i]);
						}
						else
						{
							list.Add(Segments[i]);
						}
						i++;
					}
					if (i == Segments.Count)
					{
						break;
					}
					mine = Segments[i];
					i++;
				}
				// A null theirs was used up by the previous step; one ending at or before
				// mine.Start cannot overlap it either.
				if (theirs == null || theirs.End <= mine.Start)
				{
					while (j < other.Segments.Count && other.Segments[j].End <= mine.Start)
					{
						j++;
					}
					// Once other is exhausted, mine and every later segment pass through.
					if (j == other.Segments.Count)
					{
						SegmentSet<T>.AppendSegment(list, mine);
						while (i < Segments.Count)
						{
							list.Add(Segments[i]);
							i++;
						}
						break;
					}
					theirs = other.Segments[j];
					j++;
				}
				if (mine.End <= theirs.Start)
				{
					SegmentSet<T>.AppendSegment(list, mine);
					mine = null;
					continue;
				}
				List<SpanWithValues<T>> remaining = SegmentSet<T>.SubtractSpans(mine.Segments, theirs.Segments);
				// SubtractSpans returns the same rows when nothing in the overlap is removed, so
				// mine can stay whole.
				if (SegmentSet<T>.SpansEqual(mine.Segments, remaining))
				{
					if (mine.End <= theirs.End)
					{
						SegmentSet<T>.AppendSegment(list, mine);
						mine = null;
					}
					else
					{
						theirs = null;
					}
				}
				else if (mine.Start < theirs.Start)
				{
					if (mine.End <= theirs.End)
					{
						int mineEnd = mine.End;
						mine.Length = theirs.Start - mine.Start;
						SegmentSet<T>.AppendSegment(list, mine);
						if (remaining.Count > 0)
						{
							list.Add(new TextSegment<T>
							{
								Start = theirs.Start,
								Length = mineEnd - theirs.Start,
								Segments = remaining
							});
						}
						mine = null;
					}
					else
					{
						SegmentSet<T>.AppendSegment(list, new TextSegment<T>
						{
							Start = mine.Start,
							Length = theirs.Start - mine.Start,
							Segments = new List<SpanWithValues<T>>(mine.Segments)
						});
						if (remaining.Count > 0)
						{
							list.Add(new TextSegment<T>
							{
								Start = theirs.Start,
								Length = theirs.Length,
								Segments = remaining
							});
						}
						// The columns past theirs are kept in mine for the next round against the
						// following segment of other.
						mine.SetRange(theirs.End, mine.End);
					}
				}
				else if (mine.End > theirs.End)
				{
					if (remaining.Count > 0)
					{
						SegmentSet<T>.AppendSegment(list, new TextSegment<T>
						{
							Start = mine.Start,
							Length = theirs.End - mine.Start,
							Segments = remaining
						});
					}
					mine.SetRange(theirs.End, mine.End);
				}
				else
				{
					if (remaining.Count > 0)
					{
						SegmentSet<T>.AppendSegment(list, new TextSegment<T>
						{
							Start = mine.Start,
							Length = mine.Length,
							Segments = remaining
						});
					}
					mine = null;
				}
			}
			Segments = list;
		}

		/// <summary>
		/// Takes each removal span's values out of the overlapping spans. Rows whose value set
		/// becomes empty disappear. Example: [0,10){A,B} minus [3,5){B} gives [0,3){A,B}, [3,5){A},
		/// [5,10){A,B}. When either list is empty, the input list itself is returned.
		/// </summary>
		private static List<SpanWithValues<T>> SubtractSpans(List<SpanWithValues<T>> spans, List<SpanWithValues<T>> removals)
		{
			if (spans.Count == 0 || removals.Count == 0)
			{
				return spans;
			}
			List<SpanWithValues<T>> list = new List<SpanWithValues<T>>();
			int i = 0;
			int j = 0;
			// A zero Length means no span is in progress and the next one must be taken from
			// spans.
			SpanWithValues<T> current = new SpanWithValues<T>();
			SpanWithValues<T> removal = removals[0];
			while (true)
			{
				if (current.Length == 0)
				{
					while (i < spans.Count && spans[i].End <= removal.Start)
					{
						list.Add(spans[i]);
						i++;
					}
					if (i == spans.Count)
					{
						break;
					}
					current = spans[i].Clone();
				}
				while (j < removals.Count && removals[j].End <= current.Start)
				{
					j++;
				}
				// With no removals left, the current span and all spans after it are kept.
				if (j == removals.Count)
				{
					list.Add(current);
					i++;
					for (; i < spans.Count; i++)
					{
						list.Add(spans[i]);
					}
					break;
				}
				removal = removals[j];
				// The part of current before the removal keeps its full values.
				if (current.Start < removal.Start)
				{
					list.Add(new SpanWithValues<T>
					{
						Start = current.Start,
						Length = Math.Min(current.End, removal.Start) - current.Start,
						Values = current.Values.Clone()
					});
				}
				SortedValueSet<T> values = current.Values.Clone();
				values.ExceptWith(removal.Values);
				if (!values.IsEmpty && removal.Start < current.End)
				{
					list.Add(new SpanWithValues<T>
					{
						Start = removal.Start,
						Length = Math.Min(current.End, removal.End) - removal.Start,
						Values = values
					});
				}
				// The part after the removal stays current so that the next removal can be checked
				// against it.
				if (current.End > removal.End)
				{
					current.SetBounds(removal.End, current.End);
					continue;
				}
				current.Length = 0;
				i++;
			}
			SegmentSet<T>.CompactSpans(list);
			return list;
		}

		/// <summary>
		/// Appends segment, or widens the previous entry when it touches it and has identical rows,
		/// so that equal neighbours never sit side by side.
		/// </summary>
		private static void AppendSegment(IList<TextSegment<T>> list, TextSegment<T> segment)
		{
			if (list.Count > 0 && list[list.Count - 1].End == segment.Start && SegmentSet<T>.SpansEqual(list[list.Count - 1].Segments, segment.Segments))
			{
				list[list.Count - 1].Length += segment.Length;
			}
			else
			{
				list.Add(segment);
			}
		}

		/// <summary>
		/// Shifts rows at or after position down by count in every segment, splitting a span that
		/// straddles position. Example: span [2,8), position 5, count 3 becomes [2,5) and a 3-row
		/// span starting at 8.
		/// </summary>
		public void InsertGap(int position, int count)
		{
			if (this.IsEmpty)
			{
				return;
			}
			foreach (TextSegment<T> segment in Segments)
			{
				// First span ending after position, which is the only span that can contain it.
				int index = -1;
				for (int i = 0; i < segment.Segments.Count; i++)
				{
					if (segment.Segments[i].End > position)
					{
						index = i;
						break;
					}
				}
				if (index < 0)
				{
					continue;
				}
				if (position <= segment.Segments[index].Start)
				{
					for (int j = index; j < segment.Segments.Count; j++)
					{
						SpanWithValues<T> span = segment.Segments[j];
						span.Start += count;
						segment.Segments[j] = span;
					}
					continue;
				}
				SpanWithValues<T> first = segment.Segments[index];
				SpanWithValues<T> second = first.Clone();
				first.Length = position - first.Start;
				second.Length = second.End - position;
				second.Start = position + count;
				segment.Segments[index] = first;
				segment.Segments.Insert(index + 1, second);
				for (int k = index + 2; k < segment.Segments.Count; k++)
				{
					SpanWithValues<T> span = segment.Segments[k];
					span.Start += count;
					segment.Segments[k] = span;
				}
			}
		}

		/// <summary>
		/// Deletes rows position to position+count in every segment and moves later spans up by
		/// count.
		/// </summary>
		public void DeleteRange(int position, int count)
		{
			if (this.IsEmpty)
			{
				return;
			}
			int start = position;
			int end = position + count;
			foreach (TextSegment<T> segment in Segments)
			{
				// first is the first span ending after the block start, and last is the first span
				// ending after the block end.
				int first = -1;
				int last = -1;
				for (int i = 0; i < segment.Segments.Count; i++)
				{
					if (first == -1 && segment.Segments[i].End > position)
					{
						first = i;
					}
					if (last == -1 && segment.Segments[i].End > end)
					{
						last = i;
						break;
					}
				}
				if (first == -1)
				{
					continue;
				}
				// Nothing ends after the deleted block. Spans after first start inside it and are
				// dropped, and first is cut at the block start if it starts before the block, or
				// dropped too if it does not.
				if (last == -1)
				{
					if (segment.Segments[first].Start < start)
					{
						SpanWithValues<T> span = segment.Segments[first];
						span.Length = start - span.Start;
						segment.Segments[first] = span;
						first++;
					}
					segment.Segments.RemoveRange(first, segment.Segments.Count - first);
					continue;
				}
				// One span reaches past the block. If it also starts before the block, it contains
				// the block and loses count rows; otherwise its surviving part is moved up to
				// close the gap.
				if (first == last)
				{
					if (segment.Segments[last].Start < start)
					{
						SpanWithValues<T> span = segment.Segments[last];
						span.Length -= count;
						segment.Segments[last] = span;
					}
					else
					{
						SpanWithValues<T> span = segment.Segments[last];
						span.SetBounds(Math.Max(span.Start, end) - count, span.End - count);
						segment.Segments[last] = span;
					}
					for (int j = last + 1; j < segment.Segments.Count; j++)
					{
						SpanWithValues<T> span = segment.Segments[j];
						span.Shift(-count);
						segment.Segments[j] = span;
					}
					continue;
				}
				// Several spans are touched: first keeps its head before the block, and last keeps
				// its tail after the block. Example: [0,4){A}, [4,6){B}, [6,10){A} with position
				// 3, count 5 leave [0,3){A} and last's 2 rows from 8, which then join into
				// [0,5){A}.
				if (segment.Segments[first].Start < start)
				{
					SpanWithValues<T> span = segment.Segments[first];
					span.Length = start - span.Start;
					segment.Segments[first] = span;
					first++;
				}
				if (segment.Segments[last].Start < end)
				{
					SpanWithValues<T> span = segment.Segments[last];
					span.Length = span.End - end;
					span.Start = end;
					segment.Segments[last] = span;
				}
				// After the shift the head and tail become neighbours, so equal values are joined,
				// and last is advanced past the absorbed span so that the removal covers it.
				if (first > 0 && segment.Segments[first - 1].Values.Equals(segment.Segments[last].Values) && segment.Segments[first - 1].End + count == segment.Segments[last].Start)
				{
					segment.Segments[first - 1].Length += segment.Segments[last].Length;
					last++;
				}
				if (last > first)
				{
					segment.Segments.RemoveRange(first, last - first);
				}
				for (int k = first; k < segment.Segments.Count; k++)
				{
					SpanWithValues<T> span = segment.Segments[k];
					span.Start -= count;
					segment.Segments[k] = span;
				}
			}
		}

		/// <summary>
		/// Column version of InsertGap. It opens count empty columns at position, splitting a
		/// segment that straddles it, and moves later segments right. Segments must be non-null.
		/// </summary>
		public void InsertAt(int position, int count)
		{
			boundsValid = false;
			int index = -1;
			for (int i = 0; i < Segments.Count; i++)
			{
				if (Segments[i].End > position)
				{
					index = i;
					break;
				}
			}
			if (index != -1)
			{
				// position falls at or before this segment, so it and every later one simply move
				// right.
				if (Segments[index].Start >= position)
				{
					for (int j = index; j < Segments.Count; j++)
					{
						Segments[j].Start += count;
					}
					return;
				}
				TextSegment<T> tail = Segments[index].Clone();
				Segments[index].Length = position - Segments[index].Start;
				tail.Length = tail.End - position;
				tail.Start = position + count;
				Segments.Insert(index + 1, tail);
				for (int k = index + 2; k < Segments.Count; k++)
				{
					Segments[k].Start += count;
				}
			}
		}

		/// <summary>
		/// Column version of DeleteRange. It removes the columns from position to position+count,
		/// trims or drops the segments involved and shifts later ones left by count. Segments must
		/// be non-null.
		/// </summary>
		public void CollapseRange(int position, int count)
		{
			boundsValid = false;
			int end = position + count;
			int first = -1;
			int last = -1;
			for (int i = 0; i < Segments.Count; i++)
			{
				if (first == -1 && Segments[i].End > position)
				{
					first = i;
				}
				if (last == -1 && Segments[i].End > end)
				{
					last = i;
					break;
				}
			}
			if (first == -1)
			{
				return;
			}
			if (last == -1)
			{
				if (Segments[first].Start < position)
				{
					Segments[first].Length = position - Segments[first].Start;
					first++;
				}
				Segments.RemoveRange(first, Segments.Count - first);
			}
			else if (last == first)
			{
				if (Segments[last].Start < position)
				{
					Segments[last].Length -= count;
				}
				else
				{
					Segments[last].Length = Segments[last].End - Math.Max(Segments[last].Start, end);
					Segments[last].Start = Math.Max(Segments[last].Start, end) - count;
				}
				for (int j = last + 1; j < Segments.Count; j++)
				{
					Segments[j].Start -= count;
				}
			}
			else
			{
				if (Segments[first].Start < position)
				{
					Segments[first].Length = position - Segments[first].Start;
					first++;
				}
				if (Segments[last].Start < end)
				{
					Segments[last].Length = Segments[last].End - end;
					Segments[last].Start = end;
				}
				// Joins the segments on each side of the removed columns when they become
				// neighbours and object.Equals reports them equal.
				if (first > 0 && Segments[first - 1].End + count == Segments[last].Start && object.Equals(Segments[first - 1], Segments[last]))
				{
					Segments[first - 1].Length += Segments[last].Length;
					last++;
				}
				if (last > first)
				{
					Segments.RemoveRange(first, last - first);
				}
				for (int k = first; k < Segments.Count; k++)
				{
					Segments[k].Start -= count;
				}
			}
		}

		/// <summary>
		/// Finds the column segment containing column, then the row span containing row, and
		/// returns its values as a list. An empty list means no value.
		/// </summary>
		public IList<T> ValuesAt(int row, int column)
		{
			if (Segments == null || Segments.Count == 0)
			{
				return new List<T>();
			}
			for (int i = 0; i < Segments.Count; i++)
			{
				if (column >= Segments[i].End)
				{
					continue;
				}
				// Segments are ordered and do not overlap, so the first segment ending after
				// column is the only candidate; if it starts after column, the cell is uncovered.
				if (column >= Segments[i].Start)
				{
					List<SpanWithValues<T>> list = Segments[i].Segments;
					for (int j = 0; j < list.Count; j++)
					{
						if (row >= list[j].End)
						{
							continue;
						}
						if (row >= list[j].Start)
						{
							return list[j].Values.ToList();
						}
					}
					break;
				}
			}
			return new List<T>();
		}

		/// <summary>
		/// Segments must be non-null. Each segment is copied through its own Clone, and boundsValid
		/// starts unset in the clone.
		/// </summary>
		public SegmentSet<T> Clone()
		{
			SegmentSet<T> clone = new SegmentSet<T>();
			clone.Segments = new List<TextSegment<T>>(Segments.Count);
			foreach (TextSegment<T> item in Segments)
			{
				clone.Segments.Add(item.Clone());
			}
			return clone;
		}

		public bool Equals(SegmentSet<T> other)
		{
			if (other == null)
			{
				return false;
			}
			// An empty set equals another set whose list is null or empty.
			if (Segments == null || Segments.Count == 0)
			{
				if (other.Segments != null)
				{
					return other.Segments.Count == 0;
				}
				return true;
			}
			if (other.Segments == null || other.Segments.Count != Segments.Count)
			{
				return false;
			}
			for (int i = 0; i < Segments.Count; i++)
			{
				if (!Segments[i].Equals(other.Segments[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
}
