namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// Excel Workbook Security settings.
    /// </summary>
    internal interface IExcelWorkbookSecuritySettings
    {
        /// <summary>
        /// The password used to protect this book and its worksheets.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// The password that must be supplied to open this book. 
        /// </summary>
        string WritePassword { get; }

        /// <summary>
        /// An informational string indicating the user who password protected this book.
        /// </summary>
        string ProtectedBy { get; }

        /// <summary>
        /// Specifies that this book can be opened as read-only.
        /// </summary>
        bool ReadOnlyRecommended { get; }
    }
}
