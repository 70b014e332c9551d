namespace C1.WPF.SpreadSheet.DorviRo3D
{
    #region Chart 3D type

    /// <summary>
    /// The chart 3D types.
    /// </summary>
    public enum Chart3DType
    {
        /// <summary>
        /// Just the surface wire without fill.
        /// </summary>
        SurfaceWireframe,

        /// <summary>
        /// Mesh-stripped surface wire without fill.
        /// </summary>
        SurfaceWireframeContour,

        /// <summary>
        /// Surface chart.
        /// </summary>
        Surface,

        /// <summary>
        /// Surface chart with a 3D contour.
        /// </summary>
        SurfaceContour,

        /// <summary>
        /// Surface chart with a constant height interval.
        /// </summary>
        SurfaceZone,

        /// <summary>
        /// Surface chart with constant height interval and 3D contour.
        /// </summary>
        SurfaceZoneContour
    }

    #endregion

    #region Image format

    /// <summary>
    /// Image output formats.
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>
        /// The resulting image is saved in Windows bitmap (BMP) format.
        /// </summary>
        Bmp,

        /// <summary>
        /// The resulting image is saved in Graphics Interchange format (GIF) format.
        /// </summary>
        Gif,

        /// <summary>
        /// The resulting image is saved in Joint Photographic Experts Group (JPEG) format.
        /// </summary>
        Jpeg,

        /// <summary>
        /// The resulting image is saved in Portable Network Graphic (PNG) format.
        /// </summary>
        Png,

        /// <summary>
        /// The resulting image is saved in Tagged Image File Format (TIFF) format.
        /// </summary>
        Tiff,
		
		/// <summary>
		/// The resulting image is saved in WindowsMediaPhoto (WMP) format.
		/// </summary>
		Wmp
    }

    #endregion
}
