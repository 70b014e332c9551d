using GrapeCity.DataVisualization.Chart;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	/// <summary>
	/// Model for plot
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class PlotModel
	{
		internal PlotModel(
			IPlotModel plotModel)
		{
			Name = (string)plotModel.name;

			// With swapped axes the view's X axis is drawn vertically, so its rectangle becomes
			// the Y bounds and the Y axis view fills the X bounds.
			if (plotModel.option.config.swapAxes)
			{
				// The cast assumes every plot is a cartesian view; any other plot kind throws
				// InvalidCastException here.
				AxisYBounds = ConvertToRectangleF(((_CartesianPlotView)plotModel)._xAxisView()
					._rectangle());
				AxisXBounds = ConvertToRectangleF(((_CartesianPlotView)plotModel)._yAxisView()
					._rectangle());
			}
			else
			{
				AxisXBounds = ConvertToRectangleF(((_CartesianPlotView)plotModel)._xAxisView()
					._rectangle());
				AxisYBounds = ConvertToRectangleF(((_CartesianPlotView)plotModel)._yAxisView()
					._rectangle());
			}

			// Each point view is cast to a cartesian point; shapes that cannot be measured come
			// back as empty rectangles.
			Points = plotModel.points
				.Select(p => ChartModel.GetShapeBounds(((_CartesianPointView)p)._shape()))
				.ToList();

			// The list is materialized above, so the count is taken once and matches Points.
			PointsCount = Points.Count();
		}

		/// <summary>
		/// Copies double coordinates into floats; a rectangle at left 10.5, top 20, width 100,
		/// height 40 keeps those values.
		/// </summary>
		private static RectangleF ConvertToRectangleF(Rect typscriptRect)
		{
			return new RectangleF(
				(float)typscriptRect.left,
				(float)typscriptRect.top,
				(float)typscriptRect.width,
				(float)typscriptRect.height);
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name { get; }

		/// <summary>
		/// Gets the bounds of the X axis.
		/// </summary>
		/// <value>The axis X bounds.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF? AxisXBounds { get; }

		/// <summary>
		/// Gets the bounds of the Y axis.
		/// </summary>
		/// <value>The axis Y bounds.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF? AxisYBounds { get; }

		/// <summary>
		/// Gets the count of points.
		/// </summary>
		/// <value>The number of points.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int PointsCount { get; }

		/// <summary>
		/// Gets the list of point bounds.
		/// </summary>
		/// <value>The collection of point bounds.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<RectangleF> Points { get; }
	}
}
