namespace GrapeCity.QuaveRen.Extensibility.Definition.Components
{
    /// <summary>
    /// Specifies how to judge the size of an image. 
    /// </summary>
    public enum ImageSizing
    {
        /// <summary>
        /// Enlarges or reduces the image to its natural size. Image will be not clipped.
        /// </summary>
        AutoSize = 0,

        /// <summary>
        /// Stretches the image to fill the space defined by the size, regardless of the original image proportions.
        /// </summary>
        Fit = 1,

        /// <summary>
        /// Resizes the image to fit the space defined by the size, preserving the original image proportions.
        /// </summary>
        FitProportional = 2,

        /// <summary>
        /// Clips the image to fit the defined width and height.
        /// </summary>
        Clip = 3
    }

    /// <summary>
    /// Specifies the layout direction of text.
    /// </summary>
    public enum LayoutDirection
    {
        /// <summary>
        /// Sets the text layout direction to left-to-right with lines flowing from top-to-bottom.
        /// </summary>
        Ltr = 0,

        /// <summary>
        /// Sets the text layout direction to right-to-left with lines flowing from top-to-bottom.
        /// </summary>
        Rtl = 1
    }
}
