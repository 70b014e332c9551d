using System.Drawing;

namespace GrapeCity.Win.Common
{
    public enum TextHAlign { Left, Center, Right, Justify }

    public enum TextVAlign { Top, Middle, Bottom }

    internal static class TextAlign
    {
        /// <summary>The WinForms alignment of a horizontal and vertical text alignment (Justify lays out as Left).</summary>
        public static ContentAlignment ToContentAlignment(TextHAlign h, TextVAlign v)
        {
            int column = h == TextHAlign.Center ? 1 : h == TextHAlign.Right ? 2 : 0;
            int row = v == TextVAlign.Middle ? 1 : v == TextVAlign.Bottom ? 2 : 0;
            return (ContentAlignment)(1 << (row * 4 + column));
        }
    }
}
