using GrapeCity.Spreadsheet.IO.Biff12;

#nullable disable
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a transition point and color in a gradient..
    /// </summary>
    public struct GradientStop : System.IEquatable<GradientStop>, System.Collections.Generic.IComparer<GradientStop>
    {
        internal Color _color;
        /// <summary>
        /// Position within the gradient, where 0 is the start and 1 is the end.
        /// </summary>
        internal double _position;
        /// <summary>
        /// Transition point and color in a gradient.
        /// </summary>
        /// <param name="position">Value from 0 to 1 indicating where the color begins in the gradient.</param>
        /// <param name="color">Color at the specified position.</param>
        public GradientStop(double position, Color color)
        {
            _position = position;
            _color = color;
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <returns>Color specified for this Color.</returns>

        public Color Color
        {
            get { return _color; }
        }

        /// <summary>
        /// Gets a value indicating where the color begins in the gradient.
        /// </summary>
        /// <returns>position.</returns>

        public double Position
        {
            get { return _position; }
        }

        public override int GetHashCode()
        {
            return (_color.GetHashCode() ^ _position.GetHashCode());
        }
        public override bool Equals(object obj)
        {
            if (!(obj is GradientStop))
                return false;
            GradientStop other = (GradientStop)obj;
            return _position == other._position && _color.Equals(other._color);
        }

        /// <summary>
        /// Tests whether the specified GradientStop is equal to the current GradientStop.
        /// </summary>
        public bool Equals(GradientStop other)
        {
            return _position == other._position && _color.Equals(other._color);
        }
        /// <summary>
        /// Orders stops by position only, so stops at the same position compare as equal even if
        /// their colours differ.
        /// </summary>
        int System.Collections.Generic.IComparer<GradientStop>.Compare(
            GradientStop a, GradientStop b)
        {
            return a._position.CompareTo(b._position);
        }

        /// <summary>
        /// The colour is read before the position, which is the order the record holds them in.
        /// </summary>
        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            _color.ImportBiff12(record);
            _position = record.ReadXNum();
        }
    }
}
