// Stand-in for the value types of the GrapeCity.Documents.DX wrapper over the Windows DirectX and
// imaging APIs (Direct2D's rectangles, points, sizes, vectors, matrices and D2D1_COLOR_F), which
// can't be had here. Written from the callers in 060 (IntRectangle, PaletteColor, GcCompose, the
// WIC bitmap and its Direct2D graphics): only the members they call.
using System;
using System.Drawing;

namespace GrapeCity.Documents.DX
{
    /// <summary>An integer rectangle stored by its edges.</summary>
    public struct RectL
    {
        public static readonly RectL Empty = new RectL();

        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>Creates the rectangle from its position and size.</summary>
        public RectL(int x, int y, int width, int height)
        {
            Left = x;
            Top = y;
            Right = x + width;
            Bottom = y + height;
        }

        public RectL(Rectangle r) : this(r.X, r.Y, r.Width, r.Height) { }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public override string ToString() => $"Left:{Left} Top:{Top} Right:{Right} Bottom:{Bottom}";
    }

    /// <summary>A float rectangle stored by its edges, as D2D1_RECT_F.</summary>
    public struct RectF
    {
        public static readonly RectF Empty = new RectF();

        /// <summary>The rectangle Direct2D takes for "no bounds".</summary>
        public static readonly RectF Infinite = new RectF { Left = -float.MaxValue, Top = -float.MaxValue, Right = float.MaxValue, Bottom = float.MaxValue };

        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

        /// <summary>Creates the rectangle from its position and size.</summary>
        public RectF(float x, float y, float width, float height)
        {
            Left = x;
            Top = y;
            Right = x + width;
            Bottom = y + height;
        }

        public RectF(RectangleF r) : this(r.X, r.Y, r.Width, r.Height) { }

        public float Width => Right - Left;

        public float Height => Bottom - Top;

        public Point2F Center => new Point2F((Left + Right) / 2, (Top + Bottom) / 2);

        /// <summary>The point at the given fractions (0..1) of the rectangle's width and height.</summary>
        public Point2F PointFromRect(Point2F relative) => new Point2F(Left + relative.X * Width, Top + relative.Y * Height);

        public RectangleF ToRectangleF() => RectangleF.FromLTRB(Left, Top, Right, Bottom);

        internal bool IsInfinite => Left <= -float.MaxValue && Right >= float.MaxValue;
    }

    /// <summary>A 3x2 affine matrix with row vectors (x' = x*M11 + y*M21 + M31), as D2D1_MATRIX_3X2_F.</summary>
    public struct Matrix3x2
    {
        public static readonly Matrix3x2 Identity = new Matrix3x2(1, 0, 0, 1, 0, 0);

        public float M11, M12, M21, M22, M31, M32;

        public Matrix3x2(float m11, float m12, float m21, float m22, float m31, float m32)
        {
            M11 = m11; M12 = m12; M21 = m21; M22 = m22; M31 = m31; M32 = m32;
        }

        public static Matrix3x2 Translation(float x, float y) => new Matrix3x2(1, 0, 0, 1, x, y);

        public static Matrix3x2 Scale(float x, float y) => new Matrix3x2(x, 0, 0, y, 0, 0);

        /// <summary>Skews by the given angles in radians along x and y.</summary>
        public static Matrix3x2 Skew(float angleX, float angleY) => new Matrix3x2(1, (float)Math.Tan(angleY), (float)Math.Tan(angleX), 1, 0, 0);

        /// <summary>Skews by the given angles in radians around the center point.</summary>
        public static Matrix3x2 Skew(float angleX, float angleY, Point2F center)
        {
            var m = Skew(angleX, angleY);
            m.M31 = -center.Y * m.M21;
            m.M32 = -center.X * m.M12;
            return m;
        }

        /// <summary>Rotates by the given angle in radians around the origin.</summary>
        public static Matrix3x2 Rotation(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Matrix3x2(c, s, -s, c, 0, 0);
        }

