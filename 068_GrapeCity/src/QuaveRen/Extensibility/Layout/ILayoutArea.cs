using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Generic interface for grid data structure.
	/// </summary>
	public interface IGrid
	{
		/// <summary>
		/// Gets number of rows.
		/// </summary>
		int Rows { get; }

		/// <summary>
		/// Gets number of columns.
		/// </summary>
		int Columns { get; }

		/// <summary>
		/// Gets the grid cell.
		/// </summary>
		/// <param name="row">Row</param>
		/// <param name="column">Column</param>
		/// <returns>Grid cell object.</returns>
		IGridCell GetCellAt(int row, int column);
	}

	/// <summary>
	/// Generic interface for grid cell.
	/// </summary>
	public interface IGridCell
	{
		/// <summary>
		/// Gets number of rows spanned by this cell.
		/// </summary>
		int RowSpan { get; }

		/// <summary>
		/// Gets number of columns spanned by this cell.
		/// </summary>
		int ColumnSpan { get; }

		/// <summary>
		/// Gets the layout area in this cell.
		/// </summary>
		ILayoutArea Content { get; }

		/// <summary>
		/// Gets the effective borders
		/// </summary>
		IBorders EffectiveBorders { get; }
	}

	/// <summary>
	/// Represents rectangular item of the page with dimensions and relative position, 
	/// which can contain nested sub-items.
	/// </summary>
	/// <summary>
	/// A grid that tells the widths of its columns.
	/// </summary>
	public interface IGridColumns
	{
		/// <summary>
		/// The width of each column in twips; 0 where no cell tells it.
		/// </summary>
		IEnumerable<int> ColumnWidths { get; }
	}

	public interface ILayoutArea
	{
		/// <summary>
		/// Gets left position of this item relative to parent item or report page if parent item is not specified.
		/// </summary>
		float Left { get; }

		/// <summary>
		/// Gets the top position of this item relative to parent item or report page if parent item is not specified.
		/// </summary>
		float Top { get; }

		/// <summary>
		/// Gets the width of this item.
		/// </summary>
		float Width { get; }

		/// <summary>
		/// Gets the height of this item.
		/// </summary>
		float Height { get; }

		/// <summary>
		/// Gets the content range for this item.
		/// </summary>
		IContentRange ContentRange { get; }

		/// <summary>
		/// Indicates that corresponding layout manager considers this area as being first horizontally.
		/// </summary>
		bool IsFirstHorizontally { get; }

		/// <summary>
		/// Indicates that corresponding layout manager considers this area as being last horizontally.
		/// </summary>
		bool IsLastHorizontally { get; }

		/// <summary>
		/// Indicates that corresponding layout manager considers this area as being first vertically.
		/// </summary>
		bool IsFirstVertically { get; }

		/// <summary>
		/// Indicates that corresponding layout manager considers this area as being last vertically.
		/// </summary>
		bool IsLastVertically { get; }

		/// <summary>
		/// Gets list of immidiate child layout areas.
		/// </summary>
		IReadOnlyList<ILayoutArea> Children { get; }

		/// <summary>
		/// Gets the report page object, which this area belongs to.
		/// </summary>
		ILayoutPage Page { get; }

		/// <summary>
		/// Gets the parent area or null if current area is itself a root-level area on a report page.
		/// </summary>
		ILayoutArea Parent { get; }

		/// <summary>
		/// Gets the nonunqiue report item category name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the report item that corresponds to given item category name.
		/// </summary>
		IReportItem ReportItem { get; }

		/// <summary>
		/// Layout areas related to interactive actions.
		/// </summary>
		IList<InteractiveArea> InteractivityAreas { get; }
	}

	/// <summary>
	/// Represents sections of page layout (header, body, footer).
	/// </summary>
	public interface ILayoutSection : ILayoutArea
	{
		/// <summary>
		/// Gets report object ownihng this layout area.
		/// </summary>
		IReport Report { get; }

		/// <summary>
		/// Gets page-level section of page layout this area belongs to.
		/// </summary>
		Areas.LayoutPageSectionType SectionType { get; }
	}
}
