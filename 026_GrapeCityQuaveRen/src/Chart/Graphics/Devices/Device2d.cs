/*
 * Renders chart shapes described in 3D plane coordinates onto a 2D canvas with GDI+. OnRenvozoate
 * builds the view: it rotates about the centre of the input box, projects (identical, orthogonal
 * or perspective), fits the result to the output region and flips Y to device pixels. SetPlane
 * then combines a per-plane matrix with that view into a GDI matrix, and TransformPoints uses it
 * to map plane points to pixels. Draw methods transform their points, fill and stroke them through
 * the canvas, and can add lighting by recolouring fills or laying lightmaps over them. Cylinder
 * and cone sides are split into front and back pieces at silhouette angles and drawn back first,
 * while Sector3d shapes are gathered and drawn as a depth-ordered group. All view and plane state
 * lives in one StateHolder value, so SaveState and Restore can push and pop it as a unit.
 */
using System; 
using System.Collections; 
using System.Collections.Generic; 
using System.Drawing; 
using System.Drawing.Drawing2D; 
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using LineJoin = GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin;

namespace GrapeCity.QuaveRen.Chart.Graphics.Devices
{ 
	internal sealed class Device2d : Device 
	{ 
		/// <summary>
		/// Used as the Z of the perspective reference point when perspective is off or its ratio is
		/// not positive, which puts that point very far out along Z.
		/// </summary>
		private const float MAX_COORD_VALUE=100000f;
		/// <summary>
		/// Number of sample points taken along an arc when building sector and cone lightmaps; a
		/// ring gets twice this many colours, one set on each radius.
		/// </summary>
		private const int SectorLightAccuracy=10;
		/// <summary>
		/// Flatness tolerance passed to GraphicsPath.Flatten when a 3D spline is turned into a
		/// polyline. Its units are plane units, because an identity matrix is used for the
		/// flattening.
		/// </summary>
		internal const float SplineApproximatePrecision=1f;
		private readonly Canvas _canvas;
		private ImageMap imageMap;
		/// <summary>
		/// Recomputed on each OnRenvozoate call. X and Y always sit at the centre of the input
		/// region; Z holds the eye distance.
		/// </summary>
		private Vector3d _perspectivePoint=Vector3d.Zero;

		internal static readonly Vector3d OrtX=new Vector3d(1f, 0f, 0f);
		internal static readonly Vector3d OrtY=new Vector3d(0f, 0f, -1f);
		/// <summary>
		/// Holds every matrix that a plane or view change touches, so that SaveState can box one
		/// copy and Restore can put back the whole set in a single assignment. TransformGdi is a
		/// reference type, but SetPlane always assigns a new Matrix, so a restored holder gets the
		/// earlier object back.
		/// </summary>
		private struct StateHolder
		{
			public Vector3d Observer;
			public Matrix3d Planificator;
			public Matrix3d Transform3d;
			public Matrix3d Transform2d;
			public Matrix3d Transform3dFull;
			public System.Drawing.Drawing2D.Matrix TransformGdi;
		}
		private StateHolder stateHolder;

		public Device2d(Canvas canvas) 
		{ 
			_canvas=canvas; 
		} 

		internal Canvas Canvas
		{ 
			get 
			{ 
				return _canvas;
			}
		}

		internal ImageMap ImageMap
		{
			get
			{
				return this.imageMap;
			}
			set
			{
				this.imageMap=value;
			}
		}

		internal override void RegisteredDrawStart()
		{
			_canvas.RegisteredDrawStart();
		}

		internal override void RegisteredDrawEnd(IMouseHandler handler)
		{
			RegisteredDrawEnd(handler, null);
		}

        /// <summary>
        /// Canvas reports the region painted since RegisteredDrawStart. When an image map is
        /// attached, that region becomes a hit-test area for the handler. If the draw params carry
        /// a coordinate reverser, the inverse of the current plane's GDI matrix is stored with the
        /// area so device points can be mapped back to plane coordinates; it is null when the
        /// matrix is singular.
        /// </summary>
        internal override void RegisteredDrawEnd(IMouseHandler handler, DrawParams drawParams)
		{
			Region region;
            RectangleF bounds;
			_canvas.RegisteredDrawEnd(out region, out bounds);
            if (region != null && this.imageMap != null)
            {
                ShapeArea area = new ShapeArea();
                area.Region = region;
                area.Handler = handler;
                area.Bounds = bounds;
                area.DrawParams = drawParams;

                if (drawParams!=null && drawParams.CoordReverser!=null)
                {
                    // Cloned so that Invert does not change the matrix still held in stateHolder
                    // and used by later draws.
                    System.Drawing.Drawing2D.Matrix mx = this.transformGdi.Clone();
                    if (mx.IsInvertible)
                    {
                        mx.Invert();
                    } else
                    {
                        mx = null;
                    }

                    area.InvertedTransform = mx;
                }

                this.imageMap.AddArea(area);
            }
		}

		/// <summary>
		/// Measures at the untransformed anchor point; DrawTextInternal, by contrast, measures at
		/// the transformed one.
		/// </summary>
		internal override MeasureTextInfo MeasureText(GrapeCity.QuaveRen.Chart.Graphics.Shapes.Text text)
		{
			return _canvas.MeasureText(text.TextValue, text.AnchorPoint, text.Style);
		}

		/// <summary>
		/// Only the anchor is projected, so the text itself stays axis-aligned in device space. The
		/// frame polygon comes back from MeasureTextEx already in device coordinates, so it goes to
		/// the Implementation helpers, which do not transform again. The fill goes first, then the
		/// text, then the border, so the background stays under the glyphs and the frame sits on
		/// top.
		/// </summary>
		protected override void DrawTextInternal(TextStyle textStyle, PointF anchorPoint, string textValue, Line boundStrokeStyle, Backdrop boundFillStyle)
		{
			PointF point = this.TransformPoints(new PointF[]{anchorPoint})[0];

			MeasureTextInfoEx textInfo = _canvas.MeasureTextEx(textValue, point, textStyle);
			PointF[] polyline = textInfo.TextBounds;

			if (boundFillStyle != null)
			{
				this.DrawPolygonImplementation(null, boundFillStyle, polyline);
			}

			_canvas.DrawText(textValue, textStyle, point);

			if (boundStrokeStyle != null)
			{
				this.DrawPolylineImplementation(boundStrokeStyle, polyline, true, true);
			}
		}

		protected override void PushAAMode(AntiAliasMode mode)
		{
			_canvas.PushAAMode(mode);
		}

		protected override void PopAAMode()
		{
			_canvas.PopAAMode();
		}

		/// <summary>
		/// Points are row vectors multiplied as v*M, so in a product the left matrix applies first.
		/// Transform3d takes plane-world points into projected space, and Transform2d takes
		/// projected space to device pixels. For perspective, the Y angle is negated and the
		/// rotation order becomes Y then X; the other projections use X then Y.
		/// </summary>
		protected override void OnRenvozoate()
		{
			#region 1. Translate the figure to provide a clean workspace and rotate it.
			float ix=this.InputRegion.Width;          // This is a length of the per-object
			float iy=this.InputRegion.Height;         // coordinate space which must become
			float iz=this.InputRegion.Depth;          // visible in the viewport space.
			float ox=this.OutputRegion.Width;
			float oy=this.OutputRegion.Height;

			Matrix3d rx=Matrix3d.GetRotationXMatrix(this.RotationAngleX);

			Matrix3d ry=Matrix3d.GetRotationYMatrix((this.Projection!=ProjectionType.Perspective)?this.RotationAngleY:-RotationAngleY);

			Matrix3d rm;

			if (this.Projection==ProjectionType.Perspective)
                rm=ry*rx; 
            else
                rm=rx*ry; 

			// Moves the box centre to the origin, rotates, then moves it back, so rotation pivots
			// around the centre. For example, ix=200 shifts X by -100 and then +100.
			rm=Matrix3d.GetTranslationMatrix(-ix/2, -iy/2, -iz/2)*rm*Matrix3d.GetTranslationMatrix(ix/2, iy/2, iz/2);

			// Maps z to iz-z, reversing depth. For example, z=0 becomes iz and z=iz becomes 0.
			Matrix3d am=Matrix3d.GetScalingMatrix(1f, 1f, -1f)*Matrix3d.GetTranslationMatrix(0f, 0f, iz);

			rm=rm*am;
			#endregion

			#region 2. Perform the projection
			Matrix3d fm, sm;

			// l is half the diagonal of the input box, and the eye sits 1.5·l above its centre.
			// For a 200×200×200 box, l=sqrt(120000/4)≈173.2, so Z≈259.8.
			if (this.Projection==ProjectionType.Perspective && this.PerspectiveRatio>0f)
			{
				float l=(float)Math.Sqrt((ix*ix+iy*iy+iz*iz)/4);
				this._perspectivePoint=new Vector3d(ix/2, iy/2, l*1.5f);
			}
			else
				this._perspectivePoint=new Vector3d(ix/2, iy/2, MAX_COORD_VALUE);

			switch (this.Projection)
			{
				case ProjectionType.Identical:
					fm = Matrix3d.IdenticalMatrix;
					break;
				case ProjectionType.Orthogonal:
					fm = Matrix3d.GetOrtProjectionMatrix(this.DX, this.DY);
					break;
				case ProjectionType.Perspective:
					// Moves the perspective point's X,Y to the origin, applies the projection with
					// strength PerspectiveRatio/Z, and moves back, so lines converge toward the
					// centre of the input region.
					fm = Matrix3d.GetTranslationMatrix(-this._perspectivePoint.X, -this._perspectivePoint.Y,0)*Matrix3d.GetProjectionMatrix(this.PerspectiveRatio/this._perspectivePoint.Z)*Matrix3d.GetTranslationMatrix(this._perspectivePoint.X, this._perspectivePoint.Y,0);
					break;
				default:
					throw new NotImplementedException("The device does not support this type of projection!");
			}
			#endregion

			#region 3. Transform the figure to the viewport extent.
			// Scales uniformly by the tighter ratio and centres along the other axis. For example,
			// with input 200×100 (ratio 2) and output 300×300 (ratio 1), mx=1.5 and the vertical
			// offset is (300-150)/2=75.
			float iRatio=ix/iy, oRatio=ox/oy;
			float mx=0;
			Matrix3d sm2;

			if (iRatio>oRatio)
			{
				mx=ox/ix;
				sm2=Matrix3d.GetTranslationMatrix(0, (oy-iy*mx)/2, 0);
			}
			else
			{
				mx=oy/iy;
				sm2=Matrix3d.GetTranslationMatrix((ox-ix*mx)/2, 0, 0);
			}

			// Z keeps scale 1; only X and Y are fitted to the viewport.
			sm=Matrix3d.GetScalingMatrix(mx, mx, 1f)*sm2;
			#endregion

			#region 4. Transformation that convert the figure to the device surface coordinates
			// Flips Y and shifts it so that y=0 lands on the bottom edge, OutputRegion.Y+oy, and
			// larger y moves up the screen.
			Matrix3d rb=Matrix3d.GetScalingMatrix(1f, -1f, 1f)*Matrix3d.GetTranslationMatrix(this.OutputRegion.X, this.OutputRegion.Y+oy, 0);
			#endregion

			this.Transform3d = rm*fm;
			this.Transform2d = sm*rb;

			// Cached product that SetPlane needs to derive the affine GDI matrix for each plane.
			this.Transform3dFull = this.Transform3d * this.Transform2d;

			// The eye is mirrored in Z and, for perspective, divided by the ratio. It is then
			// mapped back into input coordinates through the inverse rotation (perspective) or the
			// inverse rotation-plus-projection (other modes). The result is what
			// GetObserverPointInternal returns.
			Vector3d observer = new Vector3d(_perspectivePoint.X, _perspectivePoint.Y, -_perspectivePoint.Z);
			if (this.Projection==ProjectionType.Perspective && this.PerspectiveRatio!=0f)
				observer.Z/=this.PerspectiveRatio;
			if (this.Projection==ProjectionType.Perspective)
				this.Observer=observer * rm.Inverse();
			else
				this.Observer=observer * this.Transform3d.Inverse();
		}

		internal override void SetClip(RectangleF rect)
		{
			_canvas.SetClip(rect);
		}

		/// <summary>
		/// The base state is pushed before the holder, so Restore must pop the holder first; the
		/// two methods have to stay mirror images.
		/// </summary>
		internal override void SaveState(Stack state)
		{
			base.SaveState (state);
            state.Push(this.stateHolder);
		}

		internal override void Restore(Stack state)
		{
            this.stateHolder = (StateHolder)state.Pop();
            base.Restore (state);
		}

		#region Transformations and Projections

		/// <summary>
		/// Dot product divided by |v|. For example, v=(3,4) and x=(3,4) give 25/5=5. A zero-length
		/// v gives an infinite or NaN double, which DrawPolarPolygonLightmap checks for.
		/// </summary>
		private static double GetProjectionLength(Vector2d v, Vector2d x) // Calculates the length of the projection of vector x to vector v.
		{
			return (v.X * x.X + v.Y * x.Y)/v.Length;
		}

