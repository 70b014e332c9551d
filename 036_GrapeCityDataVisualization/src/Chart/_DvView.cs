/*
 * Builds and drives a chart's top-level view. The constructor turns the definition's config into
 * an optional header view, an optional footer view and a list of plot area views. _layout stores
 * the bounds and trims them by the border stroke and padding. It then puts the header at the top
 * and the footer at the bottom, and hands the space between them to the plot area layout. _render
 * draws the border and background, then the header, footer, plot areas and widget layer in that
 * order. Hit testing, data loading, querying and selection all fan out over the same plot area
 * list.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 表示图表的视图。
    /// </summary>
    public class _DvView : IDvView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IDisposable, IViewModel, IModel, IDvModel
    {
        /// <summary>
        /// Default style cache, built by _getDefaultStyle on its first call and returned unchanged
        /// by every later call.
        /// </summary>
        private IStyle bdr;
        /// <summary>
        /// Current bounds. It starts as _Rectangle.ReadOnlyRect and is replaced by a clone in
        /// _setRectangle, so it never shares an instance with a caller.
        /// </summary>
        private IRectangle bds;
        /// <summary>
        /// Widget layer, created on demand by _widgetLayer; while it is null, _renderInnerContent
        /// skips drawing it.
        /// </summary>
        private _WidgetLayer bdt;

        /// <summary>
        /// 设置或获取该视图的矩阵变换。
        /// </summary>
        public IMatrix _transform { get; set; }

        /// <summary>
        /// 获取或设置当前视图是否可见。
        /// </summary>
        public bool _visible { get; set; }

        /// <summary>
        /// 获取或设置当前视图z级。
        /// </summary>
        public int _zLevel { get; set; }

        /// <summary>
        /// 获取或设置当前视图z级中的z顺序。
        /// </summary>
        public int _zIndex { get; set; }

        /// <summary>
        /// 图表的定义。
        /// </summary>
        protected readonly IDvDefinition _definition;
        /// <summary>
        /// 图表标题文本视图。
        /// </summary>
        protected readonly IHeaderView _headerView;
        /// <summary>
        /// 图表注解文本视图。
        /// </summary>
        protected readonly IFooterView _footerView;
        /// <summary>
        /// dataviz的坐标层对象的集合。
        /// </summary>
        protected readonly List<IPlotAreaView> _plotAreaViews;

        /// <summary>
        /// 构造一个 <see cref="_DvView" />。
        /// </summary>
        public _DvView(IDvDefinition dvDefinition, IHeaderViewBuilderCallback headerViewBuilderCallback, IFooterViewBuilderCallback footerViewBuilderCallback)
        {
            // Start with no transform, visible, and z level and z index both zero.
            _transform = null;
            _visible = true;
            _zLevel = 0;
            _zIndex = 0;

            _definition = dvDefinition;
            // Until _layout or _setRectangle runs, _render and _hitTest see this initial
            // rectangle.
            bds = _Rectangle.ReadOnlyRect;

            // The header, footer and plot areas are built after _definition is assigned because
            // their factories read its config option and plot options.
            _headerView = _createViewHeader(_definition._dvConfigOption, headerViewBuilderCallback);
            _footerView = _createViewFooter(_definition._dvConfigOption, footerViewBuilderCallback);
            _plotAreaViews = _createViewPlotAreas(_definition._dvConfigOption.plotAreas, _definition._plotOptions);
        }

        /// <summary>
        /// 获取用于绘制的默认样式。
        /// </summary>
        /// <returns>用于图表绘制的默认样式。</returns>
        public IStyle _getDefaultStyle()
        {
            // Built once. Later calls return the same instance, so _applyStyle clones it before
            // applying to keep render changes out of the cache.
            if (bdr == null)
            {
                // Every style argument starts as null; the fields below then set steelblue stroke
                // and text, a transparent fill, zero stroke width and a 12px font.
                bdr = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                bdr.fontFamily = null;
                bdr.stroke = new _CssColor("steelblue");
                bdr.fill = new _CssColor("transparent");
                bdr.strokeWidth = 0;
                bdr.fontSize = "12px";
                bdr.textFill = "steelblue";
            }

            return bdr;
        }

        /// <summary>
        /// 将数据应用到当前视图和子级视图。
        /// </summary>
        public void _layoutData()
        {
            // The chart holds no data itself; each plot area applies its own, in list order.
            foreach (var plotAreaView in _plotAreaViews)
            {
                plotAreaView._layoutData();
            }
        }

        /// <summary>
        /// 获取数据视图图表中的配置。
        /// </summary>
        /// <returns>图表内部的空白配置。</returns>
        protected GrapeCity.DataVisualization.Options.IPaddingOption _paddings()
        {
            // May return null; every caller checks for null and then skips the padding step.
            return _definition._dvConfigOption.padding;
        }

        /// <summary>
        /// 对图表内容进行布局。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        /// <param name="rectangle">内容布局矩形。</param>
        /// <param name="context">呈现上下文。</param>
        protected void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The border style is applied inside a transform scope so its stroke width is readable
            // by _calculateInnerRectangle; restoreTransform then discards it before the inner
            // content applies its own style. The inner rectangle comes from the bounds stored by
            // _layout, so layout trims the same stroke and padding that _drawView trims when
            // drawing.
            render.beginTransform();
            _applyBorderStyle(render);
            rectangle = _calculateInnerRectangle(render, _getRectangle());
            render.restoreTransform();
            _layoutInnerContent(render, rectangle, context);
        }

        /// <summary>
        /// 绘制图表的内部内容。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        /// <param name="context">呈现上下文。</param>
        protected void _drawView(IRender render, IRenderContext context)
        {
            // Border and background styles share one transform scope, so their settings are
            // discarded together before the inner content draws.
            render.beginTransform();

            _applyBorderStyle(render);
            _applyBackgroundStyle(render);
            // Cloned so the inflate below does not shrink the stored bounds.
            var rectangle = _getRectangle().clone();

            // The border box is handled unless the fill is transparent and the stroke width is
            // absent or not positive. Otherwise the rectangle is pulled in by the stroke width so
            // inner content starts inside the border.
            if (!(_ColorUtility._isTransparent(render.fill) && (render.strokeWidth == null || render.strokeWidth <= 0)))
            {
                // Example: a stroke of 2 on a rectangle at 0,0 sized 100 by 50 draws at 1,1 sized
                // 98 by 48. This keeps the centred stroke inside the bounds.
                var strokeWidth = render.strokeWidth;
                var ld = (double)strokeWidth;
                // The box is drawn only on the pass for this view's z level, but the shrink below
                // happens on every pass so inner content keeps the same position.
                if (_zLevel == context._currentZLevel)
                {
                    render.drawRect(rectangle.left + ld / 2, rectangle.top + ld / 2, rectangle.width - ld, rectangle.height - ld, null, null);
                }
                rectangle.inflate(-ld, -ld);
            }
            render.restoreTransform();

            // Padding is subtracted side by side. Example: left 10 and right 10 on a width of 96
            // leave 76. This matches _calculateInnerRectangle, so drawing uses the area that
            // layout used.
            var paddings = _paddings();
            if (paddings != null)
            {
                rectangle = new _Rectangle(rectangle.left + paddings.left.value, rectangle.top + paddings.top.value, rectangle.width - paddings.left.value - paddings.right.value, rectangle.height - paddings.top.value - paddings.bottom.value);
            }

            _renderInnerContent(render, rectangle, context);
        }

        /// <summary>
        /// 图表的内部内容布局。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        /// <param name="rectangle">内容布局矩形。</param>
        /// <param name="context">呈现上下文。</param>
        protected void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The label lists are reset before children lay out so they collect fresh rectangles,
            // and they are reset again at the end so nothing carries over into rendering.
            context._headerLabels = new List<IRectangle>();
            context._footerLabels = new List<IRectangle>();
            {
                render.beginTransform();

                // Applies the default style, then the config style, then the text style, so header
                // and footer measurement uses the chart's text settings.
                _applyStyle(render);

                // Cloned so the clamping below leaves the caller's rectangle alone. Negative
                // sizes, such as padding larger than the bounds, are clamped to zero before
                // measuring.
                rectangle = rectangle.clone();

                if (rectangle.width < 0)
                    rectangle.width = 0;

                if (rectangle.height < 0)
                {
                    rectangle.height = 0;
                }

                // rest is the area still free; the header takes from its top, the footer from its
                // bottom, and the plot areas get what is left.
                var rest = rectangle.clone();
                if (_headerView != null)
                {
                    IRectangle headerRect = null;
                    // The header is measured against the whole content size and then centred
                    // horizontally. Example: rest width 400 and header width 120 give a left of
                    // rest.left + 140.
                    var headerLayout = _headerView._measure(render, new _Size(rectangle.width, rectangle.height));
                    {
                        headerRect = new _Rectangle(rest.left + (rest.width - headerLayout._size.width) / 2, rest.top, headerLayout._size.width, headerLayout._size.height);
                        _headerView._layout(render, headerRect, context);
                        // Moving the top down and reducing the height by the header height keeps
                        // rest's bottom edge in place.
                        rest.top += headerRect.height;
                    }
                    rest.height -= headerRect.height;
                }

                if (_footerView != null)
                {
                    // totalRect holds the footer's horizontal span; by default it is the full
                    // width of rest.
                    var totalRect = rest.clone();

                    double footerWidth = totalRect.width;
                    // This line runs only when a footer view exists, and _createViewFooter creates
                    // one only when the footer option is not null.
                    var footerWidthOption = _definition._dvConfigOption.footer.width;

                    var footerLayout = _footerView._measure(render, new _Size(rectangle.width, rectangle.height));

                    if (footerWidthOption != null)
                    {
                        // A measured type uses the measured text width only when its value is
                        // auto. A pixel type takes the value as is. A percent type treats the
                        // value as a fraction, so 0.5 of 400 gives 200.
                        if (footerWidthOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.measured)
                        {
                            if (_NativeExtension._equalWithEnum<GrapeCity.DataVisualization.Options.HeaderFooterWidthOptionType>(footerWidthOption.value, GrapeCity.DataVisualization.Options.HeaderFooterWidthOptionType.auto))
                            {
                                footerWidth = footerLayout._size.width;
                            }
                        }
                        else if (footerWidthOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.pixel)
                        {
                            footerWidth = footerWidthOption.value;
                        }
                        else if (footerWidthOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.percent)
                        {
                            footerWidth = footerWidthOption.value * totalRect.width;
                        }
                    }

                    // Only a narrower width is applied, and the footer is then centred. Example:
                    // width 200 in 400 adds 100 to the left. A wider value leaves the full width.
                    if (footerWidth < totalRect.width)
                    {
                        totalRect.left += (totalRect.width - footerWidth) / 2;
                        totalRect.width = footerWidth;
                    }

                    var footerHeightOption = _definition._dvConfigOption.footer.height;
                    var footerMaxHeightOption = _definition._dvConfigOption.footer.maxHeight;

                    // When maxHeight is set, the height option is ignored. maxHeight only caps the
                    // measured height and never raises it.
                    if (footerMaxHeightOption != null)
                    {
                        // The cap stays 20 when the maxHeight type is neither percent nor pixel. A
                        // percent type is taken against the whole content height, not rest, so 0.1
                        // of 500 gives 50.
                        double maxHeight = 20;
                        if (footerMaxHeightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.percent)
                        {
                            maxHeight = footerMaxHeightOption.value * rectangle.height;
                        }
                        else if (footerMaxHeightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.pixel)
                        {
                            maxHeight = footerMaxHeightOption.value;
                        }
                        if (footerLayout._size.height > maxHeight)
                        {
                            footerLayout._size.height = maxHeight;
                        }
                    }
                    else
                    {
                        // Without a maxHeight, a percent or pixel height replaces the measured
                        // height outright, up or down.
                        if (footerHeightOption != null)
                        {
                            if (footerHeightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.percent)
                            {
                                footerLayout._size.height = footerHeightOption.value * rectangle.height;
                            }
                            else if (footerHeightOption.type == GrapeCity.DataVisualization.Options.ValueOptionType.pixel)
                            {
                                footerLayout._size.height = footerHeightOption.value;
                            }
                        }
                    }

                    // A final clamp to the space left under the header, so the footer never
                    // overlaps it.
                    if (footerLayout._size.height > rest.height)
                    {
                        footerLayout._size.height = rest.height;
                    }

                    // The footer sits on the bottom edge of rest (top is rest.bottom minus its
                    // height). Reducing rest's height afterwards leaves only the area between the
                    // header and the footer.
                    _footerView._layout(render, new _Rectangle(totalRect.left, rest.bottom - footerLayout._size.height, totalRect.width, footerLayout._size.height), context);
                    rest.height -= footerLayout._size.height;
                }

                // _analyse places the plot area views inside rest according to the plotAreaLayout
                // option. Each view is then laid out in the rectangle it reports, so _analyse must
                // run before this loop.
                var plotAreaLayouts = new _PlotAreaLayout(_definition._dvConfigOption.plotAreaLayout);
                plotAreaLayouts._analyse(_plotAreaViews, rest);

                foreach (var ele in _plotAreaViews)
                {
                    ele._layout(render, ele._getRectangle(), context);
                }

                render.restoreTransform();

                context._footerLabels = new List<IRectangle>();
                context._headerLabels = new List<IRectangle>();

            }
        }

        /// <summary>
        /// 绘制图表的内部内容。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        /// <param name="rectangle">内容布局矩形。</param>
        /// <param name="context">呈现上下文。</param>
        protected void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The label lists are reset around rendering, just as around layout, so header and
            // footer labels from earlier passes are not reused.
            context._headerLabels = new List<IRectangle>();
            context._footerLabels = new List<IRectangle>();
            {
                render.beginTransform();

                // The chart's style is set before any child draws, so children inherit it unless
                // they override it.
                _applyStyle(render);

                // Draw order is header, footer, then plot areas; later draws cover earlier ones,
                // and _hitTest checks them in reverse order.
                IHeaderView headerView = _headerView;
                if (headerView != null)
                {
                    headerView._render(render, context);
                }

                IFooterView footerView = _footerView;
                if (footerView != null)
                {
                    footerView._render(render, context);
                }

                foreach (var ele in _plotAreaViews)
                {
                    ele._render(render, context);
                }

                render.restoreTransform();
            }

            context._footerLabels = new List<IRectangle>();
            context._headerLabels = new List<IRectangle>();

            // The widget layer is drawn last, after the transform scope closes, so it sits on top
            // of all chart content.
            if (bdt != null)
            {
                bdt.render(render);
            }
        }

        /// <summary>
        /// 应用样式。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        protected void _applyStyle(IRender render)
        {
            // The clone keeps style changes made through the render from reaching the cached
            // default.
            var defaultStyle = _StyleCloneMaker._styleCloneMaker._cloneOf(_getDefaultStyle());
            _StyleUtility._applyAllStyle(render, defaultStyle);
            _OptionUtility._applyStyleOption(render, _definition._dvConfigOption.style);
            _OptionUtility._applyTextStyleOption(render, _definition._dvConfigOption.textStyle);
        }

        /// <summary>
        /// 设置图表边框线样式。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        protected void _applyBorderStyle(IRender render)
        {
            // Applied in layers: the default border, then line settings from style, then from
            // dvStyle, so dvStyle wins where both are set.
            _StyleUtility._applyStyle(render, _ViewUtility._defaultBorderStyle());
            _OptionUtility._applyLineStyleFromStyleOption(render, _definition._dvConfigOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(render, _definition._dvConfigOption.dvStyle);
        }

        /// <summary>
        /// 设置图表背景样式。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        protected void _applyBackgroundStyle(IRender render)
        {
            // The fill is reset to none first so no earlier fill carries over. After that, style
            // and then dvStyle may set it, and the later one wins.
            _StyleUtility._applyFill(render, _CssColor._none());
            _OptionUtility._applyFillStyleFromStyleOption(render, _definition._dvConfigOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(render, _definition._dvConfigOption.dvStyle);
        }

        /// <summary>
        /// 计算图表内部矩形的大小。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        /// <param name="rectangle">矩形。</param>
        /// <returns>图表内部矩形的大小。</returns>
        protected IRectangle _calculateInnerRectangle(IRender render, IRectangle rectangle)
        {
            // The stroke width is subtracted only when present and positive. Padding follows,
            // mirroring the trimming in _drawView.
            var result = rectangle.clone();
            if (render.strokeWidth != null)
            {
                var space = 0.0;
                if (render.strokeWidth > space)
                {
                    var ld = (double)render.strokeWidth;
                    result.inflate(-ld, -ld);
                }
            }
            var paddings = _paddings();
            if (paddings != null)
            {
                result = new _Rectangle(result.left + paddings.left.value, result.top + paddings.top.value, result.width - paddings.left.value - paddings.right.value, result.height - paddings.top.value - paddings.bottom.value);
            }
            return result;
        }

        /// <summary>
        /// A header exists only when the header option and its title are non-null and the title is
        /// non-empty. A given callback replaces the default _HeaderView. Otherwise null is
        /// returned, which every use of _headerView checks for.
        /// </summary>
        private IHeaderView _createViewHeader(GrapeCity.DataVisualization.Options.IConfigOption configOption, IHeaderViewBuilderCallback callback)
        {
            if (configOption.header != null)
            {
                if (configOption.header.title != null)
                {
                    if (configOption.header.title.Length > 0)
                    {
                        if (callback == null)
                        {
                            IHeaderView headerView = new _HeaderView(this, configOption.header);
                            return headerView;
                        }
                        return callback(this, configOption.header);
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// Same rule as the header: a footer option with a non-empty title is required, and a given
        /// callback replaces the default _FooterView.
        /// </summary>
        private IFooterView _createViewFooter(GrapeCity.DataVisualization.Options.IConfigOption configOption, IFooterViewBuilderCallback callback)
        {
            if (configOption.footer != null)
            {
                if (configOption.footer.title != null)
                {
                    if (configOption.footer.title.Length > 0)
                    {
                        if (callback == null)
                        {
                            IFooterView footerView = new _FooterView(this, configOption.footer);
                            return footerView;
                        }
                        return callback(this, configOption.footer);
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// With explicit plot area options, each area gets a definition that sees every plot
        /// option. Without them, each plot option gets its own area at row i, column 0, so three
        /// plot options stack as rows 0, 1 and 2. Null views are dropped either way.
        /// </summary>
        private List<IPlotAreaView> _createViewPlotAreas(List<GrapeCity.DataVisualization.Options.IPlotAreaOption> plotAreaOptions, List<GrapeCity.DataVisualization.Options.IPlotOption> plotOptions)
        {
            List<IPlotAreaView> views = new List<IPlotAreaView>();
            if (plotAreaOptions != null && plotAreaOptions.Count > 0)
            {
                foreach (var plotAreaOption in plotAreaOptions)
                {
                    var view = _createPlotAreaView(_createPlotAreaDefinition(plotAreaOption, plotOptions));
                    if (view != null)
                    {
                        views.push(view);
                    }
                }
            }
            else
            {
                for (var i = 0; i < plotOptions.Count; i += 1)
                {
                    var plotAreaOption = new GrapeCity.DataVisualization.Options._PlotAreaOption(null, null);
                    plotAreaOption.row = i;
                    plotAreaOption.column = 0;
                    IPlotAreaView view = _createPlotAreaView(_createPlotAreaDefinition(plotAreaOption, new List<GrapeCity.DataVisualization.Options.IPlotOption>() { plotOptions.get(i) }));
                    if (view != null)
                    {
                        views.push(view);
                    }
                }//for i
            }
            return views;
        }

        /// <summary>
        /// 创建图表对象视图并调用回调完成事件。
        /// </summary>
        /// <param name="plotAreaDefinition">视图的定义。</param>
        /// <returns>图表对象视图。</returns>
        protected IPlotAreaView _createPlotAreaView(IPlotAreaDefinition plotAreaDefinition)
        {
            // The definition builds the view with this chart as its owner.
            return plotAreaDefinition._createView(this);
        }

        private IPlotAreaDefinition _createPlotAreaDefinition(GrapeCity.DataVisualization.Options.IPlotAreaOption plotAreaOption, List<GrapeCity.DataVisualization.Options.IPlotOption> plotOptions)
        {
            // The built-in builder collection produces the definition from the chart definition,
            // the area option, the plot options and the chart's plugins.
            return _BuildInPlotAreaDefinitionBuilderCollection._buildInPlotAreaDefinitionBuilders()._plotAreaDefinition(_definition, plotAreaOption, plotOptions, _definition._dvConfigOption.plugins, _definition._pluginCollection);
        }

        /// <summary>
        /// 获取图表的定义。
        /// </summary>
        /// <returns>图表的定义。</returns>
        public IDvDefinition _getDefinition()
        {
            return _definition;
        }

        /// <summary>
        /// 获取图表对象视图的集合。
        /// </summary>
        /// <returns>图表对象视图的集合。</returns>
        public List<IPlotAreaView> _getPlotAreaViews()
        {
            // Returns the live list, not a copy, so changes to it affect layout, rendering and hit
            // testing.
            return _plotAreaViews;
        }

        /// <summary>
        /// 如果参数是图表对象视图，则返回指定多图表对象视图集合中索引。
        /// </summary>
        /// <param name="plotAreaView">图表对象视图。</param>
        /// <returns>图表对象视图的索引。</returns>
        public int _indexOfPlotAreaView(IPlotAreaView plotAreaView)
        {
            return _plotAreaViews.indexOf(plotAreaView);
        }

        /// <summary>
        /// 遍历当前视图下的所有对象视图。
        /// </summary>
        /// <param name="callback">回调函数。</param>
        /// <param name="context">当前的上下文。</param>
        public void _traversePlotAreaView<TContext>(ITraverseViewCallBack<IPlotAreaView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            _TraverseViewUtility._traverseViewArray(callback, _plotAreaViews, context);
        }

        /// <summary>
        /// 递归当前视图下的IPlotAreaView子级视图查找绘图视图IPlotView并调用回调函数。
        /// </summary>
        /// <param name="callback">回调函数。</param>
        /// <param name="context">当前的上下文。</param>
        public void _traversePlotView<TContext>(ITraverseViewCallBack<IPlotView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            // Visits each plot area's layout views and their plot views. _cancel is checked before
            // every callback, so a callback that sets it ends the walk of the current plot area.
            this._traversePlotAreaView<TContext>((plotAreaView, traverseContext) =>
            {
                foreach (var ele in plotAreaView._getLayoutViews())
                {
                    foreach (var item in ele._findAllPlotViews())
                    {
                        if (traverseContext != null)
                        {
                            if (traverseContext._cancel)
                                return;
                        }
                        callback(item, traverseContext);
                    }
                }
            }, context);
        }

        /// <summary>
        /// 使用IDataSourceDictionary加载数据源数据。
        /// </summary>
        /// <param name="dataSources">数据源。</param>
        public void _loadDataSources(IDataSourceDictionary dataSources)
        {
            // Every plot area loads from the same dictionary, in list order.
            foreach (var ele in _plotAreaViews)
            {
                ele._loadDataSources(dataSources);
            }
        }

        /// <summary>
        /// 通过条件查询符合条件的IPointView。
        /// </summary>
        /// <param name="condition">查询的条件。</param>
        /// <returns>符合条件的IPointView集合。</returns>
        public List<IPointView> _query(string condition)
        {
            // Results are joined in plot area order, then plot view order. concat returns a new
            // list, which is assigned back each time.
            var result = new List<IPointView>();
            foreach (var item in _plotAreaViews)
            {
                foreach (var ele in item._getPlotViews())
                {
                    result = result.concat(ele._query(condition));
                }
            }
            return result;
        }

        /// <summary>
        /// 选中IRenderModel点集合中的点的一个额外处理。
        /// </summary>
        /// <param name="points">用于选中的点的集合。</param>
        /// <param name="additionalKind">选中操作的一个额外处理类型。</param>
        public void _select(List<IPointModel> points, string additionalKind = null)
        {
            // Replaces the selection instead of adding to it. A point is selected only when it
            // appears in points; every other point is deselected. additionalKind is set on every
            // point, so passing null clears it.
            foreach (var plotArea in plotAreas)
            {
                foreach (var plotsPane in plotArea.plotsPanes)
                {
                    foreach (var plot in plotsPane.plots)
                    {
                        foreach (var point in plot.points)
                        {
                            point.selected = points.indexOf(point) >= 0 ? true : false;
                            point.additionalKind = additionalKind;
                        }
                    }
                }
            }
            // Legends are updated only after every point has its new state, so they see the
            // complete selection.
            foreach (var plotArea in plotAreas)
            {
                _LegendUtility._updateLegendItemSelectedState(plotArea);
            }
        }

        /// <summary>
        /// 对图表进行布局。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        /// <param name="rectangle">布局矩形。</param>
        /// <param name="context">呈现上下文。</param>
        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The bounds are stored before layout because _layoutContent reads them through
            // _getRectangle.
            _setRectangle(rectangle);
            _layoutContent(render, rectangle, context);
        }

        /// <summary>
        /// 获取视图的矩形位置。
        /// </summary>
        /// <returns>绘制使用的IRectangle。</returns>
        public IRectangle _getRectangle()
        {
            return bds;
        }

        /// <summary>
        /// 设置视图的矩形位置。
        /// </summary>
        /// <param name="rectangle">IRectangle。</param>
        public void _setRectangle(IRectangle rectangle)
        {
            bds = rectangle.clone();
        }

        /// <summary>
        /// 图表呈现。
        /// </summary>
        /// <param name="render">绘制使用的IRender。</param>
        /// <param name="context">呈现上下文。</param>
        public void _render(IRender render, IRenderContext context)
        {
            // Nothing is drawn when the width or height is not positive or when the view is
            // hidden. The group applies _transform, so drawing inside uses view coordinates.
            var rectangle = _getRectangle();
            if (rectangle.width > 0 && rectangle.height > 0 && _isVisible())
            {
                render.drawGroup(null, null, _transform, (groupRender) =>
                {
                    _drawView(groupRender, context);
                });
            }
        }

        /// <summary>
        /// 判断视图是否被击中。
        /// </summary>
        /// <param name="point">击打的点。</param>
        /// <param name="currentZLevel">当前级。</param>
        /// <param name="prediction">约束条件。</param>
        /// <returns>返回HitTestResult实例。</returns>
        public HitTestResult _hitTest(GrapeCity.DataVisualization.Chart.IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // A missing rectangle is a miss. On this view's own z level, a point outside the
            // bounds is a miss. On other levels the bounds test is skipped so children on those
            // levels can still be hit.
            HitTestResult result = null;

            var rectangle = _getRectangle();
            if (rectangle == null || _zLevel == currentZLevel && !rectangle.contains(point))
                return null;

            // A reversed copy keeps the stored order while testing the last-drawn plot area first.
            // The footer and header follow, which is the reverse of draw order, so the topmost
            // element wins.
            foreach (var ele in _plotAreaViews.concat().reverse())
            {
                result = ele._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }

            if (_footerView != null)
            {
                result = _footerView._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }

            if (_headerView != null)
            {
                result = _headerView._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }

            // The chart itself counts as hit only on its own z level and only when prediction, if
            // given, accepts the result.
            if (_zLevel == currentZLevel)
            {
                result = new HitTestResult(point, this, this, GrapeCity.DataVisualization.Options.ElementType.dv, null);
                if (prediction != null)
                {
                    if (prediction == null || !prediction.predicate(result))
                    {
                        return null;
                    }
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// 创建或返回图表视图附带的元素层对象。
        /// </summary>
        /// <returns>图表视图附带的元素层对象。</returns>
        public _WidgetLayer _widgetLayer()
        {
            // Created on the first call; every later call returns the same layer.
            if (bdt == null)
            {
                bdt = new _WidgetLayer();
            }
            return bdt;
        }

        /// <summary>
        /// 获取拥有当前视图的视图。
        /// </summary>
        /// <returns>图表视图没有拥有者，始终返回null。</returns>
        public IView _getOwnerView()
        {
            // The chart is the top-level view, so it has no owner.
            return null;
        }

        /// <summary>
        /// 判断当前视图是否可见。
        /// </summary>
        /// <returns>当前视图是否可见。</returns>
        public bool _isVisible()
        {
            return _visible;
        }

        /// <summary>
        /// 释放所有图表对象视图。
        /// </summary>
        public virtual void dispose()
        {
            // Disposes each plot area view in list order.
            foreach (var ele in _plotAreaViews)
            {
                ele.dispose();
            }
        }

        /// <summary>
        /// 获取元素类型。
        /// </summary>
        public GrapeCity.DataVisualization.Options.ElementType type
        {
            get
            {
                // Always reports the dv element type, the same type _hitTest puts in its result.
                return GrapeCity.DataVisualization.Options.ElementType.dv;
            }
        }

        /// <summary>
        /// 获取父级模型，图表没有父级。
        /// </summary>
        public IViewModel parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 获取图表的配置。
        /// </summary>
        public GrapeCity.DataVisualization.Options.IConfigOption option
        {
            get
            {
                // Exposes the config held by the definition given to the constructor.
                return _definition._dvConfigOption;
            }
        }

        /// <summary>
        /// 获取图表标题模型。
        /// </summary>
        public IHeaderFooterModel header
        {
            get
            {
                // Null when there is no header or when the header view, such as one built by a
                // callback, does not implement IHeaderFooterModel.
                if (_headerView != null && _headerView is IHeaderFooterModel)
                {
                    return _headerView as IHeaderFooterModel;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取图表注解模型。
        /// </summary>
        public IHeaderFooterModel footer
        {
            get
            {
                if (_footerView != null && _footerView is IHeaderFooterModel)
                {
                    return _footerView as IHeaderFooterModel;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取图表对象模型的集合。
        /// </summary>
        public List<IPlotAreaModel> plotAreas
        {
            get
            {
                // Builds a new list on each call and drops views that are not IPlotAreaModel, so
                // its indexes can differ from _plotAreaViews.
                return _plotAreaViews
                    .map((IPlotAreaView view) => view as IPlotAreaModel)
                    .filter(model => model != null);
            }
        }

        /// <summary>
        /// 按名称查询当前视图支持的接口。
        /// </summary>
        /// <param name="name">接口名称。</param>
        /// <returns>支持时返回当前视图，否则返回null。</returns>
        public virtual IQueryInterface queryInterface(string name)
        {
            // Returns this view for exactly these four names and null for any other name.
            if (name == "UNREADABLE_INTERFACE_NAME_1"
                || name == "UNREADABLE_INTERFACE_NAME_2"
                || name == "UNREADABLE_INTERFACE_NAME_3"
                || name == "UNREADABLE_INTERFACE_NAME_4")
            {
                return this;
            }
            return null;
        }
    }
}
