using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Specifies the size of a piece of paper.
    /// </summary>
    public class PaperSize
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PaperSize" /> class.
        /// </summary>
        /// <param name="kind">The paper size kind.</param>
        /// <param name="name">The name of the paper size.</param>
        /// <param name="width">The width of the paper, in hundredths of an inch.</param>
        /// <param name="height">The height of the paper, in hundredths of an inch.</param>
        public PaperSize(PaperKind kind, string name, int width, int height)
        {
            // Width and Height are in hundredths of an inch, so US Letter would be 850 by 1100.
            Kind = kind;
            PaperName = name;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaperSize" /> class with Kind=PaperKind.Custom.
        /// </summary>
        /// <param name="name">The name of the paper size.</param>
        /// <param name="width">The width of the paper, in hundredths of an inch.</param>
        /// <param name="height">The height of the paper, in hundredths of an inch.</param>
        public PaperSize(string name, int width, int height)
        {
            Kind = PaperKind.Custom;
            PaperName = name;
            Width = width;
            Height = height;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the height, in hundredths of an inch, of the paper.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the kind of paper.
        /// </summary>
        public PaperKind Kind { get; private set; }

        /// <summary>
        /// Gets or sets the integer value of the paper kind of the paper.
        /// </summary>
        public int RawKind
        {
            // Casts directly, so setting a number that is not a named PaperKind is kept unchanged
            // in both Kind and RawKind.
            get { return (int)Kind; }
            set { Kind = (PaperKind)value; }
        }

        /// <summary>
        /// Gets or sets the name of the paper size.
        /// </summary>
        public string PaperName { get; set; }

        /// <summary>
        /// Gets or sets the width, in hundredths of an inch, of the paper.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Returns a human-readable string that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Numbers use the invariant culture so the text does not vary with locale, and the
            // kind is shown through its type converter.
            return "[PaperSize " + PaperName + " Kind=" + TypeDescriptor.GetConverter(typeof(PaperKind)).ConvertToString(
                      RawKind) +
                      " Height=" + Height.ToString(CultureInfo.InvariantCulture) + " Width=" +
                      Width.ToString(CultureInfo.InvariantCulture) + "]";
        }

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="obj">Object to compare to the current object.</param>
        public override bool Equals(object obj)
        {
            var ps = obj as PaperSize;
            // All four fields must match, and names compare by ordinal string equality, which also
            // allows null.
            return ps != null &&
               Equals(PaperName, ps.PaperName) &&
               Width == ps.Width &&
               Height == ps.Height &&
               Kind == ps.Kind;
        }

        /// <summary>
        /// Get the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Height is shifted 16 bits so that swapping width and height usually gives a
            // different hash. A null name contributes 0.
            return (PaperName == null ? 0 : PaperName.GetHashCode()) ^ Width.GetHashCode() ^
                   (Height << 16).GetHashCode() ^ RawKind.GetHashCode();
        }

        /// <summary>
        /// Determines whether two instances of PaperSize are equal.
        /// </summary>
        /// <param name="x">The first PaperSize object to compare.</param>
        /// <param name="y">The second PaperSize object to compare.</param>
        public static bool operator ==(PaperSize x, PaperSize y)
        {
            // Two nulls compare equal; otherwise the comparison goes to Equals.
            return !(x is null) ? x.Equals(y) : y is null;
        }

        /// <summary>
        /// Determines whether two instances of PaperSize are not equal.
        /// </summary>
        /// <param name="x">The first PaperSize object to compare.</param>
        /// <param name="y">The second PaperSize object to compare.</param>
        public static bool operator !=(PaperSize x, PaperSize y)
        {
            return !(x == y);
        }

        #endregion
    }
}