		/// <summary>
		/// Planificator rows are ortX, ortY, a zero row and origin, so (x,y,0)*P = origin + x·ortX
		/// + y·ortY. Only M11, M12, M21, M22, M41 and M42 of P*Transform3dFull go into the GDI
		/// matrix, so it holds the affine part alone. That is why TransformPoints takes the full 3D
		/// route for perspective. The return value is false when the plane projects to a line.
		/// </summary>
		public override bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY)
		{
			base.SetPlane (origin, ortX, ortY);

			this.Planificator=new Matrix3d(new float[]{
												 ortX.X, ortX.Y, ortX.Z, 0,
												 ortY.X, ortY.Y, ortY.Z, 0,
												 0, 0, 0, 0,
											     origin.X, origin.Y, origin.Z, 1
											 });

			Matrix3d lTransformGdi = this.Planificator * this.Transform3dFull;
			this.transformGdi = new System.Drawing.Drawing2D.Matrix(lTransformGdi.M11, lTransformGdi.M12, lTransformGdi.M21, lTransformGdi.M22, lTransformGdi.M41, lTransformGdi.M42);
			return this.transformGdi.IsInvertible;
		}

		/// <summary>
		/// Identical returns the point unchanged, not even rotated. The result stays in projected
		/// space, and Transform2d is still needed to reach pixels.
		/// </summary>
		private Vector3d ProjectPoint(Vector3d vector3d)
		{
			switch (this.Projection)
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
    
		protected override Vector3d GetObserverPointInternal() 
		{
            return this.Observer;
		}

		internal Matrix3d Planificator { get { return this.stateHolder.Planificator; } set { this.stateHolder.Planificator=value; } }
		internal Matrix3d Transform3d  { get { return this.stateHolder.Transform3d;  } set { this.stateHolder.Transform3d=value;  } }
		private  Vector3d Observer     { get { return this.stateHolder.Observer;    } set { this.stateHolder.Observer=value;    } }
		private  Matrix3d Transform2d  { get { return this.stateHolder.Transform2d;  } set { this.stateHolder.Transform2d=value;  } }
		private  Matrix3d Transform3dFull { get { return this.stateHolder.Transform3dFull;} set { this.stateHolder.Transform3dFull=value;} }
		private  System.Drawing.Drawing2D.Matrix transformGdi { get { return this.stateHolder.TransformGdi;} set { this.stateHolder.TransformGdi=value;} }

		/// <summary>
		/// Lifts plane coordinates (z=0) into world space through the current plane matrix.
		/// </summary>
		private Vector3d[] RaiseDimension(PointF[] points2d)
		{
			Matrix3d m = this.Planificator;

			Vector3d[] points3d = new Vector3d[points2d.Length];

			for (int i=0; i<points3d.Length; i++)
			{
				Vector3d p=new Vector3d(points2d[i].X, points2d[i].Y, 0);
				points3d[i]=p * m;
			}

			return points3d;
		}

		/// <summary>
		/// Applies the viewport and flip matrix and drops Z.
		/// </summary>
		private PointF[] ScaleToDevice(Vector3d[] points3d)
		{
			PointF[] points2d=new PointF[points3d.Length];

			for (int i=0; i<points3d.Length; i++)
			{
				Vector3d p=points3d[i] * this.Transform2d;
				points2d[i]=new PointF(p.X, p.Y);
			}

			return points2d;
		}

		/// <summary>
		/// Works on a clone so the caller's array is left untouched. Identical and orthogonal views
		/// need only the affine GDI matrix. Perspective lifts each point to 3D, projects it with
		/// Transform3d and scales it to pixels. Any other mode returns the unchanged copy.
		/// </summary>
		internal PointF[] TransformPoints(PointF[] points)
		{
			PointF[] p=points.Clone() as PointF[]; 
			
			switch (this.Projection)
			{
				case ProjectionType.Identical: 
					this.transformGdi.TransformPoints(p);
					return p;
				case ProjectionType.Orthogonal:
					this.transformGdi.TransformPoints(p);
					return p;
				case ProjectionType.Perspective:
					Vector3d[] point3d=RaiseDimension(p);
					for (int i=0; i<points.Length; i++)
					{
						point3d[i]=this.ProjectPoint(point3d[i]);
					}
					p=ScaleToDevice(point3d);
					return p;
				default: 
					return p;
			}
		}

		#endregion // Transformations and Projections section.

		#region Polar polygon transformation and draw

	    /// <summary>
	    /// Splits the polygon's angular range at the silhouette angles. Between phi1 and phi2 the
	    /// side is treated as back; from phi2 to phi1+2π it is front. Pieces are appended to the
	    /// two lists, which callers draw back first.
	    /// </summary>
	    private void TransformPolarPolygon(PolarPolygon polygon, ArrayList frontPolarPolygon, ArrayList backPolarPolygon)
		{
			double phi1, phi2;
			polygon.GetSecantAngles(this, out phi1, out phi2);

			if (Math.Abs(polygon.SweepAngle-2*Math.PI)<0.00001f) // We have a polar plane which is cylinder
			{
				if (Math.Abs(phi2-phi1-2*Math.PI)<0.00001f) // If the observer is oriented to top-side of the polygon,
				{										   // we draw it as the front polygon.
					PolarPolygon frontPolygon=new PolarPolygon(polygon, phi1, phi2);
					frontPolarPolygon.Add(frontPolygon);
				}
				else // We draw it as the back polygon.
				{
					// The full ring is split into a back half [phi1,phi2] and a front remainder
					// [phi2,phi1+2π], which together cover exactly 2π.
					PolarPolygon backPolygon=new PolarPolygon(polygon, phi1, phi2);
					PolarPolygon frontPolygon=new PolarPolygon(polygon, phi2, phi1+2*Math.PI);
					backPolarPolygon.Add(backPolygon);
					frontPolarPolygon.Add(frontPolygon);
				}
			}
			else // A single 2d polygon may consist of no more than five regions that should be drawn differently.
			{
				double currAngle=polygon.StartAngle;
				double endAngle=polygon.EndAngle;
				double currThreshold;

				#region part 1st, up to phi1, front.
				currThreshold=phi1;

				if (currAngle<currThreshold)
				{
					if (endAngle<=currThreshold)
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, currAngle, endAngle));
						return;
					}
					else
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, currAngle, currThreshold));
						currAngle=currThreshold;
					}
				}
				#endregion

				#region part 2nd, up to phi2, back.
				currThreshold=phi2;

				if (currAngle<currThreshold)
				{
					if (endAngle<=currThreshold)
					{
						backPolarPolygon.Add(new PolarPolygon(polygon, currAngle, endAngle));
						return;
					}
					else
					{
						backPolarPolygon.Add(new PolarPolygon(polygon, currAngle, currThreshold));
						currAngle=currThreshold;
					}
				}
				#endregion

				#region part 3rd, up to phi1+2*PI, front.
				currThreshold=phi1+2*Math.PI;

				if (currAngle<currThreshold)
				{
					if (endAngle<=currThreshold)
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, currAngle, endAngle));
						return;
					}
					else
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, currAngle, currThreshold));
						currAngle=currThreshold;
					}
				}
				#endregion

				#region part 4th, up to phi2+2*PI, back.
				currThreshold=phi2+2*Math.PI;

				if (currAngle<currThreshold)
				{
					if (endAngle<=currThreshold)
					{
						backPolarPolygon.Add(new PolarPolygon(polygon, currAngle, endAngle));
						return;
					}
					else
					{
						backPolarPolygon.Add(new PolarPolygon(polygon, currAngle, currThreshold));
						currAngle=currThreshold;
					}
				}
				#endregion

				#region part 5th, up to phi1+4*PI, front.
				currThreshold=phi1+4*Math.PI;

				if (currAngle<currThreshold)
				{
					if (endAngle<=currThreshold)
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, currAngle, endAngle));
						return;
					}
					else
					{
						frontPolarPolygon.Add(new PolarPolygon(polygon, currAngle, currThreshold));
						return;
					}
				}
				#endregion

				// Reached only when the start angle is already at or beyond phi1+4π, outside every
				// band above.
				throw new NotImplementedException("TransfromPolarPolygon: It's given a wrong angles of the polar polygon!");
			}
		}

		#endregion // Polar polygon transformation and draw section.

		#region The helper for non-linear brushes
