/*
 * Groups a list of DataPoint items, a FontSettings header and seven nullable numbers. Each
 * property passes straight through to its own field, and no property checks or adjusts another.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class ChartSettings
  {
    /// <summary>
    /// Items keeps the reference it is given, and the read-only interface only limits this class,
    /// so a list changed elsewhere changes what Items returns.
    /// </summary>
    private IReadOnlyList<DataPoint> items;
    private FontSettings header;
    /// <summary>
    /// Nothing enforces that Minimum is not above Maximum; for example, Minimum 10 and Maximum 5
    /// are both stored as set.
    /// </summary>
    private double? minimum;
    private double? maximum;
    private double? majorUnit;
    private double? minorUnit;
    private double? crossValue;
    /// <summary>
    /// Precision and Iteration are nullable ints that are never checked, so zero or negative values
    /// pass through unchanged.
    /// </summary>
    private int? precision;
    private int? iteration;

    public IReadOnlyList<DataPoint> Items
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

    public FontSettings Header
    {
      get
      {
        return this.header;
      }
      set
      {
        this.header = value;
      }
    }

    public double? Minimum
    {
      get
      {
        return this.minimum;
      }
      set
      {
        this.minimum = value;
      }
    }

    public double? Maximum
    {
      get
      {
        return this.maximum;
      }
      set
      {
        this.maximum = value;
      }
    }

    public double? MajorUnit
    {
      get
      {
        return this.majorUnit;
      }
      set
      {
        this.majorUnit = value;
      }
    }

    public double? MinorUnit
    {
      get
      {
        return this.minorUnit;
      }
      set
      {
        this.minorUnit = value;
      }
    }

    public double? CrossValue
    {
      get
      {
        return this.crossValue;
      }
      set
      {
        this.crossValue = value;
      }
    }

    public int? Precision
    {
      get
      {
        return this.precision;
      }
      set
      {
        this.precision = value;
      }
    }

    public int? Iteration
    {
      get
      {
        return this.iteration;
      }
      set
      {
        this.iteration = value;
      }
    }
  }
}
