/*
 * Draws a polyline as a 3D ribbon that runs Width deep behind the current device plane. A positive
 * Thickness also widens the line into a flat band. DrawInternal rebuilds lower and upper outlines
 * from PointData, mirrors them for the back plane, and builds one LineSegment per pair of points,
 * sorted by the nested comparer. Painting runs in two passes: faces the device reports as not
 * oriented to the observer come first, and oriented faces come second, so they cover the others.
 * LineSegment reads the band arrays and the device's current plane, so the front plane is set
 * again before each segment draws.
 */
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	internal sealed class Line3D : Line3DBase
	{
		private float _thickness;
		/// <summary>
		/// Both bands are rebuilt on each DrawInternal call and read afterwards by LineSegment;
		/// _upperBand stays null when Thickness is zero or negative.
		/// </summary>
		private PointF[] _lowerBand;
		private PointF[] _upperBand;

		public float Thickness
		{
			get { return _thickness; }
			set
			{
				_thickness = value;
			}
		}

        /// <summary>
        /// The fill goes through SimplifyFillStyle in the base-constructor argument, so the base
        /// class never stores a gradient fill.
        /// </summary>
        public Line3D(Line lineStyle, Backdrop fillStyle, float width, float thickness, PointF[] pointData)
			: base(lineStyle, SimplifyFillStyle(fillStyle), width, pointData)
		{
			_thickness = thickness;
		}

        protected override void DrawInternal(Device device)
		{
			PointF[] points = this.PointData;
			int pointCount = points.Length;

			bool hasThickness = Thickness > 0;
			bool hasWidth = Width > 0;

			// Working on a copy leaves PointData unchanged while end and interior points of the
			// lower band are moved.
			_lowerBand = points.Clone() as PointF[];
			_upperBand = null;
			PointF[] band = null;
			PointF[] reflectedBand = null;
			if (hasThickness)
			{
				_upperBand = new PointF[pointCount];
				// The direction of the first segment sets the offset at the first point, so
				// PointData needs at least two points here.
				Vector2d offsetVec = new Vector2d(points[1]) - new Vector2d(points[0]);
			
				if (offsetVec.X != 0)
				{
					// The vertical half-offset h is stretched by length/X so that the
					// perpendicular half-width is Thickness/2. Example: segment (0,0)->(3,4),
					// Thickness 6: h = 0.5*6*5/3 = 5, and 5*3/5 = 3.
					float h = 0.5f * Thickness * offsetVec.Length / offsetVec.X;
					_upperBand[0] = new Vector2d(points[0]) + new Vector2d(0, h);
					_lowerBand[0] = new Vector2d(points[0]) - new Vector2d(0, h);
				}
				else
					_upperBand[0] = new Vector2d(points[0]) + new Vector2d(-Thickness, 0);

				// Interior vertices take an offset along the sum of the transformed incoming and
				// outgoing segment vectors, scaled by Thickness over the product of that sum's
				// length and sqrt(0.5*(1+product)).
				for (int i = 1; i < pointCount - 1; i++)
				{
					Vector2d nextVec = new Vector2d(points[i + 1]) - new Vector2d(points[i]);
					Vector2d axVect = !offsetVec;
					Vector2d nxVect = !nextVec;
					Vector2d vecSum = axVect + nxVect;
					float vecProduct = axVect * nxVect;
					float w = (float)(Thickness / (vecSum.Length * Math.Sqrt(0.5 * (1.0 + vecProduct))));
					Vector2d vec = 0.5f * w * vecSum;
					Vector2d vertex = new Vector2d(points[i]);
					// Only one band leaves the vertex. When the line rises or stays level from the
					// previous point, the lower band moves by -2*vec; when it falls, the upper
					// band moves by +2*vec.
					_upperBand[i] = points[i].Y >= points[i - 1].Y ? vertex : vertex + 2 * vec;
					_lowerBand[i] = points[i].Y < points[i - 1].Y ? vertex : vertex - 2 * vec;
					// The outgoing segment becomes the incoming one for the next vertex, and after
					// the loop it holds the last segment.
					offsetVec = nextVec;
				}

				if (offsetVec.X != 0)
				{
					float h = 0.5f * Thickness * offsetVec.Length / offsetVec.X;
					_upperBand[pointCount - 1] = new Vector2d(points[pointCount - 1]) + new Vector2d(0, h);
					_lowerBand[pointCount - 1] = new Vector2d(points[pointCount - 1]) - new Vector2d(0, h);
                }
                else
                {
                    // The vertical last segment moves its upper point a full Thickness to the
                    // right, the opposite way from the first point.
                    _upperBand[pointCount - 1] = new Vector2d(points[pointCount - 1]) + new Vector2d(Thickness, 0);

                }
				// The outline runs along the lower band and back along the reversed upper band,
				// giving one closed polygon of 2*pointCount points.
				band = new PointF[2 * pointCount];
				_lowerBand.CopyTo(band, 0);
				for (int i = 0; i < pointCount; i++)
					band[pointCount + i] = _upperBand[pointCount - i - 1];

				// X is negated because the back plane is set with -Ox as its X axis. A point (x,y)
				// becomes (-x,y) and maps to backPlaneOrigin + (-Ox)(-x) + Oy*y, straight behind
				// the front point.
				reflectedBand = new PointF[2 * pointCount];
				band.CopyTo(reflectedBand, 0);
				for (int i = 0; i < reflectedBand.Length; i++)
					reflectedBand[i].X = -reflectedBand[i].X;
			}
			else
			{
				// Without thickness the band is just the line's points, and only outlines are
				// drawn later.
				band = _lowerBand;

				reflectedBand = new PointF[pointCount];
				for (int i = 0; i < reflectedBand.Length; i++)
				{
					reflectedBand[i].X = -band[i].X;
					reflectedBand[i].Y = band[i].Y;
				}
			}

            ArrayList line3dSegments = new ArrayList();
            for (int i = 0; i < points.Length - 1; i++)
                line3dSegments.Add(new LineSegment(this, i));
            // After sorting, segments whose centre X lies farther from the observer's X come first
            // and nearer ones last.
            line3dSegments.Sort(new LineSegmentComparer(device));

            Vector3d planeOx = device.LastPlaneOx;
            Vector3d planeOy = device.LastPlaneOy;
            Vector3d planeOz = device.LastPlaneOz;
            Vector3d planeOrigin = device.LastPlaneOrigin;
            // The back plane sits Width units along -Oz, which is also where the plates and
            // segment side faces end.
            Vector3d backPlaneOrigin = planeOrigin - planeOz * Width;

            // The end plates stand at the first and last lower-band points, perpendicular to the
            // front plane.
            Vector3d firstPlateOrigin = planeOrigin + planeOx * _lowerBand[0].X + planeOy * _lowerBand[0].Y;
            Vector3d lastPlateOrigin = planeOrigin + planeOx * _lowerBand[pointCount - 1].X + planeOy * _lowerBand[pointCount - 1].Y;

            // Each flag is 1 when the face is oriented to the observer. The i loop below draws
            // faces whose flag equals i, so faces turned away (0) paint first and facing ones (1)
            // over them.
            int firstPlateVisibilty = device.IsPlaneOrientedToObserver(firstPlateOrigin, planeOz, planeOy) ? 1 : 0;
            int lastPlateVisibilty = device.IsPlaneOrientedToObserver(lastPlateOrigin, -planeOz, planeOy) ? 1 : 0;
            int bandVisible = device.IsPlaneOrientedToObserver(planeOrigin, planeOx, planeOy) ? 1 : 0;
            int backVisibilty = device.IsPlaneOrientedToObserver(backPlaneOrigin, planeOy, planeOx) ? 1 : 0;
            // Segment side faces run in the first pass so that the front band and any facing
            // plates and back face can cover them.
            int lineVisibility = 0;

            // The finally block restores the front plane even if a draw call throws, because each
            // part below moves the device plane.
            try {
                if (hasThickness)
                    for (int i = 0; i < 2; i++)
                        {
                            if (hasWidth)
                            {
                                if (i == firstPlateVisibilty)
                                {
                                    // The plate spans from the lower to the upper band at the
                                    // first point, and from 0 to -Width along Oz, which reaches
                                    // the back plane.
                                    float firstPlateHeight = _upperBand[0].Y - _lowerBand[0].Y;
                                    PointF[] firstPlate = new PointF[] {
                                    new PointF(0, 0),
                                    new PointF(-Width, 0),
                                    new PointF(-Width, firstPlateHeight),
                                    new PointF(0, firstPlateHeight)
                                    };
                                    device.SetPlane(firstPlateOrigin, planeOz, planeOy);
                                    device.DrawPolygon(FillStyle, firstPlate);

                                    // Only the two depth edges are stroked; the other two edges
                                    // already belong to the front and back band outlines.
                                    device.DrawPolyline(this.LineStyle, new PointF[] { firstPlate[0], firstPlate[1] }, false, true);
                                    device.DrawPolyline(this.LineStyle, new PointF[] { firstPlate[2], firstPlate[3] }, false, true);
                                }

                                if (i == backVisibilty)
                                {
                                    // Using -Ox as the X axis turns the mirrored outline back to
                                    // the original X positions and reverses the face's orientation
                                    // relative to the front band.
                                    device.SetPlane(backPlaneOrigin, -planeOx, planeOy);
                                    device.DrawPolygon(FillStyle, reflectedBand);
                                    device.DrawPolyline(this.LineStyle, reflectedBand, true, true);
                                }

                                if (i == lastPlateVisibilty)
                                {
                                    // The last plate uses -Oz as its X axis, so +Width points the
                                    // same way as -Width on the first plate.
                                    float lastPlateHeight = _upperBand[pointCount - 1].Y - _lowerBand[pointCount - 1].Y;
                                    PointF[] lastPlate = new PointF[] {
                                        new PointF(0, 0),
                                        new PointF(Width, 0),
                                        new PointF(Width, lastPlateHeight),
                                        new PointF(0, lastPlateHeight)
                                    };
                                    device.SetPlane(lastPlateOrigin, -planeOz, planeOy);
                                    device.DrawPolygon(FillStyle, lastPlate);

                                    device.DrawPolyline(this.LineStyle, new PointF[] { lastPlate[0], lastPlate[1] }, false, true);
                                    device.DrawPolyline(this.LineStyle, new PointF[] { lastPlate[2], lastPlate[3] }, false, true);
                                }

                                // All hidden side faces of every segment are drawn before any
                                // visible ones, so no visible side of one segment is painted over
                                // by a hidden side of another.
                                if (i == lineVisibility)
                                {
                                    foreach (LineSegment line3dSegment in line3dSegments)
                                    {
                                        // LineSegment.Draw reads the device's current plane and
                                        // then changes it, so the front plane has to be set again
                                        // before each segment.
                                        device.SetPlane(planeOrigin, planeOx, planeOy);
                                        line3dSegment.Draw(device, LineSegment.SideVisibility.Hide);
                                    }

                                    foreach (LineSegment line3dSegment in line3dSegments)
                                    {
                                        device.SetPlane(planeOrigin, planeOx, planeOy);
                                        line3dSegment.Draw(device, LineSegment.SideVisibility.Visible);
                                    }
                                }
                            }

                            // The front band is filled and stroked last among the faces of its
                            // pass, over everything drawn earlier in that pass.
                            if (i == bandVisible)
                            {
                                device.SetPlane(planeOrigin, planeOx, planeOy);
                                device.DrawPolygon(FillStyle, band);

                                device.DrawPolyline(this.LineStyle, band, true, true);
                            }
                        }
                else
                {
                    // Without thickness nothing is filled: plates become single depth edges, the
                    // back face is an open polyline, and segments draw both sides.
                    for (int i = 0; i < 2; i++)
                    {
                        if (hasWidth)
                        {
                            if (i == firstPlateVisibilty)
                            {
                                PointF[] firstPlate = new PointF[] {
                                    new PointF(0, 0),
                                    new PointF(-Width, 0),
                                };
                                device.SetPlane(firstPlateOrigin, planeOz, planeOy);
                                device.DrawPolyline(this.LineStyle, firstPlate, false, true);
                            }

                            if (i == backVisibilty)
                            {
                                device.SetPlane(backPlaneOrigin, -planeOx, planeOy);
                                device.DrawPolyline(this.LineStyle, reflectedBand, false, true);
                            }

                            if (i == lastPlateVisibilty)
                            {
                                PointF[] lastPlate = new PointF[] {
                                        new PointF(0, 0),
                                        new PointF(Width, 0)
                                    };
                                device.SetPlane(lastPlateOrigin, -planeOz, planeOy);
                                device.DrawPolyline(this.LineStyle, lastPlate, false, true);
                            }
                        }

                        if (i == lineVisibility)
                        {
                            foreach (LineSegment line3dSegment in line3dSegments) {
                                device.SetPlane(planeOrigin, planeOx, planeOy);
                                line3dSegment.Draw(device, LineSegment.SideVisibility.Both);
                            }
                        }

                        if (i == bandVisible)
                        {
                            device.SetPlane(planeOrigin, planeOx, planeOy);
                            device.DrawPolyline(this.LineStyle, band, false, true);
                        }
                    }
                }
            }
            finally {
                // Later drawing sees the same plane that was current before this call.
                device.SetPlane(planeOrigin, planeOx, planeOy);
            }
		}

		/// <summary>
		/// A gradient fill is replaced by a solid fill of its first colour; null or any other style
		/// is returned as it is.
		/// </summary>
		private static Backdrop SimplifyFillStyle(Backdrop fillStyle)
		{
            if (fillStyle != null)
            {
                if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
                {
                    return new Backdrop(fillStyle.GraphicsColor1);
                }
            }
			return fillStyle;

        }

        #region Implementation details

        /// <summary>
        /// One face pair of the ribbon between points i and i+1. It reads the owner's band arrays,
        /// so it must be created after DrawInternal fills them.
        /// </summary>
        private sealed class LineSegment
        {
            private Line3D _line3d;
            private int _startIndex;
            private PointF _center;
            private bool isThick;

            /// <summary>
            /// Values act as bit flags: Both (3) contains Hide (2) and Visible (1), and Draw tests
            /// each bit separately.
            /// </summary>
            internal enum SideVisibility { Visible = 1, Hide = 2, Both = 3 }

            public PointF Center
            {
                get { return _center; }
            }

            public LineSegment(Line3D line3d, int startIndex)
            {
                _line3d = line3d;
                _startIndex = startIndex;
                // The centre is the midpoint of the lower-band segment and is used only by the
                // comparer for depth sorting.
                _center = new PointF(
                    (_line3d._lowerBand[startIndex].X + _line3d._lowerBand[startIndex + 1].X) / 2f,
                    (_line3d._lowerBand[startIndex].Y + _line3d._lowerBand[startIndex + 1].Y) / 2f);
                isThick = _line3d.Thickness > 0;
            }

            public void Draw(Device device, SideVisibility visibility)
            {
                // The plane is read from the device at draw time, so the caller must set the front
                // plane before each call.
                Vector3d planeOrigin = device.LastPlaneOrigin;
                Vector3d planeOx = device.LastPlaneOx;
                Vector3d planeOy = device.LastPlaneOy;
                Vector3d planeOz = device.LastPlaneOz;
                Vector3d origin = planeOrigin
                        + planeOx * _line3d._lowerBand[_startIndex].X
                        + planeOy * _line3d._lowerBand[_startIndex].Y;
                Vector3d oy = planeOx * (_line3d._lowerBand[_startIndex + 1].X - _line3d._lowerBand[_startIndex].X)
                    + planeOy * (_line3d._lowerBand[_startIndex + 1].Y - _line3d._lowerBand[_startIndex].Y);
                float w = oy.Length;
                // Dividing by the length makes oy a unit direction, while w keeps the segment
                // length as the face width.
                oy /= w;

                Vector3d backOy = oy;
                Vector3d backOrigin = origin;
                float backW = w;

                // With thickness the second face runs along the upper band; without it both faces
                // share the same edge and differ only in orientation.
                if(isThick)
                {
                    backOrigin = planeOrigin
                            + planeOx * _line3d._upperBand[_startIndex].X
                            + planeOy * _line3d._upperBand[_startIndex].Y;
                    backOy = planeOx * (_line3d._upperBand[_startIndex + 1].X - _line3d._upperBand[_startIndex].X)
                        + planeOy * (_line3d._upperBand[_startIndex + 1].Y - _line3d._upperBand[_startIndex].Y);
                    backW = backOy.Length;
                    backOy /= backW;
                }

                // The second test uses -Oz as its Y axis, reversing its orientation compared with
                // the first face.
                int visibility1 = device.IsPlaneOrientedToObserver(origin, oy, planeOz) ? 1 : 0;
                int visibility2 = device.IsPlaneOrientedToObserver(backOrigin, backOy, -planeOz) ? 1 : 0;

                for (int i = 0; i < 2; i++)
                {
                    // Pass 0 draws faces turned away and runs only when Hide is requested; pass 1
                    // draws facing faces and runs only when Visible is requested.
                    if (i == 0 && (visibility & SideVisibility.Hide) != SideVisibility.Hide)
                        continue;
                    if (i == 1 && (visibility & SideVisibility.Visible) != SideVisibility.Visible)
                        continue;
                    if (i == visibility1)
                    {
                        // This quad is w long along the segment and extends -Width along Oz,
                        // matching the back plane's offset.
                        PointF[] band = new PointF[] {
                            new PointF(0, 0),
                            new PointF(w, 0),
                            new PointF(w, -_line3d.Width),
                            new PointF(0, -_line3d.Width)
                        };
                        device.SetPlane(origin, oy, planeOz);
                        device.DrawPolygon(_line3d.FillStyle, band);
                    }
                    if (i == visibility2)
                    {
                        // With -Oz as the Y axis, +Width goes toward the back plane in the same
                        // way as -Width on the first face.
                        PointF[] band = new PointF[] {
                            new PointF(0, 0),
                            new PointF(backW, 0),
                            new PointF(backW, _line3d.Width),
                            new PointF(0, _line3d.Width)
                        };
                        device.SetPlane(backOrigin, backOy, -planeOz);
                        device.DrawPolygon(_line3d.FillStyle, band);
                    }
                }
            }
        }

        /// <summary>
        /// Orders segments by how far their centre X is from the observer point's X.
        /// </summary>
        class LineSegmentComparer : IComparer 
        {
            private Vector3d observer;

            public LineSegmentComparer(Device device) 
            {
                observer = device.GetObserverPoint();
            }

            #region IComparer Members

            public int Compare(object x, object y)
            {
                // Same reference means equal, which skips the casts and distance work.
                if (x == y)
                    return 0;

                LineSegment lsx = (LineSegment)x;
                LineSegment lsy = (LineSegment)y;
                double dx = Math.Abs(observer.X - lsx.Center.X);
                double dy = Math.Abs(observer.X - lsy.Center.X);
                // Positive when x is nearer, so an ascending sort puts farther segments first.
                // Example: observer X 0, centres 5 and 2: Compare(5,2) = Sign(2-5) = -1, so 5
                // comes before 2.
                return Math.Sign(dy - dx);
            }

            #endregion
        }

        #endregion
    }
}
