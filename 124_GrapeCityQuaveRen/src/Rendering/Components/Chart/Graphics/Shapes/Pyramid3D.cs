using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// Represents a 3D Pyramid. Supports side chanching and top radius.
	/// </summary>
	internal sealed class Pyramid3D : Shape
	{
		#region Fields

		#region Fields(Private)

		/// <summary>
		/// Values below 3 are rejected by the VertexCount setter, so a pyramid always has at least
		/// a triangular base.
		/// </summary>
		private int _vertexCount = 3;
		private RectangleF _bounds;
		/// <summary>
		/// Depth is a multiple of half the bounds width, not of the height, so for example a width
		/// of 40 and a depth of 1 give a Z half-depth of 20.
		/// </summary>
		private float _depthFactor = 1;
		/// <summary>
		/// Zero gives a true pyramid with a point on top; 1 gives a prism; above 1 the top is wider
		/// than the base. The setter accepts only 0 to 10.
		/// </summary>
		private float _topRadiusFactor;
		private float _rotationAngle = 0;
		private Backdrop _fillStyle;
		private Line _lineStyle;

		private const int TOP_PLANE_IDX = 0;
		private const int BOTTOM_PLANE_IDX = 1;
		private const int FIRSTSIDE_PLANE_IDX = 2;

		private float _offsetZ;
		#endregion

		#endregion

		#region Ctor
		/// <summary>
		/// Initializes a new instance of the Pyramid3D.
		/// </summary>
		/// <param name="lineStyle">Outline style for the shape.</param>
		/// <param name="fillStyle">Area style for the shape.</param>
		/// <param name="bounds">Bounding rectangle for the shape.</param>
		public Pyramid3D(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
		{
			_lineStyle = lineStyle;
			_fillStyle = fillStyle;
			_bounds = bounds;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value indicating how to fill the pyramid 2D projection.
		/// </summary>
		public Backdrop FillStyle
		{
			get { return _fillStyle; }
			set { _fillStyle = value; }
		}

		/// <summary>
		/// Gets or sets the value indicating what lines to use to outline the pyramid 2D projection.
		/// </summary>
		public Line LineStyle
		{
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}

		/// <summary>
		/// Gets or sets the view bounds of the pyramid.
		/// </summary>
		public RectangleF Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		/// <summary>
		/// Gets or sets the depth along Z axis of the pyramid.
		/// </summary>
		public float Depth
		{
			get { return _depthFactor; }
			set { _depthFactor = value; }
		}

		/// <summary>
		/// Gets or sets the Z coordinate of the pyramid base center.
		/// </summary>
		public float OffsetZ
		{
			get { return _offsetZ; }
			set { _offsetZ = value; }
		}

		/// <summary>
		/// Gets or sets the number of sides on the pyramid.
		/// </summary>
		public int VertexCount
		{
			get { return _vertexCount; }
			set
			{
				if (value < 3)
					throw new ArgumentOutOfRangeException(
						"ShapePyramid.Planes", value
						, "Should be equal or more than 3");
				_vertexCount = value;
			}
		}

		/// <summary>
		/// Gets or sets the distance from the pyramid center to the midpoint of it's top surface.
		/// </summary>
		public float TopRadiusFactor
		{
			get { return _topRadiusFactor; }
			set
			{
				if (value < 0 || value > 10)
					throw new ArgumentOutOfRangeException(
						"ShapePyramid.RadiusBottom", value
						, "Should be positive and less than 10");

				_topRadiusFactor = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of degrees to rotate the pyramid about an axis.
		/// </summary>
		public float RotationAngle
		{
			get { return _rotationAngle; }
			set { _rotationAngle = value; }
		}

		#endregion Properties

		#region Methods

		#region Methods(PrivateOrProtected)
		/// <summary>
		/// Draws the shape on the device.
		/// </summary>
		/// <param name="device">
		/// Drawing device.
		/// </param>
		protected override void DrawInternal(DrawingDevice device)
		{
			// The state keeper restores the device state when the block ends, so the SetPlane
			// calls below do not leak to shapes drawn later.
			using (new DrawingDevice.StateKeeper(device))
			{
				// starting point
				var baseOrtigin
					= device.LastPlaneOrigin + device.LastPlaneOx * (_bounds.X + _bounds.Width / 2) + device.LastPlaneOy * _bounds.Y + Vector3d.OrtZ * _offsetZ;
				// Only half the width is used, so unit polygon coordinates from -1 to 1 span the
				// full bounds width.
				Vector3d baseOx = device.LastPlaneOx * _bounds.Width / 2;
				Vector3d baseOy = device.LastPlaneOy * _bounds.Height;
				// since baseOx is horizontal, then baseOy x baseOx is a vertical ort
				Vector3d baseOz = -(baseOx ^ baseOy);
				// modifying Z size to the depthfactor of the X axis (USE X ONLY!)
				baseOz *= _depthFactor * _bounds.Width / 2 / baseOz.Length;
				// if world is in LHS it may rotate to wrong direction because 
				// of the "wrong" calculation of the plane's normal
				if (device.IsLeftHandWorld)
					baseOz = -baseOz;
				// calculating the vertices
				float sectorAngle = (float)(2 * Math.PI) / _vertexCount;
				// The vertices lie on the unit circle; for example four sides with no rotation
				// give (1,0), (0,1), (-1,0) and (0,-1). The angles are in radians.
				PointF[] vertices = new PointF[_vertexCount];
				for (int i = 0; i < _vertexCount; i++)
				{
					float alpha = _rotationAngle + sectorAngle * i;
					vertices[i] = new PointF((float)Math.Cos(alpha), (float)Math.Sin(alpha));
				}
				// now building list of plane definitions
				PlaneDefinition[] planeDefinitions = new PlaneDefinition[_vertexCount + 2];
				// top plane
				planeDefinitions[TOP_PLANE_IDX] = new PlaneDefinition(
					baseOrtigin + baseOy, baseOx * _topRadiusFactor, baseOz * _topRadiusFactor);
				// base plane
				planeDefinitions[BOTTOM_PLANE_IDX] = new PlaneDefinition(
					baseOrtigin, -baseOx, baseOz);
				// side planes
				for (int i = 0; i < _vertexCount; i++)
				{
					// The midpoint of each base edge becomes the origin of that side plane, so the
					// trapezoid's -1 and 1 ends land on the two edge vertices.
					PointF baseMidPoint = new PointF(
						(vertices[i].X + vertices[(i + 1) % _vertexCount].X) / 2.0f,
						(vertices[i].Y + vertices[(i + 1) % _vertexCount].Y) / 2.0f);
					Vector3d origin = baseOrtigin + baseOx * baseMidPoint.X + baseOz * baseMidPoint.Y;
					Vector3d ox = baseOx * ((float)(vertices[(i + 1) % _vertexCount].X - vertices[i].X)) / 2
						+ baseOz * ((float)(vertices[(i + 1) % _vertexCount].Y - vertices[i].Y)) / 2;
					// The vertical axis leans inward or outward by the top radius factor, so the
					// side meets the top edge scaled by that factor. For example, 0 brings it to
					// the apex.
					Vector3d oy = baseOy
									+ baseOx * baseMidPoint.X * (_topRadiusFactor - 1)
									+ baseOz * baseMidPoint.Y * (_topRadiusFactor - 1);
					planeDefinitions[FIRSTSIDE_PLANE_IDX + i] = new PlaneDefinition(origin, ox, oy);
				}
				// draw the pyramid sides
				RectangleF sideBounds = new RectangleF(-1, 0, 2, 1);
				// When the top is wider than the base, the fill rectangle is widened so the
				// gradient covers the whole trapezoid and is not cut off at -1..1.
				if (_topRadiusFactor > 1)
					sideBounds.Inflate(sideBounds.Width * (_topRadiusFactor - 1) / 2, 0);
				_fillStyle.FitToRectangle(sideBounds);
				Polyline trapezoid = new Polyline(new PointF[]
				{
				new PointF(-1, 0),
				new PointF(1, 0),
				new PointF(_topRadiusFactor * 1, 1),
				new PointF(-_topRadiusFactor * 1, 1),
				});
				trapezoid.FillStyle = _fillStyle;
				trapezoid.LineStyle = _lineStyle;
				trapezoid.IsClosed = true;
				PointF[] topShape = new PointF[_vertexCount];
				PointF[] bottomShape = new PointF[_vertexCount];
				for (int i = 0; i < _vertexCount; i++)
				{
					float alpha = _rotationAngle + sectorAngle * i;
					topShape[i] = new PointF((float)Math.Cos(alpha) * 1, (float)Math.Sin(alpha) * 1);
					// The base shape is mirrored in X because the base plane uses -baseOx as its
					// axis, which keeps its vertices under the top's vertices.
					bottomShape[i] = new PointF(-topShape[i].X, topShape[i].Y);
				}

				Polyline baseAndTop = new Polyline(topShape);
				// The cloned fill is fitted to the unit square below; this leaves the shared fill
				// of the sides fitted to sideBounds.
				baseAndTop.FillStyle = (Backdrop)(_fillStyle.Clone());
				baseAndTop.LineStyle = _lineStyle;
				baseAndTop.IsClosed = true;
				RectangleF circumscribed = new RectangleF(-1, -1, 2, 2);
				baseAndTop.FillStyle.FitToRectangle(circumscribed);
				// Drawing
				// testing 2 times if visible to maintain proper mouse events overlapping
				for (int p = 0; p < 2; p++)
				{
					// Pass 0 draws the back-facing planes first and pass 1 the front-facing ones,
					// so the front faces paint over the back and take mouse hits. Under parallel
					// projection the back faces are skipped.
					if (p == 0 && device.Projection == Projection.Parallel)
						continue;
					bool isVisible = p != 0 ? true : false;
					for (int i = 0; i < planeDefinitions.Length; i++)
					{
						PlaneDefinition plane = planeDefinitions[i];
						if (isVisible != device.IsPlaneOrientedToObserver(plane.Origin, plane.OX, plane.OY))
							continue;
						device.SetPlane(plane.Origin, plane.OX, plane.OY);
						// Planes 0 and 1 (top and base) share one polyline whose points are
						// swapped before each draw, so the order of these two statements matters.
						if (i < 2) // first 2 are the modifiable baseAndTop planes
						{
							baseAndTop.Points = i == 0 ? topShape : bottomShape;
							AdjustShapeFillStyle(baseAndTop, i);
							device.Draw(baseAndTop);
						}
						else
							device.Draw(trapezoid);

					}
				}
			}
		}

		/// <summary>
		/// Calculates the vertical position.
		/// </summary>
		/// <returns>The vertical position as a float.</returns>
		public override float GetVerticalPosition()
		{
			return _bounds.Bottom;
		}


		#endregion Methods(PrivateOrProtected)

		#region Methods(Private)

		/// <summary>
		/// A top-to-bottom gradient on a face seen end-on would stretch, so the top gets the first
		/// colour and the base the second colour as solid fills. Other gradients fall back to the
		/// shared fill.
		/// </summary>
		private void AdjustShapeFillStyle(Polyline planeShape, int planeIndex)
		{
			if (_fillStyle.Style == BackdropStyle.Gradient)
			{
				// reset base & top gradient in order not to stretch it
				if (planeIndex == TOP_PLANE_IDX && _fillStyle.Gradient == GradientType.TopBottom)
				{
					planeShape.FillStyle = new Backdrop(_fillStyle.Color, _fillStyle.Alpha);
				}
				else if (planeIndex == BOTTOM_PLANE_IDX && _fillStyle.Gradient == GradientType.TopBottom)
				{
					planeShape.FillStyle = new Backdrop(_fillStyle.Color2, _fillStyle.Alpha);
				}
				else
					planeShape.FillStyle = _fillStyle;
			}
		}
		#endregion Methods(Private)

		#endregion

		#region Nested Types
		/// <summary>
		/// An origin and two axis vectors that define the 2D coordinate system of one face in 3D
		/// space.
		/// </summary>
		private sealed class PlaneDefinition
		{
			public readonly Vector3d Origin;
			public readonly Vector3d OX;
			public readonly Vector3d OY;

			/// <summary>
			/// Initializes PlaneDefinition
			/// </summary>
			/// <param name="origin">
			/// Origin of the plane
			/// </param>
			/// <param name="ox">
			/// Ox axis
			/// </param>
			/// <param name="oy">
			/// Oy axis.
			/// </param>
			public PlaneDefinition(Vector3d origin, Vector3d ox, Vector3d oy)
			{
				Origin = origin;
				OX = ox;
				OY = oy;
			}
		}
		#endregion

	}
}
