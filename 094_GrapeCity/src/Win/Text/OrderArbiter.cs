/*
 * Arbitrates by presence: a non-null argument wins over a null one, and when both or neither are
 * null the direction flag decides.
 */
namespace GrapeCity.Win.Text
{
	internal class OrderArbiter : IArbiter
	{
		private bool _fromLeftToRight;

		public OrderArbiter(bool fromLeftToRight)
		{
			_fromLeftToRight = fromLeftToRight;
		}

		public bool Arbitrate(object a, object b)
		{
			if (a == null && b == null)
			{
				return _fromLeftToRight;
			}

			if (a == null)
			{
				return false;
			}

			if (b == null)
			{
				return true;
			}

			return _fromLeftToRight;
		}
	}
}
