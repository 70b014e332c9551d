/*
 * Combines two selectors with AND or OR. A null side counts as matching, so in OR mode one null
 * side makes every value match.
 */
using System.Linq;

namespace GrapeCity.Win.Text
{
	internal class CombineSelector : ISelector
	{
		private ISelector _left;

		private ISelector _right;

		private bool _and;

		public CombineSelector(ISelector left, ISelector right, bool and)
		{
			_left = left;
			_right = right;
			_and = and;
		}

		public bool Select(object value)
		{
			return _and ? (_left == null || _left.Select(value)) && (_right == null || _right.Select(value)) : (_left == null || _left.Select(value)) || (_right == null || _right.Select(value));
		}
	}
}
