/*
 * Turns a DataVisualization chart model into a read-only snapshot of bounding rectangles without
 * rendering anything. The constructor reads the optional header and footer and builds a
 * PlotAreaModel for each plot area, which in turn builds legend and plot models. Every shape on
 * that path is reduced by GetShapeBounds. The collections are materialized with ToList, so
 * enumerating the snapshot does not re-run the projections.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DataVisualization;
using DataVisualization.models;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    ///  <summary> Class contains the result of call Chart GetModel method. Allow to retrieve information about visual elements are drawn into Chart without actually rendering. </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ChartModel
    {
        internal ChartModel(IDvModel dvModel)
        {
            // A missing header or footer leaves its bounds null rather than an empty rectangle.
            if (dvModel.header != null)
            {
                HeaderBounds = GetShapeBounds(dvModel.header.Shape);
            }
            if (dvModel.footer != null)
            {
                FooterBounds = GetShapeBounds(dvModel.footer.Shape);
            }
            PlotAreas = dvModel.plotAreas.Select(pa => new PlotAreaModel(pa)).ToList();
        }

        /// <summary> Returns the Header's boundaries. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF? HeaderBounds { get; }

        /// <summary> Returns the Footer's boundaries. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF? FooterBounds { get; }

        /// <summary> Returns the collection of Plot Areas. </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<PlotAreaModel> PlotAreas { get; }

        /// <summary>
        /// Reduces a shape to its axis-aligned bounding box as a float rectangle. For example, an
        /// ellipse centered at (10, 20) with radii 5 and 3 gives (5, 17, 10, 6).
        /// </summary>
        internal static RectangleF GetShapeBounds(IShape shape)
        {
            switch (shape)
            {
                case RectangleShape rectangle:
                    return new RectangleF((float)rectangle.Left, (float)rectangle.Top, (float)rectangle.Width, (float)rectangle.Height);
                case EllipseShape ellipce:
                    return new RectangleF(
                        (float)(ellipce.CenterX - ellipce.RadiusX),
                        (float)(ellipce.CenterY - ellipce.RadiusY),
                        (float)ellipce.RadiusX * 2,
                        (float)ellipce.RadiusY * 2);
                case PolygonShape polygon:
                    {
                        // The box comes from the extreme point coordinates: points (1, 4), (6, 2)
                        // and (3, 8) give x 1, y 2, width 5 and height 6. An empty point list
                        // makes Min throw.
                        var x = polygon.Points.Min(p => p.X);
                        var y = polygon.Points.Min(p => p.Y);
                        var width = polygon.Points.Max(p => p.X) - x;
                        var height = polygon.Points.Max(p => p.Y) - y;
                        return new RectangleF(x, y, width, height);
                    }
                case LineShape line:
                    {
                        var x = line.Points.Min(p => p.X);
                        var y = line.Points.Min(p => p.Y);
                        var width = line.Points.Max(p => p.X) - x;
                        var height = line.Points.Max(p => p.Y) - y;
                        return new RectangleF(x, y, width, height);
                    }
                case DonutShape donut:
                    // Only the single Radius is used, so the box is a square whose side is twice
                    // the radius.
                    return new RectangleF((float)(donut.CenterX - donut.Radius), (float)(donut.CenterY - donut.Radius), (float)donut.Radius * 2, (float)donut.Radius * 2);
            }
            // A null shape, or any shape type not matched above, yields an all-zero rectangle.
            return default(RectangleF);
        }
    }
}
