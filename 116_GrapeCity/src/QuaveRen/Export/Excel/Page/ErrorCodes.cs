namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Error codes
	/// </summary>
	public enum ErrorCodes
	{
		/// <summary>
		/// No worksheet name specified
		/// </summary>
		EmptySheetName,
		/// <summary>
		/// Sheet name longer than allowed
		/// </summary>
		LongSheetName,
		/// <summary>
		/// Sheet name contains forbidden characters
		/// </summary>
		SheetNameWithForbiddenCharacters,
		/// <summary>
		/// Sheet name starts or ends with "'" 
		/// </summary>
		SheetNameStartsWithQuote
	}
}
