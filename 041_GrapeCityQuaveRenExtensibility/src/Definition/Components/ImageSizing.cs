namespace GrapeCity.QuaveRen.Extensibility.Definition.Components
{
    ///<summary>
    /// Specifies how an image is sized.
    ///</summary>
    public enum ImageSizing
    {
        /// <summary>
        /// Size of the image is automatically adjusted.
        /// </summary>
        AutoSize,

        /// <summary>
        /// Size of the image is fit.
        /// </summary>
        Fit,

        /// <summary>
        /// Size of the image is proportionally fit.
        /// </summary>
        FitProportional,

        /// <summary>
        /// Size of the image is clipped.
        /// </summary>
        Clip
    }
}
