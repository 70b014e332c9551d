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
		/// Maps the double result to its sign, so fractions between -1 and 1 keep their order.
		/// </summary>
		public int Compare(object x, object y)
		{
			double result = _compare(x,y);
			return result > 0 ? 1 : (result < 0 ? -1 : 0);
		}
	}
}
