namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the report item has label which can be used as document map entry.
	/// </summary>
	public interface IDocumentMapItem
	{
		/// <summary>
		/// Gets a label value must be used in document map.
		/// </summary>
		string Label { get; }
	}
}
