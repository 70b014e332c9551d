namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Enumeration used to select the direction of a gradient.
    /// </summary>
    public enum GradientStyle
    {
        /// <summary>
        /// uses a horizontal gradient.
        /// </summary>
        Horizontal,
        /// <summary>
        /// uses a vertical gradient.
        /// </summary>
        Vertical,
        /// <summary>
        /// uses a diagonal gradient starting below the upper-left corner and extending to the lower-right corner.
        /// </summary>
        DiagonalUp,
        /// <summary>
        /// uses a diagonal gradient starting above the lower-left corner and extending to the upper-right corner.
        /// </summary>
        DiagonalDown,
        /// <summary>
        /// uses a circular gradient emanating from the center of the object.
        /// </summary>
        FromCenter,
        /// <summary>
        /// uses a rectangular gradient emanating from the center of the object.
        /// </summary>
        FromCorner,
	}
}
