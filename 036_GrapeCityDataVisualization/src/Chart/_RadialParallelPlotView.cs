/*
 * Lays out a parallel plot on a circle by giving each axis view the same center and radius and its
 * own angle, evenly spaced around a full turn. Every axis is then laid out in the square that
 * encloses that circle. The base class's content layout runs after the axes.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart {
	public abstract class
	_RadialParallelPlotView<TOwnerView, TSeriesView, TPlotDefinition, TPlotDataModel>
	: _BaseParallelPlotView<TOwnerView, TSeriesView, TPlotDefinition, TPlotDataModel>, IRadialParallelPlotView
	where TOwnerView : IPlotListLayoutView
	where TSeriesView : IParallelSeriesView
	where TPlotDefinition : IParallelPlotDefinition
	where TPlotDataModel : IParallelPlotDataModel
	{
		public
		_RadialParallelPlotView(
			TOwnerView layoutView,
			TPlotDefinition definition,
			TPlotDataModel plotData
		) : base(layoutView, definition, plotData)
		{
		}

		#region LAYOUT

		protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
		{
			var axisViews = _getAxisViews().asArray<IRadialParallelAxisView>();

			if (axisViews.Count > 0)
			{
				// Axes are spaced evenly, so with 4 axes the step is 90 and the angles are 0, 90,
				// 180 and 270.
				double degreeStep = 360.0 / axisViews.Count;

				var center = new _Point((rectangle.left + rectangle.right) / 2, (rectangle.top + rectangle.bottom) / 2);
				// The smaller half-side keeps the circle inside the rectangle, so a 200x100
				// rectangle gives radius 50.
				var radius = GrapeCity.DataVisualization.TypeScript.Math.min(rectangle.width / 2, rectangle.height / 2);

				var newRectangle = new _Rectangle(center.x - radius, center.y - radius, radius * 2, radius * 2);

				var degree = 0.0;

				foreach (var axisView in axisViews)
				{
					axisView._center = center;
					axisView._radius = radius;
					axisView._degree = degree;

					// The scale is initialized after center, radius and angle are set and before
					// the axis is laid out.
					axisView._initScale();

					axisView._layout(render, newRectangle, context);

					degree += degreeStep;
				}
			}

			// This runs even when there are no axes.
			base._layoutContent(render, rectangle, context);
		}

		#endregion

		protected
		override
		IParallelAxisView1
		_createAxisView(
			IParallelCategoryValueModel categoryValue,
			IAxisOption option,
			IDimension dimension
		) {
			return new _RadialParallelAxisView(this, option, categoryValue, dimension);
		}
	}
}
