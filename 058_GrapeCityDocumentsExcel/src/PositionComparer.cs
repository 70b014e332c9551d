/*
 * Orders template cells by column first, then by row, and returns 0 only when both match. Example:
 * row 9, column 1 sorts before row 0, column 2.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class PositionComparer<T> : IComparer<TemplateCell>
	{
		public int Compare(TemplateCell x, TemplateCell y)
		{
			if (x.Column > y.Column)
			{
				return 1;
			}
			if (x.Column < y.Column)
			{
				return -1;
			}
			if (x.Row > y.Row)
			{
				return 1;
			}
			if (x.Row >= y.Row)
			{
				return 0;
			}
			return -1;
		}
	}
}
