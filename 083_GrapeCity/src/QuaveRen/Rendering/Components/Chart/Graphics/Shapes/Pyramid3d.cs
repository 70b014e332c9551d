/*
 * Draws an N-sided pyramid or frustum inside Bounds on the device's current plane. DrawPyramid
 * derives three axes from the plane and Bounds and builds one PlaneDefinition per end face and per
 * side. It then maps unit-sized shapes into those planes with SetPlane: a regular polygon for each
 * end and one trapezoid shared by all sides. Faces turned away from the observer are drawn first
 * and facing ones second. TopRadiusFactor scales the end offset by Height relative to the base, so
 * 0 gives an apex and 1 a prism.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    internal sealed class Pyramid3D : Shape
    {
        #region Private Fields
        /// <summary>
        /// Indices into the planes array: the two end faces come first, then side i sits at
        /// FIRSTSIDE_PLANE_IDX + i.
        /// </summary>
        private const int TOP_PLANE_IDX = 0;
        private const int BOTTOM_PLANE_IDX = 1;
        private const int FIRSTSIDE_PLANE_IDX = 2;
        private RectangleF _bounds;

        #endregion Private Fields

        #region Public Properties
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
                // At least three vertices are needed for a closed polygonal base.
                if (value < 3)
                {
                    throw new ArgumentOutOfRangeException("ShapePyramid.Planes", value, "Should be equal or more than 3");
                }
                _vertexCount = value;
            }
        }

        public float TopRadiusFactor
        {
            get { return _topRadiusFactor; }
            set
            {
                // The range is inclusive at both ends, so 0 and 10 are accepted.
                if ((value < 0) || (value > 10))
                {
                    throw new ArgumentOutOfRangeException("ShapePyramid.RadiusBottom", value, "Should be positive and less than 10");
                }
                _topRadiusFactor = value;
            }
        }

        public float RotationAngle
        {
            get { return _rotationAngle; }
            set { _rotationAngle = value; }
        }

        #endregion Public Properties

        #region Private Fields
        private float _topRadiusFactor;
        private int _vertexCount = 3;
        private float _rotationAngle;
        private Backdrop _fillStyle;
        private Line _lineStyle;
        private float _offsetZ;
        #endregion
        /// <summary>
        /// Depth scales the depth axis relative to half of Bounds.Width; 1 makes the two equal in
        /// length.
        /// </summary>
        private float _depthFactor = 1.0f;

        #region Constructors
        public Pyramid3D(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
        {
            _lineStyle = lineStyle;
            _fillStyle = fillStyle;
            _bounds = bounds;
        }
        #endregion Constructors

        #region Public Methods
        protected override void DrawInternal(DrawingDevice device)
        {
            // DrawPyramid changes the device plane many times, so it runs inside a
            // DrawingDevice.StateKeeper scope that is disposed even if drawing throws.
            using (var state = new DrawingDevice.StateKeeper(device))
            {
                this.DrawPyramid(device);
            }
        }

        public override float GetVerticalPosition()
        {
            return _bounds.Bottom;
        }

        #endregion

        #region Private Methods
        private void DrawPyramid(DrawingDevice device)
        {
            // These are coordinates of top item of cone
            Vector3d topCenter = device.LastPlaneOrigin + device.LastPlaneOx * (_bounds.X + _bounds.Width / 2.0f) + device.LastPlaneOy * _bounds.Y + Vector3d.OrtZ * _offsetZ;

            // Calculate direction vectors for in-plane of coordinate system
            // NOTE: Here 3d shapes are assembled in the Oxz plane with Y positive upwards and Z negative into screen
            Vector3d ox = device.LastPlaneOx * (_bounds.Width / 2.0f);
            Vector3d oy = device.LastPlaneOy * _bounds.Height;

            // oz comes from the Vector3d ^ operator on ox and oy and is rescaled to length Depth ×
            // Width/2; for example, Width 40 and Depth 0.5 give 10. It is negated when the device
            // reports a left-handed world.
            Vector3d oz = -(ox ^ oy); // this normalized _profileVectors vector points right(if (_depthFactor=1))
            oz *= _depthFactor * _bounds.Width / 2 / oz.Length;
            if (device.IsLeftHandWorld)
            {
                oz = -oz;
            }

            // Unit-circle vertices evenly spaced from RotationAngle, in radians. With 4 vertices
            // and angle 0 they are (1,0), (0,1), (-1,0) and (0,-1).
            float angleStep = 6.2831855f / _vertexCount;
            PointF[] polygon = new PointF[_vertexCount];

            for (int i = 0; i < _vertexCount; i++)
            {
                float angle = _rotationAngle + angleStep * i;
                polygon[i] = new PointF((float)Math.Cos(angle), (float)Math.Sin(angle));
            }

            // Init plane definitions
            PlaneDefinition[] planes = new PlaneDefinition[_vertexCount + 2];

            // Top
            planes[TOP_PLANE_IDX] = new PlaneDefinition(
                topCenter + oy,
                ox * _topRadiusFactor,
                oz * _topRadiusFactor);

            // Bottom
            planes[BOTTOM_PLANE_IDX] = new PlaneDefinition(
                topCenter,
                -ox,
                oz);

            // Each side plane is centered on the midpoint of base edge i. Its OX is half the edge,
            // so x = ±1 reaches the two base vertices, and its OY runs to the matching edge of the
            // far end. At y = 1, x = ±f, the point is topCenter + oy + f × vertex, where the end
            // plane scaled by f places that vertex, so sides and ends meet exactly.
            for (int i = 0; i < _vertexCount; i++)
            {
                PointF circleCenter = new PointF((polygon[i].X + polygon[(i + 1) % _vertexCount].X) / 2.0f, (polygon[i].Y + polygon[(i + 1) % _vertexCount].Y) / 2.0f);
                Vector3d sidePlanePos = topCenter + ox * circleCenter.X + oz * circleCenter.Y;
                Vector3d sidePlaneOX = ox * (polygon[(i + 1) % _vertexCount].X - polygon[i].X) / 2.0f + oz * (polygon[(i + 1) % _vertexCount].Y - polygon[i].Y) / 2.0f;
                Vector3d sidePlaneOY = oy + ox * circleCenter.X * (_topRadiusFactor - 1) + oz * circleCenter.Y * (_topRadiusFactor - 1);

                planes[FIRSTSIDE_PLANE_IDX + i] =
                    new PlaneDefinition(
                    sidePlanePos,
                    sidePlaneOX,
                    sidePlaneOY
                    );

            }

            const float SIZE = 1.0f;

            // Set shape scaling			
            RectangleF normalizedBounds = new RectangleF(-SIZE, 0, 2 * SIZE, 1 * SIZE);
            // Widens the fill bounds to the larger end: with a factor of 1.5 the range -1..1
            // becomes -1.5..1.5, so the fill spans the trapezoid's full width.
            if (_topRadiusFactor > 1.0f)
            {
                normalizedBounds.Inflate((float)(normalizedBounds.Width / 2.0f * (_topRadiusFactor - 1.0f)), 0);
            }

            // Set shapes to be drawn
            _fillStyle.FitToRectangle(normalizedBounds);
            // The side trapezoid in side-plane units runs from -1 to 1 at y = 0 and from -f to f
            // at y = 1. _fillStyle is dereferenced just above, so FillStyle must be set before
            // drawing.
            Polyline planeShape = new Polyline(new PointF[]
				{
					new PointF( -SIZE, 0 ),
					new PointF( SIZE, 0 ),
					new PointF( SIZE * _topRadiusFactor, 1*SIZE),
					new PointF( -SIZE * _topRadiusFactor, 1*SIZE ),
				} );

            planeShape.FillStyle = _fillStyle;
            planeShape.LineStyle = _lineStyle;
            planeShape.IsClosed = true;

            PointF[] topPoints = new PointF[_vertexCount];
            PointF[] bottomPoints = new PointF[_vertexCount];

            for (int i = 0; i < _vertexCount; i++)
            {
                float angle = _rotationAngle + angleStep * i;
                topPoints[i] = new PointF((float)Math.Cos(angle) * SIZE, (float)Math.Sin(angle) * SIZE);
                // The base plane uses -ox as its X axis, so X is mirrored here to put each base
                // vertex on the same 3D point as the side planes' corners.
                bottomPoints[i] = new PointF(-topPoints[i].X, topPoints[i].Y);
            }

            Polyline topPlaneShape = new Polyline(topPoints);
            // The end faces get their own cloned fill, fitted to the unit square around the
            // polygon, so fitting it leaves the side fill untouched.
            topPlaneShape.FillStyle = (Backdrop)_fillStyle.Clone();
            topPlaneShape.LineStyle = _lineStyle;
            topPlaneShape.IsClosed = true;
            RectangleF normalizedRectangle = new RectangleF(-1, -1, 2, 2);
            topPlaneShape.FillStyle.FitToRectangle(normalizedRectangle);

            // Direct visibility
            for (int direct = 0; direct < 2; direct++)
            {
                // Pass 0 draws faces turned away from the observer and pass 1 the facing ones, so
                // near faces overdraw far ones; in isometric projection the back faces are
                // skipped.
                if (direct == 0 && device.Projection == Projections.ISOMETRIC)
                    continue;
                int directMode = direct == 0 ? 0 : 1;   // Direct, revert	

                // Draw planes
                for (int planeindex = 0; planeindex < planes.Length; planeindex++)
                {
                    PlaneDefinition plane = planes[planeindex];
                    if (directMode == (device.IsPlaneOrientedToObserver(planes[planeindex].Origin, planes[planeindex].OX, planes[planeindex].OY)
                                          ? 1 : 0)
                       )
                    {
                        device.SetPlane(plane.Origin, plane.OX / SIZE, plane.OY / SIZE);
                        if (planeindex < FIRSTSIDE_PLANE_IDX)
                        {   // Top or bottom plane, not side
                            // One Polyline serves both end faces; its points and fill are swapped
                            // before each draw.
                            topPlaneShape.Points = (planeindex == 0 ? topPoints : bottomPoints);
                            AdjustShapeFillStyle(topPlaneShape, planeindex);
                            device.Draw(topPlaneShape);
                        }
                        else
                            device.Draw(planeShape);
                    }
                }
            }
        }


        /// <summary>
        /// Modifies the fill style to avoid the initial fill style having TopBottom gradient. This allows avoid the plane fills to differ
        /// considerably from the body of the pyramid.
        /// </summary>
        /// <param name="planeShape"></param>
        /// <param name="planeIndex"></param>
        private void AdjustShapeFillStyle(Polyline planeShape, int planeIndex)
        {
            // Only gradient fills are changed. With a TopBottom gradient, the end at index 0 gets
            // a solid fill in the first color and index 1 a solid fill in Color2. Any other
            // gradient puts the shared _fillStyle back, and non-gradient fills keep the clone
            // already assigned.
            if (_fillStyle.Style == BackdropStyle.Gradient)
            {
                if (planeIndex == 0 && _fillStyle.Gradient == GradientType.TopBottom)
                {
                    planeShape.FillStyle = new Backdrop(_fillStyle.Color, _fillStyle.Alpha);
                    return;
                }

                if (planeIndex == 1 && _fillStyle.Gradient == GradientType.TopBottom)
                {
                    planeShape.FillStyle = new Backdrop(_fillStyle.Color2, _fillStyle.Alpha);
                    return;
                }

                planeShape.FillStyle = _fillStyle;
            }
        }

        #endregion Private Methods

        #region Private Classes
        /// <summary>
        /// Origin and two axes of a face plane, used both by SetPlane and by the facing test.
        /// </summary>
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
        #endregion Private Classes
    }
}
