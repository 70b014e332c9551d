/*
 * Defers computing a value until Value is first read; the initializer constructor wraps its
 * function so it runs once, and later reads return the cached result.
 */
using System;

namespace GrapeCity.QuaveRen
{
	struct Lazy<T>
	{
		private readonly Func<T> _getValue;

		private static Func<T> Once(Func<T> evaluator)
		{
			return () =>
			{
				T value = evaluator();
				// Rebinding the captured evaluator makes later calls return the stored value
				// instead of rerunning the original function.
				evaluator = () => value;
				return value;
			};
		}

		public Lazy(Func<T> initializer)
		{
			if (initializer == null)
			{
				throw new ArgumentNullException("initializer");
			}
			_getValue = Once(initializer);
		}

		public Lazy(T value)
		{
			_getValue = () => value;
		}

		public T Value
		{
			get
			{
				return _getValue();
			}
		}
	}

	static class Lazy
	{
		public static Lazy<T> Value<T>(T value)
		{
			return new Lazy<T>(() => value);
		}

		public static Lazy<T> Expr<T>(Func<T> evaluator)
		{
			return new Lazy<T>(evaluator);
		}
	}
}
