// Stand-in for the value types of the GrapeCity.Documents.DX wrapper over the Windows DirectX and
// imaging APIs (Direct2D's rectangles, points, sizes, vectors and D2D1_COLOR_F), which can't be had
// here. Written from the callers in 060 (IntRectangle, PaletteColor, GcCompose): only the members
// they call.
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

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public override string ToString() => $"Left:{Left} Top:{Top} Right:{Right} Bottom:{Bottom}";
    }

    /// <summary>A colour with float channels in 0..1.</summary>
    public struct ColorF
    {
        public static readonly ColorF Empty = new ColorF();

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
        public int X;
        public int Y;
    }

    /// <summary>A float point.</summary>
    public struct Point2F
    {
        public float X;
        public float Y;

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
