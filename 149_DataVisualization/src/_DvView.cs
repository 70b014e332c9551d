/*
 * Serves as the root view of the chart control. At construction it builds an optional header, an
 * optional footer and a list of plot area views from the configuration, then loads the initial
 * values into a data source that every plot area shares. Layout puts the header at the top and the
 * footer at the bottom, and hands the remaining rectangle to a plot area layout. Rendering draws
 * the header, the footer and then the plot areas inside one transform. The color provider, symbol
 * provider, date parser and scrollable-view manager are built on first request and cached. Hit
 * tests try the plot areas, then the footer, then the header, and add the Control element type to
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DataVisualization.options;
using DataVisualization.models;

namespace DataVisualization
{
    /// <summary>
    /// Also acts as the model object for the control, exposing the header, footer and plot areas
    /// through their model interfaces.
    /// </summary>
    internal class _DvView : _RectangleView, IDvModel
    {
        private readonly FlexDV ___parent;
        private readonly _ConfigOption ___option;
        /// <summary>
        /// Replaced on every _loadData call, so it tracks the most recently loaded items.
        /// </summary>
        private _DataSource ___dataSource;
        private readonly List<_PlotAreaView> ___plotAreaViews = new List<_PlotAreaView>();

        private readonly _HeaderView ___headerView;
        private readonly _FooterView ___footerView;

        private readonly _DataOption ___dataOption;
        private readonly List<_BinTransformOption> ___transformOptions;
        private IColorProvider ___colorProvider;
        private ISymbolProvider ___symbolProvider;
        private _DateStringParser ___dateParser;

        private _ScrollableViewManager ___scrollableViewManager;

        public _DvView(FlexDV parent, _ConfigOption option, _DataOption dataOption, List<_PlotOption> plotOptions, List<_BinTransformOption> transformOptions)
        {
            this.___parent = parent;
            ___option = option;
            ___dataOption = dataOption;
            ___transformOptions = transformOptions;

            ___headerView = _createHeaderView(option);
            ___footerView = _createFooterView(option);
            ___plotAreaViews = _createPlotAreaViews(option.plotAreas, plotOptions);

            // Has to run after the plot area views are created, because _loadData pushes the new
            // data source into each of them.
            _loadData(dataOption.values);
        }

        protected override string _className()
        {
            return Utils.___Constant_Core_Control_ClassName;
        }

        public ElementType type => ElementType.Control;
        /// <summary>
        /// The control is the root of the model tree, so it reports no parent.
        /// </summary>
        public IModel parent => null;
        public FlexDV control => ___parent;
        public _ConfigOption option => _option();
        public IHeaderFooterModel header => ___headerView;
        public IHeaderFooterModel footer => ___footerView;
        /// <summary>
        /// Builds a new list on each access, so adding or removing items in it does not change the
        /// views held here.
        /// </summary>
        public List<IPlotAreaModel> plotAreas => ___plotAreaViews.Select(i => (IPlotAreaModel)i).ToList();

        public List<_PlotAreaView> _plotAreaViews()
        {
            return ___plotAreaViews;
        }

        public _ConfigOption _option()
        {
            return ___option;
        }

        /// <summary>
        /// Only builds a source from the option values if none has been loaded yet; after _loadData
        /// this returns the loaded instance.
        /// </summary>
        public _DataSource _dataSource()
        {
            if (___dataSource == null)
            {
                ___dataSource = new _DataSource(___dataOption.values, ___dataOption, ___transformOptions);
            }
            return ___dataSource;
        }

        public IColorProvider _colorProvider()
        {
            if (___colorProvider == null)
            {
                // The palette option is either an explicit list of color strings or a named
                // Palette value, whose name is used as a key into _Palettes.
                if (_option().palette.IsType<List<string>>())
                {
                    ___colorProvider = new _PaletteColorProvider(_option().palette.GetValue<List<string>>());
                }
                else
                {
                    string palette = _option().palette.GetValue<Palette>().ToString();
                    ___colorProvider = new _PaletteColorProvider(new _Palettes()[palette]);
                }
            }
            return ___colorProvider;
        }

        public ISymbolProvider _symbolProvider()
        {
            if (___symbolProvider == null)
            {
                ___symbolProvider = new _SymbolProvider();
            }
            return ___symbolProvider;
        }

        /// <summary>
        /// Built once and cached, so a change to the dateFormats option after the first call has no
        /// effect.
        /// </summary>
        public _DateStringParser _dateParser()
        {
            if (___dateParser == null)
            {
                var dateFormats = new List<string>();
                var dateFormatsInput = ___dataOption.dateFormats;
                // true selects the default format list, false gives an empty list, and any other
                // value is read as a list of format strings.
                if (dateFormatsInput.IsType<bool>())
                {
                    if (dateFormatsInput.GetValue<bool>())
                    {
                        dateFormats = Utils.___Constant_Core_Default_Date_Formats;
                    }
                    else
                    {
                        dateFormats = new List<string>();
                    }
                }
                else
                {
                    dateFormats = dateFormatsInput.GetValue<List<MultiType>>().Select(i => i.GetValue<string>()).ToList();
                }
                ___dateParser = new _DateStringParser(dateFormats);
            }
            return ___dateParser;
        }

        public _ScrollableViewManager _scrollableViewManager()
        {
            if (___scrollableViewManager == null)
            {
                ___scrollableViewManager = new _ScrollableViewManager();
            }
            return ___scrollableViewManager;
        }

        protected _HeaderView _headerView()
        {
            return ___headerView;
        }

        protected _FooterView _footerView()
        {
            return ___footerView;
        }

        /// <summary>
        /// Base style values, applied in _applyStyle before the option style and text style.
        /// </summary>
        protected object _style()
        {
            return new Dictionary<String, object>
            {
                { "strokeWidth", 0 },
                { "stroke", Utils.___Constant_Core_Style_Stroke },
                { "fill", "none" },
                { "color", Utils.___Constant_Core_Style_Color },
                { "fontSize", 14 }
            };
        }

        protected override _PaddingOption _paddings()
        {
            return _option().padding;
        }

        /// <summary>
        /// Forwards the query to every plot area; this class does no matching itself.
        /// </summary>
        public void _select(string query)
        {
            var plotAreaViews = _plotAreaViews();
            foreach (var plotAreaView in plotAreaViews)
            {
                plotAreaView._select(query);
            }
        }

        public void _loadData(List<object> items)
        {
            // Replaces the source outright, so the _dataSource() call in the loop returns this
            // instance and every plot area receives the same object.
            ___dataSource = new _DataSource(items, ___dataOption, ___transformOptions);
            var plotAreaViews = _plotAreaViews();
            foreach (var plotAreaView in plotAreaViews)
            {
                plotAreaView._loadData(_dataSource());
            }
        }

        protected override void _layoutInnerContent(IRender engine, RectangleF rectangle)
        {
            engine.beginTransform();

            _applyStyle(engine);
            // Works on a copy so the original rectangle stays the size used for measuring and the
            // base for fractional heights.
            var rectangleF = RectangleFExtension.clone(rectangle);
            var headerView = _headerView();
            if (headerView != null)
            {
                var headerHeightSize = headerView._measure(engine, new SizeF(rectangle.Width, rectangle.Height));
                var height = _option().header.height;
                // NaN keeps the measured height. A value of 1 or less is a fraction of the full
                // height, so 0.1 on a 600 high control gives 60. Larger values are taken as a
                // height in pixels.
                if (!double.IsNaN(height))
                {
                    if (height <= 1)
                    {
                        headerHeightSize.Height = (float)height * rectangle.Height;
                    }
                    else
                    {
                        headerHeightSize.Height = (float)height;
                    }
                }

                headerView._layout(engine, new RectangleF(rectangleF.Left, rectangleF.Top, rectangleF.Width, headerHeightSize.Height));
                // Moves the remaining area down below the header and shrinks it by the same
                // amount.
                rectangleF.Y = rectangleF.Y + headerHeightSize.Height;
                rectangleF.Height = rectangleF.Height - headerHeightSize.Height;
            }

            var footerView = _footerView();
            if (footerView != null)
            {
                // Measured against the full rectangle, not the area left after the header.
                var footerHeightSize = footerView._measure(engine, new SizeF(rectangle.Width, rectangle.Height));
                var height = _option().footer.height;
                if (!double.IsNaN(height))
                {
                    if (height <= 1)
                    {
                        footerHeightSize.Height = (float)height * rectangle.Height;
                    }
                    else
                    {
                        footerHeightSize.Height = (float)height;
                    }
                }

                // Caps the footer at the space left under the header, so the height passed to the
                // plot areas does not go negative; the header has no such cap.
                if (footerHeightSize.Height > rectangleF.Height)
                {
                    footerHeightSize.Height = rectangleF.Height;
                }
                // Anchored to the bottom edge of the remaining area.
                footerView._layout(engine, new RectangleF(rectangleF.Left, rectangleF.Bottom - footerHeightSize.Height, rectangleF.Width, footerHeightSize.Height));
                rectangleF.Height = rectangleF.Height - footerHeightSize.Height;
            }

            // Builds a new layout object on each pass from the current plotAreaLayout option.
            var plotAreaLayout = new _PlotAreaLayout(_option().plotAreaLayout);
            plotAreaLayout._layout(engine, rectangleF, _plotAreaViews());

            engine.restoreTransform();
        }

        /// <summary>
        /// Draws in the order header, footer, plot areas, so plot areas are drawn over anything
        /// that overlaps them.
        /// </summary>
        protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {
            var engine = context._render();
            engine.beginTransform();

            _applyStyle(engine);

            // header
            var headerView = _headerView();
            if (headerView != null) headerView._render(context);

            // footer
            var footerView = _footerView();
            if (footerView != null) footerView._render(context);

            // plot areas
            var plotAreaViews = _plotAreaViews();
            foreach (var plotAreaView in plotAreaViews)
            {
                plotAreaView._render(context);
            }

            engine.restoreTransform();
        }

        /// <summary>
        /// Applies three style sources in a fixed order: the defaults from _style, then the option
        /// style, then the text style.
        /// </summary>
        protected void _applyStyle(IRender engine)
        {
            Utils._applyStyle(engine, _style());
            Utils._applyStyle(engine, this._option().style);
            Utils._applyStyle(engine, this._option().textStyle);
        }

        protected override void _applyBorderStyle(IRender engine)
        {
            base._applyBorderStyle(engine);
            // The nested style border is applied before the top-level borderStyle option.
            Utils._applyStyle(engine, this._option().style.borderStyle);
            Utils._applyStyle(engine, this._option().borderStyle);
        }

        protected override void _applyBackgroundStyle(IRender engine)
        {
            base._applyBackgroundStyle(engine);
            // The nested style background is applied first, then the top-level backgroundColor
            // option.
            Utils._applyStyle(engine, new _DataPointStyleOption { fill = this._option().style.backgroundColor.ToString() });
            Utils._applyStyle(engine, new _DataPointStyleOption { fill = this._option().backgroundColor.ToString() });
        }

        #region Private Methods
        private _HeaderView _createHeaderView(_ConfigOption option)
        {
            // A header exists only when it has a non-empty title; otherwise the field is null, and
            // layout, rendering and hit tests skip it.
            if (option.header != null && !string.IsNullOrEmpty(option.header.title))
            {
                return new _HeaderView(this);
            }
            return null;
        }

        private _FooterView _createFooterView(_ConfigOption option)
        {
            if (option.footer != null && !string.IsNullOrEmpty(option.footer.title))
            {
                return new _FooterView(this);
            }
            return null;
        }

        /// <summary>
        /// Given plot area options, each area receives the full list of plot options. Without them,
        /// one area is made per plot option, stacked in column 0, so three plots give rows 0, 1 and
        /// 2. Null plot options give an empty list.
        /// </summary>
        private List<_PlotAreaView> _createPlotAreaViews(List<_PlotAreaOption> plotAreaOptions, List<_PlotOption> plotOptions)
        {
            var plotAreaViews = new List<_PlotAreaView>();
            if (plotAreaOptions != null && plotAreaOptions.Count > 0)
            {
                foreach (var plotAreaOption in plotAreaOptions)
                {
                    var plotAreaView = _createPlotAreaView(plotAreaOption, plotOptions);
                    if (plotAreaView != null) plotAreaViews.Add(plotAreaView);
                }
            }
            else
            {
                for (int i = 0; plotOptions != null && i < plotOptions.Count; i++)
                {
                    var plotAreaView = _createPlotAreaView(new _PlotAreaOption { row = i, column = 0 }, new List<_PlotOption> { plotOptions[i] });
                    if (plotAreaView != null) plotAreaViews.Add(plotAreaView);
                }
            }
            return plotAreaViews;
        }

        private _PlotAreaView _createPlotAreaView(_PlotAreaOption plotAreaOption, List<_PlotOption> plotOptions)
        {
            return new _PlotAreaView(this, plotAreaOption, plotOptions);
        }
        #endregion

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // Returns null when the point is outside the control.
            if (mEvent.contains(_rectangle()))
            {
                HitTestEventArgs e = null;
                if (e == null)
                {
                    // PlotArea Views
                    List<_PlotAreaView> plotAreaViews = _plotAreaViews().ToList();
                    plotAreaViews.Reverse();
                    foreach (_PlotAreaView plotAreaView in plotAreaViews)
                    {
                        e = plotAreaView.onHitted(mEvent);
                        if (e != null)
                        {
                            break;
                        }
                    }
                }
                if (e == null)
                {
                    // Footer
                    var footer = _footerView();
                    if (footer != null)
                    {
                        e = footer.onHitted(mEvent);
                    }
                }

                if (e == null)
                {
                    // Header
                    var header = _headerView();
                    if (header != null)
                    {
                        e = header.onHitted(mEvent);
                    }
                }
                if (e != null)
                {
                    // Adds Control to the element chain the child built, so the result lists every
                    // level that was hit.
                    e.elementType.Add(ElementType.Control);
                    return e;
                }


                // The point is inside the control but over no child, so the hit falls on the
                // control itself.
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new[] { ElementType.Control }.ToList());
            }

            return null;
        }

        /// <summary>
        /// Disposes only the plot areas.
        /// </summary>
        public void dispose()
        {
            var plotAreaViews = _plotAreaViews();
            foreach (var plotAreaView in plotAreaViews)
            {
                plotAreaView.dispose();
            }

        }
    }
}
