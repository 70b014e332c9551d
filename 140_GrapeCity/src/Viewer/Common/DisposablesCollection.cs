/*
 * Gathers disposables and plain actions so that one Dispose call releases them together. Add
 * builds a new list instead of changing the current one, so entries added while disposal
 * enumerates the list do not disturb it. Dispose does its work once, and later calls return at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.Viewer.Common
{
	public sealed class DisposablesCollection: 
		IEnumerable<IDisposable>,
		IDisposable
	{
		public void Add(params IDisposable[] disposables)
		{
			//NOTE access to collection can take place if
			//some disposable's dispose method called on
			//first disposable dispose, so no lock then
			_list = _list.Concat(disposables).ToList();
		}

		public void Add(IDisposable disposable)
		{
			Add(new[] {disposable});
		}

		public void Add(params Action[] disposables)
		{
			// Wraps each action in a disposable that runs it.
			Add(disposables.Select(action => new FlaggedAction<bool>(b => action(), true)).ToArray());
		}

		public void Dispose()
		{
			if (_isDisposed)
				return;
			lock (_mutex)
			{
				// Checked again under the lock so that only one of two concurrent callers disposes
				// the entries.
				if (_isDisposed)
					return;
				_isDisposed = true;
			}
			// Null entries and the collection itself are skipped, so adding the collection to
			// itself cannot recurse.
			_list.Where(d => d != null && d != this).ForEach(d => d.Dispose());
			_list.Clear();
		}

		public static DisposablesCollection From(params IDisposable[] disposables)
		{
			return new DisposablesCollection { disposables };
		}

		public static DisposablesCollection From(params Action[] actions)
		{
			return new DisposablesCollection { actions };
		}

		public IEnumerator<IDisposable> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IList<IDisposable> _list = new List<IDisposable>();
		bool _isDisposed;

		readonly object _mutex = new object();
	}
}
