using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Store non-intersecting segments of value T.
  /// The user should not modify segments directly. RemoveSlots, InsertSlots methods should be called whenever needed.
  /// </summary>
  internal partial class RangeMap<T0> : IEnumerable<TaggedSpan<T0>>, IEnumerable, IEquatable<RangeMap<T0>> where T0 : IEquatable<T0>
  {
    /// <summary>
    /// Index to some array in the list. Used for internal optimization.
    /// </summary>
    protected int cursor;

    /// <summary>
    /// Array of segments.
    /// </summary>
    protected TaggedSpan<T0>[] segments;
    public TaggedSpan<T0>[] Segments
    {
      get
      {
        return segments;
      }
    }

    /// <summary>
    /// Number of stored segments.
    /// </summary>
    protected int segmentCount;
    public int Count
    {
      get
      {
        return segmentCount;
      }
    }

    public TaggedSpan<T0> this[int index]
    {
      get
      {
        return segments[index];
      }
      set
      {
        segments[index] = value;
      }
    }

    /// <summary>
    /// Default value.
    /// </summary>
    protected T0 defaultValue;
    public T0 DefaultValue
    {
      get
      {
        return defaultValue;
      }
      set
      {
        if (segmentCount > 0 && isSparse)
        {
          throw new InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionCoreInvalidDefaultValue2);
        }

        defaultValue = value;
      }
    }

    /// <summary>
    /// Indicates whether segments that have default value are skipped. The default value can't be changed while segments are stored.
    /// </summary>
    protected bool isSparse = true;
    public bool IsSparse
    {
      get
      {
        return isSparse;
      }
    }

    /// <summary>
    /// Capacity to grow object to.
    /// </summary>
    protected int minCapacity = 2;
    public RangeMap()
    {
    }

    /// <summary>
    /// Create new list.
    /// </summary>
    /// <param name="defaultValue">Default value.</param>
    public RangeMap(T0 defaultValue, bool readOnly)
    {
      this.defaultValue = defaultValue;
      isSparse = readOnly;
    }

    /// <summary>
    /// Create new list and preallocate capacity for segments array.
    /// </summary>
    /// <param name="capacity">Capacity to preallocate.</param>
    /// <param name="defaultValue">Default value.</param>
    public RangeMap(int capacity, T0 defaultValue = default, bool readOnly = true)
    {
      minCapacity = capacity;
      this.defaultValue = defaultValue;
      isSparse = readOnly;
    }

    /// <summary>
    /// Create new list with the given array of existing segments. The array will become internal array of the list, not a copy of it. The user must not modify it separately.
    /// </summary>
    /// <param name="segments">Array of segments.</param>
    /// <param name="defaultValue">Default value.</param>
    public RangeMap(IEnumerable<TaggedSpan<T0>> segments, T0 defaultValue = default, bool readOnly = true) : this()
    {
      this.segments = segments.ToArray();
      segmentCount = this.segments.Length;
      this.defaultValue = defaultValue;
      isSparse = readOnly;
    }

    /// <summary>
    /// Return index of segment that contains the specified position.
    /// </summary>
    /// <param name="pos">Position to search.</param>
    /// <returns></returns>
    public int FindSegment(int pos)
    {
      // The cursor can be left at segmentCount after a miss past the end, or be stale after
      // segments were removed, so it is clamped before it is used as an index.
      if (cursor >= segmentCount)
      {
        if (segmentCount == 0)
          return -1;   // list is empty.

        cursor = segmentCount - 1;   // index never have invalid value.
      }

      // Binary-search bounds default to the whole array; the cursor hint below may narrow either
      // one before the loop runs.
      int low = 0; int high = segmentCount - 1;
      var current = segments[cursor];

      // Check whether search is performed close to the last invoke.
      TaggedSpan<T0> previous;
      // Fast path: most lookups land in or next to the segment found last time, so the cursor and
      // its neighbours are tested before any binary search.
      if (pos < current.End)
      {
        // A position before the first segment also returns index 0; callers tell "inside" from "in
        // the gap before" by comparing pos with Start.
        if (pos >= current.Start || cursor == 0)
          return cursor;

        // search back.
        previous = segments[cursor - 1];
        // The position lies in the gap between the previous segment and the cursor, so the cursor
        // segment is the next one after pos and is returned as such.
        if (pos >= previous.End)
        {
          // position is between two segments.
          return cursor;
        }

        cursor--;

        if (pos >= previous.Start || cursor == 0)
        {
          return cursor;
        }

        if (pos < segments[0].End)
        {
          cursor = 0;
          return cursor;
        }

        // The answer lies strictly before the cursor, so the upper bound of the binary search is
        // narrowed to it.
        high = cursor;
      }
      else
      {
        // Position is at or past the cursor segment's end: the next two segments are probed before
        // the array is searched.
        cursor++;

        if (cursor >= segmentCount)
          return -1;

        if (pos < segments[cursor].End)
        {
          return cursor;
        }

        cursor++;
        if (cursor >= segmentCount)
        {
          return -1;
        }

        // Past the end of the last segment nothing can match; the cursor is parked at segmentCount
        // so the next call starts from the clamp above.
        if (pos >= segments[segmentCount - 1].End)
        {
          cursor = segmentCount;
          return -1;
        }

        // Segments before the cursor all end at or before pos, so the search starts from the
        // cursor.
        low = cursor;
      }

      // binary search without interpolation (as elements' distribution may be very non-uniform, e.g. formatting)
      while (low <= high)
      {
        int middle = (low + high) / 2;
        if (pos < segments[middle].Start)
        {
          // pos is before this segment; if it is also before the end of the previous one the match
          // lies further left, otherwise pos sits in the gap and this segment is the next one.
          if (middle > low && pos < segments[middle - 1].End)
          {
            high = middle - 1;
            continue;
          }

          cursor = middle;
          return cursor;
        }

        if (pos >= segments[middle].End)
        {
          low = middle + 1;
        }
        else
        {
          cursor = middle;
          return cursor;
        }
      }

      return -1;
    }

    /// <summary>
    /// Return specified position's segment value.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <returns></returns>
    public T0 ValueAt(int pos)
    {
      int index = FindSegment(pos);
      // FindSegment may return the next segment after a gap, so Start is checked to tell a stored
      // value from the default.
      if (index < 0 || pos < segments[index].Start)
        return defaultValue;

      return segments[index].Tag;
    }

    /// <summary>
    /// Return specified position's segment value.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="isDefault">Whether position has default value.</param>
    /// <returns></returns>
    public T0 ValueAt(int pos, out bool isDefault)
    {
      int index = FindSegment(pos);
      if (index < 0 || pos < segments[index].Start)
      {
        isDefault = true;
        return defaultValue;
      }

      isDefault = false;
      return segments[index].Tag;
    }

    /// <summary>
    /// Return specified position's segment value, with explicit default value.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <returns></returns>
    public T0 ValueOr(int pos, T0 fallback)
    {
      int index = FindSegment(pos);
      if (index < 0 || pos < segments[index].Start)
      {
        return fallback;
      }

      return segments[index].Tag;
    }

    /// <summary>
    /// Add unique values to supplied collection.
    /// </summary>
    public void CollectValues(HashSet<T0> values)
    {
      if (segmentCount == 0)
      {
        return;
      }

      for (int i = 0; i < segmentCount; i++)
        values.Add(segments[i].Tag);
    }

    /// <summary>
    /// Add unique values to supplied collection.
    /// </summary>
    public void CollectValuesInRange(int pos, int length, HashSet<T0> values)
    {
      if (segmentCount == 0)
      {
        return;
      }

      int first = FindSegment(pos);
      if (first < 0)
      {
        return;
      }

      // With segments [0,5) and [8,12), pos 3 and length 7 give end 10; the loop then takes both
      // tags.
      int end = pos + length;
      var segment = segments[first];
      if (end <= segment.Start)
      {
        return;
      }
      else if (end <= segment.End)
      {
        values.Add(segment.Tag);
        return;
      }

      // FindSegment(end) points at the segment holding end or the next one after it; it counts
      // only if it actually starts before end, otherwise the range stops at the segment before it.
      int last = FindSegment(end);
      if (last < 0)
        last = segmentCount;
      else if (end > segments[last].Start)
        last++;

      for (int i = first; i < last; i++)
      {
        values.Add(segments[i].Tag);
      }
    }

    /// <summary>
    /// Returns unique values.
    /// </summary>
    public HashSet<T0> DistinctValues()
    {
      HashSet<T0> hashSet = new HashSet<T0>();
      foreach (var segment in this)
      {
        hashSet.Add(segment.Tag);
      }

      return hashSet;
    }

    /// <summary>
    /// Grows at least to minCapacity and otherwise doubles, capped by maxGrowth but never below the
    /// requested capacity; existing contents are copied into the new array.
    /// </summary>
    private void EnsureCapacity(int capacity, int maxGrowth = int.MaxValue)
    {
      if (segments == null || segments.Length < capacity)
      {
        if (capacity < minCapacity)
          capacity = minCapacity;

        if (segments == null)
        {
          segments = new TaggedSpan<T0>[capacity];
        }
        else
        {
          // With 4 slots and a request for 5, the new array gets max(5, min(maxGrowth, 8)) = 8
          // slots.
          TaggedSpan<T0>[] destinationArray = new TaggedSpan<T0>[Math.Max(capacity, Math.Min(maxGrowth, segments.Length * 2))];
          Array.Copy(segments, destinationArray, segments.Length);
          segments = destinationArray;
        }
      }
    }

    /// <summary>
    /// Appends a segment at the end. In a sparse map a segment carrying the default value is
    /// dropped, so default positions never take storage.
    /// </summary>
    public void AddSegment(TaggedSpan<T0> segment, bool validate = true)
    {
      if (isSparse)
      {
        // The null check comes first so that a null default is not dereferenced; a null tag
        // matches only a null default.
        if (defaultValue == null && segment.Tag == null || defaultValue != null && defaultValue.Equals(segment.Tag))
          return;
      }

      if (validate && segmentCount > 0)
      {
        var last = segments[segmentCount - 1];
        // Segments must be appended in order and must not overlap the last one; that is the
        // invariant FindSegment's binary search relies on.
        if (last.End > segment.Start)
        {
          throw new ArgumentException("segment");
        }

        // A segment that touches the last one and has an equal value only extends it, keeping
        // neighbours with equal values merged.
        if (last.End == segment.Start && last.Tag.Equals(segment.Tag))
        {
          segments[segmentCount - 1].End = segment.End;
          return;
        }
      }

      EnsureCapacity(segmentCount + 1, int.MaxValue);
      segments[segmentCount] = segment;
      segmentCount++;
    }

    /// <summary>
    /// Add segment to the end of the list.
    /// </summary>
    /// <param name="pos">Position of the segment.</param>
    /// <param name="value">Segment value.</param>
    /// <param name="validate">Whether the supplied segment is validated against the previous value. It should be set to 'false' only if the caller is really sure about it.
    /// For example, at deserialization.</param>
    public void SetPoint(int pos, T0 value, bool validate = true)
    {
      AddRange(pos, 1, value, validate);
    }

    /// <summary>
    /// Add segment to the end of the list.
    /// </summary>
    /// <param name="pos">Position of the segment.</param>
    /// <param name="length">Length of the segment.</param>
    /// <param name="value">Segment value.</param>
    /// <param name="validate">Whether the supplied segment is validated against the previous value. It should be set to 'false' only if the caller is really sure about it.
    /// For example, at deserialization.</param>
    public void AddRange(int pos, int length, T0 value, bool validate = true)
    {
      AddSegment(new TaggedSpan<T0>()
      {
        Start = pos,
        Length = length,
        Tag = value
      }, validate);
    }

    /// <summary>
    /// Insert segment at the specified index.
    /// </summary>
    /// <param name="index">Index to insert new segment at.</param>
    /// <param name="segment">New segment.</param>
    public void InsertSegment(int index, TaggedSpan<T0> segment)
    {
      // Inserting the default value in a sparse map is a no-op, so the index passed in may not
      // receive a new segment.
      if (isSparse && segment.Tag.Equals(defaultValue))
      {
        return;
      }

      InsertSlots(index, 1);
      segments[index] = segment;
    }

    /// <summary>
    /// Insert a place for several segments at the specified index.
    /// </summary>
    /// <param name="index">Index to insert new segments at.</param>
    public void InsertSlots(int index, int count = 1)
    {
      EnsureCapacity(segmentCount + count, int.MaxValue);
      // Slots from index onward move right by count; the vacated slots keep their old contents
      // until the caller overwrites them.
      Array.Copy(segments, index, segments, index + count, segmentCount - index);
      segmentCount += count;
    }

    /// <summary>
    /// Insert segment at the specified position. The method considers segments as offsets, i.e. moves subsequent segments so the modified one won't overlap them.
    /// </summary>
    /// <param name="pos">Start position of the segment.</param>
    /// <param name="length">Length of the segment.</param>
    /// <param name="value">Value of the segment.</param>
    public void SetRange(int pos, int length, T0 value)
    {
      // In a sparse map writing the default value means inserting a gap of that length, which
      // ClearRange does by shifting the later segments.
      if (isSparse && value.Equals(defaultValue))
      {
        ClearRange(pos, length);
        return;
      }

      int index = FindSegment(pos);
      if (index < 0)
      {
        AddRange(pos, length, value, validate: true);
        return;
      }

      // pos falls in a gap before segment index: either the previous segment ends exactly at pos
      // and has the same value, so it grows, or a new segment goes in before index.
      if (pos < segments[index].Start)
      {
        if (index > 0 && pos == segments[index - 1].End && value.Equals(segments[index - 1].Tag))
        {
          index--;
          segments[index].End += length;
        }
        else
        {
          TaggedSpan<T0> segment = new TaggedSpan<T0>()
          {
            Start = pos,
            Length = length,
            Tag = value
          };
          InsertSegment(index, segment);
        }
      }
      else if (value.Equals(segments[index].Tag))
      {
        // pos lies inside a segment with the same value, so that segment simply grows by length.
        segments[index].End += length;
      }
      else if (pos > segments[index].Start)
      {
        // A different value lands inside a segment: it is split into a head ending at pos, the new
        // segment, and a tail moved right by length, which takes three slots.
        InsertSlots(index, 2);
        segments[index] = segments[index + 2];
        segments[index].End = pos;
        TaggedSpan<T0> segment = new TaggedSpan<T0>()
        {
          Start = pos,
          Length = length,
          Tag = value
        };
        segments[++index] = segment;
        // The tail starts after the inserted run; the tail's End grows by length here, while the
        // loop below starts after the tail and so leaves it alone.
        segments[++index].Start = pos + length;
        segments[index].End += length;
      }
      else
      {
        TaggedSpan<T0> segment = new TaggedSpan<T0>()
        {
          Start = pos,
          Length = length,
          Tag = value
        };
        InsertSegment(index, segment);
      }

      // Every segment after the one written or grown moves right by length, opening room for the
      // inserted run.
      for (int i = index + 1; i < segmentCount; i++)
      {
        segments[i].Shift(length);
      }
    }

    /// <summary>
    /// Delete segment at the specified position. The method considers segments as offsets, i.e. moves subsequent segments so the modified one won't overlap them.
    /// </summary>
    /// <param name="pos">Start position of the segment.</param>
    /// <param name="length">Length of the segment.</param>
    public void ClearRange(int pos, int length)
    {
      int index = FindSegment(pos);
      if (index < 0)
        return;

      // A segment straddling pos is split in two so that only the part from pos onward is shifted.
      if (pos > segments[index].Start)
      {
        InsertSegment(index, segments[index]);
        segments[index].End = pos;
        index++;
        segments[index].Start = pos;
      }

      // Shifts segments by length from pos onward, inserting a gap rather than deleting anything.
      for (int i = index; i < segmentCount; i++)
      {
        segments[i].Shift(length);
      }
    }

    /// <summary>
    /// Delete segments at the specified index.
    /// </summary>
    /// <param name="index">Index of segment.</param>
    /// <param name="count">Number of segments to delete.</param>
    public void RemoveSlots(int index, int count = 1)
    {
      if (count > 0)
      {
        // Segments after the removed block move left; the slots past the new count keep stale
        // copies.
        Array.Copy(segments, index + count, segments, index, segmentCount - index - count);
        segmentCount -= count;
      }
    }

    /// <summary>
    /// Return true if specified range is de facto empty (all elements are default), false if all elements have single value and null if interval is partially de-facto empty and partially not.
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public Nullable<bool> GetRangeStatus(int startPos, int length)
    {
      // true when the range holds no stored segment, false when one segment covers it entirely,
      // null for any other mix.
      int index = FindSegment(startPos);
      if (index < 0 || startPos + length <= segments[index].Start)
        return new Nullable<bool>(value: true);

      if (startPos >= segments[index].Start && startPos + length <= segments[index].End)
        return new Nullable<bool>(value: false);

      return default;
    }

    /// <summary>
    /// Remove all segments.
    /// </summary>
    public void Clear()
    {
      // Only the count is reset; the array stays allocated for reuse.
      segmentCount = 0;
    }

    /// <summary>
    /// Delete the positions in the specified range: what lies in it goes, and subsequent segments
    /// move back by length (the reverse of ClearRange, which opens a gap).
    /// </summary>
    public void DeleteSpan(int pos, int length)
    {
      RemoveSpan(pos, length);
      int index = FindSegment(pos);
      if (index < 0)
        return;
      for (int i = index; i < segmentCount; i++)
      {
        segments[i].Shift(-length);
      }
    }

    /// <summary>
    /// Remove entire segments in the specified range.
    /// </summary>
    public void RemoveRange(int pos, int length)
    {
      RemoveSpan(pos, length);
    }

    /// <summary>
    /// Add segment. The method inserts the new segment and cuts/merges adjacent ones if needed.
    /// </summary>
    /// <param name="pos">Start position of the segment.</param>
    /// <param name="length">Length of the segment.</param>
    /// <param name="value">Value of the segment.</param>  
    public int AssignAt(int pos, int length, T0 value)
    {
      // In a sparse map assigning the default value is the same as removing the span.
      if (isSparse && value.Equals(defaultValue))
      {
        return RemoveSpan(pos, length);
      }

      TaggedSpan<T0> segment = new TaggedSpan<T0>()
      {
        Start = pos,
        Length = length,
        Tag = value
      };
      if (segmentCount == 0)
      {
        // simplest case.
        AddSegment(segment, validate: true);
        return 0;
      }

      int first = FindSegment(pos);
      if (first < 0)
      {
        // after all existing segments.
        if (!segments[segmentCount - 1].TryMerge(segment))
          AddSegment(segment, validate: true);

        // After a merge with the last segment or an append, the written segment is always the last
        // one.
        return segmentCount - 1;
      }

      // Find existing segment that may overlap.
      var existing = segments[first];
      int last = first;
      if (segment.End <= existing.End)
      {
        if (segment.Start >= existing.Start)
        {
          // The range is already inside a segment with the same value, so nothing changes.
          if (segment.Tag.Equals(existing.Tag))
          {
            return -1;
          }

          if (segment.Start > existing.Start && segment.End < existing.End)
          {
            // existing segment completely overlaps the new one. Split two new segments.
            InsertSlots(first, 2);
            // The old segment is copied into the head slot and trimmed to end at the new start,
            // the copy at first + 2 becomes the tail, and the new segment sits between them.
            segments[first] = segments[first + 2];
            segments[first].SetBounds(segments[first].Start, segment.Start);
            segments[first + 2].SetBounds(segment.End, segments[first + 2].End);
            segments[first + 1] = segment;
            return first;
          }
        }

        // The new segment ends exactly where this one ends, so this one is fully consumed and last
        // moves past it.
        if (segment.End == existing.End)
        {
          last++;
        }
      }
      else
      {
        // The new segment reaches beyond the first segment; last becomes the segment holding the
        // new end or the first one after it, or the array end.
        last = FindSegment(segment.End);
        if (last < 0)
          last = segmentCount;
      }

      // merge new segment with existing ones if applicable.
      if (segment.Start <= existing.Start)
      {
        // A left neighbour that touches the new segment with the same value is absorbed into it
        // and its slot reused.
        if (first > 0 && segment.MergeOrTrimOther(ref segments[first - 1]))
          first--;
      }
      else
      {
        // The first segment begins before pos: it is trimmed to end at pos, unless it holds the
        // same value and is merged, in which case its slot is taken over.
        if (!segment.MergeOrTrimOther(ref segments[first]))
          first++;
      }

      // The segment at last is either trimmed to start at the new end or merged into the new
      // segment and then dropped.
      if (last < segmentCount && segment.MergeOrTrimOther(ref segments[last]))
        last++;

      // No existing slot can be reused, so a slot is opened for the new segment.
      if (last == first)
      {
        // put in the middle.
        InsertSegment(first, segment);
      }
      else
      {
        segments[first] = segment;
        // Slots first+1 up to last-1 are fully covered by the new segment and are removed.
        RemoveSlots(first + 1, last - first - 1);
      }

      return first;
    }

    /// <summary>
    /// Add segment. The method inserts the new segment and cuts/merges adjacent ones if needed.
    /// </summary>
    /// <param name="pos">Start position of the segment.</param>
    /// <param name="length">Length of the segment.</param>
    /// <param name="value">Value of the segment.</param>  
    public int AssignWithOverflow(int pos, int length, T0 value, out RangeMap<T0> result)
    {
      if (isSparse && value.Equals(defaultValue))
      {
        return RemoveSpanWithOverflow(pos, length, out result);
      }

      result = null;
      TaggedSpan<T0> segment = new TaggedSpan<T0>()
      {
        Start = pos,
        Length = length,
        Tag = value
      };
      if (segmentCount == 0)
      {
        // simplest case.
        result = new RangeMap<T0>(defaultValue, isSparse);
        result.AddSegment(segment, validate: true);
        return 0;
      }

      int first = FindSegment(pos);
      if (first < 0)
      {
        // after all existing segments.
        result = Clone();
        // The copy is changed; the original keeps its last segment as it was.
        if (!result.segments[result.segmentCount - 1].TryMerge(segment))
          result.AddSegment(segment, validate: true);

        return result.segmentCount - 1;
      }

      // Find existing segment that may overlap.
      var existing = segments[first];
      int last = first;
      if (segment.End <= existing.End)
      {
        if (segment.Start >= existing.Start)
        {
          if (segment.Tag.Equals(existing.Tag))
          {
            return -1;
          }

          if (segment.Start > existing.Start && segment.End < existing.End)
          {
            // existing segment completely overlaps the new one. Split two new segments.
            result = Clone();
            result.InsertSlots(first, 2);
            result.segments[first] = result.segments[first + 2];
            result.segments[first].SetBounds(result.segments[first].Start, segment.Start);
            result.segments[first + 2].SetBounds(segment.End, result.segments[first + 2].End);
            result.segments[first + 1] = segment;
            return first;
          }
        }

        if (segment.End == existing.End)
        {
          last++;
        }
      }
      else
      {
        last = FindSegment(segment.End);
        if (last < 0)
          last = segmentCount;
      }

      // The merge and trim steps below change segments through ref, so they run on the copy only.
      result = Clone();

      // merge new segment with existing ones if applicable.
      if (segment.Start <= existing.Start)
      {
        if (first > 0 && segment.MergeOrTrimOther(ref result.segments[first - 1]))
          first--;
      }
      else
      {
        if (!segment.MergeOrTrimOther(ref result.segments[first]))
          first++;
      }

      // last is counted against the original, which equals the copy's count at this point.
      if (last < segmentCount && segment.MergeOrTrimOther(ref result.segments[last]))
        last++;

      if (last == first)
      {
        // put in the middle.
        result.InsertSegment(first, segment);
      }
      else
      {
        result.segments[first] = segment;
        result.RemoveSlots(first + 1, last - first - 1);
      }

      return first;
    }

    /// <summary>
    /// Applies supplied collection to the stored one. The method inserts new segments and removes some existing ones if needed.
    /// </summary>
    /// <param name="other">Other collection.</param>
    /// <returns></returns>
    public void UnionWith(RangeMap<T0> other)
    {
      // Segments of other win where they overlap segments of this map; segments with equal values
      // that touch or overlap are merged.
      if (other.Count == 0)
        return;

      // simplest case.
      if (Count == 0)
      {
        // The array is copied rather than shared so later edits to either map do not affect the
        // other.
        if (segments == null || segments.Length < other.Count)
          segments = new TaggedSpan<T0>[other.Count];

        Array.Copy(other.segments, 0, segments, 0, other.Count);
        segmentCount = other.Count;
        return;
      }

      // This simple implementation has linear complexity relative sum of sizes of both collections. More simple and straightforward algorithm has square complexity.
      var list = new List<TaggedSpan<T0>>();
      int index = 0;
      int otherIndex = 0;
      TaggedSpan<T0> current;
      current = default;
      // Merges both sorted lists in order of start; current is the last segment written to the
      // list, so each new segment is compared only with it.
      while (index < segmentCount || otherIndex < other.Count)
      {
        TaggedSpan<T0> segment;
        bool fromThis = true;
        if (index < segmentCount)
        {
          if (otherIndex < other.Count)
          {
            if (segments[index].Start <= other[otherIndex].Start)
            {
              segment = segments[index];
              index++;
            }
            else
            {
              segment = other[otherIndex];
              otherIndex++;
              fromThis = false;
            }
          }
          else
          {
            segment = segments[index];
            index++;
          }
        }
        else
        {
          segment = other[otherIndex];
          otherIndex++;
          fromThis = false;
        }

        if (list.Count == 0)
        {
          list.Add(segment);
          current = segment;
          continue;
        }

        // Overlaps or touches the last written segment; only equal values merge across a bare
        // touch, since a different value at current.End just continues below.
        if (segment.Start <= current.End)
        {
          if (segment.Tag.Equals(current.Tag))
          {
            current.End = Math.Max(current.End, segment.End);
            list[list.Count - 1] = current;
            continue;
          }

          if (fromThis)
          {
            // A segment from this map never overrides what is already written: only its part past
            // current.End is kept.
            if (segment.End > current.End)
            {
              segment.Start = current.End;
              current = segment;
              list.Add(current);
            }
          }
          else if (segment.End >= current.End)
          {
            // A segment from other covering current's tail replaces it: current is cut at
            // segment.Start, or dropped outright when both start at the same place.
            if (segment.Start > current.Start)
            {
              current.End = segment.Start;
              list[list.Count - 1] = current;
              current = segment;
              list.Add(current);
            }
            else
            {
              current = segment;
              list[list.Count - 1] = current;
            }
          }
          else if (segment.Start > current.Start)
          {
            // A segment from other inside current splits it into a head, the other segment, and
            // the remainder of current after it.
            var head = current;
            head.End = segment.Start;
            list[list.Count - 1] = head;
            list.Add(segment);
            current.Start = segment.End;
            list.Add(current);
          }
          else
          {
            list[list.Count - 1] = segment;
            current.Start = segment.End;
            list.Add(current);
          }
        }
        else
        {
          list.Add(segment);
          current = segment;
        }
      }

      // When both maps were empty the old array is kept; segmentCount of zero makes its contents
      // irrelevant.
      segmentCount = list.Count;
      if (segmentCount > 0)
        segments = list.ToArray();
    }

    /// <summary>
    /// Applies supplied collection to the stored one. The method inserts new segments and removes some existing ones if needed.
    /// </summary>
    /// <param name="first">First collection.</param>
    /// <param name="second">Collection to apply.</param>
    /// <returns></returns>
    public static RangeMap<T0> Union(RangeMap<T0> first, RangeMap<T0> second)
    {
      var copy = first.Clone();
      copy.UnionWith(second);
      return copy;
    }

    /// <summary>
    /// Applies supplied collection to the stored one. The method inserts new segments and removes some existing ones if needed.
    /// </summary>
    /// <param name="first">First collection.</param>
    /// <param name="second">Collection to apply.</param>
    /// <param name="merge">Invoked when two sequents have non-default intersecting value. Should return default or a new value.</param>
    public static RangeMap<T0> Combine(RangeMap<T0> first, RangeMap<T0> second, Func<T0, T0, T0> merge)
    {
      var copy = first.Clone();
      copy.CombineWith(second, merge);
      return copy;
    }

    /// <summary>
    /// Applies supplied collection to the stored one. The method inserts new segments and removes some existing ones if needed.
    /// </summary>
    /// <param name="other">Other collection.</param>
    /// <param name="merge">Invoked when two sequents have non-default intersecting value. Should return default or a new value.</param>
    public void CombineWith(RangeMap<T0> other, Func<T0, T0, T0> merge)
    {
      if (other == null)
        return;

      // Both maps must share one default value, since gaps in either one stand for it.
      if (DefaultValue == null)
      {
        if (other.DefaultValue != null)
          throw new InvalidOperationException();
      }
      else if (!DefaultValue.Equals(other.DefaultValue))
      {
        throw new InvalidOperationException();
      }

      if (other == null || other.Count == 0)
        return;

      // simplest case.
      if (Count == 0)
      {
        if (segments == null || segments.Length < other.Count)
          segments = new TaggedSpan<T0>[other.Count];

        Array.Copy(other.segments, 0, segments, 0, other.Count);
        segmentCount = other.Count;
        return;
      }

      // This simple implementation has linear complexity relative sum of sizes of both collections. More simple and straightforward algorithm has square complexity.
      var list = new List<TaggedSpan<T0>>();
      int index = 0;
      int otherIndex = 0;
      TaggedSpan<T0> current;
      current = default;
      while (index < segmentCount || otherIndex < other.Count)
      {
        TaggedSpan<T0> segment;
        bool fromThis = true;
        if (index < segmentCount)
        {
          if (otherIndex < other.Count)
          {
            if (segments[index].Start <= other[otherIndex].Start)
            {
              segment = segments[index];
              index++;
            }
            else
            {
              segment = other[otherIndex];
              otherIndex++;
              fromThis = false;
            }
          }
          else
          {
            segment = segments[index];
            index++;
          }
        }
        else
        {
          segment = other[otherIndex];
          otherIndex++;
          fromThis = false;
        }

        if (list.Count == 0)
        {
          list.Add(segment);
          current = segment;
          continue;
        }

        // Touching segments do not overlap here; unlike UnionWith, equal values are merged
        // afterwards by Normalize.
        if (segment.Start < current.End)
        {
          if (segment.End > current.End)
          {
            // Partial overlap from the right: current keeps its head, the shared middle gets the
            // merged value, and the rest of segment carries on as the new current.
            if (segment.Start > current.Start)
            {
              var middle = new TaggedSpan<T0>
              {
                Start = segment.Start,
                End = current.End
              };
              middle.Tag = fromThis ? merge(segment.Tag, current.Tag) : merge(current.Tag, segment.Tag);
              current.End = segment.Start;
              list[list.Count - 1] = current;
              list.Add(middle);
              segment.Start = middle.End;
            }
            else
            {
              current.Tag = (fromThis ? merge(segment.Tag, current.Tag) : merge(current.Tag, segment.Tag));
              list[list.Count - 1] = current;
              segment.Start = current.End;
            }

            current = segment;
            list.Add(current);
          }
          else if (segment.End == current.End)
          {
            if (segment.Start > current.Start)
            {
              current.End = segment.Start;
              list[list.Count - 1] = current;
              segment.Tag = fromThis ? merge(segment.Tag, current.Tag) : merge(current.Tag, segment.Tag);
              current = segment;
              list.Add(current);
            }
            else
            {
              current.Tag = (fromThis ? merge(segment.Tag, current.Tag) : merge(current.Tag, segment.Tag));
              list[list.Count - 1] = current;
            }
          }
          else
          {
            if (segment.Start > current.Start)
            {
              // A segment inside current: current's head, the merged middle, then current's
              // remainder from segment.End.
              list[list.Count - 1] = new TaggedSpan<T0>
              {
                Start = current.Start,
                End = segment.Start,
                Tag = current.Tag
              };
              segment.Tag = (fromThis ? merge(segment.Tag, current.Tag) : merge(current.Tag, segment.Tag));
              list.Add(segment);
            }
            else
            {
              segment.Tag = (fromThis ? merge(segment.Tag, current.Tag) : merge(current.Tag, segment.Tag));
              list[list.Count - 1] = segment;
            }

            current.Start = segment.End;
            list.Add(current);
          }
        }
        else
        {
          current = segment;
          list.Add(current);
        }
      }

      segmentCount = list.Count;
      if (segmentCount > 0)
        segments = list.ToArray();
      // Merge may return equal values for neighbours or the default value, so the list is
      // normalised after it is built.
      Normalize();
    }

    /// <summary>
    /// Applies fragment to the stored collection: fills empty and modifies existing segments.
    /// </summary>
    /// <param name="ranges">Ranges to fill.</param>
    public void AssignRanges(RangeSet ranges, T0 value)
    {
      foreach (IndexSpan span in ranges)
      {
        AssignAt(span.Start, span.Length, value);
      }
    }

    /// <summary>
    /// Checks whether intersection with specified non-default segment will reduce the collection.
    /// </summary>
    /// <param name="pos">Start position of the segment.</param>
    /// <param name="length">Length of the segment.</param>
    public bool HasValueIn(int pos, int length)
    {
      // Only tells whether any stored segment overlaps the range; values are not compared.
      if (segmentCount == 0)
        return false;

      // Find existing segment that may overlap.
      int first = FindSegment(pos);
      if (first < 0)
      {
        return false;
      }

      // Find existing segment that may overlap.
      int end = pos + length;
      TaggedSpan<T0> segment = segments[first];
      if (end <= segment.Start)
      {
        // don't overlap.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Keeps only the parts of segments that lie in the specified range.
    /// </summary>
    /// <param name="pos">Start position of the range.</param>
    /// <param name="length">Length of the range.</param>
    public int Erase(int pos, int length)
    {
      if (segmentCount == 0)
        return -1;

      // Find existing segment that may overlap.
      int first = FindSegment(pos);
      if (first < 0)
      {
        // Every segment ends before pos, so nothing remains.
        segmentCount = 0;
        return 0;
      }

      // Find existing segment that may overlap.
      int end = pos + length;
      var segment = segments[first];
      if (end <= segment.Start)
      {
        // don't overlap.
        segmentCount = 0;
        return 0;
      }

      if (end <= segment.End)
      {
        // The range lies inside one segment; it becomes the only one, clipped to the range.
        segments[0].SetBounds(Math.Max(pos, segment.Start), end);
        segments[0].Tag = segment.Tag;
        segmentCount = 1;
        return 0;
      }

      int last = FindSegment(end);
      if (last < 0)
      {
        // after all existing segments.
        if (first == 0 && pos <= segment.Start)
          return -1;

        if (pos > segment.Start)
        {
          segments[first].SetBounds(pos, segment.End);
        }

        if (first > 0)
        {
          segmentCount -= first;
          Array.Copy(segments, first, segments, 0, segmentCount);
        }
        return 0;
      }

      // The first kept segment is clipped to start at pos when it straddles it.
      segments[first].SetBounds(Math.Max(pos, segment.Start), segment.End);
      var lastSegment = segments[last];
      // FindSegment may return the segment after end; it is kept only if it begins before end,
      // clipped to it.
      if (end > lastSegment.Start)
      {
        segments[last].SetBounds(lastSegment.Start, end);
        last++;
      }

      segmentCount = last - first;
      // Kept segments already start at index 0, so no shift is needed; the returned value is the
      // count of segments kept whole after the first.
      if (first == 0 && pos <= segment.Start)
      {
        if (end > lastSegment.Start)
          return segmentCount - 1;

        return segmentCount;
      }

      Array.Copy(segments, first, segments, 0, segmentCount);
      return 0;
    }

    /// <summary>
    /// Keeps only the parts of segments that lie in the specified range, in a copy.
    /// </summary>
    /// <param name="pos">Start position of the range.</param>
    /// <param name="length">Length of the range.</param>
    public int EraseWithOverflow(int pos, int length, out RangeMap<T0> result)
    {
      result = null;
      if (segmentCount == 0)
        return -1;

      // Find existing segment that may overlap.
      int first = FindSegment(pos);
      // result stays null here although the return value is 0; callers must check result.
      if (first < 0)
      {
        return 0;
      }

      // Find existing segment that may overlap.
      int end = pos + length;
      var segment = segments[first];
      if (end <= segment.Start)
      {
        // don't overlap.
        return 0;
      }

      if (end <= segment.End)
      {
        result = new RangeMap<T0>(defaultValue, isSparse);
        // The first array segment only seeds the slot; its bounds and tag are replaced on the next
        // two lines.
        result.AddSegment(segments[0]);
        result.segments[0].SetBounds(Math.Max(pos, segment.Start), end);
        result.segments[0].Tag = segment.Tag;
        return 0;
      }

      int last = FindSegment(end);
      if (last < 0)
      {
        // after all existing segments.
        if (first == 0 && pos <= segment.Start)
          return -1;

        result = Clone();
        if (pos > segment.Start)
        {
          result.segments[first].SetBounds(pos, segment.End);
        }

        if (first > 0)
        {
          result.segmentCount -= first;
          Array.Copy(result.segments, first, result.segments, 0, result.segmentCount);
        }
        return 0;
      }

      result = Clone();
      result.segments[first].SetBounds(Math.Max(pos, segment.Start), segment.End);
      var lastSegment = result.segments[last];
      if (end > lastSegment.Start)
      {
        result.segments[last].SetBounds(lastSegment.Start, end);
        last++;
      }

      result.segmentCount = last - first;
      if (first == 0 && pos <= segment.Start)
      {
        if (end > lastSegment.Start)
          return result.segmentCount - 1;

        return result.segmentCount;
      }

      Array.Copy(result.segments, first, result.segments, 0, result.segmentCount);
      return 0;
    }

    /// <summary>
    /// Keeps only areas that intersect with the supplied collection.
    /// </summary>
    /// <param name="other">Other collection.</param>
    public void IntersectWith(RangeMap<T0> other)
    {
      // Intersection keeps values of this map where both maps hold non-default segments; the
      // default values must match.
      if (!EqualityComparer<T0>.Default.Equals(DefaultValue, other.DefaultValue))
        throw new InvalidOperationException();

      if (Count == 0)
        return;

      if (other.Count == 0)
      {
        segmentCount = 0;
        return;
      }

      // The maps do not overlap at all, so the result is empty.
      if (other.segments[0].Start >= segments[Count - 1].End || segments[0].Start >= other.segments[other.Count - 1].End)
      {
        segmentCount = 0;
        return;
      }

      RangeMap<T0> result = new RangeMap<T0>(DefaultValue, IsSparse);
      int index = 0;
      int otherIndex = 0;
      // Two-pointer walk: the segment that ends first is advanced and becomes second, so the
      // overlap always ends at second.End.
      while (index < Count && otherIndex < other.Count)
      {
        var first = segments[index];
        // tag is read before the swap, so the result always carries this map's value.
        T0 tag = first.Tag;
        var second = other.segments[otherIndex];

        // This simple implementation has linear complexity relative sum of sizes of both collections. More simple and straightforward algorithm has square complexity.
        if (first.End < second.End)
        {
          var swap = second;
          second = first;
          first = swap;
          index++;
        }
        else
        {
          otherIndex++;
        }

        if (second.End > first.Start)
        {
          int start = Math.Max(second.Start, first.Start);
          // With [2,10) here and [5,7) in other, start is 5 and length 7 - 5 = 2.
          int length = second.End - start;
          result.AddSegment(new TaggedSpan<T0>
          {
            Start = start,
            Length = length,
            Tag = tag
          });
        }
      }

      segments = result.segments;
      segmentCount = result.segmentCount;
    }

    /// <summary>
    /// Keeps only areas that intersect with the supplied collection, in a copy.
    /// </summary>
    /// <param name="first">First collection.</param>
    /// <param name="second">Second collection.</param>
    public static RangeMap<T0> Intersect(RangeMap<T0> first, RangeMap<T0> second)
    {
      var copy = first.Clone();
      copy.IntersectWith(second);
      return copy;
    }

    /// <summary>
    /// Keeps only areas that intersect with the supplied ranges.
    /// </summary>
    /// <param name="ranges">Ranges to intersect with.</param>
    public void IntersectRanges(RangeSet ranges)
    {
      if (Count == 0)
        return;

      if (ranges.Count == 0)
      {
        segmentCount = 0;
        return;
      }

      // Disjoint extents give an empty result without walking.
      if (ranges.SegmentArray[0].Start >= segments[Count - 1].End || segments[0].Start >= ranges.SegmentArray[ranges.Count - 1].End)
      {
        segmentCount = 0;
        return;
      }

      var result = new RangeMap<T0>(DefaultValue, IsSparse);
      int i = 0;
      int rangeIndex = 0;
      while (i < Count && rangeIndex < ranges.Count)
      {
        var segment = this[i];
        T0 tag = segment.Tag;
        var span = ranges[rangeIndex];

        // This simple implementation has linear complexity relative sum of sizes of both collections. More simple and straightforward algorithm has square complexity.
        if (segment.End < span.End)
        {
          i++;
        }
        else
        {
          rangeIndex++;
        }

        // With segment [3,9) and span [5,20), start is 5 and length 9 - 5 = 4.
        int start = Math.Max(segment.Start, span.Start);
        int length = Math.Min(segment.End, span.End) - start;
        if (length > 0)
        {
          result.AddSegment(new TaggedSpan<T0>
          {
            Start = start,
            Length = length,
            Tag = tag
          });
        }
      }

      segments = result.segments;
      segmentCount = result.segmentCount;
    }

    /// <summary>
    /// Keeps only areas that intersect with the supplied ranges, in a copy.
    /// </summary>
    /// <param name="map">Collection to copy.</param>
    /// <param name="ranges">Ranges to intersect with.</param>
    public static RangeMap<T0> IntersectRanges(RangeMap<T0> map, RangeSet ranges)
    {
      var copy = map.Clone();
      copy.IntersectRanges(ranges);
      return copy;
    }

    /// <summary>
    /// Removes entire segments in the specified range.
    /// </summary>
    /// <param name="pos">Start position of the range.</param>
    /// <param name="length">Length of the range.</param>
    public int RemoveSpan(int pos, int length)
    {
      // Find existing segment that may overlap.
      int first = FindSegment(pos);
      if (first < 0)
      {
        return -1;
      }

      // Find existing segment that may overlap.
      int end = pos + length;
      var segment = segments[first];
      if (end <= segment.Start)
      {
        // don't overlap.
        return -1;
      }

      if (end <= segment.End)
      {
        if (pos <= segment.Start)
        {
          if (end == segment.End)
          {
            RemoveSlots(first);
          }
          else
          {
            segments[first].SetBounds(end, segment.End);
          }
        }
        else if (end == segment.End)
        {
          segments[first].SetBounds(segment.Start, pos);
        }
        else
        {
          // Removing from the middle of a segment splits it: a copy is inserted and the two halves
          // are clipped around the gap.
          InsertSegment(first, segment);
          segments[first].SetBounds(segment.Start, pos);
          segments[first + 1].SetBounds(end, segment.End);
        }

        return first;
      }

      int last = FindSegment(end);
      if (last < 0)
      {
        // after all existing segments.
        if (first == 0 && pos <= segment.Start)
        {
          segmentCount = 0;
          return 0;
        }

        // Only the part of the first segment before pos survives; everything after it goes.
        if (pos > segment.Start)
        {
          segments[first].SetBounds(segment.Start, pos);
          segmentCount = first + 1;
        }
        else
        {
          segmentCount = first;
        }

        return first;
      }

      int result = first;
      if (pos > segment.Start)
      {
        segments[first].SetBounds(segment.Start, pos);
        first++;
      }

      var lastSegment = segments[last];
      // The segment at last keeps only its part after end when it straddles end.
      if (end > lastSegment.Start)
      {
        segments[last].SetBounds(end, lastSegment.End);
      }

      // Segments from last onward move down to first, closing the slots for the removed ones.
      Array.Copy(segments, last, segments, first, segmentCount - last);
      segmentCount = first + segmentCount - last;
      return result;
    }

    /// <summary>
    /// Removes entire segments in the specified range, in a copy.
    /// </summary>
    /// <param name="pos">Start position of the range.</param>
    /// <param name="length">Length of the range.</param>
    public int RemoveSpanWithOverflow(int pos, int length, out RangeMap<T0> result)
    {
      result = null;
      int first = FindSegment(pos);
      if (first < 0)
      {
        return -1;
      }

      // Find existing segment that may overlap.
      int end = pos + length;
      var segment = segments[first];
      if (end <= segment.Start)
      {
        // don't overlap.
        return -1;
      }

      if (end <= segment.End)
      {
        result = Clone();
        if (pos <= segment.Start)
        {
          if (end == segment.End)
          {
            result.RemoveSlots(first);
          }
          else
          {
            result.segments[first].SetBounds(end, segment.End);
          }
        }
        else if (end == segment.End)
        {
          result.segments[first].SetBounds(segment.Start, pos);
        }
        else
        {
          result.InsertSegment(first, segment);
          result.segments[first].SetBounds(segment.Start, pos);
          result.segments[first + 1].SetBounds(end, segment.End);
        }

        return first;
      }

      int last = FindSegment(end);
      if (last < 0)
      {
        // after all existing segments.
        if (first == 0 && pos <= segment.Start)
          return 0;

        result = Clone();
        if (pos > segment.Start)
        {
          result.segments[first].SetBounds(segment.Start, pos);
          result.segmentCount = first + 1;
        }
        else
        {
          result.segmentCount = first;
        }

        return first;
      }

      result = Clone();
      int firstIndex = first;
      if (pos > segment.Start)
      {
        result.segments[first].SetBounds(segment.Start, pos);
        first++;
      }

      var lastSegment = result.segments[last];
      if (end > lastSegment.Start)
      {
        result.segments[last].SetBounds(end, lastSegment.End);
      }

      Array.Copy(result.segments, last, result.segments, first, result.segmentCount - last);
      result.segmentCount = first + result.segmentCount - last;
      return firstIndex;
    }

    /// <summary>
    /// Removes areas that intersect with the supplied collection.
    /// </summary>
    /// <param name="other">Other collection.</param>
    /// <returns></returns>
    public void ExceptWith(RangeMap<T0> other)
    {
      if (!EqualityComparer<T0>.Default.Equals(DefaultValue, other.DefaultValue))
        throw new InvalidOperationException();

      if (Count == 0 || other.Count == 0)
        return;

      if (other.segments[0].Start >= segments[Count - 1].End || segments[0].Start >= other.segments[other.Count - 1].End)
        return;

      var list = new List<TaggedSpan<T0>>();
      int index = 0;
      int otherIndex = 0;
      TaggedSpan<T0> current;
      current = default;
      var cut = other.segments[otherIndex];
      // current is a segment of this map not yet fully processed; Length 0 means the next segment
      // must be fetched.
      while (true)
      {
        if (current.Length == 0)
        {
          // Segments that end before the current cut lie wholly outside it and are copied
          // unchanged.
          while (index < Count && segments[index].End <= cut.Start)
          {
            list.Add(segments[index]);
            index++;
          }

          if (index == Count)
          {
            break;
          }

          current = segments[index];
        }

        // Cuts that end at or before current can no longer touch it or anything later.
        while (otherIndex < other.Count && other.segments[otherIndex].End <= current.Start)
        {
          otherIndex++;
        }

        if (otherIndex == other.Count)
        {
          list.Add(current);
          index++;
          while (index < Count)
          {
            list.Add(segments[index]);
            index++;
          }

          break;
        }

        cut = other.segments[otherIndex];
        if (current.End <= cut.Start || current.Start >= cut.End)
        {
          list.Add(current);
          current.Length = 0;
          index++;
          continue;
        }

        // The part of current before the cut survives.
        if (current.Start < cut.Start)
        {
          list.Add(new TaggedSpan<T0>
          {
            Start = current.Start,
            Length = cut.Start - current.Start,
            Tag = current.Tag
          });
        }

        // The part after the cut stays current so that the next cut can trim it further.
        if (current.End > cut.End)
        {
          current = new TaggedSpan<T0>
          {
            Start = cut.End,
            Length = current.End - cut.End,
            Tag = current.Tag
          };
        }
        else
        {
          current.Length = 0;
          index++;
        }
      }

      segmentCount = list.Count;
      segments = list.ToArray();
    }

    /// <summary>
    /// Removes areas that intersect with the supplied ranges.
    /// </summary>
    /// <param name="ranges">Ranges to remove.</param>
    /// <returns></returns>
    public void ExceptRanges(RangeSet ranges)
    {
      if (Count == 0 || ranges.Count == 0)
        return;

      if (ranges.SegmentArray[0].Start >= segments[Count - 1].End || segments[0].Start >= ranges.SegmentArray[ranges.Count - 1].End)
        return;

      var list = new List<TaggedSpan<T0>>();
      int index = 0;
      int rangeIndex = 0;
      TaggedSpan<T0> current;
      current = default;
      var cut = ranges.SegmentArray[rangeIndex];
      while (true)
      {
        if (current.Length == 0)
        {
          while (index < Count && segments[index].End <= cut.Start)
          {
            list.Add(segments[index]);
            index++;
          }

          if (index == Count)
          {
            break;
          }

          current = segments[index];
        }

        while (rangeIndex < ranges.Count && ranges.SegmentArray[rangeIndex].End <= current.Start)
        {
          rangeIndex++;
        }

        if (rangeIndex == ranges.Count)
        {
          list.Add(current);
          index++;
          while (index < Count)
          {
            list.Add(segments[index]);
            index++;
          }

          break;
        }

        cut = ranges.SegmentArray[rangeIndex];
        if (current.End <= cut.Start || current.Start >= cut.End)
        {
          list.Add(current);
          current.Length = 0;
          index++;
          continue;
        }

        if (current.Start < cut.Start)
        {
          list.Add(new TaggedSpan<T0>
          {
            Start = current.Start,
            Length = cut.Start - current.Start,
            Tag = current.Tag
          });
        }

        if (current.End > cut.End)
        {
          current = new TaggedSpan<T0>
          {
            Start = cut.End,
            Length = current.End - cut.End,
            Tag = current.Tag
          };
        }
        else
        {
          current.Length = 0;
          index++;
        }
      }

      segmentCount = list.Count;
      segments = list.ToArray();
    }

    /// <summary>
    /// Removes areas that intersect with the second collection, in a copy of the first one.
    /// </summary>
    /// <param name="first">First collection.</param>
    /// <param name="second">Collection to remove.</param>
    /// <returns></returns>
    public static RangeMap<T0> Except(RangeMap<T0> first, RangeMap<T0> second)
    {
      var copy = first.Clone();
      copy.ExceptWith(second);
      return copy;
    }

    /// <summary>
    /// Removes areas that intersect with the supplied ranges, in a copy.
    /// </summary>
    /// <param name="map">Collection to copy.</param>
    /// <param name="ranges">Ranges to remove.</param>
    /// <returns></returns>
    public static RangeMap<T0> ExceptRanges(RangeMap<T0> map, RangeSet ranges)
    {
      var copy = map.Clone();
      copy.ExceptRanges(ranges);
      return copy;
    }

    /// <summary>
    /// Repeats the [start, start + length) chunk of this map across [destStart, destStart +
    /// destLength) in target, removing target's old values there first.
    /// </summary>
    public void TileInto(int start, int length, int destStart, int destLength, RangeMap<T0> target)
    {
      // copy a chunk [start..start+length) into its repetitions at [destStart..destStart+destLength)
      var chunk = Clone();
      chunk.Erase(start, length);
      target.RemoveRange(destStart, destLength);

      if (chunk.Count == 0)
        return;

      // A chunk covered by one value becomes a single assignment over the whole destination.
      if (chunk.Segments[0].Start == start && chunk.Segments[0].End == start + length)
      {
        target.AssignAt(destStart, destLength, chunk.Segments[0].Tag);
        return;
      }

      var fill = new RangeMap<T0>();
      // Only whole repetitions are written: length 3 and destLength 8 give 2 copies, and the last
      // 2 positions are left empty; length must not be zero.
      var reps = destLength / length;
      for (int i = 0; i < reps; i++)
      {
        // Repetition i moves the chunk from start to destStart + length * i.
        var offsetBy = destStart - start + length * i;
        for (int j = 0; j < chunk.Count; j++)
        {
          var segment = chunk[j];
          segment.Start += offsetBy;
          segment.End += offsetBy;
          fill.AddSegment(segment);
        }
      }

      target.UnionWith(fill);
    }

    /// <summary>
    /// Offset all segments.
    /// </summary>
    /// <param name="offset">Offset to add.</param>
    public void Shift(int offset)
    {
      if (segmentCount == 0 || offset == 0)
        return;

      for (int i = 0; i < segmentCount; i++)
      {
        TaggedSpan<T0> segment = segments[i];
        segment.Start += offset;
        segment.End += offset;
        segments[i] = segment;
      }
    }

    /// <summary>
    /// Moves every segment's end by delta and merges segments that then touch or overlap; the
    /// merged value is that of the earlier segment.
    /// </summary>
    public void ExpandEnds(int delta)
    {
      if (segmentCount == 0 || delta == 0)
        return;

      int last = 0;
      TaggedSpan<T0> current = segments[0];
      current.End += delta;
      segments[0] = current;
      for (int i = 1; i < segmentCount; i++)
      {
        var next = segments[i];
        next.End += delta;
        // Once delta is added, a segment starting at or before the previous end is merged into it.
        if (next.Start <= current.End)
        {
          if (next.End > current.End)
          {
            current.End = next.End;
            segments[last] = current;
          }
        }
        else
        {
          segments[++last] = (current = next);
        }
      }
      this.segmentCount = last + 1;
    }

    /// <summary>
    /// Compares segments only; the default value and sparsity do not count.
    /// </summary>
    public bool Equals(RangeMap<T0> other)
    {
      if (other == null)
        return false;

      if (other.Count != Count)
        return false;

      for (int i = 0; i < segmentCount; i++)
      {
        if (!other.segments[i].Equals(segments[i]))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Convert to untyped mosaic, if possible.
    /// </summary>
    /// <returns></returns>
    public RangeSet ToSpanList()
    {
      var spans = new RangeSet();
      for (int i = 0; i < segmentCount; i++)
      {
        TaggedSpan<T0> segment = segments[i];
        spans.AddSegment(new IndexSpan
        {
          Start = segment.Start,
          End = segment.End
        }, true);
      }

      return spans;
    }

    /// <summary>
    /// Clone this mosaic.
    /// </summary>
    /// <returns></returns>
    public RangeMap<T0> Clone()
    {
      var result = new RangeMap<T0>();
      result.defaultValue = this.defaultValue;
      result.isSparse = this.isSparse;

      if (segmentCount > 0)
      {
        result.segmentCount = this.segmentCount;
        result.segments = new TaggedSpan<T0>[result.segmentCount];
        Array.Copy(segments, 0, result.segments, 0, result.segmentCount);
        // The cursor is only a search hint, copied so the clone starts from the same place.
        result.cursor = this.cursor;
      }

      return result;
    }

    /// <summary>
    /// Removes extra empty allocated memory.
    /// </summary>
    public void TrimExcess()
    {
      if (segmentCount == 0)
      {
        // An empty map drops its array; EnsureCapacity allocates one again on the next append.
        segments = null;
        return;
      }

      if (segments.Length > segmentCount)
      {
        TaggedSpan<T0>[] destinationArray = new TaggedSpan<T0>[segmentCount];
        Array.Copy(segments, 0, destinationArray, 0, segmentCount);
        segments = destinationArray;
      }
    }

    IEnumerator<TaggedSpan<T0>> IEnumerable<TaggedSpan<T0>>.GetEnumerator()
    {
      for (int i = 0; i < this.Count; i++)
      {
        yield return this.Segments[i];
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      for (int i = 0; i < this.Count; i++)
      {
        yield return this.Segments[i];
      }
    }
  }
}
