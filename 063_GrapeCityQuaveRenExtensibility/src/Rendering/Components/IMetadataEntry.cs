namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	/// <summary>
	/// Interface for embedded metadata used in FPL/SPL to provide area or item metadata.
	/// Dictionaries of... provide access to visual metadata for tagging-like purpose/technical needs.
	/// </summary>
	public interface IMetadataEntry
	{
		/// <summary>
		/// Retrieves bounds of the report item providing this metadata. Could be empty,
		/// as layout area contributing to item can not be ready during metadata serialization routine start.
		/// </summary>
		RectangleFEx VisualRectangle { get; }

		/// <summary>
		/// Retrieves visual shape to represent bounds of report item providing this metadata. Could be empty,
		/// as layout area contributing to item can not be ready during metadata serialization routine start.
		/// </summary>
		IVisualShape VisualShape { get; }

		/// <summary>
		/// A name of the report item or layout area is being rendered as metadata.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// An optional identifier composed within <see cref="Components.IReportItem.Custom"/>.
		/// </summary>
		string ID { get; }

		/// <summary>
		/// Provides content if any. Dependes on where area/item represented was rendered.
		/// </summary>
		object Contents { get; }

		/// <summary>
		/// Returns a type of content can be provided through the <see cref="Contents"/> property.
		/// </summary>
		MetadataType ContentType { get; }
	}
}
