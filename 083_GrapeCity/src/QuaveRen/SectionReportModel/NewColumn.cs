namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Specifies how a new column is inserted before or after the render of the section or group in multicolumn report.
    /// </summary>
    public enum NewColumn
    {
        /// <summary>
        /// New column does not get inserted.
        /// </summary>
        None,
        /// <summary>
        /// New column is inserted before the section.
        /// </summary>
        Before,
        /// <summary>
        /// New column is inserted after the section.
        /// </summary>
        After,
        /// <summary>
        /// New columns are inserted before and after the section.
        /// </summary>
        BeforeAfter,
    }
}
