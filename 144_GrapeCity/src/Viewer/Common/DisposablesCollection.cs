/*
 * Gathers disposables and callbacks so they can be released together, once. Dispose sets a flag
 * under a lock and then disposes each entry in the order it was added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common
{
  public sealed class DisposablesCollection : IEnumerable<IDisposable>, IDisposable
  {
    private IList<IDisposable> _list = new List<IDisposable>();
    private readonly object _mutex = new object();
    private bool _isDisposed;

    public void Add(params IDisposable[] disposables)
    {
      // Replaces the list with a copy that has the new entries appended, so enumerators over the
      // old list are undisturbed.
      _list = new List<IDisposable>(_list.Concat(disposables));
    }

    public void Add(IDisposable disposable)
    {
      Add(new[] { disposable });
    }

    public void Add(params Action[] disposables)
    {
      // Each callback is wrapped so that disposing the wrapper runs it.
      Add(disposables.Select(a => new DisposeAction<bool>(_ => a(), true)).ToArray());
    }

    public void Dispose()
    {
      if (_isDisposed)
      {
        return;
      }

      // acquire write lock
      lock (_mutex)
      {
        // Re-checked under the lock so only one concurrent caller gets past and disposes the
        // entries.
        if (_isDisposed)
        {
          return;
        }
        _isDisposed = true;
      }

      // Skipping nulls and the collection itself keeps a self-entry from recursing.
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

    #region IEnumerable methods

    public IEnumerator<IDisposable> GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _list.GetEnumerator();
    }
    #endregion
  }
}
