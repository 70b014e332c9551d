/*
 * Prefers whichever of two objects the selector matches, or fails to match when include is false.
 * A non-null argument beats a null one; ties, a null selector and two nulls fall back to
 * firstThenSecond.
 */
using System.Linq;

namespace GrapeCity.Win.Text
{
	internal class SelectionArbiter : IArbiter
	{
		private ISelector _selector;

		private bool _included;

		private bool _firstThenSecond;

		public SelectionArbiter(ISelector selector, bool include, bool firstThenSecond)
		{
			_selector = selector;
			_included = include;
			_firstThenSecond = firstThenSecond;
		}

		public bool Arbitrate(object a, object b)
		{
			if (a == null && b == null)
			{
				return _firstThenSecond;
			}

			if (a == null)
			{
				return false;
			}

			if (b == null)
			{
				return true;
			}

			if (_selector == null)
			{
				return _firstThenSecond;
			}

			bool va = _included ? _selector.Select(a) : !_selector.Select(a);
			bool vb = _included ? _selector.Select(b) : !_selector.Select(b);

			if (va == vb)
			{
				return _firstThenSecond;
			}

			// va and vb differ here, so true means only a matched.
			return va;
		}
	}
}
