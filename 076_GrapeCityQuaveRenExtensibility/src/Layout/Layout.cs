using System;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Defines how to resolve span cell, the duplicate cell or null cell.
	/// </summary>
	public enum SpanCellResolveMethod
	{
		/// <summary>
		/// Returns duplicate cell.
		/// </summary>
		DuplicateCell,
		/// <summary>
		/// Returnes null cell.
		/// </summary>
		NullCell
	}

	/// <summary>
	/// Defines the part of a table that a given cell belongs to.
	/// </summary>
	[Obsolete("Use IGrid.GetCellAt() instead", true)]
	public enum TableElementType
	{
		/// <summary>
		/// Unknown type of given cell.
		/// </summary>
		TableUnknown = 0,
		/// <summary>
		/// Given cell is part of table header.
		/// </summary>
		TableHeader = 1,
		/// <summary>
		/// Given cell is part of table footer.
		/// </summary>
		TableFooter = 2,
		/// <summary>
		/// Given cell is part of table detail.
		/// </summary>
		TableDetail = 3,
		/// <summary>
		/// Given cell is part of table empty area.
		/// </summary>
		TableEmpty = 4
	}

	/// <summary>
	/// A flags enum representing layout status.
	/// </summary>
	[Flags]
	public enum LayoutStatus : byte
	{
		/// <summary>
		/// None result specified.
		/// </summary>
		None = 0x0,
		/// <summary>
		/// Indicates that there is no content in the current layout area.
		/// </summary>
		NoContent = 0x1,
		/// <summary>
		/// Indicates that there is still content in the current layout area.
		/// </summary>
		SomeContent = 0x2,
		/// <summary>
		/// Indicates that layouting is complete.
		/// </summary>
		Complete = 0x4,
		/// <summary>
		/// Indicates that there is still content to layout and it will be layout horizontally on a new column.
		/// </summary>
		ContinueHorizontally = 0x10,
		/// <summary>
		/// Indicates that there is still content to layout and it will be layout vertically on a new page.
		/// </summary>
		ContinueVertically = 0x20,
		/// <summary>
		/// Indicates that ContinueVertically status was caused by Send-break-signal from some interactive element
		/// (usually KeepTogether container)
		/// </summary>
		ForcedVerticalPageBreak = 0x40
	}
}
