/*
 * Compares objects by reference identity, hashing each one with its own GetHashCode.
 */
namespace GrapeCity.QuaveRen.Rendering
{
	using System.Collections.Generic;

	internal sealed class ObjectRefComparer<T> : IEqualityComparer<T>
		where T : class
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
