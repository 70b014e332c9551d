/*
 * Holds the layout views created from a plot-area definition for one point view, and lays them
 * out, renders them and hit-tests them as a group. The constructor stores the definition, then
 * gives every resulting layout view its own data source built from the owner's data slices. Layout
 * and render hand each child a fresh render context with empty label lists instead of the caller's
 * context. Hit testing asks the children in reverse order before falling back to the base test.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    //point layout list view
    public class _PointLayoutListView : _BaseLayoutListView<IPointView>, IPointLayoutListView
    {
        public _PointLayoutListView(IPointView ownerView, IInnerPlotAreaDefinition definition) : base(ownerView)
        {
            // _createLayoutViews reads _definition, so this assignment has to come before any
            // layout view is created or requested below.
            this._definition = definition;

            PluginCollection pluginCollection = ownerView._getPlotView()._getDefinition()._pluginCollection;
            foreach (ILayoutView view in this._getLayoutViews())
            {
                // A new data source is built for each layout view from the same _dataSlices and
                // plugin collection; a null result leaves that view without a loaded source.
                IDataSource itemSource = _BuildInDataSourceBuilderCollection._defaultBuildInDataSourceBuilders()._buildDataSourceWithSlices(ownerView._dataSlices, null, pluginCollection);

                if(itemSource!=null)
                {
                    view._loadDataSource(itemSource);
                }
            }


        }

        public IInnerPlotAreaDefinition _definition { get; private set; }
        public IPlotAreaView _plotAreaView()
        {
            return _pointView()._getPlotView()._getLayoutView()._getPlotAreaView();
        }
        public IPointView _pointView()
        {
            return this._ownerView;
        }

        protected override List<ILayoutView> _createLayoutViews()
        {
            List<ILayoutView> subViews = new List<ILayoutView>();

            // Each layout definition yields at most one view; definitions for which
            // _createLayoutView returns null are skipped, so the list can be shorter than
            // _layoutDefinitions or empty.
            foreach (ILayoutDefinition definition in this._definition._layoutDefinitions)
            {
                ILayoutView view = this._createLayoutView(this, definition);
                if (view != null)
                {
                    subViews.push(view);
                }
            }

            return subViews;
        }

        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The caller's context is not used: the children share this fresh context, so label
            // rectangles they collect are seen only among themselves and not by views outside this
            // list.
            IRenderContext viewContext = new _RenderContext();
            viewContext._labels = new List<_RectangleShape>();
            viewContext._legendsLabels = new List<IRectangle>();
            viewContext._axisLabels = new List<_RectangleShape>();
            viewContext._headerLabels = new List<IRectangle>();
            viewContext._footerLabels = new List<IRectangle>();

            // Every child is laid out in the same rectangle that was given to this view.
            foreach (ILayoutView view in this._getLayoutViews())
            {
                view._layout(render, rectangle, viewContext);
            }

            // Once all children are done, the lists are replaced by empty ones.
            viewContext._headerLabels = new List<IRectangle>();
            viewContext._footerLabels = new List<IRectangle>();
            viewContext._labels = new List<_RectangleShape>();
            viewContext._legendsLabels = new List<IRectangle>();
            viewContext._axisLabels = new List<_RectangleShape>();
        }

        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Same private context setup as in layout; _render is called without the rectangle
            // argument.
            IRenderContext viewContext = new _RenderContext();
            viewContext._labels = new List<_RectangleShape>();
            viewContext._legendsLabels = new List<IRectangle>();
            viewContext._axisLabels = new List<_RectangleShape>();
            viewContext._headerLabels = new List<IRectangle>();
            viewContext._footerLabels = new List<IRectangle>();

            foreach (ILayoutView view in this._getLayoutViews())
            {
                view._render(render, viewContext);
            }

            viewContext._headerLabels = new List<IRectangle>();
            viewContext._footerLabels = new List<IRectangle>();
            viewContext._labels = new List<_RectangleShape>();
            viewContext._legendsLabels = new List<IRectangle>();
            viewContext._axisLabels = new List<_RectangleShape>();
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // A view on another z-level never reports a hit, and its children are not examined.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            HitTestResult hitTestResult = null;

            IRectangle rect = this._getRectangle();
            if (rect != null)
            {
                if (rect.contains(point))
                {
                    // Children are asked last to first, the reverse of the render order, so the
                    // first hit found comes from the child drawn latest.
                    foreach (var child in this._getLayoutViews().slice().reverse())
                    {
                        hitTestResult = child?._hitTest(point, currentZLevel, prediction);
                        if (hitTestResult != null)
                        {
                            return hitTestResult;
                        }
                    }
                }
            }
            // Reached when the rectangle is null, the point lies outside it, or no child reports a
            // hit.
            return base._hitTest(point, currentZLevel, prediction);


        }
        /// <summary>
        /// Resolves through the owner point's plot view, the same chain used by _plotAreaView.
        /// </summary>
        public override IPlotAreaView _getPlotAreaView()
        {
            return this._ownerView._getPlotView()._getLayoutView()._getPlotAreaView();
        }

        /// <summary>
        /// Shares the owner point view's id.
        /// </summary>
        public override string _id()
        {
            return this._ownerView._id();
        }

        
    }
}
