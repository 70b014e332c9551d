namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Values that specify the dithering method used to convert an image to indexed color format (8, 4, or 1 bpp).
    /// </summary>
    public enum DitheringMethod
    {
        /// <summary>
        /// Specifies to apply no dithering.
        /// </summary>
        NoDithering,

        /// <summary>
        /// Specifies to apply Floyd Steinberg dithering method.
        /// </summary>
        FloydSteinberg,

        /// <summary>
        /// Specifies to apply Jarvis Judice Ninke dithering method.
        /// </summary>
        JarvisJudiceNinke,

        /// <summary>
        /// Specifies to apply Stucki dithering method.
        /// </summary>
        Stucki,

        /// <summary>
        /// Specifies to apply Atkinson dithering method.
        /// </summary>
        Atkinson,

        /// <summary>
        /// Specifies to apply Burkes dithering method.
        /// </summary>
        Burkes,

        /// <summary>
        /// Specifies to apply Sierra dithering method.
        /// </summary>
        Sierra,

        /// <summary>
        /// Specifies to apply Two Row Sierra dithering method.
        /// </summary>
        TwoRowSierra,

        /// <summary>
        /// Specifies to apply Sierra Lite dithering method.
        /// </summary>
        SierraLite
    }
}
