namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Indicates the format that image is saved into Rdlx file where Picture is embedded for the report.
    /// </summary>
    public enum ImageTypes
    {
        /// <summary>
        /// Metafile format.
        /// </summary>
        Metafile,

        /// <summary>
        /// Png format.
        /// </summary>
        PNG,
    }
}
