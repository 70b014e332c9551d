using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DataVisualization.models;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    ///  <summary> Represents a Plot Area of the model returned by the Chart GetModel method. </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PlotAreaModel
    {
        internal PlotAreaModel(IPlotAreaModel plotAreaModel)
        {
            Bounds = ChartModel.GetShapeBounds(plotAreaModel.Shape);
            // Legends and plots are copied into lists once, so repeated enumeration does not
            // rebuild the models.
            Legends = plotAreaModel.legends.Select(l => new LegendModel(l.title, ChartModel.GetShapeBounds(l.Shape), l.kind)).ToList();
            Plots = plotAreaModel.plots.Select(p => new PlotModel(p)).ToList();
        }

        /// <summary> Returns the PlotArea's boundaries. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Bounds { get; }

        /// <summary> Returns the collection of the PlotArea's Legends. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<LegendModel> Legends { get; }

        /// <summary> Returns the collection of Plots. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<PlotModel> Plots { get; }
    }
}
