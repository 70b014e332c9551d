/*
 * Draws one chart marker of a chosen kind, centred on a point, with an optional fill and an
 * optional outline. DrawInternal first builds a bounding square of side Size and fits the fill to
 * it. It then either computes polygon vertices (square, triangles, diamond), which are filled and
 * then outlined, or draws crosses, circles and points directly through the Device. Which way a
 * triangle points depends on the fill's IsInvertedY flag.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Processing;
using GrapeCity.QuaveRen.Chart.General;
using GrapeCity.QuaveRen.Chart.Processing;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    internal class MarkerShape : Shape
    {
        /// <summary>
        /// Inradius of an equilateral triangle of side 1, about 0.2887; multiplied by Size it sets
        /// how far a triangle's base lies from its centre.
        /// </summary>
        private static readonly float CTRIANGLE_CENTER = 0.5f / (float)Math.Sqrt(3);
        private PointF markerPosition = new PointF(0, 0);
        private float markerSize;
        private Backdrop fillStyle;
        private Line lineStyle;
        private Marker.MarkerType markerType;

        public MarkerShape(Marker.MarkerType type, PointF position, float size)
        {
            markerPosition = position;
            markerType = type;
            markerSize = size;
        }

        /// <summary>
        /// Position of marker on Plot2D
        /// </summary>
        public PointF Position { get { return markerPosition; } set { markerPosition = value; } }

        /// <summary>
        /// Marker size - so it's height and length
        /// </summary>
        public float Size { get { return markerSize; } set { markerSize = value; } }

        /// <summary>
        /// Marker type - may be any value
        /// from Marker.MarkerType
        /// </summary>
        public Marker.MarkerType Type { get { return markerType; } set { markerType = value; } }


        public Backdrop FillStyle { get { return fillStyle; } set { fillStyle = value; } }

        public Line LineStyle { get { return lineStyle; } set { lineStyle = value; } }


        protected override void DrawInternal(Device d)
        {
            // Nothing is drawn for a zero size, for the None type, or when neither a fill nor an
            // outline is set.
            if (Size == 0 || (Marker.MarkerType.None == Type) || (fillStyle == null && lineStyle == null))
                return;

            PointF[] vertices = null;

            float halfSize = 0.5f * Size;
            // Distance from Position to a triangle's base, Size·0.2887·0.88. For Size 10 it is
            // about 2.54, and the apex lies 2·2.54 ≈ 5.08 on the other side, so the triangle is
            // 0.88 of an equilateral triangle's height.
            float middleY = Size * CTRIANGLE_CENTER * 0.88f;

            // Square of side Size centred on Position; it is the Square marker's outline and also
            // the box the fill is fitted to for every marker type.
            PointF[] _rectVertices = new PointF[4] { new PointF(Position.X - halfSize, Position.Y - halfSize),
                                                    new PointF(Position.X + halfSize, Position.Y - halfSize),
                                                    new PointF(Position.X + halfSize, Position.Y + halfSize),
                                                    new PointF(Position.X - halfSize, Position.Y + halfSize)};

            if (fillStyle != null)
                fillStyle.FitToRectangle(_rectVertices);

            // Unless the fill reports an inverted Y axis, middleY is negated, so the Triangle apex
            // gets a smaller Y than its base and the InvTriangle apex a larger one.
            if (fillStyle == null || !fillStyle.IsInvertedY)
                middleY = -middleY;

            switch (Type)
            {
                case Marker.MarkerType.Square:
                    vertices = _rectVertices;
                    break;
                case Marker.MarkerType.Triangle:
                // Pyramid shares the Triangle outline.
                case Marker.MarkerType.Pyramid:
                    vertices = new PointF[3]{   new PointF(Position.X, Position.Y + 2 * middleY),
                                                new PointF(Position.X + halfSize, Position.Y - middleY),
                                                new PointF(Position.X - halfSize, Position.Y - middleY)};
                    break;
                case Marker.MarkerType.InvTriangle:
                    vertices = new PointF[3]{   new PointF(Position.X, Position.Y - 2 * middleY),
                                                new PointF(Position.X + halfSize, Position.Y + middleY),
                                                new PointF(Position.X - halfSize, Position.Y + middleY)};
                    break;
                case Marker.MarkerType.Diamond:
                    vertices = new PointF[4]{   new PointF(Position.X, Position.Y - halfSize),
                                                new PointF(Position.X + halfSize, Position.Y),
                                                new PointF(Position.X, Position.Y + halfSize),
                                                new PointF(Position.X - halfSize, Position.Y)};
                    break;
                case Marker.MarkerType.Cross:
                    // A cross has only strokes, so a fill alone draws nothing; the two diagonals
                    // of the bounding square are drawn as open polylines.
                    if (lineStyle != null)
                    {
                        PointF[] cross1 = new PointF[]{new PointF(Position.X - halfSize, Position.Y - halfSize), new PointF(Position.X + halfSize, Position.Y + halfSize)};
                        PointF[] cross2 = new PointF[]{new PointF(Position.X - halfSize, Position.Y + halfSize), new PointF(Position.X + halfSize, Position.Y - halfSize)};

                        d.DrawPolyline(lineStyle, cross1, false);
                        d.DrawPolyline(lineStyle, cross2, false);
                    }
                    break;
                case Marker.MarkerType.Circle:
                    // Full circle of radius halfSize, from 0 to 2π radians, drawn with both
                    // styles, either of which may be null.
                    d.DrawSector(lineStyle, fillStyle, Position, 0f, 0f, halfSize, halfSize, 0f, 2 * (float)Math.PI, false);
                    break;
                case Marker.MarkerType.Point:
                    // Point is filled in the line colour with no outline, so without a LineStyle
                    // nothing is drawn for this type.
                    if (LineStyle != null)
                        d.DrawSector(null, new Backdrop(LineStyle.Color), Position, 0f, 0f, halfSize, halfSize, 0f, 2 * (float)Math.PI, true);
                    break;
            }

            // Only the polygon types set vertices; the fill is painted before the closed outline
            // so the outline stays on top.
            if (vertices != null)
            {
                if (fillStyle != null)
                    d.DrawPolygon(fillStyle, vertices);
                if (lineStyle != null)
                    d.DrawPolyline(lineStyle, vertices, true);
            }
        }
    }
}
