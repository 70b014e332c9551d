namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Zero-based values, one less than the TIFF Orientation tag values 1 to 8, so they must be
    /// shifted by one when read from or written to a tag.
    /// </summary>
    public enum TiffOrientation
    {
        /// <summary>
        /// Row - 0    Col - 0.
        /// </summary>
        TopLeft = 0,

        /// <summary>
        /// Row - 0    Col - Max.
        /// </summary>
        TopRight = 1,

        /// <summary>
        /// Row - Max   Col - Max.
        /// </summary>
        BottomRight = 2,

        /// <summary>
        /// Row - Max   Col - 0.
        /// </summary>
        BottomLeft = 3,

        /// <summary>
        /// Row - 0    Col - 0.
        /// </summary>
        LeftTop = 4,

        /// <summary>
        /// Row - 0    Col - Max.
        /// </summary>
        RightTop = 5,

        /// <summary>
        /// Row - Max   Col - Max.
        /// </summary>
        RightBottom = 6,

        /// <summary>
        /// Row - Max   Col - 0.
        /// </summary>
        LeftBottom = 7,
    }
}
