/*
 * Equality by reference identity, so distinct objects that override Equals still count as
 * different keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public sealed class ObjectRefComparer<T> : IEqualityComparer<T> where T : class
	{
		public bool Equals(T x, T y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(T obj)
		{
			return obj.GetHashCode();
		}
	}
}
