namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the type of icon used for the validation error icon.
    /// </summary>
    internal enum ErrorStyle
    {
        /// <summary>
        /// Severity of the validation error alert.
        /// </summary>
        Stop,
        Warning,
        Information
    }
}
