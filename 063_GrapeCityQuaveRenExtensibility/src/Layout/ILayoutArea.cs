using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;

	/// <summary>
	/// Represents an area of the layout tree.
	/// </summary>
	public interface ILayoutArea
	{
		/// <summary>
		/// Gets the left position of the area.
		/// </summary>
		float Left { get; }

		/// <summary>
		/// Gets the top position of the area.
		/// </summary>
		float Top { get; }

		/// <summary>
		/// Gets the width of the area.
		/// </summary>
		float Width { get; }

		/// <summary>
		/// Gets the height of the area.
		/// </summary>
		float Height { get; }

		/// <summary>
		/// Gets the range of content displayed within the area.
		/// </summary>
		IContentRange ContentRange { get; }

		/// <summary>
		/// Gets a value indicating whether the area is the first one horizontally.
		/// </summary>
		bool IsFirstHorizontally { get; }

		/// <summary>
		/// Gets a value indicating whether the area is the last one horizontally.
		/// </summary>
		bool IsLastHorizontally { get; }

		/// <summary>
		/// Gets a value indicating whether the area is the first one vertically.
		/// </summary>
		bool IsFirstVertically { get; }

		/// <summary>
		/// Gets a value indicating whether the area is the last one vertically.
		/// </summary>
		bool IsLastVertically { get; }

		/// <summary>
		/// Gets the metadata of the area.
		/// </summary>
		IMetadataDictionary MetadataDictionary { get; }

		/// <summary>
		/// Performs a hit test at the specified point.
		/// </summary>
		/// <param name="point">Point to test.</param>
		/// <returns>Hit test information.</returns>
		HitTestInfo HitTest(PointFEx point);

		/// <summary>
		/// Gets the child areas.
		/// </summary>
		IItemCollection<ILayoutArea> Children { get; }

		/// <summary>
		/// Gets the page containing the area.
		/// </summary>
		ILayoutPage Page { get; }

		/// <summary>
		/// Gets the parent area.
		/// </summary>
		ILayoutArea Parent { get; }

		/// <summary>
		/// Gets the name of the area.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the report item that produced the area.
		/// </summary>
		IReportItem ReportItem { get; }

		/// <summary>
		/// Gets the interactive areas and their actions.
		/// </summary>
		IDictionary<IImageMapArea, IAction> InteractivityAreas { get; }
	}
}