// Here is a problem to solve: The base GDI+ brush implementations try transform
// themselfs by the current matrix, which has unrelationable behaviours. So the implementation
// may have a strange behaviour as well. Sample: The gradient linear brush, while the device
// has the perspective distortion. The gradient vector must behave as usual, but the rectange,
// that serves as a area of the brush use, will be distorted.
// In this case a more appropriate solution is to perform a translation that is linearly predictable,
// i.e. we trasform rectangle to parallelogram and therefore direct the gradinet along this parallelogram.
// To do it the following methods are used:

		private Matrix CalculateBrushTransform(Backdrop fillStyle) 
		{
			// Affine views can use the plane matrix directly. For perspective, the fill bounds'
			// corners are projected, and corner 0 with the two adjacent edges x and y defines a
			// parallelogram. a and b solve d = a·x + b·y for the far corner d by Cramer's rule,
			// since cross2 equals -cross1. Each edge is stretched to the longer of its raw or
			// scaled length, so the parallelogram reaches the projected quad.
			if (fillStyle==null) throw new ArgumentNullException("fillStyle");
			switch (this.Projection)
			{
				case ProjectionType.Identical:
				case ProjectionType.Orthogonal:
					return this.transformGdi; // The base brush implementation is enough in this case.
				case ProjectionType.Perspective: 
                {
                    // Calculate the matrix that maintains the unit square.
                    RectangleF fsb = fillStyle.Bounds;
                    PointF fsbp = fsb.Location;
                    PointF[] corners = new PointF[]{fsbp, new PointF(fsbp.X + fsb.Width, fsbp.Y), new PointF(fsbp.X + fsb.Width, fsbp.Y + fsb.Height), new PointF(fsbp.X, fsbp.Y + fsb.Height)};
                    corners = this.TransformPoints(corners);
                    Vector2d center = (Vector2d)corners[0], x = (Vector2d)corners[1] - center, y = (Vector2d)corners[3] - center, d = (Vector2d)corners[2] - center;
                    float cross1 = x.X*y.Y - x.Y*y.X, cross2 = y.X*x.Y - y.Y*x.X;
                    // Parallel or zero-length edges make the system singular, so the identity
                    // matrix is returned.
                    if (cross1 == 0 || cross2 == 0) 
                        return new Matrix(); // shortly, now identical.
                    float a = (d.X*y.Y - d.Y*y.X)/cross1, b = (d.X*x.Y - d.Y*x.X)/cross2;
                    Vector2d nx = (double)a * x, ny = (double)b * y, xx = x.Length >= nx.Length ? x : nx, yy = y.Length >= ny.Length ? y : ny;
                    xx += center;
                    yy += center;

                    // The rows pair three bounds corners (top-right, bottom-left, top-left, each
                    // with a homogeneous 1) with their images xx, yy and center in bm. tm =
                    // am⁻¹·bm is the affine map sending each corner to its image. Its first two
                    // columns and third row form the GDI matrix, with translation in M31 and M32.
                    // A singular am, such as zero-size bounds, ends in the catch and yields the
                    // identity.
                    Matrix3d am = new Matrix3d(new float[]{
                                                             fsbp.X + fsb.Width, fsbp.Y,               1, 0,
                                                             fsbp.X,             fsbp.Y + fsb.Height, 1, 0,
                                                             fsbp.X,             fsbp.Y,               1, 0,
                                                             0,                  0,                    0, 1
                                                         });

                    Matrix3d bm = new Matrix3d(new float[]{
                                                             xx.X, xx.Y, 1, 0,
                                                             yy.X, yy.Y, 1, 0,
                                                             center.X, center.Y,   1, 0,
                                                             0,                  0,                    0, 1
                                                         });
                    Matrix3d tm;
                    try
                    {
                        tm = am.Inverse() * bm;
                        return new Matrix(tm.M11, tm.M12, tm.M21, tm.M22, tm.M31, tm.M32);
                    }
                    catch
                    {   
                        return new Matrix(); // shortly, now identical.
                    }
                }
				default: 
					return this.transformGdi; // The base brush implementation is enough in this case.
			}
		}

		#endregion

		#region The Spotlight stuff

		private delegate void PolygonLightmapDrawer(PointF[] polygon, Color[] colors);
		private delegate void PolygonDrawer(Line lineStyle, Backdrop fillStyle, PointF[] polygon);
		private delegate void PolarPolygonDrawer(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon);
		private delegate void PolarPolygonLightmapDrawer(Backdrop fillStyle, PolarPolygon polygon);
		private delegate void SectorDrawer(Line lineStyle, Backdrop fillStyle, Sector sector);

		/// <summary>
		/// GetLightPower returns 1 + r·(p-1), where p = max(0, n·v). For example, r=0.6 and p=0.5
		/// give 0.7, and a face turned away (p=0) gets 1-r=0.4. The ratio r sets how dark unlit
		/// faces become.
		/// </summary>
		private abstract class LightCalculator
		{
			public abstract float GetInfiniteLightPower();
			public abstract float GetFiniteLightPower(PointF point);

			public static float GetLightPower(Vector3d v, Vector3d normal, float directionalLightRatio)
			{
				float p = (normal * v);
				if (p < 0) p = 0;
				return 1+directionalLightRatio*(p-1);
			}

			/// <summary>
			/// Black overlay whose alpha grows as light falls, capped at 255. Power 1 gives alpha
			/// 0, power 0.7 gives (int)76.8=76, and NaN is treated as 0, giving opaque black.
			/// </summary>
			public static Color GetLightMaskingColor(float lightPower)
			{
				if (float.IsNaN(lightPower)) lightPower = 0;
				return Color.FromArgb(Math.Min((int)(256 * (1 - lightPower)),255), Color.Black);
			}

			/// <summary>
			/// Scales RGB by the light value and keeps alpha. For example, 0.7 on (200,100,50)
			/// gives (140,70,35); NaN gives black.
			/// </summary>
			public static Color GetSpotlitColor(Color color, float light)
			{
				if (float.IsNaN(light)) light = 0;
				return Color.FromArgb(color.A, (int)(light * color.R), (int)(light * color.G), (int)(light * color.B));
			}
		}

		/// <summary>
		/// The plane normal is ortX^ortY normalised and negated in a left-hand world. The light
		/// position is stored relative to the plane origin, so finite lights can be evaluated from
		/// plane-local points. The infinite-light power is computed once, because a plane has a
		/// single normal.
		/// </summary>
		private class PlainLightCalculator: LightCalculator
		{
			private readonly Vector3d ortX, ortY, normal;
			private readonly float directionalLightRatio;
			private readonly bool infiniteLightSource;
			private readonly Vector3d lightSource;
			private readonly float infiniteLightPower;

			private PlainLightCalculator() {}

			public PlainLightCalculator(Device2d device, Vector3d origin, Vector3d ortX, Vector3d ortY)
			{
				this.ortX = ortX;
				this.ortY = ortY;
				this.normal=ortX^ortY;
				this.normal/=this.normal.Length;
				if (device.IsLeftHandWorld) this.normal=-this.normal;
				this.directionalLightRatio = device.DirectionalLightRatio;
				this.infiniteLightSource = device.InfiniteLightSource;
				this.lightSource = device.LightSource-origin;

				if (this.infiniteLightSource)
					this.infiniteLightPower = GetLightPower(device.NormalizedLightSource, this.normal, this.directionalLightRatio);
			}

			public override float GetInfiniteLightPower()
			{
				return this.infiniteLightPower;
			}

			/// <summary>
			/// ortX·x + ortY·y is the sample point relative to the plane origin; the normalised
			/// vector from it to the light feeds GetLightPower.
			/// </summary>
			public override float GetFiniteLightPower(PointF point)
			{
				Vector3d lightDirection = lightSource - (ortX*point.X + ortY*point.Y);
				lightDirection /= lightDirection.Length;
				return GetLightPower(lightDirection, this.normal, directionalLightRatio);
			}
		}
		#endregion

		#region The polygon

		/// <summary>
		/// With a zero ratio the polygon is drawn plainly. With an infinite light, solid fills get
		/// Color1 recoloured and patterns get both colours recoloured. Gradients are drawn and then
		/// covered by the masking overlay, while pictures get a transparent overlay and so stay
		/// unshaded. With a finite light, each vertex gets its own power, computed from
		/// untransformed plane points.
		/// </summary>
		private void DrawPolygonSpotlit(Line lineStyle, Backdrop fillStyle, PointF[] polygon, PolygonDrawer polygonDrawer, PolygonLightmapDrawer lightmapDrawer, LightCalculator lightCalculator)
		{
			PointF[] p = this.TransformPoints(polygon);
			if (this.DirectionalLightRatio == 0)
			{
				polygonDrawer(lineStyle, fillStyle, p);
				return;
			}

			if (this.InfiniteLightSource)
			{
				float lightPower = lightCalculator.GetInfiniteLightPower();

				if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid)
				{ // Шейд-полигон для сплошной заливки.
					Backdrop shadeFillStyle = fillStyle.Clone() as Backdrop;
					shadeFillStyle.GraphicsColor1 = LightCalculator.GetSpotlitColor(shadeFillStyle.GraphicsColor1, lightPower);
					polygonDrawer(lineStyle, shadeFillStyle, p);
				}
				else if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Pattern)
				{ // Шейд-полигон для штрихованной заливки.
					Backdrop shadeFillStyle = fillStyle.Clone() as Backdrop;
					shadeFillStyle.GraphicsColor1 = LightCalculator.GetSpotlitColor(shadeFillStyle.GraphicsColor1, lightPower);
					shadeFillStyle.GraphicsColor2 = LightCalculator.GetSpotlitColor(shadeFillStyle.GraphicsColor2, lightPower);
					polygonDrawer(lineStyle, shadeFillStyle, p);
				}
				else
				{ // Шейд-полигон для картинки и градиента.
					polygonDrawer(lineStyle, fillStyle, p);
					Backdrop maskingFillStyle = new Backdrop(fillStyle.GraphicsBackdropStyle == BackdropStyle.Picture ? Color.Transparent : LightCalculator.GetLightMaskingColor(lightPower));
					polygonDrawer(lineStyle, maskingFillStyle, p);
				}
			}
			else
			{ // Конечный источник света

				#region calculate light powers
				// lightCalculator is null when the ratio is zero, but the early return above keeps
				// it from being reached.
				float[] lightPowers = new float[polygon.Length];
				for (int i=0; i<polygon.Length; i++)
				{
					lightPowers[i] = lightCalculator.GetFiniteLightPower(polygon[i]);
				}
				#endregion

				#region step 1: prepare polygon with lightpowers
				Color[] lightmapColors = new Color[lightPowers.Length];
				for (int i=0; i<lightPowers.Length; i++)
				{
					if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
						lightmapColors[i] = LightCalculator.GetLightMaskingColor(lightPowers[i]);
					else
						lightmapColors[i] = LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, lightPowers[i]);
				}

				// Only non-solid fills are painted first, because for solid fills the lightmap
				// colours already carry Color1 and alone paint the surface.
				if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
					polygonDrawer(lineStyle, fillStyle, p);

				lightmapDrawer(p, lightmapColors);
				#endregion
			}
		}

		#region base (without device transformation)

        /// <summary>
        /// Expects device coordinates. The surround colours pair with the vertices in order, and
        /// the centre gets their average. Any GDI+ exception, such as one from a degenerate
        /// polygon, is swallowed, and nothing is drawn.
        /// </summary>
        private void DrawPolygonLightmap(PointF[] polygon, Color[] colors)
        {
            using (GraphicsPath myPath = new GraphicsPath())
            {
                myPath.AddPolygon(polygon);
                try
                {
                    using (PathGradientBrush myPathBrush = new PathGradientBrush(myPath))
                    {
                        myPathBrush.CenterColor = GraphicsUtils.GetAverageColor(colors);

                        myPathBrush.SurroundColors = colors;

                        if (myPathBrush != null)
                        _canvas.FillPolygon(myPathBrush, polygon);
                    }
                }
                catch
                {
                }
            }
        }

		#endregion

		#region the implementation

		/// <summary>
		/// The polygon is already in device coordinates. Solid and pattern brushes are used as
		/// prepared, while gradient and picture brushes get CalculateBrushTransform so they follow
		/// the plane. The outline is drawn closed.
		/// </summary>
		private void DrawPolygonImplementation(Line lineStyle, Backdrop fillStyle, PointF[] polygon)
		{
			if (fillStyle != null)
			{
                Brush brush = ((fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid) || (fillStyle.GraphicsBackdropStyle == BackdropStyle.Pattern)) ? Canvas.PrepareBrush(fillStyle) : Canvas.PrepareBrush(fillStyle, this.CalculateBrushTransform(fillStyle));
				
				if (brush != null) using (brush)
				{
                    _canvas.FillPolygon(brush, polygon);
				}
			}

			if (lineStyle != null)
			{
				Pen pen = GrapeCity.QuaveRen.Chart.Graphics.Canvas.PreparePen(lineStyle);

				if (pen != null) using (pen)
				{
					_canvas.DrawPolyline(pen, polygon, true, false);
				}
			}
		}
		#endregion

		#endregion // Polygon section

		#region The polar polygon

		/// <summary>
		/// A solid fill is painted only by the lightmap, and lineStyle is not used on that path.
		/// Other fills are drawn first and then covered by the lightmap mask.
		/// </summary>
		private void DrawPolarPolygonSpotlit(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon, PolarPolygonDrawer polygonDrawer, PolarPolygonLightmapDrawer polygonLightmapDrawer)
		{
			if (this.DirectionalLightRatio==0)
			{
				polygonDrawer(lineStyle, fillStyle, polygon);
				return;
			}

			if (fillStyle.GraphicsBackdropStyle==BackdropStyle.Solid)
			{
				polygonLightmapDrawer(fillStyle, polygon);
			}
			else
			{
				polygonDrawer(lineStyle, fillStyle, polygon);
				polygonLightmapDrawer(fillStyle, polygon);
			}
		}

		#region base (without device transformation)

		/// <summary>
		/// The device positions of the bottom centre and the apex are found by briefly moving the
		/// plane up oz and then restoring it. For example, height 100 with top factor 0.5 puts the
		/// apex at 200. A cylinder gets a linear gradient across its side; a cone gets a path
		/// gradient centred on its apex. Both are then clipped to the side outline.
		/// </summary>
		private void DrawPolarPolygonLightmap(Backdrop fillStyle, PolarPolygon polygon)
		{
			Vector3d origin=LastPlaneOrigin, ox=LastPlaneOx, oy=LastPlaneOy, oz=LastPlaneOz;
			float topRadiusFactor=polygon.TopRadiusFactor;
			float height=polygon.Height;
			float apexHeight=topRadiusFactor==1f ? height : height/(1f-topRadiusFactor);

			PointF[] centerPoints=new PointF[]{polygon.Center};
			PointF bottomCenter=this.TransformPoints(centerPoints)[0];
			this.SetPlane(origin+oz*apexHeight, ox, oy);
			PointF topCenter=this.TransformPoints(centerPoints)[0];
			this.SetPlane(origin, ox, oy);

			// The centres are computed before this check, but nothing is drawn without directional
			// light.
			if (this.DirectionalLightRatio<=0f) return;

			PointF[] lightPoints;
			float[] lightPowers;
			this.CalcRadialLight(polygon, out lightPoints, out lightPowers);

			Color[] colors=new Color[lightPowers.Length];
			for (int i=0; i<lightPowers.Length; i++)
			{
				colors[i]=fillStyle.GraphicsBackdropStyle==BackdropStyle.Solid ? LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, lightPowers[i]) : LightCalculator.GetLightMaskingColor(lightPowers[i]);
			}

			Brush brush=null;
			if (topRadiusFactor==1f)
			{
				RectangleF rect;
				Matrix brushTransform;
				try
				{
					// A temporary plane runs from the first light point toward the last, with oz
					// as its Y, so a len×height rectangle maps onto the visible side. The finally
					// block restores the base plane even if the brush transform throws.
					Vector3d sideOrigin=origin+ox*lightPoints[0].X+oy*lightPoints[0].Y;
					Vector3d sideOx=ox*(lightPoints[lightPoints.Length-1].X-lightPoints[0].X)+oy*(lightPoints[lightPoints.Length-1].Y-lightPoints[0].Y);
					float len=sideOx.Length;
					sideOx/=len;
					Backdrop fs=fillStyle.Clone() as Backdrop;
					rect=new RectangleF(0f, 0f, len, height);
					fs.FitToRectangle(rect);
					this.SetPlane(sideOrigin, sideOx, oz);
					brushTransform=this.CalculateBrushTransform(fs);
				}
				finally
				{
					this.SetPlane(origin, ox, oy);
				}

				lightPoints=this.TransformPoints(lightPoints);
				int last=lightPoints.Length-1;
				float[] positions=new float[lightPoints.Length];
				// Gradient positions are the projected distance of each light point from the first
				// along this axis, divided by the last one's distance, giving a 0..1 ColorBlend.
				Vector2d axis=!(new Vector2d(topCenter)-new Vector2d(bottomCenter));
				bool isValid=true;
				// Runs backwards so positions[last] is known before the other entries are divided
				// by it. A zero or NaN last distance aborts the loop, and a solid first colour is
				// used instead.
				for (int i=last; i>=0; i--)
				{
					positions[i]=Convert.ToSingle(GetProjectionLength(axis, new Vector2d(lightPoints[i])-new Vector2d(lightPoints[0])));
					if (positions[last]==0f || float.IsNaN(positions[last]))
					{
						isValid=false;
						break;
					}
					if (i!=last) positions[i]/=positions[last];
				}
				positions[last]=1f;

				if (isValid && rect!=RectangleF.Empty)
				{
					try
					{
						ColorBlend blend=new ColorBlend(colors.Length);
						blend.Colors=colors;
						blend.Positions=positions;
						LinearGradientBrush lineBrush=new LinearGradientBrush(rect, colors[0], colors[colors.Length-1], LinearGradientMode.Horizontal);
						lineBrush.InterpolationColors=blend;
						lineBrush.WrapMode=WrapMode.TileFlipXY;
						// Appending maps the unit-space gradient rectangle onto the projected
						// side. A singular transform is skipped, which leaves the gradient
						// unmapped.
						if (brushTransform.IsInvertible) lineBrush.MultiplyTransform(brushTransform, MatrixOrder.Append);
						brush=lineBrush;
					}
					catch (Exception) {}
				}
				else
				{
					brush=new SolidBrush(colors[0]);
				}
			}
			else
			{
				// The cone lightmap path follows the sampled rim and then returns to the apex, so
				// its gradient centre coincides with the point all side lines meet.
				GraphicsPath lightPath=new GraphicsPath();
				lightPath.AddLines(this.TransformPoints(lightPoints));
				lightPath.AddLine(lightPath.GetLastPoint(), topCenter);
				lightPath.CloseAllFigures();
				try
				{
					Blend blend=new Blend(2);
					blend.Positions[0]=0f;
					blend.Positions[1]=1f;
					blend.Factors[0]=1f;
					blend.Factors[1]=1f;
					PathGradientBrush pathBrush=new PathGradientBrush(lightPath);
					pathBrush.Blend=blend;
					pathBrush.CenterPoint=topCenter;
					pathBrush.CenterColor=GraphicsUtils.GetAverageColor(colors);
					pathBrush.SurroundColors=colors;
					pathBrush.WrapMode=WrapMode.TileFlipXY;
					brush=pathBrush;
				}
				catch {}
			}

			if (brush!=null)
			{
				using (brush)
				using (GraphicsPath path=polygon.ToGraphicsPath(this))
				{
					_canvas.FillPath(brush, path);
				}
			}
		}

		/// <summary>
		/// Samples SectorLightAccuracy points evenly over the sweep, or just 2 when the sweep is
		/// below 0.1 rad. For cones each point is pushed out by 1/cos(step/2), so the polygon
		/// through them encloses the arc. For example, 10 points over π give step 0.349 and a
		/// factor of about 1.015.
		/// </summary>
		private void CalcRadialLight(PolarPolygon polygon, out PointF[] lightPoints, out float[] lightPowers)
		{
			float rx=polygon.Rx, ry=polygon.Ry;
			double startAngle=polygon.StartAngle;
			double sweepAngle=polygon.SweepAngle;
			float topRadiusFactor=polygon.TopRadiusFactor;
			int count=sweepAngle<0.1 ? 2 : SectorLightAccuracy;
			lightPoints=new PointF[count];
			lightPowers=new float[count];

			float normalZ=0f;
			// The normal's Z part is r times the radius drop per unit height, (1-f)·r/h, which
			// tilts the normal by the cone's slope. For example, r=50, f=0.5 and h=100 give 12.5,
			// a slope of 12.5/50=0.25.
			if (topRadiusFactor!=1f)
			{
				float r=(rx+ry)/2;
				normalZ=(1f-topRadiusFactor)*r*r/polygon.Height;
			}

			float step=(float)(sweepAngle/(count-1));
			float boundsFactor=topRadiusFactor<1f ? (float)Math.Cos(step/2) : 1f;
			for (int i=0; i<count; i++)
			{
				PointF p=new PointF((float)(rx*Math.Cos(startAngle+i*step)), (float)(ry*Math.Sin(startAngle+i*step)));
				lightPoints[i]=new PointF(p.X/boundsFactor, p.Y/boundsFactor);

				// The normal uses the unscaled rim point p, so the outward push affects only the
				// lightmap outline. It is negated for inner walls and again in a left-hand world.
				Vector3d normal=LastPlaneOx*p.X+LastPlaneOy*p.Y+LastPlaneOz*normalZ;
				normal/=normal.Length;
				if (!polygon.IsOuterNormal) normal=-normal;
				if (IsLeftHandWorld) normal=-normal;

				Vector3d light;
				if (InfiniteLightSource)
				{
					light=NormalizedLightSource;
				}
				else
				{
					// A finite light is measured from the point on the bottom rim, offset by the
					// polygon centre, in world space.
					Vector3d point=LastPlaneOrigin+LastPlaneOx*(polygon.Center.X+p.X)+LastPlaneOy*(polygon.Center.Y+p.Y);
					light=LightSource-point;
					light/=light.Length;
				}

				lightPowers[i]=LightCalculator.GetLightPower(light, normal, DirectionalLightRatio);
			}
		}

		#endregion
		
		#region the implementation

		/// <summary>
		/// ToGraphicsPath already returns device coordinates, so filling and stroking need no
		/// further transform; a null path is skipped.
		/// </summary>
		private void DrawPolarPolygonImplementation(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon)
		{
			using (GraphicsPath path=polygon.ToGraphicsPath(this)) 
			{ 
				if (path == null) return;

				if (fillStyle != null)						
				{ 
					Brush brush= (fillStyle.GraphicsBackdropStyle==BackdropStyle.Solid) || (fillStyle.GraphicsBackdropStyle==BackdropStyle.Pattern) ? GrapeCity.QuaveRen.Chart.Graphics.Canvas.PrepareBrush(fillStyle) : GrapeCity.QuaveRen.Chart.Graphics.Canvas.PrepareBrush(fillStyle, this.CalculateBrushTransform(fillStyle)); 

					if (brush != null) using (brush) 
					{ 
						_canvas.FillPath(brush, path); 
					} 
				} 

				if (lineStyle != null)
				{
					Pen pen=GrapeCity.QuaveRen.Chart.Graphics.Canvas.PreparePen(lineStyle);

					if (pen != null) using (pen) 
					{ 
						_canvas.DrawPath(pen, path); 
					} 
				}
			}
		}

		#endregion

		#endregion // Polar polygon section

		#region The sector
		 
		/// <summary>
		/// An annular or pie sector in plane coordinates with radian angles. ToGraphicsPath
		/// converts them to degrees for GDI+, builds arcs around the origin, moves them to the
		/// centre, and then maps the Bézier points through TransformPoints so the curves stay
		/// Béziers in device space.
		/// </summary>
		private struct Sector
		{
			public PointF center;
			public float innerRx, innerRy;
			public float outerRx, outerRy;
			public float startAngle;
			public float sweepAngle;
			
			public Sector(PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle)
			{
				this.center=center;
				this.innerRx=innerRx;
				this.innerRy=innerRy;
				this.outerRx=outerRx;
				this.outerRy=outerRy;
				this.startAngle=startAngle;
				this.sweepAngle=sweepAngle;
			}

			public GraphicsPath ToGraphicsPath(Device2d device)
			{
				// The outer radii must be positive, or an ArgumentOutOfRangeException is thrown.
				// Inner radii of zero or less mean no hole.
				if (outerRx<=0) throw new ArgumentOutOfRangeException("outerRx");
				if (outerRy<=0) throw new ArgumentOutOfRangeException("outerRy");

				float startAngle, sweepAngle;
				startAngle=(float)(180*this.startAngle/Math.PI);
				sweepAngle=(float)(180*this.sweepAngle/Math.PI);

				GraphicsPath path=new GraphicsPath();

				Matrix matrix=new Matrix(1, 0, 0, 1, center.X, center.Y);
					
				// A full circle is drawn as two closed ellipses; under GraphicsPath's default
				// alternate fill mode the inner one becomes a hole.
				if (this.startAngle==0 && this.sweepAngle==2*(float)Math.PI)
				{
					if (innerRx>0 && innerRy>0)
					{
						GraphicsPath pathi=new GraphicsPath();
						pathi.AddEllipse(-innerRx, -innerRy, 2*innerRx, 2*innerRy);
						pathi.Transform(matrix);
						PointF[] linei=device.TransformPoints(pathi.PathPoints);
						pathi.Reset();
						pathi.AddBeziers(linei);
						path.AddPath(pathi, true);
					}
					
					GraphicsPath patho=new GraphicsPath();
					patho.AddEllipse(-outerRx, -outerRy, 2*outerRx, 2*outerRy);
					patho.Transform(matrix);
					PointF[] lineo=device.TransformPoints(patho.PathPoints);
					patho.Reset();
					patho.AddBeziers(lineo);
					path.AddPath(patho, true);
				}
				else
				{
					GraphicsPath patho= new GraphicsPath();
					patho.AddArc(-outerRx, -outerRy, 2*outerRx, 2*outerRy, startAngle, sweepAngle);
					patho.Transform(matrix);
					PointF[] lineo=device.TransformPoints(patho.PathPoints);
					patho.Reset();
					patho.AddBeziers(lineo);

					// With a hole, the path runs along the inner arc, jumps to the outer arc's end
					// and follows the outer arc backwards, forming an annular wedge.
					if (innerRx>0 && innerRy>0)
					{
						GraphicsPath pathi=new GraphicsPath();
						pathi.AddArc(-innerRx, -innerRy, 2*innerRx, 2*innerRy, startAngle, sweepAngle);
						pathi.Transform(matrix);
						PointF[] linei=device.TransformPoints(pathi.PathPoints);
						pathi.Reset();
						pathi.AddBeziers(linei);
						path.AddPath(pathi, true);
						path.AddLine(path.GetLastPoint(), patho.GetLastPoint());
					}
					else
					{
						// Without a hole, the path starts at the projected centre and joins the
						// reversed outer arc, giving a pie slice.
						PointF[] centerPoint=device.TransformPoints(new PointF[]{center});
						path.AddLines(centerPoint);
					}

					patho.Reverse();
					path.AddPath(patho, true);
					path.CloseAllFigures();
				}

				return path;
			}
		}

		/// <summary>
		/// The side surface of an elliptic cylinder, cone or frustum standing on the current plane.
		/// Its base ellipse has radii rx and ry around center, and it rises by height along the
		/// plane's Z. The top radii are the base radii times topRadiusFactor, and the surface
		/// covers only startAngle to endAngle. Tag carries per-sector data for SectorRenderer.
		/// </summary>
		private sealed class PolarPolygon
		{
			private PointF center;
			private float rx, ry;
			private float height;
			private float topRadiusFactor;
			private double startAngle, endAngle;
			private bool isOuterNormal=true;
			private object tag;
			
			public PointF Center { get { return center; } }
			public float Rx { get { return rx; } }
			public float Ry { get { return ry; } }
			public float Height { get { return height; } }
			public float TopRadiusFactor { get { return topRadiusFactor; } }
			public double StartAngle { get { return this.startAngle; } }
			public double EndAngle { get { return this.endAngle; } }
			public double SweepAngle { get { return endAngle-startAngle; } }
			public object Tag { get { return tag; } set { tag=value; } }
			public bool IsOuterNormal
			{
				get
				{
					return this.isOuterNormal;
				}
				set
				{
					isOuterNormal=value;
				}
			}

			/// <summary>
			/// Only the sweep's size is kept, capped at 2π. The start is wrapped into [0,2π) and
			/// the end recomputed. For example, start=-π/2 and end=π/2 become 3π/2 and 5π/2, while
			/// start=1 and end=0 become 1 and 2.
			/// </summary>
			public PolarPolygon(PointF center, float Rx, float Ry, float height, float topRadiusFactor, double startAngle, double endAngle, object tag)
			{
				this.center=center;
				this.rx=Rx;
				this.ry=Ry;
				this.height=height;
				this.topRadiusFactor=topRadiusFactor;
				this.tag=tag;
				
				double sweepAngle=Math.Abs(endAngle-startAngle);
				if (sweepAngle>2*Math.PI) sweepAngle=2*Math.PI; // Circle or its part are the only admissible cases.
				this.startAngle=startAngle;
				this.startAngle%=2*Math.PI;
				if (this.startAngle<0) this.startAngle+=2*Math.PI;
				this.endAngle=this.startAngle+sweepAngle;
			}

			/// <summary>
			/// Bounds give radii of half the width and half the height; the bounds overload copying
			/// from another polygon builds the inner wall of a hollow sector.
			/// </summary>
			public PolarPolygon(PointF center, RectangleF bounds, float height, float topRadiusFactor, double startAngle, double endAngle): this(center, bounds.Width/2, bounds.Height/2, height, topRadiusFactor, startAngle, endAngle, null){}
			public PolarPolygon(PolarPolygon polygon, double startAngle, double endAngle): this(polygon.center, polygon.rx, polygon.ry, polygon.height, polygon.topRadiusFactor, startAngle, endAngle, polygon.tag){}
			public PolarPolygon(PolarPolygon polygon, RectangleF bounds): this(polygon.center, bounds, polygon.height, polygon.topRadiusFactor, polygon.startAngle, polygon.endAngle){}
			
			/// <summary>
			/// Finds where the projected cylinder side touches its silhouette. The k terms define
			/// k1·sin φ + k2·cos φ + k3 = 0, and phi1 and phi2 are its two roots, obtained through
			/// theta=asin(-k3/len) and gamma=asin(k2/len). In orthogonal view k3 is 0. Almost-zero
			/// k1 and k2 fall back to 0..π.
			/// </summary>
			public static void CalculateSecantAngleCylinder(Vector3d center, Vector3d top, float rx, float ry, Device2d device, out double phi1, out double phi2)
			{
				Matrix3d m=device.Planificator;
				Matrix3d t=device.Transform3d;
				Matrix3d q=m*t;

				Vector3d f=center*t;
				Vector3d ff=top*t;

				double kt=ff.X-f.X;
				double kff=ff.Y-f.Y;
				
				double a1=q.M11, a2=q.M12, a3=q.M14;
				double b1=q.M21, b2=q.M22, b3=q.M24;
				double c1=q.M31, c2=q.M32, c3=q.M34;
				double d1=q.M41, d2=q.M42, d3=q.M44;

				double k1, k2, k3;

				if (device.Projection==ProjectionType.Orthogonal)
				{
					k1=rx*(kff*a1-kt*a2);
					k2=ry*(kt*b2-kff*b1);
					k3=0; // This is good for the object placed at the origin; may be achieved by the appropriate translation, ideally.
				}
				else
				{
					k1=rx*(kt*(d2*a3-a2*d3)+kff*(a1*d3-d1*a3)+center.Z*(kt*(c2*a3-a2*c3)+kff*(a1*c3-c1*a3)));
					k2=ry*(kt*(b2*d3-d2*b3)+kff*(d1*b3-b1*d3)+center.Z*(kt*(b2*c3-c2*b3)+kff*(c1*b3-b1*c3)));
					k3=rx*ry*(kt*(b2*a3-a2*b3)+kff*(a1*b3-b1*a3));
				}
				
				double len=Math.Sqrt(k1*k1+k2*k2);
				if (len<=0.00001f)
				{
					phi1=0; phi2=Math.PI;
					return;
				}
 
                double theta = Math.Asin(-k3 / len);
                double gamma = Math.Asin(k2 / len);
                if (k1 >= 0)
                {
                    phi1 = theta - gamma;
                    phi2 = Math.PI - theta - gamma; 
                }
                else
                {
                    phi1 = gamma - theta; 
                    phi2 = theta + gamma + Math.PI; 
                }

                // If the face spanned by the radius at phi1 and the axis is turned away, the roots
                // are swapped, with phi2 raised by 2π when needed, so the phi1→phi2 range is
                // always the back part.
                Vector3d ort1 = device.LastPlaneOx * (float)(rx*Math.Cos(phi1)) + device.LastPlaneOy*(float)(ry*Math.Sin(phi1)), 
                         v = top - center;
                if (!device.IsPlaneOrientedToObserver(center, ort1, v))
                {
                    double t2 = phi1;
					phi1=phi2; phi2=t2;
					if (phi2 < phi1) phi2 += 2*Math.PI;
                }

				phi1 %= 2*Math.PI;

				// Shifts both angles by the same 2π so phi1 falls below π while their difference
				// is kept.
				if (phi1 >= Math.PI)
				{
					phi1-= 2*Math.PI; phi2-=2*Math.PI;
				}
			}

			/// <summary>
			/// Same root form as the cylinder, with the projected apex (tx,ty) entering the
			/// coefficients. If either asin argument exceeds 1 there is no real tangent, and the
			/// whole circle 0..2π is returned. The assignment of roots depends on handedness.
			/// </summary>
			public static void CalculateSecantAngleCone(Vector3d center, Vector3d top, float rx, float ry, Device2d device, out double phi1, out double phi2)
			{
				Matrix3d m=device.Planificator;
				Matrix3d t=device.Transform3d;
				Matrix3d q=m*t;

				Vector3d ft=top*t;

				double tx=ft.X;
				double ty=ft.Y;

				double a1=q.M11, a2=q.M12, a3=q.M14;
				double b1=q.M21, b2=q.M22, b3=q.M24;
				double c1=q.M31, c2=q.M32, c3=q.M34;
				double d1=q.M41, d2=q.M42, d3=q.M44;

				double k1, k2, k3;

				if (device.Projection==ProjectionType.Orthogonal)
				{
					k1=rx*(tx*a2-ty*a1-d1*a2+d2*a1+center.Z*(c2*a1-c1*a2));
					k2=ry*(ty*b1-tx*b2+d1*b2-d2*b1+center.Z*(c1*b2-c2*b1));
					k3=rx*ry*(b2*a1-b1*a2);
				}
				else
				{
					k1=rx*(tx*(a2*d3-a3*d2)-ty*(a1*d3-a3*d1)-d1*a2+d2*a1+center.Z*(tx*(c3*a2-c2*a3)-ty*(c3*a1-c1*a3)-c1*a2+c2*a1));
					k2=ry*(tx*(d2*b3-b2*d3)-ty*(d1*b3-b1*d3)+d1*b2-d2*b1+center.Z*(tx*(c2*b3-c3*b2)-ty*(c1*b3-c3*b1)+c1*b2-c2*b1));
					k3=rx*ry*(b2*a1-b1*a2-tx*(b2*a3-b3*a2)-ty*(b3*a1-b1*a3));
				}

				double len=Math.Sqrt(k1*k1+k2*k2);
				if (Math.Abs(k3/len)>1 || Math.Abs(k2/len)>1)
				{
					phi1=0; phi2=2*Math.PI;
					return;
				}

				double theta=Math.Asin(-k3/len);
				double gamma=Math.Asin(k2/len);
				if (!device.IsLeftHandWorld)
				{
					phi1=gamma-theta;
					phi2=theta+gamma+Math.PI;
				}
				else
				{
					phi1=theta-gamma;
					phi2=Math.PI-theta-gamma;
				}
			}

			/// <summary>
			/// Picks the silhouette model from how the top and bottom rims appear in projection,
			/// comparing their projected X radii with depth dropped. A top factor of 1 or equal
			/// lengths gives a cylinder. A smaller top gives a cone with its apex at height/(1-f).
			/// A larger top gives an inverted cone, handled below. A zero bottom length makes the
			/// ratio infinite or NaN, and NaN falls through to the cylinder case.
			/// </summary>
			public void GetSecantAngles(Device2d device, out double phi1, out double phi2)
			{
				Vector3d bottomCenter=device.LastPlaneOrigin+device.LastPlaneOx*center.X+device.LastPlaneOy*center.Y;
				Vector3d bottomEdge=bottomCenter+device.LastPlaneOx*rx;
				Vector3d topCenter=device.LastPlaneOrigin+device.LastPlaneOx*center.X+device.LastPlaneOy*center.Y+device.LastPlaneOz*height;
				Vector3d topEdge=topCenter+device.LastPlaneOx*rx*topRadiusFactor;

				bottomEdge=bottomEdge*device.Transform3d-bottomCenter*device.Transform3d;
				topEdge=topEdge*device.Transform3d-topCenter*device.Transform3d;
				bottomEdge.Z=0f;
				topEdge.Z=0f;

				float bottomLength=bottomEdge.Length;
				float ratio=topEdge.Length/bottomLength;

				if (topRadiusFactor==1f)
				{
					CalculateSecantAngleCylinder(bottomCenter, topCenter, rx, ry, device, out phi1, out phi2);
					return;
				}

				if (ratio<1f)
				{
					float apexHeight=height/(1f-topRadiusFactor);
					topCenter=device.LastPlaneOrigin+device.LastPlaneOx*center.X+device.LastPlaneOy*center.Y+device.LastPlaneOz*apexHeight;
					CalculateSecantAngleCone(bottomCenter, topCenter, rx, ry, device, out phi1, out phi2);
					return;
				}

				if (ratio>1f)
				{
					// For f>1 the apex lies below the top. For example, height 100 and f=2 give
					// depth 200, i.e. 100 below the bottom, where the radius shrinks to 0.
					// Handedness is flipped for this call only and restored right after.
					float apexDepth=height*topRadiusFactor/(topRadiusFactor-1f);
					bottomCenter=topCenter;
					topCenter=bottomCenter-device.LastPlaneOz*apexDepth;
					bool isLeftHandWorld=device.IsLeftHandWorld;
					device.IsLeftHandWorld=!device.IsLeftHandWorld;
					CalculateSecantAngleCone(bottomCenter, topCenter, rx, ry, device, out phi1, out phi2);
					device.IsLeftHandWorld=isLeftHandWorld;
					return;
				}

				CalculateSecantAngleCylinder(bottomCenter, topCenter, rx, ry, device, out phi1, out phi2);
			}

			/// <summary>
			/// GDI+ arc angles are polar angles of the ellipse point, so each parametric angle φ is
			/// turned into atan2(ry·sin φ, rx·cos φ). For example, rx=2, ry=1 and φ=π/4 give about
			/// 26.6°. The bottom arc, the reversed top arc (or the apex when the factor is 0) and
			/// the closing line together outline the side.
			/// </summary>
			public GraphicsPath ToGraphicsPath(Device2d device)
			{
				GraphicsPath path=new GraphicsPath();
				Matrix matrix=new Matrix(1, 0, 0, 1, center.X, center.Y);

				double start=Math.Atan2(ry*Math.Sin(startAngle), rx*Math.Cos(startAngle));
				double end=Math.Atan2(ry*Math.Sin(endAngle), rx*Math.Cos(endAngle));
				if (start<0) start+=2*Math.PI;
				if (end<0) end+=2*Math.PI;
				if (end<start) end+=2*Math.PI;

				float arcStart=(float)(start*180/Math.PI);
				float arcSweep=(float)((end-start)*180/Math.PI);

				GraphicsPath bottomPath=new GraphicsPath();
				RectangleF bottomRect=new RectangleF(-rx, -ry, 2*rx, 2*ry);
				bottomPath.AddArc(bottomRect, arcStart, arcSweep);
				bottomPath.Transform(matrix);
				PointF[] points=device.TransformPoints(bottomPath.PathPoints);
				bottomPath.Reset();
				bottomPath.AddBeziers(points);
				path.AddPath(bottomPath, false);

				using (new StateKeeper(device))
				{
					Vector3d origin=device.LastPlaneOrigin, ox=device.LastPlaneOx, oy=device.LastPlaneOy, oz=device.LastPlaneOz;
					// The top rim is drawn on a copy of the plane raised by height inside the
					// StateKeeper scope.
					device.SetPlane(origin+oz*height, ox, oy);

					if (topRadiusFactor>0f)
					{
						float topRx=rx*topRadiusFactor;
						float topRy=ry*topRadiusFactor;
						RectangleF topRect=new RectangleF(-topRx, -topRy, 2*topRx, 2*topRy);
						GraphicsPath topPath=new GraphicsPath();
						topPath.AddArc(topRect, arcStart, arcSweep);
						topPath.Transform(matrix);
						points=device.TransformPoints(topPath.PathPoints);
						topPath.Reset();
						topPath.AddBeziers(points);
						topPath.Reverse();
						path.AddPath(topPath, true);
					}
					else
					{
						PointF[] apex=new PointF[]{new PointF(center.X, center.Y)};
						apex=device.TransformPoints(apex);
						path.AddLines(apex);
					}
				}

				path.CloseAllFigures();
				return path;
			}
		}
		#endregion

		#region Polar sector processor

		/// <summary>
		/// Draws Sector3d shapes as one group. Each sector becomes a full-height outer cylinder
		/// piece, and the pieces are split into back and front parts and sorted. The order is: lids
		/// in one pass, back parts, front parts, then lids in the second pass. Each part brings its
		/// own walls and radial faces along.
		/// </summary>
		private sealed class SectorRenderer
		{
			private Device2d device;

			private enum SectorElement
			{ 
				TopLid, BottomLid, OuterSide, InnerSide, StartSide, EndSide
			}

			private sealed class SectorData2d
			{
				private GrapeCity.QuaveRen.Chart.Graphics.Shapes.Sector3d sector;
				public Vector3d Center3d;

				
				public Sector3d Sector { get { return sector; } }

				public SectorData2d(Sector3d sector) 
				{
					this.sector=sector;
				}
			}

			private SectorRenderer() {}

			public SectorRenderer(Device2d device)
			{
				this.device=device;
			}

			/// <summary>
			/// Whether a call draws bottom or top lids is the base plane's orientation XOR
			/// isVisible, so calling with false and then true draws each sector's two lids once
			/// each. The plane origin is moved to the sector centre, or to centre plus height for
			/// the top, so the sector is drawn around (0,0).
			/// </summary>
			private void DrawLids(ICollection polygons, bool isVisible)
			{
				using (new StateKeeper(device))
				{
					Vector3d originalOx=device.LastPlaneOx, originalOy=device.LastPlaneOy, originalOz=device.LastPlaneOz;
					bool isBottomVisible=device.IsPlaneOrientedToObserver(device.LastPlaneOrigin, originalOx, originalOy);
					isBottomVisible=isBottomVisible^isVisible;
					
					foreach (PolarPolygon polygon2D in polygons)
					{
						SectorData2d data2d=polygon2D.Tag as SectorData2d;
						if (data2d==null) continue;

						Sector3d sector=data2d.Sector;

						// Wrapping a lid in a registered draw turns its painted region into a hit
						// area for the sector's mouse handler.
						if (sector.MouseHandler!=null) device.RegisteredDrawStart();
						
						Backdrop fillStyle;
						if (isBottomVisible) 
						{
							device.SetPlane(data2d.Center3d, originalOx, originalOy);
							fillStyle=GetFillStyle(SectorElement.BottomLid, sector.FillStyle);
						}
						else
						{
							device.SetPlane(data2d.Center3d+originalOz*sector.Height, originalOx, originalOy);
							fillStyle=GetFillStyle(SectorElement.TopLid, sector.FillStyle);
						}
						
						RectangleF oRect=sector.OuterBounds;
						RectangleF iRect=sector.InnerBounds;
						device.DrawSectorInternal(sector.LineStyle, fillStyle, new PointF(0, 0), iRect.Width/2, iRect.Height/2, oRect.Width/2, oRect.Height/2, (float)polygon2D.StartAngle, (float)polygon2D.SweepAngle);

						if (sector.MouseHandler!=null) device.RegisteredDrawEnd(sector.MouseHandler, sector.ItemIndex);
					}
				}
			}

			/// <summary>
			/// Draws one back or front piece. Back pieces go outer wall, then radial faces, then
			/// inner wall; front pieces go inner wall, faces, outer wall, so farther surfaces come
			/// first. The two faces are ordered by which end lies nearer the band's mid-angle,
			/// reversed for front pieces.
			/// </summary>
			private void DrawSectorSegment(PolarPolygon polygon, double phi1, double phi2, bool isBack)
			{
				SectorData2d data2d=polygon.Tag as SectorData2d;
				if (data2d==null) return;

				double middlePart=(phi2+phi1)/2;
				double startAngle=SectorRenderer.Comparer.ReduceAngle(phi1, phi2, polygon.StartAngle);
				double endAngle=SectorRenderer.Comparer.ReduceAngle(phi1, phi2, polygon.EndAngle);
				
				int startSideDevice, endSideDevice;
				if (Math.Abs(startAngle-middlePart)<Math.Abs(endAngle-middlePart)) // Startside was visible
				{
					startSideDevice=0;
					endSideDevice=1;
				}
				else
				{
					startSideDevice=1;
					endSideDevice=0;
				}

				int outerside, innerside, otherside;
				if (isBack)
				{
					otherside=0;
					innerside=1;
					outerside=2;
				}
				else
				{
					outerside=0;
					innerside=1;
					otherside=2;
					startSideDevice=(startSideDevice+1)%2; 
					endSideDevice=(endSideDevice+1)%2;
				}


				if (data2d.Sector.MouseHandler!=null) device.RegisteredDrawStart();

				for (int i=0; i<3; i++)
				{
					if (i==otherside)
					{
						device.DrawPolarPolygonSpotlit(data2d.Sector.LineStyle, data2d.Sector.FillStyle, polygon, new Device2d.PolarPolygonDrawer(this.device.DrawPolarPolygonImplementation), new Device2d.PolarPolygonLightmapDrawer(this.device.DrawPolarPolygonLightmap));
					}

					if (i==innerside)
					{
						for (int j=0; j<2; j++)
						{
							// A radial face is drawn only on the piece whose start (or end)
							// matches the sector's real start (or end) modulo 2π, within 1e-5, so
							// split pieces do not draw inner cut faces.
							if (j==startSideDevice && Math.Abs((polygon.StartAngle-data2d.Sector.StartAngle)%(2*Math.PI))<0.00001)
								DrawPolarPlane(data2d.Sector, SectorElement.StartSide);
							if (j==endSideDevice)
							{
								double safn=data2d.Sector.StartAngle+data2d.Sector.SweepAngle;
								if (Math.Abs((polygon.EndAngle-safn)%(2*Math.PI))<0.00001)
									DrawPolarPlane(data2d.Sector, SectorElement.EndSide);
							}
						}
					}

					if (i==outerside)
					{
						RectangleF innerBounds=data2d.Sector.InnerBounds;
						if (innerBounds!=RectangleF.Empty)
						{
							// The inner wall reuses the piece's angles with inner radii;
							// IsOuterNormal false makes CalcRadialLight reverse its normals.
							PolarPolygon inner=new PolarPolygon(polygon, innerBounds);
							inner.IsOuterNormal = false;
							device.DrawPolarPolygonSpotlit(data2d.Sector.LineStyle, data2d.Sector.FillStyle, inner, new Device2d.PolarPolygonDrawer(this.device.DrawPolarPolygonImplementation), new Device2d.PolarPolygonLightmapDrawer(this.device.DrawPolarPolygonLightmap));
						}
					}
				}

				if (data2d.Sector.MouseHandler!=null) device.RegisteredDrawEnd(data2d.Sector.MouseHandler, data2d.Sector.ItemIndex);
			}

			/// <summary>
			/// A rectangular face from the inner to the outer radius at the start or end angle,
			/// extended up by the sector height. The end face swaps plane axes and point
			/// coordinates, so both describe the same shape but with opposite orientation, which
			/// reverses the lighting normal ortX^ortY. l1 and l2 are the elliptical radii at that
			/// angle.
			/// </summary>
			private void DrawPolarPlane(Sector3d sector, SectorElement element)
			{
				double angle;
				if (element==SectorElement.StartSide) angle=sector.StartAngle;
				else angle=sector.StartAngle+sector.SweepAngle;
				
				Vector2d scaledInner=new Vector2d(sector.InnerBounds.Width/2 * (float)Math.Cos(angle), sector.InnerBounds.Height/2 * (float)Math.Sin(angle));
				Vector2d scaledOuter=new Vector2d(sector.OuterBounds.Width/2 * (float)Math.Cos(angle), sector.OuterBounds.Height/2 * (float)Math.Sin(angle));

				Vector3d x=device.LastPlaneOx, y=device.LastPlaneOy, z=device.LastPlaneOz;
				
				Vector3d normPart=x * scaledOuter.X + y * scaledOuter.Y;
				normPart/=normPart.Length;
				float l1=scaledInner.Length, l2=scaledOuter.Length;
				using (new StateKeeper(device))
				{
					Vector3d origin=device.LastPlaneOrigin + x * sector.Center.X + y * sector.Center.Y;
					PointF[] polygon;
					if (element==SectorElement.StartSide)
					{
						polygon=new PointF[]{new PointF(l1, 0), new PointF(l2, 0), new PointF(l2, sector.Height), new PointF(l1, sector.Height)};
						device.SetPlane(origin, normPart, z);
					}
					else
					{
						polygon=new PointF[]{new PointF(0, l1), new PointF(sector.Height, l1), new PointF(sector.Height, l2), new PointF(0, l2)};
						device.SetPlane(origin, z, normPart);
					}

					Backdrop fillStyle=GetFillStyle(SectorElement.StartSide, sector.FillStyle);

					fillStyle.FitToRectangle(polygon);
					device.DrawPolygonInternal(sector.LineStyle, fillStyle, polygon);
				}
			}

			#region the implementation

			#region sector comparer

			/// <summary>
			/// Orders pieces by how close their nearer end lies to the band's central angle,
			/// closest first. The ±0.001 nudges ends inward so neighbours sharing a boundary do not
			/// tie.
			/// </summary>
			private class Comparer: IComparer
			{
				private double phi1, phi2, centralAngle;

				public Comparer(double phi1, double phi2)
				{
					this.phi1=phi1;
					this.phi2=phi2;
					this.centralAngle=(phi1+phi2)/2;
				}

				/// <summary>
				/// Brings an angle near the band by one 2π step. For example, band [0.5,3.6] with
				/// angle 7.0 gives 0.5+(6.5 mod 2π)≈0.717.
				/// </summary>
				public static double ReduceAngle(double startAngle, double endStart, double angle)
				{
					if (angle<startAngle) return startAngle+(angle-startAngle)%(2*Math.PI)+2*Math.PI;
					if (angle>endStart) return startAngle+(angle-startAngle)%(2*Math.PI);
					return angle;
				}

				public int Compare(object x, object y)
				{
					if (x==y) return 0;
					PolarPolygon f=x as PolarPolygon, s=y as PolarPolygon;

					double angleFStart=ReduceAngle(phi1, phi2, f.StartAngle);
					double angleSStart=ReduceAngle(phi1, phi2, s.StartAngle);
					double angleFEnd=ReduceAngle(phi1, phi2, f.EndAngle);
					double angleSEnd=ReduceAngle(phi1, phi2, s.EndAngle);

					double fDiff=Math.Min(Math.Abs(angleFStart+0.001-centralAngle), Math.Abs(angleFEnd-0.001-centralAngle));
					double sDiff=Math.Min(Math.Abs(angleSStart+0.001-centralAngle), Math.Abs(angleSEnd-0.001-centralAngle));

					if (fDiff<sDiff) return -1;
					if (fDiff>sDiff) return 1;
					return 0;
				}
			}
			#endregion

			/// <summary>
			/// The silhouette angles of the first sector are used to sort every piece. Back pieces
			/// go in ascending order; front pieces are sorted against the front band and reversed,
			/// so those nearest its centre are painted last.
			/// </summary>
			public void DrawSectors(ICollection sectors)
			{
				if (sectors.Count==0) return;

				using (new StateKeeper(device))
				{
					#region step 1: prepare all positions
					ArrayList polygons=this.PrepareSectors(sectors);
					if (polygons.Count==0) return;
					#endregion

					#region step 2: transform
					ArrayList frontPolarPolygons=new ArrayList();
					ArrayList backPolarPolygons=new ArrayList();
					foreach (PolarPolygon polygon in polygons)
					{
						device.TransformPolarPolygon(polygon, frontPolarPolygons, backPolarPolygons);
					}
					#endregion

					#region step 3: sort front and back planes
					double phi1=0, phi2=Math.PI;
					(polygons[0] as PolarPolygon).GetSecantAngles(this.device, out phi1, out phi2);
					backPolarPolygons.Sort(new Comparer(phi1, phi2));
					frontPolarPolygons.Sort(new Comparer(phi2, phi1+2*Math.PI));
					frontPolarPolygons.Reverse();
					#endregion
		
					#region step 4: draw bottoms plane
					this.DrawLids(polygons, false);
					#endregion

					#region step 5: draw back polygons
					foreach (PolarPolygon polygon in backPolarPolygons)
					{
						DrawSectorSegment(polygon, phi1, phi2, true);
					}
					#endregion

					#region step 6: draw front polygons
					foreach (PolarPolygon polygon in frontPolarPolygons)
					{
						DrawSectorSegment(polygon, phi2, phi1+2*Math.PI, false);
					}
					#endregion
		
					#region step 7: draw tops
					this.DrawLids(polygons, true);
					#endregion
				}
			}

			/// <summary>
			/// Sectors with invisible fills are skipped. Each remaining sector becomes a
			/// PolarPolygon of its outer bounds and height with top factor 1, tagged with its world
			/// centre for the lid pass.
			/// </summary>
			private ArrayList PrepareSectors(ICollection sectors)
			{
				ArrayList sectors2d=new ArrayList();

				Vector3d x=device.LastPlaneOx, y=device.LastPlaneOy;
				Vector3d originalCenter, center;
				foreach (Sector3d sector in sectors)
				{
					if (sector.FillStyle.IsInvisible) continue;

					originalCenter=device.LastPlaneOrigin + x * sector.Center.X + y * sector.Center.Y;
					center=originalCenter;
					SectorData2d sector2d=new SectorData2d(sector);
					sector2d.Center3d=center;
					PolarPolygon ppolygon=new PolarPolygon(sector.Center, sector.OuterBounds, sector.Height, 1f, (double)sector.StartAngle, (double)(sector.StartAngle+sector.SweepAngle));
					ppolygon.Tag=sector2d;
					sectors2d.Add(ppolygon);
				}

				return sectors2d;
			}

			/// <summary>
			/// Gradient fills become solid colours for lids and radial faces, keeping alpha. A
			/// vertical gradient gives the top lid Color2 and everything else Color; any other
			/// gradient uses Color. Non-gradient styles are returned as the same instance.
			/// </summary>
			private static Backdrop GetFillStyle(SectorElement element, Backdrop fillStyle)
			{
				if (fillStyle.Style==BackdropStyle.Gradient)
				{
					if (fillStyle.Gradient==GradientType.Vertical) // A most tricky situation
					{
						if (element==SectorElement.TopLid) 
						{
							return new Backdrop(fillStyle.Color2, fillStyle.Alpha);
						}
						else if (element==SectorElement.BottomLid) 
						{
							return new Backdrop(fillStyle.Color, fillStyle.Alpha);
						}
						
						return new Backdrop(fillStyle.Color, fillStyle.Alpha);
					}
					else return new Backdrop(fillStyle.Color, fillStyle.Alpha);
				}
				
				return fillStyle;
			}
			#endregion
		}

		#endregion

		#region Sector Drawer

		/// <summary>
		/// With an infinite light, non-solid fills are drawn and then covered by a mask-coloured
		/// copy with a mask-coloured outline, while solid fills are drawn once in the spotlit
		/// colour. With a finite light, light is sampled on rings around the sector, the samples
		/// are turned into a path gradient, and the exact sector outline is filled with it.
		/// </summary>
		private void DrawSectorSpotlit(Line lineStyle, Backdrop fillStyle, Sector sector, SectorDrawer sectorDrawer, LightCalculator lc)
		{
			if (this.DirectionalLightRatio==0)
			{
				sectorDrawer(lineStyle, fillStyle, sector);
				return;
			}

			if (this.InfiniteLightSource)
			{
				float lightPower=lc.GetInfiniteLightPower();
				if (fillStyle.GraphicsBackdropStyle!=BackdropStyle.Solid)
				{
					sectorDrawer(lineStyle, fillStyle, sector);
					Color shadeColor=LightCalculator.GetLightMaskingColor(lightPower);
					Line shadeLine=new Line(shadeColor);
					Backdrop shadeFillStyle=new Backdrop(shadeColor);
					sectorDrawer(shadeLine, shadeFillStyle, sector);
				}
				else
				{
					Color spotlitColor=LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, lightPower);
					Line spotlitLine=lineStyle==null ? new Line(spotlitColor) : lineStyle;
					Backdrop spotlitFillStyle=new Backdrop(spotlitColor);
					sectorDrawer(spotlitLine, spotlitFillStyle, sector);
				}
			}
			else
			{
				#region  base step 1: check a special situation: the sector is a circle
				bool isItCircle=Math.Abs(sector.sweepAngle-2*Math.PI)<0.001;
				float linePart=sector.sweepAngle/(SectorLightAccuracy-1);
				// Both sampling radii are divided by cos(half step). For example, a sweep of π/2
				// gives a step of 0.1745 and a factor of about 1.0038, so radius 100 becomes
				// 100.38.
				float outerUpperBouds=(float)(Math.Max(sector.outerRx, sector.outerRy)/Math.Cos(linePart/2));
				float innerLowerBouds=(float)(Math.Min(sector.innerRx, sector.innerRy)/Math.Cos(linePart/2));
				PointF center=this.TransformPoints(new PointF[]{sector.center})[0];
				#endregion	

				#region base step 2: prepare the outer circuit
				PointF[] internalPoints=new PointF[SectorLightAccuracy], externalPoints=new PointF[SectorLightAccuracy];
				for (int i=0; i<SectorLightAccuracy; i++)
				{
					float currCos=(float)Math.Cos(sector.startAngle+i*linePart), currSin=(float)Math.Sin(sector.startAngle+i*linePart);
					// internalPoints lie on the outer sampling radius and externalPoints on the
					// inner one; the latter are reversed so the ring outline runs around without
					// crossing.
					internalPoints[i]=new PointF(sector.center.X + outerUpperBouds*currCos, sector.center.Y + outerUpperBouds*currSin);
					if (!isItCircle) externalPoints[i]=new PointF(sector.center.X + innerLowerBouds*currCos, sector.center.Y + innerLowerBouds*currSin);
				}

				if (!isItCircle) Array.Reverse(externalPoints);
				#endregion

				#region  base step 3: prepare the light mask
				// A full circle uses only the outer ring and puts a separately lit centre point in
				// the brush; otherwise both rings give 2×SectorLightAccuracy surround colours.
				int lightPointsNumber=isItCircle ? SectorLightAccuracy : (SectorLightAccuracy*2);
				Color[] lightPowers=new Color[lightPointsNumber];
				for (int i=0; i<lightPointsNumber; i++)
				{
					float lightPower;
					if (i<SectorLightAccuracy)
					{
						lightPower=lc.GetFiniteLightPower(internalPoints[i]);
					}
					else
					{
						lightPower=lc.GetFiniteLightPower(externalPoints[i-SectorLightAccuracy]);
					}

					if (fillStyle.GraphicsBackdropStyle!=BackdropStyle.Solid)
					{
						lightPowers[i]=LightCalculator.GetLightMaskingColor(lightPower);
					}
					else
					{
						lightPowers[i]=LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, lightPower);
					}
				}
				#endregion
						
				#region  base step 4: draw light mask
				GraphicsPath path=new GraphicsPath();
				path.AddLines(this.TransformPoints(internalPoints));
				if (!isItCircle) path.AddLines(this.TransformPoints(externalPoints));
				path.CloseAllFigures();
						
				try
				{
					PathGradientBrush brush=new PathGradientBrush(path);
					if (isItCircle)
					{
						float cPower=lc.GetFiniteLightPower(sector.center);
						brush.CenterPoint=center;
						if (fillStyle.GraphicsBackdropStyle!=BackdropStyle.Solid) brush.CenterColor=LightCalculator.GetLightMaskingColor(cPower);
						else brush.CenterColor=LightCalculator.GetSpotlitColor(fillStyle.GraphicsColor1, cPower);
					}
					else brush.CenterColor=GraphicsUtils.GetAverageColor(lightPowers);
					brush.SurroundColors=lightPowers;

					GraphicsPath gp=sector.ToGraphicsPath(this);
					using (gp)
					{
						if (brush!=null) 
						{
							_canvas.FillPath(brush, gp);
						}
					}
				}
				catch {}
				#endregion
			}
		}

		/// <summary>
		/// The sector is turned into a device-space path once, then filled and stroked; a null path
		/// is skipped.
		/// </summary>
		private void DrawSectorImplementation(Line lineStyle, Backdrop fillStyle, Sector sector)
		{
			using (GraphicsPath path=sector.ToGraphicsPath(this))
			{
				if (path == null) return;

				if (fillStyle != null)
				{
					Brush brush= (fillStyle.GraphicsBackdropStyle==BackdropStyle.Solid) || (fillStyle.GraphicsBackdropStyle==BackdropStyle.Pattern) ? GrapeCity.QuaveRen.Chart.Graphics.Canvas.PrepareBrush(fillStyle) : GrapeCity.QuaveRen.Chart.Graphics.Canvas.PrepareBrush(fillStyle, this.CalculateBrushTransform(fillStyle));

					if (brush != null) using (brush)
					{
						_canvas.FillPath(brush, path);
					}
				}

				if (lineStyle != null)
				{
					Pen pen=GrapeCity.QuaveRen.Chart.Graphics.Canvas.PreparePen(lineStyle);

					if (pen != null) using (pen)
					{
						_canvas.DrawPath(pen, path);
					}
				}
			}
		}
		#endregion

		#region Shapes collection drawing

		/// <summary>
		/// Non-sector shapes are drawn immediately, in collection order. All Sector3d shapes are
		/// held back and drawn together afterwards so their pieces can be depth-sorted as a group,
		/// which places them over the other shapes.
		/// </summary>
		protected override void DrawInternal(ICollection collection)
		{
			ArrayList sectors=new ArrayList();
			foreach (Shape shape in collection)
			{
				Sector3d sector=shape as Sector3d;
				if (sector!=null)
				{
					sectors.Add(sector);
				}
				else
				{
					shape.Draw(this);
				}
			}

			if (sectors.Count>0)
			{
				SectorRenderer renderer=new SectorRenderer(this);
				renderer.DrawSectors(sectors);
			}
		}
		#endregion

		#region GraphicsPath Drawing process

		/// <summary>
		/// Expects a path already in device coordinates; either style may be null to skip filling
		/// or stroking.
		/// </summary>
		private void DrawGraphicsPathImplementation(Line lineStyle, Backdrop fillStyle, GraphicsPath path)
		{
			if (fillStyle != null)						
			{ 
                Brush brush = ((fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid) || (fillStyle.GraphicsBackdropStyle == BackdropStyle.Pattern)) ? Canvas.PrepareBrush(fillStyle) : Canvas.PrepareBrush(fillStyle, this.CalculateBrushTransform(fillStyle));

				if (brush != null)						
				{ 
					using (brush) 
					{ 
						_canvas.FillPath(brush, path); 
					} 
				} 
			}

			if (lineStyle != null)
			{
				Pen pen=GrapeCity.QuaveRen.Chart.Graphics.Canvas.PreparePen(lineStyle);

				if (pen != null)
				{
					using (pen) 
					{ 
						_canvas.DrawPath(pen, path); 
					} 
				}
			}
		}
		#endregion

		#region Polyline Drawing process
		/// <summary>
		/// The plane-space entry point defaults to round joins, while the device-space helper below
		/// defaults to miter.
		/// </summary>
		protected override void DrawPolylineInternal(Line style, PointF[] polyline, bool isClosed, bool isCentered)
		{
			DrawPolylineInternal(style, polyline, isClosed, isCentered, LineJoin.Round);
		}

		protected override void DrawPolylineInternal(Line style, PointF[] polyline, bool isClosed, bool isCentered, LineJoin lineJoin)
		{
			if (style == null)
			{
				return;
			}

			// The polyline is transformed here because the Implementation helper expects device
			// coordinates.
			PointF[] points = this.TransformPoints(polyline);
			this.DrawPolylineImplementation(style, points, isClosed, isCentered, lineJoin);
		}

		private void DrawPolylineImplementation(Line lineStyle, PointF[] polyline, bool isClosed, bool isCentered)
		{
			DrawPolylineImplementation(lineStyle, polyline, isClosed, isCentered, LineJoin.Miter);
		}

		private void DrawPolylineImplementation(Line lineStyle, PointF[] polyline, bool isClosed, bool isCentered, LineJoin lineJoin)
		{
			if (lineStyle != null)
			{
				Pen pen = Canvas.PreparePen(lineStyle);

				if (pen != null)
				{
                    ApplyLineJoin(pen, lineJoin);

					using (pen)
					{
						_canvas.DrawPolyline(pen, polyline, isClosed, isCentered);
					}
				}
			}
		}

        /// <summary>
        /// Any other LineJoin value leaves the pen's join as created.
        /// </summary>
        private static void ApplyLineJoin(Pen pen, LineJoin lineJoin)
        {
            switch (lineJoin)
            {
                case LineJoin.Bevel:
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                    break;
                case LineJoin.Miter:
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                    break;
                case LineJoin.MiterClipped:
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
                    break;
                case LineJoin.Round:
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    break;
                default:
                    return;
            }
        }

		#endregion

		#region Ellipse Drawing process
		/// <summary>
		/// The ellipse is built in plane coordinates, its Bézier points are projected and the path
		/// is rebuilt as Béziers, then it is stroked only. A null lineStyle draws nothing.
		/// </summary>
		protected override void DrawEllipseInternal(Line lineStyle, PointF center, float rx, float ry) 
		{
			if (lineStyle == null)
			{
				return;
			}

            using (GraphicsPath gp=new GraphicsPath())
            {
			    gp.AddEllipse(center.X - rx, center.Y - ry, 2 * rx, 2 * ry);
			    PointF[] points = this.TransformPoints(gp.PathPoints);

                gp.Reset();
                gp.AddBeziers(points);
                this.DrawGraphicsPathImplementation(lineStyle, null, gp);
            }
        }
		#endregion

		#region Curve Drawing process
		/// <summary>
		/// AddCurve turns the cardinal spline into Béziers, which are projected in the same way as
		/// the ellipse.
		/// </summary>
		protected override void DrawCurveInternal( Line lineStyle, float tension, PointF[] pointData )
		{
            using (GraphicsPath gp=new GraphicsPath())
            {
    			gp.AddCurve(pointData, tension);
	    		PointF[] points = this.TransformPoints(gp.PathPoints);

                gp.Reset();
                gp.AddBeziers(points);
                this.DrawGraphicsPathImplementation(lineStyle, null, gp);
            }
		}
		#endregion

		#region Polygon Drawing process

