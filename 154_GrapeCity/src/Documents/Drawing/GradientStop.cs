using System.Drawing;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// A colour at a position (0 to 1) along a gradient.
    /// </summary>
    internal class GradientStop
    {
        public GradientStop(Color color, float offset)
        {
            Color = color;
            Offset = offset;
        }

        public Color Color { get; set; }

        public float Offset { get; set; }

        internal static bool AreEquivalent(GradientStop a, GradientStop b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null)
                return false;
            return a.Color == b.Color && a.Offset == b.Offset;
        }
    }
}
