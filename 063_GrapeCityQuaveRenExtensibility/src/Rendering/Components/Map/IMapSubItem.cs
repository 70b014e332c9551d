namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	using Definition.Components;

	/// <summary>
	/// Represents a common subitem.
	/// </summary>
	public interface IMapSubItem
	{
		/// <summary>
		/// Gets the shadow intensity. 
		/// </summary>
		double ShadowIntensity { get; }
		
		/// <summary>
		/// Gets the style information for tool tips, icons, titles, and so on. 
		/// </summary>
		IStyle Style { get; }

		/// <summary>
		/// Gets the item location coordinates.
		/// </summary>
		MapLocation MapLocation { get; }

		/// <summary>
		/// Gets the item size.
		/// </summary>
		MapSize MapSize { get; }

		/// <summary>
		/// Gets the left margin of the item.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length LeftMargin { get; }

		/// <summary>
		/// Gets the right margin of the item.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length RightMargin { get; }

		/// <summary>
		/// Gets the top margin of the item.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length TopMargin { get; }

		/// <summary>
		/// Gets the bottom margin of the item.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length BottomMargin { get; }

		/// <summary>
		/// Gets the z-order value of the item.
		/// </summary>
		int ZIndex { get; }
	}
}
