/*
 * Device2d renders chart shapes that live in a 3D input box onto a flat GDI+ Canvas. OnRenvozoate
 * builds the rotation, projection and fit-to-output matrices and stores them in a StateHolder.
 * SetPlane then combines the current plane basis with those matrices, and TransformPoints uses the
 * result to map plane coordinates to device points. Draw methods transform points and then paint
 * plain fills or, when directional light is on, spotlit colors, black masking overlays or gradient
 * lightmaps built from LightCalculator powers. SectorRenderer and SplineRenderer split 3D pie
 * slices and spline ribbons into pieces and order them before drawing, and registered regions are
 * added to an ImageMap for mouse handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices
{
	/// <summary>
	/// This is for 2d devices.
	/// </summary>
	internal sealed class Device2d : DrawingDevice
	{
		/// <summary>
		/// Signature of DrawPolarPolygonImplementation; DrawPolarPolygonSpotlit receives it and
		/// calls it to paint a polar polygon with its line and fill styles.
		/// </summary>
		private delegate void PolarPolygonDrawer(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon); 
		/// <summary>
		/// Signature of DrawPolarPolygonLightmap; DrawPolarPolygonSpotlit receives it and calls it
		/// to paint light colors over a polar polygon.
		/// </summary>
		private delegate void PolarPolygonLightmapDrawer(Backdrop fillStyle, PolarPolygon polygon);

		#region Fields

		/// <summary>
		/// Used as the Z of perspectivePoint when there is no real perspective, which puts the
		/// observer very far away along Z.
		/// </summary>
		private const float MAX_COORD_VALUE = 100000f;
		/// <summary>
		/// Number of sample points taken along an arc for finite-light gradients; 10 points give 9
		/// equal angular steps across the sweep.
		/// </summary>
		private const int SectorLightAccuracy = 10;
		internal const float SplineApproximatePrecision = 1f;

		/// <summary>
		/// Does all actual painting, text measuring, clipping and region recording; every draw path
		/// ends in a call on it.
		/// </summary>
		private Canvas canvas;
		/// <summary>
		/// Receives a ShapeArea for each registered draw; while it is null, RegisteredDrawEnd
		/// records nothing.
		/// </summary>
		private ImageMap imageMap;

		/// <summary>
		/// Together with OrtY, GetInputBounds uses this as the plane basis when it projects the
		/// corners of the input box.
		/// </summary>
		internal static readonly Vector3d	OrtX	= new Vector3d(1, 0, 0);	// For final ScaleTransform: must keep IsRightHandWorld
		internal static readonly Vector3d	OrtY	= new Vector3d(0, 0, -1);	// For final transform only. The direction is to the bottom.

		#endregion

		/// <summary>
		/// Set by OnRenvozoate to the X/Y centre of the input box, with Z either 1.5 times the
		/// half-diagonal (perspective) or MAX_COORD_VALUE; the observer position is derived from
		/// it.
		/// </summary>
		private Vector3d perspectivePoint = Vector3d.Zero;

		#region StateHolder

		/// <summary>
		/// Held as a struct, so SaveState pushes a copy by value and Restore brings back every
		/// matrix at once; SetPlane always assigns a new TransformGdi, so a restored copy still
		/// refers to the earlier matrix.
		/// </summary>
		private struct StateHolder
		{
			/// <summary>
			/// Viewer position in input coordinates, read through GetObserverPointInternal for
			/// visibility tests and segment sorting.
			/// </summary>
			public Vector3d				Observer;
			/// <summary>
			/// Maps plane coordinates (x, y, 0) to 3D input coordinates for the current plane;
			/// rebuilt by every SetPlane.
			/// </summary>
			public Matrix3d				Planificator;
			/// <summary>
			/// Rotation about the box centre followed by the projection; maps input space to
			/// projected space.
			/// </summary>
			public Matrix3d				Transform3d;
			/// <summary>
			/// Scale, centring and Y flip that move projected coordinates into the output region.
			/// </summary>
			public Matrix3d				Transform2d;
			/// <summary>
			/// Product Transform3d * Transform2d, which maps input space straight to device space.
			/// </summary>
			public Matrix3d				Transform3dFull;
			/// <summary>
			/// 2D affine part of Planificator * Transform3dFull; used directly for Identical and
			/// Orthogonal projections.
			/// </summary>
			public System.Drawing.Drawing2D.Matrix	TransformGdi;
		}
		StateHolder						stateHolder = new StateHolder();

		#endregion

		#region Internal Classes

		/// <summary>
		/// Base for plane light calculators; its static helpers also serve the spline and polar
		/// lightmaps.
		/// </summary>
		private abstract class LightCalculator
		{
			public abstract float GetInfiniteLightPower();
			public abstract float GetFiniteLightPower(PointF point);
			/// <summary>
			/// Takes unit vectors. The cosine between the light vector and the normal is clamped at
			/// 0, so a surface facing away gets 1 - ratio and never less. Example: ratio 0.6 and
			/// cosine 0.5 give 1 + 0.6 * (0.5 - 1) = 0.7.
			/// </summary>
			public static float GetLightPower(Vector3d v, Vector3d normal, float directionalLightRatio)
			{
				float cosBeta = normal * v;
				if (cosBeta < 0)
					cosBeta = 0;
				float lightPower = 1 + directionalLightRatio * (cosBeta - 1);
				return lightPower;
			}
			/// <summary>
			/// Builds a black overlay whose alpha grows as light falls: alpha = min(int(256 * (1 -
			/// power)), 255). Power 1 gives alpha 0 (no darkening), 0.7 gives 76, and NaN is
			/// treated as 0, giving 255.
			/// </summary>
			public static Color GetLightMaskingColor(float lightPower)
			{
				if (Single.IsNaN(lightPower))
					lightPower = 0;
				int a = Math.Min((int)(256 * (1 - lightPower)), 255);
				Color color = Color.FromArgb(a, Color.Black);
				return color;
			}
			/// <summary>
			/// Scales the RGB channels by the light power and keeps alpha; color (200, 100, 50) at
			/// power 0.7 becomes (140, 70, 35). NaN is treated as 0, which gives black.
			/// </summary>
			public static Color GetSpotlitColor(Color color, float light)
			{
				if (Single.IsNaN(light))
					light = 0;
				return Color.FromArgb(color.A, (int)(light * color.R), (int)(light * color.G), (int)(light * color.B));
			}
		}

		/// <summary>
		/// Computes light for a flat plane given by an origin and two axes in 3D input space.
		/// </summary>
		private class PlainLightCalculator : LightCalculator
		{
			Vector3d						ortX;
			Vector3d						ortY;
			Vector3d						normal;
			float							directionalLightRatio;
			bool							infiniteLightSource;
			/// <summary>
			/// Light position minus the plane origin, so a point's vector to the light comes from
			/// its plane coordinates alone.
			/// </summary>
			Vector3d						lightSource;					// Relative
			/// <summary>
			/// Computed once in the constructor, because with an infinite source every point of a
			/// plane gets the same power.
			/// </summary>
			float							infiniteLightPower;

			private PlainLightCalculator()
			{}

			/// <summary>
			/// The normal is the normalized cross product of the two axes and is negated in a
			/// left-hand world so the light formula sees it pointing the same way in both
			/// conventions.
			/// </summary>
			public PlainLightCalculator(Device2d device, Vector3d origin, Vector3d ortX, Vector3d ortY)
			{
				this.ortX = ortX;
				this.ortY = ortY;
				this.normal = ortX ^ ortY;
				this.normal /= normal.Length;
				if (device.IsLeftHandWorld)
					this.normal = -normal;
				this.directionalLightRatio = device.DirectionalLightRatio;
				this.infiniteLightSource = device.InfiniteLightSource;
				this.lightSource = device.LightSource + -origin;
				if (this.infiniteLightSource)
					this.infiniteLightPower = GetLightPower(device.NormalizedLightSource, this.normal, this.directionalLightRatio);
			}

			#region Member implementation

			public override float GetInfiniteLightPower() => infiniteLightPower;

			/// <summary>
			/// Forms the vector from the plane point (ortX * x + ortY * y, relative to the origin)
			/// to the light, normalizes it, and applies the shared light formula.
			/// </summary>
			public override  float GetFiniteLightPower(PointF point)
			{
				Vector3d vector = lightSource + -(ortX * point.X + ortY * point.Y);
				vector /= vector.Length;

				float lightPower = GetLightPower(vector, this.normal, this.directionalLightRatio);
				return lightPower;
			}
			#endregion
		}

		#endregion

		#region SRInterfaceSplineRenderer

		#region SplineRenderer class

		/// <summary>
		/// Draws a spline as a ribbon of the given width. The curve is flattened into points and
		/// grouped into runs that keep one visibility and one vertical direction. The runs are
		/// ordered by distance from the observer, and each is drawn as a filled strip between a
		/// front line and a back line.
		/// </summary>
		private sealed class SplineRenderer
		{
			#region Internal classes

			#region SplineSegment class

			/// <summary>
			/// One run of flattened points that shares side visibility and vertical direction; it
			/// is built by the constructor plus repeated Union calls.
			/// </summary>
			private sealed class SplineSegment
			{
				#region Enums

				private enum Direction
				{
					Up,
					Down
				}

				#endregion

				#region Fields

				private SplineRenderer render;
				private IList<PointF>		segmentPoints = null;
				private bool				isVisible = false;
				private Direction			direction = Direction.Up;
				/// <summary>
				/// Last accepted point; Union measures the next piece from here.
				/// </summary>
				private PointF				lastPoint;
				/// <summary>
				/// The point that made Union fail. GetLightPowers uses it to form the last piece's
				/// normal and stays Empty when the run ended with the curve.
				/// </summary>
				private PointF				droppedPoint;
				/// <summary>
				/// Running mean of all accepted points; the observer comparer sorts runs by it.
				/// </summary>
				private PointF				centerPoint;

				#endregion

				public PointF Center => centerPoint;

				/// <summary>
				/// Visibility tests whether the plane spanned by the depth axis ortZ and the first
				/// piece's direction, anchored at x1 on the renderer's origin Z, faces the
				/// observer.
				/// </summary>
				public SplineSegment(SplineRenderer render, PointF x1, PointF x2)
				{
					this.render = render;
					Vector3d anchor = new Vector3d(x1.X, x1.Y, render.o.Z);
					Vector3d firstDirection = render.ortX * (x2.X - x1.X) + render.ortY * (x2.Y - x1.Y);
					this.isVisible = render.device.IsPlaneOrientedToObserver(anchor, render.ortZ, firstDirection);
					var list = new List<PointF>();
					list.Add(x1);
					list.Add(x2);
					this.segmentPoints = list;
					this.lastPoint = x2;
					this.droppedPoint = PointF.Empty;
					this.centerPoint = new PointF((x1.X + x2.X) / 2, (x1.Y + x2.Y) / 2);
					// Up when Y does not decrease, so a flat piece counts as Up.
					this.direction = (x2.Y - x1.Y >= 0) ? Direction.Up : Direction.Down;
				}
				
				/// <summary>
				/// Returns false, and keeps the point as droppedPoint, when adding xi would change
				/// visibility or vertical direction. ApproximateCurve then starts a new run from
				/// lastPoint, so neighbouring runs share an endpoint.
				/// </summary>
				public bool Union(PointF xi)
				{
					Vector3d anchor = new Vector3d(this.lastPoint.X, this.lastPoint.Y, this.render.o.Z);
					Vector3d direction = this.render.ortX * (xi.X - this.lastPoint.X) + this.render.ortY * (xi.Y - this.lastPoint.Y);
					bool isNextVisible = this.render.device.IsPlaneOrientedToObserver(anchor, this.render.ortZ, direction);
					Direction newDirection = (xi.Y - this.lastPoint.Y >= 0) ? Direction.Up : Direction.Down;

					var points = this.segmentPoints;
					if (this.isVisible != isNextVisible || this.direction != newDirection)
					{
						this.droppedPoint = xi;
						return false;
					}

					points.Add(xi);
					this.lastPoint = xi;
					// Incremental mean: center_n = (center_(n-1) * (n - 1) + x) / n. Example: the
					// centre of (0,0),(2,0) is (1,0); adding (4,0) gives n = 3 and (1 * 2 + 4) / 3
					// = 2.
					float n = points.Count;
					this.centerPoint.X = (this.centerPoint.X * (n - 1) + this.lastPoint.X) / n;
					this.centerPoint.Y = (this.centerPoint.Y * (n - 1) + this.lastPoint.Y) / n;
					return true;
				}

				/// <summary>
				/// Normal of the ribbon face over one piece: ortZ crossed with the unit piece
				/// direction, then normalized. It is negated for hidden runs so that lighting uses
				/// the side that is actually shown.
				/// </summary>
				private Vector3d GetNormal(PointF x1, PointF x2)
				{
					Vector3d vx = this.render.ortX * (x2.X - x1.X) + this.render.ortY * (x2.Y - x1.Y);
					vx /= vx.Length;
					Vector3d normal = this.render.ortZ ^ vx;
					normal /= normal.Length;
					if (!this.isVisible)
						return -normal;
					return normal;
				}

				/// <summary>
				/// Returns one power per point, each taken from the piece that starts at that
				/// point. The last point uses droppedPoint as its neighbour, or copies the previous
				/// power when the run ended the curve. A run always has at least two points, so
				/// index i - 1 exists.
				/// </summary>
				private float[] GetLightPowers(DrawingDevice device)
				{
					var points = this.segmentPoints;
					int size = points.Count;
					var powers = new float[size];
					for (int i = 0; i < size; i++)
					{
						PointF current = points[i];
						PointF next = (i + 1 < size ? points[i + 1] : this.droppedPoint);

						if (i + 1 == size && droppedPoint == PointF.Empty)
						{
							powers[i] = powers[i - 1];
							break;
						}
						Vector3d normal = GetNormal(current, next);
						if (device.InfiniteLightSource)
						{
							powers[i] = LightCalculator.GetLightPower(device.NormalizedLightSource, normal, device.DirectionalLightRatio);
						}
						else
						{
							// For a finite light, the 3D position of the current point on the
							// renderer's plane is the place the light vector is measured from.
							Vector3d middle = this.render.o + this.render.ortX * current.X + this.render.ortY * current.Y;
							Vector3d lightSource = device.LightSource + -middle;
							lightSource /= lightSource.Length;
							powers[i] = LightCalculator.GetLightPower(lightSource, normal, device.DirectionalLightRatio);
						}
					}
					return powers;
				}

				/// <summary>
				/// A solid fill gets directly lit colors; any other style gets black masking colors
				/// for drawing over the base fill.
				/// </summary>
				private Color[] GetLightmapColors(Backdrop fillStyle, float[] powers)
				{
					var colors = new Color[powers.Length];
					for (int i = 0; i < powers.Length; i++)
					{
						if (fillStyle.Style == BackdropStyle.Solid)
							colors[i] = LightCalculator.GetSpotlitColor(fillStyle.Color, powers[i]);
						else
							colors[i] = LightCalculator.GetLightMaskingColor(powers[i]);
					}
					return colors;
				}

				/// <summary>
				/// Returns each point's distance along the chord from the first to the last point;
				/// the first value is 0 and the last is the chord length. These become gradient
				/// stop positions.
				/// </summary>
				private double[] GetProjections(PointF[] points)
				{
					int n = points.Length;
					var result = new double[n];
					Vector2d xmv = (Vector2d)points[n - 1] - points[0];
					xmv /= xmv.Length;
					for (int i = 0; i < n; i++)
					{
						Vector2d xv = (Vector2d)points[i] - points[0];
						result[i] = GetProjectionLength(xmv, xv);
					}
					return result;
				}

				/// <summary>
				/// Fills the strip with a horizontal linear gradient whose colors follow the
				/// per-point light and whose stops follow the chord projections. The brush is
				/// mapped onto the plane spanned by the chord and the depth axis.
				/// </summary>
				private void DrawLightmap(Device2d device, Backdrop fillStyle, PointF[] frontLine, PointF[] backLine, float width)
				{
					Color[] colors = GetLightmapColors(fillStyle, GetLightPowers(device));
					double[] projections = GetProjections(frontLine);
					var points = this.segmentPoints;

					RectangleF fitRect;
					System.Drawing.Drawing2D.Matrix brushTransform;
					try
					{
						// The plane is set temporarily so that x runs along the chord and y along
						// -ortZ. The fill is fitted to a chord-length by width rectangle, and
						// CalculateBrushTransform maps that rectangle onto the device.
						Vector3d firstPoint = this.render.o + this.render.ortX * points[0].X + this.render.ortY * points[0].Y;
						Vector3d direction = this.render.ortX * (points[points.Count - 1].X - points[0].X) + this.render.ortY * (points[points.Count - 1].Y - points[0].Y);
						float directionLength = direction.Length;
						direction /= directionLength;
						Backdrop fillStyle1 = fillStyle.Clone() as Backdrop;
						fitRect = new RectangleF(0, 0, directionLength, width);
						fillStyle1.FitToRectangle(fitRect);

						device.SetPlane(firstPoint, direction, -this.render.ortZ);
						brushTransform = device.CalculateBrushTransform(fillStyle1);
					}
					finally
					{
						// Restores the renderer's own plane, even if the brush setup throws,
						// because later transforms in Draw and the other runs expect that basis.
						device.SetPlane(this.render.o, this.render.ortX, this.render.ortY);
					}

					LinearGradientBrush linearGradientBrush;
					ColorBlend colorBlend;
					FillStyleDescriptor styleDescriptor;
					try
					{
						linearGradientBrush = new LinearGradientBrush(
							fitRect,
							colors[0],
							colors[colors.Length - 1],
							LinearGradientMode.Horizontal);

						// A singular transform is skipped, which leaves the brush in fitRect
						// coordinates.
						if (brushTransform.IsInvertible)
							linearGradientBrush.MultiplyTransform(brushTransform, System.Drawing.Drawing2D.MatrixOrder.Append);

						colorBlend = new ColorBlend(colors.Length);
						colorBlend.Colors = colors;
						// Normalizes the stops to 0..1 as ColorBlend expects. Example: projections
						// 0, 3 and 10 become positions 0, 0.3 and 1.
						double length = projections[projections.Length - 1] - projections[0];
						for (int i = 0; i < projections.Length; i++)
							colorBlend.Positions[i] = (float)((projections[i] - projections[0]) / length);

						PointF startPoint = linearGradientBrush.Rectangle.Location;
						PointF endPoint = linearGradientBrush.Rectangle.Location;
						endPoint.X += linearGradientBrush.Rectangle.Width;

						styleDescriptor =
							new FillStyleDescriptor(colors[0], colors[colors.Length - 1], startPoint, endPoint,
													  null, colorBlend, linearGradientBrush.Transform);

						// Front line followed by the reversed back line forms one closed outline
						// of the strip.
						using (var path = new System.Drawing.Drawing2D.GraphicsPath())
						{
							path.AddLines(frontLine);
							path.AddLines(backLine);
							path.CloseFigure();
							device.canvas.FillPath(styleDescriptor, path);
						}

						#region Edges

						// Each end edge joins a front end to the matching back end; it is stroked
						// in the first or last light color.
						var firstEdge = new PointF[2];
						firstEdge[0] = frontLine[0];
						firstEdge[1] = backLine[backLine.Length - 1];

						var lastEdge = new PointF[2];
						lastEdge[0] = frontLine[frontLine.Length - 1];
						lastEdge[1] = backLine[0];

						device.canvas.DrawPolyline(new Line(colors[0]), firstEdge, false, false);
						device.canvas.DrawPolyline(new Line(colors[colors.Length - 1]), lastEdge, false, false);

						#endregion
					}
					catch
					{}
				}

				/// <summary>
				/// Converts the point list to an array once and stores it back. It computes the
				/// front line on the renderer's plane and the back line on a copy shifted by width
				/// along -ortZ, then reverses the back line so both lines form a closed loop. The
				/// back edge is stroked before the fill and the front edge after it.
				/// </summary>
				public void Draw(Device2d device, Line lineStyle, Backdrop fillStyle, float width)
				{
					PointF[] points0 = this.segmentPoints as PointF[];
					if (points0 == null)
						points0 = ((List<PointF>)this.segmentPoints).ToArray();
					this.segmentPoints = points0;
					PointF[] frontLine, backLine;
					try
					{
						device.SetPlane(this.render.o, this.render.ortX, this.render.ortY);
						frontLine = device.TransformPoints(points0);

						device.SetPlane(this.render.o - this.render.ortZ * width, this.render.ortX, this.render.ortY);
						backLine = device.TransformPoints(points0);
						Array.Reverse(backLine);
					}
					finally
					{
						device.SetPlane(this.render.o, this.render.ortX, this.render.ortY);
					}

					device.DrawPolylineImplementation(lineStyle, backLine, false, false);

					// The lit gradient is used only when directional light is on and a fill
					// exists; otherwise the plain path is filled, and a null fill leaves it
					// unfilled.
					if (device.DirectionalLightRatio > 0 && fillStyle != null)
						DrawLightmap(device, fillStyle, frontLine, backLine, width);
					else
					{
						using (var path = new System.Drawing.Drawing2D.GraphicsPath())
						{
							path.AddLines(frontLine);
							path.AddLines(backLine);
							path.CloseFigure();
							device.DrawGraphicsPathImplementation(null, fillStyle, path);
						}
					}
					device.DrawPolylineImplementation(lineStyle, frontLine, false, false);
				}
			}

			#endregion

			#region Comparer class

			/// <summary>
			/// Orders runs so that those whose centre X lies farther from the observer's X come
			/// first and are drawn first. Example: observer X 50, centres 10 and 40 give distances
			/// 40 and 10, and Compare returns sign(10 - 40) = -1.
			/// </summary>
			internal sealed class Comparer : IComparer
			{
				private readonly Vector3d observer;

				public Comparer(DrawingDevice device)
				{
					this.observer = device.GetObserverPoint();
					if (device.IsLeftHandWorld)
					{
						// In a left-hand world the observer's X and Y are swapped before any
						// comparison.
						float tmp = this.observer.X;
						this.observer.X = this.observer.Y;
						this.observer.Y = tmp;
					}
				}

				#region IComparer Members

				public int Compare(object x, object y)
				{
					// The same object compares equal to itself, as sorting requires.
					if (x == y)
						return 0;

					SplineSegment segment1 = (SplineSegment)x, segment2 = (SplineSegment)y;
					double distance1 = Math.Abs(this.observer.X - segment1.Center.X);
					double distance2 = Math.Abs(this.observer.X - segment2.Center.X);

					return Math.Sign(distance2 - distance1);
				}

				#endregion
			}

			#endregion

			#endregion

			#region Fields

			private Device2d device;
			private Vector3d o, ortX, ortY, ortZ;

			#endregion

			/// <summary>
			/// Captures the device's current plane; every run restores this basis after its
			/// temporary plane changes.
			/// </summary>
			public SplineRenderer(Device2d device)
			{
				this.device = device;
				this.o		= device.LastPlaneOrigin;
				this.ortX	= device.LastPlaneOx;
				this.ortY	= device.LastPlaneOy;
				this.ortZ	= device.LastPlaneOz;
			}

			#region Public members

			/// <summary>
			/// Does nothing when both styles are null. A non-solid fill is replaced by a solid fill
			/// of its first color before the runs are drawn.
			/// </summary>
			public void DrawSpline3D(Line lineStyle, Backdrop fillStyle, float tension, float width, PointF[] points2D)
			{
				if (lineStyle == null && fillStyle == null)
					return;
				
				Backdrop canvasBackdrop;
				if (fillStyle == null || fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid)
					canvasBackdrop = fillStyle;
				else
					canvasBackdrop = new Backdrop(fillStyle.GraphicsColor1);
								
				ArrayList segments = ApproximateCurve(points2D, tension);
				segments.Sort(new Comparer(device));

				foreach (SplineSegment segment in segments)
					segment.Draw(device, lineStyle, canvasBackdrop, width);
			}

			#endregion

			#region Private members

			/// <summary>
			/// Lets GDI+ build a cardinal spline with the given tension, flattens it with tolerance
			/// 1, and groups the points greedily into runs. It reads points[1], so the flattened
			/// curve needs at least two points.
			/// </summary>
			private ArrayList ApproximateCurve(PointF[] points2D, float tension)
			{
				ArrayList segments = new ArrayList();
				PointF[] points;
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddCurve(points2D, tension);
					path.Flatten(new System.Drawing.Drawing2D.Matrix(), 1);
					points = (PointF[])path.PathPoints.Clone();
				}

				if (points == null)
					return segments;

				SplineSegment current = new SplineSegment(this, points[0], points[1]);
				for (int i = 2; i < points.Length; i++)
				{
					if (!current.Union(points[i]))
					{
						segments.Add(current);
						current = new SplineSegment(this, points[i - 1], points[i]);
					}
				}
				segments.Add(current);
				return segments;
			}
			#endregion
		}

		#endregion

		#endregion

		#region SRInterfaceSectorRenderer

		#region SectorRenderer class

		/// <summary>
		/// Draws 3D pie slices. Each sector becomes a PolarPolygon, which is cut at the silhouette
		/// angles into pieces placed in two lists. The lists are sorted, and then one set of lids,
		/// the walls and the other set of lids are drawn in that order.
		/// </summary>
		private sealed class SectorRenderer
		{
			#region Internal structs

			/// <summary>
			/// TopLid and BottomLid pick lid colors in GetFillStyle; StartSide and EndSide name the
			/// flat radial faces.
			/// </summary>
			private enum SectorElement		{ TopLid = 0, BottomLid = 1, OuterSide, InnerSide, StartSide, EndSide };

			/// <summary>
			/// Stored in PolarPolygon.Tag; pieces copied with new angles keep the same tag, which
			/// links them back to their Sector3d.
			/// </summary>
			private sealed class SectorData2d
			{
				#region Fields

				private Sector3d					sector;
				#endregion
			
				/// <summary>
				/// The sector centre on the device's base plane in 3D input space; set by
				/// PrepareSectors.
				/// </summary>
				public Vector3d						Center3d;
			
				public Sector3d Sector => sector;

				public SectorData2d(Sector3d sector)
				{ 
					this.sector = sector;
				}
			}

			#endregion

			#region Internal classes

			/// <summary>
			/// Orders pieces by how close the nearer end of each piece lies to the middle of the
			/// angle range it was built with; smaller distances sort first.
			/// </summary>
			private class Comparer : IComparer
			{
				#region Fields

				private double	phi1,
					phi2,
					centralAngle;

				#endregion

				public Comparer(double phi1, double phi2)
				{
					this.phi1 = phi1;
					this.phi2 = phi2;
					this.centralAngle = (phi1 + phi2) / 2;
				}
					
				#region Static members
					
				/// <summary>
				/// Angles below startAngle are moved up into [startAngle, startAngle + 2Pi), and
				/// angles above endStart are reduced modulo 2Pi from startAngle. Example with start
				/// 1 and end 4: 0.5 becomes 1 - 0.5 + 2Pi ≈ 6.78, and 7.5 becomes 1 + (6.5 mod 2Pi)
				/// ≈ 1.22.
				/// </summary>
				public static double ReduceAngle(double startAngle, double endStart, double angle)
				{
					if (angle < startAngle)
						return startAngle + (angle - startAngle) % (2 * Math.PI) + 2 * Math.PI;
					else if (angle > endStart)
						return startAngle + (angle - startAngle) % (2 * Math.PI);
					else
						return angle;
				}

				#endregion

				#region IComparer members

				#region Public members

				public int Compare(object x, object y)
				{
					if (x == y)
						return 0;

					PolarPolygon u = x as PolarPolygon, v = y as PolarPolygon;
					
					// After the sector having been transformed the angles of polar polygon may be arranged in desending order,
					// e.g. 2*Pi + epsilon > start angle > end angle.
					// Each angle is reduced to the "normal" view so that the start angle will be within (phi1, phi1 + 2Pi) diapason

					double ux = ReduceAngle(phi1, phi2, u.StartAngle);
					double vx = ReduceAngle(phi1, phi2, v.StartAngle);
					double uy = ReduceAngle(phi1, phi2, u.EndAngle);
					double vy = ReduceAngle(phi1, phi2, v.EndAngle);

					// Each end is moved 0.001 toward the inside of its piece before its distance
					// to the central angle is taken, and the nearer end counts.
					double deltaX = Math.Min(Math.Abs(ux + 0.001 - this.centralAngle), Math.Abs(uy - 0.001 - this.centralAngle));
					double deltaY = Math.Min(Math.Abs(vx + 0.001 - this.centralAngle), Math.Abs(vy - 0.001 - this.centralAngle));

					if (deltaX < deltaY)
						return -1;
					else if (deltaX > deltaY)
						return 1;
					else
						return 0;
				}
				#endregion

				#endregion
			}

			#endregion

			#region Fields
			private Device2d device;
			#endregion

			private SectorRenderer()
			{}

			public SectorRenderer(Device2d device)
			{ 
				this.device = device; 
			}

			#region Public members

			/// <summary>
			/// Returns at once for an empty collection or when every sector has an invisible fill.
			/// The StateKeeper restores the device plane after all the temporary SetPlane calls.
			/// </summary>
			public void DrawSectors(ICollection sectors)
			{
				if (sectors.Count == 0)
					return;

				using (StateKeeper sk = new StateKeeper(device))
				{
					// Sectors with an invisible fill are left out here, so they draw neither walls
					// nor lids.
					ArrayList polygons = PrepareSectors(sectors);
					if (polygons.Count == 0)
						return;

					ArrayList backPolygons = new ArrayList();
					ArrayList frontPolygons = new ArrayList();
					
					#region Transform polygons

					// The pieces TransformPolarPolygon puts in its first list land in
					// backPolygons, and those in its second list land in frontPolygons.
					foreach (PolarPolygon polygon in polygons)
						device.TransformPolarPolygon(polygon, backPolygons, frontPolygons);
						
					#endregion

					double phi1, phi2;
					((PolarPolygon)polygons[0]).GetSecantAngles(device, out phi1, out phi2);
						
					// frontPolygons are ordered by distance from the middle of (phi1, phi2).
					// backPolygons are ordered by distance from the middle of (phi2, phi1 + 2Pi)
					// and then reversed, so the farthest come first.
					frontPolygons.Sort(new Comparer(phi1, phi2));
					backPolygons.Sort(new Comparer(phi2, phi1 + 2 * Math.PI));
					backPolygons.Reverse();

					// This call and the final DrawLids(true) draw opposite lids. The lid drawn
					// first depends on whether the base plane faces the observer, and the other
					// lid is drawn after the walls.
					DrawLids(polygons, false);

					foreach (PolarPolygon polygon in frontPolygons)
						DrawSectorSegment(polygon, phi1, phi2, true);

					foreach (PolarPolygon polygon in backPolygons)
						DrawSectorSegment(polygon, phi2, phi1 + 2 * Math.PI, false);

					DrawLids(polygons, true);
				}
			}
			#endregion

			#region Private members

			/// <summary>
			/// For each sector, the lid is drawn on a plane at Center3d (bottom) or lifted by
			/// Height along oz (top), at local centre (0,0) with half the inner and outer bounds as
			/// radii. Sectors with a mouse handler are wrapped in RegisteredDrawStart/End with
			/// their item index.
			/// </summary>
			private void DrawLids(ICollection polygons, bool isVisible)
			{
				using (StateKeeper sk = new StateKeeper(device))
				{
					Vector3d ox = device.LastPlaneOx;
					Vector3d oy = device.LastPlaneOy;
					Vector3d oz = device.LastPlaneOz;
					bool isBottomVisible = device.IsPlaneOrientedToObserver(device.LastPlaneOrigin, ox, oy);
					// XOR with the flag lets the two calls from DrawSectors pick opposite lids:
					// false keeps the orientation result, and true inverts it.
					isBottomVisible ^= isVisible;
					foreach (PolarPolygon polygon in polygons)
					{
						SectorData2d data = polygon.Tag as SectorData2d;
						if (data != null)
						{
							Sector3d sector3d = data.Sector;
							#region Save
		
							if (sector3d.MouseHandler != null)
								device.RegisteredDrawStart();
			
							#endregion
			
							#region Draw sector
							Backdrop fillStyle;
							if (isBottomVisible)
							{
								device.SetPlane(data.Center3d, ox, oy);
								fillStyle = GetFillStyle(SectorElement.BottomLid, sector3d.FillStyle);
							}
							else
							{
								device.SetPlane(data.Center3d + oz * sector3d.Height, ox, oy);
								fillStyle = GetFillStyle(SectorElement.TopLid, sector3d.FillStyle);
							}
							RectangleF bb = sector3d.OuterBounds;
							RectangleF bb2 = sector3d.InnerBounds;
							device.DrawSectorInternal(sector3d.LineStyle, fillStyle,
														new PointF(0, 0),
														bb2.Width / 2, bb2.Height / 2, bb.Width / 2, bb.Height / 2,
														(float)polygon.StartAngle, (float)polygon.SweepAngle);
							#endregion
			
							#region Restore
			
							if (sector3d.MouseHandler != null)
								device.RegisteredDrawEnd(sector3d.MouseHandler, sector3d.ItemIndex);
			
							#endregion
						}
					}
				}
			}

			/// <summary>
			/// Draws the walls of one piece in three slots. When isBack is true the order is the
			/// curved outer wall, then the flat side faces, then the inner wall; otherwise the
			/// order is inner wall, side faces, outer wall. The first side checked is the one whose
			/// end lies nearer the range middle, and that choice is swapped when isBack is false.
			/// </summary>
			private void DrawSectorSegment(PolarPolygon polygon, double phi1, double phi2, bool isBack)
			{
				SectorData2d data = polygon.Tag as SectorData2d;
				if (data == null)
					return;

				double centerPhi = (phi1 + phi2) / 2;
				
				double u = Comparer.ReduceAngle(phi1, phi2, polygon.StartAngle);
				double v = Comparer.ReduceAngle(phi1, phi2, polygon.EndAngle);
				
				// x and y are the slots, 0 or 1, in which the start and end faces are checked.
				int x, y;		// The coordinates of two sides
				
				if (Math.Abs(u - centerPhi) < Math.Abs(v - centerPhi))
				{	 x = 0; y = 1; }
				else
				{ 	 x = 1; y = 0; }

				int back, inner, outer;
				if (isBack)
				{
					back = 0; outer = 1; inner = 2;
				}
				else
				{
					inner = 0; outer = 1; back = 2;
					x = (x + 1) % 2;
					y = (y + 1) % 2;
				}

				if (data.Sector.MouseHandler != null)
					device.RegisteredDrawStart();

				for (int i = 0; i < 3; i++)
				{
					if (i == back)
						device.DrawPolarPolygonSpotlit(data.Sector.LineStyle, data.Sector.FillStyle, polygon, new PolarPolygonDrawer(device.DrawPolarPolygonImplementation), new PolarPolygonLightmapDrawer(device.DrawPolarPolygonLightmap));

					if (i == outer)
					{
						for (int k = 0; k < 2; k++)
						{
							// A flat face is drawn only when this piece begins (or ends) where the
							// whole sector does, modulo 2Pi within 1e-5, so cuts inside a sector
							// never show faces. Example: sector start 0.5 and piece start 0.5 +
							// 2Pi give a difference of about 0, so StartSide is drawn.
							if (k == x && Math.Abs((polygon.StartAngle - data.Sector.StartAngle) % (2 * Math.PI)) < 0.00001)
								DrawPolarPlane(data.Sector, SectorElement.StartSide);

							if (k == y)
							{
								var actualEndAngle = data.Sector.StartAngle + data.Sector.SweepAngle;
								if (Math.Abs((polygon.EndAngle - actualEndAngle) % (2 * Math.PI)) < 0.00001)
									DrawPolarPlane(data.Sector, SectorElement.EndSide);
							}
						}
					}

					if (i == inner)
					{
						RectangleF bounds = data.Sector.InnerBounds;
						// The inner curved wall exists only for a non-empty InnerBounds. The copy
						// has IsOuterNormal false, so CalcRadialLight turns its normals inward.
						if (bounds != RectangleF.Empty)
						{
							var innerPolygon = new PolarPolygon(polygon, bounds);
							innerPolygon.IsOuterNormal = false;
							device.DrawPolarPolygonSpotlit(data.Sector.LineStyle, data.Sector.FillStyle, innerPolygon, new PolarPolygonDrawer(device.DrawPolarPolygonImplementation), new PolarPolygonLightmapDrawer(device.DrawPolarPolygonLightmap));
						}
					}
				}

				if (data.Sector.MouseHandler != null)
					device.RegisteredDrawEnd(data.Sector.MouseHandler, data.Sector.ItemIndex);
			}

			/// <summary>
			/// Draws the flat radial face at the sector's start or end angle as a rectangle. It
			/// runs from the inner ellipse point (distance hu) to the outer one (distance hv) along
			/// the unit 3D radius v1, and up Height along oz.
			/// </summary>
			private void DrawPolarPlane(Sector3d sector, SectorElement element)
			{
				double angle;
				if (element == SectorElement.StartSide)
					angle = sector.StartAngle;
				else
					angle = sector.StartAngle + sector.SweepAngle;

				Vector2d u = new Vector2d(
					sector.InnerBounds.Width / 2 * (float)Math.Cos(angle),
					sector.InnerBounds.Height / 2 * (float)Math.Sin(angle));
				Vector2d v = new Vector2d(
					sector.OuterBounds.Width / 2 * (float)Math.Cos(angle),
					sector.OuterBounds.Height / 2 * (float)Math.Sin(angle));

				Vector3d ox = device.LastPlaneOx;
				Vector3d oy = device.LastPlaneOy;
				Vector3d oz = device.LastPlaneOz;
				Vector3d v1 = ox * v.X + oy * v.Y;
				v1 /= v1.Length;
				float hu = u.Length;
				float hv = v.Length;

				using (StateKeeper sk = new StateKeeper(device))
				{
					Vector3d originPlane = device.LastPlaneOrigin + ox * sector.Center.X + oy * sector.Center.Y;

					PointF[] plane;
					if (element == SectorElement.StartSide)
					{
						plane = new PointF[] {
							new PointF(hu, 0),
							new PointF(hv, 0),
							new PointF(hv, sector.Height),
							new PointF(hu, sector.Height)};
						// The start face uses (radius, height) axes; the end face swaps the axes,
						// which mirrors the plane's orientation, so its points are listed as
						// (height, radius).
						device.SetPlane(originPlane, v1, oz);
					}
					else
					{
						plane = new PointF[] {
							new PointF(0, hu),
							new PointF(sector.Height, hu),
							new PointF(sector.Height, hv),
							new PointF(0, hv)
						};
						device.SetPlane(originPlane, oz, v1);
					}
					// GetFillStyle treats StartSide and EndSide alike, so one element serves both
					// faces.
					Backdrop fillStyle = GetFillStyle(SectorElement.StartSide, sector.FillStyle);

					fillStyle.FitToRectangle(plane);

					device.DrawPolygonInternal(sector.LineStyle, fillStyle, plane);
				}
			}

			/// <summary>
			/// Builds one full-height cylinder slice (top radius factor 1) per visible sector from
			/// its outer bounds and angles, with SectorData2d attached as the tag.
			/// </summary>
			private ArrayList PrepareSectors(ICollection sectors)
			{
				var result = new ArrayList();

				Vector3d ox = device.LastPlaneOx;
				Vector3d oy = device.LastPlaneOy;
				foreach(Sector3d s in sectors) if(!s.FillStyle.IsInvisible)
				{
					Vector3d center3d = device.LastPlaneOrigin + ox * s.Center.X + oy * s.Center.Y;
					var data = new SectorData2d(s);
					data.Center3d = center3d;
					var polygon = new PolarPolygon(
						s.Center,
						s.OuterBounds,
						s.Height,
						1,
						s.StartAngle,
						s.StartAngle + s.SweepAngle);
					polygon.Tag = data;
					result.Add(polygon);
				}
				return result;
			}

			/// <summary>
			/// A gradient fill becomes a solid fill with the same alpha. For TopBottom gradients
			/// the top lid gets Color2 and every other element gets Color; other gradient types
			/// always get Color. A non-gradient fill is returned as the same instance.
			/// </summary>
			private static Backdrop GetFillStyle(SectorElement element, Backdrop fillStyle)
			{
				if (fillStyle.Style == BackdropStyle.Gradient)
				{ 
					if (fillStyle.Gradient == GradientType.TopBottom)
					{
						if (element == SectorElement.TopLid)
							return new Backdrop(fillStyle.Color2, fillStyle.Alpha);
						else if (element == SectorElement.BottomLid)
							return new Backdrop(fillStyle.Color, fillStyle.Alpha);
						else if (element == SectorElement.StartSide || element == SectorElement.EndSide)
							return new Backdrop(fillStyle.Color, fillStyle.Alpha);
					}
					return new Backdrop(fillStyle.Color, fillStyle.Alpha);
				}
				return fillStyle;
			}
			#endregion
		}
		#endregion
		#endregion

		#region Constructors
		private Device2d()
		{}

		/// <summary>
		/// Every draw, measure and clip call goes to this canvas.
		/// </summary>
		public Device2d(Canvas canvas)
		{
			this.canvas = canvas;
		}
		#endregion

		#region Internal members
		/// <summary>
		/// Setting it turns on area registration in RegisteredDrawEnd.
		/// </summary>
		internal ImageMap ImageMap
		{
			get { return imageMap; }
			set { imageMap = value; }
		}
		#endregion

		#region Overrides

		#region Registration #5BCCBEA29AEE4C89B50B6530731FED26
		/// <summary>
		/// Starts region recording on the canvas; each call must be followed by RegisteredDrawEnd
		/// so the region is collected.
		/// </summary>
		internal override void RegisteredDrawStart()
		{
			canvas.RegisteredDrawStart();
		}

		internal override void RegisteredDrawEnd(IMouseHandler handler)
		{
			RegisteredDrawEnd(handler, null);
		}

		/// <summary>
		/// Collects the recorded region and bounding box. When drawParams carries a CoordReverser,
		/// the inverse of the current GDI transform is attached, or null if that transform cannot
		/// be inverted. The clone matters because Matrix.Invert changes the matrix in place, and
		/// the stored transform must stay intact.
		/// </summary>
		internal override void RegisteredDrawEnd(IMouseHandler handler, DrawParams drawParams)
		{
			Region region;
			RectangleF boundingBox;
			canvas.RegisteredDrawEnd(out region, out boundingBox);
			if (region != null && imageMap != null)
			{
				Matrix matrix = null;

				// Add inverted transform of this element, if it has a reverter.
				if (drawParams != null && drawParams.CoordReverser != null)
				{
					matrix =  transformGdi.Clone() as Matrix;
					if (matrix.IsInvertible)
						matrix.Invert();
					else
						matrix = null;	
				}

				// Create the area with the selected bounding box and reverser transform.
				imageMap.AddArea(new ShapeArea(boundingBox, region, handler, drawParams, matrix));
			}
		}
		#endregion

		#region Measuring methods
		public override MeasureTextInfo MeasureText(Graphics.Shapes.Text text)
		{
			return canvas.MeasureText(text.TextValue, text.AnchorPoint, text.Style);
		}

		public override MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle)
		{
			return canvas.MeasureTextEx(text, anchorPoint, textStyle);
		}
		#endregion

		#region Draw implementations
		/// <summary>
		/// Only the anchor is transformed; text is drawn unrotated at the device anchor. The
		/// measured bounds are already in device units, so they go straight to the implementations.
		/// The fill is painted first, then the text, then the border.
		/// </summary>
		protected override void DrawTextInternal(TextStyle textStyle, PointF anchorPoint, string textValue, Line boundStrokeStyle, Backdrop boundFillStyle)
		{
			PointF anchor = TransformPoints(new PointF[] { anchorPoint })[0];
			MeasureTextInfoEx measure = canvas.MeasureTextEx(textValue, anchor, textStyle);
			PointF[] bound = measure.TextBounds;

			if (boundFillStyle != null)
				DrawPolygonImplementation(null, boundFillStyle, bound);
			canvas.DrawText(textValue, textStyle, anchor);
			if (boundStrokeStyle != null)
				DrawPolylineImplementation(boundStrokeStyle, bound, true, true);
		}
		#endregion

		protected override void PushAAMode(AntiAliasMode mode)
		{
			canvas.PushAAMode(mode);
		}

		protected override void PopAAMode()
		{
			canvas.PopAAMode();
		}

		/// <summary>
		/// Rebuilds every matrix from InputRegion, OutputRegion, the rotation angles and the
		/// projection type. Points are multiplied as row vectors (v * M), so a product A * B
		/// applies A first.
		/// </summary>
		protected override void OnRenvozoate()
		{
			float w = InputRegion.Width;
			float h = InputRegion.Height;
			float d = InputRegion.Depth;

			float dw = OutputRegion.Width;
			float dh = OutputRegion.Height;

			Matrix3d rotationMatrix;
			{
				Matrix3d rotateX	= Matrix3d.GetRotationXMatrix(RotationAngleX);
				// Perspective negates the Y angle and applies Y before X; other projections apply
				// X before Y.
				Matrix3d rotateY	= Matrix3d.GetRotationYMatrix(Projection != ProjectionType.Perspective ? RotationAngleY : -RotationAngleY);

				if (Projection == ProjectionType.Perspective)
					rotationMatrix = rotateY * rotateX;
				else
					rotationMatrix = rotateX * rotateY;

				// Translating to the box centre first and back afterwards makes the rotation pivot
				// on the centre of the input box.
				rotationMatrix = Matrix3d.GetTranslationMatrix(-w / 2, -h / 2, -d / 2) * rotationMatrix * Matrix3d.GetTranslationMatrix(w / 2, h / 2, d / 2);
			}
			// Maps z to d - z, so depth 0 goes to d and depth d goes to 0.
			Matrix3d inversionTransform	= Matrix3d.GetScalingMatrix(1, 1, -1) * Matrix3d.GetTranslationMatrix(0, 0, d);
			rotationMatrix = rotationMatrix * inversionTransform;

			if (Projection == ProjectionType.Perspective && PerspectiveRatio > 0)
			{
				// Half the box diagonal. Example: w = h = d = 200 gives sqrt(30000) ≈ 173.2, so
				// the point sits at Z ≈ 259.8.
				float diagonalSquared = (w * w + h * h + d * d) / 4;
				float diagonal = (float)Math.Sqrt(diagonalSquared);
				perspectivePoint = new Vector3d(w / 2, h / 2, 1.5f * diagonal);
			}
			else
				perspectivePoint = new Vector3d(w / 2, h / 2, MAX_COORD_VALUE);

			Matrix3d projectionMatrix;
			switch (Projection)
			{
				case ProjectionType.Identical:
					projectionMatrix = Matrix3d.IdenticalMatrix;
					break;
				case ProjectionType.Orthogonal:
					projectionMatrix = Matrix3d.GetOrtProjectionMatrix(DX, DY);
					break;
				case ProjectionType.Perspective:
#pragma warning disable S3236 // Caller information arguments should not be provided explicitly
					// Moves the perspective point's XY to the origin, applies the projection with
					// strength PerspectiveRatio / Z, and moves back, so depth pulls points toward
					// that XY.
					projectionMatrix = Matrix3d.GetTranslationMatrix(-perspectivePoint.X, -perspectivePoint.Y, 0) *
					Matrix3d.GetProjectionMatrix(PerspectiveRatio / perspectivePoint.Z) *
					Matrix3d.GetTranslationMatrix(perspectivePoint.X, perspectivePoint.Y, 0);
#pragma warning restore S3236 // Caller information arguments should not be provided explicitly
					break;
				default:
					throw new NotImplementedException("The device does not support this type of projection!");
			}

			// Fits the input box into the output region with equal scale on both axes and centres
			// it along the spare axis. Example: input 400x200 into output 300x300 gives scale
			// 0.75, height 150 and a vertical offset of (300 - 150) / 2 = 75.
			float ratioInRegion = w / h;
			float ratioOutRegion = dw / dh;

			Matrix3d autoFitTransform;
			float scale2d;
			if (ratioInRegion > ratioOutRegion)
			{
				scale2d = dw / w;
#pragma warning disable S3236 // Caller information arguments should not be provided explicitly
				autoFitTransform = Matrix3d.GetTranslationMatrix(0, (dh - h * scale2d) / 2, 0);
#pragma warning restore S3236 // Caller information arguments should not be provided explicitly
			}
			else
			{
				scale2d = dh / h;
#pragma warning disable S3236 // Caller information arguments should not be provided explicitly
				autoFitTransform = Matrix3d.GetTranslationMatrix((dw - w * scale2d) / 2, 0, 0);
#pragma warning restore S3236 // Caller information arguments should not be provided explicitly
			}

			Matrix3d scaleTransform = Matrix3d.GetScalingMatrix(scale2d, scale2d, 1);

			// Flips Y so that y' = OutputRegion.Y + dh - y, placing the input origin at the bottom
			// of the output region.
			Matrix3d outputTransform = Matrix3d.GetScalingMatrix(1, -1, 1) *
				Matrix3d.GetTranslationMatrix(OutputRegion.X, OutputRegion.Y + dh, 0);

			Transform3d = rotationMatrix * projectionMatrix;
			Transform2d	= scaleTransform * autoFitTransform * outputTransform;
			Transform3dFull = Transform3d * Transform2d;

			// The observer starts at the perspective point mirrored in Z. For perspective, Z is
			// divided by the ratio (ratio 0.5 doubles the distance), and the point is taken back
			// to input space through the inverse rotation; other projections go back through the
			// inverse of all of Transform3d.
			Vector3d source		= new Vector3d(perspectivePoint.X, perspectivePoint.Y, -perspectivePoint.Z);

			if (Projection == ProjectionType.Perspective && PerspectiveRatio != 0)
				source.Z /= PerspectiveRatio;

			if (Projection == ProjectionType.Perspective)
				Observer = source * rotationMatrix.Inverse();
			else
				Observer = source * Transform3d.Inverse();
		}

		internal Canvas Canvas
		{
			get { return this.canvas; }
		}
								   
		internal override RectangleF? ClipBounds
		{
			get { return canvas.ClipBounds; }
			set { canvas.ClipBounds = value; }
		}
		#endregion

		/// <summary>
		/// Returns the device rectangle that holds the projected input box; Identical projection
		/// returns OutputRegion unchanged. The eight box corners go through Transform3d and
		/// Transform2d. The plane is saved and restored by hand because SetPlane rewrites the
		/// shared transforms.
		/// </summary>
		internal override RectangleF GetInputBounds()
		{
			if (Projection == ProjectionType.Identical)
				return OutputRegion;

			float h = InputRegion.Width;
			float w = InputRegion.Height;
			float d = InputRegion.Depth;
			Vector3d tmpPlaneOrigin = LastPlaneOrigin;
			Vector3d tmpPlaneOx = this.LastPlaneOx;
			Vector3d tmpPlaneOy = this.LastPlaneOy;

			// Set input region projection plane
			this.SetPlane(new Vector3d(0, 0, 0), OrtX, OrtY);

			Vector3d[] vertices = new Vector3d[8];
			Vector3d v000 = ProjectPoint(new Vector3d(0, 0, 0));
			Vector3d v100 = ProjectPoint(new Vector3d(h, 0, 0));
			Vector3d v010 = ProjectPoint(new Vector3d(0, w, 0));
			Vector3d v110 = ProjectPoint(new Vector3d(h, w, 0));
			Vector3d v001 = ProjectPoint(new Vector3d(0, 0, d));
			Vector3d v101 = ProjectPoint(new Vector3d(h, 0, d));
			Vector3d v011 = ProjectPoint(new Vector3d(0, w, d));
			Vector3d v111 = ProjectPoint(new Vector3d(h, w, d));

			vertices[0] = v000;
			vertices[1] = v001;
			vertices[2] = v010;
			vertices[3] = v011;
			vertices[4] = v100;
			vertices[5] = v101;
			vertices[6] = v110;
			vertices[7] = v111;

			// Give input region polygon vertices points in the output region projection
			PointF[] inputPolygon = ScaleToDevice(vertices);

			// Revert back to the original plane (to restore lighting for the elements common for 2 and 3d
			SetPlane(tmpPlaneOrigin, tmpPlaneOx, tmpPlaneOy);

			RectangleF inputBounds = GraphicUtils.GetPolygonBounds(inputPolygon);
			return inputBounds;
		}

		#region StateKeeper
		/// <summary>
		/// The base state is pushed before stateHolder, and Restore pops in the reverse order; the
		/// two methods must stay mirrored.
		/// </summary>
		internal override void SaveState(Stack state)
		{
			base.SaveState(state);
			state.Push(stateHolder);
		}

		internal override void Restore(Stack state)
		{
			this.stateHolder = (StateHolder)state.Pop();
			base.Restore(state);
		}

		internal Matrix3d Planificator
		{
			get { return stateHolder.Planificator; }
			set	{ stateHolder.Planificator = value; }
		}

		/// <summary>
		/// Internal so the static secant-angle routines of PolarPolygon can read it.
		/// </summary>
		internal Matrix3d Transform3d
		{
			get { return stateHolder.Transform3d; }
			set	{ stateHolder.Transform3d = value;}
		}
		#endregion

		#region Private members
		/// <summary>
		/// Projects input 2D graphics to 2D plane of the output region
		/// </summary>
		/// <param name="points2d"> 2D source</param>
		private Vector3d[] RaiseDimension(PointF[] points2d)
		{
			// Planificator's rows are ortX, ortY, zero and origin, so a plane point (x, y, 0) maps
			// to origin + x * ortX + y * ortY.
			Matrix3d projector = this.Planificator;
			Vector3d[] points3d = new Vector3d[points2d.Length];
			for (int i = 0; i < points3d.Length; i++)
			{
				Vector3d nextPoint = new Vector3d(points2d[i].X, points2d[i].Y, 0.0f);
				points3d[i] = nextPoint * projector;
			}

			return points3d;
		}

		/// <summary>
		/// Scales from input to output 2D regions
		/// </summary>
		private PointF[] ScaleToDevice(Vector3d[] points3d)
		{
			PointF[] points2d = new PointF[points3d.Length];
			for (int i = 0; i < points3d.Length; i++)
			{
				// Z is dropped after Transform2d, leaving the device X and Y.
				Vector3d v = points3d[i] * this.Transform2d;
				points2d[i] = new PointF(v.X, v.Y);
			}

			return points2d;
		}

		private Vector3d Observer
		{
			get { return stateHolder.Observer; }
			set { stateHolder.Observer = value; }
		}

		private Matrix3d Transform2d
		{
			get { return stateHolder.Transform2d; }
			set	{ stateHolder.Transform2d = value; }
		}

		private Matrix3d Transform3dFull
		{
			get { return stateHolder.Transform3dFull; }
			set	{ stateHolder.Transform3dFull = value; }
		}

		private Matrix transformGdi
		{
			get { return stateHolder.TransformGdi; }
			set	{ stateHolder.TransformGdi = value; }
		}
		#endregion

		#region Utils
		private static double GetProjectionLength(Vector2d v, Vector2d x)
		{
			return (v.X * x.X + v.Y * x.Y) / v.Length;
		}

		/// <summary>
		/// Rebuilds Planificator for the new basis and derives the GDI matrix from entries M11,
		/// M12, M21, M22, M41 and M42 of the full product. Returns false when that 2D map is
		/// singular, for example when the plane projects to a line.
		/// </summary>
		public override bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY)
		{
			base.SetPlane(origin, ortX, ortY);
			Planificator = new Matrix3d(new float[] {
										ortX.X, ortX.Y, ortX.Z, 0,
										ortY.X, ortY.Y, ortY.Z, 0,
												0, 		0, 		0, 0,
										 origin.X, origin.Y, origin.Z, 1});
			Matrix3d transformFull = Planificator * Transform3dFull;
			transformGdi = new Matrix(transformFull.M11, transformFull.M12, transformFull.M21, transformFull.M22, transformFull.M41, transformFull.M42);
			return transformGdi.IsInvertible;
		}

		public override PointF[] TransformPoints(PointF[] points)
		{
			// Works on a clone, so the caller's array is never changed.
			PointF[] result = points.Clone() as PointF[];
			// Identical and Orthogonal go through the affine GDI matrix in one call. Perspective
			// lifts each point to 3D, projects it and scales it to the device, and any other
			// projection value returns the untouched copy.
			if (Projection == ProjectionType.Identical || Projection == ProjectionType.Orthogonal)
			{
				transformGdi.TransformPoints(result);
				return result;
			}
			if (Projection == ProjectionType.Perspective)
			{
				Vector3d[] points3d = RaiseDimension(result);
				for (int i = 0; i < points.Length; i++)
					points3d[i] = ProjectPoint(points3d[i]);
				result = ScaleToDevice(points3d);
			}
			return result;
		}

		private Vector3d ProjectPoint(Vector3d vector3d)
		{
			switch (Projection)
			{
				case ProjectionType.Identical:
					return vector3d;
				case ProjectionType.Orthogonal:
				case ProjectionType.Perspective:
					return vector3d * this.Transform3d;
				default:
					throw new NotImplementedException("The device does not support this type of projection!");
			}
		}

		protected override Vector3d GetObserverPointInternal() => Observer;
		#endregion

		#region Private utils

		#region Drawing

		/// <summary>
		/// Cuts a polar polygon at the silhouette angles. Ranges inside [secantStart, secantEnd]
		/// (shifted by 2Pi) go to the second list, and the rest go to the first. A full ring whose
		/// secant range spans 2Pi stays whole in the first list. Example: secants -0.5 and 2.6 with
		/// slice 2.0..4.0 put 2.0..2.6 in the second list and 2.6..4.0 in the first.
		/// </summary>
		private void TransformPolarPolygon(PolarPolygon polygon, ArrayList frontPolarPolygon, ArrayList backPolarPolygon)
		{
			double secantStart, secantEnd;
			polygon.GetSecantAngles(this, out secantStart, out secantEnd);

			if (Math.Abs(polygon.SweepAngle - 2 * Math.PI) < 0.00001)
			{
				if (Math.Abs(secantEnd - secantStart - 2 * Math.PI) < 0.00001)
				{
					var fullFront = new PolarPolygon(polygon, secantStart, secantEnd);
					frontPolarPolygon.Add(fullFront);
				}
				else
				{
					var fullBack = new PolarPolygon(polygon, secantStart, secantEnd);
					var fullFront = new PolarPolygon(polygon, secantEnd, secantStart + 2 * Math.PI);
					backPolarPolygon.Add(fullBack);
					frontPolarPolygon.Add(fullFront);
				}
			}
			else
			{
				// A partial slice is cut at alternating silhouette boundaries: secantStart,
				// secantEnd, secantStart+2Pi, secantEnd+2Pi, secantStart+4Pi. Pieces alternate
				// between the first and second lists, which handles start angles up to 2*Pi and
				// sweeps up to 2*Pi.
				double start = polygon.StartAngle, end = polygon.EndAngle;
				double point = secantStart;

				if (start < point)
				{
					if (end <= point)
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, start, end));
						return;
					}
					frontPolarPolygon.Add(new PolarPolygon(polygon, start, point));
					start = point;
				}
				point = secantEnd;
				if (start < point)
				{
					if (end <= point)
					{
						backPolarPolygon.Add(new PolarPolygon(polygon, start, end));
						return;
					}
					backPolarPolygon.Add(new PolarPolygon(polygon, start, point));
					start = point;
				}
				point = secantStart + 2 * Math.PI;
				if (start < point)
				{
					if (end <= point)
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, start, end));
						return;
					}
					frontPolarPolygon.Add(new PolarPolygon(polygon, start, point));
					start = point;
				}
				point = secantEnd + 2 * Math.PI;
				if (start < point)
				{
					if (end <= point)
					{
						backPolarPolygon.Add(new PolarPolygon(polygon, start, end));
						return;
					}
					backPolarPolygon.Add(new PolarPolygon(polygon, start, point));
					start = point;
				}
				point = secantStart + 4 * Math.PI;
				if (start < point)
				{
					if (end <= point)
						frontPolarPolygon.Add(new PolarPolygon(polygon, start, end));
					else
						frontPolarPolygon.Add(new PolarPolygon(polygon, start, point));
					return;
				}
				// Reached only when the start lies beyond all five cut points.
				throw new NotImplementedException("TransfromPolarPolygon: It's given a wrong angles of the polar polygon!");
			}
		}

		/// <summary>
		/// For Identical and Orthogonal this returns the current GDI transform itself. For
		/// perspective it projects the corners of the fill bounds, approximates the projected quad
		/// by a parallelogram anchored at the first corner, and solves the affine map that sends
		/// three source corners to it.
		/// </summary>
		private Matrix CalculateBrushTransform(Backdrop fillStyle)
		{

			if (fillStyle == null)
				throw new ArgumentNullException("fillStyle");

			if (Projection == ProjectionType.Perspective)
			{
				RectangleF sourceBounds = fillStyle.Bounds;

				// The source points clock-wise are p, p + (width, 0), p + (width, height), p + (0, height)
				PointF p = sourceBounds.Location;
				PointF[] sourcePoints = new PointF[4]{p, 
													  new PointF(p.X + sourceBounds.Width, p.Y), 
													  new PointF(p.X + sourceBounds.Width, p.Y + sourceBounds.Height), 
													  new PointF(p.X, p.Y + sourceBounds.Height)};

				// Transform points
				sourcePoints = this.TransformPoints(sourcePoints);

				// The target points clock-wise are p, p + this.maxCoordinate, p + this.maxCoorinate + this.minCoordinate, p + this.minCoordinate
				Vector2d f = (Vector2d)sourcePoints[0];
				Vector2d p1 = (Vector2d)sourcePoints[1] - f;
				Vector2d p2 = (Vector2d)sourcePoints[2] - f;
				Vector2d p3 = (Vector2d)sourcePoints[3] - f;
				// Cramer's rule splits the diagonal p2 into k1 * p1 + k2 * p3 (det2 is -det);
				// collinear edges give the identity matrix. Example: a projected quad that is
				// already a parallelogram has p2 = p1 + p3, so k1 = k2 = 1.
				float det = p1.X * p3.Y - p1.Y * p3.X;
				float det2 = p3.X * p1.Y - p3.Y * p1.X;
				if (det == 0 || det2 == 0)
					return new Matrix();
				float k1 = (p2.X * p3.Y - p2.Y * p3.X) / det;
				float k2 = (p2.X * p1.Y - p2.Y * p1.X) / det2;
				Vector2d pp1 = k1 * p1;
				Vector2d pp2 = k2 * p3;
				// For each edge the longer of the original and the scaled version is kept, so the
				// parallelogram reaches at least to the far corner.
				Vector2d maxCoordinateP = p1.Length >= pp1.Length ? p1 : pp1;
				Vector2d minCoordinateP = p3.Length >= pp2.Length ? p3 : pp2;
				maxCoordinateP += f;
				minCoordinateP += f;

				try
				{
					// Each row is a corner with 1 in its third column, so sourceMatrix.Inverse() *
					// targetMatrix is the affine map taking those three source corners to the
					// three target points. Its third row holds the translation.
					Matrix3d sourceMatrix = new Matrix3d(new float[] {
					                          sourceBounds.X + sourceBounds.Width, sourceBounds.Y, 1, 0,
					                          sourceBounds.X, sourceBounds.Y + sourceBounds.Height, 1, 0,
					                          sourceBounds.X, sourceBounds.Y, 1, 0,
					                          0, 0, 0, 1});
					Matrix3d targetMatrix = new Matrix3d(new float[] {
					                          maxCoordinateP.X, maxCoordinateP.Y, 1, 0,
					                          minCoordinateP.X, minCoordinateP.Y, 1, 0,
					                          f.X, f.Y, 1, 0,
					                          0, 0, 0, 1});
					Matrix3d tr3d = sourceMatrix.Inverse() * targetMatrix;
					Matrix convertedBrush = new Matrix(
						tr3d.M11, tr3d.M12,
						tr3d.M21, tr3d.M22,
						tr3d.M31, tr3d.M32);
					return convertedBrush;
				}
				catch
				{
					// A singular source matrix falls back to the identity matrix.
					return new Matrix();
				}
			}
			else
				return this.transformGdi;
		}
		#endregion

		#region 2D drawing

		/// <summary>
		/// Sectors are collected and drawn together after all other shapes so their pieces can be
		/// ordered as one group; every other shape draws itself in collection order.
		/// </summary>
		protected override void DrawInternal(ICollection collection)
		{
			var allSectors = new ArrayList();
			foreach (Shape shape in collection)
			{
				Sector3d sector3d = shape as Sector3d;
				if (sector3d != null)
					allSectors.Add(sector3d);
				else
					shape.Draw(this);
			}
			if (allSectors.Count > 0)
			{
				SectorRenderer sectorRenderer = new SectorRenderer(this);
				sectorRenderer.DrawSectors(allSectors);
			}
		}

		protected override void DrawPolylineInternal(Line style, PointF[] polyline, bool isClosed, bool isCentered)
		{
			if (style == null)
				return;

			PointF[] devicePoints = TransformPoints(polyline);
			DrawPolylineImplementation(style, devicePoints, isClosed, isCentered);
		}

		/// <summary>
		/// The ellipse path holds Bezier control points, so the control points are transformed and
		/// re-added as Beziers; only the outline is drawn.
		/// </summary>
		protected override void DrawEllipseInternal(Line lineStyle, PointF center, float rx, float ry)
		{
			if (lineStyle == null)
				return;

			GraphicsPath ellipsePath = new GraphicsPath();
			ellipsePath.AddEllipse(center.X - rx, center.Y - ry, 2 * rx, 2 * ry);
			PointF[] points = TransformPoints(ellipsePath.PathPoints);

			ellipsePath.Reset();
			ellipsePath.AddBeziers(points);
			DrawGraphicsPathImplementation(lineStyle, null, ellipsePath);
		}

		/// <summary>
		/// Uses the same control-point technique as the ellipse; a null line style reaches
		/// DrawGraphicsPathImplementation and draws nothing.
		/// </summary>
		protected override void DrawCurveInternal(Line lineStyle, float tension, PointF[] pointData)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddCurve(pointData, tension);
			PointF[] points = TransformPoints(path.PathPoints);

			path.Reset();
			path.AddBeziers(points);
			DrawGraphicsPathImplementation(lineStyle, null, path);
		}

		/// <summary>
		/// A None fill returns before anything is drawn, even when a line style is given. A light
		/// calculator is made only when directional light is on.
		/// </summary>
		protected override void DrawPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF[] polygon)
		{
			if (fillStyle.GraphicsBackdropStyle == BackdropStyle.None)
				return;

			PlainLightCalculator lightCalcaulator = null;
			if (DirectionalLightRatio != 0)
				lightCalcaulator = new PlainLightCalculator(this, LastPlaneOrigin, LastPlaneOx, LastPlaneOy);

			DrawPolygonSpotlit(lineStyle, fillStyle, polygon, new PolygonDrawer(DrawPolygonImplementation), new PolygonLightmapDrawer(DrawPolygonLightmap), lightCalcaulator);
		}

		/// <summary>
		/// The pieces from the second list are painted before those from the first, so the first
		/// list's pieces end up on top.
		/// </summary>
		protected override void DrawPolarPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor)
		{
			#region Calculate polygon

			PolarPolygon frontalPolygon = new PolarPolygon(center, bounds, height, topRadiusFactor, startAngle, startAngle + sweepAngle);

			ArrayList backPolarPolygons = new ArrayList();
			ArrayList frontPolarPolygons = new ArrayList();

			TransformPolarPolygon(frontalPolygon, frontPolarPolygons, backPolarPolygons);
			#endregion

			#region Draw transformed backface
			PolarPolygon backPart;
			foreach (object o in backPolarPolygons)
			{
				backPart = o as PolarPolygon;
				DrawPolarPolygonSpotlit(lineStyle, fillStyle, backPart,
					new PolarPolygonDrawer(DrawPolarPolygonImplementation), new PolarPolygonLightmapDrawer(DrawPolarPolygonLightmap));
			}

			PolarPolygon frontPart;
			foreach (object o in frontPolarPolygons)
			{
				frontPart = o as PolarPolygon;
				DrawPolarPolygonSpotlit(lineStyle, fillStyle, frontPart,
					new PolarPolygonDrawer(DrawPolarPolygonImplementation), new PolarPolygonLightmapDrawer(DrawPolarPolygonLightmap));
			}
			#endregion
		}

		/// <summary>
		/// With no light, the polygon is drawn plainly. A solid fill is painted only by the
		/// lightmap drawer, so no outline is stroked. Other fills are drawn and then overlaid by
		/// the lightmap.
		/// </summary>
		private void DrawPolarPolygonSpotlit(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon, PolarPolygonDrawer polygonDrawer, PolarPolygonLightmapDrawer polygonLightmapDrawer)
		{
			if (DirectionalLightRatio == 0)
				polygonDrawer(lineStyle, fillStyle, polygon);
			else
			{
				if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid)
				{
					polygonLightmapDrawer(fillStyle, polygon);
					return;
				}
				polygonDrawer(lineStyle, fillStyle, polygon);
				polygonLightmapDrawer(fillStyle, polygon);
			}
		}

		/// <summary>
		/// Returns when there is no fill and the line is transparent; the Sector constructor throws
		/// for non-positive outer radii.
		/// </summary>
		protected override void DrawSectorInternal(Line lineStyle, Backdrop fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle)
		{
			if (fillStyle.GraphicsBackdropStyle == BackdropStyle.None && lineStyle.IsTransparent)
				return;

			Sector sector = new Sector(center, innerRx, innerRy, outerRx, outerRy, startAngle, sweepAngle);
			PlainLightCalculator lightCalcaulator = null;
			if (DirectionalLightRatio != 0)
				lightCalcaulator = new PlainLightCalculator(this, LastPlaneOrigin, LastPlaneOx, LastPlaneOy);
			DrawSectorSpotlit(lineStyle, fillStyle, sector, new SectorDrawer(DrawSectorImplementation), lightCalcaulator);
		}

		protected override void DrawSpline3dInternal(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData)
		{
			SplineRenderer splineRenderer = new SplineRenderer(this);
			splineRenderer.DrawSpline3D(lineStyle, fillStyle, tension, width, pointData);
		}

		/// <summary>
		/// For non-Identical projections the rectangle goes through the generic polygon and
		/// polyline paths. For Identical projection the corners are transformed and an axis-aligned
		/// rectangle is built from opposite corners 1 and 3 with min and abs, so the Y flip still
		/// gives a positive size. Example: corners (10, 50) and (60, 20) give (10, 20, 50, 30).
		/// </summary>
		protected override void DrawRectangleInternal(Line lineStyle, Backdrop fillStyle, RectangleF bounds, bool isCentered)
		{
			PointF[] corners = new PointF[] {
				new PointF(bounds.X, bounds.Y + bounds.Height),
				new PointF(bounds.X, bounds.Y),
				new PointF(bounds.X + bounds.Width, bounds.Y),
				new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height)};

			if (Projection != ProjectionType.Identical)
			{
				if (fillStyle != null)
					DrawPolygonInternal(null, fillStyle, corners);
				if (lineStyle != null)
					DrawPolylineInternal(lineStyle, corners, true, isCentered);
				return;
			}

			transformGdi.TransformPoints(corners);
			bounds = new RectangleF(
				Math.Min(corners[1].X, corners[3].X),
				Math.Min(corners[1].Y, corners[3].Y),
				Math.Abs(corners[3].X - corners[1].X),
				Math.Abs(corners[3].Y - corners[1].Y));

			if (fillStyle != null)
			{
				Matrix transform = fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient || fillStyle.GraphicsBackdropStyle == BackdropStyle.Picture ?
					CalculateBrushTransform(fillStyle) :
					null;
				FillStyleDescriptor descriptor = new FillStyleDescriptor(fillStyle, transform);
				canvas.FillRectangle(descriptor, bounds);
			}
			if (lineStyle != null)
				canvas.DrawRectangle(lineStyle, bounds, isCentered);
		}

		/// <summary>
		/// Callers supply a light calculator whenever DirectionalLightRatio is not 0. With an
		/// infinite light, Solid and Pattern fills are recolored, and other fills are drawn and
		/// then darkened by a black mask over the same outline. With a finite light, powers are
		/// sampled at the untransformed vertices and painted as a path gradient.
		/// </summary>
		private void DrawPolygonSpotlit(Line lineStyle, Backdrop fillStyle, PointF[] polygon, PolygonDrawer polygonDrawer, PolygonLightmapDrawer lightmapDrawer, LightCalculator lightCalculator)
		{
			PointF[] devicePoints = TransformPoints(polygon);

			if (DirectionalLightRatio == 0)
				polygonDrawer(lineStyle, fillStyle, devicePoints);
			else
			{
				#region Finite/Infinite

				if (InfiniteLightSource)
				{
					float lightPower = lightCalculator.GetInfiniteLightPower();
					if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid)
					{
						Backdrop fillStyle1 = fillStyle.Clone() as Backdrop;
						fillStyle1.GraphicsColor1 = LightCalculator.GetSpotlitColor(fillStyle1.GraphicsColor1, lightPower);
						polygonDrawer(lineStyle, fillStyle1, devicePoints);
						return;
					}
					if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Pattern)
					{
						Backdrop fillStyle1 = fillStyle.Clone() as Backdrop;
						fillStyle1.GraphicsColor1 = LightCalculator.GetSpotlitColor(fillStyle1.GraphicsColor1, lightPower);
						fillStyle1.GraphicsColor2 = LightCalculator.GetSpotlitColor(fillStyle1.GraphicsColor2, lightPower);
						polygonDrawer(lineStyle, fillStyle1, devicePoints);
						return;
					}

					polygonDrawer(lineStyle, fillStyle, devicePoints);

					Backdrop lightMaskBackdrop = new Backdrop(LightCalculator.GetLightMaskingColor(lightPower));
					polygonDrawer(lineStyle, lightMaskBackdrop, devicePoints);
				}
				else
				{
					float[] lightPowers = new float[polygon.Length];
					for (int i = 0; i < polygon.Length; i++)
						lightPowers[i] = lightCalculator.GetFiniteLightPower(polygon[i]);

					Color[] colors = new Color[lightPowers.Length];
					for (int i = 0; i < lightPowers.Length; i++)
						if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
							colors[i] = LightCalculator.GetLightMaskingColor(lightPowers[i]);
						else
							colors[i] = LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, lightPowers[i]);

					// Non-solid fills get their base fill first; for a solid fill the lightmap
					// alone paints the lit colors.
					if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
						polygonDrawer(lineStyle, fillStyle, devicePoints);
					lightmapDrawer(devicePoints, colors);
				}
				#endregion
			}
		}

		/// <summary>
		/// With an infinite light, a non-solid fill is drawn and then masked with a mask-colored
		/// line and fill. A solid fill is drawn in its spotlit color, and a missing line style
		/// defaults to that color. With a finite light, a path gradient is built from powers
		/// sampled along the arcs.
		/// </summary>
		private void DrawSectorSpotlit(Line lineStyle, Backdrop fillStyle, Sector sector, SectorDrawer sectorDrawer, LightCalculator lc)
		{
			if (DirectionalLightRatio == 0)
				sectorDrawer(lineStyle, fillStyle, sector);
			else
			{
				if (InfiniteLightSource)
				{
					float lightPower = lc.GetInfiniteLightPower();

					if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
					{
						sectorDrawer(lineStyle, fillStyle, sector);

						Color color = LightCalculator.GetLightMaskingColor(lightPower);
						Line tempLineStyle = new Line(color);
						Backdrop colorBackdrop = new Backdrop(color);
						sectorDrawer(tempLineStyle, colorBackdrop, sector);
						return;
					}

					Color spotlitColor = LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, lightPower);
					Line spotlitLine = lineStyle ?? new Line(spotlitColor);
					Backdrop spotlitFill = new Backdrop(spotlitColor);
					sectorDrawer(spotlitLine, spotlitFill, sector);
				}
				else
				{
					// A sweep within 0.001 of 2Pi counts as a full circle, which needs no inner
					// arc and uses the centre as the gradient centre.
					bool isCircle = Math.Abs((double)(sector.sweepAngle - 2 * Math.PI)) < 0.001;

					float step = sector.sweepAngle / (SectorLightAccuracy - 1);

					// Dividing by cos(step / 2) pushes the sample polygon out so its chords do not
					// cut inside the true arc. Example: a 90° sweep gives a 10° step, so radius
					// 100 becomes 100 / cos(5°) ≈ 100.38.
					float farRadius = (float)(Math.Max(sector.outerRx, sector.outerRy) / Math.Cos(step / 2));
					float nearRadius = (float)(Math.Min(sector.innerRx, sector.innerRy) / Math.Cos(step / 2));
					PointF center = TransformPoints(new PointF[] { sector.center })[0];

					PointF[] farSegmentPoints = new PointF[SectorLightAccuracy];
					PointF[] nearSegmentPoints = new PointF[SectorLightAccuracy];
					for (int i = 0; i < SectorLightAccuracy; i++)
					{
						float cos = (float)Math.Cos(sector.startAngle + i * step);
						float sin = (float)Math.Sin(sector.startAngle + i * step);
						farSegmentPoints[i] = new PointF(sector.center.X + farRadius * cos,
					                        sector.center.Y + farRadius * sin);
						if (!isCircle) nearSegmentPoints[i] = new PointF(
						                        sector.center.X + nearRadius * cos,
						                        sector.center.Y + nearRadius * sin);
					}

					if (!isCircle) Array.Reverse(nearSegmentPoints);

					// There is one color per path point: only the outer points for a circle,
					// otherwise the outer points followed by the reversed inner points.
					int lightCount = isCircle ? SectorLightAccuracy : 2 * SectorLightAccuracy;
					Color[] lightColors = new Color[lightCount];
					for (int i = 0; i < lightCount; i++)
					{
						float light;
						if (i < SectorLightAccuracy)
							light = lc.GetFiniteLightPower(farSegmentPoints[i]);
						else
							light = lc.GetFiniteLightPower(nearSegmentPoints[i-SectorLightAccuracy]);

						if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
							lightColors[i] = LightCalculator.GetLightMaskingColor(light);
						else
							lightColors[i] = LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, light);
					}

					GraphicsPath farPath = new GraphicsPath();
					farPath.AddLines(TransformPoints(farSegmentPoints));
					if (!isCircle) farPath.AddLines(TransformPoints(nearSegmentPoints));
					farPath.CloseAllFigures();

					try
					{
						PointF centralLightPoint = PointF.Empty;
						Color avarageColor;
						if (isCircle)
						{
							float light = lc.GetFiniteLightPower(sector.center);
							centralLightPoint = center;
							if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
								avarageColor = LightCalculator.GetLightMaskingColor(light);
							else
								avarageColor = LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, light);
						}
						else
						{
							avarageColor = GraphicUtils.GetAverageColor(lightColors);
						}

						// The gradient is shaped by the enlarged sample polygon but fills the
						// sector's exact outline.
						FillStyleDescriptor s = new FillStyleDescriptor(farPath, centralLightPoint, avarageColor, lightColors, null);
						using (GraphicsPath sectorPath = sector.ToGraphicsPath(this))
							if (sectorPath != null)
								canvas.FillPath(s, sectorPath);
					}
					catch
					{ }
				}
			}
		}
		#endregion

		#region Transform

		/// <summary>
		/// vx is perpendicular to the normal in both branches, and vy = normal x vx, so vx x vy
		/// points along the normal. The plane test therefore checks whether the normal faces the
		/// observer.
		/// </summary>
		protected override bool IsVectorOrientedToObserverInternal(Vector3d planeNormal)
		{
			Vector3d vx;
			if (planeNormal.X != 0 || planeNormal.Y != 0)
				vx = new Vector3d(planeNormal.Y, -planeNormal.X, 0);
			else
				vx = new Vector3d(0, planeNormal.Z, -planeNormal.Y);

			Vector3d vy = planeNormal ^ vx;
			return IsPlaneOrientedToObserverInternal(this.LastPlaneOrigin, vx, vy);
		}

		/// <summary>
		/// Projects the origin and the two axis tips and crosses the projected directions. A Z of 0
		/// or more counts as facing, so a plane seen edge-on counts as visible.
		/// </summary>
		protected override bool IsPlaneOrientedToObserverInternal(Vector3d origin, Vector3d v1, Vector3d v2)
		{
			Vector3d origin2D = ProjectPoint(origin);
			Vector3d direction1 = ProjectPoint(origin + v1) - origin2D;
			Vector3d direction2 = ProjectPoint(origin + v2) - origin2D;
			Vector3d normal = direction1 ^ direction2;
			return normal.Z >= 0;
		}

		#endregion

		#region Drawing methods

		#region Draw implementation

		/// <summary>
		/// Gradient and picture fills need a brush transform; solid and pattern fills use none. The
		/// fill comes before the stroke so the outline stays on top. The path must already be in
		/// device coordinates.
		/// </summary>
		private void DrawGraphicsPathImplementation(Line lineStyle, Backdrop fillStyle, GraphicsPath path)
		{
			if (fillStyle != null)
			{
				Matrix transform = fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient || fillStyle.GraphicsBackdropStyle == BackdropStyle.Picture ?
					CalculateBrushTransform(fillStyle) :
					null;
				FillStyleDescriptor descriptor = new FillStyleDescriptor(fillStyle, transform);
				canvas.FillPath(descriptor, path);
			}
			if (lineStyle != null)
				canvas.DrawPath(lineStyle, path);
		}

		private void DrawPolylineImplementation(Line lineStyle, PointF[] polyline, bool isClosed, bool isCentered)
		{
			if (lineStyle != null)
				canvas.DrawPolyline(lineStyle, polyline, isClosed, isCentered);
		}

		/// <summary>
		/// The outline is stroked as a closed polyline through the device points.
		/// </summary>
		private void DrawPolygonImplementation(Line lineStyle, Backdrop fillStyle, PointF[] polygon)
		{
			if (fillStyle != null)
			{
				Matrix transform = fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient || fillStyle.GraphicsBackdropStyle == BackdropStyle.Picture ?
					CalculateBrushTransform(fillStyle) :
					null;
				FillStyleDescriptor descriptor = new FillStyleDescriptor(fillStyle, transform);
				canvas.FillPolygon(descriptor, polygon);
			}
			if (lineStyle != null)
				canvas.DrawPolyline(lineStyle, polygon, true, false);
		}

		/// <summary>
		/// ToGraphicsPath can return null, in which case nothing is drawn; the path is disposed
		/// afterwards.
		/// </summary>
		private void DrawPolarPolygonImplementation(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon)
		{
			using (GraphicsPath path = polygon.ToGraphicsPath(this))
				if (path != null)
					DrawGraphicsPathImplementation(lineStyle, fillStyle, path);
		}

		private void DrawSectorImplementation(Line lineStyle, Backdrop fillStyle, Sector sector)
		{
			using (GraphicsPath path = sector.ToGraphicsPath(this))
				if (path != null)
					DrawGraphicsPathImplementation(lineStyle, fillStyle, path);
		}

		#endregion

		#region Lightmapping implementation

		#region Simple

		/// <summary>
		/// Fills the device polygon with a path gradient that has one surround color per vertex and
		/// the average color at its centre.
		/// </summary>
		private void DrawPolygonLightmap(PointF[] polygon, Color[] colors)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(polygon);
				FillStyleDescriptor descriptor = new FillStyleDescriptor(path, PointF.Empty, GraphicUtils.GetAverageColor(colors), colors, null);
				canvas.FillPolygon(descriptor, polygon);
			}
		}

		/// <summary>
		/// Paints light over a cylinder or cone wall. Cylinders get a linear gradient across the
		/// visible width; cones get a path gradient that converges on the projected apex. It
		/// returns early when directional light is off.
		/// </summary>
		private void DrawPolarPolygonLightmap(Backdrop fillStyle, PolarPolygon polygon)
		{
			// Save device plane
			Vector3d originPoint = LastPlaneOrigin;
			Vector3d ortX = LastPlaneOx;
			Vector3d ortY = LastPlaneOy;
			Vector3d ortZ = LastPlaneOz;

			float topRadiusFactor = polygon.TopRadiusFactor;
			float height = polygon.Height;
			// For a cone this is the apex height where the side lines meet. Example: height 30 and
			// factor 0.4 give 30 / 0.6 = 50. For a cylinder it is just the height.
			float topRadius = topRadiusFactor == 1 ? height : height / (1 - topRadiusFactor);
			#region Input region (untransformed)
			PointF[] centerPoint = new PointF[] { polygon.Center };
			// Calculate the device center
			PointF devCenter = this.TransformPoints(centerPoint)[0];

			// Select a device plane up for
			SetPlane(originPoint + ortZ * topRadius, ortX, ortY);

			// Calcualte the new device center
			PointF devTop = this.TransformPoints(centerPoint)[0];

			// Restore a device plane
			SetPlane(originPoint, ortX, ortY);

			// If the slice belongs to the cylinder calculate the light decsription (if we should)
			if (DirectionalLightRatio <= 0)
				return;
			#endregion
			#region Output environment (transformed)
			PointF[] lineDiapason;
			float[] lightDescription;

			//lineDiapason[0], lineDiapason[n - 1] -start and end line points
			//Points Left to Right is clockwise for left hand, counterclock wise for right hand.
			CalcRadialLight(polygon, out lineDiapason, out lightDescription);

			Color[] colors = new Color[lightDescription.Length];
			for (int i = 0; i < lightDescription.Length; i++)
				colors[i] = fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid ? LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, lightDescription[i]) : LightCalculator.GetLightMaskingColor(lightDescription[i]);

			FillStyleDescriptor descriptor = null;
			if (topRadiusFactor == 1)
			{
				#region FillStyle
				{
					RectangleF fitRect;
					Matrix transform;
					try
					{
						Vector3d firstPoint = originPoint + ortX * lineDiapason[0].X + ortY * lineDiapason[0].Y;
						Vector3d direction = ortX * (lineDiapason[lineDiapason.Length - 1].X - lineDiapason[0].X) + ortY * (lineDiapason[lineDiapason.Length - 1].Y - lineDiapason[0].Y);
						float directionLength = direction.Length;
						direction /= directionLength;
						Backdrop fillStyle1 = fillStyle.Clone() as Backdrop;
						fitRect = new RectangleF(0, 0, directionLength, height);
						fillStyle1.FitToRectangle(fitRect);

						// The plane temporarily runs along the chord of the sample points and up
						// ortZ so the brush fits a chord by height rectangle; finally restores the
						// original plane.
						SetPlane(firstPoint, direction, ortZ);
						transform = CalculateBrushTransform(fillStyle1);
					}
					finally
					{
						SetPlane(originPoint, ortX, ortY);
					}

					lineDiapason = TransformPoints(lineDiapason);
					float[] positions = new float[lineDiapason.Length];
					Vector2d axis = (Vector2d)devTop - (Vector2d)devCenter;
					Vector2d axisNormal = !axis;

					// Each stop is a sample point's projection onto axisNormal, which comes from
					// the screen axis through the Vector2d ! operator, divided by the last
					// sample's projection. The loop runs backward so the last value is still
					// unscaled when the others use it. Example: raw 0, 4, 10 become 0, 0.4, 1.
					for (int i = lineDiapason.Length - 1; i >= 0; i--)
					{
						positions[i] = (float)GetProjectionLength(axisNormal, (Vector2d)lineDiapason[i] - (Vector2d)lineDiapason[0]);
						if (i + 1 != lineDiapason.Length)
							positions[i] /= positions[lineDiapason.Length - 1];
					}
					positions[lineDiapason.Length - 1] = 1;

					if (fitRect != RectangleF.Empty)
					{
						ColorBlend colorBlend;
						try
						{
							colorBlend = new ColorBlend(colors.Length);
							colorBlend.Colors = colors;
							colorBlend.Positions = positions;

							LinearGradientBrush linearGradientBrush = new LinearGradientBrush(
								fitRect,
								colors[0],
								colors[colors.Length - 1],
								LinearGradientMode.Horizontal);

							if (transform.IsInvertible)
								linearGradientBrush.MultiplyTransform(transform, MatrixOrder.Append);

							PointF startPoint = linearGradientBrush.Rectangle.Location;
							PointF endPoint = linearGradientBrush.Rectangle.Location;
							endPoint.X += linearGradientBrush.Rectangle.Width;

							descriptor =
								new FillStyleDescriptor(colors[0], colors[colors.Length - 1], startPoint, endPoint,
														  null, colorBlend, linearGradientBrush.Transform);
						}
						catch
						{ }
					}
				}
				#endregion
			}
			else
			{
				// Cone case: sample points on the base arc plus a line to devTop form the gradient
				// shape, and devTop is its centre point.
				GraphicsPath path = new GraphicsPath();
				path.AddLines(TransformPoints(lineDiapason));
				path.AddLine(path.GetLastPoint(), devTop);
				path.CloseAllFigures();

				Blend blend;
				try
				{
					blend = new Blend(2);
					blend.Positions[0] = 0;
					blend.Positions[1] = 1;
					blend.Factors[0] = 1;
					blend.Factors[1] = 1;
					descriptor = new FillStyleDescriptor(path, devTop, GraphicUtils.GetAverageColor(colors), colors, blend);
				}
				catch
				{
				}
			}

			// The descriptor stays null when gradient setup threw or fitRect was empty, and then
			// nothing is painted.
			if (descriptor != null)
				using (GraphicsPath graphicsPath = polygon.ToGraphicsPath(this))
				{
					this.canvas.FillPath(descriptor, graphicsPath);
				}
			#endregion
		}

		/// <summary>
		/// Samples the base arc at 2 points for sweeps under 0.1 rad and at SectorLightAccuracy
		/// points otherwise. For each sample it returns a position and a light power from a wall
		/// normal that is tilted for cones.
		/// </summary>
		private void CalcRadialLight(PolarPolygon polygon, out PointF[] lightPoints, out float[] lightPowers)
		{
			float rx = polygon.Rx;
			float ry = polygon.Ry;
			double startAngle = polygon.StartAngle;
			double sweepAngle = polygon.SweepAngle;
			float topRadiusFactor = polygon.TopRadiusFactor;

			int points = 2;
			if (sweepAngle >= 0.1)
				points = SectorLightAccuracy;

			lightPoints = new PointF[points];
			lightPowers = new float[points];
			
			float dh = 0;
			if (topRadiusFactor != 1)
			{
				float R = (rx + ry) / 2;
				float h = polygon.Height;
				// Gives the cone's normal its Z part. Example: R = 50, h = 30 and factor 0.4 give
				// dh = 0.6 * 2500 / 30 = 50, so at radius 50 the normal tilts 45°.
				dh = (1 - topRadiusFactor) * R * R / h;
			}

			float deltaAngle = (float)(sweepAngle / (points - 1));
			// Only cones (factor below 1) push sample points outward by 1 / cos(half step);
			// cylinders keep them on the arc.
			float cosine = topRadiusFactor < 1 ? (float)Math.Cos(deltaAngle / 2) : 1;

			for (int i = 0; i < points; i++)
			{
				PointF point = new PointF((float)(rx * Math.Cos(startAngle + i * deltaAngle)), (float)(ry * Math.Sin(startAngle + i * deltaAngle)));
				lightPoints[i] = new PointF(point.X / cosine, point.Y / cosine);
				// Light description for the point
				Vector3d normal = LastPlaneOx * point.X + LastPlaneOy * point.Y + LastPlaneOz * dh;
				normal /= normal.Length;
				// Inner walls and left-hand worlds each flip the normal, and the two flips cancel
				// each other.
				if (!polygon.IsOuterNormal)
					normal = -normal;

				if (IsLeftHandWorld)
					normal = -normal;

				Vector3d vLight;
				if (InfiniteLightSource)
					vLight = NormalizedLightSource;
				else
				{
					Vector3d middle = LastPlaneOrigin + LastPlaneOx * (polygon.Center.X + point.X) + LastPlaneOy * (polygon.Center.Y + point.Y);
					vLight = LightSource - middle;
					vLight /= vLight.Length;
				}
				lightPowers[i] = LightCalculator.GetLightPower(vLight, normal, DirectionalLightRatio);
			}
		}
		#endregion
		#endregion

		#endregion
		#endregion

		#region Polar polygon
		/// <summary>
		/// A slice of an elliptical cylinder or cone: centre, base radii, height, top radius as a
		/// fraction of the base radius, and an angle range.
		/// </summary>
		private sealed class PolarPolygon
		{
			#region Fields
			private PointF center;
			private float rx, ry,
				height,
				topRadiusFactor;
			private double startAngle,
				endAngle;
			private object tag;
			#endregion

			#region Properties
			public PointF Center => center;

			public float Rx => rx;

			public float Ry => ry;

			public float Height => height;

			public float TopRadiusFactor => topRadiusFactor;

			public double StartAngle => startAngle;

			public double EndAngle => endAngle;

			public double SweepAngle => endAngle - startAngle;

			public object Tag
			{
				get { return this.tag; }
				set { this.tag = value; }
			}

			/// <summary>
			/// False on inner-wall copies; CalcRadialLight then points the light normals inward.
			/// </summary>
			public bool IsOuterNormal
			{
				get => isOuterNormal;
				set => isOuterNormal = value;
			}
			private bool isOuterNormal = true;

			#endregion

			#region Constructors
			public PolarPolygon(PointF center, float Rx, float Ry, float height, float topRadiusFactor, double startAngle, double endAngle, object tag)
			{
				this.center = center;
				this.rx = Rx;
				this.ry = Ry;
				this.height = height;
				this.topRadiusFactor = topRadiusFactor;
				this.tag = tag;

				// The sweep is taken as an absolute value and clamped to 2Pi, and the start is
				// normalized into [0, 2Pi), so EndAngle is never below StartAngle. Example: start
				// -1, end 1 gives start ≈ 5.28 and end ≈ 7.28.
				double sweep = Math.Abs(endAngle - startAngle);
				if (sweep > 2 * Math.PI)
					sweep = 2 * Math.PI;

				this.startAngle = startAngle;
				this.startAngle %= (2 * Math.PI);
				if (this.startAngle < 0)
					this.startAngle += 2 * Math.PI;

				this.endAngle = this.startAngle + sweep;
			}

			public PolarPolygon(PointF center, RectangleF bounds, float height, float topRadiusFactor, double startAngle, double endAngle)
				: this(center, bounds.Width / 2, bounds.Height / 2, height, topRadiusFactor, startAngle, endAngle, null)
			{ }

			/// <summary>
			/// Copies every shape value and the tag, with new angles.
			/// </summary>
			public PolarPolygon(PolarPolygon polygon, double startAngle, double endAngle)
				: this(polygon.center, polygon.rx, polygon.ry, polygon.height, polygon.topRadiusFactor, startAngle, endAngle, polygon.tag)
			{ }

			/// <summary>
			/// Takes its radii from bounds and keeps the angles; the tag is not copied and becomes
			/// null.
			/// </summary>
			public PolarPolygon(PolarPolygon polygon, RectangleF bounds)
				: this(polygon.center, bounds, polygon.height, polygon.topRadiusFactor, polygon.startAngle, polygon.endAngle)
			{}
			#endregion

			#region Static members

			#region Internals
			/// <summary>
			/// Finds the angles where the wall's silhouette lines touch the base ellipse by solving
			/// a sin(phi) + b cos(phi) + c = 0. In the orthogonal case c is 0. The pair is swapped
			/// when the wall at phi1 does not face the observer, and phi1 is moved below Pi by
			/// subtracting 2Pi from both when needed.
			/// </summary>
			public static void CalculateSecantAngleCylinder(Vector3d center, Vector3d top, float rx, float ry, Device2d device, out double phi1, out double phi2)
			{
				Matrix3d transformL = device.Planificator;
				Matrix3d transformG = device.Transform3d;

				Matrix3d m13 = transformL * transformG;

				Vector3d c1 = center * transformG;
				Vector3d t1 = top * transformG;
				double dx = t1.X - c1.X;
				double dy = t1.Y - c1.Y;

				double m11 = m13.M11, m12 = m13.M12, m14 = m13.M14,
					m21 = m13.M21, m22 = m13.M22, m24 = m13.M24,
					m31 = m13.M31, m32 = m13.M32, m34 = m13.M34,
					m41 = m13.M41, m42 = m13.M42, m44 = m13.M44;
				double a, b, c;
				if (device.Projection == ProjectionType.Orthogonal)
				{
					a = rx * (dy * m11 - dx * m12);
					b = ry * (dx * m22 - dy * m21);
					c = 0;
				}
				else
				{

					a = rx * ((dx * (m42 * m14 - m12 * m44) +
											  dy * (m11 * m44 - m41 * m14) +
											  center.Z * ((dx * (m32 * m14 - m12 * m34) +
											  dy * (m11 * m34 - m31 * m14)))));

					b = ry * ((dx * (m22 * m44 - m42 * m24) +
											  dy * (m41 * m24 - m21 * m44) +
											  center.Z * ((dx * (m22 * m34 - m32 * m24) +
											  dy * (m31 * m24 - m21 * m34)))));


					c = rx * ry * ((dx * (m22 * m14 - m12 * m24) +
											  dy * (m11 * m24 - m21 * m14)));
				}


				double rHoriz = Math.Sqrt(a * a + b * b);
				// A vanishing coefficient pair gives no usable solution, so the defaults 0 and Pi
				// are used.
				if (rHoriz <= 0.00001)
				{
					phi1 = 0;
					phi2 = Math.PI;
					return;
				}

				double x1 = Math.Asin(-c / rHoriz);
				double x2 = Math.Asin(b / rHoriz);

				if (a >= 0)
				{
					phi1 = x1 - x2;
					phi2 = Math.PI - x1 - x2;
				}
				else
				{
					phi2 = x1 + x2 + Math.PI;
					phi1 = x2 - x1;
				}

				Vector3d v1 = device.LastPlaneOx * (float)(rx * Math.Cos(phi1)) + device.LastPlaneOy * (float)(ry * Math.Sin(phi1));
				Vector3d v2 = top - center;

				if (!device.IsPlaneOrientedToObserver(center, v1, v2))
				{
					double temp = phi1;
					phi1 = phi2;
					phi2 = temp;
					if (phi2 < phi1)
						phi2 += 2 * Math.PI;
				}

				phi1 = phi1 % (2 * Math.PI);
				if (phi1 >= Math.PI)
				{
					phi1 -= 2 * Math.PI;
					phi2 -= 2 * Math.PI;
				}

			}

			/// <summary>
			/// Solves the same equation for a cone with apex at top. When a ratio lies outside [-1,
			/// 1] there is no silhouette, and the range becomes the whole 0..2Pi. Handedness
			/// decides how the two solutions are paired.
			/// </summary>
			public static void CalculateSecantAngleCone(Vector3d center, Vector3d top, float rx, float ry, Device2d device, out double phi1, out double phi2)
			{
				Matrix3d transformL = device.Planificator;
				Matrix3d transformG = device.Transform3d;

				Matrix3d m13 = transformL * transformG;

				Vector3d t1 = top * transformG;
				double ax = t1.X;
				double ay = t1.Y;

				double m11 = m13.M11, m12 = m13.M12, m14 = m13.M14,
					m21 = m13.M21, m22 = m13.M22, m24 = m13.M24,
					m31 = m13.M31, m32 = m13.M32, m34 = m13.M34,
					m41 = m13.M41, m42 = m13.M42, m44 = m13.M44;
				double a, b, c;
				if (device.Projection == ProjectionType.Orthogonal)
				{
					a = rx * (ax * m12 - ay * m11 - m41 * m12 + m42 * m11 + center.Z * (m32 * m11 - m31 * m12));
					b = ry * (ay * m21 - ax * m22 + m41 * m22 - m42 * m21 + center.Z * (m31 * m22 - m32 * m21));
					c = rx * ry * (m22 * m11 - m21 * m12);
				}
				else
				{
					a = rx * ((ax * (m12 * m44 - m14 * m42) -
												 ay * (m11 * m44 - m14 * m41) - m41 * m12 + m42 * m11 + center.Z * ((ax * (m34 * m12 - m32 * m14) -
												 ay * (m34 * m11 - m31 * m14) - m31 * m12 + m32 * m11))));

					b = ry * ((ax * (m42 * m24 - m22 * m44) -
												 ay * (m41 * m24 - m21 * m44) + m41 * m22 - m42 * m21 + center.Z * ((ax * (m32 * m24 - m34 * m22) -
												 ay * (m31 * m24 - m34 * m21) + m31 * m22 - m32 * m21))));

					c = rx * ry * (m22 * m11 - m21 * m12 - ax * ( 			m22 * m14 - m24 * m12) -
																	ay * (m24 * m11 - m21 * m14));
				}

				double rHoriz = Math.Sqrt(a * a + b * b);
				if (Math.Abs(c / rHoriz) > 1 || Math.Abs(b / rHoriz) > 1)
				{
					phi1 = 0;
					phi2 = 2 * Math.PI;
					return;
				}

				double x1 = Math.Asin(-c / rHoriz);
				double x2 = Math.Asin(b / rHoriz);

				if (device.IsLeftHandWorld)
				{
					phi1 = x1 - x2;
					phi2 = Math.PI - x1 - x2;
				}
				else
				{
					phi1 = x2 - x1;
					phi2 = x1 + x2 + Math.PI;
				}
			}

			/// <summary>
			/// Compares the projected lengths of a base radius and a top radius with depth dropped.
			/// Factor 1 or equal lengths use the cylinder formula. A shorter top uses a cone with
			/// apex at height / (1 - factor). A longer top uses an inverted cone whose apex lies
			/// height * factor / (factor - 1) below the top, with handedness flipped while it is
			/// solved.
			/// </summary>
			public void GetSecantAngles(Device2d device, out double phi1, out double phi2)
			{
				Vector3d an, bo, cp, dq;

				an = device.LastPlaneOrigin + device.LastPlaneOx * center.X + device.LastPlaneOy * center.Y;
				bo = an + device.LastPlaneOx * rx;
				cp = device.LastPlaneOrigin + device.LastPlaneOx * center.X + device.LastPlaneOy * center.Y + device.LastPlaneOz * height;
				dq = cp + device.LastPlaneOx * rx * topRadiusFactor;
				bo = bo * device.Transform3d - an * device.Transform3d;
				dq = dq * device.Transform3d - cp * device.Transform3d;
				bo.Z = 0; dq.Z = 0;

				float lq0 = bo.Length;
				float hq0 = dq.Length;

				float hq_lq = hq0 / lq0;

				if (topRadiusFactor == 1)
				{
					CalculateSecantAngleCylinder(an, cp, rx, ry, device, out phi1, out phi2);
					return;
				}
				if (hq_lq < 1)
				{
					float h = height / (1 - topRadiusFactor);
					cp = device.LastPlaneOrigin + device.LastPlaneOx * center.X + device.LastPlaneOy * center.Y + device.LastPlaneOz * h;
					CalculateSecantAngleCone(an, cp, rx, ry, device, out phi1, out phi2);
					return;
				}
				if (hq_lq > 1)
				{
					float h = (height * topRadiusFactor) / (topRadiusFactor - 1);
					Vector3d op = cp;
					cp = op - device.LastPlaneOz * h;
					bool tempBool = device.IsLeftHandWorld;
					device.IsLeftHandWorld = !device.IsLeftHandWorld;
					CalculateSecantAngleCone(op, cp, rx, ry, device, out phi1, out phi2);
					device.IsLeftHandWorld = tempBool;
					return;
				}
				CalculateSecantAngleCylinder(an, cp, rx, ry, device, out phi1, out phi2);
			}

			/// <summary>
			/// Builds the wall outline in device coordinates: the base arc, then the reversed top
			/// arc or the projected apex, closed. Parametric angles become geometric ones for
			/// AddArc. Example: rx 2, ry 1 at 45° gives atan2(0.707, 1.414) ≈ 26.6°.
			/// </summary>
			public GraphicsPath ToGraphicsPath(Device2d device)
			{
				GraphicsPath path = new GraphicsPath();
				Matrix translateMatrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, center.X, center.Y);

				double angle1 = Math.Atan2(ry * Math.Sin(startAngle), rx * Math.Cos(startAngle));
				double angle2 = Math.Atan2(ry * Math.Sin(endAngle), rx * Math.Cos(endAngle));

				if (angle1 < 0)
					angle1 += 2 * Math.PI;
				if (angle2 < 0)
					angle2 += 2 * Math.PI;
				// Keeps the sweep positive when the end angle wraps past 2Pi.
				if (angle2 < angle1)
					angle2 += 2 * Math.PI;

				GraphicsPath arc = new GraphicsPath();
				RectangleF bounds = new RectangleF(-this.rx, -this.ry, 2 * this.rx, 2 * this.ry);
				arc.AddArc(bounds, (float)(angle1 * 180 / Math.PI), (float)((angle2 - angle1) * 180 / Math.PI));
				arc.Transform(translateMatrix);
				PointF[] points = device.TransformPoints(arc.PathPoints);
				arc.Reset();
				arc.AddBeziers(points);
				path.AddPath(arc, false);
				

				// The plane is raised by height for the top arc, and the StateKeeper puts it back
				// afterwards.
				using (DrawingDevice.StateKeeper ks = new DrawingDevice.StateKeeper(device))
				{
					Vector3d plane = device.LastPlaneOrigin, ox = device.LastPlaneOx, oy = device.LastPlaneOy, oz = device.LastPlaneOz;
					device.SetPlane(plane + oz * height, ox, oy);

					#region Top
					if (topRadiusFactor > 0)
					{
						float rx1 = this.rx * topRadiusFactor,
							ry1 = this.ry * topRadiusFactor;
						RectangleF bounds1 = new RectangleF(-rx1, -ry1, 2 * rx1, 2 * ry1);
						GraphicsPath arc1 = new GraphicsPath();
						arc1.AddArc(bounds1, (float)(angle1 * 180 / Math.PI), (float)((angle2 - angle1) * 180 / Math.PI));
						arc1.Transform(translateMatrix);
						points = device.TransformPoints(arc1.PathPoints);
						arc1.Reset();
						arc1.AddBeziers(points);

						arc1.Reverse();

						path.AddPath(arc1, true);
					}
					else
					{
						PointF[] pnts = new PointF[1] { new PointF(center.X, center.Y) };
						pnts = device.TransformPoints(pnts);
						path.AddLines(pnts);
					}
					#endregion
				}
				path.CloseAllFigures();
				return path;
			}
			#endregion
			#endregion
		}
		#endregion
		/// <summary>
		/// A flat ring or wedge on the current plane; inner radii of 0 make a wedge that reaches
		/// the centre.
		/// </summary>
		private struct Sector
		{
			public Sector(PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle)
			{
				if (outerRx <= 0)
					throw new ArgumentOutOfRangeException("outerRx");
				if (outerRy <= 0)
					throw new ArgumentOutOfRangeException("outerRy");
				this.center = center;
				this.innerRx = innerRx;
				this.innerRy = innerRy;
				this.outerRx = outerRx;
				this.outerRy = outerRy;
				this.startAngle = startAngle;
				this.sweepAngle = sweepAngle;
			}

			public PointF center;
			public float innerRx, innerRy, outerRx, outerRy, startAngle, sweepAngle;
			
			/// <summary>
			/// Builds the outline in device coordinates. An exact full circle gives separate inner
			/// and outer ellipse figures. Otherwise the path is the inner arc (or the centre
			/// point), a line to the outer arc's end, and the outer arc reversed, closed into one
			/// figure.
			/// </summary>
			public GraphicsPath ToGraphicsPath(Device2d device)
			{
				float angle1 = (float)(180 * startAngle / Math.PI), angle2 = (float)(180 * sweepAngle / Math.PI);
				GraphicsPath path = new GraphicsPath();
				Matrix translateMatrix = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, center.X, center.Y);

				if (startAngle == 0 && sweepAngle == 2*(float)Math.PI)
				{
					// Inner
					if (innerRx > 0 && innerRy > 0)
					{
						GraphicsPath arc = new GraphicsPath();
						arc.AddEllipse(-innerRx, -innerRy, 2 * innerRx, 2 * innerRy);
						arc.Transform(translateMatrix);
						PointF[] points = device.TransformPoints(arc.PathPoints);
						arc.Reset();
						arc.AddBeziers(points);
						path.AddPath(arc, true);
					}

					// Outer
					{
						GraphicsPath arc = new GraphicsPath();
						arc.AddEllipse(-outerRx, -outerRy, 2 * outerRx, 2 * outerRy);
						arc.Transform(translateMatrix);
						PointF[] points = device.TransformPoints(arc.PathPoints);
						arc.Reset();
						arc.AddBeziers(points);

						path.AddPath(arc, true);
					}
				}
				else
				{
					// Outer
					GraphicsPath arc = new GraphicsPath();
					arc.AddArc(-outerRx, -outerRy, 2 * outerRx, 2 * outerRy, angle1, angle2);
					arc.Transform(translateMatrix);
					PointF[] points = device.TransformPoints(arc.PathPoints);
					arc.Reset();
					arc.AddBeziers(points);

					// Inner
					if (innerRx > 0 && innerRy > 0)
					{
						GraphicsPath inner = new GraphicsPath();
						inner.AddArc(-innerRx, -innerRy, 2 * innerRx, 2 * innerRy, angle1, angle2);
						inner.Transform(translateMatrix);
						points = device.TransformPoints(inner.PathPoints);
						inner.Reset();
						inner.AddBeziers(points);
						path.AddPath(inner, true);
						path.AddLine(path.GetLastPoint(), arc.GetLastPoint());
					}
					else
					{
						PointF[] pnts = device.TransformPoints(new PointF[] { center });
						path.AddLines(pnts);
					}

					// Outer
					arc.Reverse();
					path.AddPath(arc, true);

					path.CloseAllFigures();
				}
				return path;
			}
		}

		/// <summary>
		/// Signature of DrawSectorImplementation as passed to DrawSectorSpotlit.
		/// </summary>
		private delegate void SectorDrawer(Line lineStyle, Backdrop fillStyle, Sector sector);
		/// <summary>
		/// Signature of DrawPolygonImplementation, called by DrawPolygonSpotlit with device points.
		/// </summary>
		private delegate void PolygonDrawer(Line lineStyle, Backdrop fillStyle, PointF[] polygon);
		/// <summary>
		/// Signature of DrawPolygonLightmap: device polygon plus one color per vertex.
		/// </summary>
		private delegate void PolygonLightmapDrawer(PointF[] polygon, Color[] colors);
	}
}
