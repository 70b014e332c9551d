using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DataVisualization.models;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Read-only snapshot of one plot. Point bounds are copied into a list when the model is built,
    /// so later changes to the source do not show through.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PlotModel
    {
        internal PlotModel(IPlotModel plotModel)
        {
            Name = plotModel.name;
            // Null when the plot has no X axis, and the same for the Y axis below.
            AxisXBounds = plotModel.axisX?.rectangle;
            AxisYBounds = plotModel.axisY?.rectangle;
            // Each point keeps only its shape's bounding box. Shapes of an unhandled kind give an
            // empty rectangle at the origin.
            Points = plotModel.points.Select(p => ChartModel.GetShapeBounds(p.Shape)).ToList();
            // PointsCount is fixed at construction and always equals the number of items in
            // Points.
            PointsCount = Points.Count();
        }

        /// <summary> The name of the Plot. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public String Name { get; }

        /// <summary> Coordinates of AxisX if the Plot has such an axis. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF? AxisXBounds { get; }

        /// <summary> Coordinates of AxisY if the Plot has such an axis. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF? AxisYBounds { get; }

        /// <summary> The number of Points in the Plot. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Int32 PointsCount { get; }

        /// <summary> Collection of models of Points. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<RectangleF> Points { get; }
    }
}
