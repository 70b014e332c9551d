namespace GrapeCity.QuaveRen.Chart.Graphics
{
    /// <summary>
    /// Describes how a picture should be drawn.
    /// </summary>
    public enum PicturePutStyle
    {
        /// <summary>
        /// Stretch the picture to fit the size.
        /// </summary>
        Stretched,
        /// <summary>
        /// Tile the picture to fit the size.
        /// </summary>
        Tiled,
        /// <summary>
        /// Draw the picture in the center.
        /// </summary>
        Centered,
        /// <summary>
        /// Draw the picture anchored to the top.
        /// </summary>
        Top,
        /// <summary>
        /// Draw the picture anchored to the left.
        /// </summary>
        Left,
        /// <summary>
        /// Draw the picture anchored to the bottom.
        /// </summary>
        Bottom,
        /// <summary>
        /// Draw the picture anchored to the right.
        /// </summary>
        Right
    }

}
