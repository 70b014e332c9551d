/*
 * Holds the formatting for one table cell and the cell object that binds that formatting to a
 * place in a table. CellStyle stores the text format, rotation, alignments, padding, size limits,
 * draw callbacks and a layer position; its copy constructor duplicates every field so a style can
 * be derived and then changed. TableCell ties a fixed rectangle, the owning TableRenderer, a grid
 * position and span to one CellStyle. Its ContentRect and TextLayout start empty and can only be
 * assigned from inside the assembly, while Data is open to any caller.
 */
using GrapeCity.Documents.Layout;
using GrapeCity.Documents.Text;
using System;

namespace GrapeCity.Documents.Drawing
{
  internal class CellStyle : FrameStyle
  {
    #region fields

    TextFormat _textFormat;
    int _rotationAngle;
    TextAlignment _textAlignment;
    ParagraphAlignment _paragraphAlignment;

    /// <summary>
    /// Takes the graphics, a style and an arbitrary object and returns a TextLayout; the style only
    /// stores this delegate and never calls it.
    /// </summary>
    Func<GcGraphics, CellStyle, object, TextLayout> _createTextLayout;
    Action<GcGraphics, TableCell> _customDraw;
    Action<GcGraphics, TableCell> _customPostDraw;

    /// <summary>
    /// Background and Foreground are both views over this one field, so a style is at most one of
    /// the two at any time.
    /// </summary>
    CellPosition _cellPosition = CellPosition.Normal;

    float _paddingLeft;
    float _paddingTop;
    float _paddingRight;
    float _paddingBottom;

    float? _maxWidth;
    float? _maxHeight;

    bool _fixedWidth = true;
    bool _fixedHeight;

    bool _rightToLeft;
    #endregion fields

    /// <summary>
    /// A single shared instance built with the field defaults, so changing a property on it changes
    /// it for every reader of Default.
    /// </summary>
    internal static readonly CellStyle Default = new();

    public CellStyle() { }

    /// <summary>
    /// TextFormat and the three delegates are assigned, not cloned, so the new style refers to the
    /// same objects as the source.
    /// </summary>
    public CellStyle(CellStyle source)
      : base(source)
    {
      _textFormat = source._textFormat;
      _rotationAngle = source._rotationAngle;
      _textAlignment = source._textAlignment;
      _paragraphAlignment = source._paragraphAlignment;

      _createTextLayout = source._createTextLayout;
      _customDraw = source._customDraw;
      _customPostDraw = source._customPostDraw;
      _cellPosition = source._cellPosition;

      _paddingLeft = source._paddingLeft;
      _paddingTop = source._paddingTop;
      _paddingRight = source._paddingRight;
      _paddingBottom = source._paddingBottom;

      _maxWidth = source._maxWidth;
      _maxHeight = source._maxHeight;

      _fixedWidth = source._fixedWidth;
      _fixedHeight = source._fixedHeight;

      _rightToLeft = source._rightToLeft;
    }

    public bool Background
    {
      get { return _cellPosition == CellPosition.Background; }
      set
      {
        // Setting true replaces any current position, including Foreground. Setting false resets
        // to Normal only when the style is currently Background, so Background = false on a
        // Foreground style leaves it Foreground.
        if (value)
          _cellPosition = CellPosition.Background;
        else
        {
          if (_cellPosition == CellPosition.Background)
            _cellPosition = CellPosition.Normal;
        }
      }
    }

    public bool Foreground
    {
      get { return _cellPosition == CellPosition.Foreground; }
      set
      {
        // Mirrors Background: false on a Background style changes nothing.
        if (value)
          _cellPosition = CellPosition.Foreground;
        else
        {
          if (_cellPosition == CellPosition.Foreground)
            _cellPosition = CellPosition.Normal;
        }
      }
    }

    public CellPosition Position
    {
      get { return _cellPosition; }
      set { _cellPosition = value; }
    }

    public TextFormat TextFormat
    {
      get { return _textFormat; }
      set { _textFormat = value; }
    }

    /// <summary>
    /// 0, 90, 180 or 270.
    /// </summary>
    public int RotationAngle
    {
      get { return _rotationAngle; }
      set
      {
        // Only these four angles pass. Any other value, such as 45, -90 or 360, throws before the
        // assignment, so the previous angle is kept.
        switch (value)
        {
          case 0:
          case 90:
          case 270:
          case 180:
            break;
          default:
            throw new ArgumentException(Imaging.Localization.Strings.UnexpectedRotationAngle);
        }

        _rotationAngle = value;
      }
    }

    public bool RightToLeft
    {
      get { return _rightToLeft; }
      set { _rightToLeft = value; }
    }

    public TextAlignment TextAlignment
    {
      get { return _textAlignment; }
      set { _textAlignment = value; }
    }

    public ParagraphAlignment ParagraphAlignment
    {
      get { return _paragraphAlignment; }
      set { _paragraphAlignment = value; }
    }

