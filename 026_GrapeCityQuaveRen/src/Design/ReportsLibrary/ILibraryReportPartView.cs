namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    /// <summary>
    /// Report part types
    /// </summary>
    internal enum ReportsLibraryReportType
    {
        /// <summary>
        /// Section report (*.rpx) type
        /// </summary>
        Section,

        /// <summary>
        /// Page report (*.rdlx) type
        /// </summary>
        Page
    }

    /// <summary>
    /// Report part dependency types
    /// </summary>
    internal enum ReportsLibraryItemDependencyType
    {
        /// <summary>
        /// Datasource
        /// </summary>
        DataSource,

        /// <summary>
        /// Dataset
        /// </summary>
        DataSet,

        /// <summary>
        /// Embedded image
        /// </summary>
        EmbeddedImage,

        /// <summary>
        /// Embedded stylesheet
        /// </summary>
        EmbeddedStylesheet,

        /// <summary>
        /// Report parameter
        /// </summary>
        ReportParameter,

        /// <summary>
        /// Bounded field
        /// </summary>
        BoundedField,

        /// <summary>
        /// Calculated field
        /// </summary>
        CalculatedField
    }


}