        /// <summary>a then b.</summary>
        public static Matrix3x2 Multiply(ref Matrix3x2 a, ref Matrix3x2 b) => new Matrix3x2(
            a.M11 * b.M11 + a.M12 * b.M21, a.M11 * b.M12 + a.M12 * b.M22,
            a.M21 * b.M11 + a.M22 * b.M21, a.M21 * b.M12 + a.M22 * b.M22,
            a.M31 * b.M11 + a.M32 * b.M21 + b.M31, a.M31 * b.M12 + a.M32 * b.M22 + b.M32);

        /// <summary>The inverse; all NaN when the matrix is singular.</summary>
        public static Matrix3x2 Invert(ref Matrix3x2 m)
        {
            float det = m.M11 * m.M22 - m.M12 * m.M21;
            if (det == 0)
                return new Matrix3x2(float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN);
            float d = 1 / det;
            return new Matrix3x2(m.M22 * d, -m.M12 * d, -m.M21 * d, m.M11 * d,
                (m.M21 * m.M32 - m.M22 * m.M31) * d, (m.M12 * m.M31 - m.M11 * m.M32) * d);
        }

        public static Point2F TransformPoint(ref Matrix3x2 m, Point2F p)
            => new Point2F(p.X * m.M11 + p.Y * m.M21 + m.M31, p.X * m.M12 + p.Y * m.M22 + m.M32);

        internal System.Drawing.Drawing2D.Matrix ToGdi() => new System.Drawing.Drawing2D.Matrix(M11, M12, M21, M22, M31, M32);
    }

    /// <summary>A float size.</summary>
    public struct Size2F
    {
        public float Width;
        public float Height;

        public Size2F(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public static explicit operator Size2F(SizeF s) => new Size2F(s.Width, s.Height);
    }

    /// <summary>A 32-bit Windows BOOL.</summary>
    public struct Bool
    {
        public static readonly Bool False = new Bool(false);
        public static readonly Bool True = new Bool(true);

        readonly int value;

        public Bool(bool value) { this.value = value ? 1 : 0; }

        public static implicit operator bool(Bool b) => b.value != 0;
    }

    /// <summary>A colour with float channels in 0..1.</summary>
    public struct ColorF
    {
        public static readonly ColorF Empty = new ColorF();
        public static readonly ColorF Black = new ColorF(0, 0, 0, 1);
        public static readonly ColorF Transparent = new ColorF(0, 0, 0, 0);

        public float R;
        public float G;
        public float B;
        public float A;

        /// <summary>Creates the colour from a packed 0xAARRGGBB value.</summary>
        public ColorF(uint argb)
        {
            A = ((argb >> 24) & 0xFF) / 255f;
            R = ((argb >> 16) & 0xFF) / 255f;
            G = ((argb >> 8) & 0xFF) / 255f;
            B = (argb & 0xFF) / 255f;
        }

        public ColorF(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public ColorF(Color color) : this((uint)color.ToArgb()) { }

        internal Color ToColor() => Color.FromArgb(ToArgb());

        /// <summary>The colour packed as 0xAARRGGBB, as System.Drawing.Color does.</summary>
        public int ToArgb() => Color.FromArgb(ToByte(A), ToByte(R), ToByte(G), ToByte(B)).ToArgb();

        static int ToByte(float v) => v <= 0f ? 0 : v >= 1f ? 255 : (int)(v * 255f + 0.5f);
    }

    /// <summary>An integer size.</summary>
    public struct Size2L
    {
        public static readonly Size2L Empty = new Size2L();

        public int Width;
        public int Height;

        public Size2L(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>An integer point.</summary>
    public struct Point2L
    {
        public static readonly Point2L Empty = new Point2L();

        public int X;
        public int Y;

        public Point2L(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>A float point.</summary>
    public struct Point2F
    {
        public static readonly Point2F Empty = new Point2F();

        public float X;
        public float Y;

        public Point2F(PointF p) : this(p.X, p.Y) { }

        public static explicit operator Point2F(PointF p) => new Point2F(p.X, p.Y);

        public static Point2F operator -(Point2F a, Point2F b) => new Point2F(a.X - b.X, a.Y - b.Y);

        internal PointF ToPointF() => new PointF(X, Y);

        public Point2F(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>A float vector of two components.</summary>
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
