namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies the style of the check graphics mark used when the radio button is checked.
	/// </summary>
	public enum CheckStyle
	{
		/// <summary>
		/// A check character.
		/// </summary>
		Check,
		/// <summary>
		/// A circle filling most of the widget annotation’s rectangle.
		/// </summary>
		Circle,
		/// <summary>
		/// A cross character.
		/// </summary>
		Cross,
		/// <summary>
		/// A diamond character.
		/// </summary>
		Diamond,
		/// <summary>
		/// A square filling most of the widget annotation’s rectangle.
		/// </summary>
		Square,
		/// <summary>
		/// A star character.
		/// </summary>
		Star
	}
}
