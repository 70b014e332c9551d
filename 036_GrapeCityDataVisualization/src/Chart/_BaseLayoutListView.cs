/*
 * Base for a bordered view that owns a list of child layout views. Subclasses build the list in
 * _createLayoutViews; _getLayoutViews creates it on first use and caches it, so _layoutData and
 * dispose act on the same children.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// _BaseLayoutListView
	/// </summary>
	public abstract class _BaseLayoutListView<TOwnerView> :
		_BorderedRectangleView<TOwnerView>,
		ILayoutListView
		where TOwnerView : IView
	{
		private List<ILayoutView> _childViews;

		/// <summary>
		/// #layout_abstract_create_view
		/// </summary>
		protected abstract List<ILayoutView> _createLayoutViews();

		/// <summary>
		/// #plot_area_abstract_get_plot_area_view
		/// </summary>
		public abstract IPlotAreaView _getPlotAreaView();

		/// <summary>
		/// #view_abstract_id
		/// </summary>
		public abstract string _id();

		public _BaseLayoutListView(TOwnerView ownerView)
			: base(ownerView)
		{
		}

		/// <summary>
		/// #layout_impl_data
		/// </summary>
		public virtual void _layoutData()
		{
			foreach (var view in _getLayoutViews())
			{
				view._layoutData();
			}
		}

		protected ILayoutView _createLayoutView(ILayoutListView ownerView, ILayoutDefinition definition)
		{
			return definition._createView(this);
		}

		/// <summary>
		/// #text_view_impl_createChildViews
		/// </summary>
		public List<ILayoutView> _getLayoutViews()
		{
			// Creation waits for the first call, and the cached list is reused afterwards, so the
			// factory runs once per instance.
			if (_childViews == null)
			{
				_childViews = _createLayoutViews();
			}
			return _childViews;
		}

		/// <summary>
		/// #common_disposable_dispose
		/// </summary>
		public virtual void dispose()
		{
			// If the children were never requested, there is nothing to dispose.
			if (_childViews != null)
			{
				foreach (var view in _childViews)
				{
					view.dispose();
				}
			}
		}
	}
}
