/*
 * Prefers the object that passes a runtime type test against the given Type, with the test negated
 * when include is false. A non-null argument beats a null one; two nulls, a null type or equal
 * results return firstThenSecond.
 */
using System;

namespace GrapeCity.Win.Text
{
	internal class TypeArbiter : IArbiter
	{
		private Type _type;

		private bool _included;

		private bool _firstThenSecond;

		public TypeArbiter(Type type, bool include, bool firstThenSecond)
		{
			_type = type;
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

			if (_type == null)
			{
				return _firstThenSecond;
			}

			bool va = _included ? _type.IsInstanceOfType(a) : !_type.IsInstanceOfType(a);
			bool vb = _included ? _type.IsInstanceOfType(b) : !_type.IsInstanceOfType(b);

			if (va == vb)
			{
				return _firstThenSecond;
			}

			return va;
		}
	}
}
