/*
 * Lays out, renders and hit-tests a group of legend views inside a legend layer, and decides
 * whether that group needs a scroll container. Layout runs through _layoutInnerContent: it
 * computes the margin space of the group, runs a _VirtualRender measure pass, and measures each
 * legend at its natural and inflated size. It then lets the subclass place the group with
 * _layoutRectangle and hands each legend to a vertical or horizontal layouter before laying it
 * out. Group width and height limits come from the legends' own options, read as pixels or as a
 * share of the plot area. After every layout the scroll container is rebuilt if _canScroll allows
 * it, and dispose releases it together with every child legend.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using Double = System.Double;
using Object = System.Object;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{


  public abstract class _BaseLegendListView : _ScrollableView<ILegendLayerView>, ILegendListView, IScrollableContainerOwner
  {
    private readonly string _className = "bLLV";

    /// <summary>
    /// Content must overflow the scroll rectangle by at least this much before scrolling is
    /// enabled. For example, content 203 wide in a 200 wide rectangle overflows by 3 and does not
    /// scroll.
    /// </summary>
    private readonly double _scrollableAreaThreshold = 5;

    private readonly List<ILegendView> _legendViewList;

    private IScrollableContainer _scrollableContainer;

    protected abstract bool _isVertical();

    public _BaseLegendListView(
      ILegendLayerView legendLayerView,
      List<ILegendView> legendViews
      ) : base(legendLayerView)
    {
      this._legendViewList = legendViews;
      // The list is kept by reference, not copied, and each legend gets this view as its parent at
      // construction.
      legendViews.ForEach(x => { x._internalParentView(this); });
    }

    public IPlotAreaView _getPlotAreaView()
    {
      return _getLegendLayerView()._getPlotAreaView();
    }

    /// <summary>
    /// Clips this view's rectangle to the plot area. The scroll checks, the scrollbar and
    /// _isHitTested all use this clipped area.
    /// </summary>
    protected IRectangle _getScrollRect()
    {
      return _RectangleUtility._intersectionOfRectangle(
        _getPlotAreaView()._getRectangle(),
        _getRectangle()
      );
    }

    public List<ILegendView> _legendViews() { return this._legendViewList; }

    protected override string _getClassName()
    {
      return this._className;
    }

    /// <summary>
    /// The plot area option takes precedence, then the dv config option. If neither sets wrapping,
    /// it defaults to true.
    /// </summary>
    protected bool _wrapping()
    {
      var wrapping = _getPlotAreaView()._getDefinition()._plotAreaOption.legend.wrapping;

      if (wrapping != null)
      {
        return wrapping.Value;
      }

      wrapping = _getPlotAreaView()._getDefinition()._dvConfigOption.legend.wrapping;

      if (wrapping != null)
      {
        return wrapping.Value;
      }

      return true;
    }

    /// <summary>
    /// Returns the largest width set by any legend, or null when no legend sets one. A percentage
    /// is scaled by the plot area width: 50% of a 400 wide plot area gives 200, so with another
    /// legend at 150 px the result is 200.
    /// </summary>
    public double? _groupWidth()
    {
      var options = this._legendViews().map(x => x._option.width);
      double? result = null;
      foreach (var option in options)
      {
        if (option == null) continue;
        double? value = null;
        if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage) { value = option.value * _getPlotAreaView()._getRectangle().width; }
        else if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel) { value = option.value; }
        if (result == null) result = value;
        else result = Math.max(result, value);
      }
      return result;
    }

    /// <summary>
    /// Unlike _groupWidth, this keeps the smallest max width. For example, 200 and 150 px give 150.
    /// </summary>
    public double? _groupMaxWidth()
    {
      var options = this._legendViews().map(x => x._option.maxWidth);
      double? result = null;
      foreach (var option in options)
      {
        if (option == null) continue;
        double? value = null;
        if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage) { value = option.value * _getPlotAreaView()._getRectangle().width; }
        else if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel) { value = option.value; }
        if (result == null) result = value;
        else result = Math.min(result, value);
      }
      return result;
    }

    /// <summary>
    /// Returns the largest height, with percentages scaled by the plot area height.
    /// </summary>
    public double? _groupHeight()
    {
      var options = this._legendViews().map(x => x._option.height);
      double? result = null;
      foreach (var option in options)
      {
        if (option == null) continue;
        double? value = null;
        if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage) { value = option.value * _getPlotAreaView()._getRectangle().height; }
        else if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel) { value = option.value; }
        if (result == null) result = value;
        else result = Math.max(result, value);
      }
      return result;
    }

    /// <summary>
    /// Keeps the largest max height, using the same rules as _groupHeight.
    /// </summary>
    public double? _groupMaxHeight()
    {
      var options = this._legendViews().map(x => x._option.maxHeight);
      double? result = null;
      foreach (var option in options)
      {
        if (option == null) continue;
        double? value = null;
        if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage) { value = option.value * _getPlotAreaView()._getRectangle().height; }
        else if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Pixel) { value = option.value; }
        if (result == null) result = value;
        else result = Math.max(result, value);
      }
      return result;
    }

    /// <summary>
    /// True when the group has more than one legend. _canScroll tests for overflow only when this
    /// is false, that is with zero or one legend.
    /// </summary>
    protected bool _scrollable()
    {
      return this._legendViews().Count > 1;
    }

    /// <summary>
    /// For example, a logic size of 210x100 against a 200x100 scroll rectangle overflows by 10 in
    /// width, which is at least 5, so the view can scroll.
    /// </summary>
    public override bool _canScroll()
    {
      if (!base._canScroll()) return false;
      if (!this._scrollable())
      {
        var renderableSize = this._getLogicSize();

        var scrollRect = this._getScrollRect();
        if (renderableSize.width - scrollRect.width >= this._scrollableAreaThreshold) return true;
        if (renderableSize.height - scrollRect.height >= this._scrollableAreaThreshold) return true;
      }
      return false;
    }

    protected override void _layoutContent(
      IRender render, IRectangle rectangle, IRenderContext context)
    {
      base._layoutContent(render, rectangle, context);

      // Any old container is disposed before a new one may be made, so each layout leaves at most
      // one.
      if (this._scrollableContainer != null)
      {
        this._scrollableContainer.dispose();
        this._scrollableContainer = null;
      }
      if (this._canScroll())
      {
        this._scrollableContainer = new _ScrollableContainer(this);
      }
    }

    protected override void _layoutInnerContent(
      IRender render, IRectangle rectangle, IRenderContext context)
    {
      // Clones the rectangle so the caller's copy is not changed, and clamps negative sizes to
      // zero.
      rectangle = rectangle.clone();
      if (rectangle.width < 0) rectangle.width = 0;
      if (rectangle.height < 0) rectangle.height = 0;

      var legendViews = this._legendViews();

      // The same space value feeds both the virtual measure pass and _layoutRectangle.
      var allSpace = this._allSpaces(legendViews, this._isVertical());

      new _VirtualRender(
        this._getVisibleSize(rectangle.size), this._isVertical(), allSpace
      ).measure(render, legendViews);

      // originalSizes holds the measured sizes. sizes holds the same sizes after
      // _inflateLegendSize.
      var (originalSizes, sizes) = this._measure(legendViews, render);

      this._layoutRectangle(originalSizes, sizes, legendViews, rectangle, allSpace);

      var layouter = this._createLayouter(this._getRectangle());

      // Each rect starts at the origin with its inflated size. The same rect objects go to the
      // layouter and then to each legend's _layout, so any placement the layouter writes into them
      // reaches the legends.
      var rects = sizes.map(x => new _Rectangle(0, 0, x.width, x.height));

      var n = legendViews.Count;
      for (var i = 0; i < n; i += 1)
      {
        layouter.push(legendViews.get(i), rects.get(i));
      }

      layouter.layout();

      for (int i = 0; i < n; i++)
      {
        var rect = rects.get(i);
        // The original size is visible on the context only while this one legend lays out, and is
        // cleared afterwards so it does not carry over to the next legend.
        context._originalLegendSize = originalSizes.get(i);
        legendViews.get(i)._layout(render, rect, context);
        context._originalLegendSize = null;
      }
    }

    protected abstract void _layoutRectangle(
      List<ISize> originalSizes,
      List<ISize> sizes,
      List<ILegendView> views,
      IRectangle containerRect,
      double allSpace);
    /// <summary>
    /// By default the visible size is a copy of the container size; subclasses may override this.
    /// </summary>
    protected virtual ISize _getVisibleSize(ISize container) { return container.clone(); }

    private ILegendListViewLayouter _createLayouter(IRectangle rect)
    {
      return this._isVertical() ? new VerticalLegendListViewLayouter(rect) : (ILegendListViewLayouter)new HorizontalLegendListViewLayouter(rect);
    }

    /// <summary>
    /// With more than one legend, the size is returned unchanged. Otherwise a max limit caps the
    /// measured size and takes precedence over a fixed size, which replaces it. In a vertical list,
    /// a measured width of 300 with a group max width of 200 becomes 200; with no max width and a
    /// group width of 250 it becomes 250.
    /// </summary>
    protected virtual ISize _inflateLegendSize(ISize origin, ILegendOption option)
    {
      var size = origin.clone();

      if (this._scrollable()) return size;

      if (this._isVertical())
      {
        var width = this._groupWidth();
        var maxWidth = this._groupMaxWidth();
        if (maxWidth != null)
        {
          size.width = Math.min(size.width, maxWidth.Value);
        }
        else if (width != null)
        {
          size.width = width.Value;
        }
      }
      else
      {
        var height = this._groupHeight();
        var maxHeight = this._groupMaxHeight();
        if (maxHeight != null)
        {
          size.height = Math.min(size.height, maxHeight.Value);
        }
        else if (height != null)
        {
          size.height = height.Value;
        }
      }
      return size;
    }

    private (List<ISize>, List<ISize>) _measure(
      List<ILegendView> legendViews,
      IRender render)
    {
      var ret = new List<ISize>();
      var ret1 = new List<ISize>();

      for (int i = 0, n = legendViews.Count; i < n; i += 1)
      {
        var legendView = legendViews.get(i);

        // Every legend is measured with the same fixed 32x32 size argument.
        var measured = legendView._measure(render, new _Size(32, 32))._size;
        ret.push(measured);

        measured = this._inflateLegendSize(measured, legendView._option);
        ret1.push(measured);
      }
      return (ret, ret1);
    }
    /// <summary>
    /// Returns the alignment group index, used directly as an index into the three groups in
    /// _allSpaces. A vertical list uses vAlign and a horizontal list uses hAlign.
    /// </summary>
    private double _valign(ILegendView legendView)
    {
      if (this._isVertical()) return VerticalLegendListViewLayouter.GetGroupIndex(legendView._option.vAlign);
      return HorizontalLegendListViewLayouter.GetGroupIndex(legendView._option.hAlign);
    }

    /// <summary>
    /// Sorts the legends into three groups by alignment, reverses the third group, and flattens the
    /// groups into one list. That list's margins go to _HorizontalSpaceCalculator.
    /// </summary>
    private double _allSpaces(List<ILegendView> legendViews, bool isVertical)
    {
      var rows = new List<List<ILegendView>>() { new List<ILegendView>(), new List<ILegendView>(), new List<ILegendView>() };

      foreach (var i in legendViews)
      {
        rows.get(_valign(i)).push(i);
      }

      rows.get(2).reverse();

      var rowArray = new List<ILegendView>();

      foreach (var row in rows)
      {
        rowArray.push(row.toArray());
      }

      return new _HorizontalSpaceCalculator(
        rowArray.map(x => x._margin()), isVertical
      )._calculate();
    }
    protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
    {
      // Legends with Relative position are skipped here and are not rendered by this view.
      foreach (var i in this._legendViewList)
      {
        if (i._position() == global::GrapeCity.DataVisualization.Options.LegendPosition.Relative) continue;
        i._render(render, context);
      }
    }

    public ILegendLayerView _getLegendLayerView()
    {
      return this._ownerView;
    }

    /// <summary>
    /// The size is measured from this view's top-left corner to the farthest right and bottom edge,
    /// plus margin, of any legend. For example, with rect.left at 100 and a legend whose right edge
    /// is 250 with a right margin of 10, the width is 160. An empty group gives 0x0.
    /// </summary>
    public override ISize _getLogicSize()
    {
      var rect = this._getRectangle();
      var legendViews = this._legendViews();
      if (legendViews.Count == 0) return new _Size(0, 0);

      var maxWidth = 0.0;
      var maxHeight = 0.0;

      foreach (var i in legendViews)
      {
        var iRect = i._getRectangle();
        var iMargin = i._margin();
        maxWidth = Math.max(maxWidth, (iRect.right + iMargin.right - rect.left));
        maxHeight = Math.max(maxHeight, (iRect.bottom + iMargin.bottom - rect.top));
      }

      return new _Size(maxWidth, maxHeight);
    }

    protected override HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
    {
      HitTestResult result = null;

      // concat makes a copy, so reversing it leaves the stored list in order. The last legend is
      // tested first, the first hit wins, and Relative legends are skipped.
      foreach (var i in this._legendViews().concat().reverse())
      {
        if (result != null) break;
        if (i._position() == global::GrapeCity.DataVisualization.Options.LegendPosition.Relative) continue;
        result = i._hitTest(point, currentZLevel, prediction);
      }

      if (result != null) return result;
      // The view's own content is tested only when no legend was hit.
      return base._hitTestContent(point, currentZLevel, prediction);
    }

    /// <summary>
    /// Returns null when the dv view has no DOM manager. Otherwise the scrollbar is sized from the
    /// scroll rectangle and the logic size.
    /// </summary>
    public IScrollbar _createScrollbar(Orientation orientation)
    {
      var domManager = _DvViewUtility._domManager(this._getPlotAreaView()._getDvView());
      if (domManager != null)
      {
        return _ScrollUtility._buildScrollbar(orientation, this._getScrollRect(), this._getLogicSize(), domManager);
      }
      return null;
    }

    /// <summary>
    /// The test uses the clipped scroll rectangle, not the full view rectangle.
    /// </summary>
    public bool _isHitTested(double x, double y)
    {
      return this._getScrollRect().contains(
        new _Point(x, y)
      );
    }

    /// <summary>
    /// Releases the scroll container first, then disposes every child legend.
    /// </summary>
    public void dispose()
    {
      if (this._scrollableContainer != null)
      {
        this._scrollableContainer.dispose();
        this._scrollableContainer = null;
      }

      this._legendViews().ForEach(x => { x.dispose(); });
    }
  }
}
