namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the XML Data Element Output options.
	/// </summary>
	public enum DataElementOutput
	{
		/// <summary>
		/// Indicates that the item's content should be displayed as an element.
		/// </summary>
		Output,
		/// <summary>
		/// Indicates that the item's content should not display as part of the XML output.
		/// </summary>
		NoOutput,
		/// <summary>
		/// Indicates that the item's content should not display but its children will.
		/// </summary>
		ContentsOnly
	}
}
