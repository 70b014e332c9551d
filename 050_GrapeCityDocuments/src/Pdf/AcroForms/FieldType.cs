namespace GrapeCity.Documents.Pdf.AcroForms
{
	/// <summary>
	/// Represents the interactive form field type.
	/// </summary>
	public enum FieldType
	{
		/// <summary>
		/// The button field type, see <see cref="PushButtonField"/>, <see cref="CheckBoxField"/>, <see cref="RadioButtonGroupField"/>.
		/// </summary>
		Btn,
		/// <summary>
		/// The text field type, see <see cref="TextField"/>.
		/// </summary>
		Tx,
		/// <summary>
		/// The choice field type, see <see cref="ComboBoxField"/>, <see cref="ListBoxField"/>.
		/// </summary>
		Ch,
		/// <summary>
		/// The signature field type, see <see cref="SignatureField"/>.
		/// </summary>
		Sig
	}
}
