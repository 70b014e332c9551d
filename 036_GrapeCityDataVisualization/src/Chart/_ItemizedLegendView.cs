/*
 * Legend view for itemized legends. To build content, it gathers the available item data models,
 * either from each sub-legend of a combined legend or from the single legend. It then creates one
 * view per item, optionally sorts those views with a policy from the built-in sorting builders,
 * applies per-position item options, and hands the flat list to a
 * _DefaultItemizedLegendContentView. Measuring caches the measured size, and layout asks the
 * content view for its inner size before the base layout runs. Hit testing tries the title, then
 * the content, then the base.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedLegendView:_LegendView<IItemizedLegendDataModel>, IItemizedLegendModel, ILegendModel, IViewModel, IModel, IQueryInterface
    {
        private ISize _size;
        /// <summary>
        /// Last measured size, written by _measure; it stays null until the first measure.
        /// </summary>
        public ISize size { get => _size; set => _size = value; }
        public _ItemizedLegendView(IPlotAreaView plotAreaView, IItemizedLegendDataModel data):base(plotAreaView, data)
        { 

        }
        /// <summary>
        /// Reserves no title space in the base calculations.
        /// </summary>
        protected override double _titleSpace()
        {
            return 0.0;
        }
        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            var measure = base._measure(render, suggestedSize);
            size = measure._size;
            return measure;
        }
        public List<ILegendItemModel> items
        {
            // Rebuilt from the content view's item views on every read; it is not cached.
            get => this._defaultItemizedLegendContentView()._legendItemViews().asArray<ILegendItemModel>();
        }
        /// <summary>
        /// The plot area's legend option wins over the config's legend option, and wrapping is on
        /// when neither sets it. Both legend objects must be non-null to reach their checks.
        /// </summary>
        public bool _wrapping()
        {
            var dWrapping = this._getPlotAreaView()._getDefinition()._plotAreaOption.legend.wrapping;
            if (dWrapping != null)
            {
                return (bool)dWrapping;
            }
            dWrapping = this._getPlotAreaView()._getDefinition()._dvConfigOption.legend.wrapping;
            if (dWrapping != null)
            {
                return (bool)dWrapping;
            }
            return true;
        }
        /// <summary>
        /// A null title and an empty title both count as no title.
        /// </summary>
        public bool _hasTittle()
        {
            if (this.title != null)
            {
                return this.title.Length > 0;
            }
            return false;
        }
        public IItemizedLegendContentView _defaultItemizedLegendContentView()
        {
            // Yields null, rather than throwing, when the content view is not an
            // IItemizedLegendContentView.
            return this._contentView() as IItemizedLegendContentView;
        }

        protected override ILegendContentView _createContentView()
        {
            return new _DefaultItemizedLegendContentView(this, this._createItemViews());
        }
        /// <summary>
        /// Sub-legends that are unavailable or not itemized are skipped, and an unavailable single
        /// legend yields no views. Options are matched by position after sorting: with 3 item views
        /// and 2 item options, views 0 and 1 get options 0 and 1, and view 2 gets null. Each data
        /// model's option and its items list must be non-null.
        /// </summary>
        protected List<ILegendItemView> _createItemViews()
        {
            var data = new List<IItemizedLegendDataModel>();
            IPlotAreaView pDefinition;
            List<IConfigPluginOption> dPlugins;
            PluginCollection dPluginCollection;
            ILegendItemSortingPolicy dPolicy;
            ILegendItemOption dOption;
            if (this._data is ICombinedLegendDataModel)
            {
                foreach (var _legendData in (this._data as ICombinedLegendDataModel)._legends)
                {
                    if (_legendData._getAvailable())
                    {
                    if(_legendData is IItemizedLegendDataModel)
                    {
                        data.push(_legendData as IItemizedLegendDataModel);
                    }
                    }
                }
            }
            else
            {
                if (this._data._getAvailable())
                {
                data.push(this._data);
                }
            }
            var views = new List<ILegendItemView>();
            foreach (var v in data)
            {
                var itemViews = new List<ILegendItemView>();
                foreach (var v2 in v._items())
                {
                itemViews.push(this._createItemView(v2));
                }
                pDefinition = this._getPlotAreaView();
                dPlugins = pDefinition._getDefinition()._plotAreaOption.plugins;
                dPluginCollection = pDefinition._getDefinition()._pluginCollection;
                // The sorting policy is rebuilt per data model from the same plot area plugins. A
                // null policy keeps the items in creation order.
                dPolicy = _BuildInLegendItemSortingPolicyBuilderCollection._defaultBuildInLegendItemSortingPolicyBuilders().itemizedLegendSorter(v, dPlugins, dPluginCollection);
                if (dPolicy != null)
                {
                itemViews = dPolicy.sort(pDefinition, itemViews, v._option);
                }
                var itemOptions = v._option.items;
                for (var i = 0; i < itemViews.Count; i++)
                {
                    var item = itemViews[i];
                    dOption = (i < itemOptions.Count ? itemOptions[i] : null);
                    item._initWithOption(dOption);
                    views.push(item);
                }
            }
            return views;
        }
        protected virtual ILegendItemView _createItemView(IItemizedLegendItemDataModel data)
        {
            return new _LegendItemView(this, data);
        }
        /// <summary>
        /// Refreshes the content logic size from the content view first, so the value is current
        /// when the base layout runs.
        /// </summary>
        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._contentLogicSize = this._defaultItemizedLegendContentView().calcInnerContentSize();
            base._layoutInnerContent(render, rectangle, context);
        }

        protected override void _renderLegendContent(IRender render, IRenderContext context)
        {
            this._contentView()._render(render, context);
        }
        /// <summary>
        /// Answers only at its own z-level. Inside the rectangle, the title view is tried before
        /// the content view and the first non-null hit wins. Misses inside the rectangle, and all
        /// points outside it, fall back to the base hit test.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            var rectangle = this._getRectangle();
            if (rectangle != null && rectangle.contains(point))
            {
                var result = this._titleView()._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
                result = this._contentView()._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }
            return base._hitTest(point, currentZLevel, prediction);
        }
        /// <summary>
        /// Adds "IItemizedLegendModel" and defers every other name to the base.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IItemizedLegendModel")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
