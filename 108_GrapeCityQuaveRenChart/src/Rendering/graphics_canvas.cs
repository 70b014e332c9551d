/*
 * Defines drawable chart items that a ChartRendererBase draws, together with the 2D (Vector2) and
 * 3D (Orientation2) vector math they use. Each item derives from RenderItem, whose Render method
 * wraps the subclass's DrawContent with optional mouse-handler registration. BackdropBox and
 * SpikeElement build faces and caps in 3D from the renderer's Origin, XAxis, YAxis and Normal.
 * Before each face they call SetCoordinates and then draw a flat shape, all inside a StateScope so
 * the renderer's coordinate state is scoped to the item. SplineCurve passes its points to
 * DrawStrokedPath, and ShapeElement only stores points, extent, line and backdrop for subclasses.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

using GrapeCity.QuaveRen.Chart.Drawing;


using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    #region Task classes

    /// <summary>
    /// Base for every drawable item; subclasses supply DrawContent and may override GetExtent, and
    /// callers draw through Render rather than DrawContent.
    /// </summary>
    internal abstract class RenderItem
    {
        private IMouseHandler mouseHandler;

        /// <summary>
        /// -1 is the value items built with the protected parameterless constructor keep until
        /// HitIndex is set.
        /// </summary>
        private int hitIndex = -1;

        protected abstract void DrawContent(ChartRendererBase renderer);

        /// <summary>
        /// Base extent is 0; SpikeElement overrides it with its bounds' bottom edge.
        /// </summary>
        public virtual float GetExtent()
        {
            return 0;
        }

        protected RenderItem()
        {
        }

        internal int HitIndex
        {
            get { return this.hitIndex; }
            set { this.hitIndex = value; }
        }

        internal IMouseHandler MouseHandler
        {
            get { return this.mouseHandler; }
            set { this.mouseHandler = value; }
        }

        /// <summary>
        /// Binds the item to a mouse handler and the hit index that will be registered with it.
        /// </summary>
        internal RenderItem(int id, IMouseHandler handler)
        {
            this.hitIndex = id;
            this.mouseHandler = handler;
        }

        /// <summary>
        /// Items with a mouse handler are bracketed: the renderer is flushed before drawing and the
        /// handler is registered with HitIndex only after DrawContent returns. Items without a
        /// handler skip both calls.
        /// </summary>
        internal virtual void Render(ChartRendererBase renderer)
        {
            if (this.MouseHandler != null)
                renderer.OnFlush();

            this.DrawContent(renderer);

            if (this.MouseHandler != null)
                renderer.RegisterMouseHandler(this.MouseHandler, this.HitIndex);
        }
    }
    #endregion

    #region Primitive Points
    /// <summary>
    /// Vector for 2D coordinates.
    /// </summary>
    internal struct Vector2
    {
        static readonly public Vector2 Zero = new Vector2(0f, 0f);
        /// <summary>
        /// Returns a unit vector rotated a quarter turn: (3,4) has length 5 and gives (-0.8, 0.6).
        /// A zero vector divides by a zero length, so its components come out as NaN.
        /// </summary>
        public static Vector2 Perpendicular(Vector2 vector)
        {
            float magnitude = vector.Length;
            return new Vector2(-vector.Y / magnitude, vector.X / magnitude);
        }

        // Multiplies with scalar:
        // K * Vx = K * [ x, y ] = [ K*x, K*y ]:
        public static Vector2 operator *(double scalar, Vector2 point)
        {
            return Multiply(scalar, point);
        }
        /// <summary>
        /// The scalar is applied in double precision and each product is cast back to float.
        /// </summary>
        static Vector2 Multiply(double scalar, Vector2 point)
        {
            return new Vector2((float)(scalar * point.X),
                          (float)(scalar * point.Y));
        }
        // Scalar-multiplies: VxV = x1 * x2 + y1 * y2:
        public static float operator *(Vector2 p1, Vector2 p2)
        {
            return Dot(p1, p2);
        }
        static float Dot(Vector2 p1, Vector2 p2)
        {
            return p1.X * p2.X + p1.Y * p2.Y;
        }

        /// <summary>
        /// Division multiplies by 1/scalar, so a zero scalar yields infinite or NaN components
        /// instead of throwing.
        /// </summary>
        public static Vector2 operator /(Vector2 point, double scalar)
        {
            return Multiply(1 / scalar, point);
        }

        // Vx + Vx:
        public static Vector2 operator +(Vector2 p1, Vector2 p2)
        {
            return Add(p1, p2);
        }

        static Vector2 Add(Vector2 p1, Vector2 p2)
        {
            return new Vector2(p1.X + p2.X,
                          p1.Y + p2.Y);
        }

        // Vx - Vx:
        public static Vector2 operator -(Vector2 p1, Vector2 p2)
        {
            return Subtract(p1, p2);
        }
        static Vector2 Subtract(Vector2 p1, Vector2 p2)
        {
            return new Vector2(p1.X - p2.X,
                          p1.Y - p2.Y);
        }

        // Vector's length:
        public float Length
        {
            get
            {
                return (float)Math.Sqrt(this.X * this.X +
                  this.Y * this.Y);
            }
        }

        // Operators:
        public static Vector2 operator !(Vector2 point)
        {
            return Perpendicular(point);
        }

        public static implicit operator System.Drawing.PointF(Vector2 p)
        {
            return ToPointF(p);
        }
        public static implicit operator Vector2(System.Drawing.PointF p)
        {
            return new Vector2(p);
        }

        float x;
        float y;

        // Access members
        public float X
        {
            get { return this.x; }
            set { this.x = value; }
        }
        public float Y
        {
            get { return this.y; }
            set { this.y = value; }
        }

        // Initializing constructor
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2(System.Drawing.PointF p)
        {
            this.x = p.X;
            this.y = p.Y;
        }

        /// <summary>
        /// Equality compares X and Y exactly as floats, with no tolerance.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is Vector2)
            {
                Vector2 p = (Vector2)o;
                return (this.X == p.X && this.Y == p.Y);
            }
            return base.Equals(o);
        }
        public static bool operator ==(Vector2 p1, Vector2 p2)
        {
            if (p1 == null)
                return (p2 == null);
            return p1.Equals(p2);
        }
        public static bool operator !=(Vector2 p1, Vector2 p2)
        {
            return !(p1 == p2);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static System.Drawing.PointF ToPointF(Vector2 point)
        {
            return new System.Drawing.PointF(point.X, point.Y);
        }
    }
    #endregion

    #region Vector

    /// <summary>
    /// Three-component vector with cross (^), dot (*), scaling and negation operators, used for 3D
    /// positions and directions on the renderer's axes.
    /// </summary>
    internal struct Orientation2
    {
        private float x;
        private float y;
        private float z;

        public float X
        {
            get { return this.x; }
            set { this.x = value; }
        }
        public float Y
        {
            get { return this.y; }
            set { this.y = value; }
        }
        public float Z
        {
            get { return this.z; }
            set { this.z = value; }
        }
        internal static readonly Orientation2 Zero = new Orientation2(0, 0, 0);
        /// <summary>
        /// Unit axes; OrtX ^ OrtY gives (0*0-0*1, 0*0-1*0, 1*1-0*0) = OrtZ.
        /// </summary>
        internal static readonly Orientation2 OrtX = new Orientation2(1, 0, 0);
        internal static readonly Orientation2 OrtY = new Orientation2(0, 1, 0);
        internal static readonly Orientation2 OrtZ = new Orientation2(0, 0, 1);

        public Orientation2(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float Length
        {
            get
            {
                return (float)System.Math.Sqrt(this.X * this.X +
                  this.Y * this.Y +
                  this.Z * this.Z);
            }
        }

        public override string ToString()
        {
            return String.Format("[ {0}, {1}, {2} ]", this.x,
              this.y,
              this.z);
        }
        /// <summary>
        /// Exact float comparison on all three components; any non-Orientation2 argument is
        /// unequal.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is Orientation2)
            {
                Orientation2 p = (Orientation2)o;
                return (this.X == p.X && this.Y == p.Y && this.Z == p.Z);
            }
            return false;
        }
        public static bool operator ==(Orientation2 p1, Orientation2 p2)
        {
            if (p1 == null)
                return (p2 == null);
            return p1.Equals(p2);
        }
        public static bool operator !=(Orientation2 p1, Orientation2 p2)
        {
            if (p1 == null)
                return (p2 != null);
            return !p1.Equals(p2);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Negation:
        public static Orientation2 operator -(Orientation2 point)
        {
            return Negate(point);
        }
        static Orientation2 Negate(Orientation2 point)
        {
            return new Orientation2(-point.X, -point.Y, -point.Z);
        }

        // Multiplies with scalar:
        // K * V = K * [ x, y, z ] = [ K*x, K*y, K*z ]:
        public static Orientation2 operator *(Orientation2 point, float scalar)
        {
            return Multiply(scalar, point);
        }
        static Orientation2 Multiply(float scalar, Orientation2 point)
        {
            return new Orientation2(scalar * point.X,
                          scalar * point.Y,
                          scalar * point.Z);
        }
        public static Orientation2 operator /(Orientation2 point, float scalar)
        {
            return Divide(point, scalar);
        }
        /// <summary>
        /// Divides by multiplying with 1f/scalar, so a zero scalar gives infinite or NaN
        /// components.
        /// </summary>
        static Orientation2 Divide(Orientation2 point, float scalar)
        {
            return point * (1f / scalar);
        }

        // Vx ^ Vx:
        public static Orientation2 operator ^(Orientation2 v1, Orientation2 v2)
        {
            return Cross(v1, v2);
        }
        /// <summary>
        /// Right-handed cross product, perpendicular to both inputs, with length equal to the area
        /// of the parallelogram they span.
        /// </summary>
        static Orientation2 Cross(Orientation2 v1, Orientation2 v2)
        {
            return new Orientation2(v1.Y * v2.Z - v1.Z * v2.Y,
                          v1.Z * v2.X - v1.X * v2.Z,
                          v1.X * v2.Y - v1.Y * v2.X);
        }

        // Vx * Vx:
        public static float operator *(Orientation2 v1, Orientation2 v2)
        {
            return Dot(v1, v2);
        }
        static float Dot(Orientation2 v1, Orientation2 v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        // Vx + Vx:
        public static Orientation2 operator +(Orientation2 v1, Orientation2 v2)
        {
            return Add(v1, v2);
        }

        static Orientation2 Add(Orientation2 v1, Orientation2 v2)
        {
            return new Orientation2(v1.X + v2.X,
                          v1.Y + v2.Y,
                          v1.Z + v2.Z);

        }

        // Vx - Vx:
        public static Orientation2 operator -(Orientation2 v1, Orientation2 v2)
        {
            return Subtract(v1, v2);
        }
        static Orientation2 Subtract(Orientation2 v1, Orientation2 v2)
        {
            return new Orientation2(v1.X - v2.X,
                          v1.Y - v2.Y,
                          v1.Z - v2.Z);
        }
    }
    #endregion

    #region Sides

    /// <summary>
    /// Draws a rectangle as a solid box of given thickness: six faces built from the renderer's
    /// axes, each drawn as a RectangleShape mapped onto the face.
    /// </summary>
    internal sealed class BackdropBox : RenderItem
    {
        /// <summary>
        /// Named face indexes; faces 2 and 4 are the two large faces spanned by the width and
        /// height edges and need no special gradient handling.
        /// </summary>
        private const int TOP_PLANE_IDX = 0;
        private const int BOTTOM_PLANE_IDX = 1;
        private const int RIGHT_PLANE_IDX = 3;
        private const int LEFT_PLANE_IDX = 5;

        private System.Drawing.RectangleF bounds;
        private Line line;
        private Backdrop backdrop;
        private float thickness;
        private float zOffset;

        public Backdrop Backdrop
        {
            get { return this.backdrop; }
            set { this.backdrop = value; }
        }

        public Line Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public System.Drawing.RectangleF Bounds
        {
            get { return this.bounds; }
            set { this.bounds = value; }
        }

        public float Thickness
        {
            get { return this.thickness; }
            set { this.thickness = value; }
        }

        public float ZOffset
        {
            get { return this.zOffset; }
            set { this.zOffset = value; }
        }

        public BackdropBox(Line l, Backdrop b, System.Drawing.RectangleF rect)
        {
            this.line = l;
            this.backdrop = b;
            this.bounds = rect;
        }
        /// <summary>
        /// Nothing is drawn when no backdrop is set.
        /// </summary>
        protected override void DrawContent(ChartRendererBase renderer)
        {
            if (this.backdrop == null)
                return;

            using (new ChartRendererBase.StateScope(renderer))
            {
                // Corner of the box: the bounds' position along the renderer's X and Y axes,
                // lifted by zOffset along Z.
                Orientation2 ort = renderer.Origin + renderer.XAxis*this.bounds.X + renderer.YAxis*this.bounds.Y + Orientation2.OrtZ*this.zOffset;
                Orientation2 rightVector = renderer.XAxis*this.bounds.Width;
                Orientation2 leftVector = renderer.YAxis*this.bounds.Height;

                // Thickness direction is the negated normal of the front face, scaled to length
                // thickness. With XAxis (1,0,0), YAxis (0,1,0), width 10, height 5 and thickness
                // 2, the cross product is (0,0,50), so downVector becomes (0,0,-50)*(2/50) =
                // (0,0,-2). Width and height must be non-zero, or the length is 0 and the scale is
                // undefined.
                Orientation2 downVector = -(rightVector ^ leftVector);
                downVector *= this.thickness/downVector.Length;

                // In mirrored mode the box extends to the other side of the front face.
                if (renderer.Mirrored)
                    downVector = -downVector;

                // Each face is a corner plus two edge vectors; the face whose index is 2 is the
                // front rectangle itself, and the face whose index is 4 is its copy offset by the
                // thickness with the width edge reversed.
                BackdropBox.PlaneQuad[] planes = new BackdropBox.PlaneQuad[ 6 ];
                planes[ BackdropBox.TOP_PLANE_IDX ] = new BackdropBox.PlaneQuad(ort + leftVector, rightVector, downVector);
                planes[ BackdropBox.BOTTOM_PLANE_IDX ] = new BackdropBox.PlaneQuad(ort + downVector, rightVector, -downVector);
                planes[ 2 ] = new BackdropBox.PlaneQuad(ort, rightVector, leftVector);
                planes[ BackdropBox.RIGHT_PLANE_IDX ] = new BackdropBox.PlaneQuad(ort + rightVector, downVector, leftVector);
                planes[ 4 ] = new BackdropBox.PlaneQuad(ort + rightVector + downVector, -rightVector, leftVector);
                planes[ BackdropBox.LEFT_PLANE_IDX ] = new BackdropBox.PlaneQuad(ort + downVector, -downVector, leftVector);

                bool blend = this.backdrop.HasTransparency;
                // Every face is drawn in a fixed 1000 x 1000 virtual square. Dividing the edges by
                // 1000 in SetCoordinates maps that square onto the face: an edge of (10,0,0)
                // becomes 0.01 per virtual unit and spans 10 units across 1000.
                System.Drawing.RectangleF virtualBounds = new System.Drawing.RectangleF(0, 0, 1000, 1000);
                
                RectangleShape c = new RectangleShape(this.line, this.backdrop, virtualBounds);
                // The shared backdrop is fitted to the virtual square once before any face is
                // drawn, so fills are laid out in the same 1000-unit space on every face.
                this.backdrop.FitToRectangle(virtualBounds);

                // With transparency and a non-zero projection, faces for which TryProjectTriangle
                // returns false are drawn in a first pass, so the faces drawn in the second pass
                // paint over them. Otherwise only the faces that return true are drawn.
                if (blend && renderer.Projection != 0)
                {
                    for (int i = 0; i < planes.Length; i++)
                    {
                        PlaneQuad plane = planes[i];
                        if (!renderer.TryProjectTriangle(plane.Origin, plane.EdgeU, plane.EdgeV))
                        {
                            // Face coordinates are set immediately before each draw, since one
                            // RectangleShape is reused for all six faces.
                            renderer.SetCoordinates(plane.Origin, plane.EdgeU / 1000f,
                                plane.EdgeV / 1000f);

                            this.ApplyPlaneBackdrop(c, i);
                            renderer.DrawItem(c);
                        }
                    }
                }

                for (int i = 0; i < planes.Length; i++)
                {
                    PlaneQuad plane = planes[i];

                    if (renderer.TryProjectTriangle(plane.Origin, plane.EdgeU, plane.EdgeV))
                    {
                        renderer.SetCoordinates(plane.Origin, plane.EdgeU / 1000f,
                            plane.EdgeV / 1000f);

                        this.ApplyPlaneBackdrop(c, i);
                        renderer.DrawItem(c);
                    }
                }
            }
        }

        /// <summary>
        /// For gradient backdrops, the top and left faces become solid Color and the bottom and
        /// right faces solid Color2, depending on the gradient direction. Every other face gets the
        /// full gradient. For non-gradient styles the shape's backdrop is left untouched.
        /// </summary>
        private void ApplyPlaneBackdrop(RectangleShape vc, int index)
        {
            if (this.backdrop.Style == BackdropStyle.Gradient)
            {
                if (index == TOP_PLANE_IDX && this.backdrop.Gradient == GradientType.Vertical ||
                    index == LEFT_PLANE_IDX && this.backdrop.Gradient == GradientType.Horizontal)
                {
                    vc.Backdrop = new Backdrop(this.backdrop.Color, this.backdrop.Alpha);
                }
                else if (index == BOTTOM_PLANE_IDX && this.backdrop.Gradient == GradientType.Vertical ||
                    index == RIGHT_PLANE_IDX && this.backdrop.Gradient == GradientType.Horizontal)
                {
                    vc.Backdrop = new Backdrop(this.backdrop.Color2, this.backdrop.Alpha);
                }
                else
                    vc.Backdrop = this.backdrop;
            }
        }

        /// <summary>
        /// Immutable face description: Origin is a corner, and EdgeU and EdgeV are the two edges
        /// leaving it.
        /// </summary>
        private sealed class PlaneQuad
        {
            public readonly Orientation2 Origin;
            public readonly Orientation2 EdgeU;
            public readonly Orientation2 EdgeV;

            public PlaneQuad(Orientation2 origin, Orientation2 right, Orientation2 left)
            {
                this.Origin = origin;
                this.EdgeU = right;
                this.EdgeV = left;
            }
        }
    }

    #endregion

    #region Cone

    /// <summary>
    /// Draws a cone or truncated cone (a cylinder at taper 1) standing on the bounds. It is built
    /// from two elliptical caps and a side surface, with taper setting how much one end shrinks
    /// relative to the other.
    /// </summary>
    internal sealed class SpikeElement : RenderItem
    {
        private Line line;
        private Backdrop backdrop;
        private System.Drawing.RectangleF bounds;
        private float taper = 1;
        private float spread = 1;
        private Graphics.Shapes.SpikeDirections direction;

        public Line Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public Backdrop Backdrop
        {
            get { return this.backdrop; }
            set { this.backdrop = value; }
        }

        public System.Drawing.RectangleF Bounds
        {
            get { return this.bounds; }
            set { this.bounds = value; }
        }

        /// <summary>
        /// Accepted range is 0 through 10; 1 keeps both ends equal, below 1 shrinks the top, above
        /// 1 shrinks the bottom.
        /// </summary>
        public float Taper
        {
            get { return this.taper; }
            set
            {
                if (value < 0 || value > 10)
                    throw new ArgumentOutOfRangeException("Chart_ChartException_NarrowingRatio", value, "Core2D.VertexList");
                this.taper = value;
            }
        }

        /// <summary>
        /// Scales the depth radius of the ellipses relative to half the width; any non-negative
        /// value is accepted.
        /// </summary>
        public float Spread
        {
            get { return this.spread; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Chart_ChartException_ConeOrCylinderHeight_larger_than_zero", value, "Core2D.VertexList");
                this.spread = value;
            }
        }

        public Graphics.Shapes.SpikeDirections Direction
        {
            get { return this.direction; }
            set { this.direction = value; }
        }

        public SpikeElement(Line line, Backdrop b, System.Drawing.RectangleF rect)
        {
            this.line = line;
            this.backdrop = b;
            this.bounds = rect;
        }

        /// <summary>
        /// The backdrop must be non-null, because GetElementBackdrop reads its Style directly.
        /// </summary>
        protected override void DrawContent(ChartRendererBase renderer)
        {

            using (new ChartRendererBase.StateScope(renderer))
            {
                Orientation2 eup = renderer.XAxis;
                Orientation2 eright = renderer.YAxis;
                // Cap planes use the negated renderer normal as their second axis, so the caps lie
                // across the spike's height.
                Orientation2 bright = -renderer.Normal;

                // hf is the half width, radkf the depth radius and hkf the height. With width 20
                // and spread 0.5, hf = 10 and radkf = 5.
                float hf = this.bounds.Width/2;
                float radkf = this.bounds.Width/2*this.spread;
                float hkf = this.bounds.Height;

                // Base centre: the bounds' X plus half the width along XAxis, and the bounds' Y
                // along YAxis.
                Orientation2 center = renderer.Origin;
                center += eup*(this.bounds.X + hf);
                center += eright*this.bounds.Y;

                // Taper 0.5 gives top 0.5 and bottom 1; taper 4 gives top 1 and bottom 1/4 = 0.25.
                // A taper of 0 makes a point, and that cap is skipped below.
                bool topmost = this.taper <= 1;
                float topCoef = topmost
                    ? this.taper
                    : 1;
                float botCoef = topmost
                    ? 1
                    : 1/this.taper;

                // A downward spike swaps the scales, so the narrowed end is at the bottom.
                if (this.direction == Graphics.Shapes.SpikeDirections.Down)
                {
                    float testCoef = topCoef;
                    topCoef = botCoef;
                    botCoef = testCoef;
                }

                // Each cap goes to pass 1 if TryProjectTriangle returns true for its plane,
                // otherwise to pass 0. Pass 0 also draws the side after its caps, so pass-1 caps
                // are painted over the side.
                int bottomEdgeNdx = renderer.TryProjectTriangle(center, eup, -bright) ? 1 : 0;
                int topEdgeNdx = renderer.TryProjectTriangle(center + eright*hkf, eup, bright) ? 1 : 0;

                const int SIDE_NDX = 0;
                // Cap ellipses centred on their plane origin: with hf 10, radkf 5 and scale 1,
                // botr is (-10,-5,20,10).
                System.Drawing.RectangleF botr = new System.Drawing.RectangleF(-hf * botCoef, -radkf * botCoef, 
                    2 * hf * botCoef, 2 * radkf * botCoef);
                System.Drawing.RectangleF topr = new System.Drawing.RectangleF(-hf * topCoef, -radkf * topCoef,
                    2 * hf * topCoef, 2 * radkf * topCoef);
                for (int elemNdx = 0; elemNdx < 2; elemNdx++)
                {
                    // Caps with a zero scale are skipped, because the ellipse has collapsed to a
                    // point.
                    if (elemNdx == bottomEdgeNdx && botCoef != 0)
                    {
                        Backdrop botCone = this.GetElementBackdrop(ConeElements.Bottom);
                        // Each element's backdrop is fitted just before it is drawn, because
                        // without a vertical gradient all three share the one backdrop object.
                        botCone.FitToRectangle(botr);
                        renderer.SetCoordinates(center, eup, -bright);
                        // The cap is drawn as a full 0 to 2π sweep, with half the cap rectangle's
                        // width and height as radii.
                        renderer.DrawBackdropShape(this.line, botCone, new System.Drawing.PointF(0, 0),
                            0, 0, botr.Width / 2, botr.Height / 2,
                            0, 2*(float)Math.PI, false);
                    }

                    if (elemNdx == topEdgeNdx && topCoef != 0)
                    {
                        Backdrop topCone = this.GetElementBackdrop(ConeElements.Top);
                        topCone.FitToRectangle(topr);
                        renderer.SetCoordinates(center + eright*hkf, eup, bright);
                        renderer.DrawBackdropShape(this.line, topCone, new System.Drawing.PointF(0, 0),
                            0, 0, topr.Width / 2, topr.Height / 2,
                            0, 2 * (float)Math.PI, false);
                    }
                    
                    // The side is drawn only for a positive height.
                    if (elemNdx == SIDE_NDX && hkf >= float.Epsilon)
                    {
                        Backdrop side = this.GetElementBackdrop(ConeElements.Side);
                        side.FitToRectangle(this.bounds);
                        if (this.direction == Graphics.Shapes.SpikeDirections.Up)
                        {
                            // Upward spikes start the side at the base centre with the bottom
                            // ellipse and pass the top scale. Downward spikes start from the top
                            // centre with the width axis reversed, use the top ellipse and pass
                            // the bottom scale.
                            renderer.SetCoordinates(center, eup, bright);
                            renderer.DrawGradientShape(null, side, new System.Drawing.PointF(), 
                                botr, hkf, 0, 2f*(float)Math.PI, topCoef);
                        }
                        else
                        {
                            renderer.SetCoordinates(center + eright*hkf, -eup, bright);
                            renderer.DrawGradientShape(null, side, new System.Drawing.PointF(), 
                                topr, hkf, 0, 2f*(float)Math.PI, botCoef);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extent is the bounds' bottom edge, Y plus Height.
        /// </summary>
        public override float GetExtent()
        {
            return this.bounds.Bottom;
        }

        private enum ConeElements
        {
            Top,
            Bottom,
            Side
        }
        /// <summary>
        /// With a vertical gradient, the top cap gets solid Color2 and the bottom cap solid Color.
        /// The side, and every element in other styles, gets the shared backdrop itself.
        /// </summary>
        private Backdrop GetElementBackdrop(ConeElements element)
        {
            if (this.backdrop.Style == BackdropStyle.Gradient)
            {
                if (element == ConeElements.Top && this.backdrop.Gradient == GradientType.Vertical)
                {
                    return new Backdrop(this.backdrop.Color2, this.backdrop.Alpha);
                }
                else if (element == ConeElements.Bottom && this.backdrop.Gradient == GradientType.Vertical)
                {
                    return new Backdrop(this.backdrop.Color, this.backdrop.Alpha);
                }
            }

            return this.backdrop;
        }
    }
    #endregion

    #region CurveCanvasTask

    /// <summary>
    /// Draws a stroked curve through its points using Tension, which defaults to DEF_TENSION (0.5).
    /// </summary>
    internal sealed class SplineCurve : RenderItem
    {
        private Line line;
        private System.Drawing.PointF[] points;
        public const float DEF_TENSION = 0.5f;
        private float tension = DEF_TENSION;

        public System.Drawing.PointF[] Points
        {
            get { return this.points; }
            set { this.points = value; }
        }

        public Line Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public float Tension
        {
            get { return this.tension; }
            set { this.tension = value; }
        }

        public SplineCurve() { }

        public SplineCurve(Line line, System.Drawing.PointF[] virtualVertices)
        {
            this.line = line;
            this.points = virtualVertices;
        }

        /// <summary>
        /// A curve needs at least two points; a null array or a single point draws nothing.
        /// </summary>
        protected override void DrawContent(ChartRendererBase renderer)
        {
            if (this.points != null && this.points.Length > 1)
                renderer.DrawStrokedPath(this.Line, this.Tension, this.points);
        }
    }

    #endregion

    #region LineCaps

    /// <summary>
    /// Holds vertices, line, backdrop and a thickness stored as Extent. ShapeElement itself does
    /// not override GetExtent, so that method still returns 0 here.
    /// </summary>
    internal abstract class ShapeElement : RenderItem
    {
        private System.Drawing.PointF[] points;
        private float extent;
        private Line line;
        private Backdrop backdrop;

        public System.Drawing.PointF[] Points
        {
            get { return this.points; }
            set { this.points = value; }
        }

        public float Extent
        {
            get { return this.extent; }
            set { this.extent = value; }
        }

        public Line Line
        {
            get { return this.line; }
            set { this.line = value; }
        }

        public Backdrop Backdrop
        {
            get { return this.backdrop; }
            set { this.backdrop = value; }
        }

        /// <summary>
        /// The cap backdrop is stored as Backdrop and the thickness as Extent; the vertex array is
        /// kept as passed.
        /// </summary>
        public ShapeElement(Line line, Backdrop cap, float thickness, System.Drawing.PointF[] nonTransformedVertex)
        {
            this.line = line;
            this.backdrop = cap;
            this.extent = thickness;
            this.points = nonTransformedVertex;
        }
    }
    #endregion
}
