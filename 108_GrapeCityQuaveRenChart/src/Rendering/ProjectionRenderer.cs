/*
 * Projects two-dimensional chart drawing onto a plane placed in 3D space and paints the result on
 * a Canvas, using identical, orthogonal or perspective projection. OnPrepare builds the
 * projection, screen and composed matrices from the bar area, viewport, scale and tilt.
 * SetCoordinates then fixes the current plane by an origin and two axes, and derives the 2D
 * TransformMatrix that OnTransformPoints uses outside perspective mode. Flat shapes, pie sectors,
 * extruded arcs and curve ribbons are shaded through ShadingModel, with SectorRenderer and
 * CurveFillRenderer ordering their pieces back to front. Helpers that move the plane for a moment
 * put the old origin and axes back, in finally blocks or inside a StateScope.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Drawing;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Collections;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// All matrices live in the ViewState struct, so SaveState can push them as one value and the
    /// restore method can put them back as a unit; the matrix properties below only forward to that
    /// struct.
    /// </summary>
    internal sealed class ProjectionRenderer : ChartRendererBase
    {
        /// <summary>
        /// Third component of cameraPoint whenever perspective depth is not used; it puts the
        /// camera far out along that axis, so OnPrepare's view point has a large but finite
        /// distance.
        /// </summary>
        private const float MAX_COORD_VALUE = 100000f;
        /// <summary>
        /// Number of rim samples used to shade sectors and arc walls without smoothing.
        /// FillSectorShaded doubles it to 20 for a ring with a hole (outer plus inner samples), and
        /// ComputeArcShades drops to 2 samples for sweeps under 0.1 radian.
        /// </summary>
        private const int SectorLightAccuracy = 10;
        /// <summary>
        /// Flatness tolerance passed to GraphicsPath.Flatten when CurveFillRenderer turns a
        /// cardinal spline into straight pieces; a larger value gives fewer, longer segments.
        /// </summary>
        private const float SplineApproximatePrecision = 1f;
        private readonly Canvas canvas;
        /// <summary>
        /// Receives hit areas. While it is null, OnRegisterMouseHandler still closes the canvas
        /// registration but records nothing.
        /// </summary>
        private ImageMap imageMap;
        /// <summary>
        /// Because this is a struct, SaveState pushes a boxed copy of it, and restoring replaces
        /// all six fields at once.
        /// </summary>
        private ViewState state;
        /// <summary>
        /// Set by OnPrepare and used there to build the perspective matrix and the view point; it
        /// stays zero until OnPrepare has run.
        /// </summary>
        private Vector3 cameraPoint = Vector3.Zero;

        public ProjectionRenderer(Canvas canvas)
        {
            this.canvas = canvas;
        }

        internal ImageMap ImageMapTarget
        {
            get
            {
                return this.imageMap;
            }
            set
            {
                this.imageMap = value;
            }
        }

        /// <summary>
        /// Written by SetCoordinates. Assigning it directly does not update TransformMatrix, so the
        /// 2D path of OnTransformPoints would keep using the previous plane.
        /// </summary>
        internal Matrix4 ViewMatrix
        {
            get
            {
                return this.state.ViewMatrix;
            }
            set
            {
                this.state.ViewMatrix = value;
            }
        }

        /// <summary>
        /// View times projection as built in OnPrepare. Project and the arc silhouette routines
        /// read it, so OnPrepare must run before any arc or sector is drawn.
        /// </summary>
        internal Matrix4 ProjectionMatrix
        {
            get
            {
                return this.state.ProjectionMatrix;
            }
            set
            {
                this.state.ProjectionMatrix = value;
            }
        }

        private Vector3 ViewPoint
        {
            get
            {
                return this.state.ViewPoint;
            }
            set
            {
                this.state.ViewPoint = value;
            }
        }

        private Matrix4 ScreenMatrix
        {
            get
            {
                return this.state.ScreenMatrix;
            }
            set
            {
                this.state.ScreenMatrix = value;
            }
        }

        private Matrix4 ComposedMatrix
        {
            get
            {
                return this.state.ComposedMatrix;
            }
            set
            {
                this.state.ComposedMatrix = value;
            }
        }

        /// <summary>
        /// 2D affine map from plane coordinates to screen, recomputed only in SetCoordinates. After
        /// OnPrepare changes ComposedMatrix, SetCoordinates has to run again before this value
        /// matches.
        /// </summary>
        private Matrix3x2 TransformMatrix
        {
            get
            {
                return this.state.TransformMatrix;
            }
            set
            {
                this.state.TransformMatrix = value;
            }
        }

        /// <summary>
        /// Opens a canvas registration that OnRegisterMouseHandler closes. DrawLids and DrawSides
        /// call this before drawing an element that has a handler and call RegisterMouseHandler
        /// after it, so the two calls bracket that element's drawing.
        /// </summary>
        internal override void OnFlush()
        {
            this.canvas.RegisteredDrawStart();
        }

        internal override void OnRegisterMouseHandler(IMouseHandler handler)
        {
            this.OnRegisterMouseHandler(handler, null);
        }

        internal override void OnRegisterMouseHandler(IMouseHandler handler, DrawParams drawParams)
        {
            Region region;
            RectangleF bounds;
            // Closes the registration opened by OnFlush and receives a region and bounds from the
            // canvas. A null region, or a missing image map, means no ShapeArea is added.
            this.canvas.RegisteredDrawEnd(out region, out bounds);
            if (region != null && this.imageMap != null)
            {
                ShapeArea shapeArea = new ShapeArea();
                shapeArea.Region = region;
                shapeArea.Handler = handler;
                shapeArea.Bounds = bounds;
                shapeArea.DrawParams = drawParams;
                // The area keeps the inverse of the current TransformMatrix only when drawParams
                // carries an ale value, so it reflects the plane active at registration. A
                // singular transform falls back to Identity instead of failing.
                if (drawParams != null && drawParams.ale != null)
                {
                    Matrix3x2 inverted;
                    if (!Matrix3x2.Invert(this.TransformMatrix, out inverted))
                    {
                        inverted = Matrix3x2.Identity;
                    }
                    shapeArea.InvertedTransform = inverted;
                }
                this.imageMap.AddArea(shapeArea);
            }
        }

        /// <summary>
        /// Returns the four corners of the text box around text.Position. When transform is set,
        /// the anchor is first mapped through OnTransformPoints, and the box is then measured in
        /// screen units around the mapped point.
        /// </summary>
        internal override PointF[] OnGetCurvePoints(TextShape text, bool transform = false)
        {
            PointF position = text.Position;
            if (transform)
            {
                position = this.OnTransformPoints(new PointF[]
                {
                    position
                })[0];
            }
            return this.GetTextCorners(text.Text, position, text.Style);
        }

        private PointF[] GetTextCorners(string text, PointF position, TextStyle style)
        {
            // Empty or null text has no size, so a degenerate quad of four copies of the position
            // is returned; callers can still index corners 0 to 3.
            if (string.IsNullOrEmpty(text))
            {
                return new PointF[]
                {
                    position,
                    position,
                    position,
                    position
                };
            }
            // Corners run top-left, top-right, bottom-right, bottom-left, so DrawPolyline can
            // close them into a rectangle outline.
            RectangleF bounds = this.GetTextBounds(text, position, style);
            PointF[] corners = new PointF[4];
            corners[0].X = bounds.Left;
            corners[0].Y = bounds.Top;
            corners[1].X = bounds.Right;
            corners[1].Y = bounds.Top;
            corners[2].X = bounds.Right;
            corners[2].Y = bounds.Bottom;
            corners[3].X = bounds.Left;
            corners[3].Y = bounds.Bottom;
            if (style.Angle != 0f)
            {
                // Angle is in degrees and the rotation pivots on the anchor position, not on the
                // box center. For Angle 90 the radians value is π/2, and each corner moves a
                // quarter turn around the anchor.
                Matrix3x2 rotation = Matrix3x2.CreateRotation((float)(style.Angle * 3.141592653589793 / 180d), new Vector2(position.X, position.Y));
                for (int i = 0; i < corners.Length; i++)
                {
                    Vector2 vector = Vector2.Transform(new Vector2(corners[i].X, corners[i].Y), rotation);
                    corners[i] = new PointF(vector.X, vector.Y);
                }
            }
            return corners;
        }

        /// <summary>
        /// Shifts the measured box so that its anchored point lands on position. Example: size
        /// 40×10, anchor Center and position (100, 50) give offsets (20, 5) and a box from (80, 45)
        /// to (120, 55). An anchor value outside the nine listed keeps offsets 0, the same as
        /// TopLeft.
        /// </summary>
        private RectangleF GetTextBounds(string text, PointF position, TextStyle style)
        {
            SizeF size = this.canvas.MeasureText(text, style);
            float x = 0f;
            float y = 0f;
            switch (style.Anchor)
            {
                case TextAnchor.TopLeft:
                    x = 0f;
                    y = 0f;
                    break;
                case TextAnchor.TopMiddle:
                    x = size.Width / 2f;
                    y = 0f;
                    break;
                case TextAnchor.TopRight:
                    x = size.Width;
                    y = 0f;
                    break;
                case TextAnchor.MiddleLeft:
                    x = 0f;
                    y = size.Height / 2f;
                    break;
                case TextAnchor.Center:
                    x = size.Width / 2f;
                    y = size.Height / 2f;
                    break;
                case TextAnchor.MiddleRight:
                    x = size.Width;
                    y = size.Height / 2f;
                    break;
                case TextAnchor.BottomLeft:
                    x = 0f;
                    y = size.Height;
                    break;
                case TextAnchor.BottomMiddle:
                    x = size.Width / 2f;
                    y = size.Height;
                    break;
                case TextAnchor.BottomRight:
                    x = size.Width;
                    y = size.Height;
                    break;
            }
            return new RectangleF(new PointF(position.X - x, position.Y - y), size);
        }

        /// <summary>
        /// Paints in a fixed order: the backdrop polygon over the rotated corners, then the text,
        /// then the border, so the text sits above its background and the border above both. The
        /// canvas gets the unrotated layout rectangle together with the anchor position.
        /// </summary>
        protected override void OnDrawText(TextStyle style, PointF position, string text, Line line, Backdrop backdrop, bool transform)
        {
            if (transform)
            {
                position = this.OnTransformPoints(new PointF[]
                {
                    position
                })[0];
            }
            PointF[] corners = this.GetTextCorners(text, position, style);
            if (backdrop != null)
            {
                this.DrawPolygon(null, backdrop, corners);
            }
            // Text is drawn only when non-empty. The backdrop and border still use the degenerate
            // corners that GetTextCorners returns in that case.
            if (!string.IsNullOrEmpty(text))
            {
                RectangleF layoutRectangle = this.GetTextBounds(text, position, style);
                this.canvas.DrawText(text, style, layoutRectangle, position);
            }
            if (line != null)
            {
                this.DrawPolyline(line, corners, true, true);
            }
        }

        /// <summary>
        /// Skips backdrops whose edd rectangle is under one unit wide or tall; DrawPath and
        /// DrawPolygon use the same guard.
        /// </summary>
        protected override void OnFillPath(Backdrop backdrop, GraphicsPath path)
        {
            if (backdrop != null && backdrop.edd.Width >= 1f && backdrop.edd.Height >= 1f)
            {
                this.FillBackdrop(backdrop, path);
            }
        }

        protected override void OnPushAntiAlias(AntiAliasMode mode)
        {
            this.canvas.PushAAMode(mode);
        }

        protected override void OnPopAntiAlias()
        {
            this.canvas.PopAAMode();
        }

        /// <summary>
        /// Builds the view, projection and screen matrices for the current bar area and viewport.
        /// For perspective, the tilt angle is negated and the tilt and Scale matrices are
        /// multiplied in the other order.
        /// </summary>
        protected override void OnPrepare()
        {
            float width = this.BarArea.Width;
            float height = this.BarArea.Height;
            float depth = this.BarArea.Depth;
            float viewWidth = this.Viewport.Width;
            float viewHeight = this.Viewport.Height;
            Matrix4 lookAt = Matrix4.amp(this.Scale);
            Matrix4 tilt = Matrix4.amq((base.Projection != ProjectionType.Perspective) ? this.Tilt : (-this.Tilt));
            Matrix4 view;
            if (base.Projection == ProjectionType.Perspective)
            {
                view = tilt * lookAt;
            }
            else
            {
                view = lookAt * tilt;
            }
            // The view is placed between amr matrices built from minus and plus half the area
            // size, and then combined with ams(1, 1, -1) and amr(0, 0, depth).
            view = Matrix4.amr(-width / 2f, -height / 2f, -depth / 2f) * view * Matrix4.amr(width / 2f, height / 2f, depth / 2f);
            Matrix4 flip = Matrix4.ams(1f, 1f, -1f) * Matrix4.amr(0f, 0f, depth);
            view *= flip;
            // Perspective with depth puts the camera 1.5 times the half-diagonal away. Example: an
            // area of 300×400×1200 gives (90000 + 160000 + 1440000) / 4 = 422500, a radius of 650
            // and a distance of 975. Every other case uses MAX_COORD_VALUE.
            if (base.Projection == ProjectionType.Perspective && base.Depth > 0f)
            {
                float radius = (float)Math.Sqrt((double)((width * width + height * height + depth * depth) / 4f));
                this.cameraPoint = new Vector3(width / 2f, height / 2f, radius * 1.5f);
            }
            else
            {
                this.cameraPoint = new Vector3(width / 2f, height / 2f, MAX_COORD_VALUE);
            }
            Matrix4 projection;
            switch (base.Projection)
            {
                case ProjectionType.Identical:
                    projection = Matrix4.IdenticalMatrix;
                    break;
                case ProjectionType.Orthogonal:
                    projection = Matrix4.amu(base.Rotation, base.Perspective);
                    break;
                case ProjectionType.Perspective:
                    // The amt factor is base.Depth divided by the camera's third component. It is
                    // placed between amr matrices that take the camera's first two components
                    // negated and then as they are.
                    projection = Matrix4.amr(-this.cameraPoint.efe, -this.cameraPoint.eff, 0f) * Matrix4.amt(base.Depth / this.cameraPoint.efg) * Matrix4.amr(this.cameraPoint.efe, this.cameraPoint.eff, 0f);
                    break;
                default:
                    // Any projection type other than the three handled stops preparation here;
                    // Project handles the same three cases.
                    throw new NotImplementedException(ResourceStrings.dwz(26480));
            }
            // Fits the area into the viewport with one factor taken from the tighter dimension and
            // centres the leftover along the other dimension. Example: an area of 400×200 (ratio
            // 2) in a 300×300 viewport gives factor 0.75, a drawn height of 150 and an offset of
            // (300 − 150) / 2 = 75 on the second axis.
            float areaRatio = width / height;
            float viewRatio = viewWidth / viewHeight;
            float factor;
            Matrix4 offset;
            if (areaRatio > viewRatio)
            {
                factor = viewWidth / width;
                offset = Matrix4.amr(0f, (viewHeight - height * factor) / 2f, 0f);
            }
            else
            {
                factor = viewHeight / height;
                offset = Matrix4.amr((viewWidth - width * factor) / 2f, 0f, 0f);
            }
            Matrix4 scaling = Matrix4.ams(factor, factor, 1f);
            Matrix4 screen = Matrix4.ams(1f, -1f, 1f) * Matrix4.amr(this.Viewport.X, this.Viewport.Y + viewHeight, 0f);
            // ProjectionMatrix and ScreenMatrix are stored apart because the perspective path of
            // OnTransformPoints applies them in two steps. ComposedMatrix, their product, feeds
            // SetCoordinates.
            this.ProjectionMatrix = view * projection;
            this.ScreenMatrix = scaling * offset * screen;
            this.ComposedMatrix = this.ProjectionMatrix * this.ScreenMatrix;
            // The view point starts from the camera with its third component negated. In
            // perspective mode with non-zero Depth that component is divided by Depth, and the
            // vector is then multiplied by view.anb() for perspective or by ProjectionMatrix.anb()
            // otherwise. OnGetProjection returns the result.
            Vector3 viewPoint = new Vector3(this.cameraPoint.efe, this.cameraPoint.eff, -this.cameraPoint.efg);
            if (base.Projection == ProjectionType.Perspective && base.Depth != 0f)
            {
                viewPoint.efg /= base.Depth;
            }
            if (base.Projection == ProjectionType.Perspective)
            {
                this.ViewPoint = viewPoint * view.anb();
                return;
            }
            this.ViewPoint = viewPoint * this.ProjectionMatrix.anb();
        }

        internal override void OnSetClip(RectangleF clip)
        {
            this.canvas.SetClip(clip);
        }

        internal override void OnResetClip()
        {
            this.canvas.ResetClip();
        }

        /// <summary>
        /// Pushes the base state first and this ViewState on top. The restore method pops in the
        /// reverse order, so the two methods must change together.
        /// </summary>
        internal override void SaveState(Stack stack)
        {
            base.SaveState(stack);
            stack.Push(this.state);
        }

        /// <summary>
        /// Counterpart of SaveState: takes the ViewState from the top of the stack, then lets the
        /// base class pop its own entries below it.
        /// </summary>
        internal override void __n41ada064598cacdc267014e0(Stack stack)
        {
            this.state = (ViewState)stack.Pop();
            base.__n41ada064598cacdc267014e0(stack);
        }

        /// <summary>
        /// Sum of the products of the efb and efc components, divided by axis.efd. FillArcSide and
        /// ComputeOffsets use it to place points along a direction.
        /// </summary>
        private static double ProjectedLength(Vector22 axis, Vector22 vector)
        {
            return (axis.efb * vector.efb + axis.efc * vector.efc) / axis.efd;
        }

        /// <summary>
        /// Places the drawing plane. The rows of ViewMatrix are xAxis, yAxis, a zero row, and
        /// origin with 1. Multiplying by ComposedMatrix and keeping the entries for M11, M12, M21,
        /// M22, M31 and M32 gives the 2D map used outside perspective. Returns false when that
        /// map's determinant is zero, for example when the axes are parallel or one of them is
        /// zero, because the two rows are then dependent.
        /// </summary>
        public override bool SetCoordinates(Vector3 origin, Vector3 xAxis, Vector3 yAxis)
        {
            base.SetCoordinates(origin, xAxis, yAxis);
            this.ViewMatrix = new Matrix4(new float[]
            {
                xAxis.efe,
                xAxis.eff,
                xAxis.efg,
                0f,
                yAxis.efe,
                yAxis.eff,
                yAxis.efg,
                0f,
                0f,
                0f,
                0f,
                0f,
                origin.efe,
                origin.eff,
                origin.efg,
                1f
            });
            Matrix4 composed = this.ViewMatrix * this.ComposedMatrix;
            this.TransformMatrix = new Matrix3x2(composed.eee, composed.eef, composed.eei, composed.eej, composed.eeq, composed.eer);
            return this.TransformMatrix.GetDeterminant() != 0f;
        }

        /// <summary>
        /// Identical projection leaves the point unchanged; the other two multiply by
        /// ProjectionMatrix. OnTryProjectTriangle relies on this to compare edges in projected
        /// space.
        /// </summary>
        private Vector3 Project(Vector3 point)
        {
            switch (base.Projection)
            {
                case ProjectionType.Identical:
                    return point;
                case ProjectionType.Orthogonal:
                case ProjectionType.Perspective:
                    return point * this.ProjectionMatrix;
                default:
                    throw new NotImplementedException(ResourceStrings.dwz(26375));
            }
        }

        protected override Vector3 OnGetProjection()
        {
            return this.ViewPoint;
        }

        /// <summary>
        /// Lifts plane points into 3D through ViewMatrix with a zero third coordinate; only the
        /// perspective path of OnTransformPoints uses it.
        /// </summary>
        private Vector3[] ToWorld(PointF[] points)
        {
            Matrix4 view = this.ViewMatrix;
            Vector3[] result = new Vector3[points.Length];
            for (int i = 0; i < result.Length; i++)
            {
                Vector3 point = new Vector3(points[i].X, points[i].Y, 0f);
                result[i] = point * view;
            }
            return result;
        }

        /// <summary>
        /// Applies ScreenMatrix and keeps the efe and eff components as screen X and Y; the third
        /// component is dropped.
        /// </summary>
        private PointF[] ToScreen(Vector3[] points)
        {
            PointF[] result = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                Vector3 point = points[i] * this.ScreenMatrix;
                result[i] = new PointF(point.efe, point.eff);
            }
            return result;
        }

        /// <summary>
        /// Works on a clone, so the caller's array is never modified. Identical and orthogonal
        /// projection share the 2D TransformMatrix, while perspective takes each point through
        /// ViewMatrix, ProjectionMatrix and ScreenMatrix in turn. An unlisted projection type
        /// returns the unchanged copy.
        /// </summary>
        internal override PointF[] OnTransformPoints(PointF[] points)
        {
            PointF[] result = points.Clone() as PointF[];
            if (base.Projection == ProjectionType.Identical)
            {
                for (int i = 0; i < result.Length; i++)
                {
                    Vector2 vector = Vector2.Transform(new Vector2(result[i].X, result[i].Y), this.TransformMatrix);
                    result[i] = new PointF(vector.X, vector.Y);
                }
                return result;
            }
            if (base.Projection == ProjectionType.Orthogonal)
            {
                for (int j = 0; j < result.Length; j++)
                {
                    Vector2 vector = Vector2.Transform(new Vector2(result[j].X, result[j].Y), this.TransformMatrix);
                    result[j] = new PointF(vector.X, vector.Y);
                }
                return result;
            }
            if (base.Projection == ProjectionType.Perspective)
            {
                Vector3[] world = this.ToWorld(result);
                for (int k = 0; k < points.Length; k++)
                {
                    world[k] = this.Project(world[k]);
                }
                result = this.ToScreen(world);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Splits an arc into front pieces (primary) and back pieces (secondary) at the two
        /// projected silhouette angles [start, end]. The constructor wraps StartAngle into [0, 2π)
        /// and caps the sweep at 2π, so EndAngle stays below 4π. Walking the boundaries start, end,
        /// start+2π, end+2π, start+4π in order is therefore enough to cover the arc. Example: start
        /// = 1, end = 3, arc 0.5..5 gives primary 0.5..1, secondary 1..3, primary 3..5.
        /// </summary>
        private void SplitArc(ArcShape arc, ArrayList primary, ArrayList secondary)
        {
            double start;
            double end;
            arc.GetProjectedRange(this, out start, out end);
            // A full ring (sweep within about 1e-5 of 2π) cannot be walked from its own start. If
            // the silhouette range is also a full turn, as ComputeProjectedAnglesAlt reports when
            // its ratios exceed 1, the ring becomes one primary piece. Otherwise it is cut once
            // into a back piece start..end and a front piece end..start+2π.
            if (Math.Abs(arc.SweepAngle - 6.283185307179586) < 9.999999747378752E-06)
            {
                if (Math.Abs(end - start - 6.283185307179586) < 9.999999747378752E-06)
                {
                    primary.Add(new ArcShape(arc, start, end));
                    return;
                }
                ArcShape back = new ArcShape(arc, start, end);
                ArcShape front = new ArcShape(arc, end, start + 6.283185307179586);
                secondary.Add(back);
                primary.Add(front);
                return;
            }
            // current is the next uncovered angle. Each boundary either ends the arc, adding the
            // tail and returning, or cuts off a piece and moves current up to that boundary. A
            // boundary already at or behind current is passed over.
            double current = arc.StartAngle;
            double last = arc.EndAngle;
            double limit = start;
            if (current < limit)
            {
                if (last <= limit)
                {
                    primary.Add(new ArcShape(arc, current, last));
                    return;
                }
                primary.Add(new ArcShape(arc, current, limit));
                current = limit;
            }
            limit = end;
            if (current < limit)
            {
                if (last <= limit)
                {
                    secondary.Add(new ArcShape(arc, current, last));
                    return;
                }
                secondary.Add(new ArcShape(arc, current, limit));
                current = limit;
            }
            limit = start + 6.283185307179586;
            if (current < limit)
            {
                if (last <= limit)
                {
                    primary.Add(new ArcShape(arc, current, last));
                    return;
                }
                primary.Add(new ArcShape(arc, current, limit));
                current = limit;
            }
            limit = end + 6.283185307179586;
            if (current < limit)
            {
                if (last <= limit)
                {
                    secondary.Add(new ArcShape(arc, current, last));
                    return;
                }
                secondary.Add(new ArcShape(arc, current, limit));
                current = limit;
            }
            limit = start + 12.566370614359172;
            if (current < limit)
            {
                if (last <= limit)
                {
                    primary.Add(new ArcShape(arc, current, last));
                    return;
                }
                primary.Add(new ArcShape(arc, current, limit));
                return;
            }
            // Reached only when EndAngle lies beyond start + 4π.
            throw new NotImplementedException(ResourceStrings.dwz(26570));
        }

        /// <summary>
        /// In perspective, this approximates the projected backdrop rectangle by an affine map. The
        /// four corners are projected, and the diagonal is solved as rightScale·right +
        /// downScale·down by Cramer's rule. Example: projected corners (0,0), (10,0), (10,10),
        /// (0,10) give denominators 100 and −100 and both scales 1, which is a parallelogram. Other
        /// modes return TransformMatrix.
        /// </summary>
        private Matrix3x2 GetBackdropTransform(Backdrop backdrop)
        {
            if (backdrop == null)
            {
                throw new ArgumentNullException(ResourceStrings.dwz(26555));
            }
            if (base.Projection == ProjectionType.Perspective)
            {
                RectangleF bounds = backdrop.edd;
                PointF location = bounds.Location;
                PointF[] corners = new PointF[]
                {
                    location,
                    new PointF(location.X + bounds.Width, location.Y),
                    new PointF(location.X + bounds.Width, location.Y + bounds.Height),
                    new PointF(location.X, location.Y + bounds.Height)
                };
                corners = this.OnTransformPoints(corners);
                Vector22 origin = (Vector22)corners[0];
                Vector22 right = (Vector22)corners[1] - origin;
                Vector22 diagonal = (Vector22)corners[2] - origin;
                Vector22 down = (Vector22)corners[3] - origin;
                float rightDenominator = right.efb * down.efc - right.efc * down.efb;
                float downDenominator = down.efb * right.efc - down.efc * right.efb;
                // A zero denominator means the projected edges are parallel or empty. No scale can
                // then be solved, and Identity is used.
                if (rightDenominator == 0f || downDenominator == 0f)
                {
                    return Matrix3x2.Identity;
                }
                float rightScale = (diagonal.efb * down.efc - diagonal.efc * down.efb) / rightDenominator;
                float downScale = (diagonal.efb * right.efc - diagonal.efc * right.efb) / downDenominator;
                Vector22 scaledRight = (double)rightScale * right;
                Vector22 scaledDown = (double)downScale * down;
                // For each edge, whichever of the plain and the scaled version has the larger efd
                // is kept. Both are then moved back to absolute screen positions by adding origin.
                Vector22 rightEdge = (right.efd >= scaledRight.efd) ? right : scaledRight;
                Vector22 downEdge = (down.efd >= scaledDown.efd) ? down : scaledDown;
                rightEdge += origin;
                downEdge += origin;
                // The source rows hold the corners (X+Width, Y), (X, Y+Height) and location, each
                // with a 1 appended; the target rows hold the chosen right edge, down edge and
                // origin in the same order. The six entries of source.anb() * target form the
                // Matrix3x2, and any exception in that step yields Identity.
                Matrix4 source = new Matrix4(new float[]
                {
                    location.X + bounds.Width,
                    location.Y,
                    1f,
                    0f,
                    location.X,
                    location.Y + bounds.Height,
                    1f,
                    0f,
                    location.X,
                    location.Y,
                    1f,
                    0f,
                    0f,
                    0f,
                    0f,
                    1f
                });
                Matrix4 target = new Matrix4(new float[]
                {
                    rightEdge.efb,
                    rightEdge.efc,
                    1f,
                    0f,
                    downEdge.efb,
                    downEdge.efc,
                    1f,
                    0f,
                    origin.efb,
                    origin.efc,
                    1f,
                    0f,
                    0f,
                    0f,
                    0f,
                    1f
                });
                Matrix3x2 result;
                try
                {
                    Matrix4 mapping = source.anb() * target;
                    result = new Matrix3x2(mapping.eee, mapping.eef, mapping.eei, mapping.eej, mapping.eem, mapping.een);
                }
                catch
                {
                    result = Matrix3x2.Identity;
                }
                return result;
            }
            return this.TransformMatrix;
        }

        /// <summary>
        /// Splits the batch. Each EllipseShape is held back, and every other item draws itself at
        /// once through __n50a0f223bb57b1cd177bbcc7. The held sectors go to one SectorRenderer
        /// afterwards, so they are painted after all other items in the collection and can be
        /// ordered against each other.
        /// </summary>
        protected override void __nff8c0dca41cfb35f2bafe21d(ICollection items)
        {
            ArrayList sectors = new ArrayList();
            foreach (RenderItem item in items)
            {
                EllipseShape ellipse = item as EllipseShape;
                if (ellipse != null)
                {
                    sectors.Add(ellipse);
                }
                else
                {
                    item.__n50a0f223bb57b1cd177bbcc7(this);
                }
            }
            if (sectors.Count > 0)
            {
                SectorRenderer renderer = new SectorRenderer(this);
                renderer.DrawSectors(sectors);
            }
        }

        /// <summary>
        /// A null line draws nothing at all, even when filled is true, because DrawPolyline only
        /// uses the line's settings.
        /// </summary>
        protected override void OnDrawPolyline(Line line, PointF[] points, bool closed, bool filled, LineJoin lineJoin, bool transform)
        {
            if (line == null)
            {
                return;
            }
            if (transform)
            {
                points = this.OnTransformPoints(points);
            }
            this.DrawPolyline(line, points, closed, filled, lineJoin);
        }

        /// <summary>
        /// The ellipse is built in plane coordinates, where GraphicsPath stores it as Bezier
        /// control points. Those points are mapped by OnTransformPoints and rebuilt with
        /// AddBeziers, so the marker follows the plane's projection without sampling the curve. The
        /// first path is disposed before the second is made.
        /// </summary>
        protected override void OnDrawMarker(Line line, PointF center, float radiusX, float radiusY)
        {
            if (line == null)
            {
                return;
            }
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(center.X - radiusX, center.Y - radiusY, 2f * radiusX, 2f * radiusY);
            PointF[] points = this.OnTransformPoints(graphicsPath.PathPoints);
            graphicsPath.Dispose();
            graphicsPath = new GraphicsPath();
            graphicsPath.AddBeziers(points);
            graphicsPath.CloseFigure();
            this.DrawPath(line, null, graphicsPath);
        }

        /// <summary>
        /// Uses the same control-point mapping as OnDrawMarker for a cardinal spline of the given
        /// tension. The path stays open and unfilled, and a null line makes DrawPath draw nothing.
        /// </summary>
        protected override void OnDrawStrokedPath(Line line, float tension, PointF[] points)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddCurve(points, tension);
            PointF[] transformed = this.OnTransformPoints(graphicsPath.PathPoints);
            graphicsPath.Dispose();
            graphicsPath = new GraphicsPath();
            graphicsPath.AddBeziers(transformed);
            this.DrawPath(line, null, graphicsPath);
        }

        /// <summary>
        /// A backdrop with style None stops here, so not even the outline is drawn. Shading is
        /// created only when Opacity is non-zero, which is the only case in which FillPolygonShaded
        /// reads it.
        /// </summary>
        protected override void OnFillPolygon(Line line, Backdrop backdrop, PointF[] points)
        {
            if (backdrop.edf == BackdropStyle.None)
            {
                return;
            }
            PointLightShading shading = null;
            if (this.Opacity != 0f)
            {
                shading = new PointLightShading(this, base.Origin, base.XAxis, this.YAxis);
            }
            this.FillPolygonShaded(line, backdrop, points, new PolygonDrawAction(this.DrawPolygon), new ColoredFillAction(this.FillPolygonColors), shading);
        }

        /// <summary>
        /// Splits the extruded arc at its silhouette and paints back pieces before front pieces, so
        /// front walls cover back walls where they overlap on screen.
        /// </summary>
        protected override void OnDrawGradientShape(Line line, Backdrop backdrop, PointF center, RectangleF bounds, float offset, float startAngle, float sweepAngle, float ratio)
        {
            ArcShape arc = new ArcShape(center, bounds, offset, ratio, (double)startAngle, (double)(startAngle + sweepAngle));
            ArrayList primary = new ArrayList();
            ArrayList secondary = new ArrayList();
            this.SplitArc(arc, primary, secondary);
            foreach (object item in secondary)
            {
                ArcShape part = item as ArcShape;
                this.FillArcShaded(line, backdrop, part, new ArcDrawAction(this.DrawArc), new ArcFillAction(this.FillArcSide));
            }
            foreach (object item in primary)
            {
                ArcShape part = item as ArcShape;
                this.FillArcShaded(line, backdrop, part, new ArcDrawAction(this.DrawArc), new ArcFillAction(this.FillArcSide));
            }
        }

        /// <summary>
        /// Returns early only when there is neither a visible fill nor a visible outline; a line
        /// with DashStyle.None counts as no outline. SectorRenderer.DrawLids paints its lids
        /// through this same method.
        /// </summary>
        protected override void __neac246d156cce3167223053c(Line line, Backdrop backdrop, PointF center, float innerRadiusX, float innerRadiusY, float radiusX, float radiusY, float startAngle, float sweepAngle)
        {
            if (backdrop == null || backdrop.edf == BackdropStyle.None)
            {
                if (line == null || line.Style == DashStyle.None)
                {
                    return;
                }
            }
            SectorShape sector = new SectorShape(center, innerRadiusX, innerRadiusY, radiusX, radiusY, startAngle, sweepAngle);
            PointLightShading shading = null;
            if (this.Opacity != 0f)
            {
                shading = new PointLightShading(this, base.Origin, base.XAxis, this.YAxis);
            }
            this.FillSectorShaded(line, backdrop, sector, new SectorDrawAction(this.DrawSector), shading);
        }

        /// <summary>
        /// The backdrop and outline are extruded by thickness along the plane's normal;
        /// CurveFillRenderer does the drawing.
        /// </summary>
        protected override void OnFillPathWithBackdrop(Line line, Backdrop backdrop, float thickness, float tension, PointF[] points)
        {
            CurveFillRenderer renderer = new CurveFillRenderer(this);
            renderer.DrawCurveStrip(line, backdrop, tension, thickness, points);
        }

        /// <summary>
        /// Chooses one of three ways to paint. Opacity 0 draws the polygon flat. With Smoothing,
        /// one uniform shade is used: solid and pattern colors are tinted directly, while other
        /// styles are drawn as they are and overlaid with translucent black, or with transparent
        /// for pictures. Without smoothing, each vertex gets its own shade, sampled at the
        /// unprojected plane point.
        /// </summary>
        private void FillPolygonShaded(Line line, Backdrop backdrop, PointF[] points, PolygonDrawAction drawAction, ColoredFillAction fillAction, ShadingModel shading)
        {
            PointF[] projected = this.OnTransformPoints(points);
            if (this.Opacity == 0f)
            {
                drawAction(line, backdrop, projected);
                return;
            }
            if (this.Smoothing)
            {
                float shade = shading.GetUniformShade();
                if (backdrop.edf == BackdropStyle.Solid)
                {
                    Backdrop tinted = backdrop.Clone() as Backdrop;
                    tinted.edg = ShadingModel.TintColor(tinted.edg, shade);
                    drawAction(line, tinted, projected);
                    return;
                }
                if (backdrop.edf == BackdropStyle.Pattern)
                {
                    Backdrop tinted = backdrop.Clone() as Backdrop;
                    tinted.edg = ShadingModel.TintColor(tinted.edg, shade);
                    tinted.edh = ShadingModel.TintColor(tinted.edh, shade);
                    drawAction(line, tinted, projected);
                    return;
                }
                drawAction(line, backdrop, projected);
                Backdrop shadow = new Backdrop((backdrop.edf == BackdropStyle.Picture) ? Color.Transparent : ShadingModel.ShadowColor(shade));
                drawAction(line, shadow, projected);
                return;
            }
            // Non-solid backdrops are drawn first and then darkened by the per-vertex black
            // overlay. Solid ones are painted only by fillAction, whose vertex colors already are
            // the tinted backdrop color.
            float[] shades = new float[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                shades[i] = shading.GetShade(points[i]);
            }
            Color[] colors = new Color[shades.Length];
            for (int j = 0; j < shades.Length; j++)
            {
                if (backdrop.edf != BackdropStyle.Solid)
                {
                    colors[j] = ShadingModel.ShadowColor(shades[j]);
                }
                else
                {
                    colors[j] = ShadingModel.TintColor(backdrop.edg, shades[j]);
                }
            }
            if (backdrop.edf != BackdropStyle.Solid)
            {
                drawAction(line, backdrop, projected);
            }
            fillAction(projected, colors);
        }

        /// <summary>
        /// Opacity 0 takes the plain draw path. Solid backdrops go only to fillAction, whose shaded
        /// colors replace the fill; other styles are drawn first and shaded on top.
        /// </summary>
        private void FillArcShaded(Line line, Backdrop backdrop, ArcShape arc, ArcDrawAction drawAction, ArcFillAction fillAction)
        {
            if (this.Opacity == 0f)
            {
                drawAction(line, backdrop, arc);
                return;
            }
            if (backdrop.edf == BackdropStyle.Solid)
            {
                fillAction(backdrop, arc);
                return;
            }
            drawAction(line, backdrop, arc);
            fillAction(backdrop, arc);
        }

        /// <summary>
        /// Smoothing uses one shade for the whole sector. Without it, a gradient is built from ten
        /// samples per ring and the canvas blends between them.
        /// </summary>
        private void FillSectorShaded(Line line, Backdrop backdrop, SectorShape sector, SectorDrawAction drawAction, ShadingModel shading)
        {
            if (this.Opacity == 0f)
            {
                drawAction(line, backdrop, sector);
                return;
            }
            if (this.Smoothing)
            {
                float shade = shading.GetUniformShade();
                if (backdrop.edf != BackdropStyle.Solid)
                {
                    drawAction(line, backdrop, sector);
                    Color color = ShadingModel.ShadowColor(shade);
                    Line shadowLine = new Line(color);
                    Backdrop shadowBackdrop = new Backdrop(color);
                    drawAction(shadowLine, shadowBackdrop, sector);
                    return;
                }
                // For a solid backdrop under smoothing, the tinted color fills the sector and also
                // strokes the outline when no line was given.
                Color baseColor = ShadingModel.TintColor(backdrop.edg, shade);
                Line tintedLine = (line == null) ? new Line(baseColor) : line;
                Backdrop tintedBackdrop = new Backdrop(baseColor);
                drawAction(tintedLine, tintedBackdrop, sector);
                return;
            }
            // The sweep is cut into nine steps, so the ten samples land on both ends. Dividing the
            // radii by cos(step / 2) pushes each sample outward, so the polygon's edges run
            // outside a circular arc instead of cutting inside it. For a quarter turn, the step is
            // about 0.1745 radian and a radius of 100 grows to about 100.38. Full circles (within
            // 0.001 of 2π) use only the outer ring.
            bool fullCircle = Math.Abs(sector.sweepAngle - 6.283185307179586) < 0.001;
            float step = sector.sweepAngle / 9f;
            float outerRadius = (float)(Math.Max(sector.radiusX, sector.radiusY) / Math.Cos((double)(step / 2f)));
            float innerRadius = (float)(Math.Min(sector.innerRadiusX, sector.innerRadiusY) / Math.Cos((double)(step / 2f)));
            PointF projectedCenter = this.OnTransformPoints(new PointF[]
            {
                sector.center
            })[0];
            PointF[] outerPoints = new PointF[SectorLightAccuracy];
            PointF[] innerPoints = new PointF[SectorLightAccuracy];
            for (int i = 0; i < SectorLightAccuracy; i++)
            {
                float cos = (float)Math.Cos((double)(sector.startAngle + i * step));
                float sin = (float)Math.Sin((double)(sector.startAngle + i * step));
                outerPoints[i] = new PointF(sector.center.X + outerRadius * cos, sector.center.Y + outerRadius * sin);
                if (!fullCircle)
                {
                    innerPoints[i] = new PointF(sector.center.X + innerRadius * cos, sector.center.Y + innerRadius * sin);
                }
            }
            // Reversing the inner samples makes outer-then-inner one continuous closed ring. Color
            // j below then matches the jth ring point: 0 to 9 on the outer ring, and 10 to 19 on
            // the inner ring in reverse.
            if (!fullCircle)
            {
                Array.Reverse(innerPoints);
            }
            int count = fullCircle ? SectorLightAccuracy : 20;
            Color[] colors = new Color[count];
            for (int j = 0; j < count; j++)
            {
                float shade;
                if (j < SectorLightAccuracy)
                {
                    shade = shading.GetShade(outerPoints[j]);
                }
                else
                {
                    shade = shading.GetShade(innerPoints[j - SectorLightAccuracy]);
                }
                if (backdrop.edf != BackdropStyle.Solid)
                {
                    colors[j] = ShadingModel.ShadowColor(shade);
                }
                else
                {
                    colors[j] = ShadingModel.TintColor(backdrop.edg, shade);
                }
            }
            using (GraphicsPath gradientPath = new GraphicsPath())
            {
                gradientPath.AddLines(this.OnTransformPoints(outerPoints));
                if (!fullCircle)
                {
                    gradientPath.AddLines(this.OnTransformPoints(innerPoints));
                }
                gradientPath.CloseAllFigures();
                // A full circle gets a real center color, shaded at sector.center, and a gradient
                // centred on the projected center. A ring band gets the average of its edge colors
                // and no explicit center point.
                Color centerColor;
                if (fullCircle)
                {
                    float shade = shading.GetShade(sector.center);
                    centerColor = (backdrop.edf != BackdropStyle.Solid) ? ShadingModel.ShadowColor(shade) : ShadingModel.TintColor(backdrop.edg, shade);
                }
                else
                {
                    centerColor = GeometryUtil.AverageColor(colors);
                }
                using (GraphicsPath sectorPath = sector.BuildSectorPath(this))
                {
                    this.canvas.FillPath(sectorPath, gradientPath, fullCircle ? new PointF?(projectedCenter) : null, centerColor, colors, Matrix3x2.Identity);
                }
            }
        }

        /// <summary>
        /// Fills first and strokes afterwards, so the outline stays visible over the fill. Either
        /// part is skipped when its argument is null, and the fill is also skipped when its
        /// rectangle is under one unit.
        /// </summary>
        private void DrawPath(Line line, Backdrop backdrop, GraphicsPath path)
        {
            if (backdrop != null && backdrop.edd.Width >= 1f && backdrop.edd.Height >= 1f)
            {
                this.FillBackdrop(backdrop, path);
            }
            if (line != null)
            {
                this.canvas.DrawPath(path, line.Color, line.Weight, line.Style);
            }
        }

        /// <summary>
        /// Solid and None both fill with edg. Every other style goes through GetBackdropTransform,
        /// so gradients and pictures bend with a perspective plane. Gradient types other than the
        /// six handled, and a Picture style without a picture, paint nothing.
        /// </summary>
        private void FillBackdrop(Backdrop backdrop, GraphicsPath path)
        {
            if (backdrop.edf == BackdropStyle.Solid || backdrop.edf == BackdropStyle.None)
            {
                this.canvas.FillPath(path, backdrop.edg);
                return;
            }
            if (backdrop.edf == BackdropStyle.Pattern)
            {
                this.canvas.FillPath(path, backdrop.Pattern, backdrop.edg, backdrop.edh);
                return;
            }
            Matrix3x2 transform = this.GetBackdropTransform(backdrop);
            if (backdrop.edf == BackdropStyle.Gradient)
            {
                if (backdrop.Gradient == GradientType.DiagonalDown || backdrop.Gradient == GradientType.DiagonalUp || backdrop.Gradient == GradientType.Horizontal || backdrop.Gradient == GradientType.Vertical)
                {
                    float angle;
                    switch (backdrop.Gradient)
                    {
                        case GradientType.DiagonalDown:
                            angle = 45f;
                            break;
                        case GradientType.DiagonalUp:
                            angle = -45f;
                            break;
                        case GradientType.Horizontal:
                            angle = 0f;
                            break;
                        case GradientType.Vertical:
                            angle = 90f;
                            break;
                        default:
                            throw new InvalidOperationException(ResourceStrings.dwz(26687));
                    }
                    // ede negates the angle, so DiagonalDown then runs at −45 degrees and Vertical
                    // at −90.
                    if (backdrop.ede)
                    {
                        angle = -angle;
                    }
                    this.canvas.FillPath(path, backdrop.edd, new Color[]
                    {
                        backdrop.edg,
                        backdrop.edh
                    }, null, angle, transform);
                    return;
                }
                if (backdrop.Gradient == GradientType.FromCenter || backdrop.Gradient == GradientType.FromCorner)
                {
                    // FromCenter and FromCorner are both painted radially from the rectangle's
                    // center, inside a circle through its corners. A 60×80 rectangle gives radius
                    // sqrt(3600 + 6400) / 2 = 50, and a zero-size rectangle uses radius 1 so the
                    // ellipse is never empty. edg is the center color and edh the outer color.
                    RectangleF bounds = backdrop.edd;
                    PointF center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                    float radius = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height)) / 2f;
                    if (radius <= 0f)
                    {
                        radius = 1f;
                    }
                    using (GraphicsPath gradientPath = new GraphicsPath())
                    {
                        gradientPath.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
                        this.canvas.FillPath(path, gradientPath, new PointF?(center), backdrop.edg, new Color[]
                        {
                            backdrop.edh
                        }, transform);
                    }
                }
            }
            else if (backdrop.edf == BackdropStyle.Picture && backdrop.Picture != null)
            {
                // Stretched scales the picture to the edd rectangle, and Tiled asks the canvas to
                // repeat it. Any other alignment keeps the picture at its own size.
                bool tiled = false;
                RectangleF bounds = backdrop.edd;
                Matrix3x2 pictureTransform = Matrix3x2.Identity;
                switch (backdrop.PictureAlignment)
                {
                    case PicturePutStyle.Stretched:
                        pictureTransform = new Matrix3x2(bounds.Width / backdrop.Picture.Width, 0f, 0f, bounds.Height / backdrop.Picture.Height, 0f, 0f);
                        break;
                    case PicturePutStyle.Tiled:
                        tiled = true;
                        break;
                }
                // With ede, the picture is mirrored about the rectangle's horizontal middle and
                // then shifted. Example: with Y 10 and height 50, a stretched picture sends its
                // row 0 to 60 and its last row to 10, so it fills the same band upside down.
                if (backdrop.ede)
                {
                    Matrix3x2 mirror = new Matrix3x2(1f, 0f, 0f, -1f, 0f, 2f * bounds.Y + bounds.Height);
                    pictureTransform = Matrix3x2.Multiply(pictureTransform, mirror);
                    Matrix3x2 translation = new Matrix3x2(1f, 0f, 0f, 1f, bounds.Location.X, -bounds.Location.Y);
                    pictureTransform = Matrix3x2.Multiply(pictureTransform, translation);
                }
                else
                {
                    Matrix3x2 translation = new Matrix3x2(1f, 0f, 0f, 1f, bounds.Location.X, bounds.Location.Y);
                    pictureTransform = Matrix3x2.Multiply(pictureTransform, translation);
                }
                // Multiply applies pictureTransform before the backdrop transform, so the picture
                // is placed in plane units first and then projected. Alpha is turned into an
                // opacity from 0 to 1.
                transform = Matrix3x2.Multiply(pictureTransform, transform);
                this.canvas.FillPath(path, backdrop.Picture, tiled, backdrop.Alpha / 255f, transform);
            }
        }

        /// <summary>
        /// Uses miter joins by default; polygon outlines in DrawPolygon use round joins instead.
        /// </summary>
        private void DrawPolyline(Line line, PointF[] points, bool closed, bool filled)
        {
            this.DrawPolyline(line, points, closed, filled, LineJoin.Miter);
        }

        private void DrawPolyline(Line line, PointF[] points, bool closed, bool filled, LineJoin lineJoin)
        {
            if (line != null)
            {
                this.canvas.DrawPolyline(points, line.Color, line.Weight, line.Style, closed, filled, lineJoin);
            }
        }

        /// <summary>
        /// The polygon is filled through FillBackdrop and then outlined as a closed shape with
        /// round joins. The temporary path is disposed by the using block.
        /// </summary>
        private void DrawPolygon(Line line, Backdrop backdrop, PointF[] points)
        {
            if (backdrop != null && backdrop.edd.Width >= 1f && backdrop.edd.Height >= 1f)
            {
                using (GraphicsPath graphicsPath = new GraphicsPath())
                {
                    graphicsPath.AddPolygon(points);
                    this.FillBackdrop(backdrop, graphicsPath);
                }
            }
            if (line != null)
            {
                this.canvas.DrawPolyline(points, line.Color, line.Weight, line.Style, true, true, LineJoin.Round);
            }
        }

        private void DrawArc(Line line, Backdrop backdrop, ArcShape arc)
        {
            using (GraphicsPath graphicsPath = arc.BuildArcPath(this))
            {
                this.DrawPath(line, backdrop, graphicsPath);
            }
        }

        private void DrawSector(Line line, Backdrop backdrop, SectorShape sector)
        {
            using (GraphicsPath graphicsPath = sector.BuildSectorPath(this))
            {
                this.DrawPath(line, backdrop, graphicsPath);
            }
        }

        /// <summary>
        /// The same polygon serves as both the filled path and the gradient shape. Colors follow
        /// the polygon's vertices in order, and the center takes their average.
        /// </summary>
        private void FillPolygonColors(PointF[] points, Color[] colors)
        {
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddPolygon(points);
                this.canvas.FillPath(graphicsPath, graphicsPath, null, GeometryUtil.AverageColor(colors), colors, Matrix3x2.Identity);
            }
        }

        /// <summary>
        /// Paints an arc wall with light sampled along it. distance is how far along the normal the
        /// wall converges: the wall height itself for a cylinder (ratio 1), or offset / (1 − ratio)
        /// for a cone, so offset 30 and ratio 0.25 give 40. The arc center is projected on the base
        /// plane and again on a plane moved by distance, giving center and apex. With Opacity 0
        /// nothing is drawn, and FillArcShaded does not call this method then.
        /// </summary>
        private void FillArcSide(Backdrop backdrop, ArcShape arc)
        {
            Vector3 origin = base.Origin;
            Vector3 xAxis = base.XAxis;
            Vector3 yAxis = this.YAxis;
            Vector3 normal = this.Normal;
            float ratio = arc.Ratio;
            float offset = arc.Offset;
            float distance = (ratio == 1f) ? offset : (offset / (1f - ratio));
            PointF[] centers = new PointF[]
            {
                arc.Center
            };
            PointF center = this.OnTransformPoints(centers)[0];
            this.SetCoordinates(origin + normal * distance, xAxis, yAxis);
            PointF apex = this.OnTransformPoints(centers)[0];
            this.SetCoordinates(origin, xAxis, yAxis);
            if (this.Opacity > 0f)
            {
                PointF[] rim = null;
                float[] shades = null;
                this.ComputeArcShades(arc, out rim, out shades);
                Color[] colors = new Color[shades.Length];
                for (int i = 0; i < shades.Length; i++)
                {
                    colors[i] = (backdrop.edf == BackdropStyle.Solid) ? ShadingModel.TintColor(backdrop.edg, shades[i]) : ShadingModel.ShadowColor(shades[i]);
                }
                // For a cylinder, a temporary plane runs from the first rim sample toward the
                // last, with the normal as its second axis. The backdrop clone is fitted to chord
                // length × wall height and its transform is taken; the finally block restores the
                // original plane even if that step throws.
                if (ratio == 1f)
                {
                    RectangleF bounds;
                    Matrix3x2 transform = Matrix3x2.Identity;
                    try
                    {
                        Vector3 start = origin + xAxis * rim[0].X + yAxis * rim[0].Y;
                        Vector3 span = xAxis * (rim[rim.Length - 1].X - rim[0].X) + yAxis * (rim[rim.Length - 1].Y - rim[0].Y);
                        float length = span.efh;
                        span /= length;
                        Backdrop fitted = backdrop.Clone() as Backdrop;
                        bounds = new RectangleF(0f, 0f, length, offset);
                        fitted.FitToRectangle(bounds);
                        this.SetCoordinates(start, span, normal);
                        transform = this.GetBackdropTransform(fitted);
                    }
                    finally
                    {
                        this.SetCoordinates(origin, xAxis, yAxis);
                    }
                    rim = this.OnTransformPoints(rim);
                    float[] positions = new float[rim.Length];
                    // Gradient stops are the rim points' positions along the projected
                    // center-to-apex direction, measured from the first point and divided by the
                    // last point's position. The loop runs backwards so that the divisor is
                    // computed first. If it is zero or NaN, the wall falls back to a single flat
                    // color.
                    Vector22 direction = !(new Vector22(apex) - new Vector22(center));
                    bool valid = true;
                    for (int j = rim.Length - 1; j >= 0; j--)
                    {
                        positions[j] = Convert.ToSingle(ProjectionRenderer.ProjectedLength(direction, new Vector22(rim[j]) - new Vector22(rim[0])));
                        if (positions[rim.Length - 1] == 0f)
                        {
                            valid = false;
                            break;
                        }
                        if (float.IsNaN(positions[rim.Length - 1]))
                        {
                            valid = false;
                            break;
                        }
                        if (j + 1 != rim.Length)
                        {
                            positions[j] /= positions[rim.Length - 1];
                        }
                    }
                    // The last stop is set to exactly 1 afterwards, because the loop never divides
                    // it by itself.
                    positions[rim.Length - 1] = 1f;
                    if (valid && bounds != RectangleF.Empty)
                    {
                        using (GraphicsPath graphicsPath = arc.BuildArcPath(this))
                        {
                            this.canvas.FillPath(graphicsPath, bounds, colors, positions, 0f, transform);
                        }
                    }
                    else
                    {
                        using (GraphicsPath graphicsPath = arc.BuildArcPath(this))
                        {
                            this.canvas.FillPath(graphicsPath, colors[0]);
                        }
                    }
                }
                else if (rim.Length != 0)
                {
                    using (GraphicsPath fanPath = new GraphicsPath())
                    {
                        fanPath.AddLines(this.OnTransformPoints(rim));
                        fanPath.AddLine(fanPath.GetLastPoint(), apex);
                        fanPath.CloseAllFigures();
                        using (GraphicsPath arcPath = arc.BuildArcPath(this))
                        {
                            this.canvas.FillPath(arcPath, fanPath, new PointF?(apex), GeometryUtil.AverageColor(colors), colors, Matrix3x2.Identity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Samples the arc at evenly spaced angles and returns one plane point and one shade per
        /// sample; a sweep of π/2 with 10 samples gives a step of π/18. For a cone, depth adds a
        /// component along the plane normal to each surface normal: radii 40 and 40, ratio 0.5 and
        /// offset 20 give 0.5 × 1600 / 20 = 40.
        /// </summary>
        private void ComputeArcShades(ArcShape arc, out PointF[] points, out float[] shades)
        {
            float radiusX = arc.RadiusX;
            float radiusY = arc.RadiusY;
            double start = arc.StartAngle;
            double sweep = arc.SweepAngle;
            float ratio = arc.Ratio;
            int count = (sweep < 0.1) ? 2 : SectorLightAccuracy;
            points = new PointF[count];
            shades = new float[count];
            float depth = 0f;
            if (ratio != 1f)
            {
                float meanRadius = (radiusX + radiusY) / 2f;
                depth = (1f - ratio) * meanRadius * meanRadius / arc.Offset;
            }
            float step = (float)(sweep / (count - 1));
            // For a cone (ratio below 1), points are pushed out by 1 / cos(step / 2), as in
            // FillSectorShaded; a cylinder keeps the exact rim. The surface normal is flipped once
            // for an inner wall (IsVisible false) and once for a mirrored renderer, so the two
            // flips together cancel.
            float correction = (ratio < 1f) ? ((float)Math.Cos((double)(step / 2f))) : 1f;
            for (int i = 0; i < count; i++)
            {
                PointF rimPoint = new PointF((float)(radiusX * Math.Cos(start + i * step)), (float)(radiusY * Math.Sin(start + i * step)));
                points[i] = new PointF(rimPoint.X / correction, rimPoint.Y / correction);
                Vector3 surfaceNormal = base.XAxis * rimPoint.X + this.YAxis * rimPoint.Y + this.Normal * depth;
                surfaceNormal /= surfaceNormal.efh;
                if (!arc.IsVisible)
                {
                    surfaceNormal = -surfaceNormal;
                }
                if (this.Mirrored)
                {
                    surfaceNormal = -surfaceNormal;
                }
                Vector3 light;
                // Smoothing uses one parallel light, NormalizedDirection. Otherwise the light runs
                // from each 3D rim point toward Direction2, so shades vary along the wall.
                if (this.Smoothing)
                {
                    light = this.NormalizedDirection;
                }
                else
                {
                    Vector3 point = base.Origin + base.XAxis * (arc.Center.X + rimPoint.X) + this.YAxis * (arc.Center.Y + rimPoint.Y);
                    light = this.Direction2 - point;
                    light /= light.efh;
                }
                shades[i] = ShadingModel.ComputeShade(light, surfaceNormal, this.Opacity);
            }
        }

        /// <summary>
        /// Builds two vectors from direction and passes them to OnTryProjectTriangle at Origin.
        /// side is (eff, −efe, 0); when both of those are zero it becomes (0, efg, −eff), so side
        /// is zero only if direction is. Example: direction (0, 0, 1) gives side (0, 1, 0).
        /// </summary>
        protected override bool OnTryProject(Vector3 direction)
        {
            Vector3 side;
            if (direction.efe != 0f || direction.eff != 0f)
            {
                side = new Vector3(direction.eff, -direction.efe, 0f);
            }
            else
            {
                side = new Vector3(0f, direction.efg, -direction.eff);
            }
            Vector3 other = direction ^ side;
            return this.OnTryProjectTriangle(base.Origin, side, other);
        }

        /// <summary>
        /// Projects the point and both edge ends, then returns whether the efg component of
        /// firstEdge ^ secondEdge is not negative; a zero result counts as true. Identical
        /// projection skips the matrix, so the test then runs on the raw 3D vectors.
        /// </summary>
        protected override bool OnTryProjectTriangle(Vector3 point, Vector3 first, Vector3 second)
        {
            Vector3 projected = this.Project(point);
            Vector3 firstEdge = this.Project(point + first) - projected;
            Vector3 secondEdge = this.Project(point + second) - projected;
            return (firstEdge ^ secondEdge).efg >= 0f;
        }

        // Computes the light intensity of a surface and the colors derived from it.
        private abstract class ShadingModel
        {
            public abstract float GetUniformShade();

            public abstract float GetShade(PointF point);

            /// <summary>
            /// The float product normal * light is clamped at 0, and the shade is 1 + opacity ×
            /// (intensity − 1). Opacity 0.4 and intensity 0.5 give 0.8, unlit faces get 1 −
            /// opacity, and with opacity 0 every shade is 1.
            /// </summary>
            public static float ComputeShade(Vector3 light, Vector3 normal, float opacity)
            {
                float intensity = normal * light;
                if (intensity < 0f)
                {
                    intensity = 0f;
                }
                return 1f + opacity * (intensity - 1f);
            }

            /// <summary>
            /// Returns black with an alpha set by how dark the shade is: shade 0.75 gives alpha 64,
            /// shade 1 gives 0, and shade 0 gives 256, clamped to 255. NaN counts as shade 0, the
            /// darkest.
            /// </summary>
            public static Color ShadowColor(float shade)
            {
                if (float.IsNaN(shade))
                {
                    shade = 0f;
                }
                return Color.FromArgb(Math.Min((int)(256f * (1f - shade)), 255), Color.Black);
            }

            /// <summary>
            /// Scales the color channels by shade and keeps alpha, so (200, 100, 50) at shade 0.5
            /// becomes (100, 50, 25). NaN becomes 0, which gives black.
            /// </summary>
            public static Color TintColor(Color color, float shade)
            {
                if (float.IsNaN(shade))
                {
                    shade = 0f;
                }
                return Color.FromArgb((int)color.A, (int)(shade * color.R), (int)(shade * color.G), (int)(shade * color.B));
            }

            protected ShadingModel()
            {
            }
        }

        // Shading of a plane lit by a point light source.
        private class PointLightShading : ShadingModel
        {
            private Vector3 xAxis;

            private Vector3 yAxis;

            private Vector3 normal;

            private float opacity;

            private bool smoothing;

            private Vector3 lightOffset;

            private float uniformShade;

            private PointLightShading()
            {
            }

            /// <summary>
            /// The normal is xAxis ^ yAxis divided by its efh, and it is flipped for a mirrored
            /// renderer. uniformShade is computed only under smoothing and stays 0 otherwise; only
            /// the smoothing branches read it.
            /// </summary>
            public PointLightShading(ProjectionRenderer renderer, Vector3 origin, Vector3 xAxis, Vector3 yAxis)
            {
                this.xAxis = xAxis;
                this.yAxis = yAxis;
                this.normal = xAxis ^ yAxis;
                this.normal /= this.normal.efh;
                if (renderer.Mirrored)
                {
                    this.normal = -this.normal;
                }
                this.opacity = renderer.Opacity;
                this.smoothing = renderer.Smoothing;
                this.lightOffset = renderer.Direction2 + -origin;
                if (this.smoothing)
                {
                    this.uniformShade = ShadingModel.ComputeShade(renderer.NormalizedDirection, this.normal, this.opacity);
                }
            }

            public override float GetUniformShade()
            {
                return this.uniformShade;
            }

            /// <summary>
            /// The light vector is Direction2 minus the 3D position of the plane point (origin +
            /// xAxis·X + yAxis·Y), divided by its efh.
            /// </summary>
            public override float GetShade(PointF point)
            {
                Vector3 light = this.lightOffset + -(this.xAxis * point.X + this.yAxis * point.Y);
                light /= light.efh;
                return ShadingModel.ComputeShade(light, this.normal, this.opacity);
            }
        }

        // Draws a curve extruded along the normal as a shaded ribbon.
        private sealed class CurveFillRenderer
        {
            private ProjectionRenderer renderer;

            private Vector3 origin;

            private Vector3 xAxis;

            private Vector3 yAxis;

            private Vector3 normal;

            /// <summary>
            /// Reads the plane's origin, axes and normal once; every temporary SetCoordinates call
            /// made by the segments restores these values.
            /// </summary>
            public CurveFillRenderer(ProjectionRenderer renderer)
            {
                this.renderer = renderer;
                this.origin = renderer.Origin;
                this.xAxis = renderer.XAxis;
                this.yAxis = renderer.YAxis;
                this.normal = renderer.Normal;
            }

            /// <summary>
            /// Nothing happens when there is neither an outline nor a fill. Non-solid backdrops are
            /// replaced by a solid one in their edg color. Segments are sorted by
            /// SegmentDepthComparer, which puts those farthest from the projection point first, so
            /// nearer ones paint over them.
            /// </summary>
            public void DrawCurveStrip(Line line, Backdrop backdrop, float tension, float thickness, PointF[] points)
            {
                if (line == null && backdrop == null)
                {
                    return;
                }
                Backdrop fill;
                if (backdrop != null && backdrop.edf != BackdropStyle.Solid)
                {
                    fill = new Backdrop(backdrop.edg);
                }
                else
                {
                    fill = backdrop;
                }
                ArrayList segments = this.BuildSegments(points, tension);
                segments.Sort(new SegmentDepthComparer(this.renderer));
                foreach (object segment in segments)
                {
                    ((CurveSegment)segment).DrawSegment(this.renderer, line, fill, thickness);
                }
            }

            // Splits the flattened curve into segments that keep the same facing and vertical direction.
            private ArrayList BuildSegments(PointF[] points, float tension)
            {
                ArrayList segments = new ArrayList();
                PointF[] flattened;
                GraphicsPath graphicsPath = new GraphicsPath();
                using (graphicsPath)
                {
                    graphicsPath.AddCurve(points, tension);
                    graphicsPath.Flatten(SplineApproximatePrecision);
                    flattened = (PointF[])graphicsPath.PathPoints.Clone();
                }
                if (flattened == null)
                {
                    return segments;
                }
                // The first segment starts from flattened points 0 and 1. When a point breaks the
                // facing or direction, the next segment starts at the previous point, so
                // neighbouring segments share an endpoint and the ribbon has no gap.
                CurveSegment segment = new CurveSegment(this, flattened[0], flattened[1]);
                for (int i = 2; i < flattened.Length; i++)
                {
                    if (!segment.TryExtend(flattened[i]))
                    {
                        segments.Add(segment);
                        segment = new CurveSegment(this, flattened[i - 1], flattened[i]);
                    }
                }
                segments.Add(segment);
                return segments;
            }

            internal sealed class CurveSegment
            {
                private CurveFillRenderer owner;

                /// <summary>
                /// Holds an ArrayList while points are being added and a PointF[] once DrawSegment
                /// has converted it. ComputeShades and FillShaded cast it to the array, so they
                /// only work after that conversion.
                /// </summary>
                private object points;

                /// <summary>
                /// Result of TryProjectTriangle for the first step; every later point must give the
                /// same result to join the segment.
                /// </summary>
                private bool facing;

                private Direction direction;

                private PointF lastPoint;

                /// <summary>
                /// The point that ended the segment, or PointF.Empty when the segment reaches the
                /// end of the curve. It supplies the edge direction used to shade the last point.
                /// </summary>
                private PointF nextPoint;

                /// <summary>
                /// Running average of the segment's points, used by SegmentDepthComparer.
                /// </summary>
                private PointF midPoint;

                public PointF MidPoint
                {
                    get
                    {
                        return this.midPoint;
                    }
                }

                public CurveSegment(CurveFillRenderer owner, PointF start, PointF end)
                {
                    this.owner = owner;
                    Vector3 anchor = new Vector3(start.X, start.Y, owner.origin.efg);
                    Vector3 step = owner.xAxis * (end.X - start.X) + owner.yAxis * (end.Y - start.Y);
                    this.facing = owner.renderer.TryProjectTriangle(anchor, owner.normal, step);
                    ArrayList list = new ArrayList();
                    list.Add(start);
                    list.Add(end);
                    this.points = list;
                    this.lastPoint = end;
                    this.nextPoint = PointF.Empty;
                    this.midPoint = new PointF((start.X + end.X) / 2f, (start.Y + end.Y) / 2f);
                    // Up when the second coordinate does not decrease, so a flat step counts as
                    // Up.
                    this.direction = (end.Y - start.Y >= 0f) ? Direction.Up : Direction.Down;
                }

                // Adds the point when it keeps the segment's facing and direction; otherwise remembers it and returns false.
                public bool TryExtend(PointF point)
                {
                    Vector3 anchor = new Vector3(this.lastPoint.X, this.lastPoint.Y, this.owner.origin.efg);
                    Vector3 step = this.owner.xAxis * (point.X - this.lastPoint.X) + this.owner.yAxis * (point.Y - this.lastPoint.Y);
                    bool pointFacing = this.owner.renderer.TryProjectTriangle(anchor, this.owner.normal, step);
                    Direction pointDirection = (point.Y - this.lastPoint.Y >= 0f) ? Direction.Up : Direction.Down;
                    ArrayList list = (ArrayList)this.points;
                    // A point that fails the test is kept as nextPoint but not added;
                    // BuildSegments then starts the next segment from the previous point.
                    if (this.facing != pointFacing || this.direction != pointDirection)
                    {
                        this.nextPoint = point;
                        return false;
                    }
                    list.Add(point);
                    this.lastPoint = point;
                    // Updates the average step by step. Points (0,0) and (2,0) average to (1,0);
                    // adding (4,3) with count 3 gives ((1·2 + 4) / 3, (0·2 + 3) / 3) = (2, 1).
                    float count = list.Count;
                    this.midPoint.X = (this.midPoint.X * (count - 1f) + this.lastPoint.X) / count;
                    this.midPoint.Y = (this.midPoint.Y * (count - 1f) + this.lastPoint.Y) / count;
                    return true;
                }

                /// <summary>
                /// Vector across the edge from start to end: normal ^ step, with each divided by
                /// its efh, and negated for a segment that is not facing.
                /// </summary>
                private Vector3 GetNormal(PointF start, PointF end)
                {
                    Vector3 step = this.owner.xAxis * (end.X - start.X) + this.owner.yAxis * (end.Y - start.Y);
                    step /= step.efh;
                    Vector3 result = this.owner.normal ^ step;
                    result /= result.efh;
                    if (!this.facing)
                    {
                        return -result;
                    }
                    return result;
                }

                /// <summary>
                /// Each point is shaded with the normal of its edge to the next point. The last
                /// point uses nextPoint, or copies the previous shade when the curve ends here.
                /// Segments always hold at least two points, so shades[i − 1] exists.
                /// </summary>
                private float[] ComputeShades(ChartRendererBase renderer)
                {
                    PointF[] source = this.points as PointF[];
                    float[] shades = new float[source.Length];
                    for (int i = 0; i < source.Length; i++)
                    {
                        PointF point = source[i];
                        PointF next = (i + 1 < source.Length) ? source[i + 1] : this.nextPoint;
                        if (i + 1 == source.Length && this.nextPoint == PointF.Empty)
                        {
                            shades[i] = shades[i - 1];
                            break;
                        }
                        Vector3 surfaceNormal = this.GetNormal(point, next);
                        if (renderer.Smoothing)
                        {
                            shades[i] = ShadingModel.ComputeShade(renderer.NormalizedDirection, surfaceNormal, renderer.Opacity);
                        }
                        else
                        {
                            Vector3 position = this.owner.origin + this.owner.xAxis * point.X + this.owner.yAxis * point.Y;
                            Vector3 light = renderer.Direction2 + -position;
                            light /= light.efh;
                            shades[i] = ShadingModel.ComputeShade(light, surfaceNormal, renderer.Opacity);
                        }
                    }
                    return shades;
                }

                private Color[] ComputeColors(Backdrop backdrop, float[] shades)
                {
                    Color[] colors = new Color[shades.Length];
                    for (int i = 0; i < shades.Length; i++)
                    {
                        if (backdrop.Style == BackdropStyle.Solid)
                        {
                            colors[i] = ShadingModel.TintColor(backdrop.Color, shades[i]);
                        }
                        else
                        {
                            colors[i] = ShadingModel.ShadowColor(shades[i]);
                        }
                    }
                    return colors;
                }

                /// <summary>
                /// Positions of the points along the chord from first to last, measured from the
                /// first point; FillShaded turns them into gradient stops.
                /// </summary>
                private double[] ComputeOffsets(PointF[] points)
                {
                    int count = points.Length;
                    double[] offsets = new double[count];
                    Vector22 axis = (Vector22)points[count - 1] - (Vector22)points[0];
                    axis /= (double)axis.efd;
                    for (int i = 0; i < count; i++)
                    {
                        Vector22 vector = (Vector22)points[i] - (Vector22)points[0];
                        offsets[i] = ProjectionRenderer.ProjectedLength(axis, vector);
                    }
                    return offsets;
                }

                /// <summary>
                /// Sets up a temporary plane along the chord, with −normal as its second axis, fits
                /// the backdrop to chord length × thickness and takes its transform. The finally
                /// block restores the stored plane. An empty rectangle, from zero length or zero
                /// thickness, draws nothing.
                /// </summary>
                private void FillShaded(ProjectionRenderer renderer, Backdrop backdrop, PointF[] near, PointF[] far, float thickness)
                {
                    Color[] colors = this.ComputeColors(backdrop, this.ComputeShades(renderer));
                    double[] offsets = this.ComputeOffsets(near);
                    PointF[] source = (PointF[])this.points;
                    RectangleF bounds;
                    Matrix3x2 transform;
                    try
                    {
                        Vector3 start = this.owner.origin + this.owner.xAxis * source[0].X + this.owner.yAxis * source[0].Y;
                        Vector3 span = this.owner.xAxis * (source[source.Length - 1].X - source[0].X) + this.owner.yAxis * (source[source.Length - 1].Y - source[0].Y);
                        float length = span.efh;
                        span /= length;
                        Backdrop fitted = backdrop.Clone() as Backdrop;
                        bounds = new RectangleF(0f, 0f, length, thickness);
                        fitted.FitToRectangle(bounds);
                        renderer.SetCoordinates(start, span, -this.owner.normal);
                        transform = renderer.GetBackdropTransform(fitted);
                    }
                    finally
                    {
                        renderer.SetCoordinates(this.owner.origin, this.owner.xAxis, this.owner.yAxis);
                    }
                    if (bounds.IsEmpty)
                    {
                        return;
                    }
                    // Stops are the offsets rescaled to the range 0 to 1, so offsets 0, 3 and 10
                    // become 0, 0.3 and 1.
                    double range = offsets[offsets.Length - 1] - offsets[0];
                    float[] positions = new float[offsets.Length];
                    for (int i = 0; i < offsets.Length; i++)
                    {
                        positions[i] = (float)((offsets[i] - offsets[0]) / range);
                    }
                    // near followed by the reversed far forms one closed band. The two lines
                    // afterwards join the matching ends of near and far in the first and last
                    // shade colors.
                    using (GraphicsPath graphicsPath = new GraphicsPath())
                    {
                        graphicsPath.AddLines(near);
                        graphicsPath.AddLines(far);
                        graphicsPath.CloseFigure();
                        renderer.canvas.FillPath(graphicsPath, bounds, colors, positions, 0f, transform);
                    }
                    renderer.canvas.DrawLine(near[0], far[far.Length - 1], colors[0]);
                    renderer.canvas.DrawLine(near[near.Length - 1], far[0], colors[colors.Length - 1]);
                }

                // Draws the backdrop and the outline of the segment.
                public void DrawSegment(ProjectionRenderer renderer, Line line, Backdrop backdrop, float thickness)
                {
                    // Converts the point list to an array once; from here on this.points is a
                    // PointF[].
                    PointF[] source = (PointF[])((ArrayList)this.points).ToArray(typeof(PointF));
                    this.points = source;
                    PointF[] near;
                    PointF[] far;
                    try
                    {
                        // near is the curve on the plane itself, and far is the same points on a
                        // plane moved thickness back along the normal. far is reversed so the band
                        // can be traced in one direction, and finally restores the plane.
                        renderer.SetCoordinates(this.owner.origin, this.owner.xAxis, this.owner.yAxis);
                        near = renderer.OnTransformPoints(source);
                        renderer.SetCoordinates(this.owner.origin - this.owner.normal * thickness, this.owner.xAxis, this.owner.yAxis);
                        far = renderer.OnTransformPoints(source);
                        Array.Reverse(far);
                    }
                    finally
                    {
                        renderer.SetCoordinates(this.owner.origin, this.owner.xAxis, this.owner.yAxis);
                    }
                    // Draws the far outline, then the fill, then the near outline, so the near
                    // edge stays on top.
                    renderer.DrawPolyline(line, far, false, false);
                    if (renderer.Opacity > 0f)
                    {
                        this.FillShaded(renderer, backdrop, near, far, thickness);
                    }
                    else
                    {
                        using (GraphicsPath graphicsPath = new GraphicsPath())
                        {
                            graphicsPath.AddLines(near);
                            graphicsPath.AddLines(far);
                            graphicsPath.CloseFigure();
                            renderer.DrawPath(null, backdrop, graphicsPath);
                        }
                    }
                    renderer.DrawPolyline(line, near, false, false);
                }

                // Describes direction type
                private enum Direction
                {
                    Up,
                    Down
                }
            }

            // A comparer class to sort curve segments by distance from the projection point
            internal sealed class SegmentDepthComparer : IComparer
            {
                private readonly Vector3 projection;

                /// <summary>
                /// For mirrored renderers the first two components of the projection point are
                /// swapped before any comparison.
                /// </summary>
                public SegmentDepthComparer(ChartRendererBase renderer)
                {
                    this.projection = renderer.GetProjection();
                    if (renderer.Mirrored)
                    {
                        float swap = this.projection.efe;
                        this.projection.efe = this.projection.eff;
                        this.projection.eff = swap;
                    }
                }

                /// <summary>
                /// Compares only the distance along X from the projection point to each segment's
                /// midpoint, and the larger distance sorts first. Example: with projection efe 0,
                /// midpoints at X 10 and 3 give sign(3 − 10) = −1, so the segment at 10 comes
                /// first.
                /// </summary>
                public int Compare(object x, object y)
                {
                    if (x == y)
                    {
                        return 0;
                    }
                    CurveSegment first = (CurveSegment)x;
                    CurveSegment second = (CurveSegment)y;
                    double distance = Math.Abs(this.projection.efe - first.MidPoint.X);
                    return Math.Sign(Math.Abs(this.projection.efe - second.MidPoint.X) - distance);
                }
            }
        }

        // Draws pie sectors as solids with lids, walls and edges.
        private sealed class SectorRenderer
        {
            private ProjectionRenderer renderer;

            private SectorRenderer()
            {
            }

            public SectorRenderer(ProjectionRenderer renderer)
            {
                this.renderer = renderer;
            }

            /// <summary>
            /// Paints the lids of every sector on one side. bottom is the TryProjectTriangle result
            /// for the base plane XOR inverse. DrawSectors calls this with false before the walls
            /// and with true after them, so the two calls paint opposite lids.
            /// </summary>
            private void DrawLids(ICollection arcs, bool inverse)
            {
                using (new ChartRendererBase.StateScope(this.renderer))
                {
                    Vector3 xAxis = this.renderer.XAxis;
                    Vector3 yAxis = this.renderer.YAxis;
                    Vector3 normal = this.renderer.Normal;
                    bool bottom = this.renderer.TryProjectTriangle(this.renderer.Origin, xAxis, yAxis);
                    bottom ^= inverse;
                    foreach (ArcShape arc in arcs)
                    {
                        SectorItem item = arc.Tag as SectorItem;
                        if (item != null)
                        {
                            EllipseShape element = item.Element;
                            RenderItem renderItem = element;
                            // Elements with an efa handler are bracketed by OnFlush and
                            // RegisterMouseHandler, so their lid is registered as an area.
                            if (renderItem.efa != null)
                            {
                                this.renderer.OnFlush();
                            }
                            Backdrop backdrop;
                            if (bottom)
                            {
                                // Within SectorRenderer, an EllipseShape's StartAngle is used as
                                // the height of the solid, SweepAngle as its first angle and
                                // Weight as its sweep; BuildArcs, DrawSides and DrawEdge read them
                                // the same way. The top lid therefore sits StartAngle along the
                                // normal from the anchor.
                                this.renderer.SetCoordinates(item.anchor, xAxis, yAxis);
                                backdrop = GetElementBackdrop(SectorElement.BottomLid, element.Backdrop);
                            }
                            else
                            {
                                this.renderer.SetCoordinates(item.anchor + normal * element.StartAngle, xAxis, yAxis);
                                backdrop = GetElementBackdrop(SectorElement.TopLid, element.Backdrop);
                            }
                            RectangleF outer = element.OuterBounds;
                            RectangleF inner = element.InnerBounds;
                            // The plane is already placed at the element's center through anchor,
                            // so the lid is drawn around (0, 0).
                            this.renderer.__neac246d156cce3167223053c(element.Line, backdrop, new PointF(0f, 0f), inner.Width / 2f, inner.Height / 2f, outer.Width / 2f, outer.Height / 2f, (float)arc.StartAngle, (float)arc.SweepAngle);
                            if (renderItem.efa != null)
                            {
                                this.renderer.RegisterMouseHandler(renderItem.efa, renderItem.eez);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Paints one wall piece of a sector and, where the piece holds a real end of the
            /// sector, that flat end. start and end are normalized into the range, and whichever
            /// lies nearer the middle of [from, to] gets index 0.
            /// </summary>
            private void DrawSides(ArcShape arc, double from, double to, bool clockwise)
            {
                SectorItem item = arc.Tag as SectorItem;
                if (item == null)
                {
                    return;
                }
                double middle = (from + to) / 2d;
                double start = AngleComparer.NormalizeAngle(from, to, arc.StartAngle);
                double end = AngleComparer.NormalizeAngle(from, to, arc.EndAngle);
                int startIndex;
                int endIndex;
                if (Math.Abs(start - middle) < Math.Abs(end - middle))
                {
                    startIndex = 0;
                    endIndex = 1;
                }
                else
                {
                    startIndex = 1;
                    endIndex = 0;
                }
                int outerStep;
                int innerStep;
                int edgeStep;
                // Back pieces (clockwise) draw the outer wall, then the edges, then the inner
                // wall. Front pieces reverse this to inner, edges, outer and swap the edge
                // indices, so the layer order flips between back and front.
                if (clockwise)
                {
                    outerStep = 0;
                    edgeStep = 1;
                    innerStep = 2;
                }
                else
                {
                    innerStep = 0;
                    edgeStep = 1;
                    outerStep = 2;
                    startIndex = (startIndex + 1) % 2;
                    endIndex = (endIndex + 1) % 2;
                }
                EllipseShape element = item.Element;
                RenderItem renderItem = element;
                if (renderItem.efa != null)
                {
                    this.renderer.OnFlush();
                }
                for (int step = 0; step < 3; step++)
                {
                    if (step == outerStep)
                    {
                        this.renderer.FillArcShaded(element.Line, element.Backdrop, arc, new ArcDrawAction(this.renderer.DrawArc), new ArcFillAction(this.renderer.FillArcSide));
                    }
                    if (step == edgeStep)
                    {
                        for (int side = 0; side < 2; side++)
                        {
                            // An edge is drawn only when the piece starts at the sector's first
                            // angle, or ends at its last angle, modulo 2π within 1e-5. Pieces cut
                            // by SplitArc at a silhouette have no flat end there.
                            if (side == startIndex && Math.Abs((arc.StartAngle - element.SweepAngle) % 6.283185307179586) < 1E-05)
                            {
                                this.DrawEdge(element, SectorElement.StartSide);
                            }
                            if (side == endIndex)
                            {
                                double endAngle = element.SweepAngle + element.Weight;
                                if (Math.Abs((arc.EndAngle - endAngle) % 6.283185307179586) < 1E-05)
                                {
                                    this.DrawEdge(element, SectorElement.EndSide);
                                }
                            }
                        }
                    }
                    if (step == innerStep)
                    {
                        RectangleF inner = element.InnerBounds;
                        if (inner != RectangleF.Empty)
                        {
                            // The inner wall reuses the piece's angles with the inner radii.
                            // IsVisible false flips its shading normals because this wall faces
                            // the center.
                            ArcShape innerArc = new ArcShape(arc, inner);
                            innerArc.IsVisible = false;
                            this.renderer.FillArcShaded(element.Line, element.Backdrop, innerArc, new ArcDrawAction(this.renderer.DrawArc), new ArcFillAction(this.renderer.FillArcSide));
                        }
                    }
                }
                if (renderItem.efa != null)
                {
                    this.renderer.RegisterMouseHandler(renderItem.efa, renderItem.eez);
                }
            }

            // Draws the flat start or end edge of a sector.
            private void DrawEdge(EllipseShape element, SectorElement side)
            {
                double angle;
                if (side == SectorElement.StartSide)
                {
                    angle = element.SweepAngle;
                }
                else
                {
                    angle = element.SweepAngle + element.Weight;
                }
                // Builds the flat quad between the inner and outer rim at the edge's angle, in a
                // temporary plane with one axis along the ray from the center to the outer rim
                // point and the other along the normal. The quad spans from the inner to the outer
                // distance and from 0 to the sector height, element.StartAngle.
                Vector22 innerPoint = new Vector22(element.InnerBounds.Width / 2f * (float)Math.Cos(angle), element.InnerBounds.Height / 2f * (float)Math.Sin(angle));
                Vector22 outerPoint = new Vector22(element.OuterBounds.Width / 2f * (float)Math.Cos(angle), element.OuterBounds.Height / 2f * (float)Math.Sin(angle));
                Vector3 xAxis = this.renderer.XAxis;
                Vector3 yAxis = this.renderer.YAxis;
                Vector3 normal = this.renderer.Normal;
                Vector3 ray = xAxis * outerPoint.efb + yAxis * outerPoint.efc;
                ray /= ray.efh;
                float innerDistance = innerPoint.efd;
                float outerDistance = outerPoint.efd;
                using (new ChartRendererBase.StateScope(this.renderer))
                {
                    Vector3 center = this.renderer.Origin + xAxis * element.Center.X + yAxis * element.Center.Y;
                    PointF[] corners;
                    if (side == SectorElement.StartSide)
                    {
                        corners = new PointF[]
                        {
                            new PointF(innerDistance, 0f),
                            new PointF(outerDistance, 0f),
                            new PointF(outerDistance, element.StartAngle),
                            new PointF(innerDistance, element.StartAngle)
                        };
                        this.renderer.SetCoordinates(center, ray, normal);
                    }
                    else
                    {
                        // The end side swaps the two plane axes and the quad's coordinates
                        // together, so the same quad is described with the axes in the other
                        // order.
                        corners = new PointF[]
                        {
                            new PointF(0f, innerDistance),
                            new PointF(element.StartAngle, innerDistance),
                            new PointF(element.StartAngle, outerDistance),
                            new PointF(0f, outerDistance)
                        };
                        this.renderer.SetCoordinates(center, normal, ray);
                    }
                    Backdrop backdrop = GetElementBackdrop(SectorElement.StartSide, element.Backdrop);
                    backdrop.FitToRectangle(corners);
                    this.renderer.OnFillPolygon(element.Line, backdrop, corners);
                }
            }

            /// <summary>
            /// Draws all sectors in one pass: lids on one side, then back wall pieces, then front
            /// wall pieces, then lids on the other side. Each arc is split with its own silhouette
            /// range, but the sort uses the range of the first arc only, and the initial 0 and π
            /// are overwritten by that call.
            /// </summary>
            public void DrawSectors(ICollection elements)
            {
                if (elements.Count == 0)
                {
                    return;
                }
                using (new ChartRendererBase.StateScope(this.renderer))
                {
                    ArrayList arcs = this.BuildArcs(elements);
                    if (arcs.Count == 0)
                    {
                        return;
                    }
                    ArrayList primary = new ArrayList();
                    ArrayList secondary = new ArrayList();
                    foreach (ArcShape arc in arcs)
                    {
                        this.renderer.SplitArc(arc, primary, secondary);
                    }
                    double start = 0d;
                    double end = 3.141592653589793;
                    (arcs[0] as ArcShape).GetProjectedRange(this.renderer, out start, out end);
                    // Back pieces are ordered nearest the middle of [start, end] first. Front
                    // pieces are ordered by the middle of [end, start + 2π] and then reversed, so
                    // those nearest that middle are painted last.
                    secondary.Sort(new AngleComparer(start, end));
                    primary.Sort(new AngleComparer(end, start + 6.283185307179586));
                    primary.Reverse();
                    this.DrawLids(arcs, false);
                    foreach (ArcShape arc in secondary)
                    {
                        this.DrawSides(arc, start, end, true);
                    }
                    foreach (ArcShape arc in primary)
                    {
                        this.DrawSides(arc, end, start + 6.283185307179586, false);
                    }
                    this.DrawLids(arcs, true);
                }
            }

            /// <summary>
            /// Elements whose backdrop has edi set are left out. Each arc is a cylinder (ratio 1)
            /// with the outer radii, height element.StartAngle and angles from SweepAngle to
            /// SweepAngle + Weight. It is tagged with a SectorItem that holds its 3D anchor.
            /// </summary>
            private ArrayList BuildArcs(ICollection elements)
            {
                ArrayList arcs = new ArrayList();
                Vector3 xAxis = this.renderer.XAxis;
                Vector3 yAxis = this.renderer.YAxis;
                foreach (EllipseShape element in elements)
                {
                    if (!element.Backdrop.edi)
                    {
                        Vector3 anchor = this.renderer.Origin + xAxis * element.Center.X + yAxis * element.Center.Y;
                        SectorItem item = new SectorItem(element);
                        item.anchor = anchor;
                        ArcShape arc = new ArcShape(element.Center, element.OuterBounds, element.StartAngle, 1f, (double)element.SweepAngle, (double)(element.SweepAngle + element.Weight));
                        arc.Tag = item;
                        arcs.Add(arc);
                    }
                }
                return arcs;
            }

            /// <summary>
            /// Gradient backdrops become solid: a vertical gradient gives its top lid Color2 and
            /// every other part Color, and other gradients use Color everywhere. Non-gradient
            /// backdrops are returned as the same instance.
            /// </summary>
            private static Backdrop GetElementBackdrop(SectorElement element, Backdrop backdrop)
            {
                if (backdrop.Style == BackdropStyle.Gradient)
                {
                    if (backdrop.Gradient == GradientType.Vertical)
                    {
                        if (element == SectorElement.TopLid)
                        {
                            return new Backdrop(backdrop.Color2, backdrop.Alpha);
                        }
                        if (element == SectorElement.BottomLid)
                        {
                            return new Backdrop(backdrop.Color, backdrop.Alpha);
                        }
                        return new Backdrop(backdrop.Color, backdrop.Alpha);
                    }
                    return new Backdrop(backdrop.Color, backdrop.Alpha);
                }
                return backdrop;
            }

            // Orders arcs by how close they lie to the middle of an angle range.
            internal class AngleComparer : IComparer
            {
                private double minimum;

                private double maximum;

                private double middle;

                public AngleComparer(double minimum, double maximum)
                {
                    this.minimum = minimum;
                    this.maximum = maximum;
                    this.middle = (minimum + maximum) / 2d;
                }

                /// <summary>
                /// Moves angle by whole turns into the window that starts at minimum. Example with
                /// minimum 1 and maximum 3: 0.5 becomes 1 + (−0.5) + 2π ≈ 6.783, and 8 becomes 1 +
                /// (7 mod 2π) ≈ 1.717. Angles inside [1, 3] stay as they are.
                /// </summary>
                public static double NormalizeAngle(double minimum, double maximum, double angle)
                {
                    if (angle < minimum)
                    {
                        return minimum + (angle - minimum) % 6.283185307179586 + 6.283185307179586;
                    }
                    if (angle > maximum)
                    {
                        return minimum + (angle - minimum) % 6.283185307179586;
                    }
                    return angle;
                }

                /// <summary>
                /// An arc's distance is the smaller of its normalized start and end distances from
                /// the middle. The start is nudged 0.001 up and the end 0.001 down, so arcs sharing
                /// a boundary do not tie; equal distances compare as 0.
                /// </summary>
                public int Compare(object x, object y)
                {
                    if (x == y)
                    {
                        return 0;
                    }
                    ArcShape first = x as ArcShape;
                    ArcShape second = y as ArcShape;
                    double firstStart = NormalizeAngle(this.minimum, this.maximum, first.StartAngle);
                    double secondStart = NormalizeAngle(this.minimum, this.maximum, second.StartAngle);
                    double firstEnd = NormalizeAngle(this.minimum, this.maximum, first.EndAngle);
                    double secondEnd = NormalizeAngle(this.minimum, this.maximum, second.EndAngle);
                    double firstDistance = Math.Min(Math.Abs(firstStart + 0.001 - this.middle), Math.Abs(firstEnd - 0.001 - this.middle));
                    double secondDistance = Math.Min(Math.Abs(secondStart + 0.001 - this.middle), Math.Abs(secondEnd - 0.001 - this.middle));
                    if (firstDistance < secondDistance)
                    {
                        return -1;
                    }
                    if (firstDistance > secondDistance)
                    {
                        return 1;
                    }
                    return 0;
                }
            }

            internal sealed class SectorItem
            {
                private EllipseShape element;

                /// <summary>
                /// 3D position of the sector's center on the base plane, set by BuildArcs.
                /// </summary>
                public Vector3 anchor;

                public EllipseShape Element
                {
                    get
                    {
                        return this.element;
                    }
                }

                public SectorItem(EllipseShape element)
                {
                    this.element = element;
                }
            }

            private enum SectorElement
            {
                TopLid,
                BottomLid,
                OuterSide,
                InnerSide,
                StartSide,
                EndSide
            }
        }

        // An elliptic arc extruded along the normal, possibly tapering to a cone.
        private sealed class ArcShape
        {
            private PointF center;

            private float radiusX;

            private float radiusY;

            /// <summary>
            /// Height of the wall along the plane normal.
            /// </summary>
            private float offset;

            /// <summary>
            /// Top radius divided by bottom radius. 1 gives a cylinder and values below 1 a
            /// narrowing wall; at 0 or less BuildArcPath ends the wall at the single center point.
            /// </summary>
            private float ratio;

            private double startAngle;

            private double endAngle;

            private object tag;

            /// <summary>
            /// False for inner walls; ComputeArcShades then flips the surface normal.
            /// </summary>
            private bool isVisible = true;

            public PointF Center
            {
                get
                {
                    return this.center;
                }
            }

            public float RadiusX
            {
                get
                {
                    return this.radiusX;
                }
            }

            public float RadiusY
            {
                get
                {
                    return this.radiusY;
                }
            }

            public float Offset
            {
                get
                {
                    return this.offset;
                }
            }

            public float Ratio
            {
                get
                {
                    return this.ratio;
                }
            }

            public double StartAngle
            {
                get
                {
                    return this.startAngle;
                }
            }

            public double EndAngle
            {
                get
                {
                    return this.endAngle;
                }
            }

            public double SweepAngle
            {
                get
                {
                    return this.endAngle - this.startAngle;
                }
            }

            public object Tag
            {
                get
                {
                    return this.tag;
                }
                set
                {
                    this.tag = value;
                }
            }

            public bool IsVisible
            {
                get
                {
                    return this.isVisible;
                }
                set
                {
                    this.isVisible = value;
                }
            }

            /// <summary>
            /// Normalizes the angles. The sweep is |end − start| capped at 2π, start is wrapped
            /// into [0, 2π), and end becomes start plus the sweep. Example: −1 to 1 becomes 5.283
            /// to 7.283. The order of the inputs is not kept, so 3 to 1 becomes 3 to 5.
            /// </summary>
            public ArcShape(PointF center, float radiusX, float radiusY, float offset, float ratio, double startAngle, double endAngle, object tag)
            {
                this.center = center;
                this.radiusX = radiusX;
                this.radiusY = radiusY;
                this.offset = offset;
                this.ratio = ratio;
                this.tag = tag;
                double sweep = Math.Abs(endAngle - startAngle);
                if (sweep > 6.283185307179586)
                {
                    sweep = 6.283185307179586;
                }
                this.startAngle = startAngle;
                this.startAngle %= 6.283185307179586;
                if (this.startAngle < 0d)
                {
                    this.startAngle += 6.283185307179586;
                }
                this.endAngle = this.startAngle + sweep;
            }

            public ArcShape(PointF center, RectangleF bounds, float offset, float ratio, double startAngle, double endAngle)
                : this(center, bounds.Width / 2f, bounds.Height / 2f, offset, ratio, startAngle, endAngle, null)
            {
            }

            public ArcShape(ArcShape source, double startAngle, double endAngle)
                : this(source.center, source.radiusX, source.radiusY, source.offset, source.ratio, startAngle, endAngle, source.tag)
            {
            }

            /// <summary>
            /// Copies the angles, height and ratio but takes the radii from bounds; DrawSides uses
            /// it for the inner wall of a ring sector.
            /// </summary>
            public ArcShape(ArcShape source, RectangleF bounds)
                : this(source.center, bounds, source.offset, source.ratio, source.startAngle, source.endAngle)
            {
            }

            /// <summary>
            /// Finds the two silhouette angles of a cylinder from view times projection and the
            /// projected axis from bottom to top. The roots θ solve cosFactor·sin θ + sinFactor·cos
            /// θ = −constant, with shift = asin(sinFactor / length) and phase = asin(−constant /
            /// length). The sign of cosFactor picks which pair of asin branches is correct.
            /// </summary>
            public static void ComputeProjectedAngles(Vector3 bottom, Vector3 top, float radiusX, float radiusY, ProjectionRenderer renderer, out double start, out double end)
            {
                Matrix4 view = renderer.ViewMatrix;
                Matrix4 projection = renderer.ProjectionMatrix;
                Matrix4 combined = view * projection;
                Vector3 projectedBottom = bottom * projection;
                Vector3 projectedTop = top * projection;
                double dx = projectedTop.efe - projectedBottom.efe;
                double dy = projectedTop.eff - projectedBottom.eff;
                double m11 = combined.eee;
                double m12 = combined.eef;
                double m14 = combined.eeh;
                double m21 = combined.eei;
                double m22 = combined.eej;
                double m24 = combined.eel;
                double m31 = combined.eem;
                double m32 = combined.een;
                double m34 = combined.eep;
                double m41 = combined.eeq;
                double m42 = combined.eer;
                double m44 = combined.eet;
                double cosFactor;
                double sinFactor;
                double constant;
                // Orthogonal projection has constant 0, so the two roots lie exactly π apart; for
                // cosFactor ≥ 0 they are −shift and π − shift.
                if (renderer.Projection == ProjectionType.Orthogonal)
                {
                    cosFactor = radiusX * (dy * m11 - dx * m12);
                    sinFactor = radiusY * (dx * m22 - dy * m21);
                    constant = 0d;
                }
                else
                {
                    cosFactor = radiusX * (dx * (m42 * m14 - m12 * m44) + dy * (m11 * m44 - m41 * m14) + bottom.efg * (dx * (m32 * m14 - m12 * m34) + dy * (m11 * m34 - m31 * m14)));
                    sinFactor = radiusY * (dx * (m22 * m44 - m42 * m24) + dy * (m41 * m24 - m21 * m44) + bottom.efg * (dx * (m22 * m34 - m32 * m24) + dy * (m31 * m24 - m21 * m34)));
                    constant = radiusX * radiusY * (dx * (m22 * m14 - m12 * m24) + dy * (m11 * m24 - m21 * m14));
                }
                double length = Math.Sqrt(cosFactor * cosFactor + sinFactor * sinFactor);
                // A near-zero length leaves no usable equation, and the half turn from 0 to π is
                // returned.
                if (length <= 9.999999747378752E-06)
                {
                    start = 0d;
                    end = 3.141592653589793;
                    return;
                }
                double phase = Math.Asin(-constant / length);
                double shift = Math.Asin(sinFactor / length);
                if (cosFactor >= 0d)
                {
                    start = phase - shift;
                    end = 3.141592653589793 - phase - shift;
                }
                else
                {
                    start = shift - phase;
                    end = phase + shift + 3.141592653589793;
                }
                // If the triangle formed by the rim direction at start and the axis fails
                // TryProjectTriangle, the roots are swapped, and end is raised by 2π when needed
                // so it stays above start. start is then reduced modulo 2π; when it is at least π,
                // both values move down one turn, so start ends below π.
                Vector3 rimDirection = renderer.XAxis * (float)(radiusX * Math.Cos(start)) + renderer.YAxis * (float)(radiusY * Math.Sin(start));
                Vector3 axis = top - bottom;
                if (!renderer.TryProjectTriangle(bottom, rimDirection, axis))
                {
                    double swap = start;
                    start = end;
                    end = swap;
                    if (end < start)
                    {
                        end = end + 6.283185307179586;
                    }
                }
                start = start % 6.283185307179586;
                if (start >= 3.141592653589793)
                {
                    start = start - 6.283185307179586;
                    end = end - 6.283185307179586;
                }
            }

            /// <summary>
            /// Cone variant that uses the projected apex instead of a projected axis. When a ratio
            /// exceeds 1 in magnitude, asin would return NaN, so the full turn 0 to 2π is returned
            /// instead; SplitArc then keeps a full ring as one primary piece. Mirrored selects
            /// which root comes first.
            /// </summary>
            public static void ComputeProjectedAnglesAlt(Vector3 bottom, Vector3 apex, float radiusX, float radiusY, ProjectionRenderer renderer, out double start, out double end)
            {
                Matrix4 view = renderer.ViewMatrix;
                Matrix4 projection = renderer.ProjectionMatrix;
                Matrix4 combined = view * projection;
                Vector3 projectedApex = apex * projection;
                double px = projectedApex.efe;
                double py = projectedApex.eff;
                double m11 = combined.eee;
                double m12 = combined.eef;
                double m14 = combined.eeh;
                double m21 = combined.eei;
                double m22 = combined.eej;
                double m24 = combined.eel;
                double m31 = combined.eem;
                double m32 = combined.een;
                double m34 = combined.eep;
                double m41 = combined.eeq;
                double m42 = combined.eer;
                double m44 = combined.eet;
                double cosFactor;
                double sinFactor;
                double constant;
                if (renderer.Projection == ProjectionType.Orthogonal)
                {
                    cosFactor = radiusX * (px * m12 - py * m11 - m41 * m12 + m42 * m11 + bottom.efg * (m32 * m11 - m31 * m12));
                    sinFactor = radiusY * (py * m21 - px * m22 + m41 * m22 - m42 * m21 + bottom.efg * (m31 * m22 - m32 * m21));
                    constant = radiusX * radiusY * (m22 * m11 - m21 * m12);
                }
                else
                {
                    cosFactor = radiusX * (px * (m12 * m44 - m14 * m42) - py * (m11 * m44 - m14 * m41) - m41 * m12 + m42 * m11 + bottom.efg * (px * (m34 * m12 - m32 * m14) - py * (m34 * m11 - m31 * m14) - m31 * m12 + m32 * m11));
                    sinFactor = radiusY * (px * (m42 * m24 - m22 * m44) - py * (m41 * m24 - m21 * m44) + m41 * m22 - m42 * m21 + bottom.efg * (px * (m32 * m24 - m34 * m22) - py * (m31 * m24 - m34 * m21) + m31 * m22 - m32 * m21));
                    constant = radiusX * radiusY * (m22 * m11 - m21 * m12 - px * (m22 * m14 - m24 * m12) - py * (m24 * m11 - m21 * m14));
                }
                double length = Math.Sqrt(cosFactor * cosFactor + sinFactor * sinFactor);
                if (Math.Abs(constant / length) > 1d || Math.Abs(sinFactor / length) > 1d)
                {
                    start = 0d;
                    end = 6.283185307179586;
                    return;
                }
                double phase = Math.Asin(-constant / length);
                double shift = Math.Asin(sinFactor / length);
                if (!renderer.Mirrored)
                {
                    start = shift - phase;
                    end = phase + shift + 3.141592653589793;
                    return;
                }
                start = phase - shift;
                end = 3.141592653589793 - phase - shift;
            }

            /// <summary>
            /// Picks the silhouette routine by comparing the projected top rim with the bottom rim,
            /// with the third component zeroed on both; scale is the ratio of their efh values. A
            /// cylinder (ratio 1), or a scale of exactly 1, uses ComputeProjectedAngles. Otherwise
            /// the cone routine runs toward the converging point.
            /// </summary>
            public void GetProjectedRange(ProjectionRenderer renderer, out double start, out double end)
            {
                Vector3 bottom = renderer.Origin + renderer.XAxis * this.center.X + renderer.YAxis * this.center.Y;
                Vector3 bottomRim = bottom + renderer.XAxis * this.radiusX;
                Vector3 top = renderer.Origin + renderer.XAxis * this.center.X + renderer.YAxis * this.center.Y + renderer.Normal * this.offset;
                Vector3 topRim = top + renderer.XAxis * this.radiusX * this.ratio;
                bottomRim = bottomRim * renderer.ProjectionMatrix - bottom * renderer.ProjectionMatrix;
                topRim = topRim * renderer.ProjectionMatrix - top * renderer.ProjectionMatrix;
                bottomRim.efg = 0f;
                topRim.efg = 0f;
                float bottomLength = bottomRim.efh;
                float scale = topRim.efh / bottomLength;
                if (this.ratio == 1f)
                {
                    ComputeProjectedAngles(bottom, top, this.radiusX, this.radiusY, renderer, out start, out end);
                    return;
                }
                // The apex lies offset / (1 − ratio) from the base, so offset 30 and ratio 0.5 put
                // it at 60.
                if (scale < 1f)
                {
                    float apexDistance = this.offset / (1f - this.ratio);
                    top = renderer.Origin + renderer.XAxis * this.center.X + renderer.YAxis * this.center.Y + renderer.Normal * apexDistance;
                    ComputeProjectedAnglesAlt(bottom, top, this.radiusX, this.radiusY, renderer, out start, out end);
                    return;
                }
                // Here the cone is solved from its top rim. The new bottom is top, the apex lies
                // offset·ratio / (ratio − 1) back along the normal, and Mirrored is flipped for
                // the call and restored afterwards. With offset 30 and ratio 0.5 the distance is
                // −30, so the apex is again 60 from the base. A NaN scale, from a zero-length
                // bottom rim, fails both tests and reaches the last call.
                if (scale > 1f)
                {
                    float apexDistance = this.offset * this.ratio / (this.ratio - 1f);
                    bottom = top;
                    top = bottom - renderer.Normal * apexDistance;
                    bool mirrored = renderer.Mirrored;
                    renderer.Mirrored = !renderer.Mirrored;
                    ComputeProjectedAnglesAlt(bottom, top, this.radiusX, this.radiusY, renderer, out start, out end);
                    renderer.Mirrored = mirrored;
                    return;
                }
                ComputeProjectedAngles(bottom, top, this.radiusX, this.radiusY, renderer, out start, out end);
            }

            /// <summary>
            /// Outline of the wall piece: the bottom arc, then the top arc reversed, or the
            /// projected center when ratio is 0 or less, closed into one figure. Parametric angles
            /// become polar ones through atan2 because GraphicsPath.AddArc measures angles to the
            /// point on the ellipse; with radii 2 and 1, π/4 becomes about 0.4636 radian (26.57
            /// degrees).
            /// </summary>
            public GraphicsPath BuildArcPath(ProjectionRenderer renderer)
            {
                GraphicsPath path = new GraphicsPath();
                double start = Math.Atan2(this.radiusY * Math.Sin(this.startAngle), this.radiusX * Math.Cos(this.startAngle));
                double end = Math.Atan2(this.radiusY * Math.Sin(this.endAngle), this.radiusX * Math.Cos(this.endAngle));
                if (start < 0d)
                {
                    start += 6.283185307179586;
                }
                if (end < 0d)
                {
                    end += 6.283185307179586;
                }
                // Both angles are moved into [0, 2π), and end gains a turn if it falls before
                // start, so the sweep passed to AddArc is never negative.
                if (end < start)
                {
                    end += 6.283185307179586;
                }
                GraphicsPath bottomArc = new GraphicsPath();
                bottomArc.AddArc(this.center.X - this.radiusX, this.center.Y - this.radiusY, 2f * this.radiusX, 2f * this.radiusY, (float)(start * 57.29577951308232), (float)((end - start) * 57.29577951308232));
                PointF[] points = renderer.OnTransformPoints(bottomArc.PathPoints);
                bottomArc.Dispose();
                bottomArc = new GraphicsPath();
                bottomArc.AddBeziers(points);
                path.AddPath(bottomArc, false);
                // The plane is raised by offset only inside the StateScope, and the top arc uses
                // the radii scaled by ratio.
                using (new ChartRendererBase.StateScope(renderer))
                {
                    Vector3 origin = renderer.Origin;
                    Vector3 xAxis = renderer.XAxis;
                    Vector3 yAxis = renderer.YAxis;
                    Vector3 normal = renderer.Normal;
                    renderer.SetCoordinates(origin + normal * this.offset, xAxis, yAxis);
                    if (this.ratio > 0f)
                    {
                        float topRadiusX = this.radiusX * this.ratio;
                        float topRadiusY = this.radiusY * this.ratio;
                        GraphicsPath topArc = new GraphicsPath();
                        topArc.AddArc(this.center.X - topRadiusX, this.center.Y - topRadiusY, 2f * topRadiusX, 2f * topRadiusY, (float)(start * 57.29577951308232), (float)((end - start) * 57.29577951308232));
                        points = renderer.OnTransformPoints(topArc.PathPoints);
                        topArc.Dispose();
                        topArc = new GraphicsPath();
                        topArc.AddBeziers(points);
                        // Reversed so the top arc runs back from end to start and meets the bottom
                        // arc's end, closing the outline without crossing.
                        topArc.Reverse();
                        path.AddPath(topArc, true);
                    }
                    else
                    {
                        PointF[] apex = new PointF[]
                        {
                            new PointF(this.center.X, this.center.Y)
                        };
                        apex = renderer.OnTransformPoints(apex);
                        path.AddLines(apex);
                    }
                }
                path.CloseAllFigures();
                return path;
            }
        }

        private struct SectorShape
        {
            public PointF center;

            public float innerRadiusX;

            public float innerRadiusY;

            public float radiusX;

            public float radiusY;

            public float startAngle;

            public float sweepAngle;

            public SectorShape(PointF center, float innerRadiusX, float innerRadiusY, float radiusX, float radiusY, float startAngle, float sweepAngle)
            {
                this.center = center;
                this.innerRadiusX = innerRadiusX;
                this.innerRadiusY = innerRadiusY;
                this.radiusX = radiusX;
                this.radiusY = radiusY;
                this.startAngle = startAngle;
                this.sweepAngle = sweepAngle;
            }

            /// <summary>
            /// Outline of a flat sector or ring in projected screen units; non-positive outer radii
            /// throw. Only an exact start of 0 and a sweep of 6.2831855 take the full-ellipse
            /// branch, which adds the inner ellipse (when both inner radii are positive) and the
            /// outer ellipse as separate closed figures. FillSectorShaded's 0.001 tolerance does
            /// not apply here.
            /// </summary>
            public GraphicsPath BuildSectorPath(ProjectionRenderer renderer)
            {
                if (this.radiusX <= 0f)
                {
                    throw new ArgumentOutOfRangeException(ResourceStrings.dwz(26499));
                }
                if (this.radiusY <= 0f)
                {
                    throw new ArgumentOutOfRangeException(ResourceStrings.dwz(26549));
                }
                float start = (float)(180f * this.startAngle / 3.141592653589793);
                float sweep = (float)(180f * this.sweepAngle / 3.141592653589793);
                GraphicsPath path = new GraphicsPath();
                PointF[] points;
                if (this.startAngle == 0f && this.sweepAngle == 6.2831855f)
                {
                    if (this.innerRadiusX > 0f && this.innerRadiusY > 0f)
                    {
                        GraphicsPath innerPath = new GraphicsPath();
                        innerPath.AddEllipse(this.center.X - this.innerRadiusX, this.center.Y - this.innerRadiusY, 2f * this.innerRadiusX, 2f * this.innerRadiusY);
                        points = renderer.OnTransformPoints(innerPath.PathPoints);
                        innerPath.Dispose();
                        innerPath = new GraphicsPath();
                        innerPath.AddBeziers(points);
                        innerPath.CloseFigure();
                        path.AddPath(innerPath, true);
                    }
                    GraphicsPath outerPath = new GraphicsPath();
                    outerPath.AddEllipse(this.center.X - this.radiusX, this.center.Y - this.radiusY, 2f * this.radiusX, 2f * this.radiusY);
                    points = renderer.OnTransformPoints(outerPath.PathPoints);
                    outerPath.Dispose();
                    outerPath = new GraphicsPath();
                    outerPath.AddBeziers(points);
                    outerPath.CloseFigure();
                    path.AddPath(outerPath, true);
                }
                else
                {
                    // Partial sector: the inner arc from start to end, a line to the outer arc's
                    // last point, then the outer arc reversed back to its start. Without a hole,
                    // the center point takes the place of the inner arc, and CloseAllFigures
                    // closes the loop.
                    GraphicsPath outerPath = new GraphicsPath();
                    outerPath.AddArc(this.center.X - this.radiusX, this.center.Y - this.radiusY, 2f * this.radiusX, 2f * this.radiusY, start, sweep);
                    points = renderer.OnTransformPoints(outerPath.PathPoints);
                    outerPath.Dispose();
                    outerPath = new GraphicsPath();
                    outerPath.AddBeziers(points);
                    if (this.innerRadiusX > 0f && this.innerRadiusY > 0f)
                    {
                        GraphicsPath innerPath = new GraphicsPath();
                        innerPath.AddArc(this.center.X - this.innerRadiusX, this.center.Y - this.innerRadiusY, 2f * this.innerRadiusX, 2f * this.innerRadiusY, start, sweep);
                        points = renderer.OnTransformPoints(innerPath.PathPoints);
                        innerPath.Dispose();
                        innerPath = new GraphicsPath();
                        innerPath.AddBeziers(points);
                        path.AddPath(innerPath, true);
                        if (path.PathPoints.Length != 0 && outerPath.PathPoints.Length != 0)
                        {
                            path.AddLine(path.GetLastPoint(), outerPath.GetLastPoint());
                        }
                    }
                    else
                    {
                        PointF[] centerPoints = renderer.OnTransformPoints(new PointF[]
                        {
                            this.center
                        });
                        path.AddLines(centerPoints);
                    }
                    outerPath.Reverse();
                    path.AddPath(outerPath, true);
                    path.CloseAllFigures();
                }
                return path;
            }
        }

        /// <summary>
        /// These callbacks let FillPolygonShaded, FillArcShaded and FillSectorShaded stay
        /// independent of how a shape is stroked or filled.
        /// </summary>
        private delegate void PolygonDrawAction(Line line, Backdrop backdrop, PointF[] points);

        private delegate void ColoredFillAction(PointF[] points, Color[] colors);

        private delegate void ArcDrawAction(Line line, Backdrop backdrop, ArcShape arc);

        private delegate void ArcFillAction(Backdrop backdrop, ArcShape arc);

        private delegate void SectorDrawAction(Line line, Backdrop backdrop, SectorShape sector);

        /// <summary>
        /// Holds everything that SetCoordinates and OnPrepare compute; SaveState and the restore
        /// method move it as one value.
        /// </summary>
        private struct ViewState
        {
            /// <summary>
            /// Returned by OnGetProjection and set at the end of OnPrepare.
            /// </summary>
            public Vector3 ViewPoint;

            public Matrix4 ViewMatrix;

            public Matrix4 ProjectionMatrix;

            public Matrix4 ScreenMatrix;

            public Matrix4 ComposedMatrix;

            /// <summary>
            /// Derived from ViewMatrix and ComposedMatrix in SetCoordinates, and inverted for hit
            /// areas in OnRegisterMouseHandler.
            /// </summary>
            public Matrix3x2 TransformMatrix;
        }
    }
}
