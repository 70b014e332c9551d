using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents options for setting up the number of characters per line and the number of lines per page in a Word document.
  /// </summary>
  public class PageGrid
  {
    private PageSetup _setup;
    private int? _lineGridType;
    internal float? CharsLineScale;
    internal float? LinePitch;

    internal PageGrid(PageSetup setup)
    {
      _setup = setup;
    }

    /// <summary>
    /// Specifies the number of characters per line in the document.
    /// </summary>
    public float CharsLine
    {
      get
      {
        // Characters per line is the text column width divided by the default font size, then by
        // the scale. For example, 468 pt / 12 pt / 1 gives 39. Only the scale is stored, so the
        // result follows later changes to width or font size.
        var v = _setup.TextColumns.ComputeEvenWidth() / _setup.ParentSection.Document.Styles.DefaultFont.Size / (CharsLineScale.HasValue ? CharsLineScale.Value : 1f);
        // Test mode floors the value so results are stable whole numbers.
        return BrabeVelDocument.TestMode ? (float)Math.Floor(v) : v;
      }
      // The value is stored as a scale relative to the current width and font size. Setting zero
      // gives an infinite scale.
      set { CharsLineScale = _setup.TextColumns.ComputeEvenWidth() / _setup.ParentSection.Document.Styles.DefaultFont.Size / value; }
    }

    /// <summary>
    /// Specifies the number of lines per page in the document.
    /// </summary>
    public float LinesPage
    {
      get
      {
        // Lines per page is the client height divided by the line pitch, which defaults to 18 pt.
        // For example, 648 / 18 gives 36.
        var v = _setup.ClientHeight / (LinePitch.HasValue ? LinePitch.Value : 18f);
        return BrabeVelDocument.TestMode ? (float)Math.Floor(v) : v;
      }
      // Stored as pitch, the height per line, so it follows later changes to client height.
      // Setting zero gives an infinite pitch.
      set { LinePitch = _setup.ClientHeight / value; }
    }

    /// <summary>
    /// Specifies the layout mode for the document.
    /// </summary>
    public LayoutMode LayoutMode
    {
      get
      {
        if (!_lineGridType.HasValue)
          return LayoutMode.Default;
        return (LayoutMode)_lineGridType.Value;
      }
      set { _lineGridType = new int?((int)value); }
    }

    /// <summary>
    /// Clears all formatting for this object.
    /// </summary>
    public void ClearFormatting()
    {
      CharsLineScale = new float?();
      LinePitch = new float?();
      _lineGridType = new int?();
    }

    internal PageGrid Clone(PageSetup setup)
    {
      return new PageGrid(setup)
      {
        CharsLineScale = CharsLineScale,
        LinePitch = LinePitch,
        _lineGridType = _lineGridType
      };
    }
  }

  /// <summary>
  /// Represents the page margin measurements for a Word document.
  /// </summary>
  public class PageMargin
  {
    private float _top;
    private float _bottom;
    private float _left;
    private float _right;
    private float _header;
    private float _footer;
    private float _gutter;
    private int? _rtlGutter;
    private Settings _docSettings;

    /// <summary>
    /// Every field starts at the ClearFormatting defaults. The Settings object is shared with other
    /// margins, so the gutter-on-top flag is document wide.
    /// </summary>
    internal PageMargin(Settings setup)
    {
      _docSettings = setup;
      ClearFormatting();
    }

    /// <summary>
    /// Specifies the typographic points of space between the top edge of the page and the text.
    /// </summary>
    public float Top
    {
      // Top and bottom accept negative values; the other margins reject them.
      get => _top;
      set { _top = value; }
    }

    /// <summary>
    /// Specifies the typographic points of space between the bottom edge of the page and the text.
    /// </summary>
    public float Bottom
    {
      get => _bottom;
      set { _bottom = value; }
    }

    /// <summary>
    /// Specifies the typographic points of space between the left edge of the page and the text.
    /// </summary>
    public float Left
    {
      get => _left;
      set
      {
        if (value < 0f)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(Left)));
        _left = value;
      }
    }

    /// <summary>
    /// Specifies the typographic points of space between the right edge of the page and the text.
    /// </summary>
    public float Right
    {
      get => _right;
      set
      {
        if (value < 0f)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(Right)));
        _right = value;
      }
    }

    /// <summary>
    /// Specifies the distance between the top of the page and the top of the header. 
    /// </summary>
    public float Header
    {
      get => _header;
      set
      {
        if (value < 0f)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(Header)));
        _header = value;
      }
    }

    /// <summary>
    /// Specifies the distance between the bottom of the page to the bottom of the footer.
    /// </summary>
    public float Footer
    {
      get => _footer;
      set
      {
        if (value < 0f)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(Footer)));
        _footer = value;
      }
    }

    /// <summary>
    /// Specifies the extra space added to a specific section for creating tabs or double-sided binding margins.
    /// </summary>
    public float Gutter
    {
      get => _gutter;
      set
      {
        if (value < 0f)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(Gutter)));
        _gutter = value;
      }
    }

    /// <summary>
    /// Specifies the placement of the gutter.
    /// </summary>
    public GutterPosition GutterPosition
    {
      get 
      {
        // The document-wide top flag overrides the per-section side. Without a stored side, the
        // gutter is on the left.
        if (_docSettings.PageMargineGutterOnTop)
          return GutterPosition.Top;
        return _rtlGutter.HasValue ? (GutterPosition)_rtlGutter.Value : GutterPosition.Left;
      }
      set
      {
        // Assigning the current position does nothing. Setting Top changes only the shared flag
        // and keeps the stored side for when the flag is cleared again.
        if (value == GutterPosition)
          return;

        _docSettings.PageMargineGutterOnTop = value == GutterPosition.Top;
        if (value != GutterPosition.Top)
          _rtlGutter = new int?((int)value);
      }
    }

    /// <summary>
    /// Clears all formatting for this object.
    /// </summary>
    public void ClearFormatting()
    {
      // Defaults are one inch (72 pt) on each side, with header and footer at half an inch (36
      // pt).
      _top = 72f;
      _bottom = 72f;
      _left = 72f;
      _right = 72f;
      _header = 36f;
      _footer = 36f;
      _gutter = 0f;
      _rtlGutter = new int?();
    }

    internal PageMargin Clone()
    {
      // The clone shares the same document settings object, so its gutter-on-top flag is linked to
      // the original's.
      return new PageMargin(_docSettings)
      {
        _top = _top,
        _bottom = _bottom,
        _left = _left,
        _right = _right,
        _header = _header,
        _footer = _footer,
        _gutter = _gutter,
        _rtlGutter = _rtlGutter
      };
    }
  }

  /// <summary>
  /// Represents page numbering properties for page not belonging to TOC or index field sections.
  /// </summary>
  public class PageNumbering
  {
    private int? _chapterSeparator;
    private byte? _headingLevelForChapter;
    private int? _numberStyle;
    private int? _startingNumber;

    internal PageNumbering()
    { }

    /// <summary>
    /// Determines whether the heading level of the first heading preceding the page number is added before the page number.
    /// </summary>
    public bool IncludeChapterNumber
    {
      // Chapter numbering is on whenever a heading level is stored. Turning it on stores level 1,
      // and turning it off clears the level.
      get => _headingLevelForChapter.HasValue;
      set
      {
        if (value == IncludeChapterNumber)
          return;
        _headingLevelForChapter = value ? new byte?((byte)1) : new byte?();
      }
    }

    /// <summary>
    /// Specifies the type of separator to be used between heading and page number.
    /// </summary>
    public ChapterSeparator ChapterPageSeparator
    {
      get
      {
        if (!_chapterSeparator.HasValue)
          return ChapterSeparator.Hyphen;
        return (ChapterSeparator)_chapterSeparator.Value;
      }
      set { _chapterSeparator = new int?((int)value); }
    }

    /// <summary>
    /// Specifies the level of heading to use as chapter header.
    /// </summary>
    public byte HeadingLevelForChapter
    {
      get
      {
        if (!_headingLevelForChapter.HasValue)
          return 0;
        return _headingLevelForChapter.Value;
      }
      set
      {
        // Levels 0 to 8 are accepted; a byte can never be below 0. Setting any level, including 0,
        // also turns chapter numbering on.
        if (value < 0 || value > 8)
          throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 8, nameof(HeadingLevelForChapter)));
        _headingLevelForChapter = new byte?(value);
      }
    }

    /// <summary>
    /// Specifies the number style for the footnote numbers in this section.
    /// </summary>
    public NumberStyle NumberStyle
    {
      get
      {
        if (!_numberStyle.HasValue)
          return NumberStyle.Decimal;
        return (NumberStyle)_numberStyle.Value;
      }
      set { _numberStyle = new int?((int)value); }
    }

    /// <summary>
    /// Specifies the starting number for page number.
    /// </summary>
    public int StartingNumber
    {
      get
      {
        // Returns 0 when unset, but turning on restart stores 1.
        if (!_startingNumber.HasValue)
          return 0;
        return _startingNumber.Value;
      }
      set { _startingNumber = new int?(value); }
    }

    /// <summary>
    /// Determines whether the page number will restart at <see cref="StartingNumber"/> for this section.
    /// </summary>
    public bool RestartPageNumbering
    {
      // Restarting is on exactly when a starting number is stored. Setting StartingNumber turns it
      // on, and turning it off discards the number.
      get => _startingNumber.HasValue;
      set
      {
        if (value == RestartPageNumbering)
          return;
        _startingNumber = value ? new int?(1) : new int?();
      }
    }

    /// <summary>
    /// Clears all formatting for this object.
    /// </summary>
    public void ClearFormatting()
    {
      _chapterSeparator = new int?();
      _headingLevelForChapter = new byte?();
      _numberStyle = new int?();
      _startingNumber = new int?();
    }

    internal PageNumbering Clone()
    {
      return new PageNumbering()
      {
        _chapterSeparator = _chapterSeparator,
        _headingLevelForChapter = _headingLevelForChapter,
        _numberStyle = _numberStyle,
        _startingNumber = _startingNumber
      };
    }
  }

  /// <summary>
  /// Represents options for specifying whether to count lines by section or page, where to begin line numbering from, and the distance of line numbers from the ends of lines.
  /// </summary>
  public class LineNumbering
  {
    private bool _dontSuppressForTextboxes;
    private short? _countBy;
    private int? _restart;
    private short? _startingNumber;
    private float? _distance;
    private bool _active;

    internal LineNumbering()
    { }

    /// <summary>
    /// Determines whether the line numbering should be displayed in this section.
    /// </summary>
    public bool Active
    {
      // Active is kept apart from the other options and survives ClearFormatting and Clone: a
      // clone reports false.
      get { return _active; }
      set { _active = value; }
    }

    /// <summary>
    /// Determines how many lines the line number must be printed after.
    /// </summary>
    public short CountBy
    {
      // Unset values default to counting by 1, starting at 1, zero distance, and restarting on
      // each page.
      get => !_countBy.HasValue ? (short)1 : _countBy.Value;
      set { _countBy = new short?(value); }
    }

    /// <summary>
    /// Gets or sets the position of the line numbers against the document text.
    /// </summary>
    public float DistanceFromText
    {
      get => !_distance.HasValue ? 0.0f : _distance.Value;
      set { _distance = new float?(value); }
    }

    /// <summary>
    /// Gets or sets the line numbering restart style.
    /// </summary>
    public LineNumberRestartMode RestartMode
    {
      get => !_restart.HasValue ? LineNumberRestartMode.RestartPage : (LineNumberRestartMode)_restart.Value;
      set { _restart = new int?((int)value); }
    }

    /// <summary>
    /// Gets or sets the starting number of a section.
    /// </summary>
    public short StartingNumber
    {
      get => !_startingNumber.HasValue ? (short)1 : _startingNumber.Value;
      set { _startingNumber = new short?(value); }
    }

    /// <summary>
    /// Clears formatting for this object.
    /// </summary>
    public void ClearFormatting()
    {
      _dontSuppressForTextboxes = false;
      _countBy = new short?();
      _distance = new float?();
      _restart = new int?();
      _startingNumber = new short?();
    }

    internal LineNumbering Clone()
    {
      return new LineNumbering()
      {
        _dontSuppressForTextboxes = _dontSuppressForTextboxes,
        _countBy = _countBy,
        _distance = _distance,
        _restart = _restart,
        _startingNumber = _startingNumber
      };
    }
  }

  /// <summary>
  /// Represents the collection of border properties for this page.
  /// </summary>
  public class PageBorderCollection : BorderCollection
  {
    private Settings _docSettings;

    internal PageBorderCollection(IFormattingSource2 store, string parentKey, Settings docSettings)
      : base(store, parentKey)
    {
      _docSettings = docSettings;
    }

    /// <summary>
    /// Determines whether the current border will appear before its text layers.
    /// </summary>
    public bool AlwaysInFront
    {
      get { return GetPropertyFormatting(true, nameof(AlwaysInFront)); }
      set { SetPropertyFormatting(value, nameof(AlwaysInFront)); }
    }

    /// <summary>
    /// Determines where the edges of the border appear in relation to the edges of the page.
    /// </summary>
    public PageBorderOffsetFrom OffsetFrom
    {
      get { return GetPropertyFormatting(PageBorderOffsetFrom.Text, nameof(OffsetFrom)); }
      set { SetPropertyFormatting(value, nameof(OffsetFrom)); }
    }

    /// <summary>
    /// Determines which pages of the current section should the page border be applied to.
    /// </summary>
    public PageBorderAppliesTo AppliesTo
    {
      get { return GetPropertyFormatting(PageBorderAppliesTo.AllPages, nameof(AppliesTo)); }
      set { SetPropertyFormatting(value, nameof(AppliesTo)); }
    }


    /// <summary>
    /// Specifies whether footers should appear within the borders defined by this page's border properties.
    /// </summary>
    public bool SurroundsFooter
    {
      // Header and footer surrounding are stored in document settings, so they are shared by every
      // section.
      get { return _docSettings.BordersSurroundsFooter; }
      set { _docSettings.BordersSurroundsFooter = value; }
    }

    /// <summary>
    /// Specifies whether headers should appear within the borders defined by this page's border properties.
    /// </summary>
    public bool SurroundsHeader
    {
      get { return _docSettings.BordersSurroundsHeader; }
      set { _docSettings.BordersSurroundsHeader = value; }
    }

    /// <summary>
    /// Clears all formatting for this object.
    /// </summary>
    public override void ClearFormatting()
    {
      base.ClearFormatting();
    }

    internal PageBorderCollection CreateCopy(IFormattingSource2 store, string parentKey)
    {
      var p = new PageBorderCollection(store, parentKey, _docSettings);
      CopyFormattingTo(p);
      return p;
    }

    internal override object ReadFormatting(string name)
    {
      // These two names are read from document settings, not from the border store.
      if (name == nameof(SurroundsFooter) || name == nameof(SurroundsHeader))
      {
        return _docSettings.ReadFormatting(name);
      }

      return base.ReadFormatting(name);
    }

    internal bool HasDirectAlwaysInFront => HasDirectPropertyFormatting(nameof(HasDirectAlwaysInFront));

    internal bool HasDirectOffsetFrom => HasDirectPropertyFormatting(nameof(HasDirectOffsetFrom));

    internal bool HasDirectAppliesTo => HasDirectPropertyFormatting(nameof(HasDirectAppliesTo));

    internal bool DirectAlwaysInFront => GetDirectPropertyFormatting(true, nameof(DirectAlwaysInFront));

    /// <summary>
    /// The direct default is PageEdge, while the inherited OffsetFrom default is Text.
    /// </summary>
    internal PageBorderOffsetFrom DirectOffsetFrom => GetDirectPropertyFormatting(PageBorderOffsetFrom.PageEdge, nameof(DirectOffsetFrom));

    internal PageBorderAppliesTo DirectAppliesTo => GetDirectPropertyFormatting(PageBorderAppliesTo.AllPages, nameof(DirectAppliesTo));
  }
}
