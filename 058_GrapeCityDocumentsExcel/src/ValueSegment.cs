using System.Security.Cryptography;

namespace GrapeCity.Documents.Excel
{
    #region XlElementKind

    /// <summary>
    /// The order in which selection moves: none, by column, by row, or by both in the order the
    /// name gives.
    /// </summary>
    internal enum SelectionDirection
    {
		none,
		column,
		row,
		columnRow,
		rowColumn
	}

	#endregion XlElementKind

	#region XlReferenceAnchor

	internal enum ProtectionMode
	{
		free,
		restricted
	}
	#endregion XlReferenceAnchor

	#region XlReferenceSegment

	internal enum CellSource
	{
		source,
		merged
	}
	#endregion XlReferenceSegment

	#region VolatilePaneKind

	/// <summary>
	/// The area of a sheet view under a point: the corner, a header, or the cell viewport.
	/// </summary>
	internal enum HitArea
	{
		corner,
		colHeader,
		rowHeader,
		viewport
	}
	#endregion VolatilePaneKind

	/// <summary>
	/// When a drop-down button is shown.
	/// </summary>
	enum DropdownVisibility
    {
		always,
		onSelected,
		onEditing
	}

	#region XlButton

	/// <summary>
	/// Enumerates the built-in button icons.
	/// </summary>
	internal enum ButtonIcon
	{
		/// <summary>
		/// No icon.
		/// </summary>
		none,
		/// <summary>
		/// Custom icon.
		/// </summary>
		custom,
		/// <summary>
		/// The clear icon.
		/// </summary>
		clear,
		/// <summary>
		/// The cancel icons.
		/// </summary>
		cancel,
		/// <summary>
		/// The ok icons.
		/// </summary>
		Ok,
		/// <summary>
		/// The drop down icon.
		/// </summary>
		Dropdown,
		/// <summary>
		/// The ellipsis icon.
		/// </summary>
		ellipsis,
		/// <summary>
		/// The left icon.
		/// </summary>
		left,
		/// <summary>
		/// The right icon.
		/// </summary>
		right,
		/// <summary>
		/// The plus icon.
		/// </summary>
		plus,
		/// <summary>
		/// The minus icon.
		/// </summary>
		minus,
		/// <summary>
		/// The undo icon.
		/// </summary>
		undo,
		/// <summary>
		/// The redo icon.
		/// </summary>
		redo,
		/// <summary>
		/// The search icon.
		/// </summary>
		search,
		/// <summary>
		/// The separator icon.
		/// </summary>
		separator,
		/// <summary>
		/// The spin-Left icon.
		/// </summary>
		spinLeft,
		/// <summary>
		/// The spin-Right icon.
		/// </summary>
		spinRight,
		/// <summary>
		/// The collapse icon.
		/// </summary>
		collapse,
		/// <summary>
		/// The expand icon.
		/// </summary>
		expand
	}
    #endregion XlButton

    #region XlColorScalePosition

    /// <summary>
    /// The lower-case member names may be serialized as text.
    /// </summary>
    internal enum Side
	{
		left,
		right
	}
	#endregion XlColorScalePosition

	#region XlDivPosition

	internal enum HorizontalSide
	{
		Left,
		Right
	}
	#endregion XlDivPosition
}
