namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    using Definition.Components;

	/// <summary>
	/// Represents a map title.
	/// </summary>
	public interface IMapTitle : IMapDockableSubItem, IMapSubItem
    {
		/// <summary>
		/// Gets an item name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets an angle of rotation.
		/// </summary>
		double Angle { get; }

		/// <summary>
		/// Gets a title text.
		/// </summary>
		string Text { get; }

		/// <summary>
		/// Gets a horizontal and vertical distance between the title text and its shadow.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length TextShadowOffset { get; }
    }
}
