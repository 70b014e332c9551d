/*
 * Builds a vector path one figure at a time: begin a figure at a point, add lines, arcs and Bézier
 * curves, then end or cancel it.
 */
using System;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Drawing
{
    public interface IPath : IDisposable
    {
        bool IsClosed { get; }

        bool FigureStarted { get; }

        bool FigureHasSegments { get; }

        void SetFillMode(FillMode fillMode);

        void BeginFigure(PointF point);

        void EndFigure(FigureEnd figureEnd);

        void CancelFigure();

        void Close();

        RectangleF GetBounds();

        /// <summary>
        /// This overload measures the bounds after the given matrix is applied to the path.
        /// </summary>
        RectangleF GetBounds(Matrix3x2 worldTransform);

        void AddArc(ArcSegment arcSegment);

        void AddLine(PointF pointTo);

        void AddBezier(PointF p1, PointF p2, PointF endPoint);

        void AddQuadraticBezier(PointF p1, PointF endPoint);
    }
}
