/*
 * Gathers disposables and cleanup actions so they can be released with one Dispose call. Each Add
 * builds a new list from the old one plus the new items. Dispose disposes every stored non-null
 * item other than the collection itself, then empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common
{
	public sealed class DisposablesCollection : IEnumerable<IDisposable>, IDisposable
    {
        private IList<IDisposable> _list = new List<IDisposable>();

        private readonly object _mutex = new object();

        private bool _isDisposed;

        public void Add(params IDisposable[] disposables)
        {
            _list = _list.Concat(disposables).ToList();
        }

        public void Add(IDisposable disposable)
        {
            Add(new[] { disposable });
        }

        public void Add(params Action[] disposables)
        {
            // Each action is wrapped in a DisposableAction<bool> whose callback ignores its bool
            // argument and runs the action.
            IDisposable[] actions = disposables.Select(action => new DisposableAction<bool>(b => action(), true)).ToArray();

            Add(actions);
        }

        public void Dispose()
        {
            if (_isDisposed) return;

            // The flag is checked again under the lock so that, of several concurrent callers,
            // only the first to set it goes on to dispose the items.
            lock (_mutex)
            {
                if (_isDisposed) return;
                
                _isDisposed = true;
            }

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
    }
}
