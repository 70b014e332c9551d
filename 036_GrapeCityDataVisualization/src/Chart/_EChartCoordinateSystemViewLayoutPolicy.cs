/*
 * Lays out an XY cartesian coordinate system inside a given rectangle. It resolves the padding
 * option into pixels and shrinks the rectangle by it to get the content area. It points every axis
 * scale at the plot area, then lays out the vertical axes and after them the horizontal ones. Each
 * axis that has no crossing origin is stacked outward from the content area, and it uses up the
 * padding as it goes. The padding object is shared and changed by each axis layout call, so the
 * order of the calls decides where each axis ends up. The result pairs the plot rectangle with the
 * whole content rectangle.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

    public class
        _EChartXyCartesianCoordinateSystemViewLayoutPolicy : _BaseCoordinateSystemViewLayoutPolicy<
            IXyCartesianCoordinateSystemView>
    {

        /// <summary>
        /// May be null. The layout method then uses zero pixel padding on all four sides.
        /// </summary>
        private readonly ICoordinateSystemLayoutOption _option;

        public _EChartXyCartesianCoordinateSystemViewLayoutPolicy(
            ICoordinateSystemLayoutOption layoutOption)
        {
            _option = layoutOption;
        }

        /// <summary>
        /// Accepts only a view that implements both the cartesian and the XY cartesian interfaces
        /// and returns null for anything else.
        /// </summary>
        protected override IXyCartesianCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
        {
            if (view is ICartesianCoordinateSystemView && view is IXyCartesianCoordinateSystemView)
            {
                return view as IXyCartesianCoordinateSystemView;
            }

            return null;
        }

        protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(
            IXyCartesianCoordinateSystemView coordinateSystemView, IRender render,
            IRenderContext context, IRectangle rectangle)
        {
            // The first entry of each list is used as the base axis for the other direction, so
            // origin crossing is measured against it.
            List<ILineAxisView> baseAxisVs = coordinateSystemView._getHorizontalAxisViews().asArray<ILineAxisView>();
            List<ILineAxisView> verticalBaseAxisVs = coordinateSystemView._getVerticalAxisViews().asArray<ILineAxisView>();
            IPaddingOption paddingOption = _option != null ? _option.padding : null;
            if (paddingOption == null)
            {
                paddingOption = new _CoordinateSystemPaddingOption(null, null);
                paddingOption.left = _ValueOptionExtension._pixelValueOption(0);
                paddingOption.right = _ValueOptionExtension._pixelValueOption(0);
                paddingOption.top = _ValueOptionExtension._pixelValueOption(0);
                paddingOption.bottom = _ValueOptionExtension._pixelValueOption(0);
            }

            // Left and right percentages scale by the rectangle width and top and bottom by its
            // height. For example, left 0.1 on a width of 500 gives 50. Pixel values pass through
            // unchanged.
            var padding = new _Padding(
                paddingOption.left.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage
                    ? rectangle.width * paddingOption.left.value
                    : paddingOption.left.value,
                paddingOption.top.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage
                    ? rectangle.height * paddingOption.top.value
                    : paddingOption.top.value,
                paddingOption.right.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage
                    ? rectangle.width * paddingOption.right.value
                    : paddingOption.right.value,
                paddingOption.bottom.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage
                    ? rectangle.height * paddingOption.bottom.value
                    : paddingOption.bottom.value);
            IRectangle layoutRect = this._calcLayoutRect(rectangle, padding);
            IRectangle whole = null;
            IRectangle plotRect = null;
            // When scrolling, the plot area is the content size divided by the view sizes. For
            // example, a width of 600 with a horizontal view size of 0.5 gives 1200. The axes span
            // this panel while the whole rectangle stays at the content area.
            if (coordinateSystemView._canScroll())
            {
                IRectangle scrollPanelRect = new _Rectangle(layoutRect.left, layoutRect.top,
                    layoutRect.width / coordinateSystemView._horizontalViewSize,
                    layoutRect.height / coordinateSystemView._verticalViewSize);
                whole = layoutRect;
                // Ranges are set before any axis is laid out, because axis layout can read the
                // base axis scale to place an origin.
                this._setAxisRange(coordinateSystemView, rectangle, scrollPanelRect, render, true);
                plotRect = scrollPanelRect;
            }
            else
            {
                this._setAxisRange(coordinateSystemView, rectangle, layoutRect, render, true);
                whole = layoutRect;
                plotRect = layoutRect;
            }

            // Vertical axes come first, so their left and right padding use is already applied
            // when the horizontal axes recompute the padded rectangle.
            foreach (ILineAxisView verticalAxisView in verticalBaseAxisVs)
            {
                // The argument order matters here. The scroll panel or content rectangle goes in
                // as plotLogicRect, and the content rectangle goes in as plotRect.
                _layoutVerticalAxisView(verticalAxisView, render, rectangle, context, padding, plotRect, layoutRect,
                    baseAxisVs.get(0));
            }

            foreach (ILineAxisView horizontalAxisView in baseAxisVs)
            {
                _layoutHorizontalAxisView(horizontalAxisView, render, rectangle, context, padding, plotRect, layoutRect,
                    verticalBaseAxisVs.get(0));
            }

            return new _CoordinateSystemLayoutResult(plotRect, whole);
        }

        /// <summary>
        /// Both calls in this class pass true, which selects _setRange. The range runs from the
        /// rectangle's bottom to its top.
        /// </summary>
        protected void _setVerticalAxisRange(ILineAxisView verticalAxisView, IRectangle plotLogicRect, bool scaleDirty)
        {
            if (scaleDirty)
            {
                verticalAxisView._scaleModel._setRange(new List<double> {plotLogicRect.bottom, plotLogicRect.top});
            }
            else
            {
                verticalAxisView._scaleModel._internalSetRange(new List<double> {plotLogicRect.bottom, plotLogicRect.top});
            }
        }

        /// <summary>
        /// Virtual so that subclasses can map horizontal scales differently. It maps left to right,
        /// and scaleDirty picks _setRange over _internalSetRange.
        /// </summary>
        protected virtual void _setHorizontalAxisRange(ILineAxisView horizontalAxisView, IRectangle plotLogicRect, bool scaleDirty)
        {
            if (scaleDirty)
            {
                horizontalAxisView._scaleModel._setRange(new List<double> {plotLogicRect.left, plotLogicRect.right});
            }
            else
            {
                horizontalAxisView._scaleModel._internalSetRange(new List<double>
                    {plotLogicRect.left, plotLogicRect.right});
            }
        }

        /// <summary>
        /// Insets the rectangle by the padding. If the padding on an axis is larger than the size,
        /// that size is clamped to zero and the origin moves back by a twelfth of the overflow. For
        /// example, width 100 with left and right padding of 62 each gives -24, so x moves left by
        /// 2 and the width becomes 0.
        /// </summary>
        protected IRectangle _calcLayoutRect(IRectangle rectangle, IPadding padding)
        {
            double contentX = rectangle.left + padding._getLeft();
            double contentY;
            double contentWidth = rectangle.width - padding._getLeft() - padding._getRight();
            if (contentWidth < 0)
            {
                contentX -= (-1) * (contentWidth / 12);
                contentWidth = 0;
            }

            contentY = rectangle.top + padding._getTop();
            double contentHeight = rectangle.height - padding._getTop() - padding._getBottom();
            if (contentHeight < 0)
            {
                contentY -= (-1) * (contentHeight / 12);
                contentHeight = 0;
            }

            return new _Rectangle(contentX, contentY, contentWidth, contentHeight);
        }

        /// <summary>
        /// Puts one horizontal axis either at the crossing origin or just outside the padded
        /// content area, and passes the axis its rectangle and context for layout.
        /// </summary>
        protected virtual void _layoutHorizontalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle,
            IRenderContext context, _Padding padding, IRectangle plotLogicRect, IRectangle plotRect,
            ILineAxisView verticalBaseAxisView)
        {
            // The axis gets the full rectangle height to measure against, but only the plot width.
            _Size size = new _Size(plotLogicRect.width, rectangle.height);
            List<double> heights = this._getHorizontalAxisViewHeight(axisView, size, render);
            double height = heights.get(0);
            double heightOfOtherSide = heights.get(1);
            Position viewPosition = axisView.getViewPosition();
            Position labelPosition = axisView.getLabelPosition();
            double? actualOrigin = axisView._getAcutalOrigin();
            bool hasOtherSide = axisView._hasOtherSide();
            // The padded rectangle is recomputed from the shared padding, so it already reflects
            // every axis placed before this one.
            IRectangle updatedPaddingRect = _calcLayoutRect(rectangle, padding);
            double? actualOriginX = null;
            // The origin is turned into a pixel position with the vertical base axis scale. If
            // there is no origin or no base axis, the axis is stacked at the edge instead.
            if (actualOrigin != null && verticalBaseAxisView != null)
            {
                actualOriginX = verticalBaseAxisView._scaleModel._value(actualOrigin);
            }

            _Rectangle axisRect = new _Rectangle(plotLogicRect.left, 0, plotLogicRect.width, height);
            _Rectangle otherSideRect = hasOtherSide
                ? new _Rectangle(plotLogicRect.left, 0, plotLogicRect.width, heightOfOtherSide)
                : null;
            // An axis placed at an origin does not use up padding, so the axes stacked at the
            // edges ignore it.
            if (actualOriginX != null)
            {
                if (viewPosition == Position.Top)
                {
                    axisRect.top = actualOriginX.Value - height;
                }
                else if (viewPosition == Position.Bottom)
                {
                    axisRect.top = actualOriginX.Value;
                }
            }
            else
            {
                if (viewPosition == Position.Top)
                {
                    // Stacking outward: lowering the top padding by the axis height moves the next
                    // top axis above this one. For example, with top padding 50, an axis of height
                    // 20 sits at 30 and the padding becomes 30.
                    axisRect.top = updatedPaddingRect.top - height;
                    padding._top = padding._top - height;
                }
                else if (viewPosition == Position.Bottom)
                {
                    axisRect.top = updatedPaddingRect.bottom;
                    padding._bottom = padding._bottom - height;
                }
            }

            // The other-side rectangle goes beyond the current padded edge on the label side and
            // uses up padding as well, so a later axis on that side sits outside it.
            if (otherSideRect != null)
            {
                if (labelPosition == Position.Top)
                {
                    otherSideRect.top = updatedPaddingRect.top - heightOfOtherSide;
                    padding._top = padding._top - heightOfOtherSide;
                }
                else if (labelPosition == Position.Bottom)
                {
                    otherSideRect.top = updatedPaddingRect.bottom;
                    padding._bottom = padding._bottom - heightOfOtherSide;
                }
            }

            // The content rectangle and the other-side rectangle are put on the shared context
            // only for the duration of the _layout call and cleared afterwards, so that they do
            // not leak into the next axis.
            context._lineCartesianCoordinateSystemContent =
                new _Rectangle(plotLogicRect.left, plotLogicRect.top, plotLogicRect.width, plotRect.height);
            if (!(hasOtherSide))
            {
                axisView._layout(render, axisRect, context);
            }
            else
            {
                context._otherSideRect = otherSideRect;
                axisView._layout(render, axisRect, context);
                context._otherSideRect = null;
            }

            context._lineCartesianCoordinateSystemContent = null;
        }

        /// <summary>
        /// Mirrors the horizontal case on the left and right sides. The origin is resolved with the
        /// horizontal base axis scale, and padding is used up by the axis width.
        /// </summary>
        protected virtual void _layoutVerticalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle,
            IRenderContext context, _Padding padding, IRectangle plotLogicRect, IRectangle plotRect,
            ILineAxisView horizontalBaseAxisView)
        {
            // The axis gets the full rectangle width to measure against, but only the plot height.
            _Size size = new _Size(rectangle.width, plotLogicRect.height);
            List<double> widths = this._getVerticanAxisViewWidth(axisView, size, render);
            double width = widths.get(0);
            double widthOfOtherSide = widths.get(1);
            double? actualOrigin = axisView._getAcutalOrigin();
            Position viewPostion = axisView.getViewPosition();
            Position labelPosition = axisView.getLabelPosition();
            bool hasOtherSide = axisView._hasOtherSide();
            // The padded rectangle is recomputed from the shared padding, so it already reflects
            // every axis placed before this one.
            IRectangle updatedPaddingRect = this._calcLayoutRect(rectangle, padding);
            double? actualOriginY = null;
            if (actualOrigin != null && horizontalBaseAxisView != null)
            {
                actualOriginY = horizontalBaseAxisView._scaleModel._value(actualOrigin);
            }

            _Rectangle axisRect = new _Rectangle(0, plotLogicRect.top, plotLogicRect.height, width);
            _Rectangle otherSideRect = hasOtherSide
                ? new _Rectangle(0, plotLogicRect.top, plotLogicRect.height, widthOfOtherSide)
                : null;
            // An axis placed at an origin does not use up padding, so the axes stacked at the
            // edges ignore it.
            if (actualOriginY != null)
            {
                if (viewPostion == Position.Left)
                {
                    axisRect.left = actualOriginY.Value - width;
                }
                else if (viewPostion == Position.Right)
                {
                    axisRect.left = actualOriginY.Value;
                }
            }
            else
            {
                if (viewPostion == Position.Left)
                {
                    // Lowering the left padding by this width moves the next left axis further
                    // out, in the same way as the top stacking of the horizontal axes.
                    axisRect.left = updatedPaddingRect.left - width;
                    padding._left = padding._left - width;
                }
                else if (viewPostion == Position.Right)
                {
                    axisRect.left = updatedPaddingRect.right;
                    padding._right = padding._right - width;
                }
            }

            // The other-side rectangle goes beyond the current padded edge on the label side and
            // uses up padding as well, so a later axis on that side sits outside it.
            if (otherSideRect != null)
            {
                if (labelPosition == Position.Left)
                {
                    otherSideRect.left = updatedPaddingRect.left - widthOfOtherSide;
                    padding._left = padding._left - widthOfOtherSide;
                }
                else if (labelPosition == Position.Right)
                {
                    otherSideRect.left = updatedPaddingRect.right;
                    padding._right = padding._right - widthOfOtherSide;
                }
            }

            // The content rectangle and the other-side rectangle are put on the shared context
            // only for the duration of the _layout call and cleared afterwards.
            context._lineCartesianCoordinateSystemContent =
                new _Rectangle(plotLogicRect.left, plotLogicRect.top, plotRect.width, plotLogicRect.height);
            if (otherSideRect != null)
            {
                context._otherSideRect = otherSideRect;
                axisView._layout(render, axisRect, context);
                context._otherSideRect = null;
            }
            else
            {
                axisView._layout(render, axisRect, context);
            }

            context._lineCartesianCoordinateSystemContent = null;
        }

        /// <summary>
        /// Returns two values: the axis height, and the height of the other side. The second is 0
        /// when the axis has no other side.
        /// </summary>
        protected List<double> _getHorizontalAxisViewHeight(ILineAxisView hAxisView, ISize availableSize,
            IRender render)
        {
            double lablesHeight = 0;
            double suggestHeight = hAxisView._getSuggestHeight(availableSize.height);
            // The axis is measured within the suggested height. For example, a suggestion of 40
            // and a measured height of 55 give 40. A forced height then replaces that, and a
            // forced maximum caps the result, so 30 would give 30.
            var measureResult = hAxisView._measure(render, new _Size(availableSize.width, suggestHeight));
            double measureHeight = 0;
            // With an other side, only the line part counts toward the axis height, and the labels
            // are returned separately and left unclamped.
            if (hAxisView._hasOtherSide())
            {
                measureHeight = measureResult._linesSize.height > suggestHeight
                    ? suggestHeight
                    : measureResult._linesSize.height;
                lablesHeight = measureResult._lablesSize.height;
            }
            else
            {
                measureHeight = measureResult._size.height > suggestHeight ? suggestHeight : measureResult._size.height;
            }

            double? forceHeight = hAxisView._getForceHeight(availableSize.height);
            if (forceHeight != null)
            {
                measureHeight = forceHeight.Value;
            }

            double? forceMaxHeight = hAxisView._getForceMaxHeight(availableSize.height);
            if (forceMaxHeight != null && measureHeight > forceMaxHeight)
            {
                measureHeight = forceMaxHeight.Value;
            }

            return new List<double> {measureHeight, lablesHeight};
        }

        /// <summary>
        /// Returns two values: the axis width, and the width of the other side. The second is 0
        /// when the axis has no other side. The axis is measured within the suggested width, a
        /// forced width overrides the result, and a forced maximum caps it.
        /// </summary>
        protected List<double> _getVerticanAxisViewWidth(ILineAxisView vAxisView, ISize availableSize, IRender render)
        {
            double lablesWidth = 0;
            double suggestWidth = vAxisView._getSuggestWidth(availableSize.width);
            var measureResult = vAxisView._measure(render, new _Size(suggestWidth, availableSize.height));
            double measureWidth = 0;
            if (vAxisView._hasOtherSide())
            {
                measureWidth = measureResult._linesSize.height > suggestWidth
                    ? suggestWidth
                    : measureResult._linesSize.height;
                lablesWidth = measureResult._lablesSize.height;
            }
            else
            {
                measureWidth = measureResult._size.height > suggestWidth ? suggestWidth : measureResult._size.height;
            }

            double? forceWidth = vAxisView._getForceWidth(availableSize.width);
            if (forceWidth != null)
            {
                measureWidth = forceWidth.Value;
            }

            double? forceMaxWidth = vAxisView._getForceMaxWidth(availableSize.width);
            if (forceMaxWidth != null && measureWidth > forceMaxWidth)
            {
                measureWidth = forceMaxWidth.Value;
            }

            return new List<double> {measureWidth, lablesWidth};
        }

        /// <summary>
        /// Applies the same plot rectangle and the same scaleDirty flag to the scale of every
        /// vertical axis and every horizontal axis of the view. The views are cast to
        /// ILineAxisView.
        /// </summary>
        private void _setAxisRange(IXyCartesianCoordinateSystemView coordinateSystemView, IRectangle rectangle,
            IRectangle plotRect, IRender render, bool scaleDirty)
        {
            foreach (var verticalAxisView in coordinateSystemView._getVerticalAxisViews())
            {
                this._setVerticalAxisRange((ILineAxisView) verticalAxisView, plotRect, scaleDirty);
            }

            foreach (var horizontalAxisView in coordinateSystemView._getHorizontalAxisViews())
            {
                this._setHorizontalAxisRange((ILineAxisView) horizontalAxisView, plotRect, scaleDirty);
            }
        }
    }
}
