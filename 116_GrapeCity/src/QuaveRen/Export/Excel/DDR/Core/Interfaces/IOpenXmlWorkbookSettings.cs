namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// OpenXml Workbook settings.
    /// </summary>
    internal interface IOpenXmlWorkbookSettings : IExcelWorkbookSecuritySettings
    {
        /// <summary>
        /// Whether the saved package is compressed. The remaining members provide the package
        /// metadata written alongside it.
        /// </summary>
        bool UseCompression { get; }
        /// <summary>
        /// Sets the author of the package; stored as part of the "properties" in the open package format.
        /// </summary>
        string Author { get; }
        /// <summary>
        /// Sets the title of the package; stored as part of the "properties" in the open package format.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Sets the comma-delimited list of category strings that best describe the contents of this workbook; 
        /// stored as part of the "properties" in the open package format.
        /// </summary>
        string Categories { get; }
    }
}
