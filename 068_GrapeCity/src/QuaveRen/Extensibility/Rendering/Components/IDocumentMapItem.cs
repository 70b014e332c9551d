namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines interface for document map item in report.
	/// </summary>
	public interface IDocumentMapItem
	{
		/// <summary>
		/// Gets the value that identifies &lt;Label&gt; of report map item.
		/// </summary>
		string Label { get; }
	}
}
