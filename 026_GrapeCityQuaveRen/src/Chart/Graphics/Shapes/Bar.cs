/*
 * Draws a bar as a 3D box on the device's current plane. Bounds gives the front face in plane
 * units, Depth extrudes it along the face normal, and OffsetZ shifts it along world Z.
 * DrawInternal builds six face planes. It then draws one shared 1000×1000 Rectangle shape on each
 * face by resetting the device plane, and AdjustShapeFillStyle swaps that shape's fill per face
 * for gradients. Faces turned away from the observer are drawn only for transparent fills outside
 * perspective projection, and before the faces turned toward the observer.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	using System.Drawing;

	internal sealed class Bar : Shape
	{
		/// <summary>
		/// Indexes into the planes array built in DrawInternal. Index 2 is the front face at Bounds
		/// and index 4 is the back face; neither gets a special gradient fill.
		/// </summary>
		private const int TOP_PLANE_IDX = 0;
		private const int BOTTOM_PLANE_IDX = 1;
		private const int RIGHT_PLANE_IDX = 3;
		private const int LEFT_PLANE_IDX = 5;

		private RectangleF _bounds;
		private Line _lineStyle;
		private Backdrop _fillStyle;
		private float _depth;
		private float _offsetZ;

		public Backdrop FillStyle
		{
			get => _fillStyle;
			set => _fillStyle = value;
		}

		public Line LineStyle
		{
			get => _lineStyle;
			set => _lineStyle = value;
		}

		public RectangleF Bounds
		{
			get => _bounds;
			set => _bounds = value;
		}

		public float Depth
		{
			get => _depth;
			set => _depth = value;
		}

		public float OffsetZ
		{
			get => _offsetZ;
			set => _offsetZ = value;
		}

		public Bar(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
		{
			_lineStyle = lineStyle;
			_fillStyle = fillStyle;
			_bounds = bounds;
		}

		protected override void DrawInternal(Device device)
		{
			// Without a fill style nothing is drawn, not even outlines.
			if (_fillStyle == null)
			{
				return;
			}

			using (new Device.StateKeeper(device))
			{
				// Corner of the front face in world space. For example, Bounds at (10, 20) puts it
				// 10 units along the plane's X axis and 20 along its Y axis from the plane origin,
				// and OffsetZ then moves it along world Z.
				var point00 = device.LastPlaneOrigin + device.LastPlaneOx * _bounds.X + device.LastPlaneOy * _bounds.Y + Vector3d.OrtZ * OffsetZ;
				var oxs = device.LastPlaneOx * _bounds.Width;
				var oys = device.LastPlaneOy * _bounds.Height;
				// The normal of the bar's face plane, scaled to length _depth; a zero-width or
				// zero-height bar takes the normal of the plane's own axes instead.
				var ozs = -(oxs ^ oys);
				if (ozs.Length == 0)
					ozs = -(device.LastPlaneOx ^ device.LastPlaneOy);
				// Rescales the normal to length _depth: a normal of length 4 with a depth of 10 is
				// multiplied by 2.5.
				ozs *= _depth / ozs.Length;
				if (device.IsLeftHandWorld)
				{
					ozs = -ozs;
				}
				// Each face is a corner plus two edge vectors. The order matters because
				// AdjustShapeFillStyle picks fills by index: 0 top, 1 bottom, 3 right, 5 left.
				var planes = new PlaneDefinition[]
				{
					new PlaneDefinition(point00 + oys, oxs, ozs),
					new PlaneDefinition(point00 + ozs, oxs, -ozs),
					new PlaneDefinition(point00, oxs, oys),
					new PlaneDefinition(point00 + oxs, ozs, oys),
					new PlaneDefinition(point00 + oxs + ozs, -oxs, oys),
					new PlaneDefinition(point00 + ozs, -ozs, oys),
				};

				var hasTransparency = _fillStyle.HasTransparency;
                // The face shape is 1000×1000 and each plane's axes are divided by 1000 below, so
                // the shape still covers exactly one face. With a face edge of 40, one shape unit
                // is 0.04 and 1000 units span 40.
                var shapeRect = new RectangleF(0, 0, 1000, 1000);
                var planeShape = new Rectangle(_lineStyle, _fillStyle, shapeRect); // Later bounds are chosen larger then 1x1 because dashed lines are not correctly scaled
				_fillStyle.FitToRectangle(shapeRect); // adjust fillStyle once for all planes

				// For transparent fills outside perspective projection, faces turned away from the
				// observer are drawn first so they can show through the faces drawn in the second
				// loop.
				if (hasTransparency && device.Projection != Device.ProjectionType.Perspective)
				{
					// background rect:
					// XOZ plane: fresh color
					// YOZ plane: fresh color + bright_overlay
					// XOY plane: fresh color + bright_overlay + bright_overlay
					// XOZ plane: fresh color + bright_overlay + bright_overlay + bright_overlay
					// YOZ plane: fresh color + bright_overlay + bright_overlay + bright_overlay... etc

					for (int i = 0; i < planes.Length; i++)
					{
						var plane = planes[i];
						if (device.IsPlaneOrientedToObserver(plane.Origin, plane.OX, plane.OY))
							continue;
						device.SetPlane(plane.Origin, plane.OX / 1000f, plane.OY / 1000f);
						AdjustShapeFillStyle(planeShape, i);
						device.Draw(planeShape);
					}
				}

				// Faces toward the observer are drawn in every case and last, so they cover
				// anything drawn by the first loop.
				for (int i = 0; i < planes.Length; i++)
				{
					var plane = planes[i];
					if (!device.IsPlaneOrientedToObserver(plane.Origin, plane.OX, plane.OY))
						continue;
					device.SetPlane(plane.Origin, plane.OX / 1000f, plane.OY / 1000f);
					AdjustShapeFillStyle(planeShape, i);
					device.Draw(planeShape);
				}
			}
		}

		private void AdjustShapeFillStyle(Rectangle planeShape, int planeIndex)
		{
			// Non-gradient fills leave planeShape with the fill it was built with. For a vertical
			// gradient, the top face gets solid Color and the bottom solid Color2. For a
			// horizontal gradient, the left face gets Color and the right Color2. Every other face
			// gets the full gradient, which also resets the shared planeShape after a solid face.
			if (_fillStyle.Style == BackdropStyle.Gradient)
			{
				if((planeIndex == TOP_PLANE_IDX && _fillStyle.Gradient == GradientType.Vertical) ||
					(planeIndex == LEFT_PLANE_IDX && _fillStyle.Gradient == GradientType.Horizontal))
				{
					planeShape.FillStyle = new Backdrop(_fillStyle.Color, _fillStyle.Alpha);
				}
				else if ((planeIndex == BOTTOM_PLANE_IDX && _fillStyle.Gradient == GradientType.Vertical) ||
					(planeIndex == RIGHT_PLANE_IDX && _fillStyle.Gradient == GradientType.Horizontal))
				{
					planeShape.FillStyle = new Backdrop(_fillStyle.Color2, _fillStyle.Alpha);
				}
				else
				{
					planeShape.FillStyle = _fillStyle;
				}
			}
		}


		/// <summary>
		/// One face of the box: a corner Origin and two edge vectors OX and OY, which DrawInternal
		/// passes to the orientation test and to SetPlane.
		/// </summary>
		private sealed class PlaneDefinition
		{
			public readonly Vector3d Origin, OX, OY;

			public PlaneDefinition(Vector3d origin, Vector3d ox, Vector3d oy)
			{
				Origin = origin;
				OX = ox;
				OY = oy;
			}
		}
	}
}
