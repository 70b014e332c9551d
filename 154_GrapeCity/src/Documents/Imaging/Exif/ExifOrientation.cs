namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the image orientation that is viewed by the user.
    /// </summary>
    public enum ExifOrientation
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

        /// <summary>
        /// Orientation not defined.
        /// </summary>
        Unknown,
    }
}
