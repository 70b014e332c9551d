using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a table area.
	/// </summary>
	[Obsolete("Use IGrid instead", true)]
	public interface ITableArea
	{
		/// <summary>
		/// Gets the table rows.
		/// </summary>
		IEnumerable TableRows { get; }

		/// <summary>
		/// Gets the count of rows.
		/// </summary>
		int RowsCount { get; }
	}
}
