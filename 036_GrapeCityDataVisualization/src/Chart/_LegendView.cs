/*
 * Measures, lays out, draws and hit-tests a chart legend inside a plot area, pairing a title view
 * with a content view that subclasses create. Most settings (position, orientation, title
 * position, padding, margin, icon color, border and fill style) come from a cascade: this legend's
 * own option, then the plot area's legend option, then the global config's legend option, then a
 * built-in default. Measuring reserves room for the title and records the content's logical size
 * in _contentLogicSize. Layout then places the title and content inside the bordered rectangle and
 * sets _innerContentRectangle and _scrollContentSize. So _measureInnerContent must run before
 * layout, and layout before any scroll callbacks; after layout a scrollable container is rebuilt
 * when scrolling is possible.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
  /// <summary>
  /// Generic over the legend data model so subclasses reach typed data through _data. The
  /// IScrollableContainerOwner members (_createScrollbar, _scrollTo, _isHitTested,
  /// _getScrollContentSize) serve the _ScrollableContainer that layout builds with this instance as
  /// owner.
  /// </summary>
  public abstract class _LegendView<TLegendDataModel> : _BorderedRectangleView<IPlotAreaView>, ILegendView, IScrollableContainerOwner, ILegendModel
    where TLegendDataModel : ILegendDataModel
  {
    /// <summary>
    /// Group identifier passed to render.drawGroup in _drawView.
    /// </summary>
    private readonly string _id = "_legendx0010";

    private readonly ILegendTitleView _legendTitleView;

    /// <summary>
    /// Gap between title and content: added to the measured size, taken from the space offered to
    /// the content, and skipped in layout when the title has zero size.
    /// </summary>
    private readonly double _defaultTitleSpace = 6;

    /// <summary>
    /// Overflow threshold: _canScroll needs the content to exceed the inner rectangle by at least
    /// this much on some axis, and layout compares size differences against it before adding
    /// padding.
    /// </summary>
    private readonly double _scrollableLimit = 47;

    /// <summary>
    /// Created lazily in _contentView, so the subclass factory runs on first use rather than in the
    /// constructor.
    /// </summary>
    private ILegendContentView _legendContentView;

    protected abstract ILegendContentView _createContentView();

    /// <summary>
    /// Set at the end of _layoutInnerContent and read by _canScroll, _isHitTested and
    /// _createScrollbar; it stays null until the first layout, so those callers rely on layout
    /// having run.
    /// </summary>
    private IRectangle _innerContentRectangle;

    /// <summary>
    /// Content size plus any padding added during layout; _getScrollContentSize hands out a copy.
    /// </summary>
    private ISize _scrollContentSize;

    private IScrollableContainer _scrollableContainer;

    protected readonly TLegendDataModel _data;

    /// <summary>
    /// Read once from the data model at construction and exposed as a double through the kind
    /// property.
    /// </summary>
    private readonly int _kind;

    public _LegendView(IPlotAreaView plotAreaView, TLegendDataModel data)
      : base(plotAreaView)
    {
      // _option comes from the data model and is the narrowest level of every option cascade
      // below.
      _option = data._option;
      _legendTitleView = _createTitleView();
      _data = data;

      // The title view is created before _data is assigned, so _data is still unset while the
      // title view is being built.
      _kind = data._kind();
    }

    protected ILegendTitleView _createTitleView() => new _LegendTitleView(this);

    public ILegendDefinition _getDefinition()
    {
      return _data._getDefinition();
    }

    public void _refresh()
    {
      _data._refresh(_getPlotAreaView());
    }

    public ISize titleSize { get; set; }

    /// <summary>
    /// Passes the three option levels from broadest (global config) to narrowest (this legend's own
    /// option) to be merged.
    /// </summary>
    public ILegendsOption _legendsOption()
    {
      return _LegendUtility._mergeOptions(
        _getPlotAreaView()._getDefinition()._dvConfigOption.legend,
        _getPlotAreaView()._getDefinition()._plotAreaOption.legend,
        _option
      );
    }

    /// <summary>
    /// Cache for _title: filled on the first call and never cleared in this class, so later changes
    /// to the option title or labels do not reach it.
    /// </summary>
    private string _title_;

    /// <summary>
    /// Vertical for Left or Right, or for Auto when the merged group orientation is vertical;
    /// &amp;&amp; binds tighter than ||, so the orientation check only applies to Auto. Example:
    /// Top gives false whatever the group orientation.
    /// </summary>
    public bool _isVertical() =>
        position == LegendPosition.Left ||
        position == LegendPosition.Right ||
        position == LegendPosition.Auto && _legendsOption().groupOrientation == Orientation.Vertical;
      

    public virtual IMarginOption _margin()
    {
      // The default depends on orientation: the two arguments set to 8 swap places between the
      // vertical and horizontal cases.
      IMarginOption margin = _isVertical()
      ? _MarginUtility._buildMargin(0d, 8, 0d, 8)
      : _MarginUtility._buildMargin(8, 0d, 8, 0d);

      // Each later non-null level overwrites the earlier one, so the legend's own margin wins over
      // the plot area's, which wins over the global config's.
      if (_getPlotAreaView()._getDefinition()._dvConfigOption.legend.margin != null)
      {
        margin = _getPlotAreaView()._getDefinition()._dvConfigOption.legend.margin;
      }

      if (_getPlotAreaView()._getDefinition()._plotAreaOption.legend.margin != null)
      {
        margin = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.margin;
      }

      if (_option.margin != null)
      {
        margin = _option.margin;
      }

      return margin;
    }

    /// <summary>
    /// Alignment applies only when the legend is scrollable; the null returned otherwise makes
    /// _calculateTitleLeft return 0.
    /// </summary>
    protected HAlign? _contentHAlign()
    {
      return _scrollable() ? _option.hAlign : null;
    }

    /// <summary>
    /// Same rule as _contentHAlign: null unless scrollable, which makes _calculateTitleTop return
    /// 0.
    /// </summary>
    protected VAlign? _contentVAlign()
    {
      return _scrollable() ? _option.vAlign : null;
    }

    /// <summary>
    /// Re-resolves the option cascade on every read through _position.
    /// </summary>
    public LegendPosition position => _position();

    /// <summary>
    /// Always returns null in this class.
    /// </summary>
    public double? _ellipsize()
    {
      return null;
    }

    /// <summary>
    /// Own option first, then the plot area level, then the global config level, falling back to
    /// Vertical. This is separate from _isVertical, which depends on position.
    /// </summary>
    public Orientation _orientation()
    {
      Orientation? orientation = _option.orientation;

      if (orientation == null)
      {
        orientation = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.orientation;
      }

      if (orientation == null)
      {
        orientation = _getPlotAreaView()._getDefinition()._dvConfigOption.legend.orientation;
      }

      return _NativeExtension._toNonNullEnum(orientation, Orientation.Vertical);
    }

    /// <summary>
    /// Returns the first icon color set at the own, plot area or global level, or null when none of
    /// them sets one.
    /// </summary>
    public IColor _iconColor()
    {
      IColorOption colorOption = _option.style.iconColor;
      if (colorOption != null)
        return _OptionUtility._colorFromOption(colorOption);

      colorOption = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.style.iconColor;
      if (colorOption != null)
        return _OptionUtility._colorFromOption(colorOption);

      colorOption = _getPlotAreaView()._getDefinition()._dvConfigOption.legend.style.iconColor;
      if (colorOption != null)
        return _OptionUtility._colorFromOption(colorOption);

      return null;
    }

    /// <summary>
    /// Answers only the two legend interfaces, both with this instance; any other name gets null
    /// without asking the base class.
    /// </summary>
    public override IQueryInterface queryInterface(string name)
    {
      if (name == "ILegendView")
        return this;

      if (name == "ILegendModel")
        return this;

      return null;
    }

    /// <summary>
    /// Rectangle shape centred on the view's current rectangle and matching its width and height.
    /// </summary>
    public IShape _shape()
    {
      return new _RectangleShape(_getRectangle().center.x, _getRectangle().center.y,
        _getRectangle().width, _getRectangle().height, 0);
    }

    /// <summary>
    /// Own, plot area and global levels in turn, falling back to Top.
    /// </summary>
    public Position _titlePosition()
    {
      Position? position = _option.titlePosition;
      if (position == null)
      {
        position = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.titlePosition;
      }

      if (position == null)
      {
        position = _getPlotAreaView()._getDefinition()._dvConfigOption.legend.titlePosition;
      }

      return _NativeExtension._toNonNullEnum(position, Position.Top);
    }

    /// <summary>
    /// Own, plot area and global levels in turn, falling back to Auto.
    /// </summary>
    public LegendPosition _position()
    {
      LegendPosition? position = _option.position;
      if (position == null)
      {
        position = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.position;
      }

      if (position == null)
      {
        position = _getPlotAreaView()._getDefinition()._dvConfigOption.legend.position;
      }

      return _NativeExtension._toNonNullEnum(position, LegendPosition.Auto);
    }

    /// <summary>
    /// Only the own and plot area levels are consulted here; no global config level. Falls back to
    /// Right.
    /// </summary>
    public Position _labelPosition()
    {
      Position? position = _option.labelPosition;
      if (position == null)
      {
        position = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.labelPosition;
      }

      return _NativeExtension._toNonNullEnum(position, Position.Right);
    }

    protected ILegendTitleView _titleView()
    {
      return _legendTitleView;
    }

    public ILegendContentView _contentView()
    {
      // Creates the content view on first call and returns the same instance afterwards.
      return _legendContentView = _legendContentView ?? _createContentView();
    }

    protected virtual double _titleSpace()
    {
      return _defaultTitleSpace;
    }

    /// <summary>
    /// Returns the first non-null padding, from the own level down to the global one; otherwise
    /// builds a default whose two 8-valued arguments swap places with orientation.
    /// </summary>
    protected override IPaddingOption _paddings()
    {
      IPaddingOption padding = _option.padding;

      if (padding != null)
      {
        return padding;
      }

      padding = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.padding;

      if (padding != null)
      {
        return padding;
      }

      padding = _getPlotAreaView()._getDefinition()._dvConfigOption.legend.padding;

      if (padding != null)
      {
        return padding;
      }

      return _isVertical()
        ? _PaddingUtility._buildPadding(8, null, 8, null)
        : _PaddingUtility._buildPadding(null, 8, null, 8);
    }

    public string title => _title();

    public double kind => _kind;

    /// <summary>
    /// Uses the option title when present; otherwise joins the distinct non-null labels with commas
    /// in first-seen order. Example: labels A, null, B, A give "A,B".
    /// </summary>
    public string _title()
    {
      if (_title_ == null)
      {
        if (_option != null && _option.title != null)
        {
          _title_ = _option.title;
        }
        else
        {
          List<string> titles = new List<string>();
          foreach (var label in _data._labels)
          {
            if (label != null && titles.indexOf(label) == -1)
            {
              titles.push(label);
            }
          }

          _title_ = titles.join(",");
        }
      }

      return _title_;
    }

    protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize)
    {
      // A hidden legend measures as 0 by 0, and no title or content is measured.
      if (position == LegendPosition.None)
        return new _RectangleViewMetricsResult(new _Size(0, 0));

      render.beginTransform();
      // Cloned so the subtractions below do not change the caller's size.
      suggestedSize = suggestedSize.clone();
      ISize titleSize = _measureLegendTitle(render, suggestedSize);
      Position titlePosition = _titlePosition();
      // Takes the title and its gap off the axis the title occupies. Example: suggested width 200,
      // title width 50, gap 6 leaves 144 for the content.
      if (titlePosition == Position.Left || titlePosition == Position.Right)
      {
        if (titleSize.width > 0)
        {
          suggestedSize.width -= titleSize.width + _titleSpace();
        }
      }
      else if (titlePosition == Position.Top || titlePosition == Position.Bottom)
      {
        if (titleSize.height > 0)
        {
          suggestedSize.height -= titleSize.height + _titleSpace();
        }
      }

      // Stored copy of the measured title size, readable through the titleSize property.
      this.titleSize = titleSize.clone();

      IRectangleViewMetricsResult result = _contentView()._measure(render, suggestedSize);

      // Records the content size before the title is added back; layout and _createScrollbar read
      // it later.
      _contentLogicSize = result._size.clone();
      // Adds the title back on its axis and widens the other axis if the title is larger. Example:
      // content 144 by 10 with a 50 by 20 left title gives 200 by 20.
      switch (titlePosition)
      {
        case Position.Left:
        case Position.Right:
          {
            if (titleSize.width > 0)
            {
              result._size.width += titleSize.width + _titleSpace();
            }
            if (result._size.height < titleSize.height)
            {
              result._size.height = titleSize.height;
            }
            break;
          }
        case Position.Top:
        case Position.Bottom:
          {
            if (titleSize.height > 0)
            {
              result._size.height += titleSize.height + _titleSpace();
            }
            if (result._size.width < titleSize.width)
            {
              result._size.width = titleSize.width;
            }
            break;
          }
      }

      render.restoreTransform();

      return result;
    }

    protected ISize _measureLegendTitle(IRender render, ISize suggestedSize)
    {
      ISize result = suggestedSize.clone();

      // Only vertical legends constrain the title width; horizontal ones measure the title against
      // the full suggested size.
      if (_isVertical())
      {
        var groupWidth = _legendListView()._groupWidth();
        var groupMaxWidth = _legendListView()._groupMaxWidth();
        double? maxSize = null;
        // Limit is the group max width capped by the available width, else the fixed group width,
        // else none.
        if (groupMaxWidth != null)
        {
          maxSize = Math.min(groupMaxWidth.Value, result.width);
        }
        else if (groupWidth != null)
        {
          maxSize = groupWidth;
        }

        // A width limit is applied only when the title can overflow; with no group limit the plot
        // area width is used, then stroke and padding are removed.
        if (_titleView()._textOverflow() != TextOverflow.None)
        {
          result.width = maxSize != null ? (double)maxSize : _getPlotAreaView()._getRectangle().width;

          result = _calculateMeasureSize(
            render,
            result,
            _titleView()._textOverflow()
          );
        }
      }

      return _titleView()._measure(render, result)._size;
    }

    /// <summary>
    /// Removes twice the stroke width (when positive) and both paddings on each axis. Example: 120
    /// by 40 with stroke 1 and padding 8 on every side gives 102 by 22.
    /// </summary>
    public ISize _calculateMeasureSize(IRender render, ISize size, TextOverflow overflow)
    {
      ISize result = size.clone();
      if (render.strokeWidth != null && render.strokeWidth > 0)
      {
        double strokeWidth = (double)render.strokeWidth;

        result.width -= 2d * strokeWidth;
        result.height -= 2d * strokeWidth;
      }

      IPaddingOption padding = _paddings();
      if (padding != null)
      {
        result.width -= padding.left.value + padding.right.value;
        result.height -= padding.top.value + padding.bottom.value;
      }

      return result;
    }

    protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
    {
      _layoutInnerContent(render, rectangle, context);
    }

    /// <summary>
    /// Applies the border style only inside its own transform so the inner rectangle reflects the
    /// stroke, then restores the render state.
    /// </summary>
    private IRectangle _calculateBorderedInnerRectangle(IRender render, IRectangle rectangle)
    {
      render.beginTransform();

      _applyBorderStyle(render);
      IRectangle calculateInnerRectangle = _calculateInnerRectangle(
        render,
        rectangle
      );

      render.restoreTransform();
      return calculateInnerRectangle;
    }

    /// <summary>
    /// Intersection of the parent list view's rectangle and the plot area rectangle, used as the
    /// area the legend may show.
    /// </summary>
    private IRectangle _visibleArea()
    {
      IRectangle[] rectangles =
      {
        //空间裁剪, 裁剪掉溢出区域
        _legendListView()._getRectangle(),

        _getPlotAreaView()._getRectangle()
      };

      return _RectangleUtility._intersectionOfRectangle(rectangles);
    }

    protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
    {
      if (position == LegendPosition.None)
        return;

      render.beginTransform();

      // The rectangle argument is replaced by this view's own rectangle.
      rectangle = _getRectangle();

      rectangle = _calculateBorderedInnerRectangle(render, rectangle);

      // Only a scrollable legend is clipped to the visible area.
      if (_scrollable())
      {
        IRectangle[] rectangles =
        {
          //空间裁剪, 裁剪掉溢出区域
          _visibleArea(),
          rectangle
        };

        rectangle = _RectangleUtility._intersectionOfRectangle(rectangles);
      }

      // With nothing visible, any existing scroll container is disposed and dropped so no stale
      // scrollbar remains, and the transform is restored before returning.
      if (rectangle.height <= 0 || rectangle.width <= 0)
      {
        if (_scrollableContainer != null)
        {
          _scrollableContainer.dispose();
          _scrollableContainer = null;
        }

        render.restoreTransform();
        return;
      }

      // Starts from the full legend size stored in the context and turns it into an inner size
      // with the same border calculation, placed at the origin.
      var logicSize = context._originalLegendSize.clone();

      IRectangle size = _calculateBorderedInnerRectangle(render, new _Rectangle(0, 0, logicSize.width, logicSize.height));

      logicSize.height = size.height;

      logicSize.width = size.width;

      // newRectangle is the full-size content, offset inside the visible rectangle by the
      // alignment offsets, which are 0 unless scrollable.
      IRectangle newRectangle = new _Rectangle(
        rectangle.left + _calculateTitleLeft(logicSize, rectangle.size),
        rectangle.top + _calculateTitleTop(logicSize, rectangle.size),
        logicSize.width,
        logicSize.height
      );

      // The title box is limited to the visible rectangle on any axis where the full content is
      // larger.
      IRectangle titleRectangle = newRectangle.clone();
      if (newRectangle.width > rectangle.width)
      {
        titleRectangle.left = rectangle.left;
        titleRectangle.width = rectangle.width;
      }

      if (newRectangle.height > rectangle.height)
      {
        titleRectangle.top = rectangle.top;
        titleRectangle.height = rectangle.height;
      }

      Position titlePosition = _titlePosition();
      ISize titleSize = _titleView()._measure(render, rectangle.size)._size;
      // Puts the title at the matching edge of its box, centred on the other axis. Example: a Top
      // title 60 wide in a 200-wide box starts 70 from its left.
      switch (titlePosition)
      {
        case Position.Left:
          titleRectangle = new _Rectangle(
            titleRectangle.left,
            titleRectangle.top + (titleRectangle.height - titleSize.height) / 2,
            titleSize.width,
            titleSize.height
          );
          break;

        case Position.Right:
          titleRectangle = new _Rectangle(
            titleRectangle.left + (titleRectangle.width - titleSize.width),
            titleRectangle.top + (titleRectangle.height - titleSize.height) / 2,
            titleSize.width,
            titleSize.height
          );
          break;

        case Position.Top:
          titleRectangle = new _Rectangle(
            titleRectangle.left + (titleRectangle.width - titleSize.width) / 2,
            titleRectangle.top,
            titleSize.width,
            titleSize.height
          );
          break;

        case Position.Bottom:
          titleRectangle = new _Rectangle(
            titleRectangle.left + (titleRectangle.width - titleSize.width) / 2,
            titleRectangle.top + (titleRectangle.height - titleSize.height),
            titleSize.width,
            titleSize.height
          );
          break;
      }

      if ((int)titlePosition == (int)LegendPosition.None)
      {
        titleSize = new _Size(0, 0);
        titleRectangle = new _Rectangle(titleRectangle.left, titleRectangle.top, titleSize.width, titleSize.height);
      }

      _titleView()._layout(render, titleRectangle, context);

      // A zero-width or zero-height title box gets no gap, so the content is not shifted.
      double titleSpace = _titleSpace();
      if (titleRectangle.width == 0 || titleRectangle.height == 0)
      {
        titleSpace = 0;
      }

      // Left and top start at the full content origin, while right and bottom start at the visible
      // edges; the inner rectangle spans between them.
      double left = newRectangle.left;
      double top = newRectangle.top;
      double right = rectangle.right;
      double bottom = rectangle.bottom;

      // rectangleSize refers to the same object as _contentLogicSize, so the padding added below
      // also grows that field, which _createScrollbar reads.
      ISize rectangleSize = _contentLogicSize;
      IPaddingOption paddings = _paddings();

      IRectangle contentLayoutRect = newRectangle.clone();

      // Moves the edge the title occupies past the title and its gap, and shrinks the content box
      // by the same amount.
      switch (titlePosition)
      {
        case Position.Left:
          left = titleRectangle.right + titleSpace;
          contentLayoutRect.width -= titleRectangle.width + titleSpace;
          break;

        case Position.Right:
          right = titleRectangle.left - titleSpace;
          contentLayoutRect.width -= titleRectangle.width + titleSpace;
          break;

        case Position.Top:
          top = titleRectangle.bottom + titleSpace;
          contentLayoutRect.height -= titleRectangle.height + titleSpace;
          break;

        case Position.Bottom:
          bottom = titleRectangle.top - titleSpace;
          contentLayoutRect.height -= titleRectangle.height + titleSpace;
          break;
      }

      contentLayoutRect.left = left;
      contentLayoutRect.top = top;
      // The content is laid out at the adjusted origin; for Right and Bottom titles the origin
      // stays at newRectangle's corner.
      _contentView()._layout(render, contentLayoutRect, context);

      // A missing stroke width counts as 0 in the edge caps below.
      double? strokeWidth = _getBorderStyle().strokeWidth;
      if (strokeWidth == null)
      {
        strokeWidth = 0;
      }

      if (paddings != null)
      {
        // Left padding is added back only when the content starts at the visible left edge and the
        // title is not on the left.
        if (newRectangle.left == rectangle.left && titlePosition != Position.Left)
        {
          left -= paddings.left.value;
          rectangleSize.width += paddings.left.value;
        }

        if (newRectangle.width > rectangle.width || newRectangle.width - rectangle.width < _scrollableLimit)
        {
          // When scrollable, the right edge is capped just inside the visible area. Example:
          // visible right 300, stroke 1, right 295, padding 8 gives min(299, 303) = 299.
          if (titlePosition != Position.Right)
          {
            rectangleSize.width += paddings.right.value;
            if (_scrollable())
            {
              right = Math.min(this._visibleArea().right - strokeWidth, right + paddings.right.value);
            }
            else
            {
              right += paddings.right.value;
            }
          }
        }

        // Top padding follows the same rule as the left one, skipped when the title is on top.
        if (newRectangle.top == rectangle.top && titlePosition != Position.Top)
        {
          top -= paddings.top.value;
          rectangleSize.height += paddings.top.value;
        }

        // Bottom padding mirrors the right-hand case, including the cap at the visible bottom
        // minus the stroke when scrollable.
        if ((newRectangle.height > rectangle.height ||
             newRectangle.height - rectangle.height < _scrollableLimit) &&
            (titlePosition != Position.Bottom))
        {
          rectangleSize.height += paddings.bottom.value;
          if (_scrollable())
          {
            bottom = Math.min(this._visibleArea().bottom - strokeWidth, bottom + paddings.bottom.value);
          }
          else
          {
            bottom += paddings.bottom.value;
          }
        }
      }
      else
      {
        // With no padding, only the caps to the visible area apply, and only when scrollable.
        if (newRectangle.width > rectangle.width || newRectangle.width - rectangle.width < _scrollableLimit)
        {
          if (titlePosition != Position.Right)
          {
            if (_scrollable())
            {
              right = Math.min(this._visibleArea().right - strokeWidth, right);
            }
          }
        }
        if (newRectangle.height > rectangle.height || newRectangle.height - rectangle.height < _scrollableLimit)
        {
          if (titlePosition != Position.Bottom)
          {
            if (_scrollable())
            {
              bottom = Math.min(this._visibleArea().bottom - strokeWidth, bottom);
            }
          }
        }
      }

      // Snapshots the scroll size and builds the inner rectangle from the four edges, which the
      // content view receives.
      _scrollContentSize = rectangleSize.clone();
      _innerContentRectangle = new _Rectangle(left, top, right - left, bottom - top);
      _contentView()._setRectangle(_innerContentRectangle);

      render.restoreTransform();

      // The container is rebuilt on every layout: the old one is disposed first, and a new one
      // exists only while _canScroll holds.
      if (_scrollableContainer != null)
      {
        _scrollableContainer.dispose();
        _scrollableContainer = null;
      }
      if (_canScroll())
      {
        _scrollableContainer = new _ScrollableContainer(this);
      }
    }

    /// <summary>
    /// Layout passes the full logical content size as titleSize. The width compared against is the
    /// larger of the two, so the offset is never negative. Example: inner 300, content 200, Center
    /// gives 50.
    /// </summary>
    private double _calculateTitleLeft(ISize titleSize, ISize innerContentSize)
    {
      double contentWidth = innerContentSize.width;
      if (innerContentSize.width < titleSize.width)
      {
        contentWidth = titleSize.width;
      }

      HAlign? horizontalLegendAlign = _contentHAlign();
      if (horizontalLegendAlign == null)
      {
        return 0;
      }

      switch (horizontalLegendAlign.Value)
      {
        case HAlign.Left:
          return 0;

        case HAlign.Center:
          return (contentWidth - titleSize.width) / 2;

        case HAlign.Right:
          return contentWidth - titleSize.width;
      }

      return 0;
    }

    /// <summary>
    /// Vertical counterpart of _calculateTitleLeft. Example: inner 100, content 160, Bottom gives
    /// 160 - 160 = 0.
    /// </summary>
    private double _calculateTitleTop(ISize titleSize, ISize innerContentSize)
    {
      double contentHeight = innerContentSize.height;
      if (innerContentSize.height < titleSize.height)
      {
        contentHeight = titleSize.height;
      }

      VAlign? titleVAlign = _contentVAlign();
      if (titleVAlign == null)
      {
        return 0;
      }

      switch (titleVAlign.Value)
      {
        case VAlign.Top:
          return 0;

        case VAlign.Center:
          return (contentHeight - titleSize.height) / 2;

        case VAlign.Bottom:
          return contentHeight - titleSize.height;
      }

      return 0;
    }

    protected override void _drawView(IRender render, IRenderContext context)
    {
      IRectangle rectangle = _getRectangle();

      render.beginTransform();
      _applyBackgroundStyle(render);
      _applyBorderStyle(render);

      // When scrollable, drawing is limited to the parent list view's rectangle, and an empty
      // result draws nothing.
      if (_scrollable())
      {
        IRectangle[] rectangles =
        {
          //空间裁剪, 裁剪掉溢出区域
          _legendListView()._getRectangle(),
          rectangle
        };
        rectangle = _RectangleUtility._intersectionOfRectangle(rectangles);
      }

      if (rectangle.height <= 0 || rectangle.width <= 0)
      {
        render.restoreTransform();
        return;
      }

      // The frame is drawn only when the fill is not transparent or there is a stroke. It is inset
      // by half the stroke on each side so the stroke stays inside. Example: width 100 and stroke
      // 2 draw from left + 1 with width 98.
      if (!_ColorUtility._isTransparent(render.fill) || render.strokeWidth > 0)
      {
        double? strokeWidth = render.strokeWidth;
        double halfLineWidth = (double)strokeWidth;

        render.drawRect(
          rectangle.left + halfLineWidth / 2,
          rectangle.top + halfLineWidth / 2,
          rectangle.width - halfLineWidth,
          rectangle.height - halfLineWidth
        );
      }

      // Region covering the possibly clipped legend rectangle, used for the drawing group.
      IRegion region = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(
        rectangle.left,
        rectangle.top,
        rectangle.width,
        rectangle.height
      );

      // The callback works from the unclipped rectangle and calls restoreTransform on its render r
      // rather than after drawGroup returns.
      render.drawGroup(_id, region, null, (IRender r) =>
      {
        IRectangle innerContent = _calculateInnerRectangle(r, _getRectangle());
        _renderInnerContent(r, innerContent, context);

        r.restoreTransform();
      });
    }

    /// <summary>
    /// Skips hidden or empty legends, then renders the title before the content inside one
    /// transform.
    /// </summary>
    protected override void _renderInnerContent(
      IRender render,
      IRectangle rectangle,
      IRenderContext context
    )
    {
      if (position == LegendPosition.None)
        return;

      if (rectangle.width <= 0 || rectangle.height <= 0)
      {
        return;
      }

      render.beginTransform();

      _renderLegendTitle(render, context);

      _renderLegendContent(render, context);
      render.restoreTransform();
    }

    protected void _renderLegendTitle(IRender render, IRenderContext context)
    {
      _titleView()._render(render, context);
    }

    /// <summary>
    /// Hook for subclasses; the base class draws no content.
    /// </summary>
    protected virtual void _renderLegendContent(IRender render, IRenderContext context) { }

    protected override void _applyBorderStyle(IRender render)
    {
      _StyleUtility._applyStyle(render, _getBorderStyle());
    }

    /// <summary>
    /// Builds a fresh style on each call: a clone of the default border style, then line settings
    /// from the global, plot area, global legend, plot area legend and own levels, in that order.
    /// </summary>
    protected IStyle _getBorderStyle()
    {
      // Cloning keeps the shared default border style unchanged.
      IStyle style = _StyleCloneMaker._styleCloneMaker._cloneOf(_ViewUtility._defaultBorderStyle());
      _OptionUtility._applyLineStyleFromStyleOption(style, _getPlotAreaView()._getDefinition()._dvConfigOption.style);
      _OptionUtility._applyLineStyleFromStyleOption(style, _getPlotAreaView()._getDefinition()._plotAreaOption.style);

      _OptionUtility._applyLineStyleFromStyleOption(style,
        _getPlotAreaView()._getDefinition()._dvConfigOption.legend.style);
      _OptionUtility._applyLineStyleFromStyleOption(style,
        _getPlotAreaView()._getDefinition()._plotAreaOption.legend.style);

      _OptionUtility._applyLineStyleFromStyleOption(style, _option.style);

      return style;
    }

    /// <summary>
    /// Fill follows the same level order on top of the base background, ending with the legend's
    /// own style.
    /// </summary>
    protected override void _applyBackgroundStyle(IRender render)
    {
      base._applyBackgroundStyle(render);
      _OptionUtility._applyFillStyleFromStyleOption(render, _getPlotAreaView()._getDefinition()._dvConfigOption.style);

      _OptionUtility._applyFillStyleFromStyleOption(
        render,
        _getPlotAreaView()._getDefinition()._plotAreaOption.style
      );

      _OptionUtility._applyFillStyleFromStyleOption(
        render,
        _getPlotAreaView()._getDefinition()._dvConfigOption.legend.style
      );

      _OptionUtility._applyFillStyleFromStyleOption(
        render,
        _getPlotAreaView()._getDefinition()._plotAreaOption.legend.style
      );

      _OptionUtility._applyFillStyleFromStyleOption(render, _option.style);
    }

    /// <summary>
    /// Scrolling is possible only when the parent list holds exactly one legend, so
    /// _internalParentView must have been called first.
    /// </summary>
    public virtual bool _scrollable()
    {
      return _legendListView()._legendViews().Count == 1;
    }

    public ISize _getScrollContentSize()
    {
      return _scrollContentSize.clone();
    }

    private ILegendListView _parent;

    /// <summary>
    /// Sets the list view that _legendListView returns; the scrollable and clipping logic needs it.
    /// </summary>
    public void _internalParentView(ILegendListView parent)
    {
      this._parent = parent;
    }

    /// <summary>
    /// Example: scroll width 400 and inner width 340 differ by 60, at least 47, so scrolling is
    /// enabled; either axis is enough.
    /// </summary>
    public bool _canScroll()
    {
      if (_scrollable())
      {
        IRectangle rectangle = _innerContentRectangle;
        ISize scrollSize = _scrollContentSize;

        if (scrollSize.width - rectangle.width >= _scrollableLimit)
          return true;

        if ((scrollSize.height - rectangle.height >= _scrollableLimit ? true : false) == true)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Releases only the scroll container; the title and content views are left alone.
    /// </summary>
    public void dispose()
    {
      if (_scrollableContainer != null)
      {
        _scrollableContainer.dispose();
        _scrollableContainer = null;
      }
    }

    /// <summary>
    /// Other z-levels never match. Inside the rectangle the title's own hit wins; otherwise a
    /// legend-level result is returned, unless the prediction rejects it. Points outside go to the
    /// base class.
    /// </summary>
    public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
    {
      if (_zLevel != currentZLevel)
      {
        return null;
      }

      IRectangle rectangle = _getRectangle();

      if (rectangle != null && rectangle.contains(point))
      {
        HitTestResult titleResult = _titleView()._hitTest(point, currentZLevel, prediction);
        if (titleResult != null)
        {
          return titleResult;
        }

        HitTestResult result = new HitTestResult(point, this, this, GrapeCity.DataVisualization.Options.ElementType.Legend, null);
        if (prediction != null && !prediction.predicate(result))
          return null;

        return result;
      }

      return base._hitTest(point, currentZLevel, prediction);
    }

    /// <summary>
    /// Assigned only in the constructor, from the data model.
    /// </summary>
    public GrapeCity.DataVisualization.Options.ILegendOption _option { get; private set; }

    public ILegendListView _legendListView()
    {
      return _parent;
    }

    public IPlotAreaView _getPlotAreaView()
    {
      return _ownerView;
    }

    public GrapeCity.DataVisualization.Options.ElementType type => GrapeCity.DataVisualization.Options.ElementType.Legend;

    /// <summary>
    /// The plot area view is the parent only when it also implements IPlotAreaModel; otherwise
    /// null.
    /// </summary>
    public IViewModel parent => _getPlotAreaView() is IPlotAreaModel ? (_getPlotAreaView() as IPlotAreaModel) : null;

    /// <summary>
    /// A new single-shape list on each access, built from the current rectangle.
    /// </summary>
    public List<IShape> shapes => new List<IShape>() { _shape() };

    //IScrollableContainerOwner
    public IScrollbar _createScrollbar(Orientation orientation)
    {
      // No DOM element manager means no scrollbar and null. Otherwise the scrollbar is built from
      // the inner rectangle and the logical content size.
      IDomElementManager domManager = _DvViewUtility._domManager(_getPlotAreaView()._getDvView());
      if (domManager != null)
      {
        return _ScrollUtility._buildScrollbar(orientation, _innerContentRectangle, _contentLogicSize, domManager);
      }

      return null;
    }

    /// <summary>
    /// Passes scroll offsets to the content view.
    /// </summary>
    public void _scrollTo(double x, double y)
    {
      _contentView()._scrollTo(x, y);
    }

    /// <summary>
    /// Scroll hit testing covers only the inner content rectangle from the last layout.
    /// </summary>
    public bool _isHitTested(double x, double y)
    {
      return _innerContentRectangle.contains(new _Point(x, y));
    }

    /// <summary>
    /// Set by _measureInnerContent and grown by padding during layout through the shared reference.
    /// </summary>
    protected ISize _contentLogicSize;
  }
}
