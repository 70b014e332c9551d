namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Error class representing an error in a formula in the workbook JSON.
    /// </summary>
    public sealed class FormulaJsonError : JsonError
    {
        /// <summary>
        /// Name of the worksheet at which the error occurred.
        /// </summary>
        public string WorksheetName { get;  private set; }

        /// <summary>
        /// The worksheet row containing the error.
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// The worksheet column containing the error.
        /// </summary>
        public int Column { get; private set; }

        /// <summary>
        /// The formula causing the error.
        /// </summary>
        public string Formula { get; private set; }

        /// <summary>
        /// Row and Column are stored as given; this type does not check their range.
        /// </summary>
        internal FormulaJsonError(string message, string worksheetName, int row, int column, string formula): base(message)
        {
            WorksheetName = worksheetName;
            Row = row;
            Column = column;
            Formula = formula;
        }
    }
}
