/*
 * Represents a set of integer values as an array of IndexSpan segments kept in Start order, each
 * covering [Start,End), with SegmentCount marking the active part of the array. FindSegmentIndex
 * uses CursorIndex as a starting hint to find the first segment ending after a value. The queries
 * and edits build on it by clipping bounds with SetBounds and by splitting, joining or shifting
 * entries. Some edits only change coverage (Excise, ExceptWith, InsertMerge and the set-with-set
 * operations), while InsertSpan, SplitAndShift and Remove also pass later segments to Shift. The
 * Copy variants run the same steps on a clone and hand it back through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The lookups assume segments are sorted by Start and that no End passes the next Start. The
  /// IEnumerable constructor and AddSegment with joinIfAdjacent false do not check this, so callers
  /// filling the set must supply segments in that order.
  /// </summary>
  internal class RangeSet : IEnumerable<IndexSpan>, IEquatable<RangeSet>
  {
    /// <summary>
    /// Position where the last lookup ended. It is only a hint for FindSegmentIndex, which clamps
    /// it when it is at or past SegmentCount, so edits that shrink the set need not reset it.
    /// </summary>
    protected int CursorIndex;
    /// <summary>
    /// Backing array. It is null before the first add and after TrimExcess on an empty set, and
    /// entries at SegmentCount and beyond are leftover values, not part of the set.
    /// </summary>
    protected IndexSpan[] Segments;
    protected int SegmentCount;

    /// <summary>
    /// Exposes the backing array itself, including leftover entries past Count, so readers must
    /// stop at Count, and writes change this set.
    /// </summary>
    public IndexSpan[] SegmentArray
    {
      get
      {
        return this.Segments;
      }
    }

    public int Count
    {
      get
      {
        return this.SegmentCount;
      }
    }

    /// <summary>
    /// Bounds are checked only against the array length, not Count, so an index at or past Count
    /// reaches a leftover entry instead of throwing.
    /// </summary>
    public IndexSpan this[int index]
    {
      get
      {
        return this.Segments[index];
      }
      set
      {
        this.Segments[index] = value;
      }
    }

    /// <summary>
    /// Smallest array size allocated on the first add. The field initializer runs before the
    /// constructor body, so RangeSet(int) replaces the default of 2.
    /// </summary>
    protected int MinCapacity = 2;

    public RangeSet()
    {
    }

    /// <summary>
    /// Allocates nothing; the capacity is applied later by InitOrExpandForAdd.
    /// </summary>
    public RangeSet(int initCapacity)
    {
      MinCapacity = initCapacity;
    }

    /// <summary>
    /// Takes the segments as given, without sorting or merging, and sizes the array exactly to
    /// them.
    /// </summary>
    public RangeSet(IEnumerable<IndexSpan> init)
    {
      this.Segments = init.ToArray();
      this.SegmentCount = this.Segments.Length;
    }

    /// <summary>
    /// Returns the index of the first segment that ends after <paramref name="start"/>, or -1 if
    /// there is no such segment.
    /// </summary>
    public int FindSegmentIndex(int start)
    {
      // An empty set answers -1 here. A cursor at or past SegmentCount, left there by a search
      // that ran off the end or by a shrinking edit, is pulled back to the last segment.
      if (this.CursorIndex >= this.SegmentCount)
      {
        if (this.SegmentCount == 0)
          return -1;
        this.CursorIndex = this.SegmentCount - 1;
      }
      int low = 0;
      int high = this.SegmentCount - 1;
      IndexSpan current = this.Segments[this.CursorIndex];
      // Fast path near the cursor: when the cursor segment ends after start, the answer is the
      // cursor or a segment before it. Checking the cursor and its neighbour first keeps runs of
      // nearby lookups cheap.
      if (start < current.End)
      {
        if (start >= current.Start || this.CursorIndex == 0)
          return this.CursorIndex;
        IndexSpan previous = this.Segments[this.CursorIndex - 1];
        // start lies in the gap between previous and current, so current is the first segment
        // ending after it.
        if (start >= previous.End)
          return this.CursorIndex;
        --this.CursorIndex;
        if (start >= previous.Start || this.CursorIndex == 0)
          return this.CursorIndex;
        // Before falling back to binary search, catch a start in or before the first segment.
        // Otherwise the search runs over [0, cursor], whose upper end is already known to end
        // after start.
        if (start < this.Segments[0].End)
        {
          this.CursorIndex = 0;
          return this.CursorIndex;
        }
        high = this.CursorIndex;
      }
      else
      {
        // start is at or past the cursor segment's End, so try the next one or two segments. The
        // search gives up early when start is at or past the last End, leaving the cursor at
        // SegmentCount.
        ++this.CursorIndex;
        if (this.CursorIndex >= this.SegmentCount)
          return -1;
        if (start < this.Segments[this.CursorIndex].End)
          return this.CursorIndex;
        ++this.CursorIndex;
        if (this.CursorIndex >= this.SegmentCount)
          return -1;
        if (start >= this.Segments[this.SegmentCount - 1].End)
        {
          this.CursorIndex = this.SegmentCount;
          return -1;
        }
        low = this.CursorIndex;
      }
      // A middle segment that starts after start is the answer only if the segment before it ends
      // at or before start, or if it is the lowest in range. A middle that ends at or before start
      // moves the search right. Example: with [0,3),[5,8),[10,12) and start 4, the result is 1,
      // the segment after the gap.
      do
      {
        int middle = (low + high) / 2;
        if (start < this.Segments[middle].Start)
        {
          if (middle > low && start < this.Segments[middle - 1].End)
          {
            high = middle - 1;
            continue;
          }
          this.CursorIndex = middle;
          return this.CursorIndex;
        }
        if (start >= this.Segments[middle].End)
        {
          low = middle + 1;
          continue;
        }
        this.CursorIndex = middle;
        return this.CursorIndex;
      }
      while (low <= high);
      return -1;
    }

    /// <summary>
    /// Returns true if this range set contains the specified index.
    /// </summary>
    /// <param name="index">The index value to check.</param>
    public bool Contains(int index)
    {
      // FindSegmentIndex may return a segment that begins after index when index sits in a gap, so
      // the Start check is what rules out gaps.
      int segmentIndex = this.FindSegmentIndex(index);
      if (segmentIndex < 0 || index < this.Segments[segmentIndex].Start)
        return false;
      return true;
    }

    /// <summary>
    ///  Checks the range defined by [start,start+count) against the segments.
    ///  Returns:
    ///    true:  If the entire range is completely within a single segment
    ///    false: If the range touches no segment
    ///    null:  If the range is only partly covered by a segment
    /// </summary>
    /// <param name="start"></param>
    /// <param name="count"></param>
    public bool? CheckRange(int start, int count)
    {
      int segmentIndex = this.FindSegmentIndex(start);
      if (segmentIndex < 0)
        return new bool?(false);
      // Example with a single segment [5,8): CheckRange(6,2) is true, and CheckRange(6,3) is null
      // because end 9 passes End. CheckRange(2,3) is false because end 5 does not pass Start.
      int end = start + count;
      IndexSpan segment = this.Segments[segmentIndex];
      if (end <= segment.Start)
        return new bool?(false);
      if (start < segment.Start || end > segment.End)
        return new bool?();
      return new bool?(true);
    }

    private void InitOrExpandForAdd(int newCount, int maxCapacity = 2147483647)
    {
      // A request is raised to MinCapacity, and an existing array at least doubles unless
      // maxCapacity caps the doubling, so an array of 4 that needs 5 becomes 8. The whole old
      // array is copied, leftover entries included.
      if (this.Segments != null && this.Segments.Length >= newCount)
        return;
      if (newCount < this.MinCapacity)
        newCount = this.MinCapacity;
      if (this.Segments == null)
      {
        this.Segments = new IndexSpan[newCount];
      }
      else
      {
        IndexSpan[] newSegments = new IndexSpan[Math.Max(newCount, Math.Min(maxCapacity, this.Segments.Length * 2))];
        Array.Copy(this.Segments, newSegments, this.Segments.Length);
        this.Segments = newSegments;
      }
    }

    /// <summary>
    /// Add a segment.
    /// When adding a segment that begins where the last segment ends, if the <paramref name="joinIfAdjacent"/> flag is true, the new 
    /// segment is added to the last segment instead of creating a new one (for example the Add(0, 3) and Add(3, 4), ends up with one segment 
    /// of Start = 0 and Count = 7).
    /// </summary>
    /// <param name="segment">The segment to add.</param>
    public void AddSegment(IndexSpan segment, bool joinIfAdjacent = true)
    {
      // Joining keeps the set ordered. A segment starting exactly at the last End extends it,
      // while one starting before that End overlaps or is out of order and throws. Without
      // joining, or in an empty set, the segment is appended with no order check.
      if (joinIfAdjacent && this.SegmentCount > 0)
      {
        IndexSpan last = this.Segments[this.SegmentCount - 1];
        if (last.End >= segment.Start)
        {
          if (last.End > segment.Start)
            throw new ArgumentException("segment");
          this.Segments[this.SegmentCount - 1].End = segment.End;
          return;
        }
      }
      this.InitOrExpandForAdd(this.SegmentCount + 1);
      this.Segments[this.SegmentCount++] = segment;
    }

    /// <summary>
    /// count defaults to 1, so Add(7) marks the single value 7.
    /// </summary>
    public void Add(int start, int count = 1, bool joinIfAdjacent = true)
    {
      this.AddSegment(new IndexSpan() { Start = start, Length = count }, joinIfAdjacent);
    }

    public void InsertSegment(int index, IndexSpan seg)
    {
      // MakeGap leaves a copy of the old entry at index, which is overwritten here.
      this.MakeGap(index, 1);
      this.Segments[index] = seg;
    }

    /// <summary>
    /// Opens length slots at array position index by moving entries index through SegmentCount-1 to
    /// the right. The opened slots keep their old values until the caller writes them, and index
    /// must be at most SegmentCount.
    /// </summary>
    public void MakeGap(int index, int length)
    {
      this.InitOrExpandForAdd(this.SegmentCount + length);
      Array.Copy(this.Segments, index, this.Segments, index + length, this.SegmentCount - index);
      this.SegmentCount += length;
    }

    public void InsertSpan(int start, int length)
    {
      // Adds length values at start. A start past all segments becomes a new segment, joined to
      // the last one if it touches its End. A start in a gap extends the previous segment when
      // that segment ends exactly at start, or else inserts a new segment. A start inside a
      // segment lengthens that segment.
      int segmentIndex = this.FindSegmentIndex(start);
      if (segmentIndex < 0)
      {
        this.Add(start, length);
      }
      else
      {
        if (start < this.Segments[segmentIndex].Start)
        {
          if (segmentIndex > 0 && start == this.Segments[segmentIndex - 1].End)
          {
            --segmentIndex;
            this.Segments[segmentIndex].End += length;
          }
          else
            this.InsertSegment(segmentIndex, new IndexSpan() { Start = start, Length = length });
        }
        else
          this.Segments[segmentIndex].End += length;
        // Each segment after the grown or inserted one is passed to Shift with length, so the
        // later segments follow the inserted values.
        for (int index = segmentIndex + 1; index < this.SegmentCount; ++index)
          this.Segments[index].Shift(length);
      }
    }

    /// <summary>
    /// Split a segment if <paramref name="index"/> falls within a segment,
    /// then shift that part and all following segments by <paramref name="length"/>.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    public void SplitAndShift(int index, int length)
    {
      // Nothing to do when index is at or past the last End.
      int segmentIndex = this.FindSegmentIndex(index);
      if (segmentIndex < 0)
        return;
      // When index is strictly inside a segment, the segment is duplicated: the first copy ends at
      // index and the second starts there, so [2,8) split at 5 becomes [2,5) and [5,8). Only the
      // second part and those after it reach Shift. An index in a gap or at a Start causes no
      // split.
      if (index > this.Segments[segmentIndex].Start)
      {
        this.InsertSegment(segmentIndex, this.Segments[segmentIndex]);
        this.Segments[segmentIndex].End = index;
        ++segmentIndex;
        this.Segments[segmentIndex].Start = index;
      }
      for (int index1 = segmentIndex; index1 < this.SegmentCount; ++index1)
        this.Segments[index1].Shift(length);
    }

    public void RemoveAt(int index)
    {
      // RemoveAt and RemoveRange work on positions in the segment array, not on covered values;
      // Remove and Excise take values.
      this.RemoveRange(index, 1);
    }

    public void RemoveRange(int start, int length)
    {
      if (length <= 0)
        return;
      // Closes the hole by moving later entries left; the old tail stays in the array as leftover
      // entries beyond the new count.
      Array.Copy(this.Segments, start + length, this.Segments, start, this.SegmentCount - start - length);
      this.SegmentCount -= length;
    }

    public void Remove(int start, int length)
    {
      // Deletes the values [start,start+length) and closes the gap, unlike Excise, which only
      // uncovers them.
      int startIndex = this.FindSegmentIndex(start);
      if (startIndex < 0)
        return;
      int end = start + length;
      // When the whole deleted range lies inside one segment that starts before it, that segment
      // shrinks by length and the later segments are shifted back.
      if (start > this.Segments[startIndex].Start)
      {
        if (end <= this.Segments[startIndex].End)
        {
          this.Segments[startIndex].Length -= length;
          for (int index = startIndex + 1; index < this.SegmentCount; ++index)
            this.Segments[index].Shift(-length);
          return;
        }
        // Otherwise the first segment keeps only its part before start, and removal continues from
        // the next entry.
        this.Segments[startIndex].End = start;
        ++startIndex;
      }
      // When no segment ends after end, every entry from startIndex on lies inside the deleted
      // range and is dropped.
      int endIndex = this.FindSegmentIndex(end);
      if (endIndex < 0)
      {
        this.SegmentCount = startIndex;
        return;
      }
      // A segment straddling end keeps only its part from end on.
      if (end > this.Segments[endIndex].Start)
        this.Segments[endIndex].Start = end;
      for (int index = endIndex; index < this.SegmentCount; ++index)
        this.Segments[index].Shift(-length);
      // After the shift, the kept piece before start can meet the piece after end, and they are
      // joined so no two segments touch. Example: [0,3),[5,8) with Remove(2,4) leaves [0,2) and
      // [6,8) before shifting. They join when the shifted Start equals 2.
      if (startIndex > 0 && this.Segments[startIndex - 1].End == this.Segments[endIndex].Start)
      {
        this.Segments[startIndex - 1].End = this.Segments[endIndex].End;
        ++endIndex;
      }
      // Drops the entries that lay wholly inside the deleted range, plus the joined entry after a
      // join.
      this.RemoveRange(startIndex, endIndex - startIndex);
    }

    public void Clear()
    {
      // Keeps the array for reuse; only the count is reset.
      this.SegmentCount = 0;
    }

    public void Erase(int start, int count)
    {
      this.Excise(start, count);
    }

    public int InsertMerge(int start, int count)
    {
      // Unions [start,start+count) into the set, absorbing the segments it overlaps and those next
      // to it that TryMerge accepts. Returns the array index of the resulting segment, or -1 when
      // the range already lay inside one segment and nothing changed.
      IndexSpan span = new IndexSpan() { Start = start, Length = count };
      if (this.SegmentCount == 0)
      {
        this.AddSegment(span, true);
        return 0;
      }
      int firstIndex = this.FindSegmentIndex(start);
      if (firstIndex < 0)
      {
        // start is at or past the last End, so either the last segment absorbs the span or the
        // span is appended; either way it ends up last.
        if (!this.Segments[this.SegmentCount - 1].TryMerge(span))
          this.AddSegment(span, true);
        return this.SegmentCount - 1;
      }
      IndexSpan first = this.Segments[firstIndex];
      int lastIndex = firstIndex;
      // A span starting and ending inside first is already covered. One that starts before first
      // keeps lastIndex at firstIndex. A longer span looks up the segment ending after its End, or
      // uses SegmentCount when there is none.
      if (span.End <= first.End)
      {
        if (span.Start >= first.Start)
          return -1;
      }
      else
      {
        lastIndex = this.FindSegmentIndex(span.End);
        if (lastIndex < 0)
          lastIndex = this.SegmentCount;
      }
      // The span absorbs the segment before firstIndex if TryMerge allows, or else the segment at
      // firstIndex when the span reaches past it. A true result from the lastIndex TryMerge moves
      // lastIndex past that segment. Entries firstIndex to lastIndex-1 are then replaced by the
      // span, or the span is inserted before firstIndex when that range is empty.
      if (firstIndex > 0 && span.TryMerge(this.Segments[firstIndex - 1]))
        --firstIndex;
      else if (firstIndex != lastIndex)
        span.TryMerge(this.Segments[firstIndex]);
      if (lastIndex < this.SegmentCount && span.TryMerge(this.Segments[lastIndex]))
        ++lastIndex;
      if (lastIndex == firstIndex)
      {
        this.InsertSegment(firstIndex, span);
      }
      else
      {
        this.Segments[firstIndex] = span;
        this.RemoveRange(firstIndex + 1, lastIndex - firstIndex - 1);
      }
      return firstIndex;
    }

    public int InsertMergeCopy(int start, int count, out RangeSet result)
    {
      // Same steps as InsertMerge, but applied to a clone. result is null when -1 is returned
      // because the range was already covered. This set's segments are not changed; only its
      // cursor moves.
      result = null;
      IndexSpan span = new IndexSpan() { Start = start, Length = count };
      if (this.SegmentCount == 0)
      {
        result = new RangeSet();
        result.AddSegment(span, true);
        return 0;
      }
      int firstIndex = this.FindSegmentIndex(start);
      if (firstIndex < 0)
      {
        result = this.Clone();
        if (!result.Segments[result.SegmentCount - 1].TryMerge(span))
          result.AddSegment(span, true);
        return result.SegmentCount - 1;
      }
      IndexSpan first = this.Segments[firstIndex];
      int lastIndex = firstIndex;
      if (span.End <= first.End)
      {
        if (span.Start >= first.Start)
          return -1;
      }
      else
      {
        lastIndex = this.FindSegmentIndex(span.End);
        if (lastIndex < 0)
          lastIndex = this.SegmentCount;
      }
      if (firstIndex > 0 && span.TryMerge(this.Segments[firstIndex - 1]))
        --firstIndex;
      else if (firstIndex != lastIndex)
        span.TryMerge(this.Segments[firstIndex]);
      if (lastIndex < this.SegmentCount && span.TryMerge(this.Segments[lastIndex]))
        ++lastIndex;
      // The merge plan is worked out on this set's segments and applied to the clone, whose
      // indices match because Clone copies the entries in order.
      result = this.Clone();
      if (lastIndex == firstIndex)
      {
        result.InsertSegment(firstIndex, span);
      }
      else
      {
        result.Segments[firstIndex] = span;
        result.RemoveRange(firstIndex + 1, lastIndex - firstIndex - 1);
      }
      return firstIndex;
    }

    public void UnionWith(RangeSet other)
    {
      // A null or empty other changes nothing. An empty this copies other's active entries,
      // reusing its own array when it is large enough.
      if (other == null || other.SegmentCount == 0)
        return;
      if (this.SegmentCount == 0)
      {
        if (this.Segments == null || this.Segments.Length < other.SegmentCount)
          this.Segments = new IndexSpan[other.SegmentCount];
        Array.Copy(other.Segments, 0, this.Segments, 0, other.SegmentCount);
        this.SegmentCount = other.SegmentCount;
        return;
      }
      // Two-pointer merge that always takes the smaller Start, with ties taking this set's
      // segment. Each taken segment joins the last output segment when it starts at or before that
      // segment's End. Example: [0,3),[8,10) with [2,5),[5,6),[12,13) gives [0,6),[8,10),[12,13).
      List<IndexSpan> merged = new List<IndexSpan>();
      int thisIndex = 0;
      int otherIndex = 0;
      IndexSpan last;
      last = default(IndexSpan);
      while (thisIndex < this.SegmentCount || otherIndex < other.SegmentCount)
      {
        IndexSpan next;
        if (thisIndex < this.SegmentCount)
        {
          if (otherIndex < other.SegmentCount)
          {
            if (this.Segments[thisIndex].Start <= other.Segments[otherIndex].Start)
            {
              next = this.Segments[thisIndex];
              ++thisIndex;
            }
            else
            {
              next = other.Segments[otherIndex];
              ++otherIndex;
            }
          }
          else
          {
            next = this.Segments[thisIndex];
            ++thisIndex;
          }
        }
        else
        {
          next = other.Segments[otherIndex];
          ++otherIndex;
        }
        if (merged.Count == 0)
        {
          merged.Add(next);
          last = next;
        }
        else if (next.Start <= last.End)
        {
          last.End = Math.Max(last.End, next.End);
          merged[merged.Count - 1] = last;
        }
        else
        {
          merged.Add(next);
          last = next;
        }
      }
      // The output replaces the array at its exact size. The cursor is left as is, and
      // FindSegmentIndex clamps it when needed.
      this.Segments = merged.ToArray();
      this.SegmentCount = this.Segments.Length;
    }

    public static RangeSet Union(RangeSet a, RangeSet b)
    {
      // a is cloned, so neither input is changed. a must not be null, while a null b leaves the
      // copy as it is.
      RangeSet set = a.Clone();
      set.UnionWith(b);
      return set;
    }

    public bool Overlaps(int start, int length)
    {
      if (this.SegmentCount == 0)
        return false;
      // The found segment is the first one ending after start, so the range overlaps it exactly
      // when the range's end passes that segment's Start.
      int segmentIndex = this.FindSegmentIndex(start);
      if (segmentIndex < 0)
        return false;
      int end = start + length;
      IndexSpan segment = this.Segments[segmentIndex];
      if (end <= segment.Start)
        return false;
      return true;
    }

    public int ExceptWith(int start, int count)
    {
      // Keeps only the part of the set inside [start,start+count), in place. -1 means nothing was
      // cut: the set is empty, or every segment already lies inside the window. Other results are
      // array indices.
      if (this.SegmentCount == 0)
        return -1;
      int firstIndex = this.FindSegmentIndex(start);
      if (firstIndex < 0)
      {
        this.SegmentCount = 0;
        return 0;
      }
      int end = start + count;
      IndexSpan first = this.Segments[firstIndex];
      if (end <= first.Start)
      {
        this.SegmentCount = 0;
        return 0;
      }
      // The window ends inside the first segment it reaches, so the result is that single clipped
      // piece, stored at entry 0.
      if (end <= first.End)
      {
        this.Segments[0].SetBounds(Math.Max(start, first.Start), end);
        this.SegmentCount = 1;
        return 0;
      }
      // end is past the last End, so only the first segment can need clipping, and the entries
      // before it are dropped by moving the rest to the front.
      int lastIndex = this.FindSegmentIndex(end);
      if (lastIndex < 0)
      {
        if (firstIndex == 0 && start <= first.Start)
          return -1;
        if (start > first.Start)
          this.Segments[firstIndex].SetBounds(start, first.End);
        if (firstIndex > 0)
        {
          this.SegmentCount -= firstIndex;
          Array.Copy(this.Segments, firstIndex, this.Segments, 0, this.SegmentCount);
        }
        return 0;
      }
      // General case: clip the first segment at start and the segment straddling end at end.
      // lastIndex then moves past that segment so it is kept. Example: [0,3),[5,8),[10,12) with
      // (2,7) becomes [2,3),[5,8), since end 9 does not reach 10.
      this.Segments[firstIndex].SetBounds(Math.Max(start, first.Start), first.End);
      IndexSpan last = this.Segments[lastIndex];
      if (end > last.Start)
      {
        this.Segments[lastIndex].SetBounds(last.Start, end);
        ++lastIndex;
      }
      this.SegmentCount = lastIndex - firstIndex;
      // When nothing was cut at the front, the entries are already in place. The return is then
      // the clipped last entry's index, or the count when only trailing entries were dropped.
      if (firstIndex == 0 && start <= first.Start)
      {
        if (end > last.Start)
          return this.SegmentCount - 1;
        return this.SegmentCount;
      }
      Array.Copy(this.Segments, firstIndex, this.Segments, 0, this.SegmentCount);
      return 0;
    }

    public int ExceptCopy(int start, int count, out RangeSet result)
    {
      // Same cuts as ExceptWith, built on a clone. result stays null when -1 is returned (this set
      // is empty or already inside the window). It also stays null when 0 is returned because the
      // window reaches no segment, meaning the clipped set would be empty.
      result = null;
      if (this.SegmentCount == 0)
        return -1;
      int firstIndex = this.FindSegmentIndex(start);
      if (firstIndex < 0)
        return 0;
      int end = start + count;
      IndexSpan first = this.Segments[firstIndex];
      if (end <= first.Start)
        return 0;
      if (end <= first.End)
      {
        // Even when the first segment matches the window exactly, a new one-segment set is built
        // instead of a clone.
        result = new RangeSet();
        IndexSpan span;
        span = default(IndexSpan);
        span.SetBounds(Math.Max(start, first.Start), end);
        result.AddSegment(span, true);
        return 0;
      }
      int lastIndex = this.FindSegmentIndex(end);
      if (lastIndex < 0)
      {
        if (firstIndex == 0 && start <= first.Start)
          return -1;
        result = this.Clone();
        if (start > first.Start)
          result.Segments[firstIndex].SetBounds(start, first.End);
        if (firstIndex > 0)
        {
          result.SegmentCount -= firstIndex;
          Array.Copy(result.Segments, firstIndex, result.Segments, 0, result.SegmentCount);
        }
        return 0;
      }
      result = this.Clone();
      result.Segments[firstIndex].SetBounds(Math.Max(start, first.Start), first.End);
      IndexSpan last = result.Segments[lastIndex];
      if (end > last.Start)
      {
        result.Segments[lastIndex].SetBounds(last.Start, end);
        ++lastIndex;
      }
      result.SegmentCount = lastIndex - firstIndex;
      if (firstIndex == 0 && start <= first.Start)
      {
        if (end > last.Start)
          return result.SegmentCount - 1;
        return result.SegmentCount;
      }
      Array.Copy(result.Segments, firstIndex, result.Segments, 0, result.SegmentCount);
      return 0;
    }

    public void IntersectWith(RangeSet other)
    {
      // An empty set stays empty. A null or empty other, or extents that do not meet, clear the
      // set.
      if (this.SegmentCount == 0)
        return;
      if (other == null || other.SegmentCount == 0)
      {
        this.SegmentCount = 0;
      }
      else
      {
        if (other.Segments[0].Start >= this.Segments[this.SegmentCount - 1].End || this.Segments[0].Start >= other.Segments[other.SegmentCount - 1].End)
        {
          this.SegmentCount = 0;
        }
        else
        {
          List<IndexSpan> intersection = new List<IndexSpan>();
          int thisIndex = 0;
          int otherIndex = 0;
          // Of the two current segments, the one ending first (inner) is consumed, and on equal
          // Ends the other set's segment is consumed. When inner.End passes outer.Start, their
          // overlap [max of the Starts, inner.End) is kept. Example: [0,5),[8,12) with [3,9) gives
          // [3,5) and [8,9).
          while (thisIndex < this.SegmentCount && otherIndex < other.SegmentCount)
          {
            IndexSpan outer = this.Segments[thisIndex];
            IndexSpan inner = other.Segments[otherIndex];
            if (outer.End < inner.End)
            {
              IndexSpan swap = inner;
              inner = outer;
              outer = swap;
              ++thisIndex;
            }
            else
              ++otherIndex;
            if (inner.End > outer.Start)
            {
              int newStart = Math.Max(inner.Start, outer.Start);
              int newLength = inner.End - newStart;
              intersection.Add(new IndexSpan()
              {
                Start = newStart,
                Length = newLength
              });
            }
          }
          // An empty result leaves the old array in place with count 0.
          this.SegmentCount = intersection.Count;
          if (this.SegmentCount <= 0)
            return;
          this.Segments = intersection.ToArray();
        }
      }
    }

    public static RangeSet Intersect(RangeSet a, RangeSet b)
    {
      // a is cloned, so the inputs stay unchanged; a must not be null.
      RangeSet set = a.Clone();
      set.IntersectWith(b);
      return set;
    }

    public int Excise(int start, int count = 1)
    {
      // Uncovers the values [start,start+count) without moving other segments. Returns the index
      // of the first segment touched, or -1 when count is not positive or the range covers
      // nothing.
      if (count <= 0)
        return -1;
      int firstIndex = this.FindSegmentIndex(start);
      if (firstIndex < 0)
        return -1;
      int end = start + count;
      IndexSpan first = this.Segments[firstIndex];
      if (end <= first.Start)
        return -1;
      // The range ends inside the first segment reached, so that segment is removed whole or has
      // its front or back cut. A hole in its middle duplicates it and keeps the two outer parts,
      // so [0,10) with Excise(3,2) becomes [0,3),[5,10).
      if (end <= first.End)
      {
        if (start <= first.Start)
        {
          if (end == first.End)
            this.RemoveRange(firstIndex, 1);
          else
            this.Segments[firstIndex].SetBounds(end, first.End);
        }
        else if (end == first.End)
        {
          this.Segments[firstIndex].SetBounds(first.Start, start);
        }
        else
        {
          this.InsertSegment(firstIndex, first);
          this.Segments[firstIndex].SetBounds(first.Start, start);
          this.Segments[firstIndex + 1].SetBounds(end, first.End);
        }
        return firstIndex;
      }
      int lastIndex = this.FindSegmentIndex(end);
      // No segment ends after end, so everything from firstIndex on is removed except the part of
      // the first segment before start.
      if (lastIndex < 0)
      {
        if (firstIndex == 0 && start <= first.Start)
        {
          this.SegmentCount = 0;
          return 0;
        }
        if (start > first.Start)
        {
          this.Segments[firstIndex].SetBounds(first.Start, start);
          this.SegmentCount = firstIndex + 1;
        }
        else
          this.SegmentCount = firstIndex;
        return firstIndex;
      }
      // index keeps the first touched position for the return value, while firstIndex becomes
      // where the surviving entries begin.
      int index = firstIndex;
      if (start > first.Start)
      {
        this.Segments[firstIndex].SetBounds(first.Start, start);
        ++firstIndex;
      }
      IndexSpan last = this.Segments[lastIndex];
      if (end > last.Start)
        this.Segments[lastIndex].SetBounds(end, last.End);
      // Entries from lastIndex on are moved down over the fully covered ones, with the last
      // trimmed to start at end when it straddles end. Example: [0,3),[5,8),[10,12) with
      // Excise(2,9) gives [0,2),[11,12) and returns 0.
      Array.Copy(this.Segments, lastIndex, this.Segments, firstIndex, this.SegmentCount - lastIndex);
      this.SegmentCount = firstIndex + this.SegmentCount - lastIndex;
      return index;
    }

    public int ExciseCopy(int start, int count, out RangeSet result)
    {
      // Same cases as Excise, run on a clone and without Excise's count check. result stays null
      // with -1 when nothing is covered, and with 0 when every segment would be removed.
      result = null;
      int firstIndex = this.FindSegmentIndex(start);
      if (firstIndex < 0)
        return -1;
      int end = start + count;
      IndexSpan first = this.Segments[firstIndex];
      if (end <= first.Start)
        return -1;
      if (end <= first.End)
      {
        result = this.Clone();
        if (start <= first.Start)
        {
          if (end == first.End)
            result.RemoveRange(firstIndex, 1);
          else
            result.Segments[firstIndex].SetBounds(end, first.End);
        }
        else if (end == first.End)
        {
          result.Segments[firstIndex].SetBounds(first.Start, start);
        }
        else
        {
          result.InsertSegment(firstIndex, first);
          result.Segments[firstIndex].SetBounds(first.Start, start);
          result.Segments[firstIndex + 1].SetBounds(end, first.End);
        }
        return firstIndex;
      }
      int lastIndex = this.FindSegmentIndex(end);
      if (lastIndex < 0)
      {
        if (firstIndex == 0 && start <= first.Start)
          return 0;
        result = this.Clone();
        if (start > first.Start)
        {
          result.Segments[firstIndex].SetBounds(first.Start, start);
          result.SegmentCount = firstIndex + 1;
        }
        else
          result.SegmentCount = firstIndex;
        return firstIndex;
      }
      result = this.Clone();
      int index = firstIndex;
      if (start > first.Start)
      {
        result.Segments[firstIndex].SetBounds(first.Start, start);
        ++firstIndex;
      }
      IndexSpan last = result.Segments[lastIndex];
      if (end > last.Start)
        result.Segments[lastIndex].SetBounds(end, last.End);
      Array.Copy(result.Segments, lastIndex, result.Segments, firstIndex, result.SegmentCount - lastIndex);
      result.SegmentCount = firstIndex + result.SegmentCount - lastIndex;
      return index;
    }

    /// <summary>
    /// Removes all areas contained by a segment in the 'other' instance.
    /// </summary>
    /// <param name="other">A RangeSet, contains segments to clear from this instance.</param>
    public void SymmetricExceptWith(RangeSet other)
    {
      // Keeps the values of this set that lie outside other's segments, and other is not changed.
      // If either set is empty, or their extents do not meet, the set is left as is. other must
      // not be null.
      if (this.SegmentCount == 0 || other.SegmentCount == 0)
        return;
      if (other.Segments[0].Start >= this.Segments[this.SegmentCount - 1].End ||
          this.Segments[0].Start >= other.Segments[other.SegmentCount - 1].End)
        return;

      var result = new List<IndexSpan>();
      int thisIndex = 0;
      int otherIndex = 0;
      IndexSpan current = default(IndexSpan);
      IndexSpan otherSeg = other.Segments[0];

      // current holds what is left of the segment at thisIndex after earlier cuts, and a zero
      // Length means the next segment must be fetched. Segments ending before the last other
      // segment seen are copied unchanged.
      while (true)
      {
        if (current.Length == 0)
        {
          for (; thisIndex < this.SegmentCount && this.Segments[thisIndex].End <= otherSeg.Start; thisIndex++)
            result.Add(this.Segments[thisIndex]);
          if (thisIndex == this.SegmentCount)
            break;
          current = this.Segments[thisIndex];
        }

        while (otherIndex < other.SegmentCount && other.Segments[otherIndex].End <= current.Start)
          otherIndex++;

        if (otherIndex == other.SegmentCount)
        {
          result.Add(current);
          thisIndex++;
          for (; thisIndex < this.SegmentCount; thisIndex++)
            result.Add(this.Segments[thisIndex]);
          break;
        }

        otherSeg = other.Segments[otherIndex];
        // When current does not overlap the nearest other segment, it is kept whole. On overlap,
        // its part before otherSeg is emitted and its part after otherSeg.End stays in current to
        // meet the next other segments. Example: [0,10) minus [2,4),[6,7) gives
        // [0,2),[4,6),[7,10).
        if (current.End <= otherSeg.Start || current.Start >= otherSeg.End)
        {
          result.Add(current);
          current.Length = 0;
          thisIndex++;
        }
        else
        {
          if (current.Start < otherSeg.Start)
            result.Add(new IndexSpan() { Start = current.Start, Length = otherSeg.Start - current.Start });
          if (current.End > otherSeg.End)
            current = new IndexSpan() { Start = otherSeg.End, Length = current.End - otherSeg.End };
          else
          {
            current.Length = 0;
            thisIndex++;
          }
        }
      }

      // An empty result keeps the old array with count 0.
      SegmentCount = result.Count;

      if (SegmentCount > 0)
        Segments = result.ToArray();
    }

    /// <summary>
    /// Returns a new RangeSet comprised of all areas of <paramref name="a"/> not contained in <paramref name="b"/>.
    /// </summary>
    public static RangeSet SymmetricExcept(RangeSet a, RangeSet b)
    {
      // a is cloned, so neither input changes; both must be non-null.
      RangeSet set = a.Clone();
      set.SymmetricExceptWith(b);
      return set;
    }

    public void ReplaceRepeated(int sourceStart, int sourceLength, int targetStart, int targetLength, RangeSet target)
    {
      // Copies this set's pattern inside the source window [sourceStart,sourceStart+sourceLength)
      // into target's window, which Erase uncovers first. This set is not changed.
      RangeSet source = this.Clone();
      source.ExceptWith(sourceStart, sourceLength);
      target.Erase(targetStart, targetLength);
      if (source.Count == 0)
        return;
      // A fully covered source window makes the whole target window covered at once.
      if (source.SegmentArray[0].Start == sourceStart && source.SegmentArray[0].End == sourceStart + sourceLength)
      {
        target.InsertMerge(targetStart, targetLength);
        return;
      }
      RangeSet repeated = new RangeSet();
      // The clipped pattern is laid down targetLength / sourceLength whole times, and any
      // remainder is dropped. Each copy is offset so sourceStart lands on targetStart plus a
      // multiple of sourceLength. Example: source [0,1),[2,3) with window (0,2) and target window
      // (10,5) clips to [0,1) and gives [10,11),[12,13).
      for (int repeatCount = targetLength / sourceLength, repeat = 0; repeat < repeatCount; repeat++)
      {
        int offset = targetStart - sourceStart + sourceLength * repeat;
        for (int index = 0; index < source.Count; index++)
        {
          IndexSpan span = source[index];
          span.Start += offset;
          span.End += offset;
          repeated.AddSegment(span, true);
        }
      }
      // The union joins the copies with target's segments outside the erased window.
      target.UnionWith(repeated);
    }

    public void OffsetAll(int startOffset, int lengthOffset)
    {
      if (this.SegmentCount == 0)
        return;
      // Each Start moves by startOffset and each End by startOffset+lengthOffset, so every segment
      // moves and grows by lengthOffset. Segments that then touch or overlap are joined in place.
      // Example: [0,2),[3,5) with (1,1) become [1,4) and [4,7), which join into [1,7).
      int endOffset = startOffset + lengthOffset;
      int lastIndex = 0;
      IndexSpan last = this.Segments[0];
      last.Start += startOffset;
      last.End += endOffset;
      this.Segments[0] = last;
      for (int index = 1; index < this.SegmentCount; ++index)
      {
        IndexSpan span = this.Segments[index];
        span.Start += startOffset;
        span.End += endOffset;
        if (span.Start <= last.End)
        {
          if (span.End > last.End)
          {
            last.End = span.End;
            this.Segments[lastIndex] = last;
          }
        }
        else
        {
          ++lastIndex;
          last = span;
          this.Segments[lastIndex] = last;
        }
      }
      this.SegmentCount = lastIndex + 1;
    }

    public bool Equals(RangeSet other)
    {
      if (other == null)
        return false;

      // Only active segments are compared, so capacity, MinCapacity and the cursor do not matter.
      if (other.Count != Count)
        return false;

      for (int i = 0; i < SegmentCount; i++)
      {
        if (!other.Segments[i].Equals(Segments[i]))
          return false;
      }

      return true;
    }

    public RangeSet Clone()
    {
      // The copy's array is sized to the count, and MinCapacity is not carried over; an empty set
      // clones to one with no array.
      RangeSet rangeSet = new RangeSet();
      if (this.SegmentCount > 0)
      {
        rangeSet.SegmentCount = this.SegmentCount;
        rangeSet.Segments = new IndexSpan[rangeSet.SegmentCount];
        Array.Copy(this.Segments, 0, rangeSet.Segments, 0, rangeSet.SegmentCount);
        rangeSet.CursorIndex = CursorIndex;
      }
      return rangeSet;
    }

    public void TrimExcess()
    {
      // Releases unused capacity. An empty set drops its array entirely, and the add paths
      // allocate a new one when needed.
      if (this.SegmentCount == 0)
      {
        this.Segments = null;
      }
      else
      {
        if (this.Segments.Length <= this.SegmentCount)
          return;
        IndexSpan[] trimmed = new IndexSpan[this.SegmentCount];
        Array.Copy(this.Segments, 0, trimmed, 0, this.SegmentCount);
        this.Segments = trimmed;
      }
    }

    IEnumerator<IndexSpan> IEnumerable<IndexSpan>.GetEnumerator()
    {
      // Yields only the active segments, reading the array at each step.
      for (int i = 0; i < SegmentCount; i++)
      {
        yield return Segments[i];
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      for (int i = 0; i < SegmentCount; i++)
      {
        yield return Segments[i];
      }
    }
  }
}
