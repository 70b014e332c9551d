/*
 * Filters values by runtime type, with include choosing whether instances or non-instances match.
 * As an arbiter it returns true only when both arguments are instances and include is set, except
 * in the null cases.
 */
using System;

namespace GrapeCity.Win.Text
{
	internal class TypeSelector : ISelector, IArbiter
	{
		private Type _type;

		private bool _included;

		public TypeSelector(Type type, bool include)
		{
			_type = type;
			_included = include;
		}

		public bool Select(object value)
		{
			if (value == null)
			{
				return false;
			}

			if (_type == null)
			{
				return _included;
			}

			return _included ? _type.IsInstanceOfType(value) : !_type.IsInstanceOfType(value);
		}

		public bool Arbitrate(object a, object b)
		{
			// b is checked before a, so two nulls give true.
			if (b == null)
			{
				return true;
			}

			if (a == null)
			{
				return false;
			}

			if (_type == null)
			{
				return _included;
			}

			bool va = _type.IsInstanceOfType(a);
			bool vb = _type.IsInstanceOfType(b);

			return va && vb && _included;
		}
	}
}
