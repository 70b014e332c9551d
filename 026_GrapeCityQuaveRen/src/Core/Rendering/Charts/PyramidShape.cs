/*
 * Draws a prism, frustum or pyramid with a regular polygon cross-section. It stands in the bounds
 * on the device's current plane and reaches into depth along a computed height vector. RenderTo
 * builds one PlaneInfo per face: the top cap, the bottom cap and VertexCount sides. It then draws
 * each face by calling SetPlane and drawing a 2D polygon given in that plane's home coordinates.
 * Faces turned away from the observer are drawn in a first pass, which is skipped in orthogonal
 * projection, and faces turned toward the observer in a second pass. StateScope saves and restores
 * the device's plane state around all of this.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using Point3d = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;


namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class PyramidShape : ChartShape
	{
		/// <summary>
		/// Origin and axis vectors that are later passed to device.SetPlane to draw one face.
		/// </summary>
		private sealed class PlaneInfo
		{
			public readonly Point3d Origin;
			public readonly Point3d AxisX;
			public readonly Point3d AxisY;

			public PlaneInfo(Point3d origin, Point3d ox, Point3d oy)
			{
				this.Origin = origin;
				this.AxisX = ox;
				this.AxisY = oy;
			}
		}

		/// <summary>
		/// The default of 3 gives a triangular cross-section.
		/// </summary>
		private int vertexCount = 3;
		private const int TopPlaneIndex = 0;
		private const int BottomPlaneIndex = 1;
		private const int FirstSidePlaneIndex = 2;
        private RectangleF bounds;
		/// <summary>
		/// The height vector's length is depth × half the width, so the default of 1 makes the
		/// cross-section as deep as it is wide.
		/// </summary>
		private float depth = 1;
        private float topRadiusFactor;
        private float rotationAngle;
		private Backdrop2 fillStyle;
		private StrokeStyle lineStyle;
        private float offsetZ;

        public Backdrop2 FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; }
        }

        public StrokeStyle LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public float Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        public float OffsetZ
        {
            get { return offsetZ; }
            set { offsetZ = value; }
        }

        public int VertexCount
        {
            get { return vertexCount; }
            set
            {
                // Fewer than three vertices cannot form a polygon, so those values are rejected.
                if (value < 3)
                    throw new ArgumentOutOfRangeException("ShapePyramid.Planes", value, "Should be equal or more than 3");
                vertexCount = value;
            }
        }

        public float TopRadiusFactor
        {
            get { return topRadiusFactor; }
            set
            {
                // Accepted range is 0 to 10. A factor of 0 shrinks the top to an apex, 1 gives a
                // prism, and values above 1 give a top wider than the base.
                if (value < 0 || value > 10)
                    throw new ArgumentOutOfRangeException("ShapePyramid.RadiusBottom", value, "Should be positive and less than 10");
                topRadiusFactor = value;
            }
        }

        public float RotationAngle
        {
			get { return rotationAngle; }
			set { rotationAngle = value; }
        }

		public PyramidShape(StrokeStyle lineStyle, Backdrop2 fillStyle, RectangleF bounds)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.bounds = bounds;
		}

		protected override void RenderTo(ProjectedDeviceBase device)
		{
			using (new ProjectedDeviceBase.StateScope(device))
			{
				// The base center lies at the horizontal middle of bounds, at bounds.Y, and is
				// moved by offsetZ along world Z.
				Point3d origin = device.PlaneOrigin + device.PlaneAxisX * (bounds.X + bounds.Width / 2) + device.PlaneAxisY * bounds.Y + Point3d.OrtZ * offsetZ;

				// planeDirection is half the width along the plane's X axis. normal is the full
				// height along its Y axis, which runs from the base to the top.
				Point3d planeDirection = device.PlaneAxisX * (bounds.Width / 2);
				Point3d normal = device.PlaneAxisY * bounds.Height;

				//height vector calculation
				Point3d hVector = -(planeDirection ^ normal);
				// The vector is rescaled to a length of depth × half the width. For example, width
				// 4 and depth 0.5 give a length of 1. Division by Length requires width and height
				// to be non-zero.
				hVector *= depth * bounds.Width / 2 / hVector.Length;

				//changing direction of height vector in projection mode if needed 
				if (device.LeftHandWorld)
					hVector = -hVector;

				// Angle step between vertices. For example, 4 vertices give π/2, so the vertices
				// sit at rotationAngle, +π/2, +π and +3π/2 on the unit circle.
				float angle = 2 * (float)Math.PI / vertexCount;

				PointF[] fixPlaneBase = new PointF[vertexCount];
				for (int i = 0; i < vertexCount; i++)
				{
					float fi = rotationAngle + angle * i + 0;
					fixPlaneBase[i] = new PointF((float)Math.Cos(fi), (float)Math.Sin(fi));
				}

				//creation of pyramid faces list.
				PlaneInfo[] facesList = new PlaneInfo[vertexCount + 2];
				//0 - top surface
				facesList[0] = new PlaneInfo(origin + normal, planeDirection * topRadiusFactor, hVector * topRadiusFactor);
				//1 - bottom surface
				facesList[1] = new PlaneInfo(origin, -planeDirection, hVector);
				//2..(2 + VertexCount - 1) - vertical faces
				for (int i = 0; i < vertexCount; i++)
				{
					// Face origin is the midpoint of edge i→i+1; the modulo wraps the last edge
					// back to vertex 0.
					PointF basePoint = new PointF((fixPlaneBase[i].X + fixPlaneBase[(i + 1) % vertexCount].X) / 2, (fixPlaneBase[i].Y + fixPlaneBase[(i + 1) % vertexCount].Y) / 2);
					Point3d faceOrigin = origin + planeDirection * basePoint.X + hVector * basePoint.Y;
					// faceOX is half the edge vector, so home x from -1 to 1 spans the edge.
					// faceOY adds the height plus the midpoint's shift by (factor − 1), so at home
					// y 1 the points ±f land on the scaled top vertices.
					Point3d faceOX = planeDirection * (fixPlaneBase[(i + 1) % vertexCount].X - fixPlaneBase[i].X) / 2 + hVector * (fixPlaneBase[(i + 1) % vertexCount].Y - fixPlaneBase[i].Y) / 2;
					Point3d faceOY = normal + planeDirection * basePoint.X * (topRadiusFactor - 1) + hVector * basePoint.Y * (topRadiusFactor - 1);
					facesList[2 + i] = new PlaneInfo(faceOrigin, faceOX, faceOY);
				}


				//1. device.SetPlane - (space calculation for face drawing)
				//2. planeShape - style and fill mode definition for face drawing.
				RectangleF boundsRectangle = new RectangleF(-1, 0, 2, 1);
				// When the top is wider than the base, the fill rectangle is widened to match. For
				// example, a factor of 2 inflates it by 1 on each side to (-2, 0, 4, 1).
				if (topRadiusFactor > 1)
					boundsRectangle.Inflate(boundsRectangle.Width * (topRadiusFactor - 1) / 2, 0);


				// fillStyle is dereferenced here, so rendering requires a non-null fill.
				fillStyle.FitToRectangle(boundsRectangle);
				// Trapezoid for every side face: the base edge at home y 0 and the top edge,
				// scaled by topRadiusFactor, at home y 1.
				PolygonShape2 planeShape = new PolygonShape2(new PointF[]
                {
                    new PointF(-1, 0),
                    new PointF(1, 0),
                    new PointF(topRadiusFactor * 1, 1),
                    new PointF(-topRadiusFactor * 1, 1)
                });
                planeShape.FillStyle = fillStyle;
                planeShape.LineStyle = lineStyle;
                planeShape.IsClosed = true;


				//fix plane coordinates
				PointF[] topPlaneBase = new PointF[vertexCount];
				PointF[] botPlaneBase = new PointF[vertexCount];

				for (int i = 0; i < vertexCount; i++)
				{
					float fi = rotationAngle + angle * i + 0;
					topPlaneBase[i] = new PointF((float)Math.Cos(fi) * 1, (float)Math.Sin(fi) * 1);
                    // The bottom cap's X axis is -planeDirection, so mirroring X puts each bottom
                    // vertex under the matching top vertex while the bottom plane faces the
                    // opposite way.
                    botPlaneBase[i] = new PointF(-topPlaneBase[i].X, topPlaneBase[i].Y);
				}

				PolygonShape2 fixPlaneShape = new PolygonShape2(topPlaneBase);
                // The caps use a clone that is fitted to the square (-1, -1, 2, 2), where the
                // unit-circle cap vertices lie, separately from the side fill.
                fixPlaneShape.FillStyle = (Backdrop2)fillStyle.Clone();
                fixPlaneShape.LineStyle = lineStyle;
                fixPlaneShape.IsClosed = true;
				RectangleF fixPlaneBoundsRectangle = new RectangleF(-1, -1, 2, 2);
                fixPlaneShape.FillStyle.FitToRectangle(fixPlaneBoundsRectangle);

				//Now loop for the back and front faces
				for (int j = 0; j < 2; j++)
				{
					//1. faces processing

					if ((j != 0) || device.Projection != ProjectionType.Orthogonal)
					{
						bool front = (j != 0);
						for (int i = 0; i < facesList.Length; ++i)
						{
							PlaneInfo face = facesList[i];

							// Skips faces whose orientation does not match the current pass. Back
							// faces are drawn first so that the front faces drawn later cover
							// them.
							if (front != device.IsPlaneOrientedToObserver(face.Origin, face.AxisX, face.AxisY))
								continue;

							// Maps the home coordinates of the next shape drawn onto this face.
							device.SetPlane(face.Origin, face.AxisX / 1, face.AxisY / 1);

							//1.1. draw faces
							if (i < 2)
							{
								//1.1.1. calculating a 2d points for fixed plane
                                fixPlaneShape.Points = i == 0 ? topPlaneBase : botPlaneBase;

                                // May replace the cap's fill depending on the gradient settings
                                // before the cap is drawn.
                                RedefineFill(fixPlaneShape, i);

								device.Draw(fixPlaneShape);
							}
							else
							{
								device.Draw(planeShape);
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Acts only on gradient fills. A TopBottom gradient makes the top cap a solid Color and
        /// the bottom cap a solid Color2, both with the fill's Alpha. Other gradients set the cap
        /// to the shared fillStyle, and non-gradient styles leave the cap's fill unchanged.
        /// </summary>
        void RedefineFill(PolygonShape2 planeShape,int planeIndex)
        {
            switch (fillStyle.Style)
            {
                case BackdropStyle.Gradient:
                    if (planeIndex == 0 && fillStyle.Gradient == GradientType.TopBottom)
                        planeShape.FillStyle = new Backdrop2(fillStyle.Color, fillStyle.Alpha);
                    else if (planeIndex == 1 && fillStyle.Gradient == GradientType.TopBottom)
                        planeShape.FillStyle = new Backdrop2(fillStyle.Color2, fillStyle.Alpha);
                    else
                        planeShape.FillStyle = fillStyle;
                    break;
            }
        }

		public override float GetVerticalPosition()
		{
			return bounds.Bottom;
		}
	}
}
