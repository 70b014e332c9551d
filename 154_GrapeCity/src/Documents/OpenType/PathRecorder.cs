/*
 * Records a vector path through the IPath calls, buffering each figure's segments and writing them
 * into an SvgPathBuilder only when the figure ends. The calls must run in order: BeginFigure, then
 * the Add methods, then EndFigure or CancelFigure. A segment call made with no started figure, or
 * with any non-finite coordinate, is dropped without error. Close turns the builder into
 * SvgPathData and releases the builder, after which every mutating call throws. GetBounds works
 * before or after Close and uses the stored FillMode.
 */
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.Svg;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.OpenType
{
    internal class PathRecorder : IPath
    {
        // Not null until Path is closed.
        private SvgPathBuilder pathBuilder;
        /// <summary>
        /// Stays null until Close, which stores the finished path here and drops the builder.
        /// </summary>
        private SvgPathData pathData;
        /// <summary>
        /// Holds the segments of the current figure only, in call order, and is emptied when the
        /// figure ends or is canceled.
        /// </summary>
        private readonly List<Object> segments;
        /// <summary>
        /// Kept apart from the segments because the move-to is written only at EndFigure, and only
        /// if the figure got a segment.
        /// </summary>
        private PointF figureStartPoint;

        internal PathRecorder()
        {
            pathBuilder = new SvgPathBuilder();
            segments = new List<object>();
        }

        /// <summary>
        /// Holds no resources to release; the builder and the path data stay reachable after
        /// disposal.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The fill mode that's used when the path is filled.
        /// </summary>
        internal FillMode FillMode { get; private set; }

        /// <summary>
        /// The path builder that's owned by this instance.
        /// <para/>Not null until the path is closed.
        /// </summary>
        internal SvgPathBuilder Builder => pathBuilder;

        /// <summary>
        /// The path data of this path.
        /// </summary>
        internal SvgPathData Data => pathData;

        /// <summary>
        /// Must be called before Close; here the mode is used only in GetBounds, where it is passed
        /// when the path data becomes a graphics path.
        /// </summary>
        public void SetFillMode(FillMode fillMode)
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            this.FillMode = fillMode;
        }

        public bool IsClosed => pathBuilder == null;

        /// <summary>
        /// Calling Close again does nothing. Segments of a figure that has not been ended never
        /// reach the data, since only EndFigure flushes them.
        /// </summary>
        public void Close()
        {
            if (pathBuilder != null)
            {
                pathData = pathBuilder.ToPathData();
                pathBuilder = null;
            }
        }

        public bool FigureStarted { get; private set; }

        public bool FigureHasSegments => segments.Count > 0;

        public void BeginFigure(PointF startPoint)
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            // Figures cannot nest, so a second BeginFigure without EndFigure or CancelFigure
            // throws.
            if (FigureStarted)
                throw new Exception(Strings.FigureAlreadyStarted);

            // A non-finite start point leaves FigureStarted false, so the figure's later segments
            // are dropped and EndFigure only resets state.
            if (PixelOps.IsNotFinite(startPoint.X) || PixelOps.IsNotFinite(startPoint.Y))
                return;

            this.figureStartPoint = startPoint;
            this.FigureStarted = true;
        }

        public void EndFigure(FigureEnd figureEnd)
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            int segmentsCount = segments.Count;

            // A figure with no segments writes nothing, not even its move-to: BeginFigure at (0,0)
            // followed by EndFigure leaves the builder as it was.
            if (segmentsCount > 0)
            {
                pathBuilder.AddMoveTo(false, figureStartPoint.X, figureStartPoint.Y);

                for (int i = 0; i < segmentsCount; i++)
                {
                    var segment = segments[i];

                    if (segment is LineToSegment lineItem)
                    {
                        var token = lineItem.Point;
                        pathBuilder.AddLineTo(false, token.X, token.Y);
                    }
                    else if (segment is CurveToSegment bezierItem)
                    {
                        var token = bezierItem.ControlPoint1;
                        var token1 = bezierItem.ControlPoint2;
                        var token2 = bezierItem.EndPoint;
                        pathBuilder.AddCurveTo(false, token.X, token.Y, token1.X, token1.Y, token2.X, token2.Y);
                    }
                    else if (segment is QuadraticToSegment quadraticItem)
                    {
                        var token = quadraticItem.ControlPoint;
                        var token1 = quadraticItem.EndPoint;
                        pathBuilder.AddQuadraticBezierCurveTo(false, token.X, token.Y, token1.X, token1.Y);
                    }
                    else if (segment is ArcToSegment arcItem)
                    {
                        var arcSegment = arcItem.Arc;
                        pathBuilder.AddEllipticalArc(false, arcSegment.Size.Width, arcSegment.Size.Height, 
                            arcSegment.RotationAngle, arcSegment.ArcSize, arcSegment.SweepDirection, arcSegment.Point.X, arcSegment.Point.Y);
                    }
                }

                // Only FigureEnd.Closed adds a close-path; any other value leaves the figure open.
                if (figureEnd == FigureEnd.Closed)
                {
                    pathBuilder.AddClosePath(false);
                }

                // Clearing here lets the next figure start with an empty buffer.
                segments.Clear();
            }
            this.FigureStarted = false;
        }

        /// <summary>
        /// Drops the buffered segments without writing anything to the builder; the move-to has not
        /// been written yet, so nothing of the figure remains.
        /// </summary>
        public void CancelFigure()
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            segments.Clear();
            this.FigureStarted = false;
        }

        public void AddArc(ArcSegment arcSegment)
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            var point = arcSegment.Point;
            var size = arcSegment.Size;

            // The end point, radii and rotation must all be finite; ArcSize and SweepDirection are
            // passed through unchecked.
            if (FigureStarted &&
                !PixelOps.IsNotFinite(point.X) && !PixelOps.IsNotFinite(point.Y) &&
                !PixelOps.IsNotFinite(size.Width) && !PixelOps.IsNotFinite(size.Height) &&
                !PixelOps.IsNotFinite(arcSegment.RotationAngle))
            {
                segments.Add(new ArcToSegment { Arc = arcSegment });
            }
        }

        public void AddBezier(PointF point1, PointF point2, PointF point3)
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            // All three points must be finite, or the whole curve is dropped rather than part of
            // it.
            if (FigureStarted &&
                !PixelOps.IsNotFinite(point1.X) && !PixelOps.IsNotFinite(point1.Y) &&
                !PixelOps.IsNotFinite(point2.X) && !PixelOps.IsNotFinite(point2.Y) &&
                !PixelOps.IsNotFinite(point3.X) && !PixelOps.IsNotFinite(point3.Y))
            {
                segments.Add(new CurveToSegment { ControlPoint1 = point1, ControlPoint2 = point2, EndPoint = point3 });
            }
        }

        public void AddLine(PointF point)
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            // A line is stored as its end point only; its start is the previous segment's end or
            // the figure start.
            if (FigureStarted && !PixelOps.IsNotFinite(point.X) && !PixelOps.IsNotFinite(point.Y))
            {
                segments.Add(new LineToSegment { Point = point });
            }
        }

        public void AddQuadraticBezier(PointF controlPoint, PointF endPoint)
        {
            if (pathBuilder == null)
                throw new Exception(Strings.NotSupportedOnClosedPath);

            if (FigureStarted &&
                !PixelOps.IsNotFinite(controlPoint.X) && !PixelOps.IsNotFinite(controlPoint.Y) &&
                !PixelOps.IsNotFinite(endPoint.X) && !PixelOps.IsNotFinite(endPoint.Y))
            {
                segments.Add(new QuadraticToSegment { ControlPoint = controlPoint, EndPoint = endPoint });
            }
        }

        public System.Drawing.RectangleF GetBounds()
        {
            return GetBounds(System.Numerics.Matrix3x2.Identity);
        }

        /// <summary>
        /// Before Close, the bounds come from temporary path data built from the builder, which
        /// stays open; figures that have not been ended are not counted.
        /// </summary>
        public System.Drawing.RectangleF GetBounds(System.Numerics.Matrix3x2 worldTransform)
        {
            var pathData = this.pathData;
            if (pathData == null)
            {
                var pathBuilder = this.pathBuilder;
                // An empty path yields RectangleF.Empty without building a graphics path.
                if (pathBuilder.FigureCount == 0)
                    return RectangleF.Empty;

                pathData = pathBuilder.ToPathData();
            }
            else if (pathData.FigureCount == 0)
            {
                return RectangleF.Empty;
            }

            return pathData.ToGraphicsPath(FillMode).GetBounds(worldTransform);
        }

        /// <summary>
        /// Each of these private records holds one buffered segment until EndFigure replays them
        /// into the builder in order.
        /// </summary>
        private class LineToSegment
        {
            public PointF Point { get; set; }
        }

        private class CurveToSegment
        {
            public PointF ControlPoint1 { get; set; }
            public PointF ControlPoint2 { get; set; }
            public PointF EndPoint { get; set; }
        }

        private class QuadraticToSegment
        {
            public PointF ControlPoint { get; set; }
            public PointF EndPoint { get; set; }
        }

        private class ArcToSegment
        {
            public ArcSegment Arc { get; set; }
        }
    }
}
