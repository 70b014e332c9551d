namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Standard values describing the relationship between an associated file and the PDF content.
	/// </summary>
	public static class AFRelationship
	{
		/// <summary>
		/// The file is the original source material for the associated content.
		/// </summary>
		public const string Source = "Source";
		/// <summary>
		/// The file represents information used to derive a visual presentation.
		/// </summary>
		public const string Data = "Data";
		/// <summary>
		/// The file is an alternative representation of the content.
		/// </summary>
		public const string Alternative = "Alternative";
		/// <summary>
		/// The file represents a supplemental representation of the original source or data.
		/// </summary>
		public const string Supplement = "Supplement";
		/// <summary>
		/// The relationship is not known or cannot be described using the other values.
		/// </summary>
		public const string Unspecified = "Unspecified";
	}
}
