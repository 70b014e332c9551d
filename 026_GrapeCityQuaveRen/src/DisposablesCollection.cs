/*
 * Collects disposables and disposes them together. Actions are wrapped so that they run on
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen
{
	internal sealed class DisposablesCollection : IEnumerable<IDisposable>, IDisposable
	{
		IList<IDisposable> _list = new List<IDisposable>();

		public void Add(params IDisposable[] disposables)
		{
			// Builds a new list with the items added in order, so enumerators taken earlier still
			// see the old list.
			_list = _list.Concat(disposables).ToList();
		}

		public void Add(IDisposable disposable)
		{
			Add(new [] { disposable });
		}

		public void Add(params Action[] disposables)
		{
			// Each action becomes a DisposeAction that calls it once.
			var ds = disposables.Select(action => new DisposeAction<bool>(_ => action(), true)).ToArray();
			Add(ds);
		}

		public void Dispose()
		{
			// Null entries and the collection itself are skipped; the rest are disposed in the
			// order added, then the list is emptied, so a second Dispose does nothing.
			_list.Where(d => d != default(IDisposable) && d != (IDisposable)this).ForEach(d => d.Dispose());
			_list.Clear();
		}

		static public DisposablesCollection From(params IDisposable[] disposables)
		{
			// The collection initializer calls Add with the whole array.
			return new DisposablesCollection { disposables };
		}

		static public DisposablesCollection From(params Action[] actions)
		{
			return new DisposablesCollection { actions };
		}

		#region IEnumerable<IDisposable> Members

		public IEnumerator<IDisposable> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion
	}
}
