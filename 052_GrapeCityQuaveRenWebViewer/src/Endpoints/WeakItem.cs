/*
 * Holds an item through a weak reference and, when the collector has reclaimed it, rebuilds it
 * with the resurrect callback and stores the new object again.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class WeakItem<T> where T : class
	{
		private WeakReference<T> reference;
		private readonly Func<T> resurrect;
		public WeakItem(T item, Func<T> resurrect)
		{
			reference = new WeakReference<T>(item);
			this.resurrect = resurrect;
		}

		public T Item
		{
			get
			{
				T result;
				if (!reference.TryGetTarget(out result))
				{
					reference.SetTarget(result = resurrect());
				}

				return result;
			}
		}

		public static implicit operator T(WeakItem<T> weak)
		{
			return weak.Item;
		}
	}
}
