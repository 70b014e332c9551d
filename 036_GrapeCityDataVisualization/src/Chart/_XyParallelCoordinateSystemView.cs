/*
 * Lays out a parallel-coordinates chart whose axes stand side by side along the plot width, each
 * axis being a vertical line. The horizontal and vertical coordinate system views pick their
 * layout policy and create only line parallel axis views of their own orientation. The vertical
 * default policy first shrinks the plot rectangle to make room for axis titles and end labels,
 * then applies plot margins or a minimum size. It then places each axis at an equal interval, with
 * its title in a band above or below. During axis layout the policy sets and clears shared
 * render-context state, so each axis has to be laid out inside that window.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
  /**
   * @private
   */
  public class _HorizontalXyParallelCoordinateSystemView : _BaseParallelCoordinateSystemView<ILineParallelAxisView>, IXyParallelCoordinateSystemView
  {
    public _HorizontalXyParallelCoordinateSystemView(
      ILayoutView ownerView,
      IParallelCoordinateSystemDefinition coordinateSystemDefinition
    ) : base(ownerView, coordinateSystemDefinition)
    {
    }

    /// <summary>
    /// A policy built from the plot area's plugins by the shared built-in builder collection takes
    /// precedence; the horizontal default policy is used only when that lookup returns null.
    /// </summary>
    protected override ICoordinateSystemViewLayoutPolicy _getLayoutPolicy()
    {
      var plugins = this._definition._plotAreaOption.plugins;

      var pluginCollection = this._definition._pluginCollection;
      var coordinateSystemLayoutPolicy = _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection._defaultBuildInCoordinateSystemLayoutBuilderCollection()._coordinateSystemLayoutPolicy(this, plugins, pluginCollection);
      if (coordinateSystemLayoutPolicy != null)
      {
        return coordinateSystemLayoutPolicy;
      }

      return new _DefaultHorizontalXyParallelCoordinateSystemViewLayoutPolicy();
    }

    /// <summary>
    /// Creates an axis view only through the definition's IAxisViewBuilder interface. It returns it
    /// only when the built view is an ILineParallelAxisView whose definition is horizontally
    /// oriented; a missing builder, a null view, another view type or another orientation all yield
    /// null.
    /// </summary>
    protected override ILineParallelAxisView _createAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
    {
      if (axisDefinition.queryInterface("IAxisViewBuilder") is IAxisViewBuilder axisViewBuilder)
      {
        var axisView = axisViewBuilder.buildAxisView(coordinateSystemView, axisDefinition);
        if (axisView != null && axisView is ILineParallelAxisView lineParallelAxisView)
        {
          if (axisView._getDefinition()._orientation == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal)
          {
            return lineParallelAxisView;
          }
        }

        return null;
      }

      return null;
    }
  }

  /**
   * @private
   */
  public class _DefaultVerticalXyParallelCoordinateSystemViewLayoutPolicy : _BaseXyParallelCoordinateSystemViewLayoutPolicy
  {
    /// <summary>
    /// The axes split the width into Count - 1 equal gaps, so four axes on a 300-wide rectangle are
    /// 100 apart. The caller returns early for fewer than two axes, which keeps the divisor above
    /// zero.
    /// </summary>
    private double _getParallelAxisInterval(IRectangle innerRectangle, List<ILineParallelAxisView> coordinateSystemView)
    {
      return innerRectangle.width / (coordinateSystemView.Count - 1);
    }

    /// <summary>
    /// Derives the plot rectangle from the outer rectangle in several passes. It trims the sides
    /// for the outermost axes, enforces a minimum width, measures every axis for title height and
    /// end-label overhang, and trims top and bottom for them. It then applies margins or a minimum
    /// size, and finally re-measures axes and titles against the result. The measuring calls have
    /// side effects on the axis and title views, and the layout method depends on them.
    /// </summary>
    private IRectangle _autoCalculateLayoutRectWithTitle(
      IRectangle innerRectangle,
      IRender render,
      List<ILineParallelAxisView> axisViews,
      TitlePosition titlePosition,
      double titleGap,
      IRectangle _plotsMarginRectangle,
      ISize minInnerPlotAreaSize
    )
    {
      var length = axisViews.Count;
      var innerRect = innerRectangle.clone();

      var rect4 = axisViews.get(0)._measure(render, new _Size(innerRectangle.width, innerRectangle.height));
      var rect5 = axisViews.get(length - 1)._measure(render, new _Size(innerRectangle.width, innerRectangle.height));

      // The first axis only needs room for half its title. The last axis needs the larger of half
      // its title and its labels plus tick lines, because its labels stick out to the right.
      var leftLabelShift = rect4._titleSize.width / 2;
      var rightLabelShift = _Utility._max(rect5._titleSize.width / 2, rect5._lablesSize.height + rect5._linesSize.height);

      {
        innerRect.width = innerRectangle.width - leftLabelShift - rightLabelShift;
        innerRect.left = innerRectangle.left + leftLabelShift;
      }

      // The plot keeps at least 40% of the outer width. For example, left 0, width 100, left shift
      // 65 and right shift 1 give width 34, right space 1 and a lack of 6. The width becomes 40
      // and the left edge moves back by 5 to 60, so the right edge lands at 100.
      var get = innerRectangle.width * 0.4;
      if (innerRect.width < get)
      {
        var rightSpace = innerRectangle.right - innerRect.right;
        var lackWidth = get - innerRect.width;
        innerRect.width = get;
        if (rightSpace <= lackWidth)
        {
          innerRect.left -= lackWidth - rightSpace;
        }
      }

      // Uses the interval from the trimmed width for the measuring pass below.
      var axisInterval = this._getParallelAxisInterval(innerRect, axisViews);

      var maxTitleHeight = 0.0;
      var maxLeftLabelSpace = 0.0;
      var maxRightLabelSpace = 0.0;
      for (var i = 0; i < length; i += 1)
      {
        var coordinateSystemView = axisViews.get(i);
        // The last axis has no following gap, so it is measured with the space between the plot's
        // right edge and the outer right edge.
        var axisInterval2 = i == length - 1 ? innerRectangle.right - innerRect.right : axisInterval;
        var axisViewMetricsResult = coordinateSystemView._measure(render, new _Size(axisInterval2, innerRectangle.height));

        var titleView = coordinateSystemView._titleView();
        if (titleView != null)
        {
          // The outer titles may spread into the side margin plus half an interval. Middle titles
          // use the title height the axis reported for one interval.
          if (i == 0)
          {
            var titleDesiredSize = titleView._measure(render, new _Size((innerRect.left - innerRectangle.left) + axisInterval / 2, innerRectangle.height));
            maxTitleHeight = _Utility._max(maxTitleHeight, titleDesiredSize._size.height);
          }
          else if (i == length - 1)
          {
            var titleDesiredSize = titleView._measure(render, new _Size((innerRectangle.right - innerRect.right) + axisInterval / 2, innerRectangle.height));
            maxTitleHeight = _Utility._max(maxTitleHeight, titleDesiredSize._size.height);
          }
          else
            maxTitleHeight = _Utility._max(maxTitleHeight, axisViewMetricsResult._titleSize.height);
        }

        var labelViews = coordinateSystemView._majorTickLabelViews();
        var majorTickLabelViewsLength = labelViews.Count;
        var labels = coordinateSystemView._labels();
        if (majorTickLabelViewsLength > 0)
        {
          if (labels != AxisPosition._none)
          {
            // A missing label angle counts as 0.
            var angle = coordinateSystemView._getCorrectAngle() is double _value ? _value : 0;
            var reversed = coordinateSystemView._scaleModel._getReversed();
            bool isToTop;
            // Labels on the opposite side never count as facing the top; otherwise that depends on
            // whether the axis sits in the near position.
            if (labels == AxisPosition._opposite)
            {
              isToTop = false;
            }
            else
            {
              isToTop = (int)coordinateSystemView._position() == (int)AxisPosition._near;
            }
            // Which tick label lies at each end depends on whether the scale is reversed.
            // Unreversed, the last tick label feeds the left space and the first tick label feeds
            // the right space.
            var firstLabelView = (reversed ? labelViews.get(0) : labelViews.get(majorTickLabelViewsLength - 1));
            var lastLabelView = (reversed ? labelViews.get(majorTickLabelViewsLength - 1) : labelViews.get(0));

            var firstLabelShift = coordinateSystemView._measureLabelSize(render, new _Size(axisInterval2, innerRectangle.height), firstLabelView);
            var lastLabelShift = coordinateSystemView._measureLabelSize(render, new _Size(axisInterval2, innerRectangle.height), lastLabelView);

            {
              // Unrotated labels overhang by half their height, and labels at 18° or more, or at
              // -91° or less, by half their width. Between those, the overhang is the sine of the
              // angle times the width or the cosine times the height. Which one applies to which
              // end depends on whether the sign of the angle matches the top-facing flag.
              if (angle == 0)
              {
                maxLeftLabelSpace = _Utility._max(maxLeftLabelSpace, firstLabelShift.height / 2);
                maxRightLabelSpace = _Utility._max(maxRightLabelSpace, lastLabelShift.height / 2);
              }
              else if (angle >= 18 || angle <= (-91))
              {
                maxLeftLabelSpace = _Utility._max(maxLeftLabelSpace, firstLabelShift.width / 2);
                maxRightLabelSpace = _Utility._max(maxRightLabelSpace, lastLabelShift.width / 2);
              }
              else
              {
                maxLeftLabelSpace = _Utility._max(maxLeftLabelSpace,
                  ((angle > 0) == isToTop ? Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * firstLabelShift.width : Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * firstLabelShift.height)
                );
                maxRightLabelSpace = _Utility._max(maxRightLabelSpace,
                  ((angle > 0) == isToTop ? Math.cos(_Utility._degreeToRadian(Math.abs(angle))) * lastLabelShift.height : Math.sin(_Utility._degreeToRadian(Math.abs(angle))) * lastLabelShift.width)
                );
              }
            }
          }
        }
      }

      // The plot keeps at least 40% of the outer height; the constant 15 is the gap reserved
      // between plot and title band.
      var titleMinSize = innerRectangle.height * 0.4;
      var axisTitlePosition = _XyParallelCoordinateSystemViewLayoutConstants._titleGap;

      double totalXLabelHigh;
      // With titles at the start, the title band is taken from the top, and the right label
      // overhang is also taken off the height.
      if (titlePosition == global::GrapeCity.DataVisualization.Options.TitlePosition.Start)
      {
        totalXLabelHigh = maxTitleHeight + axisTitlePosition;

        innerRect.top += totalXLabelHigh;
        innerRect.height -= maxRightLabelSpace;
        innerRect.height -= totalXLabelHigh;

        // Restoring the minimum height grows the rectangle upward by the deficit, but never above
        // the outer top.
        if (innerRect.height < titleMinSize)
        {
          var createTopMoreSpace = titleMinSize - innerRect.height;
          innerRect.height = titleMinSize;
          innerRect.top = _Utility._max(innerRectangle.top, innerRect.top - createTopMoreSpace);
        }
      }
      else
      {
        // With titles at the end, the top is pushed down by the left label overhang and the title
        // band is taken off the bottom. A restored minimum height that overflows the outer bottom
        // is shifted up by the overflow.
        var totalYLabelWidth = maxLeftLabelSpace;
        totalXLabelHigh = maxTitleHeight + axisTitlePosition;

        innerRect.top += totalYLabelWidth;
        innerRect.height -= totalYLabelWidth;
        innerRect.height -= totalXLabelHigh;

        if (innerRect.height < titleMinSize)
        {
          innerRect.height = titleMinSize;
          if (innerRect.bottom > innerRectangle.bottom)
          {
            var createBottomMoreSpace = innerRect.bottom - innerRectangle.bottom;
            innerRect.top -= createBottomMoreSpace;
          }
        }
      }

      {
        // An explicit plots margin rectangle wins; the minimum inner size applies only when there
        // is no margin rectangle.
        if (_plotsMarginRectangle != null)
        {
          this._applyPlotsMarginRectangle(innerRect, _plotsMarginRectangle);
        }
        else if (minInnerPlotAreaSize != null)
        {
          this._applyMinInnerPlots(innerRect, minInnerPlotAreaSize, innerRectangle);
        }
      }

      // Axes are measured again only if margins or the minimum size changed the interval, this
      // time with the final plot height.
      var _tempAxisInterval = this._getParallelAxisInterval(innerRect, axisViews);
      if (_tempAxisInterval != axisInterval)
      {
        for (var i = 0; i < length; i += 1)
        {
          var coordinateSystemView = axisViews.get(i);
          var axisInterval2 = i == length - 1 ? innerRectangle.right - innerRect.right : _tempAxisInterval;
          coordinateSystemView._measure(render, new _Size(axisInterval2, innerRect.height));
        }
      }

      for (var i = 0; i < length; i += 1)
      {
        var coordinateSystemView = axisViews.get(i);
        var titleView = coordinateSystemView._titleView();
        if (titleView != null)
        {
          // Titles get the space between the plot and the outer edge on their side, less the
          // configured title gap.
          var titleInterval = titlePosition == global::GrapeCity.DataVisualization.Options.TitlePosition.Start ? innerRect.top - innerRectangle.top - titleGap : innerRectangle.bottom - innerRect.bottom - titleGap;
          if (i == 0)
          {
            titleView._measure(render, new _Size((innerRect.left - innerRectangle.left) + _tempAxisInterval / 2, titleInterval));
          }
          else if (i == length - 1)
          {
            titleView._measure(render, new _Size((innerRectangle.right - innerRect.right) + _tempAxisInterval / 2, titleInterval));
          }
          else
          {
            titleView._measure(render, new _Size(_tempAxisInterval, titleInterval));
          }
        }
      }

      return innerRect;
    }

    /// <summary>
    /// Grows the rectangle to the minimum size in place. Extra width is added in full while the
    /// left edge moves left, but not past the initial left. Extra height grows downward when it
    /// fits. Otherwise, for example bottom 90, outer bottom 100 and a deficit of 25, the top moves
    /// up 15 and the bottom lands at 100.
    /// </summary>
    private void _applyMinInnerPlots(IRectangle value, ISize minSize, IRectangle initialRect)
    {
      var finalPlotsMinSize = minSize;

      if (value.width < finalPlotsMinSize.width)
      {
        var tempWidth = finalPlotsMinSize.width - value.width;
        value.left = _Utility._max(initialRect.left, value.left - tempWidth);
        value.width += tempWidth;
      }
      if (value.height < finalPlotsMinSize.height)
      {
        var tempHeight = finalPlotsMinSize.height - value.height;
        if (value.bottom + tempHeight <= initialRect.bottom)
        {
          value.height += tempHeight;
        }
        else
        {
          var usedBottomSpace = initialRect.bottom - value.bottom;
          value.top -= tempHeight - usedBottomSpace;
          value.height += tempHeight;
        }
      }
    }

    /// <summary>
    /// Reads title position (default Start) and title gap (default 15) from the parallel axis
    /// option and gathers the axis views in traversal order. It computes the plot rectangle, then
    /// gives each axis its slot and its title band. The returned result uses the plot rectangle for
    /// both of its rectangles.
    /// </summary>
    protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(IXyParallelCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle innerRectangle)
    {
      var definition = (IParallelCoordinateSystemDefinition)coordinateSystemView._getDefinition();
      var _inputParallelAxisOption = definition._getParallelAxisOption();
      var _titlePosition = _inputParallelAxisOption != null ? _inputParallelAxisOption.titlePosition : global::GrapeCity.DataVisualization.Options.TitlePosition.Start;
      var titleGap = _inputParallelAxisOption != null && _inputParallelAxisOption.titleGap is double _inputTitleGap ? _inputTitleGap : _XyParallelCoordinateSystemViewLayoutConstants._titleGap;
      var axisViews = new List<ILineParallelAxisView>();
      coordinateSystemView._traverseAxisView<ITraverseContext>(delegate (IParallelAxisView view, ITraverseContext traverseContext) { axisViews.push((ILineParallelAxisView)view); }, null);
      var parallelAxisViewCount = axisViews.Count;
      // With zero or one axis no interval exists, so an empty result is returned before the
      // overlap flag is set.
      if (parallelAxisViewCount <= 1)
      {
        return new _CoordinateSystemLayoutResult(null, null);
      }
      // The overlap flag stays on only while these axes and titles are laid out.
      context._checkOverlap = true;
      var minInnerSize = definition._plotAreaOption.innerMinSize;
      var minInnerPlotAreaSize = this._calculateMinSizeValue(innerRectangle, minInnerSize);

      var _plotsMarginRectangle = context._plotsMarginRectangle;

      var innerRect = this._autoCalculateLayoutRectWithTitle(innerRectangle, render, axisViews, _titlePosition, titleGap, _plotsMarginRectangle, minInnerPlotAreaSize);

      {
        var _axisInterval = this._getParallelAxisInterval(innerRect, axisViews);
        var _xs = innerRect.left;

        for (var i = 0; i < parallelAxisViewCount; i += 1)
        {
          // Axis i stands at left + i × interval. Each slot reaches the next axis, and the last
          // slot reaches the outer right edge; with plot left 20, width 300, four axes and outer
          // right 400, the axes stand at 20, 120, 220 and 320, and the last slot is 80 wide.
          var _xt = _xs + (i * _axisInterval);
          var _dx = i == parallelAxisViewCount - 1 ? innerRectangle.right - _xt : _axisInterval;
          double _xh;
          double _xd;
          // Title bands are centred on their axis and are one interval wide. The first band starts
          // at the outer left edge, and the last band extends to the outer right edge. In the
          // example above these are 0..70 and 270..400.
          if (i == 0)
          {
            _xh = innerRect.left - innerRectangle.left + _axisInterval / 2;
            _xd = innerRectangle.left;
          }
          else if (i == parallelAxisViewCount - 1)
          {
            _xh = innerRectangle.right - innerRect.right + _axisInterval / 2;
            _xd = _xt - (_axisInterval / 2);
          }
          else
          {
            _xh = _axisInterval;
            _xd = _xt - (_axisInterval / 2);
          }
          IRectangle _w;
          if (_titlePosition == global::GrapeCity.DataVisualization.Options.TitlePosition.Start)
          {
            _w = new _Rectangle(_xt, innerRect.top, _dx, innerRect.height);
            var _yx = _w.top - titleGap - innerRectangle.top;
            var _ae = new _Rectangle(_xd, innerRectangle.top, _xh, _yx);
            var _xe = _w;
            var coordinateSystemView_ = axisViews.get(i);
            // The scale range runs from the slot's bottom to its top pixel coordinate.
            coordinateSystemView_._scaleModel._setRange(new List<double>() { _xe.bottom, _xe.top });
            // The plot rectangle is exposed on the context only for the duration of this axis's
            // layout and is cleared right after.
            context._lineCartesianCoordinateSystemContent = innerRect;

            // The axis is laid out in a rectangle whose width and height are swapped, so its
            // length is the plot height.
            var _ae_ = new _Rectangle(_xe.left, _xe.top, _xe.height, _xe.width);

            coordinateSystemView_._layout(render, _ae_, context);

            context._lineCartesianCoordinateSystemContent = null;
            var titleView = coordinateSystemView_._titleView();
            if (titleView != null)
            {
              titleView._layout(render, _ae, context);
            }
          }
          else
          {
            _w = new _Rectangle(_xt, innerRect.top, _dx, innerRect.height);
            // End titles sit below the plot, from the axis bottom plus the gap down to the outer
            // bottom.
            var _ye = innerRectangle.bottom - (_w.bottom + titleGap);
            var _xe = _w;
            var _ae = new _Rectangle(_xd, _xe.bottom + titleGap, _xh, _ye);
            var coordinateSystemView_ = axisViews.get(i);
            coordinateSystemView_._scaleModel._setRange(new List<double>() { _xe.bottom, _xe.top });

            context._lineCartesianCoordinateSystemContent = innerRect;
            var _ae_ = new _Rectangle(_xe.left, _xe.top, _xe.height, _xe.width);

            coordinateSystemView_._layout(render, _ae_, context);
            context._lineCartesianCoordinateSystemContent = null;
            var titleView = coordinateSystemView_._titleView();
            if (titleView != null)
            {
              titleView._layout(render, _ae, context);
            }
          }
        }
      }
      context._checkOverlap = false;

      return new _CoordinateSystemLayoutResult(innerRect, innerRect);
    }

    /// <summary>
    /// Accepts a view only when it is a parallel coordinate system view whose definition type is
    /// "deprecated". Even then, the as-cast gives null if the view is not an
    /// IXyParallelCoordinateSystemView.
    /// </summary>
    protected override IXyParallelCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
    {
      if (view is IParallelCoordinateSystemView parallelCoordinateSystemView)
      {
        if (view._getDefinition()._getType() == "deprecated")
        {
          return view as IXyParallelCoordinateSystemView;
        }
      }
      return null;
    }
  }

  /**
   * @private
   */
  public class _XyParallelCoordinateSystemViewLayoutConstants
  {
    /// <summary>
    /// This default title gap is also the fixed gap added to the title band when the plot rectangle
    /// is trimmed.
    /// </summary>
    public const double _titleGap = 5.0 * 3;

    public const double _minInnerPlotAreaWidthOrHeight = 0.25;
  }

  /**
   * @private
   */
  public class _VerticalXyParallelCoordinateSystemView : _BaseParallelCoordinateSystemView<ILineParallelAxisView>, IXyParallelCoordinateSystemView
  {
    public _VerticalXyParallelCoordinateSystemView(
      ILayoutView ownerView,
      IParallelCoordinateSystemDefinition coordinateSystemDefinition
    ) : base(ownerView, coordinateSystemDefinition)
    {
    }

    /// <summary>
    /// A policy built from the plugins takes precedence; otherwise the vertical default policy
    /// above is used.
    /// </summary>
    protected override ICoordinateSystemViewLayoutPolicy _getLayoutPolicy()
    {
      var plugins = this._definition._plotAreaOption.plugins;

      var pluginCollection = this._definition._pluginCollection;
      var coordinateSystemLayoutPolicy = _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection._defaultBuildInCoordinateSystemLayoutBuilderCollection()._coordinateSystemLayoutPolicy(this, plugins, pluginCollection);
      if (coordinateSystemLayoutPolicy != null)
      {
        return coordinateSystemLayoutPolicy;
      }

      return new _DefaultVerticalXyParallelCoordinateSystemViewLayoutPolicy();
    }

    /// <summary>
    /// This matches the horizontal view, except that only vertically oriented line parallel axis
    /// views are returned; every other outcome yields null.
    /// </summary>
    protected override ILineParallelAxisView _createAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
    {
      if (axisDefinition.queryInterface("IAxisViewBuilder") is IAxisViewBuilder axisViewBuilder)
      {
        var axisView = axisViewBuilder.buildAxisView(coordinateSystemView, axisDefinition);
        if (axisView != null && axisView is ILineParallelAxisView lineParallelAxisView)
        {
          if (axisView._getDefinition()._orientation == global::GrapeCity.DataVisualization.Chart.Orientation.Vertical)
          {
            return lineParallelAxisView;
          }
        }

        return null;
      }

      return null;
    }
  }
}
