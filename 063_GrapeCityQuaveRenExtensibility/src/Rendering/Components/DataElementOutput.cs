namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the data element output style.
	/// </summary>
	public enum DataElementOutput
	{
		/// <summary>
		/// Data element, and all child-elements are output.
		/// </summary>
		Output,

		/// <summary>
		/// Data element is not output.
		/// </summary>
		NoOutput,

		/// <summary>
		/// Data element is not output but child-elements are output.
		/// </summary>
		ContentsOnly
	}
}
