/*
 * Serves as the abstract base for a plot view that sits under a plot list layout view and turns
 * its plot definition and data model into point views, overlays and conditional formatting. The
 * constructor builds the formatting rules from the plot config and sets a read-only rectangle and
 * a display pipeline. _layoutData lays out each point's layout list, then runs the before, attach
 * and after coordinate-system hooks; the after hook applies the rules and feeds data to the
 * overlays. _generateOverlays rebuilds the overlay list and appends data label overlays, _layout
 * records the rectangle, and _drawView flushes the pipeline after base drawing.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Subclasses supply the point views, the selection test and the drawing; the generic
    /// parameters fix the owner, definition, data model and point types they work with.
    /// </summary>
    public abstract class _BasePlotView<TOwnerView, TDefinition, TPlotDataModel, TPointView> : _BaseView<TOwnerView>, IPlotView, IDisplayable
        where TOwnerView : IPlotListLayoutView
        where TDefinition : IPlotDefinition
        where TPlotDataModel : IPlotDataModel
        where TPointView : IPointView
    {
        #region Fields
        /// <summary>
        /// Holds _Rectangle.ReadOnlyRect until _layoutContent stores the real layout rectangle
        /// through _updateRectangle.
        /// </summary>
        private IRectangle _rect;

        /// <summary>
        /// Created lazily by _getOverlayViews and replaced outright by _generateOverlays.
        /// </summary>
        private List<IOverlayView> _overlayViews;

        /// <summary>
        /// Cached on the first _id call, so later changes to the plot's position do not alter it.
        /// </summary>
        private string _identity;

        /// <summary>
        /// Built once in the constructor and applied in list order by
        /// _applyConditionFormattingRules.
        /// </summary>
        private readonly List<IConditionalFormattingRule> _conditionalFormattingRules;

        /// <summary>
        /// Flushed in _drawView only after the base view has drawn.
        /// </summary>
        protected DisplayablePipeLine _displayablePipeLine;

        protected readonly TDefinition _definition;

        protected readonly TPlotDataModel _dataModel;

        #endregion

        #region prop

        public ElementType type => ElementType.plot;

        public IViewModel parent => _getLayoutView();

        /// <summary>
        /// Each point view is cast to IPointModel or mapped to null, and the nulls are dropped, so
        /// point views that are not IPointModel are left out.
        /// </summary>
        public List<IPointModel> points => this._getPointViews().map(a =>
        {
            if (a is IPointModel)
            {
                return a as IPointModel;
            }
            else
            {
                return null;
            }
        }).filter(a => a != null);

        public List<object> items => _dataModel._dataSlices._items;

        public IPlotOption option => _definition._plotOption;

        /// <summary>
        /// Reading this creates the overlay list if it does not exist yet; overlays the utility
        /// cannot convert come back null and are dropped.
        /// </summary>
        public List<IOverlayModel> overlays => this._getOverlayViews().map(a => _OverlayViewModelUtility._toOverlayModel(a)).filter(a => a != null);

        public string name => _definition._getType();

        public IColorIterator _colorIterator { get; private set; }

        #endregion

        #region IPlotView

        public IPlotDefinition _getDefinition()
        {
            return _definition;
        }

        public IPlotListLayoutView _getLayoutView()
        {
            return _ownerView as IPlotListLayoutView;
        }

        public abstract List<IPointView> _getPointViews();

        /// <summary>
        /// If this is called before _generateOverlays, the cached list holds only the definition's
        /// overlays, without data label overlays.
        /// </summary>
        public List<IOverlayView> _getOverlayViews()
        {
            if (_overlayViews == null)
            {
                _overlayViews = _createOverlayViews();
            }

            return _overlayViews;
        }

        /// <summary>
        /// The cancel flag is checked before each callback, so a callback that sets it stops the
        /// points after it; a null context never cancels.
        /// </summary>
        public virtual void _traversePointView<TContext>(ITraverseViewCallBack<IPointView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            foreach (var item in _getPointViews())
            {
                if (context != null && context._cancel)
                {
                    return;
                }
                callback(item, context);
            }
        }

        public abstract bool _hasSelectedPointView();

        /// <summary>
        /// Every rule runs over the points first, and only then does each point get its
        /// after-formatting call.
        /// </summary>
        public void _applyConditionFormattingRules()
        {
            foreach (var item in this._conditionalFormattingRules)
            {
                this._applyConditionFormattingRule(item);
            }

            _afterApplyConditionFormattingRules();
        }

        public ICoordinateSystemView _coordinateSystemView()
        {
            return _plotListView()._getCoordinateSystemView();
        }

        #endregion

        /// <summary>
        /// _createConditionFormattingRules is virtual and is called here, so an override runs
        /// before the subclass constructor body and cannot rely on subclass fields.
        /// </summary>
        public _BasePlotView(TOwnerView layoutView, TDefinition definition, TPlotDataModel plotData) :
            base(layoutView)
        {
            _definition = definition;
            _dataModel = plotData;
            _conditionalFormattingRules = _createConditionFormattingRules(definition._plotConfigOption.rules);
            this._colorIterator = definition.colorIterator();
            _rect = _Rectangle.ReadOnlyRect;
            _displayablePipeLine = new DisplayablePipeLine(this);
        }

        protected virtual string _createIdentityContent()
        {
            // The index of this view among all plot views of the layout view is the distinguishing
            // part; for example, the third plot gives "2", which is appended to the data model
            // type, prefixed with "_plot" and hashed with md5.
            var viewIdentity = _getLayoutView()._findAllPlotViews().indexOf(this).toString();
            var defIdentity = _getDefinition()._getDataModelType() + viewIdentity;
            return $"_plot{defIdentity}".md5();
        }

        protected virtual void _applyConditionFormattingRule(IConditionalFormattingRule rule)
        {
            // In this base implementation only the belowAverage rule type reaches the point views;
            // other rule types do nothing here.
            if (rule._option.type == $"{RuleType.belowAverage}")
            {
                _traversePointView(new ITraverseViewCallBack<IPointView, ITraverseContext>((pointView, obj) =>
                 {
                     pointView._applyConditionFormattingRule(rule);
                 }), null);
            }
        }

        protected virtual void _afterApplyConditionFormattingRules()
        {
            // Lets each point view finish up after all rules have been applied to it.
            _traversePointView<ITraverseContext>(new ITraverseViewCallBack<IPointView, ITraverseContext>((item, obj) =>
            {
                item._afterApplyConditionFormattingRules();
            }), null);
        }

        public IRectangle _rectangle()
        {
            return _rect;
        }

        protected void _updateRectangle(IRectangle value)
        {
            this._rect = value;
        }

        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._layoutContent(render, rectangle, context);
        }

        public IPlotAreaView _plotAreaView()
        {
            return _getLayoutView()._getPlotAreaView();
        }

        public IPlotListView _plotListView()
        {
            // Reaches the plot list through the coordinate system view that matches this
            // definition's coordinateSystemDefinition.
            return _getLayoutView()._coordinateSystemView(this._definition.coordinateSystemDefinition)._getPlotListView();
        }

        public List<IPointView> _filterPointViews()
        {
            // Keeps only point views whose _isFiltered returns false.
            return this._getPointViews().filter(a => a._isFiltered() == false);
        }

        /// <summary>
        /// A point becomes an adorner candidate only if it is unfiltered, not selected and visible.
        /// </summary>
        public virtual List<IAdornerSelectingView> _getAdornerSelectingViews()
        {
            var list = new List<IAdornerSelectingView>();
            foreach (var item in this._filterPointViews())
            {
                if (item._isSelected() == false)
                {
                    if (item._isVisible())
                    {
                        list.push(item);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the option of the first data label definition with dataPoint scope, or null if
        /// there is none.
        /// </summary>
        public IDataLabelOption _dataPointDataLabelOption()
        {
            foreach (var item in _definition._dataLabelDefinitions())
            {
                if (item._getDataLabelOption().scope == $"{OptionType.dataPoint}")
                {
                    return item._getDataLabelOption();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first tooltip entry with point scope, or null.
        /// </summary>
        public virtual IPlotConfigTooltipOption _dataPointTooltipOption()
        {
            foreach (var item in option.config.tooltip)
            {
                if (item.scope == $"{OptionType.point}")
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first data label definition with text scope, or null.
        /// </summary>
        public IDataLabelDefinition _textDefinition()
        {
            foreach (var item in _definition._dataLabelDefinitions())
            {
                if (item._getDataLabelOption().scope == $"{OptionType.text}")
                {
                    return item;
                }
            }
            return null;
        }

        protected override string _getClassName()
        {
            return "plotView";
        }

        protected virtual void _attachCoordinateSystem(List<IAxisOption> axisOptions)
        {
        }

        /// <summary>
        /// Point layout lists are laid out before the coordinate system is attached, so conditional
        /// formatting and overlay data in the after hook see laid-out points.
        /// </summary>
        public virtual void _layoutData()
        {
            this._traversePointView<ITraverseContext>(new ITraverseViewCallBack<IPointView, ITraverseContext>((itemView, context) =>
            {
                if (itemView._pointLayoutListView() != null)
                {
                    itemView._pointLayoutListView()._layoutData();
                }
            }), null);
            this._beforeAttachCoordinateSystem();
            _attachCoordinateSystem(_definition._axisOptions);
            _afterAttachCoordinateSystem();
        }

        protected virtual void _beforeAttachCoordinateSystem()
        {
        }

        /// <summary>
        /// An override that does not call the base skips both the conditional formatting and the
        /// overlays' useData.
        /// </summary>
        protected virtual void _afterAttachCoordinateSystem()
        {
            _applyConditionFormattingRules();
            foreach (var item in _getOverlayViews())
            {
                item.useData();
            }
        }

        /// <summary>
        /// The list is reassigned instead of going through the lazy getter, so each call rebuilds
        /// all overlays, and data label overlays are added before any overlay builds its item
        /// views.
        /// </summary>
        public void _generateOverlays()
        {
            _overlayViews = _createOverlayViews();
            _prepareDataLabelOverlay();
            foreach (var item in _getOverlayViews())
            {
                item._buildOverlayItemViews();
            }
        }

        protected virtual void _prepareDataLabelOverlay()
        {
            foreach (var item in _definition._dataLabelDefinitions())
            {
                var overlayView = item._buildOverlayView(this);
                if (overlayView != null)
                {
                    // Appends straight to the field, which relies on _generateOverlays having just
                    // assigned it.
                    this._overlayViews.push(overlayView);
                }
            }
        }

        public virtual IDataLabelsRender _getDataLabelsRender()
        {
            // Overlap handling for the labels comes from the dataPoint-scoped data label option.
            var option = _dataPointDataLabelOption();
            return new _DataLabelsRender(option.overlappingLabels);
        }

        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The base implementation only records the rectangle; subclasses that override it
            // should still update it so that _rectangle stays current.
            _updateRectangle(rectangle);
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            base._drawView(render, context);
            this._displayablePipeLine._flush(render, context);
        }

        public abstract void _draw(IRender render, IRenderContext context);

        /// <summary>
        /// The condition string is compiled once into a vector rule with the definition's plugins,
        /// and the matching point views are returned in traversal order.
        /// </summary>
        public virtual List<IPointView> _query(string condition)
        {
            List<IPointView> validPointViews = new List<IPointView>();

            var definition = _definition;
            var plugins = definition._pluginCollection;
            var rule = new _VectorConditionalRule(condition, plugins);
            this._traversePointView(new ITraverseViewCallBack<IPointView, ITraverseContext>((pointView, context) =>
            {
                if (rule.evaluate(pointView))
                {
                    validPointViews.push(pointView);
                }
            }), null);

            return validPointViews;
        }

        protected virtual List<IOverlayView> _createOverlayViews()
        {
            List<IOverlayView> list = new List<IOverlayView>();
            foreach (var item in _definition._overlayDefinitions())
            {
                var overlay = _createOverlayView(item);
                if (overlay != null)
                {
                    list.push(overlay);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null when the definition is null or builds no overlay.
        /// </summary>
        protected IOverlayView _createOverlayView(IOverlayDefinition overlayDefinition)
        {
            if (overlayDefinition != null)
            {
                var overlay = overlayDefinition._buildOverlayView(this);
                if (overlay != null)
                {
                    return overlay;
                }
            }

            return null;
        }

        protected virtual List<IConditionalFormattingRule> _createConditionFormattingRules(List<IRuleOption> ruleOptions)
        {
            var list = new List<IConditionalFormattingRule>();
            // For each non-null option, the built-in builders are tried first; otherwise point and
            // series types get their own rule classes, and any other type is dropped.
            foreach (var item in ruleOptions)
            {
                if (item != null)
                {
                    var defaultBuilder = _BuildInConditionalFormattingRuleBuilderCollection._defaultBuildInConditionalFormattingRuleBuilders();
                    var buildInRule = defaultBuilder._conditionalFormattingRule(item, _definition._plotConfigOption.plugins, _definition._pluginCollection);

                    if (buildInRule != null)
                    {
                        list.push(buildInRule);
                    }
                    else
                    {
                        if (item.type == $"{RuleType.point}")
                        {
                            list.push(new _PointConditionalFormattingRule(item, _definition._plotConfigOption.plugins, _definition._pluginCollection));
                        }
                        else if (item.type == $"{RuleType.series}")
                        {
                            list.push(new _SeriesConditionalFormattingRule(item, _definition._plotConfigOption.plugins, _definition._pluginCollection));
                        }
                    }
                }
            }

            return list;
        }

        public override IQueryInterface queryInterface(string name)
        {
            // The names "plot", "iplot" and "model" resolve to this view, and any other name goes
            // to the base lookup.
            if (name == "plot" || name == "iplot" || name == "model")
            {
                return this;
            }
            return base.queryInterface(name);
        }

        public string _id()
        {
            if (_identity == null)
            {
                // Prefixing the layout view's id keeps plot ids distinct across layout views, even
                // when their hashed content matches.
                this._identity = this._getLayoutView()._id() + this._createIdentityContent();
            }
            return _identity;
        }

        public bool _contains(IPoint point)
        {
            // The base plot view never reports a hit for a point.
            return false;
        }

        public bool _cutOff()
        {
            return false;
        }
    }
}
