/*
 * Tracks which content objects fall inside a movable window over a flat text. RangeIndex keeps
 * each content object with its start and end offsets in that text and bounds the window with
 * StartIndex and EndIndex. TextSearchCursor checks whether an object lies wholly inside the window
 * and whether its slice of the text equals a string. ForwardSearchCursor moves the window start
 * through SetBoundary, BackwardSearchCursor moves its end, and a null boundary deactivates either
 * cursor.
 */
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Core
{
  internal abstract class TextSearchCursor : TextMapView
  {
    private RangeIndex rangeIndex;
    private TextBuffer matcher;

    public TextSearchCursor(RangeIndex rc)
      : base(rc)
    {
      this.rangeIndex = rc;
    }

    public abstract void SetBoundary(ContentObject co, int movedDirectionVirtualTextIndex);

    public int IndexOf(ContentObject co)
    {
      return this.rangeIndex.IndexOf(co);
    }

    public string CurrentText(string original)
    {
      return Matcher.InsertText(original, this.Span.Span);
    }

    public ContentObject CurrentContent()
    {
      return this.Map.StartSegment.Item1;
    }

    public bool IsInRange(ContentObject content)
    {
      if (!base.IsActive)
        return false;
      int index = this.IndexOf(content);
      // Offsets are inclusive: a Text recorded at 4..6 must have a Value.Length of 3, so a Text
      // whose length differs from its recorded span is not in range.
      bool flag = index != -1 && index >= this.Map.StartIndex && index <= this.Map.EndIndex;
      if (flag && content is Text)
      {
        var tuple = this.rangeIndex[content];
        int offsetStart = tuple.Item2;
        int offsetEnd = tuple.Item3;
        if (((Text) content).Value.Length != offsetEnd - offsetStart + 1)
          return false;
      }
      return flag;
    }

    public bool MatchesText(ContentObject co, string s, bool mustBeOnly = true)
    {
      if (!base.IsActive || mustBeOnly && !this.IsInRange(co))
        return false;
      var tuple = this.rangeIndex[co];
      // The slice starts at the content's start offset plus Shift and has the inclusive length end
      // - start + 1; the comparison is ordinal.
      var startEnd = this.Span.Slice(tuple.Item2 + this.Shift, tuple.Item3 - tuple.Item2 + 1);
      return startEnd.Span.Equals(s.AsSpan(), StringComparison.Ordinal);
    }

    protected TextBuffer Matcher
    {
      get
      {
        return this.matcher;
      }
      set
      {
        this.matcher = value;
      }
    }
  }

  internal class ForwardSearchCursor : TextSearchCursor
  {
    public ForwardSearchCursor(string text, List<ValueTuple<ContentObject, int, int>> items)
      : base(new RangeIndex(items, text))
    {
      this.Offset = this.Map.StartSegment.Item2;
      this.Shift = 0;
      this.Matcher = new BackwardTextBuffer(this.Span.Span);
    }

    public override void SetBoundary(ContentObject content, int movedDirectionVirtualTextIndex)
    {
      if (content == null)
      {
        this.IsActive = false;
      }
      else
      {
        this.Map.StartIndex = this.IndexOf(content);
        // Offset becomes the moved-direction index relative to the start offset of
        // Map.StartSegment, read after StartIndex is reset. Shift becomes that offset negated, and
        // MatchesText adds Shift to every content start.
        this.Offset = movedDirectionVirtualTextIndex - this.Map.StartSegment.Item2;
        this.Shift = -this.Map.StartSegment.Item2;
      }
    }
  }

  internal class BackwardSearchCursor : TextSearchCursor
  {
    public BackwardSearchCursor(string text, List<ValueTuple<ContentObject, int, int>> items)
      : base(new RangeIndex(items, text))
    {
      this.Offset = 0;
      this.Shift = 0;
      this.Matcher = new ForwardTextBuffer(this.Span.Span);
    }

    public override void SetBoundary(ContentObject content, int movedDirectionVirtualTextIndex)
    {
      if (content == null)
      {
        this.IsActive = false;
      }
      else
      {
        // Only the window end moves; Offset and Shift are left unchanged here.
        this.Map.EndIndex = this.IndexOf(content);
      }
    }
  }

  internal class RangeIndex : TextMapBase
  {
    private RangeLookup<ContentObject, ValueTuple<ContentObject, int, int>> items;

    private RangeLookup<ContentObject, ValueTuple<ContentObject, int, int>> Lookup
    {
      get
      {
        return this.items;
      }
      set
      {
        this.items = value;
      }
    }

    public RangeIndex(List<ValueTuple<ContentObject, int, int>> contentBoundaries, string text)
      : base(text)
    {
      this.Lookup = new RangeLookup<ContentObject, ValueTuple<ContentObject, int, int>>(contentBoundaries.Select(x => new KeyValuePair<ContentObject, ValueTuple<ContentObject, int, int>>(x.Item1, x)));
      // With no segments, StartIndex and EndIndex keep whatever values the base gives them.
      if (this.Lookup.Count == 0)
        return;
      this.StartIndex = 0;
      this.EndIndex = this.Lookup.Count - 1;
    }

    public int IndexOf(ContentObject content)
    {
      return this.Lookup.e(content);
    }

    public ValueTuple<ContentObject, int, int> this[ContentObject content]
    {
      get
      {
        return this.Lookup[content];
      }
    }

    public override int ToSegmentIndex(int virtualTextIndex)
    {
      // Searches only the StartIndex..EndIndex window, with a probe tuple whose third item is the
      // virtual text index, compared by endComparer. When there is no exact hit, the complement of
      // the result is the insertion index. With ends 3, 7 and 12 and index 5, that is 1, the
      // segment ending at 7.
      int num = BinarySearchHelper.BinarySearch<ValueTuple<ContentObject, int, int>>(this.Lookup.k, this.StartIndex, this.EndIndex - this.StartIndex + 1, new ValueTuple<ContentObject, int, int>((ContentObject) null, 0, virtualTextIndex), TextMapBase.endComparer);
      if (num < 0)
        return ~num;
      return num;
    }

    public override ValueTuple<ContentObject, int, int> GetSegment(int index)
    {
      return this.Lookup.get_l(index);
    }

    public override int HasSegments()
    {
      // Returns the number of entries in the lookup, counted by LINQ enumeration.
      return this.Lookup.Count<KeyValuePair<ContentObject, ValueTuple<ContentObject, int, int>>>();
    }
  }
}
