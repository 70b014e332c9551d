/*
 * Turns chart shapes given in plane coordinates into 2D drawing calls on a Canvas. It projects
 * them through identical, orthogonal or perspective 3D transforms and shades them with a
 * directional light. OnRenvozoate builds the view matrices from the input and output regions;
 * SetPlane then fixes a drawing plane and derives the plane-to-canvas matrix from them. Every draw
 * method maps its points through TransformPoints before handing them to the canvas. The matrices
 * live in one StateHolder value that SaveState and Restore push and pop alongside the base state.
 * Pie sectors are collected and drawn in one depth-ordered pass by SectorRenderer, and 3D splines
 * go through SplineRenderer. Several helpers move the plane with SetPlane and set it back
 * afterwards, so the current plane is shared state that each of them must leave as it found it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using System.Numerics;
using Sector3d = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Sector3d;
using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices
{
    using Bar = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Bar;
    using Rectangle = System.Drawing.Rectangle;
    using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
    /// <summary>
    /// Implements the DrawingDevice primitives for one Canvas. Points arrive in the coordinates of
    /// the current plane and leave as canvas coordinates. The matrices between the two are held in
    /// stateHolder and rebuilt by OnRenvozoate and SetPlane.
    /// </summary>
    internal sealed class Device2d : DrawingDevice
    {
        #region Constants

        /// <summary>
        /// Z coordinate given to perspectivePoint whenever no positive perspective ratio applies.
        /// Compared with any ordinary chart box it is very large, so it puts the pivot, and the
        /// Observer point derived from it, far out along Z.
        /// </summary>
        private const float MAX_COORD_VALUE = 100000.0f;

        /// <summary>
        /// Number of sample points taken along an arc when a finite light source is shaded with a
        /// light map, both in DrawSectorSpotlit and CalcRadialLight. The sweep is cut into
        /// SectorLightAccuracy - 1 steps, so a quarter turn gives steps of 10 degrees.
        /// </summary>
        private const int SectorLightAccuracy = 10;

        /// <summary>
        /// Flattening tolerance handed to PathEx.Flatten by SplineRenderer.ApproximateCurve. A
        /// smaller value yields more, shorter line pieces and so more places where a SplineSegment
        /// can split.
        /// </summary>
        internal const float SplineApproximatePrecision = 1.0f;

        /// <summary>
        /// Slack for angle comparisons in radians. It decides whether a sweep counts as a full turn
        /// in TransformPolarPolygon, and whether the silhouette equation in
        /// CalculateSecantAngleCylinder has degenerate coefficients.
        /// </summary>
        private const float AngleTolerance = 1e-5f;

        /// <summary>
        /// Degrees per radian, about 57.2958. PolarPolygon.ToGraphicsPath multiplies its radian
        /// angles by it before calling AddArc.
        /// </summary>
        private const double Radian = 180.0 / Math.PI;

        #endregion

        #region Fields

        /// <summary>
        /// Target of every draw call. It is set only by the public constructor and exposed
        /// read-only through Canvas.
        /// </summary>
        private Canvas canvas;

        /// <summary>
        /// Optional. While it is null, RegisteredDrawEnd still closes the canvas recording but
        /// stores no area.
        /// </summary>
        private ImageMap imageMap;

        #region StateHolder Fields

        /// <summary>
        /// Holds every matrix that depends on the view and on the current plane. Being a struct, it
        /// is pushed whole by SaveState and replaced whole by Restore; the properties below only
        /// forward to its fields.
        /// </summary>
        private StateHolder stateHolder;

        /// <summary>
        /// Maps plane coordinates into input space. A row vector (x, y, z, 1) times this matrix
        /// gives origin + x*ortX + y*ortY, because SetPlane fills its third row with zeros and so
        /// drops z.
        /// </summary>
        internal Matrix3d Planificator
        {
            get => this.stateHolder.Planificator;
            set => this.stateHolder.Planificator = value;
        }

        /// <summary>
        /// Rotation about the box center followed by the projection, built by OnRenvozoate.
        /// ProjectPoint and the secant-angle formulas read it directly.
        /// </summary>
        internal Matrix3d Transform3d
        {
            get => this.stateHolder.Transform3d;
            set => this.stateHolder.Transform3d = value;
        }

        /// <summary>
        /// Observer position in input coordinates. It is computed at the end of OnRenvozoate and
        /// returned by GetObserverPointInternal.
        /// </summary>
        private Vector3d Observer
        {
            get => this.stateHolder.Observer;
            set => this.stateHolder.Observer = value;
        }

        /// <summary>
        /// Scales projected coordinates into OutputRegion, centers the box there and flips Y, so a
        /// larger input Y ends up higher on the canvas.
        /// </summary>
        private Matrix3d Transform2d
        {
            get => this.stateHolder.Transform2d;
            set => this.stateHolder.Transform2d = value;
        }

        /// <summary>
        /// Transform3d followed by Transform2d. SetPlane puts Planificator in front of it to get
        /// the plane-to-canvas map.
        /// </summary>
        private Matrix3d Transform3dFull
        {
            get => this.stateHolder.Transform3dFull;
            set => this.stateHolder.Transform3dFull = value;
        }

        /// <summary>
        /// Affine 2D part of Planificator * Transform3dFull, rebuilt on every SetPlane.
        /// TransformPoints uses it directly for identical and orthogonal projection.
        /// </summary>
        private Matrix3x2 transformGdi
        {
            get => this.stateHolder.TransformGdi;
            set => this.stateHolder.TransformGdi = value;
        }

        #endregion

        /// <summary>
        /// X axis of the reference plane that GetInputBounds sets while it measures the projected
        /// input box.
        /// </summary>
        internal static readonly Vector3d OrtX = new Vector3d(1, 0, 0);

        /// <summary>
        /// Y axis of that reference plane. It points along negative Z, so the reference plane is
        /// spanned by the X and Z directions.
        /// </summary>
        internal static readonly Vector3d OrtY = new Vector3d(0, 0, -1);

        /// <summary>
        /// Pivot of the perspective projection and starting point for Observer. X and Y are always
        /// the box center; Z depends on the projection and is set in OnRenvozoate.
        /// </summary>
        private Vector3d perspectivePoint = Vector3d.Zero;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves canvas null; only code inside this class can call it.
        /// </summary>
        private Device2d()
        {
        }

        /// <summary>
        /// The device draws only through this canvas and never replaces it.
        /// </summary>
        public Device2d(Canvas canvas)
        {
            this.canvas = canvas;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assign an ImageMap to collect a ShapeArea for each registered draw; leave it null to
        /// record no hit regions.
        /// </summary>
        internal ImageMap ImageMap
        {
            get => this.imageMap;
            set => this.imageMap = value;
        }

        #endregion

        #region Overrides

        #region Device Properties Overrides

        /// <summary>
        /// Begins recording on the canvas. The matching RegisteredDrawEnd reads back what was drawn
        /// in between.
        /// </summary>
        internal override void RegisteredDrawStart()
        {
            this.canvas.RegisteredDrawStart();
        }

        internal override void RegisteredDrawEnd(IMouseHandler handler)
        {
            // Same as the two-argument overload with no DrawParams, so no reverse matrix is
            // stored.
            this.RegisteredDrawEnd(handler, (DrawParams)null);
        }

        /// <summary>
        /// Closes the canvas recording. One ShapeArea is added for the handler only when both a
        /// covered region and an ImageMap exist.
        /// </summary>
        internal override void RegisteredDrawEnd(IMouseHandler handler, DrawParams drawParams)
        {
            this.canvas.RegisteredDrawEnd(out RegionEx region, out RectangleF gdiBounds);
            if (region != null && this.imageMap != null)
            {
                // A reverse matrix is stored only if the params carry a CoordReverser and the
                // current plane's 2D matrix can be inverted. The inverse maps canvas points back
                // to plane coordinates; otherwise the area gets null.
                Matrix3x2? reverse = drawParams?.CoordReverser != null && Matrix3x2.Invert(this.transformGdi, out Matrix3x2 invert) ? invert : default(Matrix3x2?);
                this.imageMap.AddArea(new ShapeArea(gdiBounds, region, handler, drawParams, reverse));
            }
        }
        #endregion

        #region Device Tools Overrides

        /// <summary>
        /// The anchor point is passed on untransformed, unlike DrawTextInternal, which measures at
        /// the transformed anchor.
        /// </summary>
        public override MeasureTextInfo MeasureText(Text text)
        {
            return canvas.MeasureText(text.TextValue, text.AnchorPoint, text.Style);
        }

        public override MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle)
        {
            return canvas.MeasureTextEx(text, anchorPoint, textStyle);
        }

        #endregion

        #region Draw Method Overrides

        /// <summary>
        /// Draws in three layers: the optional background polygon, then the text, then the optional
        /// outline. The text therefore sits on its fill and under its border.
        /// </summary>
        protected override void DrawTextInternal(TextStyle textStyle, PointF anchorPoint, string textValue, Line boundStrokeStyle, Backdrop boundFillStyle)
        {
            float delta = 0;

            // Only an angle of exactly 90 with VerticalLabelAxis set to false takes this path.
            // Here the anchor's Y is taken out before the transform and added back afterwards as a
            // raw offset. For anchor (10, 40) the device transforms (10, 0) and then adds 40 to
            // the result's Y, so that offset is neither scaled nor flipped.
            if (textStyle.Angle == 90.0f)
            {
                if (textStyle.VerticalLabelAxis.HasValue)
                {
                    if (!textStyle.VerticalLabelAxis.Value)
                    {
                        delta = anchorPoint.Y;
                        anchorPoint.Y = 0;
                    }
                }
            }

            // The single anchor is wrapped in an array because TransformPoints works on arrays.
            // TransformPoints clones its input, so anchorPoint itself is not written.
            PointF p = this.TransformPoints(new PointF[]{anchorPoint})[0];
            p.Y += delta;

            PointF[] textBounds = null;

            if (boundFillStyle != null)
            {
                // Measured at the transformed point p, so the bounds are already in canvas
                // coordinates. They go straight to DrawPolygonImplementation, which applies no
                // further transform.
                MeasureTextInfoEx textWithBounds = this.canvas.MeasureTextEx(textValue, p, textStyle);
                textBounds = textWithBounds.TextBounds;
                this.DrawPolygonImplementation(null, boundFillStyle, textBounds);
            }

            this.canvas.DrawText(textValue, textStyle, p);

            if (boundStrokeStyle != null)
            {
                // Bounds are measured at most once; the fill branch above has already set
                // textBounds when a background was drawn.
                if (textBounds == null)
                {
                    textBounds = this.canvas.MeasureTextEx(textValue, p, textStyle).TextBounds;
                }

                // Closed and centered outline around the measured text box.
                this.DrawPolylineImplementation(boundStrokeStyle, textBounds, true, true);
            }
        }


        /// <summary>
        /// A page device takes no mouse input: shapes drawn on it get no handler of their own (the series
        /// views hand themselves out as handlers for the image map).
        /// </summary>
        public override IMouseHandler CreateMouseHandler(Bar bar)
        {
            return null;
        }

        /// <summary>
        /// Both anti-alias calls are forwarded unchanged to the canvas.
        /// </summary>
        protected override void PushAAMode(AntiAliasMode mode)
        {
            this.canvas.PushAAMode(mode);
        }

        protected override void PopAAMode()
        {
            this.canvas.PopAAMode();
        }

        /// <summary>
        /// Rebuilds Transform3d, Transform2d, Transform3dFull and Observer from InputRegion,
        /// OutputRegion, the rotation angles and the projection. SetPlane reads Transform3dFull, so
        /// a plane set before this runs keeps its earlier 2D matrix until SetPlane is called again.
        /// </summary>
        protected override void OnRenvozoate()
        {
            float width_ = InputRegion.Width;
            float height_ = InputRegion.Height;
            float depth_ = InputRegion.Depth;
            float manWidth_ = OutputRegion.Width;
            float manHeight_ = OutputRegion.Height;

            // rotation matrix
            Matrix3d rotX = Matrix3d.GetRotationXMatrix(this.RotationAngleX);
            // Points are row vectors multiplied on the right, so in rotY * rotX the Y rotation
            // acts first. Perspective uses that order with a negated Y angle; the other
            // projections rotate about X first.
            Matrix3d rotY = Matrix3d.GetRotationYMatrix(this.Projection == ProjectionType.Perspective ? -this.RotationAngleY : this.RotationAngleY);
            Matrix3d rot;
            if (this.Projection == ProjectionType.Perspective)
            {
                rot = rotY * rotX;
            }
            else
            {
                rot = rotX * rotY;
            }

            // Rotates about the center of the input box: shift the center to the origin, rotate,
            // then shift back. For a 200 x 100 x 50 box the pivot is (100, 50, 25).
            rot = Matrix3d.GetTranslationMatrix(-width_ / 2, -height_ / 2, -depth_ / 2) *
                  rot *
                  Matrix3d.GetTranslationMatrix(width_ / 2, height_ / 2, depth_ / 2);

            // invert matrix
            Matrix3d invMatr = Matrix3d.GetScalingMatrix(1.0f, 1.0f, -1.0f) *
                               Matrix3d.GetTranslationMatrix(0, 0, depth_);

            // Mirrors Z inside the box, mapping z to depth - z. For depth 50, the front z = 0 goes
            // to 50 and the back z = 50 goes to 0.
            rot *= invMatr;

            // perspective ratio calculating
            float ratioX;
            // A perspective projection with a positive ratio puts the pivot 1.5 radii in front of
            // the box, where the radius is half the box diagonal.
            if (this.Projection == ProjectionType.Perspective && this.PerspectiveRatio > 0f)
            {
                // Half the box diagonal. For 200 x 100 x 50, sqrt(52500 / 4) is about 114.6, so
                // perspectivePoint.Z is about 171.8.
                float radius = (float)Math.Sqrt((width_ * width_ + height_ * height_ + depth_ * depth_) / 4);
                this.perspectivePoint = new Vector3d(width_ / 2, height_ / 2, radius * 1.5f);
            }
            else
            {
                // Without perspective, or with a ratio of zero or less, the pivot Z is
                // MAX_COORD_VALUE.
                this.perspectivePoint = new Vector3d(width_ / 2, height_ / 2, MAX_COORD_VALUE);
            }

            Matrix3d projection;
            switch (this.Projection)
            {
                case ProjectionType.Identical:
                    // Identical leaves the rotated points unprojected.
                    projection = Matrix3d.IdenticalMatrix;
                    break;

                case ProjectionType.Orthogonal:
                    // Orthogonal projection built from DX and DY.
                    projection = Matrix3d.GetOrtProjectionMatrix(this.DX, this.DY);
                    break;

                case ProjectionType.Perspective:
                    // The projection is wrapped in a shift to the pivot's X and Y and a shift
                    // back, so it acts about the line through the box center. Its strength is
                    // PerspectiveRatio divided by the pivot's Z.
                    projection = Matrix3d.GetTranslationMatrix(-this.perspectivePoint.X, -this.perspectivePoint.Y, 0) *
                                 Matrix3d.GetProjectionMatrix(this.PerspectiveRatio / this.perspectivePoint.Z) *
                                 Matrix3d.GetTranslationMatrix(this.perspectivePoint.X, this.perspectivePoint.Y, 0);
                    break;

                default:
                    // Any other ProjectionType is rejected here, and ProjectPoint rejects it the
                    // same way.
                    throw new NotImplementedException("The device does not support this type of projection!");
            }

            // Fits the box's X/Y extent into the output region, keeping its aspect ratio, then
            // centers it in the leftover space. Input 200 x 100 (aspect 2) into 400 x 300 (aspect
            // 1.33) is width-bound: scale 2, vertical offset (300 - 200) / 2 = 50. Input 100 x 100
            // into the same area is height-bound: scale 3, horizontal offset 50.
            float aspectRatio = width_ / height_;
            ratioX = manWidth_ / manHeight_;
            Matrix3d translation;
            float scale;
            if (aspectRatio > ratioX)
            {
                scale = manWidth_ / width_;
                translation = Matrix3d.GetTranslationMatrix(0.0f, (manHeight_ - height_ * scale) / 2.0f, 0.0f);
            }
            else
            {
                scale = manHeight_ / height_;
                translation = Matrix3d.GetTranslationMatrix((manWidth_ - width_ * scale) / 2.0f, 0.0f, 0.0f);
            }

            Matrix3d scaling = Matrix3d.GetScalingMatrix(scale, scale, 1);
            // Flips Y and moves the origin to the bottom of the output region. After scale s and
            // vertical offset t, an input y lands at OutputRegion.Y + height - (s*y + t).
            Matrix3d temp = Matrix3d.GetScalingMatrix(1.0f, -1.0f, 1.0f) *
                            Matrix3d.GetTranslationMatrix(OutputRegion.X, OutputRegion.Y + manHeight_, 0);

            // Transform3d never includes the canvas mapping. Transform3dFull is the complete
            // input-to-canvas chain that SetPlane uses.
            this.Transform3d = rot * projection;
            this.Transform2d = scaling * translation * temp;
            this.Transform3dFull = this.Transform3d * this.Transform2d;

            // Starts from the pivot mirrored through Z = 0.
            Vector3d temp1 = new Vector3d(this.perspectivePoint.X, this.perspectivePoint.Y,
                -1 * this.perspectivePoint.Z);
            // With perspective, the observer's Z is divided by the ratio, so a ratio of 2 halves
            // its distance.
            if (this.Projection == ProjectionType.Perspective && this.PerspectiveRatio != 0)
            {
                temp1.Z /= this.PerspectiveRatio;
            }

            // Maps the mirrored pivot back into input coordinates. With perspective only the
            // rotation is undone; otherwise the whole Transform3d, projection included, is
            // inverted.
            if (this.Projection == ProjectionType.Perspective)
            {
                this.Observer = temp1 * rot.Inverse();
            }
            else
            {
                this.Observer = temp1 * this.Transform3d.Inverse();
            }
        }

        internal Canvas Canvas => this.canvas;

        /// <summary>
        /// The clip rectangle is kept on the canvas; the device only forwards it.
        /// </summary>
        internal override RectangleF? ClipBounds
        {
            get => this.canvas.ClipBounds;
            set => this.canvas.ClipBounds = value;
        }

        #endregion

        /// <summary>
        /// Returns the canvas-space bounding box of the whole projected input box. Identical
        /// projection short-circuits to OutputRegion.
        /// </summary>
        internal override RectangleF GetInputBounds()
        {
            if (this.Projection == ProjectionType.Identical)
            {
                return this.OutputRegion;
            }

            float width_ = InputRegion.Width;
            float height_ = InputRegion.Height;
            float depth_ = InputRegion.Depth;

            // The reference plane set below replaces the caller's plane, so its origin and axes
            // are saved here and put back before returning.
            Vector3d oldOrigin = this.LastPlaneOrigin;
            Vector3d oldOx = this.LastPlaneOx;
            Vector3d oldOy = this.LastPlaneOy;

            this.SetPlane(new Vector3d(0, 0, 0), OrtX, OrtY);

            // The eight corners of the input box go through ProjectPoint and ScaleToDevice, that
            // is Transform3d then Transform2d, without passing through Planificator.
            // GetPolygonBounds then takes their extent.
            Vector3d pXs0y0 = this.ProjectPoint(new Vector3d(0, 0, 0));
            Vector3d pXs1y0 = this.ProjectPoint(new Vector3d(width_, 0, 0));
            Vector3d pXs0y1 = this.ProjectPoint(new Vector3d(0, height_, 0));
            Vector3d pXs1y1 = this.ProjectPoint(new Vector3d(width_, height_, 0));

            Vector3d pXs0y0z1 = this.ProjectPoint(new Vector3d(0, 0, depth_));
            Vector3d pXs1y0z1 = this.ProjectPoint(new Vector3d(width_, 0, depth_));
            Vector3d pXs0y1z1 = this.ProjectPoint(new Vector3d(0, height_, depth_));
            Vector3d pXs1y1z1 = this.ProjectPoint(new Vector3d(width_, height_, depth_));

            PointF[] points2d = this.ScaleToDevice(new Vector3d[]
                {pXs0y0, pXs0y0z1, pXs0y1, pXs0y1z1, pXs1y0, pXs1y0z1, pXs1y1, pXs1y1z1});
            this.SetPlane(oldOrigin, oldOx, oldOy);
            return GraphicUtils.GetPolygonBounds(points2d);
        }

        /// <summary>
        /// Pushes the base state first, then the holder; Restore pops them in the reverse order.
        /// </summary>
        internal override void SaveState(Stack state)
        {
            base.SaveState(state);
            state.Push(this.stateHolder);
        }

        internal override void Restore(Stack state)
        {
            // The top of the stack must be the StateHolder pushed by the matching SaveState, or
            // the unboxing cast throws.
            this.stateHolder = (StateHolder)state.Pop();
            base.Restore(state);
        }

        #endregion

        #region Service Methods

        /// <summary>
        /// Signed length of x's component along v, computed as dot(v, x) / |v|. For v = (3, 4) and
        /// x = (6, 8) this gives 50 / 5 = 10. With a zero-length v, the double division yields
        /// infinity or NaN rather than an exception.
        /// </summary>
        private static double GetProjectionLength(Vector2d v, Vector2d x)
        {
            return (v.X * x.X + v.Y * x.Y) / v.Length;
        }

        #region Overrides

        /// <summary>
        /// Calls the base first so LastPlaneOrigin and the axes are recorded, then builds
        /// Planificator and the 2D plane-to-canvas matrix. Returns false when that 2D matrix cannot
        /// be inverted, which happens when the plane's two axes project onto one line.
        /// </summary>
        public override bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY)
        {
            base.SetPlane(origin, ortX, ortY);

            this.Planificator = new Matrix3d(new float[]
            {
                ortX.X, ortX.Y, ortX.Z, 0,
                ortY.X, ortY.Y, ortY.Z, 0,
                0,      0,      0,      0,
                origin.X, origin.Y, origin.Z, 1
            });

            // Plane coordinates to canvas in one matrix.
            Matrix3d gdi = this.Planificator * this.Transform3dFull;
            // Keeps only rows 1, 2 and 4, the linear part and the translation. A 3x2 matrix
            // carries no perspective terms, so TransformPoints sends perspective points through
            // the 3D path instead.
            this.transformGdi = new Matrix3x2(gdi.M11, gdi.M12, gdi.M21, gdi.M22, gdi.M41, gdi.M42);
            // Only the success flag of the inversion is used.
            return Matrix3x2.Invert(this.transformGdi, out var invert);
        }

        /// <summary>
        /// Input space to projected space; no canvas scaling is applied here.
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
            }

            throw new NotImplementedException("The device does not support this type of projection!");
        }

        protected override Vector3d GetObserverPointInternal()
        {
            return Observer;
        }

        /// <summary>
        /// Lifts plane points to input space with z = 0, one Vector3d per point, in the same order.
        /// </summary>
        private Vector3d[] RaiseDimension(PointF[] points2d)
        {
            Matrix3d p = this.Planificator;
            Vector3d[] points3d = new Vector3d[points2d.Length];
            for (int i = 0; i < points3d.Length; i++)
            {
                Vector3d vector = new Vector3d(points2d[i].X, points2d[i].Y, 0.0f);
                points3d[i] = vector * p;
            }

            return points3d;
        }

        /// <summary>
        /// Takes projected points to canvas coordinates through Transform2d and drops their Z.
        /// </summary>
        private PointF[] ScaleToDevice(Vector3d[] points3d)
        {
            PointF[] points2d = new PointF[points3d.Length];
            for (int i = 0; i < points3d.Length; i++)
            {
                Vector3d vector = points3d[i] * Transform2d;
                points2d[i] = new PointF(vector.X, vector.Y);
            }

            return points2d;
        }

        /// <summary>
        /// Maps plane points to canvas points on a clone, so the caller's array is never written.
        /// Identical and orthogonal use the affine transformGdi. Perspective lifts each point to
        /// 3D, projects it and scales it to the canvas, so it is not limited to the affine part.
        /// </summary>
        public override PointF[] TransformPoints(PointF[] points)
        {
            PointF[] transformed = points.Clone() as PointF[];
            if (this.Projection == ProjectionType.Identical)
            {
                MatrixEx.TransformPoints(transformGdi, transformed);
                return transformed;
            }
            if (this.Projection == ProjectionType.Orthogonal)
            {
                MatrixEx.TransformPoints(transformGdi, transformed);
                return transformed;
            }

            if (this.Projection == ProjectionType.Perspective)
            {
                Vector3d[] temp = RaiseDimension(transformed);
                for (int i = 0; i < points.Length; i++)
                {
                    temp[i] = ProjectPoint(temp[i]);
                }

                transformed = ScaleToDevice(temp);
                return transformed;
            }

            return transformed;
        }

        /// <summary>
        /// Cuts a wall piece at the silhouette angles phi1 and phi2 from GetSecantAngles. Spans
        /// between phi1 and phi2, and between phi1 + 2π and phi2 + 2π, go to backPolarPolygon; the
        /// rest go to frontPolarPolygon. Example: phi1 = -0.5, phi2 = 2.6, piece from 0 to 4. The
        /// first threshold is already passed, [0, 2.6] goes back, and [2.6, 4] goes front because 4
        /// is below phi1 + 2π (about 5.78).
        /// </summary>
        private void TransformPolarPolygon(PolarPolygon polygon, ArrayList frontPolarPolygon,
            ArrayList backPolarPolygon)
        {
            double phi1, phi2;
            polygon.GetSecantAngles(this, out phi1, out phi2);
            // A full turn is split exactly at the silhouette. If the silhouette itself spans a
            // full turn the whole ring is front; otherwise [phi1, phi2] is back and [phi2, phi1 +
            // 2π] is front.
            if (Math.Abs(polygon.SweepAngle - Math.PI * 2) < AngleTolerance)
            {
                if (Math.Abs(phi2 - phi1 - Math.PI * 2) < AngleTolerance)
                {
                    var newPolarPolygon = new PolarPolygon(polygon, phi1, phi2);
                    frontPolarPolygon.Add(newPolarPolygon);
                }
                else
                {
                    var newPolarPolygonOrigin = new PolarPolygon(polygon, phi1, phi2);
                    var newPolarPolygonSecond = new PolarPolygon(polygon, phi2, phi1 + Math.PI * 2);

                    backPolarPolygon.Add(newPolarPolygonOrigin);
                    frontPolarPolygon.Add(newPolarPolygonSecond);
                }

                return;
            }

            // Each threshold block below emits the part of the piece up to that threshold and
            // advances start. The method returns as soon as end is reached.
            double start = polygon.StartAngle;
            double end = polygon.EndAngle;

            //  First cylce
            double thr1 = phi1;
            if (start < thr1)
            {
                if (end <= thr1)
                {
                    frontPolarPolygon.Add(new PolarPolygon(polygon, start, end));
                    return;
                }

                frontPolarPolygon.Add(new PolarPolygon(polygon, start, thr1));
                start = thr1;
            }

            double thr2 = phi2;
            if (start < thr2)
            {
                if (end <= thr2)
                {
                    backPolarPolygon.Add(new PolarPolygon(polygon, start, end));
                    return;
                }

                backPolarPolygon.Add(new PolarPolygon(polygon, start, thr2));
                start = thr2;
            }

            double thr3 = phi1 + Math.PI * 2;
            if (start < thr3)
            {
                if (end <= thr3)
                {
                    frontPolarPolygon.Add(new PolarPolygon(polygon, start, end));
                    return;
                }

                frontPolarPolygon.Add(new PolarPolygon(polygon, start, thr3));
                start = thr3;
            }

            double thr4 = phi2 + Math.PI * 2;
            if (start < thr4)
            {
                if (end <= thr4)
                {
                    backPolarPolygon.Add(new PolarPolygon(polygon, start, end));
                    return;
                }

                backPolarPolygon.Add(new PolarPolygon(polygon, start, thr4));
                start = thr4;
            }

            // Second cycle
            double thr5 = phi1 + Math.PI * 4;
            if (start < thr5)
            {
                if (end <= thr5)
                {
                    frontPolarPolygon.Add(new PolarPolygon(polygon, start, end));
                    return;
                }

                frontPolarPolygon.Add(new PolarPolygon(polygon, start, thr5));
                return;
            }

            // Reached only when start already lies at or beyond phi1 + 4π.
            throw new NotImplementedException(
                "TransfromPolarPolygon: It's given a wrong angles of the polar polygon!");
        }

        /// <summary>
        /// Brush matrix that makes a fill defined over fillStyle.Bounds in plane coordinates follow
        /// the plane on the canvas. Without perspective it is simply transformGdi; with perspective
        /// it is an affine fit to the projected rectangle.
        /// </summary>
        private Matrix3x2 CalculateBrushTransform(Backdrop fillStyle)
        {
            if (fillStyle == null)
            {
                throw new ArgumentNullException("fillStyle");
            }

            if (this.Projection == ProjectionType.Perspective)
            {
                // Corners (X, Y), (X+W, Y), (X+W, Y+H), (X, Y+H) in plane coordinates, then mapped
                // to the canvas.
                RectangleF rect = fillStyle.Bounds;

                var points = new PointF[]
                {
                    rect.Location,
                    new PointF(rect.Location.X + rect.Width, rect.Location.Y),
                    new PointF(rect.Location.X + rect.Width, rect.Location.Y + rect.Height),
                    new PointF(rect.Location.X, rect.Location.Y + rect.Height)
                };
                points = TransformPoints(points);

                // O is the image of (X, Y); OO1 and OO3 are the images of the two adjacent edges,
                // and OO2 is the diagonal.
                var O = (Vector2d)points[0];
                Vector2d OO1 = (Vector2d)points[1] - O,
                    OO2 = (Vector2d)points[2] - O,
                    OO3 = (Vector2d)points[3] - O;

                // Both determinants are the 2D cross product of OO1 and OO3, with opposite signs.
                // A zero means the projected edges are parallel and no affine fit exists, so the
                // default matrix is returned.
                float det1 = OO1.X * OO3.Y - OO1.Y * OO3.X,
                    det2 = OO3.X * OO1.Y - OO3.Y * OO1.X;

                if (det1 == 0 || det2 == 0)
                {
                    return default;
                }

                // Cramer's rule for OO2 = alpha * OO1 + beta * OO3. It scales the two edges so the
                // parallelogram they span reaches the projected far corner. For a rectangle seen
                // without distortion OO2 = OO1 + OO3 and both factors are 1.
                float alpha = (OO2.X * OO3.Y - OO2.Y * OO3.X) / det1,
                    beta = (OO2.X * OO1.Y - OO2.Y * OO1.X) / det2;
                var Q1 = alpha * OO1;
                var Q2 = beta * OO3;

                // correct for some precession problems
                var q1 = OO1.Length < Q1.Length ? Q1 : OO1;
                var q2 = OO3.Length < Q2.Length ? Q2 : OO3;

                // Each edge keeps the longer of its projected and its scaled length; adding O then
                // turns both into absolute points.
                q1 += O;
                q2 += O;

                // Holds three rectangle corners as homogeneous rows: (X+W, Y), (X, Y+H) and (X,
                // Y). pointsT holds their targets q1, q2 and O, so rectT.Inverse() * pointsT is
                // the affine map sending each row to its target.
                Matrix3d rectT = new Matrix3d(new float[]
                    {
                        rect.X + rect.Width, rect.Y, 1, 0,
                        rect.X, rect.Y + rect.Height, 1, 0,
                        rect.X, rect.Y, 1, 0,
                        0f, 0f, 0f, 1f
                    }
                );

                Matrix3d pointsT = new Matrix3d(new float[]
                    {
                        q1.X, q1.Y, 1, 0,
                        q2.X, q2.Y, 1, 0,
                        O.X, O.Y, 1, 0,
                        0f, 0f, 0f, 1f
                    }
                );

                // rectT is singular when the rectangle has zero width or height, since two rows
                // then coincide. Any exception from the inversion leads to the default matrix
                // below.
                try
                {
                    var t = rectT.Inverse() * pointsT;
                    return new Matrix3x2(t.M11, t.M12, t.M21, t.M22, t.M31, t.M32);
                }
                catch
                {}

                return default;
            }

            return this.transformGdi;
        }

        #endregion

        #region Shape Hierarchy

        /// <summary>
        /// Draws all shapes except Sector3d in collection order. It then draws every collected
        /// sector in one SectorRenderer pass, so pies are depth-sorted together and end up over the
        /// other shapes.
        /// </summary>
        protected override void DrawInternal(ICollection collection)
        {
            ArrayList sectors = new ArrayList();

            foreach (Shape shape in collection)
            {
                if (shape is Sector3d)
                {
                    sectors.Add(shape);
                }
                else
                {
                    shape.Draw(this);
                }
            }

            if (sectors.Count > 0)
            {
                SectorRenderer sr = new SectorRenderer(this);
                sr.DrawSectors(sectors);
            }
        }

        #endregion

        #region DrawingPrimitives methods Implementation

        #region 2D Drawing

        /// <summary>
        /// Nothing is drawn for a null style; otherwise the points are mapped to the canvas once
        /// and stroked.
        /// </summary>
        protected override void DrawPolylineInternal(Line style, PointF[] polyline, bool isClosed, bool isCentered)
        {
            if (style == null)
            {
                return;
            }

            PointF[] transfromedPolyline = TransformPoints(polyline);
            DrawPolylineImplementation(style, transfromedPolyline, isClosed, isCentered);
        }

        /// <summary>
        /// Builds the ellipse in plane coordinates as Bezier curves, maps its points to the canvas
        /// one by one and rebuilds the curves from them. The outline thus follows the plane's
        /// rotation and projection.
        /// </summary>
        protected override void DrawEllipseInternal(Line lineStyle, PointF center, float rx, float ry)
        {
            if (lineStyle == null)
            {
                return;
            }

            PathEx gp = new PathEx();
            gp.AddEllipse(center.X - rx, center.Y - ry, 2 * rx, 2 * ry);
            var points = TransformPoints(gp.PathPoints.ToPoints()).ToVectors();
            gp = new PathEx();
            gp.AddBeziers(points);
            gp.CloseFigure();
            this.DrawGraphicsPathImplementation(lineStyle, null, gp);
        }

        /// <summary>
        /// Same rebuild as DrawEllipseInternal, for a curve through pointData with the given
        /// tension. There is no null check here, but DrawGraphicsPathImplementation draws nothing
        /// when both styles are null.
        /// </summary>
        protected override void DrawCurveInternal(Line lineStyle, float tension, PointF[] pointData)
        {
            PathEx gpCurve = new PathEx();
            gpCurve.AddCurve(pointData, tension);
            PointF[] curvePoints = this.TransformPoints(gpCurve.PathPoints.ToPoints());

            gpCurve = new PathEx();
            gpCurve.AddBeziers(curvePoints);

            this.DrawGraphicsPathImplementation(lineStyle, null, gpCurve);
        }

        /// <summary>
        /// An invisible fill ends the call before the outline is drawn too. A PlainLightCalculator
        /// for the current plane is created only when directional light is on, the only case in
        /// which DrawPolygonSpotlit uses it.
        /// </summary>
        protected override void DrawPolygonInternal(Line lineStyle, Backdrop fillStyle, PointF[] polygon)
        {
            if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Invisible)
            {
                return;
            }

            PlainLightCalculator lc = null;
            if (this.DirectionalLightRatio != 0)
            {
                lc = new PlainLightCalculator(this, this.LastPlaneOrigin, this.LastPlaneOx, this.LastPlaneOy);
            }

            this.DrawPolygonSpotlit(lineStyle, fillStyle, polygon, DrawPolygonImplementation, DrawPolygonLightmap,
                lc);
        }

        /// <summary>
        /// Builds one wall piece from the angles and cuts it at the silhouette. Back pieces are
        /// drawn before front pieces, so the visible side overpaints the hidden one.
        /// </summary>
        protected override void DrawPolarPolygonInternal(Line lineStyle, Backdrop fillStyle,
            PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor)
        {
            PolarPolygon polygon = new PolarPolygon(center, bounds, height, topRadiusFactor, startAngle, startAngle + sweepAngle);

            // Initial capacity only; TransformPolarPolygon adds at most three front pieces and two
            // back pieces.
            ArrayList frontPolarPolygon = new ArrayList(12);
            ArrayList backPolarPolygon = new ArrayList(12);

            TransformPolarPolygon(polygon, frontPolarPolygon, backPolarPolygon);

            foreach (var polygonTemp in backPolarPolygon)
            {
                PolarPolygon p = polygonTemp as PolarPolygon;
                DrawPolarPolygonSpotlit(lineStyle, fillStyle, p,
                    DrawPolarPolygonImplementation, DrawPolarPolygonLightmap);
            }

            foreach (var polygonTemp in frontPolarPolygon)
            {
                PolarPolygon p = polygonTemp as PolarPolygon;
                DrawPolarPolygonSpotlit(lineStyle, fillStyle, p,
                    DrawPolarPolygonImplementation, DrawPolarPolygonLightmap);
            }
        }

        protected override void DrawSectorInternal(Line lineStyle, Backdrop fillStyle,
            PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle,
            float sweepAngle)
        {
            // Skips the sector only when neither fill nor outline would show; an invisible fill
            // with a visible outline is still drawn.
            if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Invisible && lineStyle.IsTransparent)
            {
                return;
            }

            // The Sector constructor throws for non-positive outer radii.
            Sector sector = new Sector(center, innerRx, innerRy, outerRx, outerRy, startAngle,
                sweepAngle);

            PlainLightCalculator lc = null;
            if (this.DirectionalLightRatio != 0)
            {
                lc = new PlainLightCalculator(this, this.LastPlaneOrigin, this.LastPlaneOx, this.LastPlaneOy);
            }

            DrawSectorSpotlit(lineStyle, fillStyle, sector, DrawSectorImplementation, lc);
        }

        /// <summary>
        /// All work is done by a SplineRenderer, which captures the current plane when it is
        /// created.
        /// </summary>
        protected override void DrawSpline3dInternal(Line lineStyle, Backdrop fillStyle, float width, float tension,
            PointF[] pointData)
        {
            SplineRenderer render = new SplineRenderer(this);
            render.DrawSpline3D(lineStyle, fillStyle, tension, width, pointData);
        }

        /// <summary>
        /// Corner order is (X, Y+H), (X, Y), (X+W, Y), (X+W, Y+H). Corners 1 and 3 are diagonal,
        /// which the identical branch below relies on.
        /// </summary>
        protected override void DrawRectangleInternal(Line lineStyle, Backdrop fillStyle, RectangleF bounds,
            bool isCentered)
        {
            PointF[] points = new PointF[]
            {
                new PointF(bounds.X, bounds.Y + bounds.Height),
                new PointF(bounds.X, bounds.Y),
                new PointF(bounds.X + bounds.Width, bounds.Y),
                new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height)
            };

            // Orthogonal and perspective go through the polygon and polyline paths, so fills get
            // light shading and brush fitting like any polygon.
            if (this.Projection != ProjectionType.Identical)
            {
                if (fillStyle != null)
                {
                    this.DrawPolygonInternal(null, fillStyle, points);
                }

                if (lineStyle != null)
                {
                    this.DrawPolylineInternal(lineStyle, points, true, isCentered: isCentered);
                }

                return;

            }

            // Identical projection: maps the corners with transformGdi and rebuilds an
            // axis-aligned rectangle from diagonal corners 1 and 3. Min and Abs keep width and
            // height positive when the Y flip reverses their order.
            MatrixEx.TransformPoints(transformGdi, points);
            bounds = new RectangleF(Math.Min(points[1].X, points[3].X), Math.Min(points[1].Y, points[3].Y),
                Math.Abs(points[3].X - points[1].X), Math.Abs(points[3].Y - points[1].Y));
            if (fillStyle != null)
            {
                // A brush matrix is computed only for gradient or picture fills, whose look
                // depends on position; other fills pass null.
                Matrix3x2? brushTransform =
                    fillStyle.Gradient == GradientType.None && fillStyle.GraphicsBackdropStyle != BackdropStyle.Gradient &&
                    fillStyle.GraphicsBackdropStyle != BackdropStyle.Picture
                        ? default(Matrix3x2?)
                        : CalculateBrushTransform(fillStyle);
                FillStyleDescriptor fsd = new FillStyleDescriptor(fillStyle, brushTransform);
                canvas.FillRectangle(fsd, bounds);
            }

            if (lineStyle != null)
            {
                canvas.DrawRectangle(lineStyle, bounds, isCentered);
            }
        }
        #endregion

        #region Spotlighting drawing

        /// <summary>
        /// Draws an already transformed polygon; DrawPolygonSpotlit is given
        /// DrawPolygonImplementation here.
        /// </summary>
        private delegate void PolygonDrawer(Line lineStyle, Backdrop fillStyle, PointF[] polygon);

        /// <summary>
        /// Fills an already transformed polygon with per-vertex colors; DrawPolygonSpotlit is given
        /// DrawPolygonLightmap here.
        /// </summary>
        private delegate void PolygonLightmapDrawer(PointF[] polygon, Color[] colors);

        /// <summary>
        /// Shades a polygon given in plane coordinates. Light powers come from the untransformed
        /// points and the plane normal, while drawing uses polygon2d. An infinite light gives the
        /// whole polygon one power. A finite light gives each vertex its own power and lays a light
        /// map over the fill, or in place of it for solid fills.
        /// </summary>
        private void DrawPolygonSpotlit(Line lineStyle, Backdrop fillStyle, PointF[] polygon,
            PolygonDrawer polygonDrawer, PolygonLightmapDrawer lightmapDrawer, LightCalculator lightCalculator)
        {
            PointF[] polygon2d = TransformPoints(polygon);
            if (this.DirectionalLightRatio == 0.0)
            {
                polygonDrawer(lineStyle, fillStyle, polygon2d);
                return;
            }

            if (this.InfiniteLightSource)
            {
                // Non-null here: DrawPolygonInternal, the only caller, creates the calculator
                // whenever DirectionalLightRatio is non-zero.
                float lightPower = lightCalculator.GetInfiniteLightPower();
                // A solid fill is recolored directly. Power 0.5 turns (200, 100, 50) into (100,
                // 50, 25), with alpha unchanged.
                if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid)
                {
                    Backdrop newFillStyle = fillStyle.Clone() as Backdrop;
                    newFillStyle.Color =
                        LightCalculator.GetSpotlitColor(newFillStyle.Color, lightPower);
                    polygonDrawer(lineStyle, newFillStyle, polygon2d);
                    return;
                }

                // Patterns and fully opaque gradients have both colors scaled by the same power.
                if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Pattern ||
                    (fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient && fillStyle.Color.A == 255 &&
                     fillStyle.Color2.A == 255))
                {
                    Backdrop newFillStyle = (Backdrop)fillStyle.Clone();
                    newFillStyle.Color =
                        LightCalculator.GetSpotlitColor(newFillStyle.Color, lightPower);
                    newFillStyle.Color2 =
                        LightCalculator.GetSpotlitColor(newFillStyle.Color2, lightPower);
                    polygonDrawer(lineStyle, newFillStyle, polygon2d);
                    return;
                }
                // cann't use only one color to draw with light but alpha is some instable
                polygonDrawer(lineStyle, fillStyle, polygon2d);
                // overdraw with transparent black to reduce brightness
                if (lightPower < 1)
                {
                    Backdrop lightMasking = new Backdrop(LightCalculator.GetLightMaskingColor(lightPower));
                    polygonDrawer(lineStyle, lightMasking, polygon2d);
                }
            }
            else
            {
                // draw and overdraw with lightmasking
                float[] lightPowers = new float[polygon.Length];
                // One light power per vertex, evaluated at the plane coordinates.
                for (int i = 0; i < polygon.Length; ++i)
                {
                    lightPowers[i] = lightCalculator.GetFiniteLightPower(polygon[i]);
                }

                Color[] lightmapMasking = new Color[lightPowers.Length];
                for (int i = 0; i < lightPowers.Length; ++i)
                {
                    // Solid fills get the lit fill color per vertex; other fills get a black
                    // masking color per vertex to lay over them.
                    if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid)
                    {
                        lightmapMasking[i] = LightCalculator.GetSpotlitColor(fillStyle.Color, lightPowers[i]);
                    }
                    else
                    {
                        lightmapMasking[i] = LightCalculator.GetLightMaskingColor(lightPowers[i]);
                    }
                }

                // Solid fills are not drawn first, because the light map colors already contain
                // the fill color and cover the whole polygon.
                if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
                {
                    polygonDrawer(lineStyle, fillStyle, polygon2d);
                }

                lightmapDrawer(polygon2d, lightmapMasking);
            }
        }

        private delegate void PolarPolygonDrawer(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon);

        private delegate void PolarPolygonLightmapDrawer(Backdrop fillStyle, PolarPolygon polygon);

        /// <summary>
        /// Polar version of the spotlit draw. Solid fills are painted by the light map alone; other
        /// fills are drawn and then covered by it. The light powers are computed inside the light
        /// map drawer through CalcRadialLight.
        /// </summary>
        private void DrawPolarPolygonSpotlit(Line lineStyle, Backdrop fillStyle,
            PolarPolygon polygon, PolarPolygonDrawer polygonDrawer, PolarPolygonLightmapDrawer polygonLightmapDrawer)
        {
            if (this.DirectionalLightRatio == 0.0)
            {
                polygonDrawer(lineStyle, fillStyle, polygon);
                return;
            }

            if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid)
            {
                polygonLightmapDrawer(fillStyle, polygon);
                return;
            }

            polygonDrawer(lineStyle, fillStyle, polygon);
            polygonLightmapDrawer(fillStyle, polygon);
        }

        private delegate void SectorDrawer(Line lineStyle, Backdrop fillStyle, Sector sector);

        /// <summary>
        /// Shades a flat sector. An infinite light uses one power for the whole sector. A finite
        /// light builds a gradient from SectorLightAccuracy samples on the outer edge and, unless
        /// the sector is a full ring, as many on the inner edge.
        /// </summary>
        private void DrawSectorSpotlit(Line lineStyle, Backdrop fillStyle, Sector sector,
            SectorDrawer sectorDrawer, LightCalculator lc)
        {
            if (this.DirectionalLightRatio == 0.0)
            {
                sectorDrawer(lineStyle, fillStyle, sector);
                return;
            }

            if (this.InfiniteLightSource)
            {
                // lc is non-null here because DrawSectorInternal creates it whenever
                // DirectionalLightRatio is non-zero.
                float lightPower = lc.GetInfiniteLightPower();
                // Non-solid fills are drawn as given and then overdrawn, outline included, with
                // the black masking color.
                if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
                {
                    sectorDrawer(lineStyle, fillStyle, sector);
                    Color maskingColor = LightCalculator.GetLightMaskingColor(lightPower);
                    Line lineMask = new Line(maskingColor);
                    Backdrop maskingFill = new Backdrop(maskingColor);
                    sectorDrawer(lineMask, maskingFill, sector);
                    return;
                }

                // Solid fills are drawn once in the lit color. A given outline style is kept;
                // without one, the outline uses the lit color as well.
                Color color = LightCalculator.GetSpotlitColor(fillStyle.Color, lightPower);
                Line line = lineStyle == null ? new Line(color) : lineStyle;
                Backdrop fillBackdrop = new Backdrop(color);
                sectorDrawer(line, fillBackdrop, sector);
                return;
            }

            // A sweep within 0.001 rad of a full turn is treated as a full ring. Only outer
            // samples are taken, and the gradient center is the sector center.
            bool is360 = Math.Abs(sector.sweepAngle - Math.PI * 2) < 0.001;

            // Ten samples need nine steps, so a sweep of π/2 gives steps of π/18, that is 10
            // degrees.
            float angleStep = sector.sweepAngle / (SectorLightAccuracy - 1);

            // Dividing the radius by cos(step / 2) pushes the sample polygon outward so its edges
            // pass through the arc radius at mid-step. With 10-degree steps cos 5° is about
            // 0.9962, so radius 100 becomes about 100.38. For ellipses the larger outer radius and
            // the smaller inner radius are used.
            float radiusOuter =
                (float)(Math.Max(sector.outerRx, sector.outerRy) / Math.Cos(angleStep / 2));
            float radiusInner =
                (float)(Math.Min(sector.innerRx, sector.innerRy) / Math.Cos(angleStep / 2));

            // Canvas position of the sector center, used as the gradient center for a full ring.
            var sc = TransformPoints(new PointF[1] { sector.center })[0];

            #region Calculation of the colormap of the sector

            // Samples stay in plane coordinates because the light calculator works there; they are
            // transformed only when the path is built.
            PointF[] pointOuter = new PointF[SectorLightAccuracy];
            PointF[] pointInner = new PointF[SectorLightAccuracy];
            for (int i = 0; i < SectorLightAccuracy; ++i)
            {
                float cos = (float)Math.Cos(sector.startAngle + i * angleStep);
                float sin = (float)Math.Sin(sector.startAngle + i * angleStep);
                pointOuter[i] = new PointF(sector.center.X + radiusOuter * cos,
                    sector.center.Y + radiusOuter * sin);
                if (!is360)
                {
                    pointInner[i] = new PointF(sector.center.X + radiusInner * cos,
                        sector.center.Y + radiusInner * sin);
                }
            }

            if (!is360)
            {
                // The inner samples are reversed, so outer samples followed by inner samples trace
                // one closed boundary without crossing.
                Array.Reverse(pointInner);
            }

            // 10 colors for a full ring (outer samples only), 20 otherwise. Indices from
            // SectorLightAccuracy onward read the reversed inner samples.
            int pointsCount = is360 ? SectorLightAccuracy : SectorLightAccuracy * 2;
            Color[] lightmapColors = new Color[pointsCount];
            for (int i = 0; i < pointsCount; ++i)
            {
                float lightPower;
                if (i < SectorLightAccuracy)
                {
                    lightPower = lc.GetFiniteLightPower(pointOuter[i]);
                }
                else
                {
                    lightPower = lc.GetFiniteLightPower(pointInner[i - SectorLightAccuracy]);
                }

                if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
                {
                    lightmapColors[i] = LightCalculator.GetLightMaskingColor(lightPower);
                }
                else
                {
                    lightmapColors[i] = LightCalculator.GetSpotlitColor(fillStyle.Color,
                        lightPower);
                }
            }

            // The gradient's boundary path is built from the transformed samples, while the area
            // painted below is the sector's own path.
            var lightmapPath = new PathEx();
            lightmapPath.AddLines(this.TransformPoints(pointOuter));
            if (!is360)
            {
                lightmapPath.AddLines(this.TransformPoints(pointInner));
            }

            lightmapPath.CloseAllFigures();

            try
            {
                Color center_color;
                PointF center_point = PointF.Empty;
                // A full ring takes its center color from the light power at the center itself.
                // Otherwise the center color is the mean of the sample colors and the center point
                // stays PointF.Empty.
                if (is360)
                {
                    float lightPower = lc.GetFiniteLightPower(sector.center);
                    center_point = sc;

                    if (fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
                    {
                        center_color = LightCalculator.GetLightMaskingColor(lightPower);
                    }
                    else
                    {
                        center_color = LightCalculator.GetSpotlitColor(fillStyle.Color, lightPower);
                    }
                }
                else
                {
                    center_color = GraphicUtils.GetAverageColor(lightmapColors);
                }

                // The gradient descriptor goes to FillAndDrawPath with no outline style, so the
                // sector's outline is not drawn in this branch.
                var fsd = new FillStyleDescriptor(lightmapPath, center_point, center_color,
                    lightmapColors[0]);
                var path = sector.ToGraphicsPath(this);
                if (path != null)
                {
                    canvas.FillAndDrawPath(fsd, null, path);
                }
            }
            catch { }
            #endregion
        }

        /// <summary>
        /// Common end of the path-based draws. The path is already in canvas coordinates, a brush
        /// matrix is added only for position-dependent fills, and the canvas is called only if
        /// something would be drawn.
        /// </summary>
        private void DrawGraphicsPathImplementation(Line lineStyle, Backdrop fillStyle, PathEx path)
        {
            FillStyleDescriptor fillDescriptor = null;
            if (fillStyle != null)
            {
                Matrix3x2? brushTransform =
                    fillStyle.Gradient == GradientType.None && fillStyle.GraphicsBackdropStyle != BackdropStyle.Gradient &&
                    fillStyle.GraphicsBackdropStyle != BackdropStyle.Picture
                        ? default(Matrix3x2?)
                        : CalculateBrushTransform(fillStyle);
                fillDescriptor = new FillStyleDescriptor(fillStyle, brushTransform);
            }

            if (fillDescriptor != null || lineStyle != null)
            {
                canvas.FillAndDrawPath(fillDescriptor, lineStyle, path);
            }
        }

        /// <summary>
        /// Points are expected in canvas coordinates; a null style draws nothing.
        /// </summary>
        private void DrawPolylineImplementation(Line lineStyle, PointF[] polyline, bool isClosed, bool isCentered)
        {
            if (lineStyle != null)
            {
                canvas.DrawPolyline(lineStyle, polyline, isClosed, isCentered);
            }
        }

        /// <summary>
        /// Fill first, then a closed, non-centered outline; points are expected in canvas
        /// coordinates.
        /// </summary>
        private void DrawPolygonImplementation(Line lineStyle, Backdrop fillStyle, PointF[] polygon)
        {
            if (fillStyle != null)
            {
                Matrix3x2? brushTransform =
                    fillStyle.Gradient == GradientType.None && fillStyle.GraphicsBackdropStyle != BackdropStyle.Gradient &&
                    fillStyle.GraphicsBackdropStyle != BackdropStyle.Picture
                        ? default(Matrix3x2?)
                        : CalculateBrushTransform(fillStyle);
                FillStyleDescriptor fsd = new FillStyleDescriptor(fillStyle, brushTransform);
                canvas.FillPolygon(fsd, polygon);
            }

            if (lineStyle != null)
            {
                canvas.DrawPolyline(lineStyle, polygon, true, false);
            }
        }

        /// <summary>
        /// ToGraphicsPath transforms the wall outline itself, so only the styling is applied here.
        /// </summary>
        private void DrawPolarPolygonImplementation(Line lineStyle, Backdrop fillStyle, PolarPolygon polygon)
        {
            var path = polygon.ToGraphicsPath(this);
            if (path != null)
            {
                this.DrawGraphicsPathImplementation(lineStyle, fillStyle, path);
            }
        }

        private void DrawSectorImplementation(Line lineStyle, Backdrop fillStyle, Sector sector)
        {
            var path = sector.ToGraphicsPath(this);
            if (path != null)
            {
                this.DrawGraphicsPathImplementation(lineStyle, fillStyle, path);
            }
        }

        /// <summary>
        /// Fills a polygon with a color gradient, using the mean of all vertex colors as the center
        /// color and the first vertex color as the second color.
        /// </summary>
        private void DrawPolygonLightmap(PointF[] polygon, Color[] colors)
        {
            PathEx gp = new PathEx();
            gp.AddPolygon(polygon);
            FillStyleDescriptor fsd = new FillStyleDescriptor(gp, PointF.Empty, GraphicUtils.GetAverageColor(colors),
                colors[0]);
            canvas.FillPolygon(fsd, polygon);
        }

        /// <summary>
        /// Light map for a wall piece. The on-screen direction of the wall's axis comes from
        /// projecting the polygon center on the base plane and on a plane raised to topHeight.
        /// Cylinders (TopRadiusFactor 1) get a linear gradient along the unrolled wall; cones get a
        /// gradient that meets at the projected apex.
        /// </summary>
        private void DrawPolarPolygonLightmap(Backdrop fillStyle, PolarPolygon polygon)
        {
            var origin = this.LastPlaneOrigin;
            var ortX = this.LastPlaneOx;
            var ortY = this.LastPlaneOy;
            var ortZ = this.LastPlaneOz;

            float topRatio = polygon.TopRadiusFactor;
            float height = polygon.Height;
            // Height of the axis end used for that direction: the wall's own height for a
            // cylinder, or the apex height height / (1 - topRatio) for a cone. Height 10 with
            // topRatio 0.5 gives 20.
            float topHeight = topRatio == 1 ? height : height / (1 - topRatio);

            var center = new PointF[] { polygon.Center };
            var projCenter = this.TransformPoints(center)[0];

            // Temporarily raises the plane to project the axis end, then sets it back to the saved
            // origin and axes.
            this.SetPlane(origin + (ortZ * topHeight), ortX, ortY);
            var topCenter = this.TransformPoints(center)[0];

            this.SetPlane(origin, ortX, ortY);

            // A zero or negative ratio draws no light map.
            if (this.DirectionalLightRatio > 0)
            {
                PointF[] lightPoints;
                float[] lightPowers;
                this.CalcRadialLight(polygon, out lightPoints, out lightPowers);

                Color[] lightmapColors = new Color[lightPowers.Length];
                for (int i = 0; i < lightPowers.Length; ++i)
                {
                    lightmapColors[i] = fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid
                        ? LightCalculator.GetSpotlitColor(fillStyle.Color, lightPowers[i])
                        : LightCalculator.GetLightMaskingColor(lightPowers[i]);
                }

                FillStyleDescriptor fillDescriptor = null;
                var path = polygon.ToGraphicsPath(this);
                if (topRatio == 1)
                {
                    RectangleF rect;
                    Matrix3x2 brushTransform;
                    try
                    {
                        // p1 is the first sample in 3D and p2 the chord to the last sample. The
                        // chord's length is the width of the brush rectangle, and its direction is
                        // the brush plane's X axis, with ortZ as Y.
                        Vector3d p1 = origin + ortX * lightPoints[0].X + ortY * lightPoints[0].Y;
                        Vector3d p2 = ortX * (lightPoints[lightPoints.Length - 1].X - lightPoints[0].X) +
                                      ortY * (lightPoints[lightPoints.Length - 1].Y - lightPoints[0].Y);
                        float angle = p2.Length;
                        p2 = p2 / p2.Length;
                        Backdrop fillStyleClone = fillStyle.Clone() as Backdrop;

                        rect = new RectangleF(0, 0, angle, height);
                        fillStyleClone.FitToRectangle(rect);
                        // The brush is fitted on this temporary plane; the finally block puts the
                        // caller's plane back even if fitting throws.
                        this.SetPlane(p1, p2, ortZ);
                        brushTransform = this.CalculateBrushTransform(fillStyleClone);
                    }
                    finally
                    {
                        this.SetPlane(origin, ortX, ortY);
                    }

                    // From here on the samples are in canvas coordinates.
                    lightPoints = this.TransformPoints(lightPoints);

                    var factors = new float[lightPoints.Length];
                    var projVector = !(new Vector2d(topCenter) - new Vector2d(projCenter));

                    // Gradient positions are each sample's offset from the first along projVector,
                    // divided by the last sample's offset. The loop runs backwards so the last,
                    // undivided offset is ready before the others use it. Offsets 0, 3 and 6 give
                    // 0, 0.5 and 1.
                    for (int i = lightPoints.Length - 1; i >= 0; i--)
                    {
                        factors[i] = (float)GetProjectionLength(projVector,
                            new Vector2d(lightPoints[i]) - new Vector2d(lightPoints[0]));

                        if (i + 1 != lightPoints.Length)
                        {
                            factors[i] = factors[i] / factors[lightPoints.Length - 1];
                        }
                    }

                    // The last position is forced to exactly 1 after the loop.
                    factors[lightPoints.Length - 1] = 1.0f;

                    if (rect != RectangleF.Empty)
                    {
                        try
                        {
                            var blend = new BlendEx(lightmapColors.Length);
                            // Blend factors rescale the colors' brightness between the darkest
                            // sample (first) and the brightest (last), which are also the
                            // gradient's two end colors.
                            blend.Factors = GetFactors(lightmapColors, out int first, out int last);
                            blend.Positions = factors;
                            var pathTransformed = path.Clone();
                            // Maps the wall path back into brush space to find its extent there.
                            // The gradient runs from the left to the right edge of that box at mid
                            // height.
                            pathTransformed.Transform(MatrixEx.Invert(brushTransform));
                            var bounds = pathTransformed.GetBounds();
                            fillDescriptor = new FillStyleDescriptor(lightmapColors[first], lightmapColors[last],
                                new PointF(bounds.Left, bounds.Top + bounds.Height / 2),
                                new PointF(bounds.Right, bounds.Top + bounds.Height / 2), blend,
                                brushTransform);
                        }
                        catch { }
                    }
                }
                else
                {
                    // For a cone, the gradient boundary runs through the transformed samples to
                    // the projected apex, which is also the gradient center, with a two-stop blend
                    // from 0 to 1.
                    var pp = new PathEx();
                    pp.AddLines(this.TransformPoints(lightPoints));
                    pp.AddLineTo(topCenter);
                    pp.CloseAllFigures();
                    try
                    {
                        var bs = new BlendEx(2);
                        bs.Positions[0] = 0f;
                        bs.Positions[1] = 1f;
                        bs.Factors[0] = 0f;
                        bs.Factors[1] = 1f;
                        fillDescriptor = new FillStyleDescriptor(pp, topCenter,
                            GraphicUtils.GetAverageColor(lightmapColors), lightmapColors[0], bs);
                    }
                    catch { }
                }

                // Null when the descriptor could not be built; then nothing is drawn.
                if (fillDescriptor != null)
                {
                    canvas.FillAndDrawPath(fillDescriptor, null, path);
                }
            }
        }

        /// <summary>
        /// Blend factors come from brightness weighted by opacity, A * GetBrightness() / 255,
        /// rescaled to [0, 1] between the dimmest and brightest color. first and last are the first
        /// indices of the minimum and maximum. Values 0.2, 0.5 and 0.8 give factors 0, 0.5 and 1;
        /// when all values are equal, first equals last and every factor is 0.
        /// </summary>
        private static float[] GetFactors(Color[] bottomLightColors, out int first, out int last)
        {
            var brightnessArray = new float[bottomLightColors.Length];
            for (int i = 0; i < bottomLightColors.Length; ++i)
            {
                brightnessArray[i] = bottomLightColors[i].A * bottomLightColors[i].GetBrightness() / 255;
            }

            first = Array.IndexOf(brightnessArray, brightnessArray.Min());
            last = Array.IndexOf(brightnessArray, brightnessArray.Max());

            var bottomLightFactors = new float[bottomLightColors.Length];

            if (last == first)
            {
                return bottomLightFactors;
            }

            for (int i = 0; i < bottomLightColors.Length; ++i)
            {
                float opacity = bottomLightColors[i].A * bottomLightColors[i].GetBrightness() / 255;
                bottomLightFactors[i] = (opacity - brightnessArray[first]) /
                                        (brightnessArray[last] - brightnessArray[first]);
            }

            return bottomLightFactors;
        }

        /// <summary>
        /// Samples points along the wall's base ellipse and computes a light power for each. Arcs
        /// narrower than 0.1 rad use just their two ends; wider ones use SectorLightAccuracy
        /// points.
        /// </summary>
        private void CalcRadialLight(PolarPolygon polygon, out PointF[] lightPoints, out float[] lightPowers)
        {
            float rx = polygon.Rx;
            float ry = polygon.Ry;
            double phi0 = polygon.StartAngle;
            double phi = polygon.SweepAngle;
            float topRF = polygon.TopRadiusFactor;

            int accuracy = phi < 0.1 ? 2 : SectorLightAccuracy;
            lightPoints = new PointF[accuracy];
            lightPowers = new float[accuracy];

            // Z component of the unnormalized surface normal. For a cone with base radius r,
            // height h and top factor f, the apex is h / (1 - f) high and the outward normal is
            // proportional to (x, y, r * r * (1 - f) / h). r = 10, f = 0.5 and h = 10 give z0 = 5;
            // a cylinder keeps z0 = 0.
            float z0 = 0.0f;
            if (topRF != 1)
            {
                float topR = (rx + ry) / 2;
                z0 = (1 - topRF) * topR * topR / polygon.Height;
            }

            float step = (float)(phi / (accuracy - 1));
            // For narrowing walls the returned points are pushed outward by 1 / cos(step / 2), as
            // in DrawSectorSpotlit. The normal still uses the point on the ellipse.
            float scaleCoef = topRF < 1 ? (float)Math.Cos(step / 2) : 1f;
            for (int i = 0; i < accuracy; ++i)
            {
                PointF lightPoint = new PointF((float)(rx * Math.Cos(phi0 + i * step)),
                    (float)(ry * Math.Sin(phi0 + i * step)));
                lightPoints[i] = new PointF(lightPoint.X / scaleCoef, lightPoint.Y / scaleCoef);

                Vector3d normal = this.LastPlaneOx * lightPoint.X + this.LastPlaneOy * lightPoint.Y +
                                  this.LastPlaneOz * z0;
                normal /= normal.Length;

                // Inner walls face the axis and a left-hand world mirrors orientation, so each of
                // these conditions flips the normal.
                if (!polygon.IsOuterNormal)
                {
                    normal = -normal;
                }

                if (this.IsLeftHandWorld)
                {
                    normal = -normal;
                }

                Vector3d light;
                // An infinite light uses one direction for all samples. A finite light points from
                // each sample on the base ellipse, offset by the polygon center, to LightSource.
                if (this.InfiniteLightSource)
                {
                    light = this.NormalizedLightSource;
                }
                else
                {
                    var b = this.LastPlaneOrigin + this.LastPlaneOx * (polygon.Center.X + lightPoint.X) +
                            this.LastPlaneOy * (polygon.Center.Y + lightPoint.Y);
                    light = this.LightSource - b;
                    light /= light.Length;
                }

                lightPowers[i] = LightCalculator.GetLightPower(light, normal, this.DirectionalLightRatio);
            }
        }

        #endregion

        /// <summary>
        /// Builds two vectors perpendicular to planeNormal and asks whether the plane they span
        /// through LastPlaneOrigin faces the observer. (y, -x, 0) is perpendicular to (x, y, z)
        /// because x*y - y*x = 0; when x and y are both zero, (0, z, -y) is used instead.
        /// </summary>
        protected override bool IsVectorOrientedToObserverInternal(Vector3d planeNormal)
        {
            Vector3d orthoVector;
            if (planeNormal.X != 0 || planeNormal.Y != 0)
            {
                orthoVector = new Vector3d(planeNormal.Y, -planeNormal.X, 0);
            }
            else
            {
                orthoVector = new Vector3d(0, planeNormal.Z, -planeNormal.Y);
            }

            // The second in-plane vector comes from the ^ product, which this file also uses to
            // get a plane normal from two axes.
            Vector3d basisVector = planeNormal ^ orthoVector;

            return IsPlaneOrientedToObserverInternal(this.LastPlaneOrigin, orthoVector, basisVector);
        }

        /// <summary>
        /// Projects the origin and the ends of v1 and v2, then tests the Z of the ^ product of the
        /// two projected edges; zero counts as facing the observer.
        /// </summary>
        protected override bool IsPlaneOrientedToObserverInternal(Vector3d origin, Vector3d v1, Vector3d v2)
        {
            Vector3d projOrigin = this.ProjectPoint(origin);

            Vector3d projPoint1 = this.ProjectPoint(origin + v1) - projOrigin;
            Vector3d projPoint2 = this.ProjectPoint(origin + v2) - projOrigin;

            return (projPoint1 ^ projPoint2).Z >= 0;
        }
        
        /// <summary>
        /// Flat ring sector in plane coordinates, with angles in radians; zero inner radii give a
        /// pie slice.
        /// </summary>
        private struct Sector
        {
            public PointF center;
            public float innerRx;
            public float innerRy;
            public float outerRx;
            public float outerRy;
            public float startAngle;
            public float sweepAngle;

            public Sector(PointF center, float innerRx, float innerRy, float outerRx, float outerRy,
                float startAngle, float sweepAngle)
            {
                if (outerRx <= 0f)
                {
                    throw new System.ArgumentOutOfRangeException("outerRx");
                }

                if (outerRy <= 0f)
                {
                    throw new System.ArgumentOutOfRangeException("outerRy");
                }

                this.center = center;
                this.innerRx = innerRx;
                this.innerRy = innerRy;
                this.outerRx = outerRx;
                this.outerRy = outerRy;
                this.startAngle = startAngle;
                this.sweepAngle = sweepAngle;
            }

            /// <summary>
            /// Builds the sector outline in canvas coordinates. Each arc is created around the
            /// origin in plane coordinates, shifted to the center by m, mapped point by point
            /// through TransformPoints and rebuilt as Beziers.
            /// </summary>
            public PathEx ToGraphicsPath(Device2d device)
            {
                float angleStart = (float)(180f * this.startAngle / Math.PI);
                float angleSweep = (float)(180f * this.sweepAngle / Math.PI);

                PathEx gp = new PathEx();

                Matrix3x2 m = new Matrix3x2(
                    1.0f, 0.0f,
                    0.0f, 1.0f,
                    this.center.X, this.center.Y);

                PointF[] pf;
                // Only an exact start of 0 with an exact float 2π sweep takes the ring path: the
                // inner ellipse, if any, and the outer ellipse are added as separate figures.
                if (this.startAngle == 0.0f && this.sweepAngle == 2 * (float)Math.PI)
                {
                    if (this.innerRx > 0 && this.innerRy > 0)
                    {
                        var innerGp = new PathEx();
                        innerGp.AddEllipse(-this.innerRx, -this.innerRy, 2 * this.innerRx, 2 * this.innerRy);
                        innerGp.Transform(m);
                        pf = device.TransformPoints(innerGp.PathPoints.ToPoints());
                        innerGp = new PathEx();
                        innerGp.AddBeziers(pf);
                        gp.AddPath(innerGp, true);
                    }

                    var outerGp = new PathEx();
                    outerGp.AddEllipse(-this.outerRx, -this.outerRy, 2 * this.outerRx, 2 * this.outerRy);
                    outerGp.Transform(m);
                    pf = device.TransformPoints(outerGp.PathPoints.ToPoints());
                    outerGp = new PathEx();
                    outerGp.AddBeziers(pf);
                    outerGp.CloseFigure();
                    gp.AddPath(outerGp, true);

                    return gp;
                }

                PathEx outerArc = new PathEx();
                outerArc.AddArc(-this.outerRx, -this.outerRy, 2 * this.outerRx, 2 * this.outerRy,
                    angleStart, angleSweep);
                outerArc.Transform(m);
                pf = device.TransformPoints(outerArc.PathPoints.ToPoints());

                outerArc = new PathEx();
                outerArc.AddBeziers(pf);

                // End of the outer arc. After the inner arc runs from start to end, a line jumps
                // to this point and the reversed outer arc leads back, so the figure closes at the
                // inner start.
                PointF lastOuterPoint = pf[pf.Length - 1];

                if (this.innerRx > 0 && this.innerRy > 0)
                {
                    PathEx innerArc = new PathEx();
                    innerArc.AddArc(-this.innerRx, -this.innerRy, 2 * this.innerRx, 2 * this.innerRy,
                        angleStart, angleSweep);
                    innerArc.Transform(m);
                    pf = device.TransformPoints(innerArc.PathPoints.ToPoints());
                    innerArc = new PathEx();
                    innerArc.AddBeziers(pf);
                    gp.AddPath(innerArc, true);
                    gp.AddLineTo(lastOuterPoint);
                }
                else
                {
                    // Without an inner radius the figure starts at the center, which makes a pie
                    // slice.
                    PointF[] centerPoint = device.TransformPoints(new PointF[1] { this.center });
                    gp.AddLines(centerPoint);
                }

                outerArc.Reverse();
                gp.AddPath(outerArc, true);
                gp.CloseAllFigures();

                return gp;
            }
        }

        #region Nested LightCalculator

        /// <summary>
        /// Light arithmetic shared by the plane calculator, the wall light map and the spline
        /// renderer. For unit vectors and a ratio between 0 and 1, powers lie in [1 - ratio, 1].
        /// </summary>
        private abstract class LightCalculator
        {
            public abstract float GetInfiniteLightPower();

            public abstract float GetFiniteLightPower(PointF point);

            /// <summary>
            /// Dims by angle. cos is the * product of the two vectors, clamped at 0 for surfaces
            /// turned away. Ratio 0 always gives 1, ratio 1 gives cos itself, and ratio 0.5 with
            /// cos 0 gives 0.5.
            /// </summary>
            public static float GetLightPower(Vector3d v, Vector3d normal, float directionalLightRatio)
            {
                float cos = normal * v;
                if (cos < 0f)
                {
                    cos = 0f;
                }

                return 1f + directionalLightRatio * (cos - 1f);
            }

            /// <summary>
            /// Black whose alpha grows as the light falls: power 1 gives alpha 0 (transparent), 0.5
            /// gives 128, and 0 gives 256, capped at 255. NaN counts as 0, which means full
            /// masking.
            /// </summary>
            public static Color GetLightMaskingColor(float lightPower)
            {
                if (float.IsNaN(lightPower))
                {
                    lightPower = 0f;
                }

                return Color.FromArgb(Math.Min((int)(256f * (1f - lightPower)), 255), Color.Black);
            }

            /// <summary>
            /// Scales the RGB channels by light and keeps alpha. The int casts truncate, so 0.5
            /// times 201 gives 100. NaN counts as 0, which gives black.
            /// </summary>
            public static Color GetSpotlitColor(Color color, float light)
            {
                if (float.IsNaN(light))
                {
                    light = 0f;
                }

                return Color.FromArgb(color.A, (int)(light * color.R), (int)(light * color.G),
                    (int)(light * color.B));
            }
        }

        /// <summary>
        /// Light for a flat plane. The normal and, for an infinite light, the power are fixed at
        /// construction; a finite light is evaluated per point in plane coordinates.
        /// </summary>
        private class PlainLightCalculator : LightCalculator
        {
            private Vector3d ortX;
            private Vector3d ortY;
            private Vector3d normal;
            private float directionalLightRatio;
            private bool infiniteLightSource;
            private Vector3d lightSource;
            private float infiniteLightPower;

            private PlainLightCalculator()
            {
            }

            public PlainLightCalculator(Device2d device, Vector3d origin, Vector3d ortX, Vector3d ortY)
            {
                this.ortX = ortX;
                this.ortY = ortY;
                // Unit normal from the two axes, flipped in a left-hand world.
                this.normal = ortX ^ ortY;
                this.normal /= this.normal.Length;
                if (device.IsLeftHandWorld)
                {
                    this.normal = -this.normal;
                }

                this.directionalLightRatio = device.DirectionalLightRatio;
                this.infiniteLightSource = device.InfiniteLightSource;
                // Light position relative to the plane origin, so GetFiniteLightPower needs only a
                // point's in-plane offset.
                this.lightSource = device.LightSource - origin;
                if (this.infiniteLightSource)
                {
                    this.infiniteLightPower = GetLightPower(device.NormalizedLightSource, this.normal,
                        this.directionalLightRatio);
                }
            }

            public override float GetInfiniteLightPower()
            {
                return this.infiniteLightPower;
            }

            public override float GetFiniteLightPower(PointF point)
            {
                // Unit vector from the plane point to the light.
                Vector3d light = this.lightSource - (this.ortX * point.X + this.ortY * point.Y);
                light /= light.Length;
                return GetLightPower(light, this.normal, this.directionalLightRatio);
            }
        }

        #endregion

        #region Nested SplineRenderer

        /// <summary>
        /// Draws a 3D ribbon along a 2D curve. The curve is flattened and split into pieces whose
        /// wall faces one way and whose Y runs one way. Each piece is drawn as a strip between the
        /// curve on the plane and the same curve pushed back by width along -ortZ. The plane is
        /// captured at construction.
        /// </summary>
        private sealed class SplineRenderer
        {
            private Device2d device;
            private Vector3d o;
            private Vector3d ortX;
            private Vector3d ortY;
            private Vector3d ortZ;

            public SplineRenderer(Device2d device)
            {
                this.device = device;
                this.o = device.LastPlaneOrigin;
                this.ortX = device.LastPlaneOx;
                this.ortY = device.LastPlaneOy;
                this.ortZ = device.LastPlaneOz;
            }

            public void DrawSpline3D(Line lineStyle, Backdrop fillStyle, float tension, float width,
                PointF[] points2D)
            {
                if (lineStyle == null && fillStyle == null)
                {
                    return;
                }

                Backdrop styleFill1;
                // Non-solid fills are replaced by a solid fill of their first color for the whole
                // ribbon.
                if (fillStyle != null && fillStyle.GraphicsBackdropStyle != BackdropStyle.Solid)
                {
                    styleFill1 = new Backdrop(fillStyle.Color);
                }
                else
                {
                    styleFill1 = fillStyle;
                }

                ArrayList segments2D = this.ApproximateCurve(points2D, tension);
                // Pieces are drawn farthest first, as ordered by Comparer, so nearer strips
                // overpaint farther ones.
                segments2D.Sort(new Comparer(device));

                foreach (SplineSegment segment in segments2D)
                {
                    segment.Draw(device, lineStyle, styleFill1, width);
                }
            }

            /// <summary>
            /// Groups the flattened points into SplineSegments. When a point does not fit, the
            /// current piece is closed and the next one starts at the previous point, so
            /// neighboring pieces share an end point.
            /// </summary>
            private ArrayList ApproximateCurve(PointF[] points2D, float tension)
            {
                ArrayList segments = new ArrayList();

                PathEx gp = new PathEx();
                gp.AddCurve(points2D, tension);
                gp.Flatten(Device2d.SplineApproximatePrecision);
                PointF[] pf = gp.PathPoints.ToPoints();
                // No path points means no pieces.
                if (pf == null)
                {
                    return segments;
                }

                SplineSegment segment = new SplineSegment(this, pf[0], pf[1]);

                for (int i = 2; i < pf.Length; ++i)
                {
                    if (!segment.Union(pf[i]))
                    {
                        segments.Add(segment);
                        segment = new SplineSegment(this, pf[i - 1], pf[i]);
                    }
                }

                segments.Add(segment);
                return segments;
            }

            /// <summary>
            /// A run of flattened points with the same wall facing and the same Y direction, plus
            /// the data its light map needs.
            /// </summary>
            private sealed class SplineSegment
            {
                private SplineRenderer render;

                private IList<PointF> segmentPoints;

                /// <summary>
                /// Whether the wall along the first step faces the observer.
                /// </summary>
                private bool isVisible;

                private enum Direction
                {
                    Up, Down
                }

                private Direction direction;

                private PointF lastPoint;

                /// <summary>
                /// The point that broke this run, used as the neighbor for the last point's normal;
                /// PointF.Empty when the run reached the end of the curve.
                /// </summary>
                private PointF droppedPoint;

                /// <summary>
                /// Running mean of the run's points, used for sorting.
                /// </summary>
                private PointF centerPoint;

                public PointF Center
                {
                    get { return this.centerPoint; }
                }

                public SplineSegment(SplineRenderer render, PointF x1, PointF x2)
                {
                    this.render = render;
                    Vector3d origin = new Vector3d(x1.X, x1.Y, render.o.Z);
                    Vector3d v = render.ortX * (x2.X - x1.X) + render.ortY * (x2.Y - x1.Y);

                    // The wall at this step is spanned by ortZ and the step vector, starting from
                    // the first point at the plane origin's Z.
                    this.isVisible = render.device.IsPlaneOrientedToObserver(origin, render.ortZ, v);
                    this.segmentPoints = new List<PointF> { x1, x2 };
                    this.lastPoint = x2;
                    this.droppedPoint = PointF.Empty;
                    this.centerPoint = new PointF((x1.X + x2.X) / 2, (x1.Y + x2.Y) / 2);
                    // A zero change in Y counts as Up.
                    this.direction = (x2.Y - x1.Y) >= 0 ? Direction.Up : Direction.Down;
                }

                public bool Union(PointF xi)
                {
                    Vector3d origin = new Vector3d(this.lastPoint.X, this.lastPoint.Y, this.render.o.Z);
                    Vector3d v = this.render.ortX * (xi.X - this.lastPoint.X) +
                                 this.render.ortY * (xi.Y - this.lastPoint.Y);

                    bool newIsVisible = render.device.IsPlaneOrientedToObserver(origin, render.ortZ, v);
                    Direction newDirection = (xi.Y - this.lastPoint.Y) >= 0 ? Direction.Up : Direction.Down;

                    var segment = this.segmentPoints;

                    // A change in facing or in Y direction ends the run; the rejected point is
                    // remembered and the caller starts a new segment.
                    if (this.isVisible != newIsVisible || this.direction != newDirection)
                    {
                        this.droppedPoint = xi;
                        return false;
                    }

                    segment.Add(xi);
                    this.lastPoint = xi;

                    // Updates the mean with the new point. From (0, 0) and (2, 0) with center (1,
                    // 0), adding (4, 0) gives (1 * 2 + 4) / 3 = 2.
                    float count = segment.Count;
                    this.centerPoint.X = (centerPoint.X * (count - 1) + lastPoint.X) / count;
                    this.centerPoint.Y = (centerPoint.Y * (count - 1) + lastPoint.Y) / count;
                    return true;
                }

                /// <summary>
                /// Unit normal of the wall over the step from x1 to x2, taken as the ^ product of
                /// ortZ and the step direction and flipped when the run is hidden.
                /// </summary>
                private Vector3d GetNormal(PointF x1, PointF x2)
                {
                    Vector3d vi = this.render.ortX * (x2.X - x1.X) + this.render.ortY * (x2.Y - x1.Y);
                    vi = vi / vi.Length;
                    Vector3d normal = this.render.ortZ ^ vi;
                    normal /= normal.Length;

                    return this.isVisible ? normal : (-normal);
                }

                /// <summary>
                /// One power per point, from the wall normal over the step to the next point. The
                /// last point uses droppedPoint as its neighbor, or copies the previous power when
                /// there is none. A run always holds at least two points, so that copy has a
                /// predecessor.
                /// </summary>
                private float[] GetLightPowers(DrawingDevice device)
                {
                    var segment = this.segmentPoints;
                    int count = segment.Count;
                    float[] lightPowers = new float[count];

                    for (int i = 0; i < count; i++)
                    {
                        PointF x1 = segment[i];
                        PointF x2 = (i + 1 < count) ? (segment[i + 1]) : droppedPoint;

                        if (i + 1 == count && droppedPoint == PointF.Empty)
                        {
                            lightPowers[i] = lightPowers[i - 1];
                            break;
                        }

                        Vector3d normal = this.GetNormal(x1, x2);

                        if (device.InfiniteLightSource)
                        {
                            lightPowers[i] = LightCalculator.GetLightPower(device.NormalizedLightSource,
                                normal, device.DirectionalLightRatio);
                        }
                        else
                        {
                            var a = this.render.o + this.render.ortX * x1.X + this.render.ortY * x1.Y;
                            var lightSource = device.LightSource - a;
                            lightSource /= lightSource.Length;
                            lightPowers[i] = LightCalculator.GetLightPower(lightSource, normal,
                                device.DirectionalLightRatio);
                        }
                    }

                    return lightPowers;
                }

                /// <summary>
                /// Lit fill color for solid fills, black masking color otherwise, one color per
                /// power.
                /// </summary>
                private Color[] GetLightmapColors(Backdrop fillStyle, float[] powers)
                {
                    Color[] lightmapMasking = new Color[powers.Length];

                    for (int i = 0; i < powers.Length; ++i)
                    {
                        if (fillStyle.Style == BackdropStyle.Solid)
                        {
                            lightmapMasking[i] = LightCalculator.GetSpotlitColor(fillStyle.Color, powers[i]);
                        }
                        else
                        {
                            lightmapMasking[i] = LightCalculator.GetLightMaskingColor(powers[i]);
                        }
                    }

                    return lightmapMasking;
                }

                /// <summary>
                /// Signed distance of each point from the first, measured along the unit direction
                /// to the last. Points (0, 0), (1, 1) and (4, 0) give 0, 1 and 4.
                /// </summary>
                private double[] GetProjections(PointF[] points)
                {
                    int count = points.Length;
                    double[] projections = new double[count];
                    Vector2d start = (Vector2d)points[count - 1] - (Vector2d)points[0];
                    start /= (double)start.Length;

                    for (int i = 0; i < count; i++)
                    {
                        Vector2d vi = (Vector2d)points[i] - (Vector2d)points[0];
                        projections[i] = Device2d.GetProjectionLength(start, vi);
                    }

                    return projections;
                }

                /// <summary>
                /// Fills the strip between frontLine and backLine with a linear gradient from the
                /// run's light colors. The brush is fitted to a rectangle as long as the run's 3D
                /// chord and as high as width. That rectangle lies on a plane through the first
                /// point, with the chord direction and -ortZ as axes.
                /// </summary>
                private void DrawLightmap(Device2d device, Backdrop fillStyle, PointF[] frontLine,
                    PointF[] backLine,
                    float width)
                {
                    var colors = this.GetLightmapColors(fillStyle, this.GetLightPowers(device));
                    var projections = this.GetProjections(frontLine);
                    Matrix3x2 brushTransform;
                    var segment = this.segmentPoints;
                    try
                    {
                        Vector3d v1 = this.render.o + this.render.ortX * segment[0].X +
                                      this.render.ortY * segment[0].Y;

                        Vector3d v2 = this.render.ortX * (segment[segment.Count - 1].X - segment[0].X) +
                                      this.render.ortY * (segment[segment.Count - 1].Y - segment[0].Y);

                        float angle = v2.Length;
                        v2 /= v2.Length;
                        Backdrop fillStyleClone = fillStyle.Clone() as Backdrop;
                        var rect = new RectangleF(0, 0, angle, width);
                        fillStyleClone.FitToRectangle(rect);
                        device.SetPlane(v1, v2, -this.render.ortZ);
                        brushTransform = device.CalculateBrushTransform(fillStyleClone);
                    }
                    finally
                    {
                        // The renderer's plane is restored even if the brush fitting throws.
                        device.SetPlane(this.render.o, this.render.ortX, this.render.ortY);
                    }

                    try
                    {
                        var blend = new BlendEx(colors.Length);
                        blend.Factors = Device2d.GetFactors(colors, out int first, out int last);

                        // Positions are the projections rescaled to run from 0 at the first point
                        // to 1 at the last.
                        double delta = projections[projections.Length - 1] - projections[0];
                        for (int i = 0; i < projections.Length; ++i)
                        {
                            blend.Positions[i] = (float)((projections[i] - projections[0]) / delta);
                        }

                        var fillPath = new PathEx();
                        fillPath.AddLines(frontLine);
                        fillPath.AddLines(backLine);
                        fillPath.CloseFigure();
                        var fillPathTansformed = fillPath.Clone() as PathEx;
                        fillPathTansformed.Transform(MatrixEx.Invert(brushTransform));
                        var rect = fillPathTansformed.GetBounds();

                        var fsd = new FillStyleDescriptor(colors[first], colors[last],
                            new PointF(rect.Left, rect.Top + rect.Height / 2),
                            new PointF(rect.Right, rect.Top + rect.Height / 2), blend,
                            brushTransform);
                        device.canvas.FillAndDrawPath(fsd, null, fillPath);


                        // The two end edges of the strip are stroked in the first and last light
                        // colors.
                        var lineA = new PointF[2] { frontLine[0], backLine[backLine.Length - 1] };
                        var lineB = new PointF[2] { frontLine[frontLine.Length - 1], backLine[0] };

                        device.canvas.DrawPolyline(new Line(colors[0]), lineA, false, false);
                        device.canvas.DrawPolyline(new Line(colors[colors.Length - 1]), lineB, false, false);

                    }
                    catch { }
                }

                /// <summary>
                /// Draws the strip in three layers: the back edge, then the fill or light map, then
                /// the front edge on top. The point list is turned into an array once and stored
                /// back.
                /// </summary>
                public void Draw(Device2d device, Line lineStyle, Backdrop fillStyle, float width)
                {
                    var array = this.segmentPoints as PointF[];
                    if (array == null)
                    {
                        array = ((List<PointF>)this.segmentPoints).ToArray();
                    }
                    this.segmentPoints = array;

                    PointF[] frontLine, backLine;

                    try
                    {
                        // frontLine is the run on the plane. backLine is the same run on a plane
                        // moved back by width along -ortZ, reversed so that front followed by back
                        // traces the strip outline.
                        device.SetPlane(this.render.o, this.render.ortX, this.render.ortY);
                        frontLine = device.TransformPoints(array);

                        device.SetPlane(this.render.o - this.render.ortZ * width, this.render.ortX,
                            this.render.ortY);
                        backLine = device.TransformPoints(array);
                        Array.Reverse(backLine);
                    }
                    finally
                    {
                        device.SetPlane(this.render.o, this.render.ortX, this.render.ortY);
                    }


                    device.DrawPolylineImplementation(lineStyle, backLine, false, false);
                    if (device.DirectionalLightRatio > 0.0 && fillStyle != null)
                    {
                        this.DrawLightmap(device, fillStyle, frontLine, backLine, width);
                    }
                    else
                    {
                        PathEx gp = new PathEx();
                        gp.AddLines(frontLine);
                        gp.AddLines(backLine);
                        gp.CloseFigure();
                        device.DrawGraphicsPathImplementation(null, fillStyle, gp);
                    }

                    device.DrawPolylineImplementation(lineStyle, frontLine, false, false);
                }
            }

            #region Nested Comparer

            /// <summary>
            /// Orders segments by the horizontal distance of their center from the observer's X,
            /// farthest first, since Compare returns the sign of the second distance minus the
            /// first. In a left-hand world the observer's X and Y are swapped before use.
            /// </summary>
            internal sealed class Comparer : IComparer
            {
                private readonly Vector3d observer;

                public Comparer(DrawingDevice device)
                {
                    this.observer = device.GetObserverPoint();
                    if (device.IsLeftHandWorld)
                    {
                        float tmp = this.observer.X;
                        this.observer.X = this.observer.Y;
                        this.observer.Y = tmp;
                    }
                }

                public int Compare(object x, object y)
                {
                    if (x == y)
                    {
                        return 0;
                    }

                    SplineSegment seg1 = (SplineSegment)x;
                    SplineSegment seg2 = (SplineSegment)y;

                    double deltaX = Math.Abs(this.observer.X - seg1.Center.X);
                    return Math.Sign(Math.Abs(this.observer.X - seg2.Center.X) - deltaX);
                }
            }

            #endregion

            #endregion
        }

        #region Nested SectorRenderer

        /// <summary>
        /// Draws all pie sectors of one pass in depth order: lids, back wall pieces, front wall
        /// pieces, and the end faces in between.
        /// </summary>
        private sealed class SectorRenderer
        {
            private enum SectorElement
            {
                TopLid, BottomLid, OuterSide, InnerSide, StartSide, EndSide
            }

            private Device2d device;

            private SectorRenderer()
            {
            }

            public SectorRenderer(Device2d device)
            {
                this.device = device;
            }

            /// <summary>
            /// Draws one lid per sector. Whether the plane faces the observer, XOR isVisible,
            /// chooses between the bottom lid at the base and the top lid at Height. With the plane
            /// facing the observer, the pass with isVisible false draws bottom lids and the pass
            /// with true draws top lids.
            /// </summary>
            private void DrawLids(ICollection polygons, bool isVisible)
            {
                using (var state = new StateKeeper(device))
                {
                    Vector3d ortX = device.LastPlaneOx;
                    Vector3d ortY = device.LastPlaneOy;
                    Vector3d ortZ = device.LastPlaneOz;

                    bool topLigthed = device.IsPlaneOrientedToObserver(device.LastPlaneOrigin, ortX, ortY);
                    topLigthed ^= isVisible;

                    foreach (PolarPolygon polygonTemp in polygons)
                    {
                        var polygon = polygonTemp.Tag as SectorData2d;
                        if (polygon != null)
                        {
                            Sector3d sector = polygon.Sector;
                            // Sectors with a mouse handler are drawn inside a registered draw, so
                            // the image map gets their lid's area.
                            if (sector.MouseHandler != null)
                            {
                                device.RegisteredDrawStart();
                            }

                            Backdrop sectorLid;
                            if (topLigthed)
                            {
                                device.SetPlane(polygon.Center3d, ortX, ortY);
                                sectorLid = GetFillStyle(SectorElement.BottomLid, sector.FillStyle);
                            }
                            else
                            {
                                device.SetPlane(polygon.Center3d + ortZ * sector.Height, ortX, ortY);
                                sectorLid = GetFillStyle(SectorElement.TopLid, sector.FillStyle);
                            }

                            RectangleF outer = sector.OuterBounds;
                            RectangleF inner = sector.InnerBounds;

                            // The plane has been moved to the sector's center, so the lid is drawn
                            // around (0, 0) with the polygon's normalized angles.
                            device.DrawSectorInternal(sector.LineStyle, sectorLid, new PointF(0, 0),
                                inner.Width / 2, inner.Height / 2, outer.Width / 2, outer.Height / 2,
                                (float)polygonTemp.StartAngle, (float)polygonTemp.SweepAngle);

                            if (sector.MouseHandler != null)
                            {
                                device.RegisteredDrawEnd(sector.MouseHandler, sector.ItemIndex);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Draws one wall piece with its end faces and its inner wall, in an order set by
            /// isBack. Back pieces draw the outer wall, then the end faces, then the inner wall;
            /// front pieces use the reverse order.
            /// </summary>
            private void DrawSectorSegment(PolarPolygon polygon, double phi1, double phi2, bool isBack)
            {
                var polyMask = polygon.Tag as SectorData2d;
                if (polyMask == null)
                {
                    return;
                }

                // The end face whose reduced angle lies nearer the middle of [phi1, phi2] gets
                // index 0 and is drawn first; for front pieces the indices are swapped.
                double middle = (phi1 + phi2) / 2;
                double startAngle = Comparer.ReduceAngle(phi1, phi2, polygon.StartAngle);
                double endAngle = Comparer.ReduceAngle(phi1, phi2, polygon.EndAngle);

                int start, end;
                if (Math.Abs(startAngle - middle) < Math.Abs(endAngle - middle))
                {
                    start = 0;
                    end = 1;
                }
                else
                {
                    start = 1;
                    end = 0;
                }

                int backFaceOrder, exterior, interior;
                if (isBack)
                {
                    backFaceOrder = 0;
                    exterior = 1;
                    interior = 2;
                }
                else
                {
                    interior = 0;
                    exterior = 1;
                    backFaceOrder = 2;
                    start = (start + 1) % 2;
                    end = (end + 1) % 2;
                }

                if (polyMask.Sector.MouseHandler != null)
                {
                    device.RegisteredDrawStart();
                }

                for (int n = 0; n < 3; n++)
                {
                    if (n == backFaceOrder)
                    {
                        device.DrawPolarPolygonSpotlit(polyMask.Sector.LineStyle, polyMask.Sector.FillStyle,
                            polygon, device.DrawPolarPolygonImplementation, device.DrawPolarPolygonLightmap);
                    }

                    if (n == exterior)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            // An end face is drawn only where the piece starts or ends at the
                            // sector's own start or end angle, within 1e-5 rad and modulo a full
                            // turn. The cuts made at the silhouette therefore get no face.
                            if (i == start && (Math.Abs((polygon.StartAngle - polyMask.Sector.StartAngle) %
                                                        (2.0 * Math.PI)) < 1e-5))
                            {
                                this.DrawPolarPlane(polyMask.Sector, SectorElement.StartSide);
                            }

                            if (i == end)
                            {
                                double a = polyMask.Sector.StartAngle + polyMask.Sector.SweepAngle;

                                if (Math.Abs((polygon.EndAngle - a) % (2.0 * Math.PI)) < 1e-5)
                                {
                                    this.DrawPolarPlane(polyMask.Sector, SectorElement.EndSide);
                                }
                            }
                        }
                    }

                    if (n == interior)
                    {
                        RectangleF inner = polyMask.Sector.InnerBounds;
                        // Rings with inner bounds also get an inner wall, marked with an inward
                        // normal for lighting.
                        if (inner != RectangleF.Empty)
                        {
                            PolarPolygon p = new PolarPolygon(polygon, inner);
                            p.IsOuterNormal = false;
                            this.device.DrawPolarPolygonSpotlit(polyMask.Sector.LineStyle, polyMask.Sector.FillStyle, p,
                                device.DrawPolarPolygonImplementation, device.DrawPolarPolygonLightmap);
                        }
                    }
                }

                if (polyMask.Sector.MouseHandler != null)
                {
                    device.RegisteredDrawEnd(polyMask.Sector.MouseHandler, polyMask.Sector.ItemIndex);
                }
            }

            /// <summary>
            /// Draws the flat radial face at the sector's start or end angle, from the inner to the
            /// outer radius and from the base up to Height. It lies on a plane through the sector
            /// center spanned by the radial direction and ortZ.
            /// </summary>
            private void DrawPolarPlane(Sector3d sector, SectorRenderer.SectorElement element)
            {
                double polarAngle;
                if (element == SectorElement.StartSide)
                {
                    polarAngle = sector.StartAngle;
                }
                else
                {
                    polarAngle = sector.StartAngle + sector.SweepAngle;
                }

                // Points on the inner and outer ellipse at the face angle. For circles of radius r
                // their lengths are simply r; for ellipses they vary with the angle.
                Vector2d innerBounds = new Vector2d(sector.InnerBounds.Width / 2 * (float)Math.Cos(polarAngle),
                    sector.InnerBounds.Height / 2 * (float)Math.Sin(polarAngle));
                Vector2d outerBounds = new Vector2d(sector.OuterBounds.Width / 2 * (float)Math.Cos(polarAngle),
                    sector.OuterBounds.Height / 2 * (float)Math.Sin(polarAngle));

                Vector3d ortX = device.LastPlaneOx;
                Vector3d ortY = device.LastPlaneOy;
                Vector3d ortZ = device.LastPlaneOz;

                Vector3d vi = ortX * outerBounds.X + ortY * outerBounds.Y;
                vi /= vi.Length;

                float innerLength = innerBounds.Length;
                float outerLength = outerBounds.Length;

                using (var state = new StateKeeper(device))
                {
                    Vector3d origin = device.LastPlaneOrigin + ortX * sector.Center.X +
                                      ortY * sector.Center.Y;
                    PointF[] points;
                    if (element == SectorElement.StartSide)
                    {
                        points = new PointF[4]
                        {
                            new PointF(innerLength, 0),
                            new PointF(outerLength, 0),
                            new PointF(outerLength, sector.Height),
                            new PointF(innerLength, sector.Height)
                        };
                        // Start face: radial axis first. The end face below swaps the axes and
                        // transposes the points, covering the same rectangle with the opposite
                        // orientation.
                        device.SetPlane(origin, vi, ortZ);
                    }
                    else
                    {
                        points = new PointF[4]
                        {
                            new PointF(0, innerLength),
                            new PointF(sector.Height, innerLength),
                            new PointF(sector.Height, outerLength),
                            new PointF(0, outerLength)
                        };
                        device.SetPlane(origin, ortZ, vi);
                    }

                    // Gradient fills become flat colors per element (see GetFillStyle) before
                    // being fitted to the face.
                    Backdrop fillStyle = GetFillStyle(element, sector.FillStyle);

                    fillStyle.FitToRectangle(points);
                    device.DrawPolygonInternal(sector.LineStyle, fillStyle, points);
                }
            }

            /// <summary>
            /// Pie drawing order: the hidden lids, back parts sorted far to near, front parts
            /// sorted near to far and then reversed, and the visible lids. The silhouette angles of
            /// the first polygon are used for all of them, so every sector must share the same
            /// plane and axis. Nothing is drawn if every sector was skipped as invisible.
            /// </summary>
            public void DrawSectors(ICollection sectors)
            {
                if (sectors.Count == 0)
                {
                    return;
                }

                using (var state = new StateKeeper(device))
                {
                    ArrayList polarPolygons = this.PrepareSectors(sectors);
                    if (polarPolygons.Count == 0)
                    {
                        return;
                    }

                    ArrayList frontPolarPolygons = new ArrayList();
                    ArrayList backPolarPolygons = new ArrayList();

                    foreach (PolarPolygon polygon in polarPolygons)
                    {
                        // Every sector is cut at its own silhouette angles.
                        device.TransformPolarPolygon(polygon, frontPolarPolygons, backPolarPolygons);
                    }

                    double phi1, phi2;
                    ((PolarPolygon)polarPolygons[0]).GetSecantAngles(device, out phi1, out phi2);

                    // Back pieces are ranked within [phi1, phi2] and front pieces within [phi2,
                    // phi1 + 2π], each by distance from the middle of its range.
                    Comparer c = new Comparer(phi1, phi2);
                    Comparer c2 = new Comparer(phi2, phi1 + Math.PI * 2);
                    backPolarPolygons.Sort(c);
                    frontPolarPolygons.Sort(c2);
                    frontPolarPolygons.Reverse();

                    this.DrawLids(polarPolygons, false);

                    foreach (PolarPolygon polygon in backPolarPolygons)
                    {
                        this.DrawSectorSegment(polygon, phi1, phi2, true);
                    }

                    foreach (PolarPolygon polygon in frontPolarPolygons)
                    {
                        this.DrawSectorSegment(polygon, phi2, phi1 + Math.PI * 2, false);
                    }

                    this.DrawLids(polarPolygons, true);
                }
            }

            /// <summary>
            /// Per-sector data carried in PolarPolygon.Tag, so pieces cut from the same sector
            /// still lead back to it and to its 3D center.
            /// </summary>
            private sealed class SectorData2d
            {
                private Sector3d sector;
                public Vector3d Center3d;

                public Sector3d Sector
                {
                    get { return this.sector; }
                }

                public SectorData2d(Sector3d sector)
                {
                    this.sector = sector;
                }
            }

            /// <summary>
            /// Creates one full-height cylinder wall per sector with a visible fill; its Tag links
            /// back to the sector.
            /// </summary>
            private ArrayList PrepareSectors(ICollection sectors)
            {
                ArrayList polarPolygons = new ArrayList();

                Vector3d ortX = device.LastPlaneOx;
                Vector3d ortY = device.LastPlaneOy;
                Vector3d basisVector;

                foreach (Sector3d sector in sectors)
                {
                    if (sector.FillStyle.IsInvisible)
                    {
                        continue;
                    }

                    basisVector = device.LastPlaneOrigin + ortX * sector.Center.X + ortY * sector.Center.Y;

                    SectorData2d sector2d = new SectorData2d(sector);
                    sector2d.Center3d = basisVector;

                    PolarPolygon polygon = new PolarPolygon(sector.Center, sector.OuterBounds, sector.Height, 1.0f, sector.StartAngle,
                        sector.StartAngle + sector.SweepAngle);
                    polygon.Tag = sector2d;

                    polarPolygons.Add(polygon);
                }

                return polarPolygons;
            }

            /// <summary>
            /// Lids and faces cannot carry a gradient, so a gradient fill becomes a flat Backdrop:
            /// with TopBottom the top lid takes Color2, and everything else takes Color.
            /// Non-gradient fills are returned as the same object.
            /// </summary>
            private static Backdrop GetFillStyle(SectorElement element, Backdrop fillStyle)
            {
                if (fillStyle.Style == BackdropStyle.Gradient)
                {
                    if (fillStyle.Gradient == GradientType.TopBottom)
                    {
                        switch (element)
                        {
                            case SectorElement.TopLid:
                                return new Backdrop(fillStyle.Color2, fillStyle.Alpha);
                            case SectorElement.BottomLid:
                            case SectorElement.StartSide:
                                return new Backdrop(fillStyle.Color, fillStyle.Alpha);
                        }
                    }

                    return new Backdrop(fillStyle.Color, fillStyle.Alpha);
                }

                return fillStyle;
            }

            #region Nested Comparer class

            /// <summary>
            /// Ranks wall pieces by how close either end lies to the middle of a silhouette range;
            /// smaller distances sort first.
            /// </summary>
            private class Comparer : IComparer
            {
                private double phi1, phi2, centralAngle;

                public Comparer(double phi1, double phi2)
                {
                    this.phi1 = phi1;
                    this.phi2 = phi2;
                    centralAngle = (phi1 + phi2) / 2;
                }

                /// <summary>
                /// Brings an angle below startAngle, or above endStart, back by whole turns
                /// relative to startAngle. With startAngle 1 and endStart 3, 0.5 becomes 1 - 0.5 +
                /// 2π (about 6.78) and 8 becomes 1 + (7 mod 2π) (about 1.72). Angles inside [1, 3]
                /// are returned unchanged.
                /// </summary>
                public static double ReduceAngle(double startAngle, double endStart, double angle)
                {
                    if (angle < startAngle)
                    {
                        return (startAngle + ((angle - startAngle) % (2.0 * Math.PI)) +
                                (2.0 * Math.PI));
                    }

                    if (angle > endStart)
                    {
                        return (startAngle + ((angle - startAngle) % (2.0 * Math.PI)));
                    }

                    return angle;
                }

                public int Compare(object x, object y)
                {
                    if (x == y)
                    {
                        return 0;
                    }

                    PolarPolygon seg1 = x as PolarPolygon;
                    PolarPolygon seg2 = y as PolarPolygon;

                    double phi1Start = ReduceAngle(phi1, phi2, seg1.StartAngle);
                    double phi2Start = ReduceAngle(phi1, phi2, seg2.StartAngle);

                    double phi1End = ReduceAngle(phi1, phi2, seg1.EndAngle);
                    double phi2End = ReduceAngle(phi1, phi2, seg2.EndAngle);

                    // Ends are nudged 0.001 rad inward, so pieces sharing a boundary angle still
                    // compare unequal.
                    double l1 = Math.Min(
                        Math.Abs((phi1Start + 0.001) - centralAngle),
                        Math.Abs((phi1End - 0.001) - centralAngle)
                    );

                    double l2 = Math.Min(
                        Math.Abs((phi2Start + 0.001) - centralAngle),
                        Math.Abs((phi2End - 0.001) - centralAngle)
                    );

                    if (l1 < l2)
                    {
                        return -1;
                    }

                    if (l1 > l2)
                    {
                        return 1;
                    }

                    return 0;
                }
            }

            #endregion
        }

        /// <summary>
        /// One piece of an elliptical wall: a cylinder when TopRadiusFactor is 1, a cone or frustum
        /// otherwise. It has base radii Rx and Ry, a Height, and start and end angles in radians.
        /// </summary>
        private sealed class PolarPolygon
        {
            private PointF center;
            private float rx, ry;
            private float height, topRadiusFactor;
            private double startAngle, endAngle;
            private object tag;

            public PointF Center
            {
                get { return center; }
            }

            public float Rx
            {
                get { return rx; }
            }

            public float Ry
            {
                get { return ry; }
            }

            public float Height
            {
                get { return height; }
            }

            public float TopRadiusFactor
            {
                get { return topRadiusFactor; }
            }

            /// <summary>
            ///Start angle of the polygon. This field contains the angle in range [0, 2 * PI)
            /// </summary>
            public double StartAngle
            {
                get { return startAngle; }
            }

            /// <summary>
            ///End angle of the polygon. This field contains the angle in range [StartAngle, StartAngle + 2 * PI]
            /// </summary>
            public double EndAngle
            {
                get { return endAngle; }
            }

            public double SweepAngle
            {
                get { return endAngle - startAngle; }
            }

            public object Tag
            {
                get { return tag; }
                set { tag = value; }
            }

            public bool IsOuterNormal
            {
                get => isOuterNormal;
                set => isOuterNormal = value;
            }

            /// <summary>
            /// True for outer walls; inner walls set it to false so CalcRadialLight flips their
            /// normals.
            /// </summary>
            private bool isOuterNormal = true;

            /// <summary>
            /// The sweep is |end - start| capped at one turn, and end is placed that far after the
            /// reduced start. Start -1 and end 2 give a sweep of 3, a start of about 5.28 and an
            /// end of about 8.28; a reversed pair gives the same positive sweep.
            /// </summary>
            public PolarPolygon(PointF center, float Rx, float Ry, float height, float topRadiusFactor,
                double startAngle, double endAngle, object tag)
            {
                this.center = center;
                this.rx = Rx;
                this.ry = Ry;
                this.height = height;
                this.topRadiusFactor = topRadiusFactor;
                this.tag = tag;

                double rangeAngle = Math.Abs(endAngle - startAngle);
                if (rangeAngle > Math.PI * 2)
                {
                    rangeAngle = Math.PI * 2;
                }

                this.startAngle = startAngle;
                this.startAngle %= 2 * Math.PI;
                if (this.startAngle < 0)
                {
                    this.startAngle += 2 * Math.PI;
                }

                this.endAngle = this.startAngle + rangeAngle;
            }

            public PolarPolygon(PointF center, RectangleF bounds, float height, float topRadiusFactor,
                double startAngle, double endAngle) : this(center, bounds.Width / 2, bounds.Height / 2,
                                                           height, topRadiusFactor,
                                                           startAngle, endAngle, null)
            {
            }

            public PolarPolygon(PolarPolygon polygon, double startAngle, double endAngle) : this(polygon.center,
                polygon.rx, polygon.ry,
                polygon.height, polygon.topRadiusFactor,
                startAngle, endAngle, polygon.tag)
            {
            }

            /// <summary>
            /// Same angles and height with new radii taken from bounds; used for the inner wall.
            /// </summary>
            public PolarPolygon(PolarPolygon polygon, RectangleF bounds) : this(polygon.center, bounds,
                polygon.height,
                polygon.topRadiusFactor,
                polygon.startAngle, polygon.endAngle)
            {
            }


            /// <summary>
            /// Silhouette angles of a cylinder wall: the two base angles φ where c * sin φ + i *
            /// cos φ + r = 0. c, i and r are built from the plane-to-projection matrix and the
            /// projected axis direction (dx, dy); the orthogonal form has r = 0. phi1 is then made
            /// the start of the visible side and shifted below π.
            /// </summary>
            public static void CalculateSecantAngleCylinder(Vector3d center, Vector3d top, float rx,
                float ry, Device2d device, out double phi1, out double phi2)
            {
                Matrix3d ptm = device.Planificator;
                Matrix3d gdi = device.Transform3d;
                Matrix3d pgdi = ptm * gdi;

                var centerTransform = center * gdi;
                var topTransform = top * gdi;

                double dx = topTransform.X - centerTransform.X;
                double dy = topTransform.Y - centerTransform.Y;

                double c = 0;
                double i = 0;
                double r = 0;
                if (device.Projection == ProjectionType.Orthogonal)
                {
                    c = rx * (dy * pgdi.M11 - dx * pgdi.M12);
                    i = ry * (dx * pgdi.M22 - dy * pgdi.M21);
                    r = 0;
                }
                else
                {
                    c = rx * (dx * (pgdi.M42 * pgdi.M14 - pgdi.M12 * pgdi.M44) +
                              dy * (pgdi.M11 * pgdi.M44 - pgdi.M41 * pgdi.M14) +
                              center.Z *
                              (dx * (pgdi.M32 * pgdi.M14 - pgdi.M12 * pgdi.M34) +
                               dy * (pgdi.M11 * pgdi.M34 - pgdi.M31 * pgdi.M14)));
                    i = ry * (dx * (pgdi.M22 * pgdi.M44 - pgdi.M42 * pgdi.M24) +
                              dy * (pgdi.M41 * pgdi.M24 - pgdi.M21 * pgdi.M44) +
                              center.Z *
                              (dx * (pgdi.M22 * pgdi.M34 - pgdi.M32 * pgdi.M24) +
                               dy * (pgdi.M31 * pgdi.M24 - pgdi.M21 * pgdi.M34)));
                    r = rx * ry * (dx * (pgdi.M22 * pgdi.M14 - pgdi.M12 * pgdi.M24) +
                                   dy * (pgdi.M11 * pgdi.M24 - pgdi.M21 * pgdi.M14));
                }

                double root = Math.Sqrt(c * c + i * i);

                // A near-zero coefficient pair gives no usable solution, so the split falls at 0
                // and π.
                if (root <= AngleTolerance)
                {
                    phi1 = 0;
                    phi2 = Math.PI;
                    return;
                }

                double sin = Math.Asin(-r / root);
                double asin = Math.Asin(i / root);

                // The sign of c picks the branch of the arcsine solution. With c >= 0, phi1 = s -
                // a and phi2 = π - s - a, where s = asin(-r / root) and a = asin(i / root).
                if (c >= 0.0f)
                {
                    phi1 = sin - asin;
                    phi2 = Math.PI - sin - asin;
                }
                else
                {
                    phi1 = asin - sin;
                    phi2 = sin + asin + Math.PI;
                }

                Vector3d alpha = device.LastPlaneOx * (float)(rx * Math.Cos(phi1)) +
                                 device.LastPlaneOy * (float)(ry * Math.Sin(phi1));
                Vector3d middle = top - center;
                // If the wall at phi1 does not face the observer, the roots are swapped, and phi2
                // is raised by a turn if needed so that phi1 < phi2.
                bool isFirstRootVisible = device.IsPlaneOrientedToObserver(center, alpha, middle);

                if (!isFirstRootVisible)
                {
                    double tempPhi = phi1;
                    phi1 = phi2;
                    phi2 = tempPhi;

                    if (phi2 < phi1)
                    {
                        phi2 += Math.PI * 2;
                    }
                }

                // phi1 is reduced modulo a turn and moved below π; phi2 moves with it, so their
                // difference is kept.
                phi1 = phi1 % (Math.PI * 2);

                if (phi1 >= Math.PI)
                {
                    phi1 -= Math.PI * 2;
                    phi2 -= Math.PI * 2;
                }
            }

            /// <summary>
            /// Silhouette angles of a cone wall, from the same kind of equation as the cylinder, c
            /// * sin φ + q * cos φ + r = 0, with coefficients that include the projected apex.
            /// </summary>
            public static void CalculateSecantAngleCone(Vector3d center, Vector3d top, float rx,
                float ry, Device2d device, out double phi1, out double phi2)
            {
                Matrix3d p = device.Planificator;
                Matrix3d t = device.Transform3d;
                Matrix3d gdi = p * t;

                var topTransform = top * t;

                double x = topTransform.X, y = topTransform.Y;
                double a = gdi.M11, b = gdi.M12, d = gdi.M14;
                double e = gdi.M21, f = gdi.M22, h = gdi.M24;
                double i = gdi.M31, j = gdi.M32, l = gdi.M34;
                double n = gdi.M41, m = gdi.M42, o = gdi.M44;

                double c, q, r;
                if (device.Projection == ProjectionType.Orthogonal)
                {
                    c = rx * (x * b - y * a - n * b + m * a + center.Z * (j * a - i * b));
                    q = ry * (y * e - x * f + n * f - m * e + center.Z * (i * f - j * e));
                    r = rx * ry * (f * a - e * b);
                }
                else
                {
                    c = rx * (x * (b * o - d * m) - y * (a * o - d * n) - n * b + m * a +
                              center.Z * (x * (l * b - j * d) - y * (l * a - i * d) - i * b + j * a));
                    q = ry * (x * (m * h - f * o) - y * (n * h - e * o) + n * f - m * e +
                              center.Z * (x * (j * h - l * f) - y * (i * h - l * e) + i * f - j * e));
                    r = rx * ry *
                        (f * a - e * b - x * (f * d - h * b) - y * (h * a - e * d));
                }

                double root = Math.Sqrt(c * c + q * q);

                // A ratio beyond ±1 has no real arcsine, so the whole wall is treated as one span
                // from 0 to 2π.
                if ((Math.Abs(r / root) > 1.0f) || (Math.Abs(q / root) > 1.0))
                {
                    phi1 = 0;
                    phi2 = 2 * Math.PI;
                    return;
                }

                double sin = Math.Asin(-r / root);
                double asin = Math.Asin(q / root);
                // Here handedness, not the sign of c, picks the branch.
                if (!device.IsLeftHandWorld)
                {
                    phi1 = asin - sin;
                    phi2 = sin + asin + Math.PI;
                }
                else
                {
                    phi1 = sin - asin;
                    phi2 = Math.PI - sin - asin;
                }
            }

            /// <summary>
            /// Chooses the silhouette solver by comparing the projected top and base radii along
            /// ortX. An exact factor of 1, or equal lengths, use the cylinder. A smaller top uses
            /// the cone with its apex above; a larger top uses an inverted cone with its apex below
            /// the base.
            /// </summary>
            public void GetSecantAngles(Device2d device, out double phi1, out double phi2)
            {
                Vector3d origin = device.LastPlaneOrigin + device.LastPlaneOx * center.X +
                                  device.LastPlaneOy * center.Y;
                Vector3d pointOx = origin + device.LastPlaneOx * rx;
                Vector3d top = device.LastPlaneOrigin + device.LastPlaneOx * center.X +
                               device.LastPlaneOy * center.Y + device.LastPlaneOz * height;
                Vector3d topOx = top + device.LastPlaneOx * rx * topRadiusFactor;

                pointOx = pointOx * device.Transform3d - origin * device.Transform3d;
                topOx = topOx * device.Transform3d - top * device.Transform3d;

                pointOx.Z = 0.0f;
                topOx.Z = 0.0f;

                float length1, length2, ratio;
                length1 = pointOx.Length;
                length2 = topOx.Length;
                ratio = length2 / length1;

                if (topRadiusFactor == 1.0f)
                {
                    CalculateSecantAngleCylinder(origin, top, rx, ry, device, out phi1, out phi2);
                }
                else if (ratio < 1.0f)
                {
                    // Apex height for a narrowing wall: height 10 with factor 0.5 puts the apex at
                    // 20.
                    float hz = height / (1.0f - topRadiusFactor);
                    top = device.LastPlaneOrigin + device.LastPlaneOx * center.X + device.LastPlaneOy *
                          center.Y +
                          device.LastPlaneOz * hz;

                    CalculateSecantAngleCone(origin, top, rx, ry, device, out phi1, out phi2);
                }
                else if (ratio > 1.0f)
                {
                    // For a widening wall the apex lies below. Height 10 with factor 2 gives hz =
                    // 20 measured down from the top, that is 10 below the base. Base and apex swap
                    // roles, so handedness is inverted for the call and restored afterwards.
                    float hz = height * topRadiusFactor / (topRadiusFactor - 1);
                    origin = top;
                    top = origin - device.LastPlaneOz * hz;
                    bool tempMirrored = device.IsLeftHandWorld;
                    device.IsLeftHandWorld = device.IsLeftHandWorld ? false : true;

                    CalculateSecantAngleCone(origin, top, rx, ry, device, out phi1, out phi2);

                    device.IsLeftHandWorld = tempMirrored;
                }
                else
                {
                    CalculateSecantAngleCylinder(origin, top, rx, ry, device, out phi1, out phi2);
                }
            }

            /// <summary>
            /// Wall outline in canvas coordinates, closed into one figure: the base arc forward,
            /// then the top arc reversed. The top arc is scaled by TopRadiusFactor on a plane
            /// raised by Height; when the factor is 0 or less, the apex point is used instead.
            /// </summary>
            public PathEx ToGraphicsPath(Device2d device)
            {
                PathEx gp = new PathEx();

                Matrix3x2 m = new Matrix3x2(
                    1.0f, 0.0f,
                    0.0f, 1.0f,
                    center.X, center.Y);

                // Converts the parametric angles to the polar angles of the points (rx cos θ, ry
                // sin θ) for AddArc; rx = 2, ry = 1 and θ = 45° give about 26.57°. Both are moved
                // into [0, 2π), and the end is raised by a turn if it falls before the start.
                double startPhaseAngle = Math.Atan2(ry * Math.Sin(startAngle), rx * Math.Cos(startAngle));
                double endPhaseAngle = Math.Atan2(ry * Math.Sin(endAngle), rx * Math.Cos(endAngle));

                if (startPhaseAngle < 0)
                {
                    startPhaseAngle += 2.0 * Math.PI;
                }

                if (endPhaseAngle < 0)
                {
                    endPhaseAngle += 2.0 * Math.PI;
                }

                if (endPhaseAngle < startPhaseAngle)
                {
                    endPhaseAngle += 2.0 * Math.PI;
                }

                PathEx outerArc = new PathEx();
                RectangleF outerRect = new RectangleF(-rx, -ry, 2 * rx, 2 * ry);
                outerArc.AddArc(outerRect.Left, outerRect.Top, outerRect.Width, outerRect.Height,
                    (float)(startPhaseAngle * Radian), (float)((endPhaseAngle - startPhaseAngle) * Radian));
                outerArc.Transform(m);
                var innerPoints = device.TransformPoints(outerArc.PathPoints.ToPoints());

                outerArc = new PathEx();
                outerArc.AddBeziers(innerPoints);
                gp.AddPath(outerArc, false);

                using (new StateKeeper(device))
                {
                    // The top arc is built on a plane lifted by height, and the StateKeeper scope
                    // covers this move.
                    device.SetPlane(device.LastPlaneOrigin + device.LastPlaneOz * height, device.LastPlaneOx, device.LastPlaneOy);

                    if (topRadiusFactor > 0.0f)
                    {
                        float topx = rx * topRadiusFactor;
                        float topy = ry * topRadiusFactor;
                        RectangleF topRect = new RectangleF(-topx, -topy, 2 * topx, 2 * topy);

                        PathEx innerArc = new PathEx();

                        innerArc.AddArc(topRect.Left, topRect.Top, topRect.Width, topRect.Height,
                            (float)(startPhaseAngle * Radian), (float)((endPhaseAngle - startPhaseAngle) * Radian));
                        innerArc.Transform(m);
                        innerPoints = device.TransformPoints(innerArc.PathPoints.ToPoints());
                        innerArc = new PathEx();
                        innerArc.AddBeziers(innerPoints);
                        innerArc.Reverse();
                        gp.AddPath(innerArc, true);
                    }
                    else
                    {
                        var p = new PointF[1] { new PointF(this.center.X, this.center.Y) };
                        p = device.TransformPoints(p);
                        gp.AddLines(p);
                    }
                }

                gp.CloseAllFigures();
                return gp;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// View and plane matrices kept together so SaveState and Restore can move them as one
        /// value. The boxed copy on the stack is not affected by later assignments to the device's
        /// fields.
        /// </summary>
        private struct StateHolder
        {
            public Vector3d Observer;
            public Matrix3d Planificator;
            public Matrix3d Transform3d;
            public Matrix3d Transform2d;
            public Matrix3d Transform3dFull;

            public Matrix3x2 TransformGdi;
        }
        #endregion
    }
}
