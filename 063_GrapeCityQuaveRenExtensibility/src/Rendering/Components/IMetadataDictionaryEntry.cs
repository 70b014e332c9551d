namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Layout;

	/// <summary>
	/// Interface for embedded metadata used in fpl/spl to provide area or item metadata.
	/// Dictionaries of... provide access to visual metadata for tagging-like purposes.
	/// </summary>
	public interface IMetadataDictionaryEntry: IMetadataEntry
	{
		/// <summary>
		/// Retrieves the report item providing this metadata.
		/// </summary>
		IReportItem ReportItem { get; }

		/// <summary>
		/// Retrieves the area where report item providing the metadata is being rendered within.
		/// </summary>
		ILayoutArea LayoutArea { get; set; }

		/// <summary>
		/// Retrieves bounds of the report item providing this metadata.
		/// </summary>
		new RectangleFEx VisualRectangle { get; }

		/// <summary>
		/// Provides content if any.
		/// </summary>
		new object Contents { get; }

		/// <summary>
		/// A name of the report item or layout area is being rendered as metadata.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// An optional identifier composed within <see cref="ReportItem"/>.
		/// </summary>
		string ID { get; }
	}
}
