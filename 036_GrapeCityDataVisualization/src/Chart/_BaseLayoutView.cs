/*
 * Base class for a single layout inside an owning layout list view. It holds the layout definition
 * it was created from and the rectangle assigned during the last layout. It builds a cached
 * identity string from the owner's id and its position in the owner's list. It answers interface
 * queries for four names. Subclasses supply data loading, disposal, selection state, plot
 * traversal and the plot pane and plot view lists.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseLayoutView<TOwnerView, TDefinition> : _BaseView<TOwnerView>, ILayoutView
        where TOwnerView : ILayoutListView
        where TDefinition : ILayoutDefinition
    {
        string _idField;
        /// <summary>
        /// Starts as the shared read-only rectangle, so _rectangle() never returns null before the
        /// first layout.
        /// </summary>
        IRectangle _rectangleField = _Rectangle.ReadOnlyRect;
        protected readonly TDefinition _definition;
        public _BaseLayoutView(TOwnerView ownerView, TDefinition definition) : base(ownerView)
        {
            this._definition = definition;
        }
        protected string _createIdentityContent()
        {
            return "layout-" + this._ownerView._getLayoutViews().indexOf(this).ToString();
        }

        public IRectangle _rectangle()
        {
            return this._rectangleField;
        }
        protected void _updateRectangle(IRectangle value)
        {
            this._rectangleField = value;
        }

        public abstract void dispose();

        public abstract void _layoutData();
        /// <summary>
        /// The public layout call forwards to the virtual _layoutContent, so subclasses change
        /// behaviour there and not here.
        /// </summary>
        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._layoutContent(render, rectangle, context);
        }
        /// <summary>
        /// Overrides that do not call base or _updateRectangle leave _rectangle() reporting the old
        /// rectangle.
        /// </summary>
        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._updateRectangle(rectangle);
        }
        public abstract bool _hasSelection();

        public abstract void _traversePlotView<TContext>(ITraverseViewCallBack<IPlotView, TContext> callback, TContext context) where TContext : ITraverseContext;
        public ILayoutDefinition _getDefinition()
        {
            return this._definition;
        }
        public IPlotAreaView _getPlotAreaView()
        {
            return this._ownerView._getPlotAreaView();
        }



        /// <summary>
        /// The id is built on the first call and cached, so moving this view to a different
        /// position in the owner's list later does not change it. Example: an owner id "c1" and
        /// index 2 give "c1layout-2".
        /// </summary>
        public string _id()
        {
            if (this._idField == null)
            {
                this._idField = this._ownerView._id() + this._createIdentityContent();
            }

            return this._idField;
        }


        public abstract GrapeCity.DataVisualization.Options.ElementType type { get; }
        public abstract IViewModel parent { get; }


        /// <summary>
        /// Returns this view for the four recognised names, which must match exactly, including
        /// case, and returns null for any other name.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ILayoutModel")
            {
                return this;
            }
            if (name == "IViewModel")
            {
                return this;
            }
            if (name == "IIdentityView")
            {
                return this;
            }
            if (name == "ILayoutView")
            {
                return this;
            }
            return null;
        }
        public abstract List<IPlotsPaneModel> _plotsPaneViews();


        public abstract List<IPlotView> _findAllPlotViews();
        public abstract void _loadDataSource(IDataSource dataSource);
    }
}
