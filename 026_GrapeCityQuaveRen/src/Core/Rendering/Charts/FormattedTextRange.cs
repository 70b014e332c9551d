/*
 * Carries the state needed to resume laying out a formatted text item when its content spans more
 * than one layout page. The current slice is a nested StaticRange holding vertical and horizontal
 * start and end positions. An end of -1 means the slice runs to the item's edge, so a range of
 * starts 0 and ends -1 is the whole item. The range also keeps the owning item, the box layout
 * node tree, a drawing offset and an optional horizontal window. ContinueRange derives the next
 * slice from the current one according to the layout direction.
 */
using System;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  /// <summary>
  /// This class provide the static content that we need to continue layout of r-style formatted text box
  /// (in situations there is more content remaining between two layout pages)
  /// </summary>
  internal class FormattedTextRange : GrapeCity.QuaveRen.Extensibility.Layout.ContentRange, GrapeCity.QuaveRen.Extensibility.Layout.IStaticContentRange, GrapeCity.QuaveRen.Extensibility.Layout.IContentRange, IItemOffset, RenderContent
  {
    private StaticRange _range;
    private BoxLayoutNode _currentBoxStatus;
    private readonly GrapeCity.QuaveRen.FormattedText.FormattedTextReportItem _owner;
    private readonly BoxLayoutNode _boxStatus;
    private readonly System.Drawing.PointF _offset;
    private readonly float _horizontalStart;
    private readonly float _horizontalWidth;
    private readonly bool _hasMoreVertical;
    private readonly System.Drawing.SizeF _actualSize;
    private readonly int _itemWidth;
    private readonly int _itemHeight;
    private int _currentPageNumber;

    /// <summary>
    /// Used internal
    /// </summary>
    private FormattedTextRange(StaticRange staticRange)
    {
      _range = staticRange;
      // Overloads that don't take a horizontal window or actual size keep these -1 and empty
      // defaults.
      _horizontalStart = -1f;
      _horizontalWidth = -1f;
      _actualSize = System.Drawing.SizeF.Empty;
    }

    /// <summary>
    /// Initialize a new instance of <see cref="FormattedTextRange"/>
    /// </summary>
    public FormattedTextRange(GrapeCity.QuaveRen.FormattedText.FormattedTextReportItem owner, BoxLayoutNode boxStatus, System.Drawing.PointF offset)
      : this(new StaticRange(0f, -1f, 0f, -1f))
    {
      _owner = owner;
      _offset = offset;
      _boxStatus = boxStatus;
    }

    /// <summary>
    /// Clone ctor
    /// </summary>
    public FormattedTextRange(StaticRange staticRange, GrapeCity.QuaveRen.FormattedText.FormattedTextReportItem owner, BoxLayoutNode boxStatus, System.Drawing.PointF offset)
      : this(staticRange)
    {
      _owner = owner;
      _offset = offset;
      _boxStatus = boxStatus;
    }

    /// <summary>
    /// Clone ctor
    /// </summary>
    public FormattedTextRange(StaticRange staticRange, GrapeCity.QuaveRen.FormattedText.FormattedTextReportItem owner, BoxLayoutNode boxStatus, System.Drawing.PointF offset, float horizontalStart, float horizontalWidth, bool hasMoreVertical, System.Drawing.SizeF actualSize)
      : this(staticRange, owner, boxStatus, offset)
    {
      _horizontalStart = horizontalStart;
      _horizontalWidth = horizontalWidth;
      _actualSize = actualSize;
      _hasMoreVertical = hasMoreVertical;
    }

    public int CompareTo(GrapeCity.QuaveRen.FormattedText.FormattedTextReportItem peer)
    {
      // Returns 0 only when peer is the very same owner instance; a null peer or any other item
      // gives -1, so this gives no ordering.
      return peer != null ? (ReferenceEquals(_owner, peer) ? 0 : -1) : -1;
    }

    public override IReportItem Owner
    {
        get { return _owner; }
    }

    public System.Drawing.PointF Offset
    {
      get
      {
        return _offset;
      }
    }

    internal BoxLayoutNode BoxStatus
    {
      get
      {
        return this._boxStatus;
      }
    }

    internal float HorizontalStart
    {
      get
      {
        return this._horizontalStart;
      }
    }

    internal float HorizontalWidth
    {
      get
      {
        return this._horizontalWidth;
      }
    }

    internal bool HasMoreVertical
    {
      get
      {
        return this._hasMoreVertical;
      }
    }

    internal System.Drawing.SizeF ActualSize
    {
      get
      {
        return this._actualSize;
      }
    }

    internal GrapeCity.QuaveRen.FormattedText.FormattedTextReportItem ReportItem
    {
      get
      {
        // Owner returns _owner, whose declared type already matches, so this cast cannot fail.
        return (GrapeCity.QuaveRen.FormattedText.FormattedTextReportItem) this.Owner;
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates the current box status.
    /// </summary>
    public BoxLayoutNode CurrentBoxStatus
    {
        get
      {
        BoxLayoutNode obj;
        // On first read the current status falls back to the initial box status and caches it.
        // Setting null makes the next read fall back again.
        if ((obj = this._currentBoxStatus) == null)
        {
          obj = _currentBoxStatus = _boxStatus;
        }
        return obj;
      }
        set
      {
        this._currentBoxStatus = value;
      }
    }

    /// <summary>
    /// Indicates starting point for vertical range
    /// </summary>
    public float StartVertRange
    {
      get
      {
        return _range.StartVertRange;
      }
    }

    /// <summary>
    /// EndVertRange
    /// </summary>
    public float EndVertRange
    {
      get
      {
        return _range.EndVertRange;
      }
      // Writes into the StaticRange instance, which other holders of the same instance also see.
      set
      {
        _range.EndVertRange = value;
      }
    }

    /// <summary>
    /// StartHorzRange
    /// </summary>
    public float StartHorzRange
    {
      get
      {
        return _range.StartHorzRange;
      }
    }

    /// <summary>
    /// EndHorzRange
    /// </summary>
    public float EndHorzRange
    {
      get
      {
        return _range.EndHorzRange;
      }
      set
      {
        _range.EndHorzRange = value;
      }
    }

    /// <summary>
    /// Indicates if the range is full size horizontally
    /// </summary>
    public virtual bool CompleteItemHorizontally
    {
      get
      {
        // Uses -1 as the "runs to the edge" marker for the end and 0 for the starting edge.
        return (double) _range.StartHorzRange == 0.0 && (double) _range.EndHorzRange == -1.0;
      }
    }

    /// <summary>
    /// Indicates if the range is full size vertically
    /// </summary>
    public virtual bool CompleteItemVertically
    {
      get
      {
        return (double) _range.StartVertRange == 0.0 && (double) _range.EndVertRange == -1.0;
      }
    }

    /// <summary>
    /// Width value that is assigned to the box that creates the range.
    /// </summary>
    public int ItemWidth
    {
      get
      {
        return _itemWidth;
      }
    }

    /// <summary>
    /// Height value that is assigned to the box that creates the range.
    /// </summary>
    public int ItemHeight
    {
      get
      {
        return _itemHeight;
      }
    }

    /// <summary>
    /// Provides string representation. 
    /// </summary>
    public override string ToString()
    {
      // Lists the horizontal start before the vertical start, which differs from the constructor's
      // argument order.
      return string.Format("[StartHorz:{0} StartVert:{1} EndHorz:{2} EndVert:{3}]", (object) this._range.StartHorzRange, (object) this._range.StartVertRange, (object) this._range.EndHorzRange, (object) this._range.EndVertRange);
    }

    internal StaticRange Range
    {
      get
      {
        return this._range;
      }
      set
      {
        this._range = value;
      }
    }

    PointF IItemOffset.Offset
    {
      get
      {
        return this.Offset;
      }
    }

    public int CurrentPageNumber
    {
      get
      {
        return this._currentPageNumber;
      }
      set
      {
        this._currentPageNumber = value;
      }
    }

    /// <summary>
    /// StaticRange
    /// </summary>
    public sealed class StaticRange
    {
      /// <summary>
      /// Starts at the given vertical offset and spans the full width, with both ends open at -1.
      /// </summary>
      public StaticRange(float startVertRange)
        : this(startVertRange, -1f, 0.0f, -1f)
      {
      }

      public StaticRange(float startVertRange, float endVertRange, float startHorzRange, float endHorzRange)
      {
        this.StartVertRange = startVertRange;
        this.EndVertRange = endVertRange;
        this.StartHorzRange = startHorzRange;
        this.EndHorzRange = endHorzRange;
      }

      /// <summary>
      /// Clamps negative starts to 0 and reopens both ends. For example, starts of -5 vertically
      /// and 12 horizontally give (0, -1, 12, -1).
      /// </summary>
      public StaticRange(StaticRange range, float startVertRange, float startHorzRange)
        : this(Math.Max(0.0f, startVertRange), -1f, Math.Max(0.0f, startHorzRange), -1f)
      {
      }

      /// <summary>
      /// StartVertRange
      /// </summary>
      public float StartVertRange { get; }

      /// <summary>
      /// StartHorzRange
      /// </summary>
      public float StartHorzRange { get; }

      /// <summary>
      /// EndVertRange
      /// </summary>
      public float EndVertRange { get; set; }

      /// <summary>
      /// EndHorzRange
      /// </summary>
      public float EndHorzRange { get; set; }

      /// <summary>
      /// ContinueRange
      /// </summary>
      public StaticRange ContinueRange(LayoutContext context)
      {
        // With any direction other than Horizontal or Vertical, both starts stay 0, giving a range
        // that begins at the top-left again.
        float num1 = 0.0f;
        float num2 = 0.0f;
        if (context.LayoutDirection == LayoutDirection.Horizontal)
        {
          num1 = this.StartVertRange;
          // Horizontal continuation keeps the vertical start and resumes after the horizontal end
          // when one was set, that is when it is greater than 0.
          num2 = this.EndHorzRange <= 0.0f ? this.StartHorzRange : this.EndHorzRange;
        }
        if (context.LayoutDirection == LayoutDirection.Vertical)
        {
          // Vertical continuation uses a positive horizontal end as the new horizontal start,
          // otherwise 0. It does not fall back to StartHorzRange.
          if (this.EndHorzRange > 0.0f)
            num2 = this.EndHorzRange;
          // For example, a range of (0, 300, 0, -1) continued vertically becomes (300, -1, 0, -1).
          if (this.EndVertRange <= 0.0f)
            num1 = this.StartVertRange;
          else
            num1 = this.EndVertRange;
        }
        return new StaticRange(this, num1, num2);
      }
    }
  }
}
