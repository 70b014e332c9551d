/*
 * Groups plots into layout views, arranges legend strips around its edges, and forwards layout,
 * rendering, hit testing and disposal to both. The constructor builds layout views from runs of
 * plot options that share a layout encoding. Legend strips are built later in _loadData, after the
 * layouts load data, because the legends come from their plot views. Layout removes legend strips
 * from the rectangle before handing the rest to the layouts, and rendering draws legends first,
 * then layouts. Hit testing checks layouts before legends, and the model properties (row, column,
 * plots, legends) are rebuilt on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization {
    internal class _PlotAreaView: _RectangleView , IPlotAreaModel
    {
        private _DvView ___dvView ;
        private _PlotAreaOption ___option ;
        /// <summary>
        /// One entry per group of plot options from _createLayoutViews; after construction it has
        /// at least one entry.
        /// </summary>
        private List<_LayoutView> ___layoutViews = new List<_LayoutView>();
        /// <summary>
        /// Legend strip for each side: null until _loadData runs, and null for a side with no
        /// visible legend.
        /// </summary>
        private _LegendsView ___leftLegendsView ;
        private _LegendsView ___rightLegendsView ;
        private _LegendsView ___topLegendsView ;
        private _LegendsView ___bottomLegendsView ;
        private double ___paletteOffset;

        /// <summary>
        /// Created on the first _legendManager call and reused afterwards.
        /// </summary>
        private _PlotAreaLegendManager ___legendManager; 

        public _PlotAreaView(_DvView dvView, _PlotAreaOption option, List<_PlotOption> plotOptions)
        {
            this.___dvView = dvView;
            this.___option = option;
            // Only layouts are built here; legend strips wait for _loadData.
            this.___layoutViews = this._createLayoutViews(plotOptions);
        }

        // IModel contract members
        public ElementType type
        {
            get {
                return ElementType.PlotArea;
            }
        }

        IModel IModel.parent
        {
            get {
                return parent;
            }
        }

        // IDvModel/IPlotAreaModel contract members
        public IDvModel parent
        {
            get {
                return this._dvView();
            }
        }

        public double row
        {
            get {
                return this._option().row;
            }
        }

        public double column
        {
            get {
                return this._option().column;
            }
        }

        public List<ILegendModel> legends 
        {
            get {
                // Builds a new list on every read, ordered left, right, top, bottom, skipping
                // sides without a strip and null entries.
                List<ILegendModel> legendModels = new List<ILegendModel>();
                foreach (_LegendsView view in this._legendsViews())
                {
                    if (view != null)
                    {
                        foreach (_LegendView legendView in view._legendViews())
                        {
                            if (legendView != null)
                            {
                                legendModels.Add(legendView);
                            }
                        }
                    }
                }
                return legendModels;
            }
        }

        public List<IPlotModel> plots
        {
            get {
                // Also rebuilt on each read, holding each plot view's _data() in layout order.
                List<IPlotModel> plotModels = new List<IPlotModel>();

                foreach (_PlotView view in this._plotViews())
                {
                    if (view != null)
                    {
                        plotModels.Add(view._data());
                    }
                }

                return plotModels;
            }
        }

        public _DvView _dvView()
        {
            return ___dvView;
        }
        public _PlotAreaOption _option()
        {
            return this.___option;
        }
        // PlotArea's Own Properties
        public double _paletteOffset(params double[] value)
        {
            // With no argument it reads the offset; with one or more it stores and returns the
            // first.
            if (value.Length == 0)
            {
                return ___paletteOffset;
            }
            if (value != null)
            {
                ___paletteOffset = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
            return double.NaN;
        }
        // PlotArea's Own Functions
        public List<_PlotView> _plotViews()
        {
            // Concatenates the plot views of all layouts in layout order, as a new list on each
            // call.
            List<_PlotView> plotViews = new List<_PlotView>();
            foreach (_LayoutView view in this._layoutViews())
            {
                plotViews.AddRange(view._plotViews());
            }
            return plotViews;
        }

        public _PlotAreaLegendManager _legendManager()
        {
            if (___legendManager == null)
            {
                ___legendManager = new _PlotAreaLegendManager(this);
            }
            return ___legendManager;
        }

        protected List<_LayoutView> _layoutViews()
        {
            return ___layoutViews;
        }

        protected List<_LegendsView> _legendsViews()
        {
            // Always four entries in left, right, top, bottom order, any of which may be null, so
            // callers check each one.
            _LegendsView[] views = { ___leftLegendsView, ___rightLegendsView, ___topLegendsView, ___bottomLegendsView};

            return new List<_LegendsView>(views);
        }

        // _RectangleView's implemention
        protected override string _className()
        {
            return Utils.___Constant_Core_Plot_Area_ClassName;
        }

        protected override _PaddingOption _paddings()
        {
            return _option().padding;
        }
        // PlotArea's Own Functions
        protected bool _hasSelection()
        {
            // Stops at the first selected point; returns false when there are no plots or no
            // points.
            foreach (IPlotModel plot in this.plots)
            {
                foreach (IPointModel point in plot.points)
                {
                    if (point.selected)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void _select(string query)
        {
            foreach (_PlotView plotView in this._plotViews())
            {
                plotView.Query(query);
            }
        }

        public void _loadData(_DataSource dataSource)
        {
            foreach (_LayoutView view in this._layoutViews())
            {
                view._loadData(dataSource);
            }

            // Layouts must load data first, because this reads the legends of the plot views they
            // hold. Each call replaces all four legend strips.
            tLegendViews legendViews = _createLegendsViews();

            ___leftLegendsView = legendViews.left;
            ___rightLegendsView = legendViews.right;
            ___topLegendsView = legendViews.top;
            ___bottomLegendsView = legendViews.bottom;
        }

        // _View's function implemention
        protected override void _layoutInnerContent(IRender engine, RectangleF rectangle)
        {
            // The style is applied inside the beginTransform/restoreTransform pair, so legends and
            // layouts are laid out with this area's style and text style.
            engine.beginTransform();

            _applyStyle(engine);

            // Legends take their strips first. Every layout view then gets the same remaining
            // rectangle, so several layouts overlap in one area.
            rectangle = this._layoutLegendViews(engine, rectangle);
            foreach (_LayoutView view in this._layoutViews())
            {
                view._layout(engine, rectangle);
            }
            engine.restoreTransform();
        }

        protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {
            // Records whether any point is selected before any child renders, so children can read
            // the flag from the context.
            context._hasSelectionInPlotArea(new bool[] { this._hasSelection() });

            var renderEngine = context._render();

            renderEngine.beginTransform();

            this._applyStyle(renderEngine);

            // Legends are drawn before layouts, so layout content is drawn over them.
            foreach (_LegendsView view in this._legendsViews())
            {
                if (view != null)
                {
                    view._render(context);
                }
            }

            foreach (_LayoutView view in this._layoutViews())
            {
                view._render(context);
            }

            renderEngine.restoreTransform();
        }

        protected void _applyStyle(IRender engine)
        {
            Utils._applyStyle(engine, _option().style);
            Utils._applyStyle(engine, _option().textStyle);
        }
        protected override void _applyBackgroundStyle(IRender engine)
        {
            base._applyBackgroundStyle(engine);
            // After the base 'none' fill, fills are applied from the chart's style, then this
            // area's style, then this area's own backgroundColor.
            Utils._applyStyle(engine, new _DataPointStyleOption()
            {
                fill = this._dvView()._option().style.backgroundColor.ToString()
            });

            Utils._applyStyle(engine, new _DataPointStyleOption()
            {
                fill = this._option().style.backgroundColor.ToString()
            });

            Utils._applyStyle(engine, new _DataPointStyleOption()
            {
                fill = this._option().backgroundColor
            });

        }

        protected override void _applyBorderStyle(IRender engine)
        {
            // Same order as the background: the default no-border style, then the chart style
            // border, the area style border, and finally the area's own borderStyle.
            Utils._applyStyle(engine, _borderStyle());

            Utils._applyStyle(engine, this._dvView()._option().style.borderStyle);

            Utils._applyStyle(engine, this._option().style.borderStyle);

            Utils._applyStyle(engine, this._option().borderStyle);
        }

        // Own Functions
        protected List<_LayoutView> _createLayoutViews(List<_PlotOption> plotOptions)
        {

            // Groups consecutive plot options. An option with a layout encoding starts a new
            // group, and one with an empty encoding joins the current group, or starts a shared
            // empty-encoding group if it comes first. emptyOptionGroup holds the current group
            // whatever its encoding. Example: A(empty), B(L1), C(empty), D(empty), E(L2) gives
            // [A], [B, C, D], [E].
            List<tLayoutPlotOption> plotOptionGroups = new List<tLayoutPlotOption>();
            tLayoutPlotOption emptyOptionGroup = null;
            //divide list group
            foreach (_PlotOption option in plotOptions)
            {

                _LayoutEncodingOption layoutOption = option.encodings.layout;
                if (layoutOption._isEmpty())
                {
                    if (emptyOptionGroup == null)
                    {
                        emptyOptionGroup = new tLayoutPlotOption()
                        {
                            layoutOption = new _LayoutEncodingOption(),
                            plotOptions = new List<_PlotOption>()
                        };
                    }
                    emptyOptionGroup.plotOptions.Add(option);
                    continue;
                }

                //push empty plot optionts
                if (emptyOptionGroup != null)
                {
                    // Closes the previous group before starting one for this option's layout.
                    plotOptionGroups.Add(emptyOptionGroup);
                }

                //generate group
                emptyOptionGroup = new tLayoutPlotOption()
                {
                    layoutOption = layoutOption,
                    plotOptions = new List<_PlotOption>()
                };

                emptyOptionGroup.plotOptions.Add(option);
            }

            // Flushes the last open group; nothing is added only when plotOptions is empty.
            if (emptyOptionGroup != null)
            {
                plotOptionGroups.Add(emptyOptionGroup);
            }

            // instance plot area view and reflect to plugin
            List<_LayoutView> newLayouts = new List<_LayoutView>();

            //generate view to each group
            foreach (tLayoutPlotOption plotOptionGroup in plotOptionGroups)
            {
                // Asks the plugin registry for the group's layout type and falls back to
                // 'Default'. If neither returns a view, the group is skipped.
                _LayoutView layoutView = _Plugins._layout(plotOptionGroup.layoutOption.type, this, plotOptionGroup.layoutOption, plotOptionGroup.plotOptions);
                if (layoutView == null)
                {
                    layoutView = _Plugins._layout("Default", this, plotOptionGroup.layoutOption, plotOptionGroup.plotOptions);
                }

                if (layoutView != null)
                {
                    newLayouts.Add(layoutView);
                }

            }

            //if no view then create the default .
            if (newLayouts.Count == 0)
            {
                // Ensures at least one layout, holding a single blank plot option with an empty
                // encoding.
                _LayoutView layoutView = _Plugins._layout("Default", this, new _LayoutEncodingOption(), new List<_PlotOption>() { new _PlotOption() });
                newLayouts.Add(layoutView);
            }

            return newLayouts;
        }

        protected tLegendViews _createLegendsViews()
        {
            List<_LegendView> legendViews = this._createLegendViews();

            List<_LegendView> leftLegendViews = new List<_LegendView>();
            List<_LegendView> topLegendViews = new List<_LegendView>();
            List<_LegendView> rightLegendViews = new List<_LegendView>();
            List<_LegendView> bottomLegendViews = new List<_LegendView>();
            //split to posiytion
            foreach (_LegendView legendView in legendViews)
            {

                // Hidden legends get no strip, and the switch also drops any position other than
                // the four sides.
                if (legendView._hidden())
                {
                    continue;
                }

                switch (legendView.position)
                {
                    case Position.Left:
                        leftLegendViews.Add(legendView);
                        break;
                    case Position.Top:
                        topLegendViews.Add(legendView);
                        break;
                    case Position.Right:
                        rightLegendViews.Add(legendView);
                        break;
                    case Position.Bottom:
                        bottomLegendViews.Add(legendView);
                        break;
                }
            }

            //combined to single view
            _LegendsView leftLegendsView = null;
            _LegendsView rightLegendsView  = null;
            _LegendsView topLegendsView  = null;
            _LegendsView bottomLegendsView  = null;

            // A side gets a _LegendsView only when it has at least one visible legend, so null
            // means an empty side.
            if (leftLegendViews.Count > 0)
            {
                leftLegendsView = new _LegendsView(this, leftLegendViews, Position.Left);
            }

            if (rightLegendViews.Count > 0)
            {
                rightLegendsView = new _LegendsView(this, rightLegendViews, Position.Right);
            }
            if (topLegendViews.Count > 0)
            {
                topLegendsView = new _LegendsView(this, topLegendViews, Position.Top);
            }

            if (bottomLegendViews.Count > 0)
            {
                bottomLegendsView = new _LegendsView(this, bottomLegendViews, Position.Bottom);
            }

            return new tLegendViews()
            {
                left = leftLegendsView,
                right = rightLegendsView,
                top = topLegendsView,
                bottom = bottomLegendsView
            };

        }

        protected List<_LegendView> _createLegendViews()
        {
            //find all legends and create the legend view instance .
            List<_LegendView> _legendViews = new List<_LegendView>();

            // Gathers legends across all plot views, keeping only the first of any that
            // List.Contains reports as equal. A legend shared by several plots therefore appears
            // once.
            List<_Legend> allLegends = new List<_Legend>();
            foreach (_PlotView plotView in this._plotViews())
            {
                foreach (_Legend legend in plotView._legends())
                {
                    if (!allLegends.Contains(legend))
                    {
                        allLegends.Add(legend);
                    }
                }
            }

            // Has Legend need render
            foreach (_Legend legend in allLegends)
            {
                // Only itemized legends get a view here; other legend types are skipped.
                _ItemizedLegend itemizedLegend;
                if ((itemizedLegend = legend as _ItemizedLegend) != null)
                {
                    _legendViews.Add(new _ItemizedLegendView(this, itemizedLegend));
                }
            }

            // Has palatte legend
            _ItemizedSeriesLegend _valuesLegend = _legendManager()._valuesNameLegend();
            // The legend manager's values-name legend, when present, is added after the plot
            // legends.
            if (_valuesLegend != null)
            {
                _legendViews.Add(new _ItemizedLegendView(this, _valuesLegend));
            }

            return _legendViews;
        }

        private RectangleF _layoutLegendViews(IRender engine, RectangleF rectangle)
        {
            RectangleF availabelRectf = RectangleFExtension.clone(rectangle);

            // Sides are laid out left, right, top, bottom, each in the space the earlier ones
            // left. Top and bottom strips therefore span only the width between the side legends.
            // Example: 400x300 at (0,0) with a 50-wide left legend and a 30-tall top legend leaves
            // (50, 30, 350, 270).
            _LegendsView leftLegendsView = this.___leftLegendsView;
            if (leftLegendsView != null)
            {
                leftLegendsView._layout(engine, availabelRectf);

                // The left strip moves X right and narrows the area; the right strip only narrows
                // it.
                availabelRectf.X = availabelRectf.X + leftLegendsView._rectangle().Width;
                availabelRectf.Width = availabelRectf.Width - leftLegendsView._rectangle().Width;
            }

            _LegendsView rightLegendsView = this.___rightLegendsView;
            if (rightLegendsView != null)
            {
                rightLegendsView._layout(engine, availabelRectf);

                availabelRectf.Width = availabelRectf.Width - rightLegendsView._rectangle().Width;
            }

            _LegendsView topLegendsView = this.___topLegendsView;
            if (topLegendsView != null)
            {
                topLegendsView._layout(engine, availabelRectf);

                // The top strip moves Y down and shortens the area; the bottom strip only shortens
                // it.
                availabelRectf.Y = availabelRectf.Y + topLegendsView._rectangle().Height;
                availabelRectf.Height = availabelRectf.Height - topLegendsView._rectangle().Height;
            }

            _LegendsView bottomLegendsView = this.___bottomLegendsView;
            if (bottomLegendsView != null)
            {
                bottomLegendsView._layout(engine, availabelRectf);

                availabelRectf.Height = availabelRectf.Height - bottomLegendsView._rectangle().Height;
            }

            return availabelRectf;
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // Events outside this area return null without asking any children.
            if (mEvent.contains(_rectangle()))
            {
                HitTestEventArgs result = null;
                if (result == null)
                {
                    // ToList copies the list, so Reverse leaves the stored order intact. Layouts
                    // are tried last to first, so the one drawn last wins; legends are tried only
                    // when no layout is hit, also in reverse side order.
                    List<_LayoutView> layouts = this._layoutViews().ToList();
                    layouts.Reverse();
                    foreach (_LayoutView view in layouts)
                    {
                        result = view.onHitted(mEvent);
                        if (result != null)
                        {
                            break;
                        }
                    }
                }

                //处理图例区域
                if (result == null)
                {
                    List<_LegendsView> legends = this._legendsViews()?.ToList();
                    legends?.Reverse();
                    foreach (_LegendsView view in legends)
                    {
                        if (view != null)
                        {
                            result = view.onHitted(mEvent);
                        }
                        if (result != null)
                        {
                            break;
                        }
                    }
                }

                if (result != null)
                {
                    // A child hit keeps its own details and gains PlotArea in its element-type
                    // list.
                    result.elementType.Add(ElementType.PlotArea);
                    return result;
                }

                // A point inside the area but on no child is reported as a hit on this area
                // itself.
                return new HitTestEventArgs(
                    new PointF((float)mEvent.x, (float)mEvent.y),
                    this,
                    null,
                    this,
                    new ElementType[] { ElementType.PlotArea }.ToList(),
                    null,
                    null);

            }
            return null;
        }

        public void dispose() {
            // Disposes every layout and each non-null legend strip.
            foreach (_LayoutView view in this._layoutViews())
            {
                view.dispose();
            }

            foreach (_LegendsView view in this._legendsViews())
            {
                if (view != null)
                {
                    view.dispose();
                }
            }
        }
    }
}
