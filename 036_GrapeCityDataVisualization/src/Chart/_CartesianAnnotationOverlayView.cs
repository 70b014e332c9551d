/*
 * Builds the cartesian layer that carries annotation overlays and reports their combined bounds.
 * _buildOverlayItemViews walks the owner plot's cartesian group views and makes one overlay group
 * view for each. useData prepares every item view held in the readonly item list. The group list
 * is replaced on each build, while the item list keeps one instance for the life of the view.
 * Bounds are reached through queryInterface("IBoxBounded"), which wraps this view so that callers
 * can use _getBoundingRectangle.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	abstract public class _CartesianAnnotationOverlayView<TPlotView> : _BaseAnnotationOverlayView<TPlotView, IAnnotationOverlayDefinition, IAnnotationOverlayItemView>, ICartesianAnnotationOverlayView, IBoxBounded
		where TPlotView : ICartesianPlotView
	{
		private readonly List<IAnnotationOverlayItemView> _annotationOverlayItemViews;
		private List<ICartesianOverlayGroupView> _groupViews;
		public _CartesianAnnotationOverlayView(TPlotView ownerView, IAnnotationOverlayDefinition definition) : base(ownerView, definition)
		{
			this._annotationOverlayItemViews = new System.Collections.Generic.List<IAnnotationOverlayItemView>();
			this._groupViews = new System.Collections.Generic.List<ICartesianOverlayGroupView>();
		}
		//override
		public override void useData()
		{
			// Each item is initialized before its conditional format rules run, so the rules act
			// on an item that is already set up.
			var gr = this._getAnnotationOverlayItemViews();
			foreach (var item in gr)
			{
				item.initialize();
				item._runConditionalFormatRules();
			}
		}
		public List<ICartesianOverlayGroupView> _getGroupViews()
		{
			return this._groupViews.asArray();
		}
		//override
		public override System.Collections.Generic.List<IAnnotationOverlayItemView> _getAnnotationOverlayItemViews()
		{
			return this._annotationOverlayItemViews;
		}
		//override
		public override void _buildOverlayItemViews()
		{
			// Assigns a new list instead of appending, so a rebuild drops the group views from any
			// earlier build.
			this._groupViews = this._createCartesianOverlayGroupViews();
		}
		protected List<ICartesianOverlayGroupView> _createCartesianOverlayGroupViews()
		{
			var groupViews = new List<ICartesianOverlayGroupView>();
			_ownerView._traverseCartesianGroupView(
					(ICartesianGroupView cartesianGroupView, ITraverseContext _) =>
					{
						var groupView = this._createOverlayGroupView(cartesianGroupView);
						// A null from the factory is skipped, so the list holds only group views
						// that were actually created.
						if (groupView != null)
						{
							groupViews.push(groupView);
						}
					}, null
				);
			return groupViews;
		}
		protected ICartesianOverlayGroupView _createOverlayGroupView(ICartesianGroupView cartesianGroupView)
		{
			return new _CartesianOverlayGroupView(this, cartesianGroupView);
		}
		public IRectangle _getBoundingRectangle()
		{
			// Only visible items that answer IBoxBounded contribute. With three items where one is
			// hidden and one lacks the interface, the result is the remaining item's rectangle.
			var boundingRectangles = new List<IRectangle>();
			var gr = this._getAnnotationOverlayItemViews();
			foreach (var item in gr)
			{
				if (item._isVisible() == false)
				{
					continue;
				}
				var boxBounded = item.queryInterface("IBoxBounded") as IBoxBounded;
				if (boxBounded == null)
				{
					continue;
				}
				boundingRectangles.push(boxBounded._getBoundingRectangle());
			}
			if (boundingRectangles.Count > 0)
			{
				return _RectangleUtility._unionOfRectangles(boundingRectangles.toArray());
			}
			// Returns null rather than an empty rectangle when no item contributed, so callers
			// must handle null.
			return null;
		}
		//override
		public override IQueryInterface queryInterface(string name)
		{
			if (name == "IBoxBounded")
			{
				return BoxBounded._pack(this);
			}
			return base.queryInterface(name);
		}
		public ICartesianPlotView _getCartesianPlotView()
		{
			// For a non-null owner this cast cannot fail, because TPlotView is constrained to
			// ICartesianPlotView.
			return (ICartesianPlotView)this._ownerView;
		}
		public IOverlayRangePolicy buildRangePolicy()
		{
			return new _CartesianAnnotationOverlayRangePolicy(this);
		}
	}
}
