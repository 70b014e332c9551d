using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Provides event arguments for a <see cref="Graph"/> <see cref="MouseEvent"/>.
    /// </summary>
    public sealed class GraphMouseEventArgs : EventArgs
    {
        private readonly ISharpGraph graph;
        private readonly ShapeArea shapeArea;
        private readonly Point sourcePoint;
        private readonly PointF userPoint;
        private readonly bool isLeftMouseButton;
        private readonly int pointIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphMouseEventArgs" /> class.
        /// </summary>
        /// <param name="graph">The graph object associated with event.</param>
        /// <param name="shapeArea">The shape area for the event.</param>
        /// <param name="sourcePoint">The Windows form point where event was raised.</param>
        /// <param name="isLeftMouseButton">Indicates whether left or right mouse button was pressed during the event.</param>
        /// <param name="pointIndex">Index of the point object associated with event.</param>
        public GraphMouseEventArgs(ISharpGraph graph, ShapeArea shapeArea, Point sourcePoint, bool isLeftMouseButton, int pointIndex = -1)
        {
            this.graph = graph;
            this.shapeArea = shapeArea;
            this.sourcePoint = sourcePoint;
            // The user point is computed once at construction, so later changes to the shape
            // area's transforms do not affect it.
            userPoint = GetUserPoint(shapeArea, sourcePoint);
            this.isLeftMouseButton = isLeftMouseButton;
            this.pointIndex = pointIndex;
        }

        /// <summary>
        /// Translates the specific point in form coordinates into a coordinates inside the <see cref="Graph" />.
        /// </summary>
        /// <param name="shapeArea">An instance of the <see cref="ShapeArea" /> object.</param>
        /// <param name="sourcePoint">An instance of the <see cref="T:System.Drawing.Point" /> structure to translate.</param>
        /// <returns>An instance of the <see cref="T:System.Drawing.PointF" /> object that represents the converted point.</returns>
        private static PointF GetUserPoint(ShapeArea shapeArea, PointF sourcePoint)
        {
            if (shapeArea?.InvertedTransform != null)
            {
                // TransformPoints rewrites the array in place. The argument value passed to the
                // next step is not the value in the array.
                var points = new[] { sourcePoint };
                shapeArea.InvertedTransform.TransformPoints(points);
                if (shapeArea.DrawParams.source != null)
                    return shapeArea.DrawParams.source.Transform(sourcePoint);
            }

            // A user point of (0, 0) is ambiguous because it can also mean that no mapping was
            // available.
            return PointF.Empty;
        }

        /// <summary>
        /// Gets the <see cref="Chart.Graph"/> object that raised the event.
        /// </summary>
        public ISharpGraph Graph
        {
            get { return graph; }
        }

        /// <summary>
        /// Gets the index of the point object associated with event.
        /// </summary>
        public int PointIndex
        {
            get { return pointIndex; }
        }

        /// <summary>
        /// Gets a value indicating whether left or right mouse button was presed.
        /// </summary>
        public bool IsLeftMouseButton { get { return isLeftMouseButton; } }

        /// <summary>
        /// Gets a translated user's coordinates where event was raised.
        /// </summary>
        public PointF UserPoint { get { return userPoint; } }

        /// <summary>
        /// Gets an original Windows form coordinates where event was raised.
        /// </summary>
        public Point SourcePoint { get { return sourcePoint; } }

        /// <summary>
        /// Provides access to the shape area and the underlying drawing parameters,
        /// which include the shape canvas, requested rectangle, transformation matrices,
        /// axes ranges and more.
        /// </summary>
        public ShapeArea ShapeArea { get { return shapeArea; } }
    }
}
