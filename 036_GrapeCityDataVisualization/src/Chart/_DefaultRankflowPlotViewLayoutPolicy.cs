/*
 * Lays out a rankflow plot inside a given rectangle. It measures the view and derives one shared
 * node size plus widths for the head, title and rank labels. It then splits the rectangle into a
 * header band for the plot and category titles, a left strip for per-flow labels, and a grid of
 * node cells. Each node's column comes from its category, and its vertical position comes from a
 * linear mapping of its value that _scaleValue performs. Option width, height and spacings replace
 * the measured or evenly spread defaults. Views are laid out in order: title, category titles,
 * then each flow's nodes, the flow, and its labels.
 */
using GrapeCity.DataVisualization.Options;
using System;
using System.Collections.Generic;
using static GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultRankflowPlotViewLayoutPolicy : IRankflowPlotViewLayoutPolicy
    {
        /// <summary>
        /// The class holds no instance fields, so this one shared instance carries no state between
        /// calls.
        /// </summary>
        public static readonly _DefaultRankflowPlotViewLayoutPolicy _defaultLayoutPolicy = new _DefaultRankflowPlotViewLayoutPolicy();

        public void _layoutRankflowPlotView(IRender render, IRectangle rectangle, IRenderContext context, IRankflowPlotView rankflowPlotView)
        {
            IParallelPlotDataModel parallelPlotDataModel = rankflowPlotView._getParallelPlotDataModel();

            IParallelCategoryValueModel[] categoryValues = parallelPlotDataModel._getCategoryValues();

            int col = categoryValues.Length;

            // With fewer than two category columns the method returns early, and no view gets a
            // rectangle.
            if (col <= 1)
            {
                return;
            }

            IRankflowPlotDefinition definition = (IRankflowPlotDefinition)rankflowPlotView._getDefinition();

            var row = parallelPlotDataModel._getSeriesList().Length;

            IRankflowOption option = definition._getRankflowOption();

            double? optionWidth = option == null ? null : option.width;
            double? optionHeight = option == null ? null : option.height;

            //对option 处理 
            var measureResult = rankflowPlotView._measure(render, new _Size(rectangle.width, rectangle.height));
            // Width and height start at zero and keep that value when nothing was measured and no
            // option was given.
            ISize nodeSize = new _Size(default, default);
            if (measureResult._maxNodeSize != null
                || measureResult._maxFlowTitleSize != null
                || measureResult._maxCategoryTitleSize != null
                || optionWidth != null)
            {
                // Missing sizes count as 0 here; for example, node 40, flow title 60, category
                // title 50 and no option width give a node width of 60.
                nodeSize.width =
                    max(
                        measureResult._maxNodeSize == null ? 0 : measureResult._maxNodeSize.width,
                        measureResult._maxFlowTitleSize == null ? 0 : measureResult._maxFlowTitleSize.width,
                        measureResult._maxCategoryTitleSize == null ? 0 : measureResult._maxCategoryTitleSize.width,
                        optionWidth == null ? 0 : optionWidth.Value
                        );
            }
            if (measureResult._maxNodeSize != null || measureResult._maxFlowTitleSize != null)
            {
                nodeSize.height = max(measureResult._maxNodeSize == null ? 0 : measureResult._maxNodeSize.height, measureResult._maxFlowTitleSize == null ? 0 : measureResult._maxFlowTitleSize.height);
            }
            // An option height replaces the measured height even when a measurement exists.
            if (optionHeight != null)
            {
                nodeSize.height = optionHeight.Value;
            }

            var _flowHeadSize = new _Size(measureResult._maxHeadRankSize == null ? 0 : measureResult._maxHeadRankSize.width, nodeSize.height);
            var _flowLeftSize = new _Size(measureResult._maxLeftRankSize == null ? 0 : measureResult._maxLeftRankSize.width, nodeSize.height);
            var _flowRightSize = new _Size(measureResult._maxRightRankSize == null ? 0 : measureResult._maxRightRankSize.width, nodeSize.height);
            // Every label size shares the node height; the flow title size stays 0×0 when no flow
            // title was measured.
            var _flowTitleSize = measureResult._maxFlowTitleSize == null ? new _Size(0, 0) : new _Size(nodeSize.width, nodeSize.height);

            // Setting _cancel at the end means only the first flow is inspected, and its text
            // options adjust the shared label sizes in place for every row.
            rankflowPlotView._traverseRankflowFlowView(new ITraverseViewCallBack<IRankflowFlowView, _TraverseContext>((flowView, traverseContext) =>
            {
                var headView = flowView._getFlowHeadRankView();

                if (headView != null)
                {
                    this._adjustLabelSize(_flowHeadSize, headView._getTextOption(), true);
                }

                var titleView = flowView._getFlowTitleView();
                if (titleView != null)
                {
                    var textOption = titleView._getTextOption();
                    double? maxWidth = textOption == null ? default(double?) : textOption.maxWidth;

                    // The title width is only ever narrowed to the text option's maxWidth, never
                    // widened.
                    if (maxWidth != null && _flowTitleSize.width > maxWidth.Value)
                    {
                        _flowTitleSize.width = maxWidth.Value;
                    }
                }

                var leftRankView = flowView._getFlowLeftRankView();
                if (leftRankView != null)
                {
                    this._adjustLabelSize(_flowLeftSize, leftRankView._getTextOption(), false);
                }
                var rightRankView = flowView._getFlowRightRankView();
                if (rightRankView != null)
                {
                    this._adjustLabelSize(_flowRightSize, rightRankView._getTextOption(), false);
                }

                traverseContext._cancel = true;

            }), new _TraverseContext());

            double titleHeight = measureResult._titleSize == null ? 0 : measureResult._titleSize.height;

            double maxCategoryTitleHeight = measureResult._maxCategoryTitleSize == null ? 0 : measureResult._maxCategoryTitleSize.height;

            // The header band is as tall as the taller of the plot title and the tallest category
            // title.
            var partitionSpace = max(titleHeight, maxCategoryTitleHeight);

            // 分区高度以及宽度
            var partitionSize = new _Size(nodeSize.width, partitionSpace);
            // 标题宽度

            var titleSize = new _Size(measureResult._titleSize == null ? 0 : measureResult._titleSize.width, partitionSpace);

            // 三种给的不全的情况
            if (measureResult._maxHeadRankSize != null || measureResult._maxFlowTitleSize != null)
            {
                // 标题的长度会被改写
                titleSize.width = _flowHeadSize.width + _flowTitleSize.width;
            }

            // 行间距默认设置值
            var rowSpace = option == null ? default(double?) : option.rowSpace;
            var separationSpace = option == null ? default(double?) : option.separationSpace;
            var columnSpace = option == null ? default(double?) : option.columnSpace;

            // 行间距
            double _rowSpace = rowSpace != null ? rowSpace.Value : (rectangle.height - partitionSpace - nodeSize.height * row) / (row + 1);
            // When no rowSpace is given, _rowSpace splits the height left after the header and all
            // node rows into row+1 gaps; for example, 500 − 40 − 4×60 = 220 spread over 5 gaps
            // gives 44 each. Without a separationSpace option, 35 is placed between the title
            // column and the plot area.
            var _flowSeparationSpace = separationSpace != null ? separationSpace.Value : 35;

            // For example, a node height of 32 gives a radius of 2.
            double _flowCornerRadius = nodeSize.height / 16;


            // The node area starts below the header band and one row gap.
            var switchPlotTop = partitionSpace + _rowSpace;
            // A bottom gap is reserved only when the gaps were derived; a fixed rowSpace adds
            // none.
            var switchPlotBottom = rowSpace != null ? 0 : _rowSpace;
            // switchPlotLeft is subtracted from the plot area's width, so it reserves room at the
            // right edge for right rank labels; switchPlotRight, built next, is the left offset.
            var switchPlotLeft = _flowRightSize.width > 0 ? _flowRightSize.width + _flowCornerRadius : 0;

            var switchPlotRight = 0.0;

            // The left offset adds the title column and separation, then the left rank labels and
            // corner radius.
            if (titleSize.width > 0)
            {
                switchPlotRight += titleSize.width;

                switchPlotRight += _flowSeparationSpace;
            }

            if (_flowLeftSize.width > 0)
            {
                switchPlotRight += _flowLeftSize.width + _flowCornerRadius;
            }

            // With a fixed columnSpace, the width is computed from content and can differ from the
            // rectangle; for example, offset 150, 3 columns of 80 and gap 20 give 150 + 40 + 240 =
            // 430.
            var plotViewWidth = columnSpace != null ? switchPlotRight + columnSpace.Value * (col - 1) + col * nodeSize.width + switchPlotLeft :
                                                                                                            rectangle.width;
            // With a fixed rowSpace, the height is the header plus each row's gap and node height;
            // otherwise it fills the rectangle.
            var plotViewHeight = rowSpace != null ? partitionSpace + row * rowSpace.Value + row * nodeSize.height : rectangle.height;


            // 每一条 plotArea的区域 -> 包括title
            var _switchPlotRectangle =
                     new _Rectangle(
                                    rectangle.left + switchPlotRight,
                                    rectangle.top + switchPlotTop,
                                    plotViewWidth - switchPlotRight - switchPlotLeft,
                                    plotViewHeight - switchPlotTop - switchPlotBottom);

            // Without a columnSpace option, the spare width is split among the col−1 gaps; for
            // example, a width of 400 with 3 nodes of 80 gives 80.
            double _columnSpace = columnSpace == null ? col == 1 ? 0 : (_switchPlotRectangle.width - col * nodeSize.width) / (col - 1) : (double)columnSpace;

            var rankflowTitleView = rankflowPlotView._getRankflowTitleView();
            if (rankflowTitleView != null)
            {
                // The plot title occupies the top-left corner, sized by the title column width and
                // the header height.
                var titleRect = new _Rectangle(rectangle.left, rectangle.top, titleSize.width, titleSize.height);
                rankflowTitleView._layout(render, titleRect, context);
            }

            // The first category title lines up with the first node column, so the traversal order
            // must match the category order.
            var _partitionAreaRectangle = new _Rectangle(_switchPlotRectangle.left, rectangle.top, partitionSize.width, partitionSize.height);

            rankflowPlotView._traverseRankflowCategoryTitleView(new ITraverseViewCallBack<IRankflowLabelView, _TraverseContext>((partitionView, traverseContext) =>
            {
                // 一旦重新赋值的时候
                partitionView._layout(render, _partitionAreaRectangle, context);

                // Each following title moves right by one node width plus one column gap, which
                // keeps it over its node column.
                _partitionAreaRectangle.left = _partitionAreaRectangle.right + _columnSpace;

                traverseContext._index = traverseContext._index + 1;

            }), new _TraverseContext());

            // This band spans the full plot width from the rectangle's left edge and serves as the
            // layout area for each flow.
            var _rowHeadRectangle = new _Rectangle(rectangle.left, _switchPlotRectangle.top, plotViewWidth, _switchPlotRectangle.height);

            // These are the two pixel positions that the value range maps onto; a single row uses
            // one row step as the span, and several rows stretch from the top to the bottom of the
            // band, inset by node height / 16.
            var _categoryTicks = row <= 1 ?
                                    new List<double>()
                                    {
                                        _rowHeadRectangle.top + nodeSize.height/16,
                                        _rowHeadRectangle.top + nodeSize.height/16 + _rowSpace + nodeSize.height,
                                    } :
                                    new List<double>()
                                    {
                                        _rowHeadRectangle.top + nodeSize.height/16,
                                        _rowHeadRectangle.bottom - nodeSize.height/16
                                    };

            // This is the value domain that matches the ticks; for example, with 4 rows and ticks
            // 100 and 400, a value of 3 maps to 300/3 × 2 + 100 = 300.
            var _categoryScale = row <= 1 ?
                                    new List<double>()
                                    {
                                        1, 16
                                    } :
                                    new List<double>()
                                    {
                                        1, row
                                    };

            // Nodes whose value is null or NaN get no rectangle and are not laid out.
            var nodeCallBack = new ITraverseViewCallBack<IRankflowNodeView, ITraverseContext>((nodeView, nodeContext) =>
            {
                var res = this._scaleValue(_categoryTicks, _categoryScale, nodeView._getValue()._value());
                if (res != null)
                {
                    var colIndex = TypeScript.ArrayExtension.indexOf(categoryValues, nodeView._getCategoryValue());

                    var left = _switchPlotRectangle.left + (nodeSize.width + _columnSpace) * colIndex;

                    // Subtracting the same inset that was added to the first tick places a node
                    // with value 1 at the band top.
                    var top = res.Value - nodeSize.height / 16;

                    nodeView._setRectangle(new _Rectangle(left, top, nodeSize.width, nodeSize.height));

                    nodeView._layout(render, context);
                }
            });

            rankflowPlotView._traverseRankflowFlowView(new ITraverseViewCallBack<IRankflowFlowView, ITraverseContext>((flowView, traverseContext) =>
            {
                // Nodes receive their rectangles before the flow's own layout runs.
                flowView._traverseNodeView(nodeCallBack, null);

                flowView._layout(render, _rowHeadRectangle, context);

                // The label row comes from the traversal index, not from node values; each step
                // adds one gap plus one node height.
                double y = _rowHeadRectangle.top + (_rowSpace + nodeSize.height) * traverseContext._index;

                var flowHeadView = flowView._getFlowHeadRankView();
                if (flowHeadView != null)
                {
                    var headRec = new _Rectangle(_rowHeadRectangle.left, y, _flowHeadSize.width, _flowHeadSize.height);
                    flowHeadView._layout(render, headRec, context);
                }

                var titleView = flowView._getFlowTitleView();

                if (titleView != null)
                {
                    // The flow title sits directly right of the head label.
                    var titleRect = new _Rectangle(_rowHeadRectangle.left + _flowHeadSize.width, y, _flowTitleSize.width, _flowTitleSize.height);
                    titleView._layout(render, titleRect, context);
                }
                var leftRankView = flowView._getFlowLeftRankView();

                if (leftRankView != null)
                {
                    // The left rank label ends just before the node area, with the corner radius
                    // as a gap.
                    var leftRankRect = new _Rectangle(
                                                        _switchPlotRectangle.left - _flowCornerRadius - _flowLeftSize.width,
                                                        y,
                                                        _flowLeftSize.width,
                                                        _flowLeftSize.height);
                    leftRankView._layout(render, leftRankRect, context);
                }

                var rightRankView = flowView._getFlowRightRankView();
                if (rightRankView != null)
                {
                    // The right rank label is flush with the band's right edge, inside the room
                    // reserved by switchPlotLeft.
                    var rightRankRect = new _Rectangle(_rowHeadRectangle.right - _flowRightSize.width, y, _flowRightSize.width, _flowRightSize.height);
                    rightRankView._layout(render, rightRankRect, context);
                }
                traverseContext._index = traverseContext._index + 1;

            }), new _TraverseContext());
        }

        /// <summary>
        /// Maps c linearly from the domain b[0]..b[1] onto a[0]..a[1]; a null or NaN input returns
        /// null so the caller skips the node.
        /// </summary>
        private double? _scaleValue(List<double> a, List<double> b, double? c)
        {
            if (c == null || double.IsNaN((c.Value)))
            {
                return null;
            }

            var d = a[0];
            var e = a[1];

            var f = b[0];
            var g = b[1];

            // When the domain has no width, the result is fixed at one sixteenth of the way along
            // the ticks.
            if (g == f)
            {
                return (e - d) / 16 + d;
            }

            return (e - d) / (g - f) * (c.Value - f) + d;
        }

        /// <summary>
        /// Rewrites a.width in place from a.height and the text option; c selects the head-label
        /// rule.
        /// </summary>
        private void _adjustLabelSize(ISize a, IRankflowPlotConfigTextOption b, bool c)
        {
            double? d = b == null ? default(double?) : b.width;
            double? e = b == null ? default(double?) : b.maxWidth;

            if (c)
            {
                // For a head label the width starts at max(height, 87) × 16, so a height of 20
                // gives 1392; an explicit width then replaces it, and maxWidth caps it.
                a.width = max(a.height, 87) * 16;
                if (d != null)
                {
                    a.width = d.Value;
                }
                if (e == null)
                    return;

                if (a.width > e.Value)
                {
                    a.width = e.Value;
                }
                return;
            }
            // Rank labels ignore the option width: for example, a height of 20 gives 87, which
            // maxWidth may lower.
            a.width = max(a.height, 87);
            if (e != null && a.width > e.Value)
            {
                a.width = e.Value;
            }
        }
    }
}
