/*
 * Adds a disposable to a collection and returns it, so creation and registration fit in one
 * expression.
 */
using System;

namespace GrapeCity.QuaveRen
{
	internal static class DisposableExtensions
	{
		static public T DisposeWith<T>(this T instance, DisposablesCollection collection) where T : IDisposable
		{
			collection.Add(instance);
			return instance;
		}
	}
}
