namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;

	/// <summary>
	/// Represents an item with a fixed size.
	/// </summary>
	public interface IFixedSizeItem
	{
		/// <summary>
		/// Gets the fixed width.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length FixedWidth { get; }

		/// <summary>
		/// Gets the fixed height.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length FixedHeight { get; }
	}
}
