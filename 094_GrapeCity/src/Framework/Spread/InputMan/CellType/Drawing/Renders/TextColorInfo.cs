/*
 * Pairs a Color with a span given by a start and a length, in a small mutable value type whose
 * constructor sets all three fields.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using System.Drawing;

    internal struct TextColorInfo
    {
        public int Start;
        public int Length;
        public Color Color;
        public TextColorInfo(int start, int length, Color color)
        {
            Start = start;
            Length = length;
            Color = color;
        }
    }
}
