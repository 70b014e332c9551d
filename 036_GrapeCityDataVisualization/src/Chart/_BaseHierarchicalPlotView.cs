/*
 * Builds a plot view over hierarchical data. The constructor takes the root from the plot data,
 * has the subclass create a root point view for it, and then walks that tree into a flat list of
 * point views that leaves out the root. The layout policy and string formatting are built on first
 * request and cached. Because C# runs this base constructor before the subclass constructor body,
 * `_createRootPointView` executes before any subclass fields are set in that body.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseHierarchicalPlotView<TOwnerView, TPointView> : _BasePlotView<TOwnerView, IHierarchicalPlotDefinition, IHierarchicalPlotDataModel, TPointView>,
        IHierarchicalPlotView
        where TOwnerView : IPlotListLayoutView
        where TPointView : IHierarchicalPointView
    {
        #region methods

        IStringFormatting _stringFormat;

        protected abstract TPointView _createRootPointView(IBaseHierarchicalPointDataModel dataModel);

        public _BaseHierarchicalPlotView(TOwnerView layoutView, IHierarchicalPlotDefinition definition, IHierarchicalPlotDataModel plotData)
            : base(layoutView, definition, plotData)
        {
            // When the data has no root, the root view stays at its default, so the list of point
            // views built below is empty.
            var dataModel = plotData._root();

            this._stringFormat = null;

            this._rootPointView = dataModel != null ? this._createRootPointView(dataModel) : default(TPointView);
            // This has to come after `_rootPointView` is assigned, because `_generatePointViews`
            // traverses from that field.
            this._pointViews = this._generatePointViews();
        }

        List<IPointView> _generatePointViews()
        {
            var pointViews = new List<IPointView>();
            // The traversal skips the root, so the list holds only its descendants, in the order
            // the root's traversal visits them.
            this._traversePointView<ITraverseContext>((view, context) => pointViews.push(view), null);
            return pointViews;
        }

        public IHierarchicalPlotDefinition _getHierarchicalPlotDefinition()
        {
            return this._definition;
        }

        public IHierarchicalPlotDataModel _getHierarchicalPlotDataModel()
        {
            return this._dataModel;
        }

        public IHierarchicalPointView _getRootPointView()
        {
            return this._rootPointView;
        }

        IHierarchicalPointViewLayoutPolicy pointViewLayoutPolicy;

        public IHierarchicalPointViewLayoutPolicy _getPointViewLayoutPolicy()
        {
            if(this.pointViewLayoutPolicy == null)
            {
                // This is built once from the plugin options present on first call and then reused
                // for every later call.
                this.pointViewLayoutPolicy = _BuildInHierarchicalPointViewLayoutPolicyBuilderCollection._buildInHierarchicalPointViewLayoutPolicyBuilders().hierarchicalPointViewLayoutPolicy(this, _definition._plotConfigOption.plugins, _definition._pluginCollection);
            }

            return this.pointViewLayoutPolicy;
        }

        public IStringFormatting _stringFormatting()
        {
            if(this._stringFormat == null)
            {
                // This is cached in the same way: the constructor leaves the field null, so the
                // first call builds the formatter and later calls return it.
                this._stringFormat = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._definition._pluginCollection);
            }

            return this._stringFormat;
        }

        protected readonly List<IPointView> _pointViews;

        public override List<IPointView> _getPointViews()
        {
            return this._pointViews;
        }

        public override void _traversePointView<TContext>(ITraverseViewCallBack<IPointView, TContext> callback, TContext context)
        {
            if(this._rootPointView != null)
            {
                IHierarchicalPointView rootPointView = this._rootPointView;
                // The root is filtered out by a reference comparison, so the callback sees every
                // descendant but never the root itself.
                rootPointView._traverseHierarchicalPointView<TContext>((view, traverseContext) =>
                {
                    if(view != rootPointView)
                    {
                        callback(view, traverseContext);
                    }
                }, context);
            }
        }

        public override bool _hasSelectedPointView()
        {
            if(this._rootPointView != null)
            {
                // The answer comes entirely from the root point view, and it is false when the
                // plot has no root.
                return this._rootPointView._hasSelectedPointView();
            }

            return false;
        }

        public IHierarchicalPointModel root
        {
            get
            {
                if(this._rootPointView != null)
                {
                    // The conversion runs on every read of this property, and the property is null
                    // when there is no root.
                    return _HierarchicalViewModelUtility._toHierarchicalPointModel(this._rootPointView);
                }

                return null;
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Only "hierarchicalPlot" is answered here; every other name goes to the base class.
            if(name == "hierarchicalPlot")
            {
                return this;
            }

            return base.queryInterface(name);
        }

        #endregion methods

        protected TPointView _rootPointView;
    }
}
