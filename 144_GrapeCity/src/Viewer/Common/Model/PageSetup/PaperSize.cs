/*
 * A value type pairing a paper name with dimensions in either inches or millimetres, keeping the
 * unit alongside the numbers rather than normalising them. GetSizeIn converts to inches on demand,
 * and CompareTo first converts the other size into this size's unit and then compares height and
 * width. Equality and hashing take name, unit and size together, so two entries with the same
 * dimensions but different names are unequal.
 */
using System;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public struct PaperSize : IComparable<PaperSize>
    {

        public PaperSize(string name, PaperSizeUnit unit, Size size) : this()
        {
            Name = name;
            Units = unit;
            Size = size;
        }

        public string Name { get; private set; }

        public PaperSizeUnit Units { get; private set; }

        /// <summary>
        /// Paper size in some of media units
        /// use <see cref="Units"/> property to determine what unit is size defined in
        /// use <see cref="GetSizeIn" /> method to get units of desired type
        /// </summary>
        public Size Size { get; private set; }

        public bool IsEmpty
        {
            // Empty only when the name is null or empty and the size also equals Size.Empty; a
            // named entry with no size, or a sized entry with no name, is not empty.
            get { return string.IsNullOrEmpty(Name) && Size == Size.Empty; }
        }

        public Size GetSizeIn()
        {
            // Any unit other than Inch is treated as millimetres and divided by 25.4, so 210 x 297
            // mm gives about 8.27 x 11.69 in.
            switch (Units)
            {
                case PaperSizeUnit.Inch: return Size;
                default: // mm
                    return Size*(1/25.4);
            }
        }

        #region IComparable<PaperSize> Members

        public int CompareTo(PaperSize other)
        {
            Size size;
            if (Units == other.Units)
            {
                size = other.Size;
            }
            else
            {
                switch (other.Units)
                {

                    case PaperSizeUnit.Inch: // in
                        size = other.Size*25.4; // in -> mm
                        break;
                    default: // mm
                        size = other.Size*(1/25.4); // -> in
                        break;
                }
            }
            var hcmp = Size.Height.CompareTo(size.Height);
            var wcmp = Size.Width.CompareTo(size.Width);
            // Returns -1 when either dimension is smaller, 1 when neither is smaller and at least
            // one is larger, and 0 when both match. Example: 210 x 297 mm against 8.5 x 11 in,
            // converted to 215.9 x 279.4 mm, gives hcmp 1 and wcmp -1, so the result is -1.
            if (hcmp != 0 || wcmp != 0)
            {
                // sorting uses simple comparison without down-sizing and locale-sensitive factors
                if (hcmp < 0 || wcmp < 0)
                    return -1;

                return 1;
            }
            return 0;
        }

        #endregion

        #region overrides: Equals, GetHashCode, ToString
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(PaperSize)) return false;
            return Equals((PaperSize)obj);
        }

        public bool Equals(PaperSize other)
        {
            // The static object.Equals on the names also handles a null Name on either side.
            return Equals(other.Name, Name) && Equals(other.Units, Units) && other.Size.Equals(Size);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = (Name != null ? Name.GetHashCode() : 0);
                result = (result * 397) ^ Units.GetHashCode();
                result = (result * 397) ^ Size.GetHashCode();
                return result;
            }
        }
        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
