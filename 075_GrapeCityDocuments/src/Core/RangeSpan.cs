/*
 * Pairs a Word range with start and end integers; Create obtains one from a RangeTextReader's
 * GetRange.
 */
using System;

namespace GrapeCity.Documents.Core
{
  internal struct RangeSpan
  {
    private Word.Range range;
    private int start;
    private int end;

    public static RangeSpan Create(RangeTextReader rg, int start, int end)
    {
      return rg.GetRange(start, end);
    }

    /// <summary>
    /// Chaining to this() zero-fills the fields, so the property setters below may be called from a
    /// struct constructor.
    /// </summary>
    public RangeSpan(Word.Range range, int start, int end)
      : this()
    {
      this.Range = range;
      this.Start = start;
      this.End = end;
    }

    public Word.Range Range
    {
      get
      {
        return this.range;
      }
      set
      {
        this.range = value;
      }
    }

    public int Start
    {
      get
      {
        return this.start;
      }
      set
      {
        this.start = value;
      }
    }

    public int End
    {
      get
      {
        return this.end;
      }
      set
      {
        this.end = value;
      }
    }
  }
}
