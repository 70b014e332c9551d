namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Specifies the page orientation.
    /// </summary>
    public enum PageOrientation
    {
        /// <summary>
        /// Use the default printer page orientation.
        /// </summary>
        Default = -1,
        /// <summary>
        /// Portrait orientation.
        /// </summary>
        Portrait = 1,
        /// <summary>
        /// Landscape orientation.
        /// </summary>
        Landscape = 2,
    }
}
