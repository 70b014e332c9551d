namespace GrapeCity.Documents.Pdf.AcroForms
{
	/// <summary>
	/// Specifies the set of fields having matching names that should be locked on signing.
	/// </summary>
	public enum SignatureLockedFieldsType
	{
		/// <summary>
		/// All fields of the document.
		/// </summary>
		All,
		/// <summary>
		/// The fields in the <see cref="SignatureField.Fields"/> array.
		/// </summary>
		SpecifiedOnly,
		/// <summary>
		/// All fields of the document not named in the <see cref="SignatureField.Fields"/> array.
		/// </summary>
		AllButSpecified
	}
}
