/*
 * Draws chart lines as 3D ribbons. When Thickness is positive, Line3D offsets a plane-space
 * polyline into a lower and an upper band, giving the line width in the plane; Width is the
 * extrusion along the plane's negative depth axis. DrawInternal builds the bands and closes them
 * into outlines. It then creates one LineSegment per point pair, sorted farthest first, and draws
 * end caps, back face, side walls and front face in two passes, with faces turned away drawn
 * before facing ones. LineSegment reads the bands, so the bands must exist before any segment is
 * created. Bezier3D passes everything to the device's DrawSpline3d.
 */
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	#region Line3DBase class
	/// <summary>
	/// Holds the data shared by the 3D line shapes and contains no drawing code.
	/// </summary>
	internal abstract class Line3DBase : Shape
	{
		PointF[] pointData;
		float width;
		Line lineStyle;
		Backdrop fillStyle;

		public PointF[] PointData
		{
			get{return pointData;}
			set{pointData = value;}
		}

		/// <summary>
		/// Extrusion depth. In Line3D, zero or less turns off the end caps, the back face and the
		/// side walls.
		/// </summary>
		public float Width
		{
			get{return width;}
			set{width = value;}
		}

		public Line LineStyle
		{
			get{return lineStyle;}
			set{lineStyle = value;}
		}

		public Backdrop FillStyle
		{
			get{return fillStyle;}
			set{fillStyle = value;}
		}

		public Line3DBase(Line lineStyle, Backdrop fillStyle , float width, PointF[] pointData)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.width = width;
			this.pointData = pointData;
		}
	}
	#endregion 

	#region Line3D class
	internal sealed class Line3D :Line3DBase
	{
		/// <summary>
		/// Width of the ribbon within the plane; zero or less draws a flat line without an upper
		/// band.
		/// </summary>
		private float _thickness;

        #region nested types
        /// <summary>
        /// Orders segments farthest first, by the distance along X only between the observer point
        /// and each segment's center, so later draws paint over earlier ones.
        /// </summary>
        private sealed class LineSegmentComparer : IComparer
        {
            Vector3d observer;

            public LineSegmentComparer(DrawingDevice device)
            {
                observer = device.GetObserverPoint();
            }

            #region IComparer Members

            public int Compare(object x, object y)
            {
                // Returns the sign of (distance of y) minus (distance of x). Example: with
                // observer X at 0 and centers at X 3 and 8, Compare(3, 8) gives +1, so 8 sorts
                // before 3.
                if (x == y)
                    return 0;
                
                LineSegment ls1 = (LineSegment)x, ls2 = (LineSegment)y;
                
                double d1 = Math.Abs(observer.X - ls1.Center.X);
                return Math.Sign(Math.Abs(observer.X - ls2.Center.X) - d1);
            }

            #endregion
        }

        /// <summary>
        /// Two side walls for points startIndex and startIndex+1: one along the lower band edge and
        /// one along the upper band edge, each extruded by Width.
        /// </summary>
        private sealed class LineSegment
        {
            /// <summary>
            /// Chooses which pass Draw serves: Hide draws walls turned away, Visible draws facing
            /// walls, and Both draws both.
            /// </summary>
            public enum SideVisibility { Visible=0x0001, Hide=0x0002, Both=Visible|Hide }

            private Line3D _line3d;
            private int _startIndex;
            private PointF _center;

            public PointF Center
            {
                get { return _center; }
            }

            /// <summary>
            /// Reads _lowerBand, so the owning Line3D must build its bands first. Center is the
            /// midpoint of the lower band edge and is used only for sorting; isThick is fixed here
            /// from Thickness.
            /// </summary>
            public LineSegment(Line3D line3d, int startIndex)
            {
                _line3d = line3d;
                _startIndex = startIndex;
                _center = new PointF(
                    (_line3d._lowerBand[startIndex].X + _line3d._lowerBand[startIndex + 1].X) / 2
                    , (_line3d._lowerBand[startIndex].Y + _line3d._lowerBand[startIndex + 1].Y) / 2
                    );

                isThick = _line3d.Thickness > 0;
            }

            bool isThick;

            /// <summary>
            /// Reads the device plane as its base frame, so callers reset it to the line's plane
            /// before each call. Each wall's first axis is the unit direction of its band edge, so
            /// the rectangle runs from 0 to the edge length.
            /// </summary>
            public void Draw(DrawingDevice device, SideVisibility visibility)
            {
                Vector3d origin = device.LastPlaneOrigin;
                Vector3d ox = device.LastPlaneOx;
                Vector3d oy = device.LastPlaneOy;
                Vector3d oz = device.LastPlaneOz;

                Vector3d firstSectionOrigin = origin + ox * _line3d._lowerBand[_startIndex].X + oy * _line3d._lowerBand[_startIndex].Y;
                Vector3d secondSectionRelativeOx = ox * (_line3d._lowerBand[_startIndex+1].X - _line3d._lowerBand[_startIndex].X)
                    + oy * (_line3d._lowerBand[_startIndex+1].Y - _line3d._lowerBand[_startIndex].Y);

                float firstSectionOxLength = secondSectionRelativeOx.Length;
                // Normalized so that polygon lengths are true edge lengths. Example: with unit,
                // orthogonal ox and oy, an edge of (3, 4) gives length 5 and axis (0.6, 0.8).
                secondSectionRelativeOx /= firstSectionOxLength;
                
                Vector3d secondSectionRelativeOrigin = secondSectionRelativeOx;


                Vector3d firstThickSectionOrigin = firstSectionOrigin;
                float secondSectionOxLength = firstSectionOxLength;

                // Without thickness, the upper wall reuses the lower edge's origin, direction and
                // length, so both walls share one rectangle.
                if(isThick)
                {
                    firstThickSectionOrigin = origin + ox * _line3d._upperBand[_startIndex].X + oy * _line3d._upperBand[_startIndex].Y;
                    secondSectionRelativeOrigin = ox * (_line3d._upperBand[_startIndex + 1].X - _line3d._upperBand[_startIndex].X) + 
                        oy * (_line3d._upperBand[_startIndex + 1].Y - _line3d._upperBand[_startIndex].Y);
                    secondSectionOxLength = secondSectionRelativeOrigin.Length;
                    secondSectionRelativeOrigin /= secondSectionOxLength;
                }

                // Each flag is 1 when its wall faces the observer. The lower wall uses oz as its
                // second axis and the upper wall -oz, so the two are judged with opposite
                // orientation.
                int firstSection = device.IsPlaneOrientedToObserver(firstSectionOrigin, secondSectionRelativeOx, oz) ? 1 : 0;
                int secondSection = device.IsPlaneOrientedToObserver(firstThickSectionOrigin, secondSectionRelativeOrigin, -oz) ? 1 : 0;

                for (int section = 0; section < 2; section++)
                {
                    // Section 0 runs only in a Hide pass and section 1 only in a Visible pass;
                    // within a section, a wall is drawn when its facing flag equals the section
                    // number.
                    if ((section != 0 || (visibility & SideVisibility.Hide) == SideVisibility.Hide)
                        &&
                        (section != 1 || (visibility & SideVisibility.Visible) == SideVisibility.Visible))
                    {

                        if (section == firstSection)
                        {
                            // Goes -Width along oz; the upper wall's +Width along -oz reaches the
                            // same depth, which is the depth of the back face.
                            PointF[] points = new[]
                                              {
                                                  new PointF(0, 0),
                                                  new PointF(firstSectionOxLength, 0),
                                                  new PointF(firstSectionOxLength, -_line3d.Width),
                                                  new PointF(0, -_line3d.Width)
                                              };
                            device.SetPlane(firstSectionOrigin, secondSectionRelativeOx, oz);
                            device.DrawPolygon(_line3d.FillStyle, points);
                        }


                        if (section == secondSection)
                        {
                            PointF[] points = new[]
                                              {
                                                  new PointF(0, 0),
                                                  new PointF(secondSectionOxLength, 0),
                                                  new PointF(secondSectionOxLength, _line3d.Width),
                                                  new PointF(0, _line3d.Width)
                                              };
                            device.SetPlane(firstThickSectionOrigin, secondSectionRelativeOrigin, -oz);
                            device.DrawPolygon(_line3d.FillStyle, points);
                        }

                    }
                }
            }
            

		}
        #endregion

        #region [....]
        /// <summary>
        /// Band outlines in plane coordinates. They are rebuilt on every DrawInternal call and read
        /// by LineSegment; _upperBand stays null when Thickness is zero or less.
        /// </summary>
        private System.Drawing.PointF[] _lowerBand;
        private System.Drawing.PointF[] _upperBand;

		#region public properties
		public float Thickness
		{
			get{return this._thickness;}
			set{this._thickness = value;}
		}

		#endregion

        #region ctors
        /// <summary>
        /// Gradient fills are replaced by a solid fill before being stored, so every face of the
        /// line uses one color.
        /// </summary>
        public Line3D(Line lineStyle, Backdrop fillStyle, float width, float thickness, PointF[] pointData)
            :base(lineStyle, SimplifyFillStyle(fillStyle), width, pointData)
		{
			this._thickness = thickness;
		}
		#endregion

        
		protected override void DrawInternal(DrawingDevice device)
		{
            
			PointF[] pts = this.PointData;
			// At least two points are needed when Thickness is positive, because pts[1] is read.
			// With a single point, no segments are built.
			int nPntCount = pts.Length;
            
			bool g3d = this.Thickness > 0;
			bool stubs = this.Width > 0;

            // Cloned so that the band offsets never change the caller's PointData; without
            // thickness, the clone serves as the line itself.
            _lowerBand = pts.Clone() as PointF[];
			_upperBand = null;

			PointF[] p3;
			PointF[] p4;

            if (g3d)
			{
                _upperBand = new PointF[nPntCount];
                {
                    #region Special definition of layer thickness
                    Vector2d dir = new Vector2d(pts[1]) - new Vector2d(pts[0]);
                    if (dir.X != 0.0)
                    {
                        // At an end, the band is shifted along Y by an amount that keeps its
                        // perpendicular distance from the line at half the thickness. Example:
                        // thickness 2 and direction (3, 4) give 2*0.5*5/3 ≈ 1.67, whose
                        // perpendicular part is 1.67*3/5 = 1.
                        float halfThicknessByYAxis = _thickness * 0.5f * dir.Length / dir.X;

                        _upperBand[0] = (PointF)(new Vector2d(pts[0]) + new Vector2d(0, halfThicknessByYAxis));
                        _lowerBand[0] = (PointF)(new Vector2d(pts[0]) - new Vector2d(0, halfThicknessByYAxis));
                    }
                    else
                    {
                        // A vertical first edge is shifted by the full thickness toward -X, and
                        // its lower point stays on the line.
                        _upperBand[0] = (PointF)(new Vector2d(pts[0]) + new Vector2d(-_thickness, 0));
                    }
                    #endregion

                    for (int n = 1; n < nPntCount-1; n++)
                    {
                        // Interior points are offset along dirN. Because dirN's own length
                        // cancels, the offset length is 0.5*thickness/sqrt(0.5*(1+cosinus)):
                        // cosinus 1 gives thickness/2 and cosinus 0 gives about 0.71*thickness.
                        var nextDir = (new Vector2d(pts[n + 1]) - new Vector2d(pts[n]));
                        var firstNormDir = !dir;
                        var secondNormDir = !nextDir;
                        Vector2d dirN = firstNormDir + secondNormDir;

                        var cosinus = firstNormDir * secondNormDir;
                        float distance = (float) (_thickness / (dirN.Length * Math.Sqrt(0.5 * (1 + cosinus))));
                        
                        Vector2d direct = 0.5f * distance*dirN;
                        _upperBand[n] = (PointF)(new Vector2d(pts[n]) + direct);
                        _lowerBand[n] = (PointF)(new Vector2d(pts[n]) - direct);
                        // dir carries the current edge into the next step and, after the loop,
                        // supplies the last edge for the end offset.
                        dir = nextDir;

                    }
                    if (dir.X != 0.0)
                    {
                        float halfThicknessByYAxis = _thickness * 0.5f * dir.Length / dir.X;
                        _upperBand[nPntCount - 1] = (PointF)(new Vector2d(pts[nPntCount - 1]) + new Vector2d(0, halfThicknessByYAxis));
                        _lowerBand[nPntCount - 1] = (PointF)(new Vector2d(pts[nPntCount - 1]) - new Vector2d(0, halfThicknessByYAxis));
                    }
                    else
                    {
                        _upperBand[nPntCount - 1] = (PointF)(new Vector2d(pts[nPntCount - 1]) + new Vector2d(_thickness, 0));
                    }

                   
				}
                

				// p3 closes the ribbon outline by taking the lower band forward and then the upper
				// band backward. Example with three points: L0, L1, L2, U2, U1, U0.
				p3 = new PointF[2 * nPntCount];
				_lowerBand.CopyTo(p3, 0);
				for(int i=0;i<nPntCount;i++)
				{
					p3[nPntCount + i] = _upperBand[nPntCount-i-1];
				}
				
				p4 = new PointF[2 * nPntCount];
				p3.CopyTo( p4, 0);
				// X is negated because p4 is drawn with -ox as its X axis, so (-x)*(-ox) lands at
				// the same in-plane spot as p3, on the plane moved back by Width.
				for(int n=0; n<p4.Length;n++)
				{
					p4[n].X = -p4[n].X;
				}
			}
			else
			{
				p3 = _lowerBand;
				p4 = new PointF[nPntCount];
				for(int n=0; n<p4.Length;n++)
				{
					p4[n].X = -p3[n].X;
					p4[n].Y = p3[n].Y;
				}
			}

				#region create segments:  (lower rect,upper rect),...,(lower rect,upper rect),(upper rect,lower rect)
                var sequence = new ArrayList();
                
                for( int i = 0; i < pts.Length - 1; i++ )
                    sequence.Add( new LineSegment( this, i ) );
                
                sequence.Sort( new LineSegmentComparer(device) );

				#endregion //create segments
                Vector3d origin = device.LastPlaneOrigin;
                Vector3d ox = device.LastPlaneOx;
                Vector3d oy = device.LastPlaneOy;
                Vector3d oz = device.LastPlaneOz;
                
                // secondPart is the back face's origin, Width along -oz. The two end-cap origins
                // sit at the first and last lower band points.
                Vector3d secondPart = origin - oz * this.Width;
                Vector3d firstSectionOrigin = origin + ox * _lowerBand[0].X + oy * _lowerBand[0].Y;
                Vector3d secondSectionOrigin = origin + ox * _lowerBand[nPntCount - 1].X +oy * _lowerBand[nPntCount - 1].Y;

				
                // Each flag is 1 when its face turns toward the observer, so passes n = 0 and n =
                // 1 draw faces turned away first. xz is fixed at 0, so the segment walls always go
                // in the first pass and handle their own facing through the Hide and Visible
                // calls.
                int yz = device.IsPlaneOrientedToObserver(firstSectionOrigin, oz, oy) ? 1 : 0;
                int y_z = device.IsPlaneOrientedToObserver(secondSectionOrigin, -oz, oy) ? 1 : 0;

                int xy = device.IsPlaneOrientedToObserver(origin, ox, oy) ? 1 : 0;
                int _yx = device.IsPlaneOrientedToObserver(secondPart, oy, ox) ? 1 : 0;

				int xz = 0;
				// The finally block restores the plane the line started on, because every branch
				// moves the device plane to a face.
				try
				{
					if (g3d)
					{
						for(int n=0; n<2; n++)
						{
							if(stubs)
							{
								if (n == yz)
								{
                                    // The cap's height is the band gap in Y at the first point,
                                    // and it runs -Width along oz to meet the back face. Only its
                                    // two depth edges are outlined.
                                    float oy_len = (_upperBand[0].Y - _lowerBand[0].Y);
                                    PointF[] points = new[]
                                                      {
                                                          new PointF(0, 0),
                                                          new PointF(-Width, 0),
                                                          new PointF(-Width, oy_len),
                                                          new PointF(0, oy_len),
                                                      };

                                    device.SetPlane(firstSectionOrigin, oz, oy);
                                    device.DrawPolygon(FillStyle, points);
                                    device.DrawPolyline(LineStyle, new []{points[0], points[1]}, false, true);
                                    device.DrawPolyline(LineStyle, new[] {points[2], points[3]}, false, true);

								}

								// Back face: the mirrored outline drawn on the plane moved by
								// -oz*Width.
								if (n == _yx)
								{
                                    device.SetPlane(secondPart, -ox, oy);

                                    device.DrawPolygon(FillStyle, p4);
                                    device.DrawPolyline(LineStyle, p4, true, true );

                                }
								
								if (n == y_z)
								{
                                    float oy_len = (_upperBand[nPntCount - 1].Y - _lowerBand[nPntCount - 1].Y);
                                    PointF[] points = new[]
                                                      {
                                                          new PointF(0, 0),
                                                          new PointF(Width, 0),
                                                          new PointF(Width, oy_len),
                                                          new PointF(0, oy_len),
                                                      };
								

                                    device.SetPlane(secondSectionOrigin, -oz, oy);

                                    device.DrawPolygon(FillStyle, points);
                                    device.DrawPolyline(LineStyle, new[] {points[0], points[1]}, false, true);
                                    device.DrawPolyline(LineStyle, new[] {points[2], points[3]}, false, true);

                                }

								if (n == xz)
								{
									// Draws the turned-away walls of every segment first, then
									// every facing wall, each in far-to-near order. The plane is
									// reset before each Draw because Draw moves it.
									foreach( LineSegment ls in sequence )
									{
                                        device.SetPlane(origin, ox, oy);
                                        ls.Draw(device, LineSegment.SideVisibility.Hide);
									}
									foreach( LineSegment ls in sequence )
									{
                                        device.SetPlane(origin, ox, oy);
                                        ls.Draw(device, LineSegment.SideVisibility.Visible);
									}
								}
							}

							if (n == xy)
							{
                                device.SetPlane(origin, ox, oy);
                                device.DrawPolygon(FillStyle, p3);
                                device.DrawPolyline(LineStyle, p3, true, true);
                            }
						}
					}
					else
					{
						// Without thickness, each face reduces to lines: a cap is a single depth
						// edge, the back face is an open polyline, and each segment draws its
						// walls with Both.
						for(int n=0; n<2; n++)
						{
							if(stubs)
							{
								if (n == yz)
								{
                                    var points = new[]
                                                      {
                                                          new PointF(0, 0),
                                                          new PointF(-Width, 0),
                                                      };
                                    device.SetPlane(firstSectionOrigin, oz, oy);
                                    device.DrawPolyline(LineStyle, points, false, true);
                                }
								if (n == _yx)
								{
                                    device.SetPlane(secondPart, -ox, oy);
                                    device.DrawPolyline(LineStyle, p4, false	, true);
								}
								if (n == y_z)
								{
                                    var points = new[]
                                                      {
                                                          new PointF(0, 0),
                                                          new PointF(Width, 0),
                                                      };
                                    device.SetPlane(secondSectionOrigin, -oz, oy);
                                    device.DrawPolyline(LineStyle, points, false, true);
                                }
							}
							if (n == xz)
							{
								foreach( LineSegment ls in sequence )
								{
									device.SetPlane( origin, ox, oy );
									ls.Draw(device, LineSegment.SideVisibility.Both);
								}
							}
							if (n == xy)
							{
                                device.SetPlane(origin, ox, oy);
                                device.DrawPolyline( LineStyle, _lowerBand, false, true);
							}
						}   
					}
				}
				finally
				{
                    device.SetPlane(origin, ox, oy);
				}
			}

        /// <summary>
        /// Null passes through unchanged; a gradient, detected through GraphicsBackdropStyle,
        /// becomes a solid fill of its Color.
        /// </summary>
        private static Backdrop SimplifyFillStyle(Backdrop fillStyle)
        {
            if (fillStyle != null && fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient )
                return new Backdrop(fillStyle.Color);
            return fillStyle;
        }
        #endregion
	}
	#endregion 

	#region Bezier3D class
	/// <summary>
	/// Stores Tension and passes the line style, fill, Width and points to the device's
	/// DrawSpline3d, with no band or pass logic of its own.
	/// </summary>
	internal sealed class Bezier3D :Line3DBase
	{
		private float tension;
		public float Tension
		{
			get{return tension;}
			set{tension = value;}
		}

		public Bezier3D(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData)
			:base(lineStyle, fillStyle, width, pointData)
		{
			this.tension = tension;
		}

		protected override void DrawInternal(DrawingDevice device)
		{
            device.DrawSpline3d(LineStyle, FillStyle, Width, Tension, PointData);
		}
	}
	#endregion
}
