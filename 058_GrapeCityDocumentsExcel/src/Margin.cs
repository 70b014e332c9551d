using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The space around a label's text on each side. A label's style keeps it as text (b), read
    /// back with a; the sides are written in the order left, top, right, bottom.
    /// </summary>
    public struct Margin
    {
        public Margin(double all)
            : this(all, all, all, all)
        {
        }

        public Margin(double left, double top, double right, double bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public double Left { get; }

        public double Top { get; }

        public double Right { get; }

        public double Bottom { get; }

        internal string b => string.Join(",", new[] { this.Left, this.Top, this.Right, this.Bottom }.Select(v => v.ToString(CultureInfo.InvariantCulture)));

        /// <summary>Reads the text b writes; one number stands for all four sides.</summary>
        internal static Margin a(string text)
        {
            string[] parts = text.Split(',');
            double[] sides = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                sides[i] = double.Parse(parts[i], CultureInfo.InvariantCulture);
            return sides.Length >= 4 ? new Margin(sides[0], sides[1], sides[2], sides[3]) : new Margin(sides[0]);
        }
    }
}
