using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class InfoComparer : IComparer<object>
	{
		private CompareHandle _compare;
		public InfoComparer( CompareHandle compare)
		{
			_compare = compare;
		}

		/// <summary>
		/// Truncates the double result to int; fractions between -1 and 1 become 0.
		/// </summary>
		public int Compare(object x, object y)
		{
			return (int)_compare(x,y);
		}
	}
}