#region seeing the polygon

		/// <summary>
		/// fillStyle must not be null, since its style is read first. A light calculator is built
		/// only when directional light is on, from the current plane's origin and axes.
		/// </summary>
		protected override void DrawPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF[] polygon)
		{
			if (fillStyle.GraphicsBackdropStyle==BackdropStyle.Invisible)
			{
				return;
			}

			LightCalculator lightCalculator=null;
			if (this.DirectionalLightRatio!=0)
			{
				lightCalculator=new PlainLightCalculator(this, LastPlaneOrigin, LastPlaneOx, LastPlaneOy);
			}

			this.DrawPolygonSpotlit(lineStyle, fillStyle, polygon, new PolygonDrawer(this.DrawPolygonImplementation), new PolygonLightmapDrawer(this.DrawPolygonLightmap), lightCalculator);
		}

#endregion

		#endregion

		#region Polar polygon method

		/// <summary>
		/// All back pieces are drawn before front pieces so the near side overpaints the far side.
		/// </summary>
		protected override void DrawPolarPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor)
		{
			PolarPolygon wholePolygon=new PolarPolygon(center, bounds, height, topRadiusFactor, (double)startAngle, (double)(startAngle+sweepAngle));

			ArrayList frontPolarPolygon=new ArrayList(), backPolarPolygon=new ArrayList();
			this.TransformPolarPolygon(wholePolygon, frontPolarPolygon, backPolarPolygon);

			foreach (object o in backPolarPolygon)
			{
				PolarPolygon polygon=o as PolarPolygon;
				DrawPolarPolygonSpotlit(lineStyle, fillStyle, polygon, new PolarPolygonDrawer(this.DrawPolarPolygonImplementation), new PolarPolygonLightmapDrawer(this.DrawPolarPolygonLightmap));
			}

			foreach (object o in frontPolarPolygon)
			{
				PolarPolygon polygon=o as PolarPolygon;
				DrawPolarPolygonSpotlit(lineStyle, fillStyle, polygon, new PolarPolygonDrawer(this.DrawPolarPolygonImplementation), new PolarPolygonLightmapDrawer(this.DrawPolarPolygonLightmap));
			}
		}

		#endregion

		#region Sector method

		/// <summary>
		/// Returns only when both the fill and the line are null or invisible.
		/// </summary>
		protected override void DrawSectorInternal(Line lineStyle, Backdrop fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle)
		{
			if (fillStyle==null || fillStyle.GraphicsBackdropStyle==BackdropStyle.Invisible)
                if (lineStyle==null || lineStyle.Style==LineStyle.Invisible)
				{
					return;
				}

			Sector sector=new Sector(center, innerRx, innerRy, outerRx, outerRy, startAngle, sweepAngle);
			
			#region 2. Ray tracing.
			LightCalculator lightCalculator=null;
			if (this.DirectionalLightRatio!=0)
			{
				lightCalculator=new PlainLightCalculator(this, LastPlaneOrigin, LastPlaneOx, LastPlaneOy);
			}

			this.DrawSectorSpotlit(lineStyle, fillStyle, sector, new SectorDrawer(DrawSectorImplementation), lightCalculator);
			#endregion
		}
		#endregion

		#region Spline3d method

		protected override void DrawSpline3dInternal(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData)
		{
			SplineRenderer render=new SplineRenderer(this);
			render.DrawSpline3D(lineStyle, fillStyle, tension, width, pointData);
		}
		#endregion

		#region Spline renderer

		/// <summary>
		/// Draws a ribbon: a 2D curve in the current plane extruded by width along -ortZ. The curve
		/// is flattened and cut into segments wherever the facing or the vertical direction
		/// changes, then drawn farthest first. The plane axes are captured at construction and
		/// restored after each temporary plane change.
		/// </summary>
		private sealed class SplineRenderer
		{
			private Device2d device;
			private Vector3d o, ortX, ortY, ortZ;

			public SplineRenderer(Device2d device)
			{
				this.device=device;
				o=device.LastPlaneOrigin;
				ortX=device.LastPlaneOx;
				ortY=device.LastPlaneOy;
				ortZ=device.LastPlaneOz;
			}

			public void DrawSpline3D(Line lineStyle, Backdrop fillStyle, float tension, float width, PointF[] points2D)
			{
				if (lineStyle==null && fillStyle==null) return;

				// Non-solid fills are replaced by a solid Color1 fill for the ribbon body.
				Backdrop lightMaskWhereToSet=(fillStyle!=null && fillStyle.GraphicsBackdropStyle!=BackdropStyle.Solid) ? new Backdrop(fillStyle.GraphicsColor1) : fillStyle;
			
				ArrayList arrayCurve=ApproximateCurve(points2D, tension);
			
				arrayCurve.Sort(new Comparer(device));
				foreach (SplineSegment segment in arrayCurve)
				{
					segment.Draw(device, lineStyle, lightMaskWhereToSet, width);
				}
			}

			/// <summary>
			/// The flattened curve must have at least two points. When a point breaks a segment,
			/// the next segment starts at the previous point, so adjacent segments share a vertex
			/// and leave no gap.
			/// </summary>
			private ArrayList ApproximateCurve(PointF[] points2D, float tension)
			{
				ArrayList resultList=new ArrayList();
				
				PointF[] curve2D;
				using (GraphicsPath path=new GraphicsPath())
				{
					path.AddCurve(points2D, tension);
					path.Flatten(new Matrix(), Device2d.SplineApproximatePrecision);
					curve2D=path.PathPoints.Clone() as PointF[];
				}

				if (curve2D==null) return resultList;
				
				SplineSegment firstSpline=new SplineSegment(this, curve2D[0], curve2D[1]);
				
                for (int i = 2; i < curve2D.Length; i++)
                {
                    if (!firstSpline.Union(curve2D[i]))
                    {
                        resultList.Add(firstSpline);
                        firstSpline = new SplineSegment(this, curve2D[i - 1], curve2D[i]);
                    }
                }
			
				resultList.Add(firstSpline);
				return resultList;
			}

			#region two segment

			/// <summary>
			/// The spline segment is a part of the spline that is lied in the one
			/// visibility region; i.e. may not intercepts with any silhouette edges of the object.
			/// </summary>
			private sealed class SplineSegment
			{
				/// <summary>
				/// isVisible is the facing of the strip face through the segment's first edge, and
				/// direction is the sign of its first dy. A point joins the segment only when both
				/// match.
				/// </summary>
				private enum Direction{ Up, Down }
				private SplineRenderer render;
                private object segmentPoints;
				private bool isVisible;
				private Direction direction;
				private PointF lastPoint, droppedPoint, centerPoint;

				public PointF Center { get { return this.centerPoint; } }

				public SplineSegment(SplineRenderer render, PointF x1, PointF x2)
				{
					this.render=render;
					Vector3d p=new Vector3d(x1.X, x1.Y, render.o.Z);
					Vector3d v=render.ortX*(x2.X-x1.X)+render.ortY*(x2.Y-x1.Y);
					isVisible=render.device.IsPlaneOrientedToObserver(p, render.ortZ, v);

					ArrayList safePointList=new ArrayList();
					safePointList.Add(x1);
					safePointList.Add(x2);
					segmentPoints=safePointList;

					lastPoint=x2;
					droppedPoint=PointF.Empty;
					centerPoint=new PointF((x1.X+x2.X)/2, (x1.Y+x2.Y)/2);
					direction=(x2.Y-x1.Y >= 0) ? Direction.Up : Direction.Down;
				}

				/// <summary>
				/// On a mismatch, the rejected point is kept as droppedPoint so the last vertex can
				/// still get a normal. Otherwise the centre is updated as a running mean. For
				/// example, (0,0),(2,0),(4,3) give midpoint (1,0) and then
				/// ((1·2+4)/3,(0·2+3)/3)=(2,1).
				/// </summary>
				public bool Union(PointF xi)
				{
					Vector3d p=new Vector3d(lastPoint.X, lastPoint.Y, render.o.Z);
					Vector3d v=render.ortX*(xi.X-lastPoint.X)+render.ortY*(xi.Y-lastPoint.Y);
					bool newVisibility=render.device.IsPlaneOrientedToObserver(p, render.ortZ, v);
					Direction newDirection=(xi.Y - lastPoint.Y >= 0) ? Direction.Up : Direction.Down;
					ArrayList safePoints=(ArrayList)segmentPoints;
					if (this.isVisible!=newVisibility || this.direction!=newDirection)
					{
						droppedPoint=xi;
						return false;
					}
					else 
					{
						safePoints.Add(xi);
						lastPoint=xi;
						float n=safePoints.Count;
						centerPoint.X=(centerPoint.X*(n-1)+lastPoint.X)/n; 
						centerPoint.Y=(centerPoint.Y*(n-1)+lastPoint.Y)/n;
						return true;
					}
				}

				/// <summary>
				/// The normal is ortZ crossed with the unit edge direction, negated for segments
				/// marked not visible.
				/// </summary>
				private Vector3d GetNormal(PointF x1, PointF x2)
				{
					Vector3d p=render.ortX*(x2.X-x1.X)+render.ortY*(x2.Y-x1.Y);
					p=p/p.Length;
					Vector3d normal=render.ortZ ^ p;
					normal=normal/normal.Length;
					if (!isVisible) return -normal;
					return normal;
				}

				/// <summary>
				/// Needs segmentPoints already turned into an array, which Draw does first. Each
				/// point is lit with the normal of its outgoing edge. The last point uses
				/// droppedPoint, or copies the previous power when the segment ended the curve.
				/// </summary>
				private float[] GetLightPowers(Device device)
				{
					PointF[] points=(segmentPoints as PointF[]);
					float[] result=new float[points.Length];
					for (int i=0; i<points.Length; i++)
					{
						PointF p1=points[i], p2 = (i+1<points.Length) ? points[i+1] : droppedPoint;
						if (i+1==points.Length && this.droppedPoint==PointF.Empty)
						{
							result[i]=result[i-1];
							break;
						}
						Vector3d normal=GetNormal(p1, p2);
						if (device.InfiniteLightSource) result[i]=LightCalculator.GetLightPower(device.NormalizedLightSource, normal, device.DirectionalLightRatio);
						else
						{
							Vector3d point=render.o+render.ortX*p1.X+render.ortY*p1.Y;
							Vector3d lightSource=device.LightSource-point;
							lightSource=lightSource/lightSource.Length;
							result[i]=LightCalculator.GetLightPower(lightSource, normal, device.DirectionalLightRatio);
						}
					}

					return result;
				}

				private Color[] GetLightmapColors(Backdrop fillStyle, float[] powers)
				{
					Color[] result=new Color[powers.Length];
					for (int i=0; i<powers.Length; i++)
					{
						if (fillStyle.Style==BackdropStyle.Solid) result[i]=LightCalculator.GetSpotlitColor(fillStyle.Color, powers[i]);
						else result[i]=LightCalculator.GetLightMaskingColor(powers[i]);
					}

					return result;
				}

				/// <summary>
				/// Distance of each point along the chord from the first point to the last. For
				/// example, (0,0),(1,1),(2,0) give 0, 1 and 2.
				/// </summary>
				private double[] GetProjections(PointF[] points)
				{
					int l=points.Length;
					double[] result=new double[l];
					Vector2d xOrt=(Vector2d)points[l-1]-(Vector2d)points[0];
					xOrt/=(double)xOrt.Length;
					for(int i=0; i<l; i++)
					{
						Vector2d p=(Vector2d)points[i]-(Vector2d)points[0];
						result[i]=Device2d.GetProjectionLength(xOrt, p);
					}

					return result;
				}

				/// <summary>
				/// The projections are normalised to 0..1 for ColorBlend, which needs exactly 0
				/// first and 1 last. A temporary plane spanning the chord and -ortZ yields the
				/// transform that maps the len×width gradient rectangle onto the ribbon, and the
				/// finally block restores the plane. The end caps are drawn in the first and last
				/// colours.
				/// </summary>
				private void DrawLightmap(Device2d device, Backdrop fillStyle, PointF[] frontLine, PointF[] backLine, float width)
				{
					Color[] colors=this.GetLightmapColors(fillStyle, this.GetLightPowers(device));
					double[] d=GetProjections(frontLine);

					PointF[] p=(PointF[]) this.segmentPoints;
					RectangleF rect;
					Matrix lineScaleMatrix;
					try
					{
						// Запоминаем ориентацию светотени и спроецированность объекта; включая все данные.
						Vector3d soorg=render.o+render.ortX*p[0].X+render.ortY*p[0].Y;
						Vector3d soox=render.ortX*(p[p.Length-1].X-p[0].X)+render.ortY*(p[p.Length-1].Y-p[0].Y);
						float len=soox.Length;
						soox/=len;
						Backdrop fs=fillStyle.Clone() as Backdrop;
                        rect = new RectangleF(0f, 0f, len, width);
						fs.FitToRectangle(rect);
						device.SetPlane(soorg, soox, -render.ortZ);
						lineScaleMatrix=device.CalculateBrushTransform(fs);
					}
					finally
					{
                        device.SetPlane(render.o, render.ortX, render.ortY);
					}
			
					if (rect.IsEmpty) return;

					try // <--- This is promising in the case of Picture, Pattern & Invisible fill style.
					{
					LinearGradientBrush lineBrush=new LinearGradientBrush(rect, colors[0], colors[colors.Length-1], LinearGradientMode.Horizontal);
					if (lineScaleMatrix.IsInvertible) lineBrush.MultiplyTransform(lineScaleMatrix, MatrixOrder.Append);

					ColorBlend lineBlend=new ColorBlend(colors.Length);
					lineBlend.Colors=colors;
		
					double len=d[d.Length-1]-d[0];
					for (int i=0; i<d.Length; i++)
						lineBlend.Positions[i]=(float)((d[i]-d[0])/len);

					lineBrush.InterpolationColors=lineBlend;
					lineBrush.WrapMode=WrapMode.TileFlipXY;
					
					// Draw the spline itself.
					using (GraphicsPath currPath=new GraphicsPath())
					{
						currPath.AddLines(frontLine); currPath.AddLines(backLine);
						currPath.CloseFigure();
						device._canvas.FillPath(lineBrush, currPath);
					}

					// Draw spline edges.
					PointF[] extremePointsFront=new PointF[]{frontLine[0], backLine[backLine.Length-1]};
					PointF[] extremePointsBack=new PointF[]{frontLine[frontLine.Length-1], backLine[0]};
					device._canvas.DrawPolyline(new Pen(colors[0]), extremePointsFront, false, false);
					device._canvas.DrawPolyline(new Pen(colors[colors.Length-1]), extremePointsBack, false, false);
					}
					catch{}
				}

				/// <summary>
				/// The point list is frozen into an array first, as the lighting helpers require.
				/// p1 lies on the plane and p2 on the plane shifted by -ortZ·width; p2 is reversed
				/// so that p1 followed by p2 closes the outline. p2's line is drawn first, then the
				/// fill, then p1's line on top.
				/// </summary>
				public void Draw(Device2d device, Line lineStyle, Backdrop fillStyle, float width)
				{
					PointF[] arr=(PointF[])((ArrayList)segmentPoints).ToArray(typeof(PointF));
					segmentPoints=arr;
					PointF[] p1, p2;
					try
					{
						device.SetPlane(render.o, render.ortX, render.ortY);
						p1=device.TransformPoints(arr);
						device.SetPlane(render.o-render.ortZ*width, render.ortX, render.ortY);
						p2=device.TransformPoints(arr);
						Array.Reverse(p2);
					}
					finally
					{
                        device.SetPlane(render.o, render.ortX, render.ortY);
					}
					device.DrawPolylineImplementation(lineStyle, p2, false, false);

					if (device.DirectionalLightRatio > 0 && fillStyle != null) DrawLightmap(device, fillStyle, p1, p2, width);
					else
					{
                        using (GraphicsPath gp = new GraphicsPath())
                        {
                            gp.AddLines(p1); gp.AddLines(p2);
                            gp.CloseFigure();
                            device.DrawGraphicsPathImplementation(null, fillStyle, gp);
                        }
					}

					device.DrawPolylineImplementation(lineStyle, p1, false, false);
				}
			}

			#endregion

			/// <summary>
			/// Orders segments by |observer.X - centre.X| in descending order, so the farthest is
			/// drawn first. For example, observer X=10 with centres 2 and 7 gives distances 8 and
			/// 3, so centre 2 comes first. In a left-hand world the observer's X and Y are swapped
			/// first.
			/// </summary>
			internal sealed class Comparer: IComparer
			{
				private Vector3d observer;

				public Comparer(Device device)
				{
					this.observer=device.GetObserverPoint();
					if (device.IsLeftHandWorld) 
					{
						float swap=this.observer.X;
						this.observer.X=this.observer.Y;
						this.observer.Y=swap;
					}
				}

				public int Compare(object x, object y)
				{
					if (x==y) return 0;
					SplineSegment g1=(SplineSegment)x, g2=(SplineSegment)y;
					double l1=Math.Abs(observer.X-g1.Center.X);
					return Math.Sign(Math.Abs(observer.X-g2.Center.X)-l1);
				}
			}
		}

		#endregion

		/// <summary>
		/// Builds a tangent perpendicular to the normal, (Y,-X,0), or (0,Z,-Y) when the normal lies
		/// along Z, and a second tangent as normal^tangent. It then runs the plane test at the
		/// current plane origin.
		/// </summary>
		protected override bool IsVectorOrientedToObserverInternal(Vector3d planeNormal)
		{
			Vector3d tangentialVector;
			if (planeNormal.X!=0 || planeNormal.Y!=0)
				tangentialVector=new Vector3d(planeNormal.Y, -planeNormal.X, 0);
			else
				tangentialVector=new Vector3d(0, planeNormal.Z, -planeNormal.Y);

			Vector3d secondTangentialVector=planeNormal^tangentialVector;

			return this.IsPlaneOrientedToObserverInternal(this.LastPlaneOrigin, tangentialVector, secondTangentialVector);
		}

		/// <summary>
		/// Projects the origin and the two offsets and checks the Z of nv1^nv2, the winding of the
		/// projected edges. Zero counts as facing, so edge-on planes are treated as visible.
		/// </summary>
		protected override bool IsPlaneOrientedToObserverInternal(Vector3d origin, Vector3d v1, Vector3d v2)
		{
			Vector3d np=this.ProjectPoint(origin);
			Vector3d nv1=this.ProjectPoint(origin+v1)-np;
			Vector3d nv2=this.ProjectPoint(origin+v2)-np;
			Vector3d nv3=nv1^nv2;
			return nv3.Z>=0;
		}
	}
}
