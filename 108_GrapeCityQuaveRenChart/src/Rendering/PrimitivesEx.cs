/*
 * Defines chart elements that each pass their geometry to a ChartRendererBase when Render is
 * called. The elements are a line extruded to a depth and optionally thickened into a band, a flat
 * path, polylines and rectangles, a spiked prism, arcs, ellipses and text. ShadowedLine and
 * SpikeShape build their 3D faces themselves. For each face they set the renderer's frame with
 * SetCoordinates, and they split the faces over two drawing passes by the result of
 * TryProjectTriangle. SpikeShape and RectangleShape paint through Polyline, and the remaining
 * elements forward their stored settings to a single renderer call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	#region ShadowedLine

	/// <summary>
	/// Draws a polyline pushed back along the renderer's normal by the base depth efx, with caps at
	/// both ends and side walls per segment. When ShadowWidth is positive, the line is also
	/// thickened into a band whose front and back faces are filled as well as outlined.
	/// </summary>
	internal sealed class ShadowedLine : LineShapeBase
	{
		/// <summary>
		/// A value of zero or less makes Render take the plain outline path instead of building a
		/// band.
		/// </summary>
		private float _shadowWidth;
		/// <summary>
		/// Both arrays are rebuilt on every Render and read later by SideSegment; _backPoints stays
		/// null when there is no band.
		/// </summary>
		private PointF[] _frontPoints;
		private PointF[] _backPoints;

		public float ShadowWidth
		{
			get { return this._shadowWidth; }
			set { this._shadowWidth = value; }
		}

		/// <summary>
		/// The backdrop is passed through CreedBackdrop before it reaches the base constructor.
		/// </summary>
		public ShadowedLine(Line line, Backdrop backdrop, float aspectRatio, float shadowWidth, PointF[] vertices) :
			base(line, CreedBackdrop(backdrop), aspectRatio, vertices)
		{
			this._shadowWidth = shadowWidth;
		}

		/// <summary>
		/// A non-null backdrop whose edf is Gradient is replaced by a new Backdrop built from its
		/// edg; any other backdrop, null included, is returned unchanged.
		/// </summary>
		private static Backdrop CreedBackdrop(Backdrop backdrop)
		{
			Backdrop aux;

			if ((backdrop != null) && (backdrop.edf == BackdropStyle.Gradient))
			{
				aux = new Backdrop(backdrop.edg);
			}
			else
			{
				aux = backdrop;
			}

			return aux;
		}

		protected override void Render(ChartRendererBase t)
		{
			PointF[] vertices = base.efw;
			int num = vertices.Length;
			// flag selects the band geometry; flag2 is true when there is depth to draw caps and a
			// back face.
			bool flag = this.ShadowWidth > 0f;
			bool flag2 = base.efx > 0f;
			// Cloning keeps the band offsets below from altering the base vertex array.
			this._frontPoints = vertices.Clone() as PointF[];
			this._backPoints = null;
			PointF[] array3 = null;
			PointF[] array4 = null;
			if (flag)
			{
				this._backPoints = new PointF[num];
				// The band path reads vertices[1], so it needs at least two vertices.
				Vector22 ex = new Vector22(vertices[1]) - new Vector22(vertices[0]);
				// With a nonzero ex.efb, the start vertex is split vertically by num2 on each
				// side. Otherwise only the back point moves, by ShadowWidth to the left, and the
				// front point stays on the vertex.
				if (ex.efb != 0f)
				{
					float num2 = 0.5f * this.ShadowWidth * ex.efd / ex.efb;
					this._backPoints[0] = (PointF)(new Vector22(vertices[0]) + new Vector22(0f, num2));
					this._frontPoints[0] = (PointF)(new Vector22(vertices[0]) - new Vector22(0f, num2));
				}
				else
				{
					this._backPoints[0] = (PointF)(new Vector22(vertices[0]) + new Vector22(-this.ShadowWidth, 0f));
				}
				// Each interior vertex offsets only one of its two points, by num4 * r3. The back
				// point moves when the vertex's Y is smaller than the previous vertex's Y;
				// otherwise the front point moves the opposite way. The other point stays on the
				// vertex.
				for (int i = 1; i < num - 1; i++)
				{
					Vector22 ex2 = new Vector22(vertices[i + 1]) - new Vector22(vertices[i]);
					Vector22 r = !ex;
					Vector22 r2 = !ex2;
					Vector22 r3 = r + r2;
					float num3 = r * r2;
					float num4 = (float)((double)this.ShadowWidth / (r3.efd * Math.Sqrt(0.5 * (1f + num3))));
					Vector22 r4 = 0.5 * (double)num4 * r3;
					Vector22 ex3 = new Vector22(vertices[i]);
					this._backPoints[i] = (PointF)((vertices[i].Y >= vertices[i - 1].Y) ? ex3 : (ex3 + 2.0 * r4));
					this._frontPoints[i] = (PointF)((vertices[i].Y < vertices[i - 1].Y) ? ex3 : (ex3 - 2.0 * r4));
					// Carries the outgoing segment forward so the next vertex, and the end-cap
					// test after the loop, see it as the incoming one.
					ex = ex2;
				}
				// The end vertex mirrors the start rule, but the fallback moves the back point
				// right by ShadowWidth.
				if (ex.efb != 0f)
				{
					float num5 = 0.5f * this.ShadowWidth * ex.efd / ex.efb;
					this._backPoints[num - 1] = (PointF)(new Vector22(vertices[num - 1]) + new Vector22(0f, num5));
					this._frontPoints[num - 1] = (PointF)(new Vector22(vertices[num - 1]) - new Vector22(0f, num5));
				}
				else
				{
					this._backPoints[num - 1] = (PointF)(new Vector22(vertices[num - 1]) + new Vector22(this.ShadowWidth, 0f));
				}
				// array3 is the closed band outline: front points in order, then back points
				// reversed. For example, three vertices give F0 F1 F2 B2 B1 B0.
				array3 = new PointF[2 * num];
				this._frontPoints.CopyTo(array3, 0);
				for (int j = 0; j < num; j++)
				{
					array3[num + j] = this._backPoints[num - j - 1];
				}
				// array4 negates every X. It is drawn in a frame whose x-axis is -xAxis, so the
				// two negations cancel and the back face lands on the front face's X,Y, shifted by
				// -normal * efx.
				array4 = new PointF[2 * num];
				array3.CopyTo(array4, 0);
				for (int k = 0; k < array4.Length; k++)
				{
					array4[k].X = -array4[k].X;
				}
			}
			else
			{
				// Without a band, the front outline is the vertices themselves, and array4 is its
				// X-mirrored copy for the back plane.
				array3 = this._frontPoints;
				array4 = new PointF[num];
				for (int l = 0; l < array4.Length; l++)
				{
					array4[l].X = -array3[l].X;
					array4[l].Y = array3[l].Y;
				}
			}
			// Each SideSegment covers one consecutive vertex pair. Its constructor reads
			// _frontPoints, so this step must follow the point computation above.
			ArrayList arrayList = new ArrayList();
			for (int m = 0; m < vertices.Length - 1; m++)
			{
				arrayList.Add(new SideSegment(this, m));
			}
			// The comparer orders segments by distance from the renderer's projection point,
			// farthest first.
			arrayList.Sort(new ShadowedLine.SegmentComparer(t));
			Vector3 origin = t.Origin;
			Vector3 xAxis = t.XAxis;
			Vector3 yAxis = t.YAxis;
			Vector3 normal = t.Normal;
			// r5 is the origin of the back plane, efx behind the front plane.
			Vector3 r5 = origin - normal * base.efx;
			// ey and ey2 are the 3D positions of the first and last front points, where the end
			// caps attach.
			Vector3 ey = origin + xAxis * this._frontPoints[0].X + yAxis * this._frontPoints[0].Y;
			Vector3 ey2 = origin + xAxis * this._frontPoints[num - 1].X + yAxis * this._frontPoints[num - 1].Y;
			// Each face test becomes a pass index of 0 or 1. The loops draw a face in the pass
			// equal to its index, so faces whose test returns false are painted before faces whose
			// test returns true. The back face test passes yAxis and xAxis in swapped order
			// relative to the front face.
			int num6 = t.TryProjectTriangle(ey, normal, yAxis) ? 1 : 0;
			int num7 = t.TryProjectTriangle(ey2, -normal, yAxis) ? 1 : 0;
			int num8 = t.TryProjectTriangle(origin, xAxis, yAxis) ? 1 : 0;
			int num9 = t.TryProjectTriangle(r5, yAxis, xAxis) ? 1 : 0;
			// Side walls are always drawn in the first pass.
			int num10 = 0;
			try
			{
				// Without a band, caps and faces are outlined only. Side walls are still filled by
				// DrawSides, even when efx is not positive.
				if (!flag)
				{
					for (int n = 0; n < 2; n++)
					{
						if (flag2)
						{
							if (n == num6)
							{
								// The cap edge runs from the first front point back along the
								// normal by efx, reaching the back plane at r5.
								PointF[] array5 = new PointF[]
								{
									new PointF(0f, 0f),
									new PointF(-base.efx, 0f)
								};
								t.SetCoordinates(ey, normal, yAxis);
								t.DrawStyledPolyline(base.efy, array5, false, true);
							}
							if (n == num9)
							{
								t.SetCoordinates(r5, -xAxis, yAxis);
								t.DrawStyledPolyline(base.efy, array4, false, true);
							}
							if (n == num7)
							{
								PointF[] array6 = new PointF[]
								{
									new PointF(0f, 0f),
									new PointF(base.efx, 0f)
								};
								t.SetCoordinates(ey2, -normal, yAxis);
								t.DrawStyledPolyline(base.efy, array6, false, true);
							}
						}
						if (n == num10)
						{
							foreach (ShadowedLine.SideSegment side in arrayList)
							{
								// DrawSides reads the renderer's current frame and then changes
								// it, so the front frame is restored before every call.
								t.SetCoordinates(origin, xAxis, yAxis);
								side.DrawSides(t, ShadowedLine.SideSegment.SideVisibility.Both);
							}
						}
						if (n == num8)
						{
							t.SetCoordinates(origin, xAxis, yAxis);
							t.DrawStyledPolyline(base.efy, array3, false, true);
						}
					}
					// Returning here skips the band drawing; the finally block still resets the
					// frame.
					return;
				}
				for (int num11 = 0; num11 < 2; num11++)
				{
					if (flag2)
					{
						if (num11 == num6)
						{
							// The start cap is a quad as tall as the band at the first vertex,
							// laid in the normal/yAxis frame. Only its top and bottom edges are
							// outlined.
							float height = this._backPoints[0].Y - this._frontPoints[0].Y;
							PointF[] array7 = new PointF[]
							{
								new PointF(0f, 0f),
								new PointF(-base.efx, 0f),
								new PointF(-base.efx, height),
								new PointF(0f, height)
							};
							t.SetCoordinates(ey, normal, yAxis);
							t.FillPolygon(base.efz, array7);
							t.DrawStyledPolyline(base.efy, new PointF[]
							{
								array7[0],
								array7[1]
							}, false, true);
							t.DrawStyledPolyline(base.efy, new PointF[]
							{
								array7[2],
								array7[3]
							}, false, true);
						}
						if (num11 == num9)
						{
							t.SetCoordinates(r5, -xAxis, yAxis);
							t.FillPolygon(base.efz, array4);
							// The back face gets a closed outline around the whole band.
							t.DrawStyledPolyline(base.efy, array4, true, true);
						}
						if (num11 == num7)
						{
							float height2 = this._backPoints[num - 1].Y - this._frontPoints[num - 1].Y;
							PointF[] array8 = new PointF[]
							{
								new PointF(0f, 0f),
								new PointF(base.efx, 0f),
								new PointF(base.efx, height2),
								new PointF(0f, height2)
							};
							t.SetCoordinates(ey2, -normal, yAxis);
							t.FillPolygon(base.efz, array8);
							t.DrawStyledPolyline(base.efy, new PointF[]
							{
								array8[0],
								array8[1]
							}, false, true);
							t.DrawStyledPolyline(base.efy, new PointF[]
							{
								array8[2],
								array8[3]
							}, false, true);
						}
						// Every segment's Hide faces are drawn before any segment's Visible faces,
						// so a face from the second group is never covered by one from the first.
						if (num11 == num10)
						{
							foreach (ShadowedLine.SideSegment side2 in arrayList)
							{
								t.SetCoordinates(origin, xAxis, yAxis);
								side2.DrawSides(t, ShadowedLine.SideSegment.SideVisibility.Hide);
							}
							foreach (ShadowedLine.SideSegment side3 in arrayList)
							{
								t.SetCoordinates(origin, xAxis, yAxis);
								side3.DrawSides(t, ShadowedLine.SideSegment.SideVisibility.Visible);
							}
						}
					}
					if (num11 == num8)
					{
						t.SetCoordinates(origin, xAxis, yAxis);
						// The front face is filled first and then outlined as a closed polyline,
						// so the outline stays on top of the fill.
						t.FillPolygon(base.efz, array3);
						t.DrawStyledPolyline(base.efy, array3, true, true);
					}
				}
			}
			finally
			{
				// Leaves the renderer in the front frame even when drawing throws or returns
				// early.
				t.SetCoordinates(origin, xAxis, yAxis);
			}
		}

		#region SideSegment

		/// <summary>
		/// Represents the two side walls between vertex _idx and _idx + 1. It reads the owner's
		/// point arrays at draw time, so it reflects the most recent Render.
		/// </summary>
		private sealed class SideSegment
		{
			private ShadowedLine _owner;
			private int _idx;
			/// <summary>
			/// This is the midpoint of the front segment; SegmentComparer sorts on its X.
			/// </summary>
			private PointF _middle;
			private bool _isHorizontal;

			public PointF Midpoint
			{
				get { return this._middle; }
			}

			public SideSegment(ShadowedLine owner, int idx)
			{
				this._owner = owner;
				this._idx = idx;
				this._middle = new PointF(
					(this._owner._frontPoints[idx].X + this._owner._frontPoints[idx + 1].X) / 2f,
					(this._owner._frontPoints[idx].Y + this._owner._frontPoints[idx + 1].Y) / 2f);
				// When true, the back wall follows the back points; otherwise it lies on the same
				// front points as the front wall.
				this._isHorizontal = this._owner.ShadowWidth > 0f;
			}

			/// <summary>
			/// Fills a front wall and a back wall, each a quad reaching efx toward the back plane.
			/// Which walls are drawn depends on the visibility flags and each wall's projection
			/// test.
			/// </summary>
			public void DrawSides(ChartRendererBase t, SideVisibility visibility)
			{
				PointF[] front = this._owner._frontPoints;
				PointF[] back = this._owner._backPoints;
				Vector3 origin = t.Origin;
				Vector3 xAxis = t.XAxis;
				Vector3 yAxis = t.YAxis;
				Vector3 normal = t.Normal;
				Vector3 r = origin + xAxis * front[this._idx].X + yAxis * front[this._idx].Y;
				// r2 is divided by its efh, and that value is kept in length as the quad's extent.
				// This way the quad's far edge lands exactly on the segment's end point.
				Vector3 r2 = xAxis * (front[this._idx + 1].X - front[this._idx].X) + yAxis * (front[this._idx + 1].Y - front[this._idx].Y);
				float length = r2.efh;
				r2 /= length;
				Vector3 r3 = r2;
				Vector3 ey2 = r;
				float num = length;
				if (this._isHorizontal)
				{
					ey2 = origin + xAxis * back[this._idx].X + yAxis * back[this._idx].Y;
					r3 = xAxis * (back[this._idx + 1].X - back[this._idx].X) + yAxis * (back[this._idx + 1].Y - back[this._idx].Y);
					num = r3.efh;
					r3 /= num;
				}
				// Each wall's test becomes a pass index, as in Render.
				int num2 = t.TryProjectTriangle(r, r2, normal) ? 1 : 0;
				int num3 = t.TryProjectTriangle(ey2, r3, -normal) ? 1 : 0;
				for (int i = 0; i < 2; i++)
				{
					// Pass 0 runs only when visibility has the Hide bit (2), and pass 1 only when
					// it has the Visible bit (1). Both (3) has both bits, so a Hide call paints
					// only walls whose test returned false.
					if ((i != 0 || (visibility & SideVisibility.Hide) == SideVisibility.Hide) && (i != 1 || (visibility & SideVisibility.Visible) == SideVisibility.Visible))
					{
						if (i == num2)
						{
							// In the (r, r2, normal) frame, the -efx edge lies on the back plane.
							// The back wall uses the (ey2, r3, -normal) frame, so its +efx edge
							// reaches the same plane.
							PointF[] vertices = new PointF[]
							{
								new PointF(0f, 0f),
								new PointF(length, 0f),
								new PointF(length, -this._owner.efx),
								new PointF(0f, -this._owner.efx)
							};
							t.SetCoordinates(r, r2, normal);
							t.FillPolygon(this._owner.efz, vertices);
						}
						if (i == num3)
						{
							PointF[] vertices2 = new PointF[]
							{
								new PointF(0f, 0f),
								new PointF(num, 0f),
								new PointF(num, this._owner.efx),
								new PointF(0f, this._owner.efx)
							};
							t.SetCoordinates(ey2, r3, -normal);
							t.FillPolygon(this._owner.efz, vertices2);
						}
					}
				}
			}

			/// <summary>
			/// The values are used as bit flags: Both is Visible | Hide.
			/// </summary>
			internal enum SideVisibility
			{
				Visible = 1,
				Hide,
				Both
			}
		}

		private class SegmentComparer : IComparer
		{
			Vector3 _point;

			public SegmentComparer(ChartRendererBase t)
			{
				// The projection point is captured once, when the sort begins.
				this._point = t.GetProjection();
			}

			public int Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				ShadowedLine.SideSegment side = (ShadowedLine.SideSegment)x;
				ShadowedLine.SideSegment side2 = (ShadowedLine.SideSegment)y;
				// Orders segments by descending distance between the point's efe and each
				// midpoint's X. If x is 5 away and y is 2 away, the result is Sign(2 - 5) = -1, so
				// x sorts first.
				double distance = Math.Abs(_point.efe - side.Midpoint.X);
				return Math.Sign(Math.Abs(_point.efe - side2.Midpoint.X) - distance);
			}
		}

		#endregion
	}

	#endregion
	#region PlainLine

	/// <summary>
	/// Hands the stroke, fill, depth, width and base vertices to a single FillPathWithBackdrop
	/// call.
	/// </summary>
	internal sealed class PlainLine : LineShapeBase
	{
		private float _lineWidth;

		public float LineWidth
		{
			get { return this._lineWidth; }
			set { this._lineWidth = value; }
		}

		public PlainLine(Line line, Backdrop backdrop, float aspectRatio, float lineWidth, PointF[] points) :
			base(line, backdrop, aspectRatio, points)
		{
			this._lineWidth = lineWidth;
		}

		protected override void Render(ChartRendererBase t)
		{
			t.FillPathWithBackdrop(this.efy, this.efz, this.efx, this.LineWidth, base.efw);
		}
	}

	#endregion
	#region Polyline

	/// <summary>
	/// Holds a path's vertices, line, backdrop and join. It is drawn on its own, serves as the face
	/// painter for SpikeShape, and is the base class of RectangleShape.
	/// </summary>
	internal class Polyline : ChartElement
	{
		private Line _line;
		private LineJoin _lineJoin;
		private PointF[] _vertices;
		private Backdrop _backdrop;
		private bool _isClosed;

		#region Default constructor

		public Polyline()
		{
		}

		#endregion
		#region Constructors

		/// <summary>
		/// The join defaults to Round.
		/// </summary>
		public Polyline(Line line, PointF[] vertices) :
			this(line, vertices, LineJoin.Round)
		{
		}

		public Polyline(Line line, PointF[] vertices, LineJoin join)
		{
			this._line = line;
			this._vertices = vertices;
			this._lineJoin = join;
		}

		/// <summary>
		/// With a null line, this polyline can only draw a fill, and only when it is closed.
		/// </summary>
		public Polyline(PointF[] vertices) : this((Line)null, vertices)
		{
		}

		public Polyline(Line line, PointF p0, PointF p1) :
			this(line, new PointF[] { p0, p1 })
		{
		}

		#endregion

		public Backdrop Backdrop
		{
			get { return this._backdrop; }
			set { this._backdrop = value; }
		}

		public Line Line
		{
			get { return this._line; }
			set { this._line = value; }
		}

		public PointF[] Points
		{
			get { return this._vertices; }
			set { this._vertices = value; }
		}

		public virtual bool IsClosed
		{
			get { return this._isClosed; }
			set { this._isClosed = value; }
		}

		public LineJoin Join
		{
			get { return this._lineJoin; }
			set { this._lineJoin = value; }
		}

		/// <summary>
		/// The fill is drawn only for a closed path with a backdrop, so an open path ignores its
		/// backdrop. The fill comes before the outline so the outline stays on top.
		/// </summary>
		protected override void Render(ChartRendererBase t)
		{
			if (this._backdrop != null && this.IsClosed)
			{
				t.FillPolygon(this.Backdrop, this.Points);
			}
			if (this._line != null)
			{
				t.DrawJoinedPolyline(this.Line, this.Points, this.IsClosed, this.Join);
			}
		}
	}

	#endregion
	#region SpikeShape

	/// <summary>
	/// Draws a prism over Bounds with one flat side per spike. The top or bottom cap is scaled by
	/// SpikeLength, and each cap is outlined by points on a circle.
	/// </summary>
	internal sealed class SpikeShape : ChartElement
	{
		/// <summary>
		/// These name the index layout of GetPlanes' result: 0 is the top cap, 1 the bottom cap,
		/// and sides start at 2.
		/// </summary>
		private const int TopPlaneIdx = 0;
		private const int BottomPlaneIdx = 1;
		private const int FirstSidePlaneIdx = 2;

		private RectangleF _rect;
		private float _spikeLength;
		private float _startAngle;
		private Backdrop _backdrop;
		private Line _line;
		private float _zOffset;
		private SpikeDirections _spikeDirections;
		/// <summary>
		/// These hold the unit-circle directions at the spike angles and their copy scaled by
		/// CoordScale. Render refreshes both before GetPlanes and GetShadow read them.
		/// </summary>
		private PointF[] _criticalAngleVectorsCircle;
		private PointF[] _criticalAngleVectorsHexagon;

		/// <summary>
		/// Holds the renderer from Render so GetPlanes can read its axes.
		/// </summary>
		private ChartRendererBase _gp;
		/// <summary>
		/// With CoordScale equal to 1, every multiplication or division by it leaves the value
		/// unchanged.
		/// </summary>
		private const float CoordScale = 1.0f;

		public Backdrop Backdrop
		{
			get { return this._backdrop; }
			set { this._backdrop = value; }
		}

		public Line Line
		{
			get { return this._line; }
			set { this._line = value; }
		}

		public RectangleF Bounds
		{
			get { return this._rect; }
			set { this._rect = value; }
		}

		public float Scale
		{
			get { return this._scale; }
			set { this._scale = value; }
		}

		public float ZOffset
		{
			get { return this._zOffset; }
			set { this._zOffset = value; }
		}

		/// <summary>
		/// Fewer than three sides throws, so the circle always yields at least a triangle.
		/// </summary>
		public int SpikeCount
		{
			get
			{
				return this._criticalAngleNum;
			}
			set
			{
				if (value < 3)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.dwz(26208), value, ResourceStrings.dwz(26132));
				}
				this._criticalAngleNum = value;
			}
		}

		/// <summary>
		/// Values outside 0 to 10 inclusive throw. SpikeLength scales the top cap for Up and the
		/// bottom cap otherwise, relative to the opposite cap.
		/// </summary>
		public float SpikeLength
		{
			get { return this._spikeLength; }
			set
			{
				if (value < 0f || value > 10f)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.dwz(26165), value, ResourceStrings.dwz(26335));
				}
				this._spikeLength = value;
			}
		}

		public float StartAngle
		{
			get { return this._startAngle; }
			set { this._startAngle = value; }
		}

		public SpikeDirections Direction
		{
			get { return this._spikeDirections; }
			set { this._spikeDirections = value; }
		}

		/// <summary>
		/// The defaults are 3 sides and a Scale of 1.
		/// </summary>
		private int _criticalAngleNum = 3;
		private float _scale = 1.0f;

		public SpikeShape(Line line, Backdrop backdrop, RectangleF rect)
		{
			this._line = line;
			this._backdrop = backdrop;
			this._rect = rect;
		}

		protected override void Render(ChartRendererBase t)
		{
			this._gp = t;
			using (new ChartRendererBase.StateScope(_gp))
			{
				// The circle vectors must be built first, because the scaled copy, the planes and
				// the cap polyline all derive from them.
				this._criticalAngleVectorsCircle = GetCriticalAngleVectorsCircle();
				this._criticalAngleVectorsHexagon = GetCriticalAngleVectorsHexagon();
				SpikeShape.SpikeSegment[] planes = this.GetPlanes();
				Polyline polygon = this.GetPlane();
				Polyline polygon2 = this.GetShadow();
				bool t2 = this._backdrop != null && this._backdrop.HasTransparency;
				for (int i = 0; i < 2; i++)
				{
					// Pass 0 runs only for a transparent backdrop when Projection is not Low, and
					// it draws the planes whose test returns false. Pass 1 draws those whose test
					// returns true. An opaque spike therefore never paints the false-test planes.
					if (i != 0 || (t2 && t.Projection != ComponentQuality.Low))
					{
						bool flag = i > 0;
						for (int j = 0; j < planes.Length; j++)
						{
							SpikeShape.SpikeSegment plane = planes[j];
							if (flag == t.TryProjectTriangle(plane.Origin, plane.Tangent, plane.Offset))
							{
								t.SetCoordinates(plane.Origin, plane.Tangent / CoordScale, plane.Offset / CoordScale);
								if (j < 2)
								{
									// The bottom cap's frame has -r as its x-axis, so its points
									// have X negated. The two negations cancel, and both caps
									// outline the same circle directions. polygon2 is shared, so
									// its points and backdrop are reassigned for each cap.
									polygon2.Points = ((j == 0) ? this._criticalAngleVectorsHexagon :
									this._criticalAngleVectorsHexagon.Select(p => new PointF(-p.X, p.Y)).ToArray());
									this.AssignGradient(polygon2, j);
									t.DrawItem(polygon2);
								}
								else
								{
									t.DrawItem(polygon);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns one vector per spike at StartAngle plus equal steps of 2π / N. For N = 4 and
		/// StartAngle 0, the vectors are about (1,0), (0,1), (-1,0) and (0,-1).
		/// </summary>
		private PointF[] GetCriticalAngleVectorsCircle()
		{
			float num = 6.2831854820251465f / (float)this._criticalAngleNum;
			PointF[] array = new PointF[this._criticalAngleNum];
			for (int i = 0; i < this._criticalAngleNum; i++)
			{
				float f = this._startAngle + num * (float)i;
				array[i] = new PointF((float)Math.Cos((double)f), (float)Math.Sin((double)f));
			}
			return array;
		}

		private PointF[] GetCriticalAngleVectorsHexagon()
		{
			return this._criticalAngleVectorsCircle.Select(p => new PointF(p.X * CoordScale, p.Y * CoordScale)).ToArray();
		}

		private SpikeShape.SpikeSegment[] GetPlanes()
		{
			// ey is the center of the rectangle's edge at Y, shifted along OrtZ by ZOffset.
			Vector3 ey = this._gp.Origin + this._gp.XAxis * (this._rect.X + this._rect.Width / 2f) + this._gp.YAxis * this._rect.Y + Vector3.OrtZ * this._zOffset;
			Vector3 r = this._gp.XAxis * this._rect.Width / 2f;
			Vector3 r2 = this._gp.YAxis * this._rect.Height;
			// The depth axis ey2 is the negated r ^ r2, rescaled by Scale * Width / 2 over its
			// efh. It is flipped when the renderer is Mirrored.
			Vector3 ey2 = -(r ^ r2);
			ey2 *= this._scale * this._rect.Width / 2f / ey2.efh;
			if (this._gp.Mirrored)
			{
				ey2 = -ey2;
			}
			SpikeShape.SpikeSegment[] array = new SpikeShape.SpikeSegment[this._criticalAngleNum + 2];
			if (_spikeDirections == SpikeDirections.Up)
			{
				// For Up, the top cap at ey + r2 has both axes scaled by SpikeLength, and the
				// bottom cap at ey uses -r, which the mirrored points in Render compensate for.
				array[0] = new SpikeShape.SpikeSegment(ey + r2, r * this._spikeLength, ey2 * this._spikeLength);
				array[1] = new SpikeShape.SpikeSegment(ey, -r, ey2);
				for (int i = 0; i < this._criticalAngleNum; i++)
				{
					// Side i spans circle points i and i + 1, wrapping with %. Its origin is the
					// midpoint of that chord on the unscaled cap, and its tangent is half the
					// chord vector.
					PointF pointF = new PointF((this._criticalAngleVectorsCircle[i].X + this._criticalAngleVectorsCircle[(i + 1) % this._criticalAngleNum].X) / 2f, (this._criticalAngleVectorsCircle[i].Y + this._criticalAngleVectorsCircle[(i + 1) % this._criticalAngleNum].Y) / CoordScale / 2);
					Vector3 point = ey + r * pointF.X + ey2 * pointF.Y;
					Vector3 r3 = r * (this._criticalAngleVectorsCircle[(i + 1) % this._criticalAngleNum].X - this._criticalAngleVectorsCircle[i].X) / 2f + ey2 * (this._criticalAngleVectorsCircle[(i + 1) % this._criticalAngleNum].Y - this._criticalAngleVectorsCircle[i].Y) / CoordScale / 2;
					// The offset runs from the unscaled chord midpoint to the scaled one: (ey + r2
					// + L·m) − (ey + m) = r2 + (L − 1)·m, where m is the midpoint's offset.
					Vector3 r4 = r2 + r * pointF.X * (this._spikeLength - 1f) + ey2 * pointF.Y * (this._spikeLength - 1f);
					array[2 + i] = new SpikeShape.SpikeSegment(point, r3, r4);
				}
			}
			else
			{
				// For Down, the roles swap: the bottom cap is scaled by SpikeLength and the top
				// cap is not.
				array[0] = new SpikeShape.SpikeSegment(ey + r2, r, ey2);
				array[1] = new SpikeShape.SpikeSegment(ey, -r * this._spikeLength, ey2 * this._spikeLength);
				for (int j = 0; j < this._criticalAngleNum; j++)
				{
					PointF pointF2 = new PointF((this._criticalAngleVectorsCircle[j].X + this._criticalAngleVectorsCircle[(j + 1) % this._criticalAngleNum].X) / 2f, (this._criticalAngleVectorsCircle[j].Y + this._criticalAngleVectorsCircle[(j + 1) % this._criticalAngleNum].Y) / CoordScale / 2);
					Vector3 point2 = ey + r * pointF2.X * this._spikeLength + ey2 * pointF2.Y * this._spikeLength;
					Vector3 point1d = r * (this._criticalAngleVectorsCircle[(j + 1) % this._criticalAngleNum].X - this._criticalAngleVectorsCircle[j].X) / 2f + ey2 * (this._criticalAngleVectorsCircle[(j + 1) % this._criticalAngleNum].Y - this._criticalAngleVectorsCircle[j].Y) / CoordScale / 2;
					Vector3 point2d = r2 + r * pointF2.X * (1f - this._spikeLength) + ey2 * pointF2.Y * (1f - this._spikeLength);
					array[2 + j] = new SpikeShape.SpikeSegment(point2, point1d, point2d);
				}
			}
			return array;
		}

		/// <summary>
		/// Side quad in a side's frame: x = ±1 reaches the unscaled chord ends, and ±SpikeLength
		/// reaches the scaled ones. With SpikeLength 0, the scaled edge collapses to a point and
		/// the side becomes a triangle.
		/// </summary>
		private Polyline GetPlane()
		{
			Polyline polygon;
			if (_spikeDirections == SpikeDirections.Up)
			{
				polygon = new Polyline(new PointF[]
				{
					new PointF(-1f, 0f),
					new PointF(1f, 0f),
					new PointF(_spikeLength * CoordScale, 1f),
					new PointF(-_spikeLength * CoordScale, 1f)
				});
			}
			else
			{
				polygon = new Polyline(new PointF[]
				{
					new PointF(-_spikeLength * CoordScale, 0f),
					new PointF(_spikeLength * CoordScale, 0f),
					new PointF(1f, 1f),
					new PointF(-1f, 1f)
				});
			}
			polygon.IsClosed = true;
			polygon.Line = _line;
			polygon.Backdrop = _backdrop;
			return polygon;
		}

		private Polyline GetShadow()
		{
			return new Polyline(_criticalAngleVectorsHexagon) { IsClosed = true, Line = _line, Backdrop = _backdrop };
		}

		public override float GetBottom()
		{
			return this._rect.Bottom;
		}

		/// <summary>
		/// This only acts on gradient backdrops. With a vertical gradient, the top cap gets a solid
		/// Color and the bottom cap a solid Color2; otherwise the full backdrop is used.
		/// </summary>
		private void AssignGradient(Polyline gp, int idx)
		{
			if (_backdrop != null && _backdrop.Style == BackdropStyle.Gradient)
			{
				if (idx == 0 && _backdrop.Gradient == GradientType.Vertical)
				{
					gp.Backdrop = new Backdrop(_backdrop.Color, _backdrop.Alpha);
				}
				else if (idx == 1 && _backdrop.Gradient == GradientType.Vertical)
				{
					gp.Backdrop = new Backdrop(_backdrop.Color2, _backdrop.Alpha);
				}
				else
				{
					gp.Backdrop = _backdrop;
				}
			}
		}

		#region SpikeSegment

		/// <summary>
		/// Holds an origin and two axes that are handed to both TryProjectTriangle and
		/// SetCoordinates.
		/// </summary>
		private sealed class SpikeSegment
		{
			public readonly Vector3 Origin;
			public readonly Vector3 Tangent;
			public readonly Vector3 Offset;

			public SpikeSegment(Vector3 point, Vector3 point1d, Vector3 point2d)
			{
				this.Origin = point;
				this.Tangent = point1d;
				this.Offset = point2d;
			}
		}

		#endregion
	}

	#endregion
	#region RectangleShape

	/// <summary>
	/// Implements a rectangle as a closed four-point Polyline.
	/// </summary>
	internal sealed class RectangleShape : Polyline
	{
		public PointF FirstCorner
		{
			get
			{
				return this.Points[0];
			}
			set
			{
				this.Points[0] = value;
			}
		}

		public RectangleF Rectangle
		{
			set
			{
				// Corners go clockwise from the top-left at index 1, so Points[0] is the (X, Y +
				// Height) corner that FirstCorner and GetBottom read.
				this.Points[1] = new PointF(value.X, value.Y);
				this.Points[2] = new PointF(value.X + value.Width, value.Y);
				this.Points[3] = new PointF(value.X + value.Width, value.Y + value.Height);
				this.Points[0] = new PointF(value.X, value.Y + value.Height);
			}
		}

		/// <summary>
		/// The base constructor leaves Line null and the join Round until a public constructor
		/// fills in the line, backdrop and corners.
		/// </summary>
		private RectangleShape() : base(new PointF[4])
		{
		}

		/// <summary>
		/// IsClosed always reads true. Setting it to false throws, and setting it to true does
		/// nothing.
		/// </summary>
		public override bool IsClosed
		{
			get
			{
				return true;
			}

			set
			{
				if (!value)
				{
					throw new ArgumentException(ResourceStrings.dwz(26460), ResourceStrings.dwz(26489));
				}
			}
		}

		public override float GetBottom()
		{
			return this.Points[0].Y;
		}

		#region Constructors

		public RectangleShape(Line line, Backdrop backdrop, float pointX, float pointY, float rectangleWidth, float rectangleHeight) :
			this(line, backdrop, new RectangleF(pointX, pointY, rectangleWidth, rectangleHeight))
		{
		}

		public RectangleShape(Line line, Backdrop backdrop, RectangleF rect) :
			this()
		{
			base.Line = line;
			base.Backdrop = backdrop;
			this.Rectangle = rect;
		}

		#endregion

		/// <summary>
		/// Drawing is skipped when any two corners coincide; for example, a zero Width makes
		/// Points[1] equal Points[2].
		/// </summary>
		protected override void Render(ChartRendererBase t)
		{
			HashSet<PointF> hashSet = new HashSet<PointF>();
			foreach (PointF pointF in this.Points)
			{
				if (hashSet.Contains(pointF))
				{
					return;
				}
				hashSet.Add(pointF);
			}
			base.Render(t);
		}
	}

	#endregion
	#region RadialArc

	/// <summary>
	/// Draws an elliptical arc or sector by passing its stored settings to DrawBackdropShape.
	/// </summary>
	internal sealed class RadialArc : ChartElement
	{
		private Backdrop _backdrop;

		private Line _line;

		private PointF _center;

		private float _offsetX;

		private float _offsetY;

		private float _radiusX;

		private float _radiusY;

		private float _startAngle;

		private float _sweepAngle;

		public Backdrop Backdrop
		{
			get
			{
				return this._backdrop;
			}
			set
			{
				this._backdrop = value;
			}
		}

		public Line Line
		{
			get
			{
				return this._line;
			}
			set
			{
				this._line = value;
			}
		}

		public PointF Center
		{
			get
			{
				return this._center;
			}
			set
			{
				this._center = value;
			}
		}

		public float OffsetX
		{
			get
			{
				return this._offsetX;
			}
			set
			{
				this._offsetX = value;
			}
		}

		public float OffsetY
		{
			get
			{
				return this._offsetY;
			}
			set
			{
				this._offsetY = value;
			}
		}

		public float RadiusX
		{
			get
			{
				return this._radiusX;
			}
			set
			{
				this._radiusX = value;
			}
		}

		public float RadiusY
		{
			get
			{
				return this._radiusY;
			}
			set
			{
				this._radiusY = value;
			}
		}

		public float StartAngle
		{
			get
			{
				return this._startAngle;
			}
			set
			{
				this._startAngle = value;
			}
		}

		public float SweepAngle
		{
			get
			{
				return this._sweepAngle;
			}
			set
			{
				this._sweepAngle = value;
			}
		}

		private RadialArc() : this((Backdrop)null, (Line)null, -1, null)
		{
		}

		public RadialArc(Backdrop backdrop, Line line) :
			this(backdrop, line, -1, null)
		{
		}

		/// <summary>
		/// The defaults are a full 2π sweep from angle 0, radii of 10 and a center at the origin.
		/// userData that is not an IMouseHandler becomes null.
		/// </summary>
		public RadialArc(Backdrop backdrop, Line line, int zOrder, object userData) : base(zOrder, userData as IMouseHandler)
		{
			this.Center = new PointF(0f, 0f);
			this._offsetX = 0f;
			this._offsetY = 0f;
			this.RadiusX = 10f;
			this.RadiusY = 10f;
			this.StartAngle = 0f;
			this.SweepAngle = 6.2831855f;
			this.Backdrop = backdrop;
			this.Line = line;
		}

		protected override void Render(ChartRendererBase t)
		{
			if (this._backdrop != null)
			{
				// The backdrop object itself is fitted to the ellipse's bounding box before
				// drawing, so the change persists on any shared instance.
				this._backdrop.FitToRectangle(new RectangleF(this._center.X - this._radiusX, this._center.Y - this._radiusY, 2f * this._radiusX, 2f * this._radiusY));
			}
			t.DrawBackdropShape(this.Line, this.Backdrop, this.Center, this.OffsetX, this.OffsetY, this.RadiusX, this.RadiusY, this.StartAngle, this.SweepAngle, true);
		}
	}

	#endregion
	#region EllipseShape

	/// <summary>
	/// Holds ellipse or ring geometry, then hands itself to the renderer through DrawItems.
	/// </summary>
	internal sealed class EllipseShape : ChartElement
	{
		private Line _line;

		private Backdrop _backdrop;

		private PointF _center;

		private float _outerRadiusX;

		private float _outerRadiusY;

		private float _innerRadiusX;

		private float _innerRadiusY;

		private float _startAngle;

		private float _sweepAngle;

		private float _weight;

		public Line Line
		{
			get
			{
				return this._line;
			}
			set
			{
				this._line = value;
			}
		}

		public Backdrop Backdrop
		{
			get
			{
				return this._backdrop;
			}
			set
			{
				this._backdrop = value;
			}
		}

		/// <summary>
		/// Inner radii are derived from the current outer radii. For example, outer radii of 10 and
		/// 5 with a ratio of 0.4 give inner radii of 4 and 2.
		/// </summary>
		public float InnerRatio
		{
			set
			{
				this._innerRadiusX = this._outerRadiusX * value;
				this._innerRadiusY = this._outerRadiusY * value;
			}
		}

		public float AspectRatio
		{
			set
			{
				// Y radii are derived from the X radii. An outer X radius of 10 with a ratio of
				// 0.5 gives an outer Y radius of 5, and the inner Y is rescaled the same way.
				this._outerRadiusY = value * this._outerRadiusX;
				this._innerRadiusY = value * this._innerRadiusX;
			}
		}

		public PointF Center
		{
			get
			{
				return this._center;
			}
			set
			{
				this._center = value;
			}
		}

		public RectangleF OuterBounds
		{
			get
			{
				// The bounds are centered on the origin, not on Center.
				return new RectangleF(-this._outerRadiusX, -this._outerRadiusY, 2f * this._outerRadiusX, 2f * this._outerRadiusY);
			}
		}

		public RectangleF InnerBounds
		{
			get
			{
				// Returns Empty when both inner radii are zero, which is the state right after
				// construction.
				if (this._innerRadiusX == 0f && this._innerRadiusY == 0f)
				{
					return RectangleF.Empty;
				}
				return new RectangleF(-this._innerRadiusX, -this._innerRadiusY, 2f * this._innerRadiusX, 2f * this._innerRadiusY);
			}
		}

		public float StartAngle
		{
			get
			{
				return this._startAngle;
			}
		}

		public float SweepAngle
		{
			get
			{
				return this._sweepAngle;
			}
		}

		public float Weight
		{
			get
			{
				return this._weight;
			}
		}

		public EllipseShape(Line line, Backdrop backdrop, PointF center, float radiusX, float radiusY, float startAngle, float sweepAngle, float weight)
		{
			// The inner ratio starts at 0, so a new ellipse has no hole until InnerRatio is set.
			float innerRatio = 0f;
			this._line = line;
			this._backdrop = backdrop;
			this._center = center;
			this._outerRadiusX = radiusX;
			this._outerRadiusY = radiusY;
			this._innerRadiusX = this._outerRadiusX * innerRatio;
			this._innerRadiusY = this._outerRadiusY * innerRatio;
			this._startAngle = startAngle;
			this._sweepAngle = sweepAngle;
			this._weight = weight;
		}

		protected override void Render(ChartRendererBase t)
		{
			// Passes this element to DrawItems as a one-item array.
			t.DrawItems(new ChartElement[] { this });
		}
	}

	#endregion
	#region TextShape

	/// <summary>
	/// Draws a string at Position with the stored style, optional frame line and backdrop.
	/// </summary>
	internal sealed class TextShape : ChartElement
	{
		private TextStyle _textStyle;

		private PointF _point;

		private string _text;

		private Line _line;

		private Backdrop _backdrop;

		public TextStyle Style
		{
			get
			{
				return this._textStyle;
			}
			set
			{
				this._textStyle = value;
			}
		}

		public PointF Position
		{
			get
			{
				return this._point;
			}
			set
			{
				this._point = value;
			}
		}

		public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				this._text = value;
			}
		}

		public Line Line
		{
			get
			{
				return this._line;
			}
			set
			{
				this._line = value;
			}
		}

		public Backdrop Backdrop
		{
			get
			{
				return this._backdrop;
			}
			set
			{
				this._backdrop = value;
			}
		}

		protected override void Render(ChartRendererBase t)
		{
			t.DrawStyledText(this.Style, this.Position, this.Text, this.Line, this.Backdrop, true);
		}

		/// <summary>
		/// Line and Backdrop are left null unless they are set through their properties.
		/// </summary>
		public TextShape(TextStyle textStyle, PointF point, string text)
		{
			this.Style = textStyle;
			this.Position = point;
			this.Text = text;
		}
	}

	#endregion
}
