/*
 * Eight border positions: two diagonals, four outer edges and two inside lines.
 */
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	public enum BordersIndex
	{
		DiagonalDown,
		DiagonalUp,
		EdgeBottom,
		EdgeLeft,
		EdgeRight,
		EdgeTop,
		InsideHorizontal,
		InsideVertical
	}
}
