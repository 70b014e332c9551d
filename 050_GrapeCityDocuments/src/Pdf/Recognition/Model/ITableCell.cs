using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Recognition.Core;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Recognition.Model
{
	/// <summary>
	/// Table cell.
	/// </summary>
	public interface ITableCell
    {
		/// <summary>
		/// Row index.
		/// </summary>
		int Row { get; }
		/// <summary>
		/// Column index.
		/// </summary>
		int Col { get; }
		/// <summary>
		/// Number of rows the cell covers, counting from Row.
		/// </summary>
		int SpanRows { get; }
		/// <summary>
		/// Number of columns the cell covers, counting from Col.
		/// </summary>
		int SpanCols { get; }

		/// <summary>
		/// Text in the cell.
		/// </summary>
		/// <remarks>
		/// Text is retrieved from the corresponding text cell, if found - see <see cref="TextMap.ITextMap"/>.
		/// </remarks>
		string Text { get; }

		/// <summary>
		/// Bounds of the table cell.
		/// </summary>
		/// <returns>Bounds of the table cell.</returns>
		Quadrilateral GetBounds();
	}
}
