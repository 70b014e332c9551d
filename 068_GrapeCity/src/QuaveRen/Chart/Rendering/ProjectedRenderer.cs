/*
 * Projects chart geometry from 3-D space onto the 2-D canvas and draws it there. OnRecalculate
 * builds the rotation, projection and fit-to-viewport matrices. SetPoints then fixes the current
 * drawing plane, and TransformPoints maps plane coordinates through those matrices to screen
 * points. Every fill and stroke goes through that mapping, and when Opacity is non-zero it is
 * tinted with lighting factors from a ShadingBase or from per-arc sampling. Radial markers are
 * collected and painted by SectorRenderer, which splits their arcs into back and front parts.
 * Swept surfaces go through SurfaceRenderer, which cuts a curve into runs ordered by distance. The
 * matrices live in one TransformState that PushState/PopState save and restore, and code that
 * moves the plane temporarily puts it back in a finally block or inside a
 * ChartRendererBase.StateScope.
 */
using Vector = GrapeCity.QuaveRen.Chart.Rendering.OrientationKind;
using Vector22 = GrapeCity.QuaveRen.Chart.Rendering.PointVector;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Collections;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using LineJoin = GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin;

	/// <summary>
	/// 3-D projection
	/// </summary>
	internal sealed class ProjectedRenderer : ChartRendererBase
	{
		/// <summary>
		/// Groups every matrix that OnRecalculate and SetPoints write, so that PushState can save
		/// all of them with one push. SetPoints always assigns a new Matrix to ScreenTransform
		/// rather than changing the existing one, so a saved copy keeps referring to the earlier
		/// transform.
		/// </summary>
		private struct TransformState
		{
			/// <summary>
			/// Written by OnRecalculate and returned by ComputePosition.
			/// </summary>
			public Vector EyePoint;
			/// <summary>
			/// Maps a plane point (x, y, 0) into space. The rows are the first edge, the second
			/// edge, a zero row, and the origin with a trailing 1.
			/// </summary>
			public Matrix4 PlaneMatrix;
			/// <summary>
			/// Rotation of the chart box followed by the selected projection. Vectors are
			/// multiplied on the left (v * m), so the left factor of a product acts first.
			/// </summary>
			public Matrix4 ProjectionMatrix;
			/// <summary>
			/// Scales and centers projected points inside ClipBounds and flips y so that larger
			/// chart y moves up the screen.
			/// </summary>
			public Matrix4 ScreenMatrix;
			/// <summary>
			/// ProjectionMatrix * ScreenMatrix, cached so that SetPoints needs only one extra
			/// multiplication.
			/// </summary>
			public Matrix4 CombinedMatrix;
			/// <summary>
			/// 2-D affine part of PlaneMatrix * CombinedMatrix. TransformPoints uses it directly
			/// for the Identical and Orthogonal projections.
			/// </summary>
			public Matrix ScreenTransform;
		}

		/// <summary>
		/// z of the projection center whenever perspective with a positive focal length is not in
		/// effect.
		/// </summary>
		private const float FarDistance = 100000f;
		/// <summary>
		/// Number of sample points along an arc when colors are computed per point in ShadeRing and
		/// ComputeArcShading.
		/// </summary>
		private const int SegmentCount = 10;
		internal const float UnitScale = 1f;

		internal readonly static Vector UnitX = new Vector( 1f, 0f, 0f );
		internal readonly static Vector NegativeUnitZ = new Vector( 0f, 0f, -1f );

		// устанавливается в конструкторе
		private readonly GraphicsRenderer canvas;

		/// <summary>
		/// When null, DrawWithHandler records no hit areas.
		/// </summary>
		private ImageMap hitMap;
		private TransformState state;
		/// <summary>
		/// Recomputed on every OnRecalculate; the initial value only matters before the first
		/// recalculation.
		/// </summary>
		private Vector projectionCenter = Vector.kxb;

		/// <summary>
		/// These callbacks let the Shade* methods decide the lighting while the caller decides how
		/// a shape is actually filled. LineDrawer and GradientFiller receive points that are
		/// already in screen space.
		/// </summary>
		private delegate void LineDrawer( Line line, Backdrop backdrop, PointF[] path );
		private delegate void GradientFiller( PointF[] path, Color[] colors );
		private delegate void SectorDrawer( Line line, Backdrop backdrop, ArcSegment sectorArc );
		private delegate void SectorBrushFiller( Backdrop backdrop, ArcSegment arc );
		private delegate void RingDrawer( Line line, Backdrop backdrop, ArcShape ellipticSector );

		/// <summary>
		/// main is the only drawing target; every fill, stroke and text call ends on it.
		/// </summary>
		public ProjectedRenderer(GraphicsRenderer main)
		{
			this.canvas = main;
		}

		internal GraphicsRenderer Canvas
		{
			get
			{
				return canvas;
			}
		}

		internal ImageMap HitMap
		{
			get
			{
				return hitMap;
			}
			set
			{
				hitMap = value;
			}
		}

		/// <summary>
		/// Only forwards to the canvas. SectorRenderer calls it before drawing an element that
		/// carries a handler (azem).
		/// </summary>
		internal override void ResetViewport()
		{
			canvas.ReleaseResources();
		}

		/// <summary>
		/// Добавление области, обрабатывающей мышиные события.
		/// </summary>
		/// <remarks>
		/// Этот метод предназначен для использования в художниках, чтобы задавать области, реагирующие на мышиные события.
		/// </remarks>
		/// <param name="handler">элемент, обрабатывающий мышиные события</param>
		internal override void DrawWithHandler(IMouseHandler handler)
		{
			this.DrawWithHandler(handler, null);
		}

		/// <summary>
		/// Добавление области, обрабатывающей мышиные события.
		/// </summary>
		/// <remarks>
		/// Этот метод предназначен для использования в художниках, чтобы задавать области, реагирующие на мышиные события.
		/// </remarks>
		/// <param name="handler">элемент, обрабатывающий мышиные события</param>
		/// <param name="drawParams"></param>
		internal override void DrawWithHandler(IMouseHandler handler, DrawParams drawParams)
		{
			Region clip;
			RectangleF bounds;
			canvas.GetClip(out clip, out bounds);

			if (clip == null || this.hitMap == null)
				return;

			ShapeArea s = new ShapeArea();
			s.Handler = handler;
			s.Bounds = bounds;
			s.Region = clip;
			s.DrawParams = drawParams;
			if (drawParams != null && drawParams.source != null)
			{
				// The transform is cloned because Invert changes a matrix in place, and the
				// original is still the live ScreenTransform held in state.
				Matrix m = this.ScreenTransform.Clone();
				if (m.IsInvertible)
					m.Invert();
				else
					m = null;

				s.InvertedTransform = m;
			}

			hitMap.AddArea(s);
		}

		/// <summary>
		/// Measures the label on the canvas at its stored position; no 3-D projection is applied
		/// here.
		/// </summary>
		internal override ProjectedPoint Project(TextLabel label)
		{
			return canvas.GetTextBounds(label.Text, label.Position, label.Style);
		}

		protected override void DrawText(Shape2 vertical, PointF location, string text, Line line, Backdrop textBackdrop)
		{
			// Only the anchor point goes through the projection. The text is laid out flat in
			// screen space at that point, so glyphs are never foreshortened.
			PointF pt = TransformPoints( new PointF[] { location } )[0];
			TextBounds bounds = canvas.LayoutText(text, pt, vertical);
			PointF[] path = bounds.Corners;

			// The backdrop is filled before the text so that the text stays on top. The corners
			// are already screen points, so FillPolygonPath must not transform them again.
			if (textBackdrop != null)
			{
				this.FillPolygonPath(null, textBackdrop, path);
			}

			canvas.DrawText(text, vertical, pt);

			// The border is drawn last, closed, with miter joins through DrawLines.
			if (line != null)
				this.DrawLines(line, path, true, true);
		}

		protected override void SetAntiAlias(AntiAliasMode a)
		{
			canvas.SetAntiAliasMode(a);
		}

		protected override void RestoreAntiAlias()
		{
			canvas.Reset();
		}

		/// <summary>
		/// Rebuilds ProjectionMatrix, ScreenMatrix, CombinedMatrix and EyePoint from the current
		/// bar's width, height and depth, from ClipBounds and from the Left/Top/Right/Bottom view
		/// values. SetPoints multiplies by CombinedMatrix, so this must run before any plane is
		/// set.
		/// </summary>
		protected override void OnRecalculate()
		{
			Bar bar = this.CurrentBar;

			float width = bar.Width;

			bar = this.CurrentBar;

			float height = bar.Height;
			float depth = this.CurrentBar.Depth;

			float containerWidth = this.ClipBounds.Width;
			float containerHeight = this.ClipBounds.Height;

			//поворот
			Matrix4 rotationX = Matrix4.RotationX( this.Left );
			// In perspective the vertical angle is negated and the Y rotation acts first. In the
			// other projections the X rotation acts first.
			Matrix4 rotationY = Matrix4.RotationY( Projection == ProjectionType.Perspective ? -Top : Top );
			Matrix4 transform;
			if( Projection == ProjectionType.Perspective )
				transform = rotationY * rotationX;
			else
				transform = rotationX * rotationY;

			//трансформация
			transform = Matrix4.Translate( -width / 2, -height / 2, -depth / 2 ) * transform * Matrix4.Translate( width / 2, height / 2, depth / 2 );
			// The rotation is wrapped in translations to and from the box center, so the box turns
			// about its middle. scaleZ then maps z to depth - z, so with depth 10 a point at z 0
			// moves to 10 and one at z 10 moves to 0.
			Matrix4 scaleZ = Matrix4.Scale( 1f, 1f, -1f ) * Matrix4.Translate( 0, 0, depth );
			transform *= scaleZ;

			//центр проекции
			if( Projection == ProjectionType.Perspective && this.FocalLength > 0 )
			{
				Single r = ( Single )(Math.Sqrt( ( width * width + height * height + depth * depth ) / 4f ));
				this.projectionCenter = new Vector( width / 2, height / 2, r * 1.5f );
			}
			else
			{
				this.projectionCenter = new Vector( width / 2, height / 2, FarDistance );
			}

			//проекция
			Matrix4 projection;

			// Identical leaves points as they are. Orthogonal skews by Right and Bottom.
			// Perspective moves the projection center's x and y to the origin, applies TranslateZ
			// with FocalLength divided by the center's z, and moves back.
			switch( Projection )
			{
				case ProjectionType.Identical:
					projection = Matrix4.Identity;
					break;
				case ProjectionType.Orthogonal:
					projection = Matrix4.Skew( Right, Bottom );
					break;
				case ProjectionType.Perspective:
					projection = Matrix4.Translate( -this.projectionCenter.azfa, -this.projectionCenter.azfb, 0 );
					projection *= Matrix4.TranslateZ( FocalLength / this.projectionCenter.azfc );
					projection *= Matrix4.Translate( this.projectionCenter.azfa, this.projectionCenter.azfb, 0 );
					break;
				default:
					// Any other projection type stops the recalculation with an exception.
					throw new NotImplementedException( StringTable.GetString(39398) );
			}

			//максимизация
			Single borderMult;
			Matrix4 maximize;
			// Fits the box into the container, limited by whichever side is tighter, and centers
			// it on the other axis. Example: a 200×100 box in a 400×400 container has 2 > 1, so
			// borderMult is 2 and y shifts by (400 - 200) / 2 = 100.
			if( width / height > containerWidth / containerHeight )
			{
				borderMult = ( Single )(containerWidth / width);
				maximize = Matrix4.Translate( 0, ( containerHeight - height * borderMult ) / 2, 0 );
			}
			else
			{
				borderMult = ( Single )(containerHeight / height);
				maximize = Matrix4.Translate( ( containerWidth - width * borderMult ) / 2, 0, 0 );
			}

			Matrix4 scaleF = Matrix4.Scale( borderMult, borderMult, 1 );
			// Flips y and moves the origin to the bottom-left corner of ClipBounds: chart y 0
			// lands at ClipBounds.Y + containerHeight.
			Matrix4 translate = Matrix4.Scale( 1, -1, 1 ) * Matrix4.Translate( this.ClipBounds.X, this.ClipBounds.Y + containerHeight, 0 );

			// Rotation and projection are kept apart from the screen fit, because the perspective
			// path in TransformPoints and the arc solvers need projected points before screen
			// scaling.
			this.ProjectionMatrix = transform * projection;
			this.ScreenMatrix = scaleF * maximize * translate;
			this.CombinedMatrix = this.ProjectionMatrix * this.ScreenMatrix;

			// The eye vector is the projection center with its z negated; in perspective with a
			// non-zero focal length that z is also divided by FocalLength.
			Vector light = new Vector( projectionCenter.azfa, projectionCenter.azfb, -projectionCenter.azfc );
			if( this.Projection == ProjectionType.Perspective && this.FocalLength != 0 )
				light.azfc /= this.FocalLength;

			// Maps the eye vector back into model space. Perspective undoes only the rotation; the
			// other projections undo rotation and projection together.
			if( this.Projection == ProjectionType.Perspective )
				this.EyePoint = light * transform.Inverse();
			else
				this.EyePoint = light * this.ProjectionMatrix.Inverse();
		}

		internal override void SetViewport(RectangleF a)
		{
			canvas.SetClipBounds(a);
		}

		/// <summary>
		/// Сохраняет состояние объекта в стек.
		/// </summary>
		internal override void PushState(Stack a)
		{
			// Base state is pushed first and this state second. PopState therefore pops this state
			// first, and both must stay in mirror order.
			base.PushState(a);
			a.Push(state);
		}

		/// <summary>
		/// Восстанавливает состояние объекта из стека.
		/// </summary>
		internal override void PopState(Stack a)
		{
			state = (TransformState)a.Pop();

			base.PopState(a);
		}

		/// <summary>
		/// Used by GetPositions and FillArcGradient to place a point along an axis. A zero a.azez
		/// makes the result infinite or NaN, which FillArcGradient checks for.
		/// </summary>
		private static Double ProjectLength(Vector22 a, Vector22 b)
		{
			return (a.azex * b.azex + a.azey * b.azey) / a.azez;
		}

		/// <returns>true, если площадь треугольника не равна нулю</returns>
		public override bool SetPoints(Vector a, Vector b, Vector c)
		{
			base.SetPoints(a, b, c);

			// The third row is zero because plane points always have z 0; the fourth row carries
			// the origin as a translation.
			this.PlaneMatrix = new Matrix4( new float[] { b.azfa, b.azfb, b.azfc, 0, c.azfa, c.azfb, c.azfc, 0, 0, 0, 0, 0, a.azfa, a.azfb, a.azfc, 1 } );
			Matrix4 m = this.PlaneMatrix * this.CombinedMatrix;
			// Keeps M11, M12, M21, M22 and the M41/M42 translation of the full product, that is,
			// the affine map from plane to screen with the perspective terms left out.
			this.ScreenTransform = new Matrix( m.M11, m.M12, m.M21, m.M22, m.M41, m.M42 );

			// Returns false when b and c map onto one screen line, for example a plane seen
			// edge-on. The plane is still set in that case.
			return this.ScreenTransform.IsInvertible;
		}

		/// <summary>
		/// Used by ContainsTriangle and the perspective path of TransformPoints. It applies no
		/// screen scaling.
		/// </summary>
		private Vector Project(Vector a)
		{
			ProjectionType pt = Projection;

			switch(pt)
			{
				case ProjectionType.Identical:
					return a;

				case ProjectionType.Orthogonal:
				case ProjectionType.Perspective:
					return a * this.ProjectionMatrix;

				default:
					throw new NotImplementedException( StringTable.GetString(39193) );
			}
		}

		/// <summary>
		/// Returns the point stored by the last OnRecalculate.
		/// </summary>
		protected override Vector ComputePosition()
		{
			return this.EyePoint;
		}

		/// <summary>
		/// Lifts each plane point to z 0 and carries it into space through PlaneMatrix.
		/// </summary>
		private Vector[] ToSpace(PointF[] a)
		{
			Matrix4 m = PlaneMatrix;
			Vector[] result = new Vector[a.Length];
			for(int i=0; i<result.Length; i++)
			{
				float x = a[i].X;
				float y = a[i].Y;
				float z = 0;
				Vector v = new Vector(x,y,z);
				result[i] = v * m;
			}
			return result;
		}

		/// <summary>
		/// Applies the screen fit and keeps only azfa and azfb; the third coordinate is dropped.
		/// </summary>
		private PointF[] ToScreen(Vector[] a)
		{
			PointF[] result = new PointF[a.Length];
			for (int i = 0; i<result.Length; i++)
			{
				Vector m = a[i] * this.ScreenMatrix;
				result[i] = new PointF(m.azfa, m.azfb);
			}
			return result;
		}

		/// <summary>
		/// Maps plane points to screen points without changing the input array. Identical and
		/// Orthogonal use the 2-D ScreenTransform. Perspective sends each point into space, through
		/// ProjectionMatrix and then ScreenMatrix, one by one. Any other type returns an unmapped
		/// copy.
		/// </summary>
		internal PointF[] TransformPoints(PointF[] points)
		{
			PointF[] result = points.Clone() as PointF[];

			ProjectionType pt = Projection;

			switch(pt)
			{
				case ProjectionType.Identical:
				{
					ScreenTransform.TransformPoints(result);
					break;
				} //case

				case ProjectionType.Orthogonal:
				{
					ScreenTransform.TransformPoints(result);
					return result;
				} //case

				case ProjectionType.Perspective:
				{
					Vector[] tpath = ToSpace(result);
					for(int i=0; i<points.Length; i++)
						tpath[i] = this.Project( tpath[i]);

					return this.ToScreen(tpath);
				} //case

				default:
				{
					break;
				} //case
			} //switch

			return result;
		}

		/// <summary>
		/// Splits arc at the two angles from GetAngles: pieces inside [splitA, splitB) go to
		/// frontArcs and the rest to backArcs. The arc's start is in [0, 2π) and splitA may be
		/// negative, so the boundary is walked across windows up to splitA + 4π. Example: splitA 1,
		/// splitB 4 and an arc from 0.5 to 5 give back 0.5–1, front 1–4 and back 4–5.
		/// </summary>
		private void SplitArc(ArcSegment arc, ArrayList backArcs, ArrayList frontArcs)
		{
			Double splitA, splitB;
			arc.GetAngles(this, out splitA, out splitB);

			// For a full circle: if the split angles themselves span 2π, the whole ring counts as
			// back. Otherwise the ring becomes front [A, B] plus back [B, A + 2π].
			if(Math.Abs(arc.SweepAngle - Math.PI * 2) < 0.000010f)
			{
				if(Math.Abs(splitB - splitA - Math.PI * 2) < 0.000010f)
				{
					backArcs.Add( new ArcSegment(arc, splitA, splitB) );
					return;
				}

				frontArcs.Add( new ArcSegment(arc, splitA, splitB) );
				backArcs.Add( new ArcSegment(arc, splitB, splitA + Math.PI * 2) );
				return;
			}

			Double pos = arc.StartAngle;
			Double end = arc.EndAngle;

			// Each window either swallows the rest of the arc and returns, or cuts a piece at its
			// boundary and moves pos forward.
			if(pos < splitA)
			{
				if(end <= splitA)
				{
					backArcs.Add(new ArcSegment(arc, pos, end));
					return;
				}

				backArcs.Add(new ArcSegment(arc, pos, splitA));
				pos = splitA;
			}

			if(pos < splitB)
			{
				if(end <= splitB)
				{
					frontArcs.Add(new ArcSegment(arc, pos, end));
					return;
				}

				frontArcs.Add(new ArcSegment(arc, pos, splitB));
				pos = splitB;
			}

			if(pos < splitA + Math.PI * 2)
			{
				if(end <= splitA + Math.PI * 2)
				{
					backArcs.Add(new ArcSegment(arc, pos, end));
					return;
				}

				backArcs.Add(new ArcSegment(arc, pos, splitA + Math.PI * 2));
				pos = splitA + Math.PI * 2;
			}

			if(pos < splitB + Math.PI * 2)
			{
				if(end <= splitB + Math.PI * 2)
				{
					frontArcs.Add(new ArcSegment(arc, pos, end));
					return;
				}

				frontArcs.Add(new ArcSegment(arc, pos, splitB + Math.PI * 2));
				pos = splitB + Math.PI * 2;
			}

			if(pos < splitA + Math.PI * 4)
			{
				if(end <= splitA + Math.PI * 4)
				{
					backArcs.Add(new ArcSegment(arc, pos, end));
					return;
				}

				backArcs.Add(new ArcSegment(arc, pos, splitA + Math.PI * 4));
				return;
			}

			// Reached only when the arc ends beyond splitA + 4π.
			throw new NotImplementedException( StringTable.GetString(39244) );
		}

		/// <exception cref="System.ArgumentNullException">недостаточно данных</exception>
		private Matrix GetTextureMatrix(Backdrop a)
		{
			if(a == null)
				throw new ArgumentNullException( StringTable.GetString(39573) );

			Matrix result = null;

			ProjectionType pt = Projection;
			if(pt == ProjectionType.Perspective)
			{
				RectangleF bounds = a.PictureBounds;
				PointF loc = bounds.Location;
				PointF[] path = new PointF[]
					{
						loc,
						new PointF( loc.X + bounds.Width, loc.Y ),
						new PointF( loc.X + bounds.Width, loc.Y + bounds.Height ),
						new PointF( loc.X, loc.Y + bounds.Height )
					};

				// path now holds the projected corners in the order top-left, top-right,
				// bottom-right, bottom-left; sides 1 and 3 are the edges that leave corner 0.
				path = this.TransformPoints(path);
				Vector22 p0 = (Vector22)path[0];
				Vector22 sidePoint1 = (Vector22)path[1] - p0;
				Vector22 sidePoint2 = (Vector22)path[2] - p0;
				Vector22 sidePoint3 = (Vector22)path[3] - p0;

				// det2 is always -det. Either one being zero means the two projected edges are
				// parallel, and no affine fit exists.
				Single det = sidePoint1.azex * sidePoint3.azey - sidePoint1.azey * sidePoint3.azex;
				Single det2 = sidePoint3.azex * sidePoint1.azey - sidePoint3.azey * sidePoint1.azex;
				if(det == 0 || det2 == 0)
					return new Matrix();

				// Uses Cramer's rule to solve side2 = α·side1 + β·side3: point10mult is α and
				// point10mult2 is β. A projected parallelogram gives α = β = 1.
				Single point10mult = ( sidePoint2.azex * sidePoint3.azey
					- sidePoint2.azey * sidePoint3.azex ) / det;
				Single point10mult2 = ( sidePoint2.azex * sidePoint1.azey
					- sidePoint2.azey * sidePoint1.azex ) / det2;

				Vector22 point01 = (Double)point10mult*sidePoint1;
				Vector22 point10 = (Double)point10mult2*sidePoint3;

				// For each edge, keeps whichever of the edge itself and the far corner's share
				// along it has the larger azez, so the texture spans that extent.
				Vector22 normalAxis = sidePoint1.azez >= point01.azez ? sidePoint1 : point01;
				Vector22 normalAxis2 = sidePoint3.azez >= point10.azez ? sidePoint3 : point10;

				normalAxis += p0;
				normalAxis2 += p0;

				// izom holds the source corners (top-right, bottom-left, top-left) and tex the
				// chosen screen points as homogeneous rows. For a row vector, multiplying by the
				// inverse of izom and then by tex sends each source corner to its row in tex. tex
				// is built next.
				Matrix4 izom = new Matrix4(new float[] {
					loc.X + bounds.Width,
					loc.Y,
					1,
					0,

					loc.X,
					loc.Y + bounds.Height,
					1,
					0,

					loc.X,
					loc.Y,
					1,
					0,

					0,
					0,
					0,
					1 } );

				//проекция текстуры
				Matrix4 tex = new Matrix4(new float[] {
					normalAxis.azex,
					normalAxis.azey,
					1,
					0,

					normalAxis2.azex,
					normalAxis2.azey,
					1,
					0,

					p0.azex,
					p0.azey,
					1,
					0,

					0,
					0,
					0,
					1 } );

				// If inverting izom or building the matrix fails, the identity is used instead.
				try
				{
					Matrix4 proj = izom.Inverse() * tex;

					// The translation is taken from the third row because the homogeneous 1 sits
					// in the third column of these matrices.
					result = new Matrix( proj.M11, proj.M12, proj.M21, proj.M22, proj.M31, proj.M32 );
				}
				catch
				{
					result = new Matrix();
				}
			}
			else
			{
				result = this.ScreenTransform;
			}

			return result;
		}

		/// <summary>
		/// Draws each item at once, except radial markers, which are held back and then drawn
		/// together by one SectorRenderer so their arcs can be ordered against each other.
		/// </summary>
		protected override void AddRange(ICollection vav)
		{
			ArrayList blts = new ArrayList();
			foreach(ChartItem va in vav)
			{
				RadialMarker bolt = va as RadialMarker;
				if(bolt != null)
					blts.Add( bolt );
				else
					va.Draw( this );
			}

			if(blts.Count > 0)
			{
				SectorRenderer daves = new SectorRenderer( this );
				daves.DrawSectors( blts );
			}
		}

		#region family of DrawPolyline methods

		/// <summary>
		/// Round joins are the default for polylines.
		/// </summary>
		protected override void DrawPolyline(Line line, PointF[] path, bool close, Boolean roundCaps)
		{
			this.DrawPolyline(line, path, close, roundCaps, LineJoin.Round);
		}

		/// <summary>
		/// A null line draws nothing. Otherwise points are mapped to screen before stroking.
		/// </summary>
		protected override void DrawPolyline(Line line, PointF[] path, bool close, Boolean roundCaps, LineJoin join)
		{
			if(line == null)
				return;

			PointF[] tpath = this.TransformPoints(path);
			StrokeLines(line, tpath, close, roundCaps, join);
		}

		/// <summary>
		/// GDI+ builds the ellipse as Bezier control points. Only those control points are
		/// projected, and the curve is then rebuilt from them.
		/// </summary>
		protected override void DrawMarker(Line line, PointF center, Single xRadius, Single yRadius)
		{
			if(line == null)
				return;

			GraphicsPath gp = new GraphicsPath();
			gp.AddEllipse(
				center.X-xRadius,
				center.Y-yRadius,
				2*xRadius,
				2*yRadius);

			// The control points are projected the same way as in DrawMarker.
			PointF[] tpath = this.TransformPoints(gp.PathPoints);
			gp.Reset();
			gp.AddBeziers( tpath );

			this.DrawGraphicsPath(line, null, gp);
		}

		/// <summary>
		/// Turns the cardinal curve into Beziers first, so only its control points need projecting.
		/// A null line is handled by DrawGraphicsPath.
		/// </summary>
		protected override void DrawSegments(Line line, Single tension, PointF[] path)
		{
			GraphicsPath gp = new GraphicsPath();
			gp.AddCurve(path, tension);

			PointF[] tpath = this.TransformPoints(gp.PathPoints);
			gp.Reset();
			gp.AddBeziers( tpath );

			this.DrawGraphicsPath(line, null, gp);
		}

		#endregion

		#region family of FillGradientOval methods

		/// <summary>
		/// Transparent backdrops are skipped entirely. The shading helper is built only when
		/// Opacity is non-zero; with zero Opacity, ShadePolygon returns before touching it.
		/// </summary>
		protected override void FillBackdropPolygon(Line line, Backdrop backdrop, PointF[] path)
		{
			if(backdrop.GraphicsBackdropStyle == BackdropStyle.Transparent)
				return;

			PlaneShading sz = null;
			if(base.Opacity != 0)
			{
				sz = new PlaneShading(this, BasePoint, base.FirstEdge, base.SecondEdge);
			}

			ShadePolygon(line, backdrop, path, this.FillPolygonPath, this.FillGradientPolygon, sz);
		}

		/// <summary>
		/// Builds the 3-D arc band, splits it at the view's split angles, and shades the front
		/// pieces before the back pieces.
		/// </summary>
		protected override void FillGradientRect(Line line, Backdrop backdrop,
			PointF center, RectangleF outerEllipse, Single depth, Single startAngle, Single sweepAngle, Single ratio)
		{
			ArcSegment aar = new ArcSegment(center, outerEllipse, depth, ratio, startAngle, startAngle + sweepAngle);

			ArrayList backArcs = new ArrayList();
			ArrayList frontArcs = new ArrayList();
			this.SplitArc(aar, backArcs, frontArcs);

			foreach(ArcSegment front in frontArcs)
				this.ShadeArc(line, backdrop, front, this.DrawArcSegment, this.FillArcGradient);

			foreach(ArcSegment back in backArcs)
				this.ShadeArc(line, backdrop, back, this.DrawArcSegment, this.FillArcGradient);
		}

		protected override void FillGradientOval(Line line, Backdrop backdrop,
			PointF origin, Single innerXRadius, Single innerYRadius,
			Single outerXRadius, Single outerYRadius,
			Single startAngle, Single sweepAngle)
		{
			// Returns early when there is neither a visible fill nor a visible line.
			if ((backdrop == null || backdrop.GraphicsBackdropStyle == BackdropStyle.Transparent)
				&& (line == null || line.Style == LineStyle.None))
				return;

			ArcShape eSector = new ArcShape(origin, innerXRadius, innerYRadius, outerXRadius, outerYRadius, startAngle, sweepAngle);

			PlaneShading sz = null;
			if(base.Opacity != 0)
				sz = new PlaneShading(this, BasePoint, base.FirstEdge, base.SecondEdge);

			this.ShadeRing(line, backdrop, eSector, this.DrawArcShape, sz);
		}

		/// <summary>
		/// SurfaceRenderer captures the current plane when it is constructed, so the plane must be
		/// set before this call.
		/// </summary>
		protected override void DrawBackdropPath(Line line, Backdrop backdrop, Single depth, Single tension, PointF[] path)
		{
			SurfaceRenderer ssy = new SurfaceRenderer( this );
			ssy.DrawSurface(line, backdrop, tension, depth, path);
		}

		#endregion

		/// <summary>
		/// Maps path to screen, then picks one of three ways to paint. With Opacity 0 the shape is
		/// drawn unlit. When IsVisible is true a single lighting factor covers the whole polygon.
		/// Otherwise a factor is computed at every vertex and painted as a path gradient.
		/// </summary>
		private void ShadePolygon(Line line, Backdrop backdrop, PointF[] path, LineDrawer engine, GradientFiller gradientEngine, ShadingBase gb)
		{
			PointF[] tpath = this.TransformPoints(path);

			//геометрия
			if(base.Opacity == 0)
			{
				engine(line, backdrop, tpath);
				return;
			}

			//цвет
			Boolean lum = IsVisible;

			//обычный равномерный путь
			if(lum)
			{
				// Solid and pattern colors are scaled by the factor. Other styles are drawn as
				// they are and then covered with a translucent black layer, or a transparent one
				// for pictures.
				Single porder1 = gb.GetStaticFactor();

				if(backdrop.GraphicsBackdropStyle == BackdropStyle.Solid)
				{
					// Works on a clone so that the caller's backdrop keeps its colors.
					Backdrop newBackdrop = backdrop.Clone() as Backdrop;
					newBackdrop.GraphicsColor1 = ShadingBase.ScaleColor(newBackdrop.GraphicsColor1, porder1);
					engine(line, newBackdrop, tpath);
					return;
				}

				if(backdrop.GraphicsBackdropStyle == BackdropStyle.Pattern)
				{
					Backdrop newBackdrop = backdrop.Clone() as Backdrop;
					newBackdrop.GraphicsColor1 = ShadingBase.ScaleColor(newBackdrop.GraphicsColor1, porder1);
					newBackdrop.GraphicsColor2 = ShadingBase.ScaleColor(newBackdrop.GraphicsColor2, porder1);
					engine(line, newBackdrop, tpath);
					return;
				}

				engine(line, backdrop, tpath);
				// FactorToGray makes black more opaque as the factor falls, which darkens the
				// layer drawn underneath.
				Backdrop backdrop2 = new Backdrop( backdrop.GraphicsBackdropStyle == BackdropStyle.Picture? Color.Transparent : ShadingBase.FactorToGray(porder1) );
				engine(line, backdrop2, tpath);
				return;
			}

			// Factors are taken at the plane coordinates (path), not at the screen points, because
			// PlaneShading measures in plane units.
			Single[] pYorders = new Single[ path.Length ];
			for (Int32 i = 0; i < path.Length; i++)
				pYorders[i] = gb.GetFactorAt( path[i] );

			Color[] lights = new Color[pYorders.Length];
			for(int i=0; i<pYorders.Length; i++)
			{
				if(backdrop.GraphicsBackdropStyle != BackdropStyle.Solid)
					lights[i] = ShadingBase.FactorToGray(pYorders[i]);
				else
					lights[i] = ShadingBase.ScaleColor(backdrop.GraphicsColor1, pYorders[i]);
			}

			// A solid fill is painted by the gradient alone. Other styles are drawn first and then
			// overlaid by the gray gradient.
			if(backdrop.GraphicsBackdropStyle != BackdropStyle.Solid)
				engine(line, backdrop, tpath);

			gradientEngine(tpath, lights);
		}

		/// <summary>
		/// With Opacity 0 only the geometry is drawn. A solid backdrop is painted by the gradient
		/// filler alone, so its outline is not drawn on this path. Other styles are drawn and then
		/// overlaid.
		/// </summary>
		private void ShadeArc(Line line, Backdrop backdrop, ArcSegment xarc, SectorDrawer engine, SectorBrushFiller gradientEngine)
		{
			//геометрия
			if(base.Opacity == 0)
			{
				engine(line, backdrop, xarc);
				return;
			}

			if(backdrop.GraphicsBackdropStyle == BackdropStyle.Solid)
			{
				gradientEngine(backdrop, xarc);
				return;
			}

			engine(line, backdrop, xarc);
			gradientEngine(backdrop, xarc);
		}

		/// <summary>
		/// Lights a flat ring sector the same way ShadePolygon lights a polygon: unlit, uniformly
		/// lit, or with per-point colors through a PathGradientBrush.
		/// </summary>
		private void ShadeRing(Line line, Backdrop backdrop, ArcShape ellipticSector, RingDrawer engine, ShadingBase gb)
		{
			//геометрия
			if(base.Opacity == 0)
			{
				engine(line, backdrop, ellipticSector);
				return;
			}

			//обычный равномерный путь
			if(IsVisible)
			{
				// Non-solid styles get a translucent black overlay, drawn with both a line and a
				// fill of that color. Solid styles are redrawn in the scaled color, and a missing
				// line defaults to that color.
				Single porder = gb.GetStaticFactor();

				if(backdrop.GraphicsBackdropStyle != BackdropStyle.Solid)
				{
					engine(line, backdrop, ellipticSector);

					Color lit = ShadingBase.FactorToGray(porder);

					Line ll = new Line(lit);

					Backdrop b2 = new Backdrop(lit);
					engine(ll, b2, ellipticSector);

					return;
				}

				Color color = ShadingBase.ScaleColor(backdrop.GraphicsColor1, porder);

				Line l2 = line == null? new Line(color) : line;
				Backdrop solid = new Backdrop(color);
				engine(l2, solid, ellipticSector);

				return;
			}

			// Per-point case. With 10 samples, step = sweep / 9 gives 9 chords across the sweep.
			Boolean fullCircle = Math.Abs(ellipticSector.SweepAngle - Math.PI * 2) < 0.001;
			Single step = ellipticSector.SweepAngle / 9f;

			// Dividing by cos(step/2) puts the chord midpoints on the radius, so the polygon
			// encloses the curve. For a full circle, step ≈ 0.698 and radius 100 becomes about
			// 106.4.
			Single outerRadius = (Single)( Math.Max(ellipticSector.OuterRadiusX, ellipticSector.OuterRadiusY) / Math.Cos(step / 2f) );
			Single innerRadius = (Single)( Math.Min(ellipticSector.InnerRadiusX, ellipticSector.InnerRadiusY) / Math.Cos(step / 2f) );

			PointF center = this.TransformPoints( new PointF[] { ellipticSector.Center } )[0];

			PointF[] outerPath = new PointF[SegmentCount];
			PointF[] innerPath = new PointF[SegmentCount];
			for(int k=0; k<SegmentCount; k++)
			{
				Single cost = (Single)Math.Cos(ellipticSector.StartAngle + k * step);
				Single sint = (Single)Math.Sin(ellipticSector.StartAngle + k * step);

				outerPath[k] = new PointF( ellipticSector.Center.X + outerRadius * cost, ellipticSector.Center.Y + outerRadius * sint );
				if(!fullCircle)
					innerPath[k] = new PointF( ellipticSector.Center.X + innerRadius * cost, ellipticSector.Center.Y + innerRadius * sint );
			}

			// The inner samples are reversed so that outer and inner together form one closed
			// outline.
			if(!fullCircle)
				Array.Reverse(innerPath);

			// The color array follows the outline: outer samples first, then the reversed inner
			// samples. A full circle has no inner samples.
			int count = fullCircle ? SegmentCount : 2 * SegmentCount;
			Color[] colors = new Color[count];
			for(int i=0; i<count; i++)
			{
				Single factor;
				if(i < SegmentCount)
					factor = gb.GetFactorAt( outerPath[i] );
				else
					factor = gb.GetFactorAt( innerPath[i - SegmentCount] );

				if(backdrop.GraphicsBackdropStyle != BackdropStyle.Solid)
					colors[i] = ShadingBase.FactorToGray(factor);
				else
					colors[i] = ShadingBase.ScaleColor(backdrop.GraphicsColor1, factor);
			}

			GraphicsPath apath = new GraphicsPath();
			apath.AddLines( TransformPoints(outerPath) );
			if(!fullCircle)
				apath.AddLines( TransformPoints(innerPath) );
			apath.CloseAllFigures();

			// Any failure while building the brush or filling leaves the sector unpainted.
			try
			{
				PathGradientBrush pgb = new PathGradientBrush(apath);
				if(fullCircle)
				{
					// A full circle takes its center color from the factor at the ring's center
					// point.
					Single centerFactor = gb.GetFactorAt( ellipticSector.Center );
					pgb.CenterPoint = center;
					if(backdrop.GraphicsBackdropStyle != BackdropStyle.Solid)
						pgb.CenterColor = ShadingBase.FactorToGray(centerFactor);
					else
						pgb.CenterColor = ShadingBase.ScaleColor(backdrop.GraphicsColor1, centerFactor);
				}
				else
				{
					// A partial sector uses the average surround color at its center.
					pgb.CenterColor = GeometryHelpers.AverageColor(colors);
				}

				pgb.SurroundColors = colors;

				// The gradient polygon only supplies colors; the fill is clipped to the sector's
				// real path.
				GraphicsPath shape = ellipticSector.CreatePath(this);
				using (shape)
				{
					if (pgb != null)
						canvas.FillPath(pgb, shape);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// path is already in screen space. Solid and pattern backdrops use a plain brush; other
		/// styles get a brush placed with GetTextureMatrix. Brushes and pens are disposed after
		/// use.
		/// </summary>
		private void DrawGraphicsPath(Line line, Backdrop backdrop, GraphicsPath path)
		{
			if(backdrop != null)
			{
				Brush ke = backdrop.GraphicsBackdropStyle == BackdropStyle.Solid || backdrop.GraphicsBackdropStyle == BackdropStyle.Pattern?
					GraphicsRenderer.CreateBrush(backdrop) : GraphicsRenderer.CreateBrushWithTransform( backdrop, GetTextureMatrix(backdrop) );

				if(ke != null)
				{
					using(ke)
						canvas.FillPath(ke, path);
				}
			}

			if(line != null)
			{
				Pen gg = GraphicsRenderer.CreateLinePen(line);
				if(gg != null)
				{
					using(gg)
						canvas.DrawPath(gg, path);
				}
			}
		}

		/// <summary>
		/// Miter joins; used for text borders and surface edges.
		/// </summary>
		private void DrawLines(Line line, PointF[] path, Boolean doClose, Boolean rounded)
		{
			this.StrokeLines(line, path, doClose, rounded, LineJoin.Miter);
		}

		/// <summary>
		/// Returns without drawing when line is null or no pen can be created from it.
		/// </summary>
		private void StrokeLines(Line line, PointF[] path, Boolean doClose, Boolean rounded, LineJoin join)
		{
			if (line == null)
				return;

			Pen sourcePen = GraphicsRenderer.CreateLinePen(line);

			if (sourcePen == null)
				return;

			ApplyLineJoin(sourcePen, join);

			using (sourcePen)
				canvas.DrawPolyline(sourcePen, path, doClose, rounded);
		}

		/// <summary>
		/// Values not listed here leave the pen's join unchanged.
		/// </summary>
		private static void ApplyLineJoin(Pen sourcePen, LineJoin join)
		{
			switch (join)
			{
				case LineJoin.Bevel:
					sourcePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
					break;

				case LineJoin.Miter:
					sourcePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
					break;

				case LineJoin.MiterClipped:
					sourcePen.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
					break;

				case LineJoin.Round:
					sourcePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
					break;
			}
		}

		/// <summary>
		/// Fills and outlines screen-space points. The outline is always closed and never uses
		/// round caps.
		/// </summary>
		private void FillPolygonPath(Line line, Backdrop backdrop, PointF[] path)
		{
			if(backdrop != null)
			{
				Brush ke = backdrop.GraphicsBackdropStyle == BackdropStyle.Solid || backdrop.GraphicsBackdropStyle == BackdropStyle.Pattern?
					GraphicsRenderer.CreateBrush(backdrop) : GraphicsRenderer.CreateBrushWithTransform( backdrop, GetTextureMatrix(backdrop) );

				if(ke != null)
				{
					using(ke)
						canvas.FillPolygon(ke, path);
				}
			}

			if(line != null)
			{
				Pen gg = GraphicsRenderer.CreateLinePen(line);
				if(gg != null)
				{
					// A null line or a failed pen skips the outline.
					using(gg)
						canvas.DrawPolyline(gg, path, true, false);
				}
			}
		}

		/// <summary>
		/// CreatePath projects the arc band through the current plane, so the plane must still be
		/// the band's base plane.
		/// </summary>
		private void DrawArcSegment(Line line, Backdrop backdrop, ArcSegment davitArc)
		{
			using(GraphicsPath gp = davitArc.CreatePath(this))
			{
				if(gp == null)
					return;

				if(backdrop != null)
				{
					Brush ke = backdrop.GraphicsBackdropStyle == BackdropStyle.Solid || backdrop.GraphicsBackdropStyle == BackdropStyle.Pattern?
						GraphicsRenderer.CreateBrush(backdrop) : GraphicsRenderer.CreateBrushWithTransform( backdrop, GetTextureMatrix(backdrop) );

					if(ke != null)
					{
						using(ke)
							canvas.FillPath(ke, gp);
					}
				}

				if(line != null)
				{
					Pen gg = GraphicsRenderer.CreateLinePen(line);
					if(gg != null)
					{
						using(gg)
							canvas.DrawPath(gg, gp);
					}
				}
			}
		}

		/// <summary>
		/// CreatePath throws for outer radii that are not positive.
		/// </summary>
		private void DrawArcShape(Line line, Backdrop backdrop, ArcShape ellipticSector)
		{
			using(GraphicsPath gp = ellipticSector.CreatePath(this))
			{
				if(gp == null)
					return;

				if(backdrop != null)
				{
					Brush ke = backdrop.GraphicsBackdropStyle == BackdropStyle.Solid || backdrop.GraphicsBackdropStyle == BackdropStyle.Pattern?
						GraphicsRenderer.CreateBrush(backdrop) : GraphicsRenderer.CreateBrushWithTransform( backdrop, GetTextureMatrix(backdrop) );

					if(ke != null)
					{
						using(ke)
							canvas.FillPath(ke, gp);
					}
				}

				if(line != null)
				{
					Pen gg = GraphicsRenderer.CreateLinePen(line);
					if(gg != null)
					{
						using(gg)
							canvas.DrawPath(gg, gp);
					}
				}
			}
		}

		/// <summary>
		/// Fills a polygon with a gradient from per-vertex colors around an average center color.
		/// Any failure leaves it unpainted.
		/// </summary>
		private void FillGradientPolygon(PointF[] path, Color[] colors)
		{
			using(GraphicsPath apath = new GraphicsPath())
			{
				apath.AddPolygon(path);

				try
				{
					using(PathGradientBrush pgb = new PathGradientBrush(apath))
					{
						pgb.CenterColor = GeometryHelpers.AverageColor( colors );
						pgb.SurroundColors = colors;

						if (pgb != null)
							canvas.FillPolygon(pgb, path);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Paints a lit curved side: a cylinder band when ratio is 1, otherwise a cone side. apex
		/// is the height where the side lines meet; depth 10 with ratio 0.5 gives 20. For a
		/// cylinder it is simply depth.
		/// </summary>
		private void FillArcGradient(Backdrop backdrop, ArcSegment arc)
		{
			Vector origin = BasePoint;
			Vector xAxis = base.FirstEdge;
			Vector yAxis = base.SecondEdge;
			Vector normal = base.Normal;

			float ratio = arc.Ratio;
			float depth = arc.Depth;
			float apex = ratio == 1f ? depth : depth / (1f - ratio);

			PointF[] centerPath = new PointF[] { arc.Center };
			PointF baseCenter = this.TransformPoints(centerPath)[0];
			// Moves the plane up to the apex, projects the arc center, and moves the plane back to
			// the base, so later projections use the base plane again.
			this.SetPoints(origin + normal * apex, xAxis, yAxis);
			PointF apexCenter = this.TransformPoints(centerPath)[0];
			this.SetPoints(origin, xAxis, yAxis);

			// Nothing is painted unless Opacity is positive; the plane has already been restored
			// by this point.
			if(!(base.Opacity > 0))
				return;

			PointF[] points;
			float[] factors;
			this.ComputeArcShading(arc, out points, out factors);

			Color[] colors = new Color[factors.Length];
			for(int i=0; i<factors.Length; i++)
				colors[i] = backdrop.GraphicsBackdropStyle == BackdropStyle.Solid ? ShadingBase.ScaleColor(backdrop.GraphicsColor1, factors[i]) : ShadingBase.FactorToGray(factors[i]);

			Brush brush = null;
			// Cylinder: a linear gradient over a dom × depth rectangle, laid onto the side through
			// a texture matrix built on a temporary plane. That plane runs from the first sample
			// along the chord to the last sample and up the normal.
			if(ratio == 1f)
			{
				RectangleF bounds;
				Matrix texture;
				try
				{
					Vector converted = origin + xAxis * points[0].X + yAxis * points[0].Y;
					Vector ygr = xAxis * ( points[points.Length-1].X - points[0].X ) + yAxis * ( points[points.Length-1].Y - points[0].Y );
					Single dom = ygr.azfd;
					ygr /= dom;

					Backdrop localBackdrop = backdrop.Clone() as Backdrop;
					bounds = new RectangleF(0, 0, dom, depth);
					localBackdrop.FitToRectangle( bounds );

					this.SetPoints( converted, ygr, normal );
					texture = this.GetTextureMatrix( localBackdrop );
				}
				finally
				{
					this.SetPoints( origin, xAxis, yAxis );
				}

				points = this.TransformPoints(points);
				int last = points.Length - 1;
				float[] positions = new float[points.Length];
				// axis is built from the screen vector that runs from the base center to the apex
				// center.
				Vector22 axis = !(new Vector22(apexCenter) - new Vector22(baseCenter));
				bool valid = true;
				// Each sample's position along axis, measured from the first sample, is divided by
				// the last sample's, so the first maps to 0 and the last to 1. A zero or NaN last
				// value falls back to a solid brush.
				for(int i=last; i>=0; i--)
				{
					positions[i] = Convert.ToSingle(ProjectLength(axis, new Vector22(points[i]) - new Vector22(points[0])));
					if(positions[last] == 0f || Single.IsNaN(positions[last]))
					{
						valid = false;
						break;
					}

					if(i != last)
						positions[i] /= positions[last];
				}
				positions[last] = 1f;

				// bounds is empty only when dom and depth give a zero-size rectangle.
				if(valid && bounds != RectangleF.Empty)
				{
					try
					{
						ColorBlend cb = new ColorBlend(colors.Length);
						cb.Colors = colors;
						cb.Positions = positions;

						LinearGradientBrush lgb = new LinearGradientBrush( bounds, colors[0],
							colors[ colors.Length - 1 ], LinearGradientMode.Horizontal );
						lgb.InterpolationColors = cb;
						// TileFlipXY mirrors the gradient outside bounds instead of repeating a
						// hard seam.
						lgb.WrapMode = WrapMode.TileFlipXY;
						if(texture.IsInvertible)
							lgb.MultiplyTransform( texture, MatrixOrder.Append );

						brush = lgb;
					}
					catch(Exception)
					{
					}
				}
				else
				{
					brush = new SolidBrush(colors[0]);
				}
			}
			else
			{
				// Cone: a path gradient around the projected samples with the apex as its center
				// point.
				GraphicsPath shape = new GraphicsPath();
				shape.AddLines(this.TransformPoints(points));
				shape.AddLine(shape.GetLastPoint(), apexCenter);
				shape.CloseAllFigures();

				try
				{
					Blend blend = new Blend(2);
					blend.Positions[0] = 0f;
					blend.Positions[1] = 1f;
					blend.Factors[0] = 1f;
					blend.Factors[1] = 1f;

					brush = new PathGradientBrush(shape)
					{
						Blend = blend,
						CenterPoint = apexCenter,
						CenterColor = GeometryHelpers.AverageColor(colors),
						SurroundColors = colors,
						WrapMode = WrapMode.TileFlipXY
					};
				}
				catch
				{
				}
			}

			if(brush == null)
				return;

			using(brush)
			{
				// The brush fills the band's actual outline; the samples only define the colors.
				using(GraphicsPath arcPath = arc.CreatePath(this))
					canvas.FillPath(brush, arcPath);
			}
		}

		/// <summary>
		/// Samples count points on the ellipse: 2 when the sweep is under 0.1 rad, otherwise 10.
		/// For each point it computes a lighting factor from a surface normal and a light vector.
		/// Points are pushed out by 1/cos(step/2) when ratio &lt; 1, as in ShadeRing; the normals
		/// use the unscaled points.
		/// </summary>
		private void ComputeArcShading(ArcSegment arc, out PointF[] points, out float[] factors)
		{
			float radiusX = arc.RadiusX;
			float radiusY = arc.RadiusY;
			double start = arc.StartAngle;
			double sweep = arc.SweepAngle;
			float ratio = arc.Ratio;

			// count is at least 2, so the step division never divides by zero.
			int count = sweep < 0.1 ? 2 : SegmentCount;
			points = new PointF[count];
			factors = new float[count];

			// For a cone the normal tilts along Normal by lift = (1 - ratio)·r²/depth. Radii 10
			// and 10, ratio 0.5 and depth 10 give 0.5·100/10 = 5.
			float lift = 0f;
			if(ratio != 1f)
			{
				float radius = (radiusX + radiusY) / 2f;
				lift = (1f - ratio) * radius * radius / arc.Depth;
			}

			float step = (float)(sweep / (count - 1));
			float scale = ratio < 1f ? (float)Math.Cos(step / 2f) : 1f;

			for(int i=0; i<count; i++)
			{
				PointF p = new PointF((float)(radiusX * Math.Cos(start + i * step)), (float)(radiusY * Math.Sin(start + i * step)));
				points[i] = new PointF(p.X / scale, p.Y / scale);

				Vector normal = base.FirstEdge * p.X + base.SecondEdge * p.Y + base.Normal * lift;
				normal /= normal.azfd;
				// Inner surfaces and mirrored views flip the normal; applying both flips cancels
				// out.
				if(!arc.Outward)
					normal = -normal;
				if(base.IsMirrored)
					normal = -normal;

				Vector light;
				// With IsVisible, one camera direction lights every point. Otherwise each point
				// gets its own vector to CameraPosition.
				if(IsVisible)
				{
					light = base.CameraDirection;
				}
				else
				{
					Vector surface = BasePoint + base.FirstEdge * (arc.Center.X + p.X) + base.SecondEdge * (arc.Center.Y + p.Y);
					light = base.CameraPosition - surface;
					light /= light.azfd;
				}

				factors[i] = ShadingBase.ComputeFactor(light, normal, base.Opacity);
			}
		}

		/// <summary>
		/// Builds b so that its component-wise product sum with a is zero. When a.azfa and a.azfb
		/// are both zero, the azfb/azfc pair is used instead so that b is not zero for a non-zero
		/// a. The result is the triangle test on BasePoint with b and a ^ b.
		/// </summary>
		protected override bool ContainsPoint(Vector a)
		{
			Vector b;
			if(a.azfa == 0 && a.azfb == 0)
				b = new Vector(0, a.azfc, -a.azfb);
			else
				b = new Vector(a.azfb, -a.azfa, 0);

			Vector c = a ^ b;
			return ContainsTriangle(BasePoint, b, c);
		}

		/// <summary>
		/// Projects the triangle's corner and both edge ends, then tests the azfc of u ^ v.
		/// Swapping b and c flips the result except when the projected triangle is degenerate.
		/// </summary>
		protected override bool ContainsTriangle(Vector a, Vector b, Vector c)
		{
			Vector p = Project(a);
			Vector u = Project(a + b) - p;
			Vector v = Project(a + c) - p;
			Vector n = u ^ v;
			return n.azfc >= 0;
		}

		#region instance properties


			/// <summary>
			/// These properties only wrap the fields of state, so PushState/PopState save and
			/// restore everything they expose.
			/// </summary>
			internal Matrix4 PlaneMatrix
			{
				get
				{
					return state.PlaneMatrix;
				}
				set
				{
					state.PlaneMatrix = value;
				}
			}

			internal Matrix4 ProjectionMatrix
			{
				get
				{
					return state.ProjectionMatrix;
				}
				set
				{
					state.ProjectionMatrix = value;
				}
			}

			private Vector EyePoint
			{
				get
				{
					return state.EyePoint;
				}
				set
				{
					state.EyePoint = value;
				}
			}

			private Matrix4 ScreenMatrix
			{
				get
				{
					return state.ScreenMatrix;
				}
				set
				{
					state.ScreenMatrix = value;
				}
			}

			private Matrix4 CombinedMatrix
			{
				get
				{
					return state.CombinedMatrix;
				}
				set
				{
					state.CombinedMatrix = value;
				}
			}

			private Matrix ScreenTransform
			{
				get
				{
					return state.ScreenTransform;
				}
				set
				{
					state.ScreenTransform = value;
				}
			}

		#endregion

		/// <summary>
		/// Lighting math shared by polygon, ring and arc shading. A factor of 1 leaves a color
		/// unchanged; lower values darken it.
		/// </summary>
		private abstract class ShadingBase
		{
			public abstract Single GetStaticFactor();

			public abstract Single GetFactorAt(PointF p);

			/// <summary>
			/// m is bz * ax, clamped below at 0. The result is 1 + percent·(m - 1), so percent 0
			/// always gives 1 and percent 1 gives m. Example: m 0.6 with percent 0.5 gives 0.8, and
			/// a negative m gives 1 - percent.
			/// </summary>
			public static Single ComputeFactor(Vector ax, Vector bz, Single percent)
			{
				Single m = bz * ax;
				return 1 + percent * ( (m < 0 ? 0 : m) - 1 );
			}

			/// <summary>
			/// Black whose alpha is min(256·(1 - f), 255): f 1 gives transparent, f 0.5 gives alpha
			/// 128, and f 0 is clamped to 255. NaN is treated as 0.
			/// </summary>
			public static Color FactorToGray(Single porder)
			{
				if(Single.IsNaN(porder))
					porder = 0;

				return Color.FromArgb( Math.Min( (Int32)(256 * (1 - porder)), 255 ), Color.Black );
			}

			/// <summary>
			/// Multiplies the red, green and blue channels by the factor and keeps alpha. (200,
			/// 100, 50) with 0.5 becomes (100, 50, 25), and NaN yields black.
			/// </summary>
			public static Color ScaleColor(Color color, Single porder)
			{
				if(Single.IsNaN(porder))
					porder = 0;

				return Color.FromArgb( (Int32)(color.A),
					(Int32)(porder * color.R),
					(Int32)(porder * color.G),
					(Int32)(porder * color.B) );
			}
		}

		/// <summary>
		/// Lights a flat plane. The plane's normal and its vector to the camera are fixed at
		/// construction, so an instance reflects the renderer's settings at that moment.
		/// </summary>
		private class PlaneShading : ShadingBase
		{
			private Vector xAxis, yAxis, normal;
			private Single opacity;
			private Boolean uniform;
			private Vector toCamera;
			private Single staticFactor;

			private PlaneShading()
			{
			}

			public PlaneShading(ProjectedRenderer renderer, Vector basePoint, Vector xEdge, Vector yEdge)
			{
				this.xAxis = xEdge;
				this.yAxis = yEdge;
				// The normal comes from the two edges, divided by its azfd, and is flipped in
				// mirrored views.
				this.normal = xEdge ^ yEdge;
				normal /= normal.azfd;

				if( renderer.IsMirrored )
					normal = -normal;

				this.opacity = renderer.Opacity;
				this.uniform = renderer.IsVisible;
				this.toCamera = renderer.CameraPosition + -basePoint;

				// The static factor is computed only when IsVisible; otherwise GetStaticFactor
				// returns 0.
				if ( uniform )
					staticFactor = ShadingBase.ComputeFactor( renderer.CameraDirection, normal, opacity );
			}

			public override Single GetStaticFactor()
			{
				return staticFactor;
			}

			/// <summary>
			/// Direction from plane point a toward the camera position, divided by its azfd, and
			/// lit against the fixed normal.
			/// </summary>
			public override Single GetFactorAt(PointF a)
			{
				Vector otk = toCamera + -(xAxis * a.X + yAxis * a.Y);
				otk /= otk.azfd;

				return ShadingBase.ComputeFactor( otk, this.normal, this.opacity );
			}
		}

		/// <summary>
		/// Draws all radial markers in one pass. Draw order: the faces on one side first, then the
		/// front side pieces, then the back side pieces, and finally the faces on the other side.
		/// </summary>
		private sealed class SectorRenderer
		{
			private ProjectedRenderer renderer;

			private SectorRenderer()
			{
			}

			public SectorRenderer(ProjectedRenderer owner)
			{
				this.renderer = owner;
			}

			/// <summary>
			/// Each call picks one face per arc according to the triangle test, reversed when
			/// inverted is true, so the two calls in DrawSectors draw opposite faces.
			/// </summary>
			private void DrawFaces(ICollection arcs, Boolean inverted)
			{
				using(new ChartRendererBase.StateScope(renderer))
				{
					Vector spx = renderer.FirstEdge;
					Vector sox = renderer.SecondEdge;
					Vector swl = renderer.Normal;
					// When light is true, the face at the marker's origin is drawn with the Outer
					// backdrop. Otherwise the face raised along Normal by bolt.StartAngle is drawn
					// with the Inner backdrop.
					Boolean light = renderer.ContainsTriangleAt(renderer.BasePoint, spx, sox);
					light ^= inverted;

					foreach (ArcSegment davit in arcs)
					{
						SectorTag context = davit.Tag as SectorTag;
						if(context != null)
						{
							RadialMarker bolt = context.Element;

							// When the marker carries a handler (azem), the viewport is reset
							// before drawing, and afterwards DrawHandler records the drawn area.
							if(bolt.azem != null)
								renderer.ResetViewport();

							Backdrop baro;
							if(light)
							{
								renderer.SetPoints(context.origin, spx, sox);
								baro = GetBackdrop(SectorElement.Outer, bolt.Backdrop);
							}
							else
							{
								renderer.SetPoints(context.origin + swl * bolt.StartAngle, spx, sox);
								baro = GetBackdrop(SectorElement.Inner, bolt.Backdrop);
							}

							// ScaledBounds sets the inner radii and BaseBounds the outer radii of
							// the ring face.
							RectangleF outer = bolt.BaseBounds;
							RectangleF inner = bolt.ScaledBounds;

							renderer.FillGradientOval( bolt.Line, baro, new PointF(0,0),
								inner.Width / 2, inner.Height / 2,
								outer.Width / 2, outer.Height / 2,
								(Single)davit.StartAngle, (Single)davit.SweepAngle);

							if(bolt.azem != null)
								renderer.DrawHandler( bolt.azem, bolt.azel );
						}
					}
				}
			}

			/// <summary>
			/// Draws the outer curved side, the end caps and the inner curved side of one piece in
			/// an order that depends on front. Front pieces go outer, caps, inner; back pieces go
			/// inner, caps, outer.
			/// </summary>
			private void DrawSides(ArcSegment wave, Double negative, Double positive, Boolean front)
			{
				SectorTag context = wave.Tag as SectorTag;
				if(context == null)
					return;

				// Whichever end of the piece lies nearer the middle of the range decides which cap
				// is drawn first. For back pieces that order is swapped.
				Double angle = (negative + positive) / 2;

				Double beta = AngleComparer.NormalizeAngle( negative, positive, wave.StartAngle );
				Double alpha = AngleComparer.NormalizeAngle( negative, positive, wave.EndAngle );
				Double gamma = Math.Abs( beta - angle );
				Double delta = Math.Abs( alpha - angle );

				Int32 ki1;
				Int32 ki2;
				if(gamma < delta)
				{
					ki1 = 0;
					ki2 = 1;
				}
				else
				{
					ki1 = 1;
					ki2 = 0;
				}

				Int32 s1;
				Int32 s2;
				Int32 s3;
				if(front)
				{
					s2 = 0;
					s1 = 1;
					s3 = 2;
				}
				else
				{
					s3 = 0;
					s1 = 1;
					s2 = 2;
					ki1 = (ki1+1)%2;
					ki2 = (ki2+1)%2;
				}

				if(context.Element.azem != null)
					renderer.ResetViewport();

				for(Int32 i=0; i<3; i++ )
				{
					if(i==s2)
						renderer.ShadeArc(context.Element.Line, context.Element.Backdrop, wave, renderer.DrawArcSegment, renderer.FillArcGradient);

					if(i==s1)
					{
						for(Int32 j=0; j<2; j++)
						{
							// A cap is drawn only when this piece really ends there. Its start
							// must equal the marker's SweepAngle, or its end must equal SweepAngle
							// + Thickness, modulo 2π. Pieces cut out by SplitArc carry no caps.
							if( j == ki1 && Math.Abs( (wave.StartAngle - context.Element.SweepAngle) % (Math.PI * 2) ) < 1e-5 )
							{
								DrawSide( context.Element, SectorElement.Front );
							}

							if( j == ki2 )
							{
								double angsum = context.Element.SweepAngle + context.Element.Thickness;
								if( Math.Abs( ( wave.EndAngle - angsum ) % (Math.PI * 2) ) < 1e-5 )
								{
									DrawSide( context.Element, SectorElement.Back );
								}
							}
						}
					}

					if(i==s3)
					{
						RectangleF medr = context.Element.ScaledBounds;

						// The inner side copies the arc with ScaledBounds radii and Outward false
						// so its normals face inward. It is skipped when ScaledBounds is empty.
						if(medr != RectangleF.Empty)
						{
							ArcSegment arc = new ArcSegment(wave, medr);
							arc.Outward = false;
							renderer.ShadeArc(context.Element.Line, context.Element.Backdrop, arc, renderer.DrawArcSegment, renderer.FillArcGradient);
						}
					}
				}

				if(context.Element.azem != null)
					renderer.DrawHandler( context.Element.azem, context.Element.azel );
			}

			/// <summary>
			/// Draws one flat end cap as a quad. It runs radially from the inner to the outer
			/// radius at angle rot and rises along Normal by column.StartAngle.
			/// </summary>
			private void DrawSide(RadialMarker column, SectorElement part)
			{
				Double rot = part == SectorElement.Front ? column.SweepAngle : column.SweepAngle + column.Thickness;

				Single vlen = column.ScaledBounds.Width / 2 * (Single)Math.Cos(rot);
				Single vwid = column.ScaledBounds.Height / 2 * (Single)Math.Sin(rot);
				Vector22 p2 = new Vector22( vlen, vwid );
				Vector22 p4 = new Vector22( column.BaseBounds.Width / 2 * (Single)Math.Cos(rot), column.BaseBounds.Height / 2 * (Single)Math.Sin(rot) );
				Vector ax = renderer.FirstEdge;
				Vector axn = renderer.SecondEdge;
				Vector bxc = renderer.Normal;

				// p3 is the radial direction in space, divided by its azfd. p0 and p1 are the azez
				// of the inner and outer radius vectors and serve as the quad's radial extent.
				Vector p3 = ax * p4.azex + axn * p4.azey;
				p3 /= p3.azfd;
				Single p0 = p2.azez;
				Single p1 = p4.azez;

				using(new ChartRendererBase.StateScope(renderer))
				{
					Vector origin = renderer.BasePoint + ax * column.Center.X + axn * column.Center.Y;

					PointF[] path;
					// The front cap uses plane axes (p3, normal). The back cap swaps both the axes
					// and the path coordinates, which reverses its winding for the shading tests.
					if(part == SectorElement.Front)
					{
						path = new PointF[] {
							new PointF(p0, 0), new PointF(p1, 0),
							new PointF(p1, column.StartAngle), new PointF(p0, column.StartAngle) };
						renderer.SetPoints(origin, p3, bxc);
					}
					else
					{
						path = new PointF[] {
							new PointF(0, p0), new PointF(column.StartAngle, p0),
							new PointF(column.StartAngle, p1), new PointF(0, p1) };
						renderer.SetPoints(origin, bxc, p3);
					}

					Backdrop zook = GetBackdrop(SectorElement.Front, column.Backdrop);

					zook.FitToRectangle(path);
					renderer.FillBackdropPolygon(column.Line, zook, path);
				}
			}

			/// <summary>
			/// The whole pass runs inside one StateScope, so any plane changes made while drawing
			/// the sectors are contained.
			/// </summary>
			public void DrawSectors(ICollection blts)
			{
				if( blts.Count == 0 )
					return;

				using (new ChartRendererBase.StateScope(renderer))
				{
					ArrayList arcs = CreateArcs(blts);
					if( arcs.Count == 0 )
						return;

					ArrayList backArcs = new ArrayList();
					ArrayList frontArcs = new ArrayList();
					foreach (ArcSegment arc in arcs)
					{
						renderer.SplitArc(arc, backArcs, frontArcs);
					}

					// The split angles of the first arc alone set the sort order for all pieces.
					Double zero, anti;
					((ArcSegment)arcs[0]).GetAngles(renderer, out zero, out anti);

					// Front pieces are ranked by how close they lie to the middle of [zero, anti].
					// Back pieces are ranked over [anti, zero + 2π] and then reversed, so the back
					// pieces farthest from that middle are drawn first.
					frontArcs.Sort( new AngleComparer(zero, anti) );
					backArcs.Sort( new AngleComparer( anti, zero + Math.PI * 2 ) );
					backArcs.Reverse();

					this.DrawFaces(arcs, false);

					foreach (ArcSegment frv in frontArcs)
						this.DrawSides(frv, zero, anti, true);

					foreach (ArcSegment vera in backArcs)
						this.DrawSides(vera, anti, zero + Math.PI * 2, false);

					this.DrawFaces(arcs, true);
				}
			}

			/// <summary>
			/// Markers with a transparent fill are skipped. Each arc gets radii from BaseBounds,
			/// depth from StartAngle and ratio 1, and spans SweepAngle to SweepAngle + Thickness.
			/// Its tag records where the marker's center lies in space.
			/// </summary>
			private ArrayList CreateArcs(ICollection markers)
			{
				ArrayList arcs = new ArrayList();

				Vector ay = renderer.FirstEdge;
				Vector az = renderer.SecondEdge;
				foreach (RadialMarker marker in markers)
				{
					if( marker.Backdrop.IsTransparentFill )
						continue;

					Vector exc = renderer.BasePoint + ay * marker.Center.X + az * marker.Center.Y;
					SectorTag tag = new SectorTag( marker );
					tag.origin = exc;

					ArcSegment davit = new ArcSegment( marker.Center, marker.BaseBounds, marker.StartAngle, 1, marker.SweepAngle, marker.SweepAngle + marker.Thickness );
					davit.Tag = tag;

					arcs.Add(davit);
				}

				return arcs;
			}

			/// <summary>
			/// Gradient backdrops become solid. A vertical gradient uses its second color for inner
			/// faces and its first color otherwise; other gradients use the first color.
			/// Non-gradient backdrops are returned as the same instance.
			/// </summary>
			private static Backdrop GetBackdrop(SectorElement a, Backdrop b)
			{
				switch(b.Style)
				{
					case BackdropStyle.Gradient:
					{
						switch(b.Gradient)
						{
							case GradientType.Vertical:
							{
								switch(a)
								{
									case SectorElement.Inner:
										return new Backdrop(b.Color2, b.Alpha);

									default:
										return new Backdrop(b.Color, b.Alpha);
								}
							}

							default:
								return new Backdrop(b.Color, b.Alpha);
						}
					}

					default:
						return b;
				}
			}

			/// <summary>
			/// Orders arc pieces by how close their nearer end lies to the middle of the window
			/// [start, finish].
			/// </summary>
			internal class AngleComparer : IComparer
			{
				private Double start, finish;
				double middle;

				public AngleComparer(Double dd0, Double dd1)
				{
					this.start = dd0;
					this.finish = dd1;
					this.middle = (dd0 + dd1) / 2;
				}

				/// <summary>
				/// Values outside [abA, abB] are wrapped by 2π relative to abA. With abA 1 and abB
				/// 4, 7.5 becomes about 1.217 and -1 becomes about 5.283; the result may still fall
				/// outside the window.
				/// </summary>
				public static double NormalizeAngle(double abA, double abB, double myval)
				{
					if(myval < abA)
						return abA + (myval - abA) % (2 * Math.PI) + 2 * Math.PI;

					if(myval > abB)
						return abA + (myval - abA) % (2 * Math.PI);

					return myval;
				}

				public int Compare(Object x, Object y)
				{
					if(x == y)
						return 0;

					ArcSegment s1 = x as ArcSegment;
					ArcSegment s2 = y as ArcSegment;

					Double s1s = NormalizeAngle( this.start, this.finish, s1.StartAngle );
					Double s2s = NormalizeAngle( this.start, this.finish, s2.StartAngle );

					Double s1e = NormalizeAngle( this.start, this.finish, s1.EndAngle );
					Double s2e = NormalizeAngle( this.start, this.finish, s2.EndAngle );

					// Each end is moved 0.001 into its piece, so two pieces that share a boundary
					// angle rank by which one reaches nearer the middle instead of tying.
					Double res1 = Math.Min( Math.Abs(s1s + 0.001 - this.middle), Math.Abs(s1e - 0.001 - this.middle) );
					Double res2 = Math.Min( Math.Abs(s2s + 0.001 - this.middle), Math.Abs(s2e - 0.001 - this.middle) );

					if(res1 < res2)
						return -1;

					if(res1 > res2)
						return 1;

					return 0;
				}
			}

			/// <summary>
			/// Links an arc piece to its marker and to the marker center's position in space.
			/// </summary>
			internal sealed class SectorTag
			{
				private RadialMarker element;
				public Vector origin;

				public RadialMarker Element
				{
					get
					{
						return element;
					}
				}

				public SectorTag(RadialMarker inner)
				{
					this.element = inner;
				}
			}

			private enum SectorElement : int
			{
				Inner, Outer, Start, End, Front, Back
			}
		}

		/// <summary>
		/// Draws a surface swept from a curve to the same curve moved by depth against the plane
		/// normal. The plane is fixed at construction. The flattened curve is cut into runs, the
		/// runs are sorted by DepthComparer, and each is drawn as a band.
		/// </summary>
		private sealed class SurfaceRenderer
		{
			private ProjectedRenderer renderer;
			private Vector origin;
			private Vector xAxis;
			private Vector yAxis;
			private Vector normal;

			public SurfaceRenderer(ProjectedRenderer owner)
			{
				this.renderer = owner;
				this.origin = owner.BasePoint;
				this.xAxis = owner.FirstEdge;
				this.yAxis = owner.SecondEdge;
				this.normal = owner.Normal;
			}

			public void DrawSurface(Line a, Backdrop b, Single tension, Single depth, PointF[] path)
			{
				if(a == null && b == null)
					return;

				// Non-solid backdrops are replaced by a solid one in their first color before
				// drawing.
				Backdrop b2 = b != null && b.GraphicsBackdropStyle != BackdropStyle.Solid ? new Backdrop(b.GraphicsColor1) : b;

				ArrayList xarcs = SplitRuns(path, tension);
				xarcs.Sort( new DepthComparer(this.renderer) );

				foreach(SurfaceRun arc in xarcs)
				{
					arc.DrawRun(this.renderer, a, b2, depth);
				}
			}

			/// <summary>
			/// Starts a new run, sharing the previous point, whenever facing or rising/falling
			/// changes. The flattened curve needs at least two points.
			/// </summary>
			private ArrayList SplitRuns(PointF[] divs, Single tension)
			{
				ArrayList arcs = new ArrayList();
				PointF[] curveNodes;
				using (GraphicsPath gp = new GraphicsPath())
				{
					gp.AddCurve(divs, tension);
					// Flattening with tolerance 1 turns the curve into line segments so each
					// segment can be tested on its own.
					gp.Flatten(new Matrix(), 1f);
					curveNodes = (PointF[])gp.PathPoints.Clone();
				}

				if(curveNodes == null)
					return arcs;

				SurfaceRun curveDiv;
				curveDiv = new SurfaceRun( this, curveNodes[0], curveNodes[1] );

				for(Int32 i=2; i<curveNodes.Length; i++)
				{
					if( !curveDiv.TryExtend(curveNodes[i]) )
					{
						arcs.Add(curveDiv);
						curveDiv = new SurfaceRun( this, curveNodes[i-1], curveNodes[i] );
					}
				}

				arcs.Add(curveDiv);

				return arcs;
			}

			/// <summary>
			/// A run of consecutive curve segments that share facing and y direction.
			/// </summary>
			internal sealed class SurfaceRun
			{
				private SurfaceRenderer owner;
				/// <summary>
				/// Holds an ArrayList while the run grows. DrawRun replaces it with a PointF array,
				/// which GetFactors and FillSide require.
				/// </summary>
				private Object points;
				private Boolean facing;

				private Direction direction;

				private PointF last;
				private PointF next;
				private PointF centroid;

				public PointF Centroid
				{
					get
					{
						return centroid;
					}
				}

				public SurfaceRun(SurfaceRenderer a, PointF b, PointF c)
				{
					this.owner = a;
					Vector al = new Vector(b.X, b.Y, a.origin.azfc);
					Vector ag = a.xAxis * (c.X - b.X) + a.yAxis * (c.Y - b.Y);

					// facing is the triangle test at the segment's start, with the plane normal
					// and the segment's direction as edges.
					this.facing = a.renderer.ContainsTriangleAt( al, a.normal, ag );

					ArrayList ppw = new ArrayList();
					ppw.Add(b);
					ppw.Add(c);

					this.points = ppw;
					this.last = c;
					this.next = PointF.Empty;
					this.centroid = new PointF( (b.X+c.X)/2, (b.Y+c.Y)/2);
					// A zero y change counts as rising.
					this.direction = (c.Y - b.Y) >= 0 ? Direction.Rising : Direction.Falling;
				}

				/// <summary>
				/// Refuses the point and remembers it as next when facing or direction would
				/// change. Otherwise it appends the point and updates the centroid as a running
				/// mean: centroid x 1 after points 0 and 2, plus point 4 with count 3, gives (1·2 +
				/// 4)/3 = 2.
				/// </summary>
				public Boolean TryExtend(PointF nr)
				{
					Vector dtp = new Vector(this.last.X, this.last.Y, owner.origin.azfc);
					Vector v3 = owner.xAxis * (nr.X - this.last.X) + owner.yAxis * (nr.Y - this.last.Y);

					Boolean cv = owner.renderer.ContainsTriangleAt( dtp, owner.normal, v3 );

					Direction rt = (nr.Y - this.last.Y) >= 0 ? Direction.Rising : Direction.Falling;
					ArrayList ppw = (ArrayList)this.points;
					if( ( facing != cv ) || ( direction != rt ))
					{
						this.next = nr;
						return false;
					}

					ppw.Add(nr);

					this.last = nr;

					Single mmc = ppw.Count;

					this.centroid.X = ( this.centroid.X * (mmc-1) + this.last.X ) / mmc;
					this.centroid.Y = ( this.centroid.Y * (mmc-1) + this.last.Y ) / mmc;

					return true;
				}

				/// <summary>
				/// The segment direction, divided by its azfd and crossed with the plane normal,
				/// then flipped for runs that do not face.
				/// </summary>
				private Vector GetNormal(PointF from, PointF to)
				{
					Vector v3 = owner.xAxis * (to.X - from.X) + owner.yAxis * (to.Y - from.Y);

					v3 = v3 / v3.azfd;
					Vector v4 = owner.normal ^ v3;
					v4 /= v4.azfd;

					if( this.facing )
						return v4;

					return -v4;
				}

				/// <summary>
				/// One factor per point from the segment leaving it. The last point uses the
				/// refused next point when there is one; otherwise it copies the previous factor. A
				/// run always starts with two points, so that previous factor exists.
				/// </summary>
				private Single[] GetFactors(ChartRendererBase renderer)
				{
					PointF[] ppws = points as PointF[];
					Single[] sps = new Single[ppws.Length];

					for(int i=0; i<ppws.Length; i++)
					{
						PointF current = ppws[i];
						PointF following = i + 1 < ppws.Length? ppws[i+1] : this.next;

						if(i+1 == ppws.Length && this.next == PointF.Empty)
						{
							sps[i] = sps[i-1];
							continue;
						}

						Vector rfp = this.GetNormal(current, following);

						if(renderer.IsVisible)
						{
							sps[i] = ShadingBase.ComputeFactor(renderer.CameraDirection, rfp, renderer.Opacity);
							continue;
						}

						Vector aap = owner.origin + owner.xAxis * current.X + owner.yAxis * current.Y;
						Vector ccp = renderer.CameraPosition + -aap;
						ccp /= ccp.azfd;
						sps[i] = ShadingBase.ComputeFactor(ccp, rfp, renderer.Opacity);
					}

					return sps;
				}

				private Color[] GetColors(Backdrop backdrop, Single[] factors)
				{
					Color[] colors = new Color[factors.Length];

					for( int i=0; i<factors.Length; i++)
					{
						if(backdrop.Style == BackdropStyle.Solid)
							colors[i] = ShadingBase.ScaleColor(backdrop.Color, factors[i]);
						else
							colors[i] = ShadingBase.FactorToGray(factors[i]);
					}

					return colors;
				}

				/// <summary>
				/// Measures each screen point along the chord from the first to the last point.
				/// </summary>
				private Double[] GetPositions(PointF[] path)
				{
					Double[] positions = new Double[path.Length];

					Vector22 rAxis = (Vector22)path[ path.Length-1 ] - (Vector22)path[0];
					rAxis /= rAxis.azez;
					for ( int i=0; i<path.Length; i++ )
					{
						Vector22 n = (Vector22)path[i] - (Vector22)path[0];
						positions[i] = ProjectLength(rAxis, n);
					}

					return positions;
				}

				/// <summary>
				/// Fills the band between frontPath and the reversed backPath with a linear
				/// gradient of per-point colors. The gradient spans a dom × depth rectangle placed
				/// on the side through a texture matrix. The two end edges are then drawn in the
				/// first and last colors.
				/// </summary>
				private void FillSide(ProjectedRenderer perspective, Backdrop backdrop, PointF[] frontPath, PointF[] backPath, Single depth)
				{
					Color[] colors = this.GetColors( backdrop, this.GetFactors( perspective ) );

					Double[] fronts = this.GetPositions( frontPath );

					PointF[] pt2 = (PointF[])this.points;

					RectangleF b;
					Matrix m;
					try
					{
						Vector converted = owner.origin + owner.xAxis * pt2[0].X + owner.yAxis * pt2[0].Y;
						Vector ygr = owner.xAxis * ( pt2[pt2.Length-1].X - pt2[0].X ) + owner.yAxis * ( pt2[pt2.Length-1].Y - pt2[0].Y );
						Single dom = ygr.azfd;
						ygr /= dom;

						Backdrop localBackdrop = backdrop.Clone() as Backdrop;
						b = new RectangleF(0, 0, dom, depth);
						localBackdrop.FitToRectangle( b );

						// Temporary plane through the first point, along the chord and against the
						// normal. The finally block restores the owner's plane.
						perspective.SetPoints( converted, ygr, -owner.normal );
						m = perspective.GetTextureMatrix( localBackdrop );
					}
					finally
					{
						perspective.SetPoints( owner.origin, owner.xAxis, owner.yAxis );
					}

					if(b.IsEmpty)
						return;

					try
					{
						LinearGradientBrush lgb = new LinearGradientBrush( b, colors[0],
							colors[ colors.Length - 1 ], LinearGradientMode.Horizontal );
						if(m.IsInvertible)
							lgb.MultiplyTransform( m, MatrixOrder.Append );

						// Positions are normalized so the first is 0 and the last is 1. Fronts of
						// 0, 3 and 12 become 0, 0.25 and 1.
						double porder2 = fronts[ fronts.Length-1 ] - fronts[0];
						ColorBlend cb = new ColorBlend(colors.Length);
						cb.Colors = colors;
						for ( int i=0; i<fronts.Length; i++ )
							cb.Positions[i] = (Single)(( fronts[i]-fronts[0] ) / porder2);

						lgb.InterpolationColors = cb;
						lgb.WrapMode = WrapMode.TileFlipXY;

						using (GraphicsPath gp = new GraphicsPath())
						{
							gp.AddLines(frontPath);
							gp.AddLines(backPath);
							gp.CloseFigure();

							perspective.canvas.FillPath(lgb, gp);
						}

						PointF[] sideA = new PointF[] { frontPath[0], backPath[backPath.Length-1] };
						PointF[] sideB = new PointF[] { frontPath[frontPath.Length-1], backPath[0] };
						perspective.canvas.DrawPolyline( new Pen(colors[0]), sideA, false, false );
						perspective.canvas.DrawPolyline( new Pen(colors[colors.Length-1]), sideB, false, false );
					}
					catch
					{
					}
				}

				/// <summary>
				/// Projects the run once on the base plane and once on the plane moved by depth
				/// against the normal. The upper edge is stroked first, then the band is filled
				/// (shaded when Opacity &gt; 0, plain otherwise), and the lower edge is stroked
				/// last so it lies on top.
				/// </summary>
				public void DrawRun(ProjectedRenderer renderer, Line line, Backdrop backdrop, Single depth)
				{
					PointF[] top = (PointF[])( (ArrayList)points ).ToArray( typeof(PointF) );
					// Freezes the point list as an array; later calls depend on this form.
					this.points = top;

					PointF[] lower;
					PointF[] upper;
					try
					{
						renderer.SetPoints( owner.origin, owner.xAxis, owner.yAxis );

						lower = renderer.TransformPoints( top );
						renderer.SetPoints( owner.origin - owner.normal * depth, owner.xAxis, owner.yAxis );

						upper = renderer.TransformPoints( top );
						// The upper points are reversed so that lower and upper together trace one
						// closed outline.
						Array.Reverse(upper);
					}
					finally
					{
						renderer.SetPoints( owner.origin, owner.xAxis, owner.yAxis );
					}

					renderer.DrawLines(line, upper, false, false);
					if( renderer.Opacity > 0 )
					{
						FillSide(renderer, backdrop, lower, upper, depth);
					}
					else
					{
						using( GraphicsPath gp = new GraphicsPath() )
						{
							gp.AddLines(lower);
							gp.AddLines(upper);
							gp.CloseFigure();

							renderer.DrawGraphicsPath(null, backdrop, gp);
						}
					}

					renderer.DrawLines(line, lower, false, false);
				}

				private enum Direction
				{
					Rising, Falling
				}
			}

			/// <summary>
			/// Sorts runs so that those whose centroid x lies farther from the view position's azfa
			/// come first, and nearer runs are painted over them. In mirrored views azfa and azfb
			/// are swapped first.
			/// </summary>
			internal sealed class DepthComparer : IComparer
			{
				private readonly Vector position;

				public DepthComparer(ChartRendererBase a)
				{
					this.position = a.GetPosition();

					if( a.IsMirrored )
					{
						Single hieut = this.position.azfa;
						this.position.azfa = this.position.azfb;
						this.position.azfb = hieut;
					}
				}

				public int Compare(Object x, Object y)
				{
					if(x == y)
						return 0;

					SurfaceRun s1 = (SurfaceRun)x;
					SurfaceRun s2 = (SurfaceRun)y;
					Double s1x = Math.Abs(position.azfa - s1.Centroid.X);

					// Returns sign(d2 - d1), which gives descending distance.
					return Math.Sign( Math.Abs(position.azfa - s2.Centroid.X) - s1x );
				}
			}
		}

		/// <summary>
		/// Elliptic band piece: radii, a depth along the plane normal, a ratio of top radius to
		/// base radius, and angles in radians. The start angle is wrapped into [0, 2π), and the end
		/// is the start plus the absolute sweep, capped at 2π.
		/// </summary>
		private sealed class ArcSegment
		{
			private PointF center;
			private Single radiusX;
			private Single radiusY;
			private Single depth;
			private Single ratio;
			private Double startAngle;
			private Double endAngle;
			private Object tag;
			/// <summary>
			/// False for inner surfaces, where shading normals are flipped.
			/// </summary>
			private Boolean outward = true;

			public PointF Center
			{
				get
				{
					return center;
				}
			}

			public Single RadiusX
			{
				get
				{
					return radiusX;
				}
			}

			public Single RadiusY
			{
				get
				{
					return radiusY;
				}
			}

			public Single Depth
			{
				get
				{
					return depth;
				}
			}

			public Single Ratio
			{
				get
				{
					return ratio;
				}
			}

			public Double StartAngle
			{
				get
				{
					return startAngle;
				}
			}

			public Double EndAngle
			{
				get
				{
					return endAngle;
				}
			}

			/// <summary>
			/// Never negative and never above 2π, because every constructor passes through the main
			/// one.
			/// </summary>
			public Double SweepAngle
			{
				get
				{
					return endAngle - startAngle;
				}
			}

			public Object Tag
			{
				get
				{
					return tag;
				}
				set
				{
					tag = value;
				}
			}

			public Boolean Outward
			{
				get
				{
					return outward;
				}
				set
				{
					outward = value;
				}
			}

			public ArcSegment(PointF cp, Single sxr, Single syr, Single kwr, Single rsk,
				Double po, Double ykt,
				Object p1)
			{
				this.center = cp;
				this.radiusX = sxr;
				this.radiusY = syr;
				this.depth = kwr;
				this.ratio = rsk;
				this.tag = p1;

				// Only the size of the gap is kept. po -1 with ykt 0.5 gives a gap of 1.5, a start
				// of -1 + 2π ≈ 5.283 and an end of ≈ 6.783.
				Double superGap = Math.Abs(ykt - po);
				if( superGap > Math.PI * 2 )
					superGap = Math.PI * 2;

				startAngle = po % (Math.PI * 2);
				if(startAngle < 0)
					startAngle += (Math.PI * 2);

				endAngle = startAngle + superGap;
			}
			public ArcSegment(PointF cp, RectangleF com, Single pld, Single qwi, Double sn0, Double sn1) : this( cp, com.Width/2, com.Height/2, pld, qwi, sn0, sn1, null)
			{
			}
			public ArcSegment(ArcSegment n, Double startSet, Double endSet) : this(
				n.center, n.radiusX, n.radiusY, n.depth, n.ratio,
				startSet, endSet, n.tag)
			{
			}
			public ArcSegment(ArcSegment n, RectangleF box) : this( n.center, box, n.depth, n.ratio, n.startAngle, n.endAngle )
			{
			}

			/// <summary>
			/// Finds the two split angles for a band whose side runs from basePoint to apex.
			/// Coefficients come from the plane-times-projection matrix and the projected
			/// base-to-apex offset. Near-zero coefficients give 0 and π.
			/// </summary>
			public static void SolveAngles(Vector basePoint, Vector apex, Single radiusX, Single radiusY, ProjectedRenderer renderer, out Double F0, out Double F1)
			{
				Matrix4 plane = renderer.PlaneMatrix, projection = renderer.ProjectionMatrix;
				Matrix4 m = plane * projection;

				Vector projectedBase = basePoint * projection, projectedApex = apex * projection;

				Double D0 = projectedApex.azfa - projectedBase.azfa, D1 = projectedApex.azfb - projectedBase.azfb;
				Double G11 = m.M11, G12 = m.M12, G14 = m.M14;
				Double G21 = m.M21, G22 = m.M22, G24 = m.M24;
				Double G31 = m.M31, G32 = m.M32, G34 = m.M34;
				Double G41 = m.M41, G42 = m.M42, G44 = m.M44;

				Double z0, z1, z2;
				// The orthogonal case drops the perspective terms (column 4) and so needs no z2.
				if(renderer.Projection == ProjectionType.Orthogonal)
				{
					z0 = radiusX * ( D1 * G11 - D0 * G12 );
					z1 = radiusY * ( D0 * G22 - D1 * G21 );
					z2 = 0;
				}
				else
				{
					z0 = radiusX * ( D0 * ( G42 * G14 - G12 * G44 )  +  D1 * ( G11 * G44 - G41 * G14 )  +
						basePoint.azfc * ( D0 * ( G32 * G14 - G12 * G34 )  +  D1 * ( G11 * G34 - G31 * G14 ) ) );

					z1 = radiusY * ( D0 * ( G22 * G44 - G42 * G24 )  +  D1 * ( G41 * G24 - G21 * G44 )  +
						basePoint.azfc * ( D0 * ( G22 * G34 - G32 * G24 )  +  D1 * ( G31 * G24 - G21 * G34 ) ) );

					z2 = radiusX * radiusY * ( D0 * ( G22 * G14 - G12 * G24 )  +  D1 * ( G11 * G24 - G21 * G14 ) );
				}

				Double delta = Math.Sqrt( z0*z0 + z1*z1 );
				if(delta <= .00001F)
				{
					F0 = 0;
					F1 = Math.PI;
					return;
				}

				Double ss0 = Math.Asin( -z2 / delta );
				Double ss1 = Math.Asin( z1 / delta );

				// The sign of z0 selects which arcsine pairing forms F0 and F1.
				if(z0 >= 0)
				{
					F0 = ss0 - ss1;
					F1 = Math.PI - ss0 - ss1;
				}
				else
				{
					F0 = ss1 - ss0;
					F1 = ss0 + ss1 + Math.PI;
				}

				Vector Rst = renderer.FirstEdge * (Single)(radiusX * Math.Cos(F0))
					+ renderer.SecondEdge * (Single)(radiusY * Math.Sin(F0));

				Vector tig = apex - basePoint;

				// When the triangle test fails at F0, the angles are swapped and F1 is lifted by
				// 2π if needed, so that [F0, F1] is the range SplitArc treats as front.
				if( !renderer.ContainsTriangleAt(basePoint, Rst, tig) )
				{
					Double k = F0;
					F0 = F1;
					F1 = k;

					if(F1 < F0)
						F1 = F1 + Math.PI*2;
				}

				// After wrapping, an F0 of π or more moves both angles down by 2π, keeping their
				// difference.
				F0 = F0 % (Math.PI*2);
				if(F0 >= Math.PI)
				{
					F0 = F0 - Math.PI*2;
					F1 = F1 - Math.PI*2;
				}
			}

			/// <summary>
			/// Cone counterpart of SolveAngles, using the apex's projected position. When the
			/// ratios fall outside [-1, 1] the arcsines have no solution, and 0 to 2π is returned.
			/// </summary>
			public static void SolveAnglesAlt(Vector basePoint, Vector apex, Single radiusX, Single radiusY, ProjectedRenderer renderer, out Double F0, out Double F1)
			{
				Matrix4 plane = renderer.PlaneMatrix, projection = renderer.ProjectionMatrix;
				Matrix4 m = plane * projection;

				Vector projectedApex = apex * projection;
				Double px = projectedApex.azfa;
				Double py = projectedApex.azfb;

				Double G11 = m.M11, G12 = m.M12, G14 = m.M14;
				Double G21 = m.M21, G22 = m.M22, G24 = m.M24;
				Double G31 = m.M31, G32 = m.M32, G34 = m.M34;
				Double G41 = m.M41, G42 = m.M42, G44 = m.M44;

				Double o6, o7, o8;
				if(renderer.Projection == ProjectionType.Orthogonal)
				{
					o6 = radiusX * ( px * G12 - py * G11 - G41 * G12 + G42 * G11
						+ basePoint.azfc * ( G32 * G11 - G31 * G12 ) );
					o7 = radiusY * ( py * G21 - px * G22 + G41 * G22 - G42 * G21
						+ basePoint.azfc * ( G31 * G22 - G32 * G21 ) );
					o8 = radiusX * radiusY * ( G22 * G11 - G21 * G12 );
				}
				else
				{
					o6 = radiusX * ( px * ( G12 * G44 - G14 * G42 ) - py * ( G11 * G44 - G14 * G41 )
						- G41 * G12 + G42 * G11 + basePoint.azfc * ( px * ( G34 * G12 - G32 * G14 )
						- py * ( G34 * G11 - G31 * G14 ) - G31 * G12 + G32 * G11 ) );

					o7 = radiusY * ( px * ( G42 * G24 - G22 * G44 ) - py * ( G41 * G24 - G21 * G44 )
						+ G41 * G22 - G42 * G21 + basePoint.azfc * ( px * ( G32 * G24 - G34 * G22 )
						- py * ( G31 * G24 - G34 * G21 ) + G31 * G22 - G32 * G21 ) );

					o8 = radiusX * radiusY * ( G22 * G11 - G21 * G12 - px * ( G22 * G14 - G24 * G12 )
						- py * ( G24 * G11 - G21 * G14 ) );
				}

				Double zf = Math.Sqrt( o6 * o6 + o7 * o7 );
				if( Math.Abs(o8/zf) > 1 || Math.Abs(o7/zf) > 1 )
				{
					F0 = 0;
					F1 = Math.PI * 2;
					return;
				}

				Double j0 = Math.Asin( -o8/zf );
				Double j1 = Math.Asin( o7/zf );

				// IsMirrored selects the arcsine pairing; GetAngles flips it temporarily for cones
				// that widen upward.
				if( renderer.IsMirrored )
				{
					F0 = j0 - j1;
					F1 = Math.PI - j0 - j1;
				}
				else
				{
					F0 = j1 - j0;
					F1 = j0 + j1 + Math.PI;
				}
			}

			/// <summary>
			/// Picks a solver from ratio and from BP, the azfd of the projected top radius divided
			/// by that of the base radius (after azfc is zeroed). Cylinders and BP equal to 1 use
			/// SolveAngles. A NaN BP fails both comparisons and also ends in SolveAngles.
			/// </summary>
			public void GetAngles(ProjectedRenderer renderer, out Double F0, out Double F1)
			{
				Vector basePoint = renderer.BasePoint + renderer.FirstEdge * center.X + renderer.SecondEdge * center.Y;
				Vector edge = basePoint + renderer.FirstEdge * radiusX;
				Vector apex = renderer.BasePoint + renderer.FirstEdge * center.X + renderer.SecondEdge * center.Y + renderer.Normal * depth;
				Vector top = apex + renderer.FirstEdge * radiusX * ratio;

				edge = edge * renderer.ProjectionMatrix - basePoint * renderer.ProjectionMatrix;
				top = top * renderer.ProjectionMatrix - apex * renderer.ProjectionMatrix;

				edge.azfc = 0;
				top.azfc = 0;
				Single ZP = edge.azfd;
				Single BP = top.azfd / ZP;

				if(ratio == 1)
				{
					SolveAngles(basePoint, apex, radiusX, radiusY, renderer, out F0, out F1);
					return;
				}

				// Narrowing cone: the apex sits at depth/(1 - ratio), so depth 10 with ratio 0.5
				// puts it at 20.
				if(BP < 1)
				{
					Single K3 = depth / (1 - ratio);
					apex = renderer.BasePoint + renderer.FirstEdge * center.X + renderer.SecondEdge * center.Y + renderer.Normal * K3;
					SolveAnglesAlt(basePoint, apex, radiusX, radiusY, renderer, out F0, out F1);
					return;
				}

				// Widening cone: solved from the top with the apex below it at depth·ratio/(ratio
				// - 1); depth 10 with ratio 2 gives 20. IsMirrored is flipped for the call and
				// then restored.
				if(BP > 1)
				{
					Single K4 = depth * ratio / (ratio - 1);
					basePoint = apex;
					apex = basePoint - renderer.Normal * K4;
					Boolean mirrored = renderer.IsMirrored;

					renderer.IsMirrored = !renderer.IsMirrored;
					SolveAnglesAlt(basePoint, apex, radiusX, radiusY, renderer, out F0, out F1);

					renderer.IsMirrored = mirrored;
					return;
				}

				SolveAngles(basePoint, apex, radiusX, radiusY, renderer, out F0, out F1);
			}

			/// <summary>
			/// Outline of the band piece in screen space: the base arc, then the top arc (reversed)
			/// or the projected center when ratio is not positive, closed.
			/// </summary>
			public GraphicsPath CreatePath(ProjectedRenderer renderer)
			{
				GraphicsPath result = new GraphicsPath();
				Matrix offset = new Matrix(1, 0, 0, 1, center.X, center.Y);

				// Turns parametric angles into the polar angles GDI+ AddArc expects. With rx 2, ry
				// 1 and θ = π/4, atan2(0.707, 1.414) gives about 0.464 rad (26.6°).
				Double start = Math.Atan2(radiusY * Math.Sin(startAngle), radiusX * Math.Cos(startAngle));
				Double end = Math.Atan2(radiusY * Math.Sin(endAngle), radiusX * Math.Cos(endAngle));

				if(start < 0)
					start += Math.PI * 2;

				if(end < 0)
					end += Math.PI * 2;

				if(end < start)
					end += Math.PI * 2;

				GraphicsPath outer = new GraphicsPath();
				RectangleF outerBounds = new RectangleF( -radiusX, -radiusY, 2 * radiusX, 2 * radiusY );
				outer.AddArc(outerBounds, (Single)(start * 180 / Math.PI), (Single)((end - start) * 180 / Math.PI));
				outer.Transform(offset);
				PointF[] path = renderer.TransformPoints( outer.PathPoints );
				outer.Reset();
				outer.AddBeziers(path);

				result.AddPath(outer, false);

				// The plane is raised by depth to draw the top edge; the StateScope contains that
				// change.
				using(new ChartRendererBase.StateScope(renderer))
				{
					Vector cnt = renderer.BasePoint;
					Vector axn = renderer.FirstEdge;
					Vector axr = renderer.SecondEdge;
					Vector axo = renderer.Normal;

					renderer.SetPoints(cnt + axo * depth, axn, axr);

					if(ratio > 0)
					{
						Single innerX = radiusX * ratio;
						Single innerY = radiusY * ratio;

						RectangleF innerBounds = new RectangleF( -innerX, -innerY, 2 * innerX, 2 * innerY );
						GraphicsPath gp = new GraphicsPath();
						gp.AddArc( innerBounds, (Single)(start * 180 / Math.PI), (Single)((end - start) * 180 / Math.PI) );
						gp.Transform(offset);
						path = renderer.TransformPoints( gp.PathPoints );
						gp.Reset();
						gp.AddBeziers(path);
						gp.Reverse();

						result.AddPath(gp, true);
					}
					else
					{
						PointF[] apex = new PointF[] { new PointF( center.X, center.Y ) };
						apex = renderer.TransformPoints( apex );

						result.AddLines(apex);
					}
				}

				result.CloseAllFigures();
				return result;
			}
		}

		/// <summary>
		/// Flat ring sector in plane coordinates, with inner and outer radii and angles in radians.
		/// </summary>
		private struct ArcShape
		{
			public PointF Center;
			public Single InnerRadiusX, InnerRadiusY, OuterRadiusX, OuterRadiusY;
			public Single StartAngle, SweepAngle;

			public ArcShape(PointF a, Single b, Single c, Single d, Single e, Single f, Single g)
			{
				this.Center = a;
				this.InnerRadiusX = b;
				this.InnerRadiusY = c;
				this.OuterRadiusX = d;
				this.OuterRadiusY = e;
				this.StartAngle = f;
				this.SweepAngle = g;
			}

			/// <summary>
			/// Builds the screen outline of the sector. Non-positive outer radii throw.
			/// </summary>
			public GraphicsPath CreatePath(ProjectedRenderer renderer)
			{
				if(this.OuterRadiusX <= 0)
					throw new ArgumentOutOfRangeException( StringTable.GetString(39587) );

				if(this.OuterRadiusY <= 0)
					throw new ArgumentOutOfRangeException( StringTable.GetString(39595) );

				GraphicsPath result = new GraphicsPath();

				Single startAngle = (Single)(180 * this.StartAngle / Math.PI);
				Single sweepAngle = (Single)(180 * this.SweepAngle / Math.PI);

				// A full ring is detected only for a start of exactly 0 and a sweep equal to the
				// float value of 2π. It is built as two separate ellipses, which leaves a hole
				// under the path's default alternate fill.
				if(this.StartAngle == 0 && this.SweepAngle == (Single)(Math.PI * 2))
				{
					if(this.InnerRadiusX > 0 && this.InnerRadiusY > 0)
					{
						GraphicsPath gll = new GraphicsPath();
						gll.AddEllipse( -this.InnerRadiusX, -this.InnerRadiusY, 2 * this.InnerRadiusX, 2 * this.InnerRadiusY );
						Matrix dty = new Matrix( 1, 0, 0, 1, this.Center.X, this.Center.Y );
						gll.Transform(dty);
						PointF[] dpx = renderer.TransformPoints(gll.PathPoints);

						gll.Reset();
						gll.AddBeziers(dpx);

						result.AddPath( gll, true );
					}

					GraphicsPath gll2 = new GraphicsPath();
					gll2.AddEllipse( -this.OuterRadiusX, -this.OuterRadiusY, 2 * this.OuterRadiusX, 2 * this.OuterRadiusY );
					Matrix dty2 = new Matrix( 1, 0, 0, 1, this.Center.X, this.Center.Y );
					gll2.Transform(dty2);
					PointF[] dpx2 = renderer.TransformPoints(gll2.PathPoints);

					gll2.Reset();
					gll2.AddBeziers(dpx2);

					result.AddPath( gll2, true );

					return result;
				}

				// Partial sector: the outer arc is projected first and kept aside so it can be
				// appended reversed.
				GraphicsPath gllO = new GraphicsPath();
				gllO.AddArc( -this.OuterRadiusX, -this.OuterRadiusY, 2 * this.OuterRadiusX, 2 * this.OuterRadiusY, startAngle, sweepAngle );
				Matrix dtyO = new Matrix( 1, 0, 0, 1, this.Center.X, this.Center.Y );
				gllO.Transform(dtyO);
				PointF[] dpxO = renderer.TransformPoints(gllO.PathPoints);

				gllO.Reset();
				gllO.AddBeziers(dpxO);

				if(this.InnerRadiusX > 0 && this.InnerRadiusY > 0)
				{
					GraphicsPath gll = new GraphicsPath();
					gll.AddArc( -this.InnerRadiusX, -this.InnerRadiusY, 2 * this.InnerRadiusX, 2 * this.InnerRadiusY, startAngle, sweepAngle );
					Matrix dty = new Matrix( 1, 0, 0, 1, this.Center.X, this.Center.Y );
					gll.Transform(dty);
					PointF[] dpx = renderer.TransformPoints(gll.PathPoints);

					gll.Reset();
					gll.AddBeziers(dpx);

					result.AddPath( gll, true );

					// Joins the end of the inner arc to the end of the outer arc; the reversed
					// outer arc then runs back toward its start, and closing the figure returns to
					// the inner start.
					result.AddLine( result.GetLastPoint(), gllO.GetLastPoint() );
				}
				else
				{
					// Without an inner radius, the sector is closed through its projected center
					// point.
					PointF[] rmst = new PointF[] { this.Center };
					rmst = renderer.TransformPoints( rmst );

					result.AddLines(rmst);
				}

				gllO.Reverse();
				result.AddPath(gllO, true);

				result.CloseAllFigures();
				return result;
			}
		}
	}
}
