/*
 * Draws a solid with a regular-polygon cross-section inside Bounds on the current device plane,
 * extruded in depth. TopRadiusFactor scales one cap: 0 gives a pointed pyramid and 1 a prism.
 * DrawInternal puts base points on the unit circle and derives one plane for each cap and one per
 * side. It then draws the shared cap Polyline or the shared side trapezium in each plane.
 * GetScaledBasePoints, GetPlanes and GetBasePolygon read fields set earlier in DrawInternal, so
 * the call order there matters.
 */
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
    internal sealed class Pyramid3D : Shape
    {

        private sealed class PlaneDefinition
        {
            public readonly Vector3d Origin;
            public readonly Vector3d OX;
            public readonly Vector3d OY;

            public PlaneDefinition(Vector3d origin, Vector3d ox, Vector3d oy)
            {
                this.Origin = origin;
                this.OX = ox;
                this.OY = oy;
            }
        }

        /// <summary>
        /// Plane array layout: top cap, bottom cap, then one side per base edge in vertex order.
        /// </summary>
        private const int TopPlaneIdx = 0;
        private const int BottomPlaneIdx = TopPlaneIdx + 1;
        private const int FirstSidePlaneIdx = BottomPlaneIdx + 1;

        private int _vertexCount = 3;
        private RectangleF _bounds;
        private float _topRadiusFactor;
        private float _depthFactor = 1.0f;
        private float _rotationAngle = 0;
        private Backdrop _fillStyle;
        private Line _lineStyle;
        private float _offsetZ;
        private SpikeDirections _spikeDirection;

        /// <summary>
        /// At 1 the scaled points equal the base points, and dividing the plane axes by it changes
        /// nothing.
        /// </summary>
        private const float CoordScale = 1.0f;
        private PointF[] _basePoints;
        private PointF[] _scaledBasePoints;
        private Device _device;

        #region Properties

        public Backdrop FillStyle
        {
            get { return _fillStyle; }
            set { _fillStyle = value; }
        }
        public Line LineStyle
        {
            get { return _lineStyle; }
            set { _lineStyle = value; }
        }
        public RectangleF Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }
        public float Depth
        {
            get { return _depthFactor; }
            set { _depthFactor = value; }
        }
        public float OffsetZ
        {
            get { return _offsetZ; }
            set { _offsetZ = value; }
        }
        public int VertexCount
        {
            get { return _vertexCount; }
            set
            {
                if (value < 3)
                    throw new ArgumentOutOfRangeException("ShapePyramid.Planes", value, "Should be equal or more than 3");
                _vertexCount = value;
            }
        }
        public float TopRadiusFactor
        {
            get { return _topRadiusFactor; }
            set
            {
                // Values from 0 to 10 inclusive are accepted; above 1 the narrow cap becomes wider
                // than the base.
                if (value < 0 || value > 10)
                    throw new ArgumentOutOfRangeException("ShapePyramid.RadiusBottom", value, "Should be positive and less than 10");
                _topRadiusFactor = value;
            }
        }
        public float RotationAngle
        {
            get { return _rotationAngle; }
            set { _rotationAngle = value; }
        }
        public SpikeDirections SpikeDirection
        {
            get { return _spikeDirection; }
            set
            {
                _spikeDirection = value;
            }
        }

        #endregion

        public Pyramid3D(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
        {
            _lineStyle = lineStyle;
            _fillStyle = fillStyle;
            _bounds = bounds;
        }

        protected override void DrawInternal(Device device)
        {
            _device = device;

            // Everything inside runs within a Device.StateKeeper scope that is disposed when
            // drawing ends, even if a draw throws.
            using (new Device.StateKeeper(_device))
            {
                _basePoints = GetBasePoints();
                _scaledBasePoints = GetScaledBasePoints();
                var planes = GetPlanes();
                var sideTrpz = GetSideTrapezium();
                var baseShape = GetBasePolygon();

                // Faces turned away are only worth drawing when a transparent fill lets them show
                // through, and never under Fit projection.
                bool showPlanesWithTransparency =
                    _fillStyle != null &&
                    _fillStyle.HasTransparency &&
                    device.Projection != ProjType.Fit;

                for (int show = 0; show < 2; ++show)
                {
                    // Pass 0 draws planes not oriented to the observer and pass 1 the oriented
                    // ones, so near faces paint last.
                    if (show == 0 && !showPlanesWithTransparency)
                        continue;

                    bool expectedVisibility = show > 0;
                    for (int planeIndex = 0; planeIndex < planes.Length; ++planeIndex)
                    {
                        PlaneDefinition plane = planes[planeIndex];
                        if (expectedVisibility != device.IsPlaneOrientedToObserver(
                            plane.Origin, plane.OX, plane.OY))
                            continue;
                        // Base points lie on the unit circle, so each plane's axes carry the real
                        // size of its cap or side.
                        device.SetPlane(plane.Origin, plane.OX / CoordScale, plane.OY / CoordScale);

                        // Indices 0 and 1 are the caps; the same Polyline is reused for both, so
                        // its points and fill are set again for each.
                        if (planeIndex < 2)
                        {
                            // The bottom plane's X axis is -ox, so negating X gives back the same
                            // 3D points: (-x)(-ox) = x*ox.
                            baseShape.Points = planeIndex == 0 ?
                                _scaledBasePoints :
                                _scaledBasePoints.Select(point => new PointF(-point.X, point.Y)).ToArray();
                            AdjustShapeFillStyle(baseShape, planeIndex);
                            device.Draw(baseShape);
                        }
                        else
                            device.Draw(sideTrpz);
                    }
                }           
            }

        }

        private PointF[] GetBasePoints()
        {
            // Vertices are evenly spaced in radians from RotationAngle. Example: 4 vertices, angle
            // 0 give about (1,0), (0,1), (-1,0) and (0,-1).
            float deltaAngle = (float)Math.PI * 2 / _vertexCount;
            PointF[] points = new PointF[_vertexCount];
            for (int i = 0; i < _vertexCount; ++i)
            {
                float angle = _rotationAngle + deltaAngle * i;
                points[i] = new PointF((float)Math.Cos(angle), (float)Math.Sin(angle));
            }
            return points;
        }

        private PointF[] GetScaledBasePoints()
        {
            return _basePoints.Select(point => new PointF(point.X * CoordScale, point.Y * CoordScale)).ToArray();
        }


        private PlaneDefinition[] GetPlanes()
        {
            // The origin is the horizontal centre of Bounds at Bounds.Y on the current plane,
            // shifted by OffsetZ along the world Z axis.
            Vector3d origin = _device.LastPlaneOrigin +
                _device.LastPlaneOx * (_bounds.X + _bounds.Width / 2f) +
                _device.LastPlaneOy * _bounds.Y +
                Vector3d.OrtZ * _offsetZ;

            // ox is half the width, matching the unit-circle radius, and oy is the full height.
            Vector3d ox = _device.LastPlaneOx * _bounds.Width / 2;
            Vector3d oy = _device.LastPlaneOy * _bounds.Height;
            Vector3d oz = -(ox ^ oy);
            // oz is rescaled to length Depth*Width/2 and flipped for left-handed worlds.
            oz *= _depthFactor * _bounds.Width / 2 / oz.Length;
            if (_device.IsLeftHandWorld) oz = -oz;

            var planeDefs = new PlaneDefinition[_vertexCount + 2];
            if (SpikeDirection == SpikeDirections.Up)
            {
                // With the spike up, the top cap is scaled by TopRadiusFactor and the bottom keeps
                // full size.
                planeDefs[TopPlaneIdx] = new PlaneDefinition(origin + oy, ox * _topRadiusFactor, oz * _topRadiusFactor);
                planeDefs[BottomPlaneIdx] = new PlaneDefinition(origin, -ox, oz);
                for (int i = 0; i < _vertexCount; i++)
                {
                    // Modulo wraps the last side so it joins the last vertex back to the first.
                    PointF middlewise = new PointF(
                        (_basePoints[i].X + _basePoints[(i + 1) % _vertexCount].X) / 2,
                        (_basePoints[i].Y + _basePoints[(i + 1) % _vertexCount].Y) / 2);
                    // The side plane starts at the midpoint of the base edge, and half the edge
                    // vector along X makes trapezium X from -1 to 1 cover the whole edge.
                    Vector3d sideOrigin = origin + ox * middlewise.X + oz * middlewise.Y;
                    Vector3d sideOx = ox * (_basePoints[(i + 1) % _vertexCount].X - _basePoints[i].X) / 2 +
                        oz * (_basePoints[(i + 1) % _vertexCount].Y - _basePoints[i].Y) / 2;
                    // The side's Y axis runs to the matching top-edge midpoint: origin + mid + oy
                    // + mid*(f-1) = origin + oy + f*mid.
                    Vector3d sideOy = oy + ox * middlewise.X * (_topRadiusFactor - 1) + oz * middlewise.Y * (_topRadiusFactor - 1);
                    planeDefs[FirstSidePlaneIdx + i] = new PlaneDefinition(sideOrigin, sideOx, sideOy);
                }
            }
            else
            {
                // With the spike down the roles swap: the top cap is full size and the bottom is
                // scaled.
                planeDefs[TopPlaneIdx] = new PlaneDefinition(origin + oy, ox, oz);
                planeDefs[BottomPlaneIdx] = new PlaneDefinition(origin, -ox * _topRadiusFactor, oz * _topRadiusFactor);
                for (int i = 0; i < _vertexCount; i++)
                {
                    PointF middlewise = new PointF(
                        (_basePoints[i].X + _basePoints[(i + 1) % _vertexCount].X) / 2,
                        (_basePoints[i].Y + _basePoints[(i + 1) % _vertexCount].Y) / 2);

                    // Sides start at the scaled bottom edge and rise to the full top edge: origin
                    // + f*mid + oy + mid*(1-f) = origin + oy + mid.
                    Vector3d sideOrigin = origin + ox * middlewise.X * _topRadiusFactor + oz * middlewise.Y * _topRadiusFactor;
                    Vector3d sideOx = ox * (_basePoints[(i + 1) % _vertexCount].X - _basePoints[i].X) / 2 +
                        oz * (_basePoints[(i + 1) % _vertexCount].Y - _basePoints[i].Y) / 2;
                    Vector3d sideOy = oy + ox * middlewise.X * (1 - _topRadiusFactor) + oz * middlewise.Y * (1 - _topRadiusFactor);
                    planeDefs[FirstSidePlaneIdx + i] = new PlaneDefinition(sideOrigin, sideOx, sideOy);
                }
            }
            return planeDefs;
        }

        /// <summary>
        /// The trapezium in side-plane units has a full-width edge (-1..1) and a narrowed edge
        /// (±TopRadiusFactor) at the opposite end, set by SpikeDirection.
        /// </summary>
        private Polyline GetSideTrapezium()
        {
            Polyline tpzShape;
            if (SpikeDirection == SpikeDirections.Up)
            {
                tpzShape = new Polyline(new PointF[]
                                            {
                                                new PointF(-1, 0),
                                                new PointF(1, 0),
                                                new PointF(_topRadiusFactor*CoordScale, 1),
                                                new PointF(-_topRadiusFactor*CoordScale, 1)
                                            });
            }
            else
            {
                tpzShape = new Polyline(new PointF[]
                                            {
                                                new PointF(-_topRadiusFactor*CoordScale, 0),
                                                new PointF(_topRadiusFactor*CoordScale, 0),
                                                new PointF(1, 1),
                                                new PointF(-1, 1)
                                            });
            }
            tpzShape.IsClosed = true;
            tpzShape.LineStyle = _lineStyle;
            tpzShape.FillStyle = _fillStyle;
            return tpzShape;
        }

        /// <summary>
        /// The cap shape starts with the unmirrored points; DrawInternal swaps in mirrored points
        /// for the bottom plane.
        /// </summary>
        private Polyline GetBasePolygon()
        {
            return new Polyline(_scaledBasePoints)
            {
                IsClosed = true,
                LineStyle = _lineStyle,
                FillStyle = _fillStyle
            };
        }

        public override float GetVerticalPosition()
        {
            return _bounds.Bottom;
        }

        void AdjustShapeFillStyle(Polyline planeShape, int planeIndex)
        {
            // Only gradient fills are changed. With a vertical gradient, the top cap gets a solid
            // Color and the bottom a solid Color2, both with the fill's Alpha.
            if (_fillStyle != null && _fillStyle.Style == BackdropStyle.Gradient)
            {
                if (planeIndex == TopPlaneIdx && _fillStyle.Gradient == GradientType.Vertical)
                {
                    planeShape.FillStyle = new Backdrop(_fillStyle.Color, _fillStyle.Alpha);
                    return;
                }
                if (planeIndex == BottomPlaneIdx && _fillStyle.Gradient == GradientType.Vertical)
                {
                    planeShape.FillStyle = new Backdrop(_fillStyle.Color2, _fillStyle.Alpha);
                    return;
                }
                // Other gradient types keep the original fill on both caps.
                planeShape.FillStyle = _fillStyle;
            }
        }
    }
}
