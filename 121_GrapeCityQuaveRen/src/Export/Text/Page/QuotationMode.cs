namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// Determines when text values are enclosed in double quotes
	/// </summary>
	public enum QuotationMode
	{
		/// <summary>
		/// Text values containing delimiters or whitespace are enclosed in double quotes
		/// </summary>
		AutoQuote,

		/// <summary>
		/// Always enclose Text values in double quotes
		/// </summary>
		AlwaysQuote
	}
}
