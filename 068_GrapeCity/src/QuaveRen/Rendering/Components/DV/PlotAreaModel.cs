using GrapeCity.DataVisualization.Chart;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	/// <summary>
	/// Model for plot area
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class PlotAreaModel
	{
		internal PlotAreaModel(IPlotAreaModel plotAreaModel)
		{
			Bounds = ChartModel.GetShapeBounds(((_PlotAreaView)plotAreaModel)._shape());
			// Each legend keeps its name, bounding box and integer type, read from the legend
			// view.
			Legends = plotAreaModel.legends
				.Select(legend => new LegendModel(
					(string)legend.name,
					ChartModel.GetShapeBounds(((_LegendView)legend)._shape()),
					(int)((_LegendView)legend).legendType))
				.ToList();

			// Only the first pane's plots are read; an area with no panes makes First throw.
			Plots = plotAreaModel.plotsPanes.First().plots.Select(
					p => new PlotModel(p))
					.ToList();
		}

		/// <summary>
		/// Gets the bounds of the plot area
		/// </summary>
		/// <value> The bounds of the plot area.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds { get; }

		/// <summary>
		/// Gets the list of the legends
		/// </summary>
		/// <value> The collection of legends.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<LegendModel> Legends { get; }

		/// <summary>
		/// Gets the list of the plots
		/// </summary>
		/// <value> The collection of the plots.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<PlotModel> Plots { get; }
	}
}
