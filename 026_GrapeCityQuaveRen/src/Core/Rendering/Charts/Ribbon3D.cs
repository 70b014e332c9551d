/*
 * Draws a line-chart ribbon: the profile polyline is extruded back from the device plane by Width,
 * and when Thickness is positive it is first widened into a band of that thickness. RenderTo
 * computes offset top and bottom edges and builds front and back outline polygons. It then splits
 * the profile into one RibbonSide per segment, sorts those far to near, and paints end caps, back
 * face, segment strips and front face in two passes, so faces turned toward the observer cover
 * those turned away. RibbonSide reads the topEdge and bottomEdge fields, so these must be filled
 * in before any side is built or drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	sealed internal class Ribbon3D : ProfileShape
	{
		#region Inner classes
		/// <summary>
		/// One segment of the ribbon's outer surface, between profile points startIndex and
		/// startIndex+1; Draw paints its strip along the top edge and its strip along the bottom
		/// edge.
		/// </summary>
		private sealed class RibbonSide
		{
			#region Fields

			private Ribbon3D owner;
			private int startIndex;
			private PointF center;
			#endregion
			
			/// <summary>
			/// Flags for Draw: Hide selects strips turned away from the observer, Visible those
			/// facing it, and Both (3) selects both.
			/// </summary>
			internal enum SideVisibility
			{
				Visible = 1,
				Hide = 2,
				Both = Visible | Hide
			};

			private bool isThick;
			#region Properties

			public PointF Center
			{
				get { return center; }
			}

			#endregion
			#region Constructor

			public RibbonSide(Ribbon3D line3d, int startIndex)
			{
				owner = line3d;
				this.startIndex = startIndex;
				// Midpoint of the segment's top edge; DepthComparer sorts sides on it.
				center = new PointF((owner.topEdge[startIndex].X + owner.topEdge[startIndex + 1].X) * 0.5f,
					(owner.topEdge[startIndex].Y + owner.topEdge[startIndex + 1].Y) * 0.5f);
				this.isThick = owner.Thickness > 0;
			}

			#endregion

			#region Methods
			public void Draw(ProjectedDeviceBase device, SideVisibility visibility)
			{
				// The device plane must be the ribbon's front plane here; RenderTo sets it before
				// each call.
				Vector3d pos = device.PlaneOrigin;
				Vector3d ox = device.PlaneAxisX, oy = device.PlaneAxisY;
				Vector3d oz = device.PlaneNormal;

				Vector3d
					topStart = pos + ox * owner.topEdge[startIndex].X + oy * owner.topEdge[startIndex].Y,
					topDelta = ox * (owner.topEdge[startIndex + 1].X - owner.topEdge[startIndex].X) + oy * (owner.topEdge[startIndex + 1].Y - owner.topEdge[startIndex].Y);

				// Normalised so the strip's plane axis is a unit vector and the length can serve
				// directly as the polygon's X extent.
				float topLength = topDelta.Length;
				topDelta /= topLength;

				Vector3d
					delta = topDelta,
					bottomStart = topStart;
				float bottomLength = topLength;
				// A thin ribbon has one edge, so both strips lie on the same segment and differ
				// only in facing, with normals oz and -oz.
				if (isThick)
				{
					bottomStart = pos + ox * owner.bottomEdge[startIndex].X + oy * owner.bottomEdge[startIndex].Y;
					delta = ox * (owner.bottomEdge[startIndex + 1].X - owner.bottomEdge[startIndex].X) + oy * (owner.bottomEdge[startIndex + 1].Y - owner.bottomEdge[startIndex].Y);
					bottomLength = delta.Length;
					delta /= bottomLength;
				}

				// Each flag is 1 when that strip faces the observer, matching pass 1 of the loop
				// below.
				int topOrientation = device.IsPlaneOrientedToObserver(topStart, topDelta, oz) ? 1 : 0,
					bottomOrientation = device.IsPlaneOrientedToObserver(bottomStart, delta, -oz) ? 1 : 0;

				for (int i = 0; i < 2; ++i)
				{
					// Pass 0 draws turned-away strips and runs only when Hide is requested; pass 1
					// draws facing strips and runs only when Visible is requested.
					if (i == 0 && ((visibility & SideVisibility.Hide) != SideVisibility.Hide) ||
						i == 1 && ((visibility & SideVisibility.Visible) != SideVisibility.Visible))
						continue;

					if (i == topOrientation)
					{
						// The strip spans the segment along X and Width toward the back face:
						// -Width along oz here and +Width along -oz for the bottom strip reach the
						// same side.
						PointF[] pointArray = new PointF[]
				 			{
								new PointF(0, 0),
								new PointF(topLength, 0),
								new PointF(topLength, -owner.Width),
								new PointF(0, -owner.Width)
							};

						device.SetPlane(topStart, topDelta, oz);
						device.FillPolygonStyled(owner.FillStyle, pointArray);
					}

					if (i == bottomOrientation)
					{
						PointF[] pointArray = new PointF[]
							{
								new PointF(0, 0),
								new PointF(bottomLength, 0),
								new PointF(bottomLength, owner.Width),
								new PointF(0, owner.Width)
							};
						device.SetPlane(bottomStart, delta, -oz);
						device.FillPolygonStyled(owner.FillStyle, pointArray);
					}
				}
			}

			#endregion
		}

		#endregion

		#region Fields
		/// <summary>
		/// Rebuilt on each RenderTo from PointData: topEdge starts as a copy of the points and is
		/// shifted when thick, and bottomEdge stays null for a thin ribbon.
		/// </summary>
		private float thickness;
		private PointF[] topEdge;
		private PointF[] bottomEdge;
		#endregion
		#region Properties
		public float Thickness
		{
			get { return thickness; }
			set { thickness = value; }
		}

		#endregion

		/// <summary>
		/// A gradient fill is replaced by one built from its first colour alone, so every face uses
		/// that single colour.
		/// </summary>
		public Ribbon3D(StrokeStyle lineStyle, Backdrop2 fillStyle, float width, float thickness, PointF[] pointData)
			:
			base(lineStyle, GetTopFillStyle(fillStyle), width, pointData)
		{
			this.thickness = thickness;
		}

		#region Methods

		protected override void RenderTo(ProjectedDeviceBase device)
		{
			PointF[] points = PointData;
			// A thick ribbon reads points[1], so it needs at least two points.
			int pointsLength = points.Length;
			bool isThick = Thickness > 0;

			bool shape3d = (Width > 0);

			topEdge = points.Clone() as PointF[];
			bottomEdge = null;

			PointF[] topPoints, bottomPoints;
			if (isThick)
			{
				bottomEdge = new PointF[pointsLength];

				FloatPoint
					delta, nextDelta,
					dest;
				float dotproduct;

				// End offset: for a segment with run delta.X, two parallel lines a perpendicular
				// Thickness apart are Thickness*|delta|/delta.X apart vertically, and half goes to
				// each side. Example: delta (3,4) and Thickness 2 give coefficient 0.5*2*5/3 =
				// 5/3, a gap of 10/3. A negative run makes the coefficient negative and swaps the
				// sides. A vertical segment only shifts the bottom point left by Thickness.
				delta = new FloatPoint(points[1]) - new FloatPoint(points[0]);
				if (delta.X != 0)
				{
					float 
						coefficient = 0.5f * Thickness * delta.Length / delta.X;
					bottomEdge[0] = (PointF)(new FloatPoint(points[0]) + new FloatPoint(0.0f, coefficient));
					topEdge[0] = (PointF)(new FloatPoint(points[0]) - new FloatPoint(0.0f, coefficient));
				}
				else
					bottomEdge[0] = (PointF)(new FloatPoint(points[0]) + new FloatPoint(-Thickness, 0.0f));

				// Interior offset: dest runs along norm+nextNorm with length
				// 0.5*Thickness/sqrt(0.5*(1+dotproduct)). With dotproduct 1 this is exactly half
				// the thickness, and it grows as dotproduct falls, widening the join at a bend.
				// The two edges move by dest in opposite directions.
				for (int pointIndex = 1; pointIndex < pointsLength - 1; ++pointIndex)
				{
					nextDelta = new FloatPoint(points[pointIndex + 1]) - new FloatPoint(points[pointIndex]);
					FloatPoint
						norm = !delta, 
						nextNorm = !nextDelta,
						FirstTerm = norm + nextNorm;
					dotproduct = norm * nextNorm;
					float coefficient = (float)(Thickness / (FirstTerm.Length *
						Math.Sqrt(0.5 * (1 + dotproduct))));

					dest = 0.5f * coefficient * FirstTerm;
					bottomEdge[pointIndex] = (PointF)(new FloatPoint(points[pointIndex]) + dest);
					topEdge[pointIndex] = (PointF)(new FloatPoint(points[pointIndex]) - dest);

					delta = nextDelta;
				}

				// Same rule for the last point, except that a vertical last segment shifts the
				// bottom point right by Thickness.
				if (delta.X != 0)
				{
					float 
						coefficient = 0.5f * Thickness * delta.Length / delta.X;
					bottomEdge[pointsLength - 1] = (PointF)(new FloatPoint(points[pointsLength - 1]) + new FloatPoint(0, coefficient));
					topEdge[pointsLength - 1] = (PointF)(new FloatPoint(points[pointsLength - 1]) - new FloatPoint(0, coefficient));
				}
				else
					bottomEdge[pointsLength - 1] = (PointF)(new FloatPoint(points[pointsLength - 1]) + new FloatPoint(Thickness, 0.0f));

				// create 3d thickness polygon
				topPoints = new PointF[2 * pointsLength];
				// The outline walks the top edge forward and then the bottom edge backward, so the
				// 2n points form one closed band.
				topEdge.CopyTo(topPoints, 0);
				for (int i = 0; i < pointsLength; ++i)
					topPoints[pointsLength + i] = bottomEdge[pointsLength - i - 1];

				// X is negated because the back face is drawn with X axis -ox; (-x)*(-ox) equals
				// x*ox, so the back outline lies directly behind the front one.
				bottomPoints = new PointF[2 * pointsLength];
				topPoints.CopyTo(bottomPoints, 0);
				for (int i = 0; i < bottomPoints.Length; ++i)
					bottomPoints[i].X = -bottomPoints[i].X;
			}
			else
			{
				// create 2d thickness polygon
				topPoints = topEdge;

				// Mirrored the same way as the thick back outline.
				bottomPoints = new PointF[pointsLength];
				for (int i = 0; i < bottomPoints.Length; ++i)
				{
					bottomPoints[i].X = -topPoints[i].X;
					bottomPoints[i].Y = topPoints[i].Y;
				}
			}

			// create side pieces
			ArrayList items = new ArrayList();
			// n points give n-1 segments.
			for (int i = 0; i < points.Length - 1; ++i)
				items.Add(new RibbonSide(this, i));
			// DepthComparer puts the segments whose centre X is farthest from the observer's X
			// first, so nearer segments paint over farther ones.
			items.Sort(new DepthComparer(device));

			Vector3d ox = device.PlaneAxisX, oy = device.PlaneAxisY;
			Vector3d oz = device.PlaneNormal;
			Vector3d pos = device.PlaneOrigin;
			// Origin of the back face, Width behind the front plane along the normal.
			Vector3d o = pos - oz * Width;

			// World positions of the first and last top-edge points, used as origins of the two
			// end caps.
			Vector3d p0 = pos + ox * topEdge[0].X + oy * topEdge[0].Y;
			Vector3d p1 = pos + ox * topEdge[pointsLength - 1].X + oy * topEdge[pointsLength - 1].Y;
			// Each flag is 1 when that face faces the observer; pass 0 of the loops below draws
			// faces turned away plus the side strips, and pass 1 draws the facing faces.
			int p0Or = device.IsPlaneOrientedToObserver(p0, oz, oy) ? 1 : 0,
				p1Or = device.IsPlaneOrientedToObserver(p1, -oz, oy) ? 1 : 0,
				posOr = device.IsPlaneOrientedToObserver(pos, ox, oy) ? 1 : 0,
				oOr = device.IsPlaneOrientedToObserver(o, oy, ox) ? 1 : 0,
				side = 0;

			try
			{
				if (isThick)
				{
					for (int plane = 0; plane < 2; ++plane)
					{
						// End caps, back face and side strips need depth, so they are drawn only
						// when Width is positive; the front face is drawn either way.
						if (shape3d)
						{
							if (plane == p0Or)
							{
								// The cap reaches Width back along -oz and spans the vertical gap
								// between the two edges at that end; only its top and bottom
								// edges, which run front to back, are stroked.
								PointF[] pointArray = new PointF[]
			 						{
										new PointF(0, 0),
										new PointF(-Width, 0),
										new PointF(-Width, bottomEdge[0].Y - topEdge[0].Y),
										new PointF(0, bottomEdge[0].Y - topEdge[0].Y)
									};

								device.SetPlane(p0, oz, oy);
								device.FillPolygonStyled(FillStyle, pointArray);
								device.StrokePolylineCentered(LineStyle, new PointF[]
														{
															pointArray[0],
															pointArray[1]
														},
											false, true);
								device.StrokePolylineCentered(LineStyle, new PointF[]
														{
															pointArray[2],
															pointArray[3]
														},
											false, true);
							}

							if (plane == oOr)
							{
								device.SetPlane(o, -ox, oy);
								device.FillPolygonStyled(FillStyle, bottomPoints);
								device.StrokePolylineCentered(LineStyle, bottomPoints, true, true);
							}

							if (plane == p1Or)
							{
								PointF[] pointArray = new PointF[]
			 						{
										new PointF(0, 0),
										new PointF(Width, 0),
										new PointF(Width, bottomEdge[pointsLength - 1].Y - topEdge[pointsLength - 1].Y),
										new PointF(0, bottomEdge[pointsLength - 1].Y - topEdge[pointsLength - 1].Y)
									};

								device.SetPlane(p1, -oz, oy);
								device.FillPolygonStyled(FillStyle, pointArray);
								device.StrokePolylineCentered(LineStyle, new PointF[]
														{
															pointArray[0],
															pointArray[1]
														},
											false, true);
								device.StrokePolylineCentered(LineStyle, new PointF[]
														{
															pointArray[2],
															pointArray[3]
														},
											false, true);
							}

							if (plane == side)
							{
								// All turned-away strips of every segment are painted before any
								// facing strip, so no hidden strip covers a visible one.
								foreach (RibbonSide pieceToDraw in items)
								{
									device.SetPlane(pos, ox, oy);
									pieceToDraw.Draw(device, RibbonSide.SideVisibility.Hide);
								}
								foreach (RibbonSide pieceToDraw in items)
								{
									device.SetPlane(pos, ox, oy);
									pieceToDraw.Draw(device, RibbonSide.SideVisibility.Visible);
								}
							}
						}

						if (plane == posOr)
						{
							device.SetPlane(pos, ox, oy);
							device.FillPolygonStyled(FillStyle, topPoints);
							device.StrokePolylineCentered(LineStyle, topPoints, true, true);
						}
					}
				}
				else
				{
					for (int plane = 0; plane < 2; ++plane)
					{
						if (shape3d)
						{
							// A thin ribbon is drawn as outlines only: a depth line at each end,
							// the back polyline and the front polyline, none of them closed.
							if (plane == p0Or)
							{
								PointF[] pointArray = new PointF[]
			 						{
										new PointF(0, 0),
										new PointF(-Width, 0),
									};
								
								device.SetPlane(p0, oz, oy);
								device.StrokePolylineCentered(LineStyle, pointArray, false, true);
							}

							if (plane == oOr)
							{
								device.SetPlane(o, -ox, oy);
								device.StrokePolylineCentered(LineStyle, bottomPoints,
									false, true);
							}

							if (plane == p1Or)
							{
								PointF[] pointArray = new PointF[]
			 						{
										new PointF(0, 0),
										new PointF(Width, 0),
									};

								device.SetPlane(p1, -oz, oy);
								device.StrokePolylineCentered(LineStyle, pointArray, false, true);
							}
						}

						if (plane == side)
						{
							foreach (RibbonSide pieceToDraw in items)
							{
								device.SetPlane(pos, ox, oy);
								pieceToDraw.Draw(device, RibbonSide.SideVisibility.Both);
							}
						}

						if (plane == posOr)
						{
							device.SetPlane(pos, ox, oy);
							device.StrokePolylineCentered(LineStyle, topPoints, false, true);
						}
					}
				}
			}
			finally
			{
				// Leaves the device on the front plane even if drawing throws.
				device.SetPlane(pos, ox, oy);
			}
		}

		private static Backdrop2 GetTopFillStyle(Backdrop2 fillStyle)
		{
			if (fillStyle != null && fillStyle.EffectiveStyle == BackdropStyle.Gradient)
			{
				return new Backdrop2(fillStyle.Color);
			}

			return fillStyle;
		}


	/// <summary>
	/// Orders ribbon sides by the X distance of their centre from the observer, largest first:
	/// Compare returns 1 when x is nearer than y. Example: with observer X 10 and centres at 2 and
	/// 9, the distances are 8 and 1, so the side at 2 sorts first.
	/// </summary>
	private class DepthComparer : IComparer
		{
			private Vector3d observer;
			public DepthComparer(ProjectedDeviceBase device)
			{
				observer = device.GetObserverPoint();
			}

			public int Compare(object x, object y)
			{
				if (x == y)
					return 0;
				double p = Math.Abs(((RibbonSide)x).Center.X - observer.X);
				return Math.Sign(Math.Abs(((RibbonSide)y).Center.X - observer.X) - p);
			}

		}


	#endregion
	}
}
