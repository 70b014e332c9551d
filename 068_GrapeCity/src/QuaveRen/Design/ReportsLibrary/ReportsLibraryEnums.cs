namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    /// <summary>
    /// Enum representing type of parsed .rdlx report.
    /// </summary>
    internal enum ReportsLibraryReportType
    {
        /// <summary>
        /// Section is zero, so an unset report type reads as Section.
        /// </summary>
        Section,
        Page
    }

    /// <summary>
    /// Enum representing type of library item dependency. 
    /// <remarks>Items of reports library that can depend on other items in report.</remarks>
    /// </summary>
    internal enum ReportsLibraryItemDependencyType
    {
        /// <summary>
        /// DataSource is zero and is the default dependency type.
        /// </summary>
        DataSource,
        DataSet,
        EmbeddedImage,
        EmbeddedStylesheet,
        ReportParameter,
        BoundedField,
        CalculatedField
    }
}
