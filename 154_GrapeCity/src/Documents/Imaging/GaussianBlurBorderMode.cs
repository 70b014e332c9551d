namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Values that specify the border mode for a gaussian blur operation.
    /// </summary>
    public enum GaussianBlurBorderMode
    {
        /// <summary>
        /// Default value.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Outside pixels are set to the same color as the indicated border color.
        /// </summary>
        BorderColor = 1,

        /// <summary>
        /// Repeats the nearest pixel value from the image if the pixels to index are outside of the image.
        /// </summary>
        RepeatEdge = 2,

        /// <summary>
        /// Wraps the image if the pixels to index are outside of the image.
        /// </summary>
        Wrap = 3,

        /// <summary>
        /// Mirrors the image if the pixels to index are outside of the image.
        /// </summary>
        Mirror = 4,

        /// <summary>
        /// Bounces back and forth across the edge of the image if the pixels to index are outside the image.
        /// </summary>
        Bounce = 5,
    }
}
