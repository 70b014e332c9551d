/*
 * Orders template cells by Row alone; cells in the same row compare as 0 whatever their column.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class RowComparer<T> : IComparer<TemplateCell>
	{
		public int Compare(TemplateCell x, TemplateCell y)
		{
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
