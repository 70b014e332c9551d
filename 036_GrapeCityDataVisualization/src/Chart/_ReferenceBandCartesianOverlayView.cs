/*
 * Overlay view for a reference band on a cartesian plot. It holds the band's normalized start and
 * end and its fill color, and it builds one item view per group view. The axis mode picks the item
 * type: a polar ring, a ternary polygon or a plain area. Item views read _start and _end when they
 * lay out.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ReferenceBandCartesianOverlayView : _CartesianOverlayView<ICartesianPlotView, IReferenceBandDefinition>, IReferenceBandCartesianOverlayView
	{		
		private IColor fillColorValue;

		private readonly double startValue;
		private readonly double endValue;
			
		/// <summary>
		/// Start and end are ordered here, so start is never above end; an option with start 10 and
		/// end 2 gives 2 and 10.
		/// </summary>
		public _ReferenceBandCartesianOverlayView(ICartesianPlotView ownerView, IReferenceBandDefinition definition) : base(ownerView, definition)
		{
			var option = this._referenceBandOverlayDefinition()._option;
			var arr1 = new double?[] { option.start, option.end };
			var arr2 = new double?[] { option.start, option.end };
			var start = GrapeCity.DataVisualization.TypeScript.Math.min(arr1);
			var end = GrapeCity.DataVisualization.TypeScript.Math.max(arr2);

			this.startValue = start;
			this.endValue = end;
		}

		public IReferenceBandDefinition _referenceBandOverlayDefinition()
		{
			return this._definition;
		}

		public double _start()
		{
			return this.startValue;
		}

		public double _end()
		{
			return this.endValue;
		}

		public IColor _fillColor()
		{
			return this.fillColorValue;
		}

		/// <summary>
		/// The fill comes from style.fill when it is set; otherwise the view's own color is used.
		/// </summary>
		public override void _initializeStyle()
		{
			IReferenceBandOverlayOption option = _referenceBandOverlayDefinition()._option;

			if(option.style != null)
            {
				if (option.style.fill != null)
					this.fillColorValue = _OptionUtility._colorFromOption(option.style.fill);
				else
					this.fillColorValue = this._getColor();
            }
			else
				this.fillColorValue = this._getColor();
		}

        public override void _buildOverlayItemViews()
        {
			base._buildOverlayItemViews();
			// Text plots get no band item views beyond those the base builds.
			if (this._ownerView is ITextCartesianPlotView)
				return;
			foreach (var groupView in this._getGroupViews())
			{
				AxisMode axisMode = default;
				IReferenceBandCartesianOverlayItemView overlayItemView = null;	
					
				axisMode = _getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
				overlayItemView = this._createOverlayItemView(axisMode, this, groupView);
				
				this._itemViews().push(overlayItemView);				
			}
												
		}

		/// <summary>
		/// Polar and ternary modes get their own shapes, and every other mode falls back to the
		/// rectangular area item.
		/// </summary>
		private IReferenceBandCartesianOverlayItemView _createOverlayItemView(AxisMode axisMode, IReferenceBandCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView)
		{		
			if (axisMode == AxisMode.polar)
                return new _CartesianRadialAreaReferenceBandOverlayItemView(overlayView, overlayGroupView);
			
			if (axisMode == AxisMode.ternary)
				return new _CartesianPolygonalReferenceBandOverlayItemView(overlayView, overlayGroupView);
			return new _CartesianAreaReferenceBandOverlayItemView(overlayView, overlayGroupView);
		}

		public override void useData()
		{
		}

		public System.Collections.Generic.List<IOverlayItemModel> overlayItems
		{
			get
			{
				// The item-view list is copied before mapping, so the returned models are a
				// separate list.
				return this._itemViews().slice().map(item=>item._toOverlayItemModel());
			}
		}

		public GrapeCity.DataVisualization.Chart.IOverlayRangePolicy buildRangePolicy()
		{
			return new _CartesianReferenceBandOverlayRangePolicy(this);
		}

		public override IQueryInterface queryInterface(string name)
        {
			if (name == nameof(IReferenceBandCartesianOverlayView))
				return this;
			
			return base.queryInterface(name);
        }
	}
}