    public Func<GcGraphics, CellStyle, object, TextLayout> CreateTextLayout
    {
      get { return _createTextLayout; }
      set { _createTextLayout = value; }
    }

    public Action<GcGraphics, TableCell> CustomDraw
    {
      get { return _customDraw; }
      set { _customDraw = value; }
    }

    public Action<GcGraphics, TableCell> CustomPostDraw
    {
      get { return _customPostDraw; }
      set { _customPostDraw = value; }
    }

    /// <summary>
    /// Fixed cell width, defaults to true.
    /// </summary>
    public bool FixedWidth
    {
      get { return _fixedWidth; }
      set { _fixedWidth = value; }
    }

    /// <summary>
    /// Fixed cell height, defaults to false.
    /// </summary>
    public bool FixedHeight
    {
      get { return _fixedHeight; }
      set { _fixedHeight = value; }
    }

    public float? MaxWidth
    {
      get { return _maxWidth; }
      set { _maxWidth = value; }
    }

    public float? MaxHeight
    {
      get { return _maxHeight; }
      set { _maxHeight = value; }
    }

    /// <summary>
    /// Sum of the two sides, for example left 4 and right 6 give 10.
    /// </summary>
    public float HorizontalPadding => _paddingLeft + _paddingRight;
    public float VerticalPadding => _paddingTop + _paddingBottom;

    public float PaddingLeft
    {
      get { return _paddingLeft; }
      set { _paddingLeft = value; }
    }

    public float PaddingTop
    {
      get { return _paddingTop; }
      set { _paddingTop = value; }
    }

    public float PaddingRight
    {
      get { return _paddingRight; }
      set { _paddingRight = value; }
    }

    public float PaddingBottom
    {
      get { return _paddingBottom; }
      set { _paddingBottom = value; }
    }
    public float? PaddingAll
    {
      get
      {
        // Returns the shared value only when all four sides are equal; sides 2, 2, 2, 3 give null.
        var p = _paddingLeft;
        if (_paddingTop != p || _paddingRight != p || _paddingBottom != p)
          return null;
        return p;
      }
      set
      {
        // A null assignment is ignored and leaves every side unchanged, so writing back a null
        // read from the getter does nothing.
        if (value is float p)
        {
          _paddingLeft = p;
          _paddingTop = p;
          _paddingRight = p;
          _paddingBottom = p;
        }
      }
    }
    public float? PaddingLeftRight
    {
      get
      {
        // Same rule as PaddingAll, limited to the left and right sides.
        var p = _paddingLeft;
        if (_paddingRight != p)
          return null;
        return p;
      }
      set
      {
        if (value is float p)
        {
          _paddingLeft = p;
          _paddingRight = p;
        }
      }
    }

    public float? PaddingTopBottom
    {
      get
      {
        // Same rule as PaddingAll, limited to the top and bottom sides.
        var p = _paddingTop;
        if (_paddingBottom != p)
          return null;
        return p;
      }
      set
      {
        if (value is float p)
        {
          _paddingTop = p;
          _paddingBottom = p;
        }
      }
    }
  }

  /// <summary>
  /// Rectangle, table, indices, spans and style are fixed at construction. Only Data, ContentRect
  /// and TextLayout can change afterwards.
  /// </summary>
  internal class TableCell
  {
    readonly LayoutRect _rect;
    readonly TableRenderer _table;

    readonly int rowIndex;
    readonly int columnIndex;

    readonly int _rowSpan;
    readonly int _columnSpan;

    readonly CellStyle _style;
    object _data;

    /// <summary>
    /// Stay at their defaults until code in the assembly assigns them through the internal setters.
    /// </summary>
    LayoutRect _contentRect;
    TextLayout _textLayout;

    internal TableCell(LayoutRect rect, TableRenderer table,
      int rowIndex, int columnIndex, int rowSpan, int columnSpan, CellStyle style)
    {
      this._rect = rect;
      this._table = table;

      this.rowIndex = rowIndex;
      this.columnIndex = columnIndex;

      this._rowSpan = rowSpan;
      this._columnSpan = columnSpan;

      this._style = style;
    }

    public LayoutRect Rect => _rect;

    public TableRenderer Table => _table;

    public int RowIndex => rowIndex;

    public int ColumnIndex => columnIndex;

    public int RowSpan => _rowSpan;
    public int ColumnSpan => _columnSpan;

    public CellStyle Style => _style;

    public object Data { get => _data; set => _data = value; }

    public LayoutRect ContentRect
    {
      get { return _contentRect; }
      internal set { _contentRect = value; }
    }

    public TextLayout TextLayout
    {
      get { return _textLayout; }
      internal set { _textLayout = value; }
    }

    /// <summary>
    /// Measured from the outer Rect, not from ContentRect.
    /// </summary>
    public float Width => _rect.Width;
    public float Height => _rect.Height;
  }
}
