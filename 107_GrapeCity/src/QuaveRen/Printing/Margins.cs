namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Specifies the margins of a printed page.
    /// </summary>
    public class Margins
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Margins" /> class.
        /// </summary>
        /// <param name="left">The left margin.</param>
        /// <param name="right">The right margin.</param>
        /// <param name="top">The top margin.</param>
        /// <param name="bottom">The bottom margin.</param>
        public Margins(int left, int right, int top, int bottom)
        {
            // The values are stored as given, with no check for range or sign.
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the bottom padding.
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>
        /// <value>An integer value indicating the left margin.</value>
        public int Left { get; set; }

        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>
        public int Right { get; set; }

        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>
        public int Top { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Displays margin values reported in units of hundredths of an inch.
        /// </summary>
        public override string ToString()
        {
            // Produces text such as "[Margins Left=100 Right=100 Top=50 Bottom=50]".
            return string.Format("[Margins Left={0} Right={1} Top={2} Bottom={3}]", Left, Right, Top, Bottom);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            var m = obj as Margins;
            // Equality is by value across all four sides. Because the properties are mutable,
            // changing one changes equality.
            return m != null && m.Left == Left && m.Right == Right && m.Top == Top && m.Bottom == Bottom;
        }

        /// <summary>
        /// Get the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Each side is shifted 8 bits further, so small values do not overlap. For example,
            // Left=1 and Right=1 give 1 ^ 256 = 257.
            return Left ^ (Right << 8) ^ (Top << 16) ^ (Bottom << 24);
        }

        /// <summary>
        /// Determines whether two objects are equal.
        /// </summary>
        /// <param name="x">The first object of type Margins to compare.</param>
        /// <param name="y">The second object of type Margins to compare.</param>
        /// <returns></returns>
        public static bool operator ==(Margins x, Margins y)
        {
            // Two nulls compare equal, and a null never equals an instance.
            return !(x is null) ? x.Equals(y) : y is null;
        }

        /// <summary>
        /// Determines whether two objects are not equal.
        /// </summary>
        /// <param name="x">The first object of type Margins to compare.</param>
        /// <param name="y">The second object of type Margins to compare.</param>
        /// <returns></returns>
        public static bool operator !=(Margins x, Margins y)
        {
            // Defined through == so the two operators always stay consistent.
            return !(x == y);
        }

        #endregion
    }
}
