using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Four whole-number padding sides of a cell or picture, as the cell style's padding text gives
    /// them ("top right bottom left", with one, two or three values standing for the rest as in
    /// CSS). Written from its callers (CellPadding, the cell renderers, the style converter).
    /// </summary>
    internal class PaddingValues
    {
        public PaddingValues(int all) : this(all, all, all, all)
        {
        }

        public PaddingValues(int top, int right, int bottom, int left)
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }

        public int Left { get; }

        public int Right { get; }

        public int Top { get; }

        public int Bottom { get; }

        /// <summary>Reads padding text; sides that are missing repeat the given ones, as in CSS.</summary>
        public static PaddingValues Parse(string text)
        {
            string[] parts = (text ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return new PaddingValues(0);
            var sides = new int[parts.Length];
            for (int index = 0; index < parts.Length; index++)
                sides[index] = (int)Math.Round(double.Parse(parts[index].Replace("px", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture));
            switch (sides.Length)
            {
                case 1: return new PaddingValues(sides[0]);
                case 2: return new PaddingValues(sides[0], sides[1], sides[0], sides[1]);
                case 3: return new PaddingValues(sides[0], sides[1], sides[2], sides[1]);
                default: return new PaddingValues(sides[0], sides[1], sides[2], sides[3]);
            }
        }

        /// <summary>The padding text in the order the parser reads it (top right bottom left).</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", Top, Right, Bottom, Left);
        }
    }
}
