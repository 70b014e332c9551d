using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents an error in dataValidation found in the workbook JSON
    /// </summary>
    public sealed class DataValidationJsonError : JsonError
    {
        private string _range;
        private string _errorContent;

        /// <summary>
        /// Name of the worksheet which contains a <see cref="DataValidation"/> with an error.
        /// </summary>
        public string WorksheetName { get; private set; }

        /// <summary>
        /// Range parameter of the <see cref="DataValidation"/> with an error.
        /// </summary>
        public string Range => _range;

        /// <summary>
        /// The content of the <see cref="DataValidation"/> which caused the error.
        /// </summary>
        public string ErrorContent => _errorContent;

        /// <summary>
        /// Range and errorContent are stored as given, including null.
        /// </summary>
        internal DataValidationJsonError(string message, string worksheetName, string range, string errorContent): base(message)
        {
            WorksheetName = worksheetName;
            _range = range;
            _errorContent = errorContent;
        }
    }
}
