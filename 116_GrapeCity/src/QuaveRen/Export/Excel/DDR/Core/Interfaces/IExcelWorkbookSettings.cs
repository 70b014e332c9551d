namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// Excel Workbook settings.
    /// </summary>
    internal interface IExcelWorkbookSettings : IExcelWorkbookSecuritySettings
    {
        /// <summary>
        /// If this option is true, the color palette for the workbook is
        /// contained in the file being saved; this option overrides any custom
        /// palette status.
        /// </summary>
        bool UseCustomPalette { get; }
    }
}
