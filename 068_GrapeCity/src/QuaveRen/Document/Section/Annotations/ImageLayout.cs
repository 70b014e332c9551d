namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    /// Displays image options.
    /// </summary>
    public enum ImageLayout
    {
        /// <summary>
        /// The image is stretched or compressed in both directions to fit the aspect ratio in the rectangle defined by the Bounds property.
        /// </summary>
        Zoom = 0,
        /// <summary>
        /// The image is repeated (tiled) both vertically and horizontally, if necessary, to fill the rectangle defined by the Bounds property.
        /// </summary>
		Tile = 1,
        /// <summary>
        /// The image fills the rectangle defined by the Bounds property.
        /// </summary>
		Stretch = 2,
        /// <summary>
        /// The image is centered at the rectangle (see the Bounds property) without resizing. If image larger than Bounds  - we see only central part of the image.
        /// </summary>
        Center = 3,
        /// <summary>
        /// The image is aligned at the left side of the vertical center of the rectangle (see the Bounds property) without resizing. If image larger than Bounds on any direction  - we see only remote part of it.
        /// </summary>
        Left = 4,
        /// <summary>
        /// The image is aligned at the top  of the horizontal center of the rectangle (see the Bounds property) without resizing. 
        /// </summary>
        Top = 5,
        /// <summary>
        /// The image is aligned at the right of the vertical center of the rectangle (see the Bounds property) without resizing.
        /// </summary>
        Right = 6,
        /// <summary>
        /// The image is aligned at the bottom of the horizontal center of the rectangle (see the Bounds property) without resizing.
        /// </summary>
        Bottom = 7,
        /// <summary>
        /// The image is aligned at the left top corner of the rectangle (see the Bounds property) without resizing. 
        /// </summary>
        LeftTop = 8,
        /// <summary>
        /// The image is aligned at the top right corner of the rectangle (see the Bounds property) without resizing. 
        /// </summary>
        RightTop = 9,
        /// <summary>
        /// The image is aligned at the right bottom corner of the rectangle (see the Bounds property) without resizing.
        /// </summary>
        RightBottom =10,
        /// <summary>
        /// The image is aligned at the left bottom corner of the rectangle (see the Bounds property) without resizing.
        /// </summary>
        LeftBottom = 11
    }
}
