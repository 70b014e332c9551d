/*
 * Builds a shape whose two ends are regular polygons with SideCount corners, joined by four-sided
 * side faces, with one end scaled by Inset, and draws it face by face. Render computes the unit
 * polygon corners, then turns Bounds, Rotation and SpikeLength into an origin plus two axes for
 * each face. For each face it sets the renderer's frame with SetPoints and adds a shared
 * unit-space shape. The renderer's ContainsTriangleAt test splits the faces into two passes, and
 * the first pass runs only for a transparent backdrop under a non-Identical projection.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing.Drawing2D;
using System.Linq;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class SpikeBubble : ChartItem
    {
        /// <summary>
        /// Factor between unit polygon coordinates and shape coordinates. At 1, the scaled points
        /// equal the unit points and the axis divisions change nothing.
        /// </summary>
        private const float UnitScale = 1f;
        private System.Drawing.RectangleF _bounds;
        private float _inset;
        private float _startAngle;
        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop _backdrop;
        private GrapeCity.QuaveRen.Chart.Graphics.Line _line;
        private float _rotation;
        private GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections _direction;
        /// <summary>
        /// Polygon corners on the unit circle, rebuilt on every Render. _scaledPoints holds the
        /// same corners times UnitScale and serves as the cap outline.
        /// </summary>
        private System.Drawing.PointF[] _unitPoints;
        private System.Drawing.PointF[] _scaledPoints;
        /// <summary>
        /// Renderer of the current Render call, kept so CreateSegments can read its base point,
        /// edges and mirroring.
        /// </summary>
        private ChartRendererBase _renderer;
        private int _sideCount = 3;
        private float _spikeLength = 1f;

        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
        {
            get { return _backdrop; }
            set { _backdrop = value; }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Line Line
        {
            get { return _line; }
            set { _line = value; }
        }

        public System.Drawing.RectangleF Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public float SpikeLength
        {
            get { return _spikeLength; }
            set { _spikeLength = value; }
        }

        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        /// <summary>
        /// Values below three throw, so the end polygons always have at least three corners.
        /// </summary>
        public int SideCount
        {
            get { return _sideCount; }
            set
            {
                if (value < 3)
                    throw new ArgumentOutOfRangeException(StringTable.GetString(38995), value, StringTable.GetString(39015));
                _sideCount = value;
            }
        }

        /// <summary>
        /// Accepts 0 to 10 inclusive. The value scales one end of the shape relative to the
        /// full-size end, so values above 1 make that end wider.
        /// </summary>
        public float Inset
        {
            get { return _inset; }
            set
            {
                if (value < 0f || value > 10f)
                    throw new ArgumentOutOfRangeException(StringTable.GetString(39296), value, StringTable.GetString(39326));
                _inset = value;
            }
        }

        public float StartAngle
        {
            get { return _startAngle; }
            set { _startAngle = value; }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public SpikeBubble(GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop,
            System.Drawing.RectangleF bounds)
        {
            _line = line;
            _backdrop = backdrop;
            _bounds = bounds;
        }

        protected override void Render(ChartRendererBase renderer)
        {
            _renderer = renderer;
            using (new ChartRendererBase.StateScope(_renderer))
            {
                _unitPoints = CreateUnitPoints();
                _scaledPoints = CreateScaledPoints();
                SpikeSegment[] segments = CreateSegments();
                FilledPolyline sideShape = CreateSideShape();
                FilledPolyline capShape = CreateCapShape();
                // A null backdrop counts as opaque.
                bool transparent = _backdrop != null && _backdrop.HasTransparency;
                // Pass 0 draws faces whose ContainsTriangleAt test is false, and pass 1 draws
                // those whose test is true. For an opaque backdrop or an Identical projection,
                // pass 0 is skipped, so only faces passing the test are drawn.
                for (int pass = 0; pass < 2; pass++)
                {
                    if (pass != 0 || transparent && renderer.Projection != ProjectionType.Identical)
                    {
                        bool secondPass = pass > 0;
                        for (int i = 0; i < segments.Length; i++)
                        {
                            SpikeSegment segment = segments[i];
                            if (secondPass == renderer.ContainsTriangleAt(segment.Origin, segment.XAxis, segment.YAxis))
                            {
                                // The face's origin and axes become the renderer frame for the
                                // shape added next.
                                renderer.SetPoints(segment.Origin, segment.XAxis / UnitScale, segment.YAxis / UnitScale);
                                // Indexes 0 and 1 are the two caps, and the second cap uses the
                                // polygon mirrored in X. One capShape instance serves both caps,
                                // with Points and Fill rewritten before each AddItem.
                                if (i < 2)
                                {
                                    capShape.Points = i == 0 ? _scaledPoints : _scaledPoints.Select(p => new PointF(-p.X, p.Y)).ToArray();
                                    ApplyCapFill(capShape, i);
                                    renderer.AddItem(capShape);
                                }
                                else renderer.AddItem(sideShape);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Corners sit at StartAngle plus equal steps of 2π / SideCount radians. Example: three
        /// sides with StartAngle 0 give (1, 0), (-0.5, 0.866) and (-0.5, -0.866).
        /// </summary>
        private System.Drawing.PointF[] CreateUnitPoints()
        {
            float step = (2 * (float)Math.PI) / _sideCount;
            var points = new System.Drawing.PointF[_sideCount];
            for (int i = 0; i < _sideCount; i++)
            {
                float angle = (_startAngle + step * i);
                points[i] = new System.Drawing.PointF((float)Math.Cos(angle), (float)Math.Sin(angle));
            }

            return points;
        }

        private System.Drawing.PointF[] CreateScaledPoints()
        {
            return _unitPoints.Select(p => new PointF(p.X * UnitScale, p.Y * UnitScale)).ToArray();
        }

        private SpikeSegment[] CreateSegments()
        {
            // Origin sits at X + Width / 2 along FirstEdge and Y along SecondEdge from BasePoint,
            // moved by Rotation times kxe. halfWidth and height are the Bounds sizes along those
            // same two edges.
            OrientationKind origin = _renderer.BasePoint + _renderer.FirstEdge * (_bounds.X + _bounds.Width / 2) + _renderer.SecondEdge * _bounds.Y + OrientationKind.kxe * _rotation;
            OrientationKind halfWidth = _renderer.FirstEdge * _bounds.Width / 2;
            OrientationKind height = _renderer.SecondEdge * _bounds.Height;
            // depth is the ^ combination of halfWidth and height, negated, then divided by its own
            // azfd and multiplied by SpikeLength * Width / 2. A mirrored renderer flips its sign.
            OrientationKind depth = -(halfWidth ^ height);
            depth *= _spikeLength * _bounds.Width / 2 / depth.azfd;
            if (_renderer.IsMirrored) depth = -depth;
            // The two cap entries come first, followed by one entry per side.
            SpikeSegment[] segments = new SpikeSegment[_sideCount + 2];
            // For Up, the top cap at origin + height is scaled by Inset and the base cap is full
            // size; the other direction swaps them.
            if (Direction == Graphics.Shapes.SpikeDirections.Up)
            {
                segments[0] = new SpikeSegment(origin + height, halfWidth * _inset, depth * _inset);
                segments[1] = new SpikeSegment(origin, -halfWidth, depth);
                for (int side = 0; side < _sideCount; side++)
                {
                    // middle is the midpoint of the unit edge from this corner to the next,
                    // wrapping to corner 0 after the last.
                    var middle = new System.Drawing.PointF(
                        (_unitPoints[side].X + _unitPoints[(side + 1) % _sideCount].X) / 2,
                        (_unitPoints[side].Y + _unitPoints[(side + 1) % _sideCount].Y) / 2);

                    // The face starts at the full-size edge midpoint, and xAxis is half the edge,
                    // so unit x from -1 to 1 spans it. yAxis adds height and rescales the midpoint
                    // offset by Inset - 1, so unit y 1 lands on origin + height + middle times
                    // Inset, on the scaled top cap. Example: with four sides and StartAngle 0,
                    // side 0 has middle (0.5, 0.5) and xAxis -halfWidth / 2 + depth / 2.
                    OrientationKind segmentOrigin = origin + halfWidth * middle.X + depth * middle.Y;
                    OrientationKind xAxis = halfWidth * (_unitPoints[(side + 1) % _sideCount].X - _unitPoints[side].X) / 2 +
                          depth * (_unitPoints[(side + 1) % _sideCount].Y - _unitPoints[side].Y) / 2;

                    OrientationKind yAxis = height + halfWidth * middle.X * (_inset - 1) + depth * middle.Y * (_inset - 1);
                    segments[2 + side] = new SpikeSegment(segmentOrigin, xAxis, yAxis);
                }
            }
            else
            {
                segments[0] = new SpikeSegment(origin + height, halfWidth, depth);
                segments[1] = new SpikeSegment(origin, -halfWidth * _inset, depth * _inset);
                for (int side = 0; side < _sideCount; side++)
                {
                    var middle = new System.Drawing.PointF(
                        (_unitPoints[side].X + _unitPoints[(side + 1) % _sideCount].X) / 2,
                        (_unitPoints[side].Y + _unitPoints[(side + 1) % _sideCount].Y) / 2);

                    // Here the face starts at the Inset-scaled edge midpoint, and yAxis adds 1 -
                    // Inset of the offset, so unit y 1 lands on the full-size top cap edge.
                    OrientationKind segmentOrigin = origin + halfWidth * middle.X * this._inset + depth * middle.Y * this._inset;

                    OrientationKind xAxis = halfWidth * (_unitPoints[(side + 1) % _sideCount].X - _unitPoints[side].X) / 2 +
                          depth * (_unitPoints[(side + 1) % _sideCount].Y - _unitPoints[side].Y) / 2;

                    OrientationKind yAxis = height + halfWidth * middle.X * (1 - this._inset) + depth * middle.Y * (1 - this._inset);
                    segments[2 + side] = new SpikeSegment(segmentOrigin, xAxis, yAxis);
                }
            }

            return segments;
        }

        /// <summary>
        /// Unit quad shared by every side face. For Up, the bottom edge spans x from -1 to 1 and
        /// the top from -Inset to Inset; otherwise the two are reversed, matching the segment axes.
        /// </summary>
        private FilledPolyline CreateSideShape()
        {
            GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections direction = Direction;
            FilledPolyline shape;
            switch (direction)
            {
                case Graphics.Shapes.SpikeDirections.Up:
                    shape = new FilledPolyline(new[]
                    {
                        new System.Drawing.PointF(-1, 0), new System.Drawing.PointF(1, 0),
                        new System.Drawing.PointF(_inset * 1, 1), new System.Drawing.PointF(-_inset * 1, 1)
                    });

                    break;
                default:
                    shape = new FilledPolyline(new[]
                    {
                        new System.Drawing.PointF(-_inset * 1, 0), new System.Drawing.PointF(_inset * 1, 0),
                        new System.Drawing.PointF(1, 1), new System.Drawing.PointF(-1, 1)
                    });

                    break;
            }
            
            shape.IsClosed = true;
            shape.Edge = _line;
            shape.Fill = _backdrop;
            return shape;
        }

        /// <summary>
        /// Starts from the scaled corners; Render then replaces Points for each cap.
        /// </summary>
        private FilledPolyline CreateCapShape()
        {
            return new FilledPolyline(_scaledPoints)
            {
                IsClosed = true,
                Edge = _line,
                Fill = _backdrop
            };
        }

        public override float GetBottom()
        {
            return _bounds.Bottom;
        }

        private sealed class SpikeSegment
        {
            /// <summary>
            /// Origin and the two axes that a face passes to the renderer's SetPoints.
            /// </summary>
            public readonly OrientationKind Origin, XAxis, YAxis;

            public SpikeSegment(OrientationKind origin, OrientationKind xAxis, OrientationKind yAxis)
            {
                Origin = origin;
                XAxis = xAxis;
                YAxis = yAxis;
            }
        }

        /// <summary>
        /// Only a Gradient backdrop with a Vertical gradient changes the caps: cap 0 gets a solid
        /// Color and cap 1 a solid Color2, both with the backdrop's Alpha. Other gradients restore
        /// the original backdrop on the shared shape. Other styles and a null backdrop leave Fill
        /// as it is.
        /// </summary>
        private void ApplyCapFill(FilledPolyline shape, int index)
        {
            if (_backdrop == null) return;
            GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle style = _backdrop.Style;
            switch (style)
            {
                case Graphics.BackdropStyle.Gradient:
                {
                    switch (index)
                    {
                        case 0:
                        {
                            if (_backdrop.Gradient == Graphics.GradientType.Vertical)
                            {
                                shape.Fill = new Graphics.Backdrop(_backdrop.Color, _backdrop.Alpha);
                                return;
                            }
                            break;
                        }
                        case 1:
                        {
                            if (_backdrop.Gradient == Graphics.GradientType.Vertical)
                            {
                                shape.Fill = new Graphics.Backdrop(_backdrop.Color2, _backdrop.Alpha);
                                return;
                            }
                            break;
                        }
                    }

                    shape.Fill = _backdrop;
                    break;
                }
            }
        }
    }
}
