namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps worksheet styles so that both alternating collections are reached through one-based
    /// wrappers.
    /// </summary>
    internal sealed class WorksheetStylesBase1 : IWorksheetStyles
    {
        private IWorksheetStyles _worksheetStyles;

        public WorksheetStylesBase1(IWorksheetStyles worksheetStyles)
        {
            _worksheetStyles = worksheetStyles;
        }
        
        /// <summary>
		/// Gets an IAlternatingStyles object represents alternate row style rules
		/// </summary>
		public IAlternatingStyles AlternatingRows
		{
			get
			{
                // A new wrapper is created on every read, so two reads do not return the same
                // object.
                return new AlternatingStylesBase1(_worksheetStyles.AlternatingRows);
			}
		}
		
		/// <summary>
		/// Gets an IAlternatingStyles object represents alternate column style rules
		/// </summary>
		public IAlternatingStyles AlternatingColumns
		{
			get
			{
                return new AlternatingStylesBase1(_worksheetStyles.AlternatingColumns);
            }
		}
    }
}
