// Stand-in for the value types of the GrapeCity.Documents.DX wrapper over the Windows DirectX and
// imaging APIs (Direct2D's D2D1_RECT_L and D2D1_COLOR_F), which can't be had here. Written from the
// callers in 060 (IntRectangle, PaletteColor): only the members they call.
using System.Drawing;

namespace GrapeCity.Documents.DX
{
    /// <summary>An integer rectangle stored by its edges.</summary>
    public struct RectL
    {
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

        public override string ToString() => $"Left:{Left} Top:{Top} Right:{Right} Bottom:{Bottom}";
    }

    /// <summary>A colour with float channels in 0..1.</summary>
    public struct ColorF
    {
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
}
